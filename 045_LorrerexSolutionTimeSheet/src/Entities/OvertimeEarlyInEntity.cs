/*
 * Holds the early-in overtime settings: an OnLeave string plus a nullable round, minimum, maximum
 * and start time under the OT_TI_ column names, and a RatioEntity list. Each setter calls the
 * inherited Set with the owning ShiftEntity and the column name before it stores the value. Set
 * therefore runs while the getter still returns the old value.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.TimeSheet.Entities
{
    public class OvertimeEarlyInEntity : BaseEntity
    {
        public ShiftEntity ShiftEntity;
        /// <summary>
        /// Starts as an empty string rather than null, so OnLeave reads as empty until it is
        /// assigned.
        /// </summary>
        private string _otTiOnLeave = string.Empty;

        private double? _otTiRound;
        private double? _otTiMin;
        private double? _otTiMax;
        private TimeSpan? _otTiStartTime;

        [Field("OT_TI_ON_LV", true)]
        public string OnLeave
        {
            get { return _otTiOnLeave; }
            set
            {
                Set(ShiftEntity, "OT_TI_ON_LV");
                _otTiOnLeave = value;
            }
        }

        [Field("OT_TI_RND", true)]
        public double? Round
        {
            get { return _otTiRound; }
            set
            {
                Set(ShiftEntity, "OT_TI_RND");
                _otTiRound = value;
            }
        }

        [Field("OT_TI_MIN", true)]
        public double? Min
        {
            get { return _otTiMin; }
            set
            {
                Set(ShiftEntity, "OT_TI_MIN");
                _otTiMin = value;
            }
        }

        [Field("OT_TI_MAX", true)]
        public double? Max
        {
            get { return _otTiMax; }
            set
            {
                Set(ShiftEntity, "OT_TI_MAX");
                _otTiMax = value;
            }
        }

        [Field("OT_TI_START_TIME", true)]
        public TimeSpan? StartTime
        {
            get { return _otTiStartTime; }
            set
            {
                Set(ShiftEntity, "OT_TI_START_TIME");
                _otTiStartTime = value;
            }
        }

        /// <summary>
        /// Declared after the properties but is a plain field, so assigning it does not call Set.
        /// </summary>
        public IEnumerable<RatioEntity> Ratios;

        public OvertimeEarlyInEntity(ShiftEntity shiftEntity) : base("", "")
        {
            ShiftEntity = shiftEntity;
        }

        public OvertimeEarlyInEntity() : base("", "") { }
    }
}
