namespace Lorrerex.Solution.Claim.Web.m
{
    public partial class ClaimInput
    {
        protected global::System.Web.UI.WebControls.HiddenField hidReason;

        protected global::System.Web.UI.WebControls.HiddenField hidValue;

        protected global::System.Web.UI.WebControls.HiddenField hidSubClaim;

        protected global::System.Web.UI.WebControls.HiddenField hidSubCategoryCode;

        protected global::System.Web.UI.WebControls.HiddenField hidParentChildCode;

        protected global::System.Web.UI.WebControls.HiddenField hidDropDownCode;

        protected global::System.Web.UI.WebControls.Button btnAction;

        protected global::System.Web.UI.WebControls.LinkButton btnApply;

        protected global::System.Web.UI.WebControls.LinkButton btnView;

        protected global::System.Web.UI.WebControls.Label lblTransNo;

        protected global::System.Web.UI.WebControls.Label lblEmp;

        protected global::System.Web.UI.WebControls.Label lblClaimCode;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divEntitlementTitle;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divEntitlement;

        protected global::System.Web.UI.WebControls.ListView lvEntitlement;

        protected global::System.Web.UI.WebControls.ListView lvSubEntitlement;

        protected global::Lorrerex.Solution.Claim.Web.Controls.ClaimListView ListView;

        protected global::System.Web.UI.WebControls.Label lblTotal;

        protected global::System.Web.UI.WebControls.LinkButton btnAddRow;

        protected global::System.Web.UI.WebControls.Panel pnlFooterUserControl;

        protected global::System.Web.UI.WebControls.Panel pnlUserControl;

        protected global::System.Web.UI.WebControls.LinkButton btnConfirm;

        protected global::System.Web.UI.WebControls.TextBox txtReason;
    }
}
