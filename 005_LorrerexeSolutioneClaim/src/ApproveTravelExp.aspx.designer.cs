namespace Lorrerex.eSolution.eClaim
{
    public partial class ApproveTravelExp
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidLoginEmp;

        protected ucPageNavigation ucPageNavigation1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.TextBox txtFilter;

        protected global::System.Web.UI.WebControls.GridView gvTravel;

        protected Pager custPager;

        protected global::Lorrerex.eSolution.Controls.TSButton btnEdit;

        protected global::Lorrerex.eSolution.Controls.TSButton btnApprove;

        protected global::Lorrerex.eSolution.Controls.TSButton btnReject;

        protected global::Lorrerex.eSolution.eClaim.Core.ClmTravelPopUpPanel pPopup;

        protected global::System.Web.UI.WebControls.TextBox txtReason;

        protected global::System.Web.UI.WebControls.Button btnSubmit;
    }
}
