/*
 * Holds one employee's weekly totals in two forms. The first is flat mapped columns for hours,
 * status, dates and proration values. The second is nested buckets for late, undertime, overtime,
 * day rate, allowance, value and public holiday figures. Each bucket is a public field paired with
 * a read-only Group-marked property that returns the same object. This lets the bucket's
 * Field-marked members map alongside the flat ones. Only LT, UT and PH carry Field attributes; the
 * other buckets hold hours and ComponentEntity dictionaries in memory. Overtime, day rate and
 * allowance each have a separate Prorate twin of the same type.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.TimeSheet.Entities
{
    #region Using
    #endregion

    /// <summary>
    /// Maps one weekly total row in BRIRENEX_TRANS_WEEK. Only members with a Field attribute, directly
    /// or inside a Group-marked nested object, map to columns.
    /// </summary>
    public class WeeklySheetEntity : BaseEntity
    {
        #region Constructor

        public WeeklySheetEntity()
            : base(_table, _key)
        {
        }

        #endregion

        private const string _table = "BRIRENEX_TRANS_WEEK";
        private const string _key = "ID";

        #region Properties

        /// <summary>
        /// Id is an auto-property with no Set call, so assigning it does not go through base.Set
        /// the way the other columns do.
        /// </summary>
        [Field("ID", true)]
        public int? Id { get; set; }

        private string _empNo = string.Empty;
        [Field("EMP_NO", true)]
        public string EmpNo
        {
            get
            {
                return _empNo;
            }
            set
            {
                base.Set("EMP_NO");
                _empNo = value;
            }
        }

        private string _status = string.Empty;
        [Field("STATUS", true)]
        public string Status
        {
            get
            {
                return _status;
            }
            set
            {
                base.Set("STATUS");
                _status = value;
            }
        }

        /// <summary>
        /// Date and ProrateDate are nullable DateTime values and stay null until set.
        /// </summary>
        private DateTime? _date;
        [Field("DATE", true)]
        public DateTime? Date
        {
            get
            {
                return _date;
            }
            set
            {
                base.Set("DATE");
                _date = value;
            }
        }

        private string _period = string.Empty;
        [Field("PERIOD", true)]
        public string Period
        {
            get
            {
                return _period;
            }
            set
            {
                base.Set("PERIOD");
                _period = value;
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

        /// <summary>
        /// WorkHours, NormalHours and AccumHours are non-nullable doubles, so any total never
        /// assigned reads 0, the same as a real zero.
        /// </summary>
        private double _workHours;
        [Field("WK_HRS", true)]
        public double WorkHours
        {
            get
            {
                return _workHours;
            }
            set
            {
                base.Set("WK_HRS");
                _workHours = value;
            }
        }

        private double _normalHours;
        [Field("NM_HRS", true)]
        public double NormalHours
        {
            get
            {
                return _normalHours;
            }
            set
            {
                base.Set("NM_HRS");
                _normalHours = value;
            }
        }

        private double _accumHours;
        [Field("ACCUM_HRS", true)]
        public double AccumHours
        {
            get
            {
                return _accumHours;
            }
            set
            {
                base.Set("ACCUM_HRS");
                _accumHours = value;
            }
        }

        private DateTime? _prorateDate;
        [Field("PRORATE_DATE", true)]
        public DateTime? ProrateDate
        {
            get
            {
                return _prorateDate;
            }
            set
            {
                base.Set("PRORATE_DATE");
                _prorateDate = value;
            }
        }

        /// <summary>
        /// ProrateAccumHours, ProrateStatus, ProratePayPeriod and ProratePayCycle are set
        /// independently of the main totals; nothing here keeps them in step with AccumHours or
        /// Status.
        /// </summary>
        private double _prorateAccumHours;
        [Field("PRORATE_ACCUM_HRS", true)]
        public double ProrateAccumHours
        {
            get
            {
                return _prorateAccumHours;
            }
            set
            {
                base.Set("PRORATE_ACCUM_HRS");
                _prorateAccumHours = value;
            }
        }

        private string _prorateStatus = string.Empty;
        [Field("PRORATE_STATUS", true)]
        public string ProrateStatus
        {
            get
            {
                return _prorateStatus;
            }
            set
            {
                base.Set("PRORATE_STATUS");
                _prorateStatus = value;
            }
        }

        private string _proratePayPeriod = string.Empty;
        [Field("PRORATE_PAY_PERIOD", true)]
        public string ProratePayPeriod
        {
            get
            {
                return _proratePayPeriod;
            }
            set
            {
                base.Set("PRORATE_PAY_PERIOD");
                _proratePayPeriod = value;
            }
        }

        private string _proratePayPycle = string.Empty;
        [Field("PRORATE_PAY_CYCLE", true)]
        public string ProratePayCycle
        {
            get
            {
                return _proratePayPycle;
            }
            set
            {
                base.Set("PRORATE_PAY_CYCLE");
                _proratePayPycle = value;
            }
        }

        private string _disabled = string.Empty;
        [Field("DISABLED", true)]
        public string Disabled
        {
            get
            {
                return _disabled;
            }
            set
            {
                base.Set("DISABLED");
                _disabled = value;
            }
        }

        private string _error = string.Empty;
        /// <summary>
        /// ERROR is the only column here whose Field attribute omits the second true argument; its
        /// setter still calls base.Set like the others.
        /// </summary>
        [Field("ERROR")]
        public string Error
        {
            get
            {
                return _error;
            }
            set
            {
                base.Set("ERROR");
                _error = value;
            }
        }

        /// <summary>
        /// ShiftHours, ProrateShiftHours and Prorate are public fields with no Field attribute, so
        /// they hold working values in memory and are not mapped to a column. ShiftHours and
        /// ProrateShiftHours start null and Prorate starts false.
        /// </summary>
        public double? ShiftHours;

        public double? ProrateShiftHours;

        public bool Prorate;

        #region BRIRENEX_COMPONENT

        #region Late

        /// <summary>
        /// The bucket is created eagerly and exposed twice: the public field for code that fills
        /// it, and _Late for the Group attribute. Because the field is public and writable,
        /// replacing Late changes what _Late returns.
        /// </summary>
        public LT Late = new LT();

        [Group("Late")]
        public LT _Late
        {
            get
            {
                return Late;
            }
        }

        public class LT
        {
            /// <summary>
            /// Only Hours maps to LT_HRS. HoursNoRound has no Field attribute and stays in memory,
            /// so the unrounded figure can be kept next to the stored one.
            /// </summary>
            [Field("LT_HRS", true)]
            public double Hours { get; set; }

            public double HoursNoRound { get; set; }
        }

        #endregion

        #region Undertime

        public UT Undertime = new UT();

        [Group("Undertime")]
        public UT _Undertime
        {
            get
            {
                return Undertime;
            }
        }

        public class UT
        {
            /// <summary>
            /// Mirrors LT: Hours maps to UT_HRS, while HoursNoRound is kept in memory only.
            /// </summary>
            [Field("UT_HRS", true)]
            public double Hours { get; set; }

            public double HoursNoRound { get; set; }
        }

        #endregion

        #region Overtime        

        public OT Overtime = new OT();
        

        [Group("Overtime")]
        public OT _Overtime
        {
            get
            {
                return Overtime;
            }
        }

        /// <summary>
        /// ProrateOvertime is a separate OT instance with its own Items dictionary, so adding to
        /// one never alters the other.
        /// </summary>
        public OT ProrateOvertime = new OT();

        [Group("ProrateOvertime")]
        public OT _ProrateOvertime
        {
            get
            {
                return ProrateOvertime;
            }
        }

        public class OT
        {
            /// <summary>
            /// None of OT's members carry a Field attribute, so Hours, HoursNoRound and Items are
            /// working values rather than mapped columns.
            /// </summary>
            public double Hours { get; set; }
            public double HoursNoRound { get; set; }

            /// <summary>
            /// Items is keyed by string and holds ComponentEntity values. Dictionary.Add throws if
            /// the key is already present, while indexer assignment replaces the existing entry.
            /// </summary>
            public Dictionary<string, ComponentEntity> Items
                = new Dictionary<string, ComponentEntity>();
        }

        #endregion

        #region DayRate

        public DR DayRate = new DR();

        [Group("DayRate")]
        public DR _DayRate
        {
            get
            {
                return DayRate;
            }
        }

        public DR ProrateDayRate = new DR();

        [Group("ProrateDayRate")]
        public DR _ProrateDayRate
        {
            get
            {
                return ProrateDayRate;
            }
        }

        public class DR
        {
            public double Hours { get; set; }

            public Dictionary<string, ComponentEntity> Items
                = new Dictionary<string, ComponentEntity>();

            /// <summary>
            /// Each DR carries two DRType sub-buckets, CrossNight and PublicHoliday, each with its
            /// own Hours and Items. DayRate and ProrateDayRate together therefore hold six separate
            /// dictionaries: three each.
            /// </summary>
            public DRType CrossNight = new DRType();
            public DRType PublicHoliday = new DRType();
        }

        public class DRType
        {
            public double Hours { get; set; }

            public Dictionary<string, ComponentEntity> Items
                = new Dictionary<string, ComponentEntity>();
        }
        #endregion

        #region Allowance

        public ALW Allowance = new ALW();
        

        [Group("Allowance")]
        public ALW _Allowance
        {
            get
            {
                return Allowance;
            }
        }

        /// <summary>
        /// Follows the overtime pattern: a second ALW instance for prorated figures, sharing no
        /// objects with Allowance.
        /// </summary>
        public ALW ProrateAllowance = new ALW();

        [Group("ProrateAllowance")]
        public ALW _ProrateAllowance
        {
            get
            {
                return ProrateAllowance;
            }
        }

        public class ALW
        {
            public double Hours { get; set; }

            public Dictionary<string, ComponentEntity> Items
                = new Dictionary<string, ComponentEntity>();
        }

        #endregion

        #region Value

        public VAL Value = new VAL();

        [Group("Value")]
        public VAL _Value
        {
            get
            {
                return Value;
            }
        }

        public class VAL
        {
            /// <summary>
            /// The TimeSpan property is nullable and stays null until set; it is kept separately
            /// from the Hours double, and nothing here converts one into the other.
            /// </summary>
            public TimeSpan? TimeSpan { get; set; }

            public double Hours { get; set; }

            public Dictionary<string, ComponentEntity> Items = new Dictionary<string, ComponentEntity>();
        }

        #endregion

        #region PublicHoliday

        public PH PublicHoliday = new PH();

        /// <summary>
        /// The group name here is Ph and the property is _Ph. This PH object is unrelated to the
        /// PublicHoliday DRType inside DR.
        /// </summary>
        [Group("Ph")]
        public PH _Ph
        {
            get
            {
                return PublicHoliday;
            }
        }

        public class PH
        {
            /// <summary>
            /// Day and Hours map to PH_DAY and PH_HRS, the only PH values stored. Both are doubles
            /// set independently, so fractional days are accepted.
            /// </summary>
            [Field("PH_DAY", true)]
            public double Day { get; set; }

            [Field("PH_HRS", true)]
            public double Hours { get; set; }
        }

        #endregion

        #endregion

        /// <summary>
        /// Emp has no Field or Group attribute and is created eagerly, so it reads non-null unless
        /// reassigned.
        /// </summary>
        public EmpEntity Emp = new EmpEntity();

        #endregion

        #region Methods

        #endregion
    }
}
