/*
 * Lists employee calendar rows for a date range and lets the user edit each row's work group and
 * shift. Page_Init configures the shared ddlGrouping selector and the employee search before any
 * load. On the first request Page_Load fills the date pickers and binds the grid. On later
 * postbacks it rebinds only when the grouping or the employee lookup changed, and btnQuery_Click
 * handles explicit queries. BindData turns the picker text and SelectedEmployees into a
 * CalendarParam for CalendarHandler. btnSave_Click walks the bound grid and sends one
 * CalendarManager.Update per editable row.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.WebControls.Expressions;

using Lorrerex.Solution.Shared.Tokens;

using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Web.Misc;
using Lorrerex.Solution.Web.Base.Core;
using Lorrerex.Solution.TimeSheet.Params;
using CalendarParam = Lorrerex.Solution.TimeSheet.Params.CalendarParam;
using Lorrerex.Shared.Entities;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Interfaces;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Reports;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Setup
{
    public class BaseEmpCalendar : Lorrerex.Solution.TimeSheet.Web.Base.Core.BasePage
    {

        /// <summary>
        /// The picker text is written by InitControls in dd/MM/yyyy form and parsed back by
        /// BindData, so the two must agree on the format.
        /// </summary>
        protected BaseUiDatePicker dpStartDate;
        protected BaseUiDatePicker dpEndDate;
        protected GridView gvEmployeeCalendar;

        #region "Event"

        protected void Page_Init(object sender, EventArgs e)
        {
            ddlGrouping.ModuleToken = TimeSheetToken;
            ddlGrouping.FlowType = "timesheet";
            ddlGrouping.MapFieldGroupingSetting = Handler.GetGrouping("empCalendar");
            ddlGrouping.EmpCodeCategory = "WGP";

            // This runs after ddlGrouping is configured and uses the same "empCalendar" key that
            // the grouping map was read with.
            GetEmpSearch(ddlGrouping, "empCalendar", true);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The pickers must be filled before BindData, because BindData builds its date range
            // from their text.
            if (!Page.IsPostBack)
            {
                InitControls();
                BindData();
            }
            else
            {
                // A grouping change rebinds the employee lookup first, so the grid rebind below
                // sees the new employee list.
                if (ddlGrouping.IsPostBackGrouping())
                {
                    ddlGrouping.BindEmpLookUp();
                }

                if (ddlGrouping.IsPostBackGrouping() || ddlGrouping.IsPostBackEmpLookUp())
                {
                    BindData();
                }
            }
        }

        protected void btnQuery_Click(object sender, EventArgs e)
        {
            BindData();
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            CalendarManager milsManager = new CalendarManager(Credential);

            // Each row becomes a CalendarEntity keyed by the hidId value and is updated on its
            // own.
            foreach (GridViewRow dr  in gvEmployeeCalendar.Rows)
            {
                if(dr.RowType == DataControlRowType.DataRow)
                {
                    HiddenField hidId = (HiddenField) dr.FindControl("hidId");
                    TextBox txtWorkGroup = (TextBox) dr.FindControl("txtWorkGroup");
                    TextBox txtShift = (TextBox) dr.FindControl("txtShift");
                    // Rows that lack either text box are skipped and never reach Update.
                    if(txtWorkGroup != null && txtShift != null)
                    {
                        Lorrerex.Solution.TimeSheet.Entities.CalendarEntity entity = new Lorrerex.Solution.TimeSheet.Entities.CalendarEntity
                                                    {
                                                        Id = hidId.Value.ToInt(),
                                                        WorkGroup = txtWorkGroup.Text,
                                                        Shift = txtShift.Text
                                                    };

                        milsManager.Update(entity);
                    }
                }
            }
            MsgBox.Prompt(this, "Record has been updated.");
        }
        protected void gvEmployeeCalendar_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            TextBox txtWorkGroup = (TextBox) e.Row.FindControl("txtWorkGroup");
            TextBox txtShift = (TextBox) e.Row.FindControl("txtShift");
            
            // Cell 2 is read as the row's date, but it is converted only inside the check below,
            // so rows without the text boxes are never parsed.
            String strDate = e.Row.Cells[2].Text.Trim();

            if (txtWorkGroup != null && txtShift != null)
            {
                DateTime date = Convert.ToDateTime(strDate);
                // DayOfWeek runs from Sunday = 0, so a Wednesday indexes DayNames[3]. In an
                // English culture that gives "Wednesday", and cell 3 then shows "Wed".
                string week = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.DayNames[(int)date.DayOfWeek];
                e.Row.Cells[3].Text = week.Substring(0, 3);
                txtWorkGroup.Text = txtWorkGroup.Text.Trim();
                txtWorkGroup.Text = txtWorkGroup.Text.Trim();
                txtShift.Text = txtShift.Text.Trim();
            }
        }
        #endregion

        #region "Method"
        /// <summary>
        /// Dates are chosen in rising precedence: the sign-in year and month, then DateFrom and
        /// DateTo, then the StartDate and EndDate request keys. For sign-in month 2 in a leap year
        /// with nothing else set, the range is the 1st to the 29th of that month.
        /// </summary>
        private void InitControls()
        {
            int year = SignInToken.Year.ToInt();
            int month = SignInToken.Month.ToInt();
            
            // new DateTime throws if the sign-in month falls outside 1 to 12.
            DateTime firstDate = new DateTime(year, month, 1);

            DateTime startDate = DateFrom ?? firstDate;
            DateTime endDate = DateTo ?? DateUtil.GetMonthLastDate(firstDate);

            if (!string.IsNullOrEmpty(RequestKeys["StartDate"]))
            {
                startDate = RequestKeys["StartDate"].ToDateTime();
            }

            if (!string.IsNullOrEmpty(RequestKeys["EndDate"]))
            {
                endDate = RequestKeys["EndDate"].ToDateTime();
            }

            dpStartDate.Text = startDate.ToString("dd/MM/yyyy");
            dpEndDate.Text = endDate.ToString("dd/MM/yyyy");
        }

        private void BindData()
        {
            // If a picker's text cannot be parsed, today's date is used for that bound.
            // string.Split on an empty SelectedEmployees gives a list holding one empty entry, not
            // an empty list.
            CalendarParam param = new CalendarParam
                                      {
                                          Query =
                                              {
                                                  GreaterEqualDate = dpStartDate.Text.ToDateTimeNull() ?? DateTime.Now.Date,
                                                  LesserEqualDate = dpEndDate.Text.ToDateTimeNull() ?? DateTime.Now.Date,
                                                  InEmpNo = SelectedEmployees.Split(',').ToList()
                                              },
                                          OrderBy = CalendarParam.OrderBys.EmpNloDate
                                      };
            // The grid binds straight to the returned table, and gvEmployeeCalendar_RowDataBound
            // then fills in the weekday for each row.
            DataTable dataTable = new Lorrerex.Solution.TimeSheet.Handlers.CalendarHandler(Credential).Get(param);
            gvEmployeeCalendar.DataSource = dataTable;
            gvEmployeeCalendar.DataBind();
        }
        #endregion
    }
}
