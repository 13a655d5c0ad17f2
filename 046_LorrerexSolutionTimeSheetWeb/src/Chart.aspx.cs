/*
 * Renders a chart chosen from a list, either as a standalone page with its own controls or as a
 * dashboard tile when the request carries a "value" key. On the first request, Page_Load runs four
 * steps in a fixed order: it sets the date range, fills the chart list, reveals the filter
 * controls for the selected chart and then renders the chart. Later postbacks re-render from the
 * button, date and chart events. Each input is read from its visible control and falls back to a
 * hidden field, so dashboard requests still get a report ID and a date range.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Reports;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Solution.Web.Controls;

namespace Lorrerex.Solution.TimeSheet.Web
{
    public partial class Chart : BasePage
    {

        #region Declarations

        /// <summary>
        /// Backing value for Filter. GetControls sets it from the report row. It is only read when
        /// the request has no "filter" key.
        /// </summary>
        private string _filter;
        private string Employees
        {
            get
            {
                // With no employees loaded, the literal "NAN" is passed on as the employee list.
                if (ddlGrouping.EmployeeMultiSelect.Items.Count == 0)
                {
                    return "NAN";
                }
                else
                {
                    var values = ddlGrouping.FilterItem.EmpSelectedValues ?? new List<string>();
                    var unValues = ddlGrouping.FilterItem.EmpUnSelectedValues ?? new List<string>();
                    // Selected employees win; if none are selected, every unselected one is sent
                    // instead, so "no selection" means everyone listed. For example, selected
                    // empty and unselected E1, E2 gives "E1,E2".
                    return string.Join(",", values.Count > 0 ? values : unValues);
                }
            }
        }

        private bool IsDashBoard
        {
            // Any non-empty "value" request key switches the page to dashboard mode. Page_Init,
            // FillDdlChart and InitControls all branch on this.
            get { return !string.IsNullOrEmpty(Value); }
        }

        private string Value
        {
            // The chart name used by FillDdlChart to preselect a list item by its display text.
            get { return RequestKeys["value"]; }
        }

        private string Filter
        {
            get
            {
                // A "filter" request key overrides whatever GetControls assigned, so the report's
                // own FILTER column is ignored when the key is present.
                if (!string.IsNullOrEmpty(RequestKeys["filter"]))
                {
                    return RequestKeys["filter"];
                }
                else
                {
                    return _filter;
                }
            }
            set { _filter = value; }
        }

        private int ReportId
        {
            get
            {
                if (!string.IsNullOrEmpty(ddlChart.SelectedValue))
                {
                    return ddlChart.SelectedValue.ToInt();
                }
                else
                {
                    // from dashboard
                    return hidChart.Value.ToInt();
                }
            }
        }

        private DateTime StartDate
        {
            get
            {
                if (!string.IsNullOrEmpty(dpStartDate.Text))
                {
                    return dpStartDate.Text.ToDateTime();
                }
                else
                {
                    // from dashboard
                    return hidStartDate.Value.ToDateTime();
                }
            }
        }

        private DateTime EndDate
        {
            get
            {
                if (!string.IsNullOrEmpty(dpEndDate.Text))
                {
                    return dpEndDate.Text.ToDateTime();
                }
                else
                {
                    // from dashboard
                    return hidEndDate.Value.ToDateTime();
                }
            }
        }

        #endregion

        #region Event Handlers
        protected void Page_Init(object sender, EventArgs e)
        {
            // Dashboard tiles skip configuring the grouping control entirely.
            if (IsDashBoard) return;
            ddlGrouping.ModuleToken = TimeSheetToken;
            ddlGrouping.FlowType = "timesheet";
            ddlGrouping.EmpCodeCategory = "WGP";
            // This must run during Init, before Page_Load reads ddlGrouping on the first request.
            GetEmpSearch(ddlGrouping, "chart", false);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Dates come first, then the chart list, because GetControls and GenerateChart
                // both read ddlChart's selection.
                InitControls();
                FillDdlChart();
                GetControls();
                GenerateChart();
            }
            else
            {
                // Rebinds the employee lookup only when the grouping control itself caused the
                // postback.
                if (ddlGrouping.IsPostBackGrouping()) ddlGrouping.BindEmpLookUp();
            }
        }

        protected void ddlChart_SelectedIndexChanged(object sender, EventArgs e)
        {
            GetControls();
            GenerateChart();
        }

        protected void dpDate_DateChanged(object sender, EventArgs e)
        {
            // Choosing a single day collapses the range so both ends are that day.
            dpStartDate.Text = dpDate.Text;
            dpEndDate.Text = dpDate.Text;
            GenerateChart();
        }

        protected void btnView_Click(object sender, EventArgs e)
        {
            GenerateChart();
        }

        #endregion

        #region Methods

        private void FillDdlChart()
        {
            var type = IsDashBoard ? "dashboard" : "chart";
            var dt = new Solution.TimeSheet.Reports.ChartManager(Credential, TimeSheetToken).GetCharts(type, null);
            // The list is cleared only when rows come back; on an empty result, any items already
            // in the markup stay.
            if (dt.Rows.Count > 0)
            {
                ddlChart.Items.Clear();
                foreach (DataRow dr in dt.Rows)
                {
                    ddlChart.Items.Add(new ListItem(dr["NAME"].ToTrim(), dr["ID"].ToTrim()));
                }
            }
            // Selects by display text, not by ID, so Value must match a chart name exactly.
            if (ddlChart.Items.FindByText(Value) != null)
            {
                ddlChart.Items.FindByText(Value).Selected = true;
            }
            // Keeps the hidden copy in step with the list for ReportId's fallback.
            hidChart.Value = ddlChart.SelectedValue;
        }

        private void InitControls()
        {
            var year = SignInToken.Year.ToInt();
            var month = SignInToken.Month.ToInt();
            // The day before the first of the sign-in month, which is the last day of the previous
            // month.
            var lastDate = new DateTime(year, month, 1).AddDays(-1);
            var endDate = lastDate;
            // With sign-in month 3, the range runs from the 1st of month 3 a year earlier to the
            // last day of month 2. This gives twelve whole months.
            var startDate = new DateTime(year, month, 1).AddMonths(-12);
            var dateToday = DateTime.Now;
            // Query-string dates override these defaults. They are parsed with the same ToDateTime
            // extension as the pickers.
            if (!string.IsNullOrEmpty(RequestKeys["StartDate"])) startDate = RequestKeys["StartDate"].ToDateTime();
            if (!string.IsNullOrEmpty(RequestKeys["EndDate"])) endDate = RequestKeys["EndDate"].ToDateTime();
            if (!string.IsNullOrEmpty(RequestKeys["Date"])) dateToday = RequestKeys["Date"].ToDateTime();
            dpStartDate.Text = startDate.ToString("dd/MM/yyyy");
            dpEndDate.Text = endDate.ToString("dd/MM/yyyy");
            dpDate.Text = dateToday.ToString("dd/MM/yyyy");
            hidStartDate.Value = dpStartDate.Text;
            hidEndDate.Value = dpEndDate.Text;
            // Dashboard mode hides the site map bar and strips the class attributes so the chart
            // renders bare. Otherwise the hidden control rows are shown.
            if (IsDashBoard)
            {
                ((SiteMapBar) Master.FindControl("smb")).Visible = false;
                header.Attributes.Remove("class");
                content.Attributes.Remove("class");
                footer.Attributes.Remove("class");
            }
            else
            {
                trChart.Visible = true;
                trGrouping.Visible = true;
                trDateRange.Visible = true;
                trPrint.Visible = true;
            }
        }

        private void GenerateChart()
        {
            // Cleared first so that, with no chart selected, nothing from a previous render
            // remains.
            litChart.Text = "";
            litScript.Text = "";
            if (!string.IsNullOrEmpty(ddlChart.SelectedValue))
            {
                var chartStr = string.Empty;
                var scriptStr = string.Empty;
                var param = new ReportParam()
                {
                    ReportId = ReportId,
                    StartDate = StartDate,
                    EndDate = EndDate,
                    MapFieldGrouping = ddlGrouping.MapFieldGrouping,
                    EmpNo = string.Join(",", Employees),
                    UserId = SignInToken.UserId
                };
                // ChartManager fills both strings by ref. The markup goes into litChart and the
                // script into litScript.
                new ChartManager(Credential, TimeSheetToken).GetChartJs(param, ref chartStr, ref scriptStr);
                litChart.Text = chartStr;
                litScript.Text = scriptStr;
            }
        }

        public void GetControls()
        {
            var chartId = ddlChart.SelectedValue;
            if (!string.IsNullOrEmpty(chartId))
            {
                var dtReport = new ReportHandler(Credential).Get(chartId.ToInt());
                if (dtReport.Rows.Count > 0)
                {
                    // VALUE names the control set passed to GetControls. FILTER is a
                    // comma-separated list of control IDs inside header.
                    var userControl = dtReport.Rows[0]["VALUE"].ToTrim();
                    Filter = dtReport.Rows[0]["FILTER"].ToTrim();
                    new ChartManager(Credential, TimeSheetToken).GetControls<ReportControl>(userControl, "");
                }
                if (!string.IsNullOrEmpty(Filter))
                {
                    var arr = Filter.Split(',');
                    foreach (var s in arr)
                    {
                        // IDs with no matching control in header are skipped. Controls are only
                        // ever made visible here, never hidden again.
                        if (header.FindControl(s) != null)
                        {
                            header.FindControl(s).Visible = true;
                        }
                    }
                }
            }
        }

        #endregion
    }
}
