namespace Lorrerex.eSolution.eCrew.Class
{
    /// <summary>
    /// One crew member's day in CREW_EMP_CLD; dates are carried as text, the flags as 0/1/2.
    /// </summary>
    public class CrewEmpCalendarItem
    {
        public string EmpNo = "", RigCode = "", ShiftCode = "", CrewGroup = "", Date = "", Year = "", DayOfWeek = "";
        public string PlanStatus = "", ActualStatus = "", DetailStatus = "", IsOTUT = "", Remark = "", RefEmpNo = "", ReplacedForEmpNo = "";
        public string ApproveByLvl1 = "", ApproveByLvl2 = "", ApproveByLvl3 = "", Approver1 = "", Approver2 = "", Approver3 = "";
        public string StartDate = "", EndDate = "", WeekStartDate = "", WeekEndDate = "";
        public int IsOriginalInfo, IsApproved, IsRef;
    }
}
