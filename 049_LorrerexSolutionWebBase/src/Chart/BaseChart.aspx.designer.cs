namespace Lorrerex.Solution.Web.Base.Chart
{
    public partial class BaseChart
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl header;
        protected global::System.Web.UI.HtmlControls.HtmlTable tbReport;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trChart;
        protected global::System.Web.UI.WebControls.Label lblChart;
        protected global::System.Web.UI.WebControls.DropDownList ddlChart;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trGrouping;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trDateRange;
        protected global::System.Web.UI.WebControls.Label lblDateRange;
        protected global::System.Web.UI.WebControls.Label lblToDate;
        protected global::Lorrerex.Web.Controls.BaseUiDatePicker dpStartDate;
        protected global::Lorrerex.Web.Controls.BaseUiDatePicker dpEndDate;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trLeave;
        protected global::System.Web.UI.WebControls.Label lblCode1;
        protected global::System.Web.UI.WebControls.DropDownList ddlCode1;
        protected global::System.Web.UI.WebControls.Label lblCode2;
        protected global::System.Web.UI.WebControls.DropDownList ddlCode2;
        protected global::System.Web.UI.WebControls.Label lblCode3;
        protected global::System.Web.UI.WebControls.DropDownList ddlCode3;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trPrint;
        protected global::System.Web.UI.WebControls.Button btnView;
        protected global::System.Web.UI.WebControls.Button btnPrint;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl content;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl footer;
        protected global::System.Web.UI.WebControls.Literal litChart;
        protected global::System.Web.UI.WebControls.Literal litScript;
        protected global::System.Web.UI.WebControls.HiddenField hidChart;
        protected global::System.Web.UI.WebControls.HiddenField hidStartDate;
        protected global::System.Web.UI.WebControls.HiddenField hidEndDate;
        public global::Lorrerex.Solution.Web.Base.Controls.BaseDataFilter ddlGrouping;
        public global::Lorrerex.Web.Controls.BaseCustomGridView gvData;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trPeriodRange;
        protected global::System.Web.UI.WebControls.Label lblPeriodRange;
        protected global::System.Web.UI.WebControls.Label lblPeriodDate;
        protected global::System.Web.UI.WebControls.Label lblToPeriod;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trYearRange;
        protected global::System.Web.UI.WebControls.Label lblYearRange;
        protected global::System.Web.UI.WebControls.Label lblYearDate;
        protected global::System.Web.UI.WebControls.Label lblToYear;
        protected global::System.Web.UI.WebControls.DropDownList ddlStartPeriod;
        protected global::System.Web.UI.WebControls.DropDownList ddlEndPeriod;
        protected global::System.Web.UI.WebControls.DropDownList ddlStartYear;
        protected global::System.Web.UI.WebControls.DropDownList ddlEndYear;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divFilter;
        protected global::System.Web.UI.HtmlControls.HtmlButton btnFilter;
    }
}
