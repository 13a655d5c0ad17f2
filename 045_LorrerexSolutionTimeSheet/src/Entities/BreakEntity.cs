/*
 * Maps one row of BRIRENEX_SHIFT_BREAK, keyed by ID, through BaseEntity. Each column setter calls
 * Set with its column name before storing the value. WorkGroup, Shift and Weekday are the only
 * columns whose Field attributes also carry a label and a sequence number, 1 to 3 in that order.
 * The two plain properties at the end hold extra values outside the column set.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.TimeSheet.Entities
{
    public class BreakEntity : BaseEntity
    {
        const string _table = "BRIRENEX_SHIFT_BREAK";
        const string _key = "ID";

        public BreakEntity() : base(_table, _key) { }

        [Field("ID", true)]
        public int? Id { get; set; }

        string _workGroup = string.Empty;
        [Field("WORKGROUP", true, "Work Group", 1)]
        public string WorkGroup { get { return _workGroup; } set { Set("WORKGROUP"); _workGroup = value; } }

        string _shift = string.Empty;
        [Field("SHIFT", true, "Shift", 2)]
        public string Shift { get { return _shift; } set { Set("SHIFT"); _shift = value; } }

        string _weekDay = string.Empty;
        [Field("WDAY", true, "Week Day", 3)]
        public string Weekday { get { return _weekDay; } set { Set("WDAY"); _weekDay = value; } }

        string _category = string.Empty;
        [Field("CATEGORY", true)]
        public string Category { get { return _category; } set { Set("CATEGORY"); _category = value; } }

        /// <summary>
        /// SortNo, BreakMinutes and IsCrossNight are non-nullable, so an unset row reads 0 or false
        /// and cannot be told apart from a stored zero or false.
        /// </summary>
        int _sortNo = 0;
        [Field("SORT_NO", true)]
        public int SortNo { get { return _sortNo; } set { Set("SORT_NO"); _sortNo = value; } }

        int _breakMinutes = 0;
        [Field("BREAK_MINUTES", true)]
        public int BreakMinutes { get { return _breakMinutes; } set { Set("BREAK_MINUTES"); _breakMinutes = value; } }

        /// <summary>
        /// BreakMin is its own nullable double column, separate from the integer BreakMinutes, and
        /// setting one does not change the other.
        /// </summary>
        double? _breakMin = null;
        [Field("BREAK_MIN", true)]
        public double? BreakMin { get { return _breakMin; } set { Set("BREAK_MIN"); _breakMin = value; } }

        TimeSpan? _timeIn = null;
        [Field("TIMEIN", true)]
        public TimeSpan? TimeIn { get { return _timeIn; } set { Set("TIMEIN"); _timeIn = value; } }

        TimeSpan? _timeOut = null;
        [Field("TIMEOUT", true)]
        public TimeSpan? TimeOut { get { return _timeOut; } set { Set("TIMEOUT"); _timeOut = value; } }

        bool _isCrossNight = false;
        [Field("IS_CN", true)]
        public bool IsCrossNight { get { return _isCrossNight; } set { Set("IS_CN"); _isCrossNight = value; } }

        string _code = string.Empty;
        [Field("CODE", true)]
        public string Code { get { return _code; } set { Set("CODE"); _code = value; } }

        double? _rate = null;
        [Field("RATE", true)]
        public double? Rate { get { return _rate; } set { Set("RATE"); _rate = value; } }

        string _genre = string.Empty;
        [Field("GENRE", true)]
        public string Genre { get { return _genre; } set { Set("GENRE"); _genre = value; } }

        /// <summary>
        /// Field and Unit have no Field attribute and no Set call, unlike every property above
        /// them.
        /// </summary>
        public string Field { get; set; }
        public double Unit { get; set; }
    }
}
