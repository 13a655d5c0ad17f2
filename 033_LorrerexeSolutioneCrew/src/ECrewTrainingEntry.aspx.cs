/*
 * Books one crew member onto a training course for a date range inside a filter period, and lists
 * or deletes the training records already stored. On the first request, Page_Load fills the lookup
 * dropdowns, sets default dates from the system date and the query string, and binds two grids:
 * the employee's calendar days in training status, and the distinct training records.
 * btnSave_Click checks the form against both grids as last rendered, deletes any record matching
 * the new employee and range, and inserts one item per day. Page_Load, btnQuery_Click,
 * btnSave_Click and gvTrainingInfo_RowCommand each call OpenDB first and CloseDB last, sharing
 * DbConn and the two adapter fields.
 */
using System;
using System.Linq;
using System.Data;
using System.Web.UI.WebControls;
using Infragistics.WebUI.WebSchedule;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eCrew.Core;
using Lorrerex.eSolution.eCrew.Class;
using Lorrerex.eSolution.eCrew.Adapter;
using Lorrerex.eSolution.Class;
using BasePage = Lorrerex.eSolution.eCrew.Core.BasePage;

namespace Lorrerex.eSolution.eCrew
{
    /// <summary>
    /// Code-behind for the training entry page. The filter choosers and the elCrew picker drive
    /// both grids, and the grids as rendered are the data the save validation reads back.
    /// </summary>
    public class CrewTrainingEntry : BasePage
    {
        #region "Controls"
        /// <summary>
        /// Server controls that ASP.NET assigns from the page markup by matching each field name to
        /// a control ID.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.DropDownList ddlRig;
        protected System.Web.UI.WebControls.DropDownList ddlCrewGroup;
        protected System.Web.UI.WebControls.DropDownList ddlShift;
        protected System.Web.UI.WebControls.HiddenField hidTrainingCode;
        protected System.Web.UI.WebControls.Panel pnlBlockUI;
        protected System.Web.UI.WebControls.Image imgLoading;
        protected System.Web.UI.WebControls.Label Label1;
        protected Lorrerex.eSolution.Controls.AjaxModelPopupExtender mpeEmpSearch;
        protected System.Web.UI.WebControls.Panel pnlCrewSearch;
        protected System.Web.UI.WebControls.Label lblSerachTitle1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl ifrmCrewSearch;
        protected System.Web.UI.UserControl SiteMapBar1;
        protected System.Web.UI.WebControls.Label lblFromToDateFilter;
        protected Lorrerex.eSolution.Controls.WebDateChooser wdcFilterStartDate;
        protected Lorrerex.eSolution.Controls.WebDateChooser wdcFilterEndDate;
        protected System.Web.UI.WebControls.Label lblEmpFilter;
        protected Lorrerex.eSolution.eCrew.UserControl.CrewList elCrewFilter;
        protected System.Web.UI.WebControls.ImageButton ibtnCrewFilterSearch;
        protected System.Web.UI.WebControls.Button btnQuery;
        protected System.Web.UI.WebControls.Button btnBack;
        protected System.Web.UI.HtmlControls.HtmlTable tblEmpTraining;
        protected System.Web.UI.HtmlControls.HtmlTableRow trEmpCalendarInfo;
        protected System.Web.UI.WebControls.Label lblgvEmpCalendarLabel;
        protected System.Web.UI.WebControls.GridView gvEmpCalendar;
        protected System.Web.UI.HtmlControls.HtmlTableRow trEntryForm;
        protected System.Web.UI.WebControls.Label lblTrainingFormHeader;
        protected System.Web.UI.WebControls.Label lblFromToDate;
        protected System.Web.UI.WebControls.Label lblFromToDateMandatory;
        protected Lorrerex.eSolution.Controls.WebDateChooser wdcStartDate;
        protected Lorrerex.eSolution.Controls.WebDateChooser wdcEndDate;
        protected System.Web.UI.WebControls.Label lblEmpName;
        protected System.Web.UI.WebControls.Label lblEmpNameMandatory;
        protected Lorrerex.eSolution.eCrew.UserControl.CrewList elCrew;
        protected System.Web.UI.WebControls.ImageButton ibtnCrewSearch;
        protected System.Web.UI.WebControls.Label lblCourseTitle;
        protected System.Web.UI.WebControls.Label lblCourseTitleMandatory;
        protected System.Web.UI.WebControls.DropDownList ddlCourseTitle;
        protected System.Web.UI.WebControls.Label lblCourseProvider;
        protected System.Web.UI.WebControls.Label lblCourseProviderMandatory;
        protected System.Web.UI.WebControls.DropDownList ddlCourseProvider;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.HtmlControls.HtmlTableRow trTrainingInfo;
        protected System.Web.UI.WebControls.Label lblgvTrainingInfoLabel;
        protected System.Web.UI.WebControls.GridView gvTrainingInfo;
        #endregion

        #region "Declaration"
        /// <summary>
        /// Cell positions of the columns in gvEmpCalendar. FindControl is called on these cells, so
        /// they must follow the grid's column order if columns are moved.
        /// </summary>
        private int _igvEmpCalendarEmpNo = 0;
        private int _igvEmpCalendarEmpName = 1;
        private int _igvEmpCalendarDate = 2;
        private int _igvEmpCalendarRig = 3;
        private int _igvEmpCalendarCrew = 4;
        private int _igvEmpCalendarShift = 5;
        private int _igvEmpCalendarStatus = 6;
        /// <summary>
        /// Cell positions of the columns in gvTrainingInfo, read by the save check, the delete
        /// command and the post-bind loop that sets up the delete buttons.
        /// </summary>
        private int _igvTrainingInfoEmpNo = 0;
        private int _igvTrainingInfoEmpName = 1;
        private int _igvTrainingInfoStartDate = 2;
        private int _igvTrainingInfoEndDate = 3;
        private int _igvTrainingInfoCourseTitle = 4;
        private int _igvTrainingInfoCourseProvider = 5;
        private int _igvTrainingInfoBtnDelete = 6;

        /// <summary>
        /// Adapters shared by every handler on this page. After a failed Open, Delete or Insert
        /// call, the page shows the adapter's ErrMsg.
        /// </summary>
        private CrewEmpCalendarAdapter adpCrewEmpCld = new CrewEmpCalendarAdapter();
        private CrewTrainingInfoAdapter adpTrainingInfo = new CrewTrainingInfoAdapter();
        #endregion

        #region "Event"
        //--------------------------------------------------------------
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // The connection must be open before the dropdown fills and binds below, which all
            // pass DbConn.
            OpenDB();
            this.MaintainScrollPositionOnPostBack = true;

            // Dropdowns are filled only on the first request. Later requests rely on view state to
            // keep their items, which the binding methods use for code-to-text lookups.
            if (!IsPostBack)
            {
                // Fill order matters: BindDataForEmpCalendar looks up rig, shift and crew group
                // text in ddlRig, ddlShift and ddlCrewGroup. BindDataForTrainingInfo looks up
                // course text in ddlCourseTitle. Every fill must run before those binds.
                FillDDLCourseProvider();
                FillDDLCourseTitle();
                FillDDLCrew();
                FillDDLRig();
                FillDDLShift();
            }

            // This check runs on every request. A missing filter date hides the grids' table until
            // a bind succeeds and shows it again.
            if (wdcFilterEndDate.Value == null || wdcFilterStartDate.Value == null)
            {
                tblEmpTraining.Visible = false;
            }

            if (!IsPostBack)
            {
                // InitializeControl sets the filter dates before the binds, because both binds
                // read wdcFilterStartDate and wdcFilterEndDate.
                InitializeControl();
                BindDataForEmpCalendar();
                BindDataForTrainingInfo();
            }

            CloseDB();
        }
        //--------------------------------------------------------------

        private void Page_Unload(object sender, EventArgs e)
        {
            CloseDB();
        }
        //--------------------------------------------------------------

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Each check below runs only while blnValid is still true. Only the first failure
            // shows a prompt, and later checks are skipped.
            OpenDB();

            bool blnValid = true;

            // The filter range is the window the grids were bound for. The training range must lie
            // inside it.
            DateTime dtmFilterStartDate = wdcFilterStartDate.Value.ToDateTime();
            DateTime dtmFilterEndDate = wdcFilterEndDate.Value.ToDateTime();

            DateTime dtmStartDate = DateTime.Now;
            DateTime dtmEndDate = DateTime.Now;
            string empno = elCrew.empNo.Trim();
            string coursetitle = ddlCourseTitle.SelectedValue.Trim();
            string coursteProvider = ddlCourseProvider.SelectedValue.Trim();

            // Saving needs the calendar grid to be visible. When it is hidden, nothing is
            // validated or written, and no prompt appears.
            blnValid = gvEmpCalendar.Visible;
            if (blnValid)
            {
                if (wdcStartDate.Value == null)
                {
                    WebUtil.MsgBox.MsgPrompt(this, "Please choose training start date.");
                    blnValid = false;
                }
                else
                {
                    try
                    {
                        dtmStartDate = DateTime.Parse(wdcStartDate.Value.ToString());
                    }
                    catch
                    {
                        blnValid = false;
                        WebUtil.MsgBox.ErrPrompt(this, "Invalid training start date.");
                    }
                }
            }

            if (blnValid)
            {
                if (wdcEndDate.Value == null)
                {
                    WebUtil.MsgBox.MsgPrompt(this, "Please choose training end date.");
                    blnValid = false;
                }
                else
                {
                    try
                    {
                        dtmEndDate = DateTime.Parse(wdcEndDate.Value.ToString());
                    }
                    catch
                    {
                        blnValid = false;
                        WebUtil.MsgBox.ErrPrompt(this, "Invalid training end date.");
                    }
                }
            }

            if (blnValid)
            {
                if (dtmEndDate < dtmStartDate)
                {
                    blnValid = false;
                    WebUtil.MsgBox.MsgPrompt(this, "Start date should be smaller than end date.");
                }
            }

            if (blnValid)
            {
                // When the start falls before the filter start, the chooser is reset to the filter
                // start so the user can resubmit. The save is still rejected on this post.
                if (dtmStartDate < dtmFilterStartDate)
                {
                    blnValid = false;
                    wdcStartDate.Value = wdcFilterStartDate.Value;
                    WebUtil.MsgBox.MsgPrompt(this, "Training start date can't be smaller than " + dtmFilterStartDate.ToString("yyyy-MM-dd"));
                }
            }

            if (blnValid)
            {
                // Same reset for the end: the chooser is set back to the filter end.
                if (dtmEndDate > dtmFilterEndDate)
                {
                    blnValid = false;
                    wdcEndDate.Value = wdcFilterEndDate.Value;
                    WebUtil.MsgBox.MsgPrompt(this, "Training end date can't be more than " + dtmFilterEndDate.ToString("yyyy-MM-dd"));
                }
            }

            if (blnValid)
            {
                if (string.IsNullOrEmpty(elCrew.empNo.Trim()))
                {
                    WebUtil.MsgBox.MsgPrompt(this, "Please choose crew.");
                    blnValid = false;
                }
            }

            if (blnValid)
            {
                if (string.IsNullOrEmpty(ddlCourseTitle.SelectedValue.Trim()))
                {
                    blnValid = false;
                    WebUtil.MsgBox.MsgPrompt(this, "Please fill-in course title.");
                }
            }

            if (blnValid)
            {
                if (string.IsNullOrEmpty(ddlCourseProvider.SelectedValue.Trim()))
                {
                    blnValid = false;
                    WebUtil.MsgBox.MsgPrompt(this, "Please fill-in course provider.");
                }
            }

            // The day count includes both ends. Start on the 3rd and end on the 5th gives (6th -
            // 3rd).Days = 3. TimeSpan.Days is already whole, so the rounding step does not change
            // it.
            double dayCount = (dtmEndDate.AddDays(1) - dtmStartDate).Days;
            var totalDays = int.Parse(Math.Round(dayCount, 0).ToString());

            // Stays empty unless every check above passed. When that happens, end >= start, so
            // totalDays is at least 1.
            CrewTrainingInfoItem[] items = new CrewTrainingInfoItem[0];

            if (blnValid)
            {
                items = new CrewTrainingInfoItem[totalDays];
            }

            if (blnValid)
            {
                // Rebuilds the calendar grid's rows into a table so each training day can be
                // matched by employee and date with a DataView filter.
                DataTable dtEmpCalendar = new DataTable();
                ECrewUtil.AddStringColumn(ref dtEmpCalendar, "EMP_NO", false);
                ECrewUtil.AddDateColumn(ref dtEmpCalendar, "DATE", false);

                for (int i = 0; i < gvEmpCalendar.Rows.Count; i++)
                {
                    Label lblEmpNo = (Label)gvEmpCalendar.Rows[i].Cells[_igvEmpCalendarEmpNo].FindControl("lblEmpNo");
                    Label lblDate = (Label)gvEmpCalendar.Rows[i].Cells[_igvEmpCalendarDate].FindControl("lblDate");

                    DataRow dr = dtEmpCalendar.NewRow();
                    dr["EMP_NO"] = lblEmpNo.Text.Trim();
                    dr["DATE"] = DateTime.Parse(lblDate.Text.Trim());
                    dtEmpCalendar.Rows.Add(dr);
                }

                // Every day of the range needs a calendar row for this employee. Range 3rd–5th
                // with rows only for the 3rd and 4th stops at the 5th and reports it. Single
                // quotes in the employee number are doubled so the filter expression stays valid.
                for (int i = 0; i < totalDays; i++)
                {
                    string dt = dtmStartDate.AddDays(i + 0).ToString("yyyy-MM-dd");

                    DataView dvfilter = new DataView(dtEmpCalendar);
                    dvfilter.RowFilter = "EMP_NO = '" + empno.Replace("'", "''") + "' AND [DATE] = '" + dt + "' ";
                    if (dvfilter.Count > 0)
                    {

                    }
                    else
                    {
                        blnValid = false;
                        WebUtil.MsgBox.MsgPrompt(this, dt + " is not within the setup training dates for " + elCrew.empName.Trim());
                        break;
                    }

                }
            }

            if (blnValid)
            {
                // The existing training ranges come from gvTrainingInfo as last bound. That grid
                // covers only the filter period and the elCrew employee used at that bind.
                DataTable dttrainingInfo = new DataTable();
                ECrewUtil.AddStringColumn(ref dttrainingInfo, "EMP_NO", false);
                ECrewUtil.AddDateColumn(ref dttrainingInfo, "DETAIL_START_DATE", false);
                ECrewUtil.AddDateColumn(ref dttrainingInfo, "DETAIL_END_DATE", false);

                for (int i = 0; i < gvTrainingInfo.Rows.Count; i++)
                {
                    Label lblEmpNo = (Label)gvTrainingInfo.Rows[i].Cells[_igvTrainingInfoEmpNo].FindControl("lblEmpNo");
                    Label lblStartDate = (Label)gvTrainingInfo.Rows[i].Cells[_igvTrainingInfoStartDate].FindControl("lblStartDate");
                    Label lblEndDate = (Label)gvTrainingInfo.Rows[i].Cells[_igvTrainingInfoEndDate].FindControl("lblEndDate");

                    DataRow dr = dttrainingInfo.NewRow();
                    dr["EMP_NO"] = lblEmpNo.Text.Trim();
                    dr["DETAIL_START_DATE"] = DateTime.Parse(lblStartDate.Text);
                    dr["DETAIL_END_DATE"] = DateTime.Parse(lblEndDate.Text);
                    dttrainingInfo.Rows.Add(dr);
                }

                DataView dv = new DataView(dttrainingInfo);
                // The new course is rejected when any existing course for the same employee
                // shares at least one day with the new range. Both ends of each range count
                // as included.
                dv.RowFilter = "EMP_NO = '" + empno.Replace("'", "''") + "'  AND ("+
                              "         ([DETAIL_START_DATE]  <= '" + dtmEndDate.ToString("yyyy-MM-dd") + "' AND [DETAIL_END_DATE] >= '" + dtmStartDate.ToString("yyyy-MM-dd") + "' )"+
                              "      ) ";

                if (dv.Count > 0)
                {
                    blnValid = false;
                    WebUtil.MsgBox.MsgPrompt(this, "Training info is overlapping each others for " + elCrew.empName.Trim());
                }

            }

            if (blnValid)
            {
                // One item per day. Date steps through the range, while StartDate, EndDate, course
                // and provider repeat the whole booking on every item.
                for (int i = 0; i < totalDays; i++)
                {
                    CrewTrainingInfoItem citm = new CrewTrainingInfoItem();
                    citm.EmpNo = empno;
                    citm.Date = dtmStartDate.AddDays(i + 0).ToString();
                    citm.StartDate = dtmStartDate.ToString();
                    citm.EndDate = dtmEndDate.ToString();
                    citm.CourseProvider = coursteProvider;
                    citm.CourseTitle = coursetitle;
                    items[i] = citm;
                }

            }

            if (blnValid)
            {
                // First removes any stored record that has this employee and this start and end,
                // using the first day's item as the key. Only after that succeeds are all the day
                // items inserted. If the delete fails, the insert is not attempted.
                blnValid = adpTrainingInfo.DeleteCrewTrainingInfo(ref DbConn, items[0]);
                if (!blnValid)
                {
                    WebUtil.MsgBox.ErrPrompt(this, adpTrainingInfo.ErrMsg);
                }
                else
                {
                    blnValid = adpTrainingInfo.InsertCrewTrainingInfo(ref DbConn, items);
                    if (!blnValid)
                    {
                        WebUtil.MsgBox.ErrPrompt(this, adpTrainingInfo.ErrMsg);
                    }
                }
            }

            if (blnValid)
            {
                WebUtil.MsgBox.MsgPrompt(this, "Successfully inserted .");
            }

            // The training grid is rebound whether or not the save worked, so it shows what is
            // stored now.
            BindDataForTrainingInfo();

            CloseDB();
        }
        //--------------------------------------------------------------

        protected void btnQuery_Click(object sender, EventArgs e)
        {
            OpenDB();

            // Rebinds both grids for the current filter dates and crew selection. The training
            // bind runs second because it checks the calendar grid's visibility.
            BindDataForEmpCalendar();
            BindDataForTrainingInfo();

            CloseDB();
        }
        //--------------------------------------------------------------

        protected void gvTrainingInfo_RowCommand(object sender, System.Web.UI.WebControls.GridViewCommandEventArgs e)
        {
            OpenDB();

            // BindDataForTrainingInfo gives each delete button the argument "<row index>,DELETE".
            // Any other shape, such as a value with an extra comma, fails the two-part check, and
            // the handler only rebinds.
            string[] arr = e.CommandArgument.ToString().Split(',');

            if (arr.Count() == 2)
            {
                if (arr[1].Trim().Equals("DELETE"))
                {
                    // The row index picks the grid row whose labels give the employee number and
                    // the start and end text. That text is passed to the adapter exactly as
                    // displayed.
                    int iRowIndex = int.Parse(arr[0].ToString());

                    Label lblEmpNo = (Label)gvTrainingInfo.Rows[iRowIndex].Cells[_igvTrainingInfoEmpNo].FindControl("lblEmpNo");
                    Label lblStartDate = (Label)gvTrainingInfo.Rows[iRowIndex].Cells[_igvTrainingInfoStartDate].FindControl("lblStartDate");
                    Label lblEndDate = (Label)gvTrainingInfo.Rows[iRowIndex].Cells[_igvTrainingInfoEndDate].FindControl("lblEndDate");

                    CrewTrainingInfoItem dr = new CrewTrainingInfoItem();
                    dr.StartDate = lblStartDate.Text.Trim();
                    dr.EndDate = lblEndDate.Text.Trim();
                    dr.EmpNo = lblEmpNo.Text.Trim();

                    bool blnValid = adpTrainingInfo.DeleteCrewTrainingInfo(ref DbConn, dr);

                    if (!blnValid)
                    {
                        WebUtil.MsgBox.ErrPrompt(this, adpTrainingInfo.ErrMsg);
                    }
                    else
                    {
                        WebUtil.MsgBox.MsgPrompt(this, "Successfully Deleted.");                       
                    }

                }
            }

            // The grid is rebound after the command, so a deleted record no longer appears.
            BindDataForTrainingInfo();

            CloseDB();
        }
        //--------------------------------------------------------------

        protected void btnBack_Click(object sender, EventArgs e)
        {
            // Hands the list page's filter state back to it. start_date, end_date and emp_no are
            // always sent, even empty, while the other keys are sent only if they arrived.
            string originalparameters = ExtraRedirectQuery();

            // A missing query string key becomes an empty string.
            string start_date = Request.QueryString["start_date"] != null ? Request.QueryString["start_date"].ToString().Trim() : "";
            string end_date = Request.QueryString["end_date"] != null ? Request.QueryString["end_date"].ToString().Trim() : "";
            string emp_no = Request.QueryString["emp_no"] != null ? Request.QueryString["emp_no"].ToString().Trim() : "";

            // The session navigation values are set before the redirect. Passing true to Redirect
            // ends the response, so no code after it would run.
            WebUtil.LoginSession.GoTo = "Crew_Adjust";
            WebUtil.LoginSession.Page = "Crew Adjustment";

            Response.Redirect("CrewAdjustment.aspx?start_date="
            + Server.UrlEncode(start_date)
            + "&end_date=" + Server.UrlEncode(end_date)
            + "&emp_no=" + Server.UrlEncode(emp_no)

            + originalparameters, true);

        }
        //--------------------------------------------------------------

        #endregion

        #region "Function"

        private string ExtraRedirectQuery()
        {
            // Each key present in the incoming query string is appended as "&key=value", trimmed
            // and URL-encoded. The result is either empty or starts with "&", so it can be added
            // directly after the emp_no pair.
            string strExtraRedirectQuery = "";
            if (Request.QueryString["filter_start_date"] != null)
            {
                strExtraRedirectQuery = strExtraRedirectQuery + "&filter_start_date=" + Server.UrlEncode(Request.QueryString["filter_start_date"].ToString().Trim());
            }
            if (Request.QueryString["filter_end_date"] != null)
            {
                strExtraRedirectQuery = strExtraRedirectQuery + "&filter_end_date=" + Server.UrlEncode(Request.QueryString["filter_end_date"].ToString().Trim());
            }
            if (Request.QueryString["call_back_page"] != null)
            {
                strExtraRedirectQuery = strExtraRedirectQuery + "&call_back_page=" + Server.UrlEncode(Request.QueryString["call_back_page"].ToString().Trim());
            }
            if (Request.QueryString["rig"] != null)
            {
                strExtraRedirectQuery = strExtraRedirectQuery + "&rig=" + Server.UrlEncode(Request.QueryString["rig"].ToString().Trim());
            }
            if (Request.QueryString["shift"] != null)
            {
                strExtraRedirectQuery = strExtraRedirectQuery + "&shift=" + Server.UrlEncode(Request.QueryString["shift"].ToString().Trim());
            }
            if (Request.QueryString["crew"] != null)
            {
                strExtraRedirectQuery = strExtraRedirectQuery + "&crew=" + Server.UrlEncode(Request.QueryString["crew"].ToString().Trim());
            }
            if (Request.QueryString["day_of_week"] != null)
            {
                strExtraRedirectQuery = strExtraRedirectQuery + "&day_of_week=" + Server.UrlEncode(Request.QueryString["day_of_week"].ToString().Trim());
            }
            if (Request.QueryString["filter_mode"] != null)
            {
                strExtraRedirectQuery = strExtraRedirectQuery + "&filter_mode=" + Server.UrlEncode(Request.QueryString["filter_mode"].ToString().Trim());
            }
            if (Request.QueryString["filter_rig"] != null)
            {
                strExtraRedirectQuery = strExtraRedirectQuery + "&filter_rig=" + Server.UrlEncode(Request.QueryString["filter_rig"].ToString().Trim());
            }
            if (Request.QueryString["filter_shift"] != null)
            {
                strExtraRedirectQuery = strExtraRedirectQuery + "&filter_shift=" + Server.UrlEncode(Request.QueryString["filter_shift"].ToString().Trim());
            }
            if (Request.QueryString["filter_crew"] != null)
            {
                strExtraRedirectQuery = strExtraRedirectQuery + "&filter_crew=" + Server.UrlEncode(Request.QueryString["filter_crew"].ToString().Trim());
            }

            return strExtraRedirectQuery;

        }
        //--------------------------------------------------------------

        private void InitializeControl()
        {
            // Puts the training status code in a hidden field for use by the page's client side.
            hidTrainingCode.Value = DetailStatusCode.Training.Trim();

            try
            {
                // Defaults all four choosers to the calendar month that contains
                // ECrewSession.SystemDate. With month 4, the range runs from the 1st through
                // AddMonths(1).AddDays(-1), the 30th. If SystemDate does not parse, the empty
                // catch leaves the choosers unchanged.
                string year = DateTime.Parse(ECrewSession.SystemDate).Year.ToString();
                int month = DateTime.Parse(ECrewSession.SystemDate).Month;

                wdcStartDate.Value = DateTime.Parse(year + "-" + month + "-01");
                wdcEndDate.Value = DateTime.Parse(year + "-" + month + "-01").AddMonths(1).AddDays(-1);

                wdcFilterStartDate.Value = DateTime.Parse(year + "-" + month + "-01");
                wdcFilterEndDate.Value = DateTime.Parse(year + "-" + month + "-01").AddMonths(1).AddDays(-1);
            }
            catch { }

            // Applies the same popup style to both crew pickers.
            SetCrewPopupStyle(elCrewFilter);
            SetCrewPopupStyle(elCrew);   

            string start_date = Request.QueryString["start_date"] != null ? Request.QueryString["start_date"].ToString().Trim() : "";
            string end_date = Request.QueryString["end_date"] != null ? Request.QueryString["end_date"].ToString().Trim() : "";
            string emp_no = Request.QueryString["emp_no"] != null ? Request.QueryString["emp_no"].ToString().Trim() : "";

            // A start_date in the query string overrides the month default for both the filter and
            // the entry chooser. Each parse has its own try, so an unparseable value keeps the
            // default.
            if (!string.IsNullOrEmpty(start_date.Trim()))
            {
                try
                {
                    wdcFilterStartDate.Value = DateTime.Parse(start_date);
                }
                catch { }
                try
                {
                    wdcStartDate.Value = DateTime.Parse(start_date);
                }
                catch { }
            }

            if (!string.IsNullOrEmpty(end_date.Trim()))
            {
                try
                {
                    wdcFilterEndDate.Value = DateTime.Parse(end_date);
                }
                catch { }
                try
                {
                    wdcEndDate.Value = DateTime.Parse(end_date);
                }
                catch { }
            }

            // The employee from the query string goes into the filter picker first. The entry
            // picker then copies that number and whatever name the filter picker holds after the
            // number is set.
            if (!string.IsNullOrEmpty(emp_no.Trim()))
            {
                elCrewFilter.empNo = emp_no.Trim();
                elCrew.empNo = elCrewFilter.empNo;
                elCrew.empName = elCrewFilter.empName;
            }
        }
        //--------------------------------------------------------------

        private void BindDataForEmpCalendar()
        {
            bool blnValid = true;
            const string cttEmpCrewCld = "dtCrewCld";
            DataTable dtEmpCrewCld = new DataTable();      

            DateTime dtmStartDate = DateTime.Now;
            DateTime dtmEndDate = DateTime.Now;

            if (blnValid)
            {
                // Throws if either filter chooser is empty. Page_Load only calls this on the first
                // request, after InitializeControl has tried to set both choosers.
                dtmStartDate = wdcFilterStartDate.Value.ToDateTime();
                dtmEndDate = wdcFilterEndDate.Value.ToDateTime();

                if (dtmEndDate < dtmStartDate)
                {
                    blnValid = false;
                    WebUtil.MsgBox.MsgPrompt(this, "Start date should be smaller than end date. ");
                }
            }

            if (blnValid)
            {
                CrewEmpCalendarAdapter.Parameter objparameter = new CrewEmpCalendarAdapter.Parameter();

                objparameter.Field = CrewEmpCalendarAdapter.Field.DefaultWithEmpName;
                objparameter.OrderBy = CrewEmpCalendarAdapter.OrderBy.EmpNo_Date;

                // The query is keyed on the entry picker elCrew, not elCrewFilter, so the crew
                // chosen in the form selects whose calendar is listed. The dates are sent as
                // yyyy-MM-dd and only training-status days are requested.
                objparameter.Query.EmpNo = elCrew.empNo.Trim();
                objparameter.Query.FromDate = wdcFilterStartDate.Value.ToDateTime().ToString("yyyy-MM-dd");
                objparameter.Query.ToDate = wdcFilterEndDate.Value.ToDateTime().ToString("yyyy-MM-dd");

                objparameter.Query.DetailStatus = DetailStatusCode.Training;

                // The adapter loads its result into DbConn.dbDataSet under the name in
                // cttEmpCrewCld, and the table is read back from there.
                blnValid = adpCrewEmpCld.Open(ref DbConn, cttEmpCrewCld, objparameter);
                if (!blnValid)
                {
                    WebUtil.MsgBox.ErrPrompt(this, adpCrewEmpCld.ErrMsg);
                }
                else
                {
                    dtEmpCrewCld = DbConn.dbDataSet.Tables[cttEmpCrewCld];
                }
            }

            if( blnValid )
            {
                // Adds display columns for rig, shift and crew group text. Each code is looked up
                // in its dropdown, and a code that is not listed gets an empty string instead of
                // throwing.
                ECrewUtil.AddStringColumn(ref dtEmpCrewCld, "RIG_DESC", true);
                ECrewUtil.AddStringColumn(ref dtEmpCrewCld, "SHIFT_DESC", true);
                ECrewUtil.AddStringColumn(ref dtEmpCrewCld, "CREWGROUP_DESC", true);

                foreach (DataRow dr in dtEmpCrewCld.Rows)
                {
                    dr["RIG_DESC"] = ddlRig.Items.FindByValue(dr["RIG_CODE"].ToString().Trim()) == null ? "" : ddlRig.Items.FindByValue(dr["RIG_CODE"].ToString().Trim()).Text.Trim();
                    dr["SHIFT_DESC"] = ddlShift.Items.FindByValue(dr["SHIFT_CODE"].ToString().Trim()) == null ? "" : ddlShift.Items.FindByValue(dr["SHIFT_CODE"].ToString().Trim()).Text.Trim();
                    dr["CREWGROUP_DESC"] = ddlCrewGroup.Items.FindByValue(dr["CREW_GROUP"].ToString().Trim()) == null ? "" : ddlCrewGroup.Items.FindByValue(dr["CREW_GROUP"].ToString().Trim()).Text.Trim();
                }
            }

            if (blnValid)
            {
                // The table with the calendar grid is shown only after a successful bind. Any
                // failure hides it, which also makes saving and the training bind skip their work.
                gvEmpCalendar.DataSource = dtEmpCrewCld;    
                gvEmpCalendar.DataBind();
                tblEmpTraining.Visible = true;
            }
            else
            {
                tblEmpTraining.Visible = false;
            }
        }
        //--------------------------------------------------------------

        private void BindDataForTrainingInfo()
        {
            bool blnValid = true;

            const string cttTrainingInfo = "dtTrainingInfoForGV";

            // Runs only when the calendar grid is visible, so both grids describe the same filter
            // period and employee.
            blnValid = gvEmpCalendar.Visible;
            if (blnValid)
            {
                CrewTrainingInfoAdapter.Parameter objparameter = new CrewTrainingInfoAdapter.Parameter();
                // The dates are sent as the choosers' string form, not formatted as yyyy-MM-dd as
                // in the calendar query.
                objparameter.Query.FromDate = wdcFilterStartDate.Value.ToString();
                objparameter.Query.ToDate = wdcFilterEndDate.Value.ToString();
                objparameter.Query.EmpNo = elCrew.empNo.Trim();

                objparameter.Field = CrewTrainingInfoAdapter.Field.Distinct_EmpNo_StartDate_EndDate_CourseTitle_CourseProvider;

                blnValid = adpTrainingInfo.Open(ref DbConn, cttTrainingInfo, objparameter);
                if (!blnValid)
                {
                    WebUtil.MsgBox.ErrPrompt(this, adpTrainingInfo.ErrMsg);
                }
                else
                {
                    gvTrainingInfo.DataSource = DbConn.dbDataSet.Tables[cttTrainingInfo];
                    gvTrainingInfo.DataBind();
                }
            }

            // If the bind was skipped or failed, or no table was loaded, the grid is hidden.
            // Otherwise it is shown only when at least one record came back.
            if (blnValid && DbConn.dbDataSet.Tables[cttTrainingInfo] != null)
            {
                gvTrainingInfo.Visible = DbConn.dbDataSet.Tables[cttTrainingInfo].Rows.Count > 0 ? true : false;

                for (int liRow = 0; liRow < gvTrainingInfo.Rows.Count; liRow++)
                {
                    Button btnDelete = (Button)gvTrainingInfo.Rows[liRow].Cells[_igvTrainingInfoBtnDelete].FindControl("btnDelete");
                    Label lblCourseTitle = (Label)gvTrainingInfo.Rows[liRow].Cells[_igvTrainingInfoCourseTitle].FindControl("lblCourseTitle");

                    // Replaces the stored course code in each row with its dropdown text. A code
                    // missing from ddlCourseTitle is left as the code.
                    ListItem litm = ddlCourseTitle.Items.FindByValue(lblCourseTitle.Text.Trim());

                    lblCourseTitle.Text = litm != null ? litm.Text.Trim() : lblCourseTitle.Text.Trim();

                    // The ",DELETE" suffix is appended after DataBind has set the argument.
                    // gvTrainingInfo_RowCommand splits on the comma and expects exactly these two
                    // parts.
                    btnDelete.CommandArgument = btnDelete.CommandArgument.ToString() + ",DELETE";
                }
            }
            else
            {
                gvTrainingInfo.Visible = false;
            }
        }

        //--------------------------------------------------------------
        private void FillDDLRig()
        {
            // Fills the dropdown with codes whose CATEGORY column matches the given value, showing
            // DESC. Then "- ALL -" with an empty value is inserted at the top. Lookups in
            // BindDataForEmpCalendar find no item for an empty code.
            WebUtil.WebControl.FillDropDownList(DbConn, ddlRig, "CODE", "CODE", "DESC", "CATEGORY", "RIG", false);
            ddlRig.Items.Insert(0, new ListItem("- ALL -", ""));
        }
       //--------------------------------------------------------------

        private void FillDDLCrew()
        {
            // Same fill as the rig list, with a different category value, followed by the "- ALL
            // -" entry.
            WebUtil.WebControl.FillDropDownList(DbConn, ddlCrewGroup, "CODE", "CODE", "DESC", "CATEGORY", "CRW", false);
            ddlCrewGroup.Items.Insert(0, new ListItem("- ALL -", ""));
        }
        //--------------------------------------------------------------

        private void FillDDLShift()
        {
            // Same fill pattern for shifts, with its own category value and an empty "- ALL -"
            // entry at index 0.
            WebUtil.WebControl.FillDropDownList(DbConn, ddlShift, "CODE", "CODE", "DESC", "CATEGORY", "SHF", false);
            ddlShift.Items.Insert(0, new ListItem("- ALL -", ""));
        }

        //--------------------------------------------------------------

        private void FillDDLCourseTitle()
        {
            string strErrMsg = "";
            // A failed fill shows the message returned through strErrMsg. The page keeps loading
            // with whatever items the list holds, and course codes with no item stay as codes in
            // the training grid.
            if (!WebUIUtil.FillDDLCourseTitle(ref DbConn, ref strErrMsg, ddlCourseTitle))
            {
                WebUtil.MsgBox.ErrPrompt(this, strErrMsg);
            }
        }
        //--------------------------------------------------------------

        private void FillDDLCourseProvider()
        {
            string strErrMsg = "";
            // Same error handling for course providers. An empty provider selection is rejected by
            // the save check.
            if (!WebUIUtil.FillDDLCourseProvider(ref DbConn, ref strErrMsg, ddlCourseProvider))
            {
                WebUtil.MsgBox.ErrPrompt(this, strErrMsg);
            }
        }
        //--------------------------------------------------------------

        #endregion

    }
}
