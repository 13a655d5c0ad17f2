/*
 * Holds one approver's employee number, display name and numeric level.
 */
namespace Lorrerex.Solution.TimeSheet.Items
{
    public class ApproverItem
    {
        public string EmpNo { get; set; }
        public string EmpName { get; set; }
        public int Level { get; set; }
    }
}
