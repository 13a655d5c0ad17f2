/*
 * Shows travel events on a calendar for a month or week range, and lets the user move between
 * months, pick a numbered week of the current year or switch to the current week. The first
 * request loads the travel settings, fills the week list and binds the current month or week.
 * Later postbacks rebind when the posting control's ID contains "chk" or "ddl", while the month
 * buttons go through NavigateMonth. Each bind asks TravelCalendarManager for a master table of
 * calendar entries and a detail table built from travel transactions, joined on Code and EventDay.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Data;
using System.Data;

namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    public class TravelCalendar : FrontEndBasePage
    {
        #region Variables
        private DateTime baseDate = DateTime.MinValue;
        /// <summary>
        /// These fields start fresh on every request; the only range kept across postbacks is the
        /// month start saved under sNavigateMonth.
        /// </summary>
        private DateTime dtStartDate = DateTime.MinValue;
        private DateTime dtEndDate = DateTime.MinValue;
        private const string sNavigateMonth = "sNavigateMonth";
        private const string VsTravelSetting = "VsTravelSetting";
        #endregion

        #region Controls
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected ucPageNavigation ucPageNavigation1;
        protected HtmlGenericControl secForm;
        protected Button btnPrevMonth;
        protected Button btnNextMonth;
        protected DropDownList ddlPeriod;
        protected CheckBox chkCurrentWeek;
        protected UpdatePanel updatepanelDiv;
        protected DataCalendar dcEntry;
        protected GridView gvTravelCal;
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                InitializeControl();

                FillDdlPeriod();
                GetDates(out dtStartDate, out dtEndDate);
                BindData(dtStartDate, dtEndDate);
            }

            // __EVENTTARGET holds the unique ID of the control whose autopostback raised the
            // request. A target containing "ddl" or "chk" rebinds here, during load and before any
            // click handler runs.
            string sControlID = Request.Form["__EVENTTARGET"] ?? string.Empty;

            if (!string.IsNullOrEmpty(sControlID) && (sControlID.Contains("chk") || sControlID.Contains("ddl")))
            {
                if (sControlID.Contains("ddl"))
                {
                    // An item's value equals its text, "count - start - end", so parts 1 and 2 are
                    // the week's start and end dates. ToDateTime receives them with their
                    // surrounding spaces.
                    string[] arrSplit = ddlPeriod.SelectedValue.Split('-');

                    dtStartDate = arrSplit[1].ToDateTime();
                    dtEndDate = arrSplit[2].ToDateTime();
                }
                else
                    GetDates(out dtStartDate, out dtEndDate);

                BindData(dtStartDate, dtEndDate);
            }
        }

        #region InitializeControl
        /// <summary>
        /// To Intitilaize the controls
        /// </summary>
        protected void InitializeControl()
        {
            OpenDB();

            // Passes the VsTravelSetting key, the same ViewState key GetEventData reads as a
            // DataTable to find the travel request code.
            GetTravelSetting(VsTravelSetting);

            CloseDB();
        }

        #endregion

        #region dcEntry_PreRender
        protected void dcEntry_PreRender(object sender, EventArgs e)
        {
            dcEntry.Attributes.Add("title", "");
        }
        #endregion

        #region FillDdlPeriod
        /// <summary>
        /// To fill drop down period
        /// </summary>
        protected void FillDdlPeriod()
        {
            // Weeks run Sunday to Saturday from the year's first Sunday, so if 1 January is a
            // Wednesday the first item covers 5 to 11 January and earlier days get no item. The
            // loop stops once a start passes 31 December, so the last week may end in the next
            // year. The week containing today is selected.
            DateTime firstDay = new DateTime(DateTime.Now.Year, 1, 1);
            DateTime endDay = firstDay.AddYears(1).AddDays(-1);
            int iCount = 1;

            DateTime startDay = firstDay;

            while (startDay.DayOfWeek != DayOfWeek.Sunday)
            {
                startDay = startDay.AddDays(1);
            }

            while(startDay <= endDay)
            {
                string sStartDay = startDay.ToShortDateString();
                string sEndDay = startDay.AddDays(6).ToShortDateString();

                ListItem item = new ListItem(iCount + " - " + sStartDay + " - " + sEndDay);

                if (startDay <= DateTime.Now.Date && startDay.AddDays(6) >= DateTime.Now.Date)
                    item.Selected = true;    

                ddlPeriod.Items.Add(item);

                startDay = startDay.AddDays(7);
                iCount++;
            }

        }
        #endregion

        #region dcEntry_ItemDataBound
        protected void dcEntry_ItemDataBound(object sender, GridViewRowEventArgs e)
        {
        }
        #endregion

        #region gvTravelCal_RowDataBound
        protected void gvTravelCal_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Only rows of a grid placed inside a DataCalendarItem are handled; a data row
                // whose RepCal repeater has no items gets its pnlEvent panel hidden.
                DataCalendarItem dcItem = (sender as GridView).NamingContainer as DataCalendarItem;

                if (dcItem != null)
                {
                    Repeater repCal = e.Row.FindControl("RepCal") as Repeater;
                    if (repCal != null && repCal.Items.Count < 1)
                    {
                        Panel pnlEvent = e.Row.FindControl("pnlEvent") as Panel;
                        if (pnlEvent != null)
                            pnlEvent.Visible = false;
                    }
                }
            }
        
        }
        #endregion
       
        #region GetDates
        /// <summary>
        /// To get the current dates during initialized load
        /// </summary>
        public void GetDates(out DateTime dtStartDate, out DateTime dtEndDate)
        {
            // The default is the whole current month: on 17 March the start is 1 March 00:00 and
            // the end 31 March 23:59:59, one second before the next month.
            dtStartDate = DateTime.Today;
            dtStartDate = dtStartDate.AddDays(1 - DateTime.Today.Day);
            dtEndDate = dtStartDate.AddMonths(1);
            dtEndDate = dtEndDate.AddSeconds(-1);

            if (chkCurrentWeek.Checked)
            {
                dtStartDate = DateTime.Today;
                // DayOfWeek counts Sunday as 0, so on a Wednesday (3) the start moves back three
                // days to Sunday. The end is the following Saturday at midnight, not at the last
                // second as in the month range.
                dtStartDate = dtStartDate.AddDays((int)DateTime.Today.DayOfWeek * (-1));
                dtEndDate = dtStartDate.AddDays(6);
            }
        }
        #endregion

        #region BindData
        protected void BindData(DateTime dtStartDate, DateTime dtEndDate)
        {
            dcEntry.RangeStartDate = dtStartDate;
            dcEntry.RangeEndDate = dtEndDate;
            dcEntry.TodaysDate = dcEntry.RangeStartDate;
            dcEntry.DataSource = GetEventData(dtStartDate, dtEndDate);
            dcEntry.DataBind();
        }  
        #endregion

        private DataSet GetEventData(DateTime dtStartDate, DateTime dtEndDate)
        {
            TravelCalendarManager tvCalendarManager = new TravelCalendarManager();

            OpenDB();

            // Without saved settings the request code stays empty and is passed on as is.
            string sTrvlReqCode = string.Empty;
            if (ViewState[VsTravelSetting] != null)
            {
                DataTable dtSetting = (DataTable)ViewState[VsTravelSetting];
                sTrvlReqCode = tvCalendarManager.GetTravelRequestCode(dtSetting);
            }

            DataTable dtMasterDs = tvCalendarManager.PopulateMasterTable(ref DbConn, dtStartDate, dtEndDate, sTrvlReqCode);
            DataTable dtDetailsDs = tvCalendarManager.PopulateChildTable();
            DataTable dtTrx = tvCalendarManager.GetTravelTrx(ref DbConn, dtStartDate, dtEndDate);
            
            // The connection is closed before ProcessTravelRecord, which is given no connection
            // and fills the detail table in place from the transactions already read.
            CloseDB();

            tvCalendarManager.ProcessTravelRecord(dtTrx, ref dtDetailsDs, dtStartDate, dtEndDate);
        
            DataSet dsEvents = new DataSet();
            dsEvents.Tables.Add(dtMasterDs);
            dsEvents.Tables.Add(dtDetailsDs);
            // The master table must be Tables[0] and the detail table Tables[1]. The relation
            // matches on both Code and EventDay, and false creates no constraints, so detail rows
            // need no matching master row.
            dsEvents.Relations.Add("InnerVal", new DataColumn[] { dsEvents.Tables[0].Columns["Code"], dsEvents.Tables[0].Columns["EventDay"] }, new DataColumn[] { dsEvents.Tables[1].Columns["Code"], dsEvents.Tables[1].Columns["EventDay"] }, false);

            return dsEvents;
        }

        #region btnPrevMonth_OnClick
        protected void btnPrevMonth_OnClick(object sender, EventArgs e)
        {
            NavigateMonth("Previous");
        }
        #endregion

        #region btnNextMonth_OnClick
        protected void btnNextMonth_OnClick(object sender, EventArgs e)
        {
            NavigateMonth("Next");
        }
        #endregion

        #region NavigateMonth
        protected void NavigateMonth(string sType)
        {
            // Clears the week checkbox, so a later rebind through GetDates yields a month range.
            chkCurrentWeek.Checked = false;

            // The first navigation moves from today, and later ones from the month start saved in
            // ViewState. Week and period postbacks do not update that value. For example, a saved
            // 1 January with Next gives 1 February to the end of February at 23:59:59.
            if (ViewState[sNavigateMonth] == null)
            {
                if (sType.EqualsIgnoreCase("Next"))
                    baseDate = DateTime.Today.AddMonths(1);
                else
                    baseDate = DateTime.Today.AddMonths(-1);

                dtStartDate = baseDate.AddDays(1 - baseDate.Day);
                dtEndDate = dtStartDate.AddMonths(1).AddSeconds(-1);
            }
            else
            {
                dtStartDate = (DateTime)ViewState[sNavigateMonth];

                if (sType.EqualsIgnoreCase("Next"))
                    baseDate = dtStartDate.AddMonths(1);
                else
                    baseDate = dtStartDate.AddMonths(-1);

                dtStartDate = baseDate.AddDays(1 - baseDate.Day);
                dtEndDate = dtStartDate.AddMonths(1).AddSeconds(-1);
            }

            ViewState[sNavigateMonth] = dtStartDate;
            BindData(dtStartDate, dtEndDate);
        }
        #endregion

    }
}
