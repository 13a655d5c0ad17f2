namespace Lorrerex.Solution.Claim.Web.Report
{
    public partial class Ledger
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.HtmlControls.HtmlTable tbLedger;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trGrouping;

        protected global::System.Web.UI.UserControl dfMapping;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trClaimCode;

        protected global::System.Web.UI.WebControls.Label lblClaimCode;

        protected global::Lorrerex.Web.Controls.UiMultiSelect ddlClaimCode;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trSubmissionDate;

        protected global::System.Web.UI.WebControls.Label lblSubmissionDate;

        protected global::Lorrerex.Web.Controls.UiDatePicker dpSubmissionStartDate;

        protected global::System.Web.UI.WebControls.Label lblSubmissionDateTo;

        protected global::Lorrerex.Web.Controls.UiDatePicker dpSubmissionEndDate;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trDateRange;

        protected global::System.Web.UI.WebControls.Label lblDateRange;

        protected global::Lorrerex.Web.Controls.UiDatePicker dpStartDate;

        protected global::System.Web.UI.WebControls.Label lblDateTo;

        protected global::Lorrerex.Web.Controls.UiDatePicker dpEndDate;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trPayrollPeriod;

        protected global::System.Web.UI.WebControls.Label lblPayrollPeriod;

        protected global::System.Web.UI.WebControls.DropDownList ddlYear;

        protected global::System.Web.UI.WebControls.DropDownList ddlPeriod;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trCycle;

        protected global::System.Web.UI.WebControls.Label lblCycle;

        protected global::System.Web.UI.WebControls.DropDownList ddlCycle;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trLedgerFormat;

        protected global::System.Web.UI.WebControls.Label lblLedgerFormat;

        protected global::System.Web.UI.WebControls.DropDownList ddlLedgerFormat;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trGroupBy;

        protected global::System.Web.UI.WebControls.Label lblGroupBy;

        protected global::System.Web.UI.WebControls.DropDownList ddlGroupBy;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trSortBy;

        protected global::System.Web.UI.WebControls.Label lblSortBy;

        protected global::System.Web.UI.WebControls.DropDownList ddlSortBy;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trDocumentDate;

        protected global::System.Web.UI.WebControls.Label lblDocumentDate;

        protected global::Lorrerex.Web.Controls.UiDatePicker dpDocumentDate;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trLock;

        protected global::System.Web.UI.WebControls.Label lblLockPeriodCycle;

        protected global::System.Web.UI.WebControls.DropDownList ddlLockPeriod;

        protected global::System.Web.UI.WebControls.DropDownList ddlLockCycle;

        protected global::System.Web.UI.WebControls.CheckBox chkLock;

        protected global::System.Web.UI.WebControls.Button btnExport;
    }
}
