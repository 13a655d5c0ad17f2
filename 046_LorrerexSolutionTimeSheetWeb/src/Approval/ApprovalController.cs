/*
 * Exposes the Base approval controller in this project's namespace, adding nothing.
 */
namespace Lorrerex.Solution.TimeSheet.Web.Approval
{
    public class ApprovalController : Base.Approval.ApprovalController
    {

    }
}
