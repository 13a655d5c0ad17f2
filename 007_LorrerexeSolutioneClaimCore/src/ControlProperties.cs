/*
 * Describes one configurable field: its column number, header, bound field name, visibility,
 * editability, default value, type, required switch, code category, width, length, alignment,
 * expression, sum switch and example. Several properties map to columns whose names differ from
 * their own. Every value is a plain auto-property except FieldType, which is worked out from
 * sFieldType each time it is read.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.eSolution.eClaim.Core
{
    /// <summary>
    /// Control Properties
    /// </summary>
    public class ControlProperties
    {
        IEnumerable<ControlProperties> _ControlProperties;

        [Column("ColNum")]
        public int ColNum
        {
            get;
            set;
        }

        [Column("HeaderText")]
        public string HeaderText
        {
            get;
            set;
        }

        /// <summary>
        /// FieldName is read from the column UseField.
        /// </summary>
        [Column("UseField")]
        public string FieldName
        {
            get;
            set;
        }

        /// <summary>
        /// Visible comes from the ViewFolder column, and Editable comes from EditForm.
        /// </summary>
        [Column("ViewFolder")]
        public bool Visible
        {
            get;
            set;
        }        

        [Column("EditForm")]
        public bool Editable
        {
            get;
            set;
        }

        [Column("DefaultValue")]
        public string DefaultValue
        {
            get;
            set;
        }

        /// <summary>
        /// sFieldType must be set before this is read, since Equals is called on it. The text
        /// "EXPENSES" in any letter case, such as "Expenses", gives null. Any other text goes to
        /// Enum.Parse with case ignored, and a non-numeric text that matches no ControlTypeEnum
        /// name throws ArgumentException.
        /// </summary>
        public ControlTypeEnum? FieldType
        {
            get
            {
                if (!sFieldType.Equals("EXPENSES", StringComparison.CurrentCultureIgnoreCase))
                    return (ControlTypeEnum)Enum.Parse(typeof(ControlTypeEnum), sFieldType, true);
                return null;
            }
        }

        [Column("FieldType")]
        public string sFieldType
        {
            get;
            set;
        }

        [Column("Required")]
        public bool Required
        {
            get;
            set;
        }
                
        /// <summary>
        /// CodeCategory is read from the column SelectCat.
        /// </summary>
        [Column("SelectCat")]
        public string CodeCategory
        {
            get;
            set;
        }

        [Column("Width")]
        public int Width
        {
            get;
            set;
        }

        [Column("Length")]
        public int Length
        {
            get;
            set;
        }

        [Column("Align")]
        public string Align
        {
            get;
            set;
        }

        [Column("Expression")]
        public string Expression
        {
            get;
            set;
        }

        [Column("SumTotal")]
        public bool SumTotal
        {
            get;
            set;
        }

        [Column("Example")]
        public string Example
        {
            get;
            set;
        }
    }
}
