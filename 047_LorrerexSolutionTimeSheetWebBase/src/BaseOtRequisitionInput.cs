/*
 * ASP.NET Web Forms code-behind for a page that edits one or several overtime requisitions with
 * the same entered values. On first load it shows the optional hour fields allowed by the layout
 * settings, fills the shift list from active overtime shifts of the requested work group (caching
 * that table in ViewState), and loads the first matching request into the form. On save it checks
 * the inputs and that the work hours cover the shift, then applies the form values to each request
 * the user's role may edit, optionally switching shift, updating the calendar and reprocessing the
 * timesheet. It ends by calling a handler in the parent window with a JSON summary and the row
 * key. GetOtReqs supplies the requests to both load and save.
 */
namespace Lorrerex.Solution.TimeSheet.Web.Base
{
    #region Namespaces

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Globalization;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.Data;

    using Lorrerex.Misc;
    using Lorrerex.Solution.TimeSheet.Entities;
    using Lorrerex.Solution.TimeSheet.Handlers;
    using Lorrerex.Solution.TimeSheet.Items;
    using Lorrerex.Solution.TimeSheet.Managers;
    using Lorrerex.Solution.TimeSheet.Params;
    using Lorrerex.Solution.Shared.Handlers;
    using static Lorrerex.Shared.Resource;
    using CalendarHandler = Lorrerex.Solution.TimeSheet.Handlers.CalendarHandler;
    using Lorrerex.Web.Controls;

    using Lorrerex.Solution.TimeSheet.Web.Base.Core;

    #endregion

    public class BaseOtRequisitionInput : BasePage
    {
        #region Page Controls

        /// <summary>
        /// Protected fields are bound by ASP.NET to the markup controls with the same ID; the three
        /// hours boxes feed the break, deduction and break-time values of every request saved.
        /// </summary>
        protected BaseCustomTextBox txtTimeIn;
        protected BaseCustomTextBox txtTimeOut;
        protected BaseCustomTextBox txtBreakHrs;
        protected BaseCustomTextBox txtDeductionHrs;
        protected BaseCustomTextBox txtBreakTiHrs;
        protected Button BtnSave;

        protected DropDownList ddlShift;

        protected HtmlGenericControl divBreakHrs;
        protected HtmlGenericControl divDeductionHrs;
        protected HtmlGenericControl divBreakTiHrs;
        protected HtmlGenericControl divShift;

        /// <summary>
        /// Holds the shift's day-2 breakline as hh:mm text; the save check compares it with the
        /// shift start to decide whether the shift belongs to the night after midnight.
        /// </summary>
        protected Label lblDay2Breakline;

        protected Label lblError;
        protected Label lblRemark;
        protected Label lblApprRemark;

        protected TextBox txtEmployee;
        protected TextBox txtDate;
        protected TextBox txtStatus;
        /// <summary>
        /// Shift start and end are shown here and read back on save for the timing check, so they
        /// must stay in hh:mm form.
        /// </summary>
        protected TextBox txtShiftIn;
        protected TextBox txtShiftOut;
        protected TextBox txtRemark;
        protected TextBox txtApprRemark;

        #endregion

        #region Events

        /// <summary>
        /// Runs only on the first request. FillDdlShift must come before LoadValue so the request's
        /// shift can be selected in the list and the shift table is already in ViewState.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                InitControls();
                FillDdlShift();
                LoadValue();
            }
        }

        protected void ddlShift_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlShift.SelectedIndex > -1)
            {
                // Looks up the chosen code in the table that FillDdlShift cached; the table may
                // hold several rows for one code, and only the first is used.
                DataRow[] foundRows = ((DataTable)this.ViewState["dtShift"]).Select("SHIFT='" + ddlShift.SelectedValue.ToTrim() + "'");

                if (foundRows.Any())
                {
                    txtShiftIn.Text = foundRows[0]["TIMEIN"].ToTimeNull()?.ToString("hh\\:mm") ?? string.Empty;
                    txtShiftOut.Text = foundRows[0]["TIMEOUT"].ToTimeNull()?.ToString("hh\\:mm") ?? string.Empty;
                    // A shift without a day-2 breakline falls back to 06:00, the same default
                    // LoadValue uses.
                    lblDay2Breakline.Text = foundRows[0]["DAY2_BT"].ToTimeNull()?.ToString("hh\\:mm") ?? "06:00";
                }
            }
        }

        /// <summary>
        /// Validates inputs in order, stopping at the first error shown in lblError, then saves
        /// each eligible request and reports back to the parent window.
        /// </summary>
        protected void BtnSave_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtTimeIn.Text.ToTrim()))
            {
                lblError.Text = string.Format(Messages.Alert.RequireInput, "Work Hrs (Time In)");
                return;
            }

            if (string.IsNullOrEmpty(txtTimeOut.Text.ToTrim()))
            {
                lblError.Text = string.Format(Messages.Alert.RequireInput, "Work Hrs (Time Out)");
                return;
            }

            // The remark is required only while its box is enabled, so a supervisor, whose remark
            // box LoadValue disables, is not blocked by an empty employee remark; the supervisor
            // remark rule below works the same way for employees.
            if (TimeSheetToken.OtReqNeedRemark == "1")
            {
                if (txtRemark.Enabled && string.IsNullOrEmpty(txtRemark.Text.ToTrim()))
                {
                    lblError.Text = string.Format(Messages.Alert.RequireInput, "Remark");
                    return;
                }
            }

            if (TimeSheetToken.OtReqNeedSupRemark == "1")
            {
                if (txtApprRemark.Enabled && string.IsNullOrEmpty(txtApprRemark.Text.ToTrim()))
                {
                    lblError.Text = string.Format(Messages.Alert.RequireInput, "Supervisor Remark");
                    return;
                }
            }

            // The timing check is skipped only when both shift times are empty.
            if (!(string.IsNullOrEmpty(txtShiftIn.Text) && string.IsNullOrEmpty(txtShiftOut.Text)))
            {
                var shiftTimeIn = txtShiftIn.Text.ToTime();
                var shiftTimeOut = txtShiftOut.Text.ToTime();
                var workTimeIn = txtTimeIn.Text.ToTime();
                var workTimeOut = txtTimeOut.Text.ToTime();
                // Example: shift 22:00 to 06:00 with breakline 06:00; the shift crosses midnight,
                // so its end becomes 30:00. Work 21:00 to 07:00 also crosses midnight and, the
                // shift not being overnight (06:00 is not after 22:00), its end becomes 31:00;
                // 21:00 is not after 22:00 and 31:00 is not before 30:00, so it passes.
                var isOverNightShift = lblDay2Breakline.Text.ToTime() > shiftTimeIn;
                var isShiftOverMidnight = shiftTimeIn > shiftTimeOut;
                var isWorkHourOverMidnight = workTimeIn > workTimeOut;

                if (isShiftOverMidnight) shiftTimeOut = shiftTimeOut.Add(new TimeSpan(1, 0, 0, 0));

                if (isWorkHourOverMidnight)
                {
                    // For an overnight shift the work start is moved back a day instead. Example:
                    // shift 01:00 to 09:00, breakline 06:00 is after 01:00; work 23:00 to 09:00
                    // becomes minus 01:00 to 09:00, which covers the shift.
                    if (isOverNightShift) workTimeIn = workTimeIn.Add(new TimeSpan(-1, 0, 0, 0));
                    else workTimeOut = workTimeOut.Add(new TimeSpan(1, 0, 0, 0));
                }

                // Work hours must start no later than the shift start and end no earlier than the
                // shift end.
                if (workTimeIn > shiftTimeIn || workTimeOut < shiftTimeOut)
                {
                    lblError.Text = "Invalid timing.";
                    return;
                }
            }

            // The request for the current employee and date, if found, comes first in this
            // sequence.
            var otreqs = this.GetOtReqs();
            StringBuilder result = new StringBuilder();
            var count = 0;
            var firstWorkGroup = string.Empty;
            var firstShiftCode = string.Empty;

            OtReqManager otReqManager = new OtReqManager(base.Credential);
            TimeSheetManager timesheetManager = new TimeSheetManager(base.Credential);

            foreach (var otreq in otreqs)
            {
                // Employees and entry users skip requests already being processed, supervisors
                // skip those where they are not the next approver, and any other role may save
                // every request.
                if (this.SignInToken.Role == "emp" || this.SignInToken.Role == "entry")
                {
                    if (otreq.IsProcessing)
                    {
                        continue;
                    }
                }
                else if (this.SignInToken.Role == "sup")
                {
                    if (!otreq.Flow.IsNextApprover(this.SignInToken.UserId))
                    {
                        continue;
                    }
                }

                // Only eligible requests are counted; the first one fixes the work group and shift
                // code, and later ones with a different pair are left unsaved.
                count++;
                if (count == 1)
                {
                    firstWorkGroup = otreq.WorkGroup;
                    firstShiftCode = otreq.ShiftCode;
                }
                else if (firstWorkGroup != otreq.WorkGroup || firstShiftCode != otreq.ShiftCode)
                {
                    continue;
                }

                OtReqEntity otreqEntity = otreq;
                // An empty box stores null, so clearing a field clears that value on every request
                // saved.
                otreqEntity.DeductedHrs = string.IsNullOrEmpty(txtDeductionHrs.Text) ? default(double?) : txtDeductionHrs.Text.ToDouble();
                otreqEntity.BreakHrs = string.IsNullOrEmpty(txtBreakHrs.Text) ? default(double?) : txtBreakHrs.Text.ToDouble();
                otreqEntity.BreakTiHrs = string.IsNullOrEmpty(txtBreakTiHrs.Text) ? default(double?) : txtBreakTiHrs.Text.ToDouble();

                // With shift change enabled, the shift code and the attached shift details are
                // replaced from the cached row of the chosen code; with no matching row the old
                // details stay.
                if (TimeSheetToken.OtReqChangeShift == "1")
                {
                    otreqEntity.ShiftCode = ddlShift.SelectedValue.ToTrim();
                    DataRow[] foundRows = ((DataTable)this.ViewState["dtShift"]).Select("SHIFT='" + ddlShift.SelectedValue.ToTrim() + "'");

                    if (foundRows.Any())
                    {
                        otreqEntity.Shift = new ShiftItem
                        {
                            Shift = foundRows[0]["SHIFT"].ToTrim(),
                            WorkGroup = foundRows[0]["WORKGROUP"].ToTrim(),
                            TimeIn = foundRows[0]["TIMEIN"].ToTimeNull(),
                            TimeOut = foundRows[0]["TIMEOUT"].ToTimeNull(),
                            Day2Breakline = foundRows[0]["DAY2_BT"].ToTimeNull(),
                            OtStartTime = foundRows[0]["OT_START_TIME"].ToTimeNull(),
                        };
                    }
                }

                // The same times and remarks overwrite every saved request, which is how one form
                // edits many requests.
                otreqEntity.TimeIn = txtTimeIn.Text.ToTime();
                otreqEntity.TimeOut = txtTimeOut.Text.ToTime();
                otreqEntity.Remark = txtRemark.Text.Trim();
                otreqEntity.SupRemark = txtApprRemark.Text.Trim();

                // A positive return value is treated below as a successful save.
                var result2 = otReqManager.Apply(otreqEntity);

                // After a shift change, the employee's calendar for that date gets the request's
                // work group and new shift code, then that day's timesheet is reprocessed.
                if (TimeSheetToken.OtReqChangeShift == "1")
                {
                    var temp = new List<Tuple<string, DateTime, string, string>>
                    {
                        Tuple.Create(otreqEntity.EmpNo, otreqEntity.Date.Value, otreqEntity.WorkGroup, otreqEntity.ShiftCode)
                    };

                    CalendarHandler calendarHandler = new CalendarHandler(this.Credential);
                    calendarHandler.Update(temp);

                    timesheetManager.Reprocess(otreqEntity.EmpNo, otreqEntity.Date.Value, "Blank");
                }

                // Only the first request whose Apply returned a positive value is reported back;
                // later saves leave the JSON untouched. If none saved, null is passed to the parent
                // handler.
                if (string.IsNullOrEmpty(result.ToString()) && result2 > 0)
                {
                    // JSON is built by hand: text fields are JavaScript-encoded, times are hh:mm
                    // and total hours have two decimals, e.g.
                    // {"ID":"12","EMP_NO":"E1","TIMEIN":"18:00","TIMEOUT":"21:30","OTHRS":"3.50","STATUS":"..."}.
                    // TimeIn and TimeOut were set just above, so Value cannot be null here.
                    result.Append("{");
                    result.Append("\"ID\":\"").Append(otreqEntity.Id.ToString()).Append("\",");
                    result.Append("\"EMP_NO\":\"").Append(HttpUtility.JavaScriptStringEncode(otreqEntity.EmpNo.ToTrim())).Append("\",");
                    result.Append("\"TIMEIN\":\"").Append(otreqEntity.TimeIn.Value.ToString("hh\\:mm")).Append("\",");
                    result.Append("\"TIMEOUT\":\"").Append(otreqEntity.TimeOut.Value.ToString("hh\\:mm")).Append("\",");
                    result.Append("\"OTHRS\":\"").Append(otreqEntity.Total.ToString("0.00")).Append("\",");
                    result.Append("\"STATUS\":\"").Append(HttpUtility.JavaScriptStringEncode(otreqEntity.Status.ToTrim())).Append("\"");
                    result.Append("}");
                }
            }

            // The script runs even when nothing was saved, passing null together with the row key
            // so the parent can close or refresh its grid row.
            this.Page.ClientScript.RegisterStartupScript(
                typeof(Page),
                this.ClientID + "close",
                "window.parent.EditIsDoneHandler(" + (result.Length > 0 ? result.ToString() : "null") + "," + ToScriptValue(RequestKeys["row"]) + ");",
                true);
        }

        #endregion

        #region Method

        /// <summary>
        /// Turns the row key into a script literal: an integer such as " 7" becomes the bare number
        /// 7, anything else a quoted, JavaScript-encoded string, and null becomes an empty string
        /// "".
        /// </summary>
        private static string ToScriptValue(string value)
        {
            int number;
            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                return number.ToString(CultureInfo.InvariantCulture);
            }

            return "\"" + HttpUtility.JavaScriptStringEncode(value ?? string.Empty) + "\"";
        }

        /// <summary>
        /// Reads layout rows for the overtime request screen and the user's role; each RowFilter
        /// replaces the previous one on the same view. An hours section is only made visible here,
        /// so without a visible layout row it keeps its markup setting, and remark labels take the
        /// first row's DISPLAY_NAME.
        /// </summary>
        private void InitControls()
        {
            var layouts = new LayoutHandler(this.Credential).Get("", "", "", "otreq", this.SignInToken.Role).DefaultView;

            layouts.RowFilter = "FIELD_NAME = 'BK_HRS' AND VISIBLE = '1'";
            if (layouts.Count > 0)
            {
                divBreakHrs.Visible = true;
            }

            layouts.RowFilter = "FIELD_NAME = 'DED_HRS' AND VISIBLE = '1'";
            if (layouts.Count > 0)
            {
                divDeductionHrs.Visible = true;
            }

            layouts.RowFilter = "FIELD_NAME = 'BK_TI_HRS' AND VISIBLE = '1'";
            if (layouts.Count > 0)
            {
                divBreakTiHrs.Visible = true;
            }

            layouts.RowFilter = "FIELD_NAME = 'REMARK'";
            if (layouts.Count > 0)
            {
                lblRemark.Text = layouts[0]["DISPLAY_NAME"].ToTrim();
            }

            layouts.RowFilter = "FIELD_NAME = 'SUP_REMARK'";
            if (layouts.Count > 0)
            {
                lblApprRemark.Text = layouts[0]["DISPLAY_NAME"].ToTrim();
            }

            // The shift list is shown only when shift change is enabled, matching the save rule.
            if (TimeSheetToken.OtReqChangeShift == "1")
            {
                divShift.Visible = true;
            }
        }

        /// <summary>
        /// Fills the form from the first request GetOtReqs returns and sets which boxes and the
        /// save button the user's role may use.
        /// </summary>
        private void LoadValue()
        {
            var items = this.GetOtReqs();

            if (items == null)
            {
                return;
            }

            // When no request matches, the form is left as it is.
            var otreq = items.FirstOrDefault();

            if (otreq == null)
            {
                return;
            }
            var shift = otreq.Shift;

            txtEmployee.Text = otreq.EmpName + " [" + otreq.EmpNo + "] [" + otreq.WorkGroup + "]";
            txtDate.Text = otreq.Date?.ToString("dd/MM/yyyy") ?? string.Empty;

            // Shift items use the code as both text and value, so matching by text finds the
            // request's shift.
            if (ddlShift.Items.FindByText(otreq.ShiftCode) != null)
            {
                ddlShift.Items.FindByText(otreq.ShiftCode).Selected = true;
            }

            // Shift times come from the request's own shift, not from the list row, until the user
            // picks another shift.
            txtShiftIn.Text = shift.TimeIn?.ToString("hh\\:mm") ?? string.Empty;
            txtShiftOut.Text = shift.TimeOut?.ToString("hh\\:mm") ?? string.Empty;
            lblDay2Breakline.Text = shift.Day2Breakline?.ToString("hh\\:mm") ?? "06:00";

            txtTimeIn.Text = otreq.TimeIn?.ToString("hh\\:mm") ?? string.Empty;
            txtTimeOut.Text = otreq.TimeOut?.ToString("hh\\:mm") ?? string.Empty;
            // The next approver's name is appended in brackets only while the request is submitted
            // but not yet approved.
            string nextLevel = otreq.Flow.GetNextApprover() == null ? string.Empty : " [" + otreq.Flow.GetNextApprover().EmpName + "]";
            txtStatus.Text = otreq.Status + (!otreq.IsApproved && otreq.IsSubmitted ? nextLevel : "");
            txtBreakHrs.Text = otreq.BreakHrs.HasValue ? otreq.BreakHrs.Value.ToString("0.00") : string.Empty;
            txtDeductionHrs.Text = otreq.DeductedHrs.HasValue ? otreq.DeductedHrs.Value.ToString("0.00") : string.Empty;
            txtBreakTiHrs.Text = otreq.BreakTiHrs.HasValue ? otreq.BreakTiHrs.Value.ToString("0.00") : string.Empty;
            txtRemark.Text = otreq.Remark.Trim();
            txtApprRemark.Text = otreq.SupRemark.Trim();

            // These role rules mirror the filter in BtnSave_Click; hr explicitly enables saving.
            if (this.SignInToken.Role == "emp" || this.SignInToken.Role == "entry")
            {
                txtApprRemark.Enabled = false;

                if (otreq.IsProcessing)
                {
                    BtnSave.Enabled = false;
                }
            }
            else if (this.SignInToken.Role == "sup")
            {
                txtRemark.Enabled = false;

                if (!otreq.Flow.IsNextApprover(this.SignInToken.UserId))
                {
                    BtnSave.Enabled = false;
                }
            }
            else if (this.SignInToken.Role == "hr")
            {
                BtnSave.Enabled = true;
            }
        }

        /// <summary>
        /// Builds the set of requests to edit from the query keys. The comma-separated "selected"
        /// list of empno:date entries is used only when copying is enabled; otherwise only the
        /// single employee and date are queried.
        /// </summary>
        private IEnumerable<OtReqEntity> GetOtReqs()
        {
            var ids = RequestKeys["ids"].ToIntNull();
            var empNo = RequestKeys["empno"];
            var shift = Uri.UnescapeDataString(RequestKeys["shift"]);
            var workGroup = Uri.UnescapeDataString(RequestKeys["workgroup"]);
            var date = RequestKeys["date"];
            var selected = TimeSheetToken.OtReqCopy == "1" ? Uri.UnescapeDataString(RequestKeys["selected"]) : string.Empty;

            var empCount = 0;
            var empNos = new List<string>();
            var dates = new List<DateTime>();

            if (!string.IsNullOrEmpty(selected))
            {
                empNos.AddRange(selected.Split(',').Select(t => t.Trim()));

                var match = false;
                var currentEmpNo = string.Empty;

                // empCount counts runs of the same employee, not distinct ones: A:d1,A:d2,B:d1
                // gives 2, while A:d1,B:d1,A:d2 gives 3.
                foreach (var s in empNos)
                {
                    var data = s.Split(':');

                    if (currentEmpNo != data.ElementAt(0).ToTrim())
                    {
                        currentEmpNo = data.ElementAt(0).ToTrim();
                        empCount++;
                    }

                    dates.Add(data.ElementAt(1).ToDateTime());

                    if (data.ElementAt(0).ToTrim() == empNo)
                    {
                        if (data.ElementAt(1).ToDate() == date.ToDate())
                        {
                            match = true;
                        }
                    }
                }

                // The current employee and date are appended when absent, so they are always
                // queried; empCount rises only if the last listed employee differs.
                if (!match)
                {
                    if (currentEmpNo != empNo.ToTrim())
                    {
                        empCount++;
                    }

                    dates.Add(date.ToDateTime());
                    empNos.Add(string.Format("{0}:{1}", empNo, date));
                }
            }

            var otreqs = new List<OtReqEntity>();
            OtReqManager manager = new OtReqManager(this.Credential);

            // With more than one employee each entry gets its own query for that employee and
            // date; otherwise one query uses the collected dates, or the single date when there
            // are none.
            if (empCount > 1)
            {
                foreach (var s in empNos)
                {
                    var data = s.Split(':');

                    QueryItem query = new QueryItem()
                    {
                        Id = ids,
                        StartDate = data.ElementAt(1).ToDateTime(),
                        EndDate = data.ElementAt(1).ToDateTime(),
                        Employees = data.ElementAt(0).ToTrim(),
                        Shift = shift,
                        WorkGroup = workGroup
                    };

                    otreqs.AddRange(manager.GetEntities(query));
                }
            }
            else
            {
                QueryItem query = new QueryItem()
                {
                    Id = ids,
                    StartDate = dates.Count > 0 ? null : date.ToDate(),
                    EndDate = dates.Count > 0 ? null : date.ToDate(),
                    Dates = dates,
                    Employees = empNo,
                    Shift = shift,
                    WorkGroup = workGroup
                };

                otreqs = manager.GetEntities(query).ToList();
            }

            // Moves the current employee and date's request to the front so LoadValue and the save
            // loop start from it; the break is needed because changing the list would make the
            // next foreach step throw.
            foreach (var otreq in otreqs)
            {
                if (otreq.EmpNo == empNo)
                {
                    if (otreq.Date == date.ToDate())
                    {
                        otreqs.Remove(otreq);
                        otreqs.Insert(0, otreq);
                        break;
                    }
                }
            }

            // Keeps only requests of the requested work group and shift.
            return otreqs.Where(r => r.WorkGroup == workGroup && r.ShiftCode == shift);
        }

        /// <summary>
        /// Loads active overtime shifts of the requested work group and stores the table in
        /// ViewState for the shift-change handler and save on later postbacks.
        /// </summary>
        private void FillDdlShift()
        {
            var param = new ShiftParam
            {
                Field = ShiftParam.Fields.All,
                Column = { CustomField = "ID, WORKGROUP, SHIFT, WDAY, SHIFT_DESC, TIMEIN, TIMEOUT, DAY2_BT, OT_START_TIME" },
                Query =
                {
                    WorkGroup = Uri.UnescapeDataString(RequestKeys["workgroup"]),
                    IsOtReq = true,
                    IsActive = true
                },
                OrderBy = ShiftParam.OrderBys.WorkGroup,
            };

            var dtShift = new ShiftManager(this.Credential).GetShifts(param);

            this.ViewState["dtShift"] = dtShift;

            foreach (DataRow workRow in dtShift.Rows)
            {
                // Codes starting with $ or % are left out of the list, and a code appearing in
                // several rows is added once.
                if (!(workRow["SHIFT"].ToTrim().StartsWith("$") || workRow["SHIFT"].ToTrim().StartsWith("%")) &&
                    ddlShift.Items.FindByValue(workRow["SHIFT"].ToTrim()) == null)
                {
                    ddlShift.Items.Add(new ListItem(workRow["SHIFT"].ToTrim(), workRow["SHIFT"].ToTrim()));
                }
            }
        }

        #endregion
    }
}
