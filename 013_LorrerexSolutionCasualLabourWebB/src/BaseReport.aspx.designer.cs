namespace Lorrerex.Solution.CasualLabour.Web.Base
{
    public partial class BaseReport
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trReport;
        protected global::System.Web.UI.WebControls.Label lblReport;
        protected global::System.Web.UI.WebControls.DropDownList ddlReport;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trGrouping;
        protected global::Lorrerex.Solution.Web.Base.Controls.BaseDataFilter ddlGrouping;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trDateRange;
        protected global::System.Web.UI.WebControls.Label lblDateRange;
        protected global::Lorrerex.Web.Controls.BaseUiDatePicker dpStartDate;
        protected global::Lorrerex.Web.Controls.BaseUiDatePicker dpEndDate;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trWeek;
        protected global::System.Web.UI.WebControls.Label lblWeek;
        protected global::System.Web.UI.WebControls.DropDownList ddlWeek;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trEvent;
        protected global::System.Web.UI.WebControls.Label lblEvent;
        protected global::System.Web.UI.WebControls.DropDownList ddlEvent;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trInCostCertres;
        protected global::System.Web.UI.WebControls.Label lblCostCentre;
        protected global::Lorrerex.Web.Controls.BaseUiMultiSelect uiCostCentres;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trFreeTextFilter;
        protected global::System.Web.UI.WebControls.Label lblFreeTextFilter;
        protected global::System.Web.UI.WebControls.TextBox txtFreeTextFilter;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trEmpType;
        protected global::System.Web.UI.WebControls.Label lblEmpType;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmpType;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trStatus;
        protected global::System.Web.UI.WebControls.Label lblStatus;
        protected global::System.Web.UI.WebControls.DropDownList ddlStatus;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trFormat;
        protected global::System.Web.UI.WebControls.Label lblFormat;
        protected global::System.Web.UI.WebControls.DropDownList ddlReportFormat;
        protected global::System.Web.UI.WebControls.Button btnExport;
    }
}
