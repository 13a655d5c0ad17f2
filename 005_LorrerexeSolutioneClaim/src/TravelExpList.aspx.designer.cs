namespace Lorrerex.eSolution.eClaim
{
    public partial class TravelExpList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Lorrerex.eSolution.eClaim.ucPageNavigation ucPageNavigation1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEntryOfficer;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmpNo;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriod;
        protected global::System.Web.UI.WebControls.DropDownList ddlMonth;
        protected global::System.Web.UI.WebControls.DropDownList ddlStatus;
        protected global::System.Web.UI.WebControls.GridView gvClaim;
        protected global::Lorrerex.eSolution.eClaim.Pager custPager;
        protected global::Lorrerex.eSolution.Controls.TSButton btnAdd;
        protected global::Lorrerex.eSolution.Controls.TSButton btnEdit;
        protected global::Lorrerex.eSolution.Controls.TSButton btnDelete;
        protected global::Lorrerex.eSolution.Controls.TSButton btnReject;
        protected global::Lorrerex.eSolution.Controls.TSPopupPanel pPopup;
        protected global::System.Web.UI.WebControls.TextBox txtReason;
        protected global::System.Web.UI.WebControls.HiddenField hidValue;
    }
}
