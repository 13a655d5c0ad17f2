/*
 * Maps the CLM_TRAVEL_EXP_SETTING table, where a row sets up one field for an expense sub code and
 * category. The row gives the field name, column text, type, code category, a required switch, an
 * order, a group and a predefined switch. All members are auto-properties, so strings start as
 * null, bools start false and Ordering starts at 0. FieldType is kept as raw text, and unlike
 * ControlProperties.FieldType, nothing here turns it into an enum value.
 */
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.Class;
using System.ComponentModel;

namespace Lorrerex.eSolution.eClaim.Core
{
    [Lorrerex.eSolution.Class.Table("CLM_TRAVEL_EXP_SETTING")]
    [Description("CLM_TRAVEL_EXP_SETTING Table")]
    public class ClmTravelExpSettingItem
    {
        IEnumerable<ClmTravelExpSettingItem> itmTravelExpSetting;

        /// <summary>
        /// Id is the only member with true in its Field attribute.
        /// </summary>
        [Column("ID")]
        [Field("ID", true)]
        [Description("ID")]
        public int Id
        {
            get;
            set;
        }

        [Column("EXPENSES_CODE")]
        [Field("EXPENSES_CODE", false)]
        [Description("Sub Code (Expenses)")]
        public string ExpensesCode
        {
            get;
            set;
        }

        [Column("CATEGORY")]
        [Field("CATEGORY", false)]
        [Description("Category")]
        public string Category
        {
            get;
            set;
        }

        [Column("FIELDNAME")]
        [Field("FIELDNAME", false)]
        [Description("Field Name")]
        public string FieldName
        {
            get;
            set;
        }

        [Column("COLUMN_TEXT")]
        [Field("COLUMN_TEXT", false)]
        [Description("Column Text")]
        public string ColumnText
        {
            get;
            set;
        }

        [Column("FIELDTYPE")]
        [Field("FIELDTYPE", false)]
        [Description("Field Type")]
        public string FieldType
        {
            get;
            set;
        }

        [Column("CODE_CATEGORY")]
        [Field("CODE_CATEGORY", false)]
        [Description("Code Category")]
        public string CodeCategory
        {
            get;
            set;
        }

        /// <summary>
        /// RequiredField maps the REQUIRED column, and the flag is only stored here, not enforced.
        /// </summary>
        [Column("REQUIRED")]
        [Field("REQUIRED", false)]
        [Description("Required")]
        public bool RequiredField 
        {
            get;
            set;
        }

        /// <summary>
        /// Ordering is a plain int: two rows with the same value are not told apart here, and
        /// negative numbers are accepted.
        /// </summary>
        [Column("ORDERING")]
        [Field("ORDERING", false)]
        [Description("Ordering")]
        public int Ordering 
        {
            get;
            set;
        }

        /// <summary>
        /// The property Group is named differently from its column, GROUP_NAME.
        /// </summary>
        [Column("GROUP_NAME")]
        [Field("GROUP_NAME", false)]
        [Description("Group Name")]
        public string Group
        {
            get;
            set;
        }

        [Column("PREDEFINED")]
        [Field("PREDEFINED", false)]
        [Description("PreDefined")]
        public bool PreDefined
        {
            get;
            set;
        }
    }
}
