namespace Lorrerex.Solution.Claim.Web.Application
{
    public partial class TravelRequestInput
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMainHeader;

        protected global::System.Web.UI.WebControls.HiddenField hidReason;

        protected global::System.Web.UI.WebControls.HiddenField hidSubClaim;

        protected global::System.Web.UI.WebControls.HiddenField hidRejectReason;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMainContent;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl accordion;

        protected global::Lorrerex.Solution.Claim.Web.Controls.TravelHtmlTable RequestTable;

        protected global::Lorrerex.Solution.Claim.Web.Controls.TravelPanel ExpensePanel;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMainFooter;

        protected global::System.Web.UI.WebControls.Button btnAddRow;

        protected global::System.Web.UI.WebControls.Button btnConfirm;

        protected global::System.Web.UI.WebControls.Button btnApprove;

        protected global::System.Web.UI.WebControls.Button btnReject;

        protected global::System.Web.UI.WebControls.Label lblRemind;

        protected global::System.Web.UI.WebControls.Panel pnlFooterUserControl;

        protected global::System.Web.UI.WebControls.Panel pnlUserControl;

        protected global::Lorrerex.Web.Controls.UiDialog udExpense;

        protected global::System.Web.UI.WebControls.DropDownList ddlExpenseCode;

        protected global::System.Web.UI.WebControls.Button btnAddNew;

        protected global::Lorrerex.Web.Controls.UiDialog udReason;

        protected global::System.Web.UI.WebControls.TextBox txtReason;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::Lorrerex.Web.Controls.UiDialog udRejectReason;

        protected global::System.Web.UI.WebControls.TextBox txtRejectReason;

        protected global::System.Web.UI.WebControls.Button btnConfirmReject;
    }
}
