/*
 * Handles three button clicks on the crew adjustment page: going back to the calendar page that
 * opened it, rebinding after a crew change, and searching. The back handler passes the original
 * date range and employee number to the weekly or daily page in the query string. The other two
 * handlers open the database connection, call BindData and then close it.
 */
#region NameSpace
using System;
using System.Data.SqlClient;

using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eCrew.Core;

using Infragistics.WebUI.UltraWebGrid;
using BasePage = Lorrerex.eSolution.eCrew.Core.BasePage;
#endregion

namespace Lorrerex.eSolution.eCrew
{
    /// <summary>
    /// Summary description for Crew Adjustment
    /// </summary>
    public partial class CrewAdjustment : BasePage
    {
        #region EventHandlers
        protected void btnBackButton_Click(object sender, System.EventArgs e)
        {
            // If call_back_page is absent, or is neither weekly nor daily, the click does nothing.
            if (Request.QueryString["call_back_page"] != null)
            {
                // The original range comes from hidden fields and is reformatted as yyyy-MM-dd, so
                // the target page always gets the same date format.
                string vCallSD = hidOriStartDate.Value.ToDateTime().ToString("yyyy-MM-dd");
                string vCallED = hidOriEndDate.Value.ToDateTime().ToString("yyyy-MM-dd");
                string vCallEmpNo = elCrew.empNo.Trim();
                string et = ExtraRedirectQuery();
                if (Request.QueryString["call_back_page"].ToString().Trim().Equals("weekly"))
                {
                    LoginSession.GoTo = "Weekly_Calendar";
                    LoginSession.Page = "Weekly Calendar";

                    // The values are URL-encoded before ExtraRedirectQuery's text is appended.
                    // Passing true ends the current response, so no code runs after the redirect.
                    Response.Redirect("WeeklyCalendar.aspx?start_date=" + Server.UrlEncode(vCallSD) + "&end_date=" + Server.UrlEncode(vCallED) + "&emp_no=" + Server.UrlEncode(vCallEmpNo) + et, true);
                }
                else if (Request.QueryString["call_back_page"].ToString().Trim().Equals("daily"))
                {
                    LoginSession.GoTo = "Daily_Schedule";
                    LoginSession.Page = "Daily Schedule";

                    Response.Redirect("DailySchedule.aspx?start_date=" + Server.UrlEncode(vCallSD) + "&end_date=" + Server.UrlEncode(vCallED) + "&emp_no=" + Server.UrlEncode(vCallEmpNo) + et, true);
                }
            }
        }

        protected void btnReBindGVByCrew_Click(object sender, System.EventArgs e)
        {
            OpenDB();
            if (!string.IsNullOrEmpty(elCrew.empShift.Trim()))
            {
                // The shift and the start date's year give a day-of-week value. Setting
                // SelectedValue to a value the list lacks throws, so the catch shows a message
                // instead.
                string dw = GetDayOfWeekByShift(ref DbConn, elCrew.empShift.Trim(), Convert.ToDateTime(wdcStartDate.Value).Year.ToString());
                try { ddlDayOfWeek.SelectedValue = dw; }
                catch { MsgBox.ErrPrompt(this, dw + " could not be found in Day Of Week Dropdownlist."); }
            }

            // The shift list is refilled before BindData runs.
            FillDDLShift();
            BindData(true, true);
            CloseDB();
        }

        protected void btnSearch_Click(object sender, System.EventArgs e)
        {
            OpenDB();
            BindData(true, true);
            CloseDB();
        }
        #endregion

    }
}
