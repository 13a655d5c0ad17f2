/*
 * Loads the chosen employee's dates and supervisors, the leave type's settings and the start
 * date's entitlement figures into the page's labels and boxes, then saves an application from
 * them. BindData fills those labels, and btnSave_Click calls it again so its checks read current
 * figures. GetAnnYearMonth serves both, mapping a date to its leave year and month. The save walks
 * the date range and keeps only working days, writes one EMPLEAVE row (insert or update) and one
 * LEAV_TRX row per day, recalculates entitlement when approved, notifies unless held, and
 * redirects. DbConn, objLeaveClass, strSQL and blnResult carry state between these steps, so their
 * order matters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using Lorrerex.DataUtil;
using Lorrerex.Misc;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eLeave
{
    /// <summary>
    /// The members of the apply page that none of its pieces holds, written from the pieces that
    /// call them: the query text and result the page load shares (strSQL, blnResult), BindData
    /// (the employee's details, the leave type's settings and the entitlement figures) and
    /// btnSave_Click (the application, its attachment and its days saved, pending or approved).
    /// </summary>
    public partial class LeaveAdd
    {
        private string strSQL;
        /// <summary>
        /// Chains the save's writes: once a write fails, the later writes are skipped and the error
        /// shown at the end.
        /// </summary>
        private bool blnResult;

        private void BindData()
        {
            // One parameter set serves all of BindData's queries; the entitlement loop adds @Year
            // and @Month to it.
            var p = new Dictionary<string, object> { { "@EmpNo", Selected_Emp }, { "@Code", ddlLeaveCode.SelectedValue } };
            DataTable dt = new DataTable();
            strSQL = "select HIRED_DATE,CONFIRM_ON_DATE,CHANGE_DATE,OLD_LVSCHEME,TERMINATION_DATE,MARITAL_STATUS,ENT_METHOD,PAY_GROUP," +
                     "SUPERVISOR_LIST,SUPERVISOR_LIST2,SUPERVISOR_LIST3,SUPERVISOR_LIST4,SUPERVISOR_LIST5 from EMPLOYEE where EMP_NO = @EmpNo";
            // On failure the error is shown and every label keeps its earlier value.
            if (!DbConn.FillTable(strSQL, false, ref dt, p)) { MsgBox.MsgPrompt(this, DbConn.ErrMsg); return; }
            Fill(dt, lblHiredDate, "HIRED_DATE", lblConfirmationDate, "CONFIRM_ON_DATE", lblChangeDate, "CHANGE_DATE", lblOldScheme, "OLD_LVSCHEME",
                 lblTerminationDate, "TERMINATION_DATE", lblMaritalStatus, "MARITAL_STATUS", lblEntMethod, "ENT_METHOD", lblPayGroup, "PAY_GROUP",
                 lblSupervisorList, "SUPERVISOR_LIST", lblSupervisorList2, "SUPERVISOR_LIST2", lblSupervisorList3, "SUPERVISOR_LIST3",
                 lblSupervisorList4, "SUPERVISOR_LIST4", lblSupervisorList5, "SUPERVISOR_LIST5");

            // When no entitlement filter is set, rows without a company code or leave scheme are
            // chosen; the filter is kept and passed to CalculateEntitlementLeaveAdd when an
            // approved application is saved.
            if (string.IsNullOrEmpty(sEntpSubSql))
                sEntpSubSql = " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) ";
            dt = new DataTable();
            int iQueryUsed = 0;
            // objLeaveClass is shared by every adpLeave call, so the fields a call reads are set
            // just before that call.
            objLeaveClass.Company = lblEntpCategory1.Text;
            objLeaveClass.LeaveScheme = lblEntpCategory2.Text;
            objLeaveClass.LeaveCode = ddlLeaveCode.SelectedValue;
            objLeaveClass.Field = " METHOD,REFFLAG,FIL,FULL_HALF,AUTOAPPR,CC_REQUIRED,HR_ALERT,ADV_ON,SUPPDOC,SUPPDOC2,PAGE,NO_ALERT,CHILD_LEAVE,SELECTED,VAR_BUDGET,MONTH_APPLICABLE,DECYTD ";
            if (!adpLeave.GetDRCode(ref DbConn, ref dt, objLeaveClass, ref iQueryUsed)) { MsgBox.MsgPrompt(this, adpLeave.ErrMsg); return; }
            Fill(dt, lblMethod, "METHOD", lblRefFlag, "REFFLAG", lblFil, "FIL", lblFullHalf, "FULL_HALF", lblAutoApproved, "AUTOAPPR",
                 lblCcRequired, "CC_REQUIRED", lblHRAlert, "HR_ALERT", lblAdvOn, "ADV_ON", lblSuppDoc, "SUPPDOC", lblSuppDoc2, "SUPPDOC2", lblPage, "PAGE", lblNoAlert, "NO_ALERT",
                 lblChildLeave, "CHILD_LEAVE", lblSelected, "SELECTED", lblVarBudget, "VAR_BUDGET", lblAdvEntLv, "MONTH_APPLICABLE", lblDecYtd, "DECYTD");
            // As on the edit page: administrators' applications are approved at once.
            if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR" || LoginSession.IsProfileAdmin == "1" || LoginSession.ELeaveAccess == "admin")
                lblAutoApproved.Text = "1";
            else if (LoginSession.IsSA == "1" && ELeaveSession.SaAutoAppr == "1" && LoginSession.ELeaveAccess == "sa")
                lblAutoApproved.Text = "1";

            // Entitlement of the leave year the start date falls in: the entitlement month, then the year's totals (month 12).
            string sYear, sMonth, sFirst, sLast;
            // An empty start date picker counts as today; a failed lookup shows its error and
            // leaves the entitlement boxes as they were.
            if (!GetAnnYearMonth(Convert.ToDateTime(wdcStartDate.Value ?? DateTime.Now), out sYear, out sMonth, out sFirst, out sLast)) return;
            objLeaveClass.LeaveCode = ddlLeaveCode.SelectedValue;
            objLeaveClass.wdcStartDate = Convert.ToDateTime(wdcStartDate.Value ?? DateTime.Now).ToString("dd/MM/yyyy");
            objLeaveClass.lblConfirmationDate = lblConfirmationDate.Text;
            objLeaveClass.lblAdvEntLv = lblAdvEntLv.Text;
            // The employee's entitlement method wins when present; otherwise the leave type's
            // DECYTD setting is passed.
            objLeaveClass.DecYtd = lblEntMethod.Text != "" ? lblEntMethod.Text : lblDecYtd.Text;
            // sMonth is passed by reference, so GetEntMonth can replace the leave-year month with
            // the month whose entitlement row is read.
            adpLeave.GetEntMonth(ref sMonth, objLeaveClass);
            // Two reads of EMP_LVTX for the same year: pass 0 reads the entitlement month, pass 1
            // reads month 12 for the year's totals; with sMonth "04" the April row fills the month
            // boxes and the December row the totals.
            for (int i = 0; i < 2; i++)
            {
                p["@Year"] = sYear;
                p["@Month"] = i == 0 ? sMonth : "12";
                dt = new DataTable();
                strSQL = "select TXTOTAL,TXBF,TXADJU,TXENTITLE,TXTAKE,TXBALANCE,TXFORFEIT from EMP_LVTX where EMPCODE = @EmpNo and LEAVE_CODE = @Code and [YEAR] = @Year and [MONTH] = @Month";
                if (!DbConn.FillTable(strSQL, false, ref dt, p)) { MsgBox.MsgPrompt(this, DbConn.ErrMsg); return; }
                // With TXBF 10, TXADJU 2 and TXFORFEIT 1, the brought-forward box shows 7. Without
                // a row every box is emptied.
                if (i == 0)
                {
                    Fill(dt, txtFullEntitle, "TXTOTAL", txtBF, "TXBF", txtAdjust, "TXADJU", txtCurrentEntitle, "TXENTITLE", txtTaken, "TXTAKE", txtBalance, "TXBALANCE");
                    // As LeaveView shows it: TXBF carries the adjustment and the forfeit, which have their own boxes.
                    if (dt.Rows.Count > 0) txtBF.Text = Convert.ToString(dt.Rows[0]["TXBF"].ToDouble() - dt.Rows[0]["TXADJU"].ToDouble() - dt.Rows[0]["TXFORFEIT"].ToDouble());
                }
                else
                    Fill(dt, txtTotalEntitle, "TXTOTAL", txtFullYear, "TXENTITLE", txtTotalTaken, "TXTAKE", txtTotalBalance, "TXBALANCE", lblDecBalance, "TXBALANCE");
            }
        }

        /// <summary>Puts each named column of the first row into the control before it (emptied when there is no row).</summary>
        private static void Fill(DataTable dt, params object[] pairs)
        {
            // pairs alternates a text control and a column name, hence the step of two; a DBNull
            // value becomes an empty string, while a column absent from the table throws.
            for (int i = 0; i < pairs.Length; i += 2)
                ((ITextControl)pairs[i]).Text = dt.Rows.Count > 0 ? dt.Rows[0][(string)pairs[i + 1]].ToString().Trim() : "";
        }

        /// <summary>
        /// Sets the objLeaveClass fields the lookup reads, then gets the leave year, month and
        /// first and last dates for dDate. On failure it shows adpLeave.ErrMsg and returns false,
        /// and callers just return.
        /// </summary>
        private bool GetAnnYearMonth(DateTime dDate, out string sYear, out string sMonth, out string sFirst, out string sLast)
        {
            objLeaveClass.lblVarBudget = lblVarBudget.Text;
            // The hired date passed on is the effective one, which depends on the old scheme and
            // the change date.
            objLeaveClass.lblHiredDate = adpLeave.GetEffectiveHiredDate(ddlLeaveCode.SelectedValue, lblOldScheme.Text, lblHiredDate.Text, lblChangeDate.Text).ToShortDateString();
            objLeaveClass.lblLeaveScheme = lblLeaveScheme.Text;
            objLeaveClass.lblChangeDate = lblChangeDate.Text;
            // Clears Page, which the save later sets for the e-mail, so the lookup never sees that
            // value.
            objLeaveClass.Page = "";
            if (adpLeave.GetAnnYearMonth(ref DbConn, ddlLeaveCode.SelectedValue, dDate.ToString("dd/MM/yyyy"), out sYear, out sMonth, out sFirst, out sLast, objLeaveClass))
                return true;
            MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
            return false;
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            OpenDB();
            // Re-reads method, auto-approval, balance and the other labels for the current leave
            // code and start date before the checks below use them.
            BindData();
            string sEmpNo = Selected_Emp, sLeaveCode = ddlLeaveCode.SelectedValue, sAmPm = ddlAMPM.SelectedValue, sYear, sMonth, sFirst, sLast, sPeriod;
            // The dates only: the start date the page opens with (today) carries the time it was opened at.
            DateTime dStart = Convert.ToDateTime(wdcStartDate.Value).Date, dEnd = Convert.ToDateTime(wdcEndDate.Value).Date;
            // A one-day application has equal dates and passes.
            if (dStart > dEnd)
            {
                MsgBox.MsgPrompt(this, "Start date must not be later than end date.");
                CloseDB();
                return;
            }

            // The working days applied for, a half day when AM or PM is chosen for one day.
            var days = new List<KeyValuePair<DateTime, double>>();
            double dSumDay = 0;
            objLeaveClass.lblID = lblID.Text;
            objLeaveClass.ddlLeaveCode = sLeaveCode;
            objLeaveClass.lblMethod = lblMethod.Text;
            objLeaveClass.lblSelected = lblSelected.Text;
            // The range includes dEnd. CheckWorkDay gives each date's day value, and dates with
            // zero or less are skipped.
            for (DateTime d = dStart; d <= dEnd; d = d.AddDays(1))
            {
                double dDay;
                if (!adpLeave.CheckWorkDay(ref DbConn, d.ToString("dd/MM/yyyy"), sEmpNo, objLeaveClass, out dDay))
                {
                    MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                    CloseDB();
                    return;
                }
                if (dDay <= 0) continue;
                // AM or PM halves only a one-day application; e.g. one date with "AM" gives a
                // single 0.5 entry. Over a range the choice is ignored.
                if (sAmPm != "" && dStart == dEnd) dDay = 0.5;
                // A true result stops the save before anything is written.
                if (CheckDupOnDiffLeave(d.ToString("dd/MM/yyyy"), lblID.Text, dDay, 0, dDay))
                {
                    CloseDB();
                    return;
                }
                days.Add(new KeyValuePair<DateTime, double>(d, dDay));
                dSumDay += dDay;
            }
            // For example, a range that covers only rest days.
            if (days.Count == 0)
            {
                MsgBox.MsgPrompt(this, "There is no working day between the dates applied for.");
                CloseDB();
                return;
            }

            if (!GetAnnYearMonth(dStart, out sYear, out sMonth, out sFirst, out sLast)) { CloseDB(); return; }
            // Skipped when negative entitlement is allowed or the balance is blank. Days still
            // pending are taken from the balance: with balance 5 and 2 pending, applying for 4 is
            // refused because 4 > 3.
            if (ELeaveSession.NegEntt != "1" && txtBalance.Text != "" &&
                dSumDay > Convert.ToDouble(txtBalance.Text) - GetNoOfDayHourInPending(sYear, sEmpNo, sLeaveCode, lblID.Text, lblMethod.Text))
            {
                MsgBox.MsgPrompt(this, "Leave applied has exceeded entitlement. Please apply No Pay Leave for exceeded leave.");
                CloseDB();
                return;
            }

            // The attached file is kept in eLeave/Upload as Certification Add keeps a certificate; EMPLEAVE.ATTACHMENT1 names it.
            string sAttach = "";
            // Without a file, sAttach stays empty, and an edit then keeps the stored ATTACHMENT1.
            if (fuFile.HasFile)
            {
                // A file the web server would run (.aspx, .config, ...) is not kept in the served Upload folder.
                string sExt = System.IO.Path.GetExtension(fuFile.FileName).Split(':')[0].TrimEnd(' ', '.').ToUpperInvariant();
                if (Array.IndexOf(new[] { ".ASPX", ".ASP", ".ASHX", ".ASMX", ".ASAX", ".ASCX", ".AXD", ".CONFIG", ".CSHTML", ".VBHTML", ".SVC", ".SOAP", ".REM", ".MASTER", ".CS", ".VB", ".SHTML", ".SHTM", ".STM", ".CER", ".PHP", ".EXE", ".DLL", ".BAT", ".CMD", ".COM" }, sExt) >= 0)
                {
                    MsgBox.MsgPrompt(this, "The file extension " + sExt.ToLowerInvariant() + " is not allowed.");
                    CloseDB();
                    return;
                }
                // The stored name is the employee, the leave code and the current time to the
                // second, plus the original extension.
                sAttach = sEmpNo + "_" + sLeaveCode + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + System.IO.Path.GetExtension(fuFile.FileName);
                // The file is written before any database row.
                fuFile.SaveAs(Server.MapPath(".") + "\\Upload\\" + sAttach);
            }

            // "F" keeps it for the details step, "Y" is approved at once, "" waits for the supervisors (its days "c").
            string sApproved = chkViewDetails.Checked ? "F" : lblAutoApproved.Text == "1" ? "Y" : "";
            // Remarks as the page reads them back: the reason picked, "Other : " and the remarks, or "(time range) " and the remarks.
            string sRemarks = txtRemarks.Value;
            // Rewritten only for the leave code the remark option is set for: option "1" uses the
            // chosen reason or "Other : " with the remarks; any other option prefixes the time
            // range.
            if (ELeaveSession.RemarkOptLvCd == sLeaveCode && ELeaveSession.RemarkOption != "" && ELeaveSession.RemarkOptMth != "")
                sRemarks = ELeaveSession.RemarkOption != "1" ? "(" + ddlTimeReason.SelectedValue + ") " + sRemarks :
                           ddlRemarkOption.SelectedValue == "Other" ? "Other : " + sRemarks : ddlRemarkOption.SelectedValue;
            // @Period and @Year both start as the start date's leave year; the day loop overwrites
            // @Year, @Month and @Period for each day.
            var p = new Dictionary<string, object> {
                { "@EmpNo", sEmpNo }, { "@Code", sLeaveCode }, { "@Period", sYear }, { "@Year", sYear }, { "@Month", sMonth },
                { "@Start", dStart.ToString("yyyy-MM-dd") }, { "@End", dEnd.ToString("yyyy-MM-dd") }, { "@Day", dSumDay }, { "@AmPm", sAmPm },
                { "@Hour", lblMethod.Text == "H" ? Convert.ToDouble(ddlHour.SelectedValue) : 0 },
                { "@Approved", sApproved }, { "@Today", DateTime.Now.ToString("yyyy-MM-dd") }, { "@Applier", LoginSession.EmpNo },
                { "@Remarks", sRemarks }, { "@Reference", ELeaveSession.HidReference == "2" ? ddlType.SelectedValue : txtReference.Value },
                { "@Mate", ddlChild.SelectedValue }, { "@Shift", ddlShift.SelectedValue }, { "@Attach", sAttach },
                { "@SuppDoc2", lblSuppDoc2.Text == "1" ? "N" : "" } };
            long iId = 0;
            // A non-empty lblID means an existing application is being edited.
            if (lblID.Text != "")
            {
                // Editing (?id=): the application itself is changed, marked modified, and its days replaced below.
                long.TryParse(lblID.Text, out iId);
                p["@Id"] = iId;
                strSQL = "update EMPLEAVE set LEAVE_CODE = @Code,PERIOD = @Period,YEAR = @Year,MONTH = @Month,START_DATE = @Start,END_DATE = @End,DAY = @Day,HOUR = @Hour," +
                         "AMPM = @AmPm,APRROVED = @Approved,APPROVED_DATE = case when @Approved = 'Y' then @Today end,SEND_DATE = @Today,MODIFIED_DATE = @Today," +
                         "REMARKS = @Remarks,REFERENCE = @Reference,SHIFT = @Shift,ATTACHMENT1 = case when @Attach = '' then ATTACHMENT1 else @Attach end where AUTOINC = @Id";
                // Its old LEAV_TRX rows are deleted only if the update succeeded, and new ones are
                // written in the day loop.
                blnResult = DbConn.ExecuteNonQuery(strSQL, false, p) && DbConn.ExecuteNonQuery("delete from LEAV_TRX where ID = @Id", false, p);
            }
            else
            {
                // Selecting from EMPLOYEE copies the employee's five supervisor codes into the
                // application; with no employee row, nothing is inserted.
                strSQL = "insert into EMPLEAVE (EMPCODE,LEAVE_CODE,PERIOD,YEAR,MONTH,START_DATE,END_DATE,DAY,HOUR,AMPM,APRROVED,APPROVED_DATE,SEND_DATE,APPLY_DATE," +
                         "APPLIER,HR_RECOMMEND,REMARKS,REFERENCE,MATE,SHIFT,ATTACHMENT1,SUPPDOC2,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,SUPERVISOR_CODE4,SUPERVISOR_CODE5) " +
                         "select @EmpNo,@Code,@Period,@Year,@Month,@Start,@End,@Day,@Hour,@AmPm,@Approved,case when @Approved = 'Y' then @Today end,@Today,@Today," +
                         "@Applier,'0',@Remarks,@Reference,@Mate,@Shift,@Attach,@SuppDoc2,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,SUPERVISOR_CODE4,SUPERVISOR_CODE5 " +
                         "from EMPLOYEE where EMP_NO = @EmpNo";
                // The new row is found as this employee's highest AUTOINC, and ID is then set to
                // it so the day rows, e-mail and redirect share one id.
                blnResult = DbConn.ExecuteNonQuery(strSQL, false, p) &&
                            DbConn.ExecuteScalar("select max(AUTOINC) from EMPLEAVE where EMPCODE = @EmpNo", false, ref iId, p);
                p["@Id"] = iId;
                blnResult = blnResult && DbConn.ExecuteNonQuery("update EMPLEAVE set ID = AUTOINC where AUTOINC = @Id", false, p);
            }
            // Year, month and period are worked out per day, so a range across a month or
            // leave-year boundary posts each day to its own period. The loop stops at the first
            // failure.
            foreach (var day in days)
            {
                if (!blnResult || !GetAnnYearMonth(day.Key, out sYear, out sMonth, out sFirst, out sLast) ||
                    !adpLeave.GetPeriod(ref DbConn, sLeaveCode, day.Key.ToString("dd/MM/yyyy"), sYear, sMonth, out sPeriod))
                    break;
                p["@Date"] = day.Key.ToString("yyyy-MM-dd");
                p["@Year"] = sYear;
                p["@Month"] = sMonth;
                p["@Period"] = sPeriod;
                p["@Day"] = day.Value;
                // Only approved applications post "Y"; pending and held ones post "c".
                p["@TrxApproved"] = sApproved == "Y" ? "Y" : "c";
                p["@Log"] = "UID=ELEAVE DT:" + DateTime.Now.ToString("yyyyMMddhhmmss");
                blnResult = DbConn.ExecuteNonQuery("insert into LEAV_TRX (EMPCODE,LEAVE_CODE,[DATE],YEAR,MONTH,PERIOD,CYCLE,C_L_TYPE,APPROVED,DAY,HOUR,AM_PM,SHIFT,HR_RECOMMEND,ID,LOG_MSG) " +
                                                   "values (@EmpNo,@Code,@Date,@Year,@Month,@Period,'E','C',@TrxApproved,@Day,@Hour,@AmPm,@Shift,'0',@Id,@Log)", false, p);
            }
            // Entitlement is recalculated only for approved applications, for the year of the last
            // day processed.
            if (!blnResult || (sApproved == "Y" && !adpLeave.CalculateEntitlementLeaveAdd(ref DbConn, sYear, sEmpNo, sLeaveCode, sEntpSubSql)))
            {
                // The database error is preferred, and adpLeave's error is shown when that is
                // empty.
                MsgBox.MsgPrompt(this, DbConn.ErrMsg != "" ? DbConn.ErrMsg : adpLeave.ErrMsg);
                CloseDB();
                return;
            }

            // A held application ("F") sends no notice; it goes on to the details page.
            if (sApproved != "F")
            {
                if (ELeaveSession.MailTemplate == "1")
                {
                    objLeaveClass.lblID = iId.ToString();
                    objLeaveClass.Action = sApproved == "Y" ? "AutoApproved" : "Pending";
                    objLeaveClass.Page = "Apply Leave";
                    objLeaveClass.APPL_PHYSICAL_PATH = Request.ServerVariables["APPL_PHYSICAL_PATH"];
                    objLeaveClass.IP = Request.ServerVariables["REMOTE_ADDR"];
                    // A failed e-mail only shows a message; the saved application stands.
                    if (!adpLeave.SendEmail(ref DbConn, objLeaveClass)) MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                }
                else NotifyWithMsg(sEmpNo, iId);
            }
            CloseDB();
            // Response.Redirect ends the response, so a held application never reaches the view
            // page below.
            if (sApproved == "F")
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/eLeave/LeaveEditDetails.aspx?id=" + iId);
            // Marks the page the user lands on, the leave view for this employee and leave code.
            LoginSession.Page = "View Leave";
            Response.Redirect("/" + PathUtil.GetSolutionName() + "/eLeave/LeaveView.aspx?emp_no=" + sEmpNo + "&leave_code=" + sLeaveCode);
        }
    }
}
