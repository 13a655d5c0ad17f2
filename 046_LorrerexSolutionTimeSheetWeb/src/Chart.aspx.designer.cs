namespace Lorrerex.Solution.TimeSheet.Web
{
    public partial class Chart
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl header;
        protected global::System.Web.UI.HtmlControls.HtmlTable tbReport;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trChart;
        protected global::System.Web.UI.WebControls.Label lblChart;
        protected global::System.Web.UI.WebControls.DropDownList ddlChart;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trGrouping;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trDateRange;
        protected global::System.Web.UI.WebControls.Label lblDateRange;
        protected global::Lorrerex.Web.Controls.UiDatePicker dpStartDate;
        protected global::System.Web.UI.WebControls.Label lblTo;
        protected global::Lorrerex.Web.Controls.UiDatePicker dpEndDate;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trDate;
        protected global::System.Web.UI.WebControls.Label lblDate;
        protected global::Lorrerex.Web.Controls.UiDatePicker dpDate;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trPrint;
        protected global::System.Web.UI.WebControls.Button btnView;
        protected global::System.Web.UI.WebControls.Button btnPrint;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl content;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl footer;
        protected global::System.Web.UI.WebControls.Literal litChart;
        protected global::System.Web.UI.WebControls.Literal litScript;
        protected global::System.Web.UI.WebControls.HiddenField hidChart;
        protected global::System.Web.UI.WebControls.HiddenField hidStartDate;
        protected global::System.Web.UI.WebControls.HiddenField hidEndDate;
    }
}
