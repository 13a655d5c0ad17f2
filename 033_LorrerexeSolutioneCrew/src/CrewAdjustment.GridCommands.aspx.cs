/*
 * Handles the crew adjustment grid's row commands, its training-entry button and its paging
 * buttons. The "EDIT" row command reads the row's controls and resolves each code, using the
 * stored value when the edit is incomplete. It refuses the edit when the crew member already
 * replaces someone on that date. It then saves the row, saves a transferred record when the rig,
 * shift or crew group changed, and for approved rows queues, sends and logs approver emails. One
 * connection opened at the start of "EDIT" is shared by every adapter call and closed once at its
 * end. The paging buttons move the ddlPageIndex selection, keep it in ViewState["PageIndex"] and
 * rebind the grid between OpenDB and CloseDB.
 */
using System;
using System.Data;
using System.Text;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Linq;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;

using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Caching;

using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eCrew.Core;
using Lorrerex.eSolution.eCrew.Adapter;
using Lorrerex.eSolution.eCrew.UserControl;
using BasePage = Lorrerex.eSolution.eCrew.Core.BasePage;

namespace Lorrerex.eSolution.eCrew
{
    public partial class CrewAdjustment : BasePage
    {
        /// <summary>
        /// CommandArgument is read as "rowIndex,COMMAND", so "3,EDIT" splits into two parts and row
        /// 3 is edited. An argument with any other number of parts, or a command other than "EDIT",
        /// does nothing. Int32.Parse throws if the index part is not a number.
        /// </summary>
        protected void gvCrewAdj_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            String[] _sRow = e.CommandArgument.ToString().Split(',');

            if (_sRow.Count() == 2)
            {
                if (_sRow[1].Trim().Equals("EDIT"))
                {
                    // The connection is opened once here and every DbConn call below uses it. The
                    // single CloseDB at the end of this block releases it, so any early return
                    // added inside the block must close it too.
                    OpenDB();

                    // bSaveSuccess gates each later stage. Once it is false, nothing further is
                    // saved and no mail is sent.
                    Boolean bSaveSuccess = true;
                    Int32 iRow = Int32.Parse(_sRow[0].ToString());
                    // Collects non-fatal warnings from the approver lookups and the email steps.
                    // The Contains checks keep each message to one entry, and the collected text
                    // is shown instead of the success message.
                    StringBuilder sbMsg = new StringBuilder();
                    // SendEmail adds entries here, and each entry is then written by SendEmailLog.
                    List<Dictionary<String, Object>> lstMail = new List<Dictionary<String, Object>>();
                    // Three mail lists with the same columns: the crew row itself, the employees
                    // who replace it, and the transfer record.
                    DataTable dtApproval1 = new DataTable();
                    DataTable dtApprovalforReplaceEmpNo = new DataTable();
                    DataTable dtApprovalforTransfer = new DataTable();
                    ECrewUtil.AddColumnsForApprovalEmailInfo(ref dtApproval1);
                    ECrewUtil.AddColumnsForApprovalEmailInfo(ref dtApprovalforReplaceEmpNo);
                    ECrewUtil.AddColumnsForApprovalEmailInfo(ref dtApprovalforTransfer);                    

                    // Every control is found by id inside the cell given by the _i* column index
                    // fields. Each id must exist in the row template, or the cast gives null and
                    // the first Trim or Value read throws.
                    Label lblCrewNo = (Label)gvCrewAdj.Rows[iRow].Cells[_iEmpNo].FindControl("lblCrewNo");
                    Label lblCrewName = (Label)gvCrewAdj.Rows[iRow].Cells[_iEmpName].FindControl("lblCrewName");
                    Label lblDate = (Label)gvCrewAdj.Rows[iRow].Cells[_iDate].FindControl("lblDate");

                    // The plan status is passed to Save as typed, with no fallback.
                    TextBox txtPlanStatus = (TextBox)gvCrewAdj.Rows[iRow].Cells[_iPlanStatus].FindControl("txtPlanStatus");

                    // Actual status controls: the new sub code and its description, the stored
                    // code to fall back on, and the Trf* controls that feed the transferred
                    // record.
                    TextBox txtActualStatusSubCode = (TextBox)gvCrewAdj.Rows[iRow].Cells[_iAcutalStatus].FindControl("txtActualStatusSubCode");
                    TextBox txtActualStatusSubDesc = (TextBox)gvCrewAdj.Rows[iRow].Cells[_iAcutalStatus].FindControl("txtActualStatusSubDesc");
                    TextBox txtOriActualStatusSubCode = (TextBox)gvCrewAdj.Rows[iRow].Cells[_iAcutalStatus].FindControl("txtOriActualStatusSubCode");
                    HiddenField hidTrfOriActualStatusCode = (HiddenField)gvCrewAdj.Rows[iRow].Cells[_iAcutalStatus].FindControl("hidTrfOriActualStatusCode");
                    HiddenField hidTrfActualStatusCode = (HiddenField)gvCrewAdj.Rows[iRow].Cells[_iAcutalStatus].FindControl("hidTrfActualStatusCode");
                    TextBox txtTrfActualStatusDesc = (TextBox)gvCrewAdj.Rows[iRow].Cells[_iAcutalStatus].FindControl("txtTrfActualStatusDesc");

                    // Detail status controls, with the same split between this row's values and
                    // the transferred record's values.
                    TextBox txtDetailStatusSubCode = (TextBox)gvCrewAdj.Rows[iRow].Cells[_iDetailStatus].FindControl("txtDetailStatusSubCode");
                    TextBox txtDetailStatusSubDesc = (TextBox)gvCrewAdj.Rows[iRow].Cells[_iDetailStatus].FindControl("txtDetailStatusSubDesc");
                    TextBox txtOriDetailStatusSubCode = (TextBox)gvCrewAdj.Rows[iRow].Cells[_iDetailStatus].FindControl("txtOriDetailStatusSubCode");
                    TextBox txtTrfDetailStatusDesc = (TextBox)gvCrewAdj.Rows[iRow].Cells[_iDetailStatus].FindControl("txtTrfDetailStatusDesc");
                    HiddenField hidTrfDetailStatusCode = (HiddenField)gvCrewAdj.Rows[iRow].Cells[_iDetailStatus].FindControl("hidTrfDetailStatusCode");

                    // OT/UT controls. The code lives in hidden fields and its description in text
                    // boxes.
                    TextBox txtIsOTUTSubDesc = (TextBox)gvCrewAdj.Rows[iRow].Cells[_iIsOtUt].FindControl("txtIsOTUTSubDesc");
                    HiddenField hidIsOTUTSubCode = (HiddenField)gvCrewAdj.Rows[iRow].Cells[_iIsOtUt].FindControl("hidIsOTUTSubCode");
                    HiddenField hidOriIsOTUTSubCode = (HiddenField) gvCrewAdj.Rows[iRow].Cells[_iIsOtUt].FindControl("hidOriIsOTUTSubCode");
                    TextBox txtTrfIsOTUT = (TextBox)gvCrewAdj.Rows[iRow].Cells[_iIsOtUt].FindControl("txtTrfIsOTUT");
                    HiddenField hidTrfIsOTUT = (HiddenField)gvCrewAdj.Rows[iRow].Cells[_iIsOtUt].FindControl("hidTrfIsOTUT");

                    // elReplaceCrew is the replacement picked in the row. hidReplacedForCrewNo is
                    // whom this row already replaces. hidOriRefEmpNo is the replacement stored
                    // before this edit.
                    CrewList elReplaceCrew = (CrewList)gvCrewAdj.Rows[iRow].Cells[_iReplaceEmp].FindControl("elReplaceCrew");
                    TextBox txtReplacedCrewNo = (TextBox)gvCrewAdj.Rows[iRow].Cells[_iReplaceEmp].FindControl("txtReplacedCrewNo");
                    HiddenField hidReplacedForCrewNo = (HiddenField)gvCrewAdj.Rows[iRow].Cells[_iReplaceEmp].FindControl("hidReplacedForCrewNo");
                    HiddenField hidOriRefEmpNo = (HiddenField)gvCrewAdj.Rows[iRow].Cells[_iReplaceEmp].FindControl("hidOriRefEmpNo");

                    TextBox txtRemark = (TextBox)gvCrewAdj.Rows[iRow].Cells[_iRemark].FindControl("txtRemark");
                    TextBox txtTrfRemark = (TextBox)gvCrewAdj.Rows[iRow].Cells[_iRemark].FindControl("txtTrfRemark");

                    // Rig, shift and crew group each come as hidOri* (the stored code) plus a
                    // hidden code and a description text box that hold the edited value.
                    HiddenField hidOriRigCode = (HiddenField) gvCrewAdj.Rows[iRow].Cells[_iRig].FindControl("hidOriRigCode");
                    HiddenField hidRigCode = (HiddenField) gvCrewAdj.Rows[iRow].Cells[_iRig].FindControl("hidRigCode");
                    TextBox txtRigDesc = (TextBox) gvCrewAdj.Rows[iRow].Cells[_iRig].FindControl("txtRigDesc");
                    HiddenField hidTransferredRigCode = (HiddenField)gvCrewAdj.Rows[iRow].Cells[_iRig].FindControl("hidTransferredRigCode");
                    HiddenField hidOriTrfRigCode = (HiddenField)gvCrewAdj.Rows[iRow].Cells[_iRig].FindControl("hidOriTrfRigCode");

                    HiddenField hidOriShiftCode = (HiddenField)gvCrewAdj.Rows[iRow].Cells[_iShift].FindControl("hidOriShiftCode");
                    HiddenField hidShiftCode = (HiddenField) gvCrewAdj.Rows[iRow].Cells[_iShift].FindControl("hidShiftCode");
                    TextBox txtShiftDesc = (TextBox) gvCrewAdj.Rows[iRow].Cells[_iShift].FindControl("txtShiftDesc");

                    HiddenField hidOriCrewGroupCode = (HiddenField) gvCrewAdj.Rows[iRow].Cells[_iCrewGroup].FindControl("hidOriCrewGroupCode");
                    HiddenField hidCrewGroupCode = (HiddenField) gvCrewAdj.Rows[iRow].Cells[_iCrewGroup].FindControl("hidCrewGroupCode");
                    TextBox txtCrewGroupDesc = (TextBox) gvCrewAdj.Rows[iRow].Cells[_iCrewGroup].FindControl("txtCrewGroupDesc");                                        

                    // The approval-status cell carries the record's hidden data: the original-info
                    // flag, year, period and week dates, approval state, and supervisor codes for
                    // the row and for its transfer.
                    HiddenField hidIsOriginalInfo = (HiddenField) gvCrewAdj.Rows[iRow].Cells[_iApproveStatus].FindControl("hidIsOriginalInfo");
                    HiddenField hidYear = (HiddenField)gvCrewAdj.Rows[iRow].Cells[_iApproveStatus].FindControl("hidYear");
                    HiddenField hidStartDate = (HiddenField)gvCrewAdj.Rows[iRow].Cells[_iApproveStatus].FindControl("hidStartDate");
                    HiddenField hidEndDate = (HiddenField)gvCrewAdj.Rows[iRow].Cells[_iApproveStatus].FindControl("hidEndDate");
                    HiddenField hidIsRef = (HiddenField)gvCrewAdj.Rows[iRow].Cells[_iApproveStatus].FindControl("hidIsRef");
                    HiddenField hidSup1 = (HiddenField) gvCrewAdj.Rows[iRow].Cells[_iApproveStatus].FindControl("hidSup1");
                    HiddenField hidSup2 = (HiddenField) gvCrewAdj.Rows[iRow].Cells[_iApproveStatus].FindControl("hidSup2");
                    HiddenField hidSup3 = (HiddenField)gvCrewAdj.Rows[iRow].Cells[_iApproveStatus].FindControl("hidSup3");
                    HiddenField hidIsApproved = (HiddenField) gvCrewAdj.Rows[iRow].Cells[_iApproveStatus].FindControl("hidIsApproved");
                    HiddenField hidTranSup1 = (HiddenField)gvCrewAdj.Rows[iRow].Cells[_iApproveStatus].FindControl("hidTranSup1");
                    HiddenField hidTranSup2 = (HiddenField)gvCrewAdj.Rows[iRow].Cells[_iApproveStatus].FindControl("hidTranSup2");
                    HiddenField hidTranSup3 = (HiddenField)gvCrewAdj.Rows[iRow].Cells[_iApproveStatus].FindControl("hidTranSup3");
                    HiddenField hidWeekStartDate = (HiddenField)gvCrewAdj.Rows[iRow].Cells[_iApproveStatus].FindControl("hidWeekStartDate");
                    HiddenField hidWeekEndDate = (HiddenField)gvCrewAdj.Rows[iRow].Cells[_iApproveStatus].FindControl("hidWeekEndDate");
                    HiddenField hidDayOfWeek = (HiddenField)gvCrewAdj.Rows[iRow].Cells[_iApproveStatus].FindControl("hidDayOfWeek");


                    // The stored codes are captured before any fallback, so the comparisons below
                    // can tell whether anything changed.
                    String sOriRigCode = hidOriRigCode.Value.Trim();
                    String sOriShiftcode = hidOriShiftCode.Value.Trim();
                    String sOriCrewGroupCode = hidOriCrewGroupCode.Value.Trim();
                    String sRefEmpNo = elReplaceCrew.empNo.Trim();
                    String sEmpNo = lblCrewNo.Text.Trim();
                    String sEmpDesc = lblCrewName.Text.Trim();
                    String sDate = lblDate.Text.Trim();

                    // A row that is itself a replacement for someone cannot name a replacement of
                    // its own, so the picked employee is dropped before Save.
                    if (!String.IsNullOrEmpty(hidReplacedForCrewNo.Value.Trim()))
                    {
                        sRefEmpNo = "";
                    }

                    // Falls back to the original actual status when no sub status is filled in
                    String sActStatusSubCode = "";

                    // A code counts only when both its code and description boxes are filled. A
                    // code "AL" with its description cleared therefore falls back to the stored
                    // actual status code.
                    if (!String.IsNullOrEmpty(txtActualStatusSubCode.Text.Trim()) && !String.IsNullOrEmpty(txtActualStatusSubDesc.Text.Trim()))
                    {
                        sActStatusSubCode = txtActualStatusSubCode.Text.Trim();
                    }
                    else
                    {                        
                        sActStatusSubCode = txtOriActualStatusSubCode.Text.Trim();
                    }
                   

                    String sDetailStatusSubCode = "";
                    // Detail status has no fallback. Blanking either box clears it to "" and
                    // removes the detail status on save.
                    if (!String.IsNullOrEmpty(txtDetailStatusSubCode.Text.Trim()) && !String.IsNullOrEmpty(txtDetailStatusSubDesc.Text.Trim()))
                    {
                        sDetailStatusSubCode = txtDetailStatusSubCode.Text.Trim();
                    }
                    else
                    {
                        sDetailStatusSubCode = "";
                    }


                    String sIsOtUtCode = "";
                    // OT/UT follows the same both-or-nothing rule as the detail status, taking its
                    // code from the hidden field.
                    if (!String.IsNullOrEmpty(hidIsOTUTSubCode.Value.Trim())
                        && !String.IsNullOrEmpty(txtIsOTUTSubDesc.Text.Trim()))
                    {
                        sIsOtUtCode = hidIsOTUTSubCode.Value.Trim();
                    }
                    else
                    {
                        sIsOtUtCode = "";
                    }


                    // An employee who already replaces someone on this date may not change the actual status
                    DataTable dtRefEmpData = new DataTable();
                    // GetRefEmpData fills dtRefEmpData. A false result skips the save and email
                    // stages.
                    bSaveSuccess = GetRefEmpData(ref dtRefEmpData);

                    if (bSaveSuccess)
                    {
                        DataView dv = new DataView(dtRefEmpData);
                        // Matches rows where this crew member is REF_EMP_NO on this date. The
                        // label date is parsed with DateTime.Parse under the current culture and
                        // rewritten as yyyy-MM-dd, so it compares as text with the DATE column.
                        dv.RowFilter = "REF_EMP_NO = '" + sEmpNo + "' AND [DATE] = '" + DateTime.Parse(sDate).ToString("yyyy-MM-dd") + "' ";
                        
                        // Any match blocks the whole edit with a prompt naming the crew member.
                        if (dv.Count > 0)
                        {
                            bSaveSuccess = false;
                            MsgBox.MsgPrompt(this, lblCrewName.Text + " is not allowed to change the actual status. ");
                        }
                    }

                    if (bSaveSuccess)
                    {
                        // Edited rig, shift and crew group as shown in the row; the fallbacks
                        // below decide which of them are used.
                        String sRigDesc = txtRigDesc.Text.Trim();
                        String sRigCode = hidRigCode.Value.Trim();
                        String sShiftDesc = txtShiftDesc.Text.Trim();
                        String sShiftCode = hidShiftCode.Value.Trim();
                        String sCrewGroupDesc = txtCrewGroupDesc.Text.Trim();
                        String sCrewGroupCode = hidCrewGroupCode.Value.Trim();

                        String sTrfApproverCode1 = "";
                        String sTrfApproverCode2 = "";
                        String sTrfApproverCode3 = "";

                        // Each of the three falls back to its stored code when either its code or
                        // its description is blank. A cleared rig description with code left in
                        // place therefore means "no rig change".
                        if (String.IsNullOrEmpty(sRigDesc) || String.IsNullOrEmpty(sRigCode))
                        {
                            sRigCode = sOriRigCode;
                        }

                        if (String.IsNullOrEmpty(sShiftCode) || String.IsNullOrEmpty(sShiftDesc))
                        {
                            sShiftCode = sOriShiftcode;
                        }

                        if (String.IsNullOrEmpty(sCrewGroupCode) || String.IsNullOrEmpty(sCrewGroupDesc))
                        {
                            sCrewGroupCode = sOriCrewGroupCode;
                        }

                        // Passed to Save. It is false only when the record is original info and
                        // the rig is unchanged; a rig change, or any record that is not original
                        // info, sets it to true.
                        Boolean bIsTrfNextPeriod = false;

                        if ((hidIsOriginalInfo.Value.Equals("1") && !sRigCode.Equals(sOriRigCode)) || !hidIsOriginalInfo.Value.Equals("1"))
                        {
                            bIsTrfNextPeriod = true;
                        }

                        // Save and the mail collection are skipped only for an original-info row
                        // whose rig is unchanged while the transfer option list selects the
                        // rig/shift/crew group adjustment. bSaveSuccess then stays true, so a
                        // shift or crew group change can still reach SaveTransferredInfo below.
                        if (hidIsOriginalInfo.Value.Equals("1") && sRigCode.Equals(sOriRigCode) && rbtnlTransferOptions.SelectedValue.Equals(liRigShftCrwGroupAdj.Value))
                        {
                            //do nothing, means it is not tranfer option for rig
                        }
                        else 
                        {
                            // Mail is prepared only for rows already approved (hidIsApproved "1").
                            // For other rows the three mail tables stay empty.
                            if (bSaveSuccess && hidIsApproved.Value.Trim().Equals("1"))
                            {
                                if (bSaveSuccess)
                                {
                                    #region Email - Replacement
                                    #region -- 1 Set Email Info for Crew Row Itself --
                                    String sSup2 = "";
                                    // Resolves the level-2 approver list for the stored rig as of
                                    // the session's system date. A failure only adds a warning,
                                    // and the mail row is still added with whatever sSup2 holds.
                                    if (!adpCrewShfLinkage.GetApprover2List(ref DbConn, ref sSup2, hidSup2.Value.Trim(), hidOriRigCode.Value.Trim(), ECrewSession.SystemDate))
                                    {
                                        if (!sbMsg.ToString().Trim().Contains(adpCrewShfLinkage.ErrMsg.Trim()))
                                        {
                                            sbMsg.Append(adpCrewShfLinkage.ErrMsg.Trim() + " \n ");
                                        }
                                    }
                                    // The crew row's notice uses the stored rig, so it goes to the
                                    // approvers of the rig the day was on before the edit.
                                    DataRow drApproval1 = dtApproval1.NewRow();
                                    drApproval1["EMP_NO"] = lblCrewNo.Text.Trim();
                                    drApproval1["EMP_NAME"] = lblCrewName.Text.Trim();
                                    drApproval1["DATE"] = lblDate.Text.Trim();
                                    drApproval1["RIG_CODE"] = hidOriRigCode.Value.Trim();
                                    drApproval1["APPROVER_1"] = hidSup1.Value.Trim();
                                    drApproval1["APPROVER_2"] = sSup2;
                                    drApproval1["APPROVER_3"] = hidSup3.Value.Trim();
                                    dtApproval1.Rows.Add(drApproval1);
                                    #endregion

                                    #region -- 2 Set Email Info for Replace Row(It will change the crew row email info if it is  replace) --
                                    // When a replacement was stored before, that replacement's
                                    // calendar entry for this date, where they replace this crew
                                    // member, is loaded with names. Each entry found queues a mail
                                    // to that employee's own approvers.
                                    if (!String.IsNullOrEmpty(hidOriRefEmpNo.Value.Trim()))
                                    {
                                        String sTable = "dtRefEmpApprover";
                                        CrewEmpCalendarAdapter.Parameter p2 = new CrewEmpCalendarAdapter.Parameter();
                                        p2.Field = CrewEmpCalendarAdapter.Field.DefaultWithEmpName;
                                        p2.Query.EmpNo = hidOriRefEmpNo.Value.Trim();
                                        p2.Query.Date = lblDate.Text.Trim();
                                        p2.Query.RepForEmpNo = lblCrewNo.Text.Trim();
                                        // An Open failure only adds a warning. The table check
                                        // below still decides whether any replacement rows are
                                        // used.
                                        if (!adpCrewEmpCld.Open(ref DbConn, sTable, p2))
                                        {
                                            String sErrMsg = "Failed to get approver's info for " + hidOriRefEmpNo.Value.Trim();
                                            if (!sbMsg.ToString().Trim().Contains(sErrMsg))
                                            {
                                                sbMsg.Append(sErrMsg + " \n ");
                                            }
                                        }
                                                       
                                        // DataTableCollection returns null for a table name it
                                        // does not hold, so both a missing table and an empty
                                        // table add no rows.
                                        if (DbConn.dbDataSet.Tables[sTable] != null && DbConn.dbDataSet.Tables[sTable].Rows.Count > 0)
                                        {                                                                                                                                      
                                            for (Int32 i = 0; i < DbConn.dbDataSet.Tables[sTable].Rows.Count; i++)
                                            {
                                                String sRigCode2 = DbConn.dbDataSet.Tables[sTable].Rows[i]["RIG_CODE"].ToString().Trim();
                                                String sEmpNo2 = DbConn.dbDataSet.Tables[sTable].Rows[i]["EMP_NO"].ToString().Trim();
                                                String sEmpName2 = DbConn.dbDataSet.Tables[sTable].Rows[i]["EMP_NAME"].ToString().Trim();                                                    
                                                String sApprover1_2 = DbConn.dbDataSet.Tables[sTable].Rows[i]["APPROVER_1"].ToString().Trim();
                                                String sApprover2_2 = DbConn.dbDataSet.Tables[sTable].Rows[i]["APPROVER_2"].ToString().Trim();
                                                String sApprover3_2 = DbConn.dbDataSet.Tables[sTable].Rows[i]["APPROVER_3"].ToString().Trim();

                                                String sSup2_2 = "";
                                                // Level 2 is resolved per replacement row, using
                                                // that row's own rig and approver code.
                                                if (!adpCrewShfLinkage.GetApprover2List(ref DbConn, ref sSup2_2, sApprover2_2, sRigCode2, ECrewSession.SystemDate))
                                                {
                                                    if (!sbMsg.ToString().Trim().Contains(adpCrewShfLinkage.ErrMsg.Trim()))
                                                    {
                                                        sbMsg.Append(adpCrewShfLinkage.ErrMsg.Trim() + " \n ");
                                                    }
                                                }

                                                DataRow drApproval1_2 = dtApprovalforReplaceEmpNo.NewRow();
                                                drApproval1_2["EMP_NO"] = sEmpNo2;
                                                drApproval1_2["EMP_NAME"] = sEmpName2;
                                                drApproval1_2["DATE"] = lblDate.Text.Trim();
                                                drApproval1_2["RIG_CODE"] = sRigCode2;
                                                drApproval1_2["APPROVER_1"] = sApprover1_2;
                                                drApproval1_2["APPROVER_2"] = sSup2_2;
                                                drApproval1_2["APPROVER_3"] = sApprover3_2;
                                                dtApprovalforReplaceEmpNo.Rows.Add(drApproval1_2);
                                            }
                                        }
                                    }
                                    #endregion                             
                                    #endregion

                                    #region Email - Transfer
                                    // A transfer mail is queued only when at least one transfer
                                    // supervisor is set. sSup2 is cleared and reused for the
                                    // transfer rig's level-2 list.
                                    if (!String.IsNullOrEmpty(hidTranSup1.Value.Trim())
                                        || !String.IsNullOrEmpty(hidTranSup2.Value.Trim())
                                        || !String.IsNullOrEmpty(hidTranSup3.Value.Trim()))
                                    {
                                        sSup2 = "";
                                        if (!adpCrewShfLinkage.GetApprover2List(ref DbConn, ref sSup2, hidTranSup2.Value.Trim(), hidOriTrfRigCode.Value.Trim(), ECrewSession.SystemDate))
                                        {
                                            if (!sbMsg.ToString().Trim().Contains(adpCrewShfLinkage.ErrMsg.Trim()))
                                            {
                                                sbMsg.Append(adpCrewShfLinkage.ErrMsg.Trim() + " \n ");
                                            }
                                        }
                                        DataRow drApproval1Transfer = dtApprovalforTransfer.NewRow();
                                        drApproval1Transfer["EMP_NO"] = lblCrewNo.Text.Trim();
                                        drApproval1Transfer["EMP_NAME"] = lblCrewName.Text.Trim();
                                        drApproval1Transfer["DATE"] = lblDate.Text.Trim();
                                        drApproval1Transfer["RIG_CODE"] = hidOriTrfRigCode.Value.Trim();
                                        drApproval1Transfer["APPROVER_1"] = hidTranSup1.Value.Trim();
                                        drApproval1Transfer["APPROVER_2"] = sSup2;
                                        drApproval1Transfer["APPROVER_3"] = hidTranSup3.Value.Trim();
                                        dtApprovalforTransfer.Rows.Add(drApproval1Transfer);
                                    }
                                    #endregion
                                }
                            }

                            // Save writes the row with the stored rig, shift and crew group codes.
                            // Edited codes reach the database only through SaveTransferredInfo
                            // below. Its result replaces bSaveSuccess, so a failure stops the
                            // transfer save and the mail. int.Parse throws if the hidden year is
                            // not a number.
                            bSaveSuccess = Save(sEmpNo, sEmpDesc, sDate, sOriShiftcode, sOriRigCode, sOriCrewGroupCode,
                                sActStatusSubCode,
                                sDetailStatusSubCode,
                                sIsOtUtCode,
                                sRefEmpNo,
                                txtReplacedCrewNo.Text.Trim(),
                                txtRemark.Text.Trim(),
                                txtPlanStatus.Text.Trim(),
                                "",
                                hidSup1.Value.Trim(),
                                hidSup2.Value.Trim(),
                                hidSup3.Value.Trim(),
                                int.Parse(hidYear.Value.Trim()),
                                hidStartDate.Value,
                                hidEndDate.Value,
                                hidReplacedForCrewNo.Value.Trim(),
                                bIsTrfNextPeriod,
                                hidWeekStartDate.Value,
                                hidWeekEndDate.Value,
                                hidDayOfWeek.Value);
                        }
                        

                        // Transferred statuses: the actual status defaults to its stored
                        // transferred code, while detail status and OT/UT default to blank. Each
                        // takes the new code only when both its code and description are present.
                        String sTrfActStatusSubCode = hidTrfOriActualStatusCode.Value.Trim();
                        String sTrfDetailStatusSubCode = "";
                        String sTrfIsOtUtCode = "";

                        if (!String.IsNullOrEmpty(hidTrfActualStatusCode.Value.Trim())
                            && !String.IsNullOrEmpty(txtTrfActualStatusDesc.Text.Trim()))
                        {
                            sTrfActStatusSubCode = hidTrfActualStatusCode.Value.Trim();
                        }

                        if (!String.IsNullOrEmpty(txtTrfDetailStatusDesc.Text.Trim())
                            && !String.IsNullOrEmpty(hidTrfDetailStatusCode.Value.Trim()))
                        {
                            sTrfDetailStatusSubCode = hidTrfDetailStatusCode.Value.Trim();
                        }

                        if (!String.IsNullOrEmpty(txtTrfIsOTUT.Text.Trim())
                            && !String.IsNullOrEmpty(hidTrfIsOTUT.Value.Trim()))
                        {
                            sTrfIsOtUtCode = hidTrfIsOTUT.Value.Trim();
                        }


                        // A transferred record is written only for original-info rows, after Save
                        // succeeded or was skipped, and only when the rig, shift or crew group
                        // differs from the stored one. For example, an edit that changes only the
                        // shift keeps the rig, may skip Save, and still saves the new shift here.
                        if (hidIsOriginalInfo.Value.Equals("1") && bSaveSuccess != false)
                        {
                            if (!sRigCode.Equals(sOriRigCode) || !sShiftCode.Equals(sOriShiftcode) || !sCrewGroupCode.Equals(sOriCrewGroupCode))
                            {
                                String sApprover2List = "";
                                // Fetches the three approver codes for the resulting rig. On
                                // failure sApprover2List holds the text shown in the error prompt,
                                // and the transfer is not saved.
                                bSaveSuccess = ECrewUtil.GetApprovers(ref DbConn, sRigCode, ref sApprover2List, ref sTrfApproverCode1, ref sTrfApproverCode2, ref sTrfApproverCode3);
                                if (!bSaveSuccess)
                                {
                                    MsgBox.ErrPrompt(this, sApprover2List);
                                }

                                if (bSaveSuccess)
                                {
                                    // Writes the transferred day with the resolved codes, the
                                    // transfer statuses and remark, and the new rig's approvers.
                                    bSaveSuccess = SaveTransferredInfo(sEmpNo, sDate, hidYear.Value.Trim(),
                                        sRigCode, sShiftCode, sCrewGroupCode,
                                        sTrfActStatusSubCode, sTrfDetailStatusSubCode, sTrfIsOtUtCode,
                                        txtTrfRemark.Text.Trim(),
                                        sTrfApproverCode1,
                                        sTrfApproverCode2,
                                        sTrfApproverCode3);
                                }
                                
                            }
                        }


                        // Mail goes out only after every save succeeded and the row is approved.
                        // Tables left empty because the save branch was skipped simply give no
                        // mail.
                        if (bSaveSuccess && hidIsApproved.Value.Trim().Equals("1"))
                        {
                            #region Set Subject and Body for email
                            foreach (DataRow drApproval1 in dtApproval1.Rows)
                            {
                                String sSubject1 = "";
                                // The rig's name in ddlAllRigs is used when listed; otherwise the
                                // raw code is used.
                                String sRigDescTmp2 = ddlAllRigs.Items.FindByValue(drApproval1["RIG_CODE"].ToString().Trim()) == null
                                ? drApproval1["RIG_CODE"].ToString().Trim() : ddlAllRigs.Items.FindByValue(drApproval1["RIG_CODE"].ToString().Trim()).Text.Trim();
                                // Recipients are joined in the order approver 1, approver 3,
                                // approver 2, so an empty level leaves an empty slot, as in
                                // "A,,B". The logged-in employee is passed as sender. On failure
                                // sSubject1 holds the text added to the warnings.
                                if (!ECrewUtil.SendEmail(ref DbConn, ref lstMail, ref sSubject1, 
                                    drApproval1["APPROVER_1"].ToString().Trim() + "," +
                                    drApproval1["APPROVER_3"].ToString().Trim() + "," +
                                    drApproval1["APPROVER_2"].ToString().Trim(),
                                    "", drApproval1["EMP_NAME"].ToString().Trim(), drApproval1["EMP_NO"].ToString().Trim(),
                                    LoginSession.EmpNo.Trim(),
                                    2,
                                    DateTime.Parse(drApproval1["DATE"].ToString()).ToString("yyyy-MM-dd"),
                                    sRigDescTmp2))
                                {
                                    if (!sbMsg.ToString().Trim().Contains(sSubject1.Trim()))
                                    {
                                        sbMsg.Append(sSubject1 + " \n ");
                                    }
                                }
                            }

                            // Same sending step for each replacement employee's approvers, using
                            // that employee's name, number and rig.
                            foreach (DataRow drApprovalforReplaceEmpNo in dtApprovalforReplaceEmpNo.Rows)
                            {
                                String sSubject1 = "";
                                String sRigDescTmp2 = ddlAllRigs.Items.FindByValue(drApprovalforReplaceEmpNo["RIG_CODE"].ToString().Trim()) == null
                                ? drApprovalforReplaceEmpNo["RIG_CODE"].ToString().Trim() : ddlAllRigs.Items.FindByValue(drApprovalforReplaceEmpNo["RIG_CODE"].ToString().Trim()).Text.Trim();
                                if (!ECrewUtil.SendEmail(ref DbConn, ref lstMail, ref sSubject1,
                                    drApprovalforReplaceEmpNo["APPROVER_1"].ToString().Trim() + "," +
                                    drApprovalforReplaceEmpNo["APPROVER_3"].ToString().Trim() + "," +
                                    drApprovalforReplaceEmpNo["APPROVER_2"].ToString().Trim(),
                                    "", drApprovalforReplaceEmpNo["EMP_NAME"].ToString().Trim(), drApprovalforReplaceEmpNo["EMP_NO"].ToString().Trim(),
                                    LoginSession.EmpNo.Trim(),
                                    2,
                                    DateTime.Parse(drApprovalforReplaceEmpNo["DATE"].ToString()).ToString("yyyy-MM-dd"),
                                    sRigDescTmp2))
                                {
                                    if (!sbMsg.ToString().Trim().Contains(sSubject1.Trim()))
                                    {
                                        sbMsg.Append(sSubject1 + " \n ");
                                    }
                                }
                            }

                            // Same sending step for the transfer supervisors, using the transfer
                            // record's rig.
                            foreach (DataRow drApproval1Transfer in dtApprovalforTransfer.Rows)
                            {
                                String sSubject1 = "";
                                String sRigDescTmp2 = ddlAllRigs.Items.FindByValue(drApproval1Transfer["RIG_CODE"].ToString().Trim()) == null
                                ? drApproval1Transfer["RIG_CODE"].ToString().Trim() : ddlAllRigs.Items.FindByValue(drApproval1Transfer["RIG_CODE"].ToString().Trim()).Text.Trim();
                                if (!ECrewUtil.SendEmail(ref DbConn, ref lstMail, ref sSubject1,
                                    drApproval1Transfer["APPROVER_1"].ToString().Trim() + "," +
                                    drApproval1Transfer["APPROVER_3"].ToString().Trim() + "," +
                                    drApproval1Transfer["APPROVER_2"].ToString().Trim(),
                                    "", drApproval1Transfer["EMP_NAME"].ToString().Trim(), drApproval1Transfer["EMP_NO"].ToString().Trim(),
                                    LoginSession.EmpNo.Trim(),
                                    2,
                                    DateTime.Parse(drApproval1Transfer["DATE"].ToString()).ToString("yyyy-MM-dd"),
                                    sRigDescTmp2))
                                {
                                    if (!sbMsg.ToString().Trim().Contains(sSubject1.Trim()))
                                    {
                                        sbMsg.Append(sSubject1 + " \n ");
                                    }
                                }
                            }

                            // Each queued mail is written by SendEmailLog. A failure is only a
                            // warning and does not undo the saves.
                            if (lstMail.Count > 0)
                            {
                                foreach (Dictionary<String, Object> dic in lstMail)
                                {
                                    String sErrMsg = "";
                                    if (!ECrewUtil.SendEmailLog(ref DbConn, dic, ref sErrMsg))
                                    {
                                        if (!sbMsg.ToString().Trim().Contains(sErrMsg.Trim()))
                                        {
                                            sbMsg.Append(sErrMsg + " \n ");
                                        }
                                    }
                                }
                            }
                            #endregion
                        }
                        

                        // On success the grid is rebound, and the collected warnings, if any, are
                        // shown in place of the success message. No prompt is shown here when a
                        // stage failed; only stages that prompted themselves show anything.
                        if (bSaveSuccess)
                        {
                            BindData(false,false);

                            if (String.IsNullOrEmpty(sbMsg.ToString().Trim()))
                            {
                                MsgBox.MsgPrompt(this, "Successfully updated.");
                            }
                            else 
                            {
                                MsgBox.ErrPrompt(this, sbMsg.ToString().Trim());
                            }
                        }
                    }

                    // Reached on every path through "EDIT", including the refused-replacement
                    // path, so the connection opened above is always closed.
                    CloseDB();
                }
            }
        }

        protected void btnTrainingEntry_Click(object sender, EventArgs e)
        {
            // The period from the hidden original start and end dates is sent as yyyy-MM-dd text,
            // with the crew member chosen in elCrew.
            String sStartDate = hidOriStartDate.Value.ToDateTime().ToString("yyyy-MM-dd");
            String sEndDate = hidOriEndDate.Value.ToDateTime().ToString("yyyy-MM-dd");
            String sEmpNo = elCrew.empNo.Trim();

            String sExtrQuery = ExtraRedirectQuery();

            // LoginSession.Page is set before the redirect so the next page runs under the
            // training entry page's name.
            LoginSession.Page = "Crew Training Entry";

            // Each value is URL-encoded, and ExtraRedirectQuery's text is appended after the crew
            // number.
            Response.Redirect("CrewTrainingEntry.aspx?start_date=" + Server.UrlEncode(sStartDate) + "&end_date=" + Server.UrlEncode(sEndDate)
                 + "&emp_no=" + Server.UrlEncode(sEmpNo) + sExtrQuery);
        }

        /// <summary>
        /// Each paging button stores the selected page value in ViewState["PageIndex"] so it
        /// survives postbacks, then rebinds the grid inside its own connection.
        /// </summary>
        protected void btnFirst_Click(object sender, EventArgs e)
        {
            ddlPageIndex.SelectedIndex = 0;
            this.ViewState["PageIndex"] = ddlPageIndex.SelectedValue;
            OpenDB();
            this.BindData(false, false);
            CloseDB();
        }

        protected void btnLast_Click(object sender, EventArgs e)
        {
            // Jumps to the last entry of ddlPageIndex.
            ddlPageIndex.SelectedIndex = ddlPageIndex.Items.Count - 1;
            this.ViewState["PageIndex"] = ddlPageIndex.SelectedValue;
            OpenDB();
            this.BindData(false, false);
            CloseDB();
        }

        protected void btnPrevious_Click(object sender, EventArgs e)
        {
            // Only moves back when a previous page exists, so the first page is a no-op with no
            // rebind.
            if (ddlPageIndex.SelectedIndex >= 1)
            {
                ddlPageIndex.SelectedIndex = (ddlPageIndex.SelectedIndex) - 1;
                this.ViewState["PageIndex"] = ddlPageIndex.SelectedValue;
                OpenDB();
                this.BindData(false, false);
                CloseDB();
            }
        }

        protected void btnNext_Click(object sender, EventArgs e)
        {
            // Only moves forward when the selection is below the last entry, so the last page is a
            // no-op with no rebind.
            if (ddlPageIndex.SelectedIndex < ddlPageIndex.Items.Count - 1)
            {
                ddlPageIndex.SelectedIndex = (ddlPageIndex.SelectedIndex) + 1;
                this.ViewState["PageIndex"] = ddlPageIndex.SelectedValue;
                OpenDB();
                this.BindData(false, false);
                CloseDB();
            }
        }
    }
}
