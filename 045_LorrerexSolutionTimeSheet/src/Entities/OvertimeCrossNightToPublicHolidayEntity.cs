/*
 * Holds the rounding, minimum, maximum and start-time settings for overtime that crosses the night
 * into a public holiday, under the OT_CN_PH_ column names, with its own RatioEntity list. Each
 * setter first passes the owning ShiftEntity and the column name to the inherited Set, then stores
 * the value.
 */
using Lorrerex.Misc.Attributes;
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.TimeSheet.Entities
{
    public class OvertimeCrossNightToPublicHolidayEntity : BaseEntity
    {
        public ShiftEntity ShiftEntity;

        private double? _otCnPhRound;
        private double? _otCnPhMin;
        private double? _otCnPhMax;
        private TimeSpan? _otCnPhStartTime;

        public IEnumerable<RatioEntity> Ratios;


        [Field("OT_CN_PH_RND", true)]
        public double? Round
        {
            get { return _otCnPhRound; }
            set
            {
                Set(ShiftEntity, "OT_CN_PH_RND");
                _otCnPhRound = value;
            }
        }

        [Field("OT_CN_PH_MIN", true)]
        public double? Min
        {
            get { return _otCnPhMin; }
            set
            {
                Set(ShiftEntity, "OT_CN_PH_MIN");
                _otCnPhMin = value;
            }
        }

        [Field("OT_CN_PH_MAX", true)]
        public double? Max
        {
            get { return _otCnPhMax; }
            set
            {
                Set(ShiftEntity, "OT_CN_PH_MAX");
                _otCnPhMax = value;
            }
        }

        /// <summary>
        /// StartTime is a nullable TimeSpan, so an unset start reads as null rather than as a zero
        /// span.
        /// </summary>
        [Field("OT_CN_PH_START_TIME", true)]
        public TimeSpan? StartTime
        {
            get { return _otCnPhStartTime; }
            set
            {
                Set(ShiftEntity, "OT_CN_PH_START_TIME");
                _otCnPhStartTime = value;
            }
        }

        public OvertimeCrossNightToPublicHolidayEntity(ShiftEntity shiftEntity) : base("", "")
        {
            ShiftEntity = shiftEntity;
        }

        /// <summary>
        /// With this constructor ShiftEntity is null, and every setter then passes that null to
        /// Set.
        /// </summary>
        public OvertimeCrossNightToPublicHolidayEntity() : base("", "") { }
    }
}
