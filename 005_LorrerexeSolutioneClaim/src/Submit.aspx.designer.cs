namespace Lorrerex.eSolution.eClaim
{
    public partial class SubmitPage
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected ucPageNavigation ucPageNavigation1;

        protected ucEntryNavigation ucEntryNavigation1;

        protected global::System.Web.UI.WebControls.Panel pnlHeaderUserControl;

        protected global::System.Web.UI.WebControls.Label lblTransNo;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl spanCC;

        protected global::System.Web.UI.WebControls.Label lblClaimCode;

        protected global::System.Web.UI.WebControls.Panel pnlClaim;

        protected global::System.Web.UI.WebControls.PlaceHolder controlsPlaceHolder;

        protected global::System.Web.UI.WebControls.Label lblTotal;

        protected global::System.Web.UI.WebControls.Panel pnlFooterUserControl;

        protected global::Lorrerex.eSolution.Controls.TSButton btnBack;

        protected global::Lorrerex.eSolution.Controls.TSButton btnSubmit;

        protected global::System.Web.UI.WebControls.Button btnConfirm;

        protected global::System.Web.UI.WebControls.HiddenField hidValue;
    }
}
