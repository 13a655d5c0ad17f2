/*
 * Defines an attribute, usable only on classes, that attaches one string given in its constructor
 * to the class.
 */
namespace Lorrerex.Solution.Shared.Reports
{
    #region XMLReport
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public class ReportAttribute : System.Attribute
    {
        /// <summary>
        /// Has a public setter, so the string can also be set by name in the attribute usage.
        /// </summary>
        public string Value { get; set; }

        public ReportAttribute(string value)
        {
            this.Value = value;
        }
    }
    #endregion
}
