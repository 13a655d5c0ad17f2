/*
 * Holds one attendance row together with the working values that a time-sheet calculation fills in
 * around it. Scalar columns live in private backing fields, and their setters call the base
 * class's Set with the column name before storing the value. Nested helper objects group the late,
 * undertime, overtime, day-rate, allowance, leave, holiday and timeline figures. Each of them is a
 * public field and is also exposed through a getter-only wrapper property, most of which carry
 * Group. Plain auto-properties such as Id, TimeIn or RequisiteHrs, and every member of the nested
 * objects, bypass Set, so assigning them marks no column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Lorrerex.Data;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using static Lorrerex.Solution.TimeSheet.Core.Resource;
using Lorrerex.Solution.TimeSheet.Interfaces;

namespace Lorrerex.Solution.TimeSheet.Entities
{
	/// <summary>
	/// One employee's attendance row for one day in BRIRENEX_TRANS, keyed by ID. Each mapped setter
	/// calls Set with its column name before storing the value, so only columns assigned since load
	/// are marked for saving. Assigning the same value still marks the column.
	/// </summary>
	public class TimeSheetEntity : BaseEntity, ITimeSheetEntity
	{
		/// <summary>
		/// The table name and key name are handed to the base constructor, so every instance maps
		/// to the same table with the same key column.
		/// </summary>
		private const string _table = "BRIRENEX_TRANS";
		private const string _key = "ID";

		/// <summary>
		/// Nullable times and dates start as null, meaning not yet known. The double fields start
		/// at 0, so an hour figure that was never set can't be told apart from a real zero.
		/// </summary>
		private DateTime? _date = null;
		private TimeSpan? _timeInDefault = null;
		private TimeSpan? _timeOutDefault = null;
		private TimeSpan? _timeInOriginal = null;
		private TimeSpan? _timeOutOriginal = null;
		private double _workHours = 0;
		private double _normalHours = 0;
		private double _extraHours = 0;
		private double _extraTiHours = 0;
		private double _offDay = 0;
		private double _offHours = 0;
		private double _accumHours = 0;
		private DateTime? _approvedDate = null;
        private DateTime? _submittedDate = null;
		private DateTime? _modifiedDate = null;
		private int? _stage = null;

		/// <summary>
		/// Strings start as string.Empty, so getters return an empty string rather than null until
		/// a setter runs. A setter still stores null if it is given null.
		/// </summary>
		private string _empNo = string.Empty;
		private string _status = string.Empty;
		private string _workGroup = string.Empty;
		private string _shift = string.Empty;
		private string _actualShift = string.Empty;
		private string _weekDay = string.Empty;
		private string _odd = string.Empty;
		private string _empRemark = string.Empty;
		private string _supRemark = string.Empty;
		private string _disabled = string.Empty;
		private string _approvedBy = string.Empty;
		private string _submittedBy = string.Empty;
		private string _modifiedBy = string.Empty;
		private string _error = string.Empty;
		private string _type = string.Empty;
		private string _period = string.Empty;
		private string _cycle = string.Empty;
		private string _fileName = string.Empty;

		/// <summary>
		/// Most nested groups are created eagerly, so callers can write Late.Hours without a null
		/// check. Break, Lieu and JobSheet start null and must be assigned before their members are
		/// read.
		/// </summary>
		public LT Late = new LT();
		public UT Undertime = new UT();
		public BK Break;
		public OT Overtime = new OT();
		public DR DayRate = new DR();
		public ALW Allowance = new ALW();
		public VAL Value = new VAL();
        public TXT Text = new TXT();
		public ROUTE Route = new ROUTE();
		public LV Leave = new LV();
		public PH PublicHoliday = new PH();
		public WK Week = new WK();
		public ADJ Adjust = new ADJ();
		public TL TimeLine = new TL();
		public CN CrossNight = new CN();
		public CAL Calendar = new CAL();
		public LIEU Lieu;
		public JOBSHEET JobSheet;

        
		/// <summary>
		/// Created fresh for each instance. Nothing in this class ties its contents to the EmpNo
		/// column.
		/// </summary>
		public EmpEntity Emp = new EmpEntity();

		/// <summary>
		/// The constructor calls no setter, so it marks no column itself.
		/// </summary>
		public TimeSheetEntity() : base(_table, _key)
		{
		}

		/// <summary>
		/// Id and EmpName are auto-properties, so assigning them does not call Set. EmpName is also
		/// flagged ReadOnly in its attribute.
		/// </summary>
		[Field("ID", true, "", 0)]
		public int? Id { get; set; }

		[Field("EMP_NAME", false, ReadOnly = true)]
		public string EmpName { get; set; }

		/// <summary>
		/// EmpNo and Date are the only columns here whose attribute has a non-empty name argument
		/// and a nonzero number, 1 for EmpNo and 2 for Date.
		/// </summary>
		[Field("EMP_NO", true, "EmpNo", 1)]
		public string EmpNo
		{
			get { return _empNo; }
			set
			{
				Set("EMP_NO");
				_empNo = value;
			}
		}

		[Field("PAY_PERIOD", true, "", 0)]
		public string PayPeriod
		{
			get { return _period; }
			set
			{
				Set("PAY_PERIOD");
				_period = value;
			}
		}

		[Field("PAY_CYCLE", true, "", 0)]
		public string PayCycle
		{
			get { return _cycle; }
			set
			{
				Set("PAY_CYCLE");
				_cycle = value;
			}
		}

        [Field("STATUS", true, "", 0)]
        public string Status
        {
			get { return _status; }
            set
            {
                Set("STATUS");
                _status = value;
            }
		}

		[Field("WORKGROUP", false, "", 0)]
		public string WorkGroup
		{
			get { return _workGroup; }
			set
			{
				Set("WORKGROUP");
				_workGroup = value;
			}
		}

		[Field("SHIFT", false, "", 0)]
		public string Shift
        {
			get { return _shift; }
            set
            {
                Set("SHIFT");
                _shift = value;
            }
        }

		[Field("ACTUAL_SHIFT", true, "", 0)]
		public string ActualShift
		{
			get { return _actualShift; }
			set
			{
				Set("ACTUAL_SHIFT");
				_actualShift = value;
			}
		}

		[Field("WDAY", false, "", 0)]
		public string WeekDay
		{
			get { return _weekDay; }
            set
            {
                Set("WDAY");
                _weekDay = value;
            }
        }

		[Field("DATE", true, "Date", 2)]
		public DateTime? Date
		{
			get { return _date; }
			set
			{
				Set("DATE");
				_date = value;
			}
		}

		/// <summary>
		/// The property is named TimeInDefault but maps column TIMEIN and has the Description
		/// TimeIn. The unmapped TimeIn auto-property further down is a separate value, and setting
		/// one leaves the other unchanged.
		/// </summary>
		[Field("TIMEIN", true, "", 0, Description = "TimeIn")]
		public TimeSpan? TimeInDefault
		{
			get { return _timeInDefault; }
			set
			{
				Set("TIMEIN");
				_timeInDefault = value;
			}
		}

		[Field("TIMEOUT", true, "", 0, Description = "TimeOut")]
		public TimeSpan? TimeOutDefault
		{
			get { return _timeOutDefault; }
			set
			{
				Set("TIMEOUT");
				_timeOutDefault = value;
			}
		}


		/// <summary>
		/// OTIMEIN and OTIMEOUT keep a second pair of times apart from TIMEIN and TIMEOUT, and
		/// their setters mark those columns on their own.
		/// </summary>
		[Field("OTIMEIN", false, "", 0)]
		public TimeSpan? TimeInOriginal
		{
			get { return _timeInOriginal; }
			set
			{
				Set("OTIMEIN");
				_timeInOriginal = value;
			}
		}

		[Field("OTIMEOUT", false, "", 0)]
		public TimeSpan? TimeOutOriginal
		{
			get { return _timeOutOriginal; }
			set
			{
				Set("OTIMEOUT");
				_timeOutOriginal = value;
			}
		}

        /// <summary>
        /// Hours are stored as given with no rounding here. For example, setting WorkHours to 7.5
        /// marks WK_HRS and stores 7.5.
        /// </summary>
        [Field("WK_HRS", false, "", 0)]
		public double WorkHours
        {
			get { return _workHours; }
            set
            {
                Set("WK_HRS");
                _workHours = value;
            }
        }

		[Field("NM_HRS", false, "", 0)]
		public double NormalHours
		{
			get { return _normalHours; }
			set
			{
				Set("NM_HRS");
				_normalHours = value;
			}
		}

		[Field("EXT_HRS", false, "", 0)]
		public double ExtraHours
		{
			get { return _extraHours; }
			set
			{
				Set("EXT_HRS");
				_extraHours = value;
			}
		}

		[Field("EXT_TI_HRS", false, "", 0)]
		public double ExtraEarlyInHours
		{
			get { return _extraTiHours; }
			set
			{
				Set("EXT_TI_HRS");
				_extraTiHours = value;
			}
		}

		[Field("OFF_DAY", false, "", 0)]
		public double OffDay
		{
			get { return _offDay; }
			set
			{
				Set("OFF_DAY");
				_offDay = value;
			}
		}

		[Field("OFF_HRS", false, "", 0)]
		public double OffHours
		{
			get { return _offHours; }
			set
			{
				Set("OFF_HRS");
				_offHours = value;
			}
		}

		[Field("ACCUM_HRS", false ,"",0)]
		public double AccumHours
		{
			get { return _accumHours; }
			set
			{
				Set("ACCUM_HRS");
				_accumHours = value;
			}
		}

        [Field("ODD", false, "", 0)]
        public string Odd
        {
			get { return _odd; }
            set
            {
                Set("ODD");
                _odd = value;
            }
        }

        [Field("EMP_REMARK", true, "", 0)]
        public string EmpRemark
        {
			get { return _empRemark; }
			set
			{
				Set("EMP_REMARK");
				_empRemark = value;
			}
        }

		[Field("SUP_REMARK", true, "", 0)]
		public string SupRemark
		{
			get { return _supRemark; }
			set
			{
				Set("SUP_REMARK");
				_supRemark = value;
			}
		}

		[Field("DISABLED", true, "", 0)]
		public string Disabled
		{
			get { return _disabled; }
			set
			{
				Set("DISABLED");
				_disabled = value;
			}
		}

		[Field("SUBMITTED_BY", true, "", 0)]
		public string SubmittedBy
		{
			get { return _submittedBy; }
			set
			{
				Set("SUBMITTED_BY");
				_submittedBy = value;
			}
		}

		[Field("SUBMITTED_DATE", true, "", 0)]
		public DateTime? SubmittedDate
		{
			get { return _submittedDate; }
			set
			{
				Set("SUBMITTED_DATE");
				_submittedDate = value;
			}
		}

		[Field("MODIFIED_BY", true, "", 0)]
		public string ModifiedBy
		{
			get { return _modifiedBy; }
			set
			{
				Set("MODIFIED_BY");
				_modifiedBy = value;
			}
		}

		[Field("MODIFIED_DATE", true, "", 0)]
		public DateTime? ModifiedDate
		{
			get { return _modifiedDate; }
			set
			{
				Set("MODIFIED_DATE");
				_modifiedDate = value;
			}
		}

        [Field("APPROVED_BY", true, "", 0)]
        public string ApprovedBy
        {
			get { return _approvedBy; }
			set
			{
				Set("APPROVED_BY");
				_approvedBy = value;
			}
        }
        
        [Field("APPROVED_DATE", true, "", 0)]
        public DateTime? ApprovedDate
        {
			get { return _approvedDate; }
			set
			{
				Set("APPROVED_DATE");
				_approvedDate = value;
			}
        }

		[Field("ERROR", false, "", 0)]
		public string Error
		{
			get { return _error; }
			set
			{
				Set("ERROR");
				_error = value;
			}
		}

		[Field("TYPE", false, "", 0)]
		public string Type
		{
			get { return _type; }
			set
			{
				Set("TYPE");
				_type = value;
			}
		}

		/// <summary>
		/// Stage has no Field attribute and its setter skips Set, so assigning it marks no column.
		/// </summary>
		public int? Stage
		{
			get { return _stage; }
			set
			{
				_stage = value;
			}
		}

		[Field("FILE_NAME", true, "", 0)]
		public string FileName
		{
			get { return _fileName; }
			set
			{
				Set("FILE_NAME");
				_fileName = value;
			}
		}

		/// <summary>
		/// These are working values with no Field attribute and no Set call, so they never mark a
		/// column. They start as null, 0 or false.
		/// </summary>
		public TimeSpan? TimeInOriginal2 { get; set; }
		public TimeSpan? TimeOutOriginal2 { get; set; }

		public TimeSpan? TimeIn { get; set; }
		public TimeSpan? TimeOut { get; set; }
		public TimeSpan? WorkSpan { get; set; }
		public double WorkHoursNoMeal { get; set; }
		public bool IsAutoShift { get; set; }
		public bool IsWeeklyShift { get; set; }
		public bool IsSplitShift { get; set; }
		public bool IsOff { get; set; }
		public double? RequisiteHrs { get; set; }
		public double? RequisiteHrsForTimeIn { get; set; }
		public TimeSpan? RequisiteTimeIn { get; set; }
		public TimeSpan? RequisiteTimeOut { get; set; }

		public string ApprovedByName { get; set; }
		public string State { get; set; }

		/// <summary>
		/// Links to other TimeSheetEntity instances. Both start null, so code that walks them must
		/// stop at null.
		/// </summary>
		public TimeSheetEntity Previous { get; set; }
		public TimeSheetEntity Next { get; set; }

		/// <summary>
		/// Hours and IsLate carry Field attributes, but as auto-properties they never call the
		/// outer Set, so changing them marks nothing.
		/// </summary>
		public class LT
		{
			public TimeSpan? TimeSpan { get; set; }
			public double HoursNoRound { get; set; }

			[Field("LT_HRS", true, "", 0)]
			public double Hours { get; set; }

			[Field("LT_YN", true, "", 0)]
			public string IsLate { get; set; }
		}

		/// <summary>
		/// This wrapper returns the same object as the Late field, so replacing Late also changes
		/// what _Late returns. It has no setter.
		/// </summary>
		[Group("Late")]
		public LT _Late
		{
			get { return Late; }
		}

		public class UT
		{
			public TimeSpan? TimeSpan { get; set; }
			public double HoursNoRound { get; set; }

			[Field("UT_HRS", true, "", 0)]
			public double Hours { get; set; }

			[Field("UT_YN", true, "", 0)]
			public string IsUndertime { get; set; }
		}

		[Group("Undertime")]
		public UT _Undertime
		{
			get { return Undertime; }
		}

		public class BK
		{
			[Field("BK_IN", true, "", 0)]
			public TimeSpan? TimeIn { get; set; }

			[Field("BK_OUT", true, "", 0)]
			public TimeSpan? TimeOut { get; set; }

			public TimeSpan? TimeSpan { get; set; }
			public double Hours { get; set; }
			public double LateHours { get; set; }
		}

        /// <summary>
        /// Unlike most wrappers, _Break has no Group attribute, and it returns null while Break is
        /// unassigned.
        /// </summary>
        public BK _Break
        {
			get { return Break; }
        }

		public class OT
		{
			public TimeSpan? TimeSpan { get; set; }
            public double Hours { get; set; }
            public double HoursNoRound { get; set; }
            public double HoursNoMinusLate { get; set; }
			/// <summary>
			/// Items maps a string key to a component. Add with an existing key throws
			/// ArgumentException, while the indexer overwrites the earlier entry.
			/// </summary>
			public Dictionary<string, ComponentEntity> Items = new Dictionary<string, ComponentEntity>();

            /// <summary>
            /// Each sub-bucket has its own Items dictionary, so the same key can appear in
            /// Overtime.Items and in CrossNight.Items without clashing.
            /// </summary>
            public OTType CrossNight = new OTType();
            public ETType EarlyIn = new ETType();
            public TTType Total = new TTType();
            public BTType Break = new BTType();
        }

		public class OTType
		{
			public TimeSpan? TimeSpan { get; set; }
			public double Hours { get; set; }
            public double HoursNoRound { get; set; }
			public Dictionary<string, ComponentEntity> Items = new Dictionary<string, ComponentEntity>();
        }
        
		public class ETType
		{
			public TimeSpan? TimeSpan { get; set; }
			public double Hours { get; set; }
            public double HoursNoRound { get; set; }
			public Dictionary<string, ComponentEntity> Items = new Dictionary<string, ComponentEntity>();
        }

		public class TTType
		{
			public TimeSpan? TimeSpan { get; set; }
			public double Hours { get; set; }
            public double HoursNoRound { get; set; }
			public Dictionary<string, ComponentEntity> Items = new Dictionary<string, ComponentEntity>();
        }

		public class BTType
		{
			public TimeSpan? TimeSpan { get; set; }
			public double Hours { get; set; }
            public double HoursNoRound { get; set; }
			public Dictionary<string, ComponentEntity> Items = new Dictionary<string, ComponentEntity>();
        }

		[Group("Overtime")]
        public OT _Overtime
        {
			get { return Overtime; }
        }

		public class DR
		{
			public TimeSpan? TimeSpan { get; set; }
			public double Hours { get; set; }
			public Dictionary<string, ComponentEntity> Items = new Dictionary<string, ComponentEntity>();

			/// <summary>
			/// Both sub-buckets share the DRType shape but are separate instances, so figures
			/// written into one never show up in the other.
			/// </summary>
			public DRType CrossNight = new DRType();
			public DRType PublicHoliday = new DRType();
		}

		public class DRType
		{
			public TimeSpan? TimeSpan { get; set; }
			public double Hours { get; set; }
			public Dictionary<string, ComponentEntity> Items = new Dictionary<string, ComponentEntity>();
		}

		[Group("DayRate")]
        public DR _DayRate
        {
			get { return DayRate; }
        }

		public class ALW
        {
			public TimeSpan? TimeSpan { get; set; }
			public double Hours { get; set; }
			public Dictionary<string, ComponentEntity> Items = new Dictionary<string, ComponentEntity>();

		}

		[Group("Allowance")]
        public ALW _Allowance
        {
			get { return Allowance; }
        }

		public class VAL
		{
			public TimeSpan? TimeSpan { get; set; }
			public double Hours { get; set; }
			public Dictionary<string, ComponentEntity> Items = new Dictionary<string, ComponentEntity>();
		}

		public class TXT
        {
			public Dictionary<string, ComponentEntity> Items = new Dictionary<string, ComponentEntity>();
        }

		public class ROUTE
		{
			public Dictionary<string, ComponentEntity> Items = new Dictionary<string, ComponentEntity>();
        }

		[Group("Value")]
		public VAL _Value
		{
			get { return Value; }
		}

		[Group("Text")]
		public TXT _Txt
		{
			get { return Text; }
		}

		[Group("Route")]
		public ROUTE _Route
		{
			get { return Route; }
		}

		public class LV
        {
			/// <summary>
			/// Description is the only mapped member of the leave group, under column LV. The
			/// remaining members are working values.
			/// </summary>
			[Field("LV",true,"", 0)]
			public string Description { get; set; }

			public LeaveType Type { get; set; }
			public string LeaveCode { get; set; }
			public string AmPm { get; set; }
			public double Day { get; set; }
			public double Hours { get; set; }
			public bool IsLeave { get; set; }
			/// <summary>
			/// Items is a list rather than a dictionary, so several entries for the same Date and
			/// LeaveCode can coexist. They stay in insertion order.
			/// </summary>
			public List<LVType> Items = new List<LVType>();
        }

		public class LVType
		{
			public DateTime Date { get; set; }
			public string LeaveCode { get; set; }
			public string AmPm { get; set; }
			public double Day { get; set; }
			public double Hours { get; set; }
		}

		[Group("Leave")]
        public LV _Leave
        {
			get { return Leave; }
        }

		/// <summary>
		/// Only Day and Hours are mapped, to PH_DAY and PH_HRS. The flags and descriptions are
		/// working values only.
		/// </summary>
		public class PH
        {

			[Field("PH_DAY", true, "", 0)]
			public double Day { get; set; }

			[Field("PH_HRS", true, "", 0)]
			public double Hours { get; set; }

			public string Description { get; set; }
			public bool IsPh { get; set; }
			public bool IsPhEve { get; set; }
			public bool IsPhOnNextDay { get; set; }

			public string PhOnNextDayDescription { get; set; }
        }

		[Group("Ph")]
        public PH _Ph
        {
			get { return PublicHoliday; }
        }

		[Group("Week")]
		public WK _Week
		{
			get { return Week; }
		}

		[Group("Adjust")]
		public ADJ _Adjust
		{
			get { return Adjust; }
		}

		/// <summary>
		/// Nothing here rounds, so Hours and HoursNoRound differ only if a caller fills them
		/// differently.
		/// </summary>
		public class CN
        {
			public TimeSpan? TimeSpan { get; set; }
			public double Hours { get; set; }
			public double HoursNoRound { get; set; }
			public bool IsCrossNight { get; set; }
        }

		public class TL
		{
			/// <summary>
			/// Each grid holds 48 by 60 flags, all false at creation. Indexes outside 0–47 and 0–59
			/// throw IndexOutOfRangeException; for example, WorkHrs[48, 0] fails.
			/// </summary>
			public bool[,] WorkHrs = new bool[ 48,60 ];
			public bool[,] NormalHrs = new bool[ 48,60 ];

			public OTTL Overtime = new OTTL();
			public ALWTL Allowance = new ALWTL();
			public DRTL DayRate = new DRTL();
			public BKTL Break = new BKTL();
		}

		public class OTTL
		{
			/// <summary>
			/// Named grids are stored by key, and nothing here sizes them, so a stored array need
			/// not be 48 by 60 like the grids above.
			/// </summary>
			public Dictionary<string,bool[,]> Items = new Dictionary<string,bool[,]>();
			public ETTL EarlyIn = new ETTL();
		}

		public class ETTL
		{
			public Dictionary<string,bool[,]> Items = new Dictionary<string,bool[,]>();
		}

		public class ALWTL
		{
			public Dictionary<string,bool[,]> Items = new Dictionary<string,bool[,]>();
		}

		public class DRTL
		{
			public Dictionary<string,bool[,]> Items = new Dictionary<string,bool[,]>();
			public PRTL PublicHoliday = new PRTL();
		}

		public class PRTL
		{
			public Dictionary<string,bool[,]> Items = new Dictionary<string,bool[,]>();
		}

		public class BKTL
		{
			public Dictionary<string,bool[,]> Items = new Dictionary<string,bool[,]>();
		}

        /// <summary>
        /// WorkGroup and Shift here, and in WK, are independent of the outer WORKGROUP and SHIFT
        /// columns. Setting one does not update the others or mark any column.
        /// </summary>
        public class CAL
        {
            public string WorkGroup { get; set; }
            public string Shift { get; set; }
            public string WorkCode { get; set; }
        }

        public class WK
        {
			/// <summary>
			/// Period maps column PERIOD, which is separate from PAY_PERIOD on the outer entity.
			/// </summary>
			[Field("PERIOD",true,"", 0)]
			public string Period { get; set; }

			public string WorkGroup { get; set; }
            public string Shift { get; set; }
            public DateTime? StartDate { get; set; }
            public DateTime? EndDate { get; set; }
            public DateTime? ProrateDate { get; set; }
            public double? ShiftHours { get; set; }
        }

		public class ADJ
		{
			/// <summary>
			/// Adjustments are keyed by string and follow the same dictionary rules as the
			/// component buckets: Add throws on a duplicate key, while the indexer replaces the
			/// entry.
			/// </summary>
			public Dictionary<string, AdjustEntity> Items = new Dictionary<string, AdjustEntity>();
		} 

		/// <summary>
		/// _Lieu and _JobSheet carry no Group attribute and return null until Lieu and JobSheet are
		/// assigned.
		/// </summary>
		public LIEU _Lieu
		{
			get { return Lieu; }
		}

		public JOBSHEET _JobSheet
		{
			get { return JobSheet; }
		}

		/// <summary>
		/// IsLieu is a string rather than a bool, like the outer Disabled column, so callers
		/// compare text values instead of testing true or false.
		/// </summary>
		public class LIEU
		{
			public string IsLieu { get; set; }
			public double Day { get; set; }
			public double Hours { get; set; }
		}

		public class JOBSHEET
		{
			public string JobNo { get; set; }
			public string ActivityNo { get; set; }
			public string TaskNo { get; set; }
		}
	}
}
