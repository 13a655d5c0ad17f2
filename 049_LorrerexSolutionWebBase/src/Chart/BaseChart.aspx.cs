/*
 * Shows a chart page, or a dashboard variant when the "value" request key is present, and draws
 * the selected chart with its data table. On the first load it fills default dates, periods and
 * years, the chart list and the Code1 list. Each default comes from a request-key variable, then
 * from a module-specific method called by reflection, then from the login year or period.
 * GenerateChart runs on every request: it builds a ChartParam from the controls, asks ChartManager
 * for html, script and table data, fills placeholders in the html, and binds the grid. The grid's
 * header and first-column cells are coloured from the returned colour map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Reflection;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Chart;
using Lorrerex.Solution.Shared.Reports;
using System.Data;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Misc;
using System.Drawing;
using Lorrerex.Solution.Web.Base.Controls;

namespace Lorrerex.Solution.Web.Base.Chart
{
    public partial class BaseChart : BasePage
    {
        #region variables
        /// <summary>
        /// Dashboard mode is keyed only on the "value" request key, which FillDdlChart also matches
        /// against chart names to preselect one.
        /// </summary>
        private bool IsDashBoard { get { return !string.IsNullOrEmpty(Value); } }
        private string Value { get { return RequestKeys["value"]; } }
        /// <summary>
        /// A "filter" request key overrides anything GetControls assigns, so with that key present
        /// the report's own FILTER column has no effect.
        /// </summary>
        private string Filter
        {
            get
            {
                if (!string.IsNullOrEmpty(RequestKeys["filter"])) return RequestKeys["filter"];
                else return _filter;
            }
            set { _filter = value; }
        }
        /// <summary>
        /// Falls back to hidChart, which FillDdlChart sets on the first load, when the list has no
        /// selection.
        /// </summary>
        private int ReportId
        {
            get
            {
                if (!string.IsNullOrEmpty(this.ddlChart.SelectedValue)) return this.ddlChart.SelectedValue.ToInt();
                else return hidChart.Value.ToInt();
            }
        }
        /// <summary>
        /// Uses the hidden copy written by InitControls when the picker text is empty. The same
        /// fallback applies to EndDate.
        /// </summary>
        private DateTime StartDate
        {
            get
            {
                if (!string.IsNullOrEmpty(dpStartDate.Text)) return dpStartDate.Text.ToDateTime();
                else return hidStartDate.Value.ToDateTime();
            }
        }
        private DateTime EndDate
        {
            get
            {
                if (!string.IsNullOrEmpty(dpEndDate.Text)) return dpEndDate.Text.ToDateTime();
                else return hidEndDate.Value.ToDateTime();
            }
        }
        /// <summary>
        /// Maps a column or row caption to an HTML colour string. GenerateChart sets it before
        /// binding, and gvData_RowDataBound reads it.
        /// </summary>
        private Dictionary<string, string> Color { get; set; }
        private string _filter;
        /// <summary>
        /// Appended to the module's assembly name to form the type name that reflection calls, so
        /// assembly A gives the type A.Chart.Chart.
        /// </summary>
        private const string FullClassName = ".Chart.Chart";
        #endregion

        #region codes
        /// <summary>
        /// These getters return label texts that GetControls may rename to "Date", "Period" or
        /// "Year".
        /// </summary>
        protected string DateRange
        {
            get { return this.lblDateRange.Text; }
        }

        protected string PeriodRange
        {
            get { return this.lblPeriodRange.Text; }
        }

        protected string YearRange
        {
            get { return this.lblYearRange.Text; }
        }

        protected string Code1
        {
            get { return lblCode1.Text; }
        }
        #endregion

        #region event
        /// <summary>
        /// The master page can only be switched in PreInit or earlier, which is why dashboard mode
        /// is decided here.
        /// </summary>
        protected void Page_PreInit(object sender, EventArgs e)
        {
            if (IsDashBoard) this.Page.MasterPageFile = "~/Dialog.Master";
        }

        /// <summary>
        /// Dashboard mode skips configuring the grouping filter entirely.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            if (IsDashBoard) return;
            this.ddlGrouping.ModuleToken = ModuleToken;
            // The flow type comes from the "flow" request key, or else from the lower-cased module
            // name.
            this.ddlGrouping.FlowType = !string.IsNullOrEmpty(RequestKeys["flow"]) ? RequestKeys["flow"] : SignInToken.Module.ToLower();
            this.ddlGrouping.MapFieldGroupingSetting = this.GetGrouping();
            if (this.ModuleToken.EmpSearch == "1") { this.ddlGrouping.EmpLookUp = "3"; }
            if (this.ModuleToken.HidEmpNo == "1") { ddlGrouping.EmpLookUpTextFormat = "{0}"; ddlGrouping.EmpLookUpEnableSorting = false; }
        }

        /// <summary>
        /// Order matters on the first load: InitControls sets the dates before the lists are
        /// filled, and FillDdlChart must select a chart before GetControls reads that selection.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                this.InitControls();
                this.FillDdlPeriod();
                this.FillDdlYear();
                this.FillDdlChart();
                this.FillDdlCode1();
                this.GetControls();
            }
            else
            {
                // The employee lookup is rebound only when IsPostBackGrouping reports true.
                if (ddlGrouping.IsPostBackGrouping()) ddlGrouping.BindEmpLookUp();
            }
            // Outside the first-load block, so the chart is redrawn on every request, including
            // postbacks.
            this.GenerateChart();
        }

        /// <summary>
        /// Shows the filter rows for the newly chosen chart before redrawing it.
        /// </summary>
        protected void ddlChart_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.GetControls();
            this.GenerateChart();
        }

        protected void ddlCode1_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.GenerateChart();
        }

        protected void ddlCode2_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.GenerateChart();
        }

        protected void ddlCode3_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.GenerateChart();
        }

        protected void ddlStartPeriod_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.GenerateChart();
        }

        protected void ddlEndPeriod_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.GenerateChart();
        }

        protected void ddlStartYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.GenerateChart();
        }

        protected void ddlEndYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.GenerateChart();
        }

        protected void btnView_Click(object sender, EventArgs e)
        {
            this.GenerateChart();
        }

        protected void gvData_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // In the header, every cell whose caption is a key in Color gets that colour.
            if (e.Row.RowType == DataControlRowType.Header)
            {
                for (int i = 0; i < e.Row.Cells.Count; i++)
                {
                    string s = e.Row.Cells[i].Text;
                    if (Color.ContainsKey(s))
                        e.Row.Cells[i].BackColor = ColorTranslator.FromHtml(Color[s]);
                }
            }
            else
            {
                // For every row other than the header, the first cell's text picks the colour for
                // the second cell, and the first cell is kept from wrapping.
                string s = e.Row.Cells[0].Text;
                if (Color.ContainsKey(s))
                    e.Row.Cells[1].BackColor = ColorTranslator.FromHtml(Color[s]);
                e.Row.Cells[0].Style.Add("white-space", "nowrap");
            }
        }
        #endregion

        #region functions
        /// <summary>
        /// The hidden fields keep the initial dates as fallbacks for StartDate and EndDate. Outside
        /// dashboard mode, the chart, grouping, date and print rows are shown. In dashboard mode,
        /// the filter button is shown and the filter area gets the "collapse" class.
        /// </summary>
        private void InitControls()
        {
            this.dpStartDate.Text = this.GetStartDate().ToString("dd/MM/yyyy");
            this.dpEndDate.Text = this.GetEndDate().ToString("dd/MM/yyyy");
            this.hidStartDate.Value = dpStartDate.Text;
            this.hidEndDate.Value = dpEndDate.Text;
            if (!IsDashBoard)
            {
                this.trChart.Visible = true;
                this.trGrouping.Visible = true;
                this.trDateRange.Visible = true;
                this.trPrint.Visible = true;
            }
            else
            {
                this.btnFilter.Visible = true;
                this.divFilter.Attributes.Add("class", "collapse");
            }
        }

        private void FillDdlPeriod()
        {
            for (int i = 1; i <= 12; i++)
            {
                // Each value is Credential.Year followed by a two-digit month, so month 3 gives
                // the year followed by "03".
                string text = string.Format("{0}{1:00}", Credential.Year, i);
                ddlStartPeriod.Items.Add(new ListItem(text, text));
                ddlEndPeriod.Items.Add(new ListItem(text, text));
            }
            string startPeriod = GetStartPeriod();
            // A default that matches no item is ignored, leaving the first item selected.
            if (ddlStartPeriod.Items.FindByValue(startPeriod) != null) ddlStartPeriod.SelectedValue = startPeriod;
            string endPeriod = GetEndPeriod();
            if (ddlEndPeriod.Items.FindByValue(endPeriod) != null) ddlEndPeriod.SelectedValue = endPeriod;
        }

        private void FillDdlYear()
        {
            // Lists four years, from the login year minus 3 up to the login year.
            for (int i = SignInToken.Year.ToInt() - 3; i <= SignInToken.Year.ToInt(); i++)
            {
                ddlStartYear.Items.Add(i.ToString());
                ddlEndYear.Items.Add(i.ToString());
            }
            string startYear = this.GetStartYear();
            if (ddlStartYear.Items.FindByValue(startYear) != null) ddlStartYear.SelectedValue = startYear;
            string endYear = this.GetEndYear();
            if (ddlEndYear.Items.FindByValue(endYear) != null) ddlEndYear.SelectedValue = endYear;
        }

        private void FillDdlChart()
        {
            // The chart manager is asked for "dashboard" or "chart" entries depending on the mode.
            var sqlCmd = IsDashBoard ? "dashboard" : "chart";
            var dt = new BaseChartManager(this.Credential, this.ModuleToken).GetCharts(sqlCmd);
            // Items are cleared only when rows come back, so with no rows the list keeps whatever
            // it already held.
            if (dt.Rows.Count > 0)
            {
                this.ddlChart.Items.Clear();
                foreach (DataRow row in dt.Rows)
                    this.ddlChart.Items.Add(new ListItem(row["NAME"].ToTrim(), row["ID"].ToTrim()));
            }
            // Preselects the chart whose display name equals the "value" request key, if there is
            // one.
            if (this.ddlChart.Items.FindByText(this.Value) != null)
                this.ddlChart.Items.FindByText(this.Value).Selected = true;
            hidChart.Value = ddlChart.SelectedValue;
        }

        private void FillDdlCode1()
        {
            ddlCode1.Items.Clear();
            // The blank first item means "no Code1": GenerateChart then leaves p.Code1 null.
            ddlCode1.Items.Add("");
            lblCode1.Text = this.GetLabel1();
            List<LstItem> lst = this.GetCode1();
            // GetCode1 returns null when the reflected call gives no list, and then only the
            // blank item is added.
            foreach (LstItem item in lst ?? new List<LstItem>())
            {
                ListItem control = new ListItem(item.Text, item.Value);
                ddlCode1.Items.Add(control);
            }
        }

        /// <summary>
        /// This order is the search order; the first variable that resolves to a non-empty result
        /// wins in each Get* default method.
        /// </summary>
        private List<string> Variables = new List<string>() { "LOGIN_YEAR", "TODAY", "LAST_MONTH_FIRST_DAY", "LAST_MONTH_LAST_DAY" };

        /// <summary>
        /// Reads the selected report's FILTER column, a comma-separated list of IDs that decides
        /// which filter rows appear.
        /// </summary>
        public void GetControls()
        {
            string selectedValue = this.ddlChart.SelectedValue;
            if (!string.IsNullOrEmpty(selectedValue))
            {
                var dt = new ReportHandler(Credential).Get(selectedValue.ToInt());
                if (dt.Rows.Count > 0)
                {
                    string value = dt.Rows[0]["VALUE"].ToTrim();
                    Filter = dt.Rows[0]["FILTER"].ToTrim();
                }

                if (!string.IsNullOrEmpty(Filter))
                {
                    trChart.Visible = false;
                    // IDs are matched exactly as split, with no trimming, and IDs that match
                    // nothing are ignored. An ID found inside header is simply made visible.
                    string[] filters = Filter.Split(',');
                    foreach (string id in filters)
                    {
                        if (header.FindControl(id) != null)
                        {
                            Control control = (Control)header.FindControl(id);
                            control.Visible = true;
                        }
                        else if (id == "trDate")
                        {
                            // trDate, trPeriod and trYear switch their row to a single-value form:
                            // the "to" label and end control are hidden and the label is renamed.
                            trDateRange.Visible = true;
                            lblToDate.Visible = false;
                            dpEndDate.Visible = false;
                            lblDateRange.Text = "Date";
                        }
                        else if (id == "trPeriod")
                        {
                            trPeriodRange.Visible = true;
                            lblToPeriod.Visible = false;
                            ddlEndPeriod.Visible = false;
                            lblPeriodRange.Text = "Period";
                        }
                        else if (id == "trYear")
                        {
                            trYearRange.Visible = true;
                            lblToYear.Visible = false;
                            ddlEndYear.Visible = false;
                            lblYearRange.Text = "Year";
                        }
                    }
                }
            }
        }

        private void GenerateChart()
        {
            // The literals are cleared first so that no chart from the previous request remains
            // when nothing is selected.
            litChart.Text = "";
            litScript.Text = "";
            if (!string.IsNullOrEmpty(ddlChart.SelectedValue))
            {
                string html = string.Empty;
                string script = string.Empty;
                // Dates, periods and years are read from the start and end controls, and the
                // grouping selection travels with the parameters.
                ChartParam p = new ChartParam() { ReportId = this.ReportId, StartDate = this.StartDate, EndDate = this.EndDate, Period = ddlStartPeriod.SelectedValue, EndPeriod = ddlEndPeriod.SelectedValue, Year = ddlStartYear.SelectedValue, EndYear = ddlEndYear.SelectedValue, MapFieldGrouping = this.ddlGrouping.MapFieldGrouping, UserId = SignInToken.UserId };
                // Selected employee numbers are passed as one comma-joined string.
                if (ddlGrouping.FilterItem.EmpSelectedValues != null) p.EmpNo = string.Join<string>(",", ddlGrouping.FilterItem.EmpSelectedValues);
                if (!string.IsNullOrEmpty(ddlCode1.SelectedValue)) p.Code1 = new List<string>() { ddlCode1.SelectedValue };

                var bh = new ChartManager(this.Credential, this.ModuleToken);
                // GetChartJs fills html and script through ref and returns a pair: Item1 is the
                // grid data and Item2 is the colour map.
                var items = bh.GetChartJs(p, ref html, ref script);
                html = this.GetFilter(html, p);
                litChart.Text = html;
                litScript.Text = script;
                // When the returned pair is null, the html and script are still shown, but the
                // grid is not rebound.
                if (items == null) return;
                Color = items.Item2;
                gvData.DataSource = items.Item1;
                gvData.DataBind();
            }
        }

        /// <summary>
        /// Builds a readable filter summary and replaces the date, year, period and #FILTER
        /// placeholders in the chart html.
        /// </summary>
        private string GetFilter(string html, ChartParam param)
        {
            List<string> filters = new List<string>();
            // add filter if any
            foreach (MapFieldItem x in param.MapFieldGrouping)
            {
                // Each grouping field with values adds, for example, "(Dept: A,B)". Several parts
                // are joined with " and ", such as "(Dept: A,B) and (Code1: X)".
                if (x.Values != null)
                    filters.Add("(" + x.Description + ": " + string.Join(",", x.Values) + ")");
            }
            if (!string.IsNullOrEmpty(param.EmpNo))
                filters.Add("(Employee: " + string.Join(",", ddlGrouping.FilterItem.EmpSelectedTexts) + ")");
            if (param.Code1 != null)
                filters.Add("(" + this.Code1 + ": " + string.Join(",", ddlCode1.SelectedValue) + ")");

            html = html.Replace("#START_DATE", StartDate.ToString("dd/MM/yyyy"));
            html = html.Replace("#END_DATE", EndDate.ToString("dd/MM/yyyy"));
            html = html.Replace("#START_YEAR", ddlStartYear.SelectedValue);
            html = html.Replace("#END_YEAR", ddlEndYear.SelectedValue);
            html = html.Replace("#START_PERIOD", ddlStartPeriod.SelectedValue);
            html = html.Replace("#END_PERIOD", ddlEndPeriod.SelectedValue);
            // With no filters at all, the placeholder reads "all employees.".
            html = html.Replace("#FILTER", filters.Count > 0 ? string.Join(" and ", filters) : "all employees.");
            return html;
        }

        /// <summary>
        /// Recomputed on each call from the module in the sign-in token.
        /// </summary>
        private string AssemblyName
        {
            get
            {
                ModuleEntity module = new ModuleEntity() { Value = this.SignInToken.Module };
                string name = module.WebBaseName;
                return name;
            }
        }

        /// <summary>
        /// Every reflected call goes to the method methodName on the type AssemblyName plus
        /// fullClassName.
        /// </summary>
        private object InvokeMethod(object[] param, string fullClassName, string methodName)
        {
            return ReflectionUtilSingleton.Instance.InvokeMethod(AssemblyName, AssemblyName + fullClassName, methodName, param);
        }

        /// <summary>
        /// A null result or one of another type falls back here, because the is test fails for
        /// null. GetLabel1 and GetCode1 fall back the same way.
        /// </summary>
        private List<MapFieldItem> GetGrouping()
        {
            object o = this.InvokeMethod(new object[] { Credential }, FullClassName, "GetGrouping");
            if (o is List<MapFieldItem>) return o as List<MapFieldItem>;
            return null;
        }

        /// <summary>
        /// A date variable only counts if its result parses with DateTime.TryParse. Then the
        /// module's own method is tried, and finally 1 January of the login year.
        /// </summary>
        private DateTime GetStartDate()
        {
            // add key search with #
            foreach (string v in Variables)
            {
                string alert = this.GetVariable("StartDate", v);
                if (!string.IsNullOrEmpty(alert))
                {
                    DateTime date;
                    if (DateTime.TryParse(alert, out date)) return date;
                }
            }

            object o = this.InvokeMethod(new object[] { Credential }, FullClassName, "GetStartDate");
            if (o is DateTime) return (DateTime)o;
            // GetEndDate falls back to 31 December of the login year in the same way.
            return new DateTime(SignInToken.Year.ToInt(), 1, 1);
        }

        private DateTime GetEndDate()
        {
            foreach (string v in Variables)
            {
                string alert = this.GetVariable("EndDate", v);
                if (!string.IsNullOrEmpty(alert))
                {
                    DateTime date;
                    if (DateTime.TryParse(alert, out date)) return date;
                }
            }

            object o = this.InvokeMethod(new object[] { Credential }, FullClassName, "GetEndDate");
            if (o is DateTime) return (DateTime)o;
            return new DateTime(SignInToken.Year.ToInt(), 12, 31);
        }

        /// <summary>
        /// Period and year results are taken as they are, with no check that they parse. Their
        /// fallbacks are the credential's period or year.
        /// </summary>
        private string GetStartPeriod()
        {
            foreach (string v in Variables)
            {
                string alert = this.GetVariable("StartPeriod", v);
                if (!string.IsNullOrEmpty(alert)) return alert;
            }

            object o = this.InvokeMethod(new object[] { Credential }, FullClassName, "GetStartPeriod");
            if (o is string) return (string)o;
            return Credential.Period;
        }

        private string GetEndPeriod()
        {
            foreach (string v in Variables)
            {
                string alert = this.GetVariable("EndPeriod", v);
                if (!string.IsNullOrEmpty(alert)) return alert;
            }

            object o = this.InvokeMethod(new object[] { Credential }, FullClassName, "GetEndPeriod");
            if (o is string) return (string)o;
            return Credential.Period;
        }

        private string GetStartYear()
        {
            foreach (string v in Variables)
            {
                string alert = this.GetVariable("StartYear", v);
                if (!string.IsNullOrEmpty(alert)) return alert;
            }

            object o = this.InvokeMethod(new object[] { Credential }, FullClassName, "GetStartYear");
            if (o is string) return (string)o;
            return Credential.Year;
        }

        private string GetEndYear()
        {
            foreach (string v in Variables)
            {
                string alert = this.GetVariable("EndYear", v);
                if (!string.IsNullOrEmpty(alert)) return alert;
            }

            object o = this.InvokeMethod(new object[] { Credential }, FullClassName, "GetEndYear");
            if (o is string) return (string)o;
            return Credential.Year;
        }

        private string GetLabel1()
        {
            object o = this.InvokeMethod(new object[] { Credential }, FullClassName, "GetLabel1");
            if (o is string) return o as string;
            return "Code1";
        }

        private List<LstItem> GetCode1()
        {
            object o = this.InvokeMethod(new object[] { Credential }, FullClassName, "GetCode1");
            if (o is List<LstItem>) return o as List<LstItem>;
            return null;
        }

        /// <summary>
        /// Resolves the request key keyName when it holds a "(#NAME...)" token for variableName. An
        /// empty result means the caller should try the next variable.
        /// </summary>
        private string GetVariable(string keyName, string variableName)
        {
            if (!string.IsNullOrEmpty(RequestKeys[keyName]))
            {
                // When the key is exactly the token, only TODAY and LAST_MONTH_LAST_DAY are
                // resolved here. TODAY gives today, and LAST_MONTH_LAST_DAY gives the last day of
                // the month before the active date, both as yyyy-MM-dd.
                if (RequestKeys[keyName] == "(#" + variableName + ")")
                {
                    if (variableName == "TODAY")
                    {
                        DateTime dt = DateTime.Now;
                        return dt.ToString("yyyy-MM-dd");
                    }
                    else if (variableName == "LAST_MONTH_LAST_DAY")
                    {
                        DateTime dt = this.SignInToken.ActiveDate;
                        dt = DateUtil.GetMonthLastDate(dt.AddMonths(-1));
                        return dt.ToString("yyyy-MM-dd");
                    }
                }
                else if (RequestKeys[keyName].Contain("(#" + variableName))
                {
                    // Otherwise the token sits inside other text. The text between the variable
                    // name and the first following ")" is read as a signed offset.
                    string keyValue = RequestKeys[keyName];
                    int start = keyValue.IndexOf("(#" + variableName);
                    int end = 0;
                    // end stays 0 when no ")" follows the token, and the method then returns
                    // empty.
                    for (int index = start; index < keyValue.Length; index++)
                    {
                        if (keyValue[index] == ')')
                        {
                            end = index;
                            break;
                        }
                    }

                    if (end > 0)
                    {
                        string num = keyValue.Substring(start, end - start + 1);
                        num = num.Replace("(#" + variableName, "");
                        num = num.Replace(")", "");
                        // For example, "(#TODAY+7)" gives the offset "+7", which int.TryParse
                        // accepts, so the token becomes the date seven days ahead.
                        if (!string.IsNullOrEmpty(num))
                        {
                            int no = 0;
                            if (int.TryParse(num, out no))
                            {
                                if (variableName == "TODAY")
                                {
                                    DateTime dt = DateTime.Now;
                                    dt = dt.Date;
                                    DateTime afterDt = dt.AddDays(no);
                                    string skey = "(#" + variableName + num + ")";
                                    keyValue = keyValue.Replace(skey, afterDt.ToString("yyyy-MM-dd"));
                                }
                                else if (variableName == "LOGIN_YEAR")
                                {
                                    // "(#LOGIN_YEAR-1)01" with a login year of 2000 turns into
                                    // "199901".
                                    int loginYear = SignInToken.Year.ToInt() + no;
                                    string skey = "(#" + variableName + num + ")";
                                    keyValue = keyValue.Replace(skey, loginYear.ToString());
                                }
                                else if (variableName == "LAST_MONTH_FIRST_DAY")
                                {
                                    DateTime dt = this.SignInToken.ActiveDate;
                                    // This is the first day of the month before the active date,
                                    // then shifted by the offset.
                                    dt = new DateTime(dt.Year, dt.Month, 1).AddMonths(-1);// last month
                                    DateTime afterDt = dt.AddMonths(no);
                                    string skey = "(#" + variableName + num + ")";
                                    keyValue = keyValue.Replace(skey, afterDt.ToString("yyyy-MM-dd"));
                                }
                                // Every occurrence of the token is replaced and the rest of the
                                // text is kept.
                                return keyValue;
                            }
                        }
                        else
                        {
                            // A token with nothing between the name and ")" is replaced by the
                            // login year, whatever the variable name.
                            string loginYear = this.SignInToken.Year;
                            string skey = "(#" + variableName + ")";
                            keyValue = keyValue.Replace(skey, loginYear);
                            return keyValue;
                        }
                    }
                }
            }
            return string.Empty;
        }
        #endregion
    }
}
