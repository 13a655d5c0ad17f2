/*
 * Holds one configurable transfer row as a set of string and nullable double properties plus an
 * integer key, each tied to a column by its Field attribute. The table name and key column are
 * fixed constants handed to BaseEntity when the object is built. Every property except Id calls
 * base.Set with its column name on each assignment. Strings start as empty strings and the numeric
 * slots start as null, so an untouched numeric value can be told apart from an assigned zero.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.TimeSheet.Entities
{
    #region Using

    #endregion

    /// <summary>
    /// Maps one row of BRIRENEX_TRANSFER_CUSTOM. Each mapped setter calls base.Set with the column name
    /// before storing the value, so the base class can tell which columns were assigned.
    /// </summary>
    public class TransferCustomEntity : BaseEntity
    {
        #region Constructor

        /// <summary>
        /// Passes the table name and key column to the base, which owns the mapping to
        /// BRIRENEX_TRANSFER_CUSTOM keyed on ID.
        /// </summary>
        public TransferCustomEntity()
            : base(_table, _key)
        {

        }

        #endregion

        /// <summary>
        /// Both constants are read only in the constructor's call to the base, before any property
        /// setter can run on the new object.
        /// </summary>
        private const string _table = "BRIRENEX_TRANSFER_CUSTOM";
        private const string _key = "ID";

        #region Properties
        /// <summary>
        /// Id is an auto-property, so unlike every other mapped member here, assigning it does not
        /// call base.Set; it reads null until assigned.
        /// </summary>
        [Field("ID", true)]
        public int? Id { get; set; }

        /// <summary>
        /// Every string backing field starts as string.Empty, so reading Code before any assignment
        /// returns an empty string rather than null, and no Set call has been made for CODE yet.
        /// </summary>
        private string _code = string.Empty;
        [Field("CODE", true)]
        public string Code
        {
            get
            {
                return _code;
            }
            set
            {
                // Set runs before the field is stored and on every assignment, including one that
                // writes the same value again or writes null.
                base.Set("CODE");
                _code = value;
            }
        }

        private string _category = string.Empty;
        [Field("CATEGORY", true)]
        public string Category
        {
            get
            {
                return _category;
            }
            set
            {
                // The setter stores the value as given, with no trimming or checking, so any
                // string, including null, replaces the empty default.
                base.Set("CATEGORY");
                _category = value;
            }
        }

        private string _type = string.Empty;
        [Field("TYPE", true)]
        public string Type
        {
            get
            {
                return _type;
            }
            set
            {
                base.Set("TYPE");
                _type = value;
            }
        }

        private string _workGroup = string.Empty;
        [Field("WORKGROUP", true)]
        public string WorkGroup
        {
            get
            {
                return _workGroup;
            }
            set
            {
                base.Set("WORKGROUP");
                _workGroup = value;
            }
        }

        private string _shift = string.Empty;
        [Field("SHIFT", true)]
        public string Shift
        {
            get
            {
                return _shift;
            }
            set
            {
                base.Set("SHIFT");
                _shift = value;
            }
        }

        private string _filter = string.Empty;
        [Field("FILTER", true)]
        public string Filter
        {
            get
            {
                return _filter;
            }
            set
            {
                base.Set("FILTER");
                _filter = value;
            }
        }

        /// <summary>
        /// Param1 to Param5 are five generic string slots with the same behaviour: an empty-string
        /// default and a Set call naming their own column, PARAM1 through PARAM5.
        /// </summary>
        private string _param1 = string.Empty;
        [Field("PARAM1", true)]
        public string Param1
        {
            get
            {
                return _param1;
            }
            set
            {
                base.Set("PARAM1");
                _param1 = value;
            }
        }

        private string _param2 = string.Empty;
        [Field("PARAM2", true)]
        public string Param2
        {
            get
            {
                return _param2;
            }
            set
            {
                base.Set("PARAM2");
                _param2 = value;
            }
        }

        private string _param3 = string.Empty;
        [Field("PARAM3", true)]
        public string Param3
        {
            get
            {
                return _param3;
            }
            set
            {
                base.Set("PARAM3");
                _param3 = value;
            }
        }

        private string _param4 = string.Empty;
        [Field("PARAM4", true)]
        public string Param4
        {
            get
            {
                return _param4;
            }
            set
            {
                base.Set("PARAM4");
                _param4 = value;
            }
        }

        private string _param5 = string.Empty;
        [Field("PARAM5", true)]
        public string Param5
        {
            get
            {
                return _param5;
            }
            set
            {
                base.Set("PARAM5");
                _param5 = value;
            }
        }

        /// <summary>
        /// Value1 to Value3, Amount1 to Amount3 and Hour1 to Hour3 are nullable doubles with no
        /// initializer, so each reads null until set. Assigning null still calls base.Set for that
        /// column.
        /// </summary>
        private double? _value1;
        [Field("VALUE1", true)]
        public double? Value1
        {
            get
            {
                return _value1;
            }
            set
            {
                base.Set("VALUE1");
                _value1 = value;
            }
        }

        private double? _value2;
        [Field("VALUE2", true)]
        public double? Value2
        {
            get
            {
                return _value2;
            }
            set
            {
                base.Set("VALUE2");
                _value2 = value;
            }
        }

        private double? _value3;
        [Field("VALUE3", true)]
        public double? Value3
        {
            get
            {
                return _value3;
            }
            set
            {
                base.Set("VALUE3");
                _value3 = value;
            }
        }

        /// <summary>
        /// The amount slots follow the same pattern as the value slots: nine nullable doubles in
        /// all, each with its own column and Set call.
        /// </summary>
        private double? _amount1;
        [Field("AMOUNT1", true)]
        public double? Amount1
        {
            get
            {
                return _amount1;
            }
            set
            {
                base.Set("AMOUNT1");
                _amount1 = value;
            }
        }

        private double? _amount2;
        [Field("AMOUNT2", true)]
        public double? Amount2
        {
            get
            {
                return _amount2;
            }
            set
            {
                base.Set("AMOUNT2");
                _amount2 = value;
            }
        }

        private double? _amount3;
        [Field("AMOUNT3", true)]
        public double? Amount3
        {
            get
            {
                return _amount3;
            }
            set
            {
                base.Set("AMOUNT3");
                _amount3 = value;
            }
        }

        /// <summary>
        /// Hour1 to Hour3 close the numeric block; like the others, they accept any double,
        /// including negatives, with no range check.
        /// </summary>
        private double? _hour1;
        [Field("HOUR1", true)]
        public double? Hour1
        {
            get
            {
                return _hour1;
            }
            set
            {
                base.Set("HOUR1");
                _hour1 = value;
            }
        }

        private double? _hour2;
        [Field("HOUR2", true)]
        public double? Hour2
        {
            get
            {
                return _hour2;
            }
            set
            {
                base.Set("HOUR2");
                _hour2 = value;
            }
        }

        private double? _hour3;
        [Field("HOUR3", true)]
        public double? Hour3
        {
            get
            {
                return _hour3;
            }
            set
            {
                base.Set("HOUR3");
                _hour3 = value;
            }
        }

        /// <summary>
        /// Active is stored as a string rather than a bool. The setter does no checking, so any
        /// text is accepted, and the field defaults to empty.
        /// </summary>
        private string _active = string.Empty;
        [Field("ACTIVE", true)]
        public string Active
        {
            get
            {
                return _active;
            }
            set
            {
                base.Set("ACTIVE");
                _active = value;
            }
        }

        #endregion
    }
}
