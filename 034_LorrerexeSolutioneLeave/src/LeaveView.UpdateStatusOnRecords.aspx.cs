/*
 * Applies an approve, reject or authorise action to the leave applications ticked in a two-level
 * grid of application headers and their per-day child rows. A first pass only reads the grid: it
 * checks that something is ticked, blocks users from processing their own applications when that
 * setting is on, and counts selections so a one-at-a-time reject rule can be enforced. A second
 * pass writes to the database through the shared DbConn. When only some days of a header are
 * ticked, it first copies the header into a new EMPLEAVE row, moves those days' LEAV_TRX records
 * to the copy, and shrinks or deletes the original. Each affected application is then checked
 * against double processing, optionally logged, and handed to UpdateStatus, after which the grid
 * is rebound.
 */
#region "Using Directives"
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Infragistics.WebUI.UltraWebGrid;
using Infragistics.WebUI.Shared;
using AjaxControlToolkit;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.Class;
using Lorrerex.Engine.Leave;
using Lorrerex.DataUtil;
using System.Data.OleDb;
using TemplatedColumn = Infragistics.WebUI.UltraWebGrid.TemplatedColumn;
#endregion

namespace Lorrerex.eSolution.eLeave
{
    public partial class LeaveView : ELeaveBasePage
    {
        /// <summary>
        /// Runs the whole action for one button press: sStatus is the code passed on to
        /// UpdateStatus and used to pick the message verb and log action ("Y", "N" or "A" as the
        /// code maps them), and btnClick is stored only in the leave log record. Nothing is written
        /// until the read-only validation pass has finished, so a validation failure leaves the
        /// database untouched.
        /// </summary>
        private void UpdateStatusOnRecords(string sStatus, string btnClick)
        {
            // Reset for each header row and set to "true" only when that row's own checkbox is
            // ticked.
            string sValue = string.Empty;

            #region  "Validate any checkbox is selected"
            // flCheck stays true until any header or child day is found ticked. iSelLines counts
            // ticked applications, and a header counts once however many of its days are ticked.
            bool flCheck = true;
            int iSelLines = 0;

            // Walks from the last row to the first, the same order the update pass uses. Only band
            // 0 rows (application headers) are examined directly; child days are reached through
            // their header.
            for (int I = UltraWebGrid1.Rows.Count - 1; I >= 0; I--)
            {
                if (UltraWebGrid1.Rows[I].Band.Index == 0)
                {
                    #region WebGrid Checkbox Check

                    TemplatedColumn col = (TemplatedColumn)UltraWebGrid1.Columns.FromKey("colSelect");
                    CellItem cellitem = (CellItem)col.CellItems[I];
                    CheckBox chkSelect = cellitem.FindControl("chkSelect") as CheckBox;

                    sValue = string.Empty;

                    // A missing checkbox control is treated the same as an unticked one.
                    if (chkSelect != null && chkSelect.Checked == true)
                        sValue = "true";

                    if (sValue == "true")
                    {
                        flCheck = false;
                        iSelLines++;

                        // With NoSelfProcess set to "1", each ticked header's EMPCODE is compared
                        // with the logged-in employee number, and the first match aborts the whole
                        // action. The loop does not stop early in this branch, so every ticked row
                        // gets checked.
                        if (Convert.ToString(ELeaveSession.NoSelfProcess) == "1")
                        {
                            if (!string.IsNullOrEmpty(UltraWebGrid1.Rows[I].Cells.FromKey("EMPCODE").Text))
                                if (Convert.ToString(LoginSession.EmpNo) == UltraWebGrid1.Rows[I].Cells.FromKey("EMPCODE").Text.ToTrim())
                                {
                                    MsgBox.MsgPrompt(this, "You are not allowed to process your own application.");
                                    return;
                                }
                        }
                        else
                        {
                            // Without the self-process rule the scan only needs to know whether
                            // two or more applications are ticked, so it stops at the second one.
                            if (iSelLines >= 2)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        #region "Check Subgrid"

                        // An unticked header still counts as selected when at least one of its
                        // child days is ticked.
                        if (UltraWebGrid1.Rows[I].HasChildRows == true)
                        {
                            bool flSubCheck = false;
                            int iSubStrt = 0;

                            // The band 1 checkbox column keeps one flat CellItems list across all
                            // child rows, so the offset is the number of children under every
                            // earlier header. Example: if headers 0 and 1 have 3 and 2 days,
                            // header 2's first day is CellItems[5].
                            for (int h = 0; h < I; h++)
                                iSubStrt += UltraWebGrid1.Rows[h].Rows.Count;

                            for (int J = 0; J < UltraWebGrid1.Rows[I].Rows.Count; J++)
                            {
                                TemplatedColumn subcol = (TemplatedColumn)UltraWebGrid1.Bands[1].Columns.FromKey("colSelect");
                                CellItem subcellitem = (CellItem)subcol.CellItems[J + iSubStrt];
                                CheckBox subchkSelect = subcellitem.FindControl("chkSelect") as CheckBox;

                                // One ticked day is enough to count the header, so the scan of its
                                // days stops there.
                                if (subchkSelect.Checked == true)
                                {
                                    flCheck = false;
                                    flSubCheck = true;
                                    break;
                                }
                            }

                            // The header is counted once, and then gets the same self-process
                            // check as a directly ticked header.
                            if (flSubCheck == true)
                            {
                                iSelLines++;

                                if (Convert.ToString(ELeaveSession.NoSelfProcess) == "1")
                                {
                                    if (!string.IsNullOrEmpty(UltraWebGrid1.Rows[I].Cells.FromKey("EMPCODE").Text))
                                        if (Convert.ToString(LoginSession.EmpNo) == UltraWebGrid1.Rows[I].Cells.FromKey("EMPCODE").Text.ToTrim())
                                        {
                                            MsgBox.MsgPrompt(this, "You are not allowed to process your own application.");
                                            return;
                                        }
                                }
                                else
                                {
                                    // The child loop has already finished here, so this break
                                    // leaves the outer header loop.
                                    if (iSelLines >= 2)
                                    {
                                        break;
                                    }
                                }
                            }
                        }

                        #endregion
                    }

                    #endregion
                }
            }
            #endregion

            #region "Check Not Allow To Multiple Process"

            // Nothing ticked: only a prompt is shown and no connection is opened. Any status other
            // than "Y", "N" or "A" leaves the verb in the message blank.
            if (flCheck)
            {
                string sMsg = "";
                if (sStatus == "Y")
                    sMsg = "approve";
                else if (sStatus == "N")
                    sMsg = "reject";
                else if (sStatus == "A")
                    sMsg = "authorise";

                MsgBox.MsgPrompt(this, "No record is selected for " + sMsg + ", please tick the checkbox!");
            }
            else
            {
                // With Reject1By1 set to "1", a reject is refused when two or more applications
                // are ticked. Approve and authorise are not limited.
                if (ELeaveSession.Reject1By1 == "1" && sStatus == "N")
                {
                    if (iSelLines >= 2)
                    {
                        MsgBox.MsgPrompt(this, "You are not allowed to reject multiple records in one time.");
                        return;
                    }
                }

                #region "Process Update"

                #region "Open Connection"
                // Opens DbConn, which every write below uses. Most error paths below show the
                // message, call CloseDB and return, which leaves the remaining rows unprocessed.
                OpenDB();
                #endregion

                #region "Data Update"

                // Second pass over the headers, again from last to first, this time writing to the
                // database.
                int I = UltraWebGrid1.Rows.Count - 1;

                while (I >= 0)
                {
                    // Each header is handled in its own try block. An exception such as a
                    // FormatException from a numeric parse is shown, and the loop moves on to the
                    // next header. Any writes already made for the failing header are not undone
                    // here.
                    try
                    {
                        if (UltraWebGrid1.Rows[I].Band.Index == 0)
                        {
                            #region "Check WebGrid Checkbox is checked or not"

                            TemplatedColumn col = (TemplatedColumn)UltraWebGrid1.Columns.FromKey("colSelect");
                            CellItem cellitem = (CellItem)col.CellItems[I];
                            CheckBox chkSelect = cellitem.FindControl("chkSelect") as CheckBox;

                            // fllcheck stays true when the header itself is ticked, meaning the
                            // whole application is processed. It becomes false for the per-day
                            // split path. flIsCheck records whether anything under this header is
                            // to be processed at all.
                            bool fllcheck = true;
                            bool flIsCheck = false;
                            string sSTART_DATE = "";
                            string sEND_DATE = "";
                            string sDetailID = "";
                            string StrSql = "";
                            string sID = "";
                            string sEmpCode = "";
                            string sSQLDate = "";
                            string sAMPM = "";
                            string sHeaderStartDate = "";
                            string sHeaderEndDate = "";
                            double dLeaveDay = 0;
                            double dLeaveHourSplit = 0;
                            double dLeaveDaySplit = 0;
                            double dLeaveHourTtl = 0;

                            sValue = string.Empty;

                            // A ticked header takes priority, so its child days are ignored and no
                            // split happens.
                            if (chkSelect != null && chkSelect.Checked == true)
                                flIsCheck = true;
                            else
                            {
                                #region "Check Subgrid Items"

                                // fllcheck turns false for any header that has child rows, even if
                                // none are ticked. In that case flIsCheck stays false and nothing
                                // is written for this header.
                                if (UltraWebGrid1.Rows[I].HasChildRows == true)
                                {
                                    fllcheck = false;

                                    // Same flat CellItems offset as in the validation pass: the
                                    // sum of the child counts of all earlier headers.
                                    int SubTRow = 0;

                                    for (int h = 0; h < I; h++)
                                        SubTRow += UltraWebGrid1.Rows[h].Rows.Count;

                                    // Reads every ticked day's DAY and HOUR before any write, so a
                                    // bad cell stops this header before the split copy is inserted.
                                    for (int sub = 0; sub < UltraWebGrid1.Rows[I].Rows.Count; sub++)
                                    {
                                        // Reads the day's checkbox through the same offset lookup
                                        // used below, so this pre-check sees the same ticked days
                                        // as the writing loop.
                                        CheckBox prechkSelect = ((CellItem)((TemplatedColumn)UltraWebGrid1.Bands[1].Columns.FromKey("colSelect")).CellItems[sub + SubTRow]).FindControl("chkSelect") as CheckBox;
                                        if (prechkSelect.Checked == true)
                                        {
                                            Convert.ToDouble(Convert.ToString(UltraWebGrid1.Rows[I].Rows[sub].Cells.FromKey("DAY").Text).ToTrim());
                                            Convert.ToDouble(Convert.ToString(UltraWebGrid1.Rows[I].Rows[sub].Cells.FromKey("HOUR").Text).ToTrim());
                                        }
                                    }

                                    // Second walk over the same days, now writing: the first
                                    // ticked day creates the split copy, and every ticked day
                                    // moves its transaction record.
                                    for (int sub = 0; sub < UltraWebGrid1.Rows[I].Rows.Count; sub++)
                                    {
                                        TemplatedColumn subcol = (TemplatedColumn)UltraWebGrid1.Bands[1].Columns.FromKey("colSelect");
                                        CellItem subcellitem = (CellItem)subcol.CellItems[sub + SubTRow];
                                        CheckBox subchkSelect = subcellitem.FindControl("chkSelect") as CheckBox;

                                        if (subchkSelect.Checked == true)
                                        {
                                            #region Split Leave Update

                                            flIsCheck = true;
                                            // ToSqlInteger throws unless AUTOINC parses as a whole
                                            // number, so sID can only reach the SQL below as
                                            // digits, with an optional sign.
                                            sID = ToSqlInteger(Convert.ToString(UltraWebGrid1.Rows[I].Cells.FromKey("AUTOINC").Text).ToTrim());
                                            // Text values are placed in SQL string literals with
                                            // their single quotes doubled by EscapeSqlLiteral.
                                            sEmpCode = EscapeSqlLiteral(Convert.ToString(UltraWebGrid1.Rows[I].Cells.FromKey("EMPCODE").Text).ToTrim());
                                            sSQLDate = EscapeSqlLiteral(Convert.ToString(UltraWebGrid1.Rows[I].Rows[sub].Cells.FromKey("DATE").Text).ToTrim().GetAdsDate());
                                            sAMPM = EscapeSqlLiteral(Convert.ToString(UltraWebGrid1.Rows[I].Rows[sub].Cells.FromKey("AM_PM").Text).ToTrim());
                                            sHeaderStartDate = EscapeSqlLiteral(Convert.ToString(UltraWebGrid1.Rows[I].Cells.FromKey("START_DATE").Text).ToTrim().GetAdsDate());
                                            sHeaderEndDate = EscapeSqlLiteral(Convert.ToString(UltraWebGrid1.Rows[I].Cells.FromKey("END_DATE").Text).ToTrim().GetAdsDate());
                                            // The header's total DAY and HOUR are read again on
                                            // every ticked day, with the same result each time.
                                            // They are later compared with the split totals to
                                            // decide whether the original survives.
                                            dLeaveDay = Convert.ToDouble(Convert.ToString(UltraWebGrid1.Rows[I].Cells.FromKey("DAY").Text).ToTrim());
                                            dLeaveHourTtl = Convert.ToDouble(Convert.ToString(UltraWebGrid1.Rows[I].Cells.FromKey("HOUR").Text).ToTrim());

                                            // The first ticked day sets sEND_DATE, and every
                                            // ticked day then overwrites sSTART_DATE. After the
                                            // loop, sEND_DATE holds the first ticked day in child
                                            // order and sSTART_DATE holds the last.
                                            if (string.IsNullOrEmpty(sSTART_DATE))
                                                sEND_DATE = EscapeSqlLiteral(Convert.ToString(UltraWebGrid1.Rows[I].Rows[sub].Cells.FromKey("DATE").Text).ToTrim().GetAdsDate());

                                            sSTART_DATE = EscapeSqlLiteral(Convert.ToString(UltraWebGrid1.Rows[I].Rows[sub].Cells.FromKey("DATE").Text).ToTrim().GetAdsDate());
                                            // Running totals of the ticked days. Example: two
                                            // ticked days of DAY 1 and HOUR 8 each give
                                            // dLeaveDaySplit 2 and dLeaveHourSplit 16.
                                            dLeaveDaySplit = dLeaveDaySplit + Convert.ToDouble(Convert.ToString(UltraWebGrid1.Rows[I].Rows[sub].Cells.FromKey("DAY").Text).ToTrim());
                                            dLeaveHourSplit = dLeaveHourSplit + Convert.ToDouble(Convert.ToString(UltraWebGrid1.Rows[I].Rows[sub].Cells.FromKey("HOUR").Text).ToTrim());

                                            // sDetailID is empty only on the first ticked day of
                                            // this header, so the copy is made once and later days
                                            // reuse its key.
                                            if (string.IsNullOrEmpty(sDetailID))
                                            {
                                                // INSERT ... SELECT copies every listed column of
                                                // the EMPLEAVE row whose ID equals sID into a new
                                                // row. The new row gets its own AUTOINC, and DAY,
                                                // HOUR and the dates are corrected after the loop.
                                                StrSql = "INSERT INTO EMPLEAVE (EMPCODE,LEAVE_CODE,PERIOD,START_DATE,YEAR,MONTH,END_DATE,DAY,HOUR,";
                                                StrSql = StrSql + "APRROVED,REMARKS,AMPM,REFERENCE,CONFIRM,SEND_DATE,SEND_WHO,WHICH_SENT,SEND_HOUR,";
                                                StrSql = StrSql + "CANCEL_FLAG,OFFDATE,APPLIER,HR_RECOMMEND,USERID,APPROVED_DATE,OFF_DAY,BATCH,SENT,MATE,";
                                                StrSql = StrSql + "MARRIAGE,cdoff,CRVR,OVERSEAS,COUNTRY,CTY_REMARKS,HOSPITAL,PATIENTS,MDFNO,ISURGENT,";
                                                StrSql = StrSql + "SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,STIN,STIN2,STIN3,SUPPDOC_SENDDATE,";
                                                StrSql = StrSql + "SUPPDOC_SENDHR,MODIFIED_DATE,ETC_LINK,TRN_ID,EMAIL_CC,cAnnuID,COMP_PERSON,TEMP1,";
                                                StrSql = StrSql + "TEMP2,TEMP3,STIN_2,STIN2_2,STIN3_2,STIN_3,STIN2_3,STIN3_3,SHIFT,TIMEIN,TIMEOUT,ATTACHMENT1,EMAIL_CC2,REMARKS2,FAMILYACCOMPANIED,";
                                                StrSql = StrSql + "AUTHORISER,AUTHORISED,APPLY_DATE,TRANS_NO,CLIENT_CODE,";
                                                StrSql = StrSql + "COUNTRY_CODE,CASH_ADVANCE,CO_ID,EMP_MODIFIED_DATE,SUP_MODIFIED_DATE,SUPERVISOR_CODE4,";
                                                StrSql = StrSql + "STIN4,STIN4_2,STIN4_3,TEMP4,SUPERVISOR_CODE5,";
                                                StrSql = StrSql + "STIN5,STIN5_2,STIN5_3,TEMP5,";
                                                StrSql = StrSql + "APPROVER1,APPROVER2,APPROVER3,APPROVER4,APPROVER5) SELECT EMPCODE,LEAVE_CODE,PERIOD,START_DATE,YEAR,MONTH,END_DATE,DAY,HOUR,";
                                                StrSql = StrSql + "APRROVED,REMARKS,AMPM,REFERENCE,CONFIRM,SEND_DATE,SEND_WHO,WHICH_SENT,SEND_HOUR,";
                                                StrSql = StrSql + "CANCEL_FLAG,OFFDATE,APPLIER,HR_RECOMMEND,USERID,APPROVED_DATE,OFF_DAY,BATCH,SENT,MATE,";
                                                StrSql = StrSql + "MARRIAGE,cdoff,CRVR,OVERSEAS,COUNTRY,CTY_REMARKS,HOSPITAL,PATIENTS,MDFNO,ISURGENT,";
                                                StrSql = StrSql + "SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,STIN,STIN2,STIN3,SUPPDOC_SENDDATE,";
                                                StrSql = StrSql + "SUPPDOC_SENDHR,MODIFIED_DATE,ETC_LINK,TRN_ID,EMAIL_CC,cAnnuID,COMP_PERSON,TEMP1,";
                                                StrSql = StrSql + "TEMP2,TEMP3,STIN_2,STIN2_2,STIN3_2,STIN_3,STIN2_3,STIN3_3,SHIFT,TIMEIN,TIMEOUT,ATTACHMENT1,EMAIL_CC2,REMARKS2,FAMILYACCOMPANIED,";
                                                StrSql = StrSql + "AUTHORISER,AUTHORISED,APPLY_DATE,TRANS_NO,CLIENT_CODE,";
                                                StrSql = StrSql + "COUNTRY_CODE,CASH_ADVANCE,CO_ID,EMP_MODIFIED_DATE,SUP_MODIFIED_DATE,SUPERVISOR_CODE4,";
                                                StrSql = StrSql + "STIN4,STIN4_2,STIN4_3,TEMP4,SUPERVISOR_CODE5,";
                                                StrSql = StrSql + "STIN5,STIN5_2,STIN5_3,TEMP5,";
                                                StrSql = StrSql + "APPROVER1,APPROVER2,APPROVER3,APPROVER4,APPROVER5 FROM EMPLEAVE WHERE ID = " + sID;

                                                // On failure the database error text is shown, the
                                                // connection closed, and the whole action stops.
                                                if (!DbConn.ExecuteNonQuery(StrSql, false))
                                                {
                                                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                                    CloseDB();
                                                    return;
                                                }

                                                string sq = "";
                                                // The highest AUTOINC for this employee is taken as
                                                // the key of the row just inserted, and it becomes
                                                // sDetailID for all later writes on this header.
                                                sq = "select top 1 AUTOINC from EMPLEAVE where EMPCODE = '" + sEmpCode + "' order by AUTOINC desc";

                                                if (!DbConn.ExecuteScalar(sq, false, ref sDetailID))
                                                {
                                                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                                    CloseDB();
                                                    return;
                                                }

                                                // Sets ID to the row's own AUTOINC for every
                                                // EMPLEAVE row of this employee with the header's
                                                // start and end dates. Because the copy carries the
                                                // same dates, its ID becomes sDetailID.
                                                StrSql = "update EMPLEAVE set ID = AUTOINC where EMPCODE = '" + sEmpCode + "' and START_DATE = '" + sHeaderStartDate + "' and END_DATE = '" + sHeaderEndDate + "'";
                                                if (!DbConn.ExecuteNonQuery(StrSql, false))
                                                {
                                                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                                    CloseDB();
                                                    return;
                                                }
                                            }

                                            // Moves this day's LEAV_TRX record, matched by
                                            // employee, date, AM_PM and the old ID, onto the copy.
                                            // It stamps LOG_MSG with the time, where "hh" is the
                                            // 12-hour clock, so 3 PM is written as 03.
                                            StrSql = "update LEAV_TRX set ID = " + sDetailID + ",LOG_MSG='UID=ELEAVE DT:" + System.DateTime.Now.ToString("yyyyMMddhhmmss") + "' where EMPCODE = '" + sEmpCode + "' and DATE = '" + sSQLDate + "' and AM_PM = '" + sAMPM + "' and ID = " + sID;

                                            if (!DbConn.ExecuteNonQuery(StrSql, false))
                                            {
                                                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                                CloseDB();
                                                return;
                                            }
                                            #endregion
                                        }
                                    }
                                }

                                #endregion
                            }

                            // Reached both for a ticked header and for a header with at least one
                            // ticked day.
                            if (flIsCheck == true)
                            {
                                #region Ori Leave Update

                                // Only rows whose CANNUID cell is empty are processed. A row with
                                // a value there is passed over without any message.
                                if (string.IsNullOrEmpty(UltraWebGrid1.Rows[I].Cells.FromKey("CANNUID").Text))
                                {
                                    // Thirty positional parameters for CheckToAvoidDoubleProcess
                                    // and UpdateStatus. They start as empty strings, so a cell
                                    // that is blank stays "" rather than null.
                                    string[] params1 = new string[30];

                                    for (int i1 = 0; i1 < 30; i1++)
                                        params1[i1] = string.Empty;

                                    // For a whole-header action the key is the grid's AUTOINC. For
                                    // a split it is sDetailID, the new copy, so the status goes to
                                    // the ticked days only.
                                    if (fllcheck)
                                    {
                                        if (!string.IsNullOrEmpty(UltraWebGrid1.Rows[I].Cells.FromKey("AUTOINC").Text))
                                            params1[0] = (UltraWebGrid1.Rows[I].Cells.FromKey("AUTOINC").Text).ToTrim();
                                    }
                                    else
                                        params1[0] = sDetailID;

                                    if (!string.IsNullOrEmpty(UltraWebGrid1.Rows[I].Cells.FromKey("EMPCODE").Text))
                                        params1[1] = Convert.ToString(UltraWebGrid1.Rows[I].Cells.FromKey("EMPCODE").Text).ToTrim();

                                    if (!string.IsNullOrEmpty(UltraWebGrid1.Rows[I].Cells.FromKey("LEAVE_CODE").Text))
                                        params1[2] = Convert.ToString(UltraWebGrid1.Rows[I].Cells.FromKey("LEAVE_CODE").Text).ToTrim();

                                    if (!string.IsNullOrEmpty(UltraWebGrid1.Rows[I].Cells.FromKey("START_DATE").Text))
                                        params1[3] = Convert.ToString(UltraWebGrid1.Rows[I].Cells.FromKey("START_DATE").Text).ToTrim();

                                    if (!string.IsNullOrEmpty(UltraWebGrid1.Rows[I].Cells.FromKey("END_DATE").Text))
                                        params1[4] = Convert.ToString(UltraWebGrid1.Rows[I].Cells.FromKey("END_DATE").Text).ToTrim();

                                    // Slot 5 comes from the _APRROVED cell and slot 29 from
                                    // APRROVED. These are separate grid columns.
                                    if (!string.IsNullOrEmpty(UltraWebGrid1.Rows[I].Cells.FromKey("_APRROVED").Text))
                                        params1[5] = Convert.ToString(UltraWebGrid1.Rows[I].Cells.FromKey("_APRROVED").Text).ToTrim();

                                    if (!string.IsNullOrEmpty(UltraWebGrid1.Rows[I].Cells.FromKey("CANCEL_FLAG").Text))
                                        params1[6] = Convert.ToString(UltraWebGrid1.Rows[I].Cells.FromKey("CANCEL_FLAG").Text).ToTrim();

                                    if (!string.IsNullOrEmpty(UltraWebGrid1.Rows[I].Cells.FromKey("SUPERVISOR_CODE").Text))
                                        params1[7] = Convert.ToString(UltraWebGrid1.Rows[I].Cells.FromKey("SUPERVISOR_CODE").Text).ToTrim();

                                    if (!string.IsNullOrEmpty(UltraWebGrid1.Rows[I].Cells.FromKey("SUPERVISOR_CODE2").Text))
                                        params1[8] = Convert.ToString(UltraWebGrid1.Rows[I].Cells.FromKey("SUPERVISOR_CODE2").Text).ToTrim();

                                    if (!string.IsNullOrEmpty(UltraWebGrid1.Rows[I].Cells.FromKey("SUPERVISOR_CODE3").Text))
                                        params1[9] = Convert.ToString(UltraWebGrid1.Rows[I].Cells.FromKey("SUPERVISOR_CODE3").Text).ToTrim();

                                    if (!string.IsNullOrEmpty(UltraWebGrid1.Rows[I].Cells.FromKey("SUPERVISOR_CODE4").Text))
                                        params1[10] = Convert.ToString(UltraWebGrid1.Rows[I].Cells.FromKey("SUPERVISOR_CODE4").Text).ToTrim();

                                    if (!string.IsNullOrEmpty(UltraWebGrid1.Rows[I].Cells.FromKey("SUPERVISOR_CODE5").Text))
                                        params1[11] = Convert.ToString(UltraWebGrid1.Rows[I].Cells.FromKey("SUPERVISOR_CODE5").Text).ToTrim();

                                    // The same reason text from txtReason goes to every processed
                                    // application in this action.
                                    params1[12] = txtReason.Text.ToTrim();

                                    if (!string.IsNullOrEmpty(UltraWebGrid1.Rows[I].Cells.FromKey("STIN").Text))
                                        params1[13] = Convert.ToString(UltraWebGrid1.Rows[I].Cells.FromKey("STIN").Text).ToTrim();

                                    if (!string.IsNullOrEmpty(UltraWebGrid1.Rows[I].Cells.FromKey("STIN2").Text))
                                        params1[14] = Convert.ToString(UltraWebGrid1.Rows[I].Cells.FromKey("STIN2").Text).ToTrim();

                                    if (!string.IsNullOrEmpty(UltraWebGrid1.Rows[I].Cells.FromKey("STIN3").Text))
                                        params1[15] = Convert.ToString(UltraWebGrid1.Rows[I].Cells.FromKey("STIN3").Text).ToTrim();

                                    if (!string.IsNullOrEmpty(UltraWebGrid1.Rows[I].Cells.FromKey("STIN4").Text))
                                        params1[16] = Convert.ToString(UltraWebGrid1.Rows[I].Cells.FromKey("STIN4").Text).ToTrim();

                                    if (!string.IsNullOrEmpty(UltraWebGrid1.Rows[I].Cells.FromKey("STIN5").Text))
                                        params1[17] = Convert.ToString(UltraWebGrid1.Rows[I].Cells.FromKey("STIN5").Text).ToTrim();

                                    if (!string.IsNullOrEmpty(UltraWebGrid1.Rows[I].Cells.FromKey("STIN_2").Text))
                                        params1[18] = Convert.ToString(UltraWebGrid1.Rows[I].Cells.FromKey("STIN_2").Text).ToTrim();

                                    if (!string.IsNullOrEmpty(UltraWebGrid1.Rows[I].Cells.FromKey("STIN2_2").Text))
                                        params1[19] = Convert.ToString(UltraWebGrid1.Rows[I].Cells.FromKey("STIN2_2").Text).ToTrim();

                                    if (!string.IsNullOrEmpty(UltraWebGrid1.Rows[I].Cells.FromKey("STIN3_2").Text))
                                        params1[20] = Convert.ToString(UltraWebGrid1.Rows[I].Cells.FromKey("STIN3_2").Text).ToTrim();

                                    if (!string.IsNullOrEmpty(UltraWebGrid1.Rows[I].Cells.FromKey("STIN4_2").Text))
                                        params1[21] = Convert.ToString(UltraWebGrid1.Rows[I].Cells.FromKey("STIN4_2").Text).ToTrim();

                                    if (!string.IsNullOrEmpty(UltraWebGrid1.Rows[I].Cells.FromKey("STIN5_2").Text))
                                        params1[22] = Convert.ToString(UltraWebGrid1.Rows[I].Cells.FromKey("STIN5_2").Text).ToTrim();

                                    if (!string.IsNullOrEmpty(UltraWebGrid1.Rows[I].Cells.FromKey("STIN_3").Text))
                                        params1[23] = Convert.ToString(UltraWebGrid1.Rows[I].Cells.FromKey("STIN_3").Text).ToTrim();

                                    if (!string.IsNullOrEmpty(UltraWebGrid1.Rows[I].Cells.FromKey("STIN2_3").Text))
                                        params1[24] = Convert.ToString(UltraWebGrid1.Rows[I].Cells.FromKey("STIN2_3").Text).ToTrim();

                                    if (!string.IsNullOrEmpty(UltraWebGrid1.Rows[I].Cells.FromKey("STIN3_3").Text))
                                        params1[25] = Convert.ToString(UltraWebGrid1.Rows[I].Cells.FromKey("STIN3_3").Text).ToTrim();

                                    if (!string.IsNullOrEmpty(UltraWebGrid1.Rows[I].Cells.FromKey("STIN4_3").Text))
                                        params1[26] = Convert.ToString(UltraWebGrid1.Rows[I].Cells.FromKey("STIN4_3").Text).ToTrim();

                                    if (!string.IsNullOrEmpty(UltraWebGrid1.Rows[I].Cells.FromKey("STIN5_3").Text))
                                        params1[27] = Convert.ToString(UltraWebGrid1.Rows[I].Cells.FromKey("STIN5_3").Text).ToTrim();

                                    if (!string.IsNullOrEmpty(UltraWebGrid1.Rows[I].Cells.FromKey("HR_RECOMMEND").Text))
                                        params1[28] = Convert.ToString(UltraWebGrid1.Rows[I].Cells.FromKey("HR_RECOMMEND").Text).ToTrim();

                                    if (!string.IsNullOrEmpty(UltraWebGrid1.Rows[I].Cells.FromKey("APRROVED").Text))
                                        params1[29] = Convert.ToString(UltraWebGrid1.Rows[I].Cells.FromKey("APRROVED").Text).ToTrim();

                                    string apvdby = "";
                                    if (!string.IsNullOrEmpty(UltraWebGrid1.Rows[I].Cells.FromKey("_APRROVED_").Text))
                                        apvdby = Convert.ToString(UltraWebGrid1.Rows[I].Cells.FromKey("_APRROVED_").Text).ToTrim();

                                    // Passes the key, HR_RECOMMEND, CANCEL_FLAG and the _APRROVED_
                                    // value. A false result shows adpLeave.ErrMsg and stops before
                                    // any log or status change for this row.
                                    if (!adpLeave.CheckToAvoidDoubleProcess(ref DbConn, params1[0], params1[28], params1[6], apvdby))
                                    {
                                        MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                                        CloseDB();
                                        return;
                                    }

                                    // Logging happens before the status update, so a failed log
                                    // write leaves this application unchanged.
                                    if (ELeaveSession.LeaveLog == "1")
                                    {
                                        objLeaveClass.lblID = params1[0];
                                        // Action codes: "2" for an admin-level approve, "1" for a
                                        // normal approve, "0" for reject. Any other status,
                                        // including "A", gives "false".
                                        switch (sStatus)
                                        {
                                            case "Y":
                                                // Users named ADMIN or ADMINISTRATOR in any case,
                                                // profile admins, and users with admin eLeave access
                                                // always log an admin approve.
                                                if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR" || LoginSession.IsProfileAdmin == "1" ||
                                                    LoginSession.ELeaveAccess == "admin")
                                                {
                                                    objLeaveClass.Action = "2"; //"admin approve";
                                                }
                                                else if (LoginSession.IsSA == "1" && LoginSession.ELeaveAccess == "sa")
                                                {
                                                    // A logged-in SA gets an admin approve when
                                                    // SaAutoAppr is "1" or when Str.Contains finds the
                                                    // login in SaAppBehalf with ',' as separator.
                                                    // Otherwise the SA gets a normal approve.
                                                    if (ELeaveSession.SaAutoAppr == "1" || Str.Contains(ELeaveSession.SaAppBehalf, LoginSession.EmpNo, ','))
                                                        objLeaveClass.Action = "2"; //"admin approve";
                                                    else
                                                        objLeaveClass.Action = "1"; //"approve"
                                                }
                                                else
                                                {
                                                    objLeaveClass.Action = "1"; //"approve"
                                                }
                                                break;
                                            case "N":
                                                objLeaveClass.Action = "0"; //"reject"
                                                break;
                                            default:
                                                objLeaveClass.Action = "false";
                                                break;
                                        }
                                        // REMOTE_ADDR is the client address as seen by the web
                                        // server.
                                        objLeaveClass.IP = Request.ServerVariables["REMOTE_ADDR"];
                                        objLeaveClass.Page = "Leave View";
                                        objLeaveClass.Button = btnClick;

                                        // Only approve and reject actions write a log entry, so
                                        // authorise is never logged here.
                                        if (objLeaveClass.Action != "false")
                                        {
                                            if (!adpLeave.SaveLeaveLog(ref DbConn, objLeaveClass))
                                            {
                                                MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                                                CloseDB();
                                                return;
                                            }
                                        }
                                    }

                                    // Split path only: the copy and the original are corrected
                                    // after the double-process check and log have passed.
                                    if (!fllcheck)
                                    {
                                        // The totals are turned into text with the current
                                        // culture's number format, while ToSqlInteger uses the
                                        // invariant culture.
                                        StrSql = "update EMPLEAVE set DAY = " + dLeaveDaySplit.ToString() + ",HOUR = " + dLeaveHourSplit.ToString();
                                        StrSql = StrSql + ", START_DATE = '" + sSTART_DATE + "', END_DATE = '" + sEND_DATE + "'";
                                        // Gives the copy, and any row whose CANNUID equals its
                                        // key, the split totals and the dates gathered in the day
                                        // loop.
                                        StrSql = StrSql + " where AUTOINC = " + sDetailID + " or CANNUID = " + sDetailID;

                                        if (!DbConn.ExecuteNonQuery(StrSql, false))
                                        {
                                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                            CloseDB();
                                            return;
                                        }

                                        // When the ticked days add up to the whole header, the
                                        // original is deleted. Example: a header of DAY 3 and HOUR
                                        // 24 with all three 1-day, 8-hour days ticked gives split
                                        // totals of 3 and 24, so the row is removed.
                                        if (dLeaveDay == dLeaveDaySplit && dLeaveHourTtl == dLeaveHourSplit)
                                        {
                                            StrSql = "delete from EMPLEAVE where EMPCODE = '" + sEmpCode + "' and START_DATE = '" + sHeaderStartDate + "' and END_DATE = '" + sHeaderEndDate;
                                            StrSql = StrSql + "' and ID = " + sID;

                                            if (!DbConn.ExecuteNonQuery(StrSql, false))
                                            {
                                                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                                CloseDB();
                                                return;
                                            }
                                        }
                                        else
                                        {
                                            // Otherwise the original keeps what is left. Example:
                                            // DAY 3 and HOUR 24 with two days ticked (2 and 16)
                                            // leaves DAY 1 and HOUR 8.
                                            StrSql = "update EMPLEAVE set DAY = " + Convert.ToString(dLeaveDay - dLeaveDaySplit) + ",";
                                            StrSql = StrSql + "HOUR = " + Convert.ToString(dLeaveHourTtl - dLeaveHourSplit) + " where EMPCODE = '" + sEmpCode + "' and START_DATE = '" + sHeaderStartDate;
                                            StrSql = StrSql + "' and END_DATE = '" + sHeaderEndDate + "' and ID = " + sID;

                                            if (!DbConn.ExecuteNonQuery(StrSql, false))
                                            {
                                                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                                CloseDB();
                                                return;
                                            }
                                        }
                                    }

                                    // UpdateStatus applies sStatus using the thirty parameters. A
                                    // false result ends the method at once, so later headers and
                                    // the grid rebind are skipped.
                                    if (!UpdateStatus(sStatus, params1))
                                        return;
                                }
                                #endregion
                            }

                            #endregion
                        }
                    }
                    catch (Exception ex)
                    {
                        MsgBox.MsgPrompt(this, ex.Message);
                    }
                    I--;
                }
                #endregion

                #region "Close Connection"
                // DbConn is reopened if it is null, so that BindData has a connection to query.
                if (DbConn == null)
                    OpenDB();
                #endregion

                // Reloads the grid after all headers are processed, so split and updated
                // applications show their new state. The connection is closed afterwards.
                BindData();
                CloseDB();
                #endregion
            }
            #endregion
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a SQL string literal. For example,
        /// O'Neil becomes O''Neil. A null value is returned unchanged.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Parses with NumberStyles.Integer in the invariant culture and prints the number back.
        /// Example: " 0042 " becomes "42". Text that is not a whole number throws a
        /// FormatException, a value beyond the long range throws an OverflowException, and null
        /// throws an ArgumentNullException.
        /// </summary>
        private static string ToSqlInteger(string value)
        {
            return long.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }
    }
}
