using System;

namespace Lorrerex.Misc.Utils
{
    /// <summary>The units DateUtil.DateDiff counts in.</summary>
    public enum DateInterval { Day, Year }

    public static class DateUtil
    {
        /// <summary>
        /// Whole units from startDate to endDate, truncated toward zero and negative when endDate
        /// is earlier; a year is 365 days.
        /// </summary>
        public static long DateDiff(DateInterval interval, DateTime startDate, DateTime endDate)
        {
            var days = (endDate - startDate).Days;
            return interval == DateInterval.Year ? days / 365 : days;
        }

        public static string GetMonthDescription(int month) { return System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName(month); }

        public static DateTime GetMonthFirstDate(DateTime date)
        {
            return new DateTime(date.Year, date.Month, 1);
        }

        public static DateTime GetMonthLastDate(DateTime date)
        {
            return GetMonthFirstDate(date).AddMonths(1).AddDays(-1);
        }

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

        public static bool IsMonday(DateTime date) { return date.DayOfWeek == DayOfWeek.Monday; }
        public static bool IsTuesday(DateTime date) { return date.DayOfWeek == DayOfWeek.Tuesday; }
        public static bool IsWednesday(DateTime date) { return date.DayOfWeek == DayOfWeek.Wednesday; }
        public static bool IsThursday(DateTime date) { return date.DayOfWeek == DayOfWeek.Thursday; }
        public static bool IsFriday(DateTime date) { return date.DayOfWeek == DayOfWeek.Friday; }
        public static bool IsSaturday(DateTime date) { return date.DayOfWeek == DayOfWeek.Saturday; }
        public static bool IsSunday(DateTime date) { return date.DayOfWeek == DayOfWeek.Sunday; }
    }
}
