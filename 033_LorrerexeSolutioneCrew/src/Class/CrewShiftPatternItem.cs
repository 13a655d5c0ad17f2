using System;

namespace Lorrerex.eSolution.eCrew.Class
{
    /// <summary>
    /// One week of a shift's yearly pattern in CREW_GRP_HDR, with the work code of each day.
    /// </summary>
    public class CrewShiftPatternItem
    {
        public string ShiftCode = "", Year = "", DayOfWeek = "";
        public DateTime StartDate, EndDate;
        public int WeekTotal, WeekNo;
        public string Monday = "", Tuesday = "", Wednesday = "", Thursday = "", Friday = "", Saturday = "", Sunday = "";
    }
}
