/*
 * Models a shift row together with the settings groups kept on it and the break and rounding lists
 * attached to it. ShiftEntity's own setters pass each core column to Set. The parameterless
 * constructor gives every group except ProrateOvertime and Lieu this shift as owner, and each
 * group setter passes that owner with its column name to Set, so group columns are recorded
 * against the shift rather than the group. The Group-tagged properties return the same group
 * objects by reference, and the break and round lists stay null until a caller assigns them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Shared.Entities;
using Lorrerex.Solution.TimeSheet.Interfaces;

namespace Lorrerex.Solution.TimeSheet.Entities
{
    [Serializable()]
    public class ShiftEntity : BaseEntity, IShiftEntity
    {
        /// <summary>
        /// These constants reach the base only through the parameterless constructor; the
        /// constructor that takes an object does not pass them.
        /// </summary>
        private const string _table = "BRIRENEX_SHIFT";
        private const string _key = "ID";
        /// <summary>
        /// Text columns start as empty strings, TimeSpan and double columns as null, and the two
        /// bool columns as false.
        /// </summary>
        private string _workGroup = string.Empty;
        private string _shift = string.Empty;
        private string _weekDay = string.Empty;
        private string _shiftDescription = string.Empty;
        private string _shiftType = string.Empty;
        private TimeSpan? _timeIn;
        private TimeSpan? _timeOut;
        private TimeSpan? _timeInPm;
        private TimeSpan? _timeOutAm;
        private double? _shiftHours;
        private double? _shiftHoursAm;
        private double? _shiftHoursPm;
        private TimeSpan? _day2Breakline;
        private TimeSpan? _oddClockBreakline;
        /// <summary>
        /// _isOff backs the LV column and _active backs ACTIVE. The field and column names differ,
        /// so trace these by column name.
        /// </summary>
        private bool _isOff;
        private string _splitShift = string.Empty;
        private string _alwProfile = string.Empty;
        private string _ratioProfile = string.Empty;
        private string _roundProfile = string.Empty;
        private bool _active;

        #region :: External class ::

        /// <summary>
        /// The break lists have no initializer and no Field attribute. They are null until
        /// assigned, and a foreach over one that was never assigned throws.
        /// </summary>
        public IEnumerable<BreakEntity> NormalBreakList;
        public IEnumerable<BreakEntity> OtBreakList;
        public IEnumerable<BreakEntity> MealBreakList;

        /// <summary>
        /// The eight round lists of RoundEntity rows are also null until assigned. Nothing here
        /// filters rows by Category, Identifier or Profile, so each list holds exactly the rows a
        /// caller puts in it.
        /// </summary>
        public IEnumerable<RoundEntity> TimeInRounds;
        public IEnumerable<RoundEntity> TimeOutRounds;
        public IEnumerable<RoundEntity> LtRounds;
        public IEnumerable<RoundEntity> UtRounds;
        public IEnumerable<RoundEntity> OtRounds;
        public IEnumerable<RoundEntity> OtTiRounds;
        public IEnumerable<RoundEntity> DrRounds;
        public IEnumerable<RoundEntity> AlwRounds;

        /// <summary>
        /// These initializers create groups with no owner. The parameterless constructor replaces
        /// all of them except ProrateOvertime and Lieu. The constructor that takes an object does
        /// not replace any of them itself.
        /// </summary>
        public CalEntity Calendar = new CalEntity();
        public MealEntity Meal = new MealEntity();
        public LatenessEntity Late = new LatenessEntity();
        public UndertimeEntity Undertime = new UndertimeEntity();
        public AutoMappingEntity AutoMapping = new AutoMappingEntity();
        public PublicHolidayEntity PublicHoliday = new PublicHolidayEntity();
        public OvertimeEntity Overtime = new OvertimeEntity();
        public ProrateOvertimeEntity ProrateOvertime = new ProrateOvertimeEntity();
        public DayRateEntity DayRate = new DayRateEntity();
        public AlwEntity Allowance = new AlwEntity();
        public LieuEntity Lieu = new LieuEntity();
        #endregion

        /// <summary>
        /// Each group gets this shift as owner so its setters record changes against this row of
        /// BRIRENEX_SHIFT.
        /// </summary>
        public ShiftEntity() : base(_table, _key)
        {
            // C# runs the field initializers before this body, so each group created here discards
            // the one made above. Passing this is what lets each group's setters hand the shift to
            // Set.
            Calendar = new CalEntity(this);
            Meal = new MealEntity(this);
            Late = new LatenessEntity(this);
            Undertime = new UndertimeEntity(this);
            AutoMapping = new AutoMappingEntity(this);
            PublicHoliday = new PublicHolidayEntity(this);
            // The object initializer assigns the five Overtime subgroups right after
            // OvertimeEntity is built. Each subgroup receives this same shift.
            Overtime = new OvertimeEntity(this)
            {
                EarlyIn = new OvertimeEarlyInEntity(this),
                CrossNight = new OvertimeCrossNightEntity(this),
                Total = new OvertimeTotalEntity(this),
                PublicHoliday = new OvertimePublicHolidayEntity(this),
                CrossNightToPublicHoliday = new OvertimeCrossNightToPublicHolidayEntity(this)
            };

            // DayRate gets its cross-night and public-holiday subgroups the same way, each also
            // constructed with this shift.
            DayRate = new DayRateEntity(this)
            {
                CrossNight = new DayRateCrossNightEntity(this),
                PublicHoliday = new DayRatePublicHolidayEntity(this)
            };

            Allowance = new AlwEntity(this);
        }

        /// <summary>
        /// No base constructor is named, so the base's parameterless one runs, and the table and
        /// key are not passed. The groups are the field-initializer instances, whose ShiftEntity
        /// fields are null, unless CopyValue assigns others.
        /// </summary>
        public ShiftEntity(object obj)
        {
            this.CopyValue(obj);
        }

        #region :: Fields ::
        /// <summary>
        /// Id is an auto-property with no Set call, so assigning it is the one column change here
        /// that never reaches Set.
        /// </summary>
        [Lorrerex.Misc.Attributes.Field("ID", true)]
        public Int32? Id { get; set; }
        
        /// <summary>
        /// Only WorkGroup, Shift and WeekDay give the Field attribute a caption and a number (1 to
        /// 3).
        /// </summary>
        [Misc.Attributes.Field("WORKGROUP", true, "Work Group", 1)]
        public string WorkGroup
        {
            get { return _workGroup; }
            // Set is called first and values are never compared, so re-assigning an equal value
            // still calls Set.
            set { Set("WORKGROUP"); _workGroup = value; }
        }

        [Misc.Attributes.Field("SHIFT", true, "Shift", 2)]
        public string Shift
        {
            get { return _shift; }
            set { Set("SHIFT"); _shift = value; }
        }

        [Misc.Attributes.Field("WDAY", true, "Week Day", 3)]
        public string WeekDay
        {
            get { return _weekDay; }
            set { Set("WDAY"); _weekDay = value; }
        }

        [Misc.Attributes.Field("SHIFT_DESC", true)]
        public string ShiftDescription
        {
            get { return _shiftDescription; }
            set { Set("SHIFT_DESC"); _shiftDescription = value; }
        }

        [Misc.Attributes.Field("SHIFT_TYPE", true)]
        public string ShiftType
        {
            get { return _shiftType; }
            set { Set("SHIFT_TYPE"); _shiftType = value; }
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

        /// <summary>
        /// TimeInPm and TimeOutAm sit beside TimeIn and TimeOut, and ShiftHoursAm and ShiftHoursPm
        /// beside ShiftHours. The class keeps no relation among these values; for example, the AM
        /// and PM hours are not summed into ShiftHours.
        /// </summary>
        [Misc.Attributes.Field("TI_PM", true)]
        public TimeSpan? TimeInPm
        {
            get { return _timeInPm; }
            set { Set("TI_PM"); _timeInPm = value; }
        }

        [Misc.Attributes.Field("TO_AM", true)]
        public TimeSpan? TimeOutAm
        {
            get { return _timeOutAm; }
            set { Set("TO_AM"); _timeOutAm = value; }
        }

        [Misc.Attributes.Field("SHIFT_HRS", true)]
        public double? ShiftHours
        {
            get { return _shiftHours; }
            set { Set("SHIFT_HRS"); _shiftHours = value; }
        }

        [Misc.Attributes.Field("SHIFT_HRS_AM", true)]
        public double? ShiftHoursAm
        {
            get { return _shiftHoursAm; }
            set { Set("SHIFT_HRS_AM"); _shiftHoursAm = value; }
        }

        [Misc.Attributes.Field("SHIFT_HRS_PM", true)]
        public double? ShiftHoursPm
        {
            get { return _shiftHoursPm; }
            set { Set("SHIFT_HRS_PM"); _shiftHoursPm = value; }
        }

        [Misc.Attributes.Field("DAY2_BT", true)]
        public TimeSpan? Day2Breakline
        {
            get { return _day2Breakline; }
            set { Set("DAY2_BT"); _day2Breakline = value; }
        }

        [Misc.Attributes.Field("ODD_BT", true)]
        public TimeSpan? OddClockBreakline
        {
            get { return _oddClockBreakline; }
            set { Set("ODD_BT"); _oddClockBreakline = value; }
        }

        /// <summary>
        /// IsOff is a non-nullable bool on the LV column, so it defaults to false and cannot be
        /// null.
        /// </summary>
        [Misc.Attributes.Field("LV", true)]
        public bool IsOff
        {
            get { return _isOff; }
            set { Set("LV"); _isOff = value; }
        }

        [Misc.Attributes.Field("SPLIT_SHIFT", true)]
        public string SplitShift
        {
            get { return _splitShift; }
            set { Set("SPLIT_SHIFT"); _splitShift = value; }
        }

        [Misc.Attributes.Field("ALW_PROFILE", true)]
        public string AllowanceProfile
        {
            get { return _alwProfile; }
            set { Set("ALW_PROFILE"); _alwProfile = value; }
        }

        [Misc.Attributes.Field("RATIO_PROFILE", true)]
        public string RatioProfile
        {
            get { return _ratioProfile; }
            set { Set("RATIO_PROFILE"); _ratioProfile = value; }
        }

        [Misc.Attributes.Field("RND_PROFILE", true)]
        public string RoundProfile
        {
            get { return _roundProfile; }
            set { Set("RND_PROFILE"); _roundProfile = value; }
        }

        /// <summary>
        /// IsActive defaults to false, so a shift built in code is inactive until this property is
        /// set.
        /// </summary>
        [Misc.Attributes.Field("ACTIVE", true)]
        public bool IsActive
        {
            get { return _active; }
            set { Set("ACTIVE"); _active = value; }
        }
        #endregion


        /// <summary>
        /// These four flags have no Field attribute and call no Set, so changing them is never
        /// passed to Set and ties them to no column.
        /// </summary>
        public Boolean IsCrossNightShift { get; set; }

        public bool IsWeeklyShift
        {
            get;
            set;
        }

        public Boolean IsFlexShift { get; set; }

        public Boolean IsSplitShift { get; set; }

        #region :: Subclass ::
        /// <summary>
        /// Each Group property returns the public field's current object, not a copy. Editing
        /// through _Calendar therefore changes Calendar, and reassigning the field changes what the
        /// property returns. None of these properties has a setter.
        /// </summary>
        [Group("Calendar")]
        public CalEntity _Calendar
        {
            get { return Calendar; }
        }

        [Group("Meal")]
        public MealEntity _Meal
        {
            get { return Meal; }
        }

        [Group("Late")]
        public LatenessEntity _Late
        {
            get { return Late; }
        }

        [Group("Undertime")]
        public UndertimeEntity _Undertime
        {
            get { return Undertime; }
        }

        [Group("AutoMapping")]
        public AutoMappingEntity _AutoMapping
        {
            get { return AutoMapping; }
        }

        [Group("PublicHoliday")]
        public PublicHolidayEntity _PublicHoliday
        {
            get { return PublicHoliday; }
        }

        [Group("Overtime")]
        public OvertimeEntity _Overtime
        {
            get { return Overtime; }
        }

        /// <summary>
        /// ProrateOvertime and Lieu return the field-initializer instances, which were built
        /// without this shift as owner.
        /// </summary>
        [Group("ProrateOvertime")]
        public ProrateOvertimeEntity _ProrateOvertime
        {
            get { return ProrateOvertime; }
        }

        [Group("DayRate")]
        public DayRateEntity _DayRate
        {
            get { return DayRate; }
        }

        [Group("Allowance")]
        public AlwEntity _Allowance
        {
            get { return Allowance; }
        }

        [Group("Lieu")]
        public LieuEntity _Lieu
        {
            get { return Lieu; }
        }
        #endregion
    }

    /// <summary>
    /// Holds the WORK_CODE setting of a shift. ShiftEntity is a public field, so reassigning it
    /// changes which object later setter calls pass to Set.
    /// </summary>
    [Serializable()]
    public class CalEntity : Lorrerex.Solution.Shared.Entities.BaseEntity
    {        
        public ShiftEntity ShiftEntity;

        /// <summary>
        /// The base receives empty table and key names, and the setter names the owning shift
        /// instead.
        /// </summary>
        public CalEntity(ShiftEntity shiftEntity)
            : base("", "")
        {
            ShiftEntity = shiftEntity;
        }

        /// <summary>
        /// This constructor leaves ShiftEntity null, so the WorkCode setter then passes null to
        /// Set.
        /// </summary>
        public CalEntity()
            : base("", "")
        {
        }

        private string _workCode = string.Empty;

        [Misc.Attributes.Field("WORK_CODE", true)]
        public string WorkCode 
        {
            get { return _workCode; }
            // Set gets the owning shift, so WORK_CODE is recorded as changed on BRIRENEX_SHIFT.
            set { Set((BaseEntity)ShiftEntity, "WORK_CODE"); _workCode = value; }
        }
    }

    /// <summary>
    /// Holds the ten MEAL_ columns of a shift. Every setter passes the owner, cast to BaseEntity,
    /// and its column name to Set before storing the value.
    /// </summary>
    [Serializable()]
    public class MealEntity : Lorrerex.Solution.Shared.Entities.BaseEntity
    {
        public ShiftEntity ShiftEntity;
        public MealEntity(ShiftEntity shiftEntity)
            : base("", "")
        {
            ShiftEntity = shiftEntity;
        }
        /// <summary>
        /// With this constructor ShiftEntity stays null, and every setter below passes that null to
        /// Set.
        /// </summary>
        public MealEntity()
            : base("", "")
        {
        }

        private string _mealMethod = string.Empty;
        private double? _mealHours;
        private double? _mealMin;
        private TimeSpan? _mealTimeOut;
        private TimeSpan? _mealTimeIn;
        /// <summary>
        /// The time-in and time-out windows are four independent nullable values, and the class
        /// checks no order between any start and its end.
        /// </summary>
        private TimeSpan? _mealTimeInStart;
        private TimeSpan? _mealTimeInEnd;
        private TimeSpan? _mealTimeOutStart;
        private TimeSpan? _mealTimeOutEnd;
        private bool _mealMinus;

        [Misc.Attributes.Field("MEAL_METHOD", true)]
        public string Method
        {
            get { return _mealMethod; }
            set { Set((BaseEntity)ShiftEntity, "MEAL_METHOD"); _mealMethod = value; }
        }
        /// <summary>
        /// Hours and Min are separate nullable doubles, so setting one leaves the other unchanged.
        /// </summary>
        [Misc.Attributes.Field("MEAL_HRS", true)]
        public double? Hours
        {
            get { return _mealHours; }
            set { Set((BaseEntity)ShiftEntity, "MEAL_HRS"); _mealHours = value; }
        }
        [Misc.Attributes.Field("MEAL_MIN", true)]
        public double? Min
        {
            get { return _mealMin; }
            set { Set((BaseEntity)ShiftEntity, "MEAL_MIN"); _mealMin = value; }
        }
        [Misc.Attributes.Field("MEAL_TO", true)]
        public TimeSpan? TimeOut
        {
            get { return _mealTimeOut; }
            set { Set((BaseEntity)ShiftEntity, "MEAL_TO"); _mealTimeOut = value; }
        }
        [Misc.Attributes.Field("MEAL_TI", true)]
        public TimeSpan? TimeIn
        {
            get { return _mealTimeIn; }
            set { Set((BaseEntity)ShiftEntity, "MEAL_TI"); _mealTimeIn = value; }
        }
        [Misc.Attributes.Field("MEAL_TI_START", true)]
        public TimeSpan? TimeInStart
        {
            get { return _mealTimeInStart; }
            set { Set((BaseEntity)ShiftEntity, "MEAL_TI_START"); _mealTimeInStart = value; }
        }
        [Misc.Attributes.Field("MEAL_TI_END", true)]
        public TimeSpan? TimeInEnd
        {
            get { return _mealTimeInEnd; }
            set { Set((BaseEntity)ShiftEntity, "MEAL_TI_END"); _mealTimeInEnd = value; }
        }
        [Misc.Attributes.Field("MEAL_TO_START", true)]
        public TimeSpan? TimeOutStart
        {
            get { return _mealTimeOutStart; }
            set { Set((BaseEntity)ShiftEntity,"MEAL_TO_START"); _mealTimeOutStart = value; }
        }
        [Misc.Attributes.Field("MEAL_TO_END", true)]
        public TimeSpan? TimeOutEnd
        {
            get { return _mealTimeOutEnd; }
            set { Set((BaseEntity)ShiftEntity,"MEAL_TO_END"); _mealTimeOutEnd = value; }
        }
        /// <summary>
        /// Minus is a non-nullable bool on MEAL_MINUS, so it defaults to false and cannot be null.
        /// </summary>
        [Misc.Attributes.Field("MEAL_MINUS", true)]
        public bool Minus
        {
            get { return _mealMinus; }
            set { Set((BaseEntity)ShiftEntity, "MEAL_MINUS"); _mealMinus = value; }
        }
    }

    /// <summary>
    /// Holds the LT_ columns of a shift, recorded through the owner as in MealEntity.
    /// UndertimeEntity below has the same members with UT_ columns, except that it stores an end
    /// time where this class stores a start time.
    /// </summary>
    [Serializable()]
    public class LatenessEntity : Lorrerex.Solution.Shared.Entities.BaseEntity
    {
        public ShiftEntity ShiftEntity;
        public LatenessEntity(ShiftEntity shiftEntity)
            : base("", "")
        {
            ShiftEntity = shiftEntity;
        }
        public LatenessEntity()
            : base("", "")
        {
        }

        private string _ltMethod = string.Empty;
        private double? _ltMin;
        /// <summary>
        /// ClearYn and Meal are non-nullable bools that default to false. The other lateness values
        /// are nullable and start null.
        /// </summary>
        private bool _ltClearYn;
        /// <summary>
        /// Round and RoundStart are single values on the shift row, separate from the LtRounds list
        /// of RoundEntity rows that ShiftEntity holds.
        /// </summary>
        private double? _ltRound;
        private double? _ltRoundStart;
        private TimeSpan? _ltStartTime;
        private bool _ltMeal;

        [Misc.Attributes.Field("LT_MIN", true)]
        public double? Min
        {
            get { return _ltMin; }
            set { Set((BaseEntity)ShiftEntity, "LT_MIN"); _ltMin = value; }
        }
        [Misc.Attributes.Field("LT_CLEAR_YN", true)]
        public bool ClearYn
        {
            get { return _ltClearYn; }
            set { Set((BaseEntity)ShiftEntity, "LT_CLEAR_YN"); _ltClearYn = value; }
        }
        [Misc.Attributes.Field("LT_RND", true)]
        public double? Round
        {
            get { return _ltRound; }
            set { Set((BaseEntity)ShiftEntity, "LT_RND"); _ltRound = value; }
        }
        [Misc.Attributes.Field("LT_RND_START", true)]
        public double? RoundStart
        {
            get { return _ltRoundStart; }
            set { Set((BaseEntity)ShiftEntity, "LT_RND_START"); _ltRoundStart = value; }
        }
        [Misc.Attributes.Field("LT_START_TIME", true)]
        public TimeSpan? StartTime
        {
            get { return _ltStartTime; }
            set { Set((BaseEntity)ShiftEntity, "LT_START_TIME"); _ltStartTime = value; }
        }

        [Misc.Attributes.Field("LT_METHOD", true)]
        public string Method
        {
            get { return _ltMethod; }
            set { Set((BaseEntity)ShiftEntity, "LT_METHOD"); _ltMethod = value; }
        }

        [Misc.Attributes.Field("LT_MEAL", true)]
        public bool Meal
        {
            get { return _ltMeal; }
            set { Set((BaseEntity)ShiftEntity, "LT_MEAL"); _ltMeal = value; }
        }
    }

    /// <summary>
    /// Members and types match LatenessEntity one for one on UT_ columns, with EndTime in place of
    /// StartTime. The same owner-and-Set pattern applies, including a null owner when the
    /// parameterless constructor is used.
    /// </summary>
    [Serializable()]
    public class UndertimeEntity : Lorrerex.Solution.Shared.Entities.BaseEntity
    {
        public ShiftEntity ShiftEntity;

        public UndertimeEntity(ShiftEntity shiftEntity)
            : base("", "")
        {
            ShiftEntity = shiftEntity;
        }

        public UndertimeEntity()
            : base("", "")
        {
        }

        private string _utMethod = string.Empty;
        private double? _utMin;
        private bool _utClearYn;
        /// <summary>
        /// Round and RoundStart here are values on the shift row, separate from the UtRounds list
        /// on ShiftEntity.
        /// </summary>
        private double? _utRound;
        private double? _utRoundStart;
        private TimeSpan? _utEndTime;
        private bool _utMeal;

        [Misc.Attributes.Field("UT_MIN", true)]
        public double? Min
        {
            get { return _utMin; }
            set { Set((BaseEntity)ShiftEntity, "UT_MIN"); _utMin = value; }
        }
        [Misc.Attributes.Field("UT_CLEAR_YN", true)]
        public bool ClearYn
        {
            get { return _utClearYn; }
            set { Set((BaseEntity)ShiftEntity, "UT_CLEAR_YN"); _utClearYn = value; }
        }
        [Misc.Attributes.Field("UT_RND", true)]
        public double? Round
        {
            get { return _utRound; }
            set { Set((BaseEntity)ShiftEntity, "UT_RND"); _utRound = value; }
        }
        [Misc.Attributes.Field("UT_RND_START", true)]
        public double? RoundStart
        {
            get { return _utRoundStart; }
            set { Set((BaseEntity)ShiftEntity, "UT_RND_START"); _utRoundStart = value; }
        }
        [Misc.Attributes.Field("UT_END_TIME", true)]
        public TimeSpan? EndTime
        {
            get { return _utEndTime; }
            set { Set((BaseEntity)ShiftEntity, "UT_END_TIME"); _utEndTime = value; }
        }

        [Misc.Attributes.Field("UT_METHOD", true)]
        public string Method
        {
            get { return _utMethod; }
            set { Set((BaseEntity)ShiftEntity, "UT_METHOD"); _utMethod = value; }
        }
        [Misc.Attributes.Field("UT_MEAL", true)]
        public bool Meal
        {
            get { return _utMeal; }
            set { Set((BaseEntity)ShiftEntity, "UT_MEAL"); _utMeal = value; }
        }
    }

    /// <summary>
    /// Holds the AUTO_ columns of a shift: one shift code plus start and end windows for time-in
    /// and time-out. All of them are recorded through the owning shift.
    /// </summary>
    [Serializable()]
    public class AutoMappingEntity : Lorrerex.Solution.Shared.Entities.BaseEntity
    {
        public ShiftEntity ShiftEntity;

        public AutoMappingEntity(ShiftEntity shiftEntity)
            : base("", "")
        {
            ShiftEntity = shiftEntity;
        }

        public AutoMappingEntity()
            : base("", "")
        {
        }

        /// <summary>
        /// AutoShift starts as an empty string and the four window times start as null, and no
        /// order between a start and its end is enforced.
        /// </summary>
        private string _autoShift = string.Empty;
        private TimeSpan? _autoTimeInStart;
        private TimeSpan? _autoTimeInEnd;
        private TimeSpan? _autoTimeOutStart;
        private TimeSpan? _autoTimeOutEnd;

        [Misc.Attributes.Field("AUTO_SHIFT", true)]
        public string AutoShift
        {
            get { return _autoShift; }
            set { Set((BaseEntity)ShiftEntity, "AUTO_SHIFT"); _autoShift = value; }
        }
        [Misc.Attributes.Field("AUTO_TI_START", true)]
        public TimeSpan? TimeInStart
        {
            get { return _autoTimeInStart; }
            set { Set((BaseEntity)ShiftEntity, "AUTO_TI_START"); _autoTimeInStart = value; }
        }
        [Misc.Attributes.Field("AUTO_TI_END", true)]
        public TimeSpan? TimeInEnd
        {
            get { return _autoTimeInEnd; }
            set { Set((BaseEntity)ShiftEntity, "AUTO_TI_END"); _autoTimeInEnd = value; }
        }
        [Misc.Attributes.Field("AUTO_TO_START", true)]
        public TimeSpan? TimeOutStart
        {
            get { return _autoTimeOutStart; }
            set { Set((BaseEntity)ShiftEntity, "AUTO_TO_START"); _autoTimeOutStart = value; }
        }
        /// <summary>
        /// Like every setter in these groups, this one calls Set before storing, whether or not the
        /// value changed.
        /// </summary>
        [Misc.Attributes.Field("AUTO_TO_END", true)]
        public TimeSpan? TimeOutEnd
        {
            get { return _autoTimeOutEnd; }
            set { Set((BaseEntity)ShiftEntity, "AUTO_TO_END"); _autoTimeOutEnd = value; }
        }
    }
}
