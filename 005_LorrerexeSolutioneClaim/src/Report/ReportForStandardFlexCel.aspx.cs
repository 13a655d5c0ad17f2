/*
 * Builds a claim report filter page and turns the user's choices into an exported report. On first
 * load, Page_Load sets default dates and fills every filter list. On later postbacks it reacts to
 * changes of report type, department or company selection and date basis by enabling, hiding or
 * refilling filters. The role comes from the query string and the login token from session on
 * every request, while two ViewState entries keep the logged-in employee's record and the approval
 * flow category across postbacks. When the view button fires, ExportReport picks an IClaimRpt
 * implementation, copies every filter into it and asks it to export, sharing the page's DbConn,
 * which methods open and close around their database work.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.Controls;
using Lorrerex.DataUtil;

namespace Lorrerex.eSolution.eClaim.Report
{
    using Lorrerex.eSolution.eClaim.Core;
    /// <summary>
    /// Page whose filter rows, list contents and enabled states depend on the role in the query
    /// string, the login company and several EClaimSession settings; report type values 0 to 8
    /// drive both the UI and the choice of report implementation.
    /// </summary>
    public class ReportForStandardFlexCel : BasePage
    {
        /// <summary>
        /// ViewState key holding the DataTable of the logged-in employee's own record;
        /// SetControlStatusByRole reads its first row to preselect that employee's department, cost
        /// centre, company or section.
        /// </summary>
        private const string VsEmployee = "VsEmployee";
        /// <summary>
        /// ViewState key caching the approval flow category string, so the database lookup in
        /// SetNewApprovalStatus happens only on the first request that needs it.
        /// </summary>
        private const string VsApprovalCategory = "VsApprovalCategory";

        /// <summary>
        /// Login token taken from session at the start of every request; its EmpNo, Company and
        /// Period feed the lists and the report.
        /// </summary>
        private Lorrerex.WebUtil.LoginToken _tokenLogin;
        /// <summary>
        /// Role code from the "role" query string, trimmed; compared case-insensitively against
        /// emp, sup, fin, admin and entryofficer throughout. It stays null when the query string
        /// has no role.
        /// </summary>
        private string _role;

        #region - Page Control Events -

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs before anything else reads a multi-select, so a checked select-all box has
            // already been turned into the value "All" by the time lists are refilled or the
            // report is exported.
            ClickDoneEvent();

            _tokenLogin = (LoginToken)Session["LoginToken"];

            if (Request.QueryString["role"] != null)
            {
                _role = Request.QueryString["role"].Trim();
            }

            // AllowExport and SetNewApprovalStatus run on every request, including postbacks.
            // SetNewApprovalStatus has to come before InitializeControl and FillDdl, because
            // FillDdlReportType reads the category it stores in ViewState.
            AllowExport();
            SetNewApprovalStatus();

            // InitializeControl must precede FillDdl: it sets trCompany's visibility, which
            // FillDdlCompany and FillDdlEmployee test, and it loads the employee record that
            // SetControlStatusByRole reads.
            if (!IsPostBack)
            {
                InitializeControl();
                FillDdl();
            }

            // Postback handling works out which control caused the postback from the posted
            // __EVENTTARGET name and from posted form keys, then opens one connection for all the
            // refills below.
            if (Request.Form["__EVENTTARGET"] != null)
            {
                List<string> lst = new List<string>(Request.Form.AllKeys);
                string evtTarget = Request.Form["__EVENTTARGET"];

                OpenDB();

                // Report type values: 3 is the entitlement overview item, 4 the data dump, 5
                // travel request, 6 approval flow, 7 entitlement claim and 8 template detail. The
                // local names keep their own labels, so 4 is tested as bIsEntitlementReport and 3
                // as bIsEntitlementClaimReport.
                if (evtTarget.Contains("ddlRptType"))
                {
                    bool bIsApprovalReport = (int.Parse(ddlRptType.SelectedValue) == 6);
                    bool bIsEntitlementReport = (int.Parse(ddlRptType.SelectedValue) == 4);
                    bool bIsEntitlementClaimReport = (int.Parse(ddlRptType.SelectedValue) == 3);
                    bool bIsTravelRequest = (int.Parse(ddlRptType.SelectedValue) == 5);
                    bool bIsEntClaimReport = (int.Parse(ddlRptType.SelectedValue) == 7);
                    bool bIsTemplateDetailReport = (int.Parse(ddlRptType.SelectedValue) == 8);

                    // For types 6 and 3 every date, period, cycle and status filter is switched
                    // off. Type 3 still keeps claim code and company, and the report category list
                    // is also off for 4, 7 and 8. For example, choosing 7 leaves dates enabled but
                    // disables the category list.
                    rdbDateRange.Enabled = !bIsApprovalReport && !bIsEntitlementClaimReport;
                    wdcStartDate.Enabled = !bIsApprovalReport && !bIsEntitlementClaimReport;
                    wdcEndDate.Enabled = !bIsApprovalReport && !bIsEntitlementClaimReport;
                    ddlDate.Enabled = !bIsApprovalReport && !bIsEntitlementClaimReport;

                    rdbPayrollPeriod.Enabled = !bIsApprovalReport && !bIsEntitlementClaimReport;
                    ddlPeriod.Enabled = !bIsApprovalReport && !bIsEntitlementClaimReport;
                    ddlCycle.Enabled = !bIsApprovalReport && !bIsEntitlementClaimReport;
                    ddlStatus.Enabled = !bIsApprovalReport && !bIsEntitlementClaimReport;
                    ddlReportCat.Enabled = !bIsApprovalReport && !bIsEntitlementReport && !bIsEntitlementClaimReport && !bIsEntClaimReport && !bIsTemplateDetailReport;
                    ((MultiSelectDropDownList)ucClaimCode).Enabled = !bIsApprovalReport;
                    ((MultiSelectDropDownList)ucSubClaim).Enabled = !bIsApprovalReport && !bIsEntitlementClaimReport;
                    ((MultiSelectDropDownList)ucCompany).Enabled = !bIsApprovalReport;
                    ((MultiSelectDropDownList)ucSection).Enabled = !bIsApprovalReport && !bIsEntitlementClaimReport;

                    // These toggle the flow group and flow query rows (type 6), the entitlement
                    // year row (type 3) and the travel rows and date options (type 5). The status
                    // list is then rebuilt, because the supervisor's status choices depend on the
                    // report type.
                    ManageApprovalReportSelected(bIsApprovalReport);
                    ManageEntitlementReportSelected(bIsEntitlementClaimReport);
                    ManageTravelRequestReportSelected(bIsTravelRequest);
                    FillDdlStatus();

                }
                // The department select button is detected by its image-click form key, the
                // company one through the event target; either one refills the employee list so
                // that it matches the new department or company filter.
                if (lst.Contains("ucDepartment$lnkbtnSelect.x") || evtTarget.Contains("ucCompany$lnkbtnSelect.x"))
                {
                    FillDdlEmployee();
                }

                // A change of date basis recalculates which period rows are usable and disables
                // the employee's filter lists again.
                if (evtTarget.Contains("ddlDate"))
                {
                    SetDateControl();
                    SetMultiSelectStatus();
                }

                CloseDB();
            }
        }
        #endregion

        #region - Initialize Methods -

        /// <summary>
        /// Default date range is the whole current month: day 1 to DaysInMonth, so for a February
        /// in a leap year the end date is the 29th.
        /// </summary>
        protected void InitializeControl()
        {
            DateTime now = DateTime.Now;
            wdcStartDate.Value = new DateTime(now.Year, now.Month, 1);
            wdcEndDate.Value = new DateTime(now.Year, now.Month, DateTime.DaysInMonth(now.Year, now.Month));
            // trCompany's visibility acts as a switch read later: a hidden company row means the
            // company list is never filled and CompanyCode is sent empty.
            trCompany.Visible = EClaimSession.ReportCompanyList;

            // The employee record is loaded only once and then kept in ViewState; later postbacks
            // reuse it without a database call.
            if (ViewState[VsEmployee] == null)
            {
                ClmEmployeeAdapter empAdapter = new ClmEmployeeAdapter();
                OpenDB();
                ViewState.Add(VsEmployee, empAdapter.GetEmployeeData(ref DbConn, _tokenLogin.EmpNo, string.Empty));
                CloseDB();
            }

            // The giro date row is shown, defaulting to today, only for this one company code; for
            // all others it is hidden, and ExportReport sends a giro date only for the same code.
            if (_tokenLogin.Company.ToLower() == "sty")
            {
                wdcGiroDate.Value = new DateTime(now.Year, now.Month, now.Day);
            }
            else
            {
                trGiroDate.Visible = false;
            }

            // The cut-off date field row is shown for every role except emp; FillDdlCutOffField
            // adds the No Filter option only for Admin.
            if (!Extensionz.EqualsIgnoreCase(_role, "emp"))
            {
                trCutOffDateField.Visible = true;
            }

            SetPageName();
        }

        /// <summary>
        /// Sets the navigation module label from the role; an unrecognised or missing role leaves
        /// ModuleName as it is, while PageName is always set.
        /// </summary>
        private void SetPageName()
        {
            if (Extensionz.EqualsIgnoreCase(_role, "emp"))
            {
                ucPageNavigation1.ModuleName = "Employee";
            }
            else if (Extensionz.EqualsIgnoreCase(_role, "sup"))
            {
                ucPageNavigation1.ModuleName = "Supervisor";
            }
            else if (Extensionz.EqualsIgnoreCase(_role, "fin"))
            {
                ucPageNavigation1.ModuleName = "Finance";
            }
            else if (Extensionz.EqualsIgnoreCase(_role, "admin"))
            {
                ucPageNavigation1.ModuleName = "Admin";
            }
            else if (Extensionz.EqualsIgnoreCase(_role, "entryofficer"))
            {
                ucPageNavigation1.ModuleName = "Entry Officer";
            }

            ucPageNavigation1.PageName = "Claim Report";
        }

        /// <summary>
        /// Only for the FIN role: when the GL access setup does not allow export, the preview
        /// button is disabled. Other roles are never restricted here. The method opens and closes
        /// its own connection.
        /// </summary>
        private void AllowExport()
        {
            if (Extensionz.EqualsIgnoreCase(_role, "FIN"))
            {
                GLAccessSetupAdapter glAccessAdapter = new GLAccessSetupAdapter();
                OpenDB();
                if (!glAccessAdapter.IsAllowToExport(ref DbConn))
                {
                    btnPreviewReport.Enabled = false;
                }
                CloseDB();
            }
        }

        /// <summary>
        /// Applies DoClickDone to all seven multi-selects. It always returns true, and Page_Load
        /// ignores the result.
        /// </summary>
        public bool ClickDoneEvent()
        {
            DoClickDone((MultiSelectDropDownList)ucDepartment);
            DoClickDone((MultiSelectDropDownList)ucClaimCode);
            DoClickDone((MultiSelectDropDownList)ucSubClaim);
            DoClickDone((MultiSelectDropDownList)ucCostCentre);
            DoClickDone((MultiSelectDropDownList)ucSection);
            DoClickDone((MultiSelectDropDownList)ucEmployee);
            DoClickDone((MultiSelectDropDownList)ucCompany);
            return true;
        }

        /// <summary>
        /// When a multi-select's select-all checkbox is checked, writes "All" into both its hidden
        /// value field and its text box. Filters then pass "All" on to the report, not a long list
        /// of codes. If any of the inner controls cannot be found, nothing is changed.
        /// </summary>
        private void DoClickDone(MultiSelectDropDownList msDdl)
        {
            HtmlInputCheckBox chkSelectAll = (HtmlInputCheckBox)msDdl.FindControl("chkbSelectAll");
            if (chkSelectAll != null && chkSelectAll.Checked)
            {
                HiddenField hdnValue = (HiddenField)msDdl.FindControl("txtValue");
                TextBox txtText = (TextBox)msDdl.FindControl("txtText");
                if (hdnValue != null && txtText != null)
                {
                    hdnValue.Value = "All";
                    txtText.Text = "All";
                }
            }
        }

        #endregion

        #region Protected Control Start ---

        /// <summary>
        /// Fields bound by ID to the controls in the page markup. The ucX user controls are cast to
        /// MultiSelectDropDownList wherever they are used, while the matching ddlX lists carry the
        /// same data as plain drop-downs.
        /// </summary>
        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected ucPageNavigation ucPageNavigation1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected System.Web.UI.WebControls.Panel pnlReport;
        protected System.Web.UI.WebControls.DropDownList ddlRptType;
        protected HtmlTableRow trCompany;
        protected System.Web.UI.WebControls.DropDownList ddlCompany;
        protected System.Web.UI.UserControl ucCompany;
        protected System.Web.UI.HtmlControls.HtmlTableRow trDepartment;
        protected System.Web.UI.WebControls.DropDownList ddlDepartment;
        protected System.Web.UI.UserControl ucDepartment;
        protected System.Web.UI.HtmlControls.HtmlTableRow trCostCentre;
        protected System.Web.UI.WebControls.DropDownList ddlCostCentre;
        protected System.Web.UI.UserControl ucCostCentre;
        protected System.Web.UI.HtmlControls.HtmlTableRow trSection;
        protected System.Web.UI.WebControls.DropDownList ddlSection;
        protected System.Web.UI.UserControl ucSection;
        protected System.Web.UI.WebControls.DropDownList ddlEmployee;
        protected System.Web.UI.UserControl ucEmployee;
        protected System.Web.UI.HtmlControls.HtmlTableRow trClaimCode;
        protected System.Web.UI.WebControls.DropDownList ddlClaimCode;
        protected System.Web.UI.UserControl ucClaimCode;
        protected System.Web.UI.HtmlControls.HtmlTableRow trSubClaim;
        protected System.Web.UI.WebControls.DropDownList ddlSubClaim;
        protected System.Web.UI.UserControl ucSubClaim;
        protected System.Web.UI.HtmlControls.HtmlTableCell tdBaseOnDate;
        protected System.Web.UI.WebControls.DropDownList ddlDate;
        protected System.Web.UI.HtmlControls.HtmlTableRow trCurrentMonth;
        protected System.Web.UI.WebControls.RadioButton rdbCurrentMonth;
        protected System.Web.UI.HtmlControls.HtmlTableRow trCurrentPrevMth;
        protected System.Web.UI.WebControls.RadioButton rdbCurrentPrevMth;
        protected System.Web.UI.HtmlControls.HtmlTableRow trDateRange;
        protected System.Web.UI.WebControls.RadioButton rdbDateRange;


        protected Lorrerex.eSolution.Controls.WebDateChooser wdcStartDate;
        protected Lorrerex.eSolution.Controls.WebDateChooser wdcEndDate;
        protected System.Web.UI.HtmlControls.HtmlTableRow trPayrollPeriod;
        protected System.Web.UI.WebControls.RadioButton rdbPayrollPeriod;
        protected System.Web.UI.WebControls.DropDownList ddlPeriod;
        protected System.Web.UI.WebControls.DropDownList ddlCycle;
        /// <summary>
        /// Its visibility, set by SetDateControl, decides whether ExportReport sends the pending
        /// reimbursement flag at all.
        /// </summary>
        protected System.Web.UI.WebControls.RadioButton chkValrobexPendingReimbursed;
        protected System.Web.UI.HtmlControls.HtmlTableRow trGiroDate;
        protected Lorrerex.eSolution.Controls.WebDateChooser wdcGiroDate;
        protected System.Web.UI.HtmlControls.HtmlTableRow trEntYear;
        protected System.Web.UI.WebControls.DropDownList ddlEntYear;
        protected System.Web.UI.HtmlControls.HtmlTableRow trCutOffDateField;
        protected System.Web.UI.WebControls.DropDownList ddlCutOffDateField;
        protected System.Web.UI.HtmlControls.HtmlTableRow trDestination;
        protected System.Web.UI.WebControls.DropDownList ddlDestination;
        protected System.Web.UI.HtmlControls.HtmlTableRow trTravelType;
        protected System.Web.UI.WebControls.DropDownList ddlTravelType;
        protected System.Web.UI.HtmlControls.HtmlTableRow trFlowGroup;
        protected System.Web.UI.WebControls.DropDownList ddlFlowGroup;
        protected System.Web.UI.HtmlControls.HtmlTableRow trFlowQuery;
        protected System.Web.UI.WebControls.DropDownList ddlFlowQuery;
        protected System.Web.UI.HtmlControls.HtmlTableRow trStatus;
        protected System.Web.UI.WebControls.DropDownList ddlStatus;
        protected System.Web.UI.HtmlControls.HtmlTableRow trCat;
        protected System.Web.UI.WebControls.DropDownList ddlReportCat;
        protected System.Web.UI.WebControls.DropDownList ddlRptFormat;
        protected System.Web.UI.WebControls.DropDownList ddlSortBy;

        /// <summary>
        /// Disabled by AllowExport for a FIN user without export rights.
        /// </summary>
        protected Lorrerex.eSolution.Controls.TSButton btnPreviewReport;



        #endregion
        #region Protected Control End ---
        protected void btnView_Click(object sender, EventArgs e)
        {
            ExportReport();
        }

        /// <summary>
        /// Builds and runs the export inside one connection. Every exit path closes it: after a
        /// failed export, after a session message, at normal completion, and in the catch block,
        /// which also shows any exception text (for example a bad number parse) as a message.
        /// </summary>
        private void ExportReport()
        {
            try
            {
                OpenDB();
                int iYear = DateTime.Today.Year;
                int iMonth = DateTime.Today.Month;
                DateTime dtFrom = DateTime.MinValue;
                DateTime dtTo = DateTime.MinValue;
                DateTime dtGiro = DateTime.MinValue;
                string sPeriod = "All";
                string sYear = string.Empty;
                string sCycle = "E";
                // Defaults mean "no date filter" (MinValue), period "All" and cycle "E" unless the
                // chosen date option overrides them.
                int iEntitlementYear = 0;

                // Only a Period of exactly six characters yields an entitlement year, taken from
                // its first four characters; any other length leaves 0, which reaches the report
                // as LoginYear "0" when a payroll period is chosen.
                if (_tokenLogin.Period.Length == 6)
                {
                    iEntitlementYear = Convert.ToInt16(_tokenLogin.Period.Substring(0, 4));
                }

                LoginToken tokenLogin = (LoginToken)HttpContext.Current.Session["LoginToken"];
                if (tokenLogin != null)
                {
                    string strLoginUser = tokenLogin.EmpNo;
                    bool bIsSupervisor = false;
                    bool bIsAdmin = false;
                    bool bIsFinance = false;
                    bool bIsEntryOfficer = false;
                   
                    // Only one of the four role flags is set; emp or an unknown role leaves all
                    // false, which later forces EmpNo to the login user for non-departmental
                    // reports.
                    switch (_role.Trim().ToUpper())
                    {
                        case "ADMIN":
                            bIsAdmin = true;
                            break;
                        case "SUP":
                            bIsSupervisor = true;
                            break;
                        case "FIN":
                            bIsFinance = true;
                            break;
                        case "ENTRYOFFICER":
                            bIsEntryOfficer = true;
                            break;
                    }


                    // Current month covers day 1 to the day before the first of next month.
                    // Current and previous month starts one month earlier: in a 30-day April it
                    // runs from 1 March to 30 April. Payroll period replaces dates with period,
                    // year and cycle; date range takes the two pickers as they stand.
                    if (rdbCurrentMonth.Checked)
                    {
                        dtFrom = new DateTime(iYear, iMonth, 1);
                        dtTo = new DateTime(iYear, iMonth, 1).AddMonths(1).AddDays(-1);
                    }
                    else if (rdbCurrentPrevMth.Checked)
                    {
                        dtFrom = new DateTime(iYear, iMonth, 1).AddMonths(-1);
                        dtTo = new DateTime(iYear, iMonth, 1).AddMonths(1).AddDays(-1);
                    }
                    else if (rdbPayrollPeriod.Checked)
                    {
                        sPeriod = ddlPeriod.SelectedValue.Trim();
                        sYear = iEntitlementYear.ToString(CultureInfo.InvariantCulture);
                        sCycle = ddlCycle.SelectedValue.Trim();
                    }
                    else if (rdbDateRange.Checked)
                    {
                        dtFrom = (DateTime)wdcStartDate.Value;
                        dtTo = (DateTime)wdcEndDate.Value;
                    }
                    if (tokenLogin.Company.ToLower() == "sty")
                    {
                        dtGiro = (DateTime)wdcGiroDate.Value;
                    }

                    // Only report type 0 is the departmental family ("Dep"); every other type is
                    // "Emp". Together with the category, this picks the report implementation.
                    string sRptType = int.Parse(ddlRptType.SelectedValue) == 0 ? "Dep" : "Emp";
                    string sReportCategory = ddlReportCat.SelectedValue.Trim();

                    // A report registered for the login company code is tried first; when none
                    // exists, the lookup falls back to a generic name from ReturnAttributeName, so
                    // type 4 resolves under "standard_dump".
                    IClaimRpt rpt = ReportProvider.GetRptAssembly("Lorrerex.eSolution.eClaim", tokenLogin.Company.ToLower(), sRptType, sReportCategory) ??
                        ReportProvider.GetRptAssembly("Lorrerex.eSolution.eClaim", ReturnAttributeName(), sRptType, sReportCategory);

                    // Departmental reports always take the selected employees and are named by
                    // whether NewApprovalCategory is CST. Other types use the list item text as
                    // name and restrict EmpNo to the login user unless the role is admin, sup, fin
                    // or entryofficer.
                    if (Extensionz.EqualsIgnoreCase(sRptType, "Dep"))
                    {
                        rpt.ReportName = IsFilteredByCostCentre() ? "Cost Centre Claim Report" : "Departmental Claim Report";
                        rpt.EmpNo = ReturnMultiSelectDdlValue((MultiSelectDropDownList)ucEmployee);
                    }
                    else
                    {
                        rpt.ReportName = ddlRptType.SelectedItem.Text;

                        if (bIsAdmin || bIsSupervisor || bIsFinance || bIsEntryOfficer)
                        {
                            rpt.EmpNo = ReturnMultiSelectDdlValue((MultiSelectDropDownList)ucEmployee);
                        }
                        else
                            rpt.EmpNo = strLoginUser.Trim();

                    }

                    // Company is sent empty when the company row is hidden, so the report gets no
                    // company filter from this page.
                    rpt.CompanyCode = trCompany.Visible ? ReturnMultiSelectDdlValue((MultiSelectDropDownList)ucCompany) : string.Empty;

                    // Each multi-select yields its value, or "All" when nothing is selected.
                    string sCostCentre = ReturnMultiSelectDdlValue((MultiSelectDropDownList)ucCostCentre);
                    string sDeptCode = ReturnMultiSelectDdlValue((MultiSelectDropDownList)ucDepartment);
                    string sSectionCode = ReturnMultiSelectDdlValue((MultiSelectDropDownList)ucSection);
                    string sClaimCode = ReturnMultiSelectDdlValue((MultiSelectDropDownList)ucClaimCode);
                    string sSubClaimCode = ReturnMultiSelectDdlValue((MultiSelectDropDownList)ucSubClaim);

                    rpt.ReportType = (ReportType)int.Parse(ddlRptType.SelectedValue);
                    rpt.ClientName = PathUtil.GetClientName().TrimEnd();
                    rpt.Status = ddlStatus.SelectedValue.TrimEnd();
                    rpt.CostCentre = sCostCentre;
                    rpt.SectionCode = sSectionCode;
                    rpt.ClaimCode = sClaimCode;
                    rpt.SubCode = sSubClaimCode;
                    // Type 5 writes its file as TravelReport; every other type uses ClaimReport.
                    rpt.GenerateFileName = int.Parse(ddlRptType.SelectedValue) == 5 ? "TravelReport" : "ClaimReport";
                    rpt.LoginYear = sYear;
                    rpt.PeriodToTransfer = sPeriod;
                    rpt.IsSupervisor = bIsSupervisor;
                    rpt.IsAdmin = bIsAdmin;
                    rpt.IsFinance = bIsFinance;
                    rpt.LoginUser = strLoginUser;
                    rpt.IsEntryOfficer = bIsEntryOfficer;
                    rpt.DepartmentCode = sDeptCode;
                    rpt.DateFrom = dtFrom;
                    rpt.DateTo = dtTo;
                    rpt.DateType = ddlDate.SelectedValue.Trim();
                    // The report receives the page's open connection both here and by reference in
                    // ExportReport below, so CloseDB must not run before the export returns.
                    rpt.DbConn = DbConn;
                    rpt.Cycle = sCycle.TrimEnd();
                    rpt.LoginCompanyCode = tokenLogin.Company;
                    rpt.FinanceUserCompanyList = EClaimSession.FinanceUserCompanyList;
                    rpt.dtLogin = LoginSession.LoginDate.ToDateTime();
                    rpt.IsLimitApprovalFlowApproach = EClaimSession.IsLimitApprovalFlowApproach;
                    rpt.IsEnabledTravelRequest = EClaimSession.EnabledTravelReqClaim;
                    rpt.TokenValue = TokenValue.Value;
                    rpt.iEntitlementYear = ddlEntYear.SelectedValue.ToInt32();
                    rpt.LoginEmpCostCentre = EClaimSession.EnableReportTransCostCentre ? LoginSession.EmpCostCentre : "";
                    rpt.DataDumpReportDesc = EClaimSession.DataDumpReportDesc;
                    rpt.FilterSupervisorReportByFlow = EClaimSession.FilterSupervisorReportByFlow;
                    rpt.CutOffDateField = ddlCutOffDateField.SelectedValue;

                    if (chkValrobexPendingReimbursed != null && chkValrobexPendingReimbursed.Visible)
                    {
                        rpt.IsPendingReinbursment = chkValrobexPendingReimbursed.Checked;
                    }
                    // Travel type and destination are passed only for type 5, flow group and flow
                    // query only for type 6; for other types these properties keep whatever
                    // default the report object has.
                    if (int.Parse(ddlRptType.SelectedValue) == 5)
                    {
                        rpt.TravelType = ddlTravelType.SelectedValue.Trim();
                        rpt.Destination = ddlDestination.SelectedValue.Trim();
                    }
                    if (int.Parse(ddlRptType.SelectedValue) == 6)
                    {
                         rpt.FlowGroup = ddlFlowGroup.SelectedValue.Trim();
                         rpt.FlowQuery = ddlFlowQuery.SelectedValue.Trim();
                    }

                    if (tokenLogin.Company.ToLower() == "sty")
                    {
                        rpt.DateGiro = dtGiro;
                    }
                    // For this company code, TransferToPayrollOnly is true only when the role is
                    // sup and IsFinanceUser finds the login employee to be a finance user; that
                    // check uses the still-open connection.
                    if (tokenLogin.Company.ToLower() == "tnags")
                    {
                        rpt.TransferToPayrollOnly = (bIsSupervisor) && IsFinanceUser();
                    }

                    rpt.ReportFormat = (ReportFormat)int.Parse(ddlRptFormat.SelectedValue);
                    rpt.NewApprovalFlowCategory = EClaimSession.NewApprovalCategory;
                    rpt.SortBy = ddlSortBy.SelectedValue;


                    // On failure the report's ErrorMsg is both shown and logged, and the
                    // connection is closed before returning early.
                    if (!rpt.ExportReport(ref DbConn, rpt))
                    {
                        MsgBox.MsgPrompt(Page,"Failed to export the report file." + rpt.ErrorMsg);
                        Helper.Log("Failed to export the report file." + rpt.ErrorMsg);
                        CloseDB();
                        return;
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(Page, "Session expired. Please login again.");
                }

                CloseDB();

            }
            catch (Exception Ex)
            {
                CloseDB();
                MsgBox.MsgPrompt(Page, Ex.Message);
            }
        }

        #endregion

        #region - Bind Methods -

        /// <summary>
        /// Fills every filter on first load under one open connection. The order matters:
        /// FillDdlReportType runs before FillDdlStatus, which reads the selected report type, and
        /// SetDateControl runs last so it sees the bound date basis.
        /// </summary>
        private void FillDdl()
        {
            OpenDB();
            FillDdlReportType();
            FillDdlStatus();
            FillDdlCompany();
            FillDdlDepartment();
            FillDdlEmployee();
            FillDdlCostCentre();
            FillDdlSubClaim();
            FillDdlClaimCode();
            FillDdlSection();
            FillDdlEntYear();
            FillDdlTravelType();
            FillDdlDestination();
            FillDdlFlowGroup();
            FillDdlFlowQuery();
            FillDdlCutOffField();
            SetDateControl();
            CloseDB();
        }

        /// <summary>
        /// Rebuilds the status list from scratch, always starting with All. Admin and fin never get
        /// Draft. A supervisor gets Draft only for report types other than 0. Emp and entryofficer
        /// always get it. Any other role sees All alone.
        /// </summary>
        private void FillDdlStatus()
        {
            ddlStatus.Items.Clear();
            ddlStatus.Items.Add(new ListItem("- ALL -", "All"));
           
            switch (_role.Trim().ToUpper())
            {
                case "ADMIN":
                case "FIN":
                    ddlStatus.Items.Add(new ListItem("Approved", "Y"));
                    ddlStatus.Items.Add(new ListItem("Pending", "P"));
                    ddlStatus.Items.Add(new ListItem("Rejected", "N"));       
                    break;

                case "SUP":
                    if (int.Parse(ddlRptType.SelectedValue) == 0)
                    {
                        ddlStatus.Items.Add(new ListItem("Approved", "Y"));
                        ddlStatus.Items.Add(new ListItem("Pending", "P"));
                        ddlStatus.Items.Add(new ListItem("Rejected", "N"));
                    }
                    else
                    {
                        ddlStatus.Items.Add(new ListItem("Approved", "Y"));
                        ddlStatus.Items.Add(new ListItem("Draft", "D"));
                        ddlStatus.Items.Add(new ListItem("Pending", "P"));
                        ddlStatus.Items.Add(new ListItem("Rejected", "N"));
                    }
                    break;
                
                case "EMP":
                case "ENTRYOFFICER":
                    ddlStatus.Items.Add(new ListItem("Approved", "Y"));
                    ddlStatus.Items.Add(new ListItem("Draft", "D"));
                    ddlStatus.Items.Add(new ListItem("Pending", "P"));
                    ddlStatus.Items.Add(new ListItem("Rejected", "N"));
                    break;
            }
        }

        protected void FillDdlReportType()
        {
            ddlRptType.Items.Clear();
            // Each character of the travel report access string is a per-role switch in the order
            // given in the comment below; for example "0101" lets only sup and emp see the travel
            // report.
            char[] chArr = EClaimSession.TravelRequestReportAccess.ToCharArray();

            switch (_role.Trim().ToUpper())
            {
                case "ADMIN":
                case "SUP":
                case "FIN":
                case "ENTRYOFFICER":
                    if (!string.IsNullOrEmpty(EClaimSession.TravelRequestReport))
                    {
                        // 0 = Admin, 1 = Sup, 2 = EntryOfficer, 3 = Emp
                        if (Extensionz.EqualsIgnoreCase(_role, "Admin") && chArr.Length > 0 && chArr[0].Equals('1')
                            || Extensionz.EqualsIgnoreCase(_role, "Sup") && chArr.Length > 1 && chArr[1].Equals('1')
                            || Extensionz.EqualsIgnoreCase(_role, "EntryOfficer") && chArr.Length > 2 && chArr[2].Equals('1'))
                        {
                            // Travel is added first, so the list's selection falls on it;
                            // bIsTravelRequestReport is therefore true here and the travel rows
                            // and date options start out enabled.
                            ddlRptType.Items.Add(new ListItem(EClaimSession.TravelRequestReport, "5"));
                            bool bIsTravelRequestReport = int.Parse(ddlRptType.SelectedValue) == 5;
                            ManageTravelRequestReportSelected(bIsTravelRequestReport);
                        }
                    }


                    string strReportDisplayName = "Departmental Claim Report";

                    // In limit approval flow mode the departmental item is relabelled from the
                    // category cached by SetNewApprovalStatus: CST gives the cost centre name, SEC
                    // the section name, and anything else keeps the departmental name.
                    if (EClaimSession.IsLimitApprovalFlowApproach)
                    {
                        string strCat = ((string)ViewState[VsApprovalCategory]).Trim();
                        switch (strCat)
                        {
                            case "CST":
                                strReportDisplayName = "Cost Centre Claim Report";
                                break;
                            case "SEC":
                                strReportDisplayName = "Section Claim Report";
                                break;
                        }
                    }

                    ddlRptType.Items.Add(new ListItem(strReportDisplayName, "0"));
                    ddlRptType.Items.Add(new ListItem("Personal Claim Report", "1"));

                    // Report types 2, 3, 4, 6 and 7 each depend on a login company or session
                    // switch and on the role: 3 for admin and sup, 4 for admin and fin, 6 and 7
                    // for admin only.
                    if (_tokenLogin.Company.ToLower() == "sty")
                    {
                        ddlRptType.Items.Add(new ListItem("Giro Interface", "2"));
                    }
                    if (EClaimSession.EntitlementReport)
                    {
                        if (Extensionz.EqualsIgnoreCase(_role, "Admin") || Extensionz.EqualsIgnoreCase(_role, "SUP"))
                        {
                            ddlRptType.Items.Add(new ListItem("Entitlement Overview Report", "3"));
                        }
                    }

                    if (!string.IsNullOrEmpty(EClaimSession.DataDumpReportName))
                    {
                        if (Extensionz.EqualsIgnoreCase(_role, "Admin") || Extensionz.EqualsIgnoreCase(_role, "FIN"))
                        {
                            ddlRptType.Items.Add(new ListItem(EClaimSession.DataDumpReportName, "4"));

                        }
                    }

                    if(EClaimSession.ApprovalReport && Extensionz.EqualsIgnoreCase(_role, "Admin"))
                    {
                        ddlRptType.Items.Add(new ListItem("Approval Flow Report", "6"));
                    }

                    if (EClaimSession.EntitlementClaimReport && Extensionz.EqualsIgnoreCase(_role, "Admin"))
                    {
                        ddlRptType.Items.Add(new ListItem("Entitlement Claim Report", "7"));
                    }

                    break;

                case "EMP":
                    if (!string.IsNullOrEmpty(EClaimSession.TravelRequestReport))
                    {
                        // 0 = Admin, 1 = Sup, 2 = EntryOfficer, 3 = Emp
                        if (Extensionz.EqualsIgnoreCase(_role, "Emp") && chArr.Length > 3 && chArr[3].Equals('1'))
                        {
                            ddlRptType.Items.Add(new ListItem(EClaimSession.TravelRequestReport, "5"));
                            bool bIsTravelRequestReport = int.Parse(ddlRptType.SelectedValue) == 5;
                            ManageTravelRequestReportSelected(bIsTravelRequestReport);
                        }
                    }

                    // An employee sees only travel (if allowed) and the personal report, never the
                    // departmental one.
                    ddlRptType.Items.Add(new ListItem("Personal Claim Report", "1"));
                    break;
            }

            // The template detail report is added for every role once its name is configured.
            if (!string.IsNullOrEmpty(EClaimSession.TemplateDetailReportName))
            {
                ddlRptType.Items.Add(new ListItem(EClaimSession.TemplateDetailReportName,"8"));
            }

            // For these two company codes a fin user with a data dump report name gets only that
            // report, and the claim code, sub claim and category rows are hidden.
            if (LoginSession.Company == "BELTAZO" || LoginSession.Company == "PLE")
            {
                if (Extensionz.EqualsIgnoreCase(_role, "FIN") && !string.IsNullOrEmpty(EClaimSession.DataDumpReportName))
                {
                    ddlRptType.Items.Clear();
                    ddlRptType.Items.Add(new ListItem(EClaimSession.DataDumpReportName, "4"));
                    trClaimCode.Visible = false;
                    trSubClaim.Visible = false;
                    trCat.Visible = false;
                }
            }
        }

        /// <summary>
        /// Fills the company list only when its row is visible. For fin, only the companies in the
        /// finance user's list are offered; otherwise all COM entries are. "All" is inserted first
        /// in the plain list, and the same table then feeds the multi-select.
        /// </summary>
        protected void FillDdlCompany()
        {
            if (trCompany.Visible)
            {
                DropDownListDataManager ddlMgr = new DropDownListDataManager();

                DataTable dt = Extensionz.EqualsIgnoreCase(Request.Params["role"], "FIN")
                    ? GetFinCompany()
                    : ddlMgr.GetDropDownListCat(ref DbConn, "COM", string.Empty).Table;
                Helper.TrimDt(dt);
                ddlCompany.DataSource = dt;
                ddlCompany.DataBind();
                ddlCompany.Items.Insert(0, new ListItem("All", "All"));

                MultiSelectDropDownList ucComList = (MultiSelectDropDownList)FindControl("ucCompany");
                ucComList.TextFieldName = "NAME";
                ucComList.ValueFieldName = "ID";
                ucComList.DataBind(dt);

                SetControlStatusByRole(_role, "COMPANY_CODE", ddlCompany, ucComList);
            }
        }

        /// <summary>
        /// A supervisor sees only the departments returned for their own employee number; other
        /// roles get every DEP entry. Trimming runs before binding so both lists show trimmed
        /// codes.
        /// </summary>
        protected void FillDdlDepartment()
        {
            DropDownListDataManager ddlMgr = new DropDownListDataManager();

            DataTable dt = Extensionz.EqualsIgnoreCase(_role, "SUP")
                ? ddlMgr.GetEmpDepForReport(ref DbConn, LoginSession.EmpNo).Table
                : ddlMgr.GetDropDownListCat(ref DbConn, "DEP", string.Empty).Table;
            Helper.TrimDt(dt);
            ddlDepartment.DataSource = dt;
            ddlDepartment.DataBind();
            ddlDepartment.Items.Insert(0, new ListItem("All", "All"));

            MultiSelectDropDownList ucDepList = (MultiSelectDropDownList)FindControl("ucDepartment");
            ucDepList.TextFieldName = "NAME";
            ucDepList.ValueFieldName = "ID";
            ucDepList.DataBind(dt);

            SetControlStatusByRole(_role, "DEPARTMENT_CODE", ddlDepartment, ucDepList);
        }

        /// <summary>
        /// The sub claim multi-select uses SUBCLAIM and CODE columns, not NAME and ID like the
        /// other lists; the plain list is bound before the table is trimmed.
        /// </summary>
        protected void FillDdlSubClaim()
        {
            DataTable dt = new SubClaimAdapter().GetSubClaim(ref DbConn, null, EClaimSession.IgnorePrefixCode);
            ddlSubClaim.DataSource = new DataView(dt);
            ddlSubClaim.DataBind();
            ddlSubClaim.Items.Insert(0, new ListItem("All", "All"));
            Helper.TrimDt(dt);

            MultiSelectDropDownList ucSubCat = (MultiSelectDropDownList)FindControl("ucSubClaim");
            ucSubCat.TextFieldName = "SUBCLAIM";
            ucSubCat.ValueFieldName = "CODE";
            ucSubCat.DataBind(dt);
        }

        /// <summary>
        /// Lists every CST entry, then lets SetControlStatusByRole preselect and lock the
        /// employee's own cost centre.
        /// </summary>
        protected void FillDdlCostCentre()
        {
            DropDownListDataManager ddlMgr = new DropDownListDataManager();
            DataTable dt = ddlMgr.GetDropDownListCat(ref DbConn, "CST", string.Empty).Table;
             Helper.TrimDt(dt);

            ddlCostCentre.DataSource = dt;
            ddlCostCentre.DataBind();
            ddlCostCentre.Items.Insert(0, new ListItem("All", "All"));

            MultiSelectDropDownList ucCostCentre = (MultiSelectDropDownList)FindControl("ucCostCentre");
            ucCostCentre.TextFieldName = "NAME";
            ucCostCentre.ValueFieldName = "ID";
            ucCostCentre.DataBind(dt);

            SetControlStatusByRole(_role, "COST_CENTRE_CODE", ddlCostCentre, ucCostCentre);
        }

        /// <summary>
        /// Rebuilds the employee list from the current department and company selection, through a
        /// different query for each role. The department code is used only when the plain
        /// department list has something past its first "All" item selected, and the company only
        /// when the company row is visible.
        /// </summary>
        private void FillDdlEmployee()
        {
            DropDownListDataManager ddlMgr = new DropDownListDataManager();
            DataTable dt;

            string empNo = string.Empty;
            string DeptCode = string.Empty;
            string company = string.Empty;

            if (ddlDepartment.SelectedIndex > 0)
            {
                DeptCode = ((MultiSelectDropDownList)ucDepartment).Value;
            }
            if (trCompany.Visible)
            {
                company = ((MultiSelectDropDownList)ucCompany).Value;
            }

            SecurityRole securityrole = new SecurityRole();
            bool isadmin = securityrole.IsAdministrator(_tokenLogin.IsProfileAdminOfeClaim);

            // Supervisors get either the limit approval flow employee set or employees by login
            // date, department and company; the other queries may return null views, which then
            // leave dt null.
            if (Extensionz.EqualsIgnoreCase(_role, "SUP"))
            {
                dt = EClaimSession.IsLimitApprovalFlowApproach
                    ? ddlMgr.GetEmpForReportLimitApproval(ref DbConn, _tokenLogin.EmpNo, 0).Table
                    : ddlMgr.GetEmployeeForReport(ref DbConn,
                        LoginSession.LoginDate.ToDateTime(),
                        _tokenLogin.EmpNo,
                        DeptCode,
                        company,
                        string.Empty,
                        0, "TERMINATION_DATE").Table;
            }
            else if (Extensionz.EqualsIgnoreCase(_role, "ENTRYOFFICER"))
            {
                DataView dv = ddlMgr.GetEntryOfficerEmpForReport(ref DbConn,
                    LoginSession.LoginDate.ToDateTime(),
                    LoginSession.EmpNo,_tokenLogin.EmpNo, DeptCode, company);
                dt = dv != null ? dv.Table : null;
            }
            else if (Extensionz.EqualsIgnoreCase(_role, "ADMIN"))
            {
                DataView dv = ddlMgr.GetDdlEmployee(ref DbConn,
                    LoginSession.LoginDate.ToDateTime(),
                    _role, empNo, DeptCode, company, string.Empty, LoginSession.EmpNo, 0);
                dt = dv != null ? dv.Table : null;
            }
            else if (Extensionz.EqualsIgnoreCase(_role, "FIN"))
            {
                string strCom = string.Empty;

                // Fin users with no specific company get a quoted, comma-joined list from
                // FinanceUserCompanyList with single quotes doubled; for "A,B" this becomes
                // 'A','B' after the trailing comma is cut. A chosen company is quoted as one
                // value, so O'X becomes 'O''X'.
                if ((Extensionz.EqualsIgnoreCase(company, "All")) || string.IsNullOrEmpty(company))
                {
                    string[] arr = !string.IsNullOrEmpty(EClaimSession.FinanceUserCompanyList) ? EClaimSession.FinanceUserCompanyList.Split(',') : null;
                    if (arr != null)
                        strCom = arr.Aggregate(strCom, (current, value) => current + ("'" + value.Replace("'", "''") + "',"));

                    if (strCom.Length > 0)
                        strCom = strCom.Substring(0, strCom.Length - 1);
                }
                else
                {
                    strCom = "'" + company.Replace("'", "''") + "'";
                }

                dt = ddlMgr.GetDdlEmployee(ref DbConn, LoginSession.LoginDate.ToDateTime(), _role,
                    empNo, DeptCode, strCom, string.Empty, string.Empty, 0).Table;
            }
            else
            {
                DataView dv = ddlMgr.GetDdlEmployee(ref DbConn, LoginSession.LoginDate.ToDateTime(),
                    _role,
                    empNo,
                    DeptCode,
                    string.Empty,
                    string.Empty, string.Empty, 0);

                dt = dv != null ? dv.Table : null;
            }

            ddlEmployee.DataSource = Helper.TrimDt(dt);
            ddlEmployee.DataBind();
            ddlEmployee.Items.Insert(0, new ListItem("All", "All"));

            Helper.TrimDt(dt);
            MultiSelectDropDownList ucEmple = (MultiSelectDropDownList)FindControl("ucEmployee");
            ucEmple.TextFieldName = "NAME";
            ucEmple.ValueFieldName = "ID";
            ucEmple.DataBind(dt);

            // An employee can only report on themselves: both lists are set to their own number
            // and locked.
            if (Extensionz.EqualsIgnoreCase(_role, "EMP"))
            {
                ddlEmployee.SelectedValue = _tokenLogin.EmpNo;
                ucEmple.Value = _tokenLogin.EmpNo;
                ddlEmployee.Enabled = false;
                ucEmple.Enabled = false;
            }
        }

        /// <summary>
        /// Claim codes come from the MED category; the multi-select is bound after trimming while
        /// the plain list is bound before.
        /// </summary>
        private void FillDdlClaimCode()
        {
            DropDownListDataManager ddlMgr = new DropDownListDataManager();
            DataTable dt = ddlMgr.GetDropDownListCat(ref DbConn, "MED", string.Empty).Table;

            ddlClaimCode.DataSource = dt;
            ddlClaimCode.DataBind();
            ddlClaimCode.Items.Insert(0, new ListItem("All", "All"));

            Helper.TrimDt(dt);
            MultiSelectDropDownList ucClaimCode = (MultiSelectDropDownList)FindControl("ucClaimCode");
            ucClaimCode.TextFieldName = "NAME";
            ucClaimCode.ValueFieldName = "ID";
            ucClaimCode.DataBind(dt);

        }

        /// <summary>
        /// The section list is filled only in limit approval flow mode, where SetNewApprovalStatus
        /// can show the section row; otherwise it stays empty.
        /// </summary>
        protected void FillDdlSection()
        {
            if (EClaimSession.IsLimitApprovalFlowApproach)
            {
                DropDownListDataManager ddlMgr = new DropDownListDataManager();
                DataTable dt = ddlMgr.GetDropDownListCat(ref DbConn, "SEC", string.Empty).Table;

                ddlSection.DataSource = dt;
                ddlSection.DataBind();
                ddlSection.Items.Insert(0, new ListItem("All", "All"));

                Helper.TrimDt(dt);
                MultiSelectDropDownList ucCostCentre = (MultiSelectDropDownList)FindControl("ucSection");
                ucCostCentre.TextFieldName = "NAME";
                ucCostCentre.ValueFieldName = "ID";
                ucCostCentre.DataBind(dt);

                SetControlStatusByRole(_role, "SECTION_CODE", ddlSection, ucCostCentre);
            }
        }

        /// <summary>
        /// Offers the previous and the current year of the login date and selects the current one;
        /// for a login year Y the items are Y-1 and Y.
        /// </summary>
        protected void FillDdlEntYear()
        {
            int iYear = LoginSession.LoginDate.ToDateTime().Year;
            ddlEntYear.Items.Add((iYear - 1).ToString(CultureInfo.InvariantCulture));
            ddlEntYear.Items.Add((iYear).ToString(CultureInfo.InvariantCulture));
            ddlEntYear.SelectedValue = iYear.ToString(CultureInfo.InvariantCulture);
        }

        private void FillDdlDestination()
        {
            var ddlMgr = new DropDownListDataManager();
            DataTable dt = ddlMgr.GetDropDownListCat(ref DbConn, "CTY", string.Empty).Table;

            ddlDestination.DataSource = dt;
            ddlDestination.DataTextField = "NAME";
            ddlDestination.DataValueField = "ID";
            ddlDestination.DataBind();
            ddlDestination.Items.Insert(0, new ListItem("- ALL -", "All"));
        }

        private void FillDdlTravelType()
        {
            var ddlMgr = new DropDownListDataManager();
            DataTable dt = ddlMgr.GetDropDownListCat(ref DbConn, "TTT", string.Empty).Table;

            ddlTravelType.DataSource = dt;
            ddlTravelType.DataTextField = "NAME";
            ddlTravelType.DataValueField = "ID";
            ddlTravelType.DataBind();
            ddlTravelType.Items.Insert(0, new ListItem("- ALL -", "All"));
        }

        private void FillDdlFlowGroup()
        {
            var FlowGroupAdapter = new ApprovalFlowGroupAdapter();
            ddlFlowGroup.DataSource = FlowGroupAdapter.Open(ref DbConn, string.Empty);

            ddlFlowGroup.DataBind();
            ddlFlowGroup.Items.Insert(0, new ListItem("- ALL -", "All"));
        }

        private void FillDdlFlowQuery()
        {
            var flowQueryAdapter = new FlowQueryAdapter();
            ddlFlowQuery.DataSource = flowQueryAdapter.Open(ref DbConn, string.Empty);

            ddlFlowQuery.DataBind();
            ddlFlowQuery.Items.Insert(0, new ListItem("- ALL -", "All"));
        }

        /// <summary>
        /// Appends the NONE option only for Admin, whose value reaches the report as
        /// CutOffDateField.
        /// </summary>
        private void FillDdlCutOffField()
        {
            // skip date filter
            if (Extensionz.EqualsIgnoreCase(_role, "Admin"))
            {
                ddlCutOffDateField.Items.Add(new ListItem("No Filter", "NONE"));
            }

        }

        #endregion

        #region - Bind Method -

        /// <summary>
        /// Admin, fin and entryofficer keep free choice. Any other role has the employee's own
        /// code, read from column query of the cached record's first row, preselected in both lists
        /// when that code exists. Emp is also locked, except for the cost centre filter when
        /// NewApprovalCategory is CST.
        /// </summary>
        private void SetControlStatusByRole(string role, string query, DropDownList ddl, MultiSelectDropDownList msddl)
        {
            if (Extensionz.EqualsIgnoreCase(role, "ADMIN") || Extensionz.EqualsIgnoreCase(role, "FIN") || Extensionz.EqualsIgnoreCase(role, "ENTRYOFFICER"))
            {
                return;
            }

            string EmpData = string.Empty;
            DataTable dtEmp = (DataTable)ViewState[VsEmployee];
            if (dtEmp.Rows.Count > 0)
                EmpData = dtEmp.Rows[0][query].ToString().Trim();

            if (ddl.Items.FindByValue(EmpData) != null)
            {
                ddl.Items.FindByValue(EmpData).Selected = true;
                msddl.Value = EmpData;
            }

            if (Extensionz.EqualsIgnoreCase(role, "EMP"))
            {
                ddl.Enabled = false;
                msddl.Enabled = false;

                if (Extensionz.EqualsIgnoreCase(query, "COST_CENTRE_CODE")
                    && !string.IsNullOrEmpty(EClaimSession.NewApprovalCategory)
                    && Extensionz.EqualsIgnoreCase(EClaimSession.NewApprovalCategory, "CST"))
                {
                    ddl.Enabled = true;
                    msddl.Enabled = true; 
                }
            }
        }

        private void ManageEntitlementReportSelected(bool bIsEntitlementReport)
        {
            trEntYear.Visible = bIsEntitlementReport;
        }

        /// <summary>
        /// Enables the START_DATE and END_DATE date-basis options and shows the destination and
        /// travel type rows only while the travel request report is chosen.
        /// </summary>
        private void ManageTravelRequestReportSelected(bool bIsTravelRequestReport)
        {
            ddlDate.Items.FindByValue("START_DATE").Enabled = bIsTravelRequestReport;
            ddlDate.Items.FindByValue("END_DATE").Enabled = bIsTravelRequestReport;
            trDestination.Visible = bIsTravelRequestReport;
            trTravelType.Visible = bIsTravelRequestReport;
        }

        private void ManageApprovalReportSelected(bool bIsApprovalReport)
        {
            // for approval report
            trFlowGroup.Visible = bIsApprovalReport;
            // Both flow rows follow the same flag, so they are always shown or hidden together.
            trFlowQuery.Visible = bIsApprovalReport;
        }

        /// <summary>
        /// Returns the COM entries whose ID matches the finance user's comma-separated companies,
        /// in list order. Codes with no match are skipped. The first two columns are renamed ID and
        /// NAME to suit the multi-select field names. A blank list gives null.
        /// </summary>
        public DataTable GetFinCompany()
        {
            string finCom = !string.IsNullOrEmpty(EClaimSession.FinanceUserCompanyList) ? EClaimSession.FinanceUserCompanyList : string.Empty;
            DataTable dt = null;

            if (!string.IsNullOrEmpty(finCom.Trim()))
            {
                DropDownListDataManager ddlMgr = new DropDownListDataManager();
                TsList<MethodTableItem> lstItems = new TsList<MethodTableItem>();
                DataView dv = ddlMgr.GetDropDownListCat(ref DbConn, "COM", string.Empty);

                foreach (string code in finCom.Split(','))
                {
                    dv.RowFilter = "ID = '" + code.Trim() + "'";
                    if (dv.Count > 0)
                    {
                        lstItems.Add(new MethodTableItem(code.Trim(), dv[0].Row["NAME"].ToString().Trim()));
                    }
                }

                dt = (DataTable)lstItems;
                dt.Columns[0].ColumnName = "ID";
                dt.Columns[1].ColumnName = "NAME";
            }

            return dt;
        }

        #endregion

        #region - Other Methods -

        /// <summary>
        /// The payroll period and date range rows are enabled together only when the date basis is
        /// APPROVED_DATE; any other basis disables only the payroll period row and leaves the date
        /// range row as it was.
        /// </summary>
        public void SetDateControl()
        {
            if (Extensionz.EqualsIgnoreCase(ddlDate.SelectedValue, "APPROVED_DATE"))
            {
                trPayrollPeriod.Disabled = false;
                trDateRange.Disabled = false;
            }
            else
            {
                trPayrollPeriod.Disabled = true;
            }

            // Once shown here, the pending reimbursement option stays visible; nothing on this
            // page hides it again.
            if (EClaimSession.IsValrobex)
            {
                chkValrobexPendingReimbursed.Visible = true;
            }
        }

        public void SetMultiSelectStatus()
        {
            // Re-locks the employee's filter lists after a date-basis postback, so an emp user
            // cannot widen the report past their own data.
            if (Extensionz.EqualsIgnoreCase(_role, "EMP"))
            {
                ((MultiSelectDropDownList)ucCostCentre).Enabled = false;
                ((MultiSelectDropDownList)ucDepartment).Enabled = false;
                ((MultiSelectDropDownList)ucEmployee).Enabled = false;
                ((MultiSelectDropDownList)ucCompany).Enabled = false;
                ((MultiSelectDropDownList)ucSection).Enabled = false;
            }
        }

        // check the approval flow setting  --begin
        public void SetNewApprovalStatus()
        {
            // Runs only in limit approval flow mode. It opens and closes a connection even when
            // the category is already cached, and stores the category on the first call only.
            if (EClaimSession.IsLimitApprovalFlowApproach)
            {
                OpenDB();

                var clmAppFlowMiscAdapter = new ClmAppFlowMiscAdapter();
                string approvalCatgory = ViewState[VsApprovalCategory] != null ? (string)ViewState[VsApprovalCategory] : clmAppFlowMiscAdapter.GetApprovalCategory(ref DbConn);
                CloseDB();

                if (ViewState[VsApprovalCategory] == null)
                {
                    ViewState.Add(VsApprovalCategory, approvalCatgory);
                }

                // show / hide the filter rows according to the approval flow category
                switch (approvalCatgory.Trim())
                {
                    // Shows just the filter row that matches the category; any other value leaves
                    // all three rows as they already are.
                    case "CST": // cost centre
                        trCostCentre.Visible = true;
                        trDepartment.Visible = false;
                        trSection.Visible = false;
                        break;
                    case "DEP":
                        trCostCentre.Visible = false;
                        trDepartment.Visible = true;
                        trSection.Visible = false;
                        break;
                    case "SEC":
                        trCostCentre.Visible = false;
                        trDepartment.Visible = false;
                        trSection.Visible = true;
                        break;
                }
            }
        }
        // check the approval flow setting  --end

        public string ReturnMultiSelectDdlValue(MultiSelectDropDownList ucMultiSelect)
        {
            // An empty multi-select counts as no filter, so "All" is returned instead of an empty
            // string.
            return string.IsNullOrEmpty(ucMultiSelect.Value) ? "All" : ucMultiSelect.Value;
        }

        /// <summary>
        /// Maps the selected report type to the generic report name used when no company-specific
        /// report exists: 3 is standard_ent, 4 standard_dump, 5 travel_req, 6 standard_app, 7
        /// entitlement_claim, 8 template_detail, and 0, 1, 2 and any other value give standard.
        /// </summary>
        public string ReturnAttributeName()
        {
            bool bIsApprovalReport = int.Parse(ddlRptType.SelectedValue) == 6;
            bool bIsEntitlementReport = (int.Parse(ddlRptType.SelectedValue) == 4);
            bool bIsEntitlementClaimReport = (int.Parse(ddlRptType.SelectedValue) == 3);
            bool bIsTravelRequestReport = (int.Parse(ddlRptType.SelectedValue) == 5);
            bool bIsEntClaimReport = (int.Parse(ddlRptType.SelectedValue) == 7);
            bool bIsTempDetRpt = (int.Parse(ddlRptType.SelectedValue) == 8);

            if (bIsEntitlementClaimReport)
            {
                return "standard_ent";
            }

            if (bIsEntitlementReport)
            {
                return "standard_dump";
            }

            if (bIsTravelRequestReport)
            {
                return "travel_req";
            }

            if (bIsApprovalReport)
            {
                return "standard_app";
            }

            if (bIsEntClaimReport)
            {
                return "entitlement_claim";
            }

            if (bIsTempDetRpt)
            {
                return "template_detail";
            }

            return "standard";
        }

        public bool IsFilteredByCostCentre()
        {
            // Depends only on the session's NewApprovalCategory being CST, not on the category
            // cached in ViewState.
            return !string.IsNullOrEmpty(EClaimSession.NewApprovalCategory) && Extensionz.EqualsIgnoreCase(EClaimSession.NewApprovalCategory, "CST");
        }

        public bool IsFinanceUser()
        {
            // Uses the page's DbConn as it stands, so the caller must already have opened it;
            // ExportReport calls this while its connection is open.
            ClmEmployeeAdapter ua = new ClmEmployeeAdapter();
            return ua.IsFinanceUser(ref DbConn, LoginSession.EmpNo);
        }

        #endregion
    }
}
