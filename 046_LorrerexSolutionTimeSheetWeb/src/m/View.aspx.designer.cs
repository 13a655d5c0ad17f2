namespace Lorrerex.Solution.TimeSheet.Web.m
{
    public partial class View
    {
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Button btnAction;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divSwitch;
        protected global::System.Web.UI.WebControls.LinkButton btnDay;
        protected global::System.Web.UI.WebControls.LinkButton btnList;
        protected global::System.Web.UI.WebControls.LinkButton btnEmp;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divEmp;
        protected global::System.Web.UI.WebControls.Label lblEmployee;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmp;
        protected global::System.Web.UI.WebControls.Label lblYearMonthDateRange;
        protected global::System.Web.UI.WebControls.CheckBox chkYearMonthDateRange;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trYearMonth;
        protected global::System.Web.UI.WebControls.DropDownList ddlYear;
        protected global::System.Web.UI.WebControls.DropDownList ddlMonth;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trDateRange;
        protected global::Lorrerex.Web.Controls.UiDatePicker dpStartDate;
        protected global::Lorrerex.Web.Controls.UiDatePicker dpEndDate;
        protected global::System.Web.UI.WebControls.Label lblStatus;
        protected global::System.Web.UI.WebControls.DropDownList ddlStatus;
        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox chkAll;
        protected global::System.Web.UI.WebControls.Label lblPendingRecord;
        protected global::System.Web.UI.WebControls.ListView lvTimesheet;
        protected global::System.Web.UI.WebControls.LinkButton btnApprove;
        protected global::System.Web.UI.WebControls.LinkButton btnReject;
    }
}
