/*
 * Lists timesheet rows for a chosen date range, status, employee selection and optional hours
 * condition, and decides per row and per cell whether the grid lets them be edited and how they
 * are colored. Page_Init sets up the grouping and employee selector. The first request runs
 * InitControls, fills the status and field lists, caches flow counts per employee in ViewState,
 * then calls BindData. Later postbacks rebind only when the grouping, the employee lookup or the
 * query button raised them. BindData stores the last filter values in ViewState so that a plain
 * page change fetches only one page, and it attaches OnRowBinding and OnCellBinding, which apply
 * the editability and color rules while the grid renders.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Misc.Collections;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Solution.Base;
using Lorrerex.Solution.Base.Handlers;
using Lorrerex.Solution.Base.Tokens;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Constants;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Web.Base.Controls;
using Lorrerex.Solution.TimeSheet.Web.Base.Controls.Grid;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;
using Lorrerex.Solution.TimeSheet.Web.Base.Misc;


namespace Lorrerex.Solution.TimeSheet.Web.Base
{
    public class BaseTimeSheet2 : BasePage
    {
        #region Protected UI Controls

        protected BaseUiDatePicker dpStartDate;
        protected BaseUiDatePicker dpEndDate;
        protected BaseUiDialog uiDialogInfo;
        protected Button btnQuery;
        protected Button btnImport;
        protected Button btnUpload;
        protected DropDownList ddlStatus;
        protected DropDownList ddlField;
        protected DropDownList ddlOperator;
        protected HiddenField hidColumns;
        protected HtmlGenericControl divHrFunction;
        protected HtmlGenericControl divApprove;
        protected HtmlInputButton btnColumn;
        protected HtmlInputButton btnReset;
        protected TextBox txtValue;
        protected TimeSheetGrid2 timesheetGrid;
        protected UserControl custPager;

        #endregion

        #region Grouping

        /// <summary>
        /// Returns the client ID of the first grouping row whose ID contains "tblMapGroup_0", or
        /// null when none does. Matching uses Contains and the first hit wins, so the text
        /// "tblMapGroup_1" in the next property would also match an ID containing "tblMapGroup_10".
        /// </summary>
        protected string ddlGrouping1
        {
            get
            {
                foreach (string key in ddlGrouping.AllRowsClientID.ToArray())
                {
                    if (key.Contains("tblMapGroup_0"))
                    {
                        return key;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Same lookup as ddlGrouping1, for the row marked "tblMapGroup_1".
        /// </summary>
        protected string ddlGrouping2
        {
            get
            {
                foreach (string key in ddlGrouping.AllRowsClientID.ToArray())
                {
                    if (key.Contains("tblMapGroup_1"))
                    {
                        return key;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Same lookup as ddlGrouping1, for the row marked "tblMapGroup_2".
        /// </summary>
        protected string ddlGrouping3
        {
            get
            {
                foreach (string key in ddlGrouping.AllRowsClientID.ToArray())
                {
                    if (key.Contains("tblMapGroup_2"))
                    {
                        return key;
                    }
                }
                return null;
            }
        }

        #endregion

        #region Timesheet Color

        /// <summary>
        /// Builds a new TimeSheetColor on every read, so each GetColor call that sets a color
        /// creates its own instance and nothing is shared between cells.
        /// </summary>
        protected TimeSheetColor Color
        {
            get
            {
                return new TimeSheetColor();
            }
        }

        #endregion
        #region Page_Init

        /// <summary>
        /// Runs before Page_Load, so the grouping control already has its module token, flow type,
        /// grouping settings and employee category when Page_Load asks it which postback occurred;
        /// EmpNavigatorClick is wired here so navigating employees rebinds the grid.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            ddlGrouping.ModuleToken = TimeSheetToken;
            ddlGrouping.FlowType = "timesheet";
            ddlGrouping.MapFieldGroupingSetting = Handler.GetGrouping("timeSheet", "");
            ddlGrouping.EmpCodeCategory = "WGP";
            ddlGrouping.EmpNavigatorClick += EmpNavigatorClick;
            GetEmpSearch(ddlGrouping, "timeSheet", true);
        }
        #endregion

        #region Page_Load
        /// <summary>
        /// On the first request the controls are filled in a fixed order: dates and visibility
        /// first, then the lists, then the flow cache that OnRowBinding reads, and only then
        /// BindData.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                InitControls();
                FillDdlStatus();
                FillDdlField();
                GetFlows();
                BindData();
            }
            else
            {
                // On a grouping postback the employee lookup is rebuilt before the grid is bound
                // again.
                if (ddlGrouping.IsPostBackGrouping())
                {
                    ddlGrouping.BindEmpLookUp();
                }

                // The grid rebinds only for grouping, employee lookup or query button postbacks;
                // __EVENTTARGET holds the query button's client ID when that button posts through
                // script, and other postbacks such as a page change rebind in their own handlers.
                if (ddlGrouping.IsPostBackGrouping() || ddlGrouping.IsPostBackEmpLookUp() || Request.Params["__EVENTTARGET"] == btnQuery.ClientID)
                {
                    BindData();
                }
            }
        }

        #endregion

        #region Event Handlers

        #region OnRowBinding

        /// <summary>
        /// Decides whether one row may be edited, in stages: role and self-edit setting set the
        /// starting value, approval status and the employee's flow count can then lock it,
        /// CheckLockDate returns the value that replaces it, and discrepancy job numbers and sum
        /// rows lock it last. Apart from the lock-date call, the later stages only ever clear the
        /// flag.
        /// </summary>
        private void OnRowBinding(GridRowEventArgs e)
        {
            bool allowEdit;

            string empNo = e.Row.Cells["EMP_NO"].Value.ToTrim();
            string status = e.Row.Cells["STATUS"].Value.ToTrim();
            string flows = string.Empty;
            string sum = e.Row.Cells["SUM"].Value.ToTrim().ToUpper();
            // Flows holds a map from employee number to flow count, cached by GetFlows on the
            // first request; an employee missing from the map leaves flows as an empty string.
            Dictionary<string, string> dt = (Dictionary<string, string>)ViewState["Flows"];
            if (dt != null && dt.Keys.Contains(empNo))
            {
                flows = dt[empNo].ToTrim();
            }

            // Self-edit codes work the same way for hr, sup and entry: "1" allows only the user's
            // own rows, "2" allows none, "3" allows all rows except the user's own, and any other
            // value leaves every row editable. For example, hr with HrSelfEdit "3" viewing a row
            // whose EMP_NO equals the signed-in UserId gets false.
            if (SignInToken.Role == "hr")
            {
                allowEdit = true;
                if ((TimeSheetToken.HrSelfEdit == "1") && empNo != SignInToken.UserId)
                {
                    allowEdit = false;
                }
                else
                {
                    if (TimeSheetToken.HrSelfEdit == "2")
                        allowEdit = false;
                    else if ((TimeSheetToken.HrSelfEdit == "3") && empNo == SignInToken.UserId)
                    {
                        allowEdit = false;
                    }
                }
            }
            else if (SignInToken.Role == "sup")
            {
                allowEdit = true;
                if ((TimeSheetToken.SupSelfEdit == "1") && empNo != SignInToken.UserId)
                {
                    allowEdit = false;
                }
                else
                {
                    if (TimeSheetToken.SupSelfEdit == "2")
                        allowEdit = false;
                    else if ((TimeSheetToken.SupSelfEdit == "3") && empNo == SignInToken.UserId)
                    {
                        allowEdit = false;
                    }
                }
            }
            else if (SignInToken.Role == "entry")
            {
                allowEdit = true;
                if ((TimeSheetToken.EntrySelfEdit == "1") && empNo != SignInToken.UserId)
                {
                    allowEdit = false;
                }
                else
                {
                    if (TimeSheetToken.EntrySelfEdit == "2")
                        allowEdit = false;
                    else if ((TimeSheetToken.EntrySelfEdit == "3") && empNo == SignInToken.UserId)
                    {
                        allowEdit = false;
                    }
                }
            }
            else
            {
                // Roles other than hr, sup and entry only check SelfEdit, and only the value "2"
                // blocks editing.
                allowEdit = true;
                if (TimeSheetToken.SelfEdit == "2")
                    allowEdit = false;
            }


            // For a supervisor, an Approved status containing "(A)" always locks the row;
            // otherwise the number in parentheses is compared with the employee's flow count. Flow
            // "1" locks (2), (3) and (4); flow "2" locks (3) and (4); flow "3" locks (4). For
            // example, flow "2" with "Approved (3)" locks the row, while "Approved (1)" leaves it
            // as it was.
            if (SignInToken.Role == "sup")
            {
                if (status.Contains("Approved"))
                {
                    if (status.Contains("(A)"))
                    {
                        allowEdit = false;
                    }
                    else
                    {
                        if (flows == "1")
                        {
                            if (status.Contains("(2)") || status.Contains("(3)") || status.Contains("(4)"))
                            {
                                allowEdit = false;
                            }

                        }
                        if (flows == "2")
                        {
                            if (status.Contains("(3)") || status.Contains("(4)"))
                            {
                                allowEdit = false;
                            }

                        }
                        if (flows == "3")
                        {
                            if (status.Contains("(4)"))
                            {
                                allowEdit = false;
                            }
                        }

                    }

                }
            }
            else if (SignInToken.Role == "entry")
            {
                // Entry users follow the same number checks, match the shorter text "(A", and also
                // lock every Approved row when the employee has no flows entry, since flows is
                // then empty.
                if (status.Contains("Approved"))
                {
                    if (status.Contains("(A"))
                    {
                        allowEdit = false;
                    }
                    else
                    {


                        if (flows == "1")
                        {
                            if (status.Contains("(2)") || status.Contains("(3)") || status.Contains("(4)"))
                            {
                                allowEdit = false;
                            }
                        }
                        if (flows == "2")
                        {
                            if (status.Contains("(3)") || status.Contains("(4)"))
                            {
                                allowEdit = false;
                            }

                        }
                        if (flows == "3")
                        {
                            if (status.Contains("(4)"))
                            {
                                allowEdit = false;
                            }
                        }
                        if (flows == "")
                        {
                            if (status.Contains("Approved"))
                            {
                                allowEdit = false;
                            }
                        }

                    }
                }
            }
            else if (SignInToken.Role == "emp")
            {
                // An employee can never edit a row whose status contains Approved.
                if (status.Contains("Approved"))
                {
                    allowEdit = false;
                }
            }

            // The lock-date check runs only when the row has a DATE cell, and its return value
            // replaces allowEdit entirely.
            if (e.Row.Cells["DATE"] != null)
            {
                allowEdit = Handler.CheckLockDate(e.Row.Cells["DATE"].Value.ToTrim(), allowEdit);
            }


            // With LockDiscrepancy set to "1", a job number starting with "!" locks the row;
            // GetColor marks the same "!" prefix with the job color.
            if (TimeSheetToken.LockDiscrepancy == "1")
            {
                if (e.Row.Cells["JOB_NO"] != null)
                {
                    if (e.Row.Cells["JOB_NO"].Value.ToTrim().StartsWith("!"))
                    {
                        allowEdit = false;
                    }
                }
            }

            // Sum rows are never editable; SUM is upper-cased first, so "true" becomes "TRUE" and
            // is matched.
            if (allowEdit)
            {
                if (sum.Equals("1") || sum.Equals("TRUE"))
                {
                    allowEdit = false;
                }
            }

            // The row flag is set only after every stage has run.
            e.Row.Editable = allowEdit;
        }

        #endregion

        #region OnCellBinding

        /// <summary>
        /// Color is applied before editability; both run for every bound cell.
        /// </summary>
        private void OnCellBinding(GridCellEventArgs e)
        {
            GetColor(e);
            GetEditable(e);
        }

        #endregion

        #region btnQuery_Click event

        protected void btnQuery_Click(object sender, EventArgs e)
        {
            BindData();
        }

        #endregion

        #region btnImport_Click event

        protected void btnImport_Click(object sender, EventArgs e)
        {
            ImportData();
            BindData();
        }
        #endregion

        #region custPager_PageChanged event
        /// <summary>
        /// The new page size is set on the pager before BindData, because BindData reads PageSize
        /// and PageIndex from it to work out which rows to fetch.
        /// </summary>
        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            ((BaseCustomPager)custPager).PageSize = e.CurrentPageSize;
            BindData();
        }
        #endregion

        #region EmpNavigatorClick

        protected void EmpNavigatorClick(object sender, EventArgs e)
        {
            BindData();
        }

        #endregion

        #endregion

        #region Public Methods


        #endregion

        #region Private/Protected Methods

        #region InitControls
        /// <summary>
        /// The ViewState filter keys are seeded with empty strings so that BindData's first
        /// comparison has values to call ToString on instead of null.
        /// </summary>
        private void InitControls()
        {
            ViewState["Employees"] = "";
            ViewState["StartDate"] = "";
            ViewState["EndDate"] = "";
            ViewState["Status"] = "";

            int year = SignInToken.Year.ToInt();
            int month = SignInToken.Month.ToInt();

            DateTime dtPeriod = new DateTime(year, month, 1);

            // The start date comes from the startdate query key, else DateFrom, else the first day
            // of the signed-in period; the end date comes from enddate, else DateTo, else the last
            // day of that month.
            DateTime startDate = string.IsNullOrEmpty(RequestKeys["startdate"]) ? this.DateFrom ?? dtPeriod : RequestKeys["startdate"].ToDateTime();
            DateTime endDate = string.IsNullOrEmpty(RequestKeys["enddate"]) ? this.DateTo ?? dtPeriod.GetMonthLastDate() : RequestKeys["enddate"].ToDateTime();

            // A period key overrides both dates: its first four characters are the year and the
            // next two the month, and the range becomes that whole month.
            if (!string.IsNullOrEmpty(RequestKeys["period"]))
            {
                string period = RequestKeys["period"].ToTrim();
                year = period.Substring(0, 4).ToInt();
                month = period.Substring(4, 2).ToInt();

                startDate = new DateTime(year, month, 1);
                endDate = startDate.GetMonthLastDate();
            }

            // Both pickers are filled as day/month/year text, which BindData and ImportData later
            // parse back into dates.
            dpStartDate.Text = startDate.ToString("dd/MM/yyyy");
            dpEndDate.Text = endDate.ToString("dd/MM/yyyy");

            timesheetGrid.FooterInsert = false;
            timesheetGrid.FooterEdit = false;

            // Panels and grid access depend on the role: hr sees the HR functions and approval
            // panels, sup sees approval only, entry gets nothing extra, and emp has grid editing
            // switched off here.
            if (SignInToken.Role == "hr")
            {
                divHrFunction.Visible = true;
                divApprove.Visible = true;
            }
            else if (SignInToken.Role == "sup")
            {
                divApprove.Visible = true;
            }
            else if (SignInToken.Role == "entry")
            {
            }
            else if (SignInToken.Role == "emp")
            {
                timesheetGrid.Editable = false;
            }

            // HidApprove is checked with Contains, and a match hides the approval panel even for
            // hr or sup.
            if (TimeSheetToken.HidApprove.Contains(SignInToken.Role))
            {
                divApprove.Visible = false;
            }

            // Each optional button is made visible only when its setting is exactly "1"; any other
            // value leaves the button's markup default unchanged.
            if (TimeSheetToken.ShowBtnColumn == "1")
            {
                btnColumn.Visible = true;
            }

            if (TimeSheetToken.ShowBtnImport == "1")
            {
                btnImport.Visible = true;
            }

            if (TimeSheetToken.ShowBtnUpload == "1")
            {
                btnUpload.Visible = true;
            }

            if (TimeSheetToken.ShowBtnReset == "1")
            {
                btnReset.Visible = true;
            }

            // With empno=all in the request, every employee in the multi-select starts out
            // selected.
            if (RequestKeys["empno"] == "all")
            {
                if (ddlGrouping.BaseEmployeeMultiSelect.Items.Count > 0)
                {
                    for (int i = 0; i < ddlGrouping.BaseEmployeeMultiSelect.Items.Count; i++)
                    {
                        ddlGrouping.BaseEmployeeMultiSelect.Items[i].Selected = true;
                    }
                }
            }
            

        }
        #endregion

        /// <summary>
        /// Fills the status list with fixed text values; a status request key preselects one, so it
        /// must equal one of these texts.
        /// </summary>
        private void FillDdlStatus()
        {
            ddlStatus.Items.Add("All");
            ddlStatus.Items.Add("Blank");
            ddlStatus.Items.Add("Pending");
            ddlStatus.Items.Add("Approved");
            ddlStatus.Items.Add("Rejected");
            if (RequestKeys["status"] != null && !string.IsNullOrEmpty(RequestKeys["status"]))
            {
                ddlStatus.SelectedValue = RequestKeys["status"];
            }
        }

        /// <summary>
        /// Fills the condition field list from the role's timesheet layout, keeping visible fields
        /// whose name contains "_HRS" or starts with "_". The leading blank item means no field is
        /// selected, and BindData then builds no condition.
        /// </summary>
        protected void FillDdlField()
        {
            var layoutDataTable = new LayoutHandler(Credential).GetEntities("", "", "", "timesheet", SignInToken.Role, "");

            ddlField.Items.Clear();
            ddlField.Items.Add("");
            foreach (LayoutEntity layout in layoutDataTable)
            {
                if (layout.Visible != "1")
                {
                    continue;
                }
                if (layout.FieldName.Contains("_HRS") || layout.FieldName.StartsWith("_"))
                {
                    ListItem listItem = new ListItem(layout.DisplayName, layout.FieldName);
                    ddlField.Items.Add(listItem);
                }
            }
        }

        #region ImportData

        /// <summary>
        /// Imports raw data for each selected employee, one at a time, using a single shared
        /// configuration; it does nothing when no employee selection exists.
        /// </summary>
        private void ImportData()
        {
            if (ddlGrouping.FilterItem.EmpSelectedValues == null) return;

            string[] selectedEmp = ddlGrouping.FilterItem.EmpSelectedValues.ToArray();

            // Dates that do not parse fall back to today, ImportBreak is on whenever ImportMeal
            // has any value, and the other switches are on only for "1".
            ImportManager.Configure configure = new ImportManager.Configure
            {
                ImportType = ImportManager.ImportTypeValue.Both,
                DateFrom = dpStartDate.Text.ToDateTimeNull() ?? DateTime.Now.Date,
                DateTo = dpEndDate.Text.ToDateTimeNull() ?? DateTime.Now.Date,
                ImportJob = TimeSheetToken.ImportJob == "1",
                ImportBreak = !string.IsNullOrEmpty(TimeSheetToken.ImportMeal),
                ReadShift = TimeSheetToken.ReadShift == "1",
                TimePair = TimeSheetToken.RawTimePair == "1"
            };
            ImportManager importManager = new ImportManager(Credential, configure)
            {
                Config = configure
            };
            foreach (string empNo in selectedEmp)
            {
                importManager.Import(empNo);
            }
        }
        #endregion

        #region BindData

        /// <summary>
        /// Loads the layout, narrows it for a single employee, then either runs the full query or
        /// fetches one page. It merges extra data and sums into the table, computes totals last,
        /// and hands the table, layout and row and cell callbacks to the grid.
        /// </summary>
        private void BindData()
        {
            DateTime startDate = dpStartDate.Text.ToDateTimeNull() ?? DateTime.Now.Date;

            DateTime endDate = dpEndDate.Text.ToDateTimeNull() ?? DateTime.Now.Date;

            string status = ddlStatus.SelectedValue;

            // A reversed range only shows a prompt; the rest of the method still runs with the
            // dates as entered.
            if (dpEndDate.Text.ToDateTime() < dpStartDate.Text.ToDateTime())
            {
                MsgBox.Prompt(this, "Invalid date range.");
            }

            LayoutHandler layoutHandler = new LayoutHandler(Credential);
            DataTable dtLayout = layoutHandler.Get("", "", "", "timesheet", SignInToken.Role);
            // Builds a quoted, comma-separated list of layout field names. For example, EMP_NO and
            // DATE give the script var validColumns = [ 'EMP_NO', 'DATE' ];.
            string columns = "";
            if (dtLayout != null && dtLayout.Rows.Count > 0)
            {
                foreach (DataRow row in dtLayout.Rows)
                {

                    if (string.IsNullOrEmpty(columns))
                    {
                        columns = columns + "'" + row["FIELD_NAME"].ToString().Trim() + "'";
                    }
                    else
                    {
                        columns = columns + ", '" + row["FIELD_NAME"].ToString().Trim() + "'";
                    }
                }
            }

            Page.ClientScript.RegisterClientScriptBlock(GetType(), "RegisterValidColumns", "var validColumns = [ " + columns + " ];", true);

            // Layout rows with an EMP_FIELD value are variants meant for particular employees.
            EnumerableRowCollection<DataRow> rowCollection = dtLayout.AsEnumerable().Where(r => !string.IsNullOrEmpty(r.Field<string>("EMP_FIELD").ToTrim()));


            // With exactly one employee selected, that employee's value for the first row's
            // EMP_FIELD picks the matching layout rows. Single quotes are doubled for RowFilter,
            // so A'B becomes 'A''B'. If nothing matches, rows with a blank EMP_VALUE are used, and
            // if there are none either, the full layout stays.
            if (rowCollection.Any() && Employees.Count == 1)
            {
                string empField = rowCollection.ElementAt(0)["EMP_FIELD"].ToTrim();
                string empNo = Employees.ElementAt(0);
                Lorrerex.Solution.TimeSheet.Entities.EmpEntity emp = new Lorrerex.Solution.TimeSheet.Handlers.EmpHandler(Credential).GetEntity(empNo);
                string empValue = !string.IsNullOrEmpty(empField) && emp.EmpField.ContainsKey(empField) ? emp.EmpField[empField] : string.Empty;
                DataView dtView = dtLayout.AsDataView();
                dtView.RowFilter = string.Format("EMP_VALUE = '{0}'", (empValue ?? string.Empty).Replace("'", "''"));

                if (dtView.Count > 0)
                {
                    dtLayout = dtView.ToTable();
                }
                else
                {
                    dtView.RowFilter = "EMP_VALUE = '' or EMP_VALUE is null";
                    if (dtView.Count > 0)
                    {
                        dtLayout = dtView.ToTable();
                    }                    
                }
            }

                                    
            TimeSheetManager timeSheetManager = new TimeSheetManager(Credential);

            int pageSize = ((BaseCustomPager)custPager).PageSize;
            int pageIndex = ((BaseCustomPager)custPager).PageIndex;
            // The start index is 1-based: page index 0 gives 1, and page index 2 with page size 20
            // gives 41.
            int startIndex = pageIndex <= 0 ? 1 : pageIndex * pageSize + 1;

            bool requery = true;
            string condition = string.Empty;
            double conditionValue;
            // A condition is built only when field, operator and value are all set and the value
            // parses as an invariant-culture number. For example, OT_HRS with operator ">" and
            // value 1.5 gives "OT_HRS>1.5"; input that does not parse drops the condition
            // silently.
            if (!string.IsNullOrEmpty(ddlField.SelectedValue) && !string.IsNullOrEmpty(ddlOperator.SelectedValue) && !string.IsNullOrEmpty(txtValue.Text)
                && double.TryParse(txtValue.Text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out conditionValue))
            {
                condition = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", ddlField.SelectedValue, ddlOperator.SelectedValue, conditionValue);
            }

            // A full requery runs only when dates, employees, status or the hours condition differ from the last bind.
            // Otherwise the pager's Reset flag decides, so plain page changes fetch one page only.
            if (ViewState["StartDate"].ToDate() == startDate && ViewState["EndDate"].ToDate() == endDate && ViewState["Employees"].ToString() == SelectedEmployees && ViewState["Status"].ToString() == status && Convert.ToString(ViewState["Condition"]) == condition)
            {
                requery = ((BaseCustomPager)custPager).Reset;
            }

            DataTable dt;
            // A full requery fetches every matching row, lets the pager count them, then trims the
            // table to the page size. For example, 130 rows with a page size of 50 are cut down to
            // the first 50.
            if (requery)
            {
                dt = timeSheetManager.Get(startDate, endDate, SelectedEmployees, status, condition, RequestKeys["trans"] == "Approve");
                ((BaseCustomPager)custPager).Reset = true;
                ((BaseCustomPager)custPager).SetPager(dt);
                pageSize = ((BaseCustomPager)custPager).PageSize;

                while (dt.Rows.Count > pageSize)
                {
                    dt.Rows.RemoveAt(pageSize);
                }
            }
            else
            {
                // Without a requery, only the rows for the current page are fetched, starting at
                // startIndex.
                dt = timeSheetManager.Get(startDate, endDate, SelectedEmployees, status, condition, RequestKeys["trans"] == "Approve", pageSize, startIndex);
            }

            // These stored values are what the next bind compares against to decide whether a full
            // requery is needed.
            ViewState["StartDate"] = startDate;
            ViewState["EndDate"] = endDate;
            ViewState["Employees"] = SelectedEmployees;
            ViewState["Status"] = status;
            ViewState["Condition"] = condition;

            // The range is narrowed to the earliest and latest DATE in the fetched rows, so the
            // merges below cover only the dates shown; an empty result keeps the filter dates.
            startDate = dt.Rows.Count > 0 ? dt.AsEnumerable().Select(cols => cols.Field<DateTime>("DATE")).OrderBy(p => p.Ticks).FirstOrDefault() : startDate;
            endDate = dt.Rows.Count > 0 ? dt.AsEnumerable().Select(cols => cols.Field<DateTime>("DATE")).OrderByDescending(p => p.Ticks).FirstOrDefault() : endDate;

            // Approver names are filled in only when the layout has both the approver field and
            // its name field.
            if (dtLayout.Select("FIELD_NAME = 'APPROVED_BY'").Any() && dtLayout.Select("FIELD_NAME = '$APPROVED_BY_NAME'").Any())
            {
                timeSheetManager.GetApprovedByName(dt);
            }

            timeSheetManager.CreateSum(dt);

            if (TimeSheetToken.ImportJob == "1")
            {
                JobSheetHandler jobSheetHandler = new JobSheetHandler(Credential);
                jobSheetHandler.Merge(dt, SelectedEmployees, startDate, endDate);
            }

            // Overtime request hours are merged only when OtReq is set and the layout shows
            // $REQ_HRS.
            if (!String.IsNullOrEmpty(TimeSheetToken.OtReq))
            {
                if (dtLayout.Select("FIELD_NAME = '$REQ_HRS'").Any())
                {
                    OtReqHandler otHandler = new OtReqHandler(Credential);
                    otHandler.Merge(dt, SelectedEmployees, startDate, endDate);
                }
            }

            // Split-shift and weekly sums are read with the same status filter as the main query.
            if (TimeSheetToken.SplitShift == "1")
            {
                SumSheetManager sumSheetManager = new SumSheetManager(Credential);
                DataTable dtSumSheets = sumSheetManager.Get(startDate, endDate, SelectedEmployees, ddlStatus.SelectedValue);
                sumSheetManager.CreateSum(dt, dtSumSheets);
            }

            if (TimeSheetToken.WeeklyShift == "1")
            {
                WeeklySheetManager weeklySheetManager = new WeeklySheetManager(Credential);
                DataTable dtWeeklySheets = weeklySheetManager.Get(startDate, endDate, SelectedEmployees, ddlStatus.SelectedValue);
                weeklySheetManager.CreateSum(dt, dtWeeklySheets);
            }

            // Totals are computed after every merge and sum step above.
            timeSheetManager.CreateTotal(dt);

            // The query button's client ID is given to the grid as its postback trigger, matching
            // the __EVENTTARGET check in Page_Load.
            timesheetGrid.PostbackTriggerId = btnQuery.ClientID;
            timesheetGrid.Editable = true;
            timesheetGrid.DataSource = dt.DataSet;
            timesheetGrid.Layout = dtLayout;
            timesheetGrid.Access = SignInToken.Role;
            timesheetGrid.ColumnControlId = btnColumn.ClientID;
            timesheetGrid.HiddenColumnsContainer = hidColumns.ClientID;
            timesheetGrid.PopupWindowControlId = uiDialogInfo.ClientID;
            timesheetGrid.FrozenColumns = 0;
            // The grid calls these back for each row and each cell to apply the editability and
            // color rules.
            timesheetGrid.OnRowBinding += OnRowBinding;
            timesheetGrid.OnCellBinding += OnCellBinding;
        }

        #endregion

        #region GetFlows

        /// <summary>
        /// Caches the flow count per employee in ViewState on the first request; OnRowBinding reads
        /// it on every later bind without querying again.
        /// </summary>
        private void GetFlows()
        {
            Dictionary<string, string> flows = new TimeSheetManager(Credential).GetFlows();
            if (ViewState["Flows"] == null)
                ViewState.Add("Flows", flows);
            else
                ViewState["Flows"] = flows;
        }

        #endregion

        #region GetEditable

        /// <summary>
        /// Narrows cell editability by role, starting from what the row binding already allowed:
        /// EMP_REMARK is open to emp, entry and hr, SUP_REMARK to sup and hr, and DISABLE to hr
        /// only. A cell that is not already editable never becomes editable here.
        /// </summary>
        private void GetEditable(GridCellEventArgs e)
        {
            switch (e.Cell.Key.ToUpper())
            {
                case "ACTUAL_SHIFT":
                    e.Cell.Editable = (e.Cell.Editable == true) ? true : false;
                    break;
                case "EMP_REMARK":
                    e.Cell.Editable = (e.Cell.Editable == true) && (SignInToken.Role == "emp" || SignInToken.Role == "entry" || SignInToken.Role == "hr");
                    break;
                case "SUP_REMARK":
                    e.Cell.Editable = (e.Cell.Editable == true) && (SignInToken.Role == "sup" || SignInToken.Role == "hr");
                    break;
                case "BK_HRS":
                    e.Cell.Editable = (e.Cell.Editable == true) ? true : false;
                    break;
                case "DISABLE":
                    e.Cell.Editable = (e.Cell.Editable == true) && (SignInToken.Role == "hr");
                    break;
            }
        }

        #endregion

        #region GetColor

        /// <summary>
        /// Colors a cell by its upper-cased key. Keys containing _OT, _ALW or _DR are first folded
        /// into one group key, checked in that order, so NORMAL_OT becomes _OT. Only keys found in
        /// ShowColor get a color.
        /// </summary>
        private void GetColor(GridCellEventArgs e)
        {
            string key = e.Cell.Key.ToUpper();
            if (key.Contains("_OT"))
            {
                key = "_OT";
            }
            else if (key.Contains("_ALW"))
            {
                key = "_ALW";
            }
            else if (key.Contains("_DR"))
            {
                key = "_DR";
            }

            if (!TimeSheetToken.ShowColor.Contains(key))
                return;

            switch ((key))
            {
                case ("ODD"):
                    // Odd and leave cells are colored whenever they hold any non-blank text.
                    if (!string.IsNullOrEmpty(e.Cell.Value.ToTrim()))
                        e.Cell.ColorHex = Color.Odd;
                    break;
                case ("LV"):
                    if (!string.IsNullOrEmpty(e.Cell.Value.ToTrim()))
                        e.Cell.ColorHex = Color.Leave;
                    break;
                case ("BK_LT_HRS"):
                    // Hour-type cells are colored only for positive numbers; for example, an _OT
                    // cell holding 2 gets the overtime color, while 0 stays uncolored.
                    if (e.Cell.Value.ToDouble() > 0)
                        e.Cell.ColorHex = Color.BreakLate;
                    break;
                case ("LT_HRS"):
                    if (e.Cell.Value.ToDouble() > 0)
                        e.Cell.ColorHex = Color.Late;
                    break;
                case ("UT_HRS"):
                    if (e.Cell.Value.ToDouble() > 0)
                        e.Cell.ColorHex = Color.Undertime;
                    break;
                case ("_OT"):
                    if (e.Cell.Value.ToDouble() > 0)
                        e.Cell.ColorHex = Color.Overtime;
                    break;
                case ("_ALW"):
                    if (e.Cell.Value.ToDouble() > 0)
                        e.Cell.ColorHex = Color.Allowance;
                    break;
                case ("_DR"):
                    if (e.Cell.Value.ToDouble() > 0)
                        e.Cell.ColorHex = Color.DayRate;
                    break;
                // Job, activity and task cells are colored when their value starts with "!", the
                // same prefix that locks a row when LockDiscrepancy is on.
                case ("JOB_NO"):
                case ("ACTIVITY_NO"):
                case ("TASK_NO"):
                    if (e.Cell.Value.ToTrim().StartsWith("!"))
                        e.Cell.ColorHex = Color.Job;
                    break;
                case ("WDAY"):
                    // Weekday cells are colored only for the exact texts Fri, Sat and Sun; every
                    // other day keeps its default color.
                    string day = e.Cell.Value.ToTrim();
                    switch (day)
                    {
                        case "Fri":
                            e.Cell.ColorHex = Color.Fri;
                            break;
                        case "Sat":
                            e.Cell.ColorHex = Color.Sat;
                            break;
                        case "Sun":
                            e.Cell.ColorHex = Color.Sun;
                            break;
                    }
                    break;
            }
        }

        #endregion

        #endregion
    }
}
