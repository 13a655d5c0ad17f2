/*
 * Applies a supervisor's action to one leave application and keeps the related leave data
 * consistent. The action can be authorise, unauthorise, approve or reject. UpdateStatus takes the
 * action code and a positional array of leave fields. It checks that the application is still
 * pending and writes the matching EMPLEAVE, LEAV_TRX and optional LEAV_TRX_BAK changes through the
 * page's shared DbConn. It then recalculates entitlement for the affected leave years and sends a
 * notification. GetVarBudget feeds that recalculation, and both methods pass their inputs to the
 * adapter through the shared objLeaveClass. GetOILBalance and GetCompany are separate lookups over
 * the same connection.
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
using Lorrerex.eSolution.eLeave;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.eSolution.eLeave.Class;
using Lorrerex.WebUtil;
using Lorrerex.Engine;
using Lorrerex.Engine.Leave;
using Infragistics.WebUI.UltraWebGrid;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Controls;

namespace Lorrerex.eSolution.eLeave
{
    public partial class LeaveView : ELeaveBasePage
    {
        /// <summary>
        /// Returns true once the action is stored and follow-up work has run, and false at the
        /// first failed step. sStatus picks the branch: "A"/"U" authorise, "Y" approve, "N" reject.
        /// Any other code writes nothing but still reaches recalculation and mailing. Most failure
        /// paths show the error with MsgBox and call CloseDB before returning false. The employee
        /// lookup and the ApproveLieuInPrior check return false without doing either.
        /// </summary>
        private bool UpdateStatus(string sStatus, string[] sLeaveInfo)
        {
            #region Variables Declaration
            // sLeaveInfo is read by fixed position up to index 29, so it must hold at least 30
            // entries. Calling ToString on a null entry throws.
            string sItemID = sLeaveInfo[0].ToString();
            string sEmpNo = sLeaveInfo[1].ToString();
            string sLeaveCode = sLeaveInfo[2].ToString();
            string sAppliedDate = sLeaveInfo[3].ToString();
            string sAssignedDate = sLeaveInfo[4].ToString();
            string sRejected = sLeaveInfo[5].ToString();
            string sCancelFlag = sLeaveInfo[6].ToString();
            string sHRRec = sLeaveInfo[28].ToString(); //HR Recommend
            string sHistoryInfo = sLeaveInfo[29].ToString();
            string sRemarks = sLeaveInfo[12].ToString(); //COMMENTS

            // Builds a 5x4 approver grid in which row r holds sLeaveInfo[7+r], [13+r], [18+r] and
            // [23+r]. Only column 0 is compared in this method, but the whole grid goes to
            // SetApprover.
            string[,] sarrApprover = new string[,]{{sLeaveInfo[7], sLeaveInfo[13], sLeaveInfo[18], sLeaveInfo[23]},
            							  {sLeaveInfo[8], sLeaveInfo[14], sLeaveInfo[19], sLeaveInfo[24]},
            							  {sLeaveInfo[9], sLeaveInfo[15], sLeaveInfo[20], sLeaveInfo[25]},
            							  {sLeaveInfo[10], sLeaveInfo[16], sLeaveInfo[21], sLeaveInfo[26]},
            							  {sLeaveInfo[11], sLeaveInfo[17], sLeaveInfo[22], sLeaveInfo[27]}};

            string sSQLString = string.Empty;
            string sReferContent = string.Empty;
            string sYear = string.Empty;
            string sMonth = string.Empty;
            string sPeriod = string.Empty;
            string sCycle = string.Empty;
            string sAppliedYear2 = string.Empty;
            string sAppliedMonth2 = string.Empty;
            string sAppliedPeriod2 = string.Empty;
            string sCommentsSQL = string.Empty;
            // Written unquoted into the SENT column, so the SQL gets SENT = null unless one of the
            // alert rules below switches it to 0. The mailing section reads it again, so its final
            // value also decides which notification text is used.
            string sRemarksSQL = "null";

            string sEmpHiredDate = string.Empty;
            string sChangeDate = string.Empty;
            string sLvScheme = string.Empty;
            string sOldLvScheme = string.Empty;

            bool fSuccess = false;
            bool fCancelStatus = false;
            bool fWithdraw = false;
            #endregion

            #region Retrieve Hired Date Info
            long lItemID;
            // A non-numeric id stops the update before any database work. Because the id is known
            // to parse as a long, later statements place it unquoted in their WHERE clauses.
            if (!long.TryParse(sItemID.Trim(), out lItemID)) return false;

            DataTable dtbEmpNoInfo = new DataTable();
            // A failed employee lookup returns false without a prompt and without closing the
            // connection.
            if (!adpLeave.OpenTableEmployee(ref DbConn, sEmpNo, "", ref dtbEmpNoInfo, 41)) return false;

            // When the lookup returns several rows, the values from the last row win. When it
            // returns none, all four values stay empty and are passed that way to
            // GetEffectiveHiredDate later.
            foreach (DataRow drEmpNoInfo in dtbEmpNoInfo.Rows)
            {
                sEmpHiredDate = drEmpNoInfo["HIRED_DATE"].ToString().Trim();
                sLvScheme = drEmpNoInfo["LEAVE_SCHEME"].ToString().Trim();
                sChangeDate = drEmpNoInfo["CHANGE_DATE"].ToString().Trim();
                sOldLvScheme = drEmpNoInfo["OLD_LVSCHEME"].ToString().Trim();
            }
            #endregion

            #region Get Query Condition
            // sEntpSubSql is a page field, so the condition is built only once and reused by later
            // calls while it stays non-empty. If SetEntpLvl is set but no employee is given, it
            // stays empty and is tried again next time.
            if (string.IsNullOrEmpty(sEntpSubSql))
            {
                if (ELeaveSession.SetEntpLvl != "")
                {
                    objLeaveClass.ddlEmployee = sEmpNo;
                    objLeaveClass.LeaveCode = sLeaveCode;

                    if (objLeaveClass.ddlEmployee != "")
                    {
                        if (!this.adpLeave.GetEntpQuery(ref this.DbConn, objLeaveClass, ref this.sEntpSubSql))
                        {
                            MsgBox.MsgPrompt(this, this.adpLeave.ErrMsg);
                            this.CloseDB();
                            return false;
                        }
                    }
                }
                else
                {
                    // Without enterprise levels, the CODE lookup is limited to rows whose company
                    // code and leave scheme are both blank or null.
                    sEntpSubSql = " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) ";
                }
            }
            #endregion

            #region Get Method, DecCarryForward, and MonthApplicable
            DataTable dtMethod = new DataTable();
            // The leave code has its quotes doubled before being embedded, and the enterprise
            // condition is appended to narrow the CODE row.
            string sQuery = "select METHOD,DECYTD,MONTH_APPLICABLE from CODE where CODE.CATEGORY = 'LEA' and CODE = '" + sLeaveCode.Replace("'", "''") + "' " + this.sEntpSubSql;
            DbConn.OpenTable(sQuery, ref dtMethod);
            // The labels change only when a CODE row is found; otherwise they keep their earlier
            // values. lblMethod is read again by the OIL calculation below, so this lookup must
            // run before it.
            if (dtMethod.Rows.Count > 0)
            {
                lblMethod.Text = dtMethod.Rows[0]["METHOD"].ToString().Trim();
                lblDecYtd.Text = dtMethod.Rows[0]["DECYTD"].ToString().Trim();
                lblAdvEntLv.Text = dtMethod.Rows[0]["MONTH_APPLICABLE"].ToString().Trim();
            }
            #endregion

            #region Save the comments to Remarks2 in EMPLEAVE and LEAV_TRX
            // A leading comma lets this fragment be spliced directly after another SET assignment;
            // it stays empty when there are no comments.
            if (sRemarks != "")
            {
                sCommentsSQL = ",REMARKS2 = '" + sRemarks.Replace("'", "''") + "'";
            }
            #endregion

            #region Average day required to advance notice before apply leave.
            // Counts whole days from today up to the applied date; a date of today or earlier
            // gives 0. For example, an applied date 5 days ahead with AlertPendDay "3" gives
            // iDayCount 5, which is more than 3, so SENT becomes 0.
            if (ELeaveSession.AlertPendDay != "")
            {
                int iDayCount = 0;
                DateTime dtAssignedDate = DateUtil.GetDate(sAppliedDate);
                DateTime dtCurrentDate = DateTime.Now.Date;

                while (dtCurrentDate < dtAssignedDate)
                {
                    dtCurrentDate = dtCurrentDate.AddDays(1);
                    iDayCount = iDayCount + 1;
                }

                // Convert.ToInt16 throws if AlertPendDay is not a number.
                if (iDayCount > (Convert.ToInt16(ELeaveSession.AlertPendDay)))
                {
                    sRemarksSQL = "0";
                }
            }
            #endregion

            // Batch alerting forces SENT to 0 whatever the day count was.
            if (ELeaveSession.BatchAlert == "1")
            {
                sRemarksSQL = "0";
            }

            #region Authorise/Unauthorise Leave
            if (sStatus == "A" || sStatus == "U")
            {
                string fCommit = string.Empty;

                // AUTHORISED gets "Y" for "A" and "N" for "U".
                if (sStatus == "A")
                    fCommit = "Y";
                else if (sStatus == "U")
                    fCommit = "N";

                // The WHERE clause matches AUTOINC or CANNUID, so the application row and any rows
                // linked to it through CANNUID change together. The same pattern recurs in every
                // statement below.
                sSQLString = "update EMPLEAVE set AUTHORISED = '" + fCommit + "',MODIFIED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "' where AUTOINC = " + sItemID + " or CANNUID = " + sItemID;
                fSuccess = DbConn.ExecuteNonQuery(sSQLString, false);
                if (!fSuccess)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return false;
                }
            }
            #endregion
            #region Approved
            else if (sStatus == "Y")
            {
                EmpLeaveAdapter leaveAdapter = new EmpLeaveAdapter();

                // With group supervision on, the item is re-read using the HrRec and CancelFlag
                // values the page loaded. An empty value is sent as "BLANK", so the adapter still
                // receives something to match. If no row comes back, the application has moved on
                // since the page was shown, and the approval stops.
                if (ELeaveSession.LvGrpSup == "1")
                {
                    DataTable dtApprovedInfo = new DataTable();
                    EmpLeaveItem paraApprovedInfo = new EmpLeaveItem();

                    paraApprovedInfo.Query.ID = sItemID;
                    if (string.IsNullOrEmpty(sHRRec))
                        paraApprovedInfo.Query.HrRec = "BLANK";
                    else
                        paraApprovedInfo.Query.HrRec = sHRRec;
                    if (string.IsNullOrEmpty(sCancelFlag))
                        paraApprovedInfo.Query.CancelFlag = "BLANK";
                    else
                        paraApprovedInfo.Query.CancelFlag = sCancelFlag;

                    if (!leaveAdapter.Open(ref DbConn, paraApprovedInfo, ref dtApprovedInfo))
                    {
                        MsgBox.MsgPrompt(this, leaveAdapter.ErrMsg);
                        CloseDB();
                        return false;
                    }

                    if (dtApprovedInfo.Rows.Count == 0)
                    {
                        MsgBox.MsgPrompt(this, "This leave application has been processed by other Supervisor.");
                        CloseDB();
                        return false;
                    }

                    // The lookup table and query object are only needed for that check and are
                    // dropped once it passes.
                    dtApprovedInfo.Dispose();
                    paraApprovedInfo = null;
                }

                // Runs only when ChkCDOAvail is "1" and the logged-in user has IsCoverDutyOfficer
                // "1". CheckCDOAvailable must then succeed for this item and LoginSession.EmpNo.
                if (ELeaveSession.ChkCDOAvail == "1" && LoginSession.IsCoverDutyOfficer == "1")
                {
                    if (!adpLeave.CheckCDOAvailable(ref DbConn, sItemID, LoginSession.EmpNo))
                    {
                        MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                        CloseDB();
                        return false;
                    }
                }

                if (ELeaveSession.ApprLieuPrior != "")
                {
                    if (ELeaveSession.ApprLieuPrior != sLeaveCode)
                    {
                        // When ApprLieuPrior names a different leave code and ApproveLieuInPrior
                        // returns true, approval stops with false. Nothing is prompted or closed
                        // here.
                        if (ApproveLieuInPrior(sEmpNo, ELeaveSession.ApprLieuPrior))
                            return false;
                    }
                }

                bool bFuture = false;
                bool bApproved = false;

                // Stage values "1"–"4" mean the application moves on to the next approver. "Y" and
                // "X" mean final approval. Any other value sets neither flag, so only SetApprover
                // writes anything.
                if (sRejected == "1" || sRejected == "2" || sRejected == "3" || sRejected == "4")
                    bFuture = true;
                if (sRejected == "Y" || sRejected == "X")
                    bApproved = true;

                if (sCancelFlag != "")
                    fCancelStatus = true;

                // Direct approval skips the remaining stages when the next approver in column 0 is
                // the same person as the current one and the stage after that is empty. For
                // example, with sRejected "2", rows 1 and 2 equal, and row 3 blank, the
                // application is approved outright. At stage "4" only the equality of rows 3 and 4
                // is checked.
                if (ELeaveSession.DirectAppr == "1")
                {
                    if (sRejected == "1")
                    {
                        if (sarrApprover[0, 0] == sarrApprover[1, 0] && sarrApprover[2, 0] == "")
                        {
                            bFuture = false;
                            bApproved = true;
                        }
                    }

                    if (sRejected == "2")
                    {
                        if (sarrApprover[1, 0] == sarrApprover[2, 0] && sarrApprover[3, 0] == "")
                        {
                            bFuture = false;
                            bApproved = true;
                        }
                    }

                    if (sRejected == "3")
                    {
                        if (sarrApprover[2, 0] == sarrApprover[3, 0] && sarrApprover[4, 0] == "")
                        {
                            bFuture = false;
                            bApproved = true;
                        }
                    }

                    if (sRejected == "4")
                    {
                        if (sarrApprover[3, 0] == sarrApprover[4, 0])
                        {
                            bFuture = false;
                            bApproved = true;
                        }
                    }
                }

                // The approver record is written before any EMPLEAVE or LEAV_TRX change, so a
                // failure here leaves those tables untouched.
                if (!leaveAdapter.SetApprover(ref DbConn, sItemID, LoginSession.EmpNo, sarrApprover, sRejected, sCancelFlag))
                {
                    MsgBox.MsgPrompt(this, leaveAdapter.ErrMsg);
                    CloseDB();
                    return false;
                }

                // For an intermediate stage, HR_RECOMMEND in both tables is set to the stage value
                // and APPROVED is left alone. EMPLEAVE also records who acted, the date, the
                // comments and SENT.
                if (bFuture)
                {
                    sSQLString = "update EMPLEAVE set HR_RECOMMEND = '" + sRejected + "'" + sCommentsSQL + ",SEND_WHO = '" + LoginSession.EmpNo + "',APPROVED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "',SENT = " + sRemarksSQL + ",MODIFIED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "' where AUTOINC = " + sItemID + " or CANNUID = " + sItemID;
                    fSuccess = DbConn.ExecuteNonQuery(sSQLString, false);
                    if (!fSuccess)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return false;
                    }

                    sSQLString = "update LEAV_TRX set HR_RECOMMEND = '" + sRejected + "',LOG_MSG='UID=ELEAVE DT:" + DateTime.Now.ToString("yyyyMMddhhmmss") + "' where ID = " + sItemID + " or CANNUID = " + sItemID;
                    fSuccess = DbConn.ExecuteNonQuery(sSQLString, false);
                    if (!fSuccess)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return false;
                    }
                }
                else if (bApproved)
                {
                    // A non-empty cancel flag means the approval is for a cancellation or
                    // withdrawal request rather than for the leave itself.
                    if (!string.IsNullOrEmpty(sCancelFlag))
                    {
                        // Sets up the notification for the case where sRejected is "X" and the
                        // cancel flag is "0". It is sent before the rows are changed or deleted,
                        // while the application data still exists.
                        if (sRejected == "X" && sCancelFlag == "0")
                        {
                            if (ELeaveSession.MailTemplate == "1")
                            {
                                objLeaveClass.lblID = sItemID;
                                objLeaveClass.Action = "Approved";
                                objLeaveClass.Page = "View Leave";
                                objLeaveClass.APPL_PHYSICAL_PATH = Request.ServerVariables["APPL_PHYSICAL_PATH"];
                                objLeaveClass.IP = Request.ServerVariables["REMOTE_ADDR"];
                                objLeaveClass.Cancel = fCancelStatus;
                                // This notification always has Withdraw set to true, unlike the
                                // general mailing below, which derives it from sRejected.
                                objLeaveClass.Withdraw = true;
                                objLeaveClass.IP = Request.ServerVariables["REMOTE_ADDR"];
                                if (!adpLeave.SendEmail(ref DbConn, objLeaveClass))
                                {
                                    MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                                }
                            }
                            else
                                NotifyWithEMail(sEmpNo, "Approved", sItemID, fCancelStatus);

                            // With KeepDetails "1", the rows are kept and marked 'W' with the
                            // cancel flag cleared. Otherwise they are deleted from both tables.
                            // The column is spelled APRROVED as it stands in the EMPLEAVE
                            // statements.
                            if (ELeaveSession.KeepDetails == "1")
                                sSQLString = "update EMPLEAVE set APRROVED = 'W', CANCEL_FLAG='', SEND_WHO = '" + LoginSession.EmpNo + "', MODIFIED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "' where AUTOINC = " + sItemID + " or CANNUID = " + sItemID;
                            else
                                sSQLString = "delete from EMPLEAVE where AUTOINC = " + sItemID + " or CANNUID = " + sItemID;

                            fSuccess = DbConn.ExecuteNonQuery(sSQLString, false);
                            if (!fSuccess)
                            {
                                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                CloseDB();
                                return false;
                            }

                            if (ELeaveSession.KeepDetails == "1")
                                sSQLString = "update LEAV_TRX set APPROVED='W' where ID = " + sItemID + " or CANNUID = " + sItemID;
                            else
                                sSQLString = "delete from LEAV_TRX where ID = " + sItemID + " or CANNUID = " + sItemID;

                            fSuccess = DbConn.ExecuteNonQuery(sSQLString, false);
                            if (!fSuccess)
                            {
                                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                CloseDB();
                                return false;
                            }
                        }
                        else
                        {
                            // A cancellation approval marks EMPLEAVE 'Z' and clears the cancel
                            // flag.
                            sSQLString = "update EMPLEAVE set APRROVED = 'Z'" + sCommentsSQL + ", CANCEL_FLAG='', SEND_WHO = '" + LoginSession.EmpNo + "', APPROVED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "',SENT = " + sRemarksSQL + ",MODIFIED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "' where AUTOINC = " + sItemID + " or CANNUID = " + sItemID;
                            fSuccess = DbConn.ExecuteNonQuery(sSQLString, false);
                            if (!fSuccess)
                            {
                                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                CloseDB();
                                return false;
                            }

                            // The INSERT…SELECT copies the LEAV_TRX rows before they are updated
                            // or deleted below, so this backup must come first. The copy is then
                            // stamped 'Z', its EXPORTDATE is cleared and a log message is added.
                            if (ELeaveSession.StoreLvTrxBak == "1")
                            {
                                sSQLString = "INSERT INTO LEAV_TRX_BAK(LEAVE_CODE,EMPCODE,DATE,YEAR,MONTH,PERIOD,CYCLE,DAY,HOUR,APPROVED,C_L_TYPE,ID,HR_RECOMMEND,AM_PM,LOG_MSG) SELECT LEAVE_CODE,EMPCODE,DATE,YEAR,MONTH,PERIOD,CYCLE,DAY,HOUR,APPROVED,C_L_TYPE,ID,HR_RECOMMEND,AM_PM,LOG_MSG FROM LEAV_TRX WHERE ID = " + sItemID + " or CANNUID = " + sItemID;
                                fSuccess = DbConn.ExecuteNonQuery(sSQLString, false);
                                if (!fSuccess)
                                {
                                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                    CloseDB();
                                    return false;
                                }

                                sSQLString = "update LEAV_TRX_BAK set APPROVED = 'Z',EXPORTDATE=null,LOG_MSG='UID=ELEAVE DT:" + DateTime.Now.ToString("yyyyMMddhhmmss") + "' where ID = " + sItemID + " or CANNUID = " + sItemID;
                                fSuccess = DbConn.ExecuteNonQuery(sSQLString, false);
                                if (!fSuccess)
                                {
                                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                    CloseDB();
                                    return false;
                                }
                            }

                            // LEAV_TRX is then either marked 'Z' or deleted, depending on
                            // KeepDetails.
                            if (ELeaveSession.KeepDetails == "1")
                                sSQLString = "update LEAV_TRX set APPROVED='Z' where ID = " + sItemID + " or CANNUID = " + sItemID;
                            else
                                sSQLString = "delete from LEAV_TRX where ID = " + sItemID + " or CANNUID = " + sItemID;

                            fSuccess = DbConn.ExecuteNonQuery(sSQLString, false);
                            if (!fSuccess)
                            {
                                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                CloseDB();
                                return false;
                            }
                        }
                    }
                    else
                    {
                        // Final approval of a leave application without a cancel flag: EMPLEAVE
                        // and LEAV_TRX are both marked 'Y'.
                        sSQLString = "update EMPLEAVE set APRROVED = 'Y'" + sCommentsSQL + ", SEND_WHO = '" + LoginSession.EmpNo + "', APPROVED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "',SENT = " + sRemarksSQL + ",MODIFIED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "' where AUTOINC = " + sItemID + " or CANNUID = " + sItemID;
                        fSuccess = DbConn.ExecuteNonQuery(sSQLString, false);
                        if (!fSuccess)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return false;
                        }

                        sSQLString = "update LEAV_TRX set APPROVED = 'Y',LOG_MSG='UID=ELEAVE DT:" + DateTime.Now.ToString("yyyyMMddhhmmss") + "' where ID = " + sItemID + " or CANNUID = " + sItemID;
                        fSuccess = DbConn.ExecuteNonQuery(sSQLString, false);
                        if (!fSuccess)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return false;
                        }
                    }
                }
            }
            #endregion
            #region Reject
            else if (sStatus == "N")
            {
                EmpLeaveAdapter leaveAdapter = new EmpLeaveAdapter();

                // Uses the same "processed by other Supervisor" re-check as the approval branch.
                if (ELeaveSession.LvGrpSup == "1")
                {
                    DataTable dtRejectInfo = new DataTable();
                    EmpLeaveItem paraRejectInfo = new EmpLeaveItem();

                    paraRejectInfo.Query.ID = sItemID;
                    if (string.IsNullOrEmpty(sHRRec))
                        paraRejectInfo.Query.HrRec = "BLANK";
                    else
                        paraRejectInfo.Query.HrRec = sHRRec;
                    if (string.IsNullOrEmpty(sCancelFlag))
                        paraRejectInfo.Query.CancelFlag = "BLANK";
                    else
                        paraRejectInfo.Query.CancelFlag = sCancelFlag;

                    if (!leaveAdapter.Open(ref DbConn, paraRejectInfo, ref dtRejectInfo))
                    {
                        MsgBox.MsgPrompt(this, leaveAdapter.ErrMsg);
                        CloseDB();
                        return false;
                    }

                    if (dtRejectInfo.Rows.Count == 0)
                    {
                        MsgBox.MsgPrompt(this, "This leave application has been processed by other Supervisor.");
                        CloseDB();
                        return false;
                    }

                    dtRejectInfo.Dispose();
                    paraRejectInfo = null;
                }

                if (!leaveAdapter.SetApprover(ref DbConn, sItemID, LoginSession.EmpNo, sarrApprover, sRejected, sCancelFlag))
                {
                    MsgBox.MsgPrompt(this, leaveAdapter.ErrMsg);
                    CloseDB();
                    return false;
                }

                // A rejected cancellation request only clears CANCEL_FLAG in EMPLEAVE, which
                // leaves the leave itself and its LEAV_TRX rows as they were. A withdrawal ("X")
                // does not take this path; it goes to the full rejection below.
                if (!string.IsNullOrEmpty(sCancelFlag) && sRejected != "X")
                {
                    fCancelStatus = true;

                    sSQLString = "update EMPLEAVE set CANCEL_FLAG = ''" + sCommentsSQL + ", SEND_WHO = '" + LoginSession.EmpNo + "', APPROVED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "',SENT = " + sRemarksSQL + ",MODIFIED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "' where AUTOINC = " + sItemID + " or CANNUID = " + sItemID;
                    fSuccess = DbConn.ExecuteNonQuery(sSQLString, false);
                    if (!fSuccess)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return false;
                    }
                }
                else
                {
                    // APPROVED_DATE here is formatted through DateUtil.GetAdsDate, while
                    // MODIFIED_DATE uses the yyyy-MM-dd pattern.
                    sSQLString = "update EMPLEAVE set APRROVED = 'N'" + sCommentsSQL + ", SEND_WHO = '" + LoginSession.EmpNo + "', APPROVED_DATE = '" + DateUtil.GetAdsDate(DateTime.Now.ToShortDateString()) + "',MODIFIED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "' where AUTOINC = " + sItemID + " or CANNUID = " + sItemID;
                    fSuccess = DbConn.ExecuteNonQuery(sSQLString, false);
                    if (!fSuccess)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return false;
                    }

                    // The backup copy is taken before LEAV_TRX is updated or deleted below, and is
                    // then stamped 'N'.
                    if (ELeaveSession.StoreLvTrxBak == "1")
                    {
                        sSQLString = "INSERT INTO LEAV_TRX_BAK(LEAVE_CODE,EMPCODE,DATE,YEAR,MONTH,PERIOD,CYCLE,DAY,HOUR,APPROVED,C_L_TYPE,ID,HR_RECOMMEND,AM_PM,LOG_MSG) SELECT LEAVE_CODE,EMPCODE,DATE,YEAR,MONTH,PERIOD,CYCLE,DAY,HOUR,APPROVED,C_L_TYPE,ID,HR_RECOMMEND,AM_PM,LOG_MSG FROM LEAV_TRX WHERE ID = " + sItemID + " or CANNUID = " + sItemID;
                        fSuccess = DbConn.ExecuteNonQuery(sSQLString, false);
                        if (!fSuccess)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return false;
                        }

                        sSQLString = "update LEAV_TRX_BAK set APPROVED = 'N',EXPORTDATE=null,LOG_MSG='UID=ELEAVE DT:" + DateTime.Now.ToString("yyyyMMddhhmmss") + "' where ID = " + sItemID + " or CANNUID = " + sItemID;
                        fSuccess = DbConn.ExecuteNonQuery(sSQLString, false);
                        if (!fSuccess)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return false;
                        }
                    }

                    if (ELeaveSession.KeepDetails == "1")
                        sSQLString = "update leav_trx set APPROVED='N' where id = " + sItemID + " or cAnnuID = " + sItemID;
                    else
                        sSQLString = "delete from leav_trx where id = " + sItemID + " or cAnnuID = " + sItemID;

                    fSuccess = DbConn.ExecuteNonQuery(sSQLString, false);
                    if (!fSuccess)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return false;
                    }
                }
            }
            #endregion

            #region Recalculate Entitlement
            // Recalculation runs after every branch, including authorisation. It fills
            // objLeaveClass with the variable-budget, hired-date, scheme and change-date inputs
            // that GetAnnYearMonth reads.
            sReferContent = GetVarBudget(sLeaveCode.Trim());

            objLeaveClass.lblVarBudget = sReferContent;
            objLeaveClass.lblHiredDate = adpLeave.GetEffectiveHiredDate(sLeaveCode.Trim(), sOldLvScheme, sEmpHiredDate, sChangeDate).ToShortDateString();
            objLeaveClass.lblLeaveScheme = sLvScheme;
            objLeaveClass.lblChangeDate = sChangeDate;
            objLeaveClass.Page = "LeaveView";

            // Maps the applied date to the leave year, month, period and cycle used for
            // recalculation.
            if (!adpLeave.GetAnnYearMonth(ref DbConn, sLeaveCode.Trim(), sAppliedDate.Trim(), out sYear, out sMonth, out sPeriod, out sCycle, objLeaveClass))
            {
                MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                CloseDB();
                return false;
            }
            else
            {
                // With enterprise levels set, the adapter recalculates; otherwise the page's
                // CalculateEntitlement does.
                if (ELeaveSession.SetEntpLvl != "")
                    adpLeave.LeaveRecalculation(ref DbConn, sEmpNo, sLeaveCode, sYear, null);
                else
                    CalculateEntitlement(sLeaveCode, sEmpNo, sYear);

                // When the applied and assigned dates fall in different two-digit years, the
                // second year is worked out from the assigned date and recalculated too, so both
                // years' balances reflect the change.
                if (DateUtil.GetDayMonthYear(sAppliedDate, "yy") != DateUtil.GetDayMonthYear(sAssignedDate, "yy"))
                {
                    objLeaveClass.lblVarBudget = sReferContent;
                    objLeaveClass.lblHiredDate = adpLeave.GetEffectiveHiredDate(sLeaveCode.Trim(), sOldLvScheme, sEmpHiredDate, sChangeDate).ToShortDateString();
                    objLeaveClass.lblLeaveScheme = sLvScheme;
                    objLeaveClass.lblChangeDate = sChangeDate;
                    objLeaveClass.Page = "LeaveView";

                    // This call overwrites sCycle; the first year's cycle is not used after this
                    // point.
                    if (!adpLeave.GetAnnYearMonth(ref DbConn, sLeaveCode.Trim(), sAssignedDate.Trim(), out sAppliedYear2, out sAppliedMonth2, out sAppliedPeriod2, out sCycle, objLeaveClass))
                    {
                        MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                        CloseDB();
                        return false;
                    }

                    if (ELeaveSession.SetEntpLvl != "")
                        adpLeave.LeaveRecalculation(ref DbConn, sEmpNo, sLeaveCode, sAppliedYear2, null);
                    else
                        CalculateEntitlement(sLeaveCode, sEmpNo, sAppliedYear2);
                }

                #region Oil Deduction
                // When the leave code is ROLvCode, OIL is recalculated for the first code in the
                // comma-separated OILLvCode list, using the leave year from above.
                if (ELeaveSession.OILLvCode != "" && ELeaveSession.ROLvCode != "" && sLeaveCode == ELeaveSession.ROLvCode)
                {
                    objLeaveClass.ddlLeaveCode = Str.GetItemBySplit(ELeaveSession.OILLvCode, ',', 0);
                    objLeaveClass.ROLvCode = ELeaveSession.ROLvCode;
                    objLeaveClass.lblMethod = lblMethod.Text;
                    objLeaveClass.lblTerminationDate = lblTerminationDate.Text;

                    if (!adpLeave.CalculateOIL(ref DbConn, sEmpNo.Trim(), sYear, objLeaveClass))
                    {
                        MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                        CloseDB();
                        return false;
                    }
                }
                else if (ELeaveSession.OILLvCode != "" && Str.Contains(ELeaveSession.OILLvCode, sLeaveCode, ','))
                {
                    string[] arrLeaveCode = ELeaveSession.OILLvCode.Split(',');

                    for (int i = 0; i < arrLeaveCode.Length; i++)
                    {
                        if (arrLeaveCode[i].Trim() != "")
                        {
                            if (arrLeaveCode[i] == sLeaveCode)
                            {
                                objLeaveClass.ddlLeaveCode = sLeaveCode;
                                objLeaveClass.ROLvCode = ELeaveSession.ROLvCode;
                                objLeaveClass.lblMethod = lblMethod.Text;
                                objLeaveClass.lblTerminationDate = lblTerminationDate.Text;

                                if (!adpLeave.CalculateOIL(ref DbConn, sEmpNo.Trim(), LoginSession.Year, objLeaveClass))
                                {
                                    MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                                    CloseDB();
                                    return false;
                                }
                            }
                        }
                    }
                }
                #endregion

                #region If Leave Code To Annual Leave
                // CHILDLVE changes also recalculate ANNU, for the same year or years as above.
                if (sLeaveCode == "CHILDLVE")
                {
                    if (ELeaveSession.SetEntpLvl != "")
                        adpLeave.LeaveRecalculation(ref DbConn, sEmpNo, "ANNU", sYear, null);
                    else
                        CalculateEntitlement("ANNU", sEmpNo, sYear);

                    if (DateUtil.GetDayMonthYear(sAppliedDate, "yy") != DateUtil.GetDayMonthYear(sAssignedDate, "yy"))
                    {
                        if (ELeaveSession.SetEntpLvl != "")
                            adpLeave.LeaveRecalculation(ref DbConn, sEmpNo, "ANNU", sAppliedYear2, null);
                        else
                            CalculateEntitlement("ANNU", sEmpNo, sAppliedYear2);
                    }
                }
                #endregion
                #endregion
                string sAction = "";

                // Administrators get no notification unless AdmApprEMail is "1". Administrators
                // here are ADMIN or ADMINISTRATOR in any case, ELeaveAccess "admin", or
                // IsProfileAdmin "1". The method returns success at this point.
                if (ELeaveSession.AdmApprEMail != "1" && ((LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR" || LoginSession.ELeaveAccess == "admin") || LoginSession.IsProfileAdmin == "1"))
                    return true;

                #region Mailing
                // The first four tests repeat the direct-approval rules above, so a skipped stage
                // is reported as "Approved".
                if (sStatus == "Y" && ELeaveSession.DirectAppr == "1" && sRejected == "1" && sarrApprover[0, 0] == sarrApprover[1, 0] && sarrApprover[2, 0] == "")
                    sAction = "Approved";
                else if (sStatus == "Y" && ELeaveSession.DirectAppr == "1" && sRejected == "2" && sarrApprover[1, 0] == sarrApprover[2, 0] && sarrApprover[3, 0] == "")
                    sAction = "Approved";
                else if (sStatus == "Y" && ELeaveSession.DirectAppr == "1" && sRejected == "3" && sarrApprover[2, 0] == sarrApprover[3, 0] && sarrApprover[4, 0] == "")
                    sAction = "Approved";
                else if (sStatus == "Y" && ELeaveSession.DirectAppr == "1" && sRejected == "4" && sarrApprover[3, 0] == sarrApprover[4, 0])
                    sAction = "Approved";
                else if (sStatus == "Y" && ELeaveSession.SaAppBehalf.Contains(LoginSession.EmpNo) && LoginSession.ELeaveAccess == "sa")
                    sAction = "Approved";
                else if (sStatus == "Y" && sRejected == "1" && sRemarksSQL != "0")
                    sAction = "Recommended";
                else if (sStatus == "Y" && sRejected == "2" && sRemarksSQL != "0")
                    sAction = "Verified";
                else if (sStatus == "Y" && sRejected == "3" && sRemarksSQL != "0")
                    sAction = "Endorsed";
                else if (sStatus == "Y" && sRejected == "4" && sRemarksSQL != "0")
                    sAction = "Finalized";
                else if (sStatus == "Y" && sRejected == "Y")
                    sAction = "Approved";
                else if (sStatus == "N")
                    sAction = "Rejected";
                else if (sStatus == "A")
                    return true;

                if (ELeaveSession.MailTemplate == "1")
                {
                    // Only a withdrawal ("X") sets the withdraw flag. fCancelStatus comes from the
                    // approval or rejection branch above.
                    if (sRejected == "X")
                        fWithdraw = true;

                    objLeaveClass.lblID = sItemID;
                    objLeaveClass.Action = sAction;
                    objLeaveClass.Page = "View Leave";
                    objLeaveClass.APPL_PHYSICAL_PATH = Request.ServerVariables["APPL_PHYSICAL_PATH"];
                    objLeaveClass.IP = Request.ServerVariables["REMOTE_ADDR"];
                    objLeaveClass.Cancel = fCancelStatus;
                    objLeaveClass.Withdraw = fWithdraw;

                    // A mail failure is shown to the user but does not change the result: the
                    // status change is already saved.
                    if (!adpLeave.SendEmail(ref DbConn, objLeaveClass))
                    {
                        MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                    }
                }
                else
                    NotifyWithEMail(sEmpNo, sAction, sItemID, fCancelStatus);
                #endregion
            }
            return true;
        }

        /// <summary>
        /// Sums the positive BALANCE of the employee's EMPLIEU rows for one code. Rows are counted
        /// from 1 January of OILStartYear, or of LoginSession.Year when that is blank, to 31
        /// December of LoginSession.Year, and must not have expired before sStartDate. For example,
        /// balances of 1.5 and 2 give 3.5. It returns false with 0 when the query fails, and true
        /// with 0 when nothing matches, because SUM then yields an empty value.
        /// </summary>
        private bool GetOILBalance(string sEmpNo, string sStartDate, string sOILCode, out double dBalance)
        {
            #region Get COIL Balance
            string sOILYear = LoginSession.Year;
            if (ELeaveSession.OILStartYear != "") sOILYear = ELeaveSession.OILStartYear;

            string sqlString = "select SUM(BALANCE) as SUM_TAL from EMPLIEU where EMP_NO = '" + sEmpNo.Trim().Replace("'", "''") +
            "' and LEAVE_CODE = '" + sOILCode.Replace("'", "''") + "' and LEAVE_DATE >= '" + sOILYear.Replace("'", "''") + "-01-01' and LEAVE_DATE <= '" + LoginSession.Year.Replace("'", "''") + "-12-31' and (EXPIRED_DATE is null or EXPIRED_DATE >= '" + DateUtil.GetAdsDate(sStartDate).Replace("'", "''") + "') and (BALANCE > 0)";

            // With OILEffective "1", entries dated after today are left out as well.
            if (ELeaveSession.OILEffective == "1")
                sqlString = sqlString + " and LEAVE_DATE <= '" + DateTime.Now.Date.ToString("yyyy-MM-dd") + "'";

            // The result is read back from DbConn.dbDataSet under the table name passed to
            // OpenTable.
            bool sqlStringStatus = DbConn.OpenTable(sqlString, "dtEmpLieu");
            DataTable dtOIL = DbConn.dbDataSet.Tables["dtEmpLieu"];

            if (!sqlStringStatus)
            {
                dBalance = 0;
                return false;
            }
            else
            {
                dBalance = 0;

                if (dtOIL.Rows.Count > 0)
                {
                    DataRow drOIL = dtOIL.Rows[0];

                    if (drOIL["SUM_TAL"].ToString().Trim() != "")
                        dBalance = Convert.ToDouble(drOIL["SUM_TAL"].ToString().Trim());
                }
            }
            #endregion
            return true;
        }

        /// <summary>
        /// Returns EMPCOM from the first row of the setup lookup for the given supervisor code. It
        /// returns an empty string both when the lookup fails (after prompting and closing the
        /// connection) and when no row matches, so callers cannot tell the two apart.
        /// </summary>
        private string GetCompany(string sSupCode)
        {
            DataTable dtbEmpCom = new DataTable();
            string sEmpCom = string.Empty;
            if (!adpLeave.OpenTableSetup(ref DbConn, sSupCode, ref dtbEmpCom, 2))
            {
                MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                CloseDB();
                return string.Empty;
            }
            else if (dtbEmpCom.Rows.Count > 0)
            {
                DataRow drEmpCom = dtbEmpCom.Rows[0];
                return drEmpCom["EMPCOM"].ToString().Trim();
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns VAR_BUDGET for the leave code, scoped by the company and scheme shown in
        /// lblEntpCategory1 and lblEntpCategory2. It overwrites Company, LeaveScheme, LeaveCode and
        /// Field on the shared objLeaveClass. On failure it prompts, closes the connection and
        /// returns an empty string, and UpdateStatus carries on with that empty value.
        /// </summary>
        private string GetVarBudget(string sLeaveCode)
        {
            DataTable dtbAssignedLeaveDate = new DataTable();
            int iAssignedLeaveDate = 0;

            objLeaveClass.Company = lblEntpCategory1.Text;
            objLeaveClass.LeaveScheme = lblEntpCategory2.Text;
            objLeaveClass.LeaveCode = sLeaveCode;
            objLeaveClass.Field = " VAR_BUDGET ";

            if (!adpLeave.GetDRCode(ref DbConn, ref dtbAssignedLeaveDate, objLeaveClass, ref iAssignedLeaveDate))
            {
                MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                CloseDB();
                return string.Empty;
            }
            else if (dtbAssignedLeaveDate.Rows.Count > 0)
            {
                DataRow drAssignedLeaveDate = dtbAssignedLeaveDate.Rows[0];
                return drAssignedLeaveDate["VAR_BUDGET"].ToString().Trim();
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Exposes the value currently selected in the employee drop-down.
        /// </summary>
        public string Selected_Emp
        {
            get { return ddlEmployee.SelectedValue; }
        }
    }
}
