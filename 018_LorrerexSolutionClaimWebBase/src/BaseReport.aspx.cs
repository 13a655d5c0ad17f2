/*
 * Builds an ASP.NET Web Forms page where a user picks a report type and sets the filters for it,
 * then asks for that report. Per-type control settings decide which filter rows are shown: claim
 * codes, date range, payroll period, giro date, entitlement year, travel fields, status and
 * format. The report list is fetched once and cached in ViewState, and both the type drop-down and
 * the type lookups read that table. On first load the drop-downs are filled and the dates
 * defaulted, and postbacks refresh dependent lists by checking __EVENTTARGET. Preview packs the
 * selections into a ReportParam and either submits it as a service job or generates it at once.
 */
using System;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using static Lorrerex.Shared.Resource;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Business.Reports;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Web.Base.Core;
using Lorrerex.Solution.Claim.Web.Base.Reports;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.Web.Base.Controls;

namespace Lorrerex.Solution.Claim.Web.Base
{
    public partial class BaseReport : BasePage
    {
        #region Variable

        /// <summary>
        /// Rebuilt on every request by InitControls from the credential role, so it is set before
        /// any click handler runs. GenerateReport reads IsEmp from it to choose whose employee
        /// numbers are sent.
        /// </summary>
        public Actor Actor;

        #endregion

        #region Property Setter & Getter

        private string Employees
        {
            get
            {
                var employees = dfMapping.FilterItem.EmpSelectedValues;
                // Joins the filter's selected employees with commas, so two selected values "A"
                // and "B" give "A,B". A null or empty selection gives null, which lets
                // GenerateReport fall back to the unselected list.
                return employees != null && employees.Count > 0 ? string.Join(",", employees) : null;
            }
        }

        private DataTable ReportData
        {
            get
            {
                // On the first read in a page's life this fetches every report with
                // GetReports(null) and stores the table in ViewState. Later postbacks reuse that
                // table without fetching again, but it travels inside the page's view state on
                // every round trip.
                if (ViewState["VsReport"] == null)
                {
                    var rptMgr = new BaseReportManager(Credential, ClaimToken);
                    var rpt = rptMgr.GetReports(null);
                    ViewState.Add("VsReport", rpt);
                    return rpt;
                }
                return (DataTable)ViewState["VsReport"];
            }
        }

        #endregion

        #region Initialization

        protected void Page_Init(object sender, EventArgs e)
        {
            // Set in Init so the filter control already has its token and flow when Page_Load
            // calls BindEmpLookUp or BindData on it.
            dfMapping.ModuleToken = ClaimToken;
            dfMapping.FlowType = "claim";
        }

        /// <summary>
        /// Handles the Load event of the Page control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, so Actor and the page location are always
            // set before any event handler uses them.
            InitControls();
            SetRoleAccessStatus();

            if (!IsPostBack)
            {
                InitDate();
                // For the company code "sty" the giro date row stays visible and defaults to
                // today; for others it is hidden. GetControls, called just after, may set the
                // row's visibility again from the report's control settings.
                if (SignInToken.Company.ToLower() == "sty")
                    dpGiroDate.Text = DateTime.Now.ToString("dd/MM/yyyy");
                else
                    trGiroDate.Visible = false;
                FillDdl();
                GetControls();
            }
            else
            {
                // On a postback the employee lookup is rebound only when the filter control
                // reports that its grouping caused the postback.
                if (dfMapping.IsPostBackGrouping())
                    dfMapping.BindEmpLookUp();
            }

            // These checks compare the postback source with each control's UniqueID, so dependent
            // lists are refreshed during Load. That is before the change handler for the report
            // type runs.
            if (Request.Params["__EVENTTARGET"] == ddlReportType.UniqueID)
            {
                SetTravelRequestReportStatus();
                FillDdlStatus();
            }
            if (Request.Params["__EVENTTARGET"] == ddlClaimCode.UniqueID)
            {
                FillDdlSubClaim();
            }
            if (Request.Params["__EVENTTARGET"] == ddlRange.UniqueID)
            {
                SetDateControlStatus();
            }

            // Fallback that runs on any request: if both date boxes are empty after the steps
            // above, they are reset to the sign-in month.
            if (String.IsNullOrEmpty(dpStartDate.Text) && String.IsNullOrEmpty(dpEndDate.Text))
                InitDate();
        }

        protected void Page_Unload(object sender, EventArgs e)
        {

        }

        protected void btnPreview_Click(object sender, EventArgs e)
        {
            GenerateReport();
        }

        /// <summary>
        /// Runs after Page_Load's report-type branch. It reloads the row visibility and filter
        /// grouping for the newly selected type.
        /// </summary>
        protected void ddlReportType_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetReportLayOut();
            GetControls();
            dfMapping.BindData();
        }

        #endregion

        #region DropDownList

        /// <summary>
        /// Order matters here. The report types come first because FillDdlStatus reads
        /// ddlReportType.SelectedItem, and claim codes come before sub-claims because the sub-claim
        /// query uses ddlClaimCode.Values. On first load GetControls runs after this, so the row
        /// visibility checks inside see the state the rows have at that moment.
        /// </summary>
        private void FillDdl()
        {
            FillDdlReportType();
            FillDdlStatus();
            FillDdlReportFormat();
            FillDdlClaimCode();
            FillDdlSubClaim();
            FillDdlEntitlementYear();
            FillDdlDestination();
            FillDdlTravelType();
            FillDdlCutOffField();
            SetDateControlStatus();
        }

        private void FillDdlReportType()
        {
            GenerateReportList();
            // Only these five roles keep the page visible; any other role hides it. The travel
            // request date options are only toggled when travel requests are enabled.
            switch (Credential.Role)
            {
                case "admin":
                case "hr":
                case "sup":
                case "entry":
                case "emp":
                    if (ClaimToken.EnableTravelRequest)
                    {
                        SetTravelRequestReportStatus();
                    }
                    break;
                default:
                    Page.Visible = false;
                    break;
            }
        }

        private void FillDdlClaimCode()
        {
            if (trClaimCode.Visible)
            {
                var dlmMgr = new DropDownListManager(Credential, ClaimToken);
                var results = dlmMgr.GetCategory("MED", null, null, false);
                // Codes are the item values and descriptions the text. The list is only filled
                // while the claim code row is visible.
                BindDdl(ddlClaimCode, results, false, "CODE", "DESC");
            }
        }

        private void FillDdlSubClaim()
        {
            if (trSubClaim.Visible)
            {
                var dlmMgr = new DropDownListManager(Credential, ClaimToken);
                // Sub-claims are filtered by the currently selected claim codes. Page_Load calls
                // this again when ddlClaimCode posts back, so the list follows the claim
                // selection.
                var results = dlmMgr.GetCategory("SUB", ddlClaimCode.Values, null, false);
                BindDdl(ddlSubClaim, results, false, "CODE", "DESC");
            }
        }

        private void FillDdlStatus()
        {
            // The list is cleared first so repeated calls on report type changes don't duplicate
            // items. The empty-valued first item means no status filter.
            ddlStatus.Items.Clear();
            ddlStatus.Items.Add(new ListItem("- ALL -", ""));

            switch (Credential.Role)
            {
                case "admin":
                case "hr":
                    ddlStatus.Items.Add(new ListItem("Approved", "A"));
                    ddlStatus.Items.Add(new ListItem("Rejected", "R"));
                    ddlStatus.Items.Add(new ListItem("Pending", "P"));
                    break;
                case "sup":
                    // A supervisor running a report whose name contains "Department" gets no Draft
                    // option; any other report name includes Draft.
                    string strSelectedRptType = ddlReportType.SelectedItem.Text;
                    if (strSelectedRptType.Contains("Department"))
                    {
                        ddlStatus.Items.Add(new ListItem("Approved", "A"));
                        ddlStatus.Items.Add(new ListItem("Rejected", "R"));
                        ddlStatus.Items.Add(new ListItem("Pending", "P"));
                    }
                    else
                    {
                        ddlStatus.Items.Add(new ListItem("Approved", "A"));
                        ddlStatus.Items.Add(new ListItem("Rejected", "R"));
                        ddlStatus.Items.Add(new ListItem("Draft", "D"));
                        ddlStatus.Items.Add(new ListItem("Pending", "P"));
                    }
                    break;
                case "entry":
                case "emp":
                    ddlStatus.Items.Add(new ListItem("Approved", "A"));
                    ddlStatus.Items.Add(new ListItem("Rejected", "R"));
                    ddlStatus.Items.Add(new ListItem("Draft", "D"));
                    ddlStatus.Items.Add(new ListItem("Pending", "P"));
                    break;
                default:
                    Page.Visible = false;
                    break;
            }
            // Appended last for whatever role reached this point, whenever pending claim
            // withdrawal is enabled.
            if (ClaimToken.EnableWithdrawPendingClaim)
                ddlStatus.Items.Add(new ListItem("Withdrawn", "W"));
        }

        private void FillDdlReportFormat()
        {
            // ReportFormat is a comma-separated list: "excel" maps to value 1 and "pdf" to 2, and
            // GenerateReport casts these to ReportFormat. Matching is exact, so "excel, pdf"
            // yields only Excel because " pdf" has a leading space. Unknown tokens are skipped,
            // and an empty setting leaves the list untouched.
            if (!String.IsNullOrEmpty(ClaimToken.ReportFormat))
            {
                ddlReportFormat.Items.Clear();
                var reportFormats = ClaimToken.ReportFormat.Split(',');
                foreach (var reportFormat in reportFormats)
                {
                    switch (reportFormat)
                    {
                        case "excel":
                            ddlReportFormat.Items.Add(new ListItem("Excel", "1"));
                            break;
                        case "pdf":
                            ddlReportFormat.Items.Add(new ListItem("PDF", "2"));
                            break;
                    }
                }
            }
        }

        private void FillDdlEntitlementYear()
        {
            // Offers the sign-in log year and the year before it, selecting the current one. A log
            // year Y gives the items Y-1 and Y with Y selected.
            int currentYear = base.SignInToken.LogDateTime.ToDateTime().Year;
            ddlEntitlementYear.Items.Add((currentYear - 1).ToString(CultureInfo.InvariantCulture));
            ddlEntitlementYear.Items.Add(currentYear.ToString(CultureInfo.InvariantCulture));
            ddlEntitlementYear.SelectedValue = currentYear.ToString(CultureInfo.InvariantCulture);
        }

        private void FillDdlDestination()
        {
            var dlmMgr = new DropDownListManager(Credential, ClaimToken);
            var results = dlmMgr.GetCategory("CTY", null, null, false);
            BindDdl(ddlDestination, results, false, "CODE", "DESC");
            // Inserted at index 0 after binding, so the empty value stays first and means no
            // destination filter.
            ddlDestination.Items.Insert(0, new ListItem("- ALL -", ""));
        }

        private void FillDdlTravelType()
        {
            var dlmMgr = new DropDownListManager(Credential, ClaimToken);
            var results = dlmMgr.GetCategory("TTT", null, null, false);
            BindDdl(ddlTravelType, results, false, "CODE", "DESC");
            // Same pattern as destinations: the empty-valued first item means any travel type.
            ddlTravelType.Items.Insert(0, new ListItem("- ALL -", ""));
        }

        private void FillDdlCutOffField()
        {
            // Only these four roles get the "No Filter" option; "emp" gets nothing added here.
            switch (Credential.Role)
            {
                case "hr":
                case "admin":
                case "sup":
                case "entry":
                    ddlCutOffDateField.Items.Add(new ListItem("No Filter", "NONE"));
                    break;
            }
        }

        #endregion

        #region Other

        /// <summary>
        /// Inits the controls.
        /// </summary>
        private void InitControls()
        {

            // With no role the page is hidden and Actor stays unset for this request.
            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
            }
            else
            {
                SignInToken.Location = "Report";
                Actor = new Actor(Credential.Role, "");
                SetReportLayOut();
            }
        }

        private void InitDate()
        {
            // Defaults the range to the sign-in month, from its first day to the date
            // DateUtil.GetMonthLastDate returns. StartDate and EndDate query values override
            // either bound on its own, and both are shown as dd/MM/yyyy.
            int year = SignInToken.Year.ToInt();
            int month = SignInToken.Month.ToInt();
            var startDate = new DateTime(year, month, 1);
            var sDate = startDate;
            var eDate = DateUtil.GetMonthLastDate(startDate);

            if (!String.IsNullOrEmpty(Request.QueryString["StartDate"]))
                sDate = Request.QueryString["StartDate"].ToDateTime();
            if (!String.IsNullOrEmpty(Request.QueryString["EndDate"]))
                eDate = Request.QueryString["EndDate"].ToDateTime();

            dpStartDate.Text = sDate.ToString("dd/MM/yyyy");
            dpEndDate.Text = eDate.ToString("dd/MM/yyyy");
        }

        #endregion

        #region Report

        /// <summary>
        /// Generates the report list.
        /// </summary>
        private void GenerateReportList()
        {
            BindDdl(ddlReportType, ReportData, false, "ID", "NAME");
        }

        /// <summary>
        /// Generates the report.
        /// </summary>
        private void GenerateReport()
        {
            int year, month;

            DateTime dtm = DateTime.Today;
            year = dtm.Year;
            dtm = DateTime.Today;
            month = dtm.Month;
            
            string cycle = String.Empty, period = String.Empty, yr = String.Empty;
            var startDate = DateTime.MinValue;  //Date Start
            var endDate = DateTime.MinValue;    //Date End
            int current_period = 0;

            // "E" is the cycle sent for every mode except payroll period, which replaces it with
            // the chosen cycle.
            cycle = "E";

            if (!String.IsNullOrEmpty(SignInToken.Period))
            {
                // The first four characters of the sign-in period are parsed as a number. That
                // number is sent as Year only in payroll-period mode.
                current_period = SignInToken.Period.Substring(0, 4).ToInt();
            }

            if (rbtnCurrentMonth.Checked)
            {
                // The current month spans its first day to the day before the first of next month.
                // In a 30-day month that is day 1 to day 30.
                startDate = new DateTime(year, month, 1);
                dtm = new DateTime(year, month, 1);
                dtm = dtm.AddMonths(1);
                endDate = dtm.AddDays(-1);
            }
            else if (rbtnCurrentPrevMonth.Checked)
            {
                // Starts on the first day of the previous month and ends on the last day of the
                // current one. In January, AddMonths(-1) rolls back to December of the prior year.
                dtm = new DateTime(year, month, 1);
                startDate = dtm.AddMonths(-1);
                dtm = new DateTime(year, month, 1);
                dtm = dtm.AddMonths(1);
                endDate = dtm.AddDays(-1);
            }
            else if (rbtnPayrollPeriod.Checked)
            {
                // In payroll-period mode the start and end dates stay DateTime.MinValue, and the
                // year, cycle and period carry the selection instead.
                cycle = ddlCycle.SelectedValue;
                period = ddlPeriod.SelectedValue;
                yr = current_period.ToString(CultureInfo.InvariantCulture);
            }
            else if (rbtnDateRange.Checked)
            {
                // The date boxes hold dd/MM/yyyy text, as written by InitDate.
                startDate = dpStartDate.Text.ToDateTime();
                endDate = dpEndDate.Text.ToDateTime();
            }

            string roleQueryCode = ClaimToken.Role.GetRoleQueryCode(Credential.Role, "claim");
            var param = new ReportParam
            {
                ReportId = ddlReportType.SelectedItem.Value.ToInt(),
                ReportName = ddlReportType.SelectedItem.Text,
                ReportTitle = ddlReportType.SelectedItem.Text,
                ReportFormat = (ReportFormat)ddlReportFormat.SelectedValue.ToInt(),
                UserId = SignInToken.LoginId,
                UserCostCentre = ClaimToken.EnableReportTransCostCentre ? SignInToken.EmpCostCentre : "",
                Service = ClaimToken.ReportService == "1",
                LoginDate = SignInToken.ActiveDate,
                Actor = Actor,
                Year = yr,
                Cycle = cycle,
                Period = period,
                StartDate = startDate,
                EndDate = endDate,
                RoleQueryCode = roleQueryCode,
                Status = ddlStatus.SelectedValue,
                EmpNo = Actor.IsEmp ? SignInToken.UserId : Employees,
                ClaimCodes = ddlClaimCode.Values,
                SubClaims = ddlSubClaim.Values,
                DateType = ddlRange.SelectedValue,
                MapFieldGrouping = dfMapping.MapFieldGrouping,
                CutOffDateField = ddlCutOffDateField.SelectedValue
            };

            // When the role query code contains "$M." and no employee number was set, the filter's
            // unselected employees are sent joined by commas.
            if (!string.IsNullOrEmpty(roleQueryCode) && roleQueryCode.Contain("$M.") && string.IsNullOrEmpty(param.EmpNo))
            {
                param.EmpNo = string.Join(",", dfMapping.FilterItem.EmpUnSelectedValues);
            }

            // The type comes from the VALUE column of the cached report table. The entitlement
            // month is read even when its drop-down is hidden.
            if (GetReportType().Contains("Entitlement"))
            {
                param.EntitlementYear = ddlEntitlementYear.SelectedValue.ToInt();
                param.EntitlementMonth = ddlEntitlementMonth.SelectedValue.ToInt();
            }

            if (GetReportType().Contains("TravelRequest"))
            {
                param.TravelType = ddlTravelType.SelectedValue;
                param.Destination = ddlDestination.SelectedValue;
            }

            // The giro date is only sent when its row is visible, which depends on the company
            // check and the report's control settings.
            if (trGiroDate.Visible)
            {
                param.GiroDate = dpGiroDate.Text.ToDate();
            }

            var rptProvider = new BaseWebReportProvider { Param = param, Token = ClaimToken, Credential = Credential };
            // With ReportService set to "1" the report is submitted as a job. Success redirects to
            // the report log page and failure shows the returned message. Otherwise the provider
            // generates the report within this request.
            if (param.Service)
            {
                ResultItem result = rptProvider.Submit(param);
                if (!result.Ok)
                    MsgBox.Prompt(this, result.Message, PromptTypes.Error);
                else
                    Response.Redirect("~/Logreport.aspx");
            }
            else
                rptProvider.Generate(param);
        }
        
        private void SetReportLayOut()
        {
        }

        private void SetRoleAccessStatus()
        {
        }

        private void SetDateControlStatus()
        {
            // APPROVED_DATE enables both the date range row and the payroll row. Any other value
            // forces date range mode, unchecks payroll period and disables its row, leaving the
            // date range row's state as it was.
            var show = ddlRange.SelectedValue == "APPROVED_DATE";
            if (show)
            {
                trDateRange.Disabled = false;
                trPayrollPeriod.Disabled = false;
            }
            else
            {
                rbtnDateRange.Checked = true;
                rbtnPayrollPeriod.Checked = false;
                trPayrollPeriod.Disabled = true;
            }

        }

        private void SetTravelRequestReportStatus()
        {
            // A matching row means the selected report's VALUE is TravelRequest; only then are the
            // START_DATE and END_DATE range options enabled.
            var dv = new DataView(ReportData) { RowFilter = "ID=" + ddlReportType.SelectedValue + "and VALUE='TravelRequest'" };
            var enableDate = dv.Count > 0;
            ddlRange.Items.FindByValue("START_DATE").Enabled = enableDate;
            ddlRange.Items.FindByValue("END_DATE").Enabled = enableDate;
        }

        private string GetReportType()
        {
            string reportType = null;
            // Returns the trimmed VALUE of the first cached row whose ID matches the selection, or
            // null when none matches.
            var dv = new DataView(ReportData) { RowFilter = "ID=" + ddlReportType.SelectedValue };
            if (dv.Count > 0)
                reportType = dv.ToTable().Rows[0]["VALUE"].ToTrim();
            return reportType;
        }
        #endregion

        #region Report Control

        /// <summary>
        /// Looks the selected report up by id, then loads its ReportControl settings keyed by its
        /// VALUE and the token's CustomKey. With no selection nothing changes, and with no settings
        /// returned the rows keep their current visibility.
        /// </summary>
        public void GetControls()
        {
            var reportType = ddlReportType.SelectedValue;

            if (!String.IsNullOrEmpty(reportType))
            {
                var reportId = reportType.ToInt();
                var dtbl = new ReportHandler(Credential).Get(reportId);
                if (dtbl != null && dtbl.Rows.Count > 0)
                {
                    var value = dtbl.Rows[0]["VALUE"].ToTrim();
                    var mgr = new ReportManager(Credential, ClaimToken);
                    var rptCtrl = (ReportControl)mgr.GetControls<ReportControl>(value, ClaimToken.CustomKey);

                    if (rptCtrl != null)
                    {
                        // The grouping setting is assigned before BindData so the filter binds
                        // with the new report's grouping.
                        dfMapping.MapFieldGroupingSetting = rptCtrl.MapFieldGrouping;
                        dfMapping.BindData();

                        trReportType.Visible = rptCtrl.ReportType;
                        trClaimCode.Visible = rptCtrl.ClaimCode;
                        trSubClaim.Visible = rptCtrl.SubClaim;
                        trRange.Visible = rptCtrl.Range;
                        trCurrentMonth.Visible = rptCtrl.CurrentMonth;
                        trCurrentPrevMonth.Visible = rptCtrl.PreviousMonth;
                        trDateRange.Visible = rptCtrl.DateRange;
                        trPayrollPeriod.Visible = rptCtrl.PayrollPeriod;
                        trGiroDate.Visible = rptCtrl.GiroDate;
                        trEntitlementYear.Visible = rptCtrl.EntitlementYear;
                        trCutOffDateField.Visible = rptCtrl.CutOffDateField;
                        trDestination.Visible = rptCtrl.Destination;
                        trTravelType.Visible = rptCtrl.TravelType;
                        trStatus.Visible = rptCtrl.Status;
                        trReportFormat.Visible = rptCtrl.Format;
                    }
                    // Evaluated whenever the report row was found, even without control settings.
                    // The month drop-down shows only with the entitlement row and when
                    // ShowCurrentMonthTaken is on.
                    ddlEntitlementMonth.Visible = trEntitlementYear.Visible && ClaimToken.ShowCurrentMonthTaken;
                }
            }
        }

        #endregion
    }
}
