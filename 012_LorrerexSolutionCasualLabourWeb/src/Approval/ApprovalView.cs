/*
 * Re-exposes the base approval view in this namespace without adding members.
 */
namespace Lorrerex.Solution.CasualLabour.Web.Approval
{
    public class ApprovalView : Lorrerex.Solution.CasualLabour.Web.Base.Approval.ApprovalView
    {
        public ApprovalView()
        {
        }
    }
}
