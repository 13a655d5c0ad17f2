namespace Lorrerex.Solution.TimeSheet.Web.m
{
    public partial class DutyRoster
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl widgetFilter;

        protected global::System.Web.UI.WebControls.DropDownList ddlEmployee;

        protected global::Lorrerex.Web.Controls.UiDatePicker dpStartDate;

        protected global::Lorrerex.Web.Controls.UiDatePicker dpEndDate;

        protected global::System.Web.UI.WebControls.HiddenField hidStartDate;

        protected global::System.Web.UI.WebControls.HiddenField hidEndDate;

        protected global::System.Web.UI.HtmlControls.HtmlButton btnQuery;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvShift;

        protected global::System.Web.UI.WebControls.DropDownList ddlShift;

        protected global::System.Web.UI.WebControls.Button btnProcess;

        protected global::Lorrerex.Web.Controls.CustomGridView gvDutyRoster;
    }
}
