/*
 * Holds a nullable start time and minimum for the public-holiday part of the day rate, stored
 * under PR_START_TIME and PR_MIN even though the backing fields carry dr names. Each setter calls
 * Set with the owning ShiftEntity and the column name before storing.
 */
using Lorrerex.Misc.Attributes;
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.TimeSheet.Entities
{
    public class DayRatePublicHolidayEntity : BaseEntity
    {
        public ShiftEntity ShiftEntity;

        private TimeSpan? _drStartTime;
        private double? _drMin;

        public IEnumerable<RatioEntity> Ratios;

        [Field("PR_START_TIME", true)]
        public TimeSpan? StartTime
        {
            get { return _drStartTime; }
            set
            {
                Set(ShiftEntity, "PR_START_TIME");
                _drStartTime = value;
            }
        }


        [Field("PR_MIN", true)]
        public double? Min
        {
            get { return _drMin; }
            set
            {
                Set(ShiftEntity, "PR_MIN");
                _drMin = value;
            }
        }

        /// <summary>
        /// The shift given here is the first argument of every Set call made by this entity's
        /// setters.
        /// </summary>
        public DayRatePublicHolidayEntity(ShiftEntity shiftEntity) : base("", "")
        {
            ShiftEntity = shiftEntity;
        }

        public DayRatePublicHolidayEntity() : base("", "") { }
    }
}
