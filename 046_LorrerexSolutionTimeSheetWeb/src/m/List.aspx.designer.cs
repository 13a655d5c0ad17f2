namespace Lorrerex.Solution.TimeSheet.Web.m
{
    public partial class List
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.HtmlControls.HtmlButton btnDay;
        protected global::System.Web.UI.HtmlControls.HtmlButton btnList;
        protected global::System.Web.UI.HtmlControls.HtmlButton btnEmp;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden widgetState;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl widgetFilter;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divEmp;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmp;
        protected global::Lorrerex.Web.Controls.UiDatePicker dpStartDate;
        protected global::Lorrerex.Web.Controls.UiDatePicker dpEndDate;
        protected global::System.Web.UI.WebControls.DropDownList ddlStatus;
        protected global::System.Web.UI.WebControls.Label lblPendingRecord;
        protected global::System.Web.UI.WebControls.Button btnAction;
        protected global::System.Web.UI.WebControls.ListView lvTimesheet;
    }
}
