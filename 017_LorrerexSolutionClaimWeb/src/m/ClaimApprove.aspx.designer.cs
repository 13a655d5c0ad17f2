namespace Lorrerex.Solution.Claim.Web.m
{
    // The controls ClaimApprove's code uses (its designer file is not in the first commit).
    public partial class ClaimApprove
    {
        protected global::System.Web.UI.WebControls.HiddenField hidRejectReason;
        protected global::System.Web.UI.WebControls.HiddenField hidEmpNos;
        protected global::System.Web.UI.WebControls.HiddenField hidTransNos;
        protected global::System.Web.UI.WebControls.Button btnAction;
        protected global::System.Web.UI.WebControls.LinkButton btnApply;
        protected global::System.Web.UI.WebControls.LinkButton btnView;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmployee;
        protected global::System.Web.UI.WebControls.DropDownList ddlClaimCode;
        protected global::System.Web.UI.WebControls.Label lblPending;
        protected global::System.Web.UI.WebControls.ListView lvClaim;
        protected global::System.Web.UI.WebControls.LinkButton btnEdit;
        protected global::System.Web.UI.WebControls.TextBox txtRejectReason;
    }
}
