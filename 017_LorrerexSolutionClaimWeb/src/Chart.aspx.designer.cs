namespace Lorrerex.Solution.Claim.Web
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
        protected global::System.Web.UI.UserControl dfMapping;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trDateRange;
        protected global::System.Web.UI.WebControls.Label lblDateRange;
        protected global::Lorrerex.Web.Controls.UiDatePicker dpStartDate;
        protected global::System.Web.UI.WebControls.Label lblTo;
        protected global::Lorrerex.Web.Controls.UiDatePicker dpEndDate;
        protected global::System.Web.UI.WebControls.Button btnView;
        protected global::System.Web.UI.WebControls.Button btnPrint;
        protected global::System.Web.UI.WebControls.DropDownList ddlClaimCode;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl content;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl footer;
        protected global::System.Web.UI.WebControls.Literal litChart;
        protected global::System.Web.UI.WebControls.Literal litScript;
    }
}
