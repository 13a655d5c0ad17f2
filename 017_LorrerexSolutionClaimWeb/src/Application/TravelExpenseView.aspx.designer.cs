namespace Lorrerex.Solution.Claim.Web.Application
{
    public partial class TravelExpenseView
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.HiddenField hidEmpNo;

        protected global::System.Web.UI.WebControls.HiddenField hidRejectReason;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trMapping;

        protected global::System.Web.UI.UserControl dfMapping;

        protected global::System.Web.UI.WebControls.Label lblPeriod;

        protected global::System.Web.UI.WebControls.DropDownList ddlPeriodYear;

        protected global::System.Web.UI.WebControls.Label lblStatus;

        protected global::System.Web.UI.WebControls.DropDownList ddlStatus;

        protected global::System.Web.UI.WebControls.DropDownList ddlQuery;

        protected global::Lorrerex.Web.Controls.CustomTextBox txtQuery;

        protected global::System.Web.UI.WebControls.Button btnQuery;

        protected global::Lorrerex.Web.Controls.CustomTextBox txtFilter;

        protected global::System.Web.UI.WebControls.GridView gvExpense;

        protected global::System.Web.UI.UserControl pager;

        protected global::System.Web.UI.WebControls.Button btnAdd;

        protected global::System.Web.UI.WebControls.Button btnEdit;

        protected global::System.Web.UI.WebControls.Button btnDelete;

        protected global::System.Web.UI.WebControls.Button btnWithdraw;

        protected global::System.Web.UI.WebControls.Button btnCancel;

        protected global::System.Web.UI.WebControls.Button btnReject;

        protected global::Lorrerex.Solution.Claim.Web.Controls.StatusLegend legend;

        protected global::Lorrerex.Solution.Claim.Web.Controls.TravelPopupPanel popupPanel;

        protected global::Lorrerex.Web.Controls.UiDialog udRejectReason;

        protected global::System.Web.UI.WebControls.TextBox txtRejectReason;

        protected global::System.Web.UI.WebControls.Button btnConfirm;

        protected global::Lorrerex.Web.Controls.UiDialog udEmp;

        protected global::System.Web.UI.WebControls.DropDownList ddlEmp;

        protected global::System.Web.UI.WebControls.Button btnProceed;
    }
}
