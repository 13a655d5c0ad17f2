/*
 * Declares the web-layer ApprovalView as a subclass of Base.Approval.ApprovalView with no members
 * beyond an empty public constructor.
 */
namespace Lorrerex.Solution.Claim.Web.Approval {
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    /// <summary>
    /// Summary description for Approval
    /// </summary>
    public class ApprovalView : Base.Approval.ApprovalView {
        public ApprovalView() {
        }
    }
}
