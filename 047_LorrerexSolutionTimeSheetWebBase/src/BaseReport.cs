/*
 * Builds the timesheet report request page: it fills the filter controls, shows only the filter
 * rows the chosen report uses, and turns the user's choices into a ReportParam for the report
 * provider. On the first request Page_Load fills the lists in a fixed order. FillDdlReport must
 * run before FillDdlGrouping, because FillDdlGrouping reads ddlReport's selection. FillDdlGrouping
 * must run before FillDdlPeriod, because it stores the report's period category in
 * hidPeriodCategory, which FillDdlPeriod reads. On preview, GenerateReport either queues the
 * report with a service and redirects to the log page, or generates it directly.
 */
namespace Lorrerex.Solution.TimeSheet.Web.Base
{
    using Shared.Params;
    using Solution.TimeSheet.Handlers;
    using Solution.TimeSheet.Params;
    using Solution.TimeSheet.Reports;
    using Solution.Shared.Reports;
    using Solution.Web.Base.Controls;
    using Solution.Web.Base.Reports;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using Lorrerex.Misc;
    using Lorrerex.Misc.Utils;
    using Lorrerex.Web.Controls;
    using Lorrerex.Web.Misc.MsgBoxs;
    using ReportParam = Solution.TimeSheet.Reports.ReportParam;
    using CodeParam = Solution.TimeSheet.Params.CodeParam;

    /// <summary>
    /// Page base for the report screen; the Sign-in and TimeSheet tokens supply the default year,
    /// month, period, roles and configured lists that every fill method starts from.
    /// </summary>
    public class BaseReport : Core.BasePage
    {
        #region Protected Member Var

        /// <summary>
        /// Multi-selects whose Values go straight into ReportParam.JobNo, PayPeriod and PayCycle.
        /// </summary>
        protected BaseUiMultiSelect ddlJobNo;
        protected BaseUiMultiSelect ddlPayPeriod;
        protected BaseUiMultiSelect ddlPayCycle;
        protected BaseUiDatePicker dpStartDate;
        protected BaseUiDatePicker dpEndDate;
        protected BaseUiDatePicker dpDate;

        /// <summary>
        /// Item values are report IDs from FillDdlReport; GenerateReport and FillDdlGrouping pass
        /// them to int.Parse, so they must stay numeric.
        /// </summary>
        protected DropDownList ddlReport;     
        protected DropDownList ddlYear;
        protected DropDownList ddlMonth;
        protected DropDownList ddlStartPeriod;
        protected DropDownList ddlEndPeriod;
        protected DropDownList ddlPeriod;
        protected DropDownList ddlCycle;
        protected DropDownList ddlStatus;
        /// <summary>
        /// Status source used when trStatus is hidden; GenerateReport picks between ddlStatus and
        /// ddlStatus2 by that row's visibility.
        /// </summary>
        protected DropDownList ddlStatus2;
        protected DropDownList ddlReportFormat;

        protected HtmlGenericControl header;
        /// <summary>
        /// Row containers whose Visible flags FillDdlGrouping sets from the selected report's
        /// ReportControl.
        /// </summary>
        protected HtmlContainerControl trGrouping;
        protected HtmlContainerControl trJobNo;
        protected HtmlContainerControl trDateRange;
        protected HtmlContainerControl trDate;
        protected HtmlContainerControl trYearMonth;
        protected HtmlContainerControl trPeriodRange;
        protected HtmlContainerControl trPeriod;
        protected HtmlContainerControl trCycle;
        protected HtmlContainerControl trPayPeriod;
        protected HtmlContainerControl trPayCycle;
        protected HtmlContainerControl trStatus;
        protected HtmlContainerControl trStatus2;
        protected HtmlContainerControl trFilter;
        protected HtmlContainerControl trEmpRemark;
        protected HtmlContainerControl trAmt1;
        protected HtmlContainerControl trFormat;
        /// <summary>
        /// Carries the report's period category across postbacks so FillDdlPeriod can query the
        /// matching periods; empty means "DutyRoster".
        /// </summary>
        protected HtmlInputHidden hidPeriodCategory;

        protected HyperLink lnkReferrer;
        protected Label lblYearMonth;
        protected Label lblFilter1;
        protected Label lblFilter2;
        protected TextBox txtFilter;
        protected TextBox txtEmpRemark;
        protected TextBox txtAmount1;
#endregion

        #region Page Events

        protected void Page_Init(object sender, EventArgs e)
        {
            this.ddlGrouping.ModuleToken = this.TimeSheetToken;
            this.ddlGrouping.FlowType = "timesheet";
            this.ddlGrouping.EmpCodeCategory = "WGP";
            this.GetEmpSearch(this.ddlGrouping, "report", false);

            // Employees do not get the grouping row, so they cannot pick other employees in the
            // filter.
            if (this.SignInToken.Role == "emp")
            {
                this.trGrouping.Visible = false;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Reset to hidden at the start of every request, postbacks included; only later steps
            // in the same request can show it.
            this.trAmt1.Visible = false;

            if (!this.IsPostBack)
            {
                // Order matters: the report list must be filled before FillDdlGrouping reads its
                // selection, and FillDdlGrouping sets hidPeriodCategory before FillDdlPeriod reads
                // it.
                this.LoadReport();
                this.InitControls();
                this.FillDdlYear();
                this.FillDdlMonth();
                this.FillDdlReport();
                this.FillDdlGrouping();
                this.FillDdlPeriod();
                this.FillDdlJobNo();
                this.FillDdlCycle();
                this.FillDdlPayPeriodCycle();

                this.FillDdlStatus();
            }
            else
            {
                // Rebinds the employee lookup only when the postback came from the grouping
                // control itself.
                if (this.ddlGrouping.IsPostBackGrouping()) this.ddlGrouping.BindEmpLookUp();

                // Restores both default dates only when the user cleared both pickers; a single
                // blank date is left as is.
                if (string.IsNullOrEmpty(this.dpStartDate.Text) && string.IsNullOrEmpty(this.dpEndDate.Text))
                {
                    this.InitControls();
                }

                // A blank single date falls back to today in dd/MM/yyyy, the same pattern the page
                // writes into its other pickers.
                if (string.IsNullOrEmpty(this.dpDate.Text))
                {
                    this.dpDate.Text = DateTime.Now.ToString("dd/MM/yyyy");
                }
            }
        }

        #endregion

        #region Ddl Events

        /// <summary>
        /// A new report can change the visible rows and the period category, so the rows and period
        /// lists are rebuilt. The referrer link only belonged to the report preselected from the
        /// query string.
        /// </summary>
        protected void ddlReport_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.FillDdlGrouping();
            this.FillDdlPeriod();
            this.lnkReferrer.Visible = false;
        }

        #endregion

        #region Button Events

        protected void BtnPreviewClick(object sender, EventArgs e)
        {
            this.GenerateReport();
        }

        #endregion

        #region Events

        /// <summary>
        /// Default range is the sign-in month: DateFrom/DateTo if set, else the first day and the
        /// DateUtil month end. Query keys StartDate and EndDate override either end, e.g. Year
        /// "2024", Month "03" gives 01/03/2024 and the month end.
        /// </summary>
        protected void InitControls()
        {
            var year = this.SignInToken.Year.ToInt();
            var month = this.SignInToken.Month.ToInt();
            var defaultDate = new DateTime(year, month, 1);

            DateTime startDate = this.DateFrom ?? defaultDate;
            DateTime endDate = this.DateTo ?? DateUtil.GetMonthLastDate(defaultDate);

            if (!string.IsNullOrEmpty(this.RequestKeys["StartDate"]))
            {
                startDate = this.RequestKeys["StartDate"].ToDateTime();
            }

            if (!string.IsNullOrEmpty(this.RequestKeys["EndDate"]))
            {
                endDate = this.RequestKeys["EndDate"].ToDateTime();
            }

            this.dpStartDate.Text = startDate.ToString("dd/MM/yyyy");
            this.dpEndDate.Text = endDate.ToString("dd/MM/yyyy");
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Runs once, on the first request, before any list is filled.
        /// </summary>
        private void LoadReport()
        {
            new ReportHandler(this.Credential).LoadReport();
        }

        /// <summary>
        /// Does nothing when no report is selected. Otherwise it copies each control into
        /// ReportParam. Selected employees are joined with commas, or an empty string when there
        /// are none.
        /// </summary>
        protected void GenerateReport()
        {
            if (!string.IsNullOrEmpty(this.ddlReport.SelectedValue))
            {
                var reportId = int.Parse(this.ddlReport.SelectedValue);

                var reportParam = new ReportParam
                {
                    ReportId = reportId,
                    ReportName = this.ddlReport.Items[this.ddlReport.SelectedIndex].Text,
                    UserId = this.Credential.UserId,
                    EmpNo = this.ddlGrouping.FilterItem.EmpSelectedValues == null ? string.Empty : string.Join(",", this.ddlGrouping.FilterItem.EmpSelectedValues),
                    MapFieldGrouping = this.ddlGrouping.MapFieldGrouping,
                    Year = this.ddlYear.SelectedValue.Trim(),
                    Month = this.ddlMonth.SelectedValue.Trim(),
                    StartDate = this.dpStartDate.Text.ToDateTime(),
                    EndDate = this.dpEndDate.Text.ToDateTime(),
                    Date = this.dpDate.Text.ToDateTime(),
                    StartPeriod = this.ddlStartPeriod.SelectedValue.Trim(),
                    EndPeriod = this.ddlEndPeriod.SelectedValue.Trim(),
                    Period = this.ddlPeriod.SelectedValue.Trim(),
                    Cycle = this.ddlCycle.SelectedValue.Trim(),
                    Status = this.trStatus.Visible ? this.ddlStatus.SelectedValue.Trim() : this.ddlStatus2.SelectedValue.Trim(),
                    Amount1 = this.txtAmount1.Text.ToDoubleNull(),
                    EmpRemark = this.txtEmpRemark.Text.Trim(),
                    Filter = this.txtFilter.Text.Trim(),
                    JobNo = this.ddlJobNo.Values,
                    Service = this.TimeSheetToken.ReportService == "1",
                    PayPeriod = this.ddlPayPeriod.Values,
                    PayCycle = this.ddlPayCycle.Values
                };

                // "1" maps to Pdf, "2" to Excel and "4" to Xls; any other value leaves
                // ReportFormat at its default.
                switch (this.ddlReportFormat.SelectedValue)
                {
                    case "1":
                        reportParam.ReportFormat = Shared.Resource.ReportFormat.Pdf;
                        break;
                    case "2":
                        reportParam.ReportFormat = Shared.Resource.ReportFormat.Excel;
                        break;
                    case "4":
                        reportParam.ReportFormat = Shared.Resource.ReportFormat.Xls;
                        break;
                }

                var reportProvider = new BaseWebReportProvider()
                {
                    Credential = this.Credential,
                    Token = TimeSheetToken
                };

                // Service is true only when ReportService is exactly "1". On a failed submit the
                // message is shown and the page stays put. On success the user is sent to
                // Logreport.aspx.
                if (reportParam.Service)
                {
                    var result = reportProvider.Submit(reportParam);

                    if (!result.Ok)
                    {
                        MsgBox.Prompt(this, result.Message);

                        return;
                    }

                    this.Response.Redirect("~/Logreport.aspx");
                }
                else
                {
                    // Without the service flag the provider generates the report within this
                    // request.
                    reportProvider.Generate(reportParam);
                }
            }
        }

        /// <summary>
        /// Adds the sign-in year and the three before it, e.g. 2024 gives 2021 to 2024. The sign-in
        /// year is selected only if it exactly matches one of these values.
        /// </summary>
        protected void FillDdlYear()
        {
            var yearToDate = this.SignInToken.Year.ToInt();

            for (var i = yearToDate - 3; i <= yearToDate; i++)
            {
                this.ddlYear.Items.Add(new ListItem(i.ToString(CultureInfo.InvariantCulture), i.ToString(CultureInfo.InvariantCulture)));
            }

            if (this.ddlYear.Items.FindByValue(this.SignInToken.Year) != null)
            {
                this.ddlYear.SelectedValue = this.SignInToken.Year;
            }
        }

        /// <summary>
        /// Values are zero-padded "01" to "12", so a sign-in month such as "3" would not match and
        /// the first month stays selected.
        /// </summary>
        private void FillDdlMonth()
        {
            this.ddlMonth.Items.Clear();

            for (int counter = 1; counter <= 12; counter++)
            {
                this.ddlMonth.Items.Add(counter.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0'));
            }

            if (this.ddlMonth.Items.FindByValue(this.SignInToken.Month) != null)
            {
                this.ddlMonth.SelectedValue = this.SignInToken.Month;
            }
        }

        /// <summary>
        /// Loads periods of the report's category for the last four years, oldest first. Each item
        /// shows "PERIOD [start - end]".
        /// </summary>
        private void FillDdlPeriod()
        {
            string category = "DutyRoster";

            if (!string.IsNullOrEmpty(this.hidPeriodCategory.Value)) category = this.hidPeriodCategory.Value;

            var param = new PeriodParam
            {
                Query = {
                    GreaterEqualYear = (this.SignInToken.Year.ToInt() - 3).ToString(CultureInfo.InvariantCulture),
                    LesserEqualYear = this.SignInToken.Year,
                    Category = category
                },
                OrderBy = PeriodParam.OrderBys.StartDateAsc
            };

            var periodTable = new PeriodHandler(this.Credential).Get(param);

            this.ddlStartPeriod.Items.Clear();
            this.ddlEndPeriod.Items.Clear();

            var defaultDate = new DateTime(this.SignInToken.Year.ToInt(), this.SignInToken.Month.ToInt(), 1);
            var toDate = DateUtil.GetMonthLastDate(defaultDate);
            var startPeriod = string.Empty;
            var endPeriod = string.Empty;

            foreach (DataRow dr in periodTable.Rows)
            {
                string text = $"{dr["PERIOD"].ToTrim()} [{dr["START_DATE"].ToDateTime().ToString("dd/MM/yyyy")} - {dr["END_DATE"].ToDateTime().ToString("dd/MM/yyyy")}]";

                // Start period is the one containing the first day of the sign-in month. End
                // period is the one containing the month end. If several rows contain the date,
                // the last one in start-date order wins.
                if (defaultDate >= dr["START_DATE"].ToDateTime() && defaultDate <= dr["END_DATE"].ToDateTime())
                {
                    startPeriod = dr["PERIOD"].ToTrim();
                }

                if (toDate >= dr["START_DATE"].ToDateTime() && toDate <= dr["END_DATE"].ToDateTime())
                {
                    endPeriod = dr["PERIOD"].ToTrim();
                }

                this.ddlStartPeriod.Items.Add(new ListItem() { Value = dr["PERIOD"].ToTrim(), Text = text });
                this.ddlEndPeriod.Items.Add(new ListItem() { Value = dr["PERIOD"].ToTrim(), Text = text });
            }

            // When no period matched, FindByValue returns null, IndexOf gives -1, and the
            // selection is cleared.
            this.ddlStartPeriod.SelectedIndex = this.ddlStartPeriod.Items.IndexOf(this.ddlStartPeriod.Items.FindByValue(startPeriod));
            this.ddlEndPeriod.SelectedIndex = this.ddlEndPeriod.Items.IndexOf(this.ddlEndPeriod.Items.FindByValue(endPeriod));

            // Separate list of yyyyMM codes covering 48 months, e.g. sign-in year 2024 gives
            // 202101 to 202412.
            this.ddlPeriod.Items.Clear();
            var yearRangeTo = this.SignInToken.Year.ToInt();

            for (var i = yearRangeTo - 3; i <= yearRangeTo; i++)
            {
                for (var counter = 1; counter <= 12; counter++)
                {
                    this.ddlPeriod.Items.Add(i.ToString(CultureInfo.InvariantCulture) + counter.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0'));
                }
            }

            if (this.ddlPeriod.Items.FindByValue(this.SignInToken.Period) != null)
            {
                this.ddlPeriod.SelectedValue = this.SignInToken.Period;
            }
        }

        /// <summary>
        /// Returns false only when the manager returns no table. An empty table leaves the list
        /// unchanged and still returns true.
        /// </summary>
        protected bool FillDdlReport()
        {
            var baseReportManager = new BaseReportManager(this.Credential, TimeSheetToken);
            var listFlow = new List<string>();

            // Employees always get timesheet reports; other roles get them only when the role is
            // granted "timesheet".
            if (this.SignInToken.Role == "emp" || TimeSheetToken.Role.IsGivenRole(this.SignInToken.Role, "timesheet"))
            {
                listFlow.Add("timesheet");
            }

            // Overtime-request reports are added only when OtReq is configured, either for roles
            // granted "otreq" or for employees when OtReqAccess lists "emp".
            if (!string.IsNullOrEmpty(this.TimeSheetToken.OtReq))
            {
                if (TimeSheetToken.Role.IsGivenRole(this.SignInToken.Role, "otreq"))
                {
                    listFlow.Add("otreq");
                }

                if (this.SignInToken.Role == "emp" && this.TimeSheetToken.OtReqAccess.Contains("emp"))
                {
                    listFlow.Add("otreq");
                }
            }

            var reportTable = baseReportManager.GetReports(listFlow);

            if (reportTable == null)
            {
                return false;
            }

            if (reportTable.Rows.Count > 0)
            {
                this.ddlReport.Items.Clear();

                foreach (DataRow dr in reportTable.Rows)
                {
                    var li = new ListItem(dr["NAME"].ToTrim(), dr["ID"].ToTrim());

                    // Query key v preselects the report whose VALUE matches it. The referrer link
                    // is shown only when IsLocalUrl accepts the referrer key.
                    if (!string.IsNullOrEmpty(RequestKeys["v"]) && dr["VALUE"].ToTrim() == this.RequestKeys["v"])
                    {
                        li.Selected = true;

                        var referrer = this.RequestKeys["referrer"];

                        if (this.IsLocalUrl(referrer))
                        {
                            this.lnkReferrer.NavigateUrl = referrer;
                            this.lnkReferrer.Visible = true;
                        }
                    }

                    this.ddlReport.Items.Add(li);
                }
            }

            return true;
        }

        /// <summary>
        /// Looks up the selected report's row, then asks ReportManager for the ReportControl keyed
        /// by the row's VALUE and CUSTOM_KEY. It sets row visibility and the grouping control from
        /// that ReportControl.
        /// </summary>
        public void FillDdlGrouping()
        {
            var reportId = this.ddlReport.SelectedValue;

            if (!string.IsNullOrEmpty(reportId))
            {
                var intReportId = int.Parse(reportId);
                var reportHandler = new ReportHandler(Credential);
                var reportTable = reportHandler.Get(intReportId);

                if (reportTable != null && reportTable.Rows.Count > 0)
                {
                    var reportValue = reportTable.Rows[0]["VALUE"].ToString().Trim();
                    var reportCustomKey = reportTable.Rows[0]["CUSTOM_KEY"].ToString().Trim();
                    var reportFormat = reportTable.Rows[0]["FORMAT"].ToString().Trim();
                    var reportFilter = reportTable.Rows[0]["FILTER"].ToString().Trim();

                    var reportControl = (ReportControl)new ReportManager(this.Credential, TimeSheetToken).GetControls<ReportControl>(reportValue, reportCustomKey);

                    if (reportControl != null)
                    {
                        this.trDateRange.Visible = reportControl.DateRange;
                        this.trDate.Visible = reportControl.Date;
                        this.trPeriodRange.Visible = reportControl.PeriodRange;
                        this.trPeriod.Visible = reportControl.Period;
                        this.trStatus.Visible = reportControl.Status;
                        this.trStatus2.Visible = reportControl.Status2;
                        this.trEmpRemark.Visible = reportControl.EmpRemark;
                        this.trFormat.Visible = reportControl.Format;
                        this.trFilter.Visible = reportControl.Filter;
                        this.trJobNo.Visible = reportControl.JobNo;
                        this.trCycle.Visible = reportControl.Cycle;
                        this.trPayPeriod.Visible = reportControl.PayPeriod;
                        this.trPayCycle.Visible = reportControl.PayCycle;
                        this.hidPeriodCategory.Value = reportControl.PeriodCategory;
                        this.trYearMonth.Visible = false;
                        this.lblYearMonth.Text = "Year/Month";
                        this.ddlMonth.Visible = true;

                        // Only YearMonth shows the year and month pickers. Only Year shows the
                        // year alone, labelled "Year". When both flags or neither are set, the row
                        // stays hidden.
                        if (reportControl.YearMonth && !reportControl.Year)
                        {
                            this.trYearMonth.Visible = true;
                        }
                        else if (!reportControl.YearMonth && reportControl.Year)
                        {
                            this.trYearMonth.Visible = true;
                            this.lblYearMonth.Text = "Year";
                            this.ddlMonth.Visible = false;
                        }

                        if (!string.IsNullOrEmpty(reportControl.FilterName))
                        {
                            this.lblFilter1.Text = reportControl.FilterName;
                            this.lblFilter2.Text = reportControl.FilterName;
                        }

                        // The grouping control takes its flow from the report row's FLOW column
                        // and must be rebound after its settings change.
                        this.ddlGrouping.FlowType = reportTable.Rows[0]["FLOW"].ToString().Trim();
                        this.ddlGrouping.ForcePostBackGroupingClose = reportControl.ForcePostBackGroupingClose;
                        this.ddlGrouping.MapFieldGroupingSetting = reportControl.MapFieldGrouping;
                        this.ddlGrouping.BindData();

                        // Overrides the Format flag set above. When the report row's FORMAT text
                        // matches a format item, that format is forced and the row hidden;
                        // otherwise the user chooses.
                        this.trFormat.Visible = true;
                        if (!string.IsNullOrEmpty(reportFormat))
                        {
                            if (this.ddlReportFormat.Items.FindByText(reportFormat) != null)
                            {
                                this.ddlReportFormat.SelectedIndex = this.ddlReportFormat.Items.IndexOf(this.ddlReportFormat.Items.FindByText(reportFormat));
                                this.trFormat.Visible = false;
                            }
                        }
                    }

                    // FILTER is a comma-separated list of control IDs under header to make
                    // visible. Names are not trimmed, so an ID with surrounding spaces or an
                    // unknown ID matches nothing and is skipped. This runs even when no
                    // ReportControl was found.
                    if (!string.IsNullOrEmpty(reportFilter))
                    {
                        foreach (var controlName in reportFilter.Split(','))
                        {
                            if (this.header.FindControl(controlName) != null)
                            {
                                this.header.FindControl(controlName).Visible = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads codes of the JobNoKey category in descending order and shows each as "Desc [Code]"
        /// with the code as value.
        /// </summary>
        private void FillDdlJobNo()
        {
            var param = new CodeParam
            {
                Query =
                {
                    Category = TimeSheetToken.JobNoKey
                },
                OrderBy = CodeParam.OrderBys.Desc
            };

            var codeHandler = new Solution.Shared.Handlers.CodeHandler(this.Credential);

            var dataTable = codeHandler.Get(param);

            foreach (var item in dataTable.Rows.Cast<DataRow>().Select(dr => new ListItem { Value = dr["Code"].ToTrim(), Text = dr["Desc"].ToTrim() + " [" + dr["Code"].ToTrim() + "]" }))
            {
                ddlJobNo.Items.Add(item);
            }
        }

        /// <summary>
        /// One item per comma-separated entry in TransferCycle, trimmed, with the same text and
        /// value.
        /// </summary>
        private void FillDdlCycle()
        {
            foreach (var item in TimeSheetToken.TransferCycle.Split(','))
            {
                this.ddlCycle.Items.Add(new ListItem() { Text = item.ToTrim(), Value = item.ToTrim() });
            }
        }

        /// <summary>
        /// Window runs from the first day of the sign-in month three years back to that month's
        /// last day. For example, 2024/02 gives 01/02/2021 to 29/02/2024, since 1 March minus one
        /// day lands on the leap day.
        /// </summary>
        private void FillDdlPayPeriodCycle()
        {
            var dateFrom = new DateTime(this.SignInToken.Year.ToInt() - 3, this.SignInToken.Month.ToInt(), 1);
            var dateTo = new DateTime(this.SignInToken.Year.ToInt(), this.SignInToken.Month.ToInt(), 1).AddMonths(1).AddDays(-1);

            var param = new TimeSheetParam
            {
                Field = TimeSheetParam.Fields.BackPayPeriod,
                Query =
                {
                    GreaterEqualDate = dateFrom,
                    LesserEqualDate = dateTo,
                }
            };

            var timeSheetHandler = new TimeSheetHandler(Credential);
            var dataTable = timeSheetHandler.Get(param);

            // Anonymous types compare by value, so Distinct removes repeated periods. Empty values
            // are skipped below, and each list starts with a "Blank" item.
            var payPeriods = dataTable.Rows.Cast<DataRow>().Select(dr => new { Period = dr["PAY_PERIOD"].ToTrim() }).Distinct().OrderBy(p => p.Period);

            this.ddlPayPeriod.Items.Clear();
            this.ddlPayPeriod.Items.Add("Blank");
            foreach (var item in payPeriods)
            {
                if (!string.IsNullOrEmpty(item.Period.ToTrim()))
                {
                    this.ddlPayPeriod.Items.Add(item.Period.ToTrim());
                }
            }

            var payCycles = dataTable.Rows.Cast<DataRow>().Select(dr => new { Cycle = dr["PAY_CYCLE"].ToTrim() }).Distinct().OrderBy(p => p.Cycle);

            this.ddlPayCycle.Items.Clear();
            this.ddlPayCycle.Items.Add("Blank");
            foreach (var item in payCycles)
            {
                if (!string.IsNullOrEmpty(item.Cycle.ToTrim()))
                {
                    this.ddlPayCycle.Items.Add(item.Cycle.ToTrim());
                }
            }
        }

        /// <summary>
        /// An empty URL counts as local. An absolute URL passes only with the http or https scheme
        /// and a host equal to the current request's host, ignoring case.
        /// </summary>
        private bool IsLocalUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return true;
            }

            Uri uri;

            if (Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                return (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                    && string.Equals(uri.Host, this.Request.Url.Host, StringComparison.OrdinalIgnoreCase);
            }

            // Rejects control characters and scheme-relative forms, with backslashes treated as
            // slashes, so "//host" and "\\host" both fail.
            if (url.Any(char.IsControl) || url.Replace('\\', '/').StartsWith("//", StringComparison.Ordinal))
            {
                return false;
            }

            // Any colon before the first slash, backslash, '?' or '#' marks a scheme, so
            // "mailto:x" fails while "Report.aspx?v=a:b" passes because the colon follows '?'.
            var pathEnd = url.IndexOfAny(new[] { '/', '\\', '?', '#' });
            var head = pathEnd < 0 ? url : url.Substring(0, pathEnd);

            return head.IndexOf(':') < 0;
        }

        /// <summary>
        /// Uses the configured StatusFilter list only when StatusFilterPage includes "report";
        /// otherwise it falls back to five fixed statuses. Each item's text doubles as its value.
        /// </summary>
        private void FillDdlStatus()
        {
            if (!string.IsNullOrEmpty(TimeSheetToken.StatusFilter) && TimeSheetToken.StatusFilterPage.Contains("report"))
            {
                foreach (var item in TimeSheetToken.StatusFilter.Split(','))
                {
                    this.ddlStatus.Items.Add(item.ToTrim());
                }
            }
            else
            {
                this.ddlStatus.Items.Add("All");
                this.ddlStatus.Items.Add("Blank");
                this.ddlStatus.Items.Add("Pending");
                this.ddlStatus.Items.Add("Approved");
                this.ddlStatus.Items.Add("Rejected");
            }
        }
        #endregion
    }
}
