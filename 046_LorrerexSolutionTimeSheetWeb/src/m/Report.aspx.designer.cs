namespace Lorrerex.Solution.TimeSheet.Web.m
{
    public partial class Report
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl header;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl trReport;
        protected global::System.Web.UI.WebControls.Label lblReport;
        protected global::System.Web.UI.WebControls.DropDownList ddlReport;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl trGrouping;
        protected global::System.Web.UI.WebControls.Label lblEmployee;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmployee;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl trJobNo;
        protected global::System.Web.UI.WebControls.Label lblJobNo;
        protected global::Lorrerex.Web.Controls.UiMultiSelect ddlJobNo;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl trDateRange;
        protected global::System.Web.UI.WebControls.Label lblDateRange;
        protected global::Lorrerex.Web.Controls.UiDatePicker dpStartDate;
        protected global::System.Web.UI.WebControls.Label lblDateRangeTo;
        protected global::Lorrerex.Web.Controls.UiDatePicker dpEndDate;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl trDate;
        protected global::System.Web.UI.WebControls.Label lblDate;
        protected global::Lorrerex.Web.Controls.UiDatePicker dpDate;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl trYearMonth;
        protected global::System.Web.UI.WebControls.Label lblYearMonth;
        protected global::System.Web.UI.WebControls.DropDownList ddlYear;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell tdMonth;
        protected global::System.Web.UI.WebControls.DropDownList ddlMonth;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl trPeriodRange;
        protected global::System.Web.UI.WebControls.Label lblPeriod;
        protected global::System.Web.UI.WebControls.DropDownList ddlStartPeriod;
        protected global::System.Web.UI.WebControls.Label lblPeriodTo;
        protected global::System.Web.UI.WebControls.DropDownList ddlEndPeriod;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl trCycle;
        protected global::System.Web.UI.WebControls.Label lblCycle;
        protected global::System.Web.UI.WebControls.DropDownList ddlCycle;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl trPayPeriod;
        protected global::System.Web.UI.WebControls.Label lblPayPeriod;
        protected global::Lorrerex.Web.Controls.UiMultiSelect ddlPayPeriod;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl trPayCycle;
        protected global::System.Web.UI.WebControls.Label lblPayCycle;
        protected global::Lorrerex.Web.Controls.UiMultiSelect ddlPayCycle;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl trStatus;
        protected global::System.Web.UI.WebControls.Label lblStatus;
        protected global::System.Web.UI.WebControls.DropDownList ddlStatus;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl trFilter;
        protected global::System.Web.UI.WebControls.Label lblFilter;
        protected global::System.Web.UI.WebControls.TextBox txtFilter;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl trEmpRemark;
        protected global::System.Web.UI.WebControls.Label lblEmpRemark;
        protected global::System.Web.UI.WebControls.TextBox txtEmpRemark;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl trAmt1;
        protected global::System.Web.UI.WebControls.Label lblAmount1;
        protected global::System.Web.UI.WebControls.TextBox txtAmount1;
        protected global::System.Web.UI.WebControls.LinkButton btnPreview;
    }
}
