/*
 * Describes one configurable form or grid column: its position, caption, bound field, visibility,
 * editing, validation and layout.
 */
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Claim.Core.Items
{
    public class ControlPropertiesItem
    {
        [Field("ColNum")] public int ColumnNo { get; set; }
        [Field("HeaderText")] public string HeaderText { get; set; }
        [Field("UseField")] public string FieldName { get; set; }
        /// <summary>
        /// Visible sits under ViewFolder, and Editable sits under EditForm.
        /// </summary>
        [Field("ViewFolder")] public bool Visible { get; set; }
        [Field("EditForm")] public bool Editable { get; set; }
        [Field("DefaultValue")] public string DefaultValue { get; set; }
        /// <summary>
        /// Returns null when FieldType is EXPENSE in any letter case. Any other text is parsed
        /// case-insensitively as a ControlMode member name, so an unknown name throws
        /// ArgumentException, and a null FieldType throws before the test. For example, "expense"
        /// gives null.
        /// </summary>
        public Resource.ControlMode? Type
        {
            get => !FieldType.Equals("EXPENSE", System.StringComparison.CurrentCultureIgnoreCase) ? (Resource.ControlMode?)System.Enum.Parse(typeof(Resource.ControlMode), FieldType, true) : null;
        }
        [Field("FieldType")] public string FieldType { get; set; }
        [Field("Required")] public bool Required { get; set; }
        [Field("SelectCat")] public string Category { get; set; }
        [Field("Width")] public int Width { get; set; }
        [Field("Length")] public int Length { get; set; }
        [Field("Align")] public string Align { get; set; }
        [Field("Expression")] public string Expression { get; set; }
        [Field("SumTotal")] public bool SumTotal { get; set; }
        [Field("Example")] public string Example { get; set; }
    }
}
