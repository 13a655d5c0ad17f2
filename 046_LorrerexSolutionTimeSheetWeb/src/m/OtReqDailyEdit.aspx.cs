/*
 * Edits one overtime request, found by id, date, employee, shift and workgroup from the request
 * keys. On first load it shows the shift hours and the stored times, then enables fields and the
 * save button by role and approval state. On save it checks that the entered times cover the whole
 * shift, fetches the entity again, and saves it only when the same role rules allow. Both cancel
 * and save return to the daily page for the same employee and date.
 */
using System;
using System.Web.UI;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.TimeSheet.Entities;

namespace Lorrerex.Solution.TimeSheet.Web.m
{
    public partial class OtReqDailyEdit : MobileBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                InitControls();
            }
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            RedirectBack();
        }

        protected void BtnSave_Click(object sender, EventArgs e)
        {
            // Both times are required before any check or save.
            if (string.IsNullOrEmpty(txtTimeIn.Value) || string.IsNullOrEmpty(txtTimeOut.Value))
            {
                lblError.Text = "Please input timein and timeout.";
                return;
            }

            // The entered period must start at or before shift start and end at or after shift
            // end, with days added for overnight cases. Example: shift 22:00–06:00, breakline
            // 06:00, entered 21:00–07:00. The shift crosses midnight, so its end becomes 30:00.
            // The entered times also cross midnight, and the breakline is not after the shift
            // start, so timeOut becomes 31:00. Since 21:00 ≤ 22:00 and 30:00 ≤ 31:00, the timing
            // is accepted.
            if (!string.IsNullOrEmpty(lblShiftIn.Text) || !string.IsNullOrEmpty(lblShiftOut.Text))
            {
                var shiftIn = lblShiftIn.Text.ToTime();
                var shiftOut = lblShiftOut.Text.ToTime();
                var timeIn = txtTimeIn.Value.ToTime();
                var timeOut = txtTimeOut.Value.ToTime();

                bool isCrossShiftDay = lblDay2Breakline.Text.ToTime() > shiftIn;
                var isCrossNightShift = shiftIn > shiftOut;
                var isCrossDay = timeIn > timeOut;
                if (isCrossNightShift)
                {
                    shiftOut = shiftOut.Add(new TimeSpan(1, 0, 0, 0));
                }
                if (isCrossDay)
                {
                    // When the breakline falls after the shift start, as with a 02:00 shift and a
                    // 06:00 breakline, the start time is moved back a day instead of moving the
                    // end forward.
                    if (isCrossShiftDay)
                        timeIn = timeIn.Add(new TimeSpan(-1, 0, 0, 0));
                    else
                        timeOut = timeOut.Add(new TimeSpan(1, 0, 0, 0));
                }

                if (timeIn > shiftIn || shiftOut > timeOut)
                {
                    lblError.Text = "Invalid timing.";
                    return;
                }
            }

            // The entity is re-fetched instead of kept from the first load. The same rules that
            // hide the save button apply here: employees cannot change a request being processed,
            // and supervisors can change it only when they are the next approver. Otherwise
            // nothing is saved and the page still redirects.
            var entity = GetOtReq();
            var role = Credential == null ? string.Empty : Credential.Role;
            var isEmployee = role == "emp" || role == "entry";
            var isSupervisor = role == "sup";
            if (entity != null
                && !(isEmployee && entity.IsProcessing)
                && !(isSupervisor && !entity.Flow.IsNextApprover(Credential.UserId)))
            {
                entity.DeductedHrs = !string.IsNullOrEmpty(txtDeduction.Text) ? txtDeduction.Text.ToDouble() : 0;
                entity.BreakHrs = !string.IsNullOrEmpty(txtBreak.Text) ? txtBreak.Text.ToDouble() : 0;
                entity.TimeIn = txtTimeIn.Value.ToTime();
                entity.TimeOut = txtTimeOut.Value.ToTime();
                // Supervisors never overwrite the employee remark, and employee roles never
                // overwrite the supervisor remark, matching the fields disabled in InitControls.
                if (!isSupervisor)
                {
                    entity.Remark = txtRemark.Text.Trim();
                }
                if (!isEmployee)
                {
                    entity.SupRemark = txtApprRemark.Text.Trim();
                }
                Service.ApplyOtReq(AuthToken, entity);
            }
            RedirectBack();
        }

        private void RedirectBack()
        {
            var empNo = RequestKeys["empno"];
            var date = RequestKeys["date"];
            var role = Credential == null ? "" : Credential.Role;
            // Sends the original date and employee back, plus the current role or an empty string
            // when there is no credential.
            var hashText = EncryptUtil.AesEncrypt("date=" + date + "&empno=" + empNo + "&role=" + role);
            Response.Redirect("OtReqDaily.aspx?" + hashText);
        }

        private void InitControls()
        {
            var entity = GetOtReq();
            if (entity == null)
            {
                return;
            }
            var shift = entity.Shift;

            lblEmpInfo.Text = entity.EmpName + "[" + entity.WorkGroup + "]";
            lblDate.Text = entity.Date.Value.ToString("dd/MM/yyyy");
            lblShiftIn.Text = shift.TimeIn.HasValue ? shift.TimeIn.Value.ToString("hh\\:mm") : string.Empty;
            lblShiftOut.Text = shift.TimeOut.HasValue ? shift.TimeOut.Value.ToString("hh\\:mm") : string.Empty;
            // The breakline shows 06:00 when the shift has none; the save check reads it back from
            // this label.
            lblDay2Breakline.Text = shift.Day2Breakline.HasValue ? shift.Day2Breakline.Value.ToString("hh\\:mm") : "06:00";
            txtTimeIn.Value = entity.TimeIn.HasValue ? entity.TimeIn.Value.ToString("hh\\:mm") : string.Empty;
            txtTimeOut.Value = entity.TimeOut.HasValue ? entity.TimeOut.Value.ToString("hh\\:mm") : string.Empty;
            // The next approver's name is appended only while the request is submitted but not yet
            // approved.
            string appr = entity.Flow.GetNextApprover() == null ? string.Empty : " [" + entity.Flow.GetNextApprover().EmpName + "]";
            lblStatus.Text = entity.Status + (!entity.IsApproved && entity.IsSubmitted ? appr : "");
            lblOTHrs.Text = entity.Total.ToString("0.00");
            txtDeduction.Text = entity.DeductedHrs != null ? entity.DeductedHrs.Value.ToString("0.00") : "0";
            txtBreak.Text = entity.BreakHrs != null ? entity.BreakHrs.Value.ToString("0.00") : "0";
            txtRemark.Text = entity.Remark.Trim();
            txtApprRemark.Text = entity.SupRemark.Trim();

            // Save is shown by default. Employee roles lose it once the request is processing,
            // supervisors lose it unless they are the next approver, and HR always keeps it.
            btnSave.Visible = true;
            if (Credential.Role == "emp" || Credential.Role == "entry")
            {
                txtApprRemark.Enabled = false;
                if (entity.IsProcessing)
                {
                    btnSave.Visible = false;
                }
            }
            else if (Credential.Role == "sup")
            {
                txtRemark.Enabled = false;
                if (!entity.Flow.IsNextApprover(Credential.UserId))
                {
                    btnSave.Visible = false;
                }
            }
            else if (Credential.Role == "hr")
            {
                btnSave.Visible = true;
            }

            // The startup script limits break and deduction to numeric keystrokes and re-masks
            // both time inputs; the old mask is removed before the new one is applied. The key
            // includes ClientID so the script is registered once per page.
            string scriptOvertimeCalendar =
                @"$(document).ready(function () {
                                $('#" + txtBreak.ClientID + @"').keypress(function(e){ FloatInputControl(this,e);});
                                $('#" + txtDeduction.ClientID + "').keypress(function(e){ FloatInputControl(this,e);});";
            scriptOvertimeCalendar += "$('#" + txtTimeIn.ClientID + "').unmask();";
            scriptOvertimeCalendar += "$('#" + txtTimeOut.ClientID + "').unmask();";
            scriptOvertimeCalendar += "$('#" + txtTimeIn.ClientID + "').mask('ht:m9');";
            scriptOvertimeCalendar += "$('#" + txtTimeOut.ClientID + "').mask('ht:m9');";
            scriptOvertimeCalendar +=
            @"});";
            Page.ClientScript.RegisterStartupScript(typeof(Page), ClientID + "timelineScript", scriptOvertimeCalendar, true);
        }

        private OtReqEntity GetOtReq()
        {
            // All five keys are passed through unchanged; the service decides how to find or build
            // the entity from them.
            var id = RequestKeys["id"];
            var empNo = RequestKeys["empno"];
            var shiftId = RequestKeys["shift"];
            var workgroup = RequestKeys["workgroup"];
            var date = RequestKeys["date"];

            return Service.GetOtReqEntity(AuthToken, id, date, empNo, shiftId, workgroup);
        }
    }
}
