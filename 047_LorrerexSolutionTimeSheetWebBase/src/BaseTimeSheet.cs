/*
 * Shows employee time-sheet rows in a grid for a chosen date range, status and optional numeric
 * field filter, and decides for each row and cell whether it can be edited and how it is colored.
 * Page_Init sets up the employee grouping filter and adds row-color CSS. On the first request
 * Page_Load fills the filters and approval flows; on a grouping, lookup or query postback it binds
 * again. BindData loads and enriches the table, hands it with its layout to timesheetGrid, and
 * attaches OnRowBinding and OnCellBinding. ViewState keeps the last filter values, used to tell a
 * new query from a page change, and the per-employee approval flows that row binding reads back.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared;
using Lorrerex.Solution.TimeSheet.Web.Base.Controls;
using Lorrerex.Solution.TimeSheet.Web.Base.Controls.Grid;
using Lorrerex.Solution.TimeSheet.Notify;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;
using System.Data;
using Lorrerex.Solution.TimeSheet.Entities;

#endregion





namespace Lorrerex.Solution.TimeSheet.Web.Base
{
    public class BaseTimeSheet : Core.BasePage
    {
        #region Controls

        /// <summary>
        /// The pickers hold day-first dd/MM/yyyy text set by InitControls. BindData, ImportData and
        /// the mail send parse it back; BindData and ImportData fall back to today when the text
        /// does not parse.
        /// </summary>
        protected Lorrerex.Web.Controls.BaseUiDatePicker dpStartDate;
        protected Lorrerex.Web.Controls.BaseUiDatePicker dpEndDate;
        protected Lorrerex.Web.Controls.BaseUiDialog uiDialogInfo;
        protected Lorrerex.Web.Controls.BaseUiDialog uiUpload;
        protected System.Web.UI.WebControls.Button btnQuery;
        protected System.Web.UI.WebControls.Button btnSendMail;
        protected System.Web.UI.WebControls.Button btnImport;
        protected System.Web.UI.WebControls.Button btnUpload;
        /// <summary>
        /// Its selected text goes to the managers unchanged. A change of status is one of the
        /// differences that make BindData run a full query and reset the pager.
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlStatus;
        /// <summary>
        /// Together with ddlOperator and txtValue this forms the optional filter statement. Field
        /// values come from FillDdlField; a blank first item means no filter.
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlField;
        protected System.Web.UI.WebControls.DropDownList ddlOperator;
        /// <summary>
        /// Offers 0 up to the configured FrozenColumn count. The chosen number becomes the grid's
        /// frozen column count.
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlFrozenColumns;
        /// <summary>
        /// Only its client ID is used: the grid receives it as the container for hidden columns.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hidColumns;
        protected System.Web.UI.WebControls.HiddenField hidCollapse;
        protected System.Web.UI.HtmlControls.HtmlGenericControl ulPanel;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divHrFunction;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divApprove;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divEmpRemark;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divSupRemark;
        /// <summary>
        /// Shown only when ShowBtnColumn is "1". Its client ID is passed to the grid as the column
        /// control.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputButton btnColumn;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnRecalculate;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnReset;
        protected System.Web.UI.WebControls.TextBox txtValue;
        protected System.Web.UI.WebControls.TextBox txtReason;
        protected TimeSheetGrid timesheetGrid;
        protected System.Web.UI.UserControl custPager;

        #endregion

        #region Property

        /// <summary>
        /// Token that controls if an employee is allowed to tick a checkbox.
        /// </summary>
        public bool EnabledTick
        {
            // True only for a supervisor when SupSelfEdit is "2" and SupSelfEditSelect is "1".
            // SupSelfEdit "2" first closes every supervisor row in OnRowBinding; this flag then
            // reopens them after the approval, lock date and stamp stages. The discrepancy lock
            // and the disable column rules still apply after it.
            get { return (TimeSheetToken.SupSelfEdit == "2") && (TimeSheetToken.SupSelfEditSelect == "1") && (SignInToken.Role == "sup"); }
        }
        /// <summary>
        /// 員工欄位控管
        /// </summary>
        public string EnableControlColumns
        {
            get
            {
                // Returns the column list only to an employee under SelfEdit "2"; every other case
                // gets an empty string. This pairs with OnRowBinding, which keeps such an
                // employee's rows editable only when this list is non-empty.
                if (!string.IsNullOrEmpty(TimeSheetToken.SelfEditColumns) && TimeSheetToken.SelfEdit == "2" && SignInToken.Role == "emp")
                {
                    return TimeSheetToken.SelfEditColumns;
                }
                return "";
            }
        }

        /// <summary>
        /// Returns the first grouping row client ID that contains tblMapGroup_0, or null when none
        /// does. ddlGrouping2 and ddlGrouping3 do the same with tblMapGroup_1 and tblMapGroup_2.
        /// </summary>
        protected string ddlGrouping1
        {
            get
            {
                foreach(string s in ddlGrouping.AllRowsClientID.ToArray())
                {
                    if(s.Contains("tblMapGroup_0")) { return s; }
                }
                return null;
            }
        }
        protected string ddlGrouping2
        {
            get
            {
                foreach (string s in ddlGrouping.AllRowsClientID.ToArray())
                {
                    if (s.Contains("tblMapGroup_1")) { return s; }
                }
                return null;
            }
        }
        protected string ddlGrouping3
        {
            get
            {
                foreach (string s in ddlGrouping.AllRowsClientID.ToArray())
                {
                    if (s.Contains("tblMapGroup_2")) { return s; }
                }
                return null;
            }
        }
        #endregion

        #region TimeSheetColor
        /// <summary>
        /// Get the ColorHex values.
        /// </summary>
        protected TimeSheetColor Color
        {
            // Each read builds a new TimeSheetColor, so GetColor gets a fresh instance every time
            // it reads a color.
            get { return new TimeSheetColor(); }
        }
        #endregion

        #region Event

        /// <summary>
        /// Runs before Page_Load on every request. That way the grouping control already has its
        /// employee source, settings and navigator handler when Page_Load checks whether the
        /// postback came from it.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            // Set Employees...
            var mgr = (Interfaces.IEmpManager)new Managers.EmpManager(Credential).LoadDll(this.TimeSheetToken);
            // The picker texts are turned into nullable dates that bound the employee source for
            // the grouping filter.
            ddlGrouping.EmpSource = mgr.GetDataFilterEmp(dpStartDate.Text.ToDateTimeNull(), dpEndDate.Text.ToDateTimeNull());//data source
            ddlGrouping.ModuleToken = TimeSheetToken;
            ddlGrouping.FlowType = "timesheet";
            ddlGrouping.MapFieldGroupingSetting = Handler.GetGrouping("timeSheet", "");
            ddlGrouping.EmpCodeCategory = "WGP";
            // Moving between employees in the grouping control binds the grid again through
            // EmpNavigatorClick.
            ddlGrouping.EmpNavigatorClick += new EventHandler(EmpNavigatorClick);
            GetEmpSearch(ddlGrouping,"timeSheet",true);

            // An empty token color falls back to lightgoldenrodyellow. Both colors go into the CSS
            // rules added to the page header below: bold, colored cells for rows with class
            // WeekRow or SumRow.
            string weekRow = !string.IsNullOrEmpty(TimeSheetToken.WeekRowColor) ? TimeSheetToken.WeekRowColor : "lightgoldenrodyellow";
            string sumRow = !string.IsNullOrEmpty(TimeSheetToken.SumRowColor) ? TimeSheetToken.SumRowColor : "lightgoldenrodyellow";
            var style = new System.Web.UI.LiteralControl();
            style.Text = @"<style type=""text/css"" rel=""stylesheet"">.WeekRow td
                        {
                            font-weight: bold !important;
                            background-color: " + weekRow + @";
                        }
                        .SumRow td
                        {
                            font-weight: bold !important;
                            background-color: " +  sumRow + @";
                        }
                        </style>
                        ";
            this.Page.Header.Controls.Add(style);
            
        }

        #region Page_Load
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {                
                // This order matters. InitControls sets the pickers and the blank ViewState filter
                // history that BindData compares against. FillDdlStatus and FillDdlFrozenColumns
                // supply values that BindData reads. GetFlows stores the flow map before rows are
                // bound.
                InitControls();
                FillDdlStatus();
                FillDdlField();
                FillDdlFrozenColumns();

                GetFlows();
                BindData();
            }
            else
            {
                //grouping postback
                if (ddlGrouping.IsPostBackGrouping())
                {
                    // A grouping change refreshes the employee lookup list before the grid is
                    // bound again below.
                    ddlGrouping.BindEmpLookUp();
                }
                // Binds only for a grouping postback, an employee lookup postback, or a postback
                // whose __EVENTTARGET is the query button's client ID; BindData sets that ID as
                // the grid's postback trigger. Import, paging and the navigator bind in their own
                // handlers.
                if (ddlGrouping.IsPostBackGrouping() || ddlGrouping.IsPostBackEmpLookUp() || Request.Params["__EVENTTARGET"] == btnQuery.ClientID)
                {
                    BindData();
                }

            }

        }
        #endregion

        #region OnRowBinding

        /// <summary>
        /// Handle the row binding of a grid.
        /// </summary>
        /// <param name="e"></param>
        private void OnRowBinding(GridRowEventArgs e)
        {
            // Decides editability for the whole row in stages, and each stage can override the
            // ones before it: role rules, approval status, lock date, hr stamp, EnabledTick, then
            // lock discrepancy. At the end, matching disable column rules close single cells.
            // PAY_PERIOD and PAY_CYCLE are read only when the row has those columns, otherwise
            // they are empty.
            bool isEditable;
            string empNo = e.Row.Cells["EMP_NO"].Value.ToTrim();
            string status = e.Row.Cells["STATUS"].Value.ToTrim();
            string payPeriod = e.Row.Cells.Any(c => c.Key == "PAY_PERIOD") ? e.Row.Cells["PAY_PERIOD"].Value.ToTrim() : string.Empty;
            string payCycle = e.Row.Cells.Any(c => c.Key == "PAY_CYCLE") ? e.Row.Cells["PAY_CYCLE"].Value.ToTrim() : string.Empty;
            string flow = string.Empty;
            // The flow map from GetFlows links an employee number to a flow code. If the map or
            // the employee is missing, flow stays empty.
            var flows = (Dictionary<string, string>)ViewState["Flows"];
            if (flows != null && flows.Keys.Contains(empNo)) { flow = flows[empNo].ToTrim(); }

            // For hr, sup and entry the self-edit codes work the same way. "1" allows only the
            // user's own rows, "2" allows no rows, "3" allows everyone else's rows, and any other
            // value allows all rows. For example, a supervisor with SupSelfEdit "3" looking at his
            // own row gets false.
            if (SignInToken.Role == "hr")
            {
                isEditable = true;
                if (TimeSheetToken.HrSelfEdit == "1" && empNo != SignInToken.UserId)
                {
                    isEditable = false;
                }
                else if (TimeSheetToken.HrSelfEdit == "2")
                {
                    isEditable = false;
                }
                else if (TimeSheetToken.HrSelfEdit == "3" && empNo == SignInToken.UserId)
                {
                    isEditable = false;
                }
            }
            else if (SignInToken.Role == "sup")
            {
                isEditable = true;
                if (TimeSheetToken.SupSelfEdit == "1" && empNo != SignInToken.UserId)
                {
                    isEditable = false;
                }
                else if (TimeSheetToken.SupSelfEdit == "2")
                {
                    isEditable = false;
                }
                else if (TimeSheetToken.SupSelfEdit == "3" && empNo == SignInToken.UserId)
                {
                    isEditable = false;
                }
            }
            else if (SignInToken.Role == "entry")
            {
                isEditable = true;
                if (TimeSheetToken.EntrySelfEdit == "1" && empNo != SignInToken.UserId)
                {
                    isEditable = false;
                }
                else if (TimeSheetToken.EntrySelfEdit == "2")
                {
                    isEditable = false;
                }
                else if (TimeSheetToken.EntrySelfEdit == "3" && empNo == SignInToken.UserId)
                {
                    isEditable = false;
                }
            }
            else if (SignInToken.Role == "viewer")
            {
                // A viewer starts as not editable. The later stages that set true apply only to hr
                // or to supervisors.
                isEditable = false;
            }
            else
            {
                // Every other role, emp included, can edit unless SelfEdit is "2" and no
                // SelfEditColumns are listed.
                isEditable = true;
                if (TimeSheetToken.SelfEdit == "2" && string.IsNullOrEmpty(TimeSheetToken.SelfEditColumns))
                {
                    isEditable = false;
                }
            }

            #region Check if it's approved

            //if state of approval is pending....do not fix yet.
            if (SignInToken.Role == "sup")
            {
                // For a supervisor, an approved status containing "(A)" closes the row at once.
                // Otherwise the digit in parentheses is compared with the employee's flow: flow
                // "1" closes at (2) to (4), flow "2" at (3) or (4), flow "3" at (4). For example,
                // "Approved (3)" closes the row under flow "2" but leaves it open under flow "3";
                // an empty or other flow leaves it open.
                if (status.Contains("Approved"))
                {
                    if (status.Contains("(A)"))
                    {
                        isEditable = false;
                    }
                    else
                    {
                        #region if approval flow is defined....
                        if (flow == "1")
                        {
                            if (status.Contains("(2)") || status.Contains("(3)") || status.Contains("(4)"))
                            {
                                isEditable = false;
                            }
                        }
                        if (flow == "2")
                        {
                            if (status.Contains("(3)") || status.Contains("(4)"))
                            {
                                isEditable = false;
                            }
                        }
                        if (flow == "3")
                        {
                            if (status.Contains("(4)"))
                            {
                                isEditable = false;
                            }
                        }
                        #endregion
                    }
                }
            }
            else if (SignInToken.Role == "entry")
            {
                // Entry users get the same checks, but here the status is matched on "(A" without
                // the closing parenthesis. Also, when the employee has no known flow, any approved
                // status closes the row. A flow code other than "", "1", "2" or "3" leaves it
                // open.
                if (status.Contains("Approved"))
                {
                    if (status.Contains("(A"))
                    {
                        isEditable = false;
                    }
                    else
                    {
                        #region if approval flow is defined....
                        if (flow == "1")
                        {
                            if (status.Contains("(2)") || status.Contains("(3)") || status.Contains("(4)"))
                            {
                                isEditable = false;
                            }
                        }
                        if (flow == "2")
                        {
                            if (status.Contains("(3)") || status.Contains("(4)"))
                            {
                                isEditable = false;
                            }
                        }
                        if (flow == "3")
                        {
                            if (status.Contains("(4)"))
                            {
                                isEditable = false;
                            }
                        }
                        else if (flow == "")
                        {
                            if (status.Contains("Approved"))
                            {
                                isEditable = false;
                            }
                        }
                        #endregion
                    }
                }
            }
            else if (SignInToken.Role == "emp")
            {
                //if it's already approved
                if (status.Contains("Approved"))
                {
                    // An employee loses editing on any approved row, whatever the flow.
                    isEditable = false;
                }
            }
            #endregion

            #region Check the lock date
            if (e.Row.Cells["DATE"] != null)
            {
                // CheckLockDate receives the decision so far, and its result replaces that
                // decision for this row's DATE.
                isEditable = Handler.CheckLockDate(e.Row.Cells["DATE"].Value.ToTrim(), isEditable);
            }
            #endregion

            #region Set isEditable when user is hr and has Stamp
            // An hr user with a Stamp configured gets editing back on any row that has both a
            // PAY_PERIOD and a PAY_CYCLE value. This overrides HrSelfEdit and the lock date stage.
            if (SignInToken.Role.Equals("hr") && !string.IsNullOrEmpty(TimeSheetToken.Stamp) && !string.IsNullOrEmpty(payPeriod) && !string.IsNullOrEmpty(payCycle) )
            {
                isEditable = true;
            }
            #endregion

            #region Set true when EnabledTick
            if (EnabledTick)
            {
                isEditable = true;
            }
            #endregion

            #region Lock discrepancy
            // With LockDiscrepancy "1", a JOB_NO starting with "!" closes the row even after
            // EnabledTick reopened it. GetColor marks the same "!" values with the job color.
            if (TimeSheetToken.LockDiscrepancy == "1" && e.Row.Cells["JOB_NO"] != null && e.Row.Cells["JOB_NO"].Value.ToTrim().StartsWith("!"))
            {
                isEditable = false;
            }
            #endregion

            #region disable column
            if (TimeSheetToken.DisableColumn != null)
            {
                // Each rule names a key column (Key), a comma list of trigger values (Description)
                // and a comma list of cells to lock (Field). For example, Key STATUS, Description
                // "Approved,Pending" and Field "IN_TIME,OUT_TIME" lock those two cells on rows
                // whose status is Pending. The key column is matched ignoring case, and a row
                // without it is skipped.
                foreach (var itm in TimeSheetToken.DisableColumn)
                {
                    var strDead = e.Row.Cells.Any(v => v.Key.ToUpper().ToTrim() == itm.Key.ToUpper().ToTrim()) ? e.Row.Cells[itm.Key.ToTrim()].Value.ToTrim() : string.Empty;
                    if (!string.IsNullOrEmpty(strDead) && itm.Description.Split(',').Contains(strDead))
                    {
                        foreach (var field in itm.Field.Split(','))
                        {
                            e.Row.Cells[field.ToTrim()].Editable = false;
                        }
                        
                    }
                }
            }


            #endregion
            // The row flag is set last, after every stage. The cell locks from the disable rules
            // above are stored on the cells, apart from this flag.
            e.Row.Editable = isEditable;
        }

        #endregion

        #region OnCellBinding

        /// <summary>
        /// Handle the cell bind of a grid.
        /// </summary>
        /// <param name="e"></param>
        private void OnCellBinding(GridCellEventArgs e)
        {
            // Color is applied first, then role-based cell editability, for each cell the grid
            // binds.
            GetColor(e);
            GetEditable(e);
        }

        #endregion

        #region Button Click

        #region btnQuery_Click
        /// <summary>
        /// grid's refresh event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnQuery_Click(object sender, EventArgs e)
        {
            // BindData itself decides whether this is a full query or a fetch of one page, by
            // comparing the filters with ViewState.
            BindData();
        }
        #endregion

        #region btnImport_Click
        protected void btnImport_Click(object sender, EventArgs e)
        {
            // The import runs first so that the binding that follows shows the imported data. When
            // no employee is selected the import does nothing, but the grid is still bound.
            ImportData();
            BindData();
        }
        #endregion

        #region custPager_PageChanged
        /// <summary>
        /// Pager's refresh event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void custPager_PageChanged(object sender, Lorrerex.Web.Controls.CustomPageChangeArgs e)
        {
            ((BaseCustomPager)custPager).PageSize = e.CurrentPageSize;
            // The new size is stored on the pager before binding, because BindData reads size and
            // index from the pager to find the first row to fetch.
            BindData();
        }
        #endregion

        #region Emp Navigator OnClick
        protected void EmpNavigatorClick(object sender, EventArgs e)
        {
            BindData();
        }
        #endregion

        #region btnSendMail_Click
        /// <summary>
        /// Sends one batch notification to each distinct level-1 supervisor of the selected
        /// employees. Each notification lists that supervisor's level-1 employees and the date
        /// range shown in the pickers.
        /// </summary>
        protected void btnSendMail_Click(object sender, EventArgs e)
        {
            var tmemgr = new Managers.TimeSheetManager(Credential);
            var mgr = new Notify.NotifyManager(Credential, tmemgr.TimeSheetToken);
            
            // Nothing is sent when no employees are selected.
            if (ddlGrouping.FilterItem.EmpSelectedValues == null) return;

            var Emps = ddlGrouping.FilterItem.EmpSelectedValues.ToArray();


            var apmgr = new ApprovalManager(Credential, TimeSheetToken);
            var item = new QueryItem();
            item.Employees = string.Join(",", Emps);
            item.Module = "TimeSheet";
            item.FlowType = "timesheet";
            // Approval rows for the comma-joined selected employees. The LEVEL and SUP_NO columns
            // are read below.
            var dtEmps = apmgr.Get(item);

            
            // Takes the distinct level-1 supervisor numbers. For example, rows (E1,S1), (E2,S1)
            // and (E3,S2) give S1 and S2; S1 is then told about E1 and E2, and S2 about E3.
            IEnumerable<string> newSups =
                (from x in dtEmps.AsEnumerable().ToList() where x.Field<int>("LEVEL") == 1 select x.Field<string>("SUP_NO").ToTrim()).Distinct();

            try
            {
                foreach(var no in newSups)
                {
                    // Blank supervisor numbers are skipped, so their employees get no
                    // notification.
                    if (!string.IsNullOrEmpty(no))
                    {
                        List<string> lemp = (from x in dtEmps.AsEnumerable() where x.Field<int>("LEVEL") == 1 && x.Field<string>("SUP_NO").ToTrim() == no.ToTrim() select x.Field<string>("EMP_NO").ToTrim()).Distinct().ToList();

                        List<TimeSheetItem> destination = new List<TimeSheetItem>();
                        destination.Add(new TimeSheetItem()
                        {
                            Approver = new Lorrerex.Solution.Shared.Managers.Approval.Approver() { EmpNo = no.ToTrim() },
                            Employees = string.Join(",", lemp),
                            StartDate = dpStartDate.Text.ToDateTimeNull(),
                            EndDate = dpEndDate.Text.ToDateTimeNull()
                        });

                        // Makes one call per supervisor, each with a one-item destination list.
                        mgr.BatchNotify(destination, "Send");
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #endregion

        #endregion

        #region Private Methods

        #region Init Conrols
        /// <summary>
        /// Initialize controls... set filter's data.
        /// </summary>
        private void InitControls()
        {
            {
                // Blank values start the filter history that BindData compares against. Statement
                // is not set here; Convert.ToString turns its missing entry into an empty string
                // there.
                ViewState["Employees"] = "";
                ViewState["StartDate"] = "";
                ViewState["EndDate"] = "";
                ViewState["Status"] = "";

                // Set Default start date and End date.
                var y = SignInToken.Year.ToInt();
                var m = SignInToken.Month.ToInt();
                // By default the range is the whole sign-in month, from its 1st to the last day
                // that DateUtil returns for it.
                var date = new DateTime(y, m, 1);

                var startdate = RequestKeys["startdate"];
                var enddate = RequestKeys["enddate"];
                var period = RequestKeys["period"];

                // Each end of the range is chosen in this order: the startdate or enddate query
                // key, then DateFrom or DateTo, then the sign-in month.
                DateTime trueStartDate = string.IsNullOrEmpty(startdate) ? (DateFrom.HasValue ? DateFrom.Value : date) : startdate.ToDateTime();
                DateTime trueEndDate = string.IsNullOrEmpty(enddate) ? (DateTo.HasValue ? DateTo.Value : DateUtil.GetMonthLastDate(date)) : enddate.ToDateTime();

                // A period key overrides all of that with one whole month. Its first four
                // characters are read as the year and the next two as the month.
                if (!string.IsNullOrEmpty(period))
                {
                    y = period.Substring(0, 4).ToInt();
                    m = period.Substring(4, 2).ToInt();
                    trueStartDate = new DateTime(y, m, 1);
                    trueEndDate = DateUtil.GetMonthLastDate(trueStartDate);
                }

                dpStartDate.Text = trueStartDate.ToString("dd/MM/yyyy");
                dpEndDate.Text = trueEndDate.ToString("dd/MM/yyyy");

                #region Set visibility controls...
                // hr sees the HR functions and approval, sup sees approval, and entry sees the
                // mail button only when EntryEmailBtn is "1". Viewer and emp get a read-only grid
                // here, but BindData later sets Editable again from the role.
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
                    btnSendMail.Visible = TimeSheetToken.EntryEmailBtn == "1";
                }
                else if (SignInToken.Role == "viewer" || SignInToken.Role == "emp")
                {
                    timesheetGrid.Editable = false;
                }

                // HidApprove, ShowBtnUpload, UpdateRemark and ShowBtnRecalculate are tested with
                // Contains on the role name, so each acts as a list of roles.
                if (TimeSheetToken.HidApprove.Contains(SignInToken.Role))
                {
                    divApprove.Visible = false;
                }

                if (TimeSheetToken.ShowBtnColumn == "1")
                {
                    btnColumn.Visible = true;
                }

                if (TimeSheetToken.ShowBtnImport == "1")
                {
                    btnImport.Visible = true;
                }

                if (TimeSheetToken.ShowBtnUpload.Contains(SignInToken.Role))
                {
                    btnUpload.Visible = true;
                }

                if (TimeSheetToken.ShowBtnReset == "1")
                {
                    btnReset.Visible = true;
                }
                // A remark box is shown only to roles that GetEditable lets write that remark and
                // that UpdateRemark names. For example, UpdateRemark "emp,sup" shows the employee
                // remark to emp and the supervisor remark to sup, and hides both from hr.
                if (!string.IsNullOrEmpty(TimeSheetToken.UpdateRemark))
                {
                    if (SignInToken.Role == "hr" || SignInToken.Role == "entry" || SignInToken.Role == "emp")
                    {
                        divEmpRemark.Visible = TimeSheetToken.UpdateRemark.Contains(SignInToken.Role);
                    }
                    if (SignInToken.Role == "hr" || SignInToken.Role == "sup")
                    {
                        divSupRemark.Visible = TimeSheetToken.UpdateRemark.Contains(SignInToken.Role);
                    }
                }

                if (TimeSheetToken.ShowBtnRecalculate.Contains(SignInToken.Role))
                {
                    btnRecalculate.Visible = true;
                }
                #endregion


                // Set status...
                if (RequestKeys["empno"] == "all" || RequestKeys["trans"] == "Approve")
                {
                    if (ddlGrouping.BaseEmployeeMultiSelect.Items.Count > 0)
                    {
                        for (int i = 0; i < ddlGrouping.BaseEmployeeMultiSelect.Items.Count; i++)
                            ddlGrouping.BaseEmployeeMultiSelect.Items[i].Selected = true;
                    }
                }
            }
        }
        #endregion

        #region Fill DdlStatus
        /// <summary>
        /// Filling statuses to ddlStatus control.
        /// </summary>
        private void FillDdlStatus()
        {
            // A configured StatusFilter list replaces the five defaults only when StatusFilterPage
            // mentions timeSheet. Items are trimmed, so "All, Pending" gives All and Pending.
            if (!string.IsNullOrEmpty(TimeSheetToken.StatusFilter) && TimeSheetToken.StatusFilterPage.Contains("timeSheet"))
            {
                foreach (string str in TimeSheetToken.StatusFilter.Split(','))
                    ddlStatus.Items.Add(str.ToTrim());
            }
            else
            {
                ddlStatus.Items.Add("All");
                ddlStatus.Items.Add("Blank");
                ddlStatus.Items.Add("Pending");
                ddlStatus.Items.Add("Approved");
                ddlStatus.Items.Add("Rejected");
            }

            // A status query key preselects that value. trans=Approve is checked after it, so
            // Pending wins.
            if (RequestKeys["status"] != null && !string.IsNullOrEmpty(RequestKeys["status"]))
            {
                ddlStatus.SelectedValue = RequestKeys["status"];
            }
            if (RequestKeys["trans"] == "Approve")
            {
                ddlStatus.SelectedValue = "Pending";
            }

        }
        #endregion

        #region FillDdlField
        /// <summary>
        /// Filling dll field.
        /// </summary>
        protected void FillDdlField()
        {
            // Lists only visible layout fields whose name contains _HRS or starts with "_", and
            // never a name starting with "$". For example, OT_HRS and _ALW qualify, but $REQ_HRS
            // and WDAY do not. Items show DisplayName and carry FieldName, which becomes the start
            // of the filter statement.
            var entities = new Lorrerex.Solution.Shared.Handlers.LayoutHandler(Credential).GetEntities(string.Empty, string.Empty, string.Empty, "timesheet", SignInToken.Role, "");
            ddlField.Items.Clear();
            ddlField.Items.Add(string.Empty);

            foreach (var entity in entities)
            {
                if (entity.Visible == "1")
                {
                    if (entity.FieldName.Contains("_HRS") || entity.FieldName.StartsWith("_"))
                    {
                        if (!entity.FieldName.StartsWith("$"))
                        {
                            var item = new System.Web.UI.WebControls.ListItem(entity.DisplayName, entity.FieldName);
                            ddlField.Items.Add(item);
                        }
                    }
                }
            }
        }
        #endregion

        #region FillDdlFrozenColumns
        private void FillDdlFrozenColumns()
        {
            // The bound is inclusive: FrozenColumn "3" gives 0, 1, 2 and 3, and "0" gives only 0.
            for (int i = 0; i <= TimeSheetToken.FrozenColumn.ToInt(); i++)
            {
                ddlFrozenColumns.Items.Add(i.ToString());
            }
        }
        #endregion

        #region ImportData

        /// <summary>
        /// Import data from t_MIS_WorkImport.
        /// </summary>
        private void ImportData()
        {
            // Returns without importing when nothing is selected. A date that does not parse
            // becomes today, so two empty pickers import a single day.
            if (ddlGrouping.FilterItem.EmpSelectedValues == null) return;

            string[] Emps = ddlGrouping.FilterItem.EmpSelectedValues.ToArray();

            DateTime startDate = dpStartDate.Text.ToDateTimeNull() ?? DateTime.Now.Date;
            DateTime endDate = dpEndDate.Text.ToDateTimeNull() ?? DateTime.Now.Date;

            var manager = new ImportManager(Credential);
            manager.Import(Emps, startDate, endDate);
        }
        #endregion

        #region BindData

        /// <summary>
        /// Get data and bind to grid.
        /// </summary>
        private void BindData()
        {
            #region Get start and end date...
            DateTime startDate = dpStartDate.Text.ToDateTimeNull() ?? DateTime.Now.Date;
            DateTime endDate = dpEndDate.Text.ToDateTimeNull() ?? DateTime.Now.Date;
            #endregion

            #region Get status...
            string Status = ddlStatus.SelectedValue;
            #endregion

            if (dpEndDate.Text.ToDateTime() < dpStartDate.Text.ToDateTime())
            {
                MsgBox.Prompt(this, "Invalid date range.");
            }

            #region Get the table layout...
            var layoutTable = GetLayout();
            #endregion

            #region Create a new instance...
            var manager = new TimeSheetManager(Credential);
            #endregion

            #region Handle paging...
            // Grid's paging...
            var pageSize = ((BaseCustomPager)custPager).PageSize;
            var pageIndex = ((BaseCustomPager)custPager).PageIndex;
            // begin is the 1-based number of the page's first row: index 0 gives 1, and index 2
            // with size 20 gives 41.
            var begin = pageIndex <= 0 ? 1 : pageIndex * pageSize + 1;
            // reset means a full query that also sets up the pager again. It stays true unless
            // every filter matches the last binding.
            var reset = true;
            #endregion

            #region Get statement string...

            string statement = string.Empty;
            double amount = 0;
            // A value that is not a number stops the binding with a prompt, before any query. An
            // empty value passes and simply adds no filter.
            if (!string.IsNullOrEmpty(txtValue.Text) && !double.TryParse(txtValue.Text, out amount))
            {
                MsgBox.Prompt(this, "Invalid value.");
                return;
            }


            if (!string.IsNullOrEmpty(ddlField.SelectedValue) && !string.IsNullOrEmpty(ddlOperator.SelectedValue) && !string.IsNullOrEmpty(txtValue.Text))
            {
                // Field, operator and value are joined without spaces. For example, OT_HRS, > and
                // 2 give "OT_HRS>2"; the value was checked above to be numeric.
                statement = string.Format("{0}{1}{2}", ddlField.SelectedValue, ddlOperator.SelectedValue, txtValue.Text);
            }
            #endregion

            #region Check if parameters are changed...
            // When dates, employees, status and statement all match the previous binding, the
            // pager's own Reset flag decides. So a page change fetches just that page instead of
            // running the full query again.
            if (ViewState["StartDate"].ToDate() == startDate && ViewState["EndDate"].ToDate() == endDate
                && ViewState["Employees"].ToString() == SelectedEmployees && ViewState["Status"].ToString() == Status && Convert.ToString(ViewState["Statement"]) == statement)
            {
                reset = ((BaseCustomPager)custPager).Reset;
            }
            #endregion

            #region Get table's data...
            DataTable dt;
            if (reset)
            {
                // A full query sets up the pager from the whole result, reads the page size again,
                // and drops every row after the first page. For example, 130 rows with size 50
                // leave rows 0 to 49.
                dt = manager.Get(startDate, endDate, SelectedEmployees, Status, statement);
                ((BaseCustomPager)custPager).Reset = true;
                ((BaseCustomPager)custPager).SetPager(dt, null, null);

                pageSize = ((BaseCustomPager)custPager).PageSize;
                while (dt.Rows.Count > pageSize)
                {
                    dt.Rows.RemoveAt(pageSize);
                }
            }
            else
            {
                // Otherwise only pageSize rows starting at row begin are fetched, with a flag that
                // is true when trans is Approve.
                dt = manager.Get(startDate, endDate, SelectedEmployees, Status, statement, RequestKeys["trans"] == "Approve", pageSize, begin);
            }
            #endregion

            #region Tune the table...
            // The filters are stored only after the query succeeds, ready for the next comparison.
            ViewState["StartDate"] = startDate;
            ViewState["EndDate"] = endDate;
            ViewState["Employees"] = SelectedEmployees;
            ViewState["Status"] = Status;
            ViewState["Statement"] = statement;

            // The range is narrowed to the earliest and latest DATE actually returned, so the
            // merges below cover only the dates in this table. With no rows, the picker range
            // stays.
            startDate = dt.Rows.Count > 0
                            ? dt.AsEnumerable().Select(cols => cols.Field<DateTime>("DATE")).OrderBy(p => p.Ticks).FirstOrDefault()
                            : startDate;
            endDate = dt.Rows.Count > 0
                          ? dt.AsEnumerable().Select(cols => cols.Field<DateTime>("DATE")).OrderByDescending(p => p.Ticks).FirstOrDefault()
                          : endDate;

            // Approver names are filled in only when the layout has both APPROVED_BY and
            // $APPROVED_BY_NAME.
            if (layoutTable.Select("FIELD_NAME = 'APPROVED_BY'").Any() && layoutTable.Select("FIELD_NAME = '$APPROVED_BY_NAME'").Any())
            {
                manager.GetApprovedByName(dt);
            }
            // Journal data is loaded only when $TEMPERATURE or $OTHER_TIMINGS is a visible layout
            // field.
            if (layoutTable.Select("FIELD_NAME = '$TEMPERATURE' AND VISIBLE='1'").Any() || layoutTable.Select("FIELD_NAME = '$OTHER_TIMINGS' AND VISIBLE='1'").Any())
            {
                manager.GetJournal(dt, startDate, endDate, SelectedEmployees);
            }

            manager.CreateSum(dt);

            // Each token flag set to "1" merges one more source into the same table, for the
            // selected employees and the narrowed range. CreateSum runs before these merges and
            // CreateTotal after them.
            if (TimeSheetToken.ImportJob == "1")
            {
                var mgr = new JobSheetHandler(Credential);
                mgr.Merge(dt, SelectedEmployees, startDate, endDate);
            }
            // Show EmpProsEntity into TimeSheet Session 
            if (TimeSheetToken.Career == "1")
            {
                new Handlers.EmpProsHandler(Credential).Merge(dt, SelectedEmployees, startDate, endDate, "timesheet");
            }
            
            if (!string.IsNullOrEmpty(TimeSheetToken.OtReq) && layoutTable.Select("FIELD_NAME = '$REQ_HRS'").Any())
            {
                new OtReqHandler(Credential).Merge(dt, SelectedEmployees, startDate, endDate);
            }

            if (TimeSheetToken.SplitShift == "1")
            {
                var sumMgr = new SumSheetManager(Credential);
                // The split shift and weekly sums use the status filter but not the field
                // statement.
                DataTable sum = sumMgr.Get(startDate, endDate, SelectedEmployees, ddlStatus.SelectedValue);
                sumMgr.CreateSum(dt, sum);
            }

            if (TimeSheetToken.WeeklyShift == "1")
            {
                var wsMgr = new WeeklySheetManager(Credential);
                DataTable sum = wsMgr.Get(startDate, endDate, SelectedEmployees, ddlStatus.SelectedValue);
                wsMgr.CreateSum(dt, sum);
            }

            manager.CreateTotal(dt);
            // Each remark is trimmed, lowercased, and stripped of the words html and script and of
            // the <, > and / characters. For example, "<b>OK</b>" becomes "bokb".
            foreach (DataRow dr in dt.Rows)
            {
                if (dt.Columns.Contains("EMP_REMARK"))
                {
                    dr["EMP_REMARK"] = dr["EMP_REMARK"].ToTrim().ToLower()
                    .Replace("html", "").Replace("script", "")
                    .Replace("<", "").Replace(">", "").Replace("/", "");
                }
                if (dt.Columns.Contains("SUP_REMARK"))
                {
                    dr["SUP_REMARK"] = dr["SUP_REMARK"].ToTrim().ToLower()
                     .Replace("html", "").Replace("script", "")
                     .Replace("<", "").Replace(">", "").Replace("/", "");
                }
            }
            #endregion

            #region Setting up the datasource...
            // The grid posts back with the query button's client ID as target, which Page_Load
            // recognises through __EVENTTARGET.
            timesheetGrid.PostbackTriggerId = btnQuery.ClientID;
            // A viewer's grid stays read-only (as InitControls set it); an employee edits his rows as OnRowBinding allows.
            timesheetGrid.Editable = SignInToken.Role != "viewer";
            timesheetGrid.DataSource = dt.DataSet;
            timesheetGrid.Layout = layoutTable;
            timesheetGrid.Access = SignInToken.Role;
            timesheetGrid.UserId = SignInToken.LoginId;
            timesheetGrid.ColumnControlId = btnColumn.ClientID;
            timesheetGrid.HiddenColumnsContainer = hidColumns.ClientID;
            timesheetGrid.PopupWindowControlId = uiDialogInfo.ClientID;
            // The frozen column count comes from the drop-down filled with 0 up to FrozenColumn.
            timesheetGrid.FrozenColumns = Convert.ToInt16(ddlFrozenColumns.SelectedValue);
            // Adding rows in the footer is allowed when ShowBtnAdd is "1" or "2"; editing in the
            // footer is always off.
            timesheetGrid.FooterInsert = (TimeSheetToken.ShowBtnAdd == "1") || (TimeSheetToken.ShowBtnAdd == "2");
            timesheetGrid.FooterEdit = false;
            // The grid reports each row to OnRowBinding and each cell to OnCellBinding, where
            // editability and colors are decided.
            timesheetGrid.OnRowBinding += new BaseGrid.RowBindingHandler(OnRowBinding);
            timesheetGrid.OnCellBinding += new BaseGrid.CellBindingHandler(OnCellBinding);
            #endregion
        }
        #endregion

        #region GetLayout
        /// <summary>
        /// Get layout datatable from table t_MIS_User_Layout_Rel
        /// </summary>
        /// <returns>DataTable of layout</returns>
         private DataTable GetLayout()
        {
            Lorrerex.Solution.Shared.Handlers.LayoutHandler handler = new Lorrerex.Solution.Shared.Handlers.LayoutHandler(Credential);
            // Layout rows can be tied to an employee attribute through EMP_FIELD and EMP_VALUE.
            // With exactly one selected employee, the rows whose EMP_VALUE equals that employee's
            // value for the first EMP_FIELD are used. If none match, rows with a blank EMP_VALUE
            // are used, and if there are none of those either, the whole layout. For example,
            // EMP_FIELD DEPT with the employee's DEPT "A" picks the rows whose EMP_VALUE is A.
            var model = handler.Get(string.Empty, string.Empty, string.Empty, "timesheet", SignInToken.Role);

            var dv = model.AsDataView();
            var designData = model.AsEnumerable().Where(e => !string.IsNullOrEmpty(e.Field<string>("EMP_FIELD").ToTrim()));
            if (designData.Any())
            {
                if (Employees.Count == 1)
                {
                    var key = designData.ElementAt(0)["EMP_FIELD"].ToTrim();
                    var no = Employees.ElementAt(0);
                    var emp = new Handlers.EmpHandler(Credential).GetEntity(no);
                    var value = (!string.IsNullOrEmpty(key) && emp.EmpField.ContainsKey(key)) ? emp.EmpField[key] : string.Empty;
                    // Single quotes are doubled for the DataView filter, so the value A'B is
                    // written as 'A''B'.
                    dv.RowFilter = string.Format("EMP_VALUE = '{0}'", (value ?? string.Empty).Replace("'", "''"));
                    if (dv.Count > 0)
                    {
                        return dv.ToTable();
                    }
                }
                dv.RowFilter = "EMP_VALUE = '' or EMP_VALUE is null";
                if (dv.Count > 0)
                {
                    return dv.ToTable();
                }
            }
            return model;
        }
        #endregion

        #region GetFlows
        private void GetFlows()
        {
            var mgr = new TimeSheetManager(Credential);
            var flows = mgr.GetFlows();
            // Replaces any earlier map. Because the map lives in ViewState, OnRowBinding can read
            // it on later postbacks without calling GetFlows again.
            if (ViewState["Flows"] == null) { ViewState.Add("Flows", flows); }
            else { ViewState["Flows"] = flows; }
        }
        #endregion

        #region GetEditable
        /// <summary>
        /// Control to edit field.
        /// </summary>
        /// <param name="e">Row Binding e</param>
        private void GetEditable(GridCellEventArgs e)
        {
            string key = e.Cell.Key.ToUpper();            

            // Editability is only ever narrowed here: a cell that is already closed stays closed.
            // EMP_REMARK stays open for emp, entry and hr, SUP_REMARK for sup and hr, and DISABLE
            // for hr only. ACTUAL_SHIFT, BK_HRS and every other key keep their current value.
            switch (key)
            {
                case "ACTUAL_SHIFT":
                break;
                case "EMP_REMARK":
                    e.Cell.Editable = e.Cell.Editable && (SignInToken.Role == "emp" || SignInToken.Role == "entry" || SignInToken.Role == "hr");
                    break;
                case "SUP_REMARK":
                    e.Cell.Editable = e.Cell.Editable && (SignInToken.Role == "sup" || SignInToken.Role == "hr");
                    break;
                case "BK_HRS":
                    e.Cell.Editable = e.Cell.Editable;
                    break;
                case "DISABLE":
                    e.Cell.Editable = e.Cell.Editable && SignInToken.Role == "hr";
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region GetColor
        /// <summary>
        /// Control field's color.
        /// </summary>
        /// <param name="e">Cell's Binding e</param>
        private void GetColor(GridCellEventArgs e)
        {

            string key = e.Cell.Key.ToUpper();
            #region Matching all the parameter with cell names. I use 4 parameters stroted in table.
            {
                // Any key containing _OT, _ALW or _DR, checked in that order, or BK_LT_HRS is
                // reduced to that group name before matching. For example, NORMAL_OT_HRS becomes
                // _OT. Any other key keeps its uppercased name.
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
                else if (key.Contains("BK_LT_HRS"))
                {
                    key = "BK_LT_HRS";
                }
            }
            #endregion

            #region Set the colors if the parameter exists.
            // Only keys that ShowColor contains get colored.
            if (!TimeSheetToken.ShowColor.Contains(key))
            {
                return;
            }
            else
            {
                // Hour groups are colored only for positive values, an allowance for any non-zero
                // value including a negative one, and LV and ODD for any text that is not blank.
                switch (key)
                {
                    case "BK_LT_HRS":
                        if (e.Cell.Value.ToDouble() > 0)
                        {
                            e.Cell.ColorHex = Color.BreakLate;
                        }
                        break;
                    case "LT_HRS":
                        if (e.Cell.Value.ToDouble() > 0)
                        {
                            e.Cell.ColorHex = Color.Late;
                        }
                        break;
                    case "LV":
                        if (!string.IsNullOrEmpty(e.Cell.Value.ToTrim()))
                        {
                            e.Cell.ColorHex = Color.Leave;
                        }
                        break;
                    case "ODD":
                        if (!string.IsNullOrEmpty(e.Cell.Value.ToTrim()))
                        {
                            e.Cell.ColorHex = Color.Odd;
                        }
                        break;
                    case "UT_HRS":
                        if (e.Cell.Value.ToDouble() > 0)
                        {
                            e.Cell.ColorHex = Color.Undertime;
                        }
                        break;
                    case "WDAY":
                        // Only the weekday texts Fri, Sat and Sun get a color.
                        string wkText = e.Cell.Value.ToTrim();
                        switch (wkText)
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
                            default:
                                break;
                        }
                        break;
                    case "_OT":
                        if (e.Cell.Value.ToDouble() > 0)
                        {
                            e.Cell.ColorHex = Color.Overtime;
                        }
                        break;
                    case "_ALW":
                        if (e.Cell.Value.ToDouble() != 0)
                        {
                            e.Cell.ColorHex = Color.Allowance;
                        }
                        break;
                    case "_DR":
                        if (e.Cell.Value.ToDouble() > 0)
                        {
                            e.Cell.ColorHex = Color.DayRate;
                        }
                        break;
                    case "JOB_NO":
                    case "TASK_NO":
                    case "ACTIVITY_NO":
                        // Job, task and activity codes starting with "!" get the job color.
                        // OnRowBinding uses the same marker on JOB_NO for the discrepancy lock.
                        if (e.Cell.Value.ToTrim().StartsWith("!"))
                        {
                            e.Cell.ColorHex = Color.Job;
                        }
                        break;
                }
            }
            #endregion
        }
        #endregion

        #endregion
    }
}
