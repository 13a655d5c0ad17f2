/*
 * Holds the main overtime settings of a shift and owns five child groups: early-in, total,
 * cross-night, public-holiday and cross-night-to-public-holiday. Each mapped setter hands the
 * owning ShiftEntity and its column name to the inherited Set before storing the value. The child
 * groups are plain fields, also exposed through Group-attributed read-only properties. The
 * children are built with their parameterless constructors, so their ShiftEntity is null unless it
 * is assigned later. Two ratio lists, Ratios and EntitlementRatios, are kept apart, and RoundStart
 * is an auto-property that bypasses Set.
 */
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared.Entities;

using System;
using System.Collections.Generic;

namespace Lorrerex.Solution.TimeSheet.Entities
{
    public class OvertimeEntity : BaseEntity
    {
        public ShiftEntity ShiftEntity;
        /// <summary>
        /// The three string settings start as empty strings, so their getters return empty rather
        /// than null before any assignment.
        /// </summary>
        private string _otMinusLate = string.Empty;
        private string _otOnLeave = string.Empty;
        private string _otBreakSequence = string.Empty;

        /// <summary>
        /// The numeric settings are nullable, so an unset value stays null and is distinct from
        /// zero.
        /// </summary>
        private double? _otMinWorkHours;
        private double? _otMinNormalHours;
        private double? _otMin;
        private double? _otMax;
        private TimeSpan? _otStartTime;
        private double? _otStartHours;
        private double? _otRound;

        /// <summary>
        /// The two flags are plain bools and read false until assigned.
        /// </summary>
        private bool _otReq;
        private bool _otLimit;

        /// <summary>
        /// Each child group is created here, so it exists from construction on, and its group
        /// property returns null only if the field is later set to null.
        /// </summary>
        public OvertimeEarlyInEntity EarlyIn = new OvertimeEarlyInEntity();

        public OvertimeTotalEntity Total = new OvertimeTotalEntity();

        public OvertimeCrossNightEntity CrossNight = new OvertimeCrossNightEntity();

        public OvertimePublicHolidayEntity PublicHoliday = new OvertimePublicHolidayEntity();

        public OvertimeCrossNightToPublicHolidayEntity CrossNightToPublicHoliday = new OvertimeCrossNightToPublicHolidayEntity();

        public IEnumerable<RatioEntity> Ratios;

        /// <summary>
        /// Kept apart from Ratios. Both are plain fields, so assigning either one does not call
        /// Set.
        /// </summary>
        public IEnumerable<RatioEntity> EntitlementRatios;

        [Field("OT_MIN_WK_HRS", true)]
        public double? MinWorkHours
        {
            get
            {
                return _otMinWorkHours;
            }
            set
            {
                Set(ShiftEntity, "OT_MIN_WK_HRS");
                _otMinWorkHours = value;
            }
        }

        [Field("OT_MIN_NM_HRS", true)]
        public double? MinNormalHours
        {
            get
            {
                return _otMinNormalHours;
            }
            set
            {
                Set(ShiftEntity, "OT_MIN_NM_HRS");
                _otMinNormalHours = value;
            }
        }

        [Field("OT_MIN", true)]
        public double? Min
        {
            get { return _otMin; }
            set
            {
                Set(ShiftEntity, "OT_MIN");
                _otMin = value;
            }
        }

        [Field("OT_MAX", true)]
        public double? Max
        {
            get
            {
                return _otMax;
            }
            set
            {
                Set(ShiftEntity, "OT_MAX");
                _otMax = value;
            }
        }

        /// <summary>
        /// StartTime is a nullable TimeSpan and StartHours a nullable double, and they map to the
        /// separate columns OT_START_TIME and OT_START_HRS.
        /// </summary>
        [Field("OT_START_TIME", true)]
        public TimeSpan? StartTime
        {
            get
            {
                return _otStartTime;
            }
            set
            {
                Set(ShiftEntity, "OT_START_TIME");
                _otStartTime = value;
            }
        }

        [Field("OT_START_HRS", true)]
        public double? StartHours
        {
            get
            {
                return _otStartHours;
            }
            set
            {
                Set(ShiftEntity, "OT_START_HRS");
                _otStartHours = value;
            }
        }

        [Field("OT_RND", true)]
        public double? Round
        {
            get
            {
                return _otRound;
            }
            set
            {
                Set(ShiftEntity, "OT_RND");
                _otRound = value;
            }
        }

        [Field("OT_MINUS_LT", true)]
        public string MinusLate
        {
            get
            {
                return _otMinusLate;
            }
            set
            {
                Set(ShiftEntity, "OT_MINUS_LT");
                _otMinusLate = value;
            }
        }

        [Field("OT_ON_LV", true)]
        public string OnLeave
        {
            get
            {
                return _otOnLeave;
            }
            set
            {
                Set(ShiftEntity, "OT_ON_LV");
                _otOnLeave = value;
            }
        }

        /// <summary>
        /// Requisition and Limit are non-nullable, so reading them before assignment gives false
        /// rather than null.
        /// </summary>
        [Field("OT_REQ", true)]
        public bool Requisition
        {
            get
            {
                return _otReq;
            }
            set
            {
                Set(ShiftEntity, "OT_REQ");
                _otReq = value;
            }
        }

        [Field("OT_BREAK_SEQ", true)]
        public string BreakSequence
        {
            get
            {
                return _otBreakSequence;
            }
            set
            {
                Set(ShiftEntity, "OT_BREAK_SEQ");
                _otBreakSequence = value;
            }
        }

        [Field("OT_LIMIT", true)]
        public bool Limit
        {
            get
            {
                return _otLimit;
            }
            set
            {
                Set(ShiftEntity, "OT_LIMIT");
                _otLimit = value;
            }
        }

        /// <summary>
        /// Has no Field attribute and no Set call, so changing it goes through neither of the
        /// mechanisms the mapped properties use.
        /// </summary>
        public double? RoundStart { get; set; }

        public OvertimeEntity(ShiftEntity shiftEntity) : base("", "")
        {
            ShiftEntity = shiftEntity;
        }

        /// <summary>
        /// Leaves ShiftEntity null, and every mapped setter then passes null to Set.
        /// </summary>
        public OvertimeEntity() : base("", "") { }

        #region group

        /// <summary>
        /// Each group property returns the instance held in the matching public field, so replacing
        /// the field changes what the group yields.
        /// </summary>
        [Group("EarlyIn")]
        public OvertimeEarlyInEntity _EarlyIn
        {
            get { return EarlyIn; }
        }

        [Group("Total")]
        public OvertimeTotalEntity _Total
        {
            get { return Total; }
        }

        [Group("OTCrossNight")]
        public OvertimeCrossNightEntity _OtCrossNight
        {
            get { return CrossNight; }
        }

        [Group("OTPublicHoliday")]
        public OvertimePublicHolidayEntity _OtPublicHoliday
        {
            get { return PublicHoliday; }
        }

        [Group("OTCrossnightPh")]
        public OvertimeCrossNightToPublicHolidayEntity _OtCrossNightToPh
        {
            get { return CrossNightToPublicHoliday; }
        }

        #endregion
    }
}
