/*
 * Names a table for a class, and AllowMultiple is left at its default of false.
 */
namespace Lorrerex.Misc.Attributes
{
    [System.AttributeUsageAttribute(System.AttributeTargets.Class)]
    public class TableAttribute : System.Attribute
    {
        public string Name
        {
            get;
            set;
        }
        public TableAttribute(string attri)
        {
            Name = attri;
        }
    }
}
