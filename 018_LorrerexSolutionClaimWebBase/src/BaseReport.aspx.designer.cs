namespace Lorrerex.Solution.Claim.Web.Base
{
    public partial class BaseReport
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl mainHeader;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl tbReport;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trReportType;
        protected global::System.Web.UI.WebControls.Label lblReportType;
        protected global::System.Web.UI.WebControls.DropDownList ddlReportType;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trGrouping;
        protected global::Lorrerex.Solution.Web.Base.Controls.BaseDataFilter dfMapping;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trClaimCode;
        protected global::System.Web.UI.WebControls.Label lblClaimCode;
        protected global::Lorrerex.Web.Controls.BaseUiMultiSelect ddlClaimCode;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trSubClaim;
        protected global::System.Web.UI.WebControls.Label lblSubClaim;
        protected global::Lorrerex.Web.Controls.BaseUiMultiSelect ddlSubClaim;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trRange;
        protected global::System.Web.UI.WebControls.Label lblRange;
        protected global::System.Web.UI.WebControls.DropDownList ddlRange;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trCurrentMonth;
        protected global::System.Web.UI.WebControls.RadioButton rbtnCurrentMonth;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trCurrentPrevMonth;
        protected global::System.Web.UI.WebControls.RadioButton rbtnCurrentPrevMonth;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trDateRange;
        protected global::System.Web.UI.WebControls.RadioButton rbtnDateRange;
        protected global::Lorrerex.Web.Controls.BaseUiDatePicker dpStartDate;
        protected global::System.Web.UI.WebControls.Label lblDateTo;
        protected global::Lorrerex.Web.Controls.BaseUiDatePicker dpEndDate;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trPayrollPeriod;
        protected global::System.Web.UI.WebControls.RadioButton rbtnPayrollPeriod;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriod;
        protected global::System.Web.UI.WebControls.DropDownList ddlCycle;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trGiroDate;
        protected global::System.Web.UI.WebControls.Label lblGiroDate;
        protected global::Lorrerex.Web.Controls.BaseUiDatePicker dpGiroDate;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trEntitlementYear;
        protected global::System.Web.UI.WebControls.Label lblEntitlementYear;
        protected global::System.Web.UI.WebControls.DropDownList ddlEntitlementYear;
        protected global::System.Web.UI.WebControls.DropDownList ddlEntitlementMonth;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trCutOffDateField;
        protected global::System.Web.UI.WebControls.Label lblCutOffDateField;
        protected global::System.Web.UI.WebControls.DropDownList ddlCutOffDateField;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trDestination;
        protected global::System.Web.UI.WebControls.Label lblDestination;
        protected global::System.Web.UI.WebControls.DropDownList ddlDestination;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trTravelType;
        protected global::System.Web.UI.WebControls.Label lblTravelType;
        protected global::System.Web.UI.WebControls.DropDownList ddlTravelType;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trStatus;
        protected global::System.Web.UI.WebControls.Label lblStatus;
        protected global::System.Web.UI.WebControls.DropDownList ddlStatus;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl trReportFormat;
        protected global::System.Web.UI.WebControls.Label lblReportFormat;
        protected global::System.Web.UI.WebControls.DropDownList ddlReportFormat;
        protected global::System.Web.UI.WebControls.Button btnPreview;
    }
}
