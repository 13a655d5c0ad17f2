/*
 * Maps one CLM_PER_DIEM row, keyed by ID, holding an event number, a country code, a day text, a
 * date range, a time range and an amount. Each setter except Id calls Set with its column name,
 * then stores the value in a backing field. Dates and times are kept in separate columns, with
 * DateTime? for START_DATE and END_DATE and TimeSpan? for START_TIME and END_TIME.
 */
using System;

namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class PerDiemEntity : BaseEntity
    {
        #region Constant.
        private const string _table = "CLM_PER_DIEM";
        private const string _key = "ID";
        #endregion

        #region Variable.
        /// <summary>
        /// Only the country code and day start as empty strings, while the event, dates, times and
        /// amount start as null.
        /// </summary>
        private int? _event = null;
        private string _countryCode = string.Empty;
        private string _day = string.Empty;
        private DateTime? _startDate = null;
        private DateTime? _endDate = null;
        private TimeSpan? _startTime = null;
        private TimeSpan? _endTime = null;
        private double? _amount = null;
        #endregion

        #region Constructor.
        /// <summary>
        /// Declared before the properties, it only passes CLM_PER_DIEM and ID to BaseEntity.
        /// </summary>
        public PerDiemEntity() : base(_table, _key)
        {
        }
        #endregion

        #region Property.
        /// <summary>
        /// An auto-property, so assigning Id does not call Set.
        /// </summary>
        [Misc.Attributes.Field("ID", true, "", 0)]
        public int? Id { get; set; }

        /// <summary>
        /// Event is a nullable int, not text, so an unset event reads null rather than 0.
        /// </summary>
        [Misc.Attributes.Field("EVENT", true, "", 0)]
        public int? Event
        {
            get
            {
                return _event;
            }
            set
            {
                Set("EVENT");
                _event = value;
            }
        }

        [Misc.Attributes.Field("COUNTRY_CODE", true, "", 0)]
        public string CountryCode
        {
            get
            {
                return _countryCode;
            }
            set
            {
                Set("COUNTRY_CODE");
                _countryCode = value;
            }
        }

        /// <summary>
        /// DAY is stored as a string, not as a number or a date.
        /// </summary>
        [Misc.Attributes.Field("DAY", true, "", 0)]
        public string Day
        {
            get
            {
                return _day;
            }
            set
            {
                Set("DAY");
                _day = value;
            }
        }

        [Misc.Attributes.Field("START_DATE", true, "", 0)]
        public DateTime? StartDate
        {
            get
            {
                return _startDate;
            }
            set
            {
                Set("START_DATE");
                _startDate = value;
            }
        }

        [Misc.Attributes.Field("END_DATE", true, "", 0)]
        public DateTime? EndDate
        {
            get
            {
                return _endDate;
            }
            set
            {
                Set("END_DATE");
                _endDate = value;
            }
        }

        /// <summary>
        /// A nullable TimeSpan, so a missing time stays null instead of becoming TimeSpan.Zero.
        /// </summary>
        [Misc.Attributes.Field("START_TIME", true, "", 0)]
        public TimeSpan? StartTime
        {
            get
            {
                return _startTime;
            }
            set
            {
                Set("START_TIME");
                _startTime = value;
            }
        }

        [Misc.Attributes.Field("END_TIME", true, "", 0)]
        public TimeSpan? EndTime
        {
            get
            {
                return _endTime;
            }
            set
            {
                Set("END_TIME");
                _endTime = value;
            }
        }

        /// <summary>
        /// A nullable double, so an unset amount reads null, which is distinct from an amount of 0.
        /// </summary>
        [Misc.Attributes.Field("AMOUNT", true, "", 0)]
        public double? Amount
        {
            get
            {
                return _amount;
            }
            set
            {
                Set("AMOUNT");
                _amount = value;
            }
        }
        #endregion
    }
}
