namespace Lorrerex.Solution.TimeSheet.Web.m
{
    public partial class EmpView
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

        protected global::System.Web.UI.WebControls.Label lblDate;

        protected global::Lorrerex.Web.Controls.UiDatePicker dpDate;

        protected global::System.Web.UI.WebControls.Label lblStatus;

        protected global::System.Web.UI.WebControls.DropDownList ddlStatus;

        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox chkAll;

        protected global::System.Web.UI.WebControls.Label lblPendingRecord;

        protected global::System.Web.UI.WebControls.ListView lvTimesheet;

        protected global::System.Web.UI.WebControls.LinkButton btnApprove;

        protected global::System.Web.UI.WebControls.LinkButton btnReject;
    }
}
