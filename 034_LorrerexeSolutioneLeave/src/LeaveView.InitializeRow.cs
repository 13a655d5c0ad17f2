/*
 * Turns each top-level row of a leave-application grid into display form as it is bound. Raw codes
 * become wording, names, encoded text and links. When the page runs with trans=Approve, the row is
 * also shown or hidden and tagged in _APRROVED with the approval level the logged-in user may act
 * at. The handler reads cells, runs per-row lookups through DbConn and adpLeave, and writes
 * results back into the same cells, so later steps read values that earlier steps already rewrote.
 * One loop fills twenty supervisor and STIN flags that both approval passes read, and the
 * AdvCheckAppr pass recomputes the first pass's tag from scratch. A failed query shows
 * DbConn.ErrMsg, calls CloseDB and ends the rest of the decoration for that row.
 */
using System;
using System.Linq;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Controls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.Engine.Leave.Class;
using Lorrerex.Engine.Leave;
using System.Data;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Class;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.WebUI.UltraWebGrid;
using Lorrerex.eSolution.eLeave.Adapter;

namespace Lorrerex.eSolution.eLeave
{
    public partial class LeaveView : ELeaveBasePage
    {
        /// <summary>
        /// Runs once for each row the grid binds and changes e.Row in place. Every value is reached
        /// through Cells.FromKey, so each key used below must be a column of UltraWebGrid1. Cells
        /// rewritten here, such as APRROVED and SUP1_NAME, are what the page later renders, and
        /// some later steps in this handler test the rewritten text rather than the bound value.
        /// </summary>
        private void UltraWebGrid1_InitializeRow(Object sender, Infragistics.WebUI.UltraWebGrid.RowEventArgs e)
        {

            // Only band 0, the top-level rows, is processed; rows of any child band pass through
            // unchanged.
            if (e.Row.Band.Index == 0)
            {
                // TrackLog is called for every top-level row, before any lookup, with the trimmed
                // SUPERVISOR_CODE and an empty second argument.
                TrackLog(e.Row.Cells.FromKey("SUPERVISOR_CODE").Text.ToTrim(), "");
                // sSQL and bResult are reused by every query in the handler, so each is
                // overwritten before it is read again.
                string sSQL = "";
                bool bResult;
                #region Mate

                // MATE is matched against FAMILY.IC_PASSPORT_NUM for the same EMPCODE. A match
                // replaces the cell with that family row's NAME; no match leaves the bound value
                // in place. A null or blank MATE skips the query.
                if (e.Row.Cells.FromKey("MATE").Text != null && e.Row.Cells.FromKey("MATE").Text.ToTrim() != "")
                {
                    // Single quotes in both values are doubled before they go inside the SQL
                    // string literals, so an input of A'B is sent as A''B and still matches the
                    // stored A'B.
                    sSQL = "select NAME from FAMILY where IC_PASSPORT_NUM = '" + e.Row.Cells.FromKey("MATE").Text.ToTrim().Replace("'", "''") + "' and EMP_CODE = '" + (e.Row.Cells.FromKey("EMPCODE").Text.ToTrim() ?? "").Replace("'", "''") + "'";
                    // The dtFamily table is read from dbDataSet before bResult is checked, but it
                    // is only used in the success branch.
                    bResult = DbConn.OpenTable(sSQL, "dtFamily");
                    DataTable dtFamily = DbConn.dbDataSet.Tables["dtFamily"];
                    if (bResult == false)
                    {
                        // On failure the message is shown, the connection is closed and the
                        // handler returns at once. The row then gets no status wording, names,
                        // approval tag or links.
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }
                    else
                    {
                        // When several family rows match, only the first row's NAME is used.
                        if (dtFamily.Rows.Count > 0)
                        {
                            DataRow drFam = dtFamily.Rows[0];
                            e.Row.Cells.FromKey("MATE").Text = drFam["NAME"].ToString().Trim();
                        }
                    }
                }
                #endregion

                // sApprove keeps the raw code (Y, X, N, Z, W or blank) because the APRROVED cell
                // is overwritten with wording below. Every later branch in this block tests
                // sApprove rather than the rewritten cell.
                string sApprove = e.Row.Cells.FromKey("APRROVED").Text;
                e.Row.Cells.FromKey("_APRROVED_").Text = sApprove; // the stored value, which CheckToAvoidDoubleProcess compares
                // HR_RECOMMEND is read with null turned into "" and then trimmed. The value is
                // compared with "0" to "4" here to pick the wording. The approval block below
                // reads the same cell again for its visibility rules.
                string sStatus = e.Row.Cells.FromKey("HR_RECOMMEND").Text ?? "";
                sStatus = sStatus.ToTrim();
                string sStIn = e.Row.Cells.FromKey("AUTHORISED").Text;

                // Y shows "Approved" unless CANCEL_FLAG is non-blank, in which case HR_RECOMMEND
                // picks the cancellation wording. Example: Y with CANCEL_FLAG "1" and HR_RECOMMEND
                // "2" gives "Verified For Cancellation". An HR_RECOMMEND outside "0" to "4" keeps
                // "Approved".
                if (sApprove == "Y")
                {
                    e.Row.Cells.FromKey("APRROVED").Text = "Approved";
                    if (e.Row.Cells.FromKey("CANCEL_FLAG").Text != null && e.Row.Cells.FromKey("CANCEL_FLAG").Text.ToTrim() != "")
                    {
                        if (e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() == "0")
                            e.Row.Cells.FromKey("APRROVED").Text = "Pending For Cancellation";
                        else if (e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() == "1")
                            e.Row.Cells.FromKey("APRROVED").Text = "Recommended For Cancellation";
                        else if (e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() == "2")
                            e.Row.Cells.FromKey("APRROVED").Text = "Verified For Cancellation";
                        else if (e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() == "3")
                            e.Row.Cells.FromKey("APRROVED").Text = "Endorsed For Cancellation";
                        else if (e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() == "4")
                            e.Row.Cells.FromKey("APRROVED").Text = "Finalized For Cancellation";
                    }
                    // STATUS copies the final APRROVED wording, so both cells show the same text
                    // for Y rows.
                    e.Row.Cells.FromKey("STATUS").Text = e.Row.Cells.FromKey("APRROVED").Text;
                }
                // This starts a new if chain rather than continuing the Y branch, but a Y code
                // matches none of its conditions, so the Y wording survives. X becomes "Pending
                // For Withdrawal" only when CANCEL_FLAG is exactly "0". An X row with any other
                // flag matches no branch and keeps its raw code in APRROVED and its bound STATUS.
                if (sApprove == "X" && e.Row.Cells.FromKey("CANCEL_FLAG").Text == "0")
                {
                    e.Row.Cells.FromKey("APRROVED").Text = "Pending For Withdrawal";
                    e.Row.Cells.FromKey("STATUS").Text = e.Row.Cells.FromKey("APRROVED").Text;
                }
                else if (sApprove == "N")
                {
                    e.Row.Cells.FromKey("APRROVED").Text = "Rejected";
                    e.Row.Cells.FromKey("STATUS").Text = e.Row.Cells.FromKey("APRROVED").Text;
                }
                else if (sApprove == "Z")
                {
                    e.Row.Cells.FromKey("APRROVED").Text = "Cancelled";
                    e.Row.Cells.FromKey("STATUS").Text = e.Row.Cells.FromKey("APRROVED").Text;
                }
                else if (sApprove == "W")
                {
                    e.Row.Cells.FromKey("APRROVED").Text = "Withdrawn";
                    e.Row.Cells.FromKey("STATUS").Text = e.Row.Cells.FromKey("APRROVED").Text;
                }
                else if (sApprove == null || sApprove.Trim() == "")
                {
                    // For a blank code the wording follows HR_RECOMMEND: "0" Pending, "1"
                    // Recommended, "2" Verified, "3" Endorsed, "4" Finalized. APRROVED gets the
                    // fixed English word while STATUS takes the configurable text from
                    // ELeaveSession, so the two cells can differ. Any other HR_RECOMMEND value
                    // leaves both cells untouched.
                    if (sStatus == "0")
                    {
                        e.Row.Cells.FromKey("APRROVED").Text = "Pending";
                        e.Row.Cells.FromKey("STATUS").Text = ELeaveSession.PendingText;
                    }
                    else if (sStatus == "1")
                    {
                        e.Row.Cells.FromKey("APRROVED").Text = "Recommended";
                        e.Row.Cells.FromKey("STATUS").Text = ELeaveSession.RecommendText;
                    }
                    else if (sStatus == "2")
                    {
                        e.Row.Cells.FromKey("APRROVED").Text = "Verified";
                        e.Row.Cells.FromKey("STATUS").Text = ELeaveSession.VerifyText;
                    }
                    else if (sStatus == "3")
                    {
                        e.Row.Cells.FromKey("APRROVED").Text = "Endorsed";
                        e.Row.Cells.FromKey("STATUS").Text = ELeaveSession.AcceptText;
                    }
                    else if (sStatus == "4")
                    {
                        e.Row.Cells.FromKey("APRROVED").Text = "Finalized";
                        e.Row.Cells.FromKey("STATUS").Text = ELeaveSession.FinalText;
                    }
                }
                // dtLeaveBalance first receives the leave code lookup and is later reused for the
                // country lookup.
                DataTable dtLeaveBalance = new DataTable();
                int iRetVal = 0;

                // The leave code lookup is scoped by the texts of lblEntpCategory1 and
                // lblEntpCategory2 and by this row's LEAVE_CODE. Field carries the column list "
                // CODE,[DESC] ", with DESC bracketed because it is a reserved word in SQL.
                objLeaveClass.Company = lblEntpCategory1.Text;
                objLeaveClass.LeaveScheme = lblEntpCategory2.Text;
                objLeaveClass.LeaveCode = e.Row.Cells.FromKey("LEAVE_CODE").Text;
                objLeaveClass.Field = " CODE,[DESC] ";
                bResult = adpLeave.GetDRCode(ref DbConn, ref dtLeaveBalance, objLeaveClass, ref iRetVal);
                // A failed lookup shows the error and closes the connection. There is no return
                // here, but everything after this point lies in the else branch. The row therefore
                // keeps only the MATE and status changes made above.
                if (bResult == false)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                }
                else
                {
                    // LEAVE_DESC takes DESC from the first returned row. With no match it keeps
                    // whatever value it was bound with.
                    if (dtLeaveBalance.Rows.Count > 0)
                    {
                        DataRow drLeaveCode = dtLeaveBalance.Rows[0];
                        e.Row.Cells.FromKey("LEAVE_DESC").Text = drLeaveCode["DESC"].ToString().Trim();
                        // With ShowUrgent "1" and ISURGENT bound as the exact text "True", " (UL)"
                        // is appended, so a description "Annual" becomes "Annual (UL)". Other
                        // spellings such as "true" or "1" do not match the exact string
                        // comparison.
                        if (ELeaveSession.ShowUrgent == "1" && e.Row.Cells.FromKey("ISURGENT").Text == "True")
                        {
                            e.Row.Cells.FromKey("LEAVE_DESC").Text = e.Row.Cells.FromKey("LEAVE_DESC").Text + " (UL)";
                        }
                    }
                    // Only when sPage is "2" or "3" is the COUNTRY code replaced by its DESC from
                    // CODE rows of CATEGORY NAT. Other pages show the raw code, and a code with no
                    // match is left unchanged.
                    if (sPage == "2" || sPage == "3")
                    {
                        string sCounCode = e.Row.Cells.FromKey("COUNTRY").Text;
                        if (!string.IsNullOrEmpty(sCounCode))
                        {
                            sCounCode = sCounCode.Trim().Replace("'", "''");
                            sSQL = "select CODE,[DESC] from CODE where CODE = '" + sCounCode + "' and CATEGORY = 'NAT'";
                            // Setting dtLeaveBalance to null drops the reference to the leave code
                            // table. The variable then points at the dtCode table that OpenTable
                            // placed in dbDataSet.
                            dtLeaveBalance = null;
                            bResult = DbConn.OpenTable(sSQL, "dtCode");
                            dtLeaveBalance = DbConn.dbDataSet.Tables["dtCode"];
                            if (bResult == false)
                            {
                                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                // Unlike the leave code failure above, this failure returns
                                // immediately. The employee name, encoding, approval and link
                                // steps are then all skipped for this row.
                                CloseDB();
                                return;
                            }
                            else
                            {
                                if (dtLeaveBalance.Rows.Count > 0)
                                {
                                    DataRow drLeaveCode = dtLeaveBalance.Rows[0];
                                    e.Row.Cells.FromKey("COUNTRY").Text = drLeaveCode["DESC"].ToString().Trim();
                                }
                            }
                        }
                    }

                    // The department column and CODE category default to DEPARTMENT_CODE and DEP.
                    // Non-empty LoginSession.DeptMapField and DeptMapKey replace them, so the
                    // department shown comes from whichever EMPLOYEE column the session maps. With
                    // DeptMapField set to X, the query selects EMPLOYEE.X and joins it to CODE
                    // rows of category getKey.
                    string hrDept = "DEPARTMENT_CODE";
                    string getKey = "DEP";

                    if (LoginSession.DeptMapField != "")
                        hrDept = LoginSession.DeptMapField;
                    if (LoginSession.DeptMapKey != "")
                        getKey = LoginSession.DeptMapKey;

                    // The left join keeps the employee row even when no CODE row matches; DESC
                    // then carries no description. EMPCODE is used untrimmed here, unlike in the
                    // MATE query, with quotes doubled and null treated as "".
                    sSQL = "select EMP_NAME,EMP_ALIAS, EMPLOYEE." + hrDept + ", code.[DESC] from EMPLOYEE left join code on Code.Code = EMPLOYEE." + hrDept + " and Code.Category='"+getKey+"' where EMP_NO = '" + (e.Row.Cells.FromKey("EMPCODE").Text ?? "").Replace("'", "''") + "'";
                    bResult = DbConn.OpenTable(sSQL, "dtEmployee");
                    DataTable dtEmployee = DbConn.dbDataSet.Tables["dtEmployee"];
                    
                    // A failed employee query shows the error and closes the connection. Because
                    // everything after it lies in the else branch, the REMARKS encoding, approver
                    // names, approval tagging and links are all skipped for this row.
                    if (bResult == false)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                    }
                    else
                    {
                        // When no EMPLOYEE row matches EMPCODE, EMP_NAME and DEPARTMENT_CODE keep
                        // their bound values.
                        if (dtEmployee.Rows.Count > 0)
                        {
                            DataRow dr = dtEmployee.Rows[0];
                            //if alias has value then show alias. else show name.
                            if (dr["EMP_ALIAS"].ToString().Trim() != "" && ELeaveSession.ViewLvByName != "1")
                                e.Row.Cells.FromKey("EMP_NAME").Text = dr["EMP_ALIAS"].ToTrim();
                            else if (dr["EMP_NAME"].ToString().Trim() != "")
                                e.Row.Cells.FromKey("EMP_NAME").Text = dr["EMP_NAME"].ToTrim();
                         
                            // DEPARTMENT_CODE is overwritten with the joined CODE description, not
                            // the department code itself.
                            e.Row.Cells.FromKey("DEPARTMENT_CODE").Text = dr["DESC"].ToTrim();
                        }
                        // REMARKS and REFERENCE are rewritten as their trimmed text passed through
                        // Str.GetHTMLEncoded. From here on these cells hold the encoded form.
                        e.Row.Cells.FromKey("REMARKS").Text = Lorrerex.DataUtil.Str.GetHTMLEncoded(e.Row.Cells.FromKey("REMARKS").Text.ToTrim());
                        e.Row.Cells.FromKey("REFERENCE").Text = Lorrerex.DataUtil.Str.GetHTMLEncoded(e.Row.Cells.FromKey("REFERENCE").Text.ToTrim());
                        // AUTHORISER_NAME is filled from the AUTHORISER code through
                        // GetAndSetEmpDataTo2DArray. The call receives DbConn, CrossDbConn and the
                        // page's EmpData by ref, the same arguments used for the five supervisor
                        // names further down.
                        if (e.Row.Cells.FromKey("AUTHORISER").Text != null)
                            e.Row.Cells.FromKey("AUTHORISER_NAME").Text = adpLeave.GetAndSetEmpDataTo2DArray(ref DbConn, ref CrossDbConn, ref EmpData, e.Row.Cells.FromKey("AUTHORISER").Text);
                       

                        // Each SUPn_NAME cell is first filled with an employee code chosen by
                        // ShowRealAppr and turned into a name further down. "1" takes only
                        // APPROVERn. "2" takes APPROVERn and falls back to SUPERVISOR_CODEn when
                        // APPROVERn is null. Any other value takes SUPERVISOR_CODEn. Example: mode
                        // "2" with APPROVER1 null and SUPERVISOR_CODE "E10" puts E10 in SUP1_NAME.
                        if (ELeaveSession.ShowRealAppr == "1")
                        {
                            if (e.Row.Cells.FromKey("APPROVER1").Text != null)
                                e.Row.Cells.FromKey("SUP1_NAME").Text = e.Row.Cells.FromKey("APPROVER1").Text.ToTrim();
                        }
                        else if (ELeaveSession.ShowRealAppr == "2")
                        {
                            if (e.Row.Cells.FromKey("APPROVER1").Text != null)
                                e.Row.Cells.FromKey("SUP1_NAME").Text = e.Row.Cells.FromKey("APPROVER1").Text.ToTrim();
                            else if (e.Row.Cells.FromKey("SUPERVISOR_CODE").Text != null)
                                e.Row.Cells.FromKey("SUP1_NAME").Text = e.Row.Cells.FromKey("SUPERVISOR_CODE").Text.ToTrim();
                        }
                        else
                        {
                            // In the default mode a null supervisor code cell is set to ""
                            // instead, leaving SUP1_NAME as bound. Later reads of SUPERVISOR_CODE
                            // then see an empty string.
                            if (e.Row.Cells.FromKey("SUPERVISOR_CODE").Text != null)
                                e.Row.Cells.FromKey("SUP1_NAME").Text = e.Row.Cells.FromKey("SUPERVISOR_CODE").Text.ToTrim();
                            else
                                e.Row.Cells.FromKey("SUPERVISOR_CODE").Text = "";
                        }
                        

                        // The same three-way choice for level 2: APPROVER2, SUPERVISOR_CODE2 and
                        // SUP2_NAME. The default mode again blanks a null SUPERVISOR_CODE2.
                        if (ELeaveSession.ShowRealAppr == "1")
                        {
                            if (e.Row.Cells.FromKey("APPROVER2").Text != null)
                                e.Row.Cells.FromKey("SUP2_NAME").Text = e.Row.Cells.FromKey("APPROVER2").Text.ToTrim();
                        }
                        else if (ELeaveSession.ShowRealAppr == "2")
                        {
                            if (e.Row.Cells.FromKey("APPROVER2").Text != null)
                                e.Row.Cells.FromKey("SUP2_NAME").Text = e.Row.Cells.FromKey("APPROVER2").Text.ToTrim();
                            else if (e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text != null)
                                e.Row.Cells.FromKey("SUP2_NAME").Text = e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text.ToTrim();
                        }
                        else if (e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text != null)
                            e.Row.Cells.FromKey("SUP2_NAME").Text = e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text.ToTrim();
                        else e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text = "";

                        // Level 3 follows the same rule. In mode "1" a null APPROVER3 leaves
                        // SUP3_NAME exactly as bound, with no fallback to SUPERVISOR_CODE3.
                        if (ELeaveSession.ShowRealAppr == "1")
                        {
                            if (e.Row.Cells.FromKey("APPROVER3").Text != null)
                                e.Row.Cells.FromKey("SUP3_NAME").Text = e.Row.Cells.FromKey("APPROVER3").Text.ToTrim();
                        }
                        else if (ELeaveSession.ShowRealAppr == "2")
                        {
                            if (e.Row.Cells.FromKey("APPROVER3").Text != null)
                                e.Row.Cells.FromKey("SUP3_NAME").Text = e.Row.Cells.FromKey("APPROVER3").Text.ToTrim();
                            else if (e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text != null)
                                e.Row.Cells.FromKey("SUP3_NAME").Text = e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text.ToTrim();
                        }
                        else if (e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text != null)
                            e.Row.Cells.FromKey("SUP3_NAME").Text = e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text.ToTrim();
                        else e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text = "";

                        // Level 4 repeats the choice with APPROVER4, SUPERVISOR_CODE4 and
                        // SUP4_NAME.
                        if (ELeaveSession.ShowRealAppr == "1")
                        {
                            if (e.Row.Cells.FromKey("APPROVER4").Text != null)
                                e.Row.Cells.FromKey("SUP4_NAME").Text = e.Row.Cells.FromKey("APPROVER4").Text.ToTrim();
                        }
                        else if (ELeaveSession.ShowRealAppr == "2")
                        {
                            if (e.Row.Cells.FromKey("APPROVER4").Text != null)
                                e.Row.Cells.FromKey("SUP4_NAME").Text = e.Row.Cells.FromKey("APPROVER4").Text.ToTrim();
                            else if (e.Row.Cells.FromKey("SUPERVISOR_CODE4").Text != null)
                                e.Row.Cells.FromKey("SUP4_NAME").Text = e.Row.Cells.FromKey("SUPERVISOR_CODE4").Text.ToTrim();
                        }
                        else if (e.Row.Cells.FromKey("SUPERVISOR_CODE4").Text != null)
                            e.Row.Cells.FromKey("SUP4_NAME").Text = e.Row.Cells.FromKey("SUPERVISOR_CODE4").Text.ToTrim();
                        else e.Row.Cells.FromKey("SUPERVISOR_CODE4").Text = "";


                        // Level 5 repeats the choice with APPROVER5, SUPERVISOR_CODE5 and
                        // SUP5_NAME, completing the five codes that are converted below.
                        if (ELeaveSession.ShowRealAppr == "1")
                        {
                            if (e.Row.Cells.FromKey("APPROVER5").Text != null)
                                e.Row.Cells.FromKey("SUP5_NAME").Text = e.Row.Cells.FromKey("APPROVER5").Text.ToTrim();
                        }
                        else if (ELeaveSession.ShowRealAppr == "2")
                        {
                            if (e.Row.Cells.FromKey("APPROVER5").Text != null)
                                e.Row.Cells.FromKey("SUP5_NAME").Text = e.Row.Cells.FromKey("APPROVER5").Text.ToTrim();
                            else if (e.Row.Cells.FromKey("SUPERVISOR_CODE5").Text != null)
                                e.Row.Cells.FromKey("SUP5_NAME").Text = e.Row.Cells.FromKey("SUPERVISOR_CODE5").Text.ToTrim();
                        }
                        else if (e.Row.Cells.FromKey("SUPERVISOR_CODE5").Text != null)
                            e.Row.Cells.FromKey("SUP5_NAME").Text = e.Row.Cells.FromKey("SUPERVISOR_CODE5").Text.ToTrim();
                        else e.Row.Cells.FromKey("SUPERVISOR_CODE5").Text = "";


                        // The codes collected above become names here; a null or empty cell skips
                        // the call, so an unassigned level stays blank. Only the SUPn_NAME cells
                        // are converted. The SUPERVISOR_CODEn cells still hold codes, which the
                        // approval block compares with LoginSession.EmpNo.
                        if (!string.IsNullOrEmpty(e.Row.Cells.FromKey("SUP1_NAME").Text))
                            e.Row.Cells.FromKey("SUP1_NAME").Text = adpLeave.GetAndSetEmpDataTo2DArray(ref DbConn, ref CrossDbConn, ref EmpData, e.Row.Cells.FromKey("SUP1_NAME").Text);
                        if (!string.IsNullOrEmpty(e.Row.Cells.FromKey("SUP2_NAME").Text))
                            e.Row.Cells.FromKey("SUP2_NAME").Text = adpLeave.GetAndSetEmpDataTo2DArray(ref DbConn, ref CrossDbConn, ref EmpData, e.Row.Cells.FromKey("SUP2_NAME").Text);
                        if (!string.IsNullOrEmpty(e.Row.Cells.FromKey("SUP3_NAME").Text))
                            e.Row.Cells.FromKey("SUP3_NAME").Text = adpLeave.GetAndSetEmpDataTo2DArray(ref DbConn, ref CrossDbConn, ref EmpData, e.Row.Cells.FromKey("SUP3_NAME").Text);
                        if (!string.IsNullOrEmpty(e.Row.Cells.FromKey("SUP4_NAME").Text))
                            e.Row.Cells.FromKey("SUP4_NAME").Text = adpLeave.GetAndSetEmpDataTo2DArray(ref DbConn, ref CrossDbConn, ref EmpData, e.Row.Cells.FromKey("SUP4_NAME").Text);
                        if (!string.IsNullOrEmpty(e.Row.Cells.FromKey("SUP5_NAME").Text))
                            e.Row.Cells.FromKey("SUP5_NAME").Text = adpLeave.GetAndSetEmpDataTo2DArray(ref DbConn, ref CrossDbConn, ref EmpData, e.Row.Cells.FromKey("SUP5_NAME").Text);

                        // Approval tagging runs only when the query string has trans=Approve.
                        // Otherwise row visibility is not changed here and _APRROVED keeps its
                        // bound value.
                        if (Request.QueryString["trans"] != null && Request.QueryString["trans"] == "Approve")
                        {
                            string sCurEmpNo = e.Row.Cells.FromKey("EMPCODE").Text;
                            // Twenty flags, one per approver column, filled by the loop below.
                            // isSup1 to isSup5 belong to SUPERVISOR_CODE to SUPERVISOR_CODE5,
                            // isStin to isStin5 to STIN to STIN5, and the _2 and _3 flags to the
                            // matching columns. All start false, so when LvGrpSup is "1" and the
                            // loop is skipped, every rule below that needs one of them fails.
                            bool isSup1 = false, isSup2 = false, isSup3 = false, isSup4 = false, isSup5 = false, isStin = false, isStin2 = false, isStin3 = false, isStin4 = false, isStin5 = false, isStin_2 = false, isStin2_2 = false, isStin3_2 = false, isStin4_2 = false, isStin5_2 = false;
                            bool isStin_3 = false, isStin2_3 = false, isStin3_3 = false, isStin4_3 = false, isStin5_3 = false;
                            if (ELeaveSession.LvGrpSup != "1")
                            {
                                // The TokenItem is fetched once through adpLeave.GetTokenItem and
                                // handed to every handler call in the loop.
                                TokenItem objTokenItem = new TokenItem();
                                adpLeave.GetTokenItem(ref objTokenItem);
                                // Each pass maps cSup to one column key: 1–5 the supervisor codes,
                                // 6–10 STIN to STIN5, 11–15 the _2 columns, 16–20 the _3 columns.
                                // retVal starts true, so a blank column yields true without a
                                // call. A non-blank one takes the result of
                                // GetAndSetEmpOnLeaveToArray, so with STIN2 blank, cSup 7 sets
                                // isStin2 to true.
                                for (int cSup = 1; cSup <= 20; cSup++)
                                {
                                    string sSupCode = "";
                                    bool retVal = true;
                                    if (cSup == 1) sSupCode = "SUPERVISOR_CODE";
                                    else if (cSup == 2) sSupCode = "SUPERVISOR_CODE2";
                                    else if (cSup == 3) sSupCode = "SUPERVISOR_CODE3";
                                    else if (cSup == 4) sSupCode = "SUPERVISOR_CODE4";
                                    else if (cSup == 5) sSupCode = "SUPERVISOR_CODE5";

                                    else if (cSup == 6) sSupCode = "STIN";
                                    else if (cSup == 7) sSupCode = "STIN2";
                                    else if (cSup == 8) sSupCode = "STIN3";
                                    else if (cSup == 9) sSupCode = "STIN4";
                                    else if (cSup == 10) sSupCode = "STIN5";

                                    else if (cSup == 11) sSupCode = "STIN_2";
                                    else if (cSup == 12) sSupCode = "STIN2_2";
                                    else if (cSup == 13) sSupCode = "STIN3_2";
                                    else if (cSup == 14) sSupCode = "STIN4_2";
                                    else if (cSup == 15) sSupCode = "STIN5_2";

                                    else if (cSup == 16) sSupCode = "STIN_3";
                                    else if (cSup == 17) sSupCode = "STIN2_3";
                                    else if (cSup == 18) sSupCode = "STIN3_3";
                                    else if (cSup == 19) sSupCode = "STIN4_3";
                                    else if (cSup == 20) sSupCode = "STIN5_3";


                                    // Only a non-blank code triggers the handler call. EmpOnLeave
                                    // and StatusOnLeave are passed by ref, so every call in the
                                    // loop and on every row works on the same page arrays.
                                    if (e.Row.Cells.FromKey(sSupCode).Text.ToTrim() != "")
                                    {
                                        string sSelectedEmp = e.Row.Cells.FromKey(sSupCode).Text.ToTrim();
                                        retVal = new Leave_Handler().GetAndSetEmpOnLeaveToArray(ref EmpOnLeave, ref StatusOnLeave, sSelectedEmp, objTokenItem);
                                    }

                                    // The result is stored in the flag matching cSup, using the
                                    // same 1–20 order as the key mapping above. Any change to one
                                    // list must be made to the other.
                                    if (cSup == 1) isSup1 = retVal;
                                    else if (cSup == 2) isSup2 = retVal;
                                    else if (cSup == 3) isSup3 = retVal;
                                    else if (cSup == 4) isSup4 = retVal;
                                    else if (cSup == 5) isSup5 = retVal;
                                    else if (cSup == 6) isStin = retVal;
                                    else if (cSup == 7) isStin2 = retVal;
                                    else if (cSup == 8) isStin3 = retVal;
                                    else if (cSup == 9) isStin4 = retVal;
                                    else if (cSup == 10) isStin5 = retVal;

                                    else if (cSup == 11) isStin_2 = retVal;
                                    else if (cSup == 12) isStin2_2 = retVal;
                                    else if (cSup == 13) isStin3_2 = retVal;
                                    else if (cSup == 14) isStin4_2 = retVal;
                                    else if (cSup == 15) isStin5_2 = retVal;

                                    else if (cSup == 16) isStin_3 = retVal;
                                    else if (cSup == 17) isStin2_3 = retVal;
                                    else if (cSup == 18) isStin3_3 = retVal;
                                    else if (cSup == 19) isStin4_3 = retVal;
                                    else if (cSup == 20) isStin5_3 = retVal;
                                }
                            }
                            // The tag is cleared before the branch chain, so a user who matches no
                            // branch leaves the row with an empty _APRROVED.
                            e.Row.Cells.FromKey("_APRROVED").Text = "";

                            // The first matching branch wins, in this order: admin accounts, then
                            // the user as SUPERVISOR_CODE to SUPERVISOR_CODE5, then as each STIN
                            // column, then as an assigned or group supervisor. Admin means EmpNo
                            // ADMIN or ADMINISTRATOR in any case, IsProfileAdmin "1", ELeaveAccess
                            // "admin", or an SA with SaAutoAppr "1" or listed in SaAppBehalf.
                            // Admin rows keep their visibility.
                            if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR"
                                || LoginSession.IsProfileAdmin == "1" || (LoginSession.ELeaveAccess == "admin")
                                || (LoginSession.IsSA == "1" && LoginSession.ELeaveAccess == "sa" && (ELeaveSession.SaAutoAppr == "1" || Lorrerex.DataUtil.Str.Contains(ELeaveSession.SaAppBehalf, LoginSession.EmpNo, ','))))
                            {
                                // ADMIN CAN EDIT
                                e.Row.Cells.FromKey("_APRROVED").Text = "Y";
                            }
                            else if (e.Row.Cells.FromKey("SUPERVISOR_CODE").Text != null && e.Row.Cells.FromKey("SUPERVISOR_CODE").Text.ToTrim() == LoginSession.EmpNo)
                            {
                                //SUP1
                                if (e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text != null && e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text.ToTrim() != "")
                                    e.Row.Cells.FromKey("_APRROVED").Text = "1";
                                else e.Row.Cells.FromKey("_APRROVED").Text = "Y";

                                // The user is SUPERVISOR_CODE. The tag is "1" when
                                // SUPERVISOR_CODE2 is filled and "Y" when it is blank. The row
                                // stays visible only while HR_RECOMMEND is "0" and is hidden at
                                // any other value.
                                if (e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() != "0")
                                    e.Row.Hidden = true;

                                // The same person may also be SUPERVISOR_CODE2. At HR_RECOMMEND
                                // "1" the row is shown again and the tag moves to level 2: "2" if
                                // SUPERVISOR_CODE3 is filled, else "Y". Example: SUPERVISOR_CODE
                                // and SUPERVISOR_CODE2 both E5, SUPERVISOR_CODE3 blank and
                                // HR_RECOMMEND "1" give a visible row tagged "Y".
                                if (e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text != null &&
                                    e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text.ToTrim() == LoginSession.EmpNo &&
                                    e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() == "1")
                                {
                                    e.Row.Hidden = false;
                                    if (e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text != null && e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text.ToTrim() != "")
                                        e.Row.Cells.FromKey("_APRROVED").Text = "2";
                                    else e.Row.Cells.FromKey("_APRROVED").Text = "Y";
                                }
                            }
                            else if (e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text != null && e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text.ToTrim() == LoginSession.EmpNo)
                            {
                                //SUP2
                                if (e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text != null && e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text.ToTrim() != "")
                                    e.Row.Cells.FromKey("_APRROVED").Text = "2";
                                else e.Row.Cells.FromKey("_APRROVED").Text = "Y";

                                // The user is SUPERVISOR_CODE2 but not SUPERVISOR_CODE. The tag is
                                // "2" or "Y" depending on SUPERVISOR_CODE3, and the row is visible
                                // only at HR_RECOMMEND "1".
                                if (e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() != "1")
                                    e.Row.Hidden = true;

                                // If this user is also STIN and HR_RECOMMEND is "0", the row is
                                // hidden and shown again only when isSup1 holds. The tag then
                                // becomes "1", or "Y" when there is no second level or the user is
                                // that second level.
                                if (e.Row.Cells.FromKey("STIN").Text != null && e.Row.Cells.FromKey("STIN").Text.ToTrim() == LoginSession.EmpNo && e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() == "0")
                                {
                                    e.Row.Hidden = true;
                                    if (e.Row.Cells.FromKey("SUPERVISOR_CODE").Text != null & isSup1)
                                    {
                                        e.Row.Hidden = false;
                                        if (e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text != null && e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text.ToTrim() != "")
                                        {
                                            e.Row.Cells.FromKey("_APRROVED").Text = "1";
                                            if (e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text.ToTrim() == LoginSession.EmpNo)
                                                e.Row.Cells.FromKey("_APRROVED").Text = "Y";
                                        }
                                        else e.Row.Cells.FromKey("_APRROVED").Text = "Y";
                                    }
                                }
                            }
                            else if (e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text != null && e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text.ToTrim() == LoginSession.EmpNo)
                            {
                                //SUP3
                                if (e.Row.Cells.FromKey("SUPERVISOR_CODE4").Text != null && e.Row.Cells.FromKey("SUPERVISOR_CODE4").Text.ToTrim() != "")
                                    e.Row.Cells.FromKey("_APRROVED").Text = "3";
                                else e.Row.Cells.FromKey("_APRROVED").Text = "Y";

                                // The user is SUPERVISOR_CODE3. The tag is "3" or "Y" depending on
                                // SUPERVISOR_CODE4, and the row is visible only at HR_RECOMMEND
                                // "2".
                                if (e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() != "2")
                                    e.Row.Hidden = true;

                                // As STIN2 at HR_RECOMMEND "1", the user sees the row only when
                                // isSup2 holds, and is then tagged "2" or "Y" for level 2.
                                if (e.Row.Cells.FromKey("STIN2").Text != null && e.Row.Cells.FromKey("STIN2").Text.ToTrim() == LoginSession.EmpNo && e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() == "1")
                                {
                                    e.Row.Hidden = true;
                                    if (e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text != null & isSup2)
                                    {
                                        e.Row.Hidden = false;
                                        if (e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text != null && e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text.ToTrim() != "")
                                            e.Row.Cells.FromKey("_APRROVED").Text = "2";
                                        else e.Row.Cells.FromKey("_APRROVED").Text = "Y";
                                    }
                                }
                            }
                            else if (e.Row.Cells.FromKey("SUPERVISOR_CODE4").Text != null && e.Row.Cells.FromKey("SUPERVISOR_CODE4").Text.ToTrim() == LoginSession.EmpNo)
                            {
                                //SUP4
                                if (e.Row.Cells.FromKey("SUPERVISOR_CODE5").Text != null && e.Row.Cells.FromKey("SUPERVISOR_CODE5").Text.ToTrim() != "")
                                    e.Row.Cells.FromKey("_APRROVED").Text = "4";
                                else e.Row.Cells.FromKey("_APRROVED").Text = "Y";

                                // The user is SUPERVISOR_CODE4. The tag is "4" or "Y" depending on
                                // SUPERVISOR_CODE5, and the row is visible only at HR_RECOMMEND
                                // "3".
                                if (e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() != "3")
                                    e.Row.Hidden = true;

                                // As STIN3 at HR_RECOMMEND "2", the row is shown only when isSup3
                                // holds, with tag "3" or "Y" for level 3.
                                if (e.Row.Cells.FromKey("STIN3").Text != null && e.Row.Cells.FromKey("STIN3").Text.ToTrim() == LoginSession.EmpNo && e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() == "2")
                                {
                                    e.Row.Hidden = true;
                                    if (e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text != null & isSup3)
                                    {
                                        e.Row.Hidden = false;
                                        if (e.Row.Cells.FromKey("SUPERVISOR_CODE4").Text != null && e.Row.Cells.FromKey("SUPERVISOR_CODE4").Text.ToTrim() != "")
                                            e.Row.Cells.FromKey("_APRROVED").Text = "3";
                                        else e.Row.Cells.FromKey("_APRROVED").Text = "Y";
                                    }
                                }
                            }
                            else if (e.Row.Cells.FromKey("SUPERVISOR_CODE5").Text != null && e.Row.Cells.FromKey("SUPERVISOR_CODE5").Text.ToTrim() == LoginSession.EmpNo)
                            {
                                //SUP5
                                e.Row.Cells.FromKey("_APRROVED").Text = "Y";

                                // SUPERVISOR_CODE5 is the last level, so the tag set just above is
                                // always "Y". The row is visible only at HR_RECOMMEND "4".
                                if (e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() != "4")
                                    e.Row.Hidden = true;

                                // As STIN4 at HR_RECOMMEND "3", the row is shown only when isSup4
                                // holds, with tag "4" or "Y" for level 4.
                                if (e.Row.Cells.FromKey("STIN4").Text != null && e.Row.Cells.FromKey("STIN4").Text.ToTrim() == LoginSession.EmpNo && e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() == "3")
                                {
                                    e.Row.Hidden = true;
                                    if (e.Row.Cells.FromKey("SUPERVISOR_CODE4").Text != null & isSup4)
                                    {
                                        e.Row.Hidden = false;
                                        if (e.Row.Cells.FromKey("SUPERVISOR_CODE5").Text != null && e.Row.Cells.FromKey("SUPERVISOR_CODE5").Text.ToTrim() != "")
                                            e.Row.Cells.FromKey("_APRROVED").Text = "4";
                                        else e.Row.Cells.FromKey("_APRROVED").Text = "Y";
                                    }
                                }
                            }
                            else if (e.Row.Cells.FromKey("STIN").Text != null && e.Row.Cells.FromKey("STIN").Text.ToTrim() == LoginSession.EmpNo)
                            {
                                //STIN
                                e.Row.Hidden = true;
                                // The user matched no supervisor column but is STIN. The row
                                // starts hidden. With isSup1 true the tag becomes "1" or "Y", and
                                // the row is shown only at HR_RECOMMEND "0". With isSup1 false the
                                // row stays hidden with an empty tag.
                                if (e.Row.Cells.FromKey("SUPERVISOR_CODE").Text != null & isSup1)
                                {
                                    if (e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text != null && e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text.ToTrim() != "")
                                        e.Row.Cells.FromKey("_APRROVED").Text = "1";
                                    else e.Row.Cells.FromKey("_APRROVED").Text = "Y";

                                    if (e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() == "0")
                                        e.Row.Hidden = false;
                                }
                            }
                            else if (e.Row.Cells.FromKey("STIN2").Text != null && e.Row.Cells.FromKey("STIN2").Text.ToTrim() == LoginSession.EmpNo)
                            {
                                //STIN2
                                e.Row.Hidden = true;
                                // STIN2 works like STIN one level up: it needs isSup2, tags "2" or
                                // "Y" and shows the row only at HR_RECOMMEND "1".
                                if (e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text != null & isSup2)
                                {
                                    if (e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text != null && e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text.ToTrim() != "")
                                        e.Row.Cells.FromKey("_APRROVED").Text = "2";
                                    else e.Row.Cells.FromKey("_APRROVED").Text = "Y";

                                    if (e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() == "1")
                                        e.Row.Hidden = false;
                                }
                            }
                            else if (e.Row.Cells.FromKey("STIN3").Text != null && e.Row.Cells.FromKey("STIN3").Text.ToTrim() == LoginSession.EmpNo)
                            {
                                //STIN3
                                e.Row.Hidden = true;
                                // STIN3 needs isSup3, tags "3" or "Y" and shows the row only at
                                // HR_RECOMMEND "2".
                                if (e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text != null & isSup3)
                                {
                                    if (e.Row.Cells.FromKey("SUPERVISOR_CODE4").Text != null && e.Row.Cells.FromKey("SUPERVISOR_CODE4").Text.ToTrim() != "")
                                        e.Row.Cells.FromKey("_APRROVED").Text = "3";
                                    else e.Row.Cells.FromKey("_APRROVED").Text = "Y";

                                    if (e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() == "2")
                                        e.Row.Hidden = false;
                                }
                            }
                            else if (e.Row.Cells.FromKey("STIN4").Text != null && e.Row.Cells.FromKey("STIN4").Text.ToTrim() == LoginSession.EmpNo)
                            {
                                //STIN4
                                e.Row.Hidden = true;
                                // STIN4 needs isSup4, tags "4" or "Y" and shows the row only at
                                // HR_RECOMMEND "3".
                                if (e.Row.Cells.FromKey("SUPERVISOR_CODE4").Text != null & isSup4)
                                {
                                    if (e.Row.Cells.FromKey("SUPERVISOR_CODE5").Text != null && e.Row.Cells.FromKey("SUPERVISOR_CODE5").Text.ToTrim() != "")
                                        e.Row.Cells.FromKey("_APRROVED").Text = "4";
                                    else e.Row.Cells.FromKey("_APRROVED").Text = "Y";

                                    if (e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() == "3")
                                        e.Row.Hidden = false;
                                }
                            }
                            else if (e.Row.Cells.FromKey("STIN5").Text != null && e.Row.Cells.FromKey("STIN5").Text.ToTrim() == LoginSession.EmpNo)
                            {
                                //STIN5
                                e.Row.Hidden = true;
                                // STIN5 needs isSup5 and always tags "Y", because no level
                                // follows. The row is shown only at HR_RECOMMEND "4".
                                if (e.Row.Cells.FromKey("SUPERVISOR_CODE5").Text != null & isSup5)
                                {
                                    e.Row.Cells.FromKey("_APRROVED").Text = "Y";

                                    if (e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() == "4")
                                        e.Row.Hidden = false;
                                }
                            }
                            else if (e.Row.Cells.FromKey("STIN_2").Text != null && e.Row.Cells.FromKey("STIN_2").Text.ToTrim() == LoginSession.EmpNo)
                            {
                                //STIN_2
                                e.Row.Hidden = true;
                                // STIN_2 needs both the first supervisor and STIN flagged (isSup1
                                // and isStin). It then tags and shows the row exactly as the STIN
                                // branch does at HR_RECOMMEND "0".
                                if (e.Row.Cells.FromKey("SUPERVISOR_CODE").Text != null &&
                                    isSup1 &&
                                    e.Row.Cells.FromKey("STIN").Text != null &&
                                    isStin)
                                {
                                    if (e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text != null && e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text.ToTrim() != "")
                                        e.Row.Cells.FromKey("_APRROVED").Text = "1";
                                    else e.Row.Cells.FromKey("_APRROVED").Text = "Y";

                                    if (e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() == "0")
                                        e.Row.Hidden = false;
                                }
                            }
                            else if (e.Row.Cells.FromKey("STIN2_2").Text != null && e.Row.Cells.FromKey("STIN2_2").Text.ToTrim() == LoginSession.EmpNo)
                            {
                                //STIN2_2
                                e.Row.Hidden = true;
                                // STIN2_2 needs isSup2 and isStin2, then follows the level 2 rule.
                                if (e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text != null &&
                                    isSup2 &&
                                    e.Row.Cells.FromKey("STIN2").Text != null &&
                                    isStin2)
                                {
                                    if (e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text != null && e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text.ToTrim() != "")
                                        e.Row.Cells.FromKey("_APRROVED").Text = "2";
                                    else e.Row.Cells.FromKey("_APRROVED").Text = "Y";

                                    if (e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() == "1")
                                        e.Row.Hidden = false;
                                }
                            }
                            else if (e.Row.Cells.FromKey("STIN3_2").Text != null && e.Row.Cells.FromKey("STIN3_2").Text.ToTrim() == LoginSession.EmpNo)
                            {
                                //STIN3_2
                                e.Row.Hidden = true;
                                // STIN3_2 needs isSup3 and isStin3, then follows the level 3 rule.
                                if (e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text != null &&
                                    isSup3 &&
                                    e.Row.Cells.FromKey("STIN3").Text != null &&
                                    isStin3)
                                {
                                    if (e.Row.Cells.FromKey("SUPERVISOR_CODE4").Text != null && e.Row.Cells.FromKey("SUPERVISOR_CODE4").Text.ToTrim() != "")
                                        e.Row.Cells.FromKey("_APRROVED").Text = "3";
                                    else e.Row.Cells.FromKey("_APRROVED").Text = "Y";

                                    if (e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() == "2")
                                        e.Row.Hidden = false;
                                }
                            }
                            else if (e.Row.Cells.FromKey("STIN4_2").Text != null && e.Row.Cells.FromKey("STIN4_2").Text.ToTrim() == LoginSession.EmpNo)
                            {
                                //STIN4_2
                                e.Row.Hidden = true;
                                // STIN4_2 needs isSup4 and isStin4, then follows the level 4 rule.
                                if (e.Row.Cells.FromKey("SUPERVISOR_CODE4").Text != null &&
                                    isSup4 &&
                                    e.Row.Cells.FromKey("STIN4").Text != null &&
                                    isStin4)
                                {
                                    if (e.Row.Cells.FromKey("SUPERVISOR_CODE5").Text != null && e.Row.Cells.FromKey("SUPERVISOR_CODE5").Text.ToTrim() != "")
                                        e.Row.Cells.FromKey("_APRROVED").Text = "4";
                                    else e.Row.Cells.FromKey("_APRROVED").Text = "Y";

                                    if (e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() == "3")
                                        e.Row.Hidden = false;
                                }
                            }
                            else if (e.Row.Cells.FromKey("STIN5_2").Text != null && e.Row.Cells.FromKey("STIN5_2").Text.ToTrim() == LoginSession.EmpNo)
                            {
                                //STIN5_2
                                e.Row.Hidden = true;
                                // STIN5_2 needs isSup5 and isStin5, then tags "Y" and shows the
                                // row only at HR_RECOMMEND "4".
                                if (e.Row.Cells.FromKey("SUPERVISOR_CODE5").Text != null &&
                                    isSup5 &&
                                    e.Row.Cells.FromKey("STIN5").Text != null &&
                                    isStin5)
                                {
                                    e.Row.Cells.FromKey("_APRROVED").Text = "Y";

                                    if (e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() == "4")
                                        e.Row.Hidden = false;
                                }
                            }
                            else if (e.Row.Cells.FromKey("STIN_3").Text != null && e.Row.Cells.FromKey("STIN_3").Text.ToTrim() == LoginSession.EmpNo)
                            {
                                //STIN_3
                                e.Row.Hidden = true;
                                // STIN_3 is third in the chain, so it also needs isStin_2.
                                // Example: isSup1 true, isStin true and isStin_2 false leave the
                                // row hidden with an empty tag.
                                if (e.Row.Cells.FromKey("SUPERVISOR_CODE").Text != null &&
                                    isSup1 &&
                                    e.Row.Cells.FromKey("STIN").Text != null &&
                                    isStin &&
                                    e.Row.Cells.FromKey("STIN_2").Text != null &&
                                    isStin_2)
                                {
                                    if (e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text != null && e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text.ToTrim() != "")
                                        e.Row.Cells.FromKey("_APRROVED").Text = "1";
                                    else e.Row.Cells.FromKey("_APRROVED").Text = "Y";

                                    if (e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() == "0")
                                        e.Row.Hidden = false;
                                }
                            }
                            else if (e.Row.Cells.FromKey("STIN2_3").Text != null && e.Row.Cells.FromKey("STIN2_3").Text.ToTrim() == LoginSession.EmpNo)
                            {
                                //STIN2_3
                                e.Row.Hidden = true;
                                // STIN2_3 needs isSup2, isStin2 and isStin2_2, then follows the
                                // level 2 rule at HR_RECOMMEND "1".
                                if (e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text != null &&
                                    isSup2 &&
                                    e.Row.Cells.FromKey("STIN2").Text != null &&
                                    isStin2 &&
                                    e.Row.Cells.FromKey("STIN2_2").Text != null &&
                                    isStin2_2)
                                {
                                    if (e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text != null && e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text.ToTrim() != "")
                                        e.Row.Cells.FromKey("_APRROVED").Text = "2";
                                    else e.Row.Cells.FromKey("_APRROVED").Text = "Y";

                                    if (e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() == "1")
                                        e.Row.Hidden = false;
                                }
                            }
                            else if (e.Row.Cells.FromKey("STIN3_3").Text != null && e.Row.Cells.FromKey("STIN3_3").Text.ToTrim() == LoginSession.EmpNo)
                            {
                                //STIN3_3
                                e.Row.Hidden = true;
                                // STIN3_3 needs isSup3, isStin3 and isStin3_2, then follows the
                                // level 3 rule at HR_RECOMMEND "2".
                                if (e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text != null &&
                                    isSup3 &&
                                    e.Row.Cells.FromKey("STIN3").Text != null &&
                                    isStin3 &&
                                    e.Row.Cells.FromKey("STIN3_2").Text != null &&
                                    isStin3_2)
                                {
                                    if (e.Row.Cells.FromKey("SUPERVISOR_CODE4").Text != null && e.Row.Cells.FromKey("SUPERVISOR_CODE4").Text.ToTrim() != "")
                                        e.Row.Cells.FromKey("_APRROVED").Text = "3";
                                    else e.Row.Cells.FromKey("_APRROVED").Text = "Y";

                                    if (e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() == "2")
                                        e.Row.Hidden = false;
                                }
                            }
                            else if (e.Row.Cells.FromKey("STIN4_3").Text != null && e.Row.Cells.FromKey("STIN4_3").Text.ToTrim() == LoginSession.EmpNo)
                            {
                                //STIN4_3
                                e.Row.Hidden = true;
                                // STIN4_3 needs isSup4, isStin4 and isStin4_2, then follows the
                                // level 4 rule at HR_RECOMMEND "3".
                                if (e.Row.Cells.FromKey("SUPERVISOR_CODE4").Text != null &&
                                    isSup4 &&
                                    e.Row.Cells.FromKey("STIN4").Text != null &&
                                    isStin4 &&
                                    e.Row.Cells.FromKey("STIN4_2").Text != null &&
                                    isStin4_2)
                                {
                                    if (e.Row.Cells.FromKey("SUPERVISOR_CODE5").Text != null && e.Row.Cells.FromKey("SUPERVISOR_CODE5").Text.ToTrim() != "")
                                        e.Row.Cells.FromKey("_APRROVED").Text = "4";
                                    else e.Row.Cells.FromKey("_APRROVED").Text = "Y";

                                    if (e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() == "3")
                                        e.Row.Hidden = false;
                                }
                            }
                            else if (e.Row.Cells.FromKey("STIN5_3").Text != null && e.Row.Cells.FromKey("STIN5_3").Text.ToTrim() == LoginSession.EmpNo)
                            {
                                //STIN5_3
                                e.Row.Hidden = true;
                                // STIN5_3 needs isSup5, isStin5 and isStin5_2, then tags "Y" at
                                // HR_RECOMMEND "4".
                                if (e.Row.Cells.FromKey("SUPERVISOR_CODE5").Text != null &&
                                    isSup5 &&
                                    e.Row.Cells.FromKey("STIN5").Text != null &&
                                    isStin5 &&
                                    e.Row.Cells.FromKey("STIN5_2").Text != null &&
                                    isStin5_2)
                                {
                                    e.Row.Cells.FromKey("_APRROVED").Text = "Y";

                                    if (e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() == "4")
                                        e.Row.Hidden = false;
                                }
                            }
                            else if (e.Row.Cells.FromKey("SUPERVISOR_CODE").Text != null && (Lorrerex.DataUtil.Str.Contains(LoginSession.IsAssignSup, e.Row.Cells.FromKey("SUPERVISOR_CODE").Text.ToTrim(), ',')
                                || Lorrerex.DataUtil.Str.Contains(LoginSession.EmpSupGrp, e.Row.Cells.FromKey("SUPERVISOR_CODE").Text.ToTrim(), ',')))
                            {
                                //SUP1, who assigned sup
                                if (e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text != null && e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text.ToTrim() != "")
                                    e.Row.Cells.FromKey("_APRROVED").Text = "1";
                                else e.Row.Cells.FromKey("_APRROVED").Text = "Y";

                                // The user is none of the named columns, but SUPERVISOR_CODE is
                                // found in LoginSession.IsAssignSup or EmpSupGrp through
                                // Str.Contains with ','. This user is treated like the first
                                // supervisor: tag "1" or "Y", visible only at HR_RECOMMEND "0".
                                if (e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() != "0")
                                    e.Row.Hidden = true;

                                // When SUPERVISOR_CODE2 is also covered by the same lists and
                                // HR_RECOMMEND is "1", the row is shown again with the level 2
                                // tag.
                                if (e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text != null &&
                                    (Lorrerex.DataUtil.Str.Contains(LoginSession.IsAssignSup, e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text.ToTrim(), ',')
                                || Lorrerex.DataUtil.Str.Contains(LoginSession.EmpSupGrp, e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text.ToTrim(), ',')) &&
                                    e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() == "1")
                                {
                                    e.Row.Hidden = false;
                                    if (e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text != null && e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text.ToTrim() != "")
                                        e.Row.Cells.FromKey("_APRROVED").Text = "2";
                                    else e.Row.Cells.FromKey("_APRROVED").Text = "Y";
                                }
                            }
                            else if (e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text != null && (Lorrerex.DataUtil.Str.Contains(LoginSession.IsAssignSup, e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text.ToTrim(), ',')
                                || Lorrerex.DataUtil.Str.Contains(LoginSession.EmpSupGrp, e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text.ToTrim(), ',')))
                            {
                                //SUP2, who assigned sup
                                if (e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text != null && e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text.ToTrim() != "")
                                    e.Row.Cells.FromKey("_APRROVED").Text = "2";
                                else e.Row.Cells.FromKey("_APRROVED").Text = "Y";

                                // An assigned or group second supervisor gets "2" or "Y" and sees
                                // the row only at HR_RECOMMEND "1". The assigned third-supervisor
                                // branch after this tags "Y" without changing visibility.
                                if (e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() != "1")
                                    e.Row.Hidden = true;
                            }
                            else if (e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text != null && (Lorrerex.DataUtil.Str.Contains(LoginSession.IsAssignSup, e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text.ToTrim(), ',')
                                || Lorrerex.DataUtil.Str.Contains(LoginSession.EmpSupGrp, e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text.ToTrim(), ',')))
                            {
                                //SUP3, who assigned sup
                                e.Row.Cells.FromKey("_APRROVED").Text = "Y";
                            }
                            // With AdvCheckAppr "1", a second rule set recomputes the tag and most
                            // of the visibility, replacing the first pass. The fifteen STIN cells
                            // are first set from null to "", so the comparisons below read an
                            // empty string where they call ToTrim without a null test.
                            if (ELeaveSession.AdvCheckAppr == "1")
                            {
                                if (e.Row.Cells.FromKey("STIN").Text == null) e.Row.Cells.FromKey("STIN").Text = "";
                                if (e.Row.Cells.FromKey("STIN_2").Text == null) e.Row.Cells.FromKey("STIN_2").Text = "";
                                if (e.Row.Cells.FromKey("STIN_3").Text == null) e.Row.Cells.FromKey("STIN_3").Text = "";

                                if (e.Row.Cells.FromKey("STIN2").Text == null) e.Row.Cells.FromKey("STIN2").Text = "";
                                if (e.Row.Cells.FromKey("STIN2_2").Text == null) e.Row.Cells.FromKey("STIN2_2").Text = "";
                                if (e.Row.Cells.FromKey("STIN2_3").Text == null) e.Row.Cells.FromKey("STIN2_3").Text = "";

                                if (e.Row.Cells.FromKey("STIN3").Text == null) e.Row.Cells.FromKey("STIN3").Text = "";
                                if (e.Row.Cells.FromKey("STIN3_2").Text == null) e.Row.Cells.FromKey("STIN3_2").Text = "";
                                if (e.Row.Cells.FromKey("STIN3_3").Text == null) e.Row.Cells.FromKey("STIN3_3").Text = "";

                                if (e.Row.Cells.FromKey("STIN4").Text == null) e.Row.Cells.FromKey("STIN4").Text = "";
                                if (e.Row.Cells.FromKey("STIN4_2").Text == null) e.Row.Cells.FromKey("STIN4_2").Text = "";
                                if (e.Row.Cells.FromKey("STIN4_3").Text == null) e.Row.Cells.FromKey("STIN4_3").Text = "";

                                if (e.Row.Cells.FromKey("STIN5").Text == null) e.Row.Cells.FromKey("STIN5").Text = "";
                                if (e.Row.Cells.FromKey("STIN5_2").Text == null) e.Row.Cells.FromKey("STIN5_2").Text = "";
                                if (e.Row.Cells.FromKey("STIN5_3").Text == null) e.Row.Cells.FromKey("STIN5_3").Text = "";

                                // The tag is cleared again. isRetValSup2, isRetValSup3 and
                                // isRetValSup4 record that the user was granted that level, which
                                // lets the walks further down move on to the next level.
                                e.Row.Cells.FromKey("_APRROVED").Text = "";
                                bool isRetValSup2 = false;
                                bool isRetValSup3 = false;
                                bool isRetValSup4 = false;

                                // The same admin test as the first pass, plus IsProfileAdmin "sa".
                                // Admin rows get "Y" and keep whatever visibility the first pass
                                // left.
                                if (LoginSession.EmpNo.ToUpper() == "ADMIN"
                                    || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR"
                                    || LoginSession.IsProfileAdmin == "1"
                                    || (LoginSession.ELeaveAccess == "admin")
                                    || (LoginSession.IsProfileAdmin == "sa")
                                    || (LoginSession.IsSA == "1" && LoginSession.ELeaveAccess == "sa" && (ELeaveSession.SaAutoAppr == "1" || Lorrerex.DataUtil.Str.Contains(ELeaveSession.SaAppBehalf, LoginSession.EmpNo, ','))))
                                {
                                    // ADMIN CAN EDIT
                                    e.Row.Cells.FromKey("_APRROVED").Text = "Y";
                                }
                                //withdrawn
                                else if (e.Row.Cells.FromKey("APRROVED").Text == "Pending For Withdrawal")
                                {
                                    // This test reads the APRROVED wording set earlier from code X
                                    // with CANCEL_FLAG "0", so it relies on the status mapping
                                    // having run first. These rows are tagged "X" and keep their
                                    // earlier visibility.
                                    e.Row.Cells.FromKey("_APRROVED").Text = "X";
                                }
                                //normal application
                                else if (
                                    e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() == "0" && e.Row.Cells.FromKey("SUPERVISOR_CODE").Text != null &&
                                    (e.Row.Cells.FromKey("SUPERVISOR_CODE").Text.ToTrim() == LoginSession.EmpNo ||
                                    Lorrerex.DataUtil.Str.Contains(LoginSession.IsAssignSup, e.Row.Cells.FromKey("SUPERVISOR_CODE").Text.ToTrim(), ',') ||
                                    Lorrerex.DataUtil.Str.Contains(LoginSession.EmpSupGrp, e.Row.Cells.FromKey("SUPERVISOR_CODE").Text.ToTrim(), ',') ||
                                    (isSup1 && e.Row.Cells.FromKey("STIN").Text.ToTrim() == LoginSession.EmpNo) ||
                                        (isSup1 && isStin && e.Row.Cells.FromKey("STIN_2").Text.ToTrim() == LoginSession.EmpNo)
                                || (isSup1 && isStin && isStin_2 && e.Row.Cells.FromKey("STIN_3").Text.ToTrim() == LoginSession.EmpNo)
                                    ) // POST BACK APPROVAL
                                )
                                {
                                    // The application is at HR_RECOMMEND "0" and the user may act
                                    // for level 1. That means the first supervisor, assigned or
                                    // group for it, or a STIN whose predecessors are all flagged:
                                    // STIN needs isSup1, STIN_2 adds isStin, STIN_3 adds isStin_2.
                                    // The row is shown, and the tag starts at "1" when a second
                                    // level exists, else "Y".
                                    e.Row.Hidden = false;
                                    if (e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text != null && e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text.ToTrim() != "")
                                    {
                                        e.Row.Cells.FromKey("_APRROVED").Text = "1";

                                        // When a second level exists, this checks whether the user
                                        // may act there too. With isSup2 true it follows STIN2,
                                        // STIN2_2 and STIN2_3, and the first non-blank column
                                        // whose own flag is false must equal the user. A blank
                                        // column along the way ends the check with tag "1". A
                                        // match sets tag "2" and isRetValSup2.
                                        if (isSup2)
                                        {
                                            if (e.Row.Cells.FromKey("STIN2").Text != null && e.Row.Cells.FromKey("STIN2").Text.ToTrim() != "")
                                            {
                                                if (isStin2)
                                                {
                                                    if (e.Row.Cells.FromKey("STIN2_2").Text != null && e.Row.Cells.FromKey("STIN2_2").Text.ToTrim() != "")
                                                    {
                                                        if (isStin2_2)
                                                        {
                                                            if (e.Row.Cells.FromKey("STIN2_3").Text != null && e.Row.Cells.FromKey("STIN2_3").Text.ToTrim() != "")
                                                            {
                                                                if (isStin2_3)
                                                                {
                                                                    //SKIP APPROVAL HERE
                                                                }
                                                                else
                                                                {
                                                                    if (e.Row.Cells.FromKey("STIN2_3").Text.ToTrim() == LoginSession.EmpNo)
                                                                    {
                                                                        isRetValSup2 = true;
                                                                        e.Row.Cells.FromKey("_APRROVED").Text = "2";
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (e.Row.Cells.FromKey("STIN2_2").Text.ToTrim() == LoginSession.EmpNo)
                                                            {
                                                                isRetValSup2 = true;
                                                                e.Row.Cells.FromKey("_APRROVED").Text = "2";
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    if (e.Row.Cells.FromKey("STIN2").Text.ToTrim() == LoginSession.EmpNo)
                                                    {
                                                        isRetValSup2 = true;
                                                        e.Row.Cells.FromKey("_APRROVED").Text = "2";
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // With isSup2 false only an exact SUPERVISOR_CODE2
                                            // match or IsAssignSup membership counts; EmpSupGrp is
                                            // not consulted here. Example: SUPERVISOR_CODE and
                                            // SUPERVISOR_CODE2 both E5, user E5 and isSup2 false
                                            // move the tag from "1" to "2".
                                            if (e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text.ToTrim() == LoginSession.EmpNo || Lorrerex.DataUtil.Str.Contains(LoginSession.IsAssignSup, e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text.ToTrim(), ','))
                                            {
                                                isRetValSup2 = true;
                                                e.Row.Cells.FromKey("_APRROVED").Text = "2";
                                            }
                                        }
                                    }
                                    else e.Row.Cells.FromKey("_APRROVED").Text = "Y";
                                }
                                //post back from SUP2
                                else if (e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() == "1" && e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text != null &&
                                    (e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text.ToTrim() == LoginSession.EmpNo ||
                                    Lorrerex.DataUtil.Str.Contains(LoginSession.IsAssignSup, e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text.ToTrim(), ',') ||
                                    Lorrerex.DataUtil.Str.Contains(LoginSession.EmpSupGrp, e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text.ToTrim(), ',') ||
                                    (isSup2 && e.Row.Cells.FromKey("STIN2").Text.ToTrim() == LoginSession.EmpNo) ||
                                        (isSup2 && isStin2 && e.Row.Cells.FromKey("STIN2_2").Text.ToTrim() == LoginSession.EmpNo) ||
                                          (isSup2 && isStin2 && isStin2_2 && e.Row.Cells.FromKey("STIN2_3").Text.ToTrim() == LoginSession.EmpNo)
                                    ))
                                {
                                    // At HR_RECOMMEND "1" the user may act for level 2 by the same
                                    // shape of rule as level 1, using SUPERVISOR_CODE2, isSup2 and
                                    // the STIN2 columns. The row is shown, tagged "2" and marked
                                    // isRetValSup2 so the walk can continue.
                                    e.Row.Cells.FromKey("_APRROVED").Text = "2";
                                    e.Row.Hidden = false;
                                    isRetValSup2 = true;
                                }
                                else if (e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() == "2" && e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text != null &&
                                    (e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text.ToTrim() == LoginSession.EmpNo ||
                                    Lorrerex.DataUtil.Str.Contains(LoginSession.IsAssignSup, e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text.ToTrim(), ',') ||
                                    Lorrerex.DataUtil.Str.Contains(LoginSession.EmpSupGrp, e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text.ToTrim(), ',')
                                        ||
                                           (isSup3 && e.Row.Cells.FromKey("STIN3").Text.ToTrim() == LoginSession.EmpNo) ||
                                            (isSup3 && isStin3 && e.Row.Cells.FromKey("STIN3_2").Text.ToTrim() == LoginSession.EmpNo) ||
                                              (isSup3 && isStin3 && isStin3_2 && e.Row.Cells.FromKey("STIN3_3").Text.ToTrim() == LoginSession.EmpNo)
                                    ))
                                {
                                    //post back from SUP3
                                    e.Row.Cells.FromKey("_APRROVED").Text = "3";
                                    // At HR_RECOMMEND "2" the user acts for level 3; the row is
                                    // shown, tagged "3" and marked isRetValSup3.
                                    e.Row.Hidden = false;
                                    isRetValSup3 = true;
                                }
                                else if (e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() == "3" && e.Row.Cells.FromKey("SUPERVISOR_CODE4").Text != null &&
                                    (e.Row.Cells.FromKey("SUPERVISOR_CODE4").Text.ToTrim() == LoginSession.EmpNo ||
                                    Lorrerex.DataUtil.Str.Contains(LoginSession.IsAssignSup, e.Row.Cells.FromKey("SUPERVISOR_CODE4").Text.ToTrim(), ',') ||
                                    Lorrerex.DataUtil.Str.Contains(LoginSession.EmpSupGrp, e.Row.Cells.FromKey("SUPERVISOR_CODE4").Text.ToTrim(), ',')
                                        ||
                                            (isSup4 && e.Row.Cells.FromKey("STIN4").Text.ToTrim() == LoginSession.EmpNo) ||
                                            (isSup4 && isStin4 && e.Row.Cells.FromKey("STIN4_2").Text.ToTrim() == LoginSession.EmpNo) ||
                                              (isSup4 && isStin4 && isStin4_2 && e.Row.Cells.FromKey("STIN4_3").Text.ToTrim() == LoginSession.EmpNo)
                                    ))
                                {
                                    //post back from SUP4
                                    e.Row.Cells.FromKey("_APRROVED").Text = "4";
                                    // At HR_RECOMMEND "3" the user acts for level 4; the row is
                                    // shown, tagged "4" and marked isRetValSup4.
                                    e.Row.Hidden = false;
                                    isRetValSup4 = true;
                                }
                                else if (e.Row.Cells.FromKey("HR_RECOMMEND").Text.ToTrim() == "4" && e.Row.Cells.FromKey("SUPERVISOR_CODE5").Text != null &&
                                    (e.Row.Cells.FromKey("SUPERVISOR_CODE5").Text.ToTrim() == LoginSession.EmpNo ||
                                    Lorrerex.DataUtil.Str.Contains(LoginSession.IsAssignSup, e.Row.Cells.FromKey("SUPERVISOR_CODE5").Text.ToTrim(), ',') ||
                                    Lorrerex.DataUtil.Str.Contains(LoginSession.EmpSupGrp, e.Row.Cells.FromKey("SUPERVISOR_CODE5").Text.ToTrim(), ',')
                                        ||
                                            (isSup5 && e.Row.Cells.FromKey("STIN5").Text.ToTrim() == LoginSession.EmpNo) ||
                                            (isSup5 && isStin5 && e.Row.Cells.FromKey("STIN5_2").Text.ToTrim() == LoginSession.EmpNo) ||
                                              (isSup5 && isStin5 && isStin5_2 && e.Row.Cells.FromKey("STIN5_3").Text.ToTrim() == LoginSession.EmpNo)
                                    ))
                                {
                                    //post back from SUP5
                                    e.Row.Cells.FromKey("_APRROVED").Text = "Y";
                                    // At HR_RECOMMEND "4" the user acts for the last level and is
                                    // tagged "Y" with no further walk. A user who matches none of
                                    // these branches has the row hidden with an empty tag.
                                    e.Row.Hidden = false;
                                }
                                else e.Row.Hidden = true;

                                // ESCALATION 2,3,4 BYPASS BECAUSE OF STIN IS SAME WITH DEFAULT SUP VALUE
                                if (isRetValSup2)
                                {
                                    // Having been granted level 2, the user is checked for level
                                    // 3. A blank SUPERVISOR_CODE3 makes the tag "Y", because level
                                    // 2 is then the last. Otherwise the level 2 walk repeats over
                                    // isSup3 and the STIN3 columns, or over SUPERVISOR_CODE3 and
                                    // IsAssignSup when isSup3 is false, and a match sets "3" and
                                    // isRetValSup3.
                                    if (e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text != null && e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text.ToTrim() != "")
                                    {
                                        if (isSup3)
                                        {
                                            if (e.Row.Cells.FromKey("STIN3").Text != null && e.Row.Cells.FromKey("STIN3").Text.ToTrim() != "")
                                            {
                                                if (isStin3)
                                                {
                                                    if (e.Row.Cells.FromKey("STIN3_2").Text != null && e.Row.Cells.FromKey("STIN3_2").Text.ToTrim() != "")
                                                    {
                                                        if (isStin3_2)
                                                        {
                                                            if (e.Row.Cells.FromKey("STIN3_3").Text != null && e.Row.Cells.FromKey("STIN3_3").Text.ToTrim() != "")
                                                            {
                                                                if (isStin3_3)
                                                                {
                                                                    //DO NOTHING
                                                                }
                                                                else
                                                                    if (e.Row.Cells.FromKey("STIN3_3").Text.ToTrim() == LoginSession.EmpNo)
                                                                {
                                                                    // Reached only when isSup3, isStin3 and isStin3_2
                                                                    // are true and the user is the unflagged STIN3_3.
                                                                    isRetValSup3 = true;
                                                                    e.Row.Cells.FromKey("_APRROVED").Text = "3";
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // CHECKING FOR STIN3_2
                                                            if (e.Row.Cells.FromKey("STIN3_2").Text.ToTrim() == LoginSession.EmpNo)
                                                            {
                                                                isRetValSup3 = true;
                                                                e.Row.Cells.FromKey("_APRROVED").Text = "3";
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // CHECKING FOR STIN3
                                                    if (e.Row.Cells.FromKey("STIN3").Text.ToTrim() == LoginSession.EmpNo)
                                                    {
                                                        isRetValSup3 = true;
                                                        e.Row.Cells.FromKey("_APRROVED").Text = "3";
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // BY PASS
                                            if (e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text.ToTrim() == LoginSession.EmpNo || Lorrerex.DataUtil.Str.Contains(LoginSession.IsAssignSup, e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text.ToTrim(), ','))
                                            {
                                                // Example: user E5 is SUPERVISOR_CODE2 and
                                                // SUPERVISOR_CODE3, isSup3 is false and
                                                // SUPERVISOR_CODE4 is blank. Tag "2" becomes "3"
                                                // here, then "Y" in the next block.
                                                isRetValSup3 = true;
                                                e.Row.Cells.FromKey("_APRROVED").Text = "3";
                                            }
                                        }
                                    }
                                    else e.Row.Cells.FromKey("_APRROVED").Text = "Y";
                                }

                                // The same walk one level up. Having level 3, the user is checked
                                // for level 4 through SUPERVISOR_CODE4, isSup4 and the STIN4
                                // columns. A blank SUPERVISOR_CODE4 ends with "Y".
                                if (isRetValSup3)
                                {
                                    if (e.Row.Cells.FromKey("SUPERVISOR_CODE4").Text != null && e.Row.Cells.FromKey("SUPERVISOR_CODE4").Text.ToTrim() != "")
                                    {
                                        if (isSup4)
                                        {
                                            if (e.Row.Cells.FromKey("STIN4").Text != null && e.Row.Cells.FromKey("STIN4").Text.ToTrim() != "")
                                            {
                                                if (isStin4)
                                                {
                                                    if (e.Row.Cells.FromKey("STIN4_2").Text != null && e.Row.Cells.FromKey("STIN4_2").Text.ToTrim() != "")
                                                    {
                                                        if (isStin4_2)
                                                        {
                                                            if (e.Row.Cells.FromKey("STIN4_3").Text != null && e.Row.Cells.FromKey("STIN4_3").Text.ToTrim() != "")
                                                            {
                                                                if (isStin4_3)
                                                                {
                                                                    //DO NOTHING
                                                                }
                                                                else
                                                                if (e.Row.Cells.FromKey("STIN4_3").Text.ToTrim() == LoginSession.EmpNo)
                                                                {
                                                                    isRetValSup4 = true;
                                                                    e.Row.Cells.FromKey("_APRROVED").Text = "4";
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // CHECKING FOR STIN4_2
                                                            if (e.Row.Cells.FromKey("STIN4_2").Text.ToTrim() == LoginSession.EmpNo)
                                                            {
                                                                isRetValSup4 = true;
                                                                e.Row.Cells.FromKey("_APRROVED").Text = "4";
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // CHECKING FOR STIN4
                                                    if (e.Row.Cells.FromKey("STIN4").Text.ToTrim() == LoginSession.EmpNo)
                                                    {
                                                        isRetValSup4 = true;
                                                        e.Row.Cells.FromKey("_APRROVED").Text = "4";
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // BY PASS
                                            if (e.Row.Cells.FromKey("SUPERVISOR_CODE4").Text.ToTrim() == LoginSession.EmpNo || Lorrerex.DataUtil.Str.Contains(LoginSession.IsAssignSup, e.Row.Cells.FromKey("SUPERVISOR_CODE4").Text.ToTrim(), ','))
                                            {
                                                isRetValSup4 = true;
                                                e.Row.Cells.FromKey("_APRROVED").Text = "4";
                                            }
                                        }
                                    }
                                    else e.Row.Cells.FromKey("_APRROVED").Text = "Y";
                                }

                                // The last walk. Having level 4, the user is checked for level 5,
                                // and any match tags "Y" directly because nothing follows. A blank
                                // SUPERVISOR_CODE5 also gives "Y".
                                if (isRetValSup4)
                                {
                                    if (e.Row.Cells.FromKey("SUPERVISOR_CODE5").Text != null && e.Row.Cells.FromKey("SUPERVISOR_CODE5").Text.ToTrim() != "")
                                    {
                                        if (isSup5)
                                        {
                                            if (e.Row.Cells.FromKey("STIN5").Text != null && e.Row.Cells.FromKey("STIN5").Text.ToTrim() != "")
                                            {
                                                if (isStin5)
                                                {
                                                    if (e.Row.Cells.FromKey("STIN5_2").Text != null && e.Row.Cells.FromKey("STIN5_2").Text.ToTrim() != "")
                                                    {
                                                        if (isStin5_2)
                                                        {
                                                            if (e.Row.Cells.FromKey("STIN5_3").Text != null && e.Row.Cells.FromKey("STIN5_3").Text.ToTrim() != "")
                                                            {
                                                                if (isStin5_3)
                                                                {
                                                                    //DO NOTHING
                                                                }
                                                                else
                                                                    if (e.Row.Cells.FromKey("STIN5_3").Text.ToTrim() == LoginSession.EmpNo)
                                                                    e.Row.Cells.FromKey("_APRROVED").Text = "Y";
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // CHECKING FOR STIN5_2
                                                            if (e.Row.Cells.FromKey("STIN5_2").Text.ToTrim() == LoginSession.EmpNo)
                                                                e.Row.Cells.FromKey("_APRROVED").Text = "Y";
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // CHECKING FOR STIN5
                                                    if (e.Row.Cells.FromKey("STIN5").Text.ToTrim() == LoginSession.EmpNo)
                                                        e.Row.Cells.FromKey("_APRROVED").Text = "Y";
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // BY PASS
                                            if (e.Row.Cells.FromKey("SUPERVISOR_CODE5").Text.ToTrim() == LoginSession.EmpNo || Lorrerex.DataUtil.Str.Contains(LoginSession.IsAssignSup, e.Row.Cells.FromKey("SUPERVISOR_CODE5").Text.ToTrim(), ','))
                                                e.Row.Cells.FromKey("_APRROVED").Text = "Y";
                                        }
                                    }
                                    else e.Row.Cells.FromKey("_APRROVED").Text = "Y";
                                }
                            }
                        }

                        // An lvid request value equal to this row's ID forces the row visible,
                        // whatever either approval pass decided. The Request indexer searches the
                        // query string, form, cookies and server variables in turn.
                        if (!string.IsNullOrEmpty(Request["lvid"]))
                        {
                            if (e.Row.Cells.FromKey("ID").Text == Request["lvid"])
                            {
                                e.Row.Hidden = false;
                            }
                        }

                        #region VIEW ATTACHMENT

                        // GetMailServerDomain fills these three strings by ref. sFormRn is read
                        // below as an optional prefix for the form link.
                        string sAttRn = "", sFormRn = "", sModPhy = "";

                        if (!adpLeave.GetMailServerDomain(ref DbConn, ref sAttRn, ref sFormRn, ref sModPhy))
                        {
                            // no error needed, a normal setup has no domain configured here
                        }

                        // The attachment name is looked up per row from EMPLEAVE by the trimmed
                        // row ID, with quotes doubled and a null ID treated as "".
                        sSQL = "select ATTACHMENT1 from EMPLEAVE where ID = '" + (e.Row.Cells.FromKey("ID").Text ?? "").Trim().Replace("'", "''") + "'";
                        DataTable dt = new DataTable();
                        // This OpenTable overload fills the local dt passed by ref rather than a
                        // named table in dbDataSet.
                        bResult = DbConn.OpenTable(sSQL, ref dt);
                        if (!bResult)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                        }
                        else
                        {
                            if (dt.Rows.Count > 0)
                            {
                                DataRow dr = dt.Rows[0];
                                string sAtt = dr["ATTACHMENT1"].ToString().Trim();

                                // A blank ATTACHMENT1 puts "-" in the VIEWATT cell. A non-blank
                                // name leaves VIEWATT as bound, because the clickable link lives
                                // in the VIEWATT2 template column.
                                if (sAtt == "") e.Row.Cells.FromKey("VIEWATT").Text = "-";
                                // The template column's CellItems are indexed by e.Row.Index, so
                                // the anchor found belongs to this row. The item template must
                                // contain an HtmlAnchor with id aAttach, since the casts and
                                // FindControl depend on it.
                                Infragistics.WebUI.UltraWebGrid.TemplatedColumn tcAct = (Infragistics.WebUI.UltraWebGrid.TemplatedColumn)UltraWebGrid1.Columns.FromKey("VIEWATT2");
                                Infragistics.WebUI.UltraWebGrid.CellItem ciAct = (Infragistics.WebUI.UltraWebGrid.CellItem)tcAct.CellItems[e.Row.Index];
                                HtmlAnchor aAttach = (HtmlAnchor)ciAct.FindControl("aAttach");
                                // With no attachment the anchor is disabled and shows "-" in place
                                // of a link.
                                if (sAtt == "")
                                {
                                    aAttach.Disabled = true;
                                    aAttach.InnerText = "-";
                                }
                                else
                                {
                                    // Single quotes in the name become %27 before it goes into the
                                    // href. Names containing ".ZIP" anywhere, in any letter case,
                                    // go through GenerateDownloadUrl with a "../" prefix and open
                                    // in a new window. Other names link directly under Upload/
                                    // relative to the page. Example: a'b.zip becomes a%27b.zip and
                                    // takes the download path.
                                    sAtt = sAtt.Replace("'", "%27");
                                    if (sAtt.ToUpper().Contains(".ZIP"))
                                    {
                                        aAttach.HRef = "../" + GenerateDownloadUrl(sAtt);
                                        aAttach.Target = "_blank";
                                    }
                                    else
                                    {
                                        aAttach.HRef = "Upload/" + sAtt;
                                    }
                                    aAttach.InnerText = "Click To View";
                                    
                                }
                            }

                            #region VIEW FORM

                            // The form link is set for every row whose attachment query succeeded,
                            // even when no EMPLEAVE row was found. The VIEWFORM2 template must
                            // contain an anchor with id aViewForm.
                            Infragistics.WebUI.UltraWebGrid.TemplatedColumn tcAct2 = (Infragistics.WebUI.UltraWebGrid.TemplatedColumn)UltraWebGrid1.Columns.FromKey("VIEWFORM2");
                            Infragistics.WebUI.UltraWebGrid.CellItem ciAct2 = (Infragistics.WebUI.UltraWebGrid.CellItem)tcAct2.CellItems[e.Row.Index];
                            HtmlAnchor aViewForm = (HtmlAnchor)ciAct2.FindControl("aViewForm");
                            // With a non-empty sFormRn the link starts with that prefix; otherwise
                            // it starts at the site root. Both forms carry the company, the
                            // logged-in user, the login period, the row's EMPCODE, AUTOINC as id
                            // and the session id.
                            if (sFormRn != "") aViewForm.HRef = sFormRn + "/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/eLeave/cgi/lvrep.exe/view_form?company=" + LoginSession.Company + "&sname=" + LoginSession.EmpNo + "&logperiod=" + LoginSession.Period + "&emp_no=" + e.Row.Cells.FromKey("EMPCODE").Text.ToTrim() + "&id=" + e.Row.Cells.FromKey("AUTOINC").Text.ToTrim() + "&sid=" + Session.SessionID + "";
                            else aViewForm.HRef = "/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/eLeave/cgi/lvrep.exe/view_form?company=" + LoginSession.Company + "&sname=" + LoginSession.EmpNo + "&logperiod=" + LoginSession.Period + "&emp_no=" + e.Row.Cells.FromKey("EMPCODE").Text.ToTrim() + "&id=" + e.Row.Cells.FromKey("AUTOINC").Text.ToTrim() + "&sid=" + Session.SessionID + "";

                            aViewForm.InnerText = "Click To View";
                            #endregion

                            #region Check Leave Clashed

                            // The clash-check button is found in the CHECKLV2 template item for
                            // this row, indexed the same way as the attachment and form anchors.
                            Infragistics.WebUI.UltraWebGrid.TemplatedColumn tcActCheckLv = (Infragistics.WebUI.UltraWebGrid.TemplatedColumn)UltraWebGrid1.Columns.FromKey("CHECKLV2");
                            Infragistics.WebUI.UltraWebGrid.CellItem ciActCheckLv = (Infragistics.WebUI.UltraWebGrid.CellItem)tcActCheckLv.CellItems[e.Row.Index];
                            Button btnCheckLeave = (Button)ciActCheckLv.FindControl("btnCheckLeave");
                            // The button's onclick returns the result of the client-side PassItem
                            // function, called with EMPCODE, LEAVE_CODE, START_DATE and END_DATE.
                            // Each value is trimmed and placed inside a single-quoted JavaScript
                            // string argument.
                            btnCheckLeave.Attributes.Add("onclick", "return PassItem('" + e.Row.Cells.FromKey("EMPCODE").Text.ToTrim() + "', '" + e.Row.Cells.FromKey("LEAVE_CODE").Text.ToTrim() + "', '" + e.Row.Cells.FromKey("START_DATE").Text.ToTrim() + "', '" + e.Row.Cells.FromKey("END_DATE").Text.ToTrim() + "');");
                            #endregion

                        }
                        #endregion
                    }
                }
            }
        }
    }
}
