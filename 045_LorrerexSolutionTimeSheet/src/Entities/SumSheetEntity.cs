/*
 * Models one employee's daily summary as a BaseEntity whose flat columns are mapped properties and
 * whose computed parts are nested objects. For each Group, a public field holds an instance
 * created with the entity, and a read-only property marked with Group returns that same instance,
 * so code can reach it either way. Only the outer flat properties call Set. Nested members are
 * auto-properties or fields, so writes into Late, Undertime or the other groups never pass through
 * Set. SumSheetItem at the end is a plain holder of an employee string and three optional dates.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Misc.Attributes;
namespace Lorrerex.Solution.TimeSheet.Entities
{
    /// <summary>
    /// One day's time summary for one employee, mapped to table BRIRENEX_TRANS_SUM with ID as key. Every
    /// mapped setter calls Set with its column name before storing the value, so the base entity
    /// records which columns changed.
    /// </summary>
    public class SumSheetEntity : BaseEntity
    {
        #region Local Variable
        private const String _table = "BRIRENEX_TRANS_SUM";
        private const String _key = "ID";
        private DateTime? _date;
        /// <summary>
        /// The hour totals are plain doubles that start at 0, so an unfilled total reads as 0
        /// rather than being absent.
        /// </summary>
        private double _workHours;
        private double _normalHours;
        private double _offDay;
        private double _offHours;
        private double _accumHours;
        private String _empNo = String.Empty;
        private String _status = String.Empty;
        private String _workGroup = String.Empty;
        private String _shift = String.Empty;
        private String _odd = String.Empty;
        private String _disabled = String.Empty;
        private String _error = String.Empty;
        #endregion

        #region Constructor
        public SumSheetEntity() : base(_table, _key) { }
        #endregion

        #region Properties
        /// <summary>
        /// Id is an auto-property and, unlike the other flat columns, writing it does not call Set.
        /// </summary>
        [Field(_key, true, "", 0)]
        public Int32? Id { get; set; }

        [Field("EMP_NO", true, "", 0)]
        public String EmpNo
        {
            get { return _empNo; }
            set { Set("EMP_NO"); _empNo = value; }
        }

        [Field("STATUS", true, "", 0)]
        public String Status
        {
            get { return _status; }
            set { Set("STATUS"); _status = value; }
        }

        [Field("DATE", true, "", 0)]
        public DateTime? Date
        {
            get { return _date; }
            set { Set("DATE"); _date = value; }
        }

        [Field("WORKGROUP", true, "", 0)]
        public String WorkGroup
        {
            get { return _workGroup; }
            set { Set("WORKGROUP"); _workGroup = value; }
        }

        [Field("SHIFT", true, "", 0)]
        public String Shift
        {
            get { return _shift; }
            set { Set("SHIFT"); _shift = value; }
        }

        [Field("WK_HRS", true, "", 0)]
        public double WorkHours
        {
            get { return _workHours; }
            set { Set("WK_HRS"); _workHours = value; }
        }

        [Field("NM_HRS", true, "", 0)]
        public double NormalHours
        {
            get { return _normalHours; }
            set { Set("NM_HRS"); _normalHours = value; }
        }

        /// <summary>
        /// OFF_DAY, OFF_HRS, ACCUM_HRS and ERROR pass false as the second attribute argument, while
        /// all other columns here pass true.
        /// </summary>
        [Field("OFF_DAY", false, "", 0)]
        public double OffDay
        {
            get { return _offDay; }
            set { Set("OFF_DAY"); _offDay = value; }
        }

        [Field("OFF_HRS", false, "", 0)]
        public double OffHours
        {
            get { return _offHours; }
            set { Set("OFF_HRS"); _offHours = value; }
        }

        [Field("ACCUM_HRS", false, "", 0)]
        public double AccumHours
        {
            get { return _accumHours; }
            set { Set("ACCUM_HRS"); _accumHours = value; }
        }

        [Field("ODD", true, "", 0)]
        public String Odd
        {
            get { return _odd; }
            set { Set("ODD"); _odd = value; }
        }

        [Field("DISABLED", true, "", 0)]
        public String Disabled
        {
            get { return _disabled; }
            set { Set("DISABLED"); _disabled = value; }
        }

        [Field("ERROR", false, "", 0)]
        public String Error
        {
            get { return _error; }
            set { Set("ERROR"); _error = value; }
        }

        /// <summary>
        /// The Group property only returns the Late field, so replacing that public field with
        /// another LT instance also changes what this property returns.
        /// </summary>
        [Group("Late")]
        public LT _Late
        {
            get { return Late; }
        }
        public LT Late = new LT();
        public class LT
        {
            /// <summary>
            /// Hours is the only member of LT with a Field attribute, LT_HRS. TimeSpan and
            /// HoursNoRound have none.
            /// </summary>
            public TimeSpan? TimeSpan { get; set; }

            [Field("LT_HRS", true, "", 0)]
            public Double Hours { get; set; }

            /// <summary>
            /// HoursNoRound sits beside Hours as a separate value, and this class does not derive
            /// one from the other.
            /// </summary>
            public Double HoursNoRound { get; set; }
        }

        [Group("Undertime")]
        public UT _Undertime
        {
            get { return Undertime; }
        }
        public UT Undertime = new UT();
        public class UT
        {
            public TimeSpan? TimeSpan { get; set; }

            [Field("UT_HRS", true, "", 0)]
            public Double Hours { get; set; }

            public Double HoursNoRound { get; set; }
        }

        [Group("Overtime")]
        public OT _Overtime
        {
            get { return Overtime; }
        }
        public OT Overtime = new OT();
        public class OT
        {
            /// <summary>
            /// OT has no Field attribute on any member, unlike LT and UT, and it adds a
            /// string-keyed Items dictionary that starts empty.
            /// </summary>
            public TimeSpan? TimeSpan { get; set; }
            public Double Hours { get; set; }
            public Double HoursNoRound { get; set; }
            public Dictionary<String, ComponentEntity> Items = new Dictionary<String, ComponentEntity>();
        }
        
        [Group("DayRate")]
        public DR _DayRate
        {
            get { return DayRate; }
        }
        public DR DayRate = new DR();
        public class DR
        {
            public TimeSpan? TimeSpan { get; set; }
            public Double Hours { get; set; }
            public Dictionary<String, ComponentEntity> Items = new Dictionary<String, ComponentEntity>();
            /// <summary>
            /// This PublicHoliday field is a DRType nested inside DayRate, and it is a different
            /// object from the entity's own PublicHoliday field of type PH.
            /// </summary>
            public DRType PublicHoliday = new DRType();
        }

        public class DRType
        {
            public TimeSpan? TimeSpan { get; set; }
            public Double Hours { get; set; }
            public Dictionary<String, ComponentEntity> Items = new Dictionary<String, ComponentEntity>();
        }

        [Group("Allowance")]
        public ALW _Allowance
        {
            get { return Allowance; }
        }
        public ALW Allowance = new ALW();
        public class ALW
        {
            public TimeSpan? TimeSpan { get; set; }
            public Double Hours { get; set; }
            public Dictionary<String, ComponentEntity> Items = new Dictionary<String, ComponentEntity>();
        }

        [Group("Value")]
        public VAL _Value
        {
            get { return Value; }
        }
        public VAL Value = new VAL();
        public class VAL
        {
            public TimeSpan? TimeSpan { get; set; }
            public Double Hours { get; set; }
            public Dictionary<String, ComponentEntity> Items = new Dictionary<String, ComponentEntity>();
        }

        /// <summary>
        /// The Group name is Ph and the property is _Ph, but the getter returns the field named
        /// PublicHoliday.
        /// </summary>
        [Group("Ph")]
        public PH _Ph
        {
            get { return PublicHoliday; }
        }
        public PH PublicHoliday = new PH();
        public class PH
        {
            /// <summary>
            /// PH_DAY and PH_HRS are the Field attributes on this nested class. They sit on
            /// auto-properties, which do not call Set.
            /// </summary>
            [Field("PH_DAY", true, "", 0)]
            public Double Day { get; set; }

            [Field("PH_HRS", true, "", 0)]
            public Double Hours { get; set; }
        }

        [Group("Leave")]
        public LV _Leave
        {
            get { return Leave; }
        }
        public LV Leave = new LV();
        public class LV
        {
            /// <summary>
            /// Only Description carries a Field attribute, mapped to LV. Type, LeaveCode, AmPm,
            /// Day, Hours, IsLeave and Items have none.
            /// </summary>
            [Field("LV", true, "", 0)]
            public String Description { get; set; }
            public Core.Resource.LeaveType Type { get; set; }
            public String LeaveCode { get; set; }
            public String AmPm { get; set; }
            public Double Day { get; set; }
            public Double Hours { get; set; }
            public Boolean IsLeave { get; set; }
            /// <summary>
            /// Items is a list rather than a dictionary, so the same date or leave code can appear
            /// in it more than once.
            /// </summary>
            public List<LVType> Items = new List<LVType>();
        }
        
        public class LVType
        {
            public DateTime Date { get; set; }
            public String LeaveCode { get; set; }
            public String AmPm { get; set; }
            public Double Day { get; set; }
            public Double Hours { get; set; }
        }

        [Group("Week")]
        public WK _Week
        {
            get { return Week; }
        }
        public WK Week = new WK();
        public class WK
        {
            /// <summary>
            /// Period is the single member of WK, and its Field attribute maps it to the PERIOD
            /// column.
            /// </summary>
            [Field("PERIOD", true, "", 0)]
            public String Period { get; set; }
        }

        #endregion
    }

    /// <summary>
    /// SumSheetItem does not derive from BaseEntity and has no attributes. Its members are public
    /// fields: Employees is a single string, and all three dates are nullable.
    /// </summary>
    public class SumSheetItem
    {
        public String Employees;
        public DateTime? Date;
        public DateTime? StartDate;
        public DateTime? EndDate;
    }
    
}
