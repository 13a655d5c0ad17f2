/*
 * Maps one rounding-rule row to typed properties. Every column except ID has a backing field and a
 * setter that first passes its column name to the base class's Set and then stores the value. ID
 * is an auto-property, so assigning it never calls Set. The table and key constants are used only
 * as arguments to the base constructor.
 */
using System;
using System.Data;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.TimeSheet.Entities
{
    /// <summary>
    /// Row of the BRIRENEX_SHIFT_RND table keyed by ID; the shift uses lists of these for time-in,
    /// time-out, lateness, undertime, overtime, day rate and allowance rounding.
    /// </summary>
    public class RoundEntity : BaseEntity
    {
        private const string _table = "BRIRENEX_SHIFT_RND";
        private const string _key = "ID";
        /// <summary>
        /// Text columns start as empty strings, not null, so an unset text column reads as "". The
        /// TimeSpan and double columns are nullable and start null.
        /// </summary>
        private string _workGroup = string.Empty;
        private string _shift = string.Empty;
        private string _weekDay = string.Empty;
        private string _empField = string.Empty;
        private string _empValue = string.Empty;
        private string _category = string.Empty;
        private TimeSpan? _roundTime;
        private TimeSpan? _timeIn;
        private TimeSpan? _timeOut;
        private double? _roundHrs;
        private double? _from;
        private double? _to;
        private string _identifier = string.Empty;
        private int _sortNo;
        private string _profile = string.Empty;

        /// <summary>
        /// The table name and key column go to the base constructor. The constructor body runs no
        /// setter, so building a row makes no Set calls of its own.
        /// </summary>
        public RoundEntity()
            : base(_table, _key)
        {

        }

        #region :: Fields ::
        [Lorrerex.Misc.Attributes.Field("ID", true)]
        public Int32? Id { get; set; }

        /// <summary>
        /// WorkGroup, Shift and Weekday are the only columns whose Field attribute carries a
        /// caption and a number (1 to 3) after the true flag.
        /// </summary>
        [Misc.Attributes.Field("WORKGROUP", true, "Work Group", 1)]
        public string WorkGroup 
        {
            get { return _workGroup; }
            // Set is called before the field changes, and old and new values are never compared,
            // so assigning the same value again still calls Set.
            set { Set("WORKGROUP"); _workGroup = value; }
        }

        [Misc.Attributes.Field("SHIFT", true, "Shift", 2)]
        public string Shift
        {
            get { return _shift; }
            set { Set("SHIFT"); _shift = value; }
        }

        [Misc.Attributes.Field("WDAY", true, "Week Day", 3)]
        public string Weekday
        {
            get { return _weekDay; }
            set { Set("WDAY"); _weekDay = value; }
        }

        [Misc.Attributes.Field("EMP_FIELD", true)]
        public string EmpField
        {
            get { return _empField; }
            set { Set("EMP_FIELD"); _empField = value; }
        }

        [Misc.Attributes.Field("EMP_VALUE", true)]
        public string EmpValue
        {
            get { return _empValue; }
            set { Set("EMP_VALUE"); _empValue = value; }
        }

        [Misc.Attributes.Field("CATEGORY", true)]
        public string Category
        {
            get { return _category; }
            set { Set("CATEGORY"); _category = value; }
        }

        /// <summary>
        /// RoundTime, TimeIn and TimeOut are TimeSpan? and RoundHrs, From and To are double?. Null
        /// here means the column holds no value, which is not the same as zero.
        /// </summary>
        [Misc.Attributes.Field("RND_TIME", true)]
        public TimeSpan? RoundTime
        {
            get { return _roundTime; }
            set { Set("RND_TIME"); _roundTime = value; }
        }

        [Misc.Attributes.Field("TIMEIN", true)]
        public TimeSpan? TimeIn
        {
            get { return _timeIn; }
            set { Set("TIMEIN"); _timeIn = value; }
        }

        [Misc.Attributes.Field("TIMEOUT", true)]
        public TimeSpan? TimeOut
        {
            get { return _timeOut; }
            set { Set("TIMEOUT"); _timeOut = value; }
        }

        [Misc.Attributes.Field("RND_HRS", true)]
        public double? RoundHrs
        {
            get { return _roundHrs; }
            set { Set("RND_HRS"); _roundHrs = value; }
        }

        /// <summary>
        /// From and To are independent nullable numbers. The class keeps no ordering between them,
        /// so a row with From greater than To is stored as given.
        /// </summary>
        [Misc.Attributes.Field("FROM", true)]
        public double? From
        {
            get { return _from; }
            set { Set("FROM"); _from = value; }
        }

        [Misc.Attributes.Field("TO", true)]
        public double? To
        {
            get { return _to; }
            set { Set("TO"); _to = value; }
        }

        [Misc.Attributes.Field("IDENTIFIER", true)]
        public string Identifier
        {
            get { return _identifier; }
            set { Set("IDENTIFIER"); _identifier = value; }
        }

        /// <summary>
        /// SortNo is a non-nullable int, so a row whose sort number was never set reads as 0 rather
        /// than null.
        /// </summary>
        [Misc.Attributes.Field("SORT_NO", true)]
        public int SortNo
        {
            get { return _sortNo; }
            set { Set("SORT_NO"); _sortNo = value; }
        }

        [Misc.Attributes.Field("PROFILE", true)]
        public string Profile
        {
            get { return _profile; }
            set { Set("PROFILE"); _profile = value; }
        }
        #endregion
    }
}
