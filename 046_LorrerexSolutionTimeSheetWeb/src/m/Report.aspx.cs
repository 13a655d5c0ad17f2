/*
 * Code-behind for a mobile report page. It fills the parameter form's lists, shows or hides form
 * rows according to the selected report's control settings, and on Preview either submits the
 * report or generates it directly. The first request loads the report, sets the default date range
 * and fills every list; postbacks only restore empty dates. Changing the report reruns
 * FillDdlGrouping to toggle rows, and Preview copies the control values into a ReportParam for
 * WebReportProvider. Default years, months and periods all come from SignInToken.Year and
 * SignInToken.Month.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Globalization;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Lorrerex.Misc;
using Lorrerex.Misc.Utils;

using Lorrerex.Web.Misc.MsgBoxs;

using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.TimeSheet.Params;
using TimeSheetItems = Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.Shared.Params.Querys;

using Lorrerex.Solution.Shared.Reports;
using TimeSheetReports = Lorrerex.Solution.TimeSheet.Reports;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Web.Reports;

namespace Lorrerex.Solution.TimeSheet.Web.m
{
    public partial class Report : MobileBasePage
    {
        #region Event Handlers

        /// <summary>
        /// Runs before view state is applied, on every request including postbacks, so the grouping
        /// row stays hidden for the "emp" role whatever the client posts back.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            if (SignInToken.Role == "emp") trGrouping.Visible = false;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The amount row is hidden on every request, yet GenerateReport still reads txtAmount1
            // into Amount1.
            trAmt1.Visible = false;
            if (!IsPostBack)
            {
                // Order matters: FillDdlReport must run before FillDdlGrouping, because
                // FillDdlGrouping reads ddlReport.SelectedValue to decide which rows to show.
                LoadReport();
                InitControls();

                FillDdlEmp();
                FillDdlYear();
                FillDdlMonth();
                FillDdlPeriod();
                FillDdlReport();
                FillDdlGrouping();
                FillDdlJobNo();
                FillDdlCycle();
                FillDdlPayPeriodCycle();
            }
            else
            {
                // The date range is reset only when both pickers are empty; if just one is empty
                // it is left alone. dpDate is not set on the first load, so it falls back to today
                // here once the page posts back.
                if (string.IsNullOrEmpty(dpStartDate.Text) && string.IsNullOrEmpty(dpEndDate.Text)) InitControls();
                if (string.IsNullOrEmpty(dpDate.Text)) dpDate.Text = DateTime.Now.ToString("dd/MM/yyyy");
            }
        }

        /// <summary>
        /// Re-evaluates which parameter rows apply to the newly selected report.
        /// </summary>
        protected void ddlReport_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillDdlGrouping();
        }

        protected void BtnPreviewClick(object sender, EventArgs e)
        {
            GenerateReport();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Start and end dates are chosen in this order of precedence: the StartDate/EndDate query
        /// keys, then DateFrom/DateTo, then the sign-in month. For example, sign-in month 3 with no
        /// keys gives a start on the 1st of March. new DateTime throws if the token's year or month
        /// is out of range.
        /// </summary>
        protected void InitControls()
        {
            int year = SignInToken.Year.ToInt();
            int month = SignInToken.Month.ToInt();
            DateTime d = new DateTime(year, month, 1);
            DateTime startDate = DateFrom ?? d; ;
            DateTime endDate = DateTo ?? DateUtil.GetMonthLastDate(d);

            if (!string.IsNullOrEmpty(RequestKeys["StartDate"])) startDate = RequestKeys["StartDate"].ToDateTime();
            if (!string.IsNullOrEmpty(RequestKeys["EndDate"])) endDate = RequestKeys["EndDate"].ToDateTime();

            dpStartDate.Text = startDate.ToString("dd/MM/yyyy");
            dpEndDate.Text = endDate.ToString("dd/MM/yyyy");
        }

        #region Generate Report

        /// <summary>
        /// Called once on the first load, before the lists are filled; the handler's result is not
        /// kept.
        /// </summary>
        private void LoadReport()
        {
            var handler = new TimeSheet.Handlers.ReportHandler(Credential);
            handler.LoadReport();
        }

        /// <summary>
        /// Does nothing when no report is selected, for example when FillDdlReport found no rows.
        /// int.Parse throws if the list value is not numeric. Blank multi-select and text fields
        /// are passed through as they are, so the report decides what empty means.
        /// </summary>
        protected void GenerateReport()
        {
            if (!string.IsNullOrEmpty(ddlReport.SelectedValue))
            {
                var reportId = int.Parse(ddlReport.SelectedValue);

                var reportParam = new TimeSheetReports.ReportParam()
                {
                    ReportId = reportId,
                    ReportName = ddlReport.Items[ddlReport.SelectedIndex].Text,
                    UserId = Credential.UserId,
                    EmpNo = ddlEmployee.SelectedValue.Trim(),
                    MapFieldGrouping = new List<MapFieldItem>(),
                    Year = ddlYear.SelectedValue.Trim(),
                    Month = ddlMonth.SelectedValue.Trim(),
                    StartDate = dpStartDate.Text.ToDateTime(),
                    EndDate = dpEndDate.Text.ToDateTime(),
                    Date = dpDate.Text.ToDateTime(),
                    StartPeriod = ddlStartPeriod.SelectedValue.Trim(),
                    EndPeriod = ddlEndPeriod.SelectedValue.Trim(),
                    Status = ddlStatus.SelectedValue.Trim(),
                    Amount1 = txtAmount1.Text.ToDoubleNull(),
                    EmpRemark = txtEmpRemark.Text.Trim(),
                    Filter = txtFilter.Text.Trim(),
                    JobNo = ddlJobNo.Values,
                    Service = (TimeSheetToken.ReportService == "1"),
                    PayPeriod = ddlPayPeriod.Values,
                    PayCycle = ddlPayCycle.Values
                };
                // Set after the initializer, so every request asks for PDF whatever ReportParam
                // would default to.
                reportParam.ReportFormat = Lorrerex.Shared.Resource.ReportFormat.Pdf;
                var webReportProvider = new WebReportProvider() { Credential = Credential, Token = TimeSheetToken };

                // When the token's ReportService is "1", the report goes to Submit. On failure the
                // message is prompted and the page stays; on success the browser is sent to the
                // report log page. Otherwise Generate handles the report within this request.
                if (reportParam.Service)
                {
                    var result = webReportProvider.Submit(reportParam);
                    if (!result.Ok)
                    {
                        MsgBox.Prompt(this, result.Message);
                        return;
                    }
                    else Response.Redirect("~/m/Logreport.aspx");
                }
                else webReportProvider.Generate(reportParam);
            }
        }

        #endregion

        #region Fill DropDownList

        /// <summary>
        /// An "emp" user gets a single entry for themselves whose value is Credential.LoginId.
        /// Other roles get every employee returned by GetByRole for the timesheet flow.
        /// </summary>
        private void FillDdlEmp()
        {
            ddlEmployee.Items.Clear();
            if (Credential.Role == "emp")
            {
                var li = new ListItem
                {
                    Text = Credential.EmpName,
                    Value = Credential.LoginId
                };
                ddlEmployee.Items.Add(li);
            }
            else
            {
                var queryParam = new TimeSheetItems.QueryItem()
                {
                    Emp = new EmpItem(),
                    FlowType = "timesheet"
                };
                var empManager = new TimeSheet.Managers.EmpManager(Credential);
                
                // Menu only use timesheet function
                var dataView = empManager.GetByRole(queryParam).AsDataView();
                // The DataView sort orders the list by employee name rather than by the query's
                // own order.
                dataView.Sort = "EMP_NAME";
                foreach (DataRowView row in dataView)
                {
                    var li = new ListItem
                    {
                        Value = row["EMP_NO"].ToTrim(),
                        Text = row["EMP_NAME"].ToTrim(),
                    };
                    ddlEmployee.Items.Add(li);
                }
            }

            // The "e" query key preselects an employee only if that value is in the list;
            // otherwise the first entry stays selected.
            if (!string.IsNullOrEmpty(RequestKeys["e"]))
                if (ddlEmployee.Items.FindByValue(RequestKeys["e"]) != null)
                    ddlEmployee.Items.FindByValue(RequestKeys["e"]).Selected = true;
        }

        /// <summary>
        /// Lists the sign-in year and the three years before it, in ascending order; for example,
        /// 2024 gives 2021 to 2024. The year is preselected only if SignInToken.Year matches the
        /// invariant formatting exactly.
        /// </summary>
        protected void FillDdlYear()
        {
            int currentYear = SignInToken.Year.ToInt();
            // reserve 3 years back, but no forwards.
            for (int i = currentYear - 3; i <= currentYear; i++)
            {
                ddlYear.Items.Add(new ListItem(i.ToString(CultureInfo.InvariantCulture),
                                               i.ToString(CultureInfo.InvariantCulture)));
            }

            if (ddlYear.Items.FindByValue(SignInToken.Year) != null)
                ddlYear.SelectedValue = SignInToken.Year;
        }

        /// <summary>
        /// Values are zero-padded from "01" to "12". A token month of "3" would not match "03", so
        /// "01" would stay selected.
        /// </summary>
        private void FillDdlMonth()
        {
            ddlMonth.Items.Clear();
            for (int i = 1; i <= 12; i++)
            {
                ddlMonth.Items.Add(i.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0'));
            }

            if (ddlMonth.Items.FindByValue(SignInToken.Month) != null)
                ddlMonth.SelectedValue = SignInToken.Month;
        }

        /// <summary>
        /// Loads DutyRoster periods from three years before the sign-in year up to the sign-in
        /// year, ordered by key descending. Each entry is captioned "PERIOD [start - end]", and
        /// both range lists get the same items.
        /// </summary>
        private void FillDdlPeriod()
        {
            var periodParam = new PeriodParam
            {
                Query = { GreaterEqualYear = (SignInToken.Year.ToInt() - 3).ToString(CultureInfo.InvariantCulture),
                          LesserEqualYear = SignInToken.Year, Category = "DutyRoster" },
                OrderBy = PeriodParam.OrderBys.KeyDesc
            };

            DataTable dt = new TimeSheet.Handlers.PeriodHandler(Credential).Get(periodParam);

            ddlStartPeriod.Items.Clear();
            ddlEndPeriod.Items.Clear();

            DateTime d = new DateTime(SignInToken.Year.ToInt(), SignInToken.Month.ToInt(), 1);
            DateTime e = DateUtil.GetMonthLastDate(d);
            string defStartPeriod = string.Empty, defEndPeriod = string.Empty;

            foreach (DataRow row in dt.Rows)
            {
                var caption = string.Format("{0} [{1} - {2}]", row["PERIOD"].ToTrim(),
                                                               row["START_DATE"].ToDateTime().ToString("dd/MM/yyyy"),
                                                               row["END_DATE"].ToDateTime().ToString("dd/MM/yyyy"));

                // Bounds are inclusive. If several rows contain the date, the last row in the loop
                // wins.
                if (d >= row["START_DATE"].ToDateTime() && d <= row["END_DATE"].ToDateTime())
                    defStartPeriod = row["PERIOD"].ToTrim();

                if (e >= row["START_DATE"].ToDateTime() && e <= row["END_DATE"].ToDateTime())
                    defEndPeriod = row["PERIOD"].ToTrim();

                ddlStartPeriod.Items.Add(new ListItem { Value = row["PERIOD"].ToTrim(), Text = caption });
                ddlEndPeriod.Items.Add(new ListItem { Value = row["PERIOD"].ToTrim(), Text = caption });
            }

            // If no period contains the date, FindByValue returns null, IndexOf gives -1, and
            // setting SelectedIndex to -1 clears the selection.
            ddlStartPeriod.SelectedIndex = ddlStartPeriod.Items.IndexOf(ddlStartPeriod.Items.FindByValue(defStartPeriod));
            ddlEndPeriod.SelectedIndex = ddlEndPeriod.Items.IndexOf(ddlEndPeriod.Items.FindByValue(defEndPeriod));
        }

        /// <summary>
        /// Reports for the timesheet flow are offered to employees and to holders of the timesheet
        /// role; reports for the otreq flow are offered only through the role check.
        /// </summary>
        protected bool FillDdlReport()
        {
            var reportManager = new BaseReportManager(Credential, TimeSheetToken);
            var flowList = new List<string>();

            // fill only for approval and employee
            if (SignInToken.Role == "emp" || TimeSheetToken.Role.IsGivenRole(SignInToken.Role, "timesheet"))
                flowList.Add("timesheet");

            if (TimeSheetToken.Role.IsGivenRole(SignInToken.Role, "otreq"))
                flowList.Add("otreq");

            DataTable dt = reportManager.GetReports(flowList);
            // Returns false when no table comes back. When the table has zero rows, any existing
            // items are kept because Clear is skipped. Page_Load ignores the return value.
            if (dt == null) return false;

            if (dt.Rows.Count > 0) 
            {
                ddlReport.Items.Clear();
                foreach (DataRow dr in dt.Rows)
                {
                    ddlReport.Items.Add(new ListItem(dr["NAME"].ToString().Trim(), dr["ID"].ToString().Trim()));
                }
            }
            return true;
        }

        /// <summary>
        /// Uses only the first row of the report definition: VALUE and CUSTOM_KEY locate the
        /// ReportControl, and FILTER names extra controls to show. If no control is found, rows
        /// keep whatever visibility they had before.
        /// </summary>
        public void FillDdlGrouping()
        {
            var reportId = ddlReport.SelectedValue;
            if (!string.IsNullOrEmpty(reportId))
            {
                var reportHandler = new TimeSheet.Handlers.ReportHandler(Credential);
                DataTable dt = reportHandler.Get(int.Parse(reportId));

                if (dt != null && dt.Rows.Count > 0)
                {
                    var path = dt.Rows[0]["VALUE"].ToString().Trim();
                    var key = dt.Rows[0]["CUSTOM_KEY"].ToString().Trim();
                    var filter = dt.Rows[0]["FILTER"].ToString().Trim();
                    
                    var control = (TimeSheetReports.ReportControl)new TimeSheet.Reports.ReportManager(Credential, TimeSheetToken).GetControls<TimeSheetReports.ReportControl>(path, key);
                    if (control != null)
                    {
                        trDateRange.Visible = control.DateRange;
                        trDate.Visible = control.Date;
                        trPeriodRange.Visible = control.PeriodRange;
                        trStatus.Visible = control.Status;
                        trEmpRemark.Visible = control.EmpRemark;
                        trFilter.Visible = control.Filter;
                        trJobNo.Visible = control.JobNo;
                        trCycle.Visible = control.Cycle;
                        trPayPeriod.Visible = control.PayPeriod;
                        trPayCycle.Visible = control.PayCycle;

                        // The year/month row shows both lists when only YearMonth is set, and the
                        // year alone (labelled "Year") when only Year is set. It is hidden when
                        // both flags or neither flag are set.
                        trYearMonth.Visible = false;
                        lblYearMonth.Text = "Year/Month";
                        tdMonth.Visible = true;
                        if (control.YearMonth && !control.Year) trYearMonth.Visible = true;
                        else if (!control.YearMonth && control.Year)
                        {
                            trYearMonth.Visible = true;
                            lblYearMonth.Text = "Year";
                            tdMonth.Visible = false;
                        }
                        if (!string.IsNullOrEmpty(control.FilterName)) lblFilter.Text = control.FilterName;
                    }

                    // FILTER is a comma-separated list of control IDs inside header. Matches are
                    // only ever made visible, never hidden, and entries are not trimmed, so each
                    // ID must match exactly.
                    if (!string.IsNullOrEmpty(filter))
                    {
                        var conds = filter.Split(',');
                        foreach (var cond in conds)
                        {
                            if (header.FindControl(cond) != null) header.FindControl(cond).Visible = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Job codes come from the category named by TimeSheetToken.JobNoKey and are shown as "Desc
        /// [Code]" with the code as the value. The LINQ query is deferred and runs in the foreach.
        /// </summary>
        private void FillDdlJobNo()
        {
            var codeParam = new CodeParam 
                            {
                                Query = { Category = TimeSheetToken.JobNoKey },
                                OrderBy = CodeParam.OrderBys.DescAsc
                            };
            var query = from DataRow dr in new Shared.Handlers.CodeHandler(Credential).Get(codeParam).Rows
                        select new ListItem()
                        {
                            Value = dr["Code"].ToTrim(),
                            Text = dr["Desc"].ToTrim() + " [" + dr["Code"].ToTrim() + "]"
                        };

            foreach (var item in query)
            {
                ddlJobNo.Items.Add(item);
            }
        }

        /// <summary>
        /// Each comma-separated entry of TransferCycle becomes one trimmed item. An empty setting
        /// still yields a single blank item, because splitting an empty string returns one element.
        /// </summary>
        private void FillDdlCycle()
        {
            foreach (var ccl in TimeSheetToken.TransferCycle.Split(','))
            {
                ddlCycle.Items.Add(new ListItem() { Text = ccl.ToTrim(), Value = ccl.ToTrim() });
            }
        }


        /// <summary>
        /// Covers timesheet rows from the 1st of the sign-in month three years earlier through the
        /// last day of the sign-in month. AddMonths(1).AddDays(-1) finds that last day, so month 2
        /// of a leap year ends on the 29th.
        /// </summary>
        private void FillDdlPayPeriodCycle()
        {

            var firstMonthDate = new DateTime(SignInToken.Year.ToInt() - 3, SignInToken.Month.ToInt(), 1);
            var lastMonthDate = new DateTime(SignInToken.Year.ToInt(), SignInToken.Month.ToInt(), 1).AddMonths(1).AddDays(-1);
            var timeSheetParam = new TimeSheetParam()
            {
                Field = TimeSheetParam.Fields.Date,
                Query = { GreaterEqualDate = firstMonthDate,
                        LesserEqualDate = lastMonthDate }
            };
            var dt = new TimeSheetHandler(Credential).Get(timeSheetParam);

            // Distinct on the anonymous type compares by value, so repeated pay periods collapse
            // to one entry. Each list starts with a "Blank" item and skips empty values.
            var qPayPeriods = from DataRow dr in dt.Rows
                              orderby dr["PAY_PERIOD"].ToTrim() ascending
                              select new
                              {
                                  Period = dr["PAY_PERIOD"].ToTrim()
                              };
            ddlPayPeriod.Items.Clear();
            ddlPayPeriod.Items.Add("Blank");
            foreach (var r in qPayPeriods.Distinct())
            {
                if (!string.IsNullOrEmpty(r.Period.ToTrim()))
                    ddlPayPeriod.Items.Add(r.Period.ToTrim());
            }

            var qPayCycle = from DataRow dr in dt.Rows
                            orderby dr["PAY_CYCLE"].ToTrim() ascending
                            select new
                            {
                                Cycle = dr["PAY_CYCLE"].ToTrim()
                            };
            ddlPayCycle.Items.Clear();
            ddlPayCycle.Items.Add("Blank");
            foreach (var r in qPayCycle.Distinct())
            {
                if (!string.IsNullOrEmpty(r.Cycle.ToTrim()))
                    ddlPayCycle.Items.Add(r.Cycle.ToTrim());
            }


        }

        #endregion

        #endregion
    }
}
