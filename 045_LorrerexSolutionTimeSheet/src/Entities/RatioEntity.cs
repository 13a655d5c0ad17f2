/*
 * Describes one shift ratio row as a BaseEntity bound to its table, with ID as its key. WorkGroup,
 * Shift and WeekDay are the attributes with non-empty third arguments and fourth arguments of 1, 2
 * and 3, while the remaining columns pass an empty string and 0. Every property except Id calls
 * Set with its column name before the backing field is written.
 */
using System;
using Lorrerex.Misc.Attributes;
namespace Lorrerex.Solution.TimeSheet.Entities
{
    /// <summary>
    /// A shift pay ratio row in BRIRENEX_SHIFT_RATIO. It is keyed by work group, shift and week day, and
    /// narrowed by an employee field/value pair.
    /// </summary>
    public class RatioEntity : BaseEntity
    {
        #region Local Variable
        private const String _table = "BRIRENEX_SHIFT_RATIO";
        private const String _key = "ID";
        private String _workGroup = String.Empty;
        private String _shift = String.Empty;
        /// <summary>
        /// WeekDay is held as a string and maps to the column WDAY, whose name differs from the
        /// property name.
        /// </summary>
        private String _weekDay = String.Empty;
        private String _empField = String.Empty;
        private String _empValue = String.Empty;
        private String _category = String.Empty;
        private String _genre = String.Empty;
        private String _field = String.Empty;
        /// <summary>
        /// Rate, Ceiling and FixedRate are nullable doubles that start as null, so a row can leave
        /// any of them unset. This differs from the plain double Ceiling on FactorEntity, which
        /// starts at 0.
        /// </summary>
        private Double? _rate;
        private Double? _ceiling;
        private Double? _fixedRate;
        private String _identifier = String.Empty;
        private String _profile = String.Empty;
        #endregion

        #region Constructor
        public RatioEntity() : base(_table, _key) { }
        #endregion

        #region Properties
        /// <summary>
        /// Id is an auto-property, so writing it does not go through Set.
        /// </summary>
        [Field(_key, true, "", 0)]
        public Int32? Id { get; set; }

        /// <summary>
        /// The third attribute argument contains a space, Work Group, whereas the column name is
        /// WORKGROUP.
        /// </summary>
        [Field("WORKGROUP", true, "Work Group", 1)]
        public String WorkGroup
        {
            get { return _workGroup; }
            set { Set("WORKGROUP"); _workGroup = value; }
        }

        [Field("SHIFT", true, "Shift", 2)] 
        public String Shift
        {
            get { return _shift; }
            set { Set("SHIFT"); _shift = value; }
        }

        [Field("WDAY", true, "Week Day", 3)]
        public String WeekDay
        {
            get { return _weekDay; }
            set { Set("WDAY"); _weekDay = value; }
        }

        /// <summary>
        /// EmpField and EmpValue are two independent strings here. This class sets and reads them
        /// separately and does not tie one to the other.
        /// </summary>
        [Field("EMP_FIELD", true, "", 0)]
        public String EmpField
        {
            get { return _empField; }
            set { Set("EMP_FIELD"); _empField = value; }
        }

        [Field("EMP_VALUE", true, "", 0)]
        public String EmpValue
        {
            get { return _empValue; }
            set { Set("EMP_VALUE"); _empValue = value; }
        }

        [Field("CATEGORY", true, "", 0)]
        public String Category
        {
            get { return _category; }
            set { Set("CATEGORY"); _category = value; }
        }

        [Field("GENRE", true, "", 0)]
        public String Genre
        {
            get { return _genre; }
            set { Set("GENRE"); _genre = value; }
        }

        /// <summary>
        /// This setter calls Set, so changing Field is recorded as a changed column,
        /// like every other property here.
        /// </summary>
        [Field("FIELD", true, "", 0)]
        public String Field
        {
            get { return _field; }
            set { Set("FIELD"); _field = value; }
        }

        [Field("RATE", true, "", 0)]
        public Double? Rate
        {
            get { return _rate; }
            set { Set("RATE"); _rate = value; }
        }

        [Field("CEILING", true, "", 0)]
        public Double? Ceiling
        {
            get { return _ceiling; }
            set { Set("CEILING"); _ceiling = value; }
        }

        [Field("FIXED_RATE", true, "", 0)]
        public Double? FixedRate
        {
            get { return _fixedRate; }
            set { Set("FIXED_RATE"); _fixedRate = value; }
        }

        [Field("IDENTIFIER", true, "", 0)]
        public String Identifier
        {
            get { return _identifier; }
            set { Set("IDENTIFIER"); _identifier = value; }
        }

        [Field("PROFILE", true, "", 0)]
        public String Profile
        {
            get { return _profile; }
            set { Set("PROFILE"); _profile = value; }
        }
        #endregion
    }
}
