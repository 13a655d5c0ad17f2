/*
 * Shows and edits one employee's duty roster for a chosen date range on a mobile page. On the
 * first request InitControls sets the range to the signed-in month and FillDdlEmployee fills the
 * employee list. BindData then builds a one-row-per-day table from the calendar, shift, leave and
 * employee service calls and binds it to the grid. It then sets each row's shift list, checkbox
 * state, leave labels and weekend styling, and finally refills the batch shift list.
 * btnProcess_Click applies the batch shift to checked rows, re-reading each record from the
 * service before UpdateCalendar, and then rebinds. Much of the behaviour is switched by
 * TimeSheetToken string flags compared with "1".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Web.Controls;
using System.Data;
using System.Drawing;

namespace Lorrerex.Solution.TimeSheet.Web.m
{
    public partial class DutyRoster : MobileBasePage 
    {
        #region Events
        /// <summary>
        /// Setup runs only on the first request; postbacks keep the grid and dropdowns from view
        /// state and rebind through the event handlers.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                InitControls();
                // BindData reads ddlEmployee.SelectedValue, so the list must be filled first; with
                // no items that value is empty and BindData returns before binding anything.
                FillDdlEmployee();

                BindData();
            }
        }

        /// <summary>
        /// Rebinds with whatever range the date pickers currently hold.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        protected void btnQuery_Click(object sender, EventArgs e)
        {
            BindData();
        }

        /// <summary>
        /// Works in two passes: it checks every row first, then updates, so a failed check leaves
        /// every record unchanged rather than partly updated.
        /// </summary>
        protected void btnProcess_Click(object sender, EventArgs e)
        {
            // The flag turns false when any checked, enabled row's own shift list does not offer
            // the batch shift chosen in ddlShift.
            bool chk = true; // 如果有任何工作班不在班别下拉选单
            foreach (GridViewRow row in gvDutyRoster.Rows)
            {
                if (row.RowType == DataControlRowType.DataRow)
                {
                    var chkSelect = (CheckBox)row.FindControl("chkSelect");
                    var ddlCalendarShift = (DropDownList)row.FindControl("ddlCalendarShift");

                    if (chkSelect.Enabled && chkSelect.Checked == true)
                    {
                        var shift = ddlShift.SelectedValue.Trim();
                        if (ddlCalendarShift.Items.FindByValue(shift) == null)
                        {
                            chk = false;
                            break;
                        }
                    }
                }
            }
            // Returns without a message and without rebinding, so the grid keeps its posted state.
            if (!chk)
            {
                return;
            }
            foreach (GridViewRow row in gvDutyRoster.Rows)
            {
                if (row.RowType == DataControlRowType.DataRow)
                {
                    var hidDate = (HiddenField)row.FindControl("hidDate");
                    var hidId = (HiddenField)row.FindControl("hidId");
                    var hidWorkGroup = (HiddenField)row.FindControl("hidWorkGroup");
                    var hidShift = (HiddenField)row.FindControl("hidShift");
                    var chkSelect = (CheckBox)row.FindControl("chkSelect");

                    // Rows already on the chosen shift are skipped, so they are neither updated
                    // nor have their overtime requests cleared.
                    var isShiftDiff = false;
                    if (ddlShift.SelectedValue.Trim().Equals(hidShift.Value.Trim()) == false)
                    {
                        isShiftDiff = true;
                    }

                    // An empty hidId marks a day with no calendar record, so this handler can only
                    // change existing days, never create new ones.
                    if (!string.IsNullOrEmpty(hidId.Value.Trim()) && chkSelect.Enabled && chkSelect.Checked && isShiftDiff)
                    {
                        var empNo = ddlEmployee.SelectedValue.Trim();
                        var calendarId = hidId.Value.ToIntNull();
                        var calendarDate = DateTime.Parse(hidDate.Value).Date;

                        // 只可修改所选员工在该日期的记录
                        var calendars = Service.GetCalendar(AuthToken, calendarDate, calendarDate, empNo);
                        // The record is re-read from the service instead of trusting posted hidden
                        // values. The id must belong to the selected employee on that exact date,
                        // or the row is skipped.
                        if (calendars == null)
                        {
                            continue;
                        }
                        var record = calendars.FirstOrDefault(x => x.Id == calendarId && x.Date == calendarDate);
                        if (record == null)
                        {
                            continue;
                        }
                        // This is the same lock as editBackdate in BindData. calendarDate is
                        // midnight, so today already counts as past: at 09:00 on the 10th, the
                        // 10th is skipped and the 11th can be edited.
                        if (TimeSheetToken.CalEditBackDate != "1" && DateTime.Now >= calendarDate)
                        {
                            continue;
                        }

                        // The work group is taken from the stored record, not from the row's
                        // hidWorkGroup.
                        var workGroup = record.WorkGroup.Trim();
                        var shift = ddlShift.SelectedValue.Trim();

                        var entity = new CalendarEntity
                        {
                            Id = calendarId,
                            EmpNo = empNo,
                            WorkGroup = workGroup,
                            Shift = shift,
                        };

                        // When CalSync is "1", a work code is looked up for the work group, the
                        // new shift and the weekday.
                        if (TimeSheetToken.CalSync == "1")
                        {
                            // The weekday is the first three letters of the DayOfWeek name, which
                            // does not depend on culture, e.g. Wednesday gives "Wed".
                            var day = DateTime.Parse(hidDate.Value)
                                .DayOfWeek.ToString().Substring(0, 3);
                            
                            var shiftEntity = Service.GetShift(AuthToken, workGroup, shift, day);
                            // WorkCode is set only when the lookup returns a non-empty one;
                            // otherwise the entity keeps its default WorkCode.
                            if (!string.IsNullOrEmpty(shiftEntity.Calendar.WorkCode))
                            {
                                entity.WorkCode = shiftEntity.Calendar.WorkCode;
                            }
                        }

                        // 清除当天 OT_Req
                        if (!string.IsNullOrEmpty(TimeSheetToken.OtReq))
                        {
                            // This runs for any non-empty OtReq setting and before the update, so
                            // changing a day's shift removes that day's overtime requests for the
                            // employee.
                            var date = DateTime.Parse(hidDate.Value);
                            Service.DeleteOtReqByEmpDate(AuthToken, ddlEmployee.SelectedValue.Trim(), date);
                        }

                        // Each qualifying row is sent in its own update call.
                        Service.UpdateCalendar(AuthToken, entity);
                    }
                }
            }
            // Rebinding shows the stored shifts and recomputes which checkboxes are enabled.
            BindData();
        }
        #endregion

        #region Methods
        /// <summary>
        /// The default range is the whole signed-in month: Month "2" gives the first to the last
        /// day of February of SignInToken.Year.
        /// </summary>
        protected void InitControls()
        {
            int year = SignInToken.Year.ToInt();
            int month = SignInToken.Month.ToInt();

            DateTime firstDate = new DateTime(year, month, 1);
            DateTime startDate = firstDate;
            DateTime endDate = DateUtil.GetMonthLastDate(firstDate);

            dpStartDate.CalendarDate = startDate;
            dpEndDate.CalendarDate = endDate;

            // These hold the last accepted range, which BindData restores when a requested range
            // is too long.
            hidStartDate.Value = startDate.ToString("yyyy-MM-dd");
            hidEndDate.Value = endDate.ToString("yyyy-MM-dd");

            // The "emp" role loses the selection column and the batch shift panel, so it can only
            // view the roster.
            if (SignInToken.Role == "emp")
            {
                gvDutyRoster.Columns[0].Visible = false;
                dvShift.Visible = false;
            }
        }

        private void FillDdlEmployee()
        {
            ddlEmployee.Items.Clear();

            // Items show the name but carry EmpNo, which every service call on this page uses as
            // the employee key.
            foreach (var employee in Service.GetEmployees(AuthToken, "timesheet").OrderBy(e => e.EmpName))
            {
                var item = new ListItem { Text = employee.EmpName, Value = employee.EmpNo };
                ddlEmployee.Items.Add(item);
            }            
        }

        /// <summary>
        /// Fills the batch shift list for one work group. The leading blank item means no shift is
        /// preselected.
        /// </summary>
        private void FillDdlShift(string workGroup)
        {
            ddlShift.Items.Clear();
            ddlShift.Items.Add("");

            var entities = Service.GetDistinctShifts(AuthToken, workGroup);

            foreach (var shiftEntity in entities)
            {
                var desc = shiftEntity.ShiftDescription.Trim();
                var shift = shiftEntity.Shift.Trim();

                // Shifts with blank codes are left out. The text is the description only when
                // CalShiftDesc is "1" and the description is not empty; otherwise it is the code.
                if (!string.IsNullOrEmpty(shift))
                {
                    if (TimeSheetToken.CalShiftDesc != "1")
                    {
                        desc = shift;
                    }

                    if (string.IsNullOrEmpty(desc))
                    {
                        desc = shift;
                    }

                    ddlShift.Items.Add(new ListItem(desc, shift));
                }
            }
        }

        /// <summary>
        /// Gives day/month/year text. A value whose ToString is empty gives ""; any other value
        /// must be a boxed DateTime, or the cast throws.
        /// </summary>
        public string FormatDate(object s)
        {
            if (!string.IsNullOrEmpty(s.ToString()))
            {
                return ((DateTime)s).ToString("dd/MM/yyyy");
            }

            return "";
        }

        /// <summary>
        /// Gives the yyyy-MM-dd form, the same format this page writes to hidStartDate and
        /// hidEndDate.
        /// </summary>
        public string FormatUniversalDate(object s)
        {
            if (!string.IsNullOrEmpty(s.ToString()))
            {
                return ((DateTime)s).ToString("yyyy-MM-dd");
            }

            return "";
        }

        /// <summary>
        /// Counts days inclusively by stepping one day at a time. The 1st to the 31st gives 31,
        /// equal dates give 1, and an end before the start gives 0.
        /// </summary>
        private int GetDays(DateTime fromDate, DateTime toDate)
        {
            var s = fromDate;
            var e = toDate;
            var i = 0;
            while (s <= e)
            {
                s = s.AddDays(1);
                i++;
            }
            return i;
        }

        /// <summary>
        /// Rebuilds the grid for the selected employee and range, then adjusts each bound row and
        /// the batch shift list.
        /// </summary>
        private void BindData()
        {
            var startDate = dpStartDate.CalendarDate;
            var endDate = dpEndDate.CalendarDate;
            // The grid is hidden first, so every early return leaves nothing stale on screen.
            gvDutyRoster.Visible = false;

            // 限制最多31天
            var days = GetDays(startDate, endDate);
            // Beyond 31 days, e.g. the 1st to the 1st of the next 31-day month (32 days), the
            // pickers revert to the last accepted range and the grid stays hidden.
            if (days > 31)
            {
                dpStartDate.CalendarDate = DateTime.Parse(hidStartDate.Value);
                dpEndDate.CalendarDate = DateTime.Parse(hidEndDate.Value);
                return;
            }

            if (string.IsNullOrEmpty(ddlEmployee.SelectedValue.Trim()))
            {
                return;
            }
            
            var dt = new DataTable();
            // Only DATE is typed and non-null; the other columns hold strings, and ID holds the
            // calendar id as text.
            dt.Columns.Add(new DataColumn { ColumnName = "DATE", DataType = typeof(DateTime), AllowDBNull = false });
            dt.Columns.Add("ID");
            dt.Columns.Add("WORKGROUP");
            dt.Columns.Add("EMP_WORKGROUP");
            dt.Columns.Add("STATUS");
            dt.Columns.Add("SHIFT");
            dt.Columns.Add("SHIFT_DESC");
            dt.Columns.Add("LV");
            dt.Columns.Add("IS_FOUND");

            var currentDate = startDate;
            // Every day gets a row, including days with no calendar record; those rows keep an
            // empty ID and IS_FOUND.
            for (int i = 1; i <= days; i++)
            {
                var dateRow = dt.NewRow();
                dateRow["DATE"] = currentDate;
                dt.Rows.Add(dateRow);

                currentDate = currentDate.AddDays(1);
            }
            
            // 获取请假纪录
            var lvs = new List<LeaveEntity>();
            if (TimeSheetToken.CalShowLv == "1")
            {
                // 自动过滤已批过的假 - Applied
                var shwoLvStatus = string.IsNullOrEmpty(TimeSheetToken.CalShowLvStatus) ? "Y" : string.Empty;
                // When CalShowLvStatus is empty the service is passed "Y" as the status filter.
                // Otherwise an empty filter is passed and statuses are picked out per configured
                // entry below.
                lvs = Service.GetLeave(AuthToken, startDate, endDate,
                    ddlEmployee.SelectedValue.Trim(), shwoLvStatus).ToList();
            }
            
            // Shifts of every work group are loaded once, then used for the descriptions and each
            // row's shift list.
            var shifts = Service.GetShifts(AuthToken).ToList();
            var emps = Service.GetEmp(AuthToken, ddlEmployee.SelectedValue.Trim());
            
            var returnValue = Service.GetCalendar(AuthToken, startDate, endDate, ddlEmployee.SelectedValue.Trim());
            // A null calendar result leaves the grid hidden.
            if (returnValue == null) return;

            var entities = returnValue.ToList();
            foreach (DataRow dr in dt.Rows)
            {
                var date = DateTime.Parse(dr["DATE"].ToString());
                // reportDate is the date at midnight and is used to match calendar and leave
                // entries by exact Date.
                var reportDate = DateTime.Parse(date.ToString("yyyy-MM-dd"));

                // Both columns start with the employee's work group; with several entries, the
                // last one wins. WORKGROUP is then overwritten by the calendar record's group,
                // while EMP_WORKGROUP keeps the employee's.
                if (emps != null && emps.Any())
                {
                    // Emp 的 WorkGroup
                    foreach (var emp1 in emps)
                    {
                        dr["WORKGROUP"] = emp1.WorkGroup.ToTrim();
                        dr["EMP_WORKGROUP"] = emp1.WorkGroup.ToTrim();
                    }
                }

                var calendarEntity = entities.Find(x => x.Date == reportDate);
                if (calendarEntity != null)
                {
                    // STATUS is filled only when CalSubmitAppr is "1".
                    if (TimeSheetToken.CalSubmitAppr == "1")
                    {
                        dr["STATUS"] = calendarEntity.Status.ToTrim();
                    }
                    dr["SHIFT"] = calendarEntity.Shift.Trim();
                    // SHIFT_DESC starts as the shift code and is replaced below when descriptions
                    // are enabled.
                    dr["SHIFT_DESC"] = calendarEntity.Shift.Trim();
                    dr["WORKGROUP"] = calendarEntity.WorkGroup.Trim();
                    dr["IS_FOUND"] = "1";
                    dr["ID"] = calendarEntity.Id;
                }

                // 班别说明
                if (TimeSheetToken.CalShiftDesc == "1")
                {
                    if (shifts != null && shifts.Any())
                    {
                        // The lookup matches on the row's work group and shift code. With no
                        // match, or a blank description, the code is shown.
                        var entity = shifts.Find(x => x.WorkGroup.Trim() == dr["WORKGROUP"].ToTrim() 
                            && x.Shift == dr["SHIFT"].ToTrim());
                        if (entity == null)
                        {
                            dr["SHIFT_DESC"] = dr["SHIFT"];
                        }
                        else
                        {
                            var shiftDescription = entity.ShiftDescription.Trim();
                            if (string.IsNullOrEmpty(shiftDescription))
                            {

                                shiftDescription = dr["SHIFT"].ToString();
                            }

                            dr["SHIFT_DESC"] = shiftDescription;
                        }
                    }
                }

                // 请假
                if (TimeSheetToken.CalShowLv == "1")
                {
                    // There are two modes. With no status list, the day's first leave code is
                    // appended to SHIFT_DESC, e.g. "D (C1)". With a list, the LV column is filled
                    // instead.
                    if (string.IsNullOrEmpty(TimeSheetToken.CalShowLvStatus))
                    {
                        var lvEntity = lvs.Find(x => x.Date == reportDate);
                        if (lvEntity != null && !string.IsNullOrEmpty(lvEntity.LeaveCode))
                        {
                            dr["SHIFT_DESC"] += " (" + lvEntity.LeaveCode + ")";
                        }
                    }
                    else
                    {
                        // For each configured status the day's leave codes are joined with " + ",
                        // each with "-AmPm" when present. Example: status A with leaves C1/P and
                        // C2 gives "A:C1-P + C2".
                        foreach (var lvStatus in TimeSheetToken.CalShowLvStatus.Split(',').ToList())
                        {
                            var lvEntities = lvs.FindAll(x => x.Date == reportDate
                                && x.Status == lvStatus && !string.IsNullOrEmpty(x.LeaveCode));
                            if (lvEntities != null)
                            {
                                var lvCodes = string.Empty;
                                foreach (var lvEntity in lvEntities)
                                {
                                    var ampm = !string.IsNullOrEmpty(lvEntity.AmPm.ToTrim())
                                        ? "-" + lvEntity.AmPm.ToTrim() : string.Empty;
                                    if (string.IsNullOrEmpty(lvCodes))
                                    {
                                        lvCodes = lvEntity.LeaveCode + ampm;
                                    }
                                    else
                                    {
                                        lvCodes += " + " + lvEntity.LeaveCode + ampm;
                                    }
                                }
                                // A status with no matching leaves adds nothing. Groups from
                                // different statuses are separated by commas in LV.
                                if (!string.IsNullOrEmpty(lvCodes))
                                {
                                    if (!string.IsNullOrEmpty(dr["LV"].ToTrim()))
                                    {
                                        dr["LV"] += ",";
                                    }
                                    dr["LV"] += lvStatus + ":" + lvCodes;
                                }
                            }
                        }
                    }
                }
            }

            // Binding creates one grid row per table row, and the loop below reads them back
            // through the template's hidden fields.
            gvDutyRoster.DataSource = dt;
            gvDutyRoster.DataBind();
            gvDutyRoster.Visible = true;

            // The range is recorded as accepted only once binding has succeeded.
            hidStartDate.Value = startDate.ToString("yyyy-MM-dd");
            hidEndDate.Value = endDate.ToString("yyyy-MM-dd");

            // Select OtReq
            var otReqs = new List<OtReqEntity>();
            var otReq2s = new List<OtReq2Entity>();
            // OtReq "1" reads one request source and "2" the other. Any other non-empty value
            // loads neither, so the overtime check below finds nothing.
            if (TimeSheetToken.OtReq.Trim().Equals("1"))
            {
                otReqs = Service.GetOtReq(AuthToken, startDate, endDate, ddlEmployee.SelectedValue.Trim()).ToList();
            }
            else if (TimeSheetToken.OtReq.Trim().Equals("2"))
            {
                otReq2s = Service.GetOtReq2(AuthToken, startDate, endDate, ddlEmployee.SelectedValue.Trim()).ToList();
            }

            // FillDdlShift
            var workGroup = string.Empty;
            // The batch work group defaults to the first employee entry's group.
            if (emps != null && emps.Any())
            {
                workGroup = emps.FirstOrDefault().WorkGroup.ToTrim();
            }

            var distinctWgList = dt.AsEnumerable().Select(w => new { WorkGroup = w.Field<string>("WORKGROUP").ToTrim() }).Distinct().ToList();
           
            // When every day shares one non-empty WORKGROUP, after the calendar overlay, that
            // group is used instead; mixed groups keep the employee's.
            if (distinctWgList.Count() == 1 && !string.IsNullOrEmpty(distinctWgList.FirstOrDefault().WorkGroup))
            {
                workGroup = distinctWgList.FirstOrDefault().WorkGroup;
            }

            foreach (GridViewRow row in gvDutyRoster.Rows)
            {
                if (row.RowType == DataControlRowType.DataRow)
                {
                    var hidDate = (HiddenField)row.FindControl("hidDate");
                    var ddlCalendarShift = (DropDownList)row.FindControl("ddlCalendarShift");
                    var hidShift = (HiddenField)row.FindControl("hidShift");
                    var chkSelect = (CheckBox)row.FindControl("chkSelect");
                    var hidOtReqId = (HiddenField)row.FindControl("hidOtReqId");
                    var hidEmpWorkGroup = (HiddenField)row.FindControl("hidEmpWorkGroup");
                    var hidIsFound = (HiddenField)row.FindControl("hidIsFound");
                    var hidWorkGroup = (HiddenField)row.FindControl("hidWorkGroup");
                    var hidLeave = (HiddenField)row.FindControl("hidLeave");
       
                    if (!string.IsNullOrEmpty(hidDate.Value.Trim()))
                    {
                        var subDate = DateTime.Parse(hidDate.Value);
                        var rvWorkGroup = hidWorkGroup.Value.Trim();
                        var msWorkGroup = hidEmpWorkGroup.Value.Trim();

                        // True means the date is locked: today or earlier, unless CalEditBackDate
                        // is "1".
                        var editBackdate= TimeSheetToken.CalEditBackDate == "1" ? false :
                            DateTime.Now >= subDate ? true : false;

                        // A row can be selected only if it has a record, is not locked, and its
                        // work group is empty or equals the batch work group that ddlShift is
                        // filled from.
                        if (hidIsFound.Value.Trim() == "1" && !editBackdate)
                        {
                            if (workGroup.Equals(rvWorkGroup) || string.IsNullOrEmpty(rvWorkGroup))
                            {
                                chkSelect.Enabled = true;
                            }
                            else
                            {
                                chkSelect.Enabled = false;
                            }
                        }
                        else
                        {
                            chkSelect.Enabled = false;
                        }

                        // Each row's list gets every shift of the row's own work group once per
                        // code, with text following the CalShiftDesc rule.
                        foreach (var shiftEntity in shifts)
                        {
                            // workgroup - shift
                            if (shiftEntity.WorkGroup.Trim() == rvWorkGroup)
                            {
                                var shiftDesc = shiftEntity.ShiftDescription.Trim();
                                var shiftCode = shiftEntity.Shift.Trim();

                                if (string.IsNullOrEmpty(shiftDesc) || TimeSheetToken.CalShiftDesc != "1")
                                {
                                    shiftDesc = shiftCode;
                                }

                                if (ddlCalendarShift.Items.FindByValue(shiftCode) == null)
                                {
                                    ddlCalendarShift.Items.Add(new ListItem(shiftDesc, shiftCode));
                                }
                            }
                        }

                        // 避免出现空白的班别
                        if (ddlCalendarShift.Items.FindByValue(hidShift.Value.Trim()) == null)
                        {
                            // The stored code is added even when it is not in the list, e.g. an
                            // empty code for days with no record, so the selection below always
                            // finds an item.
                            ddlCalendarShift.Items.Add(hidShift.Value.Trim());
                        }

                        ddlCalendarShift.Items.FindByValue(hidShift.Value.Trim()).Selected = true;
                        
                        // OT_Req
                        if (!string.IsNullOrEmpty(TimeSheetToken.OtReq.Trim()))
                        {
                            if (otReqs.Count > 0)
                            {
                                var entity = otReqs.Find(x => x.Date == subDate);
                                if (entity != null)
                                {
                                    // A request without an id stores an empty string.
                                    hidOtReqId.Value = entity.Id == null ? "" : entity.Id.ToString();

                                    var status = entity.Status.Trim();

                                    if ((SignInToken.Role == "sup" || SignInToken.Role == "entry")
                                        && status != "Rejected")
                                    {
                                        chkSelect.Enabled = false;
                                    }
                                }
                            }
                            else if (otReq2s.Count > 0)
                            {
                                var entity = otReq2s.Find(x => x.Date == subDate);
                                if (entity != null)
                                {
                                    hidOtReqId.Value = entity.Id == null ? "" : entity.Id.ToString();

                                    var status = entity.Status.Trim();
                                    if (SignInToken.Role == "sup" || SignInToken.Role == "entry")
                                    {
                                        if (status != "Rejected")
                                        {
                                            chkSelect.Enabled = false;
                                        }
                                    }
                                }
                            }
                        }

                        // 请假
                        if (TimeSheetToken.CalShowLv == "1" && !string.IsNullOrEmpty(hidLeave.Value.Trim()))
                        {
                            var ctrIdx = 0;
                            // CalShowLvStatus and CalShowLvColor are parallel comma lists. ctrIdx
                            // advances for every status, matched or not, so each colour stays with
                            // its status.
                            var lvStatuses = TimeSheetToken.CalShowLvStatus.Split(',').ToList();
                            var lvColors = TimeSheetToken.CalShowLvColor.Split(',').ToArray();
                            var lvCodes = hidLeave.Value.ToTrim().Split(',').ToList();
                            foreach (var lvStatus in lvStatuses)
                            {
                                var lvCode = lvCodes.FirstOrDefault(t => t.Contains(lvStatus + ":"));
                                if (!string.IsNullOrEmpty(lvCode))
                                {
                                    var lbl = new Label();
                                    // Substring(2) removes the first two characters of the entry.
                                    // For a one-letter status, "A:C1 + C2" becomes "(C1 + C2) ".
                                    lbl.Text = "(" + lvCode.Substring(2, lvCode.Length - 2).ToTrim() + ") ";
                                    if (lvColors.Length > ctrIdx && !string.IsNullOrEmpty(lvColors[ctrIdx].ToTrim()))
                                    {
                                        lbl.BackColor = Color.FromName(lvColors[ctrIdx].ToTrim());
                                    }

                                    // Labels are appended to the third cell of the row.
                                    row.Cells[2].Controls.Add(lbl);
                                }
                                ctrIdx++;
                            }
                        }

                        // 周末日期
                        if (DateUtil.IsSunday(subDate) || DateUtil.IsSaturday(subDate))
                        {
                            // Weekend rows get weekends_color appended to each cell's existing CSS
                            // class.
                            for (int i = 0; i < row.Cells.Count; i++)
                            {
                                row.Cells[i].CssClass = (!string.IsNullOrEmpty(row.Cells[i].CssClass)
                                    ? row.Cells[i].CssClass + " weekends_color"
                                    : "weekends_color");
                            }
                        }
                    }
                }
            }

            if (!string.IsNullOrEmpty(workGroup))
            {
                // With no known work group, the batch shift list is left as it was.
                FillDdlShift(workGroup);
            }
        }
        #endregion
    }
}
