namespace Lorrerex.eSolution.eClaim
{
    public partial class ViewApprovedTravelExp
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Lorrerex.eSolution.eClaim.ucPageNavigation ucPageNavigation1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidLoginEmp;

        protected global::System.Web.UI.WebControls.DropDownList ddlPeriod;

        protected global::System.Web.UI.WebControls.DropDownList ddlMonth;

        protected global::System.Web.UI.WebControls.DropDownList ddlStatus;

        protected global::System.Web.UI.WebControls.TextBox txtFilter;

        protected global::System.Web.UI.WebControls.GridView gvClaim;

        protected global::Lorrerex.eSolution.eClaim.Pager custPager;

        protected global::Lorrerex.eSolution.eClaim.Core.ClmTravelPopUpPanel pPopup;
    }
}
