/*
 * Sets up the filter form for a claim report page. The report catalogue is loaded once into
 * ViewState, and each dropdown is filled according to the signed-in role and the switches on
 * ClaimToken. The default date range comes from the sign-in month or from the query string.
 * FillDdl fills the dropdowns in a fixed order, because later fillers read selections made by
 * earlier ones. Roles other than admin, hr, sup, entry and emp cause the whole page to be hidden.
 * The preview button hands off to GenerateReport.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Web.Misc.Utils;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;

namespace Lorrerex.Solution.Claim.Web
{
    public partial class Report : Core.BasePage
    {
        /// <summary>
        /// Set by InitControls from the role alone; the other constructor arguments are empty
        /// strings and null.
        /// </summary>
        public Actor Actor;

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        protected void btnPreview_Click(object sender, EventArgs e)
        {
            GenerateReport();
        }

        /// <summary>
        /// Report catalogue with at least ID, NAME and VALUE columns. GetReports is called only
        /// when ViewState has no "VsReport" entry, and the table is then stored there. Later
        /// postbacks read the stored table back instead of querying again.
        /// </summary>
        private DataTable ReportData
        {
            get
            {
                if (ViewState["VsReport"] == null)
                {
                    BaseReportManager repMgr = new BaseReportManager(this.Credential,
                        (BaseToken)ClaimToken);
                    DataTable dtCol = repMgr.GetReports(null);
                    ViewState.Add("VsReport", dtCol);
                    return dtCol;
                }
                else
                    return (DataTable)ViewState["VsReport"];
            }
        }

        /// <summary>
        /// Order matters here. The report type list must be bound before FillDdlStatus reads its
        /// selected text. Claim codes must be bound before FillDdlSubClaim reads
        /// ddlClaimCode.Values. SetDateControlStatus runs last and reads ddlRange.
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

        /// <summary>
        /// Binds the report list first, because SetTravelRequestReportStatus filters on the report
        /// ID just selected. For any role outside the five listed, the page is hidden instead.
        /// </summary>
        private void FillDdlReportType()
        {
            GenerateReportList();

            switch (this.Credential.Role)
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
                    this.Page.Visible = false;
                    break;
            }
        }

        /// <summary>
        /// Runs only when the claim code row is shown. An employee gets codes filtered against
        /// their own profile: benefit scheme, company, age, service and contract month. Every other
        /// role gets the whole "MED" category.
        /// </summary>
        private void FillDdlClaimCode()
        {
            if (trClaimCode.Visible)
            {
                DropDownListManager dlMgr = new DropDownListManager(this.Credential, ClaimToken);

                DataTable dt = new DataTable();

                if (Credential.Role == "emp")
                {
                    EmpManager empMgr = new EmpManager(Credential);
                    CodeHandler codeHandler = new CodeHandler(Credential);
                    Lorrerex.Solution.Claim.Core.Entities.EmployeeEntity empEty = empMgr.GetEmp(Credential.EmpNo, "COMPANY_CODE,DOB,HIRED_DATE");

                    int age = AppUtil.ReturnAge(empEty.Dob.ToDateTime(), SignInToken.ActiveDate);
                    // A plain difference of calendar years. Someone hired in December and active
                    // in the following January counts as 1 year, although only weeks have passed.
                    int yearsOfService = SignInToken.ActiveDate.Year - empEty.HiredDate.ToDateTime().Year;
                    int anniCount = AppUtil.ReturnAnniversary(empEty.HiredDate.ToDateTime(), SignInToken.ActiveDate);
                    // Stays -1 unless a placement period is found with both ends set away from
                    // DateTime.MinValue.
                    int contractMonth = -1;
                    DateTime effectiveStart = DateTime.MinValue, effectiveEnd = DateTime.MinValue;

                    empMgr.GetEmpPlacementPeriod(Credential.EmpNo, SignInToken.ActiveDate, out effectiveStart, out effectiveEnd);

                    if (effectiveStart != DateTime.MinValue && effectiveEnd != DateTime.MinValue)
                        contractMonth = AppUtil.ReturnContractMonth(effectiveStart, SignInToken.ActiveDate);

                    string beneSchCode = empMgr.GetEmpBenefitScheme(Credential.EmpNo, this.SignInToken.ActiveDate);
                    // True when hidden claims are switched on and the current role is not among
                    // the roles allowed to see them. The handler receives this flag.
                    var hiddenVisibility = ClaimToken.EnableHiddenClaim && !ClaimToken.HiddenClaimVisibleRole.Contains(Credential.Role);

                    dt = codeHandler.GetClaimCodeSupport(Credential.EmpNo, beneSchCode, ClaimToken.IgnorePrefixCode, ClaimToken.HideClaimCodePrefix,
                        ClaimToken.EnableInActiveCode, ClaimToken.EnableClaimCodeByCompany, empEty.CompanyCode,
                        ClaimToken.EnableRangeEntitlement, hiddenVisibility, age, yearsOfService, anniCount, contractMonth);
                }
                else
                    dt = dlMgr.GetCategory("MED", null, null, false);

                // CODE becomes each item's value and DESC its text.
                BindDdl(ddlClaimCode, dt, false, "CODE", "DESC");
            }
        }

        /// <summary>
        /// Mirrors FillDdlClaimCode for the sub-claim row. Non-employee roles get the "SUB"
        /// category, and the claim codes currently chosen in ddlClaimCode are passed along, so
        /// ddlClaimCode must already be filled.
        /// </summary>
        private void FillDdlSubClaim()
        {
            if (trSubClaim.Visible)
            {
                DropDownListManager dlMgr = new DropDownListManager(this.Credential, ClaimToken);

                DataTable dt = new DataTable();

                if (Credential.Role == "emp")
                {
                    EmpManager empMgr = new EmpManager(Credential);
                    CodeHandler codeHandler = new CodeHandler(Credential);
                    Lorrerex.Solution.Claim.Core.Entities.EmployeeEntity empEty = empMgr.GetEmp(Credential.EmpNo, "COMPANY_CODE,DOB,HIRED_DATE");

                    int age = AppUtil.ReturnAge(empEty.Dob.ToDateTime(), SignInToken.ActiveDate);
                    int yearsOfService = SignInToken.ActiveDate.Year - empEty.HiredDate.ToDateTime().Year;
                    int anniCount = AppUtil.ReturnAnniversary(empEty.HiredDate.ToDateTime(), SignInToken.ActiveDate);
                    int contractMonth = -1;
                    DateTime effectiveStart = DateTime.MinValue, effectiveEnd = DateTime.MinValue;

                    empMgr.GetEmpPlacementPeriod(Credential.EmpNo, SignInToken.ActiveDate, out effectiveStart, out effectiveEnd);

                    if (effectiveStart != DateTime.MinValue && effectiveEnd != DateTime.MinValue)
                        contractMonth = AppUtil.ReturnContractMonth(effectiveStart, SignInToken.ActiveDate);

                    string beneSchCode = empMgr.GetEmpBenefitScheme(Credential.EmpNo, this.SignInToken.ActiveDate);
                    var hiddenVisibility = ClaimToken.EnableHiddenClaim && !ClaimToken.HiddenClaimVisibleRole.Contains(Credential.Role);

                    dt = codeHandler.GetSubClaimSupport(Credential.EmpNo, beneSchCode, ClaimToken.IgnorePrefixCode, ClaimToken.HideClaimCodePrefix,
                        ClaimToken.EnableInActiveCode, ClaimToken.EnableClaimCodeByCompany, empEty.CompanyCode,
                        ClaimToken.EnableRangeEntitlement, hiddenVisibility, age, yearsOfService, anniCount, contractMonth);
                }
                else
                    dt = dlMgr.GetCategory("SUB", ddlClaimCode.Values, null, false);

                BindDdl(ddlSubClaim, dt, false, "CODE", "DESC");
            }
        }

        private void FillDdlStatus()
        {
            // The list is rebuilt from scratch each time. "- ALL -" always comes first with an
            // empty value.
            ddlStatus.Items.Clear();

            ddlStatus.Items.Add(new ListItem("- ALL -", ""));

            switch (this.Credential.Role)
            {
                case "admin":
                case "hr":
                    ddlStatus.Items.Add(new ListItem("Approved", "A"));
                    ddlStatus.Items.Add(new ListItem("Rejected", "R"));
                    ddlStatus.Items.Add(new ListItem("Draft", "D"));
                    ddlStatus.Items.Add(new ListItem("Pending", "P"));
                    // "ANP" is offered only to admin and hr.
                    ddlStatus.Items.Add(new ListItem("Approved not Paid", "ANP"));
                    break;
                case "sup":
                    // Reads the selected report name directly, so ddlReportType must hold at least
                    // one item by this point. Report names containing "Department" leave Draft out
                    // of the list.
                    string reportType = ddlReportType.SelectedItem.Text;
                    if (reportType.Contains("Department"))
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
                    this.Page.Visible = false;
                    break;
            }

            // Appended after the role-specific items. It is added for every role, including one
            // whose page has just been hidden.
            if (ClaimToken.EnableWithdrawPendingClaim)
                ddlStatus.Items.Add(new ListItem("Withdrawn", "W"));
        }

        /// <summary>
        /// When ClaimToken.ReportFormat is empty, the items declared in the markup are left as they
        /// are.
        /// </summary>
        private void FillDdlReportFormat()
        {
            if (!string.IsNullOrEmpty(ClaimToken.ReportFormat))
            {
                ddlReportFormat.Items.Clear();

                // Tokens are matched exactly, with no trimming and no case folding. For example,
                // "excel, pdf" adds only Excel, because " pdf" matches no case. Unknown tokens are
                // skipped.
                string[] formatList = ClaimToken.ReportFormat.Split(new char[] { ',' });

                foreach (string format in formatList)
                {
                    switch (format)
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
            // A log year Y produces items Y-1 and Y, with Y selected. Items are appended without
            // clearing, so a second call would add duplicates.
            int yyyy = SignInToken.LogDateTime.ToDateTime().Year;

            ddlEntitlementYear.Items.Add((yyyy - 1).ToString(CultureInfo.InvariantCulture));
            ddlEntitlementYear.Items.Add(yyyy.ToString(CultureInfo.InvariantCulture));
            ddlEntitlementYear.SelectedValue = yyyy.ToString(CultureInfo.InvariantCulture);
        }

        private void FillDdlDestination()
        {
            DropDownListManager dlMgr = new DropDownListManager(base.Credential, ClaimToken);
            DataTable dt = dlMgr.GetCategory("CTY", null, null, false);

            BindDdl(ddlDestination, dt, false, "CODE", "DESC");
            // Inserted after binding so that "- ALL -" with an empty value sits at index 0, ahead
            // of the bound countries.
            ddlDestination.Items.Insert(0, new ListItem("- ALL -", ""));
        }

        private void FillDdlTravelType()
        {
            DropDownListManager dlMgr = new DropDownListManager(base.Credential, ClaimToken);
            DataTable dt = dlMgr.GetCategory("TTT", null, null, false);

            BindDdl(ddlTravelType, dt, false, "CODE", "DESC");
            // Same ordering as the destination list: the empty-valued "- ALL -" goes ahead of the
            // bound travel types.
            ddlTravelType.Items.Insert(0, new ListItem("- ALL -", ""));
        }

        private void FillDdlCutOffField()
        {
            // Only hr, admin, sup and entry get the "NONE" option added after the items from the
            // markup; emp and other roles get nothing extra.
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

        private void InitControls()
        {
            // With no role the page is hidden and nothing else is set, including
            // SignInToken.Location and Actor.
            if (String.IsNullOrEmpty(Credential.Role))
            {
                this.Page.Visible = false;
                return;
            }

            SignInToken.Location = "Report";

            this.Actor = new Actor(Credential.Role, "", "", null);
            SetReportLayOut();
        }

        private void InitDate()
        {
            // The default range runs from the first day of the sign-in year and month to the date
            // that DateUtil.GetMonthLastDate returns for it.
            int curY = SignInToken.Year.ToInt();
            int curM = SignInToken.Month.ToInt();
            DateTime startDate = new DateTime(curY, curM, 1);
            DateTime endDate = startDate;

            endDate = DateUtil.GetMonthLastDate(startDate);

            // Each query string value overrides its own end independently. Either one can replace
            // the default while the other is kept.
            if (!string.IsNullOrEmpty(Request.QueryString["StartDate"]))
                startDate = Request.QueryString["StartDate"].ToDateTime();

            if (!string.IsNullOrEmpty(Request.QueryString["EndDate"]))
                endDate = Request.QueryString["EndDate"].ToDateTime();

            // In a custom format, "/" is the culture's date separator, so the shown text follows
            // the current culture rather than always using a slash.
            dpStartDate.Text = startDate.ToString("dd/MM/yyyy");
            dpEndDate.Text = endDate.ToString("dd/MM/yyyy");
        }

        private void GenerateReportList()
        {
            // ID becomes each item's value and NAME its text. GetReportType and
            // SetTravelRequestReportStatus both rely on the ID value to filter the catalogue.
            BindDdl(ddlReportType, ReportData, false, "ID", "NAME");
        }

        private void SetReportLayOut()
        {
        }

        private void SetRoleAccessStatus()
        {
            switch (this.Credential.Role)
            {
                case "hr":
                    break;
            }
        }

        private void SetDateControlStatus()
        {
            // Only the APPROVED_DATE range leaves both the date range row and the payroll period
            // row enabled. Any other range forces the date range option on and disables the
            // payroll period row.
            if (ddlRange.SelectedValue == "APPROVED_DATE")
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
            // The selected report ID is concatenated into the row filter, so the check depends on
            // that value being a bare ID.
            DataView dvReport = new DataView(ReportData);
            dvReport.RowFilter = "ID=" + ddlReportType.SelectedValue + "and VALUE='TravelRequest'";
            bool isTravelRequest = dvReport.Count > 0;
            // START_DATE and END_DATE are enabled only when the selected report's VALUE is
            // TravelRequest. FindByValue is dereferenced directly, so both items must exist in
            // ddlRange.
            ddlRange.Items.FindByValue("START_DATE").Enabled = isTravelRequest;
            ddlRange.Items.FindByValue("END_DATE").Enabled = isTravelRequest;
        }

        private string GetReportType()
        {
            DataView dvReport = new DataView(ReportData);
            dvReport.RowFilter = "ID=" + ddlReportType.SelectedValue;
            // Returns the VALUE of the first catalogue row whose ID matches the selected report,
            // passed through ToTrim, or null when no row matches.
            return dvReport.Count > 0 ? dvReport.ToTable().Rows[0]["VALUE"].ToTrim() : null;
        }
    }
}
