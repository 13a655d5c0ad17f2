/*
 * Holds the rounding, minimum, maximum and start-time settings for the cross-night overtime group
 * under the OT_CN_ column names, plus a RatioEntity list. Every setter calls the inherited Set
 * with the owning ShiftEntity and the column name, then stores the value. All four settings start
 * as null.
 */
using Lorrerex.Misc.Attributes;
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.TimeSheet.Entities
{
    public class OvertimeCrossNightEntity : BaseEntity
    {
        public ShiftEntity ShiftEntity;

        private double? _otCnRound;
        private double? _otCnMin;
        private double? _otCnMax;
        private TimeSpan? _otCnStartTime;
        public IEnumerable<RatioEntity> Ratios;

        /// <summary>
        /// Round, Min and Max are nullable, so null stays distinct from zero, and the code here
        /// applies no range or ordering check between Min and Max.
        /// </summary>
        [Field("OT_CN_RND", true)]
        public double? Round
        {
            get { return _otCnRound; }
            set
            {
                Set(ShiftEntity, "OT_CN_RND");
                _otCnRound = value;
            }
        }

        [Field("OT_CN_MIN", true)]
        public double? Min
        {
            get { return _otCnMin; }
            set
            {
                Set(ShiftEntity, "OT_CN_MIN");
                _otCnMin = value;
            }
        }

        [Field("OT_CN_MAX", true)]
        public double? Max
        {
            get { return _otCnMax; }
            set
            {
                Set(ShiftEntity, "OT_CN_MAX");
                _otCnMax = value;
            }
        }

        [Field("OT_CN_START_TIME", true)]
        public TimeSpan? StartTime
        {
            get { return _otCnStartTime; }
            set
            {
                Set(ShiftEntity, "OT_CN_START_TIME");
                _otCnStartTime = value;
            }
        }

        public OvertimeCrossNightEntity(ShiftEntity shiftEntity) : base("", "")
        {
            ShiftEntity = shiftEntity;
        }

        public OvertimeCrossNightEntity() : base("", "") { }
    }
}
