using System;

namespace Lorrerex.Misc
{
    public static partial class Extensions
    {
        public static double Floor(this double value)
        {
            return Math.Floor(value);
        }

        public static TimeSpan FromMins(this double minutes)
        {
            return TimeSpan.FromMinutes(minutes);
        }

        /// <summary>
        /// Hours to a time of day: 1.5 gives 1:30, the minutes rounded to whole minutes.
        /// </summary>
        public static TimeSpan ToTimeSpan(this double hours)
        {
            int h = (int)hours;
            return new TimeSpan(h, (int)Math.Round((hours - h) * 60), 0);
        }
    }
}
