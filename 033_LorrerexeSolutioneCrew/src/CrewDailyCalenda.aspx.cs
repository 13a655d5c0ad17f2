/*
 * Shows one crew member's schedule as a year-style grid, with one row per month and one column per
 * day, and a summary table beside it. On the first request and on each query, the page opens the
 * database, syncs sick and medical leave into the calendar for the chosen dates, builds twelve
 * empty month rows and fills each day cell from the employee's calendar records. It then colours
 * the cells and lists each rig, shift and crew-group combination with its first and last date.
 * Double-clicking a filled day cell redirects to the adjustment page, or to the approval page for
 * some roles, for that date. Both loaders use the open `DbConn` and read results from its shared
 * `dbDataSet`, so every load has to run between `OpenDB` and `CloseDB`.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.eCrew.Core;
using Lorrerex.eSolution.eCrew.Adapter;
using Lorrerex.eSolution.eCrew.UserControl;
using Lorrerex.DbUtil;
using System.Data;
using Lorrerex.WebUtil;
using Infragistics.WebUI.UltraWebGrid;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.Controls;
using System.Drawing;
using UltraGridRow = Infragistics.WebUI.UltraWebGrid.UltraGridRow;
using UltraGridCell = Infragistics.WebUI.UltraWebGrid.UltraGridCell;

namespace Lorrerex.eSolution.eCrew
{
    public partial class CrewDailyCalenda : Lorrerex.eSolution.eCrew.Core.BasePage
    {
        #region "Private Property"
        /// <summary>
        /// The same adapter serves the calendar query in `LoadCalendarLayout` and both summary
        /// queries in `BindCrewSummaryInfo`; after a failed call its `ErrMsg` is copied to the
        /// page.
        /// </summary>
        private CrewEmpCalendarAdapter adpEmpCld = new CrewEmpCalendarAdapter();
        /// <summary>
        /// Built fresh on each load by `CreateCalendarTbl`: column 0 holds the month abbreviation,
        /// columns 1–31 the day values, and column 32 (`colYear`) the year.
        /// </summary>
        private DataTable dtCalendar = new DataTable();
        DataTable dtWorkPatern = new DataTable();
        #endregion

        #region "Event Handler"
        /// <summary>
        /// Default Page Load Handler.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks skip this block, so later reloads come only from `btnQuery_Click`; control
            // values then persist from the previous request.
            if (!IsPostBack)
            {
                // The summary grid is shown only when the session setting is exactly "1".
                gvCrewInfo.Visible = ECrewSession.ShowPermInfoInDaily == "1";
                SetDefaultStartEndDateByYear(wdcStartDate, wdcEndDate);
                SetCrewPopupStyle(elCrew);
                

                // A crew member passed by `emp_no` is preselected. For "emp" access it is
                // overwritten a few lines below by the logged-in employee, so such users always
                // see their own calendar.
                if (!string.IsNullOrEmpty(Request.QueryString["emp_no"]))
                    elCrew.empNo = Request.QueryString["emp_no"];

                // Popup mode hides crew search and the site map bar; `ugCalendar_DblClick` also
                // checks this mode and does nothing in it.
                if (!string.IsNullOrEmpty(Request.QueryString["mode"]) && Request.QueryString["mode"] == "popup")
                {
                    ibtnCrewSearch.Visible = false;
                    SiteMapBar1.Visible = false;
                }

                // The connection must be open before `BindEmpInfo` and both loaders, which all
                // take or use `DbConn`.
                OpenDB();

                // "emp" users get their own number and name from the login session, with no
                // database lookup and no way to search for other crew.
                if (Lorrerex.WebUtil.LoginSession.ECrewAccess == "emp")
                {
                    elCrew.empNo = Lorrerex.WebUtil.LoginSession.EmpNo;
                    elCrew.empName = Lorrerex.WebUtil.LoginSession.EmpName;
                    ibtnCrewSearch.Visible = false;
                }
                else
                {
                    elCrew.BindEmpInfo(ref this.DbConn);
                }

                elCrew.NeedDefaultAssignEmp = false;
                // If no crew member is selected, this only sets an error message and returns; the
                // summary below still runs with the empty employee number.
                BindEmpCalendar(ref this.DbConn);
                BindCrewSummaryInfo();

                CloseDB();
            }
        }

        /// <summary>
        /// btnQuery Handler.
        /// </summary>
        protected void btnQuery_Click(object sender, EventArgs e)
        {
            // Same load sequence as the first page load, using the employee, dates and view
            // selected by the user.
            OpenDB();
            BindEmpCalendar(ref this.DbConn);
            BindCrewSummaryInfo();
            CloseDB();
        }
        #endregion

        #region "ugCalendar"
        /// <summary>
        /// ugCalendar Initial Layout Handler.
        /// </summary>
        protected void ugCalendar_InitializeLayout(object sender, LayoutEventArgs e)
        {
            // The grid is read-only; changes happen only through the pages the double-click
            // redirects to.
            e.Layout.AllowUpdateDefault = AllowUpdate.No;

            // Captions the month and year columns; the loop below captions day columns 1–31 with
            // their day number and narrow width.
            WebUIUtil.SetUCol(e, 0, "col0", ("Month"), 5, HorizontalAlign.Left, "");
            WebUIUtil.SetUCol(e, 0, "colYear", ("Year"), 5, HorizontalAlign.Left, "");

            int calWith = 2;

            // Column 32 is `colYear`, already captioned above, so the `i < 32` test leaves it
            // alone.
            for (int i = 1; i < e.Layout.Bands[0].Columns.Count; i++)
            {
                if (i < 32)
                    WebUIUtil.SetUCol(e, 0, e.Layout.Bands[0].Columns[i].Key,
                     i.ToString(), calWith, HorizontalAlign.Center, "");
            }
        }

        protected void ugCalendar_DblClick(object sender, ClickEventArgs e)
        {
                // "emp" users and popup mode get no navigation on double-click.
                if ((Lorrerex.WebUtil.LoginSession.ECrewAccess == "emp") || Request.QueryString["mode"] == "popup")
                {
                }
                else
                {
                    if (e.Cell != null)
                    {
                        // Columns 0 and 32 hold the month and year, not a day, so clicks on them
                        // are ignored.
                        if (e.Cell.Column.Index != 0 && e.Cell.Column.Index != 32)
                        {
                            // An empty day cell means no calendar record was loaded for that date.
                            if (e.Cell.Value.ToString().Trim() == "")
                            {
                                ErrMsg = MessagePrompt.NoSchedule;
                            }
                            else
                            {
                                /// Crew Adjustment
                                string sDate = e.Cell.Key.Replace("col", "") + "-" + e.Cell.Row.Cells[0] + "-" + e.Cell.Row.Cells[32];

                                // The date built above joins the day from the cell key (`col5`
                                // gives "5"), the row's month cell and the row's year cell, and is
                                // passed as both start and end date.
                                string sForwarPage = "~/eCrew/CrewAdjustment.aspx";
                                Lorrerex.WebUtil.LoginSession.GoTo = "Crew_Adjust";
                                Lorrerex.WebUtil.LoginSession.Page = "Crew Adjustment";

                                // "sup2" and "sup3" roles go to the approval page; every other
                                // role that reaches here goes to the adjustment page.
                                if (Lorrerex.WebUtil.LoginSession.ECrewAccess == "sup2" || Lorrerex.WebUtil.LoginSession.ECrewAccess == "sup3")
                                {
                                    Lorrerex.WebUtil.LoginSession.GoTo = "Crew_Approval";
                                    Lorrerex.WebUtil.LoginSession.Page = "Crew Approval";
                                    sForwarPage = "~/eCrew/CrewApproval.aspx";
                                }

                                // The current filter range is passed along with
                                // `call_back_page=daily`, next to the single chosen date.
                                Response.Redirect(sForwarPage + "?emp_no=" + this.elCrew.empNo + "&filter_start_date=" + Server.UrlEncode( wdcStartDate.Value.ToString()) + "&filter_end_date="
                                + Server.UrlEncode(wdcEndDate.Value.ToString())
                                    +"&start_date=" + Server.UrlEncode(sDate) + "&end_date=" + Server.UrlEncode(sDate) + "&call_back_page=daily");
                            }
                        }                   
                }
            }
        }
        #endregion

        #region "GridView Crew Summary"
        private void GetCrewDetailsInfo()
        {
        }
        #endregion

        #region "Private Function"
        private void  GetCalendarData()
        {
            // Both dates are required non-null by the caller, `BindEmpCalendar`.
            DateTime sDate = Convert.ToDateTime(wdcStartDate.Value );
            DateTime eDate = Convert.ToDateTime(wdcEndDate.Value);

            Lorrerex.eSolution.eCrew.Adapter.BaseAdapter bt = new Lorrerex.eSolution.eCrew.Adapter.BaseAdapter();

            // Leave is synced into the crew calendar for the sick code, then for the medical code,
            // before the calendar is read below. Each call gets the leave code from the session
            // and the detail status to record.
            bool b = bt.LeaveSyncToCrewCld(ref DbConn, Convert.ToDateTime(wdcStartDate.Value), Convert.ToDateTime(wdcEndDate.Value), ECrewSession.LeaveScikCode, BasePage.DetailStatusCode.Sick);
            b = bt.LeaveSyncToCrewCld(ref DbConn, Convert.ToDateTime(wdcStartDate.Value), Convert.ToDateTime(wdcEndDate.Value), ECrewSession.LeaveMedicalCode, BasePage.DetailStatusCode.Medical);

            // Fills `dtCalendar`; the grid is bound only after that.
            LoadCalendarLayout(sDate, eDate);

            ugCalendar.DataSource = dtCalendar;
            ugCalendar.DataBind();

            // Must follow `DataBind`, because it walks the grid's bound rows and cells, not the
            // table.
            SetCalendarColor();
        }

        /// <summary>
        /// The view dropdown's value is used directly as a column name of the calendar records;
        /// "DETAILS_STATUS" gets special mapping in `LoadCalendarLayout`.
        /// </summary>
        private string GetStatusColName()
        {
            string ViewScheduleBy;

            ViewScheduleBy = ddlCldView.SelectedValue;

            return ViewScheduleBy;
        }

        /// <summary>
        /// Load Calendar.
        /// </summary>
        private void LoadCalendarLayout(DateTime sDate, DateTime eDate)
        {
            // Rows are rebuilt first, so records can only land in the twelve months starting from
            // the start date's month.
            CreateCalendarTbl(sDate, eDate);
            ViewState["CalendarViewState"] = dtCalendar;

            // Loads this employee's records for the chosen range into the `dtEmpCalendar` table of
            // `DbConn.dbDataSet`.
            bool bReturn = adpEmpCld.OpenEmpCalendar(ref this.DbConn, "dtEmpCalendar", elCrew.empNo, Convert.ToDateTime(this.wdcStartDate.Value), Convert.ToDateTime(this.wdcEndDate.Value));
            if (!bReturn)
            {
                ErrMsg = adpEmpCld.ErrMsg;
            }

            DataSet ds = DbConn.dbDataSet;

            if (ds != null && ds.Tables.Count > 0)
            {
                // A record whose month and year has no row, for example a date 13 months after the
                // start, finds no match and is skipped.
                foreach (DataRow drCC in ds.Tables["dtEmpCalendar"].Rows)
                {
                    DateTime dCC = Convert.ToDateTime(drCC["DATE"].ToString());
                    // Rows are matched by abbreviated month name and year.
                    DataRow[] drArry = dtCalendar.Select("col0='" + dCC.ToString("MMM") + "' and colYear='" + dCC.Year.ToString() + "'");
                    
                    if (drArry.Length > 0)
                    {
                        DataRow drCCtoUse = drCC;
                        // Finds every record for the same date. The date is formatted by default
                        // `DateTime` conversion in the filter string.
                        DataRow[] drCLArray = ds.Tables["dtEmpCalendar"].Select("DATE='"+ dCC +"'");
                        if (drCLArray.Length > 1)
                        {
                            // When a date has two or more records, only the first two are weighed.
                            // If the first has a non-null but blank reference employee, the second
                            // is used when the first is marked `IS_REF` = "1"; otherwise the first
                            // is used.
                            if ((drCLArray[0]["REF_EMP_NO"] != System.DBNull.Value && string.IsNullOrEmpty(drCLArray[0]["REF_EMP_NO"].ToString().Trim())) ||
                                (drCLArray[0]["REF2_EMP_NO"] != System.DBNull.Value && string.IsNullOrEmpty(drCLArray[0]["REF2_EMP_NO"].ToString().Trim())))
                            {
                                if (drCLArray[0]["IS_REF"] != System.DBNull.Value && drCLArray[0]["IS_REF"].ToString().Trim() == "1")
                                    drCCtoUse = drCLArray[1];                     
                                else
                                    drCCtoUse = drCLArray[0];
                            }
                            else
                            {
                                // Otherwise the first record wins only when its `IS_ORGINAL_INFO`
                                // is "0"; in every other case, including null, the second is used.
                                if (drCLArray[0]["IS_ORGINAL_INFO"] != System.DBNull.Value && drCLArray[0]["IS_ORGINAL_INFO"].ToString().Trim() == "0")
                                    drCCtoUse = drCLArray[0];
                                else
                                    drCCtoUse = drCLArray[1];                     
                            }

                        }

                        // In details view, a known detail status is shown as its work code, for
                        // example Sick as `WorkCode.Sick`. An empty or unrecognised detail status
                        // falls back to `ACTUAL_STATUS`.
                        if (GetStatusColName() == "DETAILS_STATUS")
                        {
                            if (string.IsNullOrEmpty(drCCtoUse["DETAILS_STATUS"].ToString().Trim()))
                                drArry[0][dCC.Day] = drCCtoUse["ACTUAL_STATUS"].ToString().Trim();
                            else
                            {
                                if (drCCtoUse["DETAILS_STATUS"].ToString().Trim() == BasePage.DetailStatusCode.Sick)
                                    drArry[0][dCC.Day] = BasePage.WorkCode.Sick;
                                else if (drCCtoUse["DETAILS_STATUS"].ToString().Trim() == BasePage.DetailStatusCode.Training)
                                    drArry[0][dCC.Day] = BasePage.WorkCode.Training;
                                else if (drCCtoUse["DETAILS_STATUS"].ToString().Trim() == BasePage.DetailStatusCode.Other)
                                    drArry[0][dCC.Day] = BasePage.WorkCode.Other;                                
                                else if (drCCtoUse["DETAILS_STATUS"].ToString().Trim() == BasePage.DetailStatusCode.Medical)
                                    drArry[0][dCC.Day] = BasePage.WorkCode.Medical;
                                else if (drCCtoUse["DETAILS_STATUS"].ToString().Trim() == BasePage.DetailStatusCode.OverTime)
                                    drArry[0][dCC.Day] = BasePage.WorkCode.OverTime;
                                else if (drCCtoUse["DETAILS_STATUS"].ToString().Trim() == BasePage.DetailStatusCode.Transfer)
                                    drArry[0][dCC.Day] = BasePage.WorkCode.Transfer;
                                 else if (drCCtoUse["DETAILS_STATUS"].ToString().Trim() == BasePage.DetailStatusCode.Compensate)
                                    drArry[0][dCC.Day] = BasePage.WorkCode.Compensate;
                                else if (drCCtoUse["DETAILS_STATUS"].ToString().Trim() == BasePage.DetailStatusCode.UnderTime)
                                    drArry[0][dCC.Day] = BasePage.WorkCode.UnderTime;
                                else
                                    drArry[0][dCC.Day] = drCCtoUse["ACTUAL_STATUS"].ToString().Trim();
                            }
                        }
                        else
                            drArry[0][dCC.Day] = drCCtoUse[GetStatusColName()].ToString().Trim();

                        // Status "2" in `IS_APPROVED` adds a trailing "*" to the cell text;
                        // `SetCalendarColor` strips it before picking a colour.
                        if (drCCtoUse["IS_APPROVED"].ToString().Trim() == "2")
                        {
                            drArry[0][dCC.Day] = drArry[0][dCC.Day] + "*";
                        }
                    }
                }
            }
        }

        private void SetCalendarColor()
        {
            try
            {
                // Each cell is reset to WhiteSmoke, locked if it has text, and widened; then day
                // cells with text get the colour for their code.
                foreach(UltraGridRow dR in  ugCalendar.Rows)
                {
                    foreach (UltraGridCell dC in dR.Cells)
                    {
                        //  Reset Cell Color to WhiteSmoke..
                        dC.Style.BackColor = Color.WhiteSmoke;
                        // `Value` is used without a null check. Cells come from
                        // `CreateCalendarTbl`, which fills every day column with "" and the month
                        // and year with text.
                        string sValue = dC.Value.ToString();

                        if (sValue != "")
                            dC.AllowEditing = AllowEditing.No;
                        else
                            dC.AllowEditing = AllowEditing.Yes;

                        dC.Style.Width =  System.Web.UI.WebControls.Unit.Pixel(500);

                        // Month and year columns keep the default background.
                        if (dC.Column.Index != 0 && dC.Column.Index != 32)
                        {
                            if (!string.IsNullOrEmpty(sValue))
                                dC.Style.BackColor = GetColorCode(sValue.Replace("*", ""));
                        }
                    }

                    // Column 0 is editable even though it always holds the month name; the
                    // grid-level setting in `InitializeLayout` still blocks updates.
                    dR.Cells[0].AllowEditing = AllowEditing.Yes;
                }
            }
            catch (Exception ex)
            {
                // Any failure while styling is shown as the full exception text in the page's
                // error message.
                ErrMsg = ex.ToString();
            }
        }

        private void CreateCalendarTbl(DateTime dFrom, DateTime dTo)
        {
            int i;

            // Columns are added only once per table instance, so repeated calls in one request
            // reuse them.
            if (dtCalendar.Columns.Count == 0)
            {
                for (i = 0; i < 33; i++)
                {
                    if (i == 32)
                        dtCalendar.Columns.Add("colYear");
                    else
                        dtCalendar.Columns.Add("col" + i.ToString());
                }
            }

            dtCalendar.Rows.Clear();

            // Starts at day 1 of the start month, so adding a month never shifts the day.
            DateTime cDate = new DateTime(dFrom.Year, dFrom.Month, 1);

            // Twelve rows: a start date of 15 Mar 2024 gives rows Mar 2024 through Feb 2025,
            // whatever the end date.
            for (i = 1; i < 13; i++)
            {
                DataRow dtRow = dtCalendar.NewRow();

                // Month and year text must match `LoadCalendarLayout`'s lookup: "MMM" for the
                // month and the four-digit year.
                dtRow[32] = cDate.Year.ToString();
                dtRow[0] = cDate.ToString("MMM");

                for (int j = 1; j < dtCalendar.Columns.Count; j++)
                {
                    if (j != 32)
                        dtRow[j] = "";
                }

                dtCalendar.Rows.Add(dtRow);

                cDate = cDate.AddMonths(1);
            }
        }

        private void BindEmpCalendar(ref DbConnect ParamDbConn)
        {
            // With no crew member selected, the user gets a prompt and the grid keeps its previous
            // data.
            if (string.IsNullOrEmpty(elCrew.empNo))
            {
                this.ErrMsg = "Please select crew member to load calendar.";                
                return;
            }

            // A date chooser with no value skips the load and leaves the grid unchanged, without a
            // message.
            if (wdcStartDate.Value != null && wdcEndDate.Value != null)
            {
                GetCalendarData();
            }      
        }
       
        /// <summary>
        /// Returns false and sets `ErrMsg` if either query fails; on success it binds `gvCrewInfo`
        /// and returns true.
        /// </summary>
        private bool BindCrewSummaryInfo()
        {
            //  Leave Crew Cal
            Lorrerex.eSolution.eCrew.Adapter.CrewEmpCalendarAdapter.Parameter eClDateP = new Adapter.CrewEmpCalendarAdapter.Parameter();
            eClDateP.Query.EmpNo = elCrew.empNo;
            eClDateP.Query.FromDate = this.wdcStartDate.Value.ToString();
            eClDateP.Query.ToDate = this.wdcEndDate.Value.ToString();

            // Loads every calendar record for the employee and range into `dtEmpCldInfo`; the
            // spans below are computed from these records.
            bool bReturn = adpEmpCld.Open(ref this.DbConn, "dtEmpCldInfo", eClDateP);

            if (!bReturn)
            {
                ErrMsg = adpEmpCld.ErrMsg;
                return(false);
            }
            
            //  Get Summary
            Lorrerex.eSolution.eCrew.Adapter.CrewEmpCalendarAdapter.Parameter p = new Adapter.CrewEmpCalendarAdapter.Parameter();
            // The second query returns the distinct year, employee, rig, shift and crew-group
            // combinations, one summary row each.
            p.Field = CrewEmpCalendarAdapter.Field.Distinct_Year_EmpNo_Rig_Shift_CrewGroup;
            p.Query.EmpNo = elCrew.empNo;
            p.Query.FromDate = this.wdcStartDate.Value.ToString();
            p.Query.ToDate = this.wdcEndDate.Value.ToString();

            bReturn =  adpEmpCld.Open(ref this.DbConn, "dtEmpCldDistInfo", p);
            if (!bReturn)
            {                
                ErrMsg = adpEmpCld.ErrMsg;
                return (false);
            }

            DataTable dtDist = DbConn.dbDataSet.Tables["dtEmpCldDistInfo"];

            // Date span columns are filled per row below; they stay null if no calendar records
            // were loaded.
            dtDist.Columns.Add("START_DATE", typeof(DateTime));
            dtDist.Columns.Add("END_DATE", typeof(DateTime));
            
            if (DbConn.dbDataSet.Tables["dtEmpCldInfo"].Rows.Count > 0)
            {
                string sFilter;
                DataTable dtSearch;

                foreach (DataRow rData in dtDist.Rows)
                {
                    // Nulls in rig, shift and crew group count as "" on both sides, so a
                    // combination with a missing rig matches records with no rig.
                    sFilter = "EMP_NO='" + rData["EMP_NO"].ToString().Trim();
                    sFilter = sFilter + "' and ISNULL(RIG_CODE,'')='" + rData["RIG_CODE"].ToString().Trim();
                    sFilter = sFilter + "' and ISNULL(SHIFT_CODE,'')='" + rData["SHIFT_CODE"].ToString().Trim();
                    sFilter = sFilter + "' and ISNULL(CREW_GROUP,'')='" + rData["CREW_GROUP"].ToString().Trim() + "'";

                    // Matching records are sorted by `DATE`, so the first and last rows give the
                    // span.
                    dtSearch = DbConn.dbDataSet.Tables["dtEmpCldInfo"].Select(sFilter, "DATE").CopyToDataTable();

                    if (dtSearch.Rows.Count > 0)
                    {
                        // For example, records on 3, 4 and 7 March for rig R1 give a start of 3
                        // March and an end of 7 March.
                        rData["START_DATE"] = Convert.ToDateTime(dtSearch.Rows[0]["DATE"]);
                        rData["END_DATE"] = Convert.ToDateTime(dtSearch.Rows[dtSearch.Rows.Count - 1]["DATE"]);
                    }
                }
            }

            gvCrewInfo.DataSource = dtDist;
            gvCrewInfo.DataBind();

            return (true);
            
        }
        #endregion
    }
}
