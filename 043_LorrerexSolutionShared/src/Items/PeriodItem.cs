/*
 * Immutable struct holding a period string in yyyyMM form with an optional cycle. Year and Month
 * are cut from Period whenever Period is non-empty; otherwise they fall back to values set through
 * their setters.
 */
using System;

namespace Lorrerex.Solution.Shared.Items
{
    public struct PeriodItem
    {
        private string _year;
        private string _month;

        /// <summary>
        /// Chains to the single-argument constructor first, then overwrites Cycle with the given
        /// value.
        /// </summary>
        public PeriodItem(string period, string cycle)
            : this(period)
        {
            this.Cycle = cycle;
        }

        public PeriodItem(string period)
        {
            this.Period = period;
            this.Cycle = string.Empty;
            this._year = string.Empty;
            this._month = string.Empty;
        }

        /// <summary>
        /// Formats the date as four year digits followed by two month digits, so the day and time
        /// are dropped.
        /// </summary>
        public PeriodItem(DateTime date)
        {
            this.Period = date.ToString("yyyyMM");
            this.Cycle = string.Empty;
            this._year = string.Empty;
            this._month = string.Empty;
        }

        /// <summary>
        /// Get-only, so it can be assigned only inside a constructor. A default PeriodItem has a
        /// null Period.
        /// </summary>
        public string Period { get; }

        public string Cycle { get; }

        public string Year
        {
            get
            {
                // Returns the first four characters, so 202403 gives 2024, and a Period shorter
                // than four characters throws. The setter writes only _year, which is returned
                // only when Period is null or empty.
                return !string.IsNullOrEmpty(this.Period) ? this.Period.Substring(0, 4) : this._year;
            }
            set
            {
                this._year = value;
            }
        }

        public string Month
        {
            get
            {
                // Returns the characters at positions 4 and 5, so 202403 gives 03, and a Period
                // shorter than six characters throws. Setting Month only changes _month, which is
                // visible when Period is empty.
                return !string.IsNullOrEmpty(this.Period) ? this.Period.Substring(4, 2) : this._month;
            }
            set
            {
                this._month = value;
            }
        }
    }
}
