/*
 * Shows a monthly leave calendar for an employee, department or section selection. On first load,
 * Page_Load reads the token and config items, InitializeLayout sets legend and filter visibility
 * from ELeaveSession flags, BindData_OnPostBack fills the year list and preselects the session
 * year and month, and BindData builds the calendar. BindData loads employee, employment and scheme
 * data, asks the leave handler for the employee and transaction filters, fills the filter lists
 * once, then merges leave items, public holidays and off days into a custom-day list. That list is
 * kept in Session["customDays"] and sent to the browser as a script block. Each of the seven
 * SelectedIndexChanged handlers only reruns BindData, and every step that fails sets ErrMsg and
 * stops the rest.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.Engine.Leave;
using Lorrerex.WebUtil;
using System.Drawing;
using Infragistics.WebUI.WebSchedule;
using Lorrerex.eSolution.Class;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Controls;

namespace Lorrerex.eSolution.eLeave
{
    /// <summary>
    /// Page code for the calendar, built on ELeaveBasePage, which supplies ErrMsg, LoginSession and
    /// ELeaveSession.
    /// </summary>
    public class LeaveCalendar2 : ELeaveBasePage
    {
        protected HtmlForm form1;
        protected Lorrerex.eSolution.Controls.SiteMapBar ucSiteMapBar;
        protected Panel pnlEmpInfo;
        protected Label lblPeriod;
        protected DropDownList ddlMonth;
        protected DropDownList ddlYear;
        protected DropDownList ddlIndirect;
        protected DropDownList ddlViewBy;
        protected Label lblEmp;
        protected DropDownList ddlEmployee;
        protected Label lblDept;
        protected DropDownList ddlDepartment;
        protected Label lblSection;
        protected DropDownList ddlSection;
        protected Lorrerex.eSolution.Controls.WebCalendar Calendar2;
        protected HtmlTable tblLegend;
        protected HtmlGenericControl divPendingColor;
        protected Label lblPending;
        protected HtmlGenericControl divRecommended;
        protected HtmlGenericControl divRecommendedColor;
        protected Label lblRecommended;
        protected Label lblToday;

        /// <summary>
        /// Leave_Handler derives the calendar queries and day lists, and Control_Handler turns data
        /// rows into drop-down items.
        /// </summary>
        private Lorrerex.Engine.Leave.Leave_Handler hdlrLeave = new Leave_Handler();
        private Lorrerex.Engine.Leave.Control_Handler hdlrControl = new Control_Handler();

        private Lorrerex.Engine.Leave.Adapter.EmployeeAdapter adpEmployee = new Engine.Leave.Adapter.EmployeeAdapter();
        private Lorrerex.Engine.Leave.Adapter.EmploymtAdapter adpEmployMt = new Engine.Leave.Adapter.EmploymtAdapter();
        private Lorrerex.Engine.Leave.Adapter.LeaveSetAdapter adpLeaveSet = new Engine.Leave.Adapter.LeaveSetAdapter();
        private Lorrerex.Engine.Leave.Adapter.SetupAdapter adpSetup = new Lorrerex.Engine.Leave.Adapter.SetupAdapter();
        private Lorrerex.Engine.Leave.Adapter.PublicAdapter adpPublic = new Lorrerex.Engine.Leave.Adapter.PublicAdapter();
        private Lorrerex.Engine.Leave.Adapter.EmpCldAdapter adpEmpCld = new Lorrerex.Engine.Leave.Adapter.EmpCldAdapter();

        private Lorrerex.eSolution.eLeave.Adapter.LeaveAdapter adpLeave = new Lorrerex.eSolution.eLeave.Adapter.LeaveAdapter();

        /// <summary>
        /// Both items are refilled by Page_Load on every request; itmToken is passed to each
        /// handler call in BindData.
        /// </summary>
        private Lorrerex.Engine.Leave.Class.ConfigItem itmConfig = new Engine.Leave.Class.ConfigItem();
        private Lorrerex.Engine.Leave.Class.TokenItem itmToken = new Engine.Leave.Class.TokenItem();

        /// <summary>
        /// Set only in InitializeLayout, so it stays null on postbacks and whenever the session
        /// value is empty.
        /// </summary>
        public string CalDivStyle { get; set; }
        
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs before the IsPostBack check because the drop-down handlers call BindData, which
            // needs a fresh itmToken on postbacks too.
            adpLeave.GetTokenItem(ref itmToken);
            adpLeave.GetConfigItem(ref itmConfig);

            // The order matters: BindData checks list visibility, which InitializeLayout sets, and
            // it parses the year and month lists, which BindData_OnPostBack fills.
            if (!IsPostBack)
            {
                InitializeLayout();              

                // A false result leaves ErrMsg set and skips building the calendar.
                if (!BindData_OnPostBack()) return;
                if (!BindData()) return;
            }
        }

        private void InitializeLayout()
        {
            lblPending.Text = "Leave " + ELeaveSession.PendingText;
            // An empty configured colour falls back to pink for the pending legend.
            if (ELeaveSession.CalPendColor != "")
                divPendingColor.Style.Add("background-color", ELeaveSession.CalPendColor);
            else
                divPendingColor.Style.Add("background-color", "pink");

            // Forcing access to "emp" also keeps ddlIndirect hidden further down, because that
            // list needs "sup".
            if (ELeaveSession.EmpSupCal == "1") LoginSession.ELeaveAccess = "emp";

            if (ELeaveSession.CalShowLegend == "1")
            {
                divRecommended.Visible = true;
                lblRecommended.Text = "Leave " + ELeaveSession.RecommendText;
            }
            else divRecommended.Visible = false;

            // Both "1" and "2" show the list; "2" also makes BindData put an "All Employee" item
            // at the top instead of a blank one.
            if (ELeaveSession.CalShowDDLEmp == "1" || ELeaveSession.CalShowDDLEmp == "2")
            {
                lblEmp.Visible = true;
                ddlEmployee.Visible = true;
            }

            if (ELeaveSession.CalShowDDLDep == "1" || ELeaveSession.CalShowDDLDep == "2")
            {
                ddlDepartment.Visible = true;
                lblDept.Visible = true;
            }

            if (ELeaveSession.CalShowDDLSec == "1" || ELeaveSession.CalShowDDLSec == "2")
            {
                ddlSection.Visible = true;
                lblSection.Visible = true;
            }

            // An empty session style leaves the property at its default.
            if (!String.IsNullOrEmpty(ELeaveSession.CalDivStyle)) CalDivStyle = ELeaveSession.CalDivStyle;

            // If ddlEmployee stays hidden, this single item makes its SelectedValue the login
            // number in BindData. If it is shown, BindData still counts a one-item list as
            // unloaded and adds the query rows to it.
            if (ELeaveSession.MyCal == "1")
            {
                ddlEmployee.Items.Clear();
                ddlEmployee.Items.Add(LoginSession.EmpNo);
            }

            // The default filter is trimmed and compared in upper case: DIVISION selects "0",
            // DEPARTMENT "1" and TEAM "2". Any other value keeps the list's own default selection.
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

            // The indirect list is offered only to supervisors, and only when the old style or the
            // CalIndirect flag is set. The stored IndirectView is selected only if the list has
            // that value.
            if ((LoginSession.Style == "old" || ELeaveSession.CalIndirect == "1") && LoginSession.ELeaveAccess == "sup")
            {
                ddlIndirect.Visible = true;
                if (ddlIndirect.Items.FindByValue(LoginSession.IndirectView) != null)
                    ddlIndirect.SelectedValue = LoginSession.IndirectView;
            }
        }

        /// <summary>
        /// Called only from the first-load branch of Page_Load. It loads the period column of the
        /// leave settings with company and scheme set to "NULL", newest period first, as year items
        /// whose text and value are the same.
        /// </summary>
        private bool BindData_OnPostBack()
        {
            Lorrerex.Engine.Leave.Adapter.LeaveSetAdapter.Parameter filter = new Engine.Leave.Adapter.LeaveSetAdapter.Parameter();
            filter.Query.CompanyCode = "NULL";
            filter.Query.LeaveScheme = "NULL";
            filter.Field = Lorrerex.Engine.Leave.Adapter.LeaveSetAdapter.Field.Period;
            filter.OrderBy = Lorrerex.Engine.Leave.Adapter.LeaveSetAdapter.OrderBy.PeriodDesc;

            DataTable dt = new DataTable();            
            if (!adpLeaveSet.Open(ref dt, filter))
            {
                ErrMsg = adpLeaveSet.ErrMsg;
                return false;
            }
            foreach (DataRow dr in dt.Rows)
            {
                ListItem item = new ListItem();
                item.Value = dr["PERIOD"].ToString().Trim();
                item.Text = dr["PERIOD"].ToString().Trim();
                ddlYear.Items.Add(item);
            }
            filter = null;
            dt.Clear();
            dt.Dispose();

            // The session year and month are selected only if they exist. The month is normalised
            // through ToInt, so a session value of "03" is looked up as "3".
            if (ddlYear.Items.FindByValue(LoginSession.Year) != null)
                ddlYear.SelectedValue = LoginSession.Year;
            if (ddlMonth.Items.FindByValue(LoginSession.Month.ToInt().ToString()) != null)
                ddlMonth.SelectedValue = LoginSession.Month.ToInt().ToString();

            return true;
        }

        /// <summary>
        /// Rebuilds the calendar for the selected year, month and filters. Every lookup that fails
        /// sets ErrMsg from its source and returns false before anything is written to the
        /// calendar.
        /// </summary>
        private bool BindData()
        {
            Lorrerex.Engine.Leave.Adapter.EmployeeAdapter.Parameter filter = new Lorrerex.Engine.Leave.Adapter.EmployeeAdapter.Parameter();
            Lorrerex.Engine.Leave.Adapter.LeaveTrxAdapter.Parameter filter2 = new Lorrerex.Engine.Leave.Adapter.LeaveTrxAdapter.Parameter();

            // Month bounds: for month 2 of a leap year, the start is day 1, and
            // AddMonths(1).AddDays(-1) moves from day 1 of month 3 back to day 29 of month 2.
            DateTime tmpStartDate = new DateTime(Convert.ToInt32(ddlYear.SelectedValue.Trim()), Convert.ToInt32(ddlMonth.SelectedValue.Trim()), 1);
            DateTime tmpEndDate = tmpStartDate.AddMonths(1).AddDays(-1);
            // Both are filled by GetCalendar; tmpCount is replaced below by the employee row count
            // when that query returns rows.
            string tmpLand = string.Empty;
            int tmpCount = 0;

            Lorrerex.Engine.Leave.Class.EmployeeItem itmEmployee = new Engine.Leave.Class.EmployeeItem();
            Lorrerex.Engine.Leave.Class.EmployMtItem itmEmploymt = new Engine.Leave.Class.EmployMtItem();
            Lorrerex.Engine.Leave.Class.MiscItem itmMisc = new Engine.Leave.Class.MiscItem();

            // The employee record always belongs to the logged-in user, while the employment and
            // scheme lookups below use the selected employee.
            itmMisc.EmpNo = LoginSession.EmpNo;
            if (!adpEmployee.GetEmployeeData(itmMisc, itmToken, ref itmEmployee))
            {
                ErrMsg = adpEmployee.ErrMsg;
                return false;
            }

            //get employee employment info
            Lorrerex.Engine.Leave.Adapter.EmploymtAdapter.Parameter empMtFilter = new Engine.Leave.Adapter.EmploymtAdapter.Parameter();
            empMtFilter.Query.EmpNo = ddlEmployee.SelectedValue;
            DataTable dtEmpMt = new DataTable();
            // If no rows come back, itmEmploymt keeps its defaults, and its State decides the
            // holiday query further down.
            if (!adpEmployMt.Open(ref dtEmpMt, empMtFilter))
            {
                ErrMsg = adpEmployMt.ErrMsg;
                return false;
            }
            else if (dtEmpMt.Rows.Count > 0)
                itmEmploymt = Engine.Leave.Data.TableConverter.ToClass<Engine.Leave.Class.EmployMtItem>(dtEmpMt);
            dtEmpMt.Clear();
            dtEmpMt.Dispose();

            //get employee current leave scheme
            Lorrerex.Engine.Leave.Class.SetupItem itmSetup = new Lorrerex.Engine.Leave.Class.SetupItem();
            Lorrerex.Engine.Leave.Adapter.SetupAdapter.Parameter setupFilter = new Engine.Leave.Adapter.SetupAdapter.Parameter();
            setupFilter.Query.EmpNo = ddlEmployee.SelectedValue;
            DataTable dtSetup = new DataTable();
            // As with employment, no rows leaves itmSetup at its defaults before it goes to
            // GetCalendar.
            if (!adpSetup.Open(ref dtSetup, setupFilter))
            {
                ErrMsg = adpSetup.ErrMsg;
                return false;
            }
            else if (dtSetup.Rows.Count > 0)
                itmSetup = Engine.Leave.Data.TableConverter.ToClass<Engine.Leave.Class.SetupItem>(dtSetup);
            setupFilter = null;
            dtSetup.Clear();
            dtSetup.Dispose();

            //apply leave search
            itmMisc = new Engine.Leave.Class.MiscItem();
            itmMisc.EmpNo = ddlEmployee.SelectedValue;
            itmMisc.Department = ddlDepartment.SelectedValue;
            itmMisc.Section = ddlSection.SelectedValue;
            itmMisc.ViewBy = ddlViewBy.SelectedValue;
            // The visible text of the indirect choice is passed, not its value, and it is read
            // even when the list is hidden.
            itmMisc.IndirectView = ddlIndirect.SelectedItem.Text;
            itmMisc.Year = ddlYear.SelectedValue;
            itmMisc.Month = ddlMonth.SelectedValue;
            // GetCalendar returns the employee query in filter and the leave transaction query in
            // filter2; a null filter skips the employee query and list filling.
            if (!hdlrLeave.GetCalendar(itmEmployee, itmSetup, itmToken, itmMisc, ref tmpLand,
                                      ref tmpCount, ref filter, ref filter2))
            {
                ErrMsg = hdlrLeave.ErrMsg;
                return false;
            }

            if (filter != null)
            {
                DataTable dtEmployee = new DataTable();
                if (!adpEmployee.Open(ref dtEmployee, filter))
                {
                    ErrMsg = adpEmployee.ErrMsg;
                    return false;
                }
                if (dtEmployee.Rows.Count > 0)
                {
                    tmpCount = dtEmployee.Rows.Count;

                    // Lists are rebuilt only while a visible list holds at most one item, which is
                    // true on the first bind and for the single MyCal entry. Later binds keep the
                    // user's lists and selections.
                    if (ddlEmployee.Visible || ddlDepartment.Visible || ddlSection.Visible)
                    {
                        bool load = false;
                        if (ddlEmployee.Visible)
                        {
                            if (ddlEmployee.Items.Count <= 1) load = true;
                        }
                        if (ddlDepartment.Visible)
                        {
                            if (ddlDepartment.Items.Count <= 1) load = true;
                        }
                        if (ddlSection.Visible)
                        {
                            if (ddlSection.Items.Count <= 1) load = true;
                        }
                        if (load)
                        {
                            string value = string.Empty;
                            string text = string.Empty;

                            foreach (DataRow dr in dtEmployee.Rows)
                            {
                                if (ddlEmployee.Visible)
                                {
                                    value = string.Empty;
                                    text = string.Empty;
                                    if (!hdlrControl.FillDdlEmployee(dr, "EMP_NO", ELeaveSession.LvShowEmpNo, ref value,
                                                                     ref text))
                                    {
                                        ErrMsg = hdlrControl.ErrMsg;
                                        return false;
                                    }
                                    // Employees are added once per row with no duplicate check,
                                    // while departments and sections below are added only when
                                    // their value is new.
                                    ddlEmployee.Items.Add(new ListItem(text, value));
                                }
                                if (ddlDepartment.Visible)
                                {
                                    value = string.Empty;
                                    text = string.Empty;
                                    if (!hdlrControl.FillDdlCode(dr, "DEPARTMENT_CODE", "DEPARTMENT_NAME",
                                                                 ELeaveSession.LvShowEmpNo, ref value, ref text))
                                    {
                                        ErrMsg = hdlrControl.ErrMsg;
                                        return false;
                                    }
                                    if (ddlDepartment.Items.FindByValue(value) == null)
                                        ddlDepartment.Items.Add(new ListItem(text, value));
                                }
                                if (ddlSection.Visible)
                                {
                                    value = string.Empty;
                                    text = string.Empty;
                                    if (!hdlrControl.FillDdlCode(dr, "SECTION_CODE", "SECTION_NAME",
                                                                 ELeaveSession.LvShowEmpNo, ref value, ref text))
                                    {
                                        ErrMsg = hdlrControl.ErrMsg;
                                        return false;
                                    }
                                    if (ddlSection.Items.FindByValue(value) == null)
                                        ddlSection.Items.Add(new ListItem(text, value));
                                }
                            }
                            // Each list is sorted before its first item is inserted, so the blank
                            // or "All ..." entry with an empty value stays at the top.
                            if (ddlEmployee.Visible)
                            {
                                hdlrControl.SortDDL(ref ddlEmployee);
                                if (ELeaveSession.CalShowDDLEmp == "2")
                                    ddlEmployee.Items.Insert(0, new ListItem("All Employee", ""));
                                else
                                    ddlEmployee.Items.Insert(0, "");
                            }
                            if (ddlDepartment.Visible)
                            {
                                hdlrControl.SortDDL(ref ddlDepartment);
                                if (ELeaveSession.CalShowDDLDep == "2")
                                    ddlDepartment.Items.Insert(0, new ListItem("All Department", ""));
                                else
                                    ddlDepartment.Items.Insert(0, "");
                            }
                            if (ddlSection.Visible)
                            {
                                hdlrControl.SortDDL(ref ddlSection);
                                if (ELeaveSession.CalShowDDLSec == "2")
                                    ddlSection.Items.Insert(0, new ListItem("All Section", ""));
                                else
                                    ddlSection.Items.Insert(0, "");
                            }
                        }
                    }
                }
                dtEmployee.Clear();
                dtEmployee.Dispose();
            }

            Lorrerex.Engine.Leave.Class.CalendarLeaveItemList cItemLeaveList = new Engine.Leave.Class.CalendarLeaveItemList();
            // Leave items come from the transaction query that GetCalendar placed in filter2.
            if (!hdlrLeave.GetCalendarLeaveItemList(itmToken, filter2, ref cItemLeaveList))
            {
                ErrMsg = hdlrLeave.ErrMsg;
                return false;
            }

            //get list of public from leave setting
            Lorrerex.Engine.Leave.Adapter.PublicAdapter.Parameter pFilter = new Engine.Leave.Adapter.PublicAdapter.Parameter();
            pFilter.Field = Lorrerex.Engine.Leave.Adapter.PublicAdapter.Field.Date;
            pFilter.OrderBy = Lorrerex.Engine.Leave.Adapter.PublicAdapter.OrderBy.DateAsc;
            // Holidays cover the whole selected year, from the first to the last day, not only the
            // shown month.
            pFilter.Query.geDate = ddlYear.SelectedValue.Trim() + "-01-01";
            pFilter.Query.leDate = ddlYear.SelectedValue.Trim() + "-12-31";
            pFilter.Query.Date = "NotNull";
            
            // An empty or "NONE" state asks for holidays with no state ("Empty"). Any other state
            // is passed through GetStrValidationSql first.
            if (itmEmploymt.State == "" || itmEmploymt.State == "NONE")
                pFilter.Query.State = "Empty";
            else
                pFilter.Query.State = hdlrControl.GetStrValidationSql(itmEmploymt.State);
            
            DataTable dtPublic = new DataTable();
            if (!adpPublic.Open(ref dtPublic, pFilter))
            {
                ErrMsg = adpPublic.ErrMsg;
                return false;
            }
            Lorrerex.Engine.Leave.Class.PublicItemList cItemPublicList = new Engine.Leave.Class.PublicItemList();
            foreach (DataRow dr in dtPublic.Rows)
                cItemPublicList.AddItem(Convert.ToDateTime(dr["DATE"]).Date,
                                        dr["DESC"].ToString().Trim());
            pFilter = null;
            dtPublic.Clear();
            dtPublic.Dispose();

            //get employee off day
            Lorrerex.Engine.Leave.Adapter.EmpCldAdapter.Parameter myCalFilter = new Engine.Leave.Adapter.EmpCldAdapter.Parameter();
            myCalFilter.Field = Lorrerex.Engine.Leave.Adapter.EmpCldAdapter.Field.Date;
            myCalFilter.OrderBy = Lorrerex.Engine.Leave.Adapter.EmpCldAdapter.OrderBy.DateAsc;
            myCalFilter.Query.EmpNo = LoginSession.EmpNo;
            myCalFilter.Query.geDate = tmpStartDate.Year.ToString() + "-" + Str.PendZero(tmpStartDate.Month.ToString()) + "-01";
            myCalFilter.Query.leDate = tmpEndDate.Year.ToString() + "-" + Str.PendZero(tmpEndDate.Month.ToString()) + "-" + Str.PendZero(tmpEndDate.Day.ToString());
            myCalFilter.Query.WorkCode = "O";
            DataTable myCalendarDt = new DataTable();
            if (!adpEmpCld.Open(ref myCalendarDt, myCalFilter))
            {
                ErrMsg = adpEmpCld.ErrMsg;
                return false;
            }
            Lorrerex.Engine.Leave.Class.EmpCldList cItemEmpCldList = new Engine.Leave.Class.EmpCldList();
            foreach (DataRow dr in myCalendarDt.Rows)
                cItemEmpCldList.AddItem(Convert.ToDateTime(dr["DATE"]).Date,
                                        dr["WORKCODE"].ToString().Trim());
            myCalFilter = null;
            myCalendarDt.Clear();
            myCalendarDt.Dispose();

            // The list saved by the previous bind is read back and passed by ref, so
            // GetCalendarCustomList gets the last result, or null on the first use in a session.
            Lorrerex.Engine.Leave.Class.CalendarCustomDayList cList = Session["customDays"] as Lorrerex.Engine.Leave.Class.CalendarCustomDayList;

            
            itmMisc = new Engine.Leave.Class.MiscItem();
            itmMisc.StartDate = tmpStartDate;
            itmMisc.EndDate = tmpEndDate;
            // The count is the employee row count when that query returned rows, otherwise the
            // value from GetCalendar.
            itmMisc.Count = tmpCount;
            if (ddlDepartment.Visible)
                itmMisc.Department = ddlDepartment.SelectedValue;
            else
                itmMisc.Department = "";
            if (!hdlrLeave.GetCalendarCustomList(itmToken, itmMisc, cItemEmpCldList, cItemPublicList,
                                                  cItemLeaveList, ref cList))
            {
                ErrMsg = hdlrLeave.ErrMsg;
                return false;
            }
            // The new list is stored for the next bind and sent to the browser below.
            Session["customDays"] = cList;
            DateTime _sd = new DateTime(Convert.ToInt32(ddlYear.SelectedValue.Trim()), Convert.ToInt32(ddlMonth.SelectedValue.Trim()), 1);

            // The calendar always opens on the first day of the chosen month.
            Calendar2.SelectedDate = _sd;

            // With CalShowOff set, the selected day is yellow only when that first day is in the
            // off-day list with code "O", and weekend styling is left alone. Otherwise Saturdays
            // and Sundays are yellow, including the selected day when it falls on a weekend.
            if (ELeaveSession.CalShowOff == "1")
            {
                Calendar2.Layout.SelectedDayStyle.BackColor = Color.Transparent;
                foreach (OffDay off in cItemEmpCldList)
                {
                    if (off.Date == _sd)
                    {
                        if (off.Day == "O")
                            Calendar2.Layout.SelectedDayStyle.BackColor = Color.Yellow;
                        else
                            Calendar2.Layout.SelectedDayStyle.BackColor = Color.Transparent;
                        break;
                    }
                }
            }
            else
            {
                Calendar2.Layout.SelectedDayStyle.BackColor = Color.Transparent;
                if (Calendar2.SelectedDate.DayOfWeek == DayOfWeek.Saturday || Calendar2.SelectedDate.DayOfWeek == DayOfWeek.Sunday)
                    Calendar2.Layout.SelectedDayStyle.BackColor = Color.Yellow;
                
                Calendar2.Layout.WeekendDayStyle.BackColor = Color.Yellow;
            }

            // The day data script is added only when the list has items, but customDays.js is
            // always added; the keys register each block once per page.
            if (cList.Count > 0)
                Page.RegisterClientScriptBlock("MyDaysData", cList.ToString());
            Page.RegisterClientScriptBlock("MyDaysFile", "\n\r<script language=\"javascript\" src=\"customDays.js\"></script>\n\r");

            // The query and employee objects are released before returning.
            filter = null;
            filter2 = null;
            itmEmployee = null;
            
            return true;
        }
        
        /// <summary>
        /// Each filter change rebuilds the whole calendar using the current selections of all the
        /// lists.
        /// </summary>
        protected void ddlMonth_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        protected void ddlYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        protected void ddlIndirect_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        protected void ddlViewBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        protected void ddlDepartment_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        protected void ddlSection_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }
    }
}
