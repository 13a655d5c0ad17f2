/*
 * Handles the cancel button of the leave view page, both for whole leave applications and for
 * single days within them. The handler opens one database connection and walks the grid's
 * top-level rows. For each ticked application or ticked day row, GetCancelFlag and the leave-code
 * AUTOAPPR setting decide between rolling the approval back to a lower level and cancelling
 * outright. Ticked days are first moved into a copy of their application, so both paths then act
 * on that copy while the original is shrunk or deleted. The connection, the objLeaveClass
 * parameter carrier and the strMsg text are shared by every row, and objLeaveClass is refilled
 * right before each adapter call that takes it. The grid is rebound and the connection closed at
 * the end, while each failure closes the connection and leaves at once.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using Lorrerex.WebUtil;
using Infragistics.WebUI.UltraWebGrid;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.DataUtil;
using Lorrerex.Engine.Leave;
using TemplatedColumn = Infragistics.WebUI.UltraWebGrid.TemplatedColumn;

namespace Lorrerex.eSolution.eLeave
{
    public partial class LeaveView : ELeaveBasePage
    {
        #region Button Event

        /// <summary>
        /// Cancels the selected leave. A ticked parent row cancels the whole application. Ticked
        /// child rows cancel only those days: they are split off into a new EMPLEAVE record, and
        /// that record is then cancelled. Each statement that fails shows the database error,
        /// closes the connection and stops processing, so rows later in the grid are not touched.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // A reason is required only when the CancelReason setting is on and the reason row is
            // shown. Whitespace-only input counts as empty.
            if (ELeaveSession.CancelReason == "1" && (trReason.Visible) && txtReason.Text.ToTrim() == "")
            {                
                // The connection has not been opened yet at this point, so this return needs no
                // CloseDB, unlike every return further down.
                MsgBox.MsgPrompt(this, "Please enter the reason for cancellation!");
                return;
            }
            // The connection stays open for the whole loop. Every early return below calls
            // CloseDB, so a new return path needs one as well.
            OpenDB();
            // strMsg is passed by ref to GetCancelFlag for every processed row, parent or child,
            // so its text can build up over the whole loop and is shown in one prompt after it.
            string strMsg = string.Empty;
            // A string flag rather than a bool: it is set to "" for every band-0 row and becomes
            // "true" only for a ticked checkbox, so a parent left unticked falls through to the
            // child-row branch.
            string isSelected = string.Empty;
            // Holds the AUTOINC of the record split off from a parent for its ticked days.
            // ExecuteScalar fills it by ref, and the post-loop steps use it as the key for every
            // update on the new record.
            string strAutoInc = string.Empty;         

            // GetCancelFlag sets these flags by ref. blnChk12 gates the whole cancellation,
            // blnChk3 selects the roll-back path, and blnChk4 and blnChk5 allow full cancellation
            // alongside AUTOAPPR. They are reset for each selected row so one row's result cannot
            // leak into the next.
            bool blnChk3 = false;
            bool blnChk4 = false;
            bool blnChk5 = false;
            bool blnChk12 = true;
            // Holds the result of the latest statement only. Every statement tests it straight
            // after running, so no value is carried from one step to the next.
            var bSuccess = false;
            // Counts ticked parent and child rows together. It stays 0 only when nothing at all
            // was ticked, which triggers the prompt at the end.
            int ichkSelect = 0;

            // One buffer reused for every statement in the handler. Each assignment replaces the
            // whole text, so a statement never inherits a fragment from the one before.
            string strSQL = "";

            #region parent loop
            // The loop index i serves three purposes: it picks the grid row, it indexes the band-0
            // checkbox list, and it bounds the sum that locates this row's children in the band-1
            // checkbox list.
            for (int i = 0; i < UltraWebGrid1.Rows.Count; i++)
            {
                // Only band-0 rows, the applications, are walked here. Their day rows in band 1
                // are reached through Rows[i].Rows.
                if (UltraWebGrid1.Rows[i].Band.Index == 0)
                {
                    // The template column's CellItems are indexed in step with the band-0 rows, so
                    // index i finds row i's checkbox.
                    TemplatedColumn tcl = (TemplatedColumn)UltraWebGrid1.Columns.FromKey("colSelect");
                    // The cast expects the template column to hold CellItem objects. Any other
                    // item type makes the cast fail, which throws and ends the request before any
                    // statement for this row is sent.
                    CellItem cellItem = (CellItem)tcl.CellItems[i];
                    // The as-cast gives null when no control named chkSelect exists or it is not a
                    // CheckBox. The next test then treats the row as unticked, so it goes to the
                    // child-row branch.
                    CheckBox chkSel = cellItem.FindControl("chkSelect") as CheckBox;

                    // Reset for every row so that a tick on an earlier parent cannot mark this one
                    // as selected.
                    isSelected = "";

                    if (chkSel != null && chkSel.Checked == true)
                        isSelected = "true";

                    // Ticked parents take this branch even when they have ticked children as well.
                    // The else-if below is then skipped, so child ticks under a ticked parent are
                    // ignored.
                    if (isSelected == "true")
                    {
                        // Counted before any check, so a ticked row that is later refused still
                        // counts and prevents the "Please select" prompt at the end.
                        ichkSelect++;
                        blnChk3 = false;
                        blnChk4 = false;
                        blnChk5 = false;
                        blnChk12 = true;

                        // Starts false, so a status that matches none of the tests below never
                        // reaches GetCancelFlag and ends in the approved-only message.
                        bool bProceed = false;
                        // This lowercase strAutoinc is the parent key used only for the
                        // double-process check. It is separate from the outer strAutoInc, which
                        // holds the split-off record.
                        string strAutoinc = "";
                        string strHRRecommend = "";
                        string strCancel = "";
                        string strApprove = "";
                        // Each cell is read only when its Text is neither null nor empty. A blank
                        // cell leaves its variable as "", and that "" is what
                        // CheckToAvoidDoubleProcess compares.
                        if (!String.IsNullOrEmpty(UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text)) strAutoinc = UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text.ToTrim();
                        if (!String.IsNullOrEmpty(UltraWebGrid1.Rows[i].Cells.FromKey("HR_RECOMMEND").Text)) strHRRecommend = UltraWebGrid1.Rows[i].Cells.FromKey("HR_RECOMMEND").Text.ToTrim();
                        if (!String.IsNullOrEmpty(UltraWebGrid1.Rows[i].Cells.FromKey("CANCEL_FLAG").Text)) strCancel = UltraWebGrid1.Rows[i].Cells.FromKey("CANCEL_FLAG").Text.ToTrim();
                        // "_APRROVED_" is a separate column from "APRROVED". This handler reads
                        // the display status from "APRROVED" for every decision below and passes
                        // only "_APRROVED_" to the double-process check.
                        if (!String.IsNullOrEmpty(UltraWebGrid1.Rows[i].Cells.FromKey("_APRROVED_").Text)) strApprove = UltraWebGrid1.Rows[i].Cells.FromKey("_APRROVED_").Text.ToTrim();

                        // AUTOINC is put unquoted into every statement below, so it must parse as
                        // an integer before anything runs.
                        if (!IsRowId(UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text))
                        {
                            // Processing stops at the first invalid key. Nothing in this handler
                            // reverts statements already run for earlier rows, so those rows stay
                            // cancelled or rolled back.
                            MsgBox.MsgPrompt(this, "Invalid leave record.");
                            CloseDB();
                            return;
                        }

                        // Compares the grid's HR_RECOMMEND, CANCEL_FLAG and hidden approval values
                        // with the stored record. This refuses a record that changed after the
                        // page was rendered, for example one processed in another session.
                        if (!this.adpLeave.CheckToAvoidDoubleProcess(ref DbConn, strAutoinc, strHRRecommend, strCancel, strApprove))
                        {
                            // The adapter's own ErrMsg is shown here rather than DbConn.ErrMsg,
                            // since the refusal comes from the comparison and not from a failed
                            // statement.
                            MsgBox.MsgPrompt(this, this.adpLeave.ErrMsg);
                            CloseDB();
                            return;
                        }

                        // Partly approved states can be cancelled only when CancelPreAppr is "1".
                        // "Approved" always proceeds. Any other status leaves bProceed false and
                        // shows the approved-only message.
                        if ((UltraWebGrid1.Rows[i].Cells.FromKey("APRROVED").Text.ToTrim() == "Recommended") || (UltraWebGrid1.Rows[i].Cells.FromKey("APRROVED").Text.ToTrim() == "Verified") || (UltraWebGrid1.Rows[i].Cells.FromKey("APRROVED").Text.ToTrim() == "Endorsed") || (UltraWebGrid1.Rows[i].Cells.FromKey("APRROVED").Text.ToTrim() == "Finalized"))
                        {
                            // Status tests use exact, case-sensitive matches on the trimmed text.
                            // Example: "Verified" with CancelPreAppr "0" leaves bProceed false,
                            // and the row ends with "Cancellation is for approved leave only."
                            if (ELeaveSession.CancelPreAppr == "1")
                                bProceed = true;
                            else
                                bProceed = false;
                        }
                        else if (UltraWebGrid1.Rows[i].Cells.FromKey("APRROVED").Text.ToTrim() == "Approved")
                            bProceed = true;

                        // Only rows that passed the status rule reach GetCancelFlag, so a refused
                        // status never adds anything to strMsg.
                        if (bProceed)
                        {
                            // The application's START_DATE is passed as both the from and the to
                            // date. The flags therefore depend on the first day only.
                            this.GetCancelFlag(UltraWebGrid1.Rows[i], UltraWebGrid1.Rows[i].Cells.FromKey("START_DATE").Text.ToDateTime(), UltraWebGrid1.Rows[i].Cells.FromKey("START_DATE").Text.ToDateTime(), ref blnChk3, ref blnChk4, ref blnChk5, ref blnChk12, ref strMsg);

                            // When blnChk12 comes back false, nothing is written for this row and
                            // no prompt is raised here. Any explanation is whatever GetCancelFlag
                            // placed in strMsg.
                            if (blnChk12)
                            {
                                // blnChk3 means roll back one approval level instead of cancelling
                                // outright. The record stays approved ('Y') and a lower level is
                                // written to HR_RECOMMEND.
                                if (blnChk3)
                                {
                                    // Reset before the roll-back statements so that the outcome of
                                    // an earlier row is not read as this row's.
                                    bSuccess = false;
                                    // Filled only after the slot clearing, just before the final
                                    // EMPLEAVE update that appends it.
                                    string cond = "";
                                    // Called with the grid row before any roll-back statement is
                                    // sent for it.
                                    this.GetCancelUpdSup(UltraWebGrid1.Rows[i]);

                                    // Each partial status clears the supervisor and STIN slots
                                    // above the level it had reached. "Recommended" clears slots 2
                                    // to 5 and "Finalized" clears only slot 5. The WHERE on
                                    // CANNUID also updates records linked to this AUTOINC.
                                    if (UltraWebGrid1.Rows[i].Cells.FromKey("APRROVED").Text.ToTrim() == "Recommended")
                                    {
                                        // HR_RECOMMEND '0' written here is replaced later by the
                                        // computed level, so the final value comes from level.
                                        // MODIFIED_DATE takes only the date part of the server
                                        // clock in yyyy-MM-dd form.
                                        strSQL = "update EMPLEAVE set HR_RECOMMEND = '0', "
                                            + "SUPERVISOR_CODE2 = '', "
                                            + "SUPERVISOR_CODE3 = '', "
                                            + "SUPERVISOR_CODE4 = '', "
                                            + "SUPERVISOR_CODE5 = '', "
                                            + "STIN2 = '', "
                                            + "STIN3 = '', "
                                            + "STIN4 = '', "
                                            + "STIN5 = ''"
                                            + ",MODIFIED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "'"
                                            + " where AUTOINC = " + UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text.ToTrim()
                                            + " or CANNUID = " + UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text.ToTrim();
                                        // The false argument is passed to every ExecuteNonQuery
                                        // and ExecuteScalar call in this handler. On failure the
                                        // text in DbConn.ErrMsg is what the user sees.
                                        bSuccess = DbConn.ExecuteNonQuery(strSQL, false);

                                        if (!bSuccess)
                                        {
                                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                            CloseDB();
                                            return;
                                        }
                                    }
                                    else if (UltraWebGrid1.Rows[i].Cells.FromKey("APRROVED").Text.ToTrim() == "Verified")
                                    {
                                        // "Verified" keeps SUPERVISOR_CODE, SUPERVISOR_CODE2, STIN
                                        // and STIN2 and clears the slots from 3 up.
                                        strSQL = "update EMPLEAVE set HR_RECOMMEND = '0', "
                                            + "SUPERVISOR_CODE3 = '', "
                                            + "SUPERVISOR_CODE4 = '', "
                                            + "SUPERVISOR_CODE5 = '', "
                                            + "STIN3 = '', "
                                            + "STIN4 = '', "
                                            + "STIN5 = ''"
                                            + ",MODIFIED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "'"
                                            + " where AUTOINC = " + UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text.ToTrim()
                                            + " or CANNUID = " + UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text.ToTrim();
                                        bSuccess = DbConn.ExecuteNonQuery(strSQL, false);

                                        if (!bSuccess)
                                        {
                                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                            CloseDB();
                                            return;
                                        }
                                    }
                                    else if (UltraWebGrid1.Rows[i].Cells.FromKey("APRROVED").Text.ToTrim() == "Endorsed")
                                    {
                                        // "Endorsed" keeps the first three supervisor and STIN
                                        // slots and clears slots 4 and 5.
                                        strSQL = "update EMPLEAVE set HR_RECOMMEND = '0', "
                                            + "SUPERVISOR_CODE4 = '', "
                                            + "SUPERVISOR_CODE5 = '', "
                                            + "STIN4 = '', "
                                            + "STIN5 = ''"
                                            + ",MODIFIED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "'"
                                            + " where AUTOINC = " + UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text.ToTrim()
                                            + " or CANNUID = " + UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text.ToTrim();
                                        bSuccess = DbConn.ExecuteNonQuery(strSQL, false);

                                        if (!bSuccess)
                                        {
                                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                            CloseDB();
                                            return;
                                        }
                                    }
                                    else if (UltraWebGrid1.Rows[i].Cells.FromKey("APRROVED").Text.ToTrim() == "Finalized")
                                    {
                                        // "Finalized" keeps slots 1 to 4 and clears only the fifth
                                        // supervisor and STIN pair.
                                        strSQL = "update EMPLEAVE set HR_RECOMMEND = '0', "
                                            + "SUPERVISOR_CODE5 = '', "
                                            + "STIN5 = ''"
                                            + ",MODIFIED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "'"
                                            + " where AUTOINC = " + UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text.ToTrim()
                                            + " or CANNUID = " + UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text.ToTrim();
                                        bSuccess = DbConn.ExecuteNonQuery(strSQL, false);

                                        if (!bSuccess)
                                        {
                                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                            CloseDB();
                                            return;
                                        }
                                    }

                                    // With Cancel1stLvl on, slots 2 to 5 are cleared whatever the
                                    // status, on top of the status-specific clearing above.
                                    if (ELeaveSession.Cancel1stLvl == "1")
                                    {
                                        // An "Approved" row that reaches roll-back matches none of
                                        // the four status blocks above. For such a row this block,
                                        // when enabled, is the only slot clearing it gets.
                                        strSQL = "update EMPLEAVE set SUPERVISOR_CODE2 = '', "
                                        + "SUPERVISOR_CODE3 = '', "
                                        + "SUPERVISOR_CODE4 = '', "
                                        + "SUPERVISOR_CODE5 = '', "
                                        + "STIN2 = '', "
                                        + "STIN3 = '', "
                                        + "STIN4 = '', "
                                        + "STIN5 = ''"
                                        + ",MODIFIED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "'"
                                        + " where AUTOINC = " + UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text.ToTrim()
                                        + " or CANNUID = " + UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text.ToTrim();
                                        // Runs after the status-specific clearing. For a
                                        // "Recommended" row it clears the same slots a second
                                        // time, with no further change.
                                        bSuccess = DbConn.ExecuteNonQuery(strSQL, false);

                                        if (!bSuccess)
                                        {
                                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                            CloseDB();
                                            return;
                                        }
                                    }

                                    // Cleared again before use. A blank or hidden reason leaves
                                    // REMARKS out of the update, so the stored remark is kept.
                                    cond = "";
                                    // The reason is written only when the reason row is visible
                                    // and not blank. Single quotes are doubled to fit the SQL
                                    // literal.
                                    if (trReason.Visible && txtReason.Text.ToTrim() != "")
                                        cond = " ,REMARKS = '" + txtReason.Text.ToTrim().Replace("'", "''") + "'";

                                    // "0" means no approval level is kept. With AdvCheckSupCncl
                                    // on, the level becomes the slot held by the current user
                                    // (directly or through EmpSupGrp), but only when the slot
                                    // above it is filled. Example: SUPERVISOR_CODE2 set and the
                                    // user is SUPERVISOR_CODE gives level "1". A user at slot 4
                                    // with slot 5 set gives "4".
                                    string level = "0";
                                    // The grid cells, not the database, supply the slots tested
                                    // here. Tests run from the highest slot down and the first
                                    // match wins. Example: the user is SUPERVISOR_CODE3, slot 4 is
                                    // filled and slot 5 is empty. The first test fails on the
                                    // empty slot 5, the second passes, and level becomes "3". A
                                    // user who matches no slot keeps "0".
                                    if (ELeaveSession.AdvCheckSupCncl == "1")
                                    {
                                        if (UltraWebGrid1.Rows[i].Cells.FromKey("SUPERVISOR_CODE5").Text.ToTrim() != "" && (UltraWebGrid1.Rows[i].Cells.FromKey("SUPERVISOR_CODE4").Text.ToTrim() == LoginSession.EmpNo || Str.Contains(LoginSession.EmpSupGrp, UltraWebGrid1.Rows[i].Cells.FromKey("SUPERVISOR_CODE4").Text.ToTrim(), ',')))
                                            level = "4";
                                        else if (UltraWebGrid1.Rows[i].Cells.FromKey("SUPERVISOR_CODE4").Text.ToTrim() != "" && (UltraWebGrid1.Rows[i].Cells.FromKey("SUPERVISOR_CODE3").Text.ToTrim() == LoginSession.EmpNo || Str.Contains(LoginSession.EmpSupGrp, UltraWebGrid1.Rows[i].Cells.FromKey("SUPERVISOR_CODE3").Text.ToTrim(), ',')))
                                            level = "3";
                                        else if (UltraWebGrid1.Rows[i].Cells.FromKey("SUPERVISOR_CODE3").Text.ToTrim() != "" && (UltraWebGrid1.Rows[i].Cells.FromKey("SUPERVISOR_CODE2").Text.ToTrim() == LoginSession.EmpNo || Str.Contains(LoginSession.EmpSupGrp, UltraWebGrid1.Rows[i].Cells.FromKey("SUPERVISOR_CODE2").Text.ToTrim(), ',')))
                                            level = "2";
                                        else if (UltraWebGrid1.Rows[i].Cells.FromKey("SUPERVISOR_CODE2").Text.ToTrim() != "" && (UltraWebGrid1.Rows[i].Cells.FromKey("SUPERVISOR_CODE").Text.ToTrim() == LoginSession.EmpNo || Str.Contains(LoginSession.EmpSupGrp, UltraWebGrid1.Rows[i].Cells.FromKey("SUPERVISOR_CODE").Text.ToTrim(), ',')))
                                            level = "1";
                                    }

                                    // Returns the record to approved with the computed level and
                                    // CANCEL_FLAG '0'. The detail rows must carry the same level,
                                    // which the next statement writes.
                                    strSQL = "update EMPLEAVE set APRROVED = 'Y', CANCEL_FLAG = '0', HR_RECOMMEND = '" + level + "'" + cond + ",MODIFIED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "'" + " where AUTOINC = " + UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text.ToTrim() + " or CANNUID = " + UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text.ToTrim();

                                    // A failure here leaves the slot clearing above already
                                    // written, because each statement runs on its own.
                                    bSuccess = DbConn.ExecuteNonQuery(strSQL, false);
                                    if (!bSuccess)
                                    {
                                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                        CloseDB();
                                        return;
                                    }

                                    // LEAV_TRX rows are keyed by ID, which equals the
                                    // application's AUTOINC. The raw cell text is used untrimmed
                                    // here, and IsRowId accepts surrounding whitespace, so spaces
                                    // can appear in the statement text.
                                    strSQL = "update LEAV_TRX set HR_RECOMMEND = '" + level + "',LOG_MSG='UID=ELEAVE DT:" + System.DateTime.Now.ToString("yyyyMMddhhmmss") + "' where ID" 
                                        + " = " + UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text 
                                        + " or CANNUID = " + UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text;
                                    bSuccess = DbConn.ExecuteNonQuery(strSQL, false);
                                    if (!bSuccess)
                                    {
                                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                        CloseDB();
                                        return;
                                    }

                                    // Maps the kept level to the status word used in the e-mail.
                                    // Level "0", or AdvCheckSupCncl off, gives "Cancelled".
                                    string leaveComplete = "";
                                    // Example: level "2" with AdvCheckSupCncl on gives "Verified".
                                    // Level "0" gives "Cancelled" even though the record has just
                                    // been set back to approved.
                                    if (ELeaveSession.AdvCheckSupCncl == "1")
                                    {
                                        if (level == "1")
                                            leaveComplete = "Recommended";
                                        else if (level == "2")
                                            leaveComplete = "Verified";
                                        else if (level == "3")
                                            leaveComplete = "Endorsed";
                                        else if (level == "4")
                                            leaveComplete = "Finalized";
                                        else
                                            leaveComplete = "Cancelled";
                                    }
                                    else
                                        leaveComplete = "Cancelled";

                                    // With MailTemplate on, the adapter builds the mail from
                                    // objLeaveClass. Otherwise NotifyWithEMail is used. A mail
                                    // failure is shown but does not stop processing, because the
                                    // database changes are already done.
                                    if (ELeaveSession.MailTemplate == "1")
                                    {
                                        // objLeaveClass is not recreated in this handler. Only the
                                        // properties assigned here are refreshed, so the others
                                        // keep whatever an earlier row or adapter call left in
                                        // them.
                                        objLeaveClass.lblID = UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text.ToTrim();
                                        objLeaveClass.Action = leaveComplete;
                                        objLeaveClass.Page = "View Leave";
                                        // Both values come from the request's server variables:
                                        // the application's physical path and the client's remote
                                        // address.
                                        objLeaveClass.APPL_PHYSICAL_PATH = this.Request.ServerVariables["APPL_PHYSICAL_PATH"];
                                        objLeaveClass.IP = this.Request.ServerVariables["REMOTE_ADDR"];
                                        // Cancel stays false on the roll-back path. It is set true
                                        // only in the full-cancellation mail of a whole
                                        // application.
                                        objLeaveClass.Cancel = false;
                                        objLeaveClass.Withdraw = false;

                                        // The leave's ID for the template mail is the trimmed
                                        // AUTOINC just stored in lblID. A false return only raises
                                        // a prompt and the loop goes on.
                                        if (!this.adpLeave.SendEmail(ref DbConn, objLeaveClass))
                                        {
                                            MsgBox.MsgPrompt(this, this.adpLeave.ErrMsg);
                                        }
                                    }
                                    else
                                        NotifyWithEMail(UltraWebGrid1.Rows[i].Cells.FromKey("EMPCODE").Text.ToTrim(), leaveComplete, UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text.ToTrim(), false);
                                }
                                else
                                {
                                    // Full cancellation path. AUTOAPPR is read from the leave-code
                                    // setup and stays "" when no row comes back.
                                    string AUTOAPPR = "";
                                    // Filled by GetVarBudget and then overwritten by the out
                                    // parameter of GetAnnYearMonth, so the value passed in
                                    // lblVarBudget is the GetVarBudget one.
                                    string strBdgtCode = "";
                                    // eDate, month and year are out targets of GetAnnYearMonth.
                                    // Only eDate is used afterwards, for the recalculation and the
                                    // ROLvCode OIL call.
                                    string eDate = "";
                                    string month = "";
                                    string year = "";

                                    // A new table for each row, so the AUTOAPPR value of an
                                    // earlier leave code cannot carry over.
                                    DataTable dt = new DataTable();
                                    int iRecordCount = 0;
                                    // The lookup is scoped by the two enterprise category labels
                                    // and the row's LEAVE_CODE, which is passed untrimmed.
                                    objLeaveClass.Company = lblEntpCategory1.Text;
                                    objLeaveClass.LeaveScheme = lblEntpCategory2.Text;
                                    objLeaveClass.LeaveCode = UltraWebGrid1.Rows[i].Cells.FromKey("LEAVE_CODE").Text;
                                    // Field names the column that GetDRCode returns. The spaces
                                    // around it are part of the value, while the read below uses
                                    // the plain column name.
                                    objLeaveClass.Field = " AUTOAPPR ";
                                    // A lookup failure stops everything, before any statement is
                                    // run for this row.
                                    if (!this.adpLeave.GetDRCode(ref DbConn, ref dt, objLeaveClass, ref iRecordCount))
                                    {
                                        MsgBox.MsgPrompt(this, this.adpLeave.ErrMsg);
                                        CloseDB();
                                        return;
                                    }
                                    // An empty result leaves AUTOAPPR as "", so full cancellation
                                    // then depends on blnChk4 or blnChk5 alone.
                                    if (dt.Rows.Count > 0)
                                    {
                                        DataRow dtrow = dt.Rows[0];
                                        // A DBNull value gives "" through ToString, which counts
                                        // as not auto-approved.
                                        AUTOAPPR = dtrow["AUTOAPPR"].ToString().Trim();
                                    }

                                    // Full cancellation needs the leave code to be auto-approved
                                    // or GetCancelFlag to set blnChk4 or blnChk5. Otherwise the
                                    // record is treated as entered from the backend and refused.
                                    if (AUTOAPPR == "1" | blnChk4 | blnChk5)
                                    {
                                        // UndelAutoLv "1" blocks cancelling approved leave
                                        // altogether. Nothing is changed and the next selected row
                                        // is processed.
                                        if (ELeaveSession.UndelAutoLv == "1")
                                        {
                                            // No CloseDB or return here: the loop goes on to the
                                            // next grid row with the connection still open.
                                            MsgBox.MsgPrompt(this, "Cancellation of approved leave is denied.");
                                        }
                                        else
                                        {
                                            // The backup must be copied before the LEAV_TRX rows
                                            // are flagged or deleted below. Otherwise there is
                                            // nothing left to copy.
                                            if (ELeaveSession.StoreLvTrxBak == "1")
                                            {
                                                // The column list is fixed on both sides, so
                                                // LEAV_TRX columns outside it are not copied into
                                                // the backup.
                                                strSQL = "INSERT INTO LEAV_TRX_BAK(LEAVE_CODE,EMPCODE,DATE,YEAR,MONTH,PERIOD,CYCLE,DAY,HOUR,APPROVED,C_L_TYPE,ID,HR_RECOMMEND,AM_PM,LOG_MSG) SELECT LEAVE_CODE,EMPCODE,DATE,YEAR,MONTH,PERIOD,CYCLE,DAY,HOUR,APPROVED,C_L_TYPE,ID,HR_RECOMMEND,AM_PM,LOG_MSG FROM LEAV_TRX"
                                                    + " WHERE ID=" + UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text + " or CANNUID = " + UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text;
                                                // this.DbConn and DbConn name the same member. The
                                                // mixed spelling does not change which connection
                                                // runs the statement.
                                                bSuccess = this.DbConn.ExecuteNonQuery(strSQL, false);
                                                if (!bSuccess)
                                                {
                                                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                                    CloseDB();
                                                    return;
                                                }
                                                // Marks the backup copy as cancelled ('Z') and
                                                // clears EXPORTDATE, so the copy reads as not yet
                                                // exported.
                                                strSQL = "update LEAV_TRX_BAK set APPROVED = 'Z'"
                                                    + ",EXPORTDATE=null"
                                                    + ",LOG_MSG='UID=ELEAVE DT:" + System.DateTime.Now.ToString("yyyyMMddhhmmss") + "'"
                                                    + " where ID=" + UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text + " or CANNUID = " + UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text;
                                                // Touches every backup row with this ID or CANNUID,
                                                // including rows copied for the same key on earlier
                                                // cancellations.
                                                bSuccess = this.DbConn.ExecuteNonQuery(strSQL, false);
                                                if (!bSuccess)
                                                {
                                                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                                    CloseDB();
                                                    return;
                                                }
                                            }

                                            // Action "3" is the cancel code in the leave log. The
                                            // log is written before the detail rows are removed.
                                            if (ELeaveSession.LeaveLog == "1")
                                            {
                                                // lblID takes the untrimmed AUTOINC text here. The
                                                // child-row path passes strAutoInc, the key of the
                                                // split-off record.
                                                objLeaveClass.lblID = UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text;
                                                // The log entry is tied to the page name "Leave
                                                // View" and the button name btnCancel, along with
                                                // the client address.
                                                objLeaveClass.Action = "3";
                                                objLeaveClass.IP = this.Request.ServerVariables["REMOTE_ADDR"];
                                                objLeaveClass.Page = "Leave View";
                                                objLeaveClass.Button = "btnCancel";

                                                // Action was set to "3" just above, so this test
                                                // always passes here.
                                                if (objLeaveClass.Action != "false")
                                                {
                                                    // A log failure stops processing after the backup
                                                    // copy has been written but before LEAV_TRX or
                                                    // EMPLEAVE is changed for this row.
                                                    if (!this.adpLeave.SaveLeaveLog(ref DbConn, objLeaveClass))
                                                    {
                                                        MsgBox.MsgPrompt(this, this.adpLeave.ErrMsg);
                                                        CloseDB();
                                                        return;
                                                    }
                                                }
                                            }

                                            // KeepDetails "1" keeps the day rows flagged 'Z'
                                            // instead of deleting them.
                                            if (ELeaveSession.KeepDetails == "1")
                                            {
                                                // KeepDetails keeps LEAV_TRX rows flagged 'Z', so
                                                // they stay available alongside the backup table.
                                                strSQL = "update LEAV_TRX set APPROVED='Z' where ID = " + UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text + " or CANNUID = " + UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text;
                                            }
                                            else
                                            {
                                                strSQL = "delete from LEAV_TRX where ID = " + UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text + " or CANNUID = " + UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text;
                                            }

                                            // The detail change comes before the EMPLEAVE update,
                                            // so a failure here leaves the application record in
                                            // its approved state.
                                            bSuccess = this.DbConn.ExecuteNonQuery(strSQL, false);
                                            if (!bSuccess)
                                            {
                                                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                                CloseDB();
                                                return;
                                            }

                                            // Starts empty and is extended with +=, so at most the
                                            // one REMARKS clause is appended.
                                            string cond = "";
                                            if (trReason.Visible && txtReason.Text.ToTrim() != "")
                                                cond += " ,REMARKS = '" + txtReason.Text.ToTrim().Replace("'", "''") + "'";

                                            // SEND_WHO records the cancelling user. A null EmpNo
                                            // becomes an empty string. APPROVED_DATE is reset to
                                            // today for the cancellation.
                                            strSQL = "update EMPLEAVE set APRROVED = 'Z', CANCEL_FLAG='', SEND_WHO = '" + (LoginSession.EmpNo ?? "").Replace("'", "''")
                                                + "', APPROVED_DATE = '" + System.DateTime.Now.ToString("yyyy-MM-dd")
                                                + "',MODIFIED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd")
                                                + "' " + cond + " where AUTOINC = " + UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text.ToTrim() + " or CANNUID = " + UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text.ToTrim();
                                            // CANCEL_FLAG is set to '' here, while the roll-back
                                            // path sets '0'. APPROVED_DATE takes today's date in
                                            // yyyy-MM-dd form.
                                            bSuccess = DbConn.ExecuteNonQuery(strSQL, false);
                                            if (!bSuccess)
                                            {
                                                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                                CloseDB();
                                                return;
                                            }

                                            // The balance must be recalculated after the detail
                                            // rows are gone, so that the cancelled days no longer
                                            // count. GetAnnYearMonth supplies eDate, the date the
                                            // recalculation works from.
                                            strBdgtCode = GetVarBudget(UltraWebGrid1.Rows[i].Cells.FromKey("LEAVE_CODE").Text.ToTrim());

                                            // The adapter reads the budget code, effective hire
                                            // date, scheme and change date from objLeaveClass
                                            // during GetAnnYearMonth.
                                            objLeaveClass.lblVarBudget = strBdgtCode;
                                            // The effective hire date is chosen from the old
                                            // scheme, hire date and change date labels for this
                                            // leave code. It is then stored as a short date string
                                            // in the current culture's format.
                                            objLeaveClass.lblHiredDate = this.adpLeave.GetEffectiveHiredDate(UltraWebGrid1.Rows[i].Cells.FromKey("LEAVE_CODE").Text.ToTrim(), this.lblOldScheme.Text, this.lblHiredDate.Text, this.lblChangeDate.Text).ToShortDateString();
                                            objLeaveClass.lblLeaveScheme = lblLeaveScheme.Text;
                                            objLeaveClass.lblChangeDate = lblChangeDate.Text;
                                            objLeaveClass.Page = "LeaveView";
                                            // The application's START_DATE text is passed, so
                                            // eDate is derived from the first day of the leave.
                                            if (!this.adpLeave.GetAnnYearMonth(ref DbConn,
                                                UltraWebGrid1.Rows[i].Cells.FromKey("LEAVE_CODE").Text.ToTrim(),
                                                UltraWebGrid1.Rows[i].Cells.FromKey("START_DATE").Text.ToTrim(),
                                                out eDate, out month, out year, out strBdgtCode, objLeaveClass))
                                            {
                                                MsgBox.MsgPrompt(this, this.adpLeave.ErrMsg);
                                                CloseDB();
                                                return;
                                            }
                                            // When SetEntpLvl is set, the adapter recalculates.
                                            // Otherwise the page's own CalculateEntitlement does.
                                            if (ELeaveSession.SetEntpLvl != "")
                                                this.adpLeave.LeaveRecalculation(ref DbConn, UltraWebGrid1.Rows[i].Cells.FromKey("EMPCODE").Text.ToTrim(), UltraWebGrid1.Rows[i].Cells.FromKey("LEAVE_CODE").Text.ToTrim(), eDate);
                                            else
                                                CalculateEntitlement(UltraWebGrid1.Rows[i].Cells.FromKey("LEAVE_CODE").Text.ToTrim(), UltraWebGrid1.Rows[i].Cells.FromKey("EMPCODE").Text.ToTrim(), eDate);

                                            // Cancelling the ROLvCode leave recalculates the first
                                            // code in OILLvCode. Cancelling a code listed in
                                            // OILLvCode recalculates that code.
                                            if (ELeaveSession.OILLvCode != "" && ELeaveSession.ROLvCode != "" && UltraWebGrid1.Rows[i].Cells.FromKey("LEAVE_CODE").Text.ToTrim() == ELeaveSession.ROLvCode)
                                            {
                                                // GetItemBySplit takes item 0 of the comma-separated
                                                // list. Example: OILLvCode "X,Y" recalculates X.
                                                objLeaveClass.ddlLeaveCode = Str.GetItemBySplit(ELeaveSession.OILLvCode, ',', 0);
                                                objLeaveClass.ROLvCode = ELeaveSession.ROLvCode;
                                                objLeaveClass.lblMethod = lblMethod.Text;
                                                objLeaveClass.lblTerminationDate = lblTerminationDate.Text;
                                                // This branch passes eDate, while the listed-code
                                                // branch below passes LoginSession.Year as the date
                                                // argument.
                                                if (!this.adpLeave.CalculateOIL(ref DbConn, UltraWebGrid1.Rows[i].Cells.FromKey("EMPCODE").Text.ToTrim(), eDate, objLeaveClass))
                                                {
                                                    MsgBox.MsgPrompt(this, this.adpLeave.ErrMsg);
                                                    CloseDB();
                                                    return;
                                                }
                                            }
                                            else if (ELeaveSession.OILLvCode != "" && Str.Contains(ELeaveSession.OILLvCode, UltraWebGrid1.Rows[i].Cells.FromKey("LEAVE_CODE").Text.ToTrim(), ','))
                                            {
                                                // Entries are compared untrimmed, so "A, B" matches
                                                // " B" and not "B". Only blank entries are skipped.
                                                string[] aCalcOIL = ELeaveSession.OILLvCode.Split(',');
                                                // The loop does not stop at a match, so a code
                                                // listed twice in OILLvCode runs CalculateOIL twice.
                                                for (int intCalcOIL = 0; intCalcOIL < aCalcOIL.Length; intCalcOIL++)
                                                {
                                                    // Skips entries that are empty after trimming, for
                                                    // example the one produced by a trailing comma.
                                                    if (aCalcOIL[intCalcOIL].Trim() != "")
                                                    {
                                                        // An exact, case-sensitive comparison against the
                                                        // untrimmed list entry.
                                                        if (aCalcOIL[intCalcOIL] == UltraWebGrid1.Rows[i].Cells.FromKey("LEAVE_CODE").Text.ToTrim())
                                                        {
                                                            objLeaveClass.ddlLeaveCode = UltraWebGrid1.Rows[i].Cells.FromKey("LEAVE_CODE").Text.ToTrim();
                                                            objLeaveClass.ROLvCode = ELeaveSession.ROLvCode;
                                                            objLeaveClass.lblMethod = lblMethod.Text;
                                                            objLeaveClass.lblTerminationDate = lblTerminationDate.Text;

                                                            // The year of the login session is passed here, not
                                                            // the eDate found by GetAnnYearMonth.
                                                            if (!this.adpLeave.CalculateOIL(ref DbConn, UltraWebGrid1.Rows[i].Cells.FromKey("EMPCODE").Text.ToTrim(), LoginSession.Year, objLeaveClass))
                                                            {
                                                                MsgBox.MsgPrompt(this, this.adpLeave.ErrMsg);
                                                                CloseDB();
                                                                return;
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            // & binds tighter than ||, so this reads (MailByAdm
                                            // "1" and blnChk5) or MailOnLvCncl "1".
                                            if (ELeaveSession.MailByAdm == "1" & blnChk5 || ELeaveSession.MailOnLvCncl == "1")
                                            {
                                                // Mail is sent only after the database changes,
                                                // recalculation and OIL updates for this row have
                                                // succeeded.
                                                if (ELeaveSession.MailTemplate == "1")
                                                {
                                                    objLeaveClass.lblID = UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text.ToTrim();
                                                    // Action "Approved" together with Cancel true marks
                                                    // the mail as the cancellation of approved leave.
                                                    objLeaveClass.Action = "Approved";
                                                    objLeaveClass.Page = "View Leave";
                                                    objLeaveClass.APPL_PHYSICAL_PATH = this.Request.ServerVariables["APPL_PHYSICAL_PATH"];
                                                    objLeaveClass.IP = this.Request.ServerVariables["REMOTE_ADDR"];
                                                    // Cancel = true tells the template mail that this is
                                                    // a cancellation of approved leave, with Action
                                                    // "Approved".
                                                    objLeaveClass.Cancel = true;
                                                    objLeaveClass.Withdraw = false;

                                                    // A send failure only prompts. The record stays
                                                    // cancelled and the loop carries on.
                                                    if (!this.adpLeave.SendEmail(ref DbConn, objLeaveClass))
                                                    {
                                                        MsgBox.MsgPrompt(this, this.adpLeave.ErrMsg);
                                                    }
                                                }
                                                else
                                                    NotifyWithEMail(UltraWebGrid1.Rows[i].Cells.FromKey("EMPCODE").Text.ToTrim(), "Approved", UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text.ToTrim(), true);
                                            }
                                        }
                                    }
                                    else
                                        MsgBox.MsgPrompt(this, "Cancellation of approved leave is denied because the record(s) is input from backend program.");
                                }
                            }
                        }
                        else
                            MsgBox.MsgPrompt(this, "Cancellation is for approved leave only.");
                    }
                    else if (UltraWebGrid1.Rows[i].HasChildRows)
                    {
                        // flag is set when any child row of this parent is ticked. It triggers the
                        // finishing steps after the child loop. flag1 plays the role that bProceed
                        // plays for parent rows.
                        bool flag = false;
                        // Reassigned on every ticked child from the parent's status, so all
                        // children of one parent give the same answer.
                        bool flag1 = false;
                        // Reset for each parent so that no result from the previous parent's
                        // statements is read here.
                        bSuccess = false;
                        strSQL = "";
                        // Built only after the child loop, from the totals and date span of the
                        // ticked days.
                        string cond = "";
                        // level stays "0" for roll-back, becomes "1" to "4" through
                        // AdvCheckSupCncl, or "99" once any child row takes the full cancellation
                        // path. "99" decides the branch taken after the loop.
                        string level = "0";
                        // These keep the values of the most recent ticked child, together with the
                        // parent's key and dates. The post-loop steps read them to find and adjust
                        // the original record.
                        string v_autoinc = "", v_empcode = "", v_date = "", v_am_pm = "", v_start_date = "", v_end_date = "", v_first_date = "", v_last_date = "";
                        double iDelDay = 0, iDelHour = 0, iDay = 0, iHour = 0;
                        // Counts all day rows of the earlier top-level rows, whether or not they
                        // were ticked.
                        int v_parent_row = 0;
                        // strAutoInc is cleared for each parent so that each parent gets its own
                        // split-off record, created on its first ticked child.
                        strAutoInc = "";
                        // The band-1 template CellItems form one flat list across all parents, so
                        // the checkbox index is offset by the children of earlier parents.
                        // Example: parents with 3 and 2 day rows put the third parent's first
                        // child at index 5.
                        for (int j = 0; j < i; j++)
                            v_parent_row += UltraWebGrid1.Rows[j].Rows.Count;

                        // Visits every day row of this parent, ticked or not. Only ticked rows
                        // lead to statements.
                        for (int j = 0; j < UltraWebGrid1.Rows[i].Rows.Count; j++)
                        {

                            // The band-1 column is looked up again on each child. It is the same
                            // column every time.
                            TemplatedColumn tclChild = (TemplatedColumn)UltraWebGrid1.Bands[1].Columns.FromKey("colSelect");

                            // Example: parents with 3 and 2 day rows give v_parent_row 5 for the
                            // third parent, so its child j = 1 reads item 6.
                            CellItem cellItemChild = (CellItem)tclChild.CellItems[j + v_parent_row];
                            CheckBox chkSelChild = cellItemChild.FindControl("chkSelect") as CheckBox;

                            // Ticked day rows are collected into one new record. iDay and iHour
                            // add up their DAY and HOUR values, and v_first_date and v_last_date
                            // span them.
                            if (chkSelChild.Checked)
                            {
                                // The parent's AUTOINC is checked, since it is the key used for
                                // the copy and the detail update.
                                if (!IsRowId(UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text))
                                {
                                    // The same failure stops all later children and parents as
                                    // well.
                                    MsgBox.MsgPrompt(this, "Invalid leave record.");
                                    CloseDB();
                                    return;
                                }

                                // Each ticked day adds one, so a parent with three ticked days
                                // raises the count by three.
                                ichkSelect++;
                                // Set before the status test. A refused child can therefore leave
                                // flag true with strAutoInc still empty, which is why the
                                // post-loop test needs both.
                                flag = true;
                                blnChk3 = false;
                                blnChk4 = false;
                                blnChk5 = false;
                                blnChk12 = true;

                                // The status comes from the parent row, not the day row.
                                if ((UltraWebGrid1.Rows[i].Cells.FromKey("APRROVED").Text.ToTrim() == "Recommended") || (UltraWebGrid1.Rows[i].Cells.FromKey("APRROVED").Text.ToTrim() == "Verified") || (UltraWebGrid1.Rows[i].Cells.FromKey("APRROVED").Text.ToTrim() == "Endorsed") || (UltraWebGrid1.Rows[i].Cells.FromKey("APRROVED").Text.ToTrim() == "Finalized"))
                                {
                                    if (ELeaveSession.CancelPreAppr == "1")
                                        flag1 = true;
                                    else
                                        flag1 = false;
                                }
                                else if (UltraWebGrid1.Rows[i].Cells.FromKey("APRROVED").Text.ToTrim() == "Approved")
                                    flag1 = true;

                                // A refused status shows its message once for every ticked child.
                                if (flag1)
                                {
                                    // Each day row is checked on its own DATE, so different days
                                    // of the same application can pass or fail.
                                    GetCancelFlag(UltraWebGrid1.Rows[i], UltraWebGrid1.Rows[i].Rows[j].Cells.FromKey("DATE").Text.ToDateTime(), UltraWebGrid1.Rows[i].Rows[j].Cells.FromKey("DATE").Text.ToDateTime(), ref blnChk3, ref blnChk4, ref blnChk5, ref blnChk12, ref strMsg);
                                    // A day rejected by GetCancelFlag is skipped quietly here.
                                    // Other ticked days of the same parent can still be split off.
                                    if (blnChk12)
                                    {
                                        if (blnChk3)
                                        {
                                            // Called once per ticked day, with the parent row,
                                            // before that day's detail row is moved.
                                            this.GetCancelUpdSup(UltraWebGrid1.Rows[i]);
                                            // The key, employee and dates are taken from the
                                            // parent, so each ticked child writes the same values
                                            // again.
                                            v_autoinc = UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text.ToTrim();
                                            v_empcode = UltraWebGrid1.Rows[i].Cells.FromKey("EMPCODE").Text.ToTrim().Replace("'", "''");
                                            // GetAdsDate converts the grid's date text into the
                                            // form compared in the LEAV_TRX and EMPLEAVE WHERE
                                            // clauses. Single quotes are then doubled.
                                            v_date = DateUtil.GetAdsDate(UltraWebGrid1.Rows[i].Rows[j].Cells.FromKey("DATE").Text.ToTrim()).Replace("'", "''");
                                            v_am_pm = UltraWebGrid1.Rows[i].Rows[j].Cells.FromKey("AM_PM").Text.ToTrim().Replace("'", "''");
                                            v_start_date = DateUtil.GetAdsDate(UltraWebGrid1.Rows[i].Cells.FromKey("START_DATE").Text.ToTrim()).Replace("'", "''");
                                            v_end_date = DateUtil.GetAdsDate(UltraWebGrid1.Rows[i].Cells.FromKey("END_DATE").Text.ToTrim()).Replace("'", "''");
                                            // iDelDay and iDelHour hold the whole application's
                                            // totals. They are compared after the loop with the
                                            // selected totals.
                                            iDelDay = Convert.ToDouble(UltraWebGrid1.Rows[i].Cells.FromKey("DAY").Text.ToTrim());
                                            // The parent's HOUR total, compared after the loop
                                            // with the summed hours of the ticked days.
                                            iDelHour = Convert.ToDouble(UltraWebGrid1.Rows[i].Cells.FromKey("HOUR").Text.ToTrim());
                                            // v_first_date is set only on the first ticked child,
                                            // while v_last_date follows the latest one. The range
                                            // assumes the children are listed in date order.
                                            if (String.IsNullOrEmpty(v_last_date))
                                                v_first_date = DateUtil.GetAdsDate(UltraWebGrid1.Rows[i].Rows[j].Cells.FromKey("DATE").Text.ToTrim());
                                            // Updated for every ticked child, so after the loop it
                                            // holds the date of the last ticked day in grid order.
                                            v_last_date = DateUtil.GetAdsDate(UltraWebGrid1.Rows[i].Rows[j].Cells.FromKey("DATE").Text.ToTrim());
                                            iDay = iDay + Convert.ToDouble(UltraWebGrid1.Rows[i].Rows[j].Cells.FromKey("DAY").Text.ToTrim());
                                            // Example: two half-day rows of 0.5 day and 4 hours
                                            // give iDay 1 and iHour 8.
                                            iHour = iHour + Convert.ToDouble(UltraWebGrid1.Rows[i].Rows[j].Cells.FromKey("HOUR").Text.ToTrim());

                                            // The parent record is copied only once, for the first
                                            // ticked child. Later children reuse strAutoInc.
                                            if (String.IsNullOrEmpty(strAutoInc))
                                            {
                                                // The copy takes every column from the parent,
                                                // including approval state and supervisors. The
                                                // columns are adjusted afterwards to describe only
                                                // the selected days.
                                                strSQL = "INSERT INTO EMPLEAVE (EMPCODE,LEAVE_CODE,PERIOD,START_DATE,YEAR,MONTH,END_DATE,DAY,HOUR,APRROVED,REMARKS,AMPM,REFERENCE,CONFIRM,SEND_DATE,SEND_WHO,WHICH_SENT,SEND_HOUR,CANCEL_FLAG,OFFDATE,APPLIER,HR_RECOMMEND,USERID,APPROVED_DATE,OFF_DAY,BATCH,SENT,MATE,MARRIAGE,cdoff,CRVR,OVERSEAS,COUNTRY,CTY_REMARKS,HOSPITAL,PATIENTS,MDFNO,ISURGENT,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,STIN,STIN2,STIN3,SUPPDOC_SENDDATE,SUPPDOC_SENDHR,MODIFIED_DATE,ETC_LINK,TRN_ID,EMAIL_CC,cAnnuID,COMP_PERSON,TEMP1,TEMP2,TEMP3,STIN_2,STIN2_2,STIN3_2,STIN_3,STIN2_3,STIN3_3,SHIFT,TIMEIN,TIMEOUT,ATTACHMENT1,EMAIL_CC2,REMARKS2,FAMILYACCOMPANIED,AUTHORISER,AUTHORISED,APPLY_DATE,TRANS_NO,CLIENT_CODE,COUNTRY_CODE,CASH_ADVANCE,CO_ID,EMP_MODIFIED_DATE,SUP_MODIFIED_DATE,SUPERVISOR_CODE4,STIN4,STIN4_2,STIN4_3,TEMP4,SUPERVISOR_CODE5,STIN5,STIN5_2,STIN5_3,TEMP5,APPROVER1,APPROVER2,APPROVER3,APPROVER4,APPROVER5) SELECT EMPCODE,LEAVE_CODE,PERIOD,START_DATE,YEAR,MONTH,END_DATE,DAY,HOUR,APRROVED,REMARKS,AMPM,REFERENCE,CONFIRM,SEND_DATE,SEND_WHO,WHICH_SENT,SEND_HOUR,CANCEL_FLAG,OFFDATE,APPLIER,HR_RECOMMEND,USERID,APPROVED_DATE,OFF_DAY,BATCH,SENT,MATE,MARRIAGE,cdoff,CRVR,OVERSEAS,COUNTRY,CTY_REMARKS,HOSPITAL,PATIENTS,MDFNO,ISURGENT,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,STIN,STIN2,STIN3,SUPPDOC_SENDDATE,SUPPDOC_SENDHR,MODIFIED_DATE,ETC_LINK,TRN_ID,EMAIL_CC,cAnnuID,COMP_PERSON,TEMP1,TEMP2,TEMP3,STIN_2,STIN2_2,STIN3_2,STIN_3,STIN2_3,STIN3_3,SHIFT,TIMEIN,TIMEOUT,ATTACHMENT1,EMAIL_CC2,REMARKS2,FAMILYACCOMPANIED,AUTHORISER,AUTHORISED,APPLY_DATE,TRANS_NO,CLIENT_CODE,COUNTRY_CODE,CASH_ADVANCE,CO_ID,EMP_MODIFIED_DATE,SUP_MODIFIED_DATE,SUPERVISOR_CODE4,STIN4,STIN4_2,STIN4_3,TEMP4,SUPERVISOR_CODE5,STIN5,STIN5_2,STIN5_3,TEMP5,APPROVER1,APPROVER2,APPROVER3,APPROVER4,APPROVER5 FROM EMPLEAVE WHERE ID = " + v_autoinc;
                                                // The copy keeps the parent's full DAY, HOUR,
                                                // START_DATE and END_DATE until the post-loop update
                                                // trims them. ID is not in the column list, so the
                                                // copy's ID is filled by the update that follows.
                                                bSuccess = DbConn.ExecuteNonQuery(strSQL, false);

                                                if (!bSuccess)
                                                {
                                                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                                    CloseDB();
                                                    return;
                                                }

                                                // The newest AUTOINC for this employee is taken as
                                                // the copy just inserted.
                                                strSQL = "select top 1 AUTOINC from EMPLEAVE where EMPCODE = '" + v_empcode + "' order by AUTOINC desc";
                                                // ExecuteScalar writes the first column of the
                                                // result into strAutoInc by ref. From here on that
                                                // key marks the copy for this parent.
                                                bSuccess = DbConn.ExecuteScalar(strSQL, false, ref strAutoInc);

                                                if (!bSuccess)
                                                {
                                                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                                    CloseDB();
                                                    return;
                                                }

                                                // Sets ID = AUTOINC on every record of this employee
                                                // with the same start and end dates. This includes
                                                // the original and its copy, so each one carries its
                                                // own key in ID.
                                                strSQL = "update EMPLEAVE set ID = AUTOINC where EMPCODE = '" + v_empcode + "' and START_DATE = '" + v_start_date + "' and END_DATE = '" + v_end_date + "'";
                                                // Matching on EMPCODE and both dates, the update
                                                // also gives the original its ID, which the WHERE ID
                                                // clauses of the later statements then rely on.
                                                bSuccess = DbConn.ExecuteNonQuery(strSQL, false);

                                                if (!bSuccess)
                                                {
                                                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                                    CloseDB();
                                                    return;
                                                }

                                            }

                                            // Moves this day's detail row from the original
                                            // application to the new record. DATE and AM_PM
                                            // together pick out the half-day.
                                            strSQL = "update LEAV_TRX set ID = " + strAutoInc 
                                                + ",LOG_MSG='UID=ELEAVE DT:" + System.DateTime.Now.ToString("yyyyMMddhhmmss") +"'"
                                                + " where EMPCODE = '" + v_empcode + "' and DATE = '" + v_date + "'" + " and AM_PM = '" + v_am_pm + "' and ID = " + v_autoinc;
                                            // Only the row whose ID still equals the parent key is
                                            // moved. A row already moved has the new ID and no
                                            // longer matches.
                                            bSuccess = DbConn.ExecuteNonQuery(strSQL, false);

                                            if (!bSuccess)
                                            {
                                                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                                CloseDB();
                                                return;
                                            }

                                            // Same level rule as for whole-application roll-back,
                                            // using the parent's supervisor slots.
                                            if (ELeaveSession.AdvCheckSupCncl == "1")
                                            {
                                                // level is shared by all children of this parent.
                                                // With the setting off it stays "0", unless a
                                                // full-cancellation child has already set "99".
                                                if (UltraWebGrid1.Rows[i].Cells.FromKey("SUPERVISOR_CODE5").Text.ToTrim() != "" && (UltraWebGrid1.Rows[i].Cells.FromKey("SUPERVISOR_CODE4").Text.ToTrim() == LoginSession.EmpNo || Str.Contains(LoginSession.EmpSupGrp, UltraWebGrid1.Rows[i].Cells.FromKey("SUPERVISOR_CODE4").Text.ToTrim(), ',')))
                                                    level = "4";
                                                else if (UltraWebGrid1.Rows[i].Cells.FromKey("SUPERVISOR_CODE4").Text.ToTrim() != "" && (UltraWebGrid1.Rows[i].Cells.FromKey("SUPERVISOR_CODE3").Text.ToTrim() == LoginSession.EmpNo || Str.Contains(LoginSession.EmpSupGrp, UltraWebGrid1.Rows[i].Cells.FromKey("SUPERVISOR_CODE3").Text.ToTrim(), ',')))
                                                    level = "3";
                                                else if (UltraWebGrid1.Rows[i].Cells.FromKey("SUPERVISOR_CODE3").Text.ToTrim() != "" && (UltraWebGrid1.Rows[i].Cells.FromKey("SUPERVISOR_CODE2").Text.ToTrim() == LoginSession.EmpNo || Str.Contains(LoginSession.EmpSupGrp, UltraWebGrid1.Rows[i].Cells.FromKey("SUPERVISOR_CODE2").Text.ToTrim(), ',')))
                                                    level = "2";
                                                else if (UltraWebGrid1.Rows[i].Cells.FromKey("SUPERVISOR_CODE2").Text.ToTrim() != "" && (UltraWebGrid1.Rows[i].Cells.FromKey("SUPERVISOR_CODE").Text.ToTrim() == LoginSession.EmpNo || Str.Contains(LoginSession.EmpSupGrp, UltraWebGrid1.Rows[i].Cells.FromKey("SUPERVISOR_CODE").Text.ToTrim(), ',')))
                                                    level = "1";
                                            }
                                            // Applies the level to all detail rows now under the
                                            // new record, including rows moved for earlier
                                            // children.
                                            strSQL = "update LEAV_TRX set HR_RECOMMEND = '"
                                                + level + "',LOG_MSG='UID=ELEAVE DT:" + System.DateTime.Now.ToString("yyyyMMddhhmmss")
                                                + "' where ID = " + strAutoInc
                                                + " or CANNUID = " + strAutoInc;
                                            // Written once for every ticked day. The last write
                                            // decides the level on all detail rows of the new
                                            // record.
                                            bSuccess = DbConn.ExecuteNonQuery(strSQL, false);

                                            if (!bSuccess)
                                            {
                                                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                                CloseDB();
                                                return;
                                            }
                                        }
                                        else
                                        {
                                            string AUTOAPPR = "";

                                            DataTable dt = new DataTable();
                                            int iRecordCount = 0;
                                            objLeaveClass.Company = lblEntpCategory1.Text;
                                            objLeaveClass.LeaveScheme = lblEntpCategory2.Text;
                                            objLeaveClass.LeaveCode = UltraWebGrid1.Rows[i].Cells.FromKey("LEAVE_CODE").Text;
                                            objLeaveClass.Field = " AUTOAPPR ";
                                            // Looked up again for every ticked day, with the same
                                            // company, scheme and leave code, so each lookup
                                            // returns the same value for one parent.
                                            if (!this.adpLeave.GetDRCode(ref DbConn, ref dt, objLeaveClass, ref iRecordCount))
                                            {
                                                MsgBox.MsgPrompt(this, this.adpLeave.ErrMsg);
                                                CloseDB();
                                                return;
                                            }
                                            if (dt.Rows.Count > 0)
                                            {
                                                DataRow dtrow = dt.Rows[0];
                                                AUTOAPPR = dtrow["AUTOAPPR"].ToString().Trim();
                                            }
                                            
                                            // The single | operators evaluate all three operands.
                                            // None has side effects, so the result is the same as
                                            // with ||.
                                            if (AUTOAPPR == "1" | blnChk4 | blnChk5)
                                            {
                                                // UndelAutoLv is checked for each ticked day. When
                                                // it is set, no day of this parent is split off by
                                                // this branch.
                                                if (ELeaveSession.UndelAutoLv == "1")
                                                {
                                                    // Shown once for each ticked day that reaches this
                                                    // point. The loop then goes on to the next day row.
                                                    MsgBox.MsgPrompt(this, "Cancellation of approved leave is denied.");
                                                }
                                                else
                                                {
                                                    // "99" marks the new record for full cancellation
                                                    // after the loop. The steps here only split the day
                                                    // off. Logging, deleting and recalculating happen
                                                    // once per parent after the loop.
                                                    level = "99";
                                                    v_autoinc = UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text.ToTrim();
                                                    v_empcode = UltraWebGrid1.Rows[i].Cells.FromKey("EMPCODE").Text.ToTrim().Replace("'", "''");
                                                    v_date = DateUtil.GetAdsDate(UltraWebGrid1.Rows[i].Rows[j].Cells.FromKey("DATE").Text.ToTrim()).Replace("'", "''");
                                                    v_am_pm = UltraWebGrid1.Rows[i].Rows[j].Cells.FromKey("AM_PM").Text.ToTrim().Replace("'", "''");
                                                    v_start_date = DateUtil.GetAdsDate(UltraWebGrid1.Rows[i].Cells.FromKey("START_DATE").Text.ToTrim()).Replace("'", "''");
                                                    v_end_date = DateUtil.GetAdsDate(UltraWebGrid1.Rows[i].Cells.FromKey("END_DATE").Text.ToTrim()).Replace("'", "''");
                                                    // As on the roll-back branch, these parent totals
                                                    // are later compared with the sums of the ticked
                                                    // days.
                                                    iDelDay = Convert.ToDouble(UltraWebGrid1.Rows[i].Cells.FromKey("DAY").Text.ToTrim());
                                                    iDelHour = Convert.ToDouble(UltraWebGrid1.Rows[i].Cells.FromKey("HOUR").Text.ToTrim());
                                                    if (String.IsNullOrEmpty(v_last_date))
                                                        v_first_date = DateUtil.GetAdsDate(UltraWebGrid1.Rows[i].Rows[j].Cells.FromKey("DATE").Text.ToTrim());
                                                    v_last_date = DateUtil.GetAdsDate(UltraWebGrid1.Rows[i].Rows[j].Cells.FromKey("DATE").Text.ToTrim());
                                                    iDay = iDay + Convert.ToDouble(UltraWebGrid1.Rows[i].Rows[j].Cells.FromKey("DAY").Text.ToTrim());
                                                    iHour = iHour + Convert.ToDouble(UltraWebGrid1.Rows[i].Rows[j].Cells.FromKey("HOUR").Text.ToTrim());

                                                    // The copy is shared with any roll-back days of the
                                                    // same parent, because strAutoInc is set by
                                                    // whichever branch runs first.
                                                    if (String.IsNullOrEmpty(strAutoInc))
                                                    {
                                                        strSQL = "INSERT INTO EMPLEAVE (EMPCODE,LEAVE_CODE,PERIOD,START_DATE,YEAR,MONTH,END_DATE,DAY,HOUR,APRROVED,REMARKS,AMPM,REFERENCE,CONFIRM,SEND_DATE,SEND_WHO,WHICH_SENT,SEND_HOUR,CANCEL_FLAG,OFFDATE,APPLIER,HR_RECOMMEND,USERID,APPROVED_DATE,OFF_DAY,BATCH,SENT,MATE,MARRIAGE,cdoff,CRVR,OVERSEAS,COUNTRY,CTY_REMARKS,HOSPITAL,PATIENTS,MDFNO,ISURGENT,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,STIN,STIN2,STIN3,SUPPDOC_SENDDATE,SUPPDOC_SENDHR,MODIFIED_DATE,ETC_LINK,TRN_ID,EMAIL_CC,cAnnuID,COMP_PERSON,TEMP1,TEMP2,TEMP3,STIN_2,STIN2_2,STIN3_2,STIN_3,STIN2_3,STIN3_3,SHIFT,TIMEIN,TIMEOUT,ATTACHMENT1,EMAIL_CC2,REMARKS2,FAMILYACCOMPANIED,AUTHORISER,AUTHORISED,APPLY_DATE,TRANS_NO,CLIENT_CODE,COUNTRY_CODE,CASH_ADVANCE,CO_ID,EMP_MODIFIED_DATE,SUP_MODIFIED_DATE,SUPERVISOR_CODE4,STIN4,STIN4_2,STIN4_3,TEMP4,SUPERVISOR_CODE5,STIN5,STIN5_2,STIN5_3,TEMP5,APPROVER1,APPROVER2,APPROVER3,APPROVER4,APPROVER5) SELECT EMPCODE,LEAVE_CODE,PERIOD,START_DATE,YEAR,MONTH,END_DATE,DAY,HOUR,APRROVED,REMARKS,AMPM,REFERENCE,CONFIRM,SEND_DATE,SEND_WHO,WHICH_SENT,SEND_HOUR,CANCEL_FLAG,OFFDATE,APPLIER,HR_RECOMMEND,USERID,APPROVED_DATE,OFF_DAY,BATCH,SENT,MATE,MARRIAGE,cdoff,CRVR,OVERSEAS,COUNTRY,CTY_REMARKS,HOSPITAL,PATIENTS,MDFNO,ISURGENT,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,STIN,STIN2,STIN3,SUPPDOC_SENDDATE,SUPPDOC_SENDHR,MODIFIED_DATE,ETC_LINK,TRN_ID,EMAIL_CC,cAnnuID,COMP_PERSON,TEMP1,TEMP2,TEMP3,STIN_2,STIN2_2,STIN3_2,STIN_3,STIN2_3,STIN3_3,SHIFT,TIMEIN,TIMEOUT,ATTACHMENT1,EMAIL_CC2,REMARKS2,FAMILYACCOMPANIED,AUTHORISER,AUTHORISED,APPLY_DATE,TRANS_NO,CLIENT_CODE,COUNTRY_CODE,CASH_ADVANCE,CO_ID,EMP_MODIFIED_DATE,SUP_MODIFIED_DATE,SUPERVISOR_CODE4,STIN4,STIN4_2,STIN4_3,TEMP4,SUPERVISOR_CODE5,STIN5,STIN5_2,STIN5_3,TEMP5,APPROVER1,APPROVER2,APPROVER3,APPROVER4,APPROVER5 FROM EMPLEAVE WHERE ID = " + v_autoinc;
                                                        // The parent's approval state is copied as well. The
                                                        // post-loop steps set the copy to 'Z' or 'Y'.
                                                        bSuccess = DbConn.ExecuteNonQuery(strSQL, false);
                                                        if (!bSuccess)
                                                        {
                                                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                                            CloseDB();
                                                            return;
                                                        }

                                                        strSQL = "select top 1 AUTOINC from EMPLEAVE where EMPCODE = '" + v_empcode + "' order by AUTOINC desc";
                                                        // As on the roll-back branch, the newest AUTOINC for
                                                        // the employee becomes strAutoInc.
                                                        bSuccess = DbConn.ExecuteScalar(strSQL, false, ref strAutoInc);
                                                        if (!bSuccess)
                                                        {
                                                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                                            CloseDB();
                                                            return;
                                                        }

                                                        // Gives both the original and the copy their own key
                                                        // in ID before the day rows are moved.
                                                        strSQL = "update EMPLEAVE set ID = AUTOINC where EMPCODE = '" + v_empcode + "' and START_DATE = '" + v_start_date + "' and END_DATE = '" + v_end_date + "'";
                                                        bSuccess = DbConn.ExecuteNonQuery(strSQL, false);
                                                        if (!bSuccess)
                                                        {
                                                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                                            CloseDB();
                                                            return;
                                                        }
                                                    }

                                                    // Moves the single half-day row, matched on date and
                                                    // AM_PM, from the parent key to the new record.
                                                    strSQL = "update LEAV_TRX set ID = " + strAutoInc
                                                        + ",LOG_MSG='UID=ELEAVE DT:" + System.DateTime.Now.ToString("yyyyMMddhhmmss") + "'"
                                                        + " where EMPCODE = '" + v_empcode + "' and DATE = '" + v_date + "'" + " and AM_PM = '" + v_am_pm + "' and ID = " + v_autoinc;
                                                    bSuccess = DbConn.ExecuteNonQuery(strSQL, false);
                                                    if (!bSuccess)
                                                    {
                                                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                                        CloseDB();
                                                        return;
                                                    }

                                                    // The detail rows take HR_RECOMMEND "99" for now.
                                                    // The post-loop steps then delete them or flag them
                                                    // 'Z'.
                                                    strSQL = "update LEAV_TRX set HR_RECOMMEND = '"
                                                        + level + "',LOG_MSG='UID=ELEAVE DT:" + System.DateTime.Now.ToString("yyyyMMddhhmmss")
                                                        + "' where ID = " + strAutoInc
                                                        + " or CANNUID = " + strAutoInc;
                                                    bSuccess = DbConn.ExecuteNonQuery(strSQL, false);
                                                    if (!bSuccess)
                                                    {
                                                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                                        CloseDB();
                                                        return;
                                                    }
                                                }
                                            }
                                            else
                                                MsgBox.MsgPrompt(this, "Cancellation of approved leave is denied because the record(s) is input from backend program.");
                                        }
                                    }
                                }
                                else
                                    MsgBox.MsgPrompt(this, "Cancellation is for approved leave only.");
                            }
                        }

                        // These steps run once per parent after all its ticked days have been
                        // moved. strAutoInc is the new record by now.
                        if (flag && !String.IsNullOrEmpty(strAutoInc))
                        {

                            // Same slot clearing as for a whole application, applied to the new
                            // record.
                            if ((UltraWebGrid1.Rows[i].Cells.FromKey("APRROVED").Text.ToTrim() == "Recommended"))
                            {
                                // Runs for the new record only. The original keeps its supervisor
                                // and STIN slots.
                                strSQL = "update EMPLEAVE set HR_RECOMMEND = '0', "
                                    + "SUPERVISOR_CODE2 = '', "
                                    + "SUPERVISOR_CODE3 = '', "
                                    + "SUPERVISOR_CODE4 = '', "
                                    + "SUPERVISOR_CODE5 = '', "
                                    + "STIN2 = '', "
                                    + "STIN3 = '', "
                                    + "STIN4 = '', "
                                    + "STIN5 = ''"
                                    + ",MODIFIED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "'"
                                    + " where AUTOINC = " + strAutoInc 
                                    + " or CANNUID = " + strAutoInc;
                                bSuccess = DbConn.ExecuteNonQuery(strSQL, false);
                                if (!bSuccess)
                                {
                                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                    CloseDB();
                                    return;
                                }
                            }
                            else if ((UltraWebGrid1.Rows[i].Cells.FromKey("APRROVED").Text.ToTrim() == "Verified"))
                            {
                                // Clears slots 3 to 5 of the new record. Slots 1 and 2 stay as
                                // copied from the parent.
                                strSQL = "update EMPLEAVE set HR_RECOMMEND = '0', "
                                    + "SUPERVISOR_CODE3 = '', "
                                    + "SUPERVISOR_CODE4 = '', "
                                    + "SUPERVISOR_CODE5 = '', "
                                    + "STIN3 = '', "
                                    + "STIN4 = '', "
                                    + "STIN5 = ''"
                                    + ",MODIFIED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "'"
                                    + " where AUTOINC = " + strAutoInc 
                                    + " or CANNUID = " + strAutoInc;
                                bSuccess = DbConn.ExecuteNonQuery(strSQL, false);
                                if (!bSuccess)
                                {
                                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                    CloseDB();
                                    return;
                                }
                            }
                            else if ((UltraWebGrid1.Rows[i].Cells.FromKey("APRROVED").Text.ToTrim() == "Endorsed"))
                            {
                                // Clears the fourth and fifth pairs on the copy only.
                                strSQL = "update EMPLEAVE set HR_RECOMMEND = '0', "
                                    + "SUPERVISOR_CODE4 = '', "
                                    + "SUPERVISOR_CODE5 = '', "
                                    + "STIN4 = '', "
                                    + "STIN5 = ''"
                                    + ",MODIFIED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "'"
                                    + " where AUTOINC = " + strAutoInc 
                                    + " or CANNUID = " + strAutoInc;
                                bSuccess = DbConn.ExecuteNonQuery(strSQL, false);
                                if (!bSuccess)
                                {
                                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                    CloseDB();
                                    return;
                                }
                            }
                            else if ((UltraWebGrid1.Rows[i].Cells.FromKey("APRROVED").Text.ToTrim() == "Finalized"))
                            {
                                // Clears only the fifth supervisor and STIN pair on the copy.
                                strSQL = "update EMPLEAVE set HR_RECOMMEND = '0', "
                                    + "SUPERVISOR_CODE5 = '', "
                                    + "STIN5 = ''"
                                    + ",MODIFIED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "'"
                                    + " where AUTOINC = " + strAutoInc 
                                    + " or CANNUID = " + strAutoInc;
                                bSuccess = DbConn.ExecuteNonQuery(strSQL, false);
                                if (!bSuccess)
                                {
                                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                    CloseDB();
                                    return;
                                }
                            }

                            // In this path Cancel1stLvl clears only slots 2 and 3 of the new
                            // record.
                            if (ELeaveSession.Cancel1stLvl == "1")
                            {
                                // These slots are cleared on the copy for both post-loop paths,
                                // full cancellation included.
                                strSQL = "update EMPLEAVE set "
                                    + "SUPERVISOR_CODE2 = '', "
                                    + "SUPERVISOR_CODE3 = '', "
                                    + "STIN2 = '', "
                                    + "STIN3 = ''"
                                    + ",MODIFIED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "'"
                                    + " where AUTOINC = " + strAutoInc 
                                    + " or CANNUID = " + strAutoInc;
                                // A failure here stops processing after the copy's status-specific
                                // clearing has been written.
                                bSuccess = DbConn.ExecuteNonQuery(strSQL, false);
                                if (!bSuccess)
                                {
                                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                    CloseDB();
                                    return;
                                }
                            }

                            // Shrinks the copied record to the selected days. Example: ticking 2
                            // of 5 one-day rows gives DAY = 2 and the range of those two dates.
                            cond = " , DAY = " + iDay.ToString() + ", HOUR = " + iHour.ToString() + ", START_DATE = '" + v_first_date + "', END_DATE = '" + v_last_date
                                + "'";

                            // The reason goes to the copy's REMARKS only. The original keeps its
                            // own remark.
                            if (trReason.Visible && txtReason.Text.ToTrim() != "")
                                cond += " ,REMARKS = '" + txtReason.Text.ToTrim().Replace("'", "''") + "'";

                            // Full cancellation of the new record, in the same order as for a
                            // whole application: log, then remove or flag the details, then mark
                            // 'Z', then recalculate the balance.
                            if (level == "99")
                            {
                                // Logged against the new record's key, so the log refers to the
                                // split-off days and not the whole application.
                                if (ELeaveSession.LeaveLog == "1")
                                {
                                    objLeaveClass.lblID = strAutoInc;
                                    objLeaveClass.Action = "3";
                                    objLeaveClass.IP = this.Request.ServerVariables["REMOTE_ADDR"];
                                    objLeaveClass.Page = "Leave View";
                                    objLeaveClass.Button = "btnCancel";

                                    // Action was assigned "3" just above, so this test passes here
                                    // as well.
                                    if (objLeaveClass.Action != "false")
                                    {
                                        if (!this.adpLeave.SaveLeaveLog(ref DbConn, objLeaveClass))
                                        {
                                            MsgBox.MsgPrompt(this, this.adpLeave.ErrMsg);
                                            CloseDB();
                                            return;
                                        }
                                    }
                                }

                                // Acts only on the detail rows moved to the new record. The
                                // original's remaining days are untouched.
                                if (ELeaveSession.KeepDetails == "1")
                                    strSQL = "update LEAV_TRX set APPROVED='Z' where ID = " + strAutoInc 
                                        + " or CANNUID = " + strAutoInc;
                                else
                                    strSQL = "delete from LEAV_TRX where ID = " + strAutoInc 
                                        + " or CANNUID = " + strAutoInc;

                                // A failure stops processing after the day rows were moved but
                                // before the copy is marked cancelled.
                                bSuccess = DbConn.ExecuteNonQuery(strSQL, false);
                                if (!bSuccess)
                                {
                                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                    CloseDB();
                                    return;
                                }

                                // cond trims the copy's DAY, HOUR and date range to the ticked
                                // days while it is marked 'Z'.
                                strSQL = "update EMPLEAVE set APRROVED = 'Z', CANCEL_FLAG='', SEND_WHO = '" + (LoginSession.EmpNo ?? "").Replace("'", "''")
                                    + "', APPROVED_DATE = '" + System.DateTime.Now.ToString("yyyy-MM-dd")
                                    + "',MODIFIED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd")
                                    + "' " + cond + " where AUTOINC = " + strAutoInc 
                                    + " or CANNUID = " + strAutoInc;
                                bSuccess = DbConn.ExecuteNonQuery(strSQL, false);
                                if (!bSuccess)
                                {
                                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                    CloseDB();
                                    return;
                                }

                                //Calculate Leave Balance  
                                string strBdgtCode = GetVarBudget(UltraWebGrid1.Rows[i].Cells.FromKey("LEAVE_CODE").Text.ToTrim());
                                // Out targets of GetAnnYearMonth. As on the whole-application
                                // path, only eDate is read afterwards.
                                string eDate = "";
                                string month = "";
                                string year = "";

                                objLeaveClass.lblVarBudget = strBdgtCode;
                                // Same effective-hire-date rule as for a whole application, from
                                // the parent's leave code and the page's labels.
                                objLeaveClass.lblHiredDate = this.adpLeave.GetEffectiveHiredDate(UltraWebGrid1.Rows[i].Cells.FromKey("LEAVE_CODE").Text.ToTrim(), this.lblOldScheme.Text, this.lblHiredDate.Text, this.lblChangeDate.Text).ToShortDateString();
                                objLeaveClass.lblLeaveScheme = lblLeaveScheme.Text;
                                objLeaveClass.lblChangeDate = lblChangeDate.Text;
                                objLeaveClass.Page = "LeaveView";
                                // The parent's START_DATE is passed, not v_first_date, so eDate
                                // follows the first day of the whole application.
                                if (!this.adpLeave.GetAnnYearMonth(ref DbConn, UltraWebGrid1.Rows[i].Cells.FromKey("LEAVE_CODE").Text.ToTrim(), UltraWebGrid1.Rows[i].Cells.FromKey("START_DATE").Text.ToTrim(), out eDate, out month, out year, out strBdgtCode, objLeaveClass))
                                {
                                    MsgBox.MsgPrompt(this, this.adpLeave.ErrMsg);
                                    CloseDB();
                                    return;
                                }
                                // Runs once per parent, after all of its ticked days have been
                                // cancelled.
                                if (ELeaveSession.SetEntpLvl != "")
                                    this.adpLeave.LeaveRecalculation(ref DbConn, UltraWebGrid1.Rows[i].Cells.FromKey("EMPCODE").Text.ToTrim(), UltraWebGrid1.Rows[i].Cells.FromKey("LEAVE_CODE").Text.ToTrim(), eDate);
                                else
                                    CalculateEntitlement(UltraWebGrid1.Rows[i].Cells.FromKey("LEAVE_CODE").Text.ToTrim(), UltraWebGrid1.Rows[i].Cells.FromKey("EMPCODE").Text.ToTrim(), eDate);

                                if (ELeaveSession.OILLvCode != "" && ELeaveSession.ROLvCode != "" && UltraWebGrid1.Rows[i].Cells.FromKey("LEAVE_CODE").Text.ToTrim() == ELeaveSession.ROLvCode)
                                {

                                    // Item 0 of the comma-separated OILLvCode list, as on the
                                    // whole-application path.
                                    objLeaveClass.ddlLeaveCode = Str.GetItemBySplit(ELeaveSession.OILLvCode, ',', 0);
                                    objLeaveClass.ROLvCode = ELeaveSession.ROLvCode;
                                    objLeaveClass.lblMethod = lblMethod.Text;
                                    objLeaveClass.lblTerminationDate = lblTerminationDate.Text;
                                    if (!this.adpLeave.CalculateOIL(ref DbConn, UltraWebGrid1.Rows[i].Cells.FromKey("EMPCODE").Text.ToTrim(), eDate, objLeaveClass))
                                    {
                                        MsgBox.MsgPrompt(this, this.adpLeave.ErrMsg);
                                        CloseDB();
                                        return;
                                    }
                                }
                                else if (ELeaveSession.OILLvCode != "" && Str.Contains(ELeaveSession.OILLvCode, UltraWebGrid1.Rows[i].Cells.FromKey("LEAVE_CODE").Text.ToTrim(), ','))
                                {
                                    // Split without trimming, so an entry with a leading space
                                    // does not match a trimmed leave code.
                                    string[] aCalcOIL1 = ELeaveSession.OILLvCode.Split(',');

                                    // Like the whole-application loop, it does not break on a
                                    // match, so duplicate entries repeat the OIL calculation.
                                    for (int intCalcOIL = 0; intCalcOIL < aCalcOIL1.Length; intCalcOIL++)
                                    {
                                        if (aCalcOIL1[intCalcOIL].Trim() != "")
                                        {
                                            if (aCalcOIL1[intCalcOIL] == UltraWebGrid1.Rows[i].Cells.FromKey("LEAVE_CODE").Text.ToTrim())
                                            {
                                                objLeaveClass.ddlLeaveCode = UltraWebGrid1.Rows[i].Cells.FromKey("LEAVE_CODE").Text.ToTrim();
                                                objLeaveClass.ROLvCode = ELeaveSession.ROLvCode;
                                                objLeaveClass.lblMethod = lblMethod.Text;
                                                objLeaveClass.lblTerminationDate = lblTerminationDate.Text;
                                                // Passes LoginSession.Year as the date argument, as
                                                // on the whole-application path.
                                                if (!this.adpLeave.CalculateOIL(ref DbConn, UltraWebGrid1.Rows[i].Cells.FromKey("EMPCODE").Text.ToTrim(), LoginSession.Year, objLeaveClass))
                                                {
                                                    MsgBox.MsgPrompt(this, this.adpLeave.ErrMsg);
                                                    CloseDB();
                                                    return;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Roll-back: the new record stays approved at the computed level,
                                // with the selected days only.
                                strSQL = "update EMPLEAVE set APRROVED = 'Y', " 
                                    + "CANCEL_FLAG = '0', HR_RECOMMEND = '" + level + "'" + cond
                                    + ",MODIFIED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "'"
                                    + " where AUTOINC = " + strAutoInc + " or CANNUID = " + strAutoInc;
                                // The copy stays approved with the ticked days, while the original
                                // keeps the remaining ones. Both records therefore stand as
                                // approved leave.
                                bSuccess = DbConn.ExecuteNonQuery(strSQL, false);
                                if (!bSuccess)
                                {
                                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                    CloseDB();
                                    return;
                                }
                            }

                            // Every day was selected, so the original application is deleted.
                            // Otherwise its totals are reduced by the split-off part. Example: a
                            // 3-day application with 1 day cancelled keeps DAY = 2. The ID
                            // condition keeps the new record, which has the same employee,
                            // unaffected.
                            if (iDelDay == iDay && iDelHour == iHour)
                            {
                                // The delete runs only when both totals match exactly. Example: a
                                // 2-day, 16-hour application with both days ticked gives iDay 2
                                // and iHour 16, so the original is removed.
                                strSQL = "delete from EMPLEAVE where EMPCODE = '" + v_empcode + "' and START_DATE = '" + v_start_date + "' and END_DATE = '" + v_end_date + "' and ID = " + v_autoinc;
                                bSuccess = DbConn.ExecuteNonQuery(strSQL, false);
                                if (!bSuccess)
                                {
                                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                    CloseDB();
                                    return;
                                }

                            }
                            else
                            {
                                // Example: an application of 5 days and 40 hours with 2 days and
                                // 16 hours ticked keeps DAY = 3 and HOUR = 24. START_DATE and
                                // END_DATE of the original are not changed.
                                strSQL = "update EMPLEAVE set DAY = " + Convert.ToString(iDelDay - iDay) + ", HOUR = " + Convert.ToString(iDelHour - iHour) + " where EMPCODE = '" + v_empcode + "' and START_DATE = '" + v_start_date + "' and END_DATE = '" + v_end_date + "' and ID = " + v_autoinc;
                                bSuccess = DbConn.ExecuteNonQuery(strSQL, false);
                                if (!bSuccess)
                                {
                                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                    CloseDB();
                                    return;
                                }
                            }

                            // "99" maps to "Approved", the wording sent for cancelled approved
                            // leave. This mapping applies only with AdvCheckSupCncl on.
                            string leaveComplete = "";
                            // With the setting off, full cancellation and roll-back alike are
                            // mailed as "Cancelled".
                            if (ELeaveSession.AdvCheckSupCncl == "1")
                            {
                                if (level == "1")
                                    leaveComplete = "Recommended";
                                else if (level == "2")
                                    leaveComplete = "Verified";
                                else if (level == "3")
                                    leaveComplete = "Endorsed";
                                else if (level == "4")
                                    leaveComplete = "Finalized";
                                else if (level == "99")
                                    leaveComplete = "Approved";
                                else
                                    leaveComplete = "Cancelled";
                            }
                            else
                                leaveComplete = "Cancelled";

                            // Roll-back always mails. Full cancellation mails only under the same
                            // settings as the whole-application path. & binds tighter than ||.
                            if ((level == "99" && (ELeaveSession.MailByAdm == "1" & blnChk5 || ELeaveSession.MailOnLvCncl == "1")) || level != "99")
                            {
                                // The post-loop mail always refers to the new record by
                                // strAutoInc, not to the original application.
                                if (ELeaveSession.MailTemplate == "1")
                                {
                                    objLeaveClass.lblID = strAutoInc;
                                    objLeaveClass.Action = leaveComplete;
                                    objLeaveClass.Page = "View Leave";
                                    objLeaveClass.APPL_PHYSICAL_PATH = this.Request.ServerVariables["APPL_PHYSICAL_PATH"];
                                    objLeaveClass.IP = this.Request.ServerVariables["REMOTE_ADDR"];
                                    // Cancel stays false on this path even for level "99", unlike
                                    // the whole-application cancellation mail, which sets it true
                                    // with Action "Approved".
                                    objLeaveClass.Cancel = false;
                                    objLeaveClass.Withdraw = false;

                                    // A failed mail only prompts. The loop goes on to the next
                                    // parent with the connection open.
                                    if (!this.adpLeave.SendEmail(ref DbConn, objLeaveClass))
                                    {
                                        MsgBox.MsgPrompt(this, this.adpLeave.ErrMsg);
                                    }
                                }
                                else
                                    NotifyWithEMail(UltraWebGrid1.Rows[i].Cells.FromKey("EMPCODE").Text.ToTrim(), leaveComplete, strAutoInc, false);
                            }
                        }
                    }
                }
            }
            #endregion
            // Shown only when the grid has rows but none was ticked.
            if (ichkSelect == 0 && UltraWebGrid1.Rows.Count > 0)
                MsgBox.MsgPrompt(this, "Please select the record to cancel.");

            // strMsg collects the messages set by GetCancelFlag across all rows and is shown once.
            if (strMsg.Trim() != "") MsgBox.MsgPrompt(this, strMsg);

            // Rebinds so the grid shows the new states and the split records before the connection
            // closes.
            BindData();
            // Closed only after BindData, which reloads the grid through the still-open
            // connection.
            CloseDB();
            // Cleared only when the whole loop completes. Every early return keeps the reason text
            // in the box.
            this.txtReason.Text = "";
        }        

        /// <summary>
        /// Accepts an optional sign and surrounding whitespace, in invariant culture, within the
        /// long range. Empty, decimal or overflowing text returns false.
        /// </summary>
        private static bool IsRowId(string value)
        {
            // The parsed value is discarded. Only whether parsing succeeded matters.
            long id;
            // Example: " 42 " and "-7" pass, while "4.2", "" and "99999999999999999999" fail.
            return long.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out id);
        }

        #endregion        
    }
}
