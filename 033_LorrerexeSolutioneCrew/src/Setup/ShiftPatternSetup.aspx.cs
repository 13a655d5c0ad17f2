/*
 * Edits, per shift code and year, a repeating weekly work pattern and the day-by-day calendar it
 * produces. GetSelectedYear and GetSelectedShift read either the read view's dropdowns or the edit
 * view's controls, depending on mvView.ActiveViewIndex, so each load, validation and save follows
 * the active view. GenerateWorkPatern expands the ugPattern template from the start date into
 * dated codes. UpdateWorkPatern then writes those codes onto the 14-month grid built by
 * CreateCalendarTbl. btnSave_Click walks that grid back into daily and weekly records. Database
 * helpers take the shared DbConn and run between the OpenDB and CloseDB calls made by the event
 * handlers.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;

using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eCrew.Adapter;
using Lorrerex.eSolution.eCrew.Class;
using Lorrerex.eSolution.eCrew.Core;
using PayGroupCalendarLst = Lorrerex.eSolution.eCrew.Core.WebUIUtil.PayGroupCalendarLst;
using PayGroupCalendar = Lorrerex.eSolution.eCrew.Core.WebUIUtil.PayGroupCalendar;

using Infragistics.WebUI.UltraWebGrid;
using BasePage = Lorrerex.eSolution.eCrew.Core.BasePage;
using UltraGridRow = Infragistics.WebUI.UltraWebGrid.UltraGridRow;
using UltraGridCell = Infragistics.WebUI.UltraWebGrid.UltraGridCell;
using UltraGridColumn = Infragistics.WebUI.UltraWebGrid.UltraGridColumn;

namespace Lorrerex.eSolution.eCrew.Setup
{
    /// <summary>
    /// Web Forms code-behind: the protected control fields are bound to the page markup by name,
    /// and DbConn, ErrMsg and LoginSession are used from the base page.
    /// </summary>
    public class ShiftPatternSetup : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.UserControl SiteMapBar1;
        protected System.Web.UI.WebControls.MultiView mvView;
        protected System.Web.UI.WebControls.View vwReadView;
        protected System.Web.UI.WebControls.Label lblYearReadView;
        protected System.Web.UI.WebControls.DropDownList ddlYearReadView;
        protected System.Web.UI.WebControls.Label lblShiftReadView;
        protected System.Web.UI.WebControls.DropDownList ddlShiftReadView;
        protected System.Web.UI.WebControls.View vwEditView;
        protected System.Web.UI.WebControls.Label lblYearEditView;
        protected System.Web.UI.WebControls.TextBox txtYearEditView;
        protected System.Web.UI.WebControls.Label lblShiftEditView;
        protected System.Web.UI.WebControls.DropDownList ddlShiftEditView;
        protected System.Web.UI.WebControls.Button btnNewSetup;
        protected System.Web.UI.WebControls.Button btnEditSetup;
        protected System.Web.UI.WebControls.Button btnDeleteSetup;
        protected System.Web.UI.WebControls.Button btnCancel;
        protected System.Web.UI.WebControls.Label lblDayOfWeek;
        protected System.Web.UI.WebControls.DropDownList ddlDayOfWeek;
        protected System.Web.UI.WebControls.Label lblNoOfWeek;
        protected System.Web.UI.WebControls.TextBox txtNoOfWeek;
        protected System.Web.UI.WebControls.Button btnGeneratePat;
        protected System.Web.UI.WebControls.Label lblFromToDate;
        protected Lorrerex.eSolution.Controls.WebDateChooser wdcStartDate;
        protected Lorrerex.eSolution.Controls.WebDateChooser wdcEndDate;
        protected System.Web.UI.WebControls.Button btnGenerateCal;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.Label lblTemplatePattern;
        protected System.Web.UI.WebControls.LinkButton lbtnCopyTemp;
        protected System.Web.UI.WebControls.LinkButton lbtnHideCopyTemp;
        protected System.Web.UI.WebControls.DropDownList ddlCopyShifTemp;
        protected Lorrerex.eSolution.Controls.UltraWebGrid ugPattern;
        protected System.Web.UI.WebControls.Label lblWorkingPattern;
        protected Lorrerex.eSolution.Controls.UltraWebGrid ugCalendar;
        protected Lorrerex.eSolution.eCrew.UserControl.CrewColorLegend ColorLegend1;

        /// <summary>
        /// Outcome of the latest adapter call. btnSave_Click reads it after its try block to decide
        /// whether to show the success prompt and refresh the lists. GenerateWorkPatern and
        /// BindCopyShiftTemplate declare a local of the same name instead.
        /// </summary>
        public bool bResult = false;
        CrewShiftPatternAdapter adpShift = new CrewShiftPatternAdapter();
        CrewShiftPatternDailyAdapter adpShiftDaily = new CrewShiftPatternDailyAdapter();
        /// <summary>
        /// Read by LoadCalendarLayout; GenerateWorkPatern and BindShiftPattern clear its rows, and
        /// CreateDtWorkPatern gives it its cal_date and work_code columns.
        /// </summary>
        DataTable dtWorkPatern = new DataTable();
        /// <summary>
        /// Weekly template behind ugPattern: columns Day1 to Day7 stand for Monday to Sunday, with
        /// one row per week of the cycle, rebuilt by CreateTemplate.
        /// </summary>
        DataTable dtTemplate = new DataTable();
        /// <summary>
        /// Calendar behind ugCalendar: col0 holds the month abbreviation, col1 to col31 the work
        /// code of each day, and Year the calendar year of the row.
        /// </summary>
        DataTable dtCalendar = new DataTable();

        #region Page Event

        /// <summary>
        /// Only the first request does work here; on postbacks the control events below drive the
        /// page.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The delete button asks the browser for confirmation first; returning false from
                // the client handler cancels the postback.
                btnDeleteSetup.OnClientClick = "javascript:return confirm('" + BasePage.MessagePrompt.ConfirmToDelete + "')";
                btnCancel.Visible = false; mvView.ActiveViewIndex = 0;
                // Hidden with an inline display:none style rather than Visible=false, so both
                // controls are still rendered into the page.
                lbtnHideCopyTemp.Style.Add("display", "none");
                ddlCopyShifTemp.Style.Add("display", "none");

                // Start and end dates default to today only when a shift is already selected;
                // BindShiftPattern replaces them with stored dates if that shift has a saved
                // pattern.
                if (!string.IsNullOrEmpty(GetSelectedShift()))
                {
                    wdcStartDate.Value = DateTime.Today;
                    wdcEndDate.Value = DateTime.Today;
                }
                OpenDB();
                FillDDLYearByShiftSetup(ddlYearReadView);
                // The current year is preselected only if it is among the saved setups; otherwise
                // the list's first entry stays selected.
                if (ddlYearReadView.Items.FindByValue(DateTime.Today.Year.ToString()) != null)
                {
                    ddlYearReadView.SelectedValue = DateTime.Today.Year.ToString();
                }
                FillDDLShiftByShiftSetup(ref DbConn);
                Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlShiftEditView, "CODE", "CODE", "DESC", "CATEGORY", "SHF");
                BindShiftPattern(ref DbConn);
                FillDDLCopyShiftTemp(ref DbConn);
                CloseDB();
                // Builds the calendar from the dates and template just loaded. The handler ignores
                // its sender and event arguments, so null is passed here and from the other
                // handlers that reuse it.
                btnGenerateCal_Click(null, null);
            }

        }

        #endregion

        #region Ultra Grid Event

        /// <summary>
        /// Template grid layout: columns 0 to 6 are captioned MON to SUN, matching the seven Day
        /// columns CreateTemplate builds, and a click puts a cell into edit mode. Indexing up to 6
        /// needs at least seven bound columns.
        /// </summary>
        protected void ugPattern_InitializeLayout(object sender, LayoutEventArgs e)
        {
            e.Layout.RowStyleDefault.CssClass = "c-grid_font_only";
            int iUnit = e.Layout.Bands[0].Columns.Count / 100;
            e.Layout.Bands[0].Columns[0].Header.Caption = "MON";
            e.Layout.Bands[0].Columns[1].Header.Caption = "TUE";
            e.Layout.Bands[0].Columns[2].Header.Caption = "WED";
            e.Layout.Bands[0].Columns[3].Header.Caption = "THU";
            e.Layout.Bands[0].Columns[4].Header.Caption = "FRI";
            e.Layout.Bands[0].Columns[5].Header.Caption = "SAT";
            e.Layout.Bands[0].Columns[6].Header.Caption = "SUN";

            foreach (UltraGridColumn column in e.Layout.Bands[0].Columns)
            {
                column.Width = Unit.Percentage(iUnit);
                column.Hidden = false;
            }
            e.Layout.AllowUpdateDefault = AllowUpdate.Yes;
            e.Layout.CellClickActionDefault = CellClickAction.Edit;
        }

        /// <summary>
        /// Calendar grid layout: column 0 is captioned Month and the day columns take their day
        /// number as caption.
        /// </summary>
        protected void ugCalendar_InitializeLayout(object sender, LayoutEventArgs e)
        {
            e.Layout.AllowUpdateDefault = AllowUpdate.Yes;

            // Only the employee numbers ADMIN or ADMINISTRATOR, compared upper-cased, get
            // click-to-edit on calendar cells; everyone else keeps the grid's default click
            // action.
            if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
                e.Layout.CellClickActionDefault = CellClickAction.Edit;

            WebUIUtil.SetUCol(e, 0, "col0", "Month", 5, HorizontalAlign.Left, "");
            // The loop stops one short of the last column. With the 33 columns from
            // CreateCalendarTbl, j runs 1 to 31, so the Year column at index 32 is not set up
            // here.
            int i = 3;
            //Year is include in calendar tables
            for (int j = 1; j < e.Layout.Bands[0].Columns.Count - 1; j++)
            {
                if (j < 10)
                    WebUIUtil.SetUCol(e, 0, e.Layout.Bands[0].Columns[j].Key,
                        j.ToString(), i, HorizontalAlign.Center, "");
                else
                    WebUIUtil.SetUCol(e, 0, e.Layout.Bands[0].Columns[j].Key,
                        j.ToString(), i, HorizontalAlign.Center, "");
            }
        }

        #endregion

        #region Button Event

        /// <summary>
        /// Rebuilds an all-"F" template with the entered number of weeks, replacing what the grid
        /// held.
        /// </summary>
        protected void btnGeneratePat_Click(object sender, EventArgs e)
        {
            try
            {
                // A week count below 1 is pushed into the same catch as non-numeric or overflowing
                // text, so all three cases report one message.
                if (Convert.ToInt32(txtNoOfWeek.Text.Trim()) < 1) throw new FormatException();
            }
            catch
            {
                MsgBox.ErrPrompt(this.Page, "Invalid value on No Of Week.");
                return;
            }

            CreateTemplate();
        }

        /// <summary>
        /// Regenerates the calendar from the current template and date range without saving
        /// anything. The steps run in order: validate, build the empty 14-month table, expand the
        /// template, write the codes into the table, bind, then apply dropdowns and colours.
        /// </summary>
        protected void btnGenerateCal_Click(object sender, EventArgs e)
        {
            if (!ValidatePage()) return;
            DateTime sDate = Convert.ToDateTime(wdcStartDate.Value);
            DateTime eDate = Convert.ToDateTime(wdcEndDate.Value);

            CreateCalendarTbl(sDate, eDate);
            PayGroupCalendarLst cals = new PayGroupCalendarLst();
            // GenerateWorkPatern returns false when any template cell is blank. The handler then
            // stops before binding, so the table built above is not shown.
            if (!GenerateWorkPatern(sDate, eDate, ref cals)) return;

            UpdateWorkPatern(cals);
            ugCalendar.DataSource = dtCalendar;
            ugCalendar.DataBind();
            // SetValueList and SetCalendarColor work on the grid's bound columns and rows, so they
            // must follow DataBind.
            SetValueList();

            SetCalendarColor();
        }

        /// <summary>
        /// Reloads the pattern and the template list for the year now selected and regenerates the
        /// calendar. The read view's shift list is not refilled here.
        /// </summary>
        protected void ddlYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            BindShiftPattern(ref DbConn);
            FillDDLCopyShiftTemp(ref DbConn);
            CloseDB();
            btnGenerateCal_Click(null, null);
        }

        /// <summary>
        /// Saves the calendar as daily records and the template as weekly records for the selected
        /// shift and year, then returns to the read view on success.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            string sYear = GetSelectedYear();

            if (!ValidatePage()) return;
            // Each template row is one week, so the grid must have exactly as many rows as the No
            // Of Week box; the weekly item array below is sized from that box.
            if (ugPattern.Rows.Count != Convert.ToInt32(txtNoOfWeek.Text.Trim()))
            {
                this.ErrMsg = "No Of Week does not match the template pattern. Please generate the pattern again.";
                return;
            }
            try
            {
                OpenDB();
                // Row 0 of the calendar is December of the previous year (see CreateCalendarTbl),
                // so row i is this date plus i months.
                DateTime prevYearDec = new DateTime(Convert.ToInt32(sYear) - 1, 12, 1);
                // True while the current run of identical codes is "O" and false while it is "F".
                // A day whose code differs from the run starts a new run with its own start and
                // end dates.
                bool monthStartOrWork = true;
                DateTime? patStartDt = null;
                DateTime? patEndDt = null;
                DateTime wkStartDt = Convert.ToDateTime(wdcStartDate.Value);
                DateTime wkEndDt = wkStartDt.AddDays(6);

                PayGroupCalendarLst cals = new PayGroupCalendarLst();

                // Length of one cycle in days; for example, 2 weeks give 14. It caps how far
                // GetPatternEndDate scans for the end of a run.
                int i2add = (Convert.ToInt32(txtNoOfWeek.Text.Trim()) * 7);
                // iDayOfWeekCounter counts 1 to 7 through each week, and wknd is the week number
                // within the cycle. With a 2-week cycle, saved days 1 to 7 get week 1, days 8 to
                // 14 get week 2, and day 15 wraps back to week 1.
                int iDayOfWeekCounter = 1; int wknd = 1;
                for (int iMonthStart = 0; iMonthStart < ugCalendar.Rows.Count; iMonthStart++)
                {
                    DateTime curDt = prevYearDec.AddMonths(iMonthStart);
                    // A month whose first day lies after the end date holds nothing to save, so
                    // the month loop stops there.
                    if (curDt > Convert.ToDateTime(wdcEndDate.Value)) break;
                    for (int iDayStart = 1; iDayStart < 32; iDayStart++)
                    {
                        // Blank cells are skipped. This covers days outside the generated range
                        // and non-existent dates such as the 31st of a 30-day month, because
                        // CreateCalendarTbl leaves every cell blank until a code is written. The
                        // DateTime below is only built for filled cells.
                        if (ugCalendar.Rows[iMonthStart].Cells[iDayStart].Value.ToString() == "") continue;
                        DateTime dt = new DateTime(curDt.Year, curDt.Month, iDayStart);
                        string sWorkCode = ugCalendar.Rows[iMonthStart].Cells[iDayStart].Value.ToString();

                        // Until the first day is collected, days before the start date are passed
                        // over.
                        if (cals.Count == 0 && dt < Convert.ToDateTime(wdcStartDate.Value)) continue;
                        if (dt > Convert.ToDateTime(wdcEndDate.Value)) break;

                        if (iDayOfWeekCounter > 7)
                        {
                            iDayOfWeekCounter = 1; wknd += 1;
                        }
                        if (wknd > Convert.ToInt32(txtNoOfWeek.Text.Trim())) wknd = 1;
                        // The first collected day opens both the first run and the first week on
                        // that date.
                        if (cals.Count == 0)
                        {
                            patStartDt = dt;
                            if (!patEndDt.HasValue)
                            {
                                // patEndDt is always null on the first day, so this computes the
                                // end of the opening run.
                                patEndDt = GetPatternEndDate(sWorkCode, iMonthStart, iDayStart, i2add);
                            }
                            wkStartDt = Convert.ToDateTime(patStartDt);
                            wkEndDt = wkStartDt.AddDays(6);
                            if (sWorkCode == "O")
                            {
                                monthStartOrWork = true;
                            }
                            else if (sWorkCode == "F")
                            {
                                monthStartOrWork = false;
                            }
                        }
                        else
                        {
                            // A day with the same code as the open run joins it and keeps the
                            // run's start and end. A code other than O or F never matches, so it
                            // starts a fresh run each day and leaves the flag unchanged.
                            if (monthStartOrWork && sWorkCode == "O")
                            {
                            }
                            else if (!monthStartOrWork && sWorkCode == "F")
                            {
                            }
                            else
                            {
                                // Example: codes O O F F F O from the first collected day give
                                // runs of day 1 to 2 and day 3 to 5, then a new run from day 6.
                                // Each end date comes from GetPatternEndDate.
                                patStartDt = dt;
                                patEndDt = GetPatternEndDate(sWorkCode, iMonthStart, iDayStart, i2add);
                                if (sWorkCode == "O")
                                {
                                    monthStartOrWork = true;
                                }
                                else if (sWorkCode == "F")
                                {
                                    monthStartOrWork = false;
                                }
                            }
                            // The counter is 1 on the first day of each 7-day block, so the week
                            // bounds move to that day and the six days after it.
                            if (iDayOfWeekCounter == 1)
                            {
                                wkStartDt = Convert.ToDateTime(dt);
                                wkEndDt = wkStartDt.AddDays(6);
                            }
                        }
                        iDayOfWeekCounter += 1;

                        // Each collected day carries its code, its run's bounds, its week's bounds
                        // and its week number in the cycle.
                        cals.Add(dt, sWorkCode, Convert.ToDateTime(patStartDt)
                            , Convert.ToDateTime(patEndDt), wkStartDt, wkEndDt, wknd);
                    }
                }

                // One daily item per collected day, in the order the calendar walk added them.
                CrewShiftPatternDailyItem[] objDailyItems = new CrewShiftPatternDailyItem[cals.Count];
                int counter = 0;
                foreach (PayGroupCalendar cal in cals)
                {
                    objDailyItems[counter] = new CrewShiftPatternDailyItem();
                    objDailyItems[counter].Year = sYear;
                    objDailyItems[counter].ShiftCode = GetSelectedShift();
                    objDailyItems[counter].Date = cal.dCalendarDate;
                    objDailyItems[counter].WorkCode = cal.sWorkCode;
                    objDailyItems[counter].StartDate = cal.dPatStartDate;
                    objDailyItems[counter].EndDate = cal.dPatEndDate;
                    objDailyItems[counter].WeekNo = cal.iWeek;
                    objDailyItems[counter].WeekStartDate = cal.dWeekStartDate;
                    objDailyItems[counter].WeekEndDate = cal.dWeekEndDate;
                    counter += 1;
                }

                // One weekly item per template row. Every item repeats the same start date, end
                // date, week total and start day, which BindShiftPattern later reads back from the
                // first row.
                CrewShiftPatternItem[] objItems = new CrewShiftPatternItem[Convert.ToInt32(txtNoOfWeek.Text.Trim())];
                int iCellNum = Convert.ToInt32(txtNoOfWeek.Text.Trim());
                for (int i = 0; i < ugPattern.Rows.Count; i++)
                {
                    objItems[i] = new CrewShiftPatternItem();
                    objItems[i].ShiftCode = GetSelectedShift();
                    objItems[i].Year = sYear;
                    objItems[i].StartDate = Convert.ToDateTime(wdcStartDate.Value);
                    objItems[i].EndDate = Convert.ToDateTime(wdcEndDate.Value);
                    objItems[i].WeekTotal = Convert.ToInt32(txtNoOfWeek.Text.Trim());
                    objItems[i].WeekNo = i + 1;
                    objItems[i].DayOfWeek = ddlDayOfWeek.SelectedValue;

                    // Template column 0 is Monday through column 6 Sunday. This matches the
                    // captions from ugPattern_InitializeLayout and the weekday offset used by
                    // GenerateWorkPatern.
                    for (int j = 0; j < 7; j++)
                    {
                        if (j == 0)
                            objItems[i].Monday = ugPattern.Rows[i].Cells[j].Value.ToString();
                        else if (j == 1)
                            objItems[i].Tuesday = ugPattern.Rows[i].Cells[j].Value.ToString();
                        else if (j == 2)
                            objItems[i].Wednesday = ugPattern.Rows[i].Cells[j].Value.ToString();
                        else if (j == 3)
                            objItems[i].Thursday = ugPattern.Rows[i].Cells[j].Value.ToString();
                        else if (j == 4)
                            objItems[i].Friday = ugPattern.Rows[i].Cells[j].Value.ToString();
                        else if (j == 5)
                            objItems[i].Saturday = ugPattern.Rows[i].Cells[j].Value.ToString();
                        else if (j == 6)
                            objItems[i].Sunday = ugPattern.Rows[i].Cells[j].Value.ToString();
                    }
                }
                // Daily records are saved before weekly ones. Either failure records the adapter's
                // message, closes the connection and returns before the value lists are reapplied.
                bResult = adpShiftDaily.SaveShiftPatternDaily(ref DbConn, objDailyItems);

                if (bResult == false)
                {
                    this.ErrMsg = adpShiftDaily.ErrMsg; CloseDB();
                    return;
                }

                bResult = adpShift.SaveShiftPattern(ref DbConn, objItems);
                if (bResult == false)
                {
                    this.ErrMsg = adpShift.ErrMsg; CloseDB();
                    return;
                }

                CloseDB();
            }
            catch (Exception ex)
            {
                // The full exception text, stack trace included, is shown in a prompt.
                MsgBox.MsgPrompt(this.Page, ex.ToString());
                bResult = false; CloseDB();
            }

            // Restores the F/O dropdowns on both grids after the save attempt, except on the
            // adapter-failure returns above.
            SetValueList();

            // On success SetFreshMode reloads the lists and switches back to the read view.
            if (bResult)
            {
                MsgBox.MsgPrompt(this.Page, "Working calendar has been saved successfully.");
                OpenDB();
                SetFreshMode(ref DbConn);
                CloseDB();
            }
        }

        /// <summary>
        /// Loads the chosen template shift's weekly rows for the selected year into the template
        /// grid; the week count follows the number of rows loaded.
        /// </summary>
        protected void ddlCopyShifTemp_SelectedIndexChanged(object sender, EventArgs e)
        {
            //Bind Week Pattern From Database
            OpenDB();
            BindCopyShiftTemplate(ref DbConn);
            CloseDB();
        }

        protected void ddlDayOfWeek_SelectedIndexChanged(object sender, EventArgs e)
        {
            //Filter shift template by selected day of week. We need only one day of week
            //selection for all shifts. Eg. ShfA and Shfb must be start with Monday.
            OpenDB();
            // The calendar is not regenerated here; ValidatePage later requires the start date to
            // fall on the day chosen.
            FillDDLCopyShiftTemp(ref DbConn);
            CloseDB();
        }

        /// <summary>
        /// Switches to the edit view with an empty year and the first shift selected, both
        /// editable, and leaves only Cancel visible among the setup buttons.
        /// </summary>
        protected void btnNewSetup_Click(object sender, EventArgs e)
        {
            mvView.ActiveViewIndex = 1; txtYearEditView.Text = ""; ddlShiftEditView.Enabled = true;
            ddlShiftEditView.SelectedIndex = 0; txtYearEditView.Enabled = true; btnDeleteSetup.Visible = false;
            btnEditSetup.Visible = false; btnNewSetup.Visible = false; btnCancel.Visible = true;
        }

        /// <summary>
        /// Opens the edit view on the year and shift chosen in the read view. Both stay disabled,
        /// so the save uses that pair.
        /// </summary>
        protected void btnEditSetup_Click(object sender, EventArgs e)
        {
            if (ddlYearReadView.Items.Count < 1 || string.IsNullOrEmpty(ddlYearReadView.SelectedValue)
                || ddlShiftReadView.Items.Count < 1 || string.IsNullOrEmpty(ddlShiftReadView.SelectedValue))
            {
                this.ErrMsg = "System is not allow to edit on blank year or blank shift."; return;
            }
            mvView.ActiveViewIndex = 1; ddlShiftEditView.Enabled = false;
            // If the read view's shift is missing from the edit list, the edit list keeps its
            // current selection.
            if (ddlShiftEditView.Items.FindByValue(ddlShiftReadView.SelectedValue) != null) ddlShiftEditView.SelectedValue = ddlShiftReadView.SelectedValue;
            txtYearEditView.Enabled = false; txtYearEditView.Text = ddlYearReadView.SelectedValue;
            btnDeleteSetup.Visible = false; btnEditSetup.Visible = false; btnNewSetup.Visible = false; btnCancel.Visible = true;
        }

        /// <summary>
        /// Deletes the weekly and daily records for the selected shift and year. A bNotExist value
        /// of true from IsCodeInUsed is treated as the shift being in use in CREW_EMP_CLD, and the
        /// delete is refused.
        /// </summary>
        protected void btnDeleteSetup_Click(object sender, EventArgs e)
        {
            //Check shift linkage is currently using pattern or not
            OpenDB();
            CodeAdapter codAdp = new CodeAdapter();
            bool bNotExist = true;
            // bResult here only reports whether the lookup itself ran; the usage answer comes back
            // through bNotExist.
            bResult = codAdp.IsCodeInUsed(ref DbConn, ref bNotExist, "CREW_EMP_CLD", "SHIFT_CODE", GetSelectedShift());
            if (!bResult)
            {
                this.ErrMsg = codAdp.ErrMsg; CloseDB(); return;
            }
            if (bNotExist)
            {
                this.ErrMsg = "System is not allow to delete. Selected shift is currently in used at shift linkage.";
                CloseDB(); return;
            }

            //Delete Shift Shedule
            CrewShiftPatternItem objShiftItem = new CrewShiftPatternItem();
            objShiftItem.ShiftCode = GetSelectedShift();
            objShiftItem.Year = GetSelectedYear();
            // A failed weekly delete only records its message. The daily delete still runs, and
            // its result alone decides whether the success prompt and refresh follow.
            bResult = adpShift.DeleteShiftPattern(ref DbConn, objShiftItem);
            if (!bResult)
            {
                this.ErrMsg = adpShift.ErrMsg;
            }

            //Delete Shift Schedule Daily
            CrewShiftPatternDailyItem objDailyItem = new CrewShiftPatternDailyItem();
            objDailyItem.ShiftCode = GetSelectedShift();
            objDailyItem.Year = GetSelectedYear();
            bResult = adpShiftDaily.DeleteShiftPatternDaily(ref DbConn, objDailyItem);
            if (!bResult)
            {
                this.ErrMsg = adpShiftDaily.ErrMsg;
            }
            else
            {
                // SetFreshMode reloads the lists and switches back to the read view.
                MsgBox.MsgPrompt(this, "Working calendar has been deleted successfully.");
                this.SetFreshMode(ref DbConn);
            }
            CloseDB();
        }

        /// <summary>
        /// Returns to the read view and restores the setup buttons, clearing and disabling the edit
        /// fields.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            txtYearEditView.Text = ""; ddlShiftEditView.Enabled = false; ddlShiftEditView.SelectedIndex = 0;
            txtYearEditView.Enabled = false; mvView.ActiveViewIndex = 0; btnEditSetup.Visible = true;
            btnDeleteSetup.Visible = true; btnNewSetup.Visible = true; btnCancel.Visible = false;
        }

        /// <summary>
        /// A new year changes which shifts exist, so the shift list is refilled before the pattern
        /// for the new selection is loaded and the calendar regenerated.
        /// </summary>
        protected void ddlYearReadView_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            FillDDLShiftByShiftSetup(ref DbConn);
            BindShiftPattern(ref DbConn);
            FillDDLCopyShiftTemp(ref DbConn);
            CloseDB();
            btnGenerateCal_Click(null, null);
        }

        protected void ddlShiftReadView_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            bool bSucc = BindShiftPattern(ref DbConn);
            CloseDB();
            // The calendar is regenerated only when BindShiftPattern returns true, which needs a
            // selected shift and year and a successful load.
            if (bSucc)
                btnGenerateCal_Click(null, null);
        }

        #endregion

        #region Private

        /// <summary>
        /// Resets the page after a save or delete: it reloads the year, shift and template lists,
        /// then btnCancel_Click switches to the read view. bResult takes the year list's outcome.
        /// </summary>
        private void SetFreshMode(ref DbConnect DbConn)
        {
            bResult = FillDDLYearByShiftSetup(ddlYearReadView);
            FillDDLShiftByShiftSetup(ref DbConn);
            FillDDLCopyShiftTemp(ref DbConn);
            btnCancel_Click(null, null);
        }

        /// <summary>
        /// Clears the given list before loading, so a failed query leaves the list empty and sets
        /// ErrMsg. Each distinct YEAR becomes an item whose text and value are the trimmed year.
        /// </summary>
        private bool FillDDLYearByShiftSetup(DropDownList ddlYearParam)
        {
            ddlYearParam.Items.Clear();
            CrewShiftPatternAdapter.Parameter param = new CrewShiftPatternAdapter.Parameter();
            param.Field = CrewShiftPatternAdapter.Field.Distinct_Year;
            bool bSucc = adpShift.Open(ref DbConn, "dtYearList", param);
            if (bSucc)
            {
                foreach (DataRow dr in DbConn.dbDataSet.Tables["dtYearList"].Rows)
                {
                    ddlYearParam.Items.Add(new ListItem(dr["YEAR"].ToString().Trim(), dr["YEAR"].ToString().Trim()));
                }
            }
            else { this.ErrMsg = adpShift.ErrMsg; return false; }
            return true;
        }

        /// <summary>
        /// Loads the distinct shift codes saved for the read view's selected year. The list is
        /// cleared only after a successful query, so on failure it keeps its old items. Item text
        /// is the code followed by the code in brackets, and the value is the trimmed code. Callers
        /// ignore the returned value.
        /// </summary>
        private bool FillDDLShiftByShiftSetup( ref DbConnect DbConn)
        {
            CrewShiftPatternAdapter.Parameter param = new CrewShiftPatternAdapter.Parameter();
            param.Field = CrewShiftPatternAdapter.Field.Distinct_Shift;
            param.Query.Year = ddlYearReadView.SelectedValue;
            bool bSucc = adpShift.Open(ref DbConn, "dtShifSetup", param);
            if (bSucc)
            {
                ddlShiftReadView.Items.Clear();
                foreach (DataRow dr in DbConn.dbDataSet.Tables["dtShifSetup"].Rows)
                {
                    ddlShiftReadView.Items.Add(new ListItem(dr["SHIFT_CODE"].ToString().Trim() + "[" +dr["SHIFT_CODE"].ToString().Trim() +"]" , dr["SHIFT_CODE"].ToString().Trim()));
                }
            }
            else { this.ErrMsg = adpShift.ErrMsg; return false; }
            return false;
        }

        /// <summary>
        /// Fills the copy-template list with the shifts matching the selected start day, labelled
        /// by DESC and keyed by SHIFT_CODE. A blank entry is inserted at the top when none exists,
        /// so the list can rest with no template chosen. Callers ignore the returned value.
        /// </summary>
        private bool FillDDLCopyShiftTemp(ref DbConnect DbConn)
        {
            bool bSucc = adpShift.GetShiftByWeekOfDay(ref DbConn, "dtCopyShifTemplate", null, ddlDayOfWeek.SelectedValue);
            if (bSucc)
            {
                ddlCopyShifTemp.Items.Clear();
                foreach (DataRow dr in DbConn.dbDataSet.Tables["dtCopyShifTemplate"].Rows)
                {
                    ddlCopyShifTemp.Items.Add(new ListItem(dr["DESC"].ToString().Trim(), dr["SHIFT_CODE"].ToString().Trim()));
                }
                if (ddlCopyShifTemp.Items.FindByValue("") == null) ddlCopyShifTemp.Items.Insert(0, new ListItem("", ""));
            }
            else
            {
                this.ErrMsg = adpShift.ErrMsg;
                return false;
            }
            return false;
        }

        /// <summary>
        /// Finds where a run of identical codes ends. From the given month row and day cell it
        /// walks forward through the calendar, skipping blank cells, and returns the date of the
        /// last consecutive cell whose code equals sWorkCode. It stops at the first different code
        /// or after iMaxCount matching days. It returns null when nothing matches or iMaxCount is 0
        /// or less.
        /// </summary>
        private Nullable<DateTime> GetPatternEndDate(string sWorkCode, int iMonthStart, int iDayStart, int iMaxCount)
        {
            Nullable<DateTime> PatEndDt = null;
            string sDiffWorkCode = "";
            bool isFirst = true;
            int iRecCnt = 0;
            for (int iRow = iMonthStart; iRow < ugCalendar.Rows.Count; iRow++)
            {
                // Example: with codes O O O F from the start cell and a limit of 14, three cells
                // match and the third one's date is returned. With 20 consecutive O cells, the
                // scan stops after 14.
                if (iRecCnt >= iMaxCount) break;
                int iDayStrtNum = 1;
                // Only the first row begins at iDayStart; later rows start from day 1, so a run
                // can continue across a month boundary.
                if (isFirst)
                {
                    isFirst = false; iDayStrtNum = iDayStart;
                }
                for (int iCell = iDayStrtNum; iCell < 32; iCell++)
                {
                    if (iRecCnt >= iMaxCount) break;
                    if (ugCalendar.Rows[iRow].Cells[iCell].Value.ToString() == "") continue;
                    try
                    {
                        // The month comes from the row index because row 0 is December: (0 + 11) %
                        // 12 + 1 gives 12, row 1 gives 1, and row 13 gives 1 again for the January
                        // after the year. The year comes from the row's Year column at index 32.
                        DateTime curDate = new DateTime(Convert.ToInt32(ugCalendar.Rows[iRow].Cells[32].Value), (iRow + 11) % 12 + 1, iCell);
                        if (ugCalendar.Rows[iRow].Cells[iCell].Value.ToString() != sWorkCode)
                        {
                            sDiffWorkCode = ugCalendar.Rows[iRow].Cells[iCell].Value.ToString(); break;
                        }
                        PatEndDt = curDate;
                        iRecCnt++;
                    }
                    catch
                    {
                        // A cell that does not form a valid date records the year, row and cell in
                        // ErrMsg, and the scan continues with the next cell.
                        this.ErrMsg = Convert.ToInt32(ugCalendar.Rows[iRow].Cells[32].Value).ToString() + "-" + iRow.ToString() + "-" + iCell.ToString();
                    }
                }
                // The break inside the day loop only leaves that row, so this check also ends the
                // row loop once a different code is found.
                if (!string.IsNullOrEmpty(sDiffWorkCode)) break;
            }
            return PatEndDt;
        }

        /// <summary>
        /// Checks the date range, year window, start weekday and cycle length before a calendar is
        /// generated or saved. At the first problem it sets ErrMsg and returns false.
        /// </summary>
        private bool ValidatePage()
        {
            if (wdcStartDate.Value == null || string.IsNullOrEmpty(wdcStartDate.Value.ToString()))
            {
                this.ErrMsg = string.Format(BasePage.MessageError.NotAllowInputNull, "Start Date");
                return false;
            }
            if (wdcEndDate.Value == null || string.IsNullOrEmpty(wdcEndDate.Value.ToString()))
            {
                this.ErrMsg = string.Format(BasePage.MessageError.NotAllowInputNull, "End Date");
                return false;
            }
            string sYear = GetSelectedYear();
            if (mvView.ActiveViewIndex == 0)
            {
                sYear = ddlYearReadView.SelectedValue;
            }
            else
            {
                sYear = txtYearEditView.Text;
            }
            if (!string.IsNullOrEmpty(sYear))
            {
                // For year Y the allowed window runs from 1 December of Y-1 to 31 January of Y+1,
                // the same 14 months CreateCalendarTbl lays out. When the year is empty, these
                // range checks are skipped.
                DateTime minDateOfTheYear = new DateTime((Convert.ToInt32(sYear) - 1), 12, 1);
                DateTime maxDateOfTheYear = new DateTime(Convert.ToInt32(sYear) + 1, 1, 31);
                if (Convert.ToDateTime(wdcEndDate.Value) < Convert.ToDateTime(wdcStartDate.Value))
                {
                    this.ErrMsg = "End date not allow to select less than start date.";
                    return false;
                }
                else if (Convert.ToDateTime(wdcStartDate.Value) < minDateOfTheYear)
                {
                    this.ErrMsg = "Start date not allow to select less than " + minDateOfTheYear.ToShortDateString() + ".";
                    return false;
                }
                else if (Convert.ToDateTime(wdcStartDate.Value) > maxDateOfTheYear)
                {
                    this.ErrMsg = "Start date not allow to select grather than " + maxDateOfTheYear.ToShortDateString() + ".";
                    return false;
                }
                else if (Convert.ToDateTime(wdcEndDate.Value) < minDateOfTheYear)
                {
                    this.ErrMsg = "End date not allow to select less than " + minDateOfTheYear.ToShortDateString() + ".";
                    return false;
                }
                else if (Convert.ToDateTime(wdcEndDate.Value) > maxDateOfTheYear)
                {
                    this.ErrMsg = "End date not allow to select grather than " + maxDateOfTheYear.ToShortDateString() + ".";
                    return false;
                }
            }
            if (string.IsNullOrEmpty(ddlDayOfWeek.SelectedValue))
            {
                this.ErrMsg = string.Format(BasePage.MessageError.NotAllowInputNull, "start day of week");
                return false;
            }
            else
            {
                // Compares the English DayOfWeek name, such as MONDAY after upper-casing, with the
                // selected value, so the list values must be day names in any letter case.
                string start = Convert.ToDateTime(wdcStartDate.Value).DayOfWeek.ToString();
                if (ddlDayOfWeek.SelectedValue.ToUpper() != start.ToUpper())
                {
                    this.ErrMsg = "Selected start date is not match with chosen by start day of week.";
                    return false;
                }
                else
                { //validate full hitch
                    // Convert.ToInt32 expects numeric text here. A count of 0 or less gives fewer
                    // than 7 days and fails.
                    int iDaysToAdd = (Convert.ToInt32(txtNoOfWeek.Text.Trim()) * 7);
                    if (iDaysToAdd < 7)
                    {
                        this.ErrMsg = "Invalid value on No Of Week.";
                        return false;
                    }
                    int iDaysDiff = Convert.ToDateTime(wdcEndDate.Value).Subtract(Convert.ToDateTime(wdcStartDate.Value)).Days;
                    // Checks for a "full hitch": the range must cover a whole number of cycles.
                    // With a 2-week cycle (14 days), 1 Jan to 28 Jan gives iDaysDiff 27, and 28 %
                    // 14 = 0, so it passes. 1 Jan to 30 Jan gives 29, and 30 % 14 ≠ 0, so it
                    // fails. Ranges shorter than one cycle fail the same test.
                    if ((iDaysDiff + 1) % iDaysToAdd != 0)
                    {
                        string sWkMonEnd = "";
                        // The message suggests the cycle ends on either side of the chosen end
                        // date. With a 14-day cycle and iDaysDiff 29 (a 30-day range): 30 / 14 =
                        // 2, plus 1 gives 3, times 14 is 42, minus 1 is 41. So sWkMonEnd is start
                        // plus 41 days, and sWkMonStart, one cycle earlier, is start plus 27 days.
                        if (iDaysToAdd <= iDaysDiff)
                        {
                            sWkMonEnd = Convert.ToDateTime(wdcStartDate.Value).AddDays(((Math.Abs((iDaysDiff + 1) / iDaysToAdd) +1) * iDaysToAdd) - 1).ToShortDateString();
                        }
                        else if (iDaysDiff < iDaysToAdd)
                        {
                            // For a range shorter than one cycle, the later suggestion is the last
                            // day of the first cycle.
                            sWkMonEnd = Convert.ToDateTime(wdcStartDate.Value).AddDays(iDaysToAdd - 1).ToShortDateString();
                        }
                        // The earlier suggestion is the later one minus one cycle, since
                        // iDaysToAdd - iDaysToAdd * 2 equals -iDaysToAdd. The text is parsed back
                        // with Convert.ToDateTime, so it relies on the current culture's short
                        // date format round-tripping.
                        string sWkMonStart =
                            Convert.ToDateTime(sWkMonEnd).AddDays(iDaysToAdd - (iDaysToAdd * 2)).ToShortDateString();
                        this.ErrMsg = "Selected date is not a full hitch. Please select " +
                            sWkMonStart + " or " + sWkMonEnd + " as End Date.";
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Builds a default template of "F" cells sized by the No Of Week box.
        /// </summary>
        private void CreateTemplate()
        {
            CreateTemplate(null);
        }

        /// <summary>
        /// Rebuilds dtTemplate and rebinds ugPattern. With a non-empty dtPattern, the week count is
        /// set from its row count, and each row's MON to SUN values fill Day1 to Day7. With a null
        /// or empty table, every cell is "F". Any exception, such as from non-numeric week text, is
        /// caught and ignored after dtTemplate has been cleared.
        /// </summary>
        private void CreateTemplate(DataTable dtPattern)
        {
            try
            {
                dtTemplate.Rows.Clear();
                dtTemplate.Columns.Clear();

                if (dtPattern != null && dtPattern.Rows.Count > 0)
                {
                    txtNoOfWeek.Text = dtPattern.Rows.Count.ToString();
                }

                int iWeekPerCycle = Convert.ToInt32(txtNoOfWeek.Text.Trim());
                int iDysPerWeekPerCycle = 7;
                for (int i = 1; i <= iDysPerWeekPerCycle; i++) dtTemplate.Columns.Add("Day" + i.ToString());
                for (int i = 1; i <= iWeekPerCycle; i++)
                {
                    DataRow dr = dtTemplate.NewRow();
                    for (int j = 0; j <dtTemplate.Columns.Count; j++)
                    {
                        if (dtPattern == null || dtPattern.Rows.Count < 1)
                        {
                            dr[j] = "F";
                        }
                        else
                        {
                            DataRow dr1 = dtPattern.Rows[i - 1];
                            if (j == 0)
                                dr[j] = dr1["MON"];
                            if (j == 1)
                                dr[j] = dr1["TUE"];
                            if (j == 2)
                                dr[j] = dr1["WED"];
                            if (j == 3)
                                dr[j] = dr1["THU"];
                            if (j == 4)
                                dr[j] = dr1["FRI"];
                            if (j == 5)
                                dr[j] = dr1["SAT"];
                            if (j == 6)
                                dr[j] = dr1["SUN"];
                        }
                    }
                    dtTemplate.Rows.Add(dr);
                }

                // Rows and columns are cleared before the new table is bound; SetValueList then
                // runs on the freshly bound columns.
                ugPattern.Rows.Clear(true);
                ugPattern.Columns.Clear();
                ugPattern.DataSource = dtTemplate;
                ugPattern.DataBind();
                SetValueList();
            }
            catch
            { }
        }

        /// <summary>
        /// Paints every calendar cell: first a WhiteSmoke base, then a colour from GetColorCode for
        /// each filled day cell in columns 1 to 31. Blank cells are made read-only, and the month
        /// column 0 is always locked. Any exception is written to ErrMsg.
        /// </summary>
        private void SetCalendarColor()
        {
            try
            {
                foreach (UltraGridRow ugRow in ugCalendar.Rows)
                {
                    int iCellIndex = 0;
                    foreach (UltraGridCell ugCell in ugRow.Cells)
                    {
                        ugCell.Style.BackColor = System.Drawing.Color.WhiteSmoke;
                        string sCellValue = ugCell.Value.ToString();
                        if (sCellValue != "") ugCell.AllowEditing = AllowEditing.Yes; else ugCell.AllowEditing=AllowEditing.No;
                        ugCell.Style.Width = Unit.Pixel(500);
                        // Index 0 holds the month name and index 32 the year, so neither gets a
                        // work-code colour.
                        if (iCellIndex != 0 && iCellIndex < 32 && !string.IsNullOrEmpty(sCellValue))
                        {
                            ugCell.Style.BackColor = GetColorCode(sCellValue.Trim());
                        }

                        iCellIndex += 1;
                    }
                    ugRow.Cells[0].AllowEditing = AllowEditing.No;
                }
            }
            catch (Exception ex)
            {
                this.ErrMsg = ex.ToString();
            }

        }

        /// <summary>
        /// Puts an F/O choice list on every template column and on every calendar column from index
        /// 1 on, skipping the month column.
        /// </summary>
        private void SetValueList()
        {
            CodeArrayList arrLst = new CodeArrayList();
            arrLst.Add("F", "F");
            arrLst.Add("O", "O");

            for (int i = 0; i < ugPattern.Bands[0].Columns.Count; i++)
                WebUIUtil.SetValueList(ref ugPattern, 0, ugPattern.Bands[0].Columns[i].Key, arrLst);

            for (int i = 1; i < ugCalendar.Bands[0].Columns.Count; i++)
                WebUIUtil.SetValueList(ref ugCalendar, 0, ugCalendar.Bands[0].Columns[i].Key, arrLst);
        }

        /// <summary>
        /// Rebuilds the calendar from stored records using the current start and end dates, then
        /// binds it and applies value lists and colours.
        /// </summary>
        private void GetCalendarData()
        {
            DateTime sDate = Convert.ToDateTime(wdcStartDate.Value);
            DateTime eDate = Convert.ToDateTime(wdcEndDate.Value);
            LoadCalendarLayout(sDate, eDate);
            ugCalendar.DataSource = dtCalendar; ugCalendar.DataBind(); SetValueList(); SetCalendarColor();
        }

        /// <summary>
        /// Fills a fresh calendar table from the dtWorkPatern rows, then overlays the saved daily
        /// records for the selected shift and year. Each code goes to its month-and-year row, in
        /// the column equal to its day number. Records outside the 14-month window find no row and
        /// are dropped.
        /// </summary>
        private void LoadCalendarLayout(DateTime sDate, DateTime eDate)
        {
            string sYear = GetSelectedYear();

            CreateCalendarTbl(sDate, eDate);
            foreach (object recObj in dtWorkPatern.Rows)
            {
                DataRow dr = (DataRow)recObj;
                DateTime curDate = Convert.ToDateTime(dr["cal_date"]);
                DataRow[] drsFounds = dtCalendar.Select("0='" + curDate.ToString("MMM") + "'");
                if (drsFounds.Length > 0) drsFounds[0][curDate.Day] = dr["work_code"].ToString();
            }
            // The filled table is also kept in view state under CalendarViewState.
            this.ViewState["CalendarViewState"] = dtCalendar;

            //Get daily based shift pattern setup
            bResult = adpShiftDaily.OpenShiftPatternDaily(ref DbConn, "dtShiftPatternDaily", GetSelectedShift(), sYear);
            // A failed daily load sets ErrMsg but does not stop the overlay below.
            if (!bResult)
            {
                this.ErrMsg = adpShiftDaily.ErrMsg;
            }

            DataSet ds = DbConn.dbDataSet;
            if (ds != null && ds.Tables.Count > 0)
            {
                foreach (object recObj in ds.Tables["dtShiftPatternDaily"].Rows)
                {
                    DataRow dr = (DataRow)recObj;
                    DateTime curDate = Convert.ToDateTime(dr["DATE"].ToString());
                    // Matches on the current culture's month abbreviation and on the year, the
                    // same values CreateCalendarTbl writes into col0 and Year.
                    DataRow[] drsFounds = dtCalendar.Select("col0='" + curDate.ToString("MMM") + "' and YEAR='" + curDate.Year.ToString() + "'");
                    if (drsFounds.Length > 0) drsFounds[0][curDate.Day] = dr["WORK_CODE"].ToString();
                }
            }
        }

        /// <summary>
        /// Ensures dtCalendar has 33 columns (col0 to col31, then Year) and refills it with 14
        /// rows. For year Y, row 0 is December of Y-1, row 1 January of Y, row 12 December of Y,
        /// and row 13 January of Y+1. Every day cell starts blank, including days a month lacks.
        /// The selected year must be numeric text.
        /// </summary>
        private void CreateCalendarTbl(DateTime dFrom, DateTime dTo)
        {
            // Columns are created only while the table has none, so repeated calls in one request
            // keep the same schema.
            if (dtCalendar.Columns.Count == 0)
            {
                for (int i = 0; i < 33; i++)
                {
                    if (i < 32) dtCalendar.Columns.Add("col" + i.ToString());
                    else         //Year is include in calendar tables
                        dtCalendar.Columns.Add("Year");
                }
            }

            dtCalendar.Rows.Clear();
            DateTime startDate = new DateTime(Convert.ToInt32(GetSelectedYear()) - 1, 12, 1);
            for (int i = 1; i < 15; i++)
            {
                DataRow newRow = dtCalendar.NewRow();
                newRow[0] = startDate.ToString("MMM");
                newRow[32] = startDate.Year.ToString();
                // The loop stops before the last column, so the Year set above is not blanked.
                for (int j = 1; j < dtCalendar.Columns.Count - 1; j++)
                    newRow[j] = "";
                
                dtCalendar.Rows.Add(newRow);
                startDate = startDate.AddMonths(1);
            }
        }

        /// <summary>
        /// Writes each generated day's code into the calendar row whose month abbreviation and Year
        /// match, in the column equal to its day of month. Days outside the 14 rows are skipped. An
        /// exception ends the loop, and its text goes to ErrMsg.
        /// </summary>
        private void UpdateWorkPatern(PayGroupCalendarLst cals)
        {
            try
            {
                foreach (PayGroupCalendar cal in cals)
                {
                    DataRow[] dr = dtCalendar.Select("col0='" + cal.dCalendarDate.ToString("MMM") + "' and Year='" +
                        cal.dCalendarDate.Year.ToString() + "'");
                    if (dr.Length > 0)
                    {
                        dr[0][cal.dCalendarDate.Day] = cal.sWorkCode;
                    }
                }
            }
            catch (Exception ex) { this.ErrMsg = ex.ToString(); }
        }

        /// <summary>
        /// Expands the template over dStart to dEnd. It first requires every template cell to hold
        /// a value and returns false otherwise, with cals untouched. The cells are then read row by
        /// row into one sequence (week 1 Monday to Sunday, then week 2, and so on). Days get codes
        /// from that sequence in turn, starting at the start date's weekday and wrapping at the
        /// end.
        /// </summary>
        private bool GenerateWorkPatern(DateTime dStart, DateTime dEnd, ref PayGroupCalendarLst cals)
        {
            bool bResult = false;

            foreach (UltraGridRow ugRow in ugPattern.Rows)
            {
                foreach (UltraGridCell ugCell in ugRow.Cells)
                {
                    if (ugCell.Value == null)
                    {
                        return bResult;
                    }
                    if (ugCell.Value.ToString() == "")
                    {
                        return bResult;
                    }
                }
            }
            cals.Clear();
            DateTime dtRunDate = dStart;
            CodeArrayList arrLst = new CodeArrayList();
            foreach (UltraGridRow ugRow in ugPattern.Rows)
            {
                for (int j = 0; j < ugRow.Cells.Count; j++) arrLst.Add(ugRow.Cells[j].Value.ToString(), "");
            }
            // Monday maps to 0 through Sunday to 6, matching the template column order. Example: a
            // 2-week template with a Wednesday start gives position 2 (week 1 Wednesday) on the
            // first day and position 13 (week 2 Sunday) eleven days later. The following Monday
            // wraps to position 0.
            int iDayOfWeek = 0;
            if (DateUtil.IsMonday(dtRunDate.ToString("dddd"))) iDayOfWeek = 0;
            else if (DateUtil.IsTuesday(dtRunDate.ToString("dddd"))) iDayOfWeek = 1;
            else if (DateUtil.IsWednesday(dtRunDate.ToString("dddd"))) iDayOfWeek = 2;
            else if (DateUtil.IsThursday(dtRunDate.ToString("dddd"))) iDayOfWeek = 3;
            else if (DateUtil.IsFriday(dtRunDate.ToString("dddd"))) iDayOfWeek = 4;
            else if (DateUtil.IsSaturday(dtRunDate.ToString("dddd"))) iDayOfWeek = 5;
            else if (DateUtil.IsSunday(dtRunDate.ToString("dddd"))) iDayOfWeek = 6;

            dtWorkPatern.Rows.Clear();
            // dEnd is inclusive, so the end date itself gets a code.
            for (; dtRunDate <= dEnd; dtRunDate = dtRunDate.AddDays(1))
            {
                // Each day's code is read back by its position in the sequence.
                cals.Add(dtRunDate, arrLst.Item(iDayOfWeek).Key);
                if (iDayOfWeek + 1 < arrLst.Count) iDayOfWeek += 1; else iDayOfWeek = 0;
            }
            bResult = true;
            return bResult;
        }

        /// <summary>
        /// Gives dtWorkPatern its two columns, adding them only once.
        /// </summary>
        private void CreateDtWorkPatern()
        {
            if (!dtWorkPatern.Columns.Contains("cal_date"))
            {
                dtWorkPatern.Columns.Add("cal_date"); dtWorkPatern.Columns.Add("work_code");
            }
        }

        /// <summary>
        /// Loads the weekly rows of the shift picked in the copy-template list, for the selected
        /// year, and rebuilds the template grid from them. On a failed query ErrMsg is set and the
        /// grid is left as it was.
        /// </summary>
        private bool BindCopyShiftTemplate(ref DbConnect DbConn)
        {
            bool bResult = adpShift.OpenShiftPattern(ref DbConn, "dtCopyShiftPattern", ddlCopyShifTemp.SelectedValue,
                GetSelectedYear());
            if (!bResult)
            {
                this.ErrMsg = adpShift.ErrMsg; return bResult;
            }
            CreateTemplate(DbConn.dbDataSet.Tables["dtCopyShiftPattern"]);
            return bResult;
        }

        /// <summary>
        /// Loads the saved weekly pattern for the selected shift and year and rebuilds the page
        /// around it. With a stored pattern, the start day and date range come from its first row,
        /// since the save writes the same values to every weekly row. Without one, the tables are
        /// cleared, the week count resets to 1 and a message is set. Either way the calendar is
        /// reloaded from daily records and the template rebuilt.
        /// </summary>
        private bool BindShiftPattern(ref DbConnect DbConn)
        {
            // A missing shift prompts the user, and a missing year returns false without a
            // message. Neither case touches the grids.
            if (string.IsNullOrEmpty(GetSelectedShift()))
            {
                MsgBox.MsgPrompt(Page, "Please create or select Shift Parttern code.");
                return false;
            }
            else if (string.IsNullOrEmpty(GetSelectedYear()))
            {
                return false;
            }
            bResult = adpShift.OpenShiftPattern(ref DbConn, "dtShiftPattern",
                GetSelectedShift(), GetSelectedYear());
            if (!bResult)
            {
                this.ErrMsg = adpShift.ErrMsg; return bResult;
            }
            if (DbConn.dbDataSet.Tables["dtShiftPattern"] != null &&
                DbConn.dbDataSet.Tables["dtShiftPattern"].Rows.Count > 0)
            {
                // The stored start day is applied only if the list contains it; otherwise the
                // current selection stays.
                if (ddlDayOfWeek.Items.FindByValue(DbConn.dbDataSet.Tables["dtShiftPattern"].Rows[0]["DAY_OF_WEEK"].ToString().Trim()) != null)
                    ddlDayOfWeek.SelectedValue = DbConn.dbDataSet.Tables["dtShiftPattern"].Rows[0]["DAY_OF_WEEK"].ToString().Trim();
                wdcStartDate.Value = Convert.ToDateTime(DbConn.dbDataSet.Tables["dtShiftPattern"].Rows[0]["START_DATE"]).ToShortDateString();
                wdcEndDate.Value = Convert.ToDateTime(DbConn.dbDataSet.Tables["dtShiftPattern"].Rows[0]["END_DATE"]).ToShortDateString();
            }
            else
            {
                dtWorkPatern.Rows.Clear();
                dtTemplate.Rows.Clear();
                dtCalendar.Rows.Clear();
                txtNoOfWeek.Text = "1";
                this.ErrMsg = "There is no parttern records by choosen date.";
            }
            // The calendar uses the date range just restored. Without a stored pattern, it keeps
            // the range already in the date choosers.
            GetCalendarData();
            // With no stored rows this produces a single all-"F" week, since the week count was
            // reset to 1 above.
            CreateTemplate(DbConn.dbDataSet.Tables["dtShiftPattern"]);
            CreateDtWorkPatern();
            SetValueList();
            return bResult;
        }

        /// <summary>
        /// The read view's year dropdown while view 0 is active, otherwise the edit view's year
        /// textbox.
        /// </summary>
        private string GetSelectedYear()
        {
            string sYear = "";
            if (mvView.ActiveViewIndex == 0)
            {
                sYear = ddlYearReadView.SelectedValue;
            }
            else
            {
                sYear = txtYearEditView.Text;
            }
            return sYear;
        }

        /// <summary>
        /// The read view's shift dropdown while view 0 is active, otherwise the edit view's shift
        /// dropdown.
        /// </summary>
        private string GetSelectedShift()
        {
            string sShift = "";
            if (mvView.ActiveViewIndex == 0)
            {
                sShift = ddlShiftReadView.SelectedValue;
            }
            else
            {
                sShift = ddlShiftEditView.SelectedValue;
            }
            return sShift;
        }

        #endregion
    }
}
