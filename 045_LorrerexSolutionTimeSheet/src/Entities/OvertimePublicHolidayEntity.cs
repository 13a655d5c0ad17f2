/*
 * Holds the rounding, minimum, maximum and start-time settings for public-holiday overtime under
 * the OT_PH_ column names, plus a RatioEntity list. Each setter calls the inherited Set with the
 * owning ShiftEntity and the column name, and only then stores the value.
 */
using Lorrerex.Misc.Attributes;
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.TimeSheet.Entities
{
    public class OvertimePublicHolidayEntity : BaseEntity
    {
        public ShiftEntity ShiftEntity;

        /// <summary>
        /// All four settings are nullable and start as null, so an unset value can be told apart
        /// from zero.
        /// </summary>
        private double? _otPhRound;
        private double? _otPhMin;
        private double? _otPhMax;
        private TimeSpan? _otPhStartTime;

        public IEnumerable<RatioEntity> Ratios;

        [Field("OT_PH_RND", true)]
        public double? Round
        {
            get { return _otPhRound; }
            set
            {
                Set(ShiftEntity, "OT_PH_RND");
                _otPhRound = value;
            }
        }

        [Field("OT_PH_MIN", true)]
        public double? Min
        {
            get { return _otPhMin; }
            set
            {
                Set(ShiftEntity, "OT_PH_MIN");
                _otPhMin = value;
            }
        }

        [Field("OT_PH_MAX", true)]
        public double? Max
        {
            get { return _otPhMax; }
            set
            {
                Set(ShiftEntity, "OT_PH_MAX");
                _otPhMax = value;
            }
        }

        [Field("OT_PH_START_TIME", true)]
        public TimeSpan? StartTime
        {
            get { return _otPhStartTime; }
            set
            {
                Set(ShiftEntity, "OT_PH_START_TIME");
                _otPhStartTime = value;
            }
        }

        /// <summary>
        /// The shift passed here becomes the first argument of every Set call from this entity.
        /// </summary>
        public OvertimePublicHolidayEntity(ShiftEntity shiftEntity) : base("", "")
        {
            ShiftEntity = shiftEntity;
        }

        public OvertimePublicHolidayEntity() : base("", "") { }
    }
}
