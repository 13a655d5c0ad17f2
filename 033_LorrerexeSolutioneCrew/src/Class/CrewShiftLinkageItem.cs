namespace Lorrerex.eSolution.eCrew.Class
{
    /// <summary>
    /// One crew member's link to a rig, shift and crew group over a date range (CREW_SHIFT_LINKAGE).
    /// </summary>
    public class CrewShiftLinkageItem
    {
        public string ID = "", EmpNo = "", RigCode = "", ShiftCode = "", CrewGroup = "", StartDate = "", EndDate = "";
    }
}
