/*
 * Holds one allowance rule row as an entity whose properties carry Field attributes naming their
 * columns. The constructor hands the table and key names to BaseEntity. Every mapped setter except
 * Id calls the base Set with its column name before storing the value. String fields start as
 * string.Empty and numeric and time fields as null, except SortNo. Leaves is the only property
 * with neither a Field attribute nor a Set call.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.TimeSheet.Entities
{
    /// <summary>
    /// Maps one row of BRIRENEX_SHIFT_ALW, keyed by ID.
    /// </summary>
    public class AllowanceEntity : BaseEntity
    {
        private const string _table = "BRIRENEX_SHIFT_ALW";
        private const string _key = "ID";
        public AllowanceEntity() : base(_table, _key) { }

        /// <summary>
        /// An auto-property, so assigning Id does not call Set, unlike every other mapped column
        /// here.
        /// </summary>
        [Field("ID")]
        public int? Id { set; get; }

        private string _workGroup = string.Empty;
        /// <summary>
        /// WorkGroup, Shift and WeekDay are the only attributes here that pass a flag, a label and
        /// an order number, 1 to 3.
        /// </summary>
        [Field("WORKGROUP", true, "Work Group", 1)]
        public string WorkGroup { set { Set("WORKGROUP"); _workGroup = value; } get { return _workGroup; } }

        private string _shift = string.Empty;
        [Field("SHIFT", true, "Shift", 2)]
        public string Shift { set { Set("SHIFT"); _shift = value; } get { return _shift; } }

        private string _weekDay = string.Empty;
        [Field("WDAY", true, "Week Day", 3)]
        public string WeekDay { set { Set("WDAY"); _weekDay = value; } get { return _weekDay; } }

        private string _empField = string.Empty;
        [Field("EMP_FIELD")]
        public string EmpField { set { Set("EMP_FIELD"); _empField = value; } get { return _empField; } }

        private string _empValue = string.Empty;
        [Field("EMP_VALUE")]
        public string EmpValue { set { Set("EMP_VALUE"); _empValue = value; } get { return _empValue; } }

        private string _code = string.Empty;
        [Field("CODE")]
        public string Code { set { Set("CODE"); _code = value; } get { return _code; } }

        private string _field = string.Empty;
        /// <summary>
        /// The setter calls Set, so changes to Field are tracked as modified, like its
        /// neighbours.
        /// </summary>
        [Field("FIELD")]
        public string Field { set { Set("FIELD"); _field = value; } get { return _field; } }

        private string _method = string.Empty;
        [Field("METHOD")]
        public string Method { set { Set("METHOD"); _method = value; } get { return _method; } }

        private double? _unit;
        [Field("UNIT")]
        public double? Unit { set { Set("UNIT"); _unit = value; } get { return _unit; } }

        /// <summary>
        /// TIME1 and TIME2 are nullable TimeSpans, so an unset time stays null rather than 00:00.
        /// </summary>
        private TimeSpan? _time1;
        [Field("TIME1")]
        public TimeSpan? Time1 { set { Set("TIME1"); _time1 = value; } get { return _time1; } }

        private TimeSpan? _time2;
        [Field("TIME2")]
        public TimeSpan? Time2 { set { Set("TIME2"); _time2 = value; } get { return _time2; } }

        private double? _ceiling;
        [Field("CEILING")]
        public double? Ceiling { set { Set("CEILING"); _ceiling = value; } get { return _ceiling; } }

        private string _factor = string.Empty;
        [Field("FACTOR")]
        public string Factor { set { Set("FACTOR"); _factor = value; } get { return _factor; } }

        private string _lv = string.Empty;
        [Field("LV")]
        public string Lv { set { Set("LV"); _lv = value; } get { return _lv; } }


        /// <summary>
        /// Set by callers only; no column is named and Set is never called, unlike the neighbouring
        /// Lv.
        /// </summary>
        public string Leaves { set; get; }
        

        /// <summary>
        /// Non-nullable, so an unset sort number reads as 0 rather than null.
        /// </summary>
        private int _sortNo;
        [Field("SORT_NO")]
        public int SortNo { set { Set("SORT_NO"); _sortNo = value; } get { return _sortNo; } }

        private string _profile = string.Empty;
        [Field("PROFILE")]
        public string Profile { set { Set("PROFILE"); _profile = value; } get { return _profile; } }


        private string _group = string.Empty;
        [Field("GROUP")]
        public string Group { set { Set("GROUP"); _group = value; } get { return _group; } }

        /// <summary>
        /// The property name Round maps to the column RND, not to a column named ROUND.
        /// </summary>
        private double? _round;
        [Field("RND")]
        public double? Round { set { Set("RND"); _round = value; } get { return _round; } }

    }
}
