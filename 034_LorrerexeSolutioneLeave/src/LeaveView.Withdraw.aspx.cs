/*
 * Handles the withdraw button on the leave view grid, using one database connection that OpenDB
 * opens once. Every early return and the final branch close it with CloseDB. Each top-level row is
 * either withdrawn as a whole application or, if only some of its day rows are checked, split: the
 * parent EMPLEAVE row is copied, the checked days' LEAV_TRX rows move to the copy, the copy is
 * withdrawn, and the parent is reduced or deleted. Withdrawal means one of three things: flagging
 * the application for approval, marking it 'W', or deleting it. Page-level objects are shared
 * across rows: objLeaveClass is refilled before each SendEmail call. SqlInt and SqlText shape grid
 * values before they are joined into SQL text.
 */
using System;
using Infragistics.WebUI.UltraWebGrid;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eLeave
{
    public partial class LeaveView : ELeaveBasePage
    {
        /// <summary>
        /// Withdraws every selected leave application, or selected single days of one, on the grid.
        /// A checked parent row withdraws the whole application. Otherwise checked child day rows
        /// are split off into a new application, and that copy is withdrawn. Each failed database
        /// statement shows its error, closes the connection and stops the loop, so rows already
        /// handled stay withdrawn.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            // A reason is needed only when the WithdrawReason setting is "1" and the reason field
            // is shown. Whitespace-only text counts as empty.
            if (ELeaveSession.WithdrawReason == "1" && trReason.Visible && txtReason.Text.ToTrim() == "")
            {
                // The prompt comes before OpenDB, so no connection is opened when the reason is
                // missing.
                MsgBox.MsgPrompt(this, "Please enter the reason for withdraw!");
                return;
            }

            // DbConn is opened here and passed by ref to adpLeave calls. Every path out of the
            // method after this point calls CloseDB first.
            OpenDB();

            // sExec carries the split-path statements, so sSql can stay free for reason updates
            // and withdrawal statements.
            string sSql = string.Empty, sExec = string.Empty;
            // blnIsExecuted always holds the result of the latest statement. blnIsApproved is
            // reset before each status test so an earlier row's result never carries over.
            bool blnIsExecuted = false, blnIsApproved = false;
            // Counts checked parent rows, plus parents that have at least one checked day. A zero
            // count at the end decides between the "select a record" prompt and rebinding the
            // grid.
            int intSelectedCount = 0;

            // The bound is inclusive of Count - 1, so an empty grid skips the loop entirely. The
            // same index i addresses both the grid row and the colSelect cell item.
            for (int i = 0; i <= UltraWebGrid1.Rows.Count - 1; i++)
            {
                // The templated column is looked up again on every pass. The result is the same
                // column each time.
                TemplatedColumn tmpCol =
                    (TemplatedColumn)UltraWebGrid1.Columns.FromKey("colSelect");
                // CellItems of the top-band column are indexed by row position, so cell item i
                // belongs to grid row i.
                CellItem tmpCell = (CellItem)tmpCol.CellItems[i];
                System.Web.UI.WebControls.CheckBox chkSelect =
                    tmpCell.FindControl("chkSelect") as System.Web.UI.WebControls.CheckBox;
                // sSql serves as the selection flag here before it is reused for SQL.
                sSql = string.Empty;
                // The 'as' cast yields null when the cell holds no checkbox. Such a row counts as
                // unselected and goes to the day-row branch.
                if (chkSelect != null && chkSelect.Checked)
                    sSql = "true";

                if (sSql == "true")
                {
                    // The count rises before any status or linkage check. A selected row that is
                    // then refused still counts, and the final "select a record" prompt stays
                    // hidden.
                    intSelectedCount++;

                    // Exceptions from Convert.ToDateTime on START_DATE, or from SqlInt on a bad
                    // AUTOINC, land in the catch below. Exceptions from the grid lookups land
                    // there too.
                    try
                    {
                        // Both tests below read the displayed status text. For example,
                        // "Recommended" with WithdrawLevel "1" leaves this false and shows the
                        // pending-only message.
                        blnIsApproved = false;
                        // Pending leave can always be withdrawn. Recommended leave can be
                        // withdrawn only when WithdrawLevel is "2".
                        if (UltraWebGrid1.Rows[i].Cells.FromKey("APRROVED").Text.ToTrim() == "Pending")
                            blnIsApproved = true;

                        // With WithdrawLevel "2", both "Pending" and "Recommended" rows pass. Any
                        // other status text never does.
                        if (ELeaveSession.WithdrawLevel == "2" && UltraWebGrid1.Rows[i].Cells.FromKey("APRROVED").Text.ToTrim() == "Recommended")
                            blnIsApproved = true;

                        // Only rows that passed the status test reach the double-process check and
                        // any database change.
                        if (blnIsApproved)
                        {
                            // These four values feed the double-process check. A cell with null or
                            // empty text leaves its value as the empty string.
                            string sAUTOINC = "", sHR_RECOMMEND = "", CANCEL_FLAG = "", _APRROVED_ = "";
                            // IsNullOrEmpty is tested before ToTrim, so whitespace-only text is
                            // trimmed to "" rather than skipped.
                            if (!string.IsNullOrEmpty(UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text))
                                sAUTOINC = UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text.ToTrim();

                            if (!string.IsNullOrEmpty(UltraWebGrid1.Rows[i].Cells.FromKey("HR_RECOMMEND").Text))
                                sHR_RECOMMEND = UltraWebGrid1.Rows[i].Cells.FromKey("HR_RECOMMEND").Text.ToTrim();

                            if (!string.IsNullOrEmpty(UltraWebGrid1.Rows[i].Cells.FromKey("CANCEL_FLAG").Text))
                                CANCEL_FLAG = UltraWebGrid1.Rows[i].Cells.FromKey("CANCEL_FLAG").Text.ToTrim();

                            if (!string.IsNullOrEmpty(UltraWebGrid1.Rows[i].Cells.FromKey("_APRROVED_").Text))
                                _APRROVED_ = UltraWebGrid1.Rows[i].Cells.FromKey("_APRROVED_").Text.ToTrim();

                            // If this check fails, the whole batch stops. Rows earlier in the grid
                            // have already been withdrawn.
                            if (!adpLeave.CheckToAvoidDoubleProcess(ref DbConn, sAUTOINC, sHR_RECOMMEND, CANCEL_FLAG, _APRROVED_))
                            {
                                // The adapter's ErrMsg explains why the row was rejected.
                                MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                                // The connection is closed before returning. No later grid rows
                                // are processed.
                                CloseDB();
                                return;
                            }
                            // Only applications with an empty CANNUID go through. Rows with a
                            // CANNUID get the child care linkage message instead.
                            if (UltraWebGrid1.Rows[i].Cells.FromKey("CANNUID").Text == null
                                || UltraWebGrid1.Rows[i].Cells.FromKey("CANNUID").Text.ToTrim() == ""
                                )
                            {
                                //send email to loginer & his supervisor id ADM or sup
                                try
                                {
                                    // Admins send mail only when MailByAdm is "1". Their reason is
                                    // not saved to the record.
                                    if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR"
                                        || LoginSession.IsProfileAdmin == "1" || LoginSession.ELeaveAccess == "admin"
                                        )
                                    {
                                        // When MailByAdm is not "1", an admin sends no mail, but
                                        // the withdrawal statements below still run.
                                        if (ELeaveSession.MailByAdm == "1")
                                        {
                                            // MailTemplate "1" uses adpLeave.SendEmail with
                                            // objLeaveClass. Any other value uses NotifyWithEMail
                                            // with the employee code, "Withdraw" and the AUTOINC.
                                            if (ELeaveSession.MailTemplate == "1")
                                            {
                                                // "Approved" is the default action. Only started
                                                // leave under WithdrawAppr "1" changes it.
                                                string sAction = "Approved";
                                                // Leave that has started, when WithdrawAppr is "1",
                                                // is sent out as "Pending" because it waits for
                                                // approval instead of being removed.
                                                if (ELeaveSession.WithdrawAppr == "1"
                                                    && Convert.ToDateTime(UltraWebGrid1.Rows[i].Cells.FromKey("START_DATE").Text) <= System.DateTime.Now
                                                    )
                                                    sAction = "Pending";

                                                // The notification refers to the whole application
                                                // by its AUTOINC.
                                                objLeaveClass.lblID = UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text.ToTrim();
                                                // objLeaveClass is shared by every row and path, so
                                                // all of its fields are assigned again before each
                                                // SendEmail call.
                                                objLeaveClass.Action = sAction;
                                                objLeaveClass.Page = "View Leave";
                                                // Both values come from the current request's server
                                                // variables and go into the mail request as they
                                                // are.
                                                objLeaveClass.APPL_PHYSICAL_PATH = Request.ServerVariables["APPL_PHYSICAL_PATH"];
                                                objLeaveClass.IP = Request.ServerVariables["REMOTE_ADDR"];
                                                // Cancel false with Withdraw true marks the request
                                                // as a withdrawal rather than a cancellation.
                                                objLeaveClass.Cancel = false;
                                                objLeaveClass.Withdraw = true;
                                                // A failed send only shows the adapter's message.
                                                // The row is still withdrawn below.
                                                if (!adpLeave.SendEmail(ref DbConn, objLeaveClass))
                                                {
                                                    MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                                                }
                                            }
                                            else
                                                NotifyWithEMail(UltraWebGrid1.Rows[i].Cells.FromKey("EMPCODE").Text.ToTrim(), "Withdraw",
                                                    UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text.ToTrim(), false);
                                        }
                                    }
                                    else
                                    {
                                        // Supervisors' reasons go to REMARKS2 and everyone else's
                                        // to REMARKS. The update also covers rows linked through
                                        // CANNUID.
                                        if (trReason.Visible && txtReason.Text.ToTrim() != "")
                                        {
                                            // The reason update matches the application by AUTOINC
                                            // and any rows that hold it in CANNUID, so linked rows
                                            // get the same remark.
                                            if (LoginSession.ELeaveAccess == "sup")
                                                sSql = "update EMPLEAVE set REMARKS2 = '" + txtReason.Text.ToTrim().Replace("'", "''") + "',MODIFIED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "' where AUTOINC = " +
                                                    SqlInt(UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text) + " or CANNUID = " + SqlInt(UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text);
                                            else
                                                sSql = "update EMPLEAVE set REMARKS = '" + txtReason.Text.ToTrim().Replace("'", "''") + "',MODIFIED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "' where AUTOINC = " +
                                                    SqlInt(UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text) + " or CANNUID = " + SqlInt(UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text);
                                            // A failure here stops the batch before this row's
                                            // notification or withdrawal runs.
                                            blnIsExecuted = DbConn.ExecuteNonQuery(sSql, false);
                                            if (!blnIsExecuted)
                                            {
                                                // The database error text is shown as it is.
                                                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                                CloseDB();
                                                return;
                                            }
                                        }

                                        // Unlike the admin branch, other users always send a
                                        // notification; no MailByAdm test applies.
                                        if (ELeaveSession.MailTemplate == "1")
                                        {
                                            // Same action rule as the admin branch: "Pending" only
                                            // for started leave when WithdrawAppr is "1".
                                            string sAction = "Approved";
                                            if (ELeaveSession.WithdrawAppr == "1"
                                                && Convert.ToDateTime(UltraWebGrid1.Rows[i].Cells.FromKey("START_DATE").Text) <= System.DateTime.Now
                                                )
                                                sAction = "Pending";

                                            // The notification names the whole application by its
                                            // trimmed AUTOINC.
                                            objLeaveClass.lblID = UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text.ToTrim();
                                            objLeaveClass.Action = sAction;
                                            objLeaveClass.Page = "View Leave";
                                            objLeaveClass.APPL_PHYSICAL_PATH = Request.ServerVariables["APPL_PHYSICAL_PATH"];
                                            objLeaveClass.IP = Request.ServerVariables["REMOTE_ADDR"];
                                            objLeaveClass.Cancel = false;
                                            objLeaveClass.Withdraw = true;
                                            // Mail failure is reported but not fatal. The empty
                                            // catch after this block also ignores any exception
                                            // thrown while preparing or sending mail, and the
                                            // withdrawal steps still run.
                                            if (!adpLeave.SendEmail(ref DbConn, objLeaveClass))
                                            {
                                                MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                                            }
                                        }
                                        else
                                            NotifyWithEMail(UltraWebGrid1.Rows[i].Cells.FromKey("EMPCODE").Text.ToTrim(), "Withdraw",
                                                    UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text.ToTrim(), false);

                                    }

                                }
                                catch
                                {

                                }

                                // Leave that has already begun is flagged 'X' with CANCEL_FLAG '0'
                                // for approval and is not deleted.
                                if (ELeaveSession.WithdrawAppr == "1"
                                    && Convert.ToDateTime(UltraWebGrid1.Rows[i].Cells.FromKey("START_DATE").Text) <= System.DateTime.Now)
                                {
                                    // update flag back
                                    sSql = "update EMPLEAVE SET APRROVED='X', CANCEL_FLAG='0',MODIFIED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "' where ID = " +
                                        SqlInt(UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text) + " or CANNUID = " + SqlInt(UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text);
                                    // This update filters on the ID column with the AUTOINC value,
                                    // plus CANNUID matches. No LEAV_TRX rows are touched on this
                                    // path.
                                    blnIsExecuted = DbConn.ExecuteNonQuery(sSql, false);
                                    if (!blnIsExecuted)
                                    {
                                        // A failed flag update closes the connection and ends the
                                        // batch.
                                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                        CloseDB();
                                        return;
                                    }
                                }
                                else
                                {
                                    // keep details when prompt is yes
                                    if (ELeaveSession.KeepDetails == "1")
                                        sSql = "update LEAV_TRX set APPROVED='W' where ID = " + SqlInt(UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text) +
                                            " or CANNUID = " + SqlInt(UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text);
                                    else
                                        sSql = "delete from LEAV_TRX where ID = " + SqlInt(UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text) +
                                            " or CANNUID = " + SqlInt(UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text);
                                    // LEAV_TRX is changed before EMPLEAVE. A failure here returns
                                    // with this row's EMPLEAVE record unchanged.
                                    blnIsExecuted = DbConn.ExecuteNonQuery(sSql, false);
                                    if (!blnIsExecuted)
                                    {
                                        // The error is shown and the remaining rows are left as
                                        // they are.
                                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                        CloseDB();
                                        return;
                                    }

                                    // KeepDetails "1" keeps the header row, marked 'W' with
                                    // CANCEL_FLAG cleared. Otherwise the header and its
                                    // CANNUID-linked rows are deleted by AUTOINC.
                                    if (ELeaveSession.KeepDetails == "1")
                                        sSql = "update EMPLEAVE SET APRROVED='W', CANCEL_FLAG='',MODIFIED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "' where ID = " +
                                      SqlInt(UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text) + " or CANNUID = " + SqlInt(UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text);
                                    else
                                        sSql = "delete from EMPLEAVE where AUTOINC = " +
                                            SqlInt(UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text) + " or CANNUID = " + SqlInt(UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text);
                                    // A failure here can leave LEAV_TRX already changed while
                                    // EMPLEAVE is not.
                                    blnIsExecuted = DbConn.ExecuteNonQuery(sSql, false);
                                    if (!blnIsExecuted)
                                    {
                                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                        CloseDB();
                                        return;
                                    }

                                    // Travel details are removed only when a travel sub-query is
                                    // configured.
                                    if (ELeaveSession.TravelSubSql != "")
                                    {
                                        // Travel rows are matched by ID only. Rows linked through
                                        // CANNUID are not included.
                                        sSql = "delete from LEAVETRAVELINFO where ID = " + SqlInt(UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text);
                                        blnIsExecuted = DbConn.ExecuteNonQuery(sSql, false);
                                        if (!blnIsExecuted)
                                        {
                                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                            CloseDB();
                                            return;
                                        }
                                    }
                                }
                            }
                            else
                                MsgBox.MsgPrompt(this, "Delete denied! This record has a linkage with child care leave record.");
                        }
                        else
                            MsgBox.MsgPrompt(this, "Only " + ELeaveSession.PendingText.ToLower() + " leave can be withdrawn.");
                    }
                    catch (Exception ex)
                    {
                        // An error on one whole-application row is shown, and the loop goes on to
                        // the next row.
                        MsgBox.MsgPrompt(this, "Error: " + ex.Message);
                    }
                }
                else
                {
                    // An unselected parent is searched for checked day rows.
                    if (UltraWebGrid1.Rows[i].HasChildRows)
                    {
                        // blnIsChild first records whether any day under this parent is checked.
                        // It is reset and reused later to record whether any day was actually
                        // split off.
                        bool blnIsChild = false;
                        // Offset into the flat list of band-1 cell items, summed from the child
                        // row counts of all earlier parents.
                        int iChildCount = 0;

                        // get iChildCount and compare checkbox of loaded and shown sub rows
                        for (int iLoadedCount = 0; iLoadedCount < i; iLoadedCount++)
                            iChildCount += UltraWebGrid1.Rows[iLoadedCount].Rows.Count;

                        // This first pass only decides whether the parent has work. The second
                        // pass below does the processing.
                        for (int iIndex = 0; iIndex < UltraWebGrid1.Rows[i].Rows.Count; iIndex++)
                        {
                            tmpCol =
                                (TemplatedColumn)UltraWebGrid1.Bands[1].Columns.FromKey("colSelect");
                            // Band-1 cell items form one list across all parents. For example, if
                            // parents 0 and 1 have 3 and 2 day rows, parent 2's first day is
                            // CellItems[5].
                            tmpCell = (CellItem)tmpCol.CellItems[iIndex + iChildCount];
                            chkSelect =
                                tmpCell.FindControl("chkSelect") as System.Web.UI.WebControls.CheckBox;

                            // One checked day is enough to mark this parent. The break makes each
                            // parent count once toward intSelectedCount.
                            if (chkSelect.Checked)
                            {
                                // The parent counts once toward intSelectedCount, however many of
                                // its days are checked.
                                intSelectedCount++;
                                blnIsChild = true;
                                break;
                            }
                        }

                        // Parents with no checked day are skipped with no database work.
                        if (blnIsChild)
                        {
                            // These values are reset for each parent. sAmendSql stays empty until
                            // the copy is inserted, and that decides when the copy gets created.
                            blnIsExecuted = false;
                            sExec = "";
                            string sUpdateField = "";
                            // sHR_RECOMMEND is fixed at "0" and is the value written to the moved
                            // transactions.
                            string sHR_RECOMMEND = "0", sAutoInc = "", sEmpCode = "", sYmd = "", sHdValue = "", sSd = "", sEd = "", sNewSd = "", sNewEd = "";
                            string sAmendSql = "";
                            // dOg and dOh hold the parent's totals. dNg and dNh add up the checked
                            // days and start at zero for each parent.
                            double dOg = 0, dOh = 0, dNg = 0, dNh = 0;
                            // Exceptions inside this try are ignored by the empty catch below. A
                            // statement that reports failure still closes the connection and
                            // returns.
                            try
                            {
                                // Admins, and SA users with SaAutoAppr set to "1", skip saving the
                                // reason.
                                if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR"
                                    || LoginSession.IsProfileAdmin == "1" || LoginSession.ELeaveAccess == "admin"
                                    || (LoginSession.IsSA == "1" && LoginSession.ELeaveAccess == "sa" && ELeaveSession.SaAutoAppr == "1")
                                    )
                                {
                                }
                                else
                                {
                                    // The remark is written to the parent before the split. The
                                    // insert below copies REMARKS and REMARKS2, so the new copy
                                    // inherits it.
                                    if (trReason.Visible && txtReason.Text.ToTrim() != "")
                                    {
                                        if (LoginSession.ELeaveAccess == "sup")
                                            sSql = "update EMPLEAVE set REMARKS2 = '" + txtReason.Text.ToTrim().Replace("'", "''") + "',MODIFIED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "' where AUTOINC = " +
                                                SqlInt(UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text) + " or CANNUID = " + SqlInt(UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text);
                                        else
                                            sSql = "update EMPLEAVE set REMARKS = '" + txtReason.Text.ToTrim().Replace("'", "''") + "',MODIFIED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "' where AUTOINC = " +
                                                SqlInt(UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text) + " or CANNUID = " + SqlInt(UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text);
                                        // This runs even when the parent later fails the status
                                        // test and no day is split off.
                                        blnIsExecuted = DbConn.ExecuteNonQuery(sSql, false);
                                        if (!blnIsExecuted)
                                        {
                                            // The error is shown and the batch stops.
                                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                            CloseDB();
                                            return;
                                        }
                                    }
                                }
                            }
                            catch
                            {

                            }

                            // The parent's status is checked after the reason update. Checked days
                            // under a parent that cannot be withdrawn are passed over with no
                            // message.
                            blnIsApproved = false;
                            // Same status rule as the whole-application path, read from the parent
                            // row's displayed text.
                            if (UltraWebGrid1.Rows[i].Cells.FromKey("APRROVED").Text.ToTrim() == "Pending")
                                blnIsApproved = true;

                            // WithdrawLevel "2" also admits "Recommended" parents here.
                            if (ELeaveSession.WithdrawLevel == "2" && UltraWebGrid1.Rows[i].Cells.FromKey("APRROVED").Text.ToTrim() == "Recommended")
                                blnIsApproved = true;

                            // get iChildCount and compare checkbox of loaded rows, compare sub rows selected & call delete
                            blnIsChild = false;
                            // Recomputed the same way as iChildCount, giving this parent's first
                            // index in the band-1 cell item list.
                            int iChildSelected = 0;

                            // Adds the day row counts of every earlier parent.
                            for (int iLoadedCount = 0; iLoadedCount < i; iLoadedCount++)
                                iChildSelected += UltraWebGrid1.Rows[iLoadedCount].Rows.Count;

                            // This second pass visits every checked day, where the first pass
                            // stopped at the first one.
                            for (int iIndex = 0; iIndex < UltraWebGrid1.Rows[i].Rows.Count; iIndex++)
                            {
                                tmpCol =
                                    (TemplatedColumn)UltraWebGrid1.Bands[1].Columns.FromKey("colSelect");
                                // Same offset arithmetic as the first pass, so the same checkbox
                                // is read for each day.
                                tmpCell = (CellItem)tmpCol.CellItems[iIndex + iChildSelected];
                                chkSelect =
                                    tmpCell.FindControl("chkSelect") as System.Web.UI.WebControls.CheckBox;

                                // Unchecked days stay with the parent and keep their LEAV_TRX
                                // rows.
                                if (chkSelect.Checked)
                                {
                                    // When the parent failed the status test, blnIsChild stays
                                    // false and nothing below runs for it.
                                    if (blnIsApproved)
                                    {
                                        // Setting this true makes the copy's withdrawal and the
                                        // parent's adjustment run after the loop.
                                        blnIsChild = true;

                                        //set variables of parent
                                        sAutoInc = SqlInt(UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text);
                                        // The parent values are assigned again for each checked
                                        // day, always with the same parent data.
                                        sEmpCode = UltraWebGrid1.Rows[i].Cells.FromKey("EMPCODE").Text.ToTrim();
                                        // The day's date goes through GetAdsDate, the same
                                        // conversion used for the parent's dates, before it is put
                                        // into the WHERE clauses.
                                        sYmd = DataUtil.DateUtil.GetAdsDate(UltraWebGrid1.Rows[i].Rows[iIndex].Cells.FromKey("DATE").Text.ToTrim());
                                        // AM_PM tells apart the half-day transactions that share
                                        // one date.
                                        sHdValue = UltraWebGrid1.Rows[i].Rows[iIndex].Cells.FromKey("AM_PM").Text.ToTrim();
                                        sSd = DataUtil.DateUtil.GetAdsDate(UltraWebGrid1.Rows[i].Cells.FromKey("START_DATE").Text.ToTrim());
                                        sEd = DataUtil.DateUtil.GetAdsDate(UltraWebGrid1.Rows[i].Cells.FromKey("END_DATE").Text.ToTrim());
                                        // The parent's DAY and HOUR totals are compared with the
                                        // summed checked days once the loop ends.
                                        dOg = Convert.ToDouble(UltraWebGrid1.Rows[i].Cells.FromKey("DAY").Text.ToTrim());
                                        dOh = Convert.ToDouble(UltraWebGrid1.Rows[i].Cells.FromKey("HOUR").Text.ToTrim());

                                        //set variables of child: find the other's start_date as left and other's end_date as right
                                        if (string.IsNullOrEmpty(sNewEd))
                                            sNewSd = DataUtil.DateUtil.GetAdsDate(UltraWebGrid1.Rows[i].Rows[iIndex].Cells.FromKey("DATE").Text.ToTrim());
                                        // The new start date is set only while sNewEd is empty,
                                        // that is on the first checked day. The end date moves on
                                        // with every checked day. For example, checking the 3rd
                                        // and 5th of a five-day leave gives a range from the 3rd
                                        // to the 5th, and the 4th falls inside it although it
                                        // stays with the parent.
                                        sNewEd = DataUtil.DateUtil.GetAdsDate(UltraWebGrid1.Rows[i].Rows[iIndex].Cells.FromKey("DATE").Text.ToTrim());
                                        // The day and hour totals add up over all selected days.
                                        // They become the copy's DAY and HOUR and are subtracted
                                        // from the parent.
                                        dNg += Convert.ToDouble(UltraWebGrid1.Rows[i].Rows[iIndex].Cells.FromKey("DAY").Text.ToTrim());
                                        // For example, a full day of 1 and 8 plus a half day of
                                        // 0.5 and 4 gives dNg 1.5 and dNh 12.
                                        dNh += Convert.ToDouble(UltraWebGrid1.Rows[i].Rows[iIndex].Cells.FromKey("HOUR").Text.ToTrim());

                                        // Only the first selected day creates the copy of the
                                        // parent application. Later selected days reuse its
                                        // AUTOINC held in sAmendSql.
                                        if (string.IsNullOrEmpty(sAmendSql))
                                        {
                                            // The copy takes every listed column from the parent,
                                            // including its old DAY, HOUR, dates and status. The
                                            // update after the loop overwrites DAY, HOUR and the
                                            // dates. AUTOINC and ID are not in the list, so the
                                            // copy gets a new AUTOINC.
                                            sExec = "insert into EMPLEAVE " +
                                                "(EMPCODE,LEAVE_CODE,PERIOD,START_DATE,YEAR,MONTH,END_DATE,DAY,HOUR,APRROVED,REMARKS,AMPM,REFERENCE,CONFIRM,SEND_DATE,SEND_WHO,WHICH_SENT,SEND_HOUR,CANCEL_FLAG,OFFDATE,APPLIER,HR_RECOMMEND,USERID,APPROVED_DATE,OFF_DAY,BATCH,SENT,MATE,MARRIAGE,cdoff,CRVR,OVERSEAS,COUNTRY,CTY_REMARKS,HOSPITAL,PATIENTS,MDFNO,ISURGENT,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,STIN,STIN2,STIN3,SUPPDOC_SENDDATE,SUPPDOC_SENDHR,MODIFIED_DATE,ETC_LINK,TRN_ID,EMAIL_CC,cAnnuID,COMP_PERSON,TEMP1,TEMP2,TEMP3,STIN_2,STIN2_2,STIN3_2,STIN_3,STIN2_3,STIN3_3,SHIFT,TIMEIN,TIMEOUT,ATTACHMENT1,EMAIL_CC2,REMARKS2,FAMILYACCOMPANIED,AUTHORISER,AUTHORISED,APPLY_DATE,TRANS_NO,CLIENT_CODE,COUNTRY_CODE,CASH_ADVANCE,CO_ID,EMP_MODIFIED_DATE,SUP_MODIFIED_DATE,SUPERVISOR_CODE4,STIN4,STIN4_2,STIN4_3,TEMP4,SUPERVISOR_CODE5,STIN5,STIN5_2,STIN5_3,TEMP5,APPROVER1,APPROVER2,APPROVER3,APPROVER4,APPROVER5) " +
                                                "select EMPCODE,LEAVE_CODE,PERIOD,START_DATE,YEAR,MONTH,END_DATE,DAY,HOUR,APRROVED,REMARKS,AMPM,REFERENCE,CONFIRM,SEND_DATE,SEND_WHO,WHICH_SENT,SEND_HOUR,CANCEL_FLAG,OFFDATE,APPLIER,HR_RECOMMEND,USERID,APPROVED_DATE,OFF_DAY,BATCH,SENT,MATE,MARRIAGE,cdoff,CRVR,OVERSEAS,COUNTRY,CTY_REMARKS,HOSPITAL,PATIENTS,MDFNO,ISURGENT,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,STIN,STIN2,STIN3,SUPPDOC_SENDDATE,SUPPDOC_SENDHR,MODIFIED_DATE,ETC_LINK,TRN_ID,EMAIL_CC,cAnnuID,COMP_PERSON,TEMP1,TEMP2,TEMP3,STIN_2,STIN2_2,STIN3_2,STIN_3,STIN2_3,STIN3_3,SHIFT,TIMEIN,TIMEOUT,ATTACHMENT1,EMAIL_CC2,REMARKS2,FAMILYACCOMPANIED,AUTHORISER,AUTHORISED,APPLY_DATE,TRANS_NO,CLIENT_CODE,COUNTRY_CODE,CASH_ADVANCE,CO_ID,EMP_MODIFIED_DATE,SUP_MODIFIED_DATE,SUPERVISOR_CODE4,STIN4,STIN4_2,STIN4_3,TEMP4,SUPERVISOR_CODE5,STIN5,STIN5_2,STIN5_3,TEMP5,APPROVER1,APPROVER2,APPROVER3,APPROVER4,APPROVER5 from EMPLEAVE where ID = " + sAutoInc;
                                            // If the insert fails, no copy exists and the batch
                                            // stops with the parent unchanged.
                                            blnIsExecuted = DbConn.ExecuteNonQuery(sExec, false);
                                            if (!blnIsExecuted)
                                            {
                                                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                                CloseDB();
                                                return;
                                            }


                                            // The copy's AUTOINC is taken as the highest AUTOINC
                                            // for this employee. This relies on the insert just
                                            // above being that employee's newest row.
                                            sExec = "select top 1 AUTOINC from EMPLEAVE where EMPCODE = '" + SqlText(sEmpCode) + "' order by AUTOINC desc";
                                            // ExecuteScalar writes the result into sAmendSql by
                                            // ref. From now on it is both the copy's key in SQL
                                            // text and the marker that the copy exists.
                                            blnIsExecuted = DbConn.ExecuteScalar(sExec, false, ref sAmendSql);
                                            if (!blnIsExecuted)
                                            {
                                                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                                CloseDB();
                                                return;
                                            }

                                            // Sets ID to AUTOINC on every row of this employee
                                            // with the parent's start and end dates. That covers
                                            // both the parent and the new copy.
                                            sExec = "update EMPLEAVE set ID = AUTOINC where EMPCODE = '" + SqlText(sEmpCode) + "' and START_DATE = '" + SqlText(sSd) + "' and END_DATE = '" + SqlText(sEd) + "'";
                                            // After this update the copy's ID equals its AUTOINC.
                                            // The LEAV_TRX move and the withdrawal statements
                                            // match on that.
                                            blnIsExecuted = DbConn.ExecuteNonQuery(sExec, false);
                                            if (!blnIsExecuted)
                                            {
                                                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                                CloseDB();
                                                return;
                                            }

                                        }

                                        // Moves this day's transaction from the parent's ID to the
                                        // copy. The filter on date and AM_PM picks out the single
                                        // half or whole day.
                                        sExec = "update LEAV_TRX set ID = " + sAmendSql + ",LOG_MSG='UID=ELEAVE DT:" + DateTime.Now.ToString("yyyyMMddhhmmss") + "' where EMPCODE = '" + SqlText(sEmpCode) + "' and DATE = '" + SqlText(sYmd) + "' and AM_PM = '" + SqlText(sHdValue) + "' and ID = " + sAutoInc;
                                        // The trailing "ID = sAutoInc" matches only rows still
                                        // under the parent. In the LOG_MSG timestamp, hh is the
                                        // 12-hour hour.
                                        blnIsExecuted = DbConn.ExecuteNonQuery(sExec, false);
                                        if (!blnIsExecuted)
                                        {
                                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                            CloseDB();
                                            return;
                                        }

                                        // Resets HR_RECOMMEND to "0" on all transactions now under
                                        // the copy.
                                        sExec = "update LEAV_TRX set HR_RECOMMEND = '" + sHR_RECOMMEND + "',LOG_MSG='UID=ELEAVE DT:" + DateTime.Now.ToString("yyyyMMddhhmmss") + "' where ID = " + sAmendSql + " or CANNUID = " + sAmendSql;
                                        // This runs once per checked day, each time over all
                                        // transactions now under the copy or linked to it by
                                        // CANNUID.
                                        blnIsExecuted = DbConn.ExecuteNonQuery(sExec, false);
                                        if (!blnIsExecuted)
                                        {
                                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                            CloseDB();
                                            return;
                                        }
                                    }
                                }
                            }

                            // blnIsChild is true only when at least one day was processed, so
                            // sAmendSql holds the copy's AUTOINC here.
                            if (blnIsChild)
                            {
                                // when both sub days and hours are withdrawn, delete parent leave
                                sUpdateField = " , DAY = " + dNg.ToString() + ", HOUR = " + dNh.ToString() + ", START_DATE = '" + SqlText(sNewSd) + "', END_DATE = '" + SqlText(sNewEd) + "'";
                                // The copy's DAY and HOUR become the summed checked days, and its
                                // dates become the first-to-last checked range. The reason, if
                                // given, is appended to the same SET list.
                                if (trReason.Visible && txtReason.Text.ToTrim() != "")
                                {
                                    if (LoginSession.ELeaveAccess == "sup")
                                        sUpdateField = sUpdateField + " ,REMARKS2 = '" + txtReason.Text.ToTrim().Replace("'", "''") + "'";
                                    else
                                        sUpdateField = sUpdateField + " ,REMARKS = '" + txtReason.Text.ToTrim().Replace("'", "''") + "'";
                                }
                                // The copy is then withdrawn the same way as a whole application:
                                // flagged for approval, marked 'W', or deleted.
                                sSql = "update EMPLEAVE SET MODIFIED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "' " + sUpdateField + " where AUTOINC = " +
                                    sAmendSql + " or CANNUID = " + sAmendSql;
                                // One statement corrects the copy and any rows linked to it by
                                // CANNUID. A failure leaves the copy still showing the parent's
                                // full totals.
                                blnIsExecuted = DbConn.ExecuteNonQuery(sSql, false);
                                if (!blnIsExecuted)
                                {
                                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                    CloseDB();
                                    return;
                                }

                                // Mail follows the same MailTemplate choice as the
                                // whole-application path, but it is always sent, whoever the user
                                // is.
                                if (ELeaveSession.MailTemplate == "1")
                                {
                                    // The action is decided by the parent's START_DATE cell, not
                                    // by the copy's new start date.
                                    string sAction = "Approved";
                                    if (ELeaveSession.WithdrawAppr == "1"
                                        && Convert.ToDateTime(UltraWebGrid1.Rows[i].Cells.FromKey("START_DATE").Text) <= System.DateTime.Now
                                        )
                                        sAction = "Pending";

                                    // The notification refers to the split-off copy, not the
                                    // parent.
                                    objLeaveClass.lblID = sAmendSql;
                                    // The remaining fields are set as in the other paths, with
                                    // Withdraw true and Cancel false.
                                    objLeaveClass.Action = sAction;
                                    objLeaveClass.Page = "View Leave";
                                    objLeaveClass.APPL_PHYSICAL_PATH = Request.ServerVariables["APPL_PHYSICAL_PATH"];
                                    objLeaveClass.IP = Request.ServerVariables["REMOTE_ADDR"];
                                    objLeaveClass.Cancel = false;
                                    objLeaveClass.Withdraw = true;
                                    // A failed send is reported and the copy is still withdrawn
                                    // below.
                                    if (!adpLeave.SendEmail(ref DbConn, objLeaveClass))
                                    {
                                        MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                                    }
                                }
                                else
                                    NotifyWithEMail(UltraWebGrid1.Rows[i].Cells.FromKey("EMPCODE").Text.ToTrim(), "Withdraw",
                                    sAmendSql, false);

                                // The same rule as for whole applications applies to the copy:
                                // started leave is sent for approval.
                                if (ELeaveSession.WithdrawAppr == "1"
                                    && Convert.ToDateTime(UltraWebGrid1.Rows[i].Cells.FromKey("START_DATE").Text) <= System.DateTime.Now)
                                {
                                    // This filters on AUTOINC, where the whole-application path
                                    // uses ID. The two match for the copy because its ID was set
                                    // to its AUTOINC.
                                    sSql = "update EMPLEAVE SET APRROVED='X', CANCEL_FLAG='0',MODIFIED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "' where AUTOINC = " + sAmendSql + " or CANNUID = " + sAmendSql;
                                    blnIsExecuted = DbConn.ExecuteNonQuery(sSql, false);
                                    if (!blnIsExecuted)
                                    {
                                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                        CloseDB();
                                        return;
                                    }
                                }
                                else
                                {
                                    // keep details when prompt is yes
                                    if (ELeaveSession.KeepDetails == "1")
                                        sSql = "update LEAV_TRX set APPROVED='W' where ID = " + sAmendSql + " or CANNUID = " + sAmendSql;
                                    else
                                        sSql = "delete from LEAV_TRX where ID = " + sAmendSql + " or CANNUID = " + sAmendSql;
                                    // The moved transactions are marked 'W' or deleted before the
                                    // copy's header row.
                                    blnIsExecuted = DbConn.ExecuteNonQuery(sSql, false);
                                    if (!blnIsExecuted)
                                    {
                                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                        CloseDB();
                                        return;
                                    }

                                    // The header rule is the same as for whole applications: 'W'
                                    // with CANCEL_FLAG cleared, or deletion together with
                                    // CANNUID-linked rows.
                                    if (ELeaveSession.KeepDetails == "1")
                                        sSql = "update EMPLEAVE SET APRROVED='W', CANCEL_FLAG='',MODIFIED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "' where AUTOINC = " + sAmendSql + " or CANNUID = " + sAmendSql;
                                    else
                                        sSql = "delete from EMPLEAVE where AUTOINC = " + sAmendSql + " or CANNUID = " + sAmendSql;
                                    // A failure here returns before the parent is reduced, so the
                                    // parent still shows its full totals.
                                    blnIsExecuted = DbConn.ExecuteNonQuery(sSql, false);
                                    if (!blnIsExecuted)
                                    {
                                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                        CloseDB();
                                        return;
                                    }

                                }

                                // When the selected days add up to the parent's full days and
                                // hours, nothing is left of the parent and it is deleted.
                                // Otherwise the parent keeps the rest. For example, a parent of 3
                                // days and 24 hours minus 1 day and 8 hours leaves 2 days and 16
                                // hours.
                                if (dOg == dNg && dOh == dNh)
                                {
                                    // The parent is found by employee, its original dates and its
                                    // ID. Those dates were never changed on the parent, so the
                                    // match still holds.
                                    sSql = "delete from EMPLEAVE where EMPCODE = '" + SqlText(sEmpCode) + "' and START_DATE = '" + SqlText(sSd) + "' and END_DATE = '" + SqlText(sEd) + "' and ID = " + sAutoInc;
                                    blnIsExecuted = DbConn.ExecuteNonQuery(sSql, false);
                                    if (!blnIsExecuted)
                                    {
                                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                        CloseDB();
                                        return;
                                    }
                                }
                                else
                                {
                                    // Only DAY and HOUR shrink. The parent keeps its original
                                    // START_DATE and END_DATE even when the split days lie at
                                    // either end.
                                    sSql = "update EMPLEAVE set DAY = " + (dOg - dNg).ToString() + ",HOUR = " + (dOh - dNh).ToString() + " where EMPCODE = '" + SqlText(sEmpCode) + "' and START_DATE = '" + SqlText(sSd) + "' and END_DATE = '" + SqlText(sEd) + "' and ID = " + sAutoInc;
                                    blnIsExecuted = DbConn.ExecuteNonQuery(sSql, false);
                                    if (!blnIsExecuted)
                                    {
                                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                        CloseDB();
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The prompt appears only when nothing was selected on a grid that has rows. Otherwise
            // the grid is rebound to show the changes.
            if (intSelectedCount == 0 && UltraWebGrid1.Rows.Count > 0)
            {
                // The grid is not rebound in this case, so it shows the same rows as before.
                MsgBox.MsgPrompt(this, "Please select the record to withdraw.");
                CloseDB();
            }
            else
            {
                // Also reached for an empty grid. Rebinding runs while DbConn is still open, and
                // CloseDB follows.
                BindData();
                CloseDB();
            }
        }

        /// <summary>
        /// Parses the grid text as a whole number before it is put into SQL, so only an integer's
        /// digits (with an optional sign) reach the statement. Surrounding spaces are trimmed.
        /// Empty or non-numeric text throws FormatException, and the per-row catch shows it for
        /// whole-application rows.
        /// </summary>
        private static string SqlInt(string value)
        {
            // For example, " 0042 " gives "42" and "-7" stays "-7". Null text throws when Trim is
            // called, and values beyond the long range throw OverflowException. The invariant
            // culture keeps the output free of group separators under any server culture.
            return long.Parse(value.Trim(), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture)
                .ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Doubles single quotes for SQL text literals. A null value is returned as null.
        /// </summary>
        private static string SqlText(string value)
        {
            // For example, O'Neil becomes O''Neil. No surrounding quotes are added; every caller
            // writes them into the SQL string itself.
            return value == null ? value : value.Replace("'", "''");
        }
    }
}
