/*
 * Declares the web-layer ApprovalController, which adds nothing to
 * Base.Approval.ApprovalController beyond an empty public constructor.
 */
namespace Lorrerex.Solution.Claim.Web.Approval {
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;

    /// <summary>
    /// Summary description for Approval
    /// </summary>
    public class ApprovalController : Base.Approval.ApprovalController {
        public ApprovalController() {
        }
    }
}
