/*
 * Holds the day-rate start time and minimum for a shift and owns two child groups, cross-night and
 * public-holiday. The children are exposed both as public fields and through Group-attributed
 * read-only properties. The setters hand the owning ShiftEntity and the column name to the
 * inherited Set before storing the value.
 */
using Lorrerex.Misc.Attributes;
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.TimeSheet.Entities
{
    public class DayRateEntity : BaseEntity
    {
        public ShiftEntity ShiftEntity;

        private TimeSpan? _drStartTime;
        private double? _drMin;

        public IEnumerable<RatioEntity> Ratios;

        /// <summary>
        /// Built with the parameterless constructor, so the child's own ShiftEntity stays null even
        /// when this entity was built with one.
        /// </summary>
        public DayRateCrossNightEntity CrossNight = new DayRateCrossNightEntity();

        public DayRatePublicHolidayEntity PublicHoliday = new DayRatePublicHolidayEntity();

        [Field("DR_START_TIME", true)]
        public TimeSpan? StartTime
        {
            get { return _drStartTime; }
            set
            {
                Set(ShiftEntity, "DR_START_TIME");
                _drStartTime = value;
            }
        }

        [Field("DR_MIN", true)]
        public double? Min
        {
            get { return _drMin; }
            set
            {
                Set(ShiftEntity, "DR_MIN");
                _drMin = value;
            }
        }

        #region group

        /// <summary>
        /// Returns the same instance as the CrossNight field, so assigning a new object to the
        /// field changes what this group yields.
        /// </summary>
        [Group("DRCrossNight")]
        public DayRateCrossNightEntity _DrCrossNight
        {
            get { return CrossNight; }
        }

        [Group("DRPublicHoliday")]
        public DayRatePublicHolidayEntity _DrPublicHoliday
        {
            get { return PublicHoliday; }
        }

        #endregion

        public DayRateEntity(ShiftEntity shiftEntity) : base("", "")
        {
            ShiftEntity = shiftEntity;
        }

        public DayRateEntity() : base("", "") { }
    }
}
