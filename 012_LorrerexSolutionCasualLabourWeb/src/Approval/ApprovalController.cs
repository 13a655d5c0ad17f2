/*
 * Re-exposes the base approval controller in this namespace without adding members.
 */
namespace Lorrerex.Solution.CasualLabour.Web.Approval
{
    public class ApprovalController : Lorrerex.Solution.CasualLabour.Web.Base.Approval.ApprovalController
    {
        public ApprovalController()
        { }
    }
}
