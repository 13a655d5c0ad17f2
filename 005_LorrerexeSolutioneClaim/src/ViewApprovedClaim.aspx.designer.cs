namespace Lorrerex.eSolution.eClaim
{
    public partial class ViewApprovedClaim
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Lorrerex.eSolution.eClaim.ucPageNavigation ucPageNavigation1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidLoginEmp;

        protected global::System.Web.UI.WebControls.DropDownList ddlPeriod;

        protected global::System.Web.UI.WebControls.DropDownList ddlMonth;

        protected global::System.Web.UI.WebControls.DropDownList ddlStatus;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.DropDownList ddlClaimType;

        protected global::System.Web.UI.WebControls.TextBox txtFilter;

        protected global::System.Web.UI.WebControls.Panel Panel1;

        protected global::System.Web.UI.WebControls.DropDownList ddlSearch;

        protected global::System.Web.UI.WebControls.TextBox txtSearch;

        protected global::System.Web.UI.WebControls.Button btnSearch;

        protected global::System.Web.UI.WebControls.GridView gvClaim;

        protected global::Lorrerex.eSolution.eClaim.Pager custPager;

        protected global::Lorrerex.eSolution.Controls.TSPopupPanel pPopup;
    }
}
