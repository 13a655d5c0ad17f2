using System;

namespace Lorrerex.eSolution.eCrew.Class
{
    /// <summary>
    /// One day of a shift's yearly pattern in CREW_GRP_DAY.
    /// </summary>
    public class CrewShiftPatternDailyItem
    {
        public string ShiftCode = "", Year = "", WorkCode = "";
        public DateTime Date, StartDate, EndDate, WeekStartDate, WeekEndDate;
        public int WeekNo;
    }
}
