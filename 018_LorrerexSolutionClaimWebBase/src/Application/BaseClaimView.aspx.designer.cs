namespace Lorrerex.Solution.Claim.Web.Base.Application
{
    public partial class BaseClaimView
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.HiddenField hidRejectReason;

        protected global::System.Web.UI.WebControls.HiddenField hidWithdrawReason;

        protected global::System.Web.UI.Control trMapping;

        protected global::System.Web.UI.UserControl dfMapping;

        protected global::System.Web.UI.WebControls.Label lblClaimCode;

        protected global::Lorrerex.Web.Controls.BaseUiMultiSelect ddlClaimCode;

        protected global::System.Web.UI.WebControls.Label lblPeriod;

        protected global::System.Web.UI.WebControls.DropDownList ddlPeriodYear;

        protected global::System.Web.UI.WebControls.Label lblStatus;

        protected global::System.Web.UI.WebControls.DropDownList ddlStatus;

        protected global::Lorrerex.Web.Controls.BaseCustomTextBox txtTransNo;

        protected global::System.Web.UI.WebControls.Button btnQuery;

        protected global::Lorrerex.Web.Controls.BaseCustomTextBox txtFilter;

        protected global::System.Web.UI.WebControls.GridView gvClaim;

        protected global::Lorrerex.Web.Controls.BaseCustomPager pager;

        protected global::System.Web.UI.WebControls.Button btnAddNew;

        protected global::System.Web.UI.WebControls.Button btnEdit;

        protected global::System.Web.UI.WebControls.Button btnDelete;

        protected global::System.Web.UI.WebControls.Button btnWithdraw;

        protected global::System.Web.UI.WebControls.Button btnSubmit;

        protected global::System.Web.UI.WebControls.Button btnCancel;

        protected global::System.Web.UI.WebControls.Button btnReject;

        protected global::Lorrerex.Solution.Claim.Web.Base.Controls.BaseStatusLegend legend;

        protected global::Lorrerex.Solution.Claim.Web.Base.Controls.BasePopupPanel popupPanel;

        protected global::Lorrerex.Web.Controls.BaseUiDialog udRejectReason;

        protected global::System.Web.UI.WebControls.TextBox txtRejectReason;

        protected global::System.Web.UI.WebControls.Button btnConfirm;

        protected global::Lorrerex.Web.Controls.BaseUiDialog udWithdrawReason;

        protected global::System.Web.UI.WebControls.TextBox txtWithdrawReason;

        protected global::System.Web.UI.WebControls.Button Button1;

        protected global::Lorrerex.Web.Controls.BaseUiDialog udChangePeriod;

        protected global::System.Web.UI.WebControls.TextBox txtReason;
    }
}
