/*
 * Renders one employee's year as a grid of month rows, 31 day columns and a total column, with
 * colours for holidays, weekends and impossible dates. Most content comes from a module-specific
 * type reached by reflection. InvokeMethod calls named methods on
 * "<assembly>.YearlyCalendar.YearlyCalendar", and each caller falls back to a default when the
 * call returns null. Page_Init configures the grouping filter. Page_Load sets titles, popup HTML
 * and legends on every request, and on the first request it fills the year list and binds.
 * BindData rebuilds the grid, and btnEditPlan_Click sends a clicked cell to the module's Process
 * method.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.Reflection;
using System.Drawing;

using Lorrerex.Misc.Utils;
using static Lorrerex.Misc.Extensions;
using Lorrerex.Data.Utils;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Controls.GridViewTemplate;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Solution.Language;

namespace Lorrerex.Solution.Web.Base
{
    /// <summary>
    /// The protected control fields are filled by the page framework from markup controls with
    /// matching IDs.
    /// </summary>
    public class BaseYearlyCalendar : BasePage
    {
        /// <summary>
        /// Holds the clicked cell's value, which btnEditPlan_Click splits on '^'. When the module
        /// sets no value, BindData gives each cell a default of the form "empNo^date". The field is
        /// cleared after processing.
        /// </summary>
        protected HiddenField hidCurDClicked;
        /// <summary>
        /// Passed to the module's Process method as its fourth argument, then cleared together with
        /// hidCurDClicked.
        /// </summary>
        protected HiddenField hidCurDMode;
        protected HiddenField hidCurLeaveCode;
        protected Button btnEditPlan;
        protected HtmlGenericControl divMode;
        protected HtmlGenericControl dvPendingMode;
        protected HtmlGenericControl dvApprovedMode;
        /// <summary>
        /// Comma-separated names of the form fields produced by the three popups.
        /// RegisterDynamicHtml rebuilds it on every request, and btnEditPlan_Click uses it to
        /// collect the posted values.
        /// </summary>
        protected HiddenField hidToRequestControls;
        protected BaseUiDialog uiMode;
        protected BaseUiDialog uiPopUp;
        protected Label lblYear;
        protected DropDownList ddlYear;
        protected Button btnQuery;
        protected Button btnFilterQuery;
        protected Button btnExport;
        protected HtmlContainerControl trGrouping;
        protected BaseDataFilter ddlGrouping;
        protected Label lblEmpName;
        protected Label valEmpName;
        protected BaseCustomGridView gvCalendar;
        protected Label lblPublicHolidays;
        protected DataList dlPublicHolidays;
        protected DataList dlLegend;
        protected DataList dlLeave;

        /// <summary>
        /// Trimmed "mode" request key. It is passed to most of the module calls, so it selects the
        /// module's behaviour for this page.
        /// </summary>
        public string Mode 
        {
            get
            {
                return this.RequestKeys["mode"].Trim();
            }
        }

        /// <summary>
        /// Resolves the web assembly name from the credential's module. The same string also serves
        /// as the namespace prefix of the reflected type, so both must agree.
        /// </summary>
        internal string AssemblyName
        {
            get
            {
                ModuleEntity moduleEntity = new ModuleEntity { Value = Credential.Module };
                string assemblyName = moduleEntity.WebBaseName;
                return assemblyName;
            }
        }

        /// <summary>
        /// Each read performs a reflection call to the module's PopUpUrl. A null result leaves the
        /// URL empty.
        /// </summary>
        public string PopUpUrl 
        {
            get 
            {
                string popUpUrl = "";
                object[] objParam = new object[] { Mode };
                object result = InvokeMethod(objParam, ".YearlyCalendar.YearlyCalendar", "PopUpUrl");
                if (result != null)
                {
                    popUpUrl = result.ToString();
                }

                // A URL longer than four characters, with no '?' and ending in "aspx" in any case,
                // gets "?temp=1" appended. For example "Leave.aspx" becomes "Leave.aspx?temp=1",
                // while "Leave.aspx?id=3" and "a.x" are left unchanged.
                if (!string.IsNullOrEmpty(popUpUrl) && popUpUrl.Length > 4)
                {
                    if (popUpUrl.Contain("?"))
                    { 
                    }
                    else
                    { 
                        string lastFourString = popUpUrl.Substring(popUpUrl.Length - 4).ToUpper();
                        if (lastFourString.Equals("ASPX"))
                        {
                            popUpUrl = popUpUrl + "?temp=1";
                        }
                    }
                }

                return popUpUrl;
            }
        }

        /// <summary>
        /// Reads the module's header text and falls back to "Yearly Calendar" when the result is
        /// null or empty. Page_Load reads it four times, and each read repeats the reflection call.
        /// </summary>
        public string HeaderText
        {
            get
            {
                string headerText = "";
                object[] objParam = new object[] { Mode };
                object result = InvokeMethod(objParam, ".YearlyCalendar.YearlyCalendar", "HeaderText");
                if (result != null)
                {
                    headerText = result.ToString();
                }

                if (string.IsNullOrEmpty(headerText))
                {
                    headerText = "Yearly Calendar";
                }

                return headerText;
            }
        }

        /// <summary>
        /// If the module returns something other than a Dictionary&lt;string, string&gt;, the `as`
        /// cast yields null, and that null is returned instead of the empty dictionary. Page_Load
        /// binds dlLeave to this value.
        /// </summary>
        public Dictionary<string, string> GetModuleLitLabel
        {
            get
            {
                Dictionary<string, string> moduleLitName = new Dictionary<string, string>();
                object[] objParam = new object[] { Credential };
                object result = InvokeMethod(objParam, ".YearlyCalendar.YearlyCalendar", "GetlitLabel");
                if (result != null)
                {
                    moduleLitName = result as Dictionary<string, string>;
                }

                return moduleLitName;
            }
        }

        /// <summary>
        /// Users in the "emp" role always get their own employee number. Other roles take the
        /// trimmed "emp_no" request key.
        /// </summary>
        public string DefaultEmpNo
        {
            get
            {
                if (Credential.Role == "emp")
                {
                    return Credential.EmpNo;
                }
                else
                {
                    string empNo = this.RequestKeys["emp_no"].Trim();
                    return empNo;
                }
            }
        }

        /// <summary>
        /// Employee selector inside the grouping filter. Its Value decides whose calendar BindData
        /// shows and whose holidays GetPublicHolidays asks for.
        /// </summary>
        private BaseUiMultiSelect DdlEmployee
        {
            get
            {
                return this.ddlGrouping.BaseEmployeeMultiSelect;
            }
        }

        /// <summary>
        /// Uses the trimmed "flow" request key, or the lowercased module name when that key is
        /// empty.
        /// </summary>
        public string FlowType 
        {
            get 
            {
                string flowType = this.RequestKeys["flow"].Trim();
                if (string.IsNullOrEmpty(flowType))
                {
                    flowType = this.Credential.Module.ToLower();
                }

                return flowType; 
            }
        }

        /// <summary>
        /// Returns the script call text only when the module supplies a popup URL; otherwise it
        /// returns an empty string.
        /// </summary>
        public string RegisterSelection
        {
            get
            {
                if (!string.IsNullOrEmpty(this.PopUpUrl)) 
                {
                    return "RegisterSelection();";
                }

                return "";
            }
        }

        /// <summary>
        /// The page method runs with session state enabled. Only the text between the first and
        /// second '?' is encrypted. For example "a.aspx?x=1?y" gives "a.aspx?" plus the encrypted
        /// "x=1", and "y" is dropped. Input with no '?' returns an empty string.
        /// </summary>
        [System.Web.Services.WebMethod(true)]
        public static string GetCalendarParams(string rawParams)
        {
            string[] splitedRawParams = rawParams.Split(new char[] { '?' });
            string encryptedParams = "";
            if (splitedRawParams.Length >= 2)
                encryptedParams = splitedRawParams[0] + "?" + EncryptUtil.AesEncrypt(splitedRawParams[1]);

            return encryptedParams;
        }

        /// <summary>
        /// Init runs before Load, so the filter has its flow type, token and grouping fields before
        /// Page_Load and BindData use DdlEmployee. The "emp" role gets an empty grouping list.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            this.ddlGrouping.FlowType = this.FlowType;
            if (Credential.Role == "emp")
            {
                this.ddlGrouping.MapFieldGroupingSetting = new List<MapFieldItem>();
            }
            else
            {
                object result = InvokeMethod(null, ".YearlyCalendar.YearlyCalendar", "GetModuleToken");
                if (result != null) this.ddlGrouping.ModuleToken = (BaseToken)result;

                object objGrouping = InvokeMethod(new object[] { Credential }, ".YearlyCalendar.YearlyCalendar", "GetGrouping");
                // If the module returns something other than a List<MapFieldItem>, the cast yields
                // null and that null is assigned.
                this.ddlGrouping.MapFieldGroupingSetting = objGrouping as List<MapFieldItem>;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            (this.Master.FindControl("smb") as BaseSiteMapBar).PageTitle = this.HeaderText;
            Credential.Location = this.HeaderText;
            SignInToken.Location = this.HeaderText;
            uiPopUp.Title = this.HeaderText;

            // Runs on postbacks too, so the popup HTML and hidToRequestControls exist when
            // btnEditPlan_Click reads the posted form values.
            RegisterDynamicHtml();
            // Only the first request fills the year list and binds the grid. Each postback handler
            // calls BindData itself.
            if (!IsPostBack)
            {
                InitControls();
                BindData();
            }
            else
            {
                if (ddlGrouping.IsPostBackGrouping() || ddlGrouping.IsPostBackEmpLookUp())
                {
                }
            }

            // dlLeave is rebound on every request, independently of the grid.
            this.dlLeave.DataSource = this.GetModuleLitLabel;
            this.dlLeave.DataBind();
        }

        protected void ddlYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.BindData();
        }

        /// <summary>
        /// Processes the cell the client marked in the hidden fields, then always rebinds so the
        /// grid shows the module's changes.
        /// </summary>
        protected void btnEditPlan_Click(object sender, EventArgs e)
        {
            // For example "E001^2024-03-05" yields two parts. A value with fewer parts skips
            // processing, but the grid still rebinds.
            string[] paramsCells = hidCurDClicked.Value.Trim().Split(new char[] { '^' });
            if (paramsCells.Length >= 2)
            {
                Dictionary<string, string> dictAllRequest = new Dictionary<string, string>();
                string[] requestControls = hidToRequestControls.Value.Split(new char[] { ',' });
                foreach (string cntl in requestControls)
                {
                    if (!string.IsNullOrEmpty(cntl))
                    {
                        // Empty names, such as those left between commas by a popup with no
                        // fields, are skipped. Dictionary.Add throws if the same name appears
                        // twice.
                        dictAllRequest.Add(cntl, Request.Form[cntl]);
                    }
                }

                object[] objParam = new object[] { Credential, paramsCells, dictAllRequest, hidCurDMode.Value };
                object result = InvokeMethod(objParam, ".YearlyCalendar.YearlyCalendar", "Process");
                if (result != null)
                {
                    // The result must be a Tuple<int, string>. An Item1 of 1 opens uiPopUp at the
                    // resolved URL in Item2. An Item1 of 2 shows Item2 as a message. Any other
                    // value shows nothing.
                    int replaceType = ((Tuple<int, string>)result).Item1;
                    string newValue = ((Tuple<int, string>)result).Item2;
                    if (replaceType == 1)
                    {
                        newValue = ResolveUrl(newValue);
                        // The script opens the dialog when the document is ready, after the
                        // postback page has loaded.
                        this.Page.RegisterClientScriptBlock("TOACTIONPOPUP", "<script type='text/javascript'> \n $(function () { $OpenDialog('" + uiPopUp.ClientID + "', { url: '" + newValue + "' }); \n }) </script>");
                    }
                    else if (replaceType == 2)
                    {
                        MsgBox.Prompt(this, newValue);
                    }
                }

                // The hidden fields are cleared so a later postback does not process the same cell
                // again.
                hidCurDClicked.Value = "";
                hidCurDMode.Value = "";
            }

            this.BindData();
        }

        /// <summary>
        /// The employee lookup is refreshed from the current filter first, so BindData reads the
        /// updated selection.
        /// </summary>
        protected void btnFilterQuery_Click(object sender, EventArgs e)
        {
            this.ddlGrouping.BindEmpLookUp();
            BindData();
        }

        protected void btnQuery_Click(object sender, EventArgs e)
        {
            BindData();
        }

        #region Method 

        /// <summary>
        /// Each popup method returns a pair: the popup's HTML and a comma-separated list of its
        /// field names. The HTML goes into its container, and the three name lists are joined into
        /// hidToRequestControls.
        /// </summary>
        private void RegisterDynamicHtml()
        {
            hidToRequestControls.Value = "";
            
            Tuple<string, string> popUp1 = this.GetEditModePopUp();
            this.divMode.InnerHtml = popUp1.Item1;
            Tuple<string, string> popUp2 = this.GetPendingPopUp();
            this.dvPendingMode.InnerHtml = popUp2.Item1;
            Tuple<string, string> popUp3 = this.GetApprovedPopUp();
            this.dvApprovedMode.InnerHtml = popUp3.Item1;
            // For example lists "a,b", "" and "c" give "a,b,,c". The empty entry is skipped later.
            hidToRequestControls.Value = popUp1.Item2 + "," + popUp2.Item2 + "," + popUp3.Item2;

            // The module's legend entries are followed by two fixed ones whose keys match the CSS
            // classes BindData puts on cells. Dictionary.Add throws if the module already returns
            // either key.
            Dictionary<string, string> dict = this.GetColorLegend() ?? new Dictionary<string, string>();
            dict.Add("invaliddates", "Unavailable");
            dict.Add("publicholidays", "Public Holidays");
            this.dlLegend.DataSource = dict;
            this.dlLegend.DataBind();
        }

        /// <summary>
        /// For example an assembly named "X.Web" has its method called on type
        /// "X.Web.YearlyCalendar.YearlyCalendar". A null objParam is passed through for methods
        /// called with no arguments.
        /// </summary>
        protected object InvokeMethod(object[] objParam, string callFullName, string methodName)
        {
            return ReflectionUtilSingleton.Instance.InvokeMethod(AssemblyName, AssemblyName + callFullName, methodName, objParam);
        }

        /// <summary>
        /// When the module returns null, an empty pair is returned, leaving the container blank and
        /// adding no field names.
        /// </summary>
        private Tuple<string, string> GetEditModePopUp()
        {
            object[] objParam = new object[] { Mode };
            object result = InvokeMethod(objParam, ".YearlyCalendar.YearlyCalendar", "GetEditModePopUp");
            if (result != null)
            {
                return (Tuple<string, string>)result;
            }

            return new Tuple<string, string>("", "");
        }

        private Tuple<string, string> GetPendingPopUp()
        {
            object[] objParam = new object[] { Mode };
            object result = InvokeMethod(objParam, ".YearlyCalendar.YearlyCalendar", "GetPendingPopUp");
            if (result != null)
            {
                return (Tuple<string, string>)result;
            }

            return new Tuple<string, string>("","");
        }

        private Tuple<string, string> GetApprovedPopUp()
        {
            object[] objParam = new object[] { Mode };
            object result = InvokeMethod(objParam, ".YearlyCalendar.YearlyCalendar", "GetApprovedPopUp");
            if (result != null)
            {
                return (Tuple<string, string>)result;
            }

            return new Tuple<string, string>("", "");
        }

        /// <summary>
        /// Returns null when the module gives nothing. RegisterDynamicHtml replaces that null with
        /// an empty dictionary.
        /// </summary>
        private Dictionary<string, string> GetColorLegend()
        {
            object[] objParam = new object[] { Mode };
            object result = InvokeMethod(objParam, ".YearlyCalendar.YearlyCalendar", "GetColorLegend");
            if (result != null)
            {
                return (Dictionary<string, string>)result;
            }

            return null;
        }

        /// <summary>
        /// Builds one row per day of the year: 365 rows, or 366 in a leap year. MONTH holds the
        /// month name in the current culture. BindData keeps the distinct months, giving twelve
        /// rows in calendar order.
        /// </summary>
        public DataTable GetCalendarByYear(int selectedYear)
        {
            DataTable dataTable = new DataTable();
            dataTable.Columns.Add(new DataColumn("DATE", typeof(DateTime)));
            dataTable.Columns.Add("MONTH");

            // For 2024 this parses "2024-01-01", and endDate becomes 2024-12-31.
            DateTime startDate = DateTime.Parse(selectedYear.ToString() + "-01-01");
            DateTime endDate = startDate.AddYears(1).AddDays(-1);
            DateTime date = startDate;
            // The loop stops as soon as the date passes endDate, so every day from January 1 to
            // December 31 is added.
            for (; ; )
            {
                if (date <= endDate)
                {

                }
                else
                {
                    break;
                }

                DataRow row = dataTable.NewRow();
                row["DATE"] = date;
                row["MONTH"] = date.ToString("MMMM");
                dataTable.Rows.Add(row);
                date = date.AddDays(1);
            }

            return dataTable;
        }

        /// <summary>
        /// The module's holiday table is used when it returns one. Otherwise every public holiday
        /// of the year is loaded, sorted by date, through PhHandler.
        /// </summary>
        private DataTable GetPublicHolidays(int year)
        {
            string empNo = this.DdlEmployee.Value;
            object[] objParam = new object[] { Credential, empNo, year };
            object result = InvokeMethod(objParam, ".YearlyCalendar.YearlyCalendar", "GetPublicHolidays");
            if (result != null)
            {
                return (DataTable)result;
            }

            PhHandler handler = new PhHandler(Credential);
            PhParam param = new PhParam();
            param.Query.Year = year.ToString();
            param.OrderBy = PhParam.OrderBys.DATE_ASC;
            DataTable dt = handler.Get(param);
            return dt;
        }

        /// <summary>
        /// True when dt has every column of the template table from
        /// YearlyCalendarItem.CreateDatasource, with names compared in upper case. A null dt also
        /// returns true, but BindData only calls this method with a non-null table.
        /// </summary>
        private bool IsCorrectDatasource(DataTable dt)
        {
            bool isCorrect = true;
            YearlyCalendarItem item = new YearlyCalendarItem();
            DataTable dtSource = item.CreateDatasource();
            if (dt != null)
            {
                for (int i = 0; i < dtSource.Columns.Count; i++)
                {
                    string columnName = dtSource.Columns[i].ColumnName.Trim().ToUpper();
                    if (!dt.Columns.Contains(columnName))
                    {
                        isCorrect = false;
                        break;
                    }
                }
            }
            
            return isCorrect;
        }

        /// <summary>
        /// Offers the sign-in year and the years on each side of it. For 2024 the list is 2023,
        /// 2024 and 2025, with 2024 selected.
        /// </summary>
        private void InitControls()
        {
            this.ddlYear.Items.Clear();
            int year = SignInToken.Year.ToInt();
            this.ddlYear.Items.Add((year - 1).ToString());
            this.ddlYear.Items.Add(year.ToString());
            this.ddlYear.Items.Add((year + 1).ToString());
            ddlYear.SelectedValue= year.ToString();
            // The default employee is preselected only if the selector contains that number.
            if (this.DdlEmployee.Items.FindByValue(DefaultEmpNo) != null) this.DdlEmployee.Value = DefaultEmpNo;
        }

        /// <summary>
        /// Maps English month names, in any case, to two-digit numbers. An unknown name returns "",
        /// which makes dates such as "2024--05" fail to parse, so every cell of that row is marked
        /// invalid.
        /// </summary>
        private static string MonthToNumber(string month)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("january", "01");
            dict.Add("february", "02");
            dict.Add("march", "03");
            dict.Add("april", "04");
            dict.Add("may", "05");
            dict.Add("june", "06");
            dict.Add("july", "07");
            dict.Add("august", "08");
            dict.Add("september", "09");
            dict.Add("october", "10");
            dict.Add("november", "11");
            dict.Add("december", "12");
            string result = "";
            month = month.ToLower();
            if (dict.ContainsKey(month))
            {
                result = dict[month];
            }

            return result;
        }

        /// <summary>
        /// Clearing and hiding the grid first means nothing is shown when no employee is selected.
        /// </summary>
        private void BindData()
        {
            this.gvCalendar.DataSource = null;
            this.gvCalendar.DataBind();
            this.gvCalendar.Visible = false;

            if (string.IsNullOrEmpty(this.DdlEmployee.Value))
            { }
            else
            {
                string empNo = this.DdlEmployee.Value;
                EmpHandler empHandler = new EmpHandler(Credential);
                EmpParam empParam = new EmpParam();
                empParam.Query.EmpNo = empNo;
                DataTable empDt = empHandler.Get(empParam);
                if (empDt != null && empDt.Rows.Count > 0)
                {
                    this.valEmpName.Text = empDt.Rows[0]["EMP_NAME"].ToString().Trim();
                }

                if (string.IsNullOrEmpty(ddlYear.SelectedValue.Trim()))
                {
                    MsgBox.Prompt(this, "Please select date range.");
                }
                else
                {
                    int year = Int32.Parse(ddlYear.SelectedValue.Trim());
                    // year2 stays at the current calendar year when Credential.Year does not
                    // parse.
                    int year2 = DateTime.Now.Year;
                    try
                    {
                        year2 = Int32.Parse(Credential.Year);
                    }
                    catch
                    { }

                    // True when the viewed year is earlier than the credential's year. Such years
                    // have their clickable classes removed below.
                    bool isLastYear = year2 > year;
                    this.InitGridView();
                    this.gvCalendar.Visible = true;


                    DataTable phDt = GetPublicHolidays(year);

                    this.dlPublicHolidays.DataSource = phDt;
                    this.dlPublicHolidays.DataBind();

                    YearlyCalendarItem item = new YearlyCalendarItem();
                    item.Credential = Credential;
                    item.EmpNo = empNo;
                    item.Year = year;
                    item.Ph = phDt;
                    item.Mode = Mode;

                    object[] objParam = new object[] { item };
                    // The module table is read by its DATE, VALUE, IS_SELECTABLE, TEXT, LBL_CLASS,
                    // HIDDEN_VALUE, REMARK and TD_CLASS columns. It is used only when
                    // IsCorrectDatasource accepts it.
                    object result = InvokeMethod(objParam, ".YearlyCalendar.YearlyCalendar", "GetDatasource");
                    DataTable dtDataSource = null;
                    bool isCorrectDatasource = false;
                    if (result != null)
                    {
                        dtDataSource = (DataTable)result;
                        isCorrectDatasource = IsCorrectDatasource(dtDataSource);
                    }

                    DataTable dt1 = GetCalendarByYear(year);
                    // Keeps the distinct month names, then adds day columns "1" to "31" and a
                    // Double TOTAL column to match the template fields.
                    DataTable newDt = new DataView(dt1).ToTable(true, new string[] { "MONTH" });
                    for (int i = 1; i <= 31; i++)
                    {
                        newDt.Columns.Add(i.ToString());
                    }

                    DataColumn column = new DataColumn();
                    column.ColumnName = "TOTAL";
                    column.DataType = typeof(Double);
                    newDt.Columns.Add(column);

                    this.gvCalendar.DataSource = newDt;
                    this.gvCalendar.DataBind();

                    // Gives the rows client ids trGvr1 to trGvr12.
                    int vCnt = 1;
                    foreach (GridViewRow row in this.gvCalendar.Rows)
                    {
                        Label lblMonth = (Label)row.FindControl("MONTH");
                        Label lblTotal = (Label)row.FindControl("TOTAL");
                        row.CssClass = "grid-view-default-alter-row";
                        row.Attributes.Add("id", "trGvr" + vCnt.ToString());
                        vCnt++;

                        // Cell index: cell 0 is the month column, so day i sits in cell i,
                        // matching the column order set by InitGridView.
                        int cnt = 1;
                        // The total stays null until a day has a non-empty VALUE, so a month
                        // without values shows a blank total instead of 0.
                        float? dayTotal = null;
                        for (int i = 1; i <= 31; i++)
                        {
                            string month = MonthToNumber(lblMonth.Text.Trim());
                            string day = i < 10 ? "0" + i.ToString() : i.ToString();
                            bool isValidDate = true;
                            // For example year 2023, February and i=30 give "2023-02-30". That
                            // date fails to parse and the cell is marked invalid.
                            string date = year.ToString() + "-" + month + "-" + day;
                            try
                            {
                                DateTime temp = DateTime.Parse(date);
                            }
                            catch
                            {
                                isValidDate = false;
                            }

                            string colName = (i.ToString());
                            Label lblDay = (Label)row.FindControl(colName);
                            HiddenField hidDate = (HiddenField)row.FindControl("hid" + colName);
                            if (!isValidDate)
                            {
                                // A cell with no class gets "date-cols" together with the marker,
                                // otherwise the marker is appended.
                                if (string.IsNullOrEmpty(row.Cells[cnt].CssClass))
                                {
                                    row.Cells[cnt].CssClass = "date-cols invaliddates";
                                }
                                else
                                {
                                    row.Cells[cnt].CssClass = row.Cells[cnt].CssClass + " invaliddates";
                                }
                            }
                            else
                            {
                                if (dtDataSource != null & isCorrectDatasource)
                                {
                                    // Matches the module row for this day by comparing DATE with
                                    // the "yyyy-MM-dd" string.
                                    DataRow[] rows = dtDataSource.Select("DATE = '" + date + "'");
                                    if (rows.Any())
                                    {
                                        string strValue = rows[0]["VALUE"].ToString().Trim();
                                        if (!string.IsNullOrEmpty(strValue))
                                        {
                                            if (!dayTotal.HasValue) dayTotal = 0;
                                            try
                                            {
                                                // A non-numeric VALUE adds nothing, but it has
                                                // already moved the total from null to 0.
                                                dayTotal = dayTotal + float.Parse(strValue);
                                            }
                                            catch
                                            { }
                                        }

                                        // determine whether the cell is selectable
                                        string strSelect = rows[0]["IS_SELECTABLE"].ToString().Trim().ToUpper();
                                        bool isSelectable = true;
                                        if (!string.IsNullOrEmpty(strSelect))
                                        {
                                            // Only "FALSE" or "0", in any case, makes a cell
                                            // unselectable. An empty value keeps the cell
                                            // selectable.
                                            isSelectable = (strSelect.Equals("FALSE") || strSelect.Equals("0")) ? false : true;
                                        }

                                        if (!isSelectable)
                                        {
                                            // Removing "date-cols" from the cell's class is what
                                            // makes an unselectable cell different.
                                            row.Cells[cnt].CssClass = row.Cells[cnt].CssClass.Replace("date-cols", "");
                                        }

                                        if (lblDay != null)
                                        {
                                            lblDay.Text = rows[0]["TEXT"].ToString().Trim();
                                            string strLblClass = rows[0]["LBL_CLASS"].ToString().Trim();
                                            // In past years the dclick-approved, dclick-edit and
                                            // dclick-pending classes are removed, so those labels
                                            // lose their click styling.
                                            if (isLastYear)
                                            {
                                                strLblClass = strLblClass.Replace("dclick-approved", "");
                                                strLblClass = strLblClass.Replace("dclick-edit", "");
                                                strLblClass = strLblClass.Replace("dclick-pending", "");
                                            }
                                            // A class string already contained in the label's
                                            // class is not added again.
                                            if (!lblDay.CssClass.Contains(strLblClass))
                                            {
                                                lblDay.CssClass = lblDay.CssClass + " " + strLblClass;
                                            }
                                        }

                                        if (hidDate != null)
                                        {
                                            // The module's hidden value takes priority. If it is
                                            // empty, the "empNo^date" default is set further down.
                                            hidDate.Value = rows[0]["HIDDEN_VALUE"].ToString().Trim();
                                        }

                                        string strRemark = rows[0]["REMARK"].ToString().Trim();
                                        string strTdClass = rows[0]["TD_CLASS"].ToString().Trim();
                                        row.Cells[cnt].Attributes.Add("title", strRemark); 
                                        if (!row.Cells[cnt].CssClass.Contains(strTdClass))
                                        {
                                            row.Cells[cnt].CssClass = row.Cells[cnt].CssClass + " " + strTdClass;
                                        }
                                    }
                                }

                                bool isPublicHoliday = false;
                                if (phDt != null && phDt.Rows.Count > 0)
                                {
                                    // A day counts as a holiday when any row in the holiday table
                                    // has the same "yyyy-MM-dd" DATE.
                                    DataRow[] rows = phDt.Select("DATE = '" + DateTime.Parse(date).ToString("yyyy-MM-dd") + "'");
                                    if (rows.Any())
                                    {
                                        isPublicHoliday = true;
                                    }
                                }

                                if (isPublicHoliday)
                                {
                                    if (string.IsNullOrEmpty(row.Cells[cnt].CssClass))
                                    {
                                        row.Cells[cnt].CssClass = "date-cols publicholidays";
                                    }
                                    else
                                    {
                                        row.Cells[cnt].CssClass = row.Cells[cnt].CssClass + " publicholidays";
                                    }
                                }

                                // The "ddd" abbreviation depends on the current culture, so it
                                // equals "SAT" or "SUN" only in cultures with English day names.
                                string dayOfWeek = DateTime.Parse(date).ToString("ddd").ToUpper();
                                bool isWeekends = false;
                                if (dayOfWeek.Equals("SAT") || dayOfWeek.Equals("SUN"))
                                {
                                    isWeekends = true;
                                }

                                // The public holiday class takes precedence, so a holiday that
                                // falls on a weekend gets no weekend class.
                                if (isWeekends && !isPublicHoliday)
                                {
                                    if (string.IsNullOrEmpty(row.Cells[cnt].CssClass))
                                    {
                                        row.Cells[cnt].CssClass = "date-cols weekends";
                                    }
                                    else
                                    {
                                        row.Cells[cnt].CssClass = row.Cells[cnt].CssClass + " weekends";
                                    }
                                }

                                if (lblDay != null)
                                {
                                    lblDay.CssClass = lblDay.CssClass + " txt-to-lbl";
                                    lblDay.Attributes.Add("readonly", "true");
                                    if (isPublicHoliday)
                                    {
                                        // "PH" replaces any text the module set for this day.
                                        lblDay.Text = "PH";
                                    }
                                    
                                    if (hidDate != null)
                                    {
                                        // The alt attribute carries the client id of the day's
                                        // hidden field, tying each label to its own value.
                                        lblDay.Attributes.Add("alt", hidDate.ClientID);
                                    }
                                }


                                if (hidDate != null)
                                {
                                    if (string.IsNullOrEmpty(hidDate.Value))
                                    {
                                        // For example "E001^2024-03-05". btnEditPlan_Click splits
                                        // this format on '^'.
                                        hidDate.Value = empNo + "^" + date; 
                                    }
                                }
                            }

                            
                            // In past years "date-cols" is removed from every cell, including
                            // invalid ones, after all other classes have been set.
                            if (isLastYear)
                            {
                                row.Cells[cnt].CssClass = row.Cells[cnt].CssClass.Replace("date-cols", "");
                            }

                            cnt++;
                        }

                        // TOTAL is filled only when at least one day in the month had a non-empty
                        // VALUE.
                        if (dayTotal.HasValue)
                        {
                            lblTotal.Text = dayTotal.ToString();
                        }
                    }
                }
            }
        }

        public static string SuccessfullySubmit = "Record has been submitted.";

        /// <summary>
        /// Measures the text on a 1x1 bitmap, then draws it in bold 12-pixel Segoe UI on a
        /// transparent bitmap of the measured size. The text is black unless a colour is given.
        /// </summary>
        private Bitmap CreateBitmapImage(string text, Color? fontColor = null)
        {
            Bitmap bitmap = new Bitmap(1, 1);
            int width = 0;
            int height = 0;

            Color clrFont = Color.FromArgb(0, 0, 0);
            if (fontColor.HasValue)
            {
                clrFont = fontColor.Value; 
            }

            Font font = new Font("Segoe UI", 12, FontStyle.Bold, GraphicsUnit.Pixel);

            Graphics graphics = Graphics.FromImage(bitmap);

            // measure the width&height
            width = (int)graphics.MeasureString(text, font).Width;
            height = (int)graphics.MeasureString(text, font).Height;

            // create a bitmap of the measured size
            bitmap = new Bitmap(bitmap, new Size(width, height));

            // draw the text on the picture
            graphics = Graphics.FromImage(bitmap);
            graphics.Clear(Color.Transparent);

            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

            graphics.DrawString(text, font, new SolidBrush(clrFont), 0, 0);
            graphics.Flush();

            return (bitmap);
        }

        /// <summary>
        /// Rebuilds the columns on each bind: a month column, 31 day columns and a total column.
        /// BindData relies on this order for its cell indexes.
        /// </summary>
        private void InitGridView()
        {
            this.gvCalendar.Columns.Clear();
            TemplateField field1 = new TemplateField();
            field1.HeaderText = "Month";
            field1.ItemTemplate = new GvItemTemplate("MONTH");
            field1.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
            field1.ItemStyle.CssClass = "no-wrap-lbl";
            this.gvCalendar.Columns.Add(field1);

            int year = DateTime.Now.Year;
            int year2 = DateTime.Now.Year;
            try
            {
                year = Int32.Parse(this.ddlYear.SelectedValue.Trim());
            }
            catch
            { }

            try
            {
                year2 = Int32.Parse(Credential.Year);
            }
            catch
            { }

            bool isLastYear = year2 > year;
            for (int i = 1; i <= 31; i++)
            {
                TemplateField field = new TemplateField();
                // Headers read "01" to "31", while the template controls use ids "1" to "31",
                // which BindData looks up with FindControl.
                field.HeaderText = i < 10 ? ("0" + i.ToString()) : (i.ToString());
                field.ItemTemplate = new GvItemTemplate(i.ToString(), true);
                field.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                // Only years that are not past get "date-cols" on their day columns.
                if (!isLastYear)
                {
                    field.ItemStyle.CssClass = "date-cols";
                }
                this.gvCalendar.Columns.Add(field);
            }

            TemplateField field2 = new TemplateField();
            field2.HeaderText = "Total";
            field2.ItemTemplate = new GvItemTemplate("TOTAL");
            field2.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
            field2.ItemStyle.CssClass = "no-wrap-lbl total-txt-to-lbl";
            field2.ItemStyle.Width = 37;
            this.gvCalendar.Columns.Add(field2);
        }
        #endregion
    }
}
