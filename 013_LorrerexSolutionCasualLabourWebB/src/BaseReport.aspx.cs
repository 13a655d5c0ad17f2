/*
 * Drives a report-selection page: it fills the filter controls (week, event, cost centre, status,
 * report list) on the first request and decides which filter rows to show based on the selected
 * report. The grouping filter is configured in Page_Init, before Load, from the casual-labour
 * token and the "report" grouping setting. FillDdlGrouping then replaces that setting with the one
 * from the chosen report's control definition. On postbacks only the date defaults, the employee
 * lookup and the event list are refreshed, and only when the posted values require it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using Lorrerex.Solution.Web.Controls;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Entities;

using Lorrerex.Solution.Shared.Reports;

using Lorrerex.Solution.CasualLabour.Reports;
using Lorrerex.Solution.CasualLabour.Tokens;
using Lorrerex.Solution.CasualLabour.Managers;
using Lorrerex.Solution.CasualLabour.Params;

using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.CasualLabour.Handlers;
using CodeParam = Lorrerex.Solution.CasualLabour.Params.CodeParam;
using CodeHandler = Lorrerex.Solution.CasualLabour.Handlers.CodeHandler;
using Lorrerex.Solution.Shared.Handlers;

using Label = System.Web.UI.WebControls.Label;
using Lorrerex.Web.Controls;

using Lorrerex.Solution.CasualLabour.Web.Base.Core;

namespace Lorrerex.Solution.CasualLabour.Web.Base
{
    [RoleAttribute("hr,entry,sup")]
    public partial class BaseReport : BasePage
    {
        protected void Page_Init(object sender, EventArgs e)
        {
            // Configured during Init so the filter control already has its token, flow and mapping
            // before its own state is loaded and before Page_Load binds it.
            ddlGrouping.ModuleToken = CasualLabourToken;
            ddlGrouping.FlowType = "casualLabour";
            ddlGrouping.MapFieldGroupingSetting = GetGrouping("report");

            // Only EmpSearch values "1" and "2" change the lookup mode; any other value leaves the
            // control's default lookup in place.
            if (CasualLabourToken.EmpSearch == "1")
                ddlGrouping.EmpLookUp = "3";
            else if (CasualLabourToken.EmpSearch == "2")
            {
                ddlGrouping.EmpLookUp = "4";
                ddlGrouping.EmpDefaultEmpty = true;
            }

            // Hiding the row server-side means it is not rendered at all for "emp" users, whatever
            // FillDdlGrouping later writes into its style attribute.
            if (SignInToken.Role == "emp")
                trGrouping.Visible = false;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Order matters here: InitControls must run before FillDdlEvent because the event
                // query reads the date pickers' text. FillDdlReport must run before
                // FillDdlGrouping because the grouping step reads ddlReport's selected value.
                LoadReport();
                InitControls();
                FillDdlWeek();
                FillDdlEvent();
                FillDdlCostCentre();
                FillDdlStatus();
                FillDdlReport();

                FillDdlGrouping();
            }
            else
            {
                // Rebinds the employee lookup only when the grouping control itself caused this
                // postback.
                if (ddlGrouping.IsPostBackGrouping())
                    ddlGrouping.BindEmpLookUp();

                //StartDate and EndDate was set in client side
                if (String.IsNullOrEmpty(dpStartDate.Text) && String.IsNullOrEmpty(dpEndDate.Text))
                {
                    // Restores the default range when both pickers were posted back empty; if only
                    // one is empty it is left as posted.
                    InitControls();
                }

                // fill the events list...
                if (Request.Form["__EVENTTARGET"] == dpStartDate.UniqueID || Request.Form["__EVENTTARGET"] == dpEndDate.UniqueID)
                    FillDdlEvent();
            }
        }

        protected void ddlReport_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Switching report changes which filters apply, so the row visibility and grouping
            // mapping are recomputed for the new selection before the filter is bound again.
            FillDdlGrouping();
            ddlGrouping.BindData();
        }

        protected void InitControls()
        {
            // The default range is the signed-in month, from day 1 to its last day.
            // StartDate/EndDate request keys override each end independently.
            int year = SignInToken.Year.ToInt();
            int month = SignInToken.Month.ToInt();
            var monthStart = new DateTime(year, month, 1);
            DateTime defaultStartDate = monthStart;
            DateTime defaultEndDate = DateUtil.GetMonthLastDate(monthStart);

            if (!String.IsNullOrEmpty(RequestKeys["StartDate"])) defaultStartDate = RequestKeys["StartDate"].ToDateTime();
            if (!String.IsNullOrEmpty(RequestKeys["EndDate"])) defaultEndDate = RequestKeys["EndDate"].ToDateTime();

            // Written as dd/MM/yyyy, the same text FillDdlEvent parses back with ToDateTime.
            dpStartDate.Text = defaultStartDate.ToString("dd/MM/yyyy");
            dpEndDate.Text = defaultEndDate.ToString("dd/MM/yyyy");
        }

        private void LoadReport()
        {
            ReportHandler reportHandler = new ReportHandler(Credential);
            reportHandler.LoadReport();
        }

        protected void FillDdlWeek()
        {
            var startDate = new DateTime(SignInToken.Year.ToInt(), 1, 1);
            // Shifts back to Monday by subtracting DayOfWeek-1 days. If Jan 1 is a Thursday (4),
            // the offset is -3 and week 1 starts on the preceding Monday in December. If Jan 1 is
            // a Sunday (0), the offset is +1 and week 1 starts on Jan 2.
            var startOfFirstWeek = startDate.AddDays((1 - (int)startDate.DayOfWeek));

            // Range(0, 54) caps the list at 54 weeks. TakeWhile stops at the first week starting
            // in the next year. Weeks are numbered from 1 after the SkipWhile step.
            var entries = Enumerable.Range(0, 54)
                          .Select(i => new { weekStart = startOfFirstWeek.AddDays(i * 7) })
                          .TakeWhile(d => d.weekStart.Year <= startDate.Year)
                          .Select(d => new { weekStart = d.weekStart, weekEnd = d.weekStart.AddDays(6) })
                          .SkipWhile(d => d.weekEnd < startDate.AddDays(1))
                          .Select((d, i) => new { weekStart = d.weekStart, weekEnd = d.weekEnd, weekNum = i + 1 });

            ddlWeek.Items.Clear();
            foreach (var v in entries)
            {
                            // The value is "start-end" with slash-separated dates, so splitting on
                            // '-' below yields exactly the two dates.
                            ddlWeek.Items.Add(new ListItem(v.weekNum.ToString() + " - " + v.weekStart.ToString("dd/MM/yyyy") + " - " + v.weekEnd.ToString("dd/MM/yyyy"), v.weekStart.ToString("dd/MM/yyyy") + "-" + v.weekEnd.ToString("dd/MM/yyyy")));
            }

            // Weeks do not overlap, so at most one item, the week containing today, gets selected.
            // If today lies outside the sign-in year, nothing is selected.
            foreach (var item in from item in ddlWeek.Items.Cast<ListItem>()
                                 let date1 = item.Value.Split('-')[0].ToDateTime()
                                 let date2 = item.Value.Split('-')[1].ToDateTime()
                                 where date1 <= DateTime.Today && date2 >= DateTime.Today
                                 select item)
            {

                item.Selected = true;
            }
        }
        protected void FillDdlEvent()
        {
            var param = new EventParam()
            {
                Query = {
                   WithinStartEndDate = Tuple.Create<DateTime?, DateTime?>(dpStartDate.Text.ToDateTime(), dpEndDate.Text.ToDateTime())
                },
                OrderBy = EventParam.OrderBys.EventCode
            };

            DataTable dtEvent = new Lorrerex.Solution.CasualLabour.Handlers.EventHandler(Credential).Get(param);
            ddlEvent.Items.Clear();
            // The leading blank item lets the page show no event chosen by default.
            ddlEvent.Items.Add(new ListItem("", ""));
            foreach (DataRow row in dtEvent.Rows)
            {
                ddlEvent.Items.Add(new ListItem(row["EVENT_CODE"].ToTrim(), row["ID"].ToTrim()));
            }
        }

        private void FillDdlCostCentre()
        {
            uiCostCentres.Items.Clear();
            CodeHandler codeHandler = new CodeHandler(Credential);
            CodeParam param = new CodeParam();
            // Cost centres are the code rows in category "CST". A null or empty result leaves the
            // multi-select empty, since it was cleared first.
            param.Query.Category = "CST";
            DataTable dt = codeHandler.Get(param);

            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    uiCostCentres.Items.Add(new ListItem(row["DESC"].ToTrim(), row["CODE"].ToTrim()));
                }
            }
        }

        protected void FillDdlStatus()
        {
            IEnumerable<CodeEntity> entries = new Lorrerex.Solution.CasualLabour.Managers.CodeManager(Credential).GetStatus(true, true);
            ddlStatus.Items.Clear();
            foreach (CodeEntity entry in entries)
            {
                ddlStatus.Items.Add(new ListItem(entry.Description, entry.Code));
            }
        }

        protected void FillDdlReport()
        {
            BaseReportManager manager = new BaseReportManager(Credential, CasualLabourToken);

            var roles = new List<string>();
            // Only supervisors pass role names, and only for the areas their casual-labour role
            // covers. Every other role calls GetReports with an empty list.
            if (SignInToken.Role == "sup")
            {
                if (
                    CasualLabourToken.Role.IsGivenRole(
                        SignInToken.Role, "casualLabour"))
                    roles.Add("casualLabour");

                if (CasualLabourToken.Role.IsGivenRole(
                        SignInToken.Role, "event"))
                    roles.Add("event");
            }

            DataTable dtReport = manager.GetReports(roles);

            // With no rows the list is not cleared, so whatever items it already holds stay.
            if (dtReport.Rows.Count > 0)
            {
                ddlReport.Items.Clear();
                foreach (DataRow row in dtReport.Rows)
                    ddlReport.Items.Add
                        (new ListItem(row["NAME"].ToTrim(), row["ID"].ToTrim()));
            }
        }

        protected void btnExport_Click(object sender, EventArgs e)
        {
            GenerateReport();
        }

        public void FillDdlGrouping()
        {
            if (!String.IsNullOrEmpty(ddlReport.SelectedValue))
            {
                int reportId = ddlReport.SelectedValue.ToInt();
                DataTable dtReport = new ReportHandler(Credential).Get(reportId);
                if (dtReport != null && dtReport.Rows.Count > 0)
                {
                    // The report row supplies an assembly name (VALUE) and class name
                    // (CUSTOM_KEY), from which the report's control definition is loaded. If
                    // nothing is selected, no row is found, or no control comes back, the rows
                    // keep their current visibility.
                    string assemblyName = dtReport.Rows[0]["VALUE"].ToTrim();
                    string className = dtReport.Rows[0]["CUSTOM_KEY"].ToTrim();
                    var control = (ReportControl)new ReportManager(Credential, CasualLabourToken).GetControls<ReportControl>(assemblyName, className);
                    if (control != null)
                    {
                        trDateRange.Visible = control.DateRange;
                        trWeek.Visible = control.Week;
                        trEvent.Visible = control.Event;
                        trEmpType.Visible = control.EmpType;
                        trStatus.Visible = control.Status;
                        trFormat.Visible = control.Format;
                        trInCostCertres.Visible = control.CostCentres;
                        trFreeTextFilter.Visible = control.FreeTextFilter;
                        lblFreeTextFilter.Text = control.FreeTextDisplayText;

                        // Uses a CSS display style instead of Visible, so the grouping row is
                        // still rendered and only hidden in the browser.
                        trGrouping.Attributes.Add("style", control.DataFilter ? "display:" : "display:none");
                        // Replaces the generic "report" mapping set in Page_Init with the selected
                        // report's own mapping before rebinding.
                        ddlGrouping.MapFieldGroupingSetting = control.MapFieldGrouping;
                        ddlGrouping.BindData();
                    }
                }
            }
        }
    }
}
