/*
 * Builds a week-by-week crew roster in which each row is one combination of employee, rig, shift
 * and crew group, and each week column holds a status code summarised from that person's daily
 * crew calendar. On first load, Page_Load fills the filter lists and restores filters from the
 * query string. It then runs SearchRecord, which calls SetDayOfWeek, CreateCalendarTbl and
 * BindData, and BindData finishes with SetCalendarColor. CreateCalendarTbl loads several working
 * tables into the shared DbConn.dbDataSet and writes three results: week headers to the session
 * table dtWeekDetails, the grid table to ViewState dtCalendar, and a report copy to session
 * dtRptCalendar. The Excel export and the double-click drill-down read these back later, and every
 * path wraps its database work between OpenDB and CloseDB.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Drawing;
using Infragistics.WebUI.UltraWebGrid;

using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eCrew.Adapter;
using Lorrerex.eSolution.eCrew.Core;
using Lorrerex.eSolution.eCrew;

using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eCrew.UserControl;
using Lorrerex.eSolution.Class;
using BasePage = Lorrerex.eSolution.eCrew.Core.BasePage;
using UltraGridRow = Infragistics.WebUI.UltraWebGrid.UltraGridRow;
using UltraGridCell = Infragistics.WebUI.UltraWebGrid.UltraGridCell;

namespace Lorrerex.eSolution.eCrew
{
    public partial class CrewWeeklyCalenda : BasePage
    {

        /// <summary>
        /// Shift pattern master adapter. SetDayOfWeek uses it to find the day of week for an
        /// employee's shift, and FillDDLShift uses it to list the shifts valid for a year and start
        /// day of week.
        /// </summary>
        private CrewShiftPatternAdapter adpShiftMaster = new CrewShiftPatternAdapter();
        /// <summary>
        /// Supplies the list of week start and end dates for the chosen start day of week, which
        /// becomes the week columns in CreateCalendarTbl.
        /// </summary>
        private CrewShiftPatternDailyAdapter adpShiftDaily = new CrewShiftPatternDailyAdapter();
        /// <summary>
        /// Loads the daily employee calendar, the on/off date ranges and the other-rig calendar
        /// rows into DbConn.dbDataSet for CreateCalendarTbl.
        /// </summary>
        private CrewEmpCalendarAdapter adpEmpCld = new CrewEmpCalendarAdapter();
        /// <summary>
        /// Opens the crew group code table that FillDDLCrew binds to the crew group multi-select.
        /// </summary>
        private CodeAdapter adpCode = new CodeAdapter();

        /// <summary>
        /// Grid index of the first week column. After CreateCalendarTbl drops five code columns,
        /// ten info columns remain (indexes 0 to 9), so the weeks start at 10. InitializeLayout,
        /// DblClick and SetCalendarColor all depend on this value.
        /// </summary>
        private Int32 iColWeekIndexStart = 10;

        private DataTable _dtCalendar = new DataTable("dtCalendar");
        /// <summary>
        /// Position of "Crew No" in the bound grid. The remaining columns keep crewEmpList's order:
        /// EMP_NAME at 0, EMP_NO at 1, and then the occupation, nationality, email, phone and fly
        /// point columns.
        /// </summary>
        private int iColIndexEmpNo = 1;
        /// <summary>
        /// Positions of the Rig, Shift and Crew Group description columns (RIG_DESC, SHIFT_DESC and
        /// CREW_GROUP_DESC, renamed) in the bound grid. DblClick reads these to rebuild filter
        /// codes.
        /// </summary>
        private int iColIndexRig = 7;
        private int iColIndexShift = 8;
        private int iColIndexCrew = 9;

        #region *** Public parameter ***

        /// <summary>
        /// Week header table kept in Session, with one row per week column holding WEEK, WEEK_NAME,
        /// START_DATE and END_DATE. DblClick and the export read it on later requests, after
        /// CreateCalendarTbl has filled it.
        /// </summary>
        private DataTable dtWeekDetails
        {
            get
            {
                // A fresh table returned here is not stored in Session, so rows added to it are
                // lost. CreateCalendarTbl therefore assigns the table through the setter.
                if (Session["dtWeekDetails"] == null)
                    return new DataTable("dtWeekDetails");

                // If the session entry holds something other than a DataTable, the cast gives null
                // and the entry is replaced by an empty table.
                DataTable result = Session["dtWeekDetails"] as DataTable;

                if (result == null)
                {
                    result = new DataTable("dtWeekDetails");
                    Session["dtWeekDetails"] = result;
                }

                return Session["dtWeekDetails"] as DataTable;
            }
            set { Session["dtWeekDetails"] = value; }
        }
        /// <summary>
        /// Report copy of the calendar kept in Session. It still has the raw code columns and
        /// original column names, and btnExportXls_Click puts it into the export DataSet.
        /// </summary>
        private DataTable dtRptCalendar
        {
            get
            {
                if (Session["dtRptCalendar"] == null)
                    return new DataTable("dtRptCalendar");

                DataTable result = Session["dtRptCalendar"] as DataTable;

                if (result == null)
                {
                    result = new DataTable("dtRptCalendar");
                    Session["dtRptCalendar"] = result;
                }

                return Session["dtRptCalendar"] as DataTable;
            }
            set { Session["dtRptCalendar"] = value; }
        }
        /// <summary>
        /// Grid table kept in ViewState so it survives postbacks of this page. When nothing is
        /// stored, an unsaved empty table is returned. If the entry is not a DataTable, the "as"
        /// cast yields null, which is why callers test for null as well as for no rows.
        /// </summary>
        private DataTable dtCalendar
        {
            get
            {
                if (ViewState["dtCalendar"] != null || ViewState["dtCalendar"] as DataTable != null)
                    return ViewState["dtCalendar"] as DataTable;
                else
                {
                    return new DataTable("dtCalendar");
                }
            }
            set { ViewState["dtCalendar"] = value; }
        }

        #endregion

        #region *** Front-end event ***

        /// <summary>
        /// Runs only on the first request. Order matters here: FillDdlStartDayOfWeek needs the
        /// dates already set, FillDDL must fill the lists before InitializeControl can select
        /// query-string values in them, and SearchRecord needs both done.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Resets the week headers so a double-click made before a new search cannot match
                // weeks left over from an earlier visit in the same session.
                Session["dtWeekDetails"] = new DataTable("dtWeekDetails");
                // Default dates come first. InitializeControl may later overwrite them from
                // filter_start_date and filter_end_date, but the day-of-week list filled just
                // below is built from these defaults.
                SetDefaultStartEndDateByMonth(wdcStartDate, wdcEndDate);

                SetCrewPopupStyle(elCrew);
                elCrew.NeedDefaultAssignEmp = false;

                // OpenDB has to come before the fills and the search because they all use DbConn.
                // CloseDB at the end releases it.
                OpenDB();

                String sErrMsg = "";
                FillDdlStartDayOfWeek(ref sErrMsg);
                FillDDL();
                InitializeControl();
                SearchRecord();

                CloseDB();
            }

        }
        /// <summary>
        /// Fills the start-day-of-week list for GetSelectedYear. On failure it only sets ErrMsg.
        /// Otherwise it selects the query-string day_of_week if that value is in the list, or else
        /// the start date's weekday name (such as "Monday") if present, so list values must match
        /// DayOfWeek names.
        /// </summary>
        private void FillDdlStartDayOfWeek(ref String sErrMsg)
        {
            if (!WebUIUtil.FillDDLDayOfWeek(ref DbConn, ddlDayOfWeek, GetSelectedYear().ToString(), ref sErrMsg))
                ErrMsg = sErrMsg;
            else if (!String.IsNullOrEmpty(Request.QueryString["day_of_week"])
                        && ddlDayOfWeek.Items.FindByValue(Request.QueryString["day_of_week"]) != null)
                ddlDayOfWeek.SelectedValue = Request.QueryString["day_of_week"];
            else if (ddlDayOfWeek.Items.FindByValue(Convert.ToDateTime(wdcStartDate.Value).DayOfWeek.ToString()) != null)
                ddlDayOfWeek.SelectedValue = Convert.ToDateTime(wdcStartDate.Value).DayOfWeek.ToString();
        }


        /// <summary>
        /// Makes the whole grid read-only for updates and formats every column from
        /// iColWeekIndexStart onward, passing each column's key through WebUIUtil.SetUCol with
        /// centred alignment.
        /// </summary>
        protected void ugCalendar_InitializeLayout(object sender, LayoutEventArgs e)
        {
            e.Layout.AllowUpdateDefault = AllowUpdate.No;

            for (int i = iColWeekIndexStart; i < e.Layout.Bands[0].Columns.Count; i++)
            {
                WebUIUtil.SetUCol(e, 0, e.Layout.Bands[0].Columns[i].Key, e.Layout.Bands[0].Columns[i].Key
                                             , 5, HorizontalAlign.Center, "");
            }
        }

        /// <summary>
        /// Drill-down from a week cell to the adjustment or approval page for that employee and
        /// week. Users with ECrewAccess "emp" never leave this page.
        /// </summary>
        protected void ugCalendar_DblClick(object sender, ClickEventArgs e)
        {
            if (LoginSession.ECrewAccess == "emp")
                return;

            if (e.Cell != null && dtWeekDetails != null)
            {
                // A blank week cell means no schedule rows for that week, so only the message is
                // shown and nothing is redirected.
                if (e.Cell.Value.ToString().Trim() == "") {
                    ErrMsg = MessagePrompt.NoSchedule;
                    return;
                }

                // Only week columns carry a date range. Clicks on the first ten info columns do
                // nothing.
                if (e.Cell.Column.Index >= iColWeekIndexStart) {

                    // Week columns are named after dtWeekDetails.WEEK_NAME when they are created,
                    // so the column name finds that week's start and end dates.
                    DataRow[] drWk = dtWeekDetails.Select("WEEK_NAME='" + e.Cell.Column.BaseColumnName + "'");
                    if (drWk.Length > 0) {

                        string sStartDate = drWk[0]["START_DATE"].ToString().Trim();
                        string sEndDate = drWk[0]["END_DATE"].ToString().Trim();

                        // Reads Crew No from the employee number column of the clicked row.
                        string sEmpNo = e.Cell.Row.Cells[iColIndexEmpNo].ToString().Trim();
                        // The grid shows rig descriptions, so the text is looked up in ddlAllRig
                        // to get the code back. When no item has that text, the cell is passed as
                        // it is, which is the case when CreateCalendarTbl fell back to the raw
                        // code.
                        string sRig = ddlAllRig.Items.FindByText(e.Cell.Row.Cells[iColIndexRig].ToString().Trim()) == null
                                        ? e.Cell.Row.Cells[iColIndexRig].ToString().Trim()
                                        : ddlAllRig.Items.FindByText(e.Cell.Row.Cells[iColIndexRig].ToString().Trim()).Value;

                        // Same reverse lookup for shift through ddlShift, and below for crew group
                        // through ddlCrewGroup. Each pairs with the FindByValue lookups that built
                        // the description columns.
                        string sShift = ddlShift.Items.FindByText(e.Cell.Row.Cells[iColIndexShift].ToString().Trim()) == null
                                        ? e.Cell.Row.Cells[iColIndexShift].ToString().Trim()
                                        : ddlShift.Items.FindByText(e.Cell.Row.Cells[iColIndexShift].ToString().Trim()).Value;

                        string sCrew = ddlCrewGroup.Items.FindByText(e.Cell.Row.Cells[iColIndexCrew].ToString().Trim()) == null
                                        ? e.Cell.Row.Cells[iColIndexCrew].ToString().Trim()
                                        : ddlCrewGroup.Items.FindByText(e.Cell.Row.Cells[iColIndexCrew].ToString().Trim()).Value;

                        // Adjustment is the default target. GoTo and Page set on LoginSession go
                        // with it.
                        String sTargetPage = "~/eCrew/CrewAdjustment.aspx";
                        LoginSession.GoTo = "Crew_Adjust";
                        LoginSession.Page = "Crew Adjustment";

                        // ECrewAccess "sup2" and "sup3" go to the approval page instead.
                        if (LoginSession.ECrewAccess == "sup2" || LoginSession.ECrewAccess == "sup3") {
                            LoginSession.GoTo = "Crew_Approval";
                            LoginSession.Page = "Crew Approval";

                            sTargetPage = "~/eCrew/CrewApproval.aspx";
                        }

                        // Passes the row's employee, rig, shift and crew, the week dates and all
                        // current filters. The filter_* and day_of_week values let
                        // InitializeControl and FillDdlStartDayOfWeek restore the same view when
                        // the target page calls back with call_back_page=weekly. Response.Redirect
                        // ends the current response.
                        Response.Redirect(sTargetPage + "?emp_no=" + sEmpNo
                                                + "&filter_start_date=" + Server.UrlEncode((wdcStartDate.Value).ToString())
                                                + "&filter_end_date=" + Server.UrlEncode((wdcEndDate.Value).ToString())
                                                + "&start_date=" + Server.UrlEncode(sStartDate)
                                                + "&end_date=" + Server.UrlEncode(sEndDate)
                                                + "&rig=" + Server.UrlEncode(sRig)
                                                + "&shift=" + Server.UrlEncode(sShift)
                                                + "&crew=" + Server.UrlEncode(sCrew)
                                                + "&day_of_week=" + Server.UrlEncode(ddlDayOfWeek.SelectedValue)
                                                + "&filter_mode=" + (rbtnMultiFilter.Checked ? "multi" : "emp")
                                                + "&filter_rig=" + (ddlRig.SelectedValue)
                                                + "&filter_shift=" + (mddlShift.Value)
                                                + "&filter_crew=" + (mddlCrewGroup.Value)
                                                + "&call_back_page=weekly"
                                            );
                    }

                }
            }
        }
        #endregion

        #region Generate Report

        /// <summary>
        /// Exports the calendar to Excel. It regenerates the calendar when the ViewState grid table
        /// or the session week table is empty. It then builds a DataSet holding the report
        /// calendar, the week headers and a general-info table, and fills the WeeklyCalendar
        /// template through ExportExcel.
        /// </summary>
        protected void btnExportXls_Click(object sender, EventArgs e)
        {
            OpenDB();


            #region Create Calendar Table. (if need)
            //Validation 1：Calendar Table
             //Generate table if dtCalendar null or Rows Count=0
            //Validation 2：Selected start date is not match with chosen by start day of week.
            if (dtCalendar == null || dtCalendar.Rows.Count == 0 || dtWeekDetails == null || dtWeekDetails.Rows.Count == 0)
            {
                // Same start-date and weekday check as SearchRecord. Without it, the week columns
                // would not line up with the start date.
                if (Convert.ToDateTime(wdcStartDate.Value).DayOfWeek.ToString().ToUpper() != ddlDayOfWeek.SelectedValue.ToString().ToUpper())
                {
                    ErrMsg = "Selected start date is not match with chosen by start day of week.";
                    CloseDB();
                    return; 
                }
                else
                {
                    bool bResult = false;

                    // Same filter choice as the parameterless CreateCalendarTbl overload:
                    // multi-filter mode uses the rig dropdown and multi-select values, and
                    // employee mode uses the crew list control's fields.
                    if (rbtnMultiFilter.Checked)
                        bResult = CreateCalendarTbl(elCrew.empNo
                                                    , ddlRig.SelectedValue
                                                    , mddlShift.Value
                                                    , mddlCrewGroup.Value);
                    else
                        bResult = CreateCalendarTbl(elCrew.empNo
                                                    , elCrew.empRig
                                                    , elCrew.empShift
                                                    , elCrew.empCrewGroup);
                    // CreateCalendarTbl has already set ErrMsg on failure, so this only closes the
                    // connection and stops.
                    if (!bResult)
                    {
                        CloseDB();
                        return; 
                    }
                }
            }
            #endregion

            #region *** Export Excel ***
            // Copies are added because a DataTable can belong to only one DataSet at a time, and
            // the originals stay in Session for later requests.
            DataSet ds = new DataSet();
            ds.Tables.Add(dtRptCalendar.Copy());
            ds.Tables.Add(dtWeekDetails.Copy());
            

            // Name under which Paypara1Adapter loads its rows into DbConn.dbDataSet; the company
            // name is read from that table.
            String sTableName = "dtCompanyName";
            String sCompanyName = "";

            DataTable dtCompName = new DataTable();
            dtCompName.Columns.Add(new DataColumn("COMPANY_NAME"));
            dtCompName.Columns.Add(new DataColumn("GENERATED_DATE", typeof(DateTime)));

            // The DataSet carries the company name and generation time under this table name.
            dtCompName.TableName = "dtGeneralInfo";


            Paypara1Adapter adPara = new Paypara1Adapter();
            Paypara1Adapter.Parameter adParam = new Paypara1Adapter.Parameter();

            if (!adPara.Open(ref DbConn, sTableName, adParam))
            {
                MsgBox.ErrPrompt(this, adPara.ErrMsg);
            }
            else
            {
                try
                {
                    // Takes the company from the row with the highest YEAR. When no rows come
                    // back, dRow[0] throws, the empty catch swallows it, and the company name
                    // stays "".
                    DataRow[] dRow = DbConn.dbDataSet.Tables[sTableName].Select(" COMPANY <> '' OR COMPANY IS NOT NULL ", " YEAR DESC ");
                    sCompanyName = dRow[0]["COMPANY"].ToString().Trim();
                }
                catch 
                {
                }
            }


            DataRow nRow = dtCompName.NewRow();
            nRow["COMPANY_NAME"] = sCompanyName;
            nRow["GENERATED_DATE"] = DateTime.Now;

            dtCompName.Rows.Add(nRow);


            ds.Tables.Add(dtCompName);

            // The connection is closed before the export because ExportExcel works only on the
            // DataSet built above.
            CloseDB();

            // Checked again because the calendar may still have no rows after regeneration. In
            // that case the user sees "No data." instead of an empty file.
            if (dtCalendar != null && dtCalendar.Rows.Count > 0 && dtWeekDetails != null && dtWeekDetails.Rows.Count > 0)
            {
                // The report title uses the rig filter's selected value and today's long date
                // string.
                ExportExcel("Weekly_Calendar", "~/eCrew/Template/Report/WeeklyCalendar.xls",
                            "Crew Change Schedule for " + ddlRig.SelectedValue + " as at " + System.DateTime.Today.ToLongDateString(), ds);
            }
            else
            {
                MsgBox.MsgPrompt(this, "No data.");
            }
            #endregion

        }

        #endregion
        //Load Shift DDL Event
        protected void ddlDayOfWeek_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Shift choices depend on year and start day of week, so they are rebuilt. Both
            // multi-selects then get ClickOnCheckAll with the multi-filter radio state, as on
            // first load.
            OpenDB();
            FillDDLShift();
            mddlShift.ClickOnCheckAll(rbtnMultiFilter.Checked);
            mddlCrewGroup.ClickOnCheckAll(rbtnMultiFilter.Checked);

            CloseDB();
        }

        #region UI件按Event
        /// <summary>
        /// Both buttons run the same search with the current filters.
        /// </summary>
        protected void btnQuery_Click(object sender, EventArgs e)
        {
            SearchRecord();
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            SearchRecord();
        }
        #endregion

        #region User Defined Event

        /// <summary>
        /// Rebuilds and rebinds the grid only when the start date falls on the selected start day
        /// of week. Otherwise it sets the error message and leaves the grid unchanged.
        /// </summary>
        private void SearchRecord()
        {
            if (Convert.ToDateTime(wdcStartDate.Value).DayOfWeek.ToString().ToUpper() == ddlDayOfWeek.SelectedValue.ToString().ToUpper())
            {
                #region Initialize Variables

                OpenDB();

                #region Set Day of Week

                // For "emp" users this may change the selected start day to the one found for
                // their shift. It runs after the weekday check above, and CreateCalendarTbl then
                // uses whatever is selected.
                SetDayOfWeek();
                #endregion
                // The result is not tested. On failure ErrMsg is already set, and BindData binds
                // whatever dtCalendar holds.
                CreateCalendarTbl();

                #region Binding Calendar
                // BindData in this class always returns true, so the CloseDB below is reached in
                // practice.
                if (!BindData())
                {
                    CloseDB();
                    return;
                }

                #endregion Binding Calendar

                CloseDB();
            }
            else {
                ErrMsg = "Selected start date is not match with chosen by start day of week.";
            }

            #endregion
        }

        //連接PARAMETER的值
        private void InitializeControl()
        {
            #region ..Get Filter Parameter..
            // Restores the date range passed back by a page reached through the double-click
            // redirect.
            if (!String.IsNullOrEmpty(Request.QueryString["filter_start_date"]))
                wdcStartDate.Value = Request.QueryString["filter_start_date"];

            if (!String.IsNullOrEmpty(Request.QueryString["filter_end_date"]))
                wdcEndDate.Value = Request.QueryString["filter_end_date"];

            // The rig filter is applied only if the value exists in the list. Selecting a missing
            // value would throw.
            if (!String.IsNullOrEmpty(Request.QueryString["filter_rig"])
                    && ddlRig.Items.FindByValue(Request.QueryString["filter_rig"]) != null)
                ddlRig.SelectedValue = Request.QueryString["filter_rig"];
           

            // Shift and crew multi-select values are restored as passed, without checking them
            // against the lists.
            if (!String.IsNullOrEmpty(Request.QueryString["filter_shift"]))
            {
                mddlShift.Value = Request.QueryString["filter_shift"];
            }
            if (!String.IsNullOrEmpty(Request.QueryString["filter_crew"]))
            {
                mddlCrewGroup.Value = Request.QueryString["filter_crew"];
            }
            // Non-"emp" users coming back in multi mode keep the multi filter selected.
            if (LoginSession.ECrewAccess != "emp" && !String.IsNullOrEmpty(Request.QueryString["filter_mode"]) && Request.QueryString["filter_mode"] == "multi")
            {
                rbtnMultiFilter.Checked = true;
                rbtnEmpFilter.Checked = false;
            }
            else if (LoginSession.ECrewAccess != "emp" && !String.IsNullOrEmpty(Request.QueryString["filter_mode"]) && Request.QueryString["filter_mode"] == "emp"
                && !String.IsNullOrEmpty(Request.QueryString["emp_no"])
                )
            {
                // Employee mode: loads the employee's details, then overrides rig, shift and crew
                // with the values of the row the user double-clicked. This keeps the filter on
                // that exact combination when an employee has several.
                elCrew.empNo = Request.QueryString["emp_no"];
                elCrew.SetEmpInfo(ref DbConn, Request.QueryString["emp_no"]);
                if (!String.IsNullOrEmpty(Request.QueryString["rig"]))
                    elCrew.empRig = Request.QueryString["rig"];
                if (!String.IsNullOrEmpty(Request.QueryString["shift"]))
                    elCrew.empShift = Request.QueryString["shift"];
                if (!String.IsNullOrEmpty(Request.QueryString["crew"]))
                    elCrew.empCrewGroup = Request.QueryString["crew"];

                rbtnEmpFilter.Checked = true;
                // Shows the crew search button and registers a client script that calls
                // SetFilterUI when the page renders.
                ibtnCrewSearch.Style.Add("display", "");
                rbtnMultiFilter.Checked = false;
                ClientScript.RegisterClientScriptBlock(this.Page.GetType(), "callFilterUI", "<script language=\"javascript\" type=\"text/javascript\">SetFilterUI();</script>");
            }
            else if (LoginSession.ECrewAccess == "emp")
            {
                rbtnMultiFilter.Checked = false;
                rbtnMultiFilter.Enabled = false;
                mddlCrewGroup.Value = "";
                mddlCrewGroup.Text = "All";
                mddlShift.Value = "";
                mddlShift.Text = "All";
                rbtnEmpFilter.Checked = true;
                elCrew.empNo = LoginSession.EmpNo;
                elCrew.empName = LoginSession.EmpName;
                ibtnCrewSearch.Style.Add("display", "none");
            }
            else
            {
                // Default for other users on a plain first visit.
                mddlShift.ClickOnCheckAll(rbtnMultiFilter.Checked);
                mddlCrewGroup.ClickOnCheckAll(rbtnMultiFilter.Checked);
            }
            #endregion
        }
        /// <summary>
        /// Only for "emp" users. It reads the distinct day of week stored for the employee's shift
        /// in the start date's year and selects it if the list has that value. An adapter failure
        /// is shown in a message box.
        /// </summary>
        private void SetDayOfWeek()
        {
            if (LoginSession.ECrewAccess == "emp")
            {
                #region Get Day of Week
                CrewShiftPatternAdapter.Parameter adParam = new CrewShiftPatternAdapter.Parameter();

                adParam.Field = CrewShiftPatternAdapter.Field.Distinct_Year_DayOfWeek;
                adParam.Query.ShiftCode = elCrew.empShift;
                adParam.Query.Year = Convert.ToDateTime(wdcStartDate.Value).Year.ToString();

                bool bResult = true;
                bResult = adpShiftMaster.Open(ref DbConn, "dtDayOfWeek", adParam);

                String sDayWeek;
                if (bResult)
                {
                    if (DbConn.dbDataSet.Tables["dtDayOfWeek"] != null && DbConn.dbDataSet.Tables["dtDayOfWeek"].Rows.Count > 0)
                    {
                        sDayWeek = DbConn.dbDataSet.Tables["dtDayOfWeek"].Rows[0]["DAY_OF_WEEK"].ToString().Trim();
                        if (ddlDayOfWeek.Items.FindByValue(sDayWeek) != null)
                            ddlDayOfWeek.SelectedValue = sDayWeek;
                    }
                }
                else
                {
                    MsgBox.ErrPrompt(this, adpShiftMaster.ErrMsg);
                }
                
                #endregion
            }
            
        }
        /// <summary>
        /// Picks the year used for the day-of-week and shift lists. If both dates are in the same
        /// year, that year is used. A range from December of year N to January of N+1 uses N,
        /// because the start month is greater than the end month. A range from March of N to May of
        /// N+1, and any reversed range, uses the end year.
        /// </summary>
        private Int32 GetSelectedYear()
        {
            // Every branch below assigns the year, so this default is never returned.
            Int32 selectedYear = DateTime.Now.Year;

            if (Convert.ToDateTime(wdcStartDate.Value).Year == Convert.ToDateTime(wdcEndDate.Value).Year)
            {
                selectedYear = Convert.ToDateTime(wdcStartDate.Value).Year;
            }
            else if (Convert.ToDateTime(wdcStartDate.Value).Year < Convert.ToDateTime(wdcEndDate.Value).Year && Convert.ToDateTime(wdcStartDate.Value).Month > Convert.ToDateTime(wdcEndDate.Value).Month)
            {
                //e.g. 2009/12/24~2010/01/23
                selectedYear = Convert.ToDateTime(wdcStartDate.Value).Year;
            }
            else
            {
                // e.g. 2009/12/26 ~ 2010/1/25.
                selectedYear = Convert.ToDateTime(wdcEndDate.Value).Year;
            }

            return selectedYear;
        }
        /// <summary>
        /// ddlAllRig receives every RIG code with its description and serves as the
        /// code/description lookup for the grid and the drill-down. ddlRig is the visible rig
        /// filter filled by WebUIUtil.FillRigDDL, and a failure there is shown in a message box.
        /// </summary>
        private void FillDDLRig()
        {
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlAllRig, "CODE", "CODE", "DESC", "CATEGORY", "RIG", false);

            String sErrMsg = "";
            bool bResult = true;
            
            bResult = WebUIUtil.FillRigDDL(ref DbConn, ref ddlRig, ref sErrMsg);
            
            if (!bResult)
            {
                MsgBox.ErrPrompt(this, sErrMsg);
            }

        }

        /// <summary>
        /// ddlCrewGroup is the crew group lookup list with a blank-valued "- ALL -" first item.
        /// mddlCrewGroup is bound to the CRW code table, showing DESC and returning CODE.
        /// </summary>
        private void FillDDLCrew()
        {
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlCrewGroup, "CODE", "CODE", "DESC", "CATEGORY",
                                               "CRW", false);
            ddlCrewGroup.Items.Insert(0, new ListItem("- ALL -", ""));

            bool bResult = adpCode.OpenTableCode(ref DbConn, false, "dtCrewGroup", "CRW");


            mddlCrewGroup.TextFieldName = "DESC";
            mddlCrewGroup.ValueFieldName = "CODE";
            mddlCrewGroup.DataBind(DbConn.dbDataSet.Tables["dtCrewGroup"]);
            // Preselects the first crew group code when any exist.
            if (DbConn.dbDataSet.Tables["dtCrewGroup"].Rows.Count > 0)
                mddlCrewGroup.Value = DbConn.dbDataSet.Tables["dtCrewGroup"].Rows[0]["CODE"].ToString().Trim();
        }

        /// <summary>
        /// Cleared first because this runs again on day-of-week change and on btnYear_Click.
        /// Without clearing, lookup items would be duplicated.
        /// </summary>
        private void FillDDLShift()
        {
            ddlShift.Items.Clear();
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlShift, "CODE", "CODE", "DESC", "CATEGORY",
                                               "SHF", false);

            // Blank-valued first item, added as in the crew group list.
            ddlShift.Items.Insert(0, new ListItem("- ALL -", ""));

            // Lists the shifts for GetSelectedYear and the selected start day. The multi-select
            // shows DESC, returns SHIFT_CODE, and preselects the first shift's code and text.
            bool bResult = adpShiftMaster.GetShiftByWeekOfDay(ref DbConn, "dtShift", GetSelectedYear().ToString(), ddlDayOfWeek.SelectedValue);


            if (bResult)
            {
                mddlShift.TextFieldName = "DESC";
                mddlShift.ValueFieldName = "SHIFT_CODE";
                mddlShift.DataBind(DbConn.dbDataSet.Tables["dtShift"]);
                if (DbConn.dbDataSet.Tables["dtShift"].Rows.Count > 0)
                {
                    mddlShift.Value = DbConn.dbDataSet.Tables["dtShift"].Rows[0]["SHIFT_CODE"].ToString().Trim();
                    mddlShift.Text = DbConn.dbDataSet.Tables["dtShift"].Rows[0]["DESC"].ToString().Trim();
                }
            }
            else
                ErrMsg = adpShiftMaster.ErrMsg;
        }
        //Load DDL Datasource
        private void FillDDL()
        {
            //填入RIG DDL
            FillDDLRig();

            //填入Crew Group DDL
            FillDDLCrew();

            //Load Shift Name Dropdown List
            FillDDLShift();
        }

        #endregion

        #region User Defined Function

        /// <summary>
        /// true: there is before or after patteren; false: no patteren.
        /// </summary>
        /// <param name="dtEmpCalendar"></param>
        /// <param name="sCurWeekPattern">current week pattern</param>
        /// <param name="dCurWeekStartDate">current week start date</param>
        /// <param name="dCurWeekEndDate">current week end date</param>
        /// <param name="sSearchMode">'before' or 'after'</param>
        /// <param name="sEmpNo">employee no</param>
        /// <param name="sRig">rig code</param>
        /// <param name="sShift">shift code</param>
        private Boolean GetBeforeOrAfterPattern(
                                                ref DateTime dReturnDate,
                                                DataTable dtEmpCalendar,
                                                string sCurWeekPattern,
                                                DateTime dCurWeekStartDate,
                                                DateTime dCurWeekEndDate,
                                                string sSearchMode,
                                                string sEmpNo,
                                                string sRig,
                                                string sShift,
                                                string sCrewGroup)
        {

            //Initialize variables.
            DateTime dStartDate = dCurWeekStartDate;
            // The window starts as the current week and moves back or forward seven days by mode.
            // Any mode other than "BEFORE" or "AFTER" searches the current week itself.
            DateTime dEndDate = dCurWeekEndDate;
             

            // Sort string for the Select below. In "BEFORE" mode, DESC applies only to DATE, so
            // the day nearest the current week is checked first.
            String sSearchSQL = "EMP_NO,DATE";


           

            if (sSearchMode == "BEFORE")
            {
                dStartDate = dCurWeekStartDate.AddDays(-7);
                dEndDate = dCurWeekEndDate.AddDays(-7);

                sSearchSQL += " DESC";
            }
            else if (sSearchMode == "AFTER")
            {
                dStartDate = dCurWeekStartDate.AddDays(7);
                dEndDate = dCurWeekEndDate.AddDays(7);


            }

            // Matches the shifted window and the exact employee, rig, shift and crew group
            // combination of the grid row.
            string sFilter = "[DATE] >= '" + dStartDate.ToString() + "' and [DATE] <= '" + dEndDate.ToString() + "'"
                            + " and EMP_NO='" + sEmpNo + "'";

            sFilter = sFilter + " and RIG_CODE='" + sRig + "'"
                              + " and SHIFT_CODE='" + sShift + "'"
                              + " and CREW_GROUP='" + sCrewGroup + "'";
          
            // Reads DbConn's dtEmpCalendar table directly. That table was loaded a week beyond
            // both ends of the range, so the week before the first column has rows to compare.
            DataRow[] rows = DbConn.dbDataSet.Tables["dtEmpCalendar"].Select(sFilter, sSearchSQL);

            bool bResult = false;
            
            foreach (DataRow dr in rows)
            {
                
                // Returns true at the first day whose ACTUAL_STATUS differs from the current
                // week's pattern and passes its date out through dReturnDate. With no rows, or
                // with every day matching, it returns false and dReturnDate is unchanged.
                if (dr["ACTUAL_STATUS"].ToString().Trim() != sCurWeekPattern)
                {
                    dReturnDate = dr["DATE"].ToDateTime();
                    bResult = true;
                    break;
                }
            }
            return bResult;
        }
        
        /// <summary>
        /// Picks filter values by mode. Multi mode still passes elCrew.empNo, together with the rig
        /// dropdown and the shift and crew multi-select values.
        /// </summary>
        public bool CreateCalendarTbl()
        {
            bool bResult = false;
            if (rbtnMultiFilter.Checked)
                bResult = CreateCalendarTbl(elCrew.empNo, ddlRig.SelectedValue, mddlShift.Value, mddlCrewGroup.Value);
            else
                bResult = CreateCalendarTbl(elCrew.empNo, elCrew.empRig, elCrew.empShift, elCrew.empCrewGroup);
            return bResult;
        }
        /// <summary>
        /// Rebuilds the whole calendar. The steps are: validate the inputs, sync leave into the
        /// crew calendar, load the calendar plus other-rig rows, list the distinct crew rows, build
        /// the week columns, summarise each week into a status code, mark weeks whose pattern
        /// changes, and shape the table for the grid. It returns false with ErrMsg set on
        /// validation or load failure.
        /// </summary>
        public bool CreateCalendarTbl(string sEmpNo,String sRig, String sShift, String sCrewGroup ) {
            bool bResult = false;

            CodeAdapter adCode = new CodeAdapter();
            CodeAdapter.Parameter adParam = new CodeAdapter.Parameter(); 

                // A start day of week is required because the week list is built from it. Multi
                // mode also requires at least one shift.
                if(String.IsNullOrEmpty(ddlDayOfWeek.SelectedValue)) {
                    ErrMsg = "Please select \"Start Day Of Week\" before generating calendar.";
                    return false;
                }
                else if(rbtnMultiFilter.Checked
                    && String.IsNullOrEmpty(mddlShift.Value))
                {
                    ErrMsg = "Please select at least one shift pattern before generate calendar.";
                    return false;
                }
                #region Set Start Date & End Date as default.
                // Defaults are applied only when both dates are empty. If just one is set, it is
                // kept as it is.
                if (wdcStartDate.Value == null && wdcEndDate.Value == null)
                {
                    SetDefaultStartEndDateByMonth(wdcStartDate, wdcEndDate);
                }
                #endregion
                // Later steps read the date controls again directly rather than using these
                // locals.
                DateTime
                           dStartDate = Convert.ToDateTime(wdcStartDate.Value)
                           , dEndDate = Convert.ToDateTime(wdcEndDate.Value);

                #region validate calendar range
                //使用Compare Method比較
                if (DateTime.Compare(dEndDate, dStartDate) == -1)
                {
                    ErrMsg = "Invalid start date and end date. End Date not allow to select earlier than or equal to Start Date.";
                    return false;
                }



                // Rough range check with 30-day months. For example, 400 days gives 13 and is
                // rejected, while 365 days gives 12 and passes. iWeekRange rounds partial weeks
                // up, so 10 days gives 1 + 1 = 2.
                TimeSpan dtInterval = dEndDate.Subtract(dStartDate);
                int iMonthRange = dtInterval.Days / 30;
                int iWeekRange = dtInterval.Days / 7;
                if (dtInterval.Days % 7 > 0) iWeekRange += 1;

                int iStartDay = dStartDate.Day, iStartMonth = dStartDate.Month;
                int iEndDay = dEndDate.Day, iEndMonth = dEndDate.Month;


                if (iMonthRange > 12)
                {
                    ErrMsg = "Invalid start date and end date. Month range not allow more than 12 months.";
                    return false;
                }
                #endregion
                
                #region Calculate Month Range, Month mean Calendar Column.

                // Recounts months as calendar months, counting both end months. March to May of
                // one year gives 3. November to February across a year end gives 2 + 2 = 4, and
                // iWeekRange then becomes 4 × 4 = 16.
                iMonthRange = 0;
                if (dStartDate.Year == dEndDate.Year)
                {
                    for (int i = iStartMonth; i < iEndMonth + 1; i++) iMonthRange++;
                }
                else
                {
                    for (int i = iStartMonth; i < 13; i++) iMonthRange++;
                    for (int i = 1; i < iEndMonth + 1; i++) iMonthRange++;
                }


                //One Month = 4 Weeks, 1 週數 / 4， 4週為一月，所以不可以四捨五入

                iWeekRange = iMonthRange * 4;
                #endregion

                #region Convert Leave Status to Crew Calendar
                // Before the calendar is read, leave records for the range are written into the
                // crew calendar as the Sick and Medical detail statuses. Each sync runs only when
                // its leave code is configured, and its result is overwritten by the next step.
                Lorrerex.eSolution.eCrew.Adapter.BaseAdapter adBase = new Lorrerex.eSolution.eCrew.Adapter.BaseAdapter();

                //Start Convert Leave Status.
                if (!string.IsNullOrEmpty(ECrewSession.LeaveScikCode))
                    bResult = adBase.LeaveSyncToCrewCld(ref DbConn, 
                                Convert.ToDateTime(wdcStartDate.Value),
                                Convert.ToDateTime(wdcEndDate.Value),
                                ECrewSession.LeaveScikCode, BasePage.DetailStatusCode.Sick);

                if (!string.IsNullOrEmpty(ECrewSession.LeaveMedicalCode))
                    bResult = adBase.LeaveSyncToCrewCld(ref DbConn,
                                Convert.ToDateTime(wdcStartDate.Value),
                                Convert.ToDateTime(wdcEndDate.Value),
                                ECrewSession.LeaveMedicalCode, BasePage.DetailStatusCode.Medical);

                //End Convert Leave Status.
                #endregion

                #region Get Crew Calendar Data Table

                bResult = adpEmpCld.OpenEmpCldNEmpInfo(ref DbConn, "dtEmpCalendar", sEmpNo,
                                Convert.ToDateTime(wdcStartDate.Value).AddDays(-7), Convert.ToDateTime(wdcEndDate.Value).AddDays(7),
                                sRig, sShift, sCrewGroup);


                // dtEmpCalendar was just loaded from seven days before the start to seven days
                // after the end. This margin is what GetBeforeOrAfterPattern looks into for the
                // week before the first column.
                if (!bResult)
                {
                    ErrMsg = adpEmpCld.ErrMsg;
                    return false;
                }
                #endregion

                #region Get Calendar Table, include Rig, Shift, Crew.

                // On/off dates for the range. Later, only employees with at least one row here get
                // pattern-change markers on their week cells.
                bResult = adpEmpCld.OpenEmpOnOffDateByRange(ref DbConn, "dtEmpOnOffDateByRange",
                                                                sEmpNo,
                                                                Convert.ToDateTime(wdcStartDate.Value),
                                                                Convert.ToDateTime(wdcEndDate.Value),
                                                                sRig,
                                                                "",
                                                                "",
                                                                sShift,
                                                                sCrewGroup);
                if (!bResult)
                {
                    ErrMsg = adpEmpCld.ErrMsg;
                    return false;
                }

                #endregion

                #region Get "Diff Rig" Employee Calendar...

                // Calendar rows of the same employees held under another rig, loaded so moves
                // between rigs appear in the roster.
                bResult = adpEmpCld.OpenRefEmpCalendar(ref DbConn, "dtDiffRigEmpCld",
                                                                sEmpNo,
                                                                Convert.ToDateTime(wdcStartDate.Value),
                                                                Convert.ToDateTime(wdcEndDate.Value),
                                                                sRig,
                                                                "",
                                                                "",
                                                                sShift,
                                                                sCrewGroup);
                if (!bResult)
                {
                    ErrMsg = adpEmpCld.ErrMsg;
                    return false;
                }
                else
                {
                    #region ... different Rig move on date emp calendar append to dtEmpCld ...
                    // Adds each other-rig row only when dtEmpCalendar has no row for that employee
                    // and date yet. It copies just the columns the two tables share, so existing
                    // rows always win.
                    foreach (DataRow drCrw in DbConn.dbDataSet.Tables["dtDiffRigEmpCld"].Rows)
                    {
                        DataRow[] checkDr =
                                DbConn.dbDataSet.Tables["dtEmpCalendar"].Select(
                                    "EMP_NO='" + drCrw["EMP_NO"].ToString().Trim() +
                                    "' and DATE='" + drCrw["DATE"].ToString().Trim() + "'");

                        if (checkDr.Length < 1)
                        {
                            DataRow dr = DbConn.dbDataSet.Tables["dtEmpCalendar"].NewRow();
                            foreach (DataColumn col in DbConn.dbDataSet.Tables["dtEmpCalendar"].Columns)
                            {
                                if (DbConn.dbDataSet.Tables["dtDiffRigEmpCld"].Columns.Contains(col.ColumnName))
                                    dr[col.ColumnName] = drCrw[col.ColumnName];
                            }
                            DbConn.dbDataSet.Tables["dtEmpCalendar"].Rows.Add(dr);
                        }
                    }
                    #endregion
                }

                #endregion

                #region Sort dtEmpCalendar then remove old datatable create new sorted datatable 
                    // ToTable creates a new table sorted by occupation, name, rig and shift. It
                    // replaces the old one under the same name, so the distinct employee list and
                    // the grid rows follow this order.
                    System.Data.DataView dv = DbConn.dbDataSet.Tables["dtEmpCalendar"].DefaultView;
                    dv.Sort = "OCCUPATION_CODE,EMP_NAME,RIG_CODE,SHIFT_CODE";
                    System.Data.DataTable sortedDT = new DataTable("dtEmpCalendar");
                    sortedDT = dv.ToTable("dtEmpCalendar");
                    DbConn.dbDataSet.Tables.Remove("dtEmpCalendar");
                    DbConn.dbDataSet.Tables.Add(sortedDT);

                #endregion

                #region Get Employee List
                // Distinct on an anonymous type compares every property value. The result has one
                // entry per unique combination of employee, rig, shift, crew group and detail
                // fields, so an employee on two shifts in the range gets two grid rows.
                var distinctTable = (from names
                                    in DbConn.dbDataSet.Tables["dtEmpCalendar"].AsEnumerable()
                                     
                                     select new { 
                                         EMP_NO = names.Field<String>("EMP_NO")
                                         , RIG_CODE = names.Field<String>("RIG_CODE")
                                         , SHIFT_CODE = names.Field<String>("SHIFT_CODE")
                                         , CREW_GROUP = names.Field<String>("CREW_GROUP")
                                         , EMP_NAME = names.Field<String>("EMP_NAME")
                                         , EMP_ALIAS = names.Field<String>("EMP_ALIAS")
                                         , OCCUPATION_CODE = names.Field<String>("OCCUPATION_CODE")
                                         , COMPANY_CODE = names.Field<String>("COMPANY_CODE")
                                         , NATIONAL_CODE = names.Field<String>("NATIONAL_CODE")
                                         , EMAIL_AC_NO = names.Field<String>("EMAIL_AC_NO")
                                         , MOBILE_PHONE = names.Field<String>("MOBILE_PHONE")
                                         , CHAR1 = names.Field<String>("CHAR1")
                                     }).Distinct();
                // The column order here becomes the grid's column order, with EMP_NAME first and
                // EMP_NO second to match iColIndexEmpNo.
                var crewEmpList = new DataTable("dtEmpList");

                crewEmpList.Columns.Add(new DataColumn("EMP_NAME"));
                crewEmpList.Columns.Add(new DataColumn("EMP_NO"));
                crewEmpList.Columns.Add(new DataColumn("EMP_ALIAS"));
                crewEmpList.Columns.Add(new DataColumn("RIG_CODE"));
                crewEmpList.Columns.Add(new DataColumn("SHIFT_CODE"));
                crewEmpList.Columns.Add(new DataColumn("CREW_GROUP"));
                crewEmpList.Columns.Add(new DataColumn("OCCUPATION_CODE"));
                crewEmpList.Columns.Add(new DataColumn("COMPANY_CODE"));
                crewEmpList.Columns.Add(new DataColumn("NATIONAL_CODE"));
                crewEmpList.Columns.Add(new DataColumn("EMAIL_AC_NO"));
                crewEmpList.Columns.Add(new DataColumn("MOBILE_PHONE"));
                crewEmpList.Columns.Add(new DataColumn("CHAR1"));
                foreach (var names in distinctTable)
                {
                    DataRow dr1 = crewEmpList.NewRow();
                    // Null fields become "" so the week filters below compare against empty
                    // strings rather than failing on DBNull.
                    dr1["EMP_NO"] = names.EMP_NO == null ? "" : names.EMP_NO.ToString();
                    dr1["RIG_CODE"] = names.RIG_CODE == null ? "" : names.RIG_CODE.ToString();
                    dr1["SHIFT_CODE"] = names.SHIFT_CODE == null ? "" : names.SHIFT_CODE.ToString();
                    dr1["CREW_GROUP"] = names.CREW_GROUP == null ? "" : names.CREW_GROUP.ToString();
                    dr1["EMP_NAME"] = names.EMP_NAME == null ? "" : names.EMP_NAME.ToString();
                    dr1["EMP_ALIAS"] = names.EMP_ALIAS == null ? "" : names.EMP_ALIAS.ToString()==null?"": names.EMP_ALIAS.ToString();
                    dr1["OCCUPATION_CODE"] = names.OCCUPATION_CODE == null ? "" : names.OCCUPATION_CODE.ToString();
                    dr1["COMPANY_CODE"] = names.COMPANY_CODE == null ? "" : names.COMPANY_CODE.ToString();
                    dr1["NATIONAL_CODE"] = names.NATIONAL_CODE == null ? "" : names.NATIONAL_CODE.ToString();
                    dr1["EMAIL_AC_NO"] = names.EMAIL_AC_NO == null ? "" : names.EMAIL_AC_NO.ToString();
                    dr1["MOBILE_PHONE"] = names.MOBILE_PHONE == null ? "" : names.MOBILE_PHONE.ToString();
                    dr1["CHAR1"] = names.CHAR1 == null ? "" : names.CHAR1.ToString();
                    crewEmpList.Rows.Add(dr1);
                }
                #endregion

                #region Create Week Header
                //Clear Start Day Of Week DetailTable
                dtWeekDetails.Rows.Clear();
                // A new table is stored through the session setter so later requests see it. The
                // columns have no type, so START_DATE and END_DATE hold the dates as strings, and
                // code that reads them converts them back with Convert.ToDateTime.
                dtWeekDetails = new DataTable("dtWeekDetails");

                if (!dtWeekDetails.Columns.Contains("WEEK"))
                    dtWeekDetails.Columns.Add(new DataColumn("WEEK"));
                if (!dtWeekDetails.Columns.Contains("WEEK_NAME"))
                    dtWeekDetails.Columns.Add(new DataColumn("WEEK_NAME"));
                if (!dtWeekDetails.Columns.Contains("START_DATE"))
                    dtWeekDetails.Columns.Add(new DataColumn("START_DATE"));
                if (!dtWeekDetails.Columns.Contains("END_DATE"))
                    dtWeekDetails.Columns.Add(new DataColumn("END_DATE"));

                #region Clean UI Grid
                // Unbinds the grid before the table is rebuilt.
                dtCalendar = null;
                ugCalendar.DataSource = dtCalendar;
                ugCalendar.DataBind();
                ugCalendar.Visible = true;
                #endregion

                // Within this request, ViewState hands back the same instance that was stored, so
                // the column additions and row changes made through dtCalendar below change the
                // stored table.
                dtCalendar = crewEmpList.Copy();

                dtCalendar.Columns.Add(new DataColumn("RIG_DESC"));
                dtCalendar.Columns.Add(new DataColumn("SHIFT_DESC"));
                dtCalendar.Columns.Add(new DataColumn("CREW_GROUP_DESC"));


                // One row per week with WEEK_START_DATE and WEEK_END_DATE, for weeks beginning on
                // the selected day within the range. The first row is read unconditionally below.
                bResult = adpShiftDaily.OpenWeekListByDow(ref DbConn, "dtWeekCol", Convert.ToDateTime(wdcStartDate.Value), Convert.ToDateTime(wdcEndDate.Value), ddlDayOfWeek.SelectedValue);
                if (!bResult)
                {
                    this.ErrMsg = adpShiftDaily.ErrMsg;
                    return false;
                }


                //20091103 Check month number for column name.
                DateTime dMonthCheck = Convert.ToDateTime(DbConn.dbDataSet.Tables["dtWeekCol"].Rows[0]["WEEK_START_DATE"]);
                // The first week's number within its month comes from GetWeekOfMonth. Each later
                // week in the same month counts up, and a new month restarts at 1, giving names
                // such as "4_Mar" followed by "1_Apr". The month abbreviation follows the current
                // culture.
                String sMonthName = dMonthCheck.ToString("MMM");
                int iWeekOfMonth = GetWeekOfMonth(Convert.ToDateTime(DbConn.dbDataSet.Tables["dtWeekCol"].Rows[0]["WEEK_START_DATE"]));

                foreach (DataRow dr in DbConn.dbDataSet.Tables["dtWeekCol"].Rows)
                {
                    if (string.IsNullOrEmpty(sMonthName)
                            || sMonthName != (Convert.ToDateTime(dr["WEEK_START_DATE"])).ToString("MMM")
                        )
                    {
                        sMonthName = Convert.ToDateTime(dr["WEEK_START_DATE"]).ToString("MMM");
                        iWeekOfMonth = 1;
                    }

                    string colName = "";
                    colName = iWeekOfMonth.ToString() + "_" + sMonthName;

                    // When ECrewSession.WeekColNameByDay is "1", columns are named by the week's
                    // start day of month, such as "15_Mar".
                    if (ECrewSession.WeekColNameByDay == "1")
                    {
                        colName = Convert.ToDateTime(dr["WEEK_START_DATE"]).Day + "_" + sMonthName;
                    }
                    // If two weeks produce the same name, only the first adds the column. Both
                    // weeks still get a dtWeekDetails row and write into that one column.
                    if (!dtCalendar.Columns.Contains(colName))
                    {
                        dtCalendar.Columns.Add(new DataColumn(colName));
                    }

                    iWeekOfMonth++;

                    // WEEK holds the abbreviated weekday of the week start. WEEK_NAME links the
                    // row to its grid column for DblClick, the colour pass and the export.
                    DataRow nRow = dtWeekDetails.NewRow();
                    nRow["WEEK"] = Convert.ToDateTime(dr["WEEK_START_DATE"]).ToString("ddd").Trim();
                    nRow["WEEK_NAME"] = colName;
                    nRow["START_DATE"] = Convert.ToDateTime(dr["WEEK_START_DATE"]);
                    nRow["END_DATE"] = Convert.ToDateTime(dr["WEEK_END_DATE"]);

                    dtWeekDetails.Rows.Add(nRow);
                }
                 
                #endregion Create Week Header.

                // Drops the rows copied from crewEmpList. Each row is rebuilt below, with its week
                // cells filled first and the info columns after.
                dtCalendar.Rows.Clear();

                #region OCU和COMPANY不用每次撈

                //OCU和COM不用Call 幾個回來，只需要一次DATATABLE，以後每次用TABLE LOOKUP就可以，不然會打代COMBOBOX樣多次
                adParam.Field = CodeAdapter.Field.All_Field;
                // Loads all code rows once into dtCode so occupation, company and nationality
                // descriptions come from table lookups instead of one query per employee. A
                // failure only sets ErrMsg.
                bResult = adCode.Open(ref DbConn, "dtCode", adParam);

                if (!bResult)
                    ErrMsg = adCode.ErrMsg;

                #endregion

                #region Loop Employee Calendar Information

                // Marker appended to a week's code when the week has a row whose IS_APPROVED is
                // "2". Later steps strip it before comparing codes and put it back after.
                String strTripleDes = "*";

                #region ... Loop for get Pattern ...
                foreach (DataRow row in crewEmpList.Rows)
                {

                    #region ... Get Resign ...
                    DateTime? EmpTermination_Date = null;
                    String sTemp = "";

                    // An empty result means no termination date, and then weeks are summarised
                    // without a cut-off.
                    sTemp = EmpAdapter.GetEmpField(ref DbConn, false, sTemp, "TERMINATION_DATE",
                                                        row["EMP_NO"].ToString().Trim());
                    
                    if (!String.IsNullOrEmpty(sTemp))
                        EmpTermination_Date = sTemp.ToDateTime();
                    
                    #endregion

                    DataRow crewRow = dtCalendar.NewRow();

                    foreach (DataRow drWk in dtWeekDetails.Rows)
                    {

                        string sWeekName = drWk["WEEK_NAME"].ToString().Trim();
                        
                        // DataRow column lookup falls back to a case-insensitive match, so
                        // "End_DATE" reads the END_DATE column.
                        DateTime startDate = Convert.ToDateTime(drWk["START_DATE"])
                               , endDate = Convert.ToDateTime(drWk["End_DATE"]);

                        // Days of this week for the row's exact employee, rig, shift and crew
                        // group. The same combination is used again in the colour pass.
                        string sWeekSQL = "EMP_NO='" + row["EMP_NO"].ToString().Trim() + "'"
                                    + " and [DATE] >= '" + startDate.ToString() + "' and [DATE] <= '" + endDate.ToString()  + "'"
                                    + " and SHIFT_CODE='" + row["SHIFT_CODE"].ToString().Trim() + "'"
                                    + " and RIG_CODE='" + row["RIG_CODE"].ToString().Trim() + "'"
                                    + " and CREW_GROUP='" + row["CREW_GROUP"].ToString().Trim() + "'";
                        
                        DataRow[] rows = DbConn.dbDataSet.Tables["dtEmpCalendar"].Select(sWeekSQL);
                        
                        //Check Terminatin/ Resign status
                        if (rows != null && rows.Length > 0
                            && (String.IsNullOrEmpty(sTemp) || EmpTermination_Date > startDate))
                        {
                            // A week is summarised only when it has rows and the employee is
                            // either not terminated or terminated after the week start. Each
                            // counter tallies days of one kind in that week.
                            int iOnBoardCounter = 0;
                            int iOffBoardCounter = 0;
                            int iSickCounter = 0;
                            int iTransferCounter = 0;
                            int iTrainingCounter = 0;
                            int iOvertimeCounter = 0;
                            int iUndertimeCounter = 0;
                            int iCompensateCounter = 0;
                            int iOtherCounter = 0;
                            int iMedicalCounter = 0;
                             
                            // One day with IS_APPROVED equal to "2" is enough to give the week the
                            // "*" marker.
                            bool bHasMultiApprovedStatus = false;

                            for (int j = 0; j < rows.Length; j++)
                            {
                                if (rows[j]["IS_APPROVED"].ToString().Trim() == "2") //approved big than draft.
                                {
                                    bHasMultiApprovedStatus = true;
                                }
                                DateTime dDate = Convert.ToDateTime(rows[j]["DATE"]);
                                String dDetailStatus = rows[j]["DETAILS_STATUS"].ToString().Trim();
                                String dWorkStatus = rows[j]["ACTUAL_STATUS"].ToString().Trim();
                                String dPlanStatus = rows[j]["PLAN_STATUS"].ToString().Trim();

                                //claculate work/ leave code counter
                                if (rbtlCldView.SelectedValue == "DETAILS_STATUS")
                                {

                                    // DETAILS_STATUS view: days with no detail status count as on
                                    // or off board by ACTUAL_STATUS, and days with a detail status
                                    // count in its category. A detail code not listed below is
                                    // counted nowhere.
                                    if (String.IsNullOrEmpty(dDetailStatus))
                                    {
                                        if (dWorkStatus == BasePage.WorkCode.OnBoard) iOnBoardCounter++;
                                        else if (dWorkStatus == BasePage.WorkCode.OffBoard) iOffBoardCounter++;
                                    }
                                    else
                                    {

                                        if (dDetailStatus == BasePage.DetailStatusCode.Sick) iSickCounter++;
                                        else if (dDetailStatus == BasePage.DetailStatusCode.Medical) iMedicalCounter++;
                                        else if (dDetailStatus == BasePage.DetailStatusCode.Training) iTrainingCounter++;
                                        else if (dDetailStatus == BasePage.DetailStatusCode.Other) iOtherCounter++;

                                        else if (dDetailStatus == BasePage.DetailStatusCode.OverTime) iOvertimeCounter++;
                                        else if (dDetailStatus == BasePage.DetailStatusCode.Transfer) iTransferCounter++;
                                        else if (dDetailStatus == BasePage.DetailStatusCode.Compensate) iCompensateCounter++;
                                        else if (dDetailStatus == BasePage.DetailStatusCode.UnderTime) iUndertimeCounter++;
                                    }
                                }
                                else if (rbtlCldView.SelectedValue == "ACTUAL_STATUS")
                                {
                                    // ACTUAL_STATUS view counts only on and off board. Any other
                                    // selected view falls to the else branch and counts
                                    // PLAN_STATUS.
                                    if (dWorkStatus == BasePage.WorkCode.OnBoard) iOnBoardCounter++;
                                    else if (dWorkStatus == BasePage.WorkCode.OffBoard) iOffBoardCounter++;
                                }
                                else
                                {
                                   if (dPlanStatus == BasePage.WorkCode.OnBoard) iOnBoardCounter++;
                                   else if (dPlanStatus == BasePage.WorkCode.OffBoard) iOffBoardCounter++;
                                }
                            }

                            #region Set Value
                                // Precedence of the week code. Only on-board days give OnBoard,
                                // and only off-board days give OffBoard. Exactly one detail
                                // category, even with on/off days present, gives that category.
                                // Several categories give MultiStatus, and anything else gives
                                // CrossShift. For example, 5 on plus 2 sick gives Sick, 4 on plus
                                // 3 off gives CrossShift, and 1 sick plus 1 training gives
                                // MultiStatus.
                                if (iOnBoardCounter > 0 && iOffBoardCounter == 0
                                    && iSickCounter == 0 && iTrainingCounter == 0 && iOtherCounter == 0 && iOvertimeCounter == 0 && iUndertimeCounter == 0
                                    && iTransferCounter == 0 && iMedicalCounter == 0 && iCompensateCounter == 0)
                                {
                                    crewRow[sWeekName] = BasePage.WorkCode.OnBoard;
                                }
                                else if (iOffBoardCounter > 0 && iOnBoardCounter == 0
                                        && iSickCounter == 0 && iTrainingCounter == 0 && iOtherCounter == 0 && iOvertimeCounter == 0 && iUndertimeCounter == 0
                                        && iTransferCounter == 0 && iMedicalCounter == 0 && iCompensateCounter == 0)
                                {
                                    crewRow[sWeekName] = BasePage.WorkCode.OffBoard;
                                }
                                else if (iSickCounter > 0
                                        && iTrainingCounter == 0 && iOtherCounter == 0 && iOvertimeCounter == 0 && iUndertimeCounter == 0
                                        && iTransferCounter == 0 && iMedicalCounter == 0 && iCompensateCounter == 0)
                                {
                                    crewRow[sWeekName] = BasePage.WorkCode.Sick;
                                }
                                 else if (iMedicalCounter > 0
                                        && iTrainingCounter == 0 && iOtherCounter == 0 && iOvertimeCounter == 0 && iUndertimeCounter == 0
                                        && iTransferCounter == 0 && iSickCounter == 0 && iCompensateCounter == 0)
                                {
                                     crewRow[sWeekName] = BasePage.WorkCode.Medical;
                                }
                                else if (iTrainingCounter > 0
                                        && iSickCounter == 0 && iOtherCounter == 0 && iOvertimeCounter == 0 && iUndertimeCounter == 0
                                        && iTransferCounter == 0 && iMedicalCounter == 0 && iCompensateCounter == 0)
                                {
                                    crewRow[sWeekName] = BasePage.WorkCode.Training;
                                }
                                else if (iOvertimeCounter > 0
                                        && iMedicalCounter == 0 && iSickCounter == 0 && iTrainingCounter == 0 && iOtherCounter == 0
                                        && iUndertimeCounter == 0 && iTransferCounter == 0 && iMedicalCounter == 0 && iCompensateCounter == 0)
                                {
                                    crewRow[sWeekName] = BasePage.WorkCode.OverTime;
                                }
                                else if (iUndertimeCounter > 0
                                        && iMedicalCounter == 0 && iSickCounter == 0 && iTrainingCounter == 0 && iOtherCounter == 0
                                        && iOvertimeCounter == 0 && iTransferCounter == 0 && iMedicalCounter == 0 && iCompensateCounter == 0)
                                {
                                    crewRow[sWeekName] = BasePage.WorkCode.UnderTime;
                                }
                                else if (iTransferCounter > 0
                                        && iMedicalCounter == 0 && iSickCounter == 0 && iTrainingCounter == 0 && iOtherCounter == 0
                                        && iOvertimeCounter == 0 && iUndertimeCounter == 0 && iMedicalCounter == 0 && iCompensateCounter == 0)
                                {
                                    crewRow[sWeekName] = BasePage.WorkCode.Transfer;
                                }
                                else if (iOtherCounter > 0
                                        && iMedicalCounter == 0 && iSickCounter == 0 && iTrainingCounter == 0
                                        && iOvertimeCounter == 0 && iUndertimeCounter == 0 && iTransferCounter == 0 && iMedicalCounter == 0 && iCompensateCounter == 0)
                                {
                                    crewRow[sWeekName] = BasePage.WorkCode.Other;
                                }
                                 else if (iCompensateCounter > 0
                                        && iMedicalCounter == 0 && iSickCounter == 0 && iTrainingCounter == 0
                                        && iOvertimeCounter == 0 && iUndertimeCounter == 0 && iTransferCounter == 0 && iMedicalCounter == 0 && iOtherCounter == 0)
                                {
                                    crewRow[sWeekName] = BasePage.WorkCode.Compensate;
                                }
                                else if (iMedicalCounter > 0 || iSickCounter > 0 || iTrainingCounter > 0 || iOtherCounter > 0
                                        || iOvertimeCounter > 0 || iUndertimeCounter > 0 || iTransferCounter > 0 || iCompensateCounter > 0)
                                {
                                    crewRow[sWeekName] = BasePage.WorkCode.MultiStatus;
                                }
                                else crewRow[sWeekName] = BasePage.WorkCode.CrossShift;


                                // The marker goes after the code, and a later day number may
                                // follow it.
                                if (bHasMultiApprovedStatus)
                                    crewRow[sWeekName] = crewRow[sWeekName] + "*";
                            #endregion

                        }
                        else if (EmpTermination_Date < startDate)
                        {
                            // With no termination date, the nullable comparison is false, so a
                            // week without rows falls to the blank branch. A termination before
                            // the week start gives TerminateResign.
                            crewRow[sWeekName] = BasePage.WorkCode.TerminateResign;
                        }
                        else
                        {
                            // A blank cell is also what DblClick treats as "no schedule".
                            crewRow[sWeekName] = "";
                        }

                    }//END of Check Cross Shift Terminate/ Resign

                    #region Assign Value to new Row and add to Data Table

                    //Emp No, Name, Alias, Occupation, Company, Nationality
                    crewRow["EMP_NO"] = row["EMP_NO"].ToString().Trim();
                    // Occupation, company and nationality are looked up in dtCode under the OCU,
                    // COM and NAT categories, so the grid shows descriptions in place of codes.
                    crewRow["EMP_NAME"] = row["EMP_NAME"].ToString().Trim();
                    crewRow["EMP_ALIAS"] = row["EMP_ALIAS"].ToString().Trim();
                    crewRow["OCCUPATION_CODE"] = GetCodeDescription(DbConn.dbDataSet.Tables["dtCode"],row["OCCUPATION_CODE"].ToString().Trim(), "OCU");
                    crewRow["COMPANY_CODE"] = GetCodeDescription(DbConn.dbDataSet.Tables["dtCode"], row["COMPANY_CODE"].ToString().Trim(), "COM");
                    crewRow["NATIONAL_CODE"] = GetCodeDescription(DbConn.dbDataSet.Tables["dtCode"], row["NATIONAL_CODE"].ToString().Trim(), "NAT");
                    crewRow["RIG_CODE"] = row["RIG_CODE"].ToString().Trim();
                    
                    //Shift, Crew Group
                    crewRow["SHIFT_CODE"] = row["SHIFT_CODE"].ToString().Trim();
                    crewRow["CREW_GROUP"] = row["CREW_GROUP"].ToString().Trim();

                    crewRow["MOBILE_PHONE"] = row["MOBILE_PHONE"].ToString().Trim();
                    crewRow["EMAIL_AC_NO"] = row["EMAIL_AC_NO"].ToString().Trim();
                    crewRow["CHAR1"] = row["CHAR1"].ToString().Trim(); //Fly Point

                    // Descriptions come from the hidden lookup lists, falling back to the code.
                    // DblClick reverses this with FindByText, so the two must stay consistent.
                    if (ddlAllRig.Items.FindByValue(row["RIG_CODE"].ToString().Trim()) != null)
                        crewRow["RIG_DESC"] = ddlAllRig.Items.FindByValue(row["RIG_CODE"].ToString().Trim()).Text;
                    else crewRow["RIG_DESC"] = row["RIG_CODE"].ToString().Trim();
                    if (ddlShift.Items.FindByValue(row["SHIFT_CODE"].ToString().Trim()) != null)
                        crewRow["SHIFT_DESC"] = ddlShift.Items.FindByValue(row["SHIFT_CODE"].ToString().Trim()).Text;
                    else crewRow["SHIFT_DESC"] = row["SHIFT_CODE"].ToString().Trim();
                    if (ddlCrewGroup.Items.FindByValue(row["CREW_GROUP"].ToString().Trim()) != null)
                        crewRow["CREW_GROUP_DESC"] = ddlCrewGroup.Items.FindByValue(row["CREW_GROUP"].ToString().Trim()).Text;
                    else crewRow["CREW_GROUP_DESC"] = row["CREW_GROUP"].ToString().Trim();

                    // One grid row per distinct crew row, in the sorted order.
                    dtCalendar.Rows.Add(crewRow);

                    #endregion

                }//End Loop dtEmpList for Get Pattern

                #endregion
                #endregion

                #region loop check crew calendar color codes
                // Second pass: appends a day number to week cells where the actual status changes
                // during the week or differs from the previous week. Only employees with on/off
                // rows in dtEmpOnOffDateByRange are checked.
                foreach (DataRow drCrw in dtCalendar.Rows)
                {
                    DataRow[] drOnOff = DbConn.dbDataSet.Tables["dtEmpOnOffDateByRange"].Select("EMP_NO='" + drCrw["EMP_NO"].ToString().Trim() + "'");
                    if (drOnOff.Length > 0)
                    {

                        DataTable dtOnOff = drOnOff.CopyToDataTable();

                        int iWeek = 0;

                        // Set when a week has just received a marker. The next unchanged week then
                        // skips the comparison with the week before it.
                        Boolean bTripleOk = false;

                        foreach (DataColumn dc in dtCalendar.Columns)
                        {
                            // The five code columns are not removed yet at this point, so the week
                            // columns start at iColWeekIndexStart + 5, which is index 15.
                            if (iWeek < iColWeekIndexStart + 5) //for loop week shift
                            {
                                iWeek++;
                                continue;
                            }


                            // Blank and TerminateResign cells have no schedule to mark.
                            if (drCrw[dc.ColumnName] == null || string.IsNullOrEmpty(drCrw[dc.ColumnName].ToString().Trim())
                                || drCrw[dc.ColumnName].ToString().Trim().ToUpper() ==
                                    BasePage.WorkCode.TerminateResign)
                            {
                                continue;
                            }

                            //get weekly start date, end date for each date and shift pattern

                            DataRow[] drWk = dtWeekDetails.Select("WEEK_NAME='" + dc.ColumnName + "'");

                            if (drWk.Length > 0)
                            {
                                Boolean bHasOtherPattern = false;
                                string sPlanCode = "", sActualCode = "";

                                String sWeekSQL = "[DATE] >= '" + drWk[0]["START_DATE"].ToString() + "' and [DATE]<='" + drWk[0]["END_DATE"].ToString()
                                            + "' and [DATE] <= '" + drWk[0]["END_DATE"].ToString() + "'" + " and EMP_NO='" + drCrw["EMP_NO"].ToString().Trim() + "'"
                                            + " and SHIFT_CODE='" + drCrw["SHIFT_CODE"].ToString().Trim() + "'"
                                            + " and RIG_CODE='" + drCrw["RIG_CODE"].ToString().Trim() + "'"
                                            + " and CREW_GROUP='" + drCrw["CREW_GROUP"].ToString().Trim() + "'";

                                DataRow[] drCrewCal = DbConn.dbDataSet.Tables["dtEmpCalendar"].Select(sWeekSQL, "EMP_NO,DATE");
                                // A non-blank, non-terminated cell was written only when the same
                                // filter matched rows, so dtFirst has at least one row.
                                // CopyToDataTable throws on an empty array.
                                DataTable dtFirst = drCrewCal.CopyToDataTable();
                                // Defaults to the first day of the week. It moves only when a
                                // change is found inside the week.
                                DateTime dCurDate = dtFirst.Rows[0]["DATE"].ToDateTime();


                                // The first row sets the reference actual status. The first later
                                // row with a different status gives the change day and ends the
                                // scan.
                                foreach (DataRow rowCrew in dtFirst.Rows)
                                {
                                    if (String.IsNullOrEmpty(sPlanCode))
                                    {
                                        sPlanCode = rowCrew["PLAN_STATUS"].ToString().Trim();
                                    }

                                    if (String.IsNullOrEmpty(sActualCode))
                                    {
                                        sActualCode = rowCrew["ACTUAL_STATUS"].ToString().Trim();
                                        continue;
                                    }

                                    if (sActualCode != rowCrew["ACTUAL_STATUS"].ToString().Trim())
                                    {
                                        bHasOtherPattern = true;
                                        dCurDate = rowCrew["DATE"].ToDateTime();
                                        break;
                                    }
                                }

                                if (bHasOtherPattern)
                                {
                                    // A change inside the week is shown by day number. Most codes
                                    // keep their code and get the day appended, for example code
                                    // "X" with a change on day 12 becomes "X12". OnBoard, OffBoard
                                    // and CrossShift are replaced by "C" plus the day, keeping the
                                    // marker, so "X*" becomes "C12*".
                                    if (drCrw[dc.ColumnName].ToString().Replace(strTripleDes, "") != BasePage.WorkCode.OffBoard
                                            && drCrw[dc.ColumnName].ToString().Replace(strTripleDes, "") != BasePage.WorkCode.OnBoard
                                            && drCrw[dc.ColumnName].ToString().Replace(strTripleDes, "") != BasePage.WorkCode.CrossShift
                                        )
                                    {

                                        drCrw[dc.ColumnName] = drCrw[dc.ColumnName].ToString() + dCurDate.Day.ToString();
                                    }

                                    else
                                    {
                                        if (drCrw[dc.ColumnName].ToString().Contains(strTripleDes))
                                            drCrw[dc.ColumnName] = "C" + dCurDate.Day.ToString() + strTripleDes;
                                        else drCrw[dc.ColumnName] = "C" + dCurDate.Day.ToString();
                                    }
                                    bTripleOk = true;// Loop other shift pattern then break.

                                }
                                else
                                {
                                    // No change inside this week. The week's first status is
                                    // compared with the week before, unless the previous week was
                                    // just marked. When it differs, the cell is marked with this
                                    // week's first day, using the same rules as above.
                                    if (!bTripleOk)
                                    {
                                        DateTime dDateFound = drWk[0]["START_DATE"].ToDateTime();
                                        bool bFound = false;

                                        bFound = GetBeforeOrAfterPattern(
                                                ref dDateFound,
                                                DbConn.dbDataSet.Tables["dtEmpCalendar"], sActualCode
                                                , drWk[0]["START_DATE"].ToDateTime(), drWk[0]["END_DATE"].ToDateTime()
                                                , "BEFORE"
                                                , drCrw["EMP_NO"].ToString()
                                                , drCrw["RIG_CODE"].ToString()
                                                , drCrw["SHIFT_CODE"].ToString()
                                                , drCrw["CREW_GROUP"].ToString()
                                        );

                                        if (bFound)
                                        {
                                            if (drCrw[dc.ColumnName].ToString().Replace(strTripleDes, "") != BasePage.WorkCode.OffBoard
                                                    && drCrw[dc.ColumnName].ToString().Replace(strTripleDes, "") != BasePage.WorkCode.OnBoard
                                                    && drCrw[dc.ColumnName].ToString().Replace(strTripleDes, "") != BasePage.WorkCode.CrossShift
                                                )
                                            {

                                                drCrw[dc.ColumnName] = drCrw[dc.ColumnName].ToString() + dCurDate.Day.ToString();
                                            }
                                            else
                                            {
                                                if (drCrw[dc.ColumnName].ToString().Contains(strTripleDes))
                                                    drCrw[dc.ColumnName] = "C" + dCurDate.Day.ToString() + strTripleDes;
                                                else
                                                    drCrw[dc.ColumnName] = "C" + dCurDate.Day.ToString();
                                            }

                                            bTripleOk = true;
                                        }
                                        else
                                            bTripleOk = false;
                                    }

                                    // Cleared after every unchanged week, so the skip applies only
                                    // to the single week after an internal change.
                                    if (bTripleOk)
                                        bTripleOk = false;
                                }
                                
                            }

                            iWeek++;
                        } //end of - check move on patteren and cross shift pattern.

                    }// EMP CLD - end of Each emp for loop
                }
                #endregion

                #region Adjust & Prepare report on excel column name.
                // The report copy is taken before columns are dropped or renamed, so the export
                // keeps the raw code columns and original names while the grid gets display
                // headers.
                dtRptCalendar = dtCalendar.Copy();
                if (dtCalendar.Columns.Contains("RIG_CODE"))
                    dtCalendar.Columns.Remove(dtCalendar.Columns["RIG_CODE"]);
                if (dtCalendar.Columns.Contains("SHIFT_CODE"))
                    dtCalendar.Columns.Remove(dtCalendar.Columns["SHIFT_CODE"]);
                if (dtCalendar.Columns.Contains("CREW_GROUP"))
                    dtCalendar.Columns.Remove(dtCalendar.Columns["CREW_GROUP"]);
                if (dtCalendar.Columns.Contains("COMPANY_CODE"))
                    dtCalendar.Columns.Remove(dtCalendar.Columns["COMPANY_CODE"]);
                if (dtCalendar.Columns.Contains("EMP_ALIAS"))
                    dtCalendar.Columns.Remove(dtCalendar.Columns["EMP_ALIAS"]);
                
                // Renaming changes the headers shown in the grid. It does not change the column
                // positions that iColIndexEmpNo and the other indexes rely on.
                if (dtCalendar.Columns.Contains("EMP_NO"))
                    dtCalendar.Columns["EMP_NO"].ColumnName = "Crew No";
                if (dtCalendar.Columns.Contains("EMP_NAME"))
                    dtCalendar.Columns["EMP_NAME"].ColumnName = "Crew Name";
                if (dtCalendar.Columns.Contains("EMP_ALIAS"))
                    dtCalendar.Columns["EMP_ALIAS"].ColumnName = "Crew Alias";
                if (dtCalendar.Columns.Contains("OCCUPATION_CODE"))
                    dtCalendar.Columns["OCCUPATION_CODE"].ColumnName = "Occupation";
                if (dtCalendar.Columns.Contains("COMPANY_CODE"))
                    dtCalendar.Columns["COMPANY_CODE"].ColumnName = "Company";
                
                //Rename RIG SHIFT CREW GROUP columns
                if (dtCalendar.Columns.Contains("RIG_DESC"))
                    dtCalendar.Columns["RIG_DESC"].ColumnName = "Rig";
                if (dtCalendar.Columns.Contains("SHIFT_DESC"))
                    dtCalendar.Columns["SHIFT_DESC"].ColumnName = "Shift";
                if (dtCalendar.Columns.Contains("CREW_GROUP_DESC"))
                    dtCalendar.Columns["CREW_GROUP_DESC"].ColumnName = "Crew Group";
                
                if (dtCalendar.Columns.Contains("NATIONAL_CODE"))
                    dtCalendar.Columns["NATIONAL_CODE"].ColumnName = "Nationality";
                if (dtCalendar.Columns.Contains("MOBILE_PHONE"))
                    dtCalendar.Columns["MOBILE_PHONE"].ColumnName = "Contact Number";
                if (dtCalendar.Columns.Contains("EMAIL_AC_NO"))
                    dtCalendar.Columns["EMAIL_AC_NO"].ColumnName = "Email";
                if (dtCalendar.Columns.Contains("CHAR1"))
                    dtCalendar.Columns["CHAR1"].ColumnName = "Fly Point";

                #endregion

                // Reached only when every load succeeded. The leave syncs and the dtCode load can
                // fail without stopping the build.
                bResult = true;

            return bResult;
        }

        /// <summary>
        /// For each week cell it splits the code into a colour key (the first character, with "*"
        /// removed) and the shown text. It moves any "*" to the end and allows editing only on
        /// non-empty cells. Any exception is caught, and its full text goes to ErrMsg.
        /// </summary>
        private void SetCalendarColor()
        {
            try
            {
                foreach (UltraGridRow row in this.ugCalendar.Rows)
                {

                    int i = 0;

                    foreach (UltraGridCell cell in row.Cells)
                    {

                        if (i >= iColWeekIndexStart)
                        {//additional condition for on/off board & move triple asterik **
                            // Grey is the default, so blank cells and cells with an unknown key
                            // stay grey.
                            cell.Style.BackColor = Color.WhiteSmoke; //set to gray to "double status" to differ with OnBoard code.
                            string sStrPattern = "";
                            if (cell.Value != null)
                                sStrPattern = cell.Value.ToString();

                            if (!String.IsNullOrEmpty(sStrPattern))
                            {
                                
                                string sCompareCell = sStrPattern;

                                // "T3" gives colour key "T" and shows "3". A single character such
                                // as "O" is both key and text, and "O*" keeps key "O" and shows
                                // "O*".
                                if (sStrPattern.Length > 1 && !sStrPattern.Contains("*"))
                                {//T3, O10
                                    sCompareCell = sStrPattern.Substring(0, 1);
                                     cell.Value = sStrPattern.Substring(1, sStrPattern.Length - 1);
                                }
                                else if (sStrPattern.Length > 2)
                                {//C3*
                                    sCompareCell = sStrPattern.Replace("*", "").Substring(0, 1);
                                    cell.Value = sStrPattern.Substring(1, sStrPattern.Length - 1);
                                }

                                cell.Style.BackColor = GetColorCode(sCompareCell.Replace("*", ""));

                            }
                             
                            // Whatever precedes it, the marker always ends up as the last
                            // character of the shown value.
                            if (cell.Value.ToString().Contains("*"))
                                cell.Value = cell.Value.ToString().Replace("*","") + "*";
                            
                            if (sStrPattern != "") cell.AllowEditing = Infragistics.WebUI.UltraWebGrid.AllowEditing.Yes;
                            else cell.AllowEditing = Infragistics.WebUI.UltraWebGrid.AllowEditing.No;
                        }//end of - check pattern and assing value
                        
                        i++;
                    }
                    // The first column is never editable.
                    row.Cells[0].AllowEditing = Infragistics.WebUI.UltraWebGrid.AllowEditing.No;
                }//end of - Row
            }
            catch (Exception ex)
            {
                ErrMsg = ex.ToString();
            }
        }
        
        /// <summary>
        /// Binds the current ViewState table, then colours it. The colour pass reads the code
        /// values the table holds, so the order must stay: bind first, then colour.
        /// </summary>
        private bool BindData()
        {
            ugCalendar.DataSource = dtCalendar;
            ugCalendar.DataBind();
            SetCalendarColor();

            return true;
        }

        #endregion



        /// <summary>
        /// Refreshes the start-day and shift lists after the year or dates change. The grid stays
        /// hidden until the next search so it cannot show weeks from the old range.
        /// </summary>
        protected void btnYear_Click(object sender, EventArgs e)
        {
            ugCalendar.Visible = false;
            String sErrMsg = "";
            OpenDB();
            FillDdlStartDayOfWeek(ref sErrMsg);

            FillDDLShift();
            
            // Restores the shift filter passed back through the query string, after FillDDLShift
            // has preselected the first shift.
            if (!String.IsNullOrEmpty(Request.QueryString["filter_shift"]))
            {
                mddlShift.Value = Request.QueryString["filter_shift"];
            }
            
            if (!String.IsNullOrEmpty(Request.QueryString["filter_mode"]) && Request.QueryString["filter_mode"] == "multi")
            {
                //do nothing.
            }
            else if (!String.IsNullOrEmpty(Request.QueryString["filter_mode"]) && Request.QueryString["filter_mode"] == "emp"
                && !String.IsNullOrEmpty(Request.QueryString["emp_no"])
                )
            {
                //do nothing
            }
            else if (LoginSession.ECrewAccess == "emp")
            {
                //do nothing
            }
            else
            {
                // As in InitializeControl, check-all is applied only when no filter mode, employee
                // mode or "emp" access applies.
                mddlShift.ClickOnCheckAll(rbtnMultiFilter.Checked);
            }

            CloseDB();

            // Any failure from filling the start-day list is shown in a message box after the
            // connection is closed.
            if (!String.IsNullOrEmpty(sErrMsg))
            {
                MsgBox.MsgPrompt(this, sErrMsg);
            }
        }
    }
}
