namespace Lorrerex.Solution.Claim.Web.Application
{
    public partial class ClaimView
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.HiddenField hidRejectReason;
        protected global::System.Web.UI.WebControls.HiddenField hidWithdrawReason;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trMapping;
        protected global::System.Web.UI.UserControl dfMapping;
        protected global::System.Web.UI.WebControls.Label lblClaimCode;
        protected global::Lorrerex.Web.Controls.UiMultiSelect ddlClaimCode;
        protected global::System.Web.UI.WebControls.Label lblPeriod;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriodYear;
        protected global::System.Web.UI.WebControls.Label lblStatus;
        protected global::System.Web.UI.WebControls.DropDownList ddlStatus;
        protected global::Lorrerex.Web.Controls.CustomTextBox txtTransNo;
        protected global::System.Web.UI.WebControls.Button btnQuery;
        protected global::Lorrerex.Web.Controls.CustomTextBox txtFilter;
        protected global::System.Web.UI.WebControls.GridView gvClaim;
        protected global::System.Web.UI.UserControl pager;
        protected global::System.Web.UI.WebControls.Button btnAddNew;
        protected global::System.Web.UI.WebControls.Button btnEdit;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.WebControls.Button btnWithdraw;
        protected global::System.Web.UI.WebControls.Button btnSubmit;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Button btnReject;
        protected global::Lorrerex.Solution.Claim.Web.Controls.StatusLegend legend;
        protected global::Lorrerex.Solution.Claim.Web.Controls.PopupPanel popupPanel;
        protected global::Lorrerex.Web.Controls.UiDialog udRejectReason;
        protected global::System.Web.UI.WebControls.TextBox txtRejectReason;
        protected global::System.Web.UI.WebControls.Button btnConfirm;
        protected global::Lorrerex.Web.Controls.UiDialog udWithdrawReason;
        protected global::System.Web.UI.WebControls.TextBox txtWithdrawReason;
        protected global::System.Web.UI.WebControls.Button Button1;
        protected global::Lorrerex.Web.Controls.UiDialog udChangePeriod;
    }
}
