/*
 * Exposes the Base approval view in this project's namespace, adding nothing.
 */
namespace Lorrerex.Solution.TimeSheet.Web.Approval
{
    public class ApprovalView : Base.Approval.ApprovalView
    {
    }
}
