namespace Lorrerex.Solution.Claim.Web.Base.Application
{
    public partial class BaseSubmit
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMainHeader;

        protected global::System.Web.UI.WebControls.HiddenField hidValue;

        protected global::Lorrerex.Solution.Claim.Web.Base.Controls.BaseEntryNavigation ucEntryNavigation;

        protected global::System.Web.UI.WebControls.Panel pnlHeaderUserControl;

        protected global::System.Web.UI.WebControls.Label lblTransNo;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEmp;

        protected global::System.Web.UI.WebControls.Label lblEmp;

        protected global::System.Web.UI.WebControls.Label lblClaimCodeTitle;

        protected global::System.Web.UI.WebControls.Label lblClaimCode;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMainContent;

        protected global::System.Web.UI.WebControls.Panel pnlClaim;

        protected global::System.Web.UI.WebControls.HiddenField hidTotal;

        protected global::System.Web.UI.WebControls.PlaceHolder controlsPlaceHolder;

        protected global::System.Web.UI.WebControls.Label lblTotal;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divSelfSelect;

        protected global::System.Web.UI.UserControl dsSelfSelect;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMainFooter;

        protected global::System.Web.UI.WebControls.Button btnBack;

        protected global::System.Web.UI.WebControls.Button btnSubmit;

        protected global::Lorrerex.Web.Controls.BaseUiDialog btnConfirm;

        protected global::System.Web.UI.WebControls.Panel pnlFooterUserControl;

        protected global::System.Web.UI.WebControls.Panel pnlUserControl;
    }
}
