namespace Lorrerex.eSolution.eClaim
{
    public partial class ApproveGroup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidLoginEmp;

        protected ucPageNavigation ucPageNavigation1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.Label lblRole;

        protected global::System.Web.UI.WebControls.DropDownList ddlRole;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trFilter;

        protected global::System.Web.UI.WebControls.DropDownList ddlYearFilter;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.DropDownList ddlClaimType;

        protected global::System.Web.UI.WebControls.TextBox txtFilter;

        protected global::System.Web.UI.WebControls.DropDownList ddlSearch;

        protected global::System.Web.UI.WebControls.TextBox txtSearch;

        protected global::System.Web.UI.WebControls.Button btnSearch;

        protected global::System.Web.UI.WebControls.GridView gvClaim;

        protected Pager custPager;

        protected global::Lorrerex.eSolution.Controls.TSButton btnEditClaim;

        protected global::Lorrerex.eSolution.Controls.TSButton btnApprove;

        protected global::Lorrerex.eSolution.Controls.TSButton btnReject;

        protected global::Lorrerex.eSolution.Controls.TSPopupPanel pPopup;

        protected global::System.Web.UI.WebControls.TextBox txtReason;

        protected global::System.Web.UI.WebControls.Button btnSubmit;

        protected global::System.Web.UI.WebControls.HiddenField txtSelectedId;
    }
}
