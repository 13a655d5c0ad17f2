namespace Lorrerex.Solution.Claim.Web
{
    public partial class Report
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl mainHeader;
        protected global::System.Web.UI.HtmlControls.HtmlTable tbReport;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trReportType;
        protected global::System.Web.UI.WebControls.Label lblReportType;
        protected global::System.Web.UI.WebControls.DropDownList ddlReportType;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trGrouping;
        protected global::System.Web.UI.UserControl dfMapping;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trClaimCode;
        protected global::System.Web.UI.WebControls.Label lblClaimCode;
        protected global::Lorrerex.Web.Controls.UiMultiSelect ddlClaimCode;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trSubClaim;
        protected global::System.Web.UI.WebControls.Label lblSubClaim;
        protected global::Lorrerex.Web.Controls.UiMultiSelect ddlSubClaim;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trRange;
        protected global::System.Web.UI.WebControls.Label lblRange;
        protected global::System.Web.UI.WebControls.DropDownList ddlRange;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trCurrentMonth;
        protected global::System.Web.UI.WebControls.RadioButton rbtnCurrentMonth;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trCurrentPrevMonth;
        protected global::System.Web.UI.WebControls.RadioButton rbtnCurrentPrevMonth;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trDateRange;
        protected global::System.Web.UI.WebControls.RadioButton rbtnDateRange;
        protected global::Lorrerex.Web.Controls.UiDatePicker dpStartDate;
        protected global::System.Web.UI.WebControls.Label lblDateTo;
        protected global::Lorrerex.Web.Controls.UiDatePicker dpEndDate;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trPayrollPeriod;
        protected global::System.Web.UI.WebControls.RadioButton rbtnPayrollPeriod;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriod;
        protected global::System.Web.UI.WebControls.DropDownList ddlCycle;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trGiroDate;
        protected global::System.Web.UI.WebControls.Label lblGiroDate;
        protected global::Lorrerex.Web.Controls.UiDatePicker dpGiroDate;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEntitlementYear;
        protected global::System.Web.UI.WebControls.Label lblEntitlementYear;
        protected global::System.Web.UI.WebControls.DropDownList ddlEntitlementYear;
        protected global::System.Web.UI.WebControls.DropDownList ddlEntitlementMonth;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trCutOffDateField;
        protected global::System.Web.UI.WebControls.Label lblCutOffDateField;
        protected global::System.Web.UI.WebControls.DropDownList ddlCutOffDateField;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trDestination;
        protected global::System.Web.UI.WebControls.Label lblDestination;
        protected global::System.Web.UI.WebControls.DropDownList ddlDestination;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trTravelType;
        protected global::System.Web.UI.WebControls.Label lblTravelType;
        protected global::System.Web.UI.WebControls.DropDownList ddlTravelType;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trStatus;
        protected global::System.Web.UI.WebControls.Label lblStatus;
        protected global::System.Web.UI.WebControls.DropDownList ddlStatus;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trReportFormat;
        protected global::System.Web.UI.WebControls.Label lblReportFormat;
        protected global::System.Web.UI.WebControls.DropDownList ddlReportFormat;
        protected global::System.Web.UI.WebControls.Button btnPreview;
    }
}
