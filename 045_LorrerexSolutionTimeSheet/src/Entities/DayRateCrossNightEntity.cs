/*
 * Carries a nullable start time and a nullable minimum under the DR_CN_ column names, plus its
 * RatioEntity list. Each setter first calls the inherited Set with the owning ShiftEntity and the
 * column name, then stores the value.
 */
using Lorrerex.Misc.Attributes;
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.TimeSheet.Entities
{
    public class DayRateCrossNightEntity : BaseEntity
    {
        public ShiftEntity ShiftEntity;

        private TimeSpan? _drCnStartTime;
        private double? _drCnMin;

        public IEnumerable<RatioEntity> Ratios;

        [Field("DR_CN_START_TIME", true)]
        public TimeSpan? StartTime
        {
            get { return _drCnStartTime; }
            set
            {
                Set(ShiftEntity, "DR_CN_START_TIME");
                _drCnStartTime = value;
            }
        }

        [Field("DR_CN_MIN", true)]
        public double? Min
        {
            get { return _drCnMin; }
            set
            {
                Set(ShiftEntity, "DR_CN_MIN");
                _drCnMin = value;
            }
        }

        public DayRateCrossNightEntity(ShiftEntity shiftEntity) : base("", "")
        {
            ShiftEntity = shiftEntity;
        }

        /// <summary>
        /// Leaves ShiftEntity null, so the setters pass null to Set until the field is assigned.
        /// </summary>
        public DayRateCrossNightEntity() : base("", "") { }
    }
}
