namespace Lorrerex.Solution.Claim.Web.m
{
    public partial class ClaimView
    {
        protected global::System.Web.UI.WebControls.HiddenField hidRejectReason;
        protected global::System.Web.UI.WebControls.Button btnAction;
        protected global::System.Web.UI.WebControls.LinkButton btnApply;
        protected global::System.Web.UI.WebControls.LinkButton btnView;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divEmployee;
        protected global::System.Web.UI.WebControls.Label lblEmployee;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmployee;
        protected global::System.Web.UI.WebControls.Label lblClaimCode;
        protected global::System.Web.UI.WebControls.DropDownList ddlClaimCode;
        protected global::System.Web.UI.WebControls.Label lblPeriodYear;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriodYear;
        protected global::System.Web.UI.WebControls.Label lbltSatus;
        protected global::System.Web.UI.WebControls.DropDownList ddlStatus;
        protected global::System.Web.UI.WebControls.Label lblPending;
        protected global::System.Web.UI.WebControls.ListView lvClaim;
        protected global::System.Web.UI.WebControls.LinkButton btnEdit;
        protected global::System.Web.UI.WebControls.LinkButton btnSubmit;
        protected global::System.Web.UI.WebControls.LinkButton btnReject;
        protected global::System.Web.UI.WebControls.TextBox txtRejectReason;
        protected global::System.Web.UI.WebControls.LinkButton btnDelete;
    }
}
