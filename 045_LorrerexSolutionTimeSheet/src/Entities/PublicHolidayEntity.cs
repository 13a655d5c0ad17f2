/*
 * Holds a shift's public-holiday settings under PH_ column names: a shift string, an eve time-out,
 * a day value, an hours value and a flag for including normal hours. Every setter hands the owning
 * ShiftEntity and the column name to the inherited Set before storing the value. Unlike the rate
 * and overtime groups, it keeps no ratio list.
 */
using System;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.TimeSheet.Entities
{
    public class PublicHolidayEntity : BaseEntity
    {
        public ShiftEntity ShiftEntity;

        /// <summary>
        /// Starts empty, while the nullable members start null and the flag starts false.
        /// </summary>
        private string _phShift = string.Empty;

        private TimeSpan? _phEveTimeOut;
        private double? _phDay;
        private double? _phHours;
        private bool _incNormalHours;


        [Field("PH_SHIFT", true)]
        public string Shift
        {
            get { return _phShift; }
            set
            {
                Set(ShiftEntity, "PH_SHIFT");
                _phShift = value;
            }
        }

        [Field("PH_EVE_TO", true)]
        public TimeSpan? EveTimeOut
        {
            get { return _phEveTimeOut; }
            set
            {
                Set(ShiftEntity, "PH_EVE_TO");
                _phEveTimeOut = value; 
            }
        }

        [Field("PH_DAY", true)]
        public double? Day
        {
            get { return _phDay; }
            set
            {
                Set(ShiftEntity, "PH_DAY");
                _phDay = value;
            }
        }

        [Field("PH_HRS", true)]
        public double? Hours
        {
            get { return _phHours; }
            set
            {
                Set(ShiftEntity, "PH_HRS");
                _phHours = value; 
            }

        }

        [Field("PH_INC_NM", true)]
        public bool IncludeNormalHours
        {
            get { return _incNormalHours; }
            set
            {
                Set(ShiftEntity, "PH_INC_NM");
                _incNormalHours = value;
            }
        }

        public PublicHolidayEntity(ShiftEntity shiftEntity) : base("", "")
        {
            ShiftEntity = shiftEntity;
        }

        /// <summary>
        /// With this constructor ShiftEntity is null, and that null reaches each Set call.
        /// </summary>
        public PublicHolidayEntity() : base("", "") { }
    }
}
