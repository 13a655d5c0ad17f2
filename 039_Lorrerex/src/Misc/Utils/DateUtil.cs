using System;

namespace Lorrerex.Misc.Utils
{
    public static class DateUtil
    {
        /// <summary>
        /// Whole days from startDate to endDate (negative when endDate is earlier).
        /// </summary>
        public static int GetDaysDiffer(DateTime startDate, DateTime endDate)
        {
            return (endDate.Date - startDate.Date).Days;
        }

        /// <summary>
        /// The current time as yyyyMMddHHmmssfff, for unique names.
        /// </summary>
        public static string GetTimeSpan()
        {
            return DateTime.Now.ToString("yyyyMMddHHmmssfff");
        }
    }
}
