/*
 * Renders a month of staff leave as an HTML calendar, and can also send the same month as a
 * spreadsheet download laid out week by week. Page_Load runs its setup block only on the first
 * request: it applies ELeaveSession switches to the page and fills the year list. OnPreRender then
 * calls GetCustomDays, which runs CreateCustomDays: this picks the year and month, gets two SQL
 * statements from GetCalSqlQuery (one listing the employees in scope, one listing their leave rows
 * for the month), and merges leave, public-holiday and off-day rows into one HTML cell per day.
 * The three bLoadDDL flags carry the first-request decision from Page_Load into the dropdown
 * filling done in CreateCustomDays, and OnPreRender clears them afterwards. btnExportToExcel_Click
 * calls GetCalSqlQuery again and streams the month as a seven-column week grid.
 */
#region Using Directives
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;

using System.Data.OleDb;
using System.Drawing;
using System.Web.UI.HtmlControls;
using Infragistics.WebUI.WebSchedule;
using Lorrerex.eSolution.Adapter;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.eSolution.eLeave;
using Lorrerex.eSolution.Class;

#endregion
namespace Lorrerex.eSolution.eLeave
{
    public partial class LeaveCalendar : ELeaveBasePage
    {

        /// <summary>
        /// Label for the scope of the current query, such as "(By Section)" or "(By Query: code)".
        /// GetCalSqlQuery sets it in whichever branch builds the final SQL, so a later branch
        /// overwrites the text an earlier one set.
        /// </summary>
        string sQueryText = string.Empty;
        string sCalDivStyle = "";
        /// <summary>
        /// Style text for the calendar container, exposed publicly for the page markup. Only the
        /// first-request branch of Page_Load assigns it, copying ELeaveSession.CalDivStyle when
        /// that value is not empty; otherwise the value stays at its empty default.
        /// </summary>
        public string CalDivStyle
        {
            get
            {
                return sCalDivStyle;
            }
            set
            {
                sCalDivStyle = value;
            }
        }
        /// <summary>
        /// Helper adapters created once per page instance. adpQuery turns a saved query code into a
        /// fragment that GetCalSqlQuery splices into a WHERE clause. adpLeave reads the period rows
        /// and fills and sorts the dropdowns.
        /// </summary>
        QueryAdapter adpQuery = new QueryAdapter();
        LeaveAdapter adpLeave = new LeaveAdapter();
        CodeAdapter adpCode = new CodeAdapter();

        /// <summary>
        /// Set in Page_Load on the first request only, read by CreateCustomDays and GetCalSqlQuery
        /// during OnPreRender, and cleared at the end of OnPreRender. On postbacks they keep their
        /// false initial values, so the department, section and employee lists are not rebuilt and
        /// are not used to limit the head count.
        /// </summary>
        bool bLoadDDLDepartment = false;
        bool bLoadDDLSection = false;
        bool bLoadDDLEmployee = false;

        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ID = "go";
        }
        #endregion

        /// <summary>
        /// Sets up the page for the first visit, then resets the employee list. The large block
        /// reads ELeaveSession switches that are compared as text ("1", "2", "now"). Those switches
        /// decide which controls are visible and which defaults are used, and the block fills the
        /// year list from the period table. No calendar data is loaded here; that happens later in
        /// OnPreRender on every request that reaches rendering.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Legend captions come from session text so that they match the wording used
                // elsewhere in the module.
                lblPending.Text = "Leave " + ELeaveSession.PendingText;
                lblRecommended.Text = "Leave " + ELeaveSession.RecommendText;

                // Falls back to pink when no pending colour is configured. CreateCustomDays uses
                // the same rule when it shades pending entries, so the legend and the day cells
                // agree.
                if (ELeaveSession.CalPendColor != "")
                    tdPendingColor.Style.Add("background-color", ELeaveSession.CalPendColor);
                else
                    tdPendingColor.Style.Add("background-color", "pink");

                // Forces the employee access level for this session. GetCalSqlQuery then takes its
                // "emp" branch, and OnPreRender's check for "sup" no longer shows the
                // indirect-view dropdown.
                if (ELeaveSession.EmpSupCal == "1")
                    Lorrerex.WebUtil.LoginSession.ELeaveAccess = "emp";

                if (ELeaveSession.CalExcel == "1")
                    btnExportToExcel.Visible = true;

                if (ELeaveSession.CalShowLegend == "1")
                {
                    tdRecommendedColor.Visible = true;
                    tdRecommendedText.Visible = true;
                }

                // Only hides the year list. It is still filled below, and CreateCustomDays still
                // reads and sets its selected value.
                if (ELeaveSession.HidCalYear == "1")
                {
                    ddlYear.Visible = false;
                }

                if (ELeaveSession.CalShowDDLEmp == "1")
                    ddlEmployee.Visible = true;

                // Values "1" and "2" both show the department filter. CreateCustomDays later uses
                // the value to decide whether the empty top entry is labelled "All Department"
                // ("2") or left blank ("1").
                if (ELeaveSession.CalShowDDLDep == "1" || ELeaveSession.CalShowDDLDep == "2")
                {
                    bLoadDDLDepartment = true;
                    ddlDepartment.Visible = true;
                    lblDept.Visible = true;
                }

                // Same pattern as the department filter: "2" gives the empty top entry the caption
                // "All Section", and "1" leaves it blank.
                if (ELeaveSession.CalShowDDLSec == "1" || ELeaveSession.CalShowDDLSec == "2")
                {
                    bLoadDDLSection = true;
                    ddlSection.Visible = true;
                    lblSection.Visible = true;
                }

                if (!string.IsNullOrEmpty(ELeaveSession.CalDivStyle))
                    CalDivStyle = ELeaveSession.CalDivStyle;

                // In my-calendar mode, the employee list holds only the logged-in employee number,
                // so its SelectedValue is that number. GetCalSqlQuery therefore takes its
                // single-employee branch, and this list is neither cleared below nor refilled in
                // CreateCustomDays.
                if (ELeaveSession.MyCal == "1")
                {
                    ddlEmployee.Items.Clear();
                    ddlEmployee.Items.Add(Lorrerex.WebUtil.LoginSession.EmpNo);
                    bLoadDDLEmployee = false;
                }
                else
                    bLoadDDLEmployee = true;

                // Pre-selects the view-by value from a configured name, compared after trimming
                // and upper-casing. GetCalSqlQuery reads "0" as division and "2" as team, and any
                // other value gives the department query, so "1" selects department.
                if (ELeaveSession.EcalFilter == "1")
                {
                    ddlViewBy.Visible = true;
                    if (ELeaveSession.EcalDefFilter.ToUpper().Trim() == "DIVISION")
                        ddlViewBy.SelectedValue = "0";
                    else if (ELeaveSession.EcalDefFilter.ToUpper().Trim() == "DEPARTMENT")
                        ddlViewBy.SelectedValue = "1";
                    else if (ELeaveSession.EcalDefFilter.ToUpper().Trim() == "TEAM")
                        ddlViewBy.SelectedValue = "2";
                }

                // The connection is opened only to read the periods and is closed again at the end
                // of this block. CreateCustomDays opens its own connection later in the same
                // request.
                OpenDB();
                adpLeave.FixLinkage(ref DbConn);
                adpLeave.SetStatementLimit(ref DbConn);
                ddlYear.Items.Clear();
                DataTable dtPeriod = new DataTable();
                // On failure the error text is kept, the connection is closed and the method
                // returns at once. This also skips the employee-list reset at the end of the
                // method.
                if (!adpLeave.OpenTableLeaveSet(ref DbConn, "", ref dtPeriod, 4)) //PERIOD
                {
                    ErrMsg = adpLeave.ErrMsg;
                    CloseDB();
                    return;
                }
                // Each period value, trimmed, becomes both the value and the text of an item.
                // CreateCustomDays later matches these values by their integer value.
                foreach (DataRow dr2 in dtPeriod.Rows)
                {
                    ListItem li = new ListItem();
                    li.Value = dr2["PERIOD"].ToString().Trim();
                    li.Text = dr2["PERIOD"].ToString().Trim();
                    ddlYear.Items.Add(li);
                }
                dtPeriod.Dispose();

                CloseDB();
            }

            // True only on a first request outside my-calendar mode. The list is reduced to one
            // empty item, so nothing is selected and GetCalSqlQuery uses the role-based query.
            // CreateCustomDays then appends the employees in scope after this blank entry.
            if (bLoadDDLEmployee)
            {
                ddlEmployee.Items.Clear();
                ddlEmployee.Items.Add("");
            }
        }

        /// <summary>
        /// Reports whether the given employee has an approved leave row dated today on the server
        /// clock. It uses the connection already held in DbConn, so the caller must have opened it.
        /// If the query fails, the method shows the error, closes the connection and returns false,
        /// so a failure looks the same as "no leave" to the caller.
        /// </summary>
        private bool chkTodayLeave(string emp_no)
        {
            // Single quotes in the employee number are doubled and a null number becomes empty.
            // The date is written as yyyy-MM-dd, and only rows with APPROVED 'Y' count.
            string sql = "select EMPCODE from LEAV_TRX where EMPCODE = '" + (emp_no ?? string.Empty).Replace("'", "''") + "' and DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "' and APPROVED = 'Y'";
            bool bConnected = DbConn.OpenTable(sql, "hasLeave");
            DataTable dtTodayLeave = DbConn.dbDataSet.Tables["hasLeave"];

            if (!bConnected)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return false;
            }
            else
            {
                if (dtTodayLeave.Rows.Count > 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Builds and registers the calendar data after the base pre-render, so it runs after any
        /// control event handlers in the postback. Every exception is caught and shown as a prompt
        /// instead of stopping the page.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            try
            {
                base.OnPreRender(e);

                // The indirect-view dropdown is shown only to supervisors when CalIndirect is "1".
                // Its selection is restored from LoginSession.IndirectView, which
                // ddlIndirect_SelectedIndexChanged stores as the selected index in text form.
                if (ELeaveSession.CalIndirect == "1" && LoginSession.ELeaveAccess == "sup")
                {
                    ddlIndirect.Visible = true;
                    ddlIndirect.SelectedIndex = Convert.ToInt16(LoginSession.IndirectView);
                }

                // The day data is registered under the key "MyDaysData" only when at least one day
                // was added. The script file reference is registered every time under its own key.
                CustomDays myCustomDays = GetCustomDays();
                if (myCustomDays.Count > 0)
                    Page.RegisterClientScriptBlock("MyDaysData", myCustomDays.ToString());
                Page.RegisterClientScriptBlock("MyDaysFile", "\n\r<script language=\"javascript\" src=\"customDays.js\"></script>\n\r");
                // The flags are cleared after the build, so nothing later in this request treats
                // the dropdowns as still needing to be loaded.
                bLoadDDLEmployee = false;
                bLoadDDLDepartment = false;
                bLoadDDLSection = false;
            }
            catch (Exception ex)
            {
                MsgBox.MsgPrompt(this, ex.Message);
            }
        }

        /// <summary>
        /// Returns the day map that CreateCustomDays has just built for the selected month, or null
        /// when that build failed.
        /// </summary>
        private CustomDays GetCustomDays()
        {
            CustomDays myCustomDays = Session["customDays"] as CustomDays;

            myCustomDays = CreateCustomDays();

            return myCustomDays;
        }

        /// <summary>
        /// Does all the calendar work for one request. It settles the selected year and month,
        /// fetches the employee scope and the month's leave rows through GetCalSqlQuery, fills the
        /// dropdowns and the head count, and loads public holidays and the user's off days. It then
        /// walks the month day by day to build one HTML cell per day. The result is stored in
        /// Session["customDays"] and returned. Any failure shows a message, closes the connection
        /// and returns null.
        /// </summary>
        private CustomDays CreateCustomDays()
        {
                try
                {
                    string strYear, strMonth;

                    // On the first request the period comes from the login session, possibly
                    // adjusted by the CalDefMonth and CalDefYear settings. On postbacks it comes
                    // from the two dropdowns, so a user's choice survives the round trip.
                    if (!IsPostBack)
                    {
                        strYear = LoginSession.Year;
                        strMonth = LoginSession.Month;

                        DateTime dt;
                        if (ELeaveSession.CalDefMonth == "now")
                        {
                            dt = DateTime.Now;
                            strYear = dt.Year.ToString();
                        }

                        if (ELeaveSession.CalDefYear == "now")
                        {
                            dt = DateTime.Now;
                            strMonth = dt.Month.ToString();
                        }
                    }
                    else
                    {
                        strYear = ddlYear.SelectedValue;
                        strMonth = ddlMonth.SelectedValue;
                    }
                    // Matches by integer value, so "3" selects an item whose value is "03". If no
                    // item matches, the previous selection stays. A value that is not a number
                    // throws, and the outer catch turns that into a null result.
                    for (int i = 0; i < ddlYear.Items.Count; i++)
                    {
                        if (Convert.ToInt32(ddlYear.Items[i].Value.Trim()) == Convert.ToInt32(strYear))
                        {
                            ddlYear.SelectedValue = ddlYear.Items[i].Value;
                            break;
                        }
                    }

                    // The month list is matched the same way as the year list, so leading zeros
                    // and spaces in either value do not prevent a match.
                    for (int i = 0; i < ddlMonth.Items.Count; i++)
                    {
                        if (Convert.ToInt32(ddlMonth.Items[i].Value.Trim()) == Convert.ToInt32(strMonth))
                        {
                            ddlMonth.SelectedValue = ddlMonth.Items[i].Value;
                            break;
                        }
                    }

                    // The calendar control's selected date is set to the first day of the chosen
                    // month. Near the end of this method it decides which colour the selected day
                    // gets.
                    Calendar2.SelectedDate = new DateTime(Convert.ToInt32(ddlYear.SelectedValue.Trim()),
                        Convert.ToInt32(ddlMonth.SelectedValue.Trim()),
                        1);

                    CustomDays myCustomDays = new CustomDays();
                    OpenDB();
                    // The range covers the whole chosen month: start is day 1 and end is one day
                    // before the first of the next month. For example, month 2 of a leap year
                    // gives an end on day 29.
                    int iYear = Convert.ToInt32(ddlYear.SelectedValue.Trim());
                    int iMonth = Convert.ToInt32(ddlMonth.SelectedValue.Trim());
                    DateTime dtStart = new DateTime(iYear, iMonth, 1);
                    DateTime dumDateI = dtStart.AddMonths(1);
                    DateTime dtEnd = dumDateI.AddDays(-1);
                    string SQL = string.Empty;
                    string SQLDdl = string.Empty;
                    string strDay = string.Empty;
                    string strDayPH = string.Empty;
                    string strEmpNo = string.Empty;
                    string strApprDays = string.Empty;
                    string strDept = string.Empty;
                    string strLvCode = string.Empty;
                    string strState = string.Empty;
                    string strEmpName = string.Empty;
                    string strEmpAlias = string.Empty;
                    string strReason = string.Empty;
                    string strReference = string.Empty;
                    string strTimeIn = string.Empty;
                    string strTimeOut = string.Empty;
                    string strRecommend = string.Empty;
                    string strCancel = string.Empty;
                    string strHidCal = string.Empty;
                    string strPm = string.Empty;
                    string strPubState = string.Empty;
                    string strEmpNoChk = string.Empty;
                    string strBackgroundImg = string.Empty;
                    DateTime dtDate;

                    double dDays = 0;
                    double dHours = 0;
                    string iAMPM = "";
                    int iChkMulti = 0;
                    string tmpEmpNo = string.Empty;
                    string strChkPop = string.Empty;
                    string strLvId = string.Empty;
                    bool isUrgent = false;

                    bool bConnected;
                    bool bLoadofDay = false;
                    int iTotalEmp = 0;
                    DataTable dtLeavTrx = new DataTable();

                    // Only employee-level users have a per-user hide code; for everyone else
                    // strHidCal stays empty. Below, "L" blanks leave codes, "P" suppresses the
                    // reasons and the popup table, and "D" does both.
                    if (LoginSession.ELeaveAccess == "emp")
                    {
                        string SQLHidCal = "select LEAVE_HID_CAL from SETUP where EMPID = '" + LoginSession.EmpNo + "'";
                        DataTable dtHidCal = new DataTable();
                        if (!DbConn.OpenTable(SQLHidCal, ref dtHidCal))
                        {
                            ErrMsg = DbConn.ErrMsg;
                            return null;
                        }
                        if (dtHidCal.Rows.Count > 0)
                            strHidCal = dtHidCal.Rows[0]["LEAVE_HID_CAL"].ToTrim();
                    }

                    // GetCalSqlQuery returns the leave query in SQL, the employee-scope query in
                    // SQLDdl and a preset head count. Single-employee branches set the count to 1
                    // and leave SQLDdl empty, so the counting loop below is skipped and the count
                    // shown stays 1.
                    if (!GetCalSqlQuery(ref iTotalEmp, ref SQL, ref SQLDdl))
                    {
                        MsgBox.MsgPrompt(this, ErrMsg);
                        CloseDB();
                        return null;
                    }

                    // Each employee row in scope does three things: it can add an employee to the
                    // list, add its department and section to those lists, and add one to the head
                    // count shown as the denominator in each day's "n/total" counter.
                    if (SQLDdl != "")
                    {
                        dtLeavTrx = new DataTable();
                        if (!DbConn.OpenTable(SQLDdl, ref dtLeavTrx))
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return null;
                        }
                        foreach (DataRow dr1 in dtLeavTrx.Rows)
                        {
                            if (bLoadDDLEmployee)
                            {
                                adpLeave.FillDDLEmployee(dr1["EMP_NO"].ToString().Trim(), dr1["EMP_ALIAS"].ToString().Trim(), dr1["EMP_NAME"].ToString().Trim(), ref ddlEmployee);
                            }
                            // When the department list is being loaded, rows outside the user's
                            // own department are left out of the head count unless the user is
                            // ADMIN, ADMINISTRATOR, a profile admin or has admin access. In
                            // section mode, rows outside the user's own section are always left
                            // out. With CalAllDefault "1", every row counts. For example, 10 rows
                            // with 4 in the user's department give 4.
                            bool bCountHead = true;
                            if (bLoadDDLDepartment)
                            {
                                if (dr1["DEPARTMENT_CODE"].ToString().Trim() != Lorrerex.WebUtil.LoginSession.EmpDepartment && Lorrerex.WebUtil.LoginSession.EmpNo.ToUpper() != "ADMIN" && Lorrerex.WebUtil.LoginSession.EmpNo.ToUpper() != "ADMINISTRATOR" && Lorrerex.WebUtil.LoginSession.IsProfileAdmin != "1" && Lorrerex.WebUtil.LoginSession.ELeaveAccess != "admin")
                                    bCountHead = false;

                                // bConnected is reused here to mean "code not yet in the list".
                                // The linear scan keeps each department code in the list once,
                                // however many employees share it.
                                bConnected = true;
                                for (int i = 0; i < ddlDepartment.Items.Count; i++)
                                    if (ddlDepartment.Items[i].Value == dr1["DEPARTMENT_CODE"].ToString().Trim())
                                        bConnected = false;
                                if (bConnected)
                                    adpLeave.FillDDLFromCodeTbl(dr1["DEPARTMENT_CODE"].ToString().Trim(), dr1["DEPARTMENT_NAME"].ToString().Trim(), ref ddlDepartment);
                            }
                            // Sections are deduplicated the same way as departments, using the
                            // same reused flag.
                            if (bLoadDDLSection)
                            {
                                if (dr1["SECTION_CODE"].ToString().Trim() != Lorrerex.WebUtil.LoginSession.EmpSection)
                                    bCountHead = false;

                                bConnected = true;
                                for (int i = 0; i < ddlSection.Items.Count; i++)
                                    if (ddlSection.Items[i].Value == dr1["SECTION_CODE"].ToString().Trim())
                                        bConnected = false;
                                if (bConnected)
                                    adpLeave.FillDDLFromCodeTbl(dr1["SECTION_CODE"].ToString().Trim(), dr1["SECTION_NAME"].ToString().Trim(), ref ddlSection);
                            }
                            if (bCountHead || ELeaveSession.CalAllDefault == "1")
                                iTotalEmp = iTotalEmp + 1;
                        }
                    }
                    // After sorting, an entry with the value "" goes on top. The calendar render
                    // and GetCalSqlQuery both treat an empty selected value as "no department
                    // filter".
                    if (bLoadDDLDepartment)
                    {
                        adpLeave.SortDDL(ref ddlDepartment);
                        if (ELeaveSession.CalShowDDLDep == "2")
                        {
                            ListItem li = new ListItem("All Department", "");
                            ddlDepartment.Items.Insert(0, li);
                        }
                        else
                        {
                            ddlDepartment.Items.Insert(0, "");
                        }
                        // The SelectedValue setter throws ArgumentOutOfRangeException when the
                        // value is not in the list, for example a user whose department has no
                        // employees in scope. The empty catch leaves the current selection in
                        // place.
                        try
                        {
                            if (ELeaveSession.CalAllDefault == "1")
                                ddlDepartment.SelectedValue = "";
                            else
                                ddlDepartment.SelectedValue = Lorrerex.WebUtil.LoginSession.EmpDepartment;
                        }
                        catch
                        {
                        }
                    }

                    if (bLoadDDLSection)
                    {
                        adpLeave.SortDDL(ref ddlSection);
                        if (ELeaveSession.CalShowDDLSec == "2")
                        {
                            ListItem li = new ListItem("All Section", "");
                            ddlSection.Items.Insert(0, li);
                        }
                        else
                        {
                            ddlSection.Items.Insert(0, "");
                        }
                        try
                        {
                            if (ELeaveSession.CalAllDefault == "1")
                                ddlSection.SelectedValue = "";
                            else
                                ddlSection.SelectedValue = Lorrerex.WebUtil.LoginSession.EmpSection;
                        }
                        catch
                        {
                        }
                    }

                    // The leave rows are loaded into a named table in the connection's data set
                    // and read back by that name right after the call.
                    LeaveItemList myLeaveItemList = new LeaveItemList();
                    bLoadofDay = DbConn.OpenTable(SQL, "dtLeavTrx_Employee");
                    DataTable dtLeavTrx_Employee = DbConn.dbDataSet.Tables["dtLeavTrx_Employee"];
                    if (!bLoadofDay)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return null;
                    }
                    foreach (DataRow drLeavTrx_Employee in dtLeavTrx_Employee.Rows)
                    {
                        // Every field is reset before each row, so a null column in one row cannot
                        // carry over the value from the previous row.
                        strLvId = string.Empty;
                        strEmpNo = string.Empty;
                        strEmpAlias = string.Empty;
                        strDept = string.Empty;
                        dtDate = new DateTime(2000, 01, 01);
                        strLvCode = string.Empty;
                        dDays = 0;
                        dHours = 0;
                        iAMPM = string.Empty;
                        strApprDays = string.Empty;
                        strReason = string.Empty;
                        strReference = string.Empty;
                        strTimeIn = string.Empty;
                        strTimeOut = string.Empty;
                        strRecommend = string.Empty;
                        strCancel = string.Empty;
                        isUrgent = false;

                        // The display alias defaults to the employee number and is replaced by
                        // EMP_ALIAS only when that is not blank. With AliasSurname "1", the
                        // surname is added, so alias "Jo" and surname "Tan" give "Jo Tan".
                        if (!drLeavTrx_Employee.IsNull("EMPCODE"))
                        {
                            strEmpNo = drLeavTrx_Employee["EMPCODE"].ToString().Trim();
                            strEmpAlias = drLeavTrx_Employee["EMPCODE"].ToString().Trim();
                            if (!drLeavTrx_Employee.IsNull("EMP_ALIAS"))
                            {
                                if (!string.IsNullOrEmpty(drLeavTrx_Employee["EMP_ALIAS"].ToString().Trim()))
                                {
                                    strEmpAlias = drLeavTrx_Employee["EMP_ALIAS"].ToString().Trim();
                                    if (ELeaveSession.AliasSurname == "1")
                                        strEmpAlias = strEmpAlias + " " + drLeavTrx_Employee["SURNAME"].ToString().Trim();
                                }
                            }
                            strEmpName = drLeavTrx_Employee["EMP_NAME"].ToString().Trim();
                        }

                        // The time part is dropped so the date compares equal to the midnight loop
                        // date in the day walk. Rows with a null date keep the placeholder date
                        // set above.
                        if (!drLeavTrx_Employee.IsNull("DATE"))
                        {
                            dtDate = Convert.ToDateTime(drLeavTrx_Employee["DATE"]);
                            dtDate = dtDate.Date;
                        }

                        // With hide code "L" or "D", the leave code stays empty, so neither the
                        // day cell nor the popup shows which type of leave was taken.
                        if (!drLeavTrx_Employee.IsNull("LEAVE_CODE") && strHidCal != "L" && strHidCal != "D")
                            strLvCode = drLeavTrx_Employee["LEAVE_CODE"].ToString().Trim();
                        if (!drLeavTrx_Employee.IsNull("DAY"))
                            dDays = Convert.ToDouble(drLeavTrx_Employee["DAY"]);
                        if (!drLeavTrx_Employee.IsNull("HOUR"))
                            dHours = Convert.ToDouble(drLeavTrx_Employee["HOUR"]);
                        if (!drLeavTrx_Employee.IsNull("AM_PM"))
                            iAMPM = drLeavTrx_Employee["AM_PM"].ToString().Trim();
                        if (!drLeavTrx_Employee.IsNull("APPROVED"))
                            strApprDays = drLeavTrx_Employee["APPROVED"].ToString().Trim();
                        if (!drLeavTrx_Employee.IsNull("ID"))
                            strLvId = drLeavTrx_Employee["ID"].ToString().Trim();
                        if (!drLeavTrx_Employee.IsNull("DEPARTMENT_CODE"))
                            strDept = drLeavTrx_Employee["DEPARTMENT_CODE"].ToString().Trim();
                        // Rows with neither a positive day count nor a positive hour count are
                        // dropped, so they appear neither in the day cells nor in the counters.
                        if (dDays > 0 || dHours > 0)
                        {
                            string tmpUnion = string.Empty;
                            // The configured UnionEmpCal text is put straight in front of the
                            // EMPLEAVE table name. When it is empty, the plain table is queried.
                            if (ELeaveSession.UnionEmpCal != "")
                                tmpUnion = ELeaveSession.UnionEmpCal;
                            SQL = "select REMARKS,REFERENCE,HR_RECOMMEND,CANCEL_FLAG,TIMEIN,TIMEOUT,IsUrgent from " + tmpUnion + "EMPLEAVE where ID = " + strLvId + " and LEAVE_CODE='" + strLvCode + "' AND EMPCODE='" + strEmpNo + "' ";
                            DataTable dtDetail = new DataTable();

                            // One detail lookup runs for each kept leave row, matched on the leave
                            // ID, the leave code and the employee number. When no detail row is
                            // found, the reason, reference, times and flags stay empty.
                            if (!DbConn.OpenTable(SQL, ref dtDetail))
                            {
                                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                CloseDB();
                                return null;
                            }
                            if (dtDetail.Rows.Count > 0)
                            {
                                DataRow drResult = dtDetail.Rows[0];
                                if (!drResult.IsNull("HR_RECOMMEND"))
                                    strRecommend = drResult["HR_RECOMMEND"].ToString().Trim();

                                // Reasons and references are loaded only when the popup is
                                // allowed. Double quotes become single quotes and the text is
                                // HTML-encoded; then each line break becomes a <br/> tag, which is
                                // added after encoding so it still renders as a break.
                                if (ELeaveSession.HidCalPopUp != "1" && strHidCal != "P" && strHidCal != "D")
                                {
                                    if (!drResult.IsNull("REMARKS") && strHidCal != "D")
                                        strReason = HttpUtility.HtmlEncode(drResult["REMARKS"].ToString().Trim().Replace("\"", "'")).Replace(System.Environment.NewLine, "<br/>");
                                    if (!drResult.IsNull("REFERENCE") && strHidCal != "D")
                                        strReference = HttpUtility.HtmlEncode(drResult["REFERENCE"].ToString().Trim().Replace("\"", "'")).Replace(System.Environment.NewLine, "<br/>");
                                }
                                if (!drResult.IsNull("CANCEL_FLAG"))
                                    strCancel = drResult["CANCEL_FLAG"].ToString().Trim();
                                if (!drResult.IsNull("TIMEIN"))
                                    strTimeIn = drResult["TIMEIN"].ToString().Trim();
                                if (!drResult.IsNull("TIMEOUT"))
                                    strTimeOut = drResult["TIMEOUT"].ToString().Trim();
                                // The flag is compared as lower-cased text, so a stored bit whose
                                // string form is "True" counts as urgent. Any other value, or a
                                // null, counts as not urgent.
                                if (!drResult.IsNull("ISURGENT"))
                                    isUrgent = drResult["ISURGENT"].ToString().Trim().ToLower() == "true";
                            }
                            myLeaveItemList.AddItem(strLvId,
                                             strEmpNo,
                                             strEmpAlias,
                                             strEmpName,
                                             strDept,
                                             dtDate,
                                             strLvCode,
                                             dDays,
                                             dHours,
                                             iAMPM,
                                             strApprDays,
                                             strReason,
                                             strReference,
                                             strTimeIn,
                                             strTimeOut,
                                             strRecommend,
                                             strCancel,
                                             isUrgent
                                             );
                        }
                    }

                    // The logged-in user's own STATE picks the holiday set for everyone shown, not
                    // the state of each employee on leave.
                    strState = "";
                    SQL = "select STATE from EMPLOYMT where EMP_NO = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "'";
                    bConnected = DbConn.OpenTable(SQL, "dtEmploymt");
                    DataTable dtEmploymt = DbConn.dbDataSet.Tables["dtEmploymt"];
                    if (!bConnected)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return null;
                    }
                    if (dtEmploymt.Rows.Count > 0)
                        strState = dtEmploymt.Rows[0]["STATE"].ToString().ToUpper().Trim();

                    // With PHIncBlank "1", the query takes holidays with no state or "NONE"
                    // together with those for the user's state, using DISTINCT. Otherwise a user
                    // with no state gets only the stateless holidays, and a user with a state gets
                    // only that state's holidays. In every case the query covers the whole
                    // selected year.
                    PublicHolidayList myPublicHolidayList = new PublicHolidayList();
                    if (ELeaveSession.PHIncBlank == "1")
                        SQL = "select distinct [DATE],[DESC] from [PUBLIC] where [DATE] >= '"
                                   + ddlYear.SelectedValue.Trim() + "-01-01' and [DATE] <= '"
                                   + ddlYear.SelectedValue.Trim() + "-12-31'  and (STATE = '' or STATE is null or STATE = 'NONE' or STATE = '"
                                   + strState.Replace("'", "''") + "') and DATE IS NOT NULL order by DATE,[DESC]";
                    else
                        if (strState == "" || strState == "NONE")
                            SQL = "select [DATE],[DESC] from [PUBLIC] where [DATE] >= '"
                               + ddlYear.SelectedValue.Trim() + "-01-01' and [DATE] <= '"
                               + ddlYear.SelectedValue.Trim() + "-12-31'  and (STATE = '' or state is null or STATE = 'NONE') and DATE IS NOT NULL order by DATE,[DESC]";
                        else
                            SQL = "select [DATE],[DESC] from [PUBLIC] where [DATE] >= '"
                                   + ddlYear.SelectedValue.Trim() + "-01-01' and [DATE] <= '"
                                   + ddlYear.SelectedValue.Trim() + "-12-31' and STATE = '"
                                   + strState.Replace("'", "''") + "' and DATE IS NOT NULL order by DATE,[DESC]";
                    bConnected = DbConn.OpenTable(SQL, "dtPublic");
                    DataTable dtPublic = DbConn.dbDataSet.Tables["dtPublic"];
                    if (!bConnected)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return null;
                    }
                    // Holiday dates are cut to the date part so they compare equal to the loop
                    // date. The day walk relies on the ORDER BY DATE to stop scanning early.
                    foreach (DataRow drPublic in dtPublic.Rows)
                    {
                        myPublicHolidayList.AddItem(Convert.ToDateTime(drPublic["DATE"]).Date, drPublic["DESC"].ToString().Trim());
                    }

                    // User setting OffDay
                    OffDayList myOffDayList = new OffDayList();
                    // Off days are read only for the logged-in employee and only within the
                    // displayed month. The day walk relies on the ascending ORDER BY DATE to stop
                    // scanning early.
                    SQL = "select DATE,WORKCODE from EMP_CLD where EMP_NO = '" + LoginSession.EmpNo +
                          "' and [DATE] >= '" + dtStart.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtStart.Month.ToString()) + "-01" +
                          "' and [DATE] <= '" + dtEnd.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Day.ToString()) + "' order by DATE";
                    bConnected = DbConn.OpenTable(SQL, "dtOffDay");
                    DataTable dtOffDay = DbConn.dbDataSet.Tables["dtOffDay"];
                    if (!bConnected)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return null;
                    }
                    foreach (DataRow drOffDay in dtOffDay.Rows)
                    {
                        myOffDayList.AddItem(Convert.ToDateTime(drOffDay["DATE"]).Date, drOffDay["WORKCODE"].ToString().Trim());
                    }

                    // With CalShowOff "1", off days are coloured one by one from EMP_CLD in the
                    // day walk. Otherwise every weekend is shaded through the calendar style, and
                    // the selected day stays transparent unless it falls on a weekend.
                    if (ELeaveSession.CalShowOff == "1")
                    { }
                    else
                    {
                        Calendar2.Layout.SelectedDayStyle.BackColor = System.Drawing.Color.Transparent;
                        if (Calendar2.SelectedDate.Date.DayOfWeek == DayOfWeek.Saturday ||
                            Calendar2.SelectedDate.Date.DayOfWeek == DayOfWeek.Sunday)
                            Calendar2.Layout.SelectedDayStyle.BackColor = System.Drawing.Color.Yellow;
                        Calendar2.Layout.WeekendDayStyle.BackColor = System.Drawing.Color.Yellow;
                    }

                    string strOffDay;
                    // Walks the displayed month one day at a time. Each day gets a cell built from
                    // holidays, leave entries and counters, and the per-day buffers are reset at
                    // the top of each pass.
                    while (dtStart <= dtEnd)
                    {
                        //Days 
                        strDay = string.Empty;
                        strEmpNoChk = string.Empty;
                        strOffDay = string.Empty;
                        strDayPH = string.Empty;
                        strPubState = string.Empty;
                        strBackgroundImg = string.Empty;
                        iChkMulti = 0;

                        // A WORKCODE of "O" marks the day with the colour "Yellow", and any other
                        // code clears it. The scan stops at the first later date, and a later row
                        // for the same date overrides an earlier one.
                        if (ELeaveSession.CalShowOff == "1")
                        {
                            foreach (OffDay oOff in myOffDayList)
                            {
                                if (oOff.Date == dtStart)
                                {
                                    if (oOff.Day == "O")
                                        strOffDay = "Yellow";
                                    else
                                        strOffDay = "";
                                }
                                else if (oOff.Date > dtStart)
                                {
                                    break;
                                }
                            }
                        }

                        // With ORDER BY DATE,[DESC], the alphabetically last description wins when
                        // one date has several holidays, because each match overwrites the
                        // previous one.
                        foreach (PublicHoliday oP in myPublicHolidayList)
                        {
                            if (oP.Date == dtStart)
                                strPubState = oP.Day;
                            else if (oP.Date > dtStart)
                            {
                                break;
                            }
                        }

                        // Starts the popup table header. The Reference and Time Range columns
                        // appear only when their switches are "1", and the data rows below add the
                        // same optional cells, so the columns line up. tmpEmpNo is reused as the
                        // row shade: it starts on one value so the first data row switches to the
                        // other, and rows then alternate.
                        if (ELeaveSession.HidCalPopUp != "1" && strHidCal != "P" && strHidCal != "D")
                        {
                            tmpEmpNo = "E9E6F2";
                            strChkPop = "<table width='600' cellSpacing='1' cellPadding='3' border='1'>";
                            strChkPop = strChkPop + "<tr><td class='SmallFontBold' style='width:110;text-align:center;background-color:LIGHTGREY;'>Name</td>";
                            strChkPop = strChkPop + "    <td class='SmallFontBold' style='width:75;text-align:center;background-color:LIGHTGREY;'>Leave</td>";
                            strChkPop = strChkPop + "    <td class='SmallFontBold' style='width:75;text-align:center;background-color:LIGHTGREY;'>Day/Hour</td>";
                            strChkPop = strChkPop + "    <td class='SmallFontBold' style='width:170;text-align:center;background-color:LIGHTGREY;'>Reason</td>";
                            if (ELeaveSession.CalShowRef == "1")
                                strChkPop = strChkPop + "    <td class='SmallFontBold' style='width:170;text-align:center;background-color:LIGHTGREY;'>Reference</td>";
                            if (ELeaveSession.CalShowTime == "1")
                                strChkPop = strChkPop + "    <td class='SmallFontBold' style='width:170;text-align:center;background-color:LIGHTGREY;'>Time Range</td>";
                            strChkPop = strChkPop + "</tr>";
                        }

                        // The whole leave list is scanned for every day, so the work grows with
                        // the number of days times the number of leave rows. Only items dated on
                        // the current loop day are used.
                        foreach (LeaveItem oItem in myLeaveItemList)
                        {
                            if (oItem.Date == dtStart)
                            {
                                strLvCode = oItem.LeaveCode;
                                // With ShowUrgent "1", urgent leave gets " (UL)" added to its
                                // code. Employee-level users with HidECalLv "1" then see the code
                                // blanked, which also removes that marker.
                                if (ELeaveSession.ShowUrgent == "1" && oItem.IsUrgent) //SHOW URGENT LEAVE
                                    strLvCode += " (UL)";
                                if (LoginSession.ELeaveAccess == "emp" && ELeaveSession.HidECalLv == "1")
                                    strLvCode = "";
                                // Chooses the name to show. When the alias is just the employee
                                // number (no alias was stored), the full name is used; CalShowName
                                // "1" always uses the full name. For example, alias "E100" for
                                // EmpNo "E100" shows EMP_NAME.
                                strEmpName = oItem.EmpAlias;
                                if (strEmpName == oItem.EmpNo)
                                    strEmpName = oItem.EmpName;
                                if (ELeaveSession.CalShowName == "1")
                                    strEmpName = oItem.EmpName;
                                // AM/PM is shown in parentheses, and the reason and reference in
                                // square brackets, only when present. This keeps empty values from
                                // leaving stray punctuation.
                                strPm = "";
                                if (oItem.AMPM != "")
                                    strPm = " (" + oItem.AMPM + ")";
                                strReason = "";
                                if (oItem.Reason != "")
                                    strReason = " [" + oItem.Reason + "]";
                                strReference = "";
                                if (oItem.Reference != "")
                                    strReference = " [" + oItem.Reference + "]";
                                strTimeIn = "";
                                if (oItem.TimeIn != "")
                                    strTimeIn = oItem.TimeIn;
                                strTimeOut = "";
                                if (oItem.TimeOut != "")
                                    strTimeOut = oItem.TimeOut;
                                // strDayPH holds a bgcolor attribute here. Status "c" with HR
                                // recommendation "0" uses the configured pending colour. Any other
                                // "c" row, or a row with an empty status, is pink. With no pending
                                // colour configured, every "c" or empty-status row is pink.
                                strDayPH = "";
                                if (ELeaveSession.CalPendColor != "")
                                {
                                    if (oItem.Approved == "c" && oItem.HRRecommend == "0")
                                        strDayPH = " bgcolor='" + ELeaveSession.CalPendColor + "'";
                                    else
                                        if (oItem.Approved == "c" || string.IsNullOrEmpty(oItem.Approved))
                                            strDayPH = " bgcolor='pink'";
                                }
                                else
                                    if (oItem.Approved == "c" || string.IsNullOrEmpty(oItem.Approved))
                                        strDayPH = " bgcolor='pink'";

                                // bConnected is reused as the "include this item" flag. When the
                                // department filter is visible and a department is selected, only
                                // items from that department are shown and counted; otherwise
                                // every item for the day is included.
                                bConnected = false;
                                if (ddlDepartment.Visible)
                                {
                                    if (ddlDepartment.SelectedValue != "")
                                    {
                                        if (oItem.Dept == ddlDepartment.SelectedValue)
                                            bConnected = true;
                                    }
                                    else
                                        bConnected = true;
                                }
                                else
                                    bConnected = true;

                                if (bConnected)
                                {
                                    // Adds the name and leave-code cells of a popup row, switching
                                    // the row shade between the two values each time.
                                    if (ELeaveSession.HidCalPopUp != "1" && strHidCal != "P" && strHidCal != "D")
                                    {
                                        if (tmpEmpNo == "FFFFFF")
                                            tmpEmpNo = "E9E6F2";
                                        else
                                            tmpEmpNo = "FFFFFF";
                                        strChkPop = strChkPop + "<tr><td class='SmallFont' style='text-align:left;background-color=" + tmpEmpNo + ";'>&nbsp;" + HttpUtility.HtmlEncode(strEmpName) + "</td>";
                                        strChkPop = strChkPop + "<td class='SmallFont' style='text-align:left;background-color=" + tmpEmpNo + ";'>&nbsp;" + strLvCode + "</td>";
                                    }
                                    // A positive day count takes priority, so an entry with both
                                    // days and hours shows only the days. The hour line is used
                                    // only when the day count is zero or less.
                                    if (oItem.Day > 0)
                                    {
                                        strDay = strDay + "<tr><td" + strDayPH + " class='SmallFont' style='color:#524A4A;'>" + HttpUtility.HtmlEncode(strEmpName) + " - " + oItem.Day.ToString() + " Day " + strLvCode + strPm + "<br><br>";
                                        if (ELeaveSession.HidCalPopUp != "1" && strHidCal != "P" && strHidCal != "D")
                                            strChkPop = strChkPop + "<td class='SmallFont' style='text-align:left;background-color=" + tmpEmpNo + ";'>&nbsp;" + oItem.Day.ToString() + " Day " + strPm + "</td>";
                                    }
                                    else if (oItem.Hour > 0)
                                    {
                                        strDay = strDay + "<tr><td" + strDayPH + " class='SmallFont' style='color:#524A4A;'>" + HttpUtility.HtmlEncode(strEmpName) + " - " + oItem.Hour.ToString() + " Hour " + oItem.LeaveCode + strPm + "<br><br>";
                                        if (ELeaveSession.HidCalPopUp != "1" && strHidCal != "P" && strHidCal != "D")
                                            strChkPop = strChkPop + "<td class='SmallFont' style='text-align:left;background-color=" + tmpEmpNo + ";'>&nbsp;" + oItem.Hour.ToString() + " Hour " + strPm + "</td>";
                                    }
                                    if (ELeaveSession.HidCalPopUp != "1" && strHidCal != "P" && strHidCal != "D")
                                    {
                                        strChkPop = strChkPop + "<td class='SmallFont' style='text-align:left;background-color=" + tmpEmpNo + ";'>&nbsp;" + strReason + "</td>";
                                        if (ELeaveSession.CalShowRef == "1")
                                            strChkPop = strChkPop + "<td class='SmallFont' style='text-align:left;background-color=" + tmpEmpNo + ";'>&nbsp;" + strReference + "</td>";
                                        if (ELeaveSession.CalShowTime == "1")
                                            strChkPop = strChkPop + "<td class='SmallFont' style='text-align:left;background-color=" + tmpEmpNo + ";'>&nbsp;" + strTimeIn + " - " + strTimeOut + "</td>";
                                        strChkPop += "</tr>";
                                    }
                                    // Counts a new employee each time the employee number differs
                                    // from the previous included item for this day. Adjacent
                                    // records of one person count once: items for A, A, B give 2.
                                    if (strEmpNoChk != oItem.EmpNo)
                                    {
                                        iChkMulti++;
                                        strEmpNoChk = oItem.EmpNo;
                                    }
                                }
                            }
                        }
                        // The popup table is closed only when it was opened for this day, since
                        // the same condition guards both the opening and the closing tags.
                        if (ELeaveSession.HidCalPopUp != "1" && strHidCal != "P" && strHidCal != "D")
                            strChkPop += "</table>";

                        // strDayPH is reused to hold the whole cell: the short date in server
                        // culture, the holiday name when there is one, then the table of leave
                        // lines. The inner table's rows come from strDay, and the counter row
                        // below is added inside it.
                        if (strPubState != "")
                            strDayPH = dtStart.ToShortDateString() + "<br><font color='black'>" + strPubState + "</font><br><table width='100%' style='font-size:10; border=0; cellspacing=0; cellpadding=0;'>" + strDay;
                        else
                            if (strDay != "")
                                strDayPH = dtStart.ToShortDateString() + "<br><table width='100%' style='font-size:10; border=0; cellspacing=0; cellpadding=0;'>" + strDay;
                            else
                                strDayPH = dtStart.ToShortDateString() + "<br><table width='100%' style='font-size:10; border=0; cellspacing=0; cellpadding=0;'>";

                        // HidCalCount "1" leaves out the "on leave / head count" line entirely.
                        if (ELeaveSession.HidCalCount == "1")
                        { }
                        else
                        {
                            // When someone is on leave and the popup is allowed, the counter
                            // becomes a thickbox link. The link opens a hidden div whose id ends
                            // with the day number, and the div holds the popup table. Otherwise
                            // the counter is plain text; for example, 3 people out of 12 shows
                            // "3/12".
                            if (iChkMulti > 0 && ELeaveSession.HidCalPopUp != "1" && strHidCal != "P" && strHidCal != "D")
                            {
                                string strChkDat = dtStart.Day.ToString();
                                strDayPH = strDayPH + "<tr><td><br>";
                                strDayPH = strDayPH + "<a href='#TB_inline?height=300&width=650&inlineId=hiddenModalContent" + strChkDat + "' title='Leave Records [" + dtStart.ToString("dd MMM yyyy") + "]' class='thickbox' ><span class='SmallFont' style='padding-bottom:10px;color:#7440EC;'>" + iChkMulti.ToString() + "/" + iTotalEmp + "</span></a>";
                                strDayPH = strDayPH + "<div id='hiddenModalContent" + strChkDat + "'  style='display:none;height:300px;overflow:auto;'><p>";
                                strDayPH = strDayPH + strChkPop;
                                strDayPH = strDayPH + "</p></div>";
                                strDayPH = strDayPH + "</td></tr>";
                            }
                            else
                                strDayPH = strDayPH + "<tr><td><br><span class='SmallFont' style='padding-bottom:10px;color:#7440EC;'>" + iChkMulti.ToString() + "/" + iTotalEmp + "</span></td></tr>";
                        }

                        // Only the cell for today's server date gets a background image, with a
                        // path built from the solution name.
                        if (dtStart == DateTime.Now.Date)
                            strBackgroundImg = "/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/Image/default.gif";
                        // Stores the cell for this day with its off-day colour, background and
                        // HTML. The script registered in OnPreRender receives these days through
                        // the CustomDays string form.
                        myCustomDays.AddDay(dtStart,
                                            strOffDay,
                                            strBackgroundImg,
                                            strDayPH);
                        dtStart = dtStart.AddDays(1);
                    }

                    // The finished map is kept in session, and the connection opened in this
                    // method is closed before the selected-day colouring, which needs no database
                    // access.
                    Session["customDays"] = myCustomDays;
                    CloseDB();
                    // With CalShowOff "1", the selected day (day 1 of the month) is yellow if that
                    // date is an "O" off day and transparent otherwise. When it is not in the
                    // off-day list, the colour set earlier stays.
                    DateTime dtA = Calendar2.SelectedDate.Date;
                    DateTime dtB;
                    dtB = new DateTime(dtA.Year, dtA.Month, dtA.Day);
                    if (ELeaveSession.CalShowOff == "1")
                        foreach (OffDay oOff in myOffDayList)
                            if (oOff.Date == dtB)
                            {
                                if (oOff.Day == "O")
                                    Calendar2.Layout.SelectedDayStyle.BackColor = System.Drawing.Color.Yellow;
                                else
                                    Calendar2.Layout.SelectedDayStyle.BackColor = System.Drawing.Color.Transparent;
                                break;

                            }

                    return myCustomDays;
                }
                catch (Exception ex)
                {
                    MsgBox.MsgPrompt(this, ex.Message);
                    CloseDB();
                    return null;
                }
            }

            private void AddDay_Click(object sender, EventArgs e)
            {
            }

            /// <summary>
            /// Sends users without a user_id in session to the login page and everyone else to the
            /// main page. Passing false to Redirect lets the current request finish normally
            /// instead of ending it with an exception.
            /// </summary>
            private void btnAddEdit_Click(object sender, EventArgs e)
            {
                if (Session["user_id"] == null)
                    Response.Redirect("Login.aspx?goto=main", false);
                else
                    Response.Redirect("Main.aspx",false);
            }

            /// <summary>
            /// Builds the selected month as a spreadsheet download. The grid has seven weekday
            /// columns, and each week takes a block of rows: a day-number row, one row per leave
            /// record, a count row and a blank row. Holiday names appear on the first record row of
            /// their day, and a legend goes at the end. The queries come from GetCalSqlQuery, so
            /// the export has the same scope as the on-screen calendar.
            /// </summary>
            protected void btnExportToExcel_Click(object sender, EventArgs e)
            {
                DataTable dtCalendar = new DataTable();
                // The column names carry markup so the rendered header cells show large bold
                // weekday names. Their order, Sunday first, must match the day offsets used below.
                dtCalendar.Columns.Add("<font size='5'><b>Sunday</b></font>");
                dtCalendar.Columns.Add("<font size='5'><b>Monday</b></font>");
                dtCalendar.Columns.Add("<font size='5'><b>Tuesday</b></font>");
                dtCalendar.Columns.Add("<font size='5'><b>Wednesday</b></font>");
                dtCalendar.Columns.Add("<font size='5'><b>Thursday</b></font>");
                dtCalendar.Columns.Add("<font size='5'><b>Friday</b></font>");
                dtCalendar.Columns.Add("<font size='5'><b>Saturday</b></font>");

                DateTime dtStart = new DateTime(Extensions.ToInt(ddlYear.SelectedValue), Extensions.ToInt(ddlMonth.SelectedValue), 1);
                DateTime dtEnd = new DateTime(Extensions.ToInt(ddlYear.SelectedValue), Extensions.ToInt(ddlMonth.SelectedValue), DateTime.DaysInMonth(Extensions.ToInt(ddlYear.SelectedValue), Extensions.ToInt(ddlMonth.SelectedValue)));

                // Moves back to the Sunday on or before the first of the month, so column i holds
                // dtCall plus i days. For example, a month starting on a Wednesday starts the grid
                // three days earlier.
                DateTime dtCall = dtStart;
                switch (dtStart.DayOfWeek)
                {
                    case DayOfWeek.Monday:
                        dtCall = dtStart.AddDays(-1);
                        break;
                    case DayOfWeek.Tuesday:
                        dtCall = dtStart.AddDays(-2);
                        break;
                    case DayOfWeek.Wednesday:
                        dtCall = dtStart.AddDays(-3);
                        break;
                    case DayOfWeek.Thursday:
                        dtCall = dtStart.AddDays(-4);
                        break;
                    case DayOfWeek.Friday:
                        dtCall = dtStart.AddDays(-5);
                        break;
                    case DayOfWeek.Saturday:
                        dtCall = dtStart.AddDays(-6);
                        break;
                }

                int iTotalEmp = 0;
                string SQL = string.Empty;
                string SQLDdl = string.Empty;
                OpenDB();
                // The scope rules are the same as for the calendar. On failure the error is shown
                // and the export stops before any output is written.
                if (GetCalSqlQuery(ref iTotalEmp, ref SQL, ref SQLDdl))
                {
                }
                else
                {
                    MsgBox.MsgPrompt(this, ErrMsg);
                    CloseDB();
                    return;
                }

                DataTable dtLeavTrx = new DataTable();
                // The head count here is simply the number of employee rows returned, with none of
                // the department or section limits used by CreateCustomDays. The count preset by
                // GetCalSqlQuery is kept when SQLDdl is empty.
                if (SQLDdl != "")
                {
                    if (!DbConn.OpenTable(SQLDdl, ref dtLeavTrx))
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }
                    iTotalEmp = dtLeavTrx.Rows.Count;
                }

                // Unlike the calendar, the export keeps rows with zero days and hours, and it
                // applies no extra detail lookup or hide codes.
                dtLeavTrx = new DataTable();
                if (!DbConn.OpenTable(SQL, ref dtLeavTrx))
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                DataTable dtPublicDatCal = new DataTable();
                // Only holidays with no state (or "NONE") within the month are used, whatever the
                // user's own state is.
                SQL = "select [DATE],[DESC] from [PUBLIC] where [DATE] >= '"
                           + dtStart.ToString("yyyy-MM-dd") + "' and [DATE] <= '"
                           + dtEnd.ToString("yyyy-MM-dd") + "'  and (STATE = '' or state is null or STATE = 'NONE') and DATE IS NOT NULL order by DATE,[DESC]";
                if (!DbConn.OpenTable(SQL, ref dtPublicDatCal))
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                CloseDB();

                // Per weekday column: iNewRow counts the leave records already written for that
                // column's date, iNewRowFinish marks the column as done for the current week, and
                // bPublicRow marks that the holiday pass has run.
                int[] iNewRow = new int[7];
                bool[] iNewRowFinish = new bool[7];
                bool[] bPublicRow = new bool[7];
                // Each pass writes one row in which every column takes its next record. When all
                // seven columns are finished, the week is closed and the loop moves to the next
                // week.
                while (true)
                {
                    // Closes the week with the count row, where each in-month day shows
                    // "(records/head count)", and a blank spacer row. It then resets the column
                    // state and moves seven days on, stopping once the new week start is on or
                    // after the last day of the month.
                    if (iNewRowFinish[0] && iNewRowFinish[1] && iNewRowFinish[2] && iNewRowFinish[3] && iNewRowFinish[4] && iNewRowFinish[5] && iNewRowFinish[6])
                    {
                        DataRow drCalendarNew = dtCalendar.NewRow();

                        for (int i = 0; i < 7; i++)
                        {
                            if (dtCall.AddDays(i) < dtStart || dtCall.AddDays(i) > dtEnd)
                            { }
                            else
                                drCalendarNew[i] = "<center>(" + iNewRow[i] + "/" + iTotalEmp + ")</center>";
                            iNewRow[i] = 0;
                            iNewRowFinish[i] = false;
                            bPublicRow[i] = false;
                        }
                        dtCalendar.Rows.Add(drCalendarNew);

                        drCalendarNew = dtCalendar.NewRow();
                        dtCalendar.Rows.Add(drCalendarNew);
                        dtCall = dtCall.AddDays(7);
                        if (dtCall >= dtEnd) { break; }
                    }
                    // Writes the day-number row when every column counter is zero, which is the
                    // case at the start of each week. Days outside the month are grey and days
                    // inside it are large and bold.
                    if (iNewRow[0] == 0 && iNewRow[1] == 0 && iNewRow[2] == 0 && iNewRow[3] == 0 && iNewRow[4] == 0 && iNewRow[5] == 0 && iNewRow[6] == 0)
                    {
                        DataRow drCalendarNew = dtCalendar.NewRow();
                        for (int i = 0; i < 7; i++)
                        {
                            if (dtCall.AddDays(i) < dtStart || dtCall.AddDays(i) > dtEnd)
                                drCalendarNew[i] = "<font color='#AAAAAA'>" + dtCall.AddDays(i).Day + "</font>";
                            else
                                drCalendarNew[i] = "<center><font color='#3366FF' size='4'><b>" + dtCall.AddDays(i).Day + "</b></font></center>";
                        }
                        dtCalendar.Rows.Add(drCalendarNew);
                    }

                    DataRow drNew = dtCalendar.NewRow();
                    for (int i = 0; i < 7; i++)
                    {
                        // Days outside the month need no records and are marked finished at once,
                        // so the all-finished check can pass.
                        if (dtCall.AddDays(i) < dtStart || dtCall.AddDays(i) > dtEnd)
                            iNewRowFinish[i] = true;
                        else
                        {
                            if (!iNewRowFinish[i])
                            {
                                bool chkLvTrx = false;
                                // On the first pass for a day, a holiday name fills the cell and
                                // leave records wait for the next pass. Days without a holiday go
                                // straight to their leave records. bPublicRow makes sure the
                                // holiday check runs only once per week.
                                if (!bPublicRow[i])
                                {
                                    if (dtPublicDatCal.Rows.Count > 0)
                                    {
                                        DataRow[] rows1 = dtPublicDatCal.Select("[DATE]='" + dtCall.AddDays(i).ToString("yyyy-MM-dd") + "'");
                                        if (rows1.Length > 0)
                                            drNew[i] = "<font color='#FF0000'><b>" + Lorrerex.DataUtil.Extensions.ToStringTrim(rows1[0]["DESC"]) + "</b></font>";
                                        else
                                            chkLvTrx = true;
                                    }
                                    else
                                        chkLvTrx = true;
                                    bPublicRow[i] = true;
                                }
                                else
                                    chkLvTrx = true;
                                if (chkLvTrx)
                                {
                                    // Each pass writes the record at position iNewRow for this
                                    // date, so successive rows list successive records. Pending
                                    // ("c") records use the same colour as the Pending legend row
                                    // added at the end.
                                    DataRow[] rows = dtLeavTrx.Select("[DATE]='" + dtCall.AddDays(i).ToString("yyyy-MM-dd") + "'");
                                    if (rows.Length > 0)
                                    {
                                        if (Lorrerex.DataUtil.Extensions.ToStringTrim(rows[iNewRow[i]]["APPROVED"]) == "c")
                                            drNew[i] = "<font color='#FF5C33'>";
                                        else
                                            drNew[i] = "<font color='#000000'>";
                                        drNew[i] += HttpUtility.HtmlEncode(Lorrerex.DataUtil.Extensions.ToStringTrim(rows[iNewRow[i]]["EMP_NAME"])) + " - ";
                                        // Days and hours are added only when the value parses as a
                                        // number and is greater than zero, so a record can show
                                        // both, one of them or neither.
                                        if (Lorrerex.DataUtil.Misc.IsDouble(rows[iNewRow[i]]["DAY"]) && rows[iNewRow[i]]["DAY"].ToDouble() > 0)
                                        {
                                            drNew[i] += " " + Lorrerex.DataUtil.Extensions.ToStringTrim(rows[iNewRow[i]]["DAY"]) + " day ";
                                        }
                                        if (Lorrerex.DataUtil.Misc.IsDouble(rows[iNewRow[i]]["HOUR"]) && rows[iNewRow[i]]["HOUR"].ToDouble() > 0)
                                        {
                                            drNew[i] += " " + Lorrerex.DataUtil.Extensions.ToStringTrim(rows[iNewRow[i]]["HOUR"]) + " hour ";
                                        }
                                        if (!string.IsNullOrEmpty(rows[iNewRow[i]]["AM_PM"].ToString()))
                                        {
                                            drNew[i] += " " + Lorrerex.DataUtil.Extensions.ToStringTrim(rows[iNewRow[i]]["AM_PM"]);
                                        }
                                        drNew[i] += " " + Lorrerex.DataUtil.Extensions.ToStringTrim(rows[iNewRow[i]]["LEAVE_CODE"]);
                                        drNew[i] += "</font>";
                                        iNewRow[i]++;
                                    }
                                    // The column is finished once every record for the date has
                                    // been written. A date with no records is finished on its
                                    // first leave pass.
                                    if (rows.Length == iNewRow[i])
                                        iNewRowFinish[i] = true;
                                }
                            }
                        }
                    }
                    dtCalendar.Rows.Add(drNew);
                }

                // An empty row followed by the legend heading and a sample Pending entry goes
                // after the last week.
                DataRow drNewLegend = dtCalendar.NewRow();
                dtCalendar.Rows.Add(drNewLegend);

                drNewLegend = dtCalendar.NewRow();
                drNewLegend[0] = "<center><font color='#3366FF' size='4'><b>Legend</b></font></center>";
                dtCalendar.Rows.Add(drNewLegend);

                drNewLegend = dtCalendar.NewRow();
                drNewLegend[0] = "<center><font color='#FF5C33'>Pending</font></center>";
                dtCalendar.Rows.Add(drNewLegend);

                // Binding the table to a DataGrid lets ExportToExcel render it as an HTML table.
                // The file name holds the year, month and employee number.
                DataGrid dgCalendar = new DataGrid();
                dgCalendar.DataSource = dtCalendar;
                dgCalendar.DataBind();

                ExportToExcel("Calendar_" + dtStart.ToString("yyyy_MM_") + LoginSession.EmpNo + ".xls", dgCalendar);
                dgCalendar = null;
                dgCalendar.Dispose();
            }

            /// <summary>
            /// Replaces the page output with the rendered grid HTML and marks it as an Excel
            /// attachment. Response.End then stops the request, so the calendar page itself is not
            /// rendered for this postback.
            /// </summary>
            private void ExportToExcel(string strFileName, DataGrid dg)
            {
                Response.ClearContent();
                Response.AddHeader("content-disposition", "attachment; filename=" + strFileName);
                Response.ContentType = "application/excel";
                StringWriter sw = new StringWriter();
                HtmlTextWriter htw = new HtmlTextWriter(sw);
                dg.RenderControl(htw);
                Response.Write(sw.ToString());
                Response.End();
            }

            /// <summary>
            /// Left empty because the postback alone is enough: OnPreRender rebuilds the calendar
            /// from the dropdown values on every request.
            /// </summary>
            protected void ddlYear_SelectedIndexChanged(object sender, EventArgs e)
            {
            }

            /// <summary>
            /// Same as the year handler; the new month is read from the dropdown when
            /// CreateCustomDays runs on this postback.
            /// </summary>
            protected void ddlMonth_SelectedIndexChanged(object sender, EventArgs e)
            {
            }

            /// <summary>
            /// Stores the chosen indirect level as the selected index in text form, then redirects
            /// to the same page. The next request rebuilds the queries using that level, and
            /// OnPreRender restores the selection.
            /// </summary>
            protected void ddlIndirect_SelectedIndexChanged(object sender, EventArgs e)
            {
                Lorrerex.WebUtil.LoginSession.IndirectView = ddlIndirect.SelectedIndex.ToString();
                Page.Response.Redirect(Page.Request.ServerVariables["script_name"].ToString(), false);
            }

            /// <summary>
            /// Left empty; the postback it causes is what makes OnPreRender rebuild the calendar.
            /// </summary>
            protected void chkMyCalendar_CheckedChanged(object sender, EventArgs e)
            {
            }

            /// <summary>
            /// Left empty; GetCalSqlQuery reads the view-by value directly during the rebuild this
            /// postback triggers.
            /// </summary>
            protected void ddlViewBy_SelectedIndexChanged(object sender, EventArgs e)
            {
            }

            /// <summary>
            /// Chooses the employee scope and builds the SQL strings. SQLDdl lists employees in
            /// scope with department and section names, and SQL lists their leave rows for the
            /// selected month. The branch is picked by a selected employee first, then by access
            /// level: "emp", "sup", "entry", "sa" or "admin". For any other level both strings are
            /// left unchanged. The method returns false with ErrMsg set when a lookup query fails,
            /// and true otherwise.
            /// </summary>
            private bool GetCalSqlQuery(ref int iTotalEmp, ref string SQL, ref string SQLDdl)
            {
                int iYear = Convert.ToInt32(ddlYear.SelectedValue.Trim());
                int iMonth = Convert.ToInt32(ddlMonth.SelectedValue.Trim());
                DateTime dtStart = new DateTime(iYear, iMonth, 1);
                DateTime dtEnd = dtStart.AddMonths(1).AddDays(-1);
                string strFilterDep = "";
                string strFilterDepLV = "";
                // The default status condition keeps only rows whose APPROVED value is not W, N or
                // Z.
                string strActiveStatus = " AND APPROVED NOT IN ('W','N','Z') ";
                bool bConnected = false;
                string SQLNonDDl = string.Empty;
                string sQuery = string.Empty;
                string strEmp = string.Empty;
                DataTable dtQuery = new DataTable();
                DataTable dtConnect = new DataTable();

                // strFilterDep follows the user's current dropdown choices. strFilterDepLV limits
                // non-admin, non-cross-database users to their own department or section, but only
                // on the first request, when the lists are being loaded.
                if (ddlDepartment.Visible)
                {
                    if (ddlDepartment.SelectedValue.Trim() != "")
                    {
                        strFilterDep = " AND " + "DEPARTMENT_CODE = " + Extensions.MyNull("'" + ddlDepartment.SelectedValue.Trim().Replace("'", "''") + "'");
                    }
                    if (bLoadDDLDepartment)
                        if (Lorrerex.WebUtil.LoginSession.EmpNo.ToUpper() != "ADMIN" && Lorrerex.WebUtil.LoginSession.ELeaveAccess != "admin" && Lorrerex.WebUtil.LoginSession.CrossDatabase != "Yes")
                            strFilterDepLV = " AND " + "DEPARTMENT_CODE = " + Extensions.MyNull("'" + Lorrerex.WebUtil.LoginSession.EmpDepartment + "'");
                }
                if (ddlSection.Visible)
                {
                    if (ddlSection.SelectedValue != "")
                    {
                        strFilterDep = strFilterDep + " AND " + "SECTION_CODE = " + Extensions.MyNull("'" + ddlSection.SelectedValue.Replace("'", "''") + "'");
                    }
                    if (bLoadDDLSection)
                        if (Lorrerex.WebUtil.LoginSession.EmpNo.ToUpper() != "ADMIN" && Lorrerex.WebUtil.LoginSession.ELeaveAccess != "admin" && Lorrerex.WebUtil.LoginSession.CrossDatabase != "Yes")
                            strFilterDepLV = strFilterDepLV + " AND " + "SECTION_CODE = " + Extensions.MyNull("'" + Lorrerex.WebUtil.LoginSession.EmpSection + "'");
                }
                // CalAllDefault "1" drops the own-department and own-section limit, matching the
                // way the dropdowns then default to the empty "all" entry.
                if (ELeaveSession.CalAllDefault == "1")
                    strFilterDepLV = "";

                // A configured list of excluded leave codes replaces the default status condition
                // instead of being added to it. For example, "AL,MC" becomes LEAV_TRX.LEAVE_CODE
                // NOT IN ('AL','MC').
                if (ELeaveSession.CalExcLvCd != "")
                {
                    strActiveStatus = " AND LEAV_TRX.LEAVE_CODE NOT IN ('" + ELeaveSession.CalExcLvCd.Replace(",", "','") + "') ";
                }

                // The grouping field can be configured; its label drops "_CODE", so
                // "DIVISION_CODE" gives "DIVISION" for the "(By ...)" text.
                string tmpDeptField = "DEPARTMENT_CODE";
                string tmpDeptText = "Department";
                if (ELeaveSession.ECalDeptField != "")
                {
                    tmpDeptField = ELeaveSession.ECalDeptField;
                    tmpDeptText = ELeaveSession.ECalDeptField.ToUpper().Replace("_CODE", "");
                }
                string tmpDeptMap = "DEPARTMENT_CODE";
                if (LoginSession.DeptMapField != "")
                    tmpDeptMap = LoginSession.DeptMapField;

                // Leave rows are sorted by date and then by whichever name the day cells show, so
                // each day's entries appear in display order.
                string sOrdBy = ELeaveSession.CalShowName == "1" ? "[DATE],EMP_NAME" : "[DATE],EMP_ALIAS";

                // A selected employee overrides every role rule: only that employee's leave is
                // queried and the head count is 1. LoginSession.Period must have at least six
                // characters, because its first four give the year and the next two the month for
                // the termination cut-off, which is the first day of that period.
                if (ddlEmployee.SelectedValue != "")
                {
                    SQL = @"select EMPCODE,EMPLOYEE.EMP_ALIAS,EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED,LEAV_TRX.ID,DEPARTMENT_CODE from LEAV_TRX,EMPLOYEE where LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and (EMPLOYEE.TERMINATION_DATE is null or EMPLOYEE.TERMINATION_DATE >= '" +
                            Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-" + "01') and [DATE] >= '" + dtStart.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtStart.Month.ToString()) + "-01" +
                            "' and [DATE] <= '" + dtEnd.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Day.ToString()) + "' and LEAV_TRX.EMPCODE = '" + ddlEmployee.SelectedValue.Replace("'", "''") + "' " +
                            strActiveStatus +
                            " order by " + sOrdBy;
                    iTotalEmp = 1;
                }
                else if (Lorrerex.WebUtil.LoginSession.ELeaveAccess == "emp")
                {
                    string empFilter = "";
                    #region Company Grouping
                    // With company grouping on, the employee's own company code limits both
                    // queries in the branches that add empFilter. Without a company code, no limit
                    // is added.
                    if (LoginSession.CoVersion == "1")
                    {
                        DataTable tblEmp = new DataTable();
                        if (!adpLeave.OpenTableEmployee(ref DbConn, LoginSession.EmpNo, "COMPANY_CODE", ref tblEmp, 45))
                            return false;
                        if (tblEmp.Rows.Count > 0)
                        {
                            string tmpCoCode = tblEmp.Rows[0]["COMPANY_CODE"].ToTrim();
                            if (!string.IsNullOrEmpty(tmpCoCode))
                                empFilter = " AND EMPLOYEE.COMPANY_CODE='" + tmpCoCode + "' ";
                        }
                    }


                    #endregion
                    sQueryText = "(By " + tmpDeptText + ")";


                    // CHKLVREP picks the grouping: "S" section, "V" division, "C" cost centre, "A"
                    // all staff, "F" self only, "N" nobody. Any other value keeps the configured
                    // department field.
                    SQL = "select CHKLVREP from EMPLOYEE where EMP_NO = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "'";
                    bConnected = DbConn.OpenTable(SQL, "dtChkStaff");
                    dtConnect = DbConn.dbDataSet.Tables["dtChkStaff"];
                    if (!bConnected)
                    {
                        ErrMsg = DbConn.ErrMsg;
                        return false;
                    }
                    if (dtConnect.Rows.Count > 0)
                        strEmp = dtConnect.Rows[0]["CHKLVREP"].ToString().Trim();
                    if (strEmp == "S")
                    {
                        tmpDeptField = "SECTION_CODE";
                        sQueryText = "(By Section)";
                    }
                    else if (strEmp == "V")
                    {
                        tmpDeptField = "DIVISION_CODE";
                        sQueryText = "(By Division)";
                    }
                    else if (strEmp == "C")
                    {
                        tmpDeptField = "COST_CENTRE_CODE";
                        sQueryText = "(By Cost Center)";
                    }
                    // All-staff scope applies when CalShowAll is "1" or the code is "A". The
                    // UnionEmpCal prefix is put in front of the EMPLOYEE and LEAV_TRX table names
                    // in this branch only.
                    if (ELeaveSession.ECalShowAll == "1" || strEmp == "A")
                    {
                        sQueryText = "(By All Staff)";
                        string tmpUnion = string.Empty;
                        if (ELeaveSession.UnionEmpCal != "")
                            tmpUnion = ELeaveSession.UnionEmpCal;
                        SQLDdl = "select distinct(EMP_NO),EMP_ALIAS,EMP_NAME,DEPARTMENT_CODE,CODE1.[DESC] AS DEPARTMENT_NAME,SECTION_CODE,CODE2.[DESC] AS SECTION_NAME from " + tmpUnion + "EMPLOYEE EMPLOYEE " +
                        " LEFT JOIN [CODE] CODE1 ON EMPLOYEE.DEPARTMENT_CODE=CODE1.[CODE] AND CODE1.CATEGORY='DEP' " +
                        " LEFT JOIN [CODE] CODE2 ON EMPLOYEE.SECTION_CODE=CODE2.[CODE] AND CODE2.CATEGORY='SEC' " +
                    " where (TERMINATION_DATE is null or TERMINATION_DATE >= '" +
                    Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-" + "01') " + strFilterDepLV + empFilter +
                    " order by EMP_NAME";
                        SQL = "select EMPCODE,EMPLOYEE.EMP_ALIAS,EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED,LEAV_TRX.ID,DEPARTMENT_CODE from " +
                            tmpUnion + "LEAV_TRX LEAV_TRX," + tmpUnion + "EMPLOYEE EMPLOYEE where LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and (EMPLOYEE.TERMINATION_DATE is null or EMPLOYEE.TERMINATION_DATE >= '" +
                            Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-" + "01') and [DATE] >= '" + dtStart.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtStart.Month.ToString()) + "-01" +
                            "' and [DATE] <= '" + dtEnd.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Day.ToString()) + "' " + strFilterDep + empFilter + " " + strFilterDepLV +
                            " " + strActiveStatus +
                            "  order by " + sOrdBy;
                    }
                    else if (strEmp == "F")
                    {
                        sQueryText = "(By Self)";
                        SQL = "select EMPCODE,EMPLOYEE.EMP_ALIAS,EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED,LEAV_TRX.ID,DEPARTMENT_CODE from LEAV_TRX,EMPLOYEE where LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and (EMPLOYEE.TERMINATION_DATE is null or EMPLOYEE.TERMINATION_DATE >= '" +
                            Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-" + "01') and [DATE] >= '" + dtStart.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtStart.Month.ToString()) + "-01" +
                            "' and [DATE] <= '" + dtEnd.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Day.ToString()) + "' and LEAV_TRX.EMPCODE = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' " +
                            strActiveStatus +
                            "  order by " + sOrdBy;
                        iTotalEmp = 1;
                    }
                    else if (strEmp == "N")
                    {
                        sQueryText = "(None)";

                        SQL = "select EMPCODE,EMPLOYEE.EMP_ALIAS,EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED,LEAV_TRX.ID,DEPARTMENT_CODE from LEAV_TRX,EMPLOYEE where LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and 1=2";
                        iTotalEmp = 0;
                    }
                    else if ((Lorrerex.WebUtil.LoginSession.EmpNo.ToUpper() == "ADMIN" || Lorrerex.WebUtil.LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR" || Lorrerex.WebUtil.LoginSession.IsProfileAdmin == "1") && ELeaveSession.AdmAppBehalf == "1")
                    {
                        sQueryText = "(By All Staff)";
                        SQLDdl = "select distinct(EMP_NO),EMP_ALIAS,EMP_NAME,DEPARTMENT_CODE,CODE1.[DESC] AS DEPARTMENT_NAME,SECTION_CODE,CODE2.[DESC] AS SECTION_NAME from EMPLOYEE " +
                        " LEFT JOIN [CODE] CODE1 ON EMPLOYEE.DEPARTMENT_CODE=CODE1.[CODE] AND CODE1.CATEGORY='DEP' " +
                        " LEFT JOIN [CODE] CODE2 ON EMPLOYEE.SECTION_CODE=CODE2.[CODE] AND CODE2.CATEGORY='SEC' " +
                        "where (TERMINATION_DATE is null or TERMINATION_DATE >= '" +
                        Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-" + "01') " + strFilterDepLV +
                        " order by EMP_NAME";
                        SQL = "select EMPCODE,EMPLOYEE.EMP_ALIAS,EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED,LEAV_TRX.ID,DEPARTMENT_CODE from LEAV_TRX,EMPLOYEE where LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and (EMPLOYEE.TERMINATION_DATE is null or EMPLOYEE.TERMINATION_DATE >= '" +
                            Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-" + "01') and [DATE] >= '" + dtStart.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtStart.Month.ToString()) + "-01" +
                            "' and [DATE] <= '" + dtEnd.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Day.ToString()) + "' " + strFilterDep + " " + strFilterDepLV +
                            " " + strActiveStatus +
                            "  order by " + sOrdBy;
                    }
                    else
                    {
                        // A saved query code in QUERYRP defines the scope. When it is empty, the
                        // department-based branch further down is used instead.
                        string sQueryCom = "";
                        string sPayQuery = "";

                        #region Condition

                        SQL = @"select QUERYRP from EMPLOYEE where EMP_NO = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "'";
                        dtConnect = new DataTable();
                        if (!DbConn.OpenTable(SQL, ref dtConnect))
                        {
                            ErrMsg = DbConn.ErrMsg;
                            return false;
                        }
                        if (dtConnect.Rows.Count > 0)
                        {
                            sQueryCom = dtConnect.Rows[0]["QUERYRP"].ToString().Trim();
                            sPayQuery = dtConnect.Rows[0]["QUERYRP"].ToString().Trim();
                        }
                        #endregion
                        if (sQueryCom != "")
                        {
                            string strQueryFilter = "";
                            // In enterprise mode, the payroll adapter turns the saved query code
                            // into the filter text. First an entry is written to the event log;
                            // any exception from that step is ignored so logging cannot stop the
                            // query from being built.
                            if (LoginSession.Enterprise == "1")
                            {
                                sQueryText = "(By Query: " + sQueryCom + ")";

                                try
                                {
                                    if (!System.Diagnostics.EventLog.SourceExists("eLeave"))
                                        System.Diagnostics.EventLog.CreateEventSource("eLeave", "eSolution");
                                    System.Diagnostics.EventLog evLog = new System.Diagnostics.EventLog("eSolution");
                                    evLog.Source = "eLeave";
                                    evLog.WriteEntry("LoginSession.Enterprise=" + LoginSession.Enterprise);
                                }
                                catch
                                {
                                }

                                EpayrollAdapter adp = new EpayrollAdapter();
                                adp.GetSubQueryForELeave(ref DbConn, sQueryCom, false, ref strQueryFilter);
                            }
                            else
                            {
                                sQueryText = "(By Query: " + sQueryCom + ")";

                                strQueryFilter = "";

                                // Builds the filter from the QUERY rows in ID order. Each row adds
                                // STATUS, a condition on an EMPLOYEE column, STATUS2 and RELATION;
                                // for example FIELD "DEPARTMENT", OP "=", VALUE "HR" and RELATION
                                // "AND" add EMPLOYEE.DEPARTMENT_CODE='HR' followed by AND.
                                SQL = "select FIELD,OP,VALUE,RELATION,[TYPE],STATUS,STATUS2 from QUERY where CODE = '" + sQueryCom + "' order by ID";
                                bConnected = DbConn.OpenTable(SQL, "dtQuery");
                                dtQuery = DbConn.dbDataSet.Tables["dtQuery"];
                                if (!bConnected)
                                {
                                    ErrMsg = DbConn.ErrMsg;
                                    return false;
                                }
                                foreach (DataRow drQuery in dtQuery.Rows)
                                {
                                    // Type "A" compares text. An empty value matches empty or
                                    // null, and plain field names such as SECTION are mapped to
                                    // their _CODE columns. Type "D" with a value writes the date
                                    // as yyyy-MM-dd in quotes. Any other type inserts the value
                                    // unquoted.
                                    if (drQuery["TYPE"].ToString().Trim() == "A")
                                    {
                                        if (drQuery["VALUE"].ToString().Trim() == "")
                                            strQueryFilter = strQueryFilter + drQuery["STATUS"].ToString().Trim() + "(" + "EMPLOYEE." + drQuery["FIELD"].ToString().Trim() + drQuery["OP"].ToString().Trim() + "'' OR EMPLOYEE." + drQuery["FIELD"].ToString().Trim() + " IS NULL) " + drQuery["STATUS2"].ToString().Trim() + " " + drQuery["RELATION"].ToString().Trim() + " ";
                                        else
                                        {
                                            string tmpQueryField = drQuery["FIELD"].ToString().Trim();
                                            if (tmpQueryField.ToUpper() == "DEPARTMENT")
                                                tmpQueryField = tmpQueryField.Replace("DEPARTMENT", "DEPARTMENT_CODE");
                                            if (tmpQueryField.ToUpper() == "COST_CENTRE")
                                                tmpQueryField = tmpQueryField.Replace("COST_CENTRE", "COST_CENTRE_CODE");
                                            if (tmpQueryField.ToUpper() == "SECTION")
                                                tmpQueryField = tmpQueryField.Replace("SECTION", "SECTION_CODE");
                                            if (tmpQueryField.ToUpper() == "CATEGORY")
                                                tmpQueryField = tmpQueryField.Replace("CATEGORY", "CATEGORY_CODE");
                                            if (tmpQueryField.ToUpper() == "OCCUPATION")
                                                tmpQueryField = tmpQueryField.Replace("OCCUPATION", "OCCUPATION_CODE");

                                            strQueryFilter = strQueryFilter + drQuery["STATUS"].ToString().Trim() + "EMPLOYEE." + tmpQueryField + drQuery["OP"].ToString().Trim() + "'" + drQuery["VALUE"].ToString().Trim().Replace("'", "''") + "' " + drQuery["STATUS2"].ToString().Trim() + " " + drQuery["RELATION"].ToString().Trim() + " ";
                                        }
                                    }
                                    else if (drQuery["TYPE"].ToString().Trim() == "D" && drQuery["VALUE"].ToString().Trim() != "")
                                    {
                                        strQueryFilter = strQueryFilter + drQuery["STATUS"].ToString().Trim() + "EMPLOYEE." + drQuery["FIELD"].ToString().Trim() + drQuery["OP"].ToString().Trim() + "'" + Convert.ToDateTime(drQuery["VALUE"]).ToString("yyyy-MM-dd") + "' " + drQuery["STATUS2"].ToString().Trim() + " " + drQuery["RELATION"].ToString().Trim() + " ";
                                    }
                                    else
                                    {
                                        strQueryFilter = strQueryFilter + drQuery["STATUS"].ToString().Trim() + "EMPLOYEE." + drQuery["FIELD"].ToString().Trim() + drQuery["OP"].ToString().Trim() + drQuery["VALUE"].ToString().Trim() + " " + drQuery["STATUS2"].ToString().Trim() + " " + drQuery["RELATION"].ToString().Trim() + " ";
                                    }
                                }

                            }
                            // A stored query code of "ALL" means everyone (1=1). An empty filter
                            // matches no one (1=0), which still leaves the user's own row through
                            // the OR EMP_NO condition below.
                            if (sPayQuery == "ALL")
                                strQueryFilter = "1=1";
                            else
                                if (strQueryFilter != "")
                                strQueryFilter = "(" + strQueryFilter + ")";
                            else
                                strQueryFilter = "1=0";

                            SQLDdl = "select distinct(EMP_NO),EMP_ALIAS,EMP_NAME,DEPARTMENT_CODE,CODE1.[DESC] AS DEPARTMENT_NAME,SECTION_CODE,CODE2.[DESC] AS SECTION_NAME from EMPLOYEE " +
                         " LEFT JOIN [CODE] CODE1 ON EMPLOYEE.DEPARTMENT_CODE=CODE1.[CODE] AND CODE1.CATEGORY='DEP' " +
                        " LEFT JOIN [CODE] CODE2 ON EMPLOYEE.SECTION_CODE=CODE2.[CODE] AND CODE2.CATEGORY='SEC' " +
                    "where (TERMINATION_DATE is null or TERMINATION_DATE >= '" +
                            Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-" + "01') and (" + strQueryFilter + " or EMPLOYEE.EMP_NO='" + Lorrerex.WebUtil.LoginSession.EmpNo + "' )" + strFilterDep + empFilter + strFilterDepLV + " order by EMP_NAME";
                            SQL = "select EMPCODE,EMPLOYEE.EMP_ALIAS,EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED,LEAV_TRX.ID,DEPARTMENT_CODE from LEAV_TRX,EMPLOYEE where LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and (" + strQueryFilter + " or LEAV_TRX.EMPCODE = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' ) and [DATE] >= '" + dtStart.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtStart.Month.ToString()) + "-01" +
                            "' and [DATE] <= '" + dtEnd.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Day.ToString()) + "' " + strFilterDep + empFilter + " " + strFilterDepLV + "  " + strActiveStatus + "  order by " + sOrdBy;

                        }
                        else
                        {
                            // Falls back to the user's own value of the grouping field: the
                            // employee sees staff sharing it, together with their own leave.
                            SQL = "select " + tmpDeptField + "," + tmpDeptMap + " from EMPLOYEE where EMP_NO = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' order by EMP_ALIAS,EMP_NAME";
                            dtConnect = new DataTable();
                            if (!DbConn.OpenTable(SQL, ref dtConnect))
                            {
                                ErrMsg = DbConn.ErrMsg;
                                return false;
                            }
                            if (dtConnect.Rows.Count > 0)
                            {
                                strEmp = dtConnect.Rows[0][tmpDeptField].ToString().Trim();
                                sQueryCom = dtConnect.Rows[0][tmpDeptMap].ToString().Trim();
                            }

                            // With company grouping and a mapping field, the user's mapped value
                            // is added as a further limit. When COCalDept lists departments, that
                            // limit applies only if the user's grouping value matches one of them;
                            // for example "D1,D2" with value "D1" applies it.
                            if (ELeaveSession.COGrouping == "1")
                                if (LoginSession.DeptMapField != "")
                                {
                                    bool bCoInclude = true;
                                    if (ELeaveSession.COCalDept != "")
                                    {
                                        bCoInclude = false;
                                        string[] strArr = ELeaveSession.COCalDept.Split(',');
                                        for (int i = 0; i < strArr.Length; i++)
                                            if (strArr[i].Trim() != "")
                                                if (strArr[i] == strEmp)
                                                    bCoInclude = true;
                                    }

                                    if (bCoInclude)
                                        empFilter = empFilter + " and EMPLOYEE." + tmpDeptMap + " = '" + sQueryCom + "'";
                                }
                            SQLDdl = "select distinct(EMP_NO),EMP_ALIAS,EMP_NAME,DEPARTMENT_CODE,CODE1.[DESC] AS DEPARTMENT_NAME,SECTION_CODE,CODE2.[DESC] AS SECTION_NAME from EMPLOYEE " +
                          " LEFT JOIN [CODE] CODE1 ON EMPLOYEE.DEPARTMENT_CODE=CODE1.[CODE] AND CODE1.CATEGORY='DEP' " +
                        " LEFT JOIN [CODE] CODE2 ON EMPLOYEE.SECTION_CODE=CODE2.[CODE] AND CODE2.CATEGORY='SEC' " +
                        " where (TERMINATION_DATE is null or TERMINATION_DATE >= '" +
                           Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-" + "01') and EMPLOYEE." + tmpDeptField + " = '" + strEmp + "'" + empFilter + strFilterDep + strFilterDepLV + " order by EMP_NAME";
                            SQL = "select EMPCODE,EMPLOYEE.EMP_ALIAS,EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED,LEAV_TRX.ID,DEPARTMENT_CODE from LEAV_TRX,EMPLOYEE where LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and (EMPLOYEE.TERMINATION_DATE is null or EMPLOYEE.TERMINATION_DATE >= '" +
                                Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-" + "01') and (EMP_NO = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' or EMPLOYEE." + tmpDeptField + " = '" + strEmp + "')" + empFilter + strFilterDep + strFilterDep + strFilterDepLV + " " + strFilterDepLV + " and [DATE] >= '" + dtStart.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtStart.Month.ToString()) + "-01" +
                                "' and [DATE] <= '" + dtEnd.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Day.ToString()) + "' " + strActiveStatus + "  order by " + sOrdBy;
                        }

                    }

                    // The view-by filter replaces only the leave query. SQLDdl, and with it the
                    // dropdowns and head count, still follow the scope chosen above. Department is
                    // the default, "0" switches to the user's division and "2" to the team.
                    if (ELeaveSession.EcalFilter.Trim() == "1")
                    {
                        //Check On Current Dept
                        SQL = @"select EMPCODE,EMPLOYEE.EMP_ALIAS,EMPLOYEE.EMP_NAME,SURNAME,[DATE],
                                     LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED,LEAV_TRX.ID,DEPARTMENT_CODE 
                                     from LEAV_TRX,EMPLOYEE 
                                     where LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO 
                                     and (EMPLOYEE.TERMINATION_DATE is null or EMPLOYEE.TERMINATION_DATE >= '" +
                        Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-" + "01') and [DATE] >= '" + dtStart.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtStart.Month.ToString()) + "-01" +
                        "' and [DATE] <= '" + dtEnd.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Day.ToString()) + "' and DEPARTMENT_CODE='" + Lorrerex.WebUtil.LoginSession.EmpDepartment + "'  " + strFilterDep + strFilterDepLV + " " + strFilterDepLV + "  " + strActiveStatus + "   order by " + sOrdBy;
                        sQueryText = "(By Deparment)";
                        if (ddlViewBy.SelectedValue.Trim() == "0")  //Check On Current Division
                        {
                            SQL = "select EMPCODE,EMPLOYEE.EMP_ALIAS,EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED,LEAV_TRX.ID,DEPARTMENT_CODE from LEAV_TRX,EMPLOYEE where LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and (EMPLOYEE.TERMINATION_DATE is null or EMPLOYEE.TERMINATION_DATE >= '" +
                                Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-" + "01') and [DATE] >= '" + dtStart.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtStart.Month.ToString()) + "-01" +
                                "' and [DATE] <= '" + dtEnd.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Day.ToString()) + "' and DIVISION_CODE='" + Lorrerex.WebUtil.LoginSession.EmpDivision + "'  " + strFilterDep + strFilterDepLV + " " + strFilterDepLV + " " + strActiveStatus + "  order by " + sOrdBy;
                            sQueryText = "(By Division)";
                        }
                        else if (ddlViewBy.SelectedValue.Trim() == "2")  //Check On Team
                        {
                            SQL = "select EMPCODE,EMPLOYEE.EMP_ALIAS,EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED,LEAV_TRX.ID,DEPARTMENT_CODE from LEAV_TRX,EMPLOYEE where LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and (EMPLOYEE.TERMINATION_DATE is null or EMPLOYEE.TERMINATION_DATE >= '" +
                                Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-" + "01') and [DATE] >= '" + dtStart.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtStart.Month.ToString()) + "-01" +
                                "' and [DATE] <= '" + dtEnd.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Day.ToString()) + "' and (SUPERVISOR_CODE='" + Lorrerex.WebUtil.LoginSession.EmpNo + "' or EMP_No in ( select EMP_NO from employee emp2 where EMP_NO= EMPLOYEE.SUPERVISOR_CODE  ) or EMP_No='" + Lorrerex.WebUtil.LoginSession.EmpNo + "' )  " + strFilterDep + strFilterDepLV + " " + strFilterDepLV + " " + strActiveStatus + "  order by " + sOrdBy;
                            sQueryText = "(By Team)";
                        }
                    }
                }
                else if (Lorrerex.WebUtil.LoginSession.ELeaveAccess == "sup")
                {
                    // The UnionSupCal text, when set, is put in front of the table names in both
                    // supervisor paths.
                    string tmpAlias = string.Empty;
                    if (ELeaveSession.UnionSupCal != "")
                        tmpAlias = ELeaveSession.UnionSupCal;

                    // report to is from remote database
                    if (Lorrerex.WebUtil.LoginSession.CrossDatabase == "Yes")
                    {
                        sQuery = "";
                        string sReportQuery = "";
                        SQLNonDDl = "select QUERYRP from SETUP where EMPID = '" +
                              Lorrerex.WebUtil.LoginSession.EmpNo + "'";
                        bConnected = DbConn.OpenTable(SQLNonDDl, "dtQuery");
                        dtQuery = DbConn.dbDataSet.Tables["dtQuery"];
                        if (!bConnected)
                        {
                            ErrMsg = DbConn.ErrMsg;
                            return false;
                        }
                        if (dtQuery.Rows.Count > 0)
                            sReportQuery = dtQuery.Rows[0]["QUERYRP"].ToString().Trim();

                        // A saved report query in SETUP defines the scope directly; its filter
                        // fragment is joined to both queries with "and".
                        if (sReportQuery != "")
                        {
                            sQueryText = "(By Query: " + sReportQuery + ")";

                            sQuery = "";
                            if (!adpQuery.GetSqlQuery(ref DbConn, sReportQuery, ref sQuery, "EMPLOYEE"))
                            {
                                ErrMsg = DbConn.ErrMsg;
                                return false;
                            }

                            SQLDdl = "select distinct(EMP_NO),EMP_ALIAS,EMP_NAME,DEPARTMENT_CODE,CODE1.[DESC] AS DEPARTMENT_NAME,SECTION_CODE,CODE2.[DESC] AS SECTION_NAME from EMPLOYEE " +
                                    " LEFT JOIN [CODE] CODE1 ON EMPLOYEE.DEPARTMENT_CODE=CODE1.[CODE] AND CODE1.CATEGORY='DEP' " +
                        " LEFT JOIN [CODE] CODE2 ON EMPLOYEE.SECTION_CODE=CODE2.[CODE] AND CODE2.CATEGORY='SEC' " +
                        " where (TERMINATION_DATE is null or TERMINATION_DATE >= '" +
                                   Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-" + "01') and " + sQuery + strFilterDep + " order by EMP_NAME";
                            SQL = "select EMPCODE,EMPLOYEE.EMP_ALIAS,EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED,LEAV_TRX.ID,DEPARTMENT_CODE from LEAV_TRX,EMPLOYEE where LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and " +
                                        sQuery + strFilterDep + " " + strFilterDepLV + " and [DATE] >= '" + dtStart.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtStart.Month.ToString()) + "-01" +
                           "' and [DATE] <= '" + dtEnd.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Day.ToString()) + "' " + strActiveStatus + "  order by " + sOrdBy;
                        }
                        else
                        {
                            //Get all their subordinates
                            sQueryText = "(By Subordinate)";

                            // Without a report query, CHKLVREP chooses an extra condition on the
                            // user's own section, division, department or cost centre, or "A" for
                            // all staff.
                            SQL = "select CHKLVREP from SETUP where EMPID = '" +
                                  Lorrerex.WebUtil.LoginSession.EmpNo + "'";
                            bConnected = DbConn.OpenTable(SQL, "dtChkStaff");
                            dtConnect = DbConn.dbDataSet.Tables["dtChkStaff"];
                            if (!bConnected)
                            {
                                ErrMsg = DbConn.ErrMsg;
                                return false;
                            }
                            if (dtConnect.Rows.Count > 0)
                                strEmp = dtConnect.Rows[0]["CHKLVREP"].ToString().Trim();
                            if (strEmp == "S")
                            {
                                sQuery = " and SECTION_CODE = '" + Lorrerex.WebUtil.LoginSession.EmpSection + "'";
                                sQueryText = "(By Section)";
                            }
                            else if (strEmp == "V")
                            {
                                sQuery = " and DIVISION_CODE = '" + Lorrerex.WebUtil.LoginSession.EmpDivision + "'";
                                sQueryText = "(By Division)";
                            }
                            else if (strEmp == "D")
                            {
                                sQuery = " and DEPARTMENT_CODE = '" + Lorrerex.WebUtil.LoginSession.EmpDepartment + "'";
                                sQueryText = "(By Department)";
                            }
                            else if (strEmp == "C")
                            {
                                sQuery = " and COST_CENTRE_CODE = '" + Lorrerex.WebUtil.LoginSession.EmpCostCentre + "'";
                                sQueryText = "(By Cost Center)";
                            }

                            if (strEmp == "A")
                            {
                                sQueryText = "(By All Staff)";
                                SQLDdl = "select distinct(EMP_NO),EMP_ALIAS,EMP_NAME,DEPARTMENT_CODE,CODE1.[DESC] AS DEPARTMENT_NAME,SECTION_CODE,CODE2.[DESC] AS SECTION_NAME from EMPLOYEE " +
                                " LEFT JOIN [CODE] CODE1 ON EMPLOYEE.DEPARTMENT_CODE=CODE1.[CODE] AND CODE1.CATEGORY='DEP' " +
                        " LEFT JOIN [CODE] CODE2 ON EMPLOYEE.SECTION_CODE=CODE2.[CODE] AND CODE2.CATEGORY='SEC' " +
                        " where (TERMINATION_DATE is null or TERMINATION_DATE >= '" +
                                              Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-" + "01') " + strFilterDep + " order by EMP_NAME";
                                SQL = "select EMPCODE,EMPLOYEE.EMP_ALIAS,EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED,LEAV_TRX.ID,DEPARTMENT_CODE from LEAV_TRX,EMPLOYEE where LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and (EMPLOYEE.TERMINATION_DATE is null or EMPLOYEE.TERMINATION_DATE >= '" +
                                     Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-" + "01') and [DATE] >= '" + dtStart.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtStart.Month.ToString()) + "-01" +
                                     "' and [DATE] <= '" + dtEnd.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Day.ToString()) + "' " + strFilterDep + strFilterDepLV + " " + strFilterDepLV + " " + strActiveStatus + "  order by " + sOrdBy;
                            }
                            else
                            {
                                SQLDdl = "select distinct(EMP_NO),EMP_NAME,EMP_ALIAS,DEPARTMENT_CODE,CODE1.[DESC] AS DEPARTMENT_NAME,SECTION_CODE,CODE2.[DESC] AS SECTION_NAME from " + tmpAlias + "EMPLOYEE EMPLOYEE " +
                                " LEFT JOIN [CODE] CODE1 ON EMPLOYEE.DEPARTMENT_CODE=CODE1.[CODE] AND CODE1.CATEGORY='DEP' " +
                        " LEFT JOIN [CODE] CODE2 ON EMPLOYEE.SECTION_CODE=CODE2.[CODE] AND CODE2.CATEGORY='SEC' " +
                        " where (TERMINATION_DATE is null or TERMINATION_DATE >= '" +
                                  Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-" + "01') " + strFilterDep + " and " +
                                  "(EMP_NO = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' or EMPLOYEE.SUPERVISOR_CODE = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' ";
                                if (ELeaveSession.LvGrpSup == "1")
                                    if (LoginSession.EmpSupGrp != "")
                                        SQLDdl = SQLDdl + " OR SUPERVISOR_CODE IN ( '" + Lorrerex.WebUtil.LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                                if (ELeaveSession.CalStandIn == "1")
                                    SQLDdl = SQLDdl + "or STIN = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' ";
                                // OneLvlCal "1" keeps only direct reports; otherwise supervisor
                                // levels two to five, and their group equivalents, are added.
                                if (ELeaveSession.OneLvlCal == "1")
                                { }
                                else
                                {
                                    SQLDdl = SQLDdl + "or EMPLOYEE.SUPERVISOR_CODE2 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' " +
                                    "or EMPLOYEE.SUPERVISOR_CODE3 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' ";
                                    SQLDdl = SQLDdl + "or EMPLOYEE.SUPERVISOR_CODE4 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' " +
                                    "or EMPLOYEE.SUPERVISOR_CODE5 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' ";
                                    if (ELeaveSession.LvGrpSup == "1")
                                    {
                                        if (LoginSession.EmpSupGrp != "")
                                        {
                                            SQLDdl = SQLDdl + " OR SUPERVISOR_CODE2 IN ( '" + Lorrerex.WebUtil.LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                                            SQLDdl = SQLDdl + " OR SUPERVISOR_CODE3 IN ( '" + Lorrerex.WebUtil.LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                                            SQLDdl = SQLDdl + " OR SUPERVISOR_CODE4 IN ( '" + Lorrerex.WebUtil.LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                                            SQLDdl = SQLDdl + " OR SUPERVISOR_CODE5 IN ( '" + Lorrerex.WebUtil.LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                                        }
                                    }
                                }
                                // Employees listed in ViewApprLvQuery are added so their leave
                                // history is visible. The comma list is turned into a quoted IN
                                // list.
                                if (ELeaveSession.ViewApprLv == "1")
                                    SQLDdl = SQLDdl + " or EMP_NO in ('" + ELeaveSession.ViewApprLvQuery.Replace(",", "','") + "')"; //Allow Subordinate To View Shared Leave History

                                SQLDdl = SQLDdl + ") order by EMP_NAME";

                                // This leave query joins EMPLEAVE by ID and checks supervisors on
                                // the leave record instead of on the employee row.
                                SQL = "select " + tmpAlias + "LEAV_TRX.EMPCODE," + tmpAlias + "EMPLOYEE.EMP_ALIAS," + tmpAlias + "EMPLOYEE.EMP_NAME,SURNAME,[DATE]," + tmpAlias + "LEAV_TRX.LEAVE_CODE," + tmpAlias + "LEAV_TRX.DAY," + tmpAlias + "LEAV_TRX.HOUR,AM_PM,APPROVED," + tmpAlias + "LEAV_TRX.ID,DEPARTMENT_CODE from " +
                                    tmpAlias + "LEAV_TRX," + tmpAlias + "EMPLOYEE," + tmpAlias + "EMPLEAVE where " +
                                    tmpAlias + "LEAV_TRX.ID=" + tmpAlias + "EMPLEAVE.ID AND " +
                                    tmpAlias + "LEAV_TRX.EMPCODE = " + tmpAlias + "EMPLOYEE.EMP_NO and (" +
                                    tmpAlias + "EMPLOYEE.TERMINATION_DATE is null or " + tmpAlias + "EMPLOYEE.TERMINATION_DATE >= '" +
                                    Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-" + "01') and [DATE] >= '" + dtStart.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtStart.Month.ToString()) + "-01" +
                                    "' and [DATE] <= '" + dtEnd.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Day.ToString()) + "' " + strFilterDep + " " + strFilterDepLV + " ";
                                // When CHKLVREP set an extra section, division, department or
                                // cost-centre condition, that condition replaces the supervisor OR
                                // group.
                                if (!string.IsNullOrEmpty(sQuery))
                                {
                                    SQL = SQL + sQuery;
                                }
                                else
                                {
                                    SQL = SQL + " and (EMP_NO = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' or " + tmpAlias + "EMPLEAVE.SUPERVISOR_CODE = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' ";
                                    if (ELeaveSession.LvGrpSup == "1")
                                        if (LoginSession.EmpSupGrp != "")
                                            SQL = SQL + " OR " + tmpAlias + "EMPLEAVE.SUPERVISOR_CODE IN ( '" + Lorrerex.WebUtil.LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                                    if (ELeaveSession.CalStandIn == "1")
                                        SQL = SQL + "or " + tmpAlias + "EMPLEAVE.STIN = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' ";
                                    if (ELeaveSession.OneLvlCal == "1")
                                    { }
                                    else
                                    {
                                        SQL = SQL + "or " + tmpAlias + "EMPLEAVE.SUPERVISOR_CODE2 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' or " + tmpAlias + "EMPLEAVE.SUPERVISOR_CODE3 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' ";
                                        SQL = SQL + "or " + tmpAlias + "EMPLEAVE.SUPERVISOR_CODE4 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' or " + tmpAlias + "EMPLEAVE.SUPERVISOR_CODE5 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' ";
                                        if (ELeaveSession.LvGrpSup == "1")
                                        {
                                            if (LoginSession.EmpSupGrp != "")
                                            {
                                                SQL = SQL + " OR " + tmpAlias + "EMPLEAVE.SUPERVISOR_CODE2 IN ( '" + Lorrerex.WebUtil.LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                                                SQL = SQL + " OR " + tmpAlias + "EMPLEAVE.SUPERVISOR_CODE3 IN ( '" + Lorrerex.WebUtil.LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                                                SQL = SQL + " OR " + tmpAlias + "EMPLEAVE.SUPERVISOR_CODE4 IN ( '" + Lorrerex.WebUtil.LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                                                SQL = SQL + " OR " + tmpAlias + "EMPLEAVE.SUPERVISOR_CODE5 IN ( '" + Lorrerex.WebUtil.LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                                            }
                                        }
                                    }
                                    if (ELeaveSession.ViewApprLv == "1")
                                        SQL = SQL + " or EMP_NO in ('" + ELeaveSession.ViewApprLvQuery.Replace(",", "','") + "')"; //Allow Subordinate To View Shared Leave History
                                    SQL = SQL + ")";
                                }
                                SQL = SQL + " " + strActiveStatus + "  order by " + sOrdBy;
                            }
                        }
                    }
                    else
                    {
                        //Get all their subordinates
                        sQueryText = "(By Subordinate)";
                        if (ELeaveSession.ViewApprLv == "1")
                            sQueryText = "(By Subordinate & Leave History)";
                        SQLDdl = "select distinct(EMP_NO),EMP_NAME,EMP_ALIAS,DEPARTMENT_CODE,CODE1.[DESC] AS DEPARTMENT_NAME,SECTION_CODE,CODE2.[DESC] AS SECTION_NAME from " + tmpAlias + "EMPLOYEE EMPLOYEE " +
                                " LEFT JOIN [CODE] CODE1 ON EMPLOYEE.DEPARTMENT_CODE=CODE1.[CODE] AND CODE1.CATEGORY='DEP' " +
                        " LEFT JOIN [CODE] CODE2 ON EMPLOYEE.SECTION_CODE=CODE2.[CODE] AND CODE2.CATEGORY='SEC' " +
                        " where (TERMINATION_DATE is null or TERMINATION_DATE >= '" +
                              Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-" + "01') " + strFilterDep + " and " +
                                "(EMP_NO = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' or EMPLOYEE.SUPERVISOR_CODE = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' ";
                        SQL = "select EMPCODE," + tmpAlias + "EMPLOYEE.EMP_ALIAS," + tmpAlias + "EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED," + tmpAlias + "LEAV_TRX.ID,DEPARTMENT_CODE from " + tmpAlias + "LEAV_TRX," + tmpAlias + "EMPLOYEE where " +
                            tmpAlias + "LEAV_TRX.EMPCODE = " + tmpAlias + "EMPLOYEE.EMP_NO and (" +
                            tmpAlias + "EMPLOYEE.TERMINATION_DATE is null or " + tmpAlias + "EMPLOYEE.TERMINATION_DATE >= '" +
                            Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-" + "01') and [DATE] >= '" + dtStart.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtStart.Month.ToString()) + "-01" +
                            "' and [DATE] <= '" + dtEnd.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Day.ToString()) + "'  " + strFilterDep + " " + strFilterDepLV + " and (EMP_NO = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' or SUPERVISOR_CODE = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' ";
                        // Members of the user's supervisor group count as supervisors too; the
                        // comma list is turned into a quoted IN list.
                        if (ELeaveSession.LvGrpSup == "1")
                        {
                            if (LoginSession.EmpSupGrp != "")
                            {
                                SQLDdl = SQLDdl + " OR EMPLOYEE.SUPERVISOR_CODE IN ( '" + Lorrerex.WebUtil.LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                                SQL = SQL + " OR SUPERVISOR_CODE IN ( '" + Lorrerex.WebUtil.LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                            }
                        }
                        if (ELeaveSession.CalStandIn == "1")
                        {
                            SQLDdl = SQLDdl + "or EMPLOYEE.STIN = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' ";
                            SQL = SQL + "or STIN = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' ";
                        }

                        if (ELeaveSession.OneLvlCal == "1")
                        { }
                        else
                        {
                            SQLDdl = SQLDdl + "or EMPLOYEE.SUPERVISOR_CODE2 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' " +
                                "or EMPLOYEE.SUPERVISOR_CODE3 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' ";
                            SQLDdl = SQLDdl + "or EMPLOYEE.SUPERVISOR_CODE4 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' " +
                                "or EMPLOYEE.SUPERVISOR_CODE5 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' ";

                            SQL = SQL + "or SUPERVISOR_CODE2 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' " +
                            "or SUPERVISOR_CODE3 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' ";
                            SQL = SQL + "or SUPERVISOR_CODE4 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' " +
                            "or SUPERVISOR_CODE5 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' ";
                            if (ELeaveSession.LvGrpSup == "1")
                            {
                                if (LoginSession.EmpSupGrp != "")
                                {
                                    SQLDdl = SQLDdl + " OR EMPLOYEE.SUPERVISOR_CODE2 IN ( '" + Lorrerex.WebUtil.LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                                    SQLDdl = SQLDdl + " OR EMPLOYEE.SUPERVISOR_CODE3 IN ( '" + Lorrerex.WebUtil.LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                                    SQLDdl = SQLDdl + " OR EMPLOYEE.SUPERVISOR_CODE4 IN ( '" + Lorrerex.WebUtil.LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                                    SQLDdl = SQLDdl + " OR EMPLOYEE.SUPERVISOR_CODE5 IN ( '" + Lorrerex.WebUtil.LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";

                                    SQL = SQL + " OR SUPERVISOR_CODE2 IN ( '" + Lorrerex.WebUtil.LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                                    SQL = SQL + " OR SUPERVISOR_CODE3 IN ( '" + Lorrerex.WebUtil.LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                                    SQL = SQL + " OR SUPERVISOR_CODE4 IN ( '" + Lorrerex.WebUtil.LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                                    SQL = SQL + " OR SUPERVISOR_CODE5 IN ( '" + Lorrerex.WebUtil.LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                                }
                            }

                            //Allow Stand In Access Leave
                            if (ELeaveSession.StinLvlCal == "1")
                            {
                                SQLDdl = SQLDdl + " or EMPLOYEE.STIN = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' " +
                                "or EMPLOYEE.STIN2 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' " +
                                "or EMPLOYEE.STIN3 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' " +
                                "or EMPLOYEE.STIN4 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "'";
                                SQLDdl = SQLDdl + " or EMPLOYEE.STIN_2 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' " +
                                "or EMPLOYEE.STIN2_2 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' " +
                                "or EMPLOYEE.STIN3_2 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' " +
                                "or EMPLOYEE.STIN4_2 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "'";
                                SQLDdl = SQLDdl + " or EMPLOYEE.STIN_3 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' " +
                                "or EMPLOYEE.STIN2_3 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' " +
                                "or EMPLOYEE.STIN3_3 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' " +
                                "or EMPLOYEE.STIN4_3 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "'";

                                SQL = SQL + " or STIN = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' " +
                                    "or STIN2 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' " +
                                    "or STIN3 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' " +
                                    "or STIN4 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "'";
                                SQL = SQL + " or STIN_2 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' " +
                                    "or STIN2_2 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' " +
                                    "or STIN3_2 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' " +
                                    "or STIN4_2 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "'";
                                SQL = SQL + " or STIN_3 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' " +
                                    "or STIN2_3 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' " +
                                    "or STIN3_3 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' " +
                                    "or STIN4_3 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "'";
                            }
                            // The configured text is added to both queries as written, so it must
                            // be a complete OR term that fits inside the open group.
                            if (ELeaveSession.LvGrpAppQuery != "")
                            {
                                SQLDdl = SQLDdl + ELeaveSession.LvGrpAppQuery;
                                SQL = SQL + ELeaveSession.LvGrpAppQuery;
                            }
                        }
                        if (ELeaveSession.ViewApprLv == "1")
                        {
                            SQLDdl = SQLDdl + " or EMP_NO in ('" + ELeaveSession.ViewApprLvQuery.Replace(",", "','") + "')"; //Allow Subordinate To View Shared Leave History
                            SQL = SQL + " or EMP_NO in ('" + ELeaveSession.ViewApprLvQuery.Replace(",", "','") + "')"; //Allow Subordinate To View Shared Leave History
                        }
                        string strQuery = "";

                        #region Special Indirect Supervisor Case
                        // SUPREL names further supervisors whose staff this user may see. Their
                        // staff are added through every supervisor level.
                        SQLNonDDl = "select SUPREL from SETUP where EMPID = '" +
                              Lorrerex.WebUtil.LoginSession.EmpNo + "'";
                        bConnected = DbConn.OpenTable(SQLNonDDl, "dtSetup");
                        DataTable dtSetup = DbConn.dbDataSet.Tables["dtSetup"];
                        if (!bConnected)
                        {
                            ErrMsg = DbConn.ErrMsg;
                            return false;
                        }
                        if (dtSetup.Rows.Count > 0)
                            strQuery = dtSetup.Rows[0]["SUPREL"].ToString().Trim();
                        if (strQuery != "")
                        {
                            // The separator "a" + company code + "az" becomes a comma, and the
                            // result is quoted into an IN list. For example, company "X" with
                            // "E1aXazE2" gives ('E1','E2'). The label drops the parentheses and
                            // any empty item.
                            strQuery = strQuery.Replace("a" + LoginSession.Company + "az", ",");
                            strQuery = strQuery.Replace(",", "','");
                            strQuery = "('" + strQuery + "')";
                            sQueryText = "(By Relationship: " + strQuery.Replace("(", "").Replace(")", "").Replace(",''", "") + ")";
                            SQLDdl = SQLDdl + " or EMPLOYEE.SUPERVISOR_CODE in " + strQuery + " ";
                            SQLDdl = SQLDdl + " or EMPLOYEE.SUPERVISOR_CODE2 in " + strQuery + " ";
                            SQLDdl = SQLDdl + " or EMPLOYEE.SUPERVISOR_CODE3 in " + strQuery + " ";
                            SQLDdl = SQLDdl + " or EMPLOYEE.SUPERVISOR_CODE4 in " + strQuery + " ";
                            SQLDdl = SQLDdl + " or EMPLOYEE.SUPERVISOR_CODE5 in " + strQuery + " ";
                            SQL = SQL + " or SUPERVISOR_CODE in " + strQuery + " ";
                            SQL = SQL + " or SUPERVISOR_CODE2 in " + strQuery + " ";
                            SQL = SQL + " or SUPERVISOR_CODE3 in " + strQuery + " ";
                            SQL = SQL + " or SUPERVISOR_CODE4 in " + strQuery + " ";
                            SQL = SQL + " or SUPERVISOR_CODE5 in " + strQuery + " ";
                        }
                        #endregion

                        #region Staff Through Indirect Supervisor
                        // Indirect levels 1 to 4 replace the leave query. Level 1 collects the
                        // user's direct reports at any of the five supervisor levels, leaving out
                        // the user, and shows staff supervised by those reports. Levels 2 and 3
                        // each go one reporting level further down. Level 4 shows staff supervised
                        // by the user or by anyone collected, together with the user's own leave.
                        if (Lorrerex.WebUtil.LoginSession.IndirectView == "1" || Lorrerex.WebUtil.LoginSession.IndirectView == "2" || Lorrerex.WebUtil.LoginSession.IndirectView == "3" || Lorrerex.WebUtil.LoginSession.IndirectView == "4")
                        {
                            sQueryText = "(By " + ddlIndirect.SelectedItem.Text + ")";

                            SQL = "select EMP_NO,EMP_NAME,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3 from " + tmpAlias + "EMPLOYEE where (TERMINATION_DATE is null or TERMINATION_DATE >= '" +
                                  Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-" + "01') and ";
                            SQL = SQL + "(EMP_NO = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' or SUPERVISOR_CODE = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' ";
                            SQL = SQL + "or SUPERVISOR_CODE2 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' " +
                            "or SUPERVISOR_CODE3 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' ";
                            SQL = SQL + "or SUPERVISOR_CODE4 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' " +
                             "or SUPERVISOR_CODE5 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' ";
                            SQL = SQL + ") order by EMP_NAME";
                            dtConnect = new DataTable();
                            if (!DbConn.OpenTable(SQL, ref dtConnect))
                            {
                                ErrMsg = DbConn.ErrMsg;
                                return false;
                            }
                            string strSubChk = string.Empty;
                            string strAllsub = string.Empty;
                            // The user's own row is skipped, so level 1 does not count the user as
                            // their own subordinate.
                            foreach (DataRow drConnect in dtConnect.Rows)
                                if (Lorrerex.WebUtil.LoginSession.EmpNo != drConnect["EMP_NO"].ToString().Trim())
                                    strSubChk = strSubChk + "'" + drConnect["EMP_NO"].ToString().Trim() + "',";
                            strAllsub = strAllsub + strSubChk;
                            //Get Subordinate of subordinate
                            if (Lorrerex.WebUtil.LoginSession.IndirectView == "2" || Lorrerex.WebUtil.LoginSession.IndirectView == "3" || Lorrerex.WebUtil.LoginSession.IndirectView == "4")
                            {
                                SQL = "select EMP_NO,EMP_NAME from " + tmpAlias + "EMPLOYEE where (TERMINATION_DATE is null or TERMINATION_DATE >= '" +
                                      Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-" + "01') and SUPERVISOR_CODE in (" + strSubChk + "'') order by " + tmpAlias + "EMPLOYEE.EMP_NAME";
                                dtConnect = new DataTable();
                                if (!DbConn.OpenTable(SQL, ref dtConnect))
                                {
                                    ErrMsg = DbConn.ErrMsg;
                                    return false;
                                }
                                strSubChk = "";
                                foreach (DataRow drConnect in dtConnect.Rows)
                                    strSubChk = strSubChk + "'" + drConnect["EMP_NO"].ToString().Trim() + "',";
                                strAllsub = strAllsub + strSubChk;
                                if (Lorrerex.WebUtil.LoginSession.IndirectView == "3" || Lorrerex.WebUtil.LoginSession.IndirectView == "4")
                                {
                                    SQL = "select EMP_NO,EMP_NAME from " + tmpAlias + "EMPLOYEE where (TERMINATION_DATE is null or TERMINATION_DATE >= '" +
                                          Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-" + "01') and SUPERVISOR_CODE in (" + strSubChk + "'') order by " + tmpAlias + "EMPLOYEE.EMP_NAME";
                                    dtConnect = new DataTable();
                                    if (!DbConn.OpenTable(SQL, ref dtConnect))
                                    {
                                        ErrMsg = DbConn.ErrMsg;
                                        return false;
                                    }
                                    strSubChk = "";
                                    foreach (DataRow drConnect in dtConnect.Rows)
                                        strSubChk = strSubChk + "'" + drConnect["EMP_NO"].ToString().Trim() + "',";
                                    strAllsub = strAllsub + strSubChk;
                                    if (Lorrerex.WebUtil.LoginSession.IndirectView == "4")
                                        strSubChk = "'" + Lorrerex.WebUtil.LoginSession.EmpNo + "'," + strAllsub;
                                }
                            }
                            // Each list ends with a comma, so '' is appended to close the IN list;
                            // an empty list becomes ('') and matches no supervisor code. The group
                            // opened here is closed by the shared closing step below.
                            SQL = "select EMPCODE," + tmpAlias + "EMPLOYEE.EMP_ALIAS," + tmpAlias + "EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED," + tmpAlias + "LEAV_TRX.ID,DEPARTMENT_CODE from " + tmpAlias + "LEAV_TRX," + tmpAlias + "EMPLOYEE where " +
                                tmpAlias + "LEAV_TRX.EMPCODE = " + tmpAlias + "EMPLOYEE.EMP_NO and (" +
                                tmpAlias + "EMPLOYEE.TERMINATION_DATE is null or " + tmpAlias + "EMPLOYEE.TERMINATION_DATE >= '" +
                                Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-" + "01') and [DATE] >= '" + dtStart.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtStart.Month.ToString()) + "-01" +
                                "' and [DATE] <= '" + dtEnd.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Day.ToString()) + "' " + strFilterDep + strFilterDepLV + " " + strFilterDepLV + " and (SUPERVISOR_CODE in (" + strSubChk + "'') ";
                            if (Lorrerex.WebUtil.LoginSession.IndirectView == "4")
                                SQL = SQL + "or EMP_NO = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' ";
                        }
                        #endregion

                        // Closes the OR group opened for SQLDdl. Any term added between the
                        // opening and this line must be an OR term for the parentheses to balance.
                        SQLDdl = SQLDdl + ") order by EMP_NAME";

                        // Closes whichever group SQL currently has open, either the supervisor
                        // chain or the indirect SUPERVISOR_CODE group, then adds the status
                        // condition and the ordering.
                        SQL = SQL + ")  " + strActiveStatus + "  order by " + sOrdBy;
                    }
                }
                else if (Lorrerex.WebUtil.LoginSession.ELeaveAccess == "entry")
                {
                    sQueryText = "(By Staff)";

                    if (ELeaveSession.AllIsEntry == "1")
                    {
                        SQLDdl = "select distinct(EMP_NO),EMP_ALIAS,EMP_NAME,DEPARTMENT_CODE,CODE1.[DESC] AS DEPARTMENT_NAME,SECTION_CODE,CODE2.[DESC] AS SECTION_NAME from EMPLOYEE " +
                        " LEFT JOIN [CODE] CODE1 ON EMPLOYEE.DEPARTMENT_CODE=CODE1.[CODE] AND CODE1.CATEGORY='DEP' " +
                        " LEFT JOIN [CODE] CODE2 ON EMPLOYEE.SECTION_CODE=CODE2.[CODE] AND CODE2.CATEGORY='SEC' " +
                        "where (TERMINATION_DATE is null or TERMINATION_DATE >= '" +
                        Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-" + "01') " + strFilterDepLV +
                        " order by EMP_NAME";

                        SQL = "select EMPCODE,EMPLOYEE.EMP_ALIAS,EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED,LEAV_TRX.ID,DEPARTMENT_CODE from LEAV_TRX,EMPLOYEE where LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and (EMPLOYEE.TERMINATION_DATE is null or EMPLOYEE.TERMINATION_DATE >= '" +
                          Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-" + "01') and EMPLOYEE." + tmpDeptField + " = '" + Lorrerex.WebUtil.LoginSession.EmpDepartment + "'" + strFilterDepLV + " " + strFilterDep + " and [DATE] >= '" + dtStart.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtStart.Month.ToString()) + "-01" +
                          "' and [DATE] <= '" + dtEnd.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Day.ToString()) + "' " + strFilterDep + " " + strFilterDepLV + "  " + strActiveStatus + "  order by " + sOrdBy;
                    }
                    else
                    {
                        // LvGrpAppQuery2 is added to both queries as written, so it must start
                        // with its own connector such as "and".
                        if (ELeaveSession.LvGrpAppQuery2 != "")
                        {
                            SQLDdl = "select distinct(EMP_NO),EMP_ALIAS,EMP_NAME,DEPARTMENT_CODE,CODE1.[DESC] AS DEPARTMENT_NAME,SECTION_CODE,CODE2.[DESC] AS SECTION_NAME from EMPLOYEE " +
                            " LEFT JOIN [CODE] CODE1 ON EMPLOYEE.DEPARTMENT_CODE=CODE1.[CODE] AND CODE1.CATEGORY='DEP' " +
                        " LEFT JOIN [CODE] CODE2 ON EMPLOYEE.SECTION_CODE=CODE2.[CODE] AND CODE2.CATEGORY='SEC' " +
                        " where (TERMINATION_DATE is null or TERMINATION_DATE >= '" +
                                   Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-" + "01') " + ELeaveSession.LvGrpAppQuery2 + " " + strFilterDepLV + " " + strFilterDep + " order by EMP_NAME";

                            SQL = "select EMPCODE,EMPLOYEE.EMP_ALIAS,EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED,LEAV_TRX.ID,DEPARTMENT_CODE from LEAV_TRX,EMPLOYEE where LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and (EMPLOYEE.TERMINATION_DATE is null or EMPLOYEE.TERMINATION_DATE >= '" +
                              Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-" + "01') " + ELeaveSession.LvGrpAppQuery2 + " and [DATE] >= '" + dtStart.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtStart.Month.ToString()) + "-01" +
                              "' and [DATE] <= '" + dtEnd.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Day.ToString()) + "' " + strFilterDep + strFilterDepLV + " " + strFilterDepLV + " " + strActiveStatus + "  order by " + sOrdBy;
                        }
                        else if (LoginSession.IsEntryQuery != "")
                        {
                            string EmpQuery = "";

                            if (LoginSession.Enterprise == "1")
                            {
                                try
                                {
                                    if (!System.Diagnostics.EventLog.SourceExists("eLeave"))
                                        System.Diagnostics.EventLog.CreateEventSource("eLeave", "eSolution");
                                    System.Diagnostics.EventLog evLog = new System.Diagnostics.EventLog("eSolution");
                                    evLog.Source = "eLeave";
                                    evLog.WriteEntry("LoginSession.Enterprise=" + LoginSession.Enterprise);
                                }
                                catch
                                {
                                }

                                EpayrollAdapter adp = new EpayrollAdapter();
                                adp.GetSubQueryForELeave(ref DbConn, LoginSession.IsEntryQuery, false, ref EmpQuery);
                            }
                            else
                            {
                                if (!adpQuery.GetSqlQuery(ref DbConn, LoginSession.IsEntryQuery, ref EmpQuery, "EMPLOYEE"))
                                {
                                    ErrMsg = DbConn.ErrMsg;
                                    return false;
                                }
                            }

                            SQLDdl = "select distinct(EMP_NO),EMP_ALIAS,EMP_NAME,DEPARTMENT_CODE,CODE1.[DESC] AS DEPARTMENT_NAME,SECTION_CODE,CODE2.[DESC] AS SECTION_NAME from EMPLOYEE " +
                        " LEFT JOIN [CODE] CODE1 ON EMPLOYEE.DEPARTMENT_CODE=CODE1.[CODE] AND CODE1.CATEGORY='DEP' " +
                        " LEFT JOIN [CODE] CODE2 ON EMPLOYEE.SECTION_CODE=CODE2.[CODE] AND CODE2.CATEGORY='SEC' " +
                        "where (TERMINATION_DATE is null or TERMINATION_DATE >= '" +
                        Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-" + "01') and " + EmpQuery + " " + strFilterDep + " order by EMP_NAME";

                            SQL = "select EMPCODE,EMPLOYEE.EMP_ALIAS,EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED,LEAV_TRX.ID,DEPARTMENT_CODE from LEAV_TRX,EMPLOYEE where LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and (EMPLOYEE.TERMINATION_DATE is null or EMPLOYEE.TERMINATION_DATE >= '" +
                                  Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-" + "01') and " + EmpQuery + " and [DATE] >= '" + dtStart.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtStart.Month.ToString()) + "-01" +
                                  "' and [DATE] <= '" + dtEnd.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Day.ToString()) + "' " + strFilterDep + " " + strFilterDepLV + " " + strFilterDepLV + "  " + strActiveStatus + "  order by " + sOrdBy;
                        }
                        else
                        {
                            SQLDdl = "select distinct(EMP_NO),EMP_ALIAS,EMP_NAME,DEPARTMENT_CODE,CODE1.[DESC] AS DEPARTMENT_NAME,SECTION_CODE,CODE2.[DESC] AS SECTION_NAME from EMPLOYEE " +
                            " LEFT JOIN [CODE] CODE1 ON EMPLOYEE.DEPARTMENT_CODE=CODE1.[CODE] AND CODE1.CATEGORY='DEP' " +
                        " LEFT JOIN [CODE] CODE2 ON EMPLOYEE.SECTION_CODE=CODE2.[CODE] AND CODE2.CATEGORY='SEC' " +
                        "where (TERMINATION_DATE is null or TERMINATION_DATE >= '" +
                                   Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-" + "01') and APPLYSTP in ('" + Lorrerex.WebUtil.LoginSession.IsEntry.Replace(",", "','") + "') " + strFilterDepLV + " order by EMP_NAME";

                            SQL = "select EMPCODE,EMPLOYEE.EMP_ALIAS,EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED,LEAV_TRX.ID,DEPARTMENT_CODE from LEAV_TRX,EMPLOYEE where LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and (EMPLOYEE.TERMINATION_DATE is null or EMPLOYEE.TERMINATION_DATE >= '" +
                                 Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-" + "01') and APPLYSTP in ('" + Lorrerex.WebUtil.LoginSession.IsEntry.Replace(",", "','") + "') " + strFilterDep + strFilterDepLV + " and [DATE] >= '" + dtStart.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtStart.Month.ToString()) + "-01" +
                                  "' and [DATE] <= '" + dtEnd.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Day.ToString()) + "' " + strFilterDep + " " + strFilterDepLV + " " + strFilterDepLV + "  " + strActiveStatus + "  order by " + sOrdBy;
                        }
                    }
                }
                else if (Lorrerex.WebUtil.LoginSession.ELeaveAccess == "sa")
                {
                    sQueryText = "(By Company)";
                    SQLDdl = "select distinct(EMP_NO),EMP_ALIAS,EMP_NAME,DEPARTMENT_CODE,CODE1.[DESC] AS DEPARTMENT_NAME,SECTION_CODE,CODE2.[DESC] AS SECTION_NAME from EMPLOYEE " +
                        " LEFT JOIN [CODE] CODE1 ON EMPLOYEE.DEPARTMENT_CODE=CODE1.[CODE] AND CODE1.CATEGORY='DEP' " +
                        " LEFT JOIN [CODE] CODE2 ON EMPLOYEE.SECTION_CODE=CODE2.[CODE] AND CODE2.CATEGORY='SEC' " +
                        "where (TERMINATION_DATE is null or TERMINATION_DATE >= '" +
                        Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-" + "01') " + strFilterDep + " order by EMP_NAME";

                    SQL = "select EMPCODE,EMPLOYEE.EMP_ALIAS,EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED,LEAV_TRX.ID,DEPARTMENT_CODE from LEAV_TRX,EMPLOYEE where LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and (EMPLOYEE.TERMINATION_DATE is null or EMPLOYEE.TERMINATION_DATE >= '" +
                      Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-" + "01') and [DATE] >= '" + dtStart.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtStart.Month.ToString()) + "-01" +
                      "' and [DATE] <= '" + dtEnd.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Day.ToString()) + "' " + strFilterDep + " " + strFilterDepLV + " " + strActiveStatus + "  order by " + sOrdBy;
                }
                else if (Lorrerex.WebUtil.LoginSession.ELeaveAccess == "admin")
                {
                    string addQuery = string.Empty;
                    sQueryText = "(By All Staff)";
                    if (!string.IsNullOrEmpty(ELeaveSession.DefineQuery))
                    {
                        sQueryText = "(query : " + ELeaveSession.DefineQuery + ")";
                        addQuery = " AND " + adpQuery.GetSubQuery(ref DbConn, ELeaveSession.DefineQuery);
                    }
                    if (!string.IsNullOrEmpty(ELeaveSession.UserACQuery))
                    {
                        sQueryText = "(query : " + ELeaveSession.UserACQuery + ")";
                        addQuery = " AND " + adpQuery.GetSubQuery(ref DbConn, "PQUERY", ELeaveSession.UserACQuery);
                    }
                    if (!string.IsNullOrEmpty(ELeaveSession.AccessCompany))
                    {
                        sQueryText = "(comp : " + ELeaveSession.AccessCompany + ")";
                        addQuery = " AND EMPLOYEE.COMPANY_CODE in ('" + ELeaveSession.AccessCompany.Replace(",", "','") + "')";
                    }
                    SQLDdl =
                            "select distinct(EMP_NO),EMP_ALIAS,EMP_NAME,DEPARTMENT_CODE,CODE1.[DESC] AS DEPARTMENT_NAME,SECTION_CODE,CODE2.[DESC] AS SECTION_NAME from EMPLOYEE " +
                        " LEFT JOIN [CODE] CODE1 ON EMPLOYEE.DEPARTMENT_CODE=CODE1.[CODE] AND CODE1.CATEGORY='DEP' " +
                        " LEFT JOIN [CODE] CODE2 ON EMPLOYEE.SECTION_CODE=CODE2.[CODE] AND CODE2.CATEGORY='SEC' " +
                        "where (TERMINATION_DATE is null or TERMINATION_DATE >= '" +
                           Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-" + "01') " + strFilterDep + addQuery + " order by EMP_NAME";

                    SQL = "select EMPCODE,EMPLOYEE.EMP_ALIAS,EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED,LEAV_TRX.ID,DEPARTMENT_CODE from LEAV_TRX,EMPLOYEE where LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and (EMPLOYEE.TERMINATION_DATE is null or EMPLOYEE.TERMINATION_DATE >= '" +
                      Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-" + "01') and [DATE] >= '" + dtStart.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtStart.Month.ToString()) + "-01" +
                      "' and [DATE] <= '" + dtEnd.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtEnd.Day.ToString()) + "' " + strFilterDep + " " + strFilterDepLV + " " + strActiveStatus + addQuery + "  order by " + sOrdBy;
                }
                return true;
            }
        }
}
