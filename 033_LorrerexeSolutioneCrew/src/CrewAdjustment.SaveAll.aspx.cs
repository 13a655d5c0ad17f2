/*
 * Saves the checked rows of the crew adjustment grid and then notifies approvers by email. The
 * button handler walks the grid and works out each row's effective codes, falling back to the
 * values loaded with the grid when a field is blank. It calls Save and SaveTransferredInfo per row
 * and fills five notification tables as it goes. The connection is then reopened, and each table
 * is grouped by employee, rig and approvers so that one message lists all affected dates.
 * SendEmail adds to a shared parameter list that is passed to SendEmailLog only at the end, and a
 * single bStatus flag gates every later phase.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eCrew.UserControl;
using Lorrerex.eSolution.eCrew.Core;
using Lorrerex.eSolution.eCrew.Adapter;

///  <summary>    
///  for timesheet adjustment    
///  </summary>
namespace Lorrerex.eSolution.eCrew
{
    public partial class CrewAdjustment : Core.BasePage
    {
        /// <summary>
        /// Handles saving for both submit-style and plain buttons; the sender's text decides
        /// whether submission notifications are queued. bStatus is threaded through every phase.
        /// Once it turns false, the row loop stops, later email blocks are skipped and the grid is
        /// not rebound, while messages already gathered in strErrMsg are still shown. Rows handled
        /// before a failing row have already gone through Save by the time the loop stops.
        /// </summary>
        protected void btnSaveAll_Click(object sender, EventArgs e)
        {
            bool bStatus = true;

            // This connection serves GetRefEmpData, every Save and SaveTransferredInfo call, and
            // the approver lookups inside the row loop. It is closed and replaced before the email
            // phase begins.
            base.OpenDB();

            DataTable dtRefEmpData = new DataTable();
            // A false result skips the whole row loop. Because bStatus stays false, every email
            // block and the final rebind are skipped as well.
            bStatus = GetRefEmpData(ref dtRefEmpData);

            // Collects errors that do not stop processing, from approver lookups and email calls.
            // Each message is appended only when its text is not already present, so the same
            // failure on several rows is shown once.
            StringBuilder strErrMsg = new StringBuilder();

            // Every SendEmail call below adds to this list by reference. Its entries are passed to
            // SendEmailLog only in the last phase, after all grouping is done.
            List<Dictionary<string, object>> lstParameter = new List<Dictionary<string,object>>();
            DataTable dtEmailInfo = new DataTable();
            DataTable dtTransferEmailInfo = new DataTable();
            // All five tables get the same column set, so the grouping code can read EMP_NO,
            // EMP_NAME, DATE, RIG_CODE and APPROVER_1 to APPROVER_3 from any of them. dtEmailInfo
            // holds approved rows for their own approvers. dtTransferEmailInfo holds submitted
            // rows whose transfer approvers were looked up during this save.
            ECrewUtil.AddColumnsForApprovalEmailInfo(ref dtEmailInfo);
            ECrewUtil.AddColumnsForApprovalEmailInfo(ref dtTransferEmailInfo);

            DataTable dtEmailInfoForRef = new DataTable();
            DataTable dtEmailInfoForRef2 = new DataTable();
            DataTable dtEmailInfoForTransfer = new DataTable();
            // dtEmailInfoForRef takes the approvers of a crew member already recorded as the row's
            // replacement. dtEmailInfoForRef2 takes every submitted row together with both
            // replacement numbers. dtEmailInfoForTransfer takes approved rows whose transfer
            // approvers were already stored in the grid.
            ECrewUtil.AddColumnsForApprovalEmailInfo(ref dtEmailInfoForRef);
            ECrewUtil.AddColumnsForApprovalEmailInfo(ref dtEmailInfoForRef2);
            ECrewUtil.AddColumnsForApprovalEmailInfo(ref dtEmailInfoForTransfer);

            if (bStatus)
            {
                // The sender is cast to Button so its Text can be passed to Save and compared with
                // "Submit" later. The handler therefore works only when wired to Button controls;
                // any other sender makes the cast throw.
                Button btnSubmit = (Button)sender;

                // These working values are declared once outside the loop and reassigned for each
                // checked row. The transfer approvers, transferred statuses and the transfer flag
                // are reset explicitly further down, so one row's values do not carry into the
                // next.
                string strRigCode = "";
                string strOriRigCode = "";
                string strShiftCode = "";
                string strOriShiftCode = "";
                string strCrewGroupCode = "";
                string strOriCrewGroupCode = "";

                string strEmpNo = "";
                string strEmpName = "";
                string strDate = "";
                string strActualStatus = "";
                string strDetailsStatus = "";
                string strIsOtUt = "";
                
                string strRemark = "";
                                
                string strApproverErrMsg = "";

                string strTransferedActualStatus = "";
                string strTransferredDetailStatus = "";
                string strTransferredIsOtUt = "";

                // Recomputed for every checked row before Save receives it, so no earlier row's
                // decision leaks forward.
                bool bIsSetTransferInfo = false;

                string strTransferApprover1 = "";
                string strTransferApprover2 = "";
                string strTransferApprover3 = "";

                string strReplaceEmpNo = "";

                // Every grid row is visited, but only rows whose checkbox is both checked and
                // visible are processed. The loop ends early when Save, an approver lookup or
                // SaveTransferredInfo fails.
                for (int i = 0; i < gvCrewAdj.Rows.Count; i++)
                {
                    // Each lookup casts the control found in the column given by the page's index
                    // fields. If a template lacks the named control, FindControl gives null and
                    // the first property access on it throws.
                    CheckBox chkSub = (CheckBox)gvCrewAdj.Rows[i].Cells[_iChkCol].FindControl("chkSub");
                    Label lblEmpNo = (Label)gvCrewAdj.Rows[i].Cells[_iEmpNo].FindControl("lblCrewNo");
                    Label lblEmpName = (Label)gvCrewAdj.Rows[i].Cells[_iEmpName].FindControl("lblCrewName");
                    Label lblDate = (Label)gvCrewAdj.Rows[i].Cells[_iDate].FindControl("lblDate");
                    TextBox txtPlanStatus = (TextBox)gvCrewAdj.Rows[i].Cells[_iPlanStatus].FindControl("txtPlanStatus");
                    TextBox txtActualStatus = (TextBox)gvCrewAdj.Rows[i].Cells[_iAcutalStatus].FindControl("txtActualStatusSubCode");
                    TextBox txtActualStatusDesc = (TextBox)gvCrewAdj.Rows[i].Cells[_iAcutalStatus].FindControl("txtActualStatusSubDesc");
                    TextBox txtOriActualStatus = (TextBox)gvCrewAdj.Rows[i].Cells[_iAcutalStatus].FindControl("txtOriActualStatusSubCode");
                    // The Trf controls carry the transferred side of the row, which is written
                    // through SaveTransferredInfo. The Ori controls carry the values loaded with
                    // the grid and serve as fallbacks and comparison points.
                    HiddenField hidTrfOriActualStatusCode = (HiddenField)gvCrewAdj.Rows[i].Cells[_iAcutalStatus].FindControl("hidTrfOriActualStatusCode");
                    HiddenField hidTrfActualStatusCode = (HiddenField)gvCrewAdj.Rows[i].Cells[_iAcutalStatus].FindControl("hidTrfActualStatusCode");
                    TextBox txtTrfActualStatusDesc = (TextBox)gvCrewAdj.Rows[i].Cells[_iAcutalStatus].FindControl("txtTrfActualStatusDesc");

                    TextBox txtDetailStatus = (TextBox)gvCrewAdj.Rows[i].Cells[_iDetailStatus].FindControl("txtDetailStatusSubCode");
                    TextBox txtDetailStatusDesc = (TextBox)gvCrewAdj.Rows[i].Cells[_iDetailStatus].FindControl("txtDetailStatusSubDesc");     
                    TextBox txtOriDetailStatus = (TextBox)gvCrewAdj.Rows[i].Cells[_iDetailStatus].FindControl("txtOriDetailStatusSubCode");
                    TextBox txtTrfDetailDesc = (TextBox)gvCrewAdj.Rows[i].Cells[_iDetailStatus].FindControl("txtTrfDetailStatusDesc");
                    HiddenField hidTrfDetailStatusCode = (HiddenField)gvCrewAdj.Rows[i].Cells[_iDetailStatus].FindControl("hidTrfDetailStatusCode");

                    TextBox txtIsOtUtDesc = (TextBox)gvCrewAdj.Rows[i].Cells[_iIsOtUt].FindControl("txtIsOTUTSubDesc");
                    HiddenField hidIsOtUt = (HiddenField)gvCrewAdj.Rows[i].Cells[_iIsOtUt].FindControl("hidIsOTUTSubCode");
                    HiddenField hidOriIsOtUt = (HiddenField)gvCrewAdj.Rows[i].Cells[_iIsOtUt].FindControl("hidOriIsOTUTSubCode");
                    TextBox txtTrfIsOtUt = (TextBox)gvCrewAdj.Rows[i].Cells[_iIsOtUt].FindControl("txtTrfIsOTUT");
                    HiddenField hidTrfIsOtUt = (HiddenField)gvCrewAdj.Rows[i].Cells[_iIsOtUt].FindControl("hidTrfIsOTUT");

                    // The replacement is read from the CrewList control's empNo. The hidden fields
                    // beside it hold the replaced-for number and the replacement number loaded
                    // with the row.
                    CrewList refEmpNo = (CrewList)gvCrewAdj.Rows[i].Cells[_iReplaceEmp].FindControl("elReplaceCrew");
                    TextBox txtReplacedEmpNo = (TextBox)gvCrewAdj.Rows[i].Cells[_iReplaceEmp].FindControl("txtReplacedCrewNo");
                    HiddenField hidRefEmp = (HiddenField)gvCrewAdj.Rows[i].Cells[_iReplaceEmp].FindControl("hidReplacedForCrewNo");
                    HiddenField hidOriRefEmp = (HiddenField)gvCrewAdj.Rows[i].Cells[_iReplaceEmp].FindControl("hidOriRefEmpNo");
                    
                    TextBox txtRemark = (TextBox)gvCrewAdj.Rows[i].Cells[_iRemark].FindControl("txtRemark");
                    TextBox txtTrfRemark = (TextBox)gvCrewAdj.Rows[i].Cells[_iRemark].FindControl("txtTrfRemark");

                    // Each of rig, shift and crew group has a loaded code, an edited code with its
                    // description box, and a transferred code; rig also keeps the transferred rig
                    // as loaded.
                    HiddenField hidOriRigCode = (HiddenField)gvCrewAdj.Rows[i].Cells[_iRig].FindControl("hidOriRigCode");
                    HiddenField hidRigCode = (HiddenField)gvCrewAdj.Rows[i].Cells[_iRig].FindControl("hidRigCode");
                    TextBox txtRigDesc = (TextBox)gvCrewAdj.Rows[i].Cells[_iRig].FindControl("txtRigDesc");
                    HiddenField hidTrfRigCode = (HiddenField)gvCrewAdj.Rows[i].Cells[_iRig].FindControl("hidTransferredRigCode");
                    HiddenField hidOriTrfRigCode = (HiddenField)gvCrewAdj.Rows[i].Cells[_iRig].FindControl("hidOriTrfRigCode");

                    HiddenField hidOriShiftCode = (HiddenField)gvCrewAdj.Rows[i].Cells[_iShift].FindControl("hidOriShiftCode");
                    HiddenField hidShiftCode = (HiddenField)gvCrewAdj.Rows[i].Cells[_iShift].FindControl("hidShiftCode");
                    TextBox txtShiftDesc = (TextBox)gvCrewAdj.Rows[i].Cells[_iShift].FindControl("txtShiftDesc");
                    HiddenField hidTrfShiftCode = (HiddenField)gvCrewAdj.Rows[i].Cells[_iShift].FindControl("hidTransferredShiftCode");

                    HiddenField hidOriCrewGroupCode = (HiddenField)gvCrewAdj.Rows[i].Cells[_iCrewGroup].FindControl("hidOriCrewGroupCode");
                    HiddenField hidCrewGroupCode = (HiddenField)gvCrewAdj.Rows[i].Cells[_iCrewGroup].FindControl("hidCrewGroupCode");
                    TextBox txtCrewGroupDesc = (TextBox)gvCrewAdj.Rows[i].Cells[_iCrewGroup].FindControl("txtCrewGroupDesc");
                    HiddenField hidTrfCrewGroupCode = (HiddenField)gvCrewAdj.Rows[i].Cells[_iCrewGroup].FindControl("hidTransferredCrewGroupCode");

                    // hidIsOriginalInfo equal to "1" marks rows whose transfer handling runs
                    // below. hidIsApproved equal to "1" decides whether approvers are notified
                    // before the row is saved again.
                    HiddenField hidIsOriginalInfo = (HiddenField)gvCrewAdj.Rows[i].Cells[_iApproveStatus].FindControl("hidIsOriginalInfo");
                    HiddenField hidApprover1 = (HiddenField)gvCrewAdj.Rows[i].Cells[_iApproveStatus].FindControl("hidSup1");
                    HiddenField hidApprover2 = (HiddenField)gvCrewAdj.Rows[i].Cells[_iApproveStatus].FindControl("hidSup2");
                    HiddenField hidApprover3 = (HiddenField)gvCrewAdj.Rows[i].Cells[_iApproveStatus].FindControl("hidSup3");
                    HiddenField hidYear = (HiddenField)gvCrewAdj.Rows[i].Cells[_iApproveStatus].FindControl("hidYear");
                    HiddenField hidStartDate = (HiddenField)gvCrewAdj.Rows[i].Cells[_iApproveStatus].FindControl("hidStartDate");
                    HiddenField hidEndDate = (HiddenField)gvCrewAdj.Rows[i].Cells[_iApproveStatus].FindControl("hidEndDate");
                    HiddenField hidIsRef = (HiddenField)gvCrewAdj.Rows[i].Cells[_iApproveStatus].FindControl("hidIsRef");
                    HiddenField hidIsApproved = (HiddenField)gvCrewAdj.Rows[i].Cells[_iApproveStatus].FindControl("hidIsApproved");

                    // These are the transfer approvers stored with the row. They are only read
                    // when queuing notifications for approved rows; the approvers used for a new
                    // transfer come from GetApprovers instead.
                    HiddenField hidTransferApprover1 = (HiddenField)gvCrewAdj.Rows[i].Cells[_iApproveStatus].FindControl("hidTranSup1");
                    HiddenField hidTransferApprover2 = (HiddenField)gvCrewAdj.Rows[i].Cells[_iApproveStatus].FindControl("hidTranSup2");
                    HiddenField hidTransferApprover3 = (HiddenField)gvCrewAdj.Rows[i].Cells[_iApproveStatus].FindControl("hidTranSup3");

                    HiddenField hidWeekStartDate = (HiddenField)gvCrewAdj.Rows[i].Cells[_iApproveStatus].FindControl("hidWeekStartDate");
                    HiddenField hidWeekEndDate = (HiddenField)gvCrewAdj.Rows[i].Cells[_iApproveStatus].FindControl("hidWeekEndDate");
                    HiddenField hidDayOfWeek = (HiddenField)gvCrewAdj.Rows[i].Cells[_iApproveStatus].FindControl("hidDayOfWeek");
                    
                    // Hidden checkboxes are excluded even when their checked state was posted
                    // back.
                    if (chkSub.Checked && chkSub.Visible)
                    {
                        strOriRigCode = hidOriRigCode.Value.Trim();
                        strOriShiftCode = hidOriShiftCode.Value.Trim();
                        strOriCrewGroupCode = hidOriCrewGroupCode.Value.Trim();

                        // The replacement chosen in the crew list is the default. It is cleared
                        // when the row already has a replaced-for number in hidRefEmp, so a row
                        // standing in for someone passes an empty replacement number to Save
                        // alongside its replaced-for value.
                        strReplaceEmpNo = refEmpNo.empNo.Trim();

                        strEmpNo = lblEmpNo.Text.Trim();
                        strEmpName = lblEmpName.Text.Trim();
                        strDate = lblDate.Text.Trim();
                        if (!string.IsNullOrEmpty(hidRefEmp.Value.Trim())) 
                        {
                            strReplaceEmpNo = "";
                        }

                        // The new actual status is used only when both its code and its
                        // description are filled. Otherwise the original code is kept, so clearing
                        // the description alone reverts the row to its loaded status.
                        strActualStatus = "";
                        if (!string.IsNullOrEmpty(txtActualStatus.Text.Trim()) && !string.IsNullOrEmpty(txtActualStatusDesc.Text.Trim()))
                        {
                            strActualStatus = txtActualStatus.Text.Trim();
                        }
                        else
                        {
                            strActualStatus = txtOriActualStatus.Text.Trim();
                        }

                        // Unlike the actual status, detail status has no fallback to the original.
                        // If either the code or the description is blank, the value sent to Save
                        // is empty.
                        strDetailsStatus = "";
                        if (!string.IsNullOrEmpty(txtDetailStatus.Text.Trim()) && !string.IsNullOrEmpty(txtDetailStatusDesc.Text.Trim()))
                        {
                            strDetailsStatus = txtDetailStatus.Text.Trim();
                        }
                        else
                        {
                            strDetailsStatus = "";
                        }

                        strIsOtUt = "";
                        // IsOtUt follows the same rule as detail status: an empty hidden code or
                        // an empty description makes the saved value empty rather than the
                        // original.
                        if (!string.IsNullOrEmpty(hidIsOtUt.Value.Trim()) && !string.IsNullOrEmpty(txtIsOtUtDesc.Text.Trim()))
                        {
                            strIsOtUt = hidIsOtUt.Value.Trim();
                        }
                        else
                        {
                            strIsOtUt = "";
                        }
                        
                        strRemark = txtRemark.Text.Trim();

                        // Rig, shift and crew group each fall back to the original code when
                        // either the hidden code or the visible description is blank. This keeps a
                        // partly cleared lookup from saving an empty code. For example, a rig code
                        // R2 with an empty description is replaced by the loaded rig.
                        strRigCode = hidRigCode.Value.Trim();

                        strShiftCode = hidShiftCode.Value.Trim();

                        strCrewGroupCode = hidCrewGroupCode.Value.Trim();

                        // Reset per row because these are filled only by GetApprovers and the
                        // transferred-field checks below, which do not run for every row.
                        strTransferApprover1 = "";
                        strTransferApprover2 = "";
                        strTransferApprover3 = "";
                        // The transferred actual status starts from its loaded code. It is
                        // replaced below only when a new transferred code and description are both
                        // present, while detail status and IsOtUt start empty.
                        strTransferedActualStatus = hidTrfOriActualStatusCode.Value.Trim();
                        strTransferredDetailStatus = "";
                        strTransferredIsOtUt = "";

                        if (string.IsNullOrEmpty(strRigCode) || string.IsNullOrEmpty(txtRigDesc.Text.Trim()))
                        {
                            strRigCode = strOriRigCode;
                        }
                        if (string.IsNullOrEmpty(strShiftCode) || string.IsNullOrEmpty(txtShiftDesc.Text.Trim()))
                        {
                            strShiftCode = strOriShiftCode;
                        }
                        if (string.IsNullOrEmpty(strCrewGroupCode) || string.IsNullOrEmpty(txtCrewGroupDesc.Text.Trim()))
                        {
                            strCrewGroupCode = strOriCrewGroupCode;
                        }

                        // The flag is true for rows not marked as original info, and for original
                        // rows whose effective rig differs from the loaded rig. For example, "1"
                        // with rig R1 staying R1 gives false, "1" with R1 changed to R3 gives
                        // true, and "0" gives true whatever the rig.
                        bIsSetTransferInfo = false;
                        if (hidIsOriginalInfo.Value.Equals("1") && !strRigCode.Equals(strOriRigCode) || !hidIsOriginalInfo.Value.Equals("1"))
                        {
                            bIsSetTransferInfo = true;
                        }
                        // The main save is skipped only for an original row on an unchanged rig
                        // while the transfer options list has the rig, shift and crew group
                        // adjustment item selected. Such rows still reach the transferred-info
                        // steps below.
                        if (hidIsOriginalInfo.Value.Equals("1") && strRigCode.Equals(strOriRigCode) && rbtnlTransferOptions.SelectedValue.Equals(liRigShftCrwGroupAdj.Value))
                        {
                            //just update transferred info 
                        }
                        else
                        {
                            // Approver notification rows are queued only for rows already
                            // approved. They capture values as loaded, namely the loaded rig and
                            // the hidden approvers, before Save runs for the row.
                            if (bStatus && hidIsApproved.Value.Trim().Equals("1"))
                            {
                                if (bStatus)
                                {                                    
                                    // The grouping further down does not read DETAILS_STATUS from
                                    // this table. Only employee, name, rig, date and the three
                                    // approvers matter there.
                                    DataRow dRow = dtEmailInfo.NewRow();
                                    dRow["EMP_NO"] = lblEmpNo.Text.Trim();
                                    dRow["DATE"] = lblDate.Text.Trim();
                                    dRow["DETAILS_STATUS"] = lblDetailStatus.Text.Trim();
                                    dRow["APPROVER_1"] = hidApprover1.Value.Trim();
                                    dRow["APPROVER_2"] = hidApprover2.Value.Trim();
                                    dRow["APPROVER_3"] = hidApprover3.Value.Trim();
                                    dRow["EMP_NAME"] = lblEmpName.Text.Trim();
                                    dRow["RIG_CODE"] = hidOriRigCode.Value.Trim();
                                    dtEmailInfo.Rows.Add(dRow);
                                }

                                // When the row already had a replacement, that replacement's
                                // calendar for the same date is read with RepForEmpNo set to this
                                // employee. Each returned entry is queued with its own rig and
                                // approvers for the notification phase.
                                if (!string.IsNullOrEmpty(hidOriRefEmp.Value.Trim()))
                                {
                                    string strTable = "dtRefEmpApprover";

                                    CrewEmpCalendarAdapter.Parameter pParameter = new CrewEmpCalendarAdapter.Parameter();
                                    pParameter.Field = CrewEmpCalendarAdapter.Field.DefaultWithEmpName;
                                    pParameter.Query.EmpNo = hidOriRefEmp.Value.Trim();
                                    pParameter.Query.Date = lblDate.Text.Trim();
                                    pParameter.Query.RepForEmpNo = lblEmpNo.Text.Trim();

                                    // A failed lookup is recorded once per replacement number and
                                    // processing continues, so the row is still saved.
                                    if (!adpCrewEmpCld.Open(ref DbConn, strTable, pParameter))
                                    {
                                        string strMsg = "Failed to get approver's info for " + hidOriRefEmp.Value.Trim();
                                        if (!strErrMsg.ToString().Trim().Contains(strMsg))
                                        {
                                            strErrMsg.Append(strMsg + " \n ");
                                        }
                                    }

                                    // The lookup result is read back from DbConn.dbDataSet by the
                                    // fixed table name. Every row this loop reads from that table
                                    // is copied into dtEmailInfoForRef.
                                    if (DbConn.dbDataSet.Tables[strTable] != null && DbConn.dbDataSet.Tables[strTable].Rows.Count > 0)
                                    {
                                        for (int j = 0; j < DbConn.dbDataSet.Tables[strTable].Rows.Count; j++)
                                        {
                                            string strRefEmpRigCode = DbConn.dbDataSet.Tables[strTable].Rows[j]["RIG_CODE"].ToString().Trim();
                                            string strRefEmpA = DbConn.dbDataSet.Tables[strTable].Rows[j]["EMP_NO"].ToString().Trim();
                                            string strRefEmpName = DbConn.dbDataSet.Tables[strTable].Rows[j]["EMP_NAME"].ToString().Trim();
                                            string strRefEmpApprover1 = DbConn.dbDataSet.Tables[strTable].Rows[j]["APPROVER_1"].ToString().Trim();
                                            string strRefEmpApprover2 = DbConn.dbDataSet.Tables[strTable].Rows[j]["APPROVER_2"].ToString().Trim();
                                            string strRefEmpApprover3 = DbConn.dbDataSet.Tables[strTable].Rows[j]["APPROVER_3"].ToString().Trim();

                                            // DATE is taken from the grid row rather than from the
                                            // calendar entry, so every queued entry for this
                                            // lookup carries the row's date.
                                            DataRow dRow = dtEmailInfoForRef.NewRow();
                                            dRow["EMP_NO"] = strRefEmpA;
                                            dRow["EMP_NAME"] = strRefEmpName;
                                            dRow["DATE"] = lblDate.Text.Trim();
                                            dRow["RIG_CODE"] = strRefEmpRigCode;
                                            dRow["APPROVER_1"] = strRefEmpApprover1;
                                            dRow["APPROVER_2"] = strRefEmpApprover2;
                                            dRow["APPROVER_3"] = strRefEmpApprover3;

                                            dtEmailInfoForRef.Rows.Add(dRow);
                                        }
                                    }
                                }

                                // Any one of the three stored transfer approvers is enough to
                                // queue the row. RIG_CODE is set to the rig the row was
                                // transferred to when loaded.
                                if (!string.IsNullOrEmpty(hidTransferApprover1.Value.Trim()) || !string.IsNullOrEmpty(hidTransferApprover2.Value.Trim()) || !string.IsNullOrEmpty(hidTransferApprover3.Value.Trim()))
                                {
                                    DataRow dRow = dtEmailInfoForTransfer.NewRow();
                                    dRow["EMP_NO"] = lblEmpNo.Text.Trim();
                                    dRow["EMP_NAME"] = lblEmpName.Text.Trim();
                                    dRow["DATE"] = lblDate.Text.Trim();
                                    dRow["RIG_CODE"] = hidOriTrfRigCode.Value.Trim();
                                    dRow["APPROVER_1"] = hidTransferApprover1.Value.Trim();
                                    dRow["APPROVER_2"] = hidTransferApprover2.Value.Trim();
                                    dRow["APPROVER_3"] = hidTransferApprover3.Value.Trim();
                                    dtEmailInfoForTransfer.Rows.Add(dRow);
                                }
                            }

                            // Save receives the loaded rig, shift and crew group, not the
                            // effective ones; changed values reach SaveTransferredInfo below.
                            // int.Parse needs hidYear to hold an integer, and an empty or
                            // non-numeric value throws FormatException. A false return leaves
                            // bStatus false, which makes both transfer steps and the submission
                            // rows skip and ends the loop at the bottom of this block.
                            bStatus = Save(strEmpNo, strEmpName, strDate
                                , strOriShiftCode, strOriRigCode, strOriCrewGroupCode
                                , strActualStatus, strDetailsStatus, strIsOtUt, strReplaceEmpNo, txtReplacedEmpNo.Text.Trim(), strRemark, txtPlanStatus.Text.Trim()
                                ,btnSubmit.Text.Trim(),hidApprover1.Value.Trim(),hidApprover2.Value.Trim(),hidApprover3.Value.Trim()
                                ,int.Parse(hidYear.Value)
                                ,hidStartDate.Value,hidEndDate.Value
                                ,hidRefEmp.Value.Trim(),bIsSetTransferInfo
                                ,hidWeekStartDate.Value, hidWeekEndDate.Value, hidDayOfWeek.Value);
                        }

                        // Transferred actual status, detail status and IsOtUt each take the new
                        // value only when both the hidden code and the visible description are
                        // set. Otherwise actual status keeps its loaded code and the other two
                        // stay empty.
                        if (!string.IsNullOrEmpty(hidTrfActualStatusCode.Value.Trim()) && !string.IsNullOrEmpty(txtTrfActualStatusDesc.Text.Trim()))
                        {
                            strTransferedActualStatus = hidTrfActualStatusCode.Value.Trim();
                        }

                        if (!string.IsNullOrEmpty(txtTrfDetailDesc.Text.Trim()) && !string.IsNullOrEmpty(hidTrfDetailStatusCode.Value.Trim()))
                        {
                            strTransferredDetailStatus = hidTrfDetailStatusCode.Value.Trim();
                        }

                        if (!string.IsNullOrEmpty(txtTrfIsOtUt.Text.Trim()) && !string.IsNullOrEmpty(hidTrfIsOtUt.Value.Trim()))
                        {
                            strTransferredIsOtUt = hidTrfIsOtUt.Value.Trim();
                        }

                        // GetApprovers runs only for original rows while bStatus holds. It also
                        // needs one of two cases: rig, shift or crew group changed, or none
                        // changed but the transferred rig, shift and crew group are all filled.
                        // For example, an original row moved from one shift to another triggers
                        // the lookup, while an unchanged row with an empty transferred crew group
                        // does not.
                        if (!(hidIsOriginalInfo.Value.Equals("1") && bStatus) || 
                            (hidIsOriginalInfo.Value.Equals("1")
                            && strRigCode.Equals(strOriRigCode) && strShiftCode.Equals(strOriShiftCode)
                            && strCrewGroupCode.Equals(strOriCrewGroupCode)
                            && (!(!string.IsNullOrEmpty(hidTrfRigCode.Value.Trim()) && !string.IsNullOrEmpty(hidTrfShiftCode.Value.Trim()))
                              || string.IsNullOrEmpty(hidTrfCrewGroupCode.Value.Trim()))))
                        {
                            //No action, Do...nothing
                        }
                        else
                        {
                            strApproverErrMsg = "";
                            // Approvers are looked up for the new rig when the rig changed or no
                            // transferred rig is stored; otherwise the stored transferred rig is
                            // used. With loaded rig R1, effective rig R1 and transferred rig R2,
                            // the lookup uses R2; with effective rig R3 it uses R3. A failure
                            // shows the message at once and leaves the loop with bStatus false,
                            // which also skips every email phase.
                            bStatus = ECrewUtil.GetApprovers(ref DbConn, (!strRigCode.Equals(strOriRigCode) || string.IsNullOrEmpty(hidTrfRigCode.Value.Trim()) ? strRigCode : hidTrfRigCode.Value.Trim()), ref strApproverErrMsg, ref strTransferApprover1, ref strTransferApprover2, ref strTransferApprover3);
                            if (!bStatus)
                            {
                                MsgBox.ErrPrompt(this, strApproverErrMsg);
                                break;
                            }
                        }

                        // Transferred info is written only for original rows whose effective rig,
                        // shift or crew group differs from the loaded one. That case always
                        // satisfies the condition above, so the transfer approvers passed here
                        // were just looked up for this row.
                        if (!(hidIsOriginalInfo.Value.Equals("1") && bStatus) || (string.Equals(strRigCode, strOriRigCode) && string.Equals(strShiftCode, strOriShiftCode) && string.Equals(strCrewGroupCode, strOriCrewGroupCode)))
                        {
                            //No action, Do...nothing
                        }
                        else
                        {
                            // A false result ends the loop without a prompt of its own at this
                            // point.
                            bStatus = SaveTransferredInfo(strEmpNo, strDate, hidYear.Value.Trim(), strRigCode, strShiftCode, strCrewGroupCode, strTransferedActualStatus, strTransferredDetailStatus, strTransferredIsOtUt, txtTrfRemark.Text.Trim(), strTransferApprover1, strTransferApprover2, strTransferApprover3);

                            if (!bStatus)
                            {
                                break;
                            }
                        }

                        // Submission rows are queued only when the button text equals "Submit",
                        // compared case-sensitively. Any other button text queues nothing in
                        // dtEmailInfoForRef2 or dtTransferEmailInfo for this row.
                        if (bStatus)
                        {
                            if (btnSubmit.Text.Equals("Submit"))
                            {
                                DataRow dRow = dtEmailInfoForRef2.NewRow();
                                dRow["EMP_NO"] = strEmpNo.Trim();
                                dRow["EMP_NAME"] = lblEmpName.Text.Trim();
                                dRow["DATE"] = strDate.Trim();
                                dRow["DETAILS_STATUS"] = DetailStatusDesc(strDetailsStatus);

                                // REF_EMP_NO and REF2_EMP_NO carry both replacement directions.
                                // The replacement block below uses REF_EMP_NO to find the crew
                                // member standing in for this row.
                                dRow["REF_EMP_NO"] = strReplaceEmpNo.Trim();
                                dRow["REF2_EMP_NO"] = hidRefEmp.Value.Trim();
                                dRow["APPROVER_1"] = hidApprover1.Value.Trim();
                                dRow["APPROVER_2"] = hidApprover2.Value.Trim();
                                dRow["APPROVER_3"] = hidApprover3.Value.Trim();
                                dRow["RIG_CODE"] = hidOriRigCode.Value.Trim();

                                dtEmailInfoForRef2.Rows.Add(dRow);

                                // This is the same test as the GetApprovers call above. A transfer
                                // notification is therefore queued exactly when transfer approvers
                                // were looked up for this row, and its rig follows the same rule.
                                if (!(hidIsOriginalInfo.Value.Equals("1") && bStatus) || 
                                    (hidIsOriginalInfo.Value.Equals("1")
                                    && strRigCode.Equals(strOriRigCode) && strShiftCode.Equals(strOriShiftCode)
                                    && strCrewGroupCode.Equals(strOriCrewGroupCode)
                                    && (!(!string.IsNullOrEmpty(hidTrfRigCode.Value.Trim()) && !string.IsNullOrEmpty(hidTrfShiftCode.Value.Trim()))
                                        || string.IsNullOrEmpty(hidTrfCrewGroupCode.Value.Trim()))))
                                {
                                    //No action, Do...nothing
                                }
                                else
                                {
                                    DataRow dRowTransfer = dtTransferEmailInfo.NewRow();
                                    dRowTransfer["EMP_NO"] = strEmpNo.Trim();
                                    dRowTransfer["EMP_NAME"] = lblEmpName.Text.Trim();
                                    dRowTransfer["DATE"] = strDate.Trim();
                                    // Transfer rows carry the Transfer detail status description
                                    // and empty replacement numbers, and are addressed to the
                                    // approvers just found by GetApprovers.
                                    dRowTransfer["DETAILS_STATUS"] = DetailStatusDesc(Core.BasePage.DetailStatusCode.Transfer);

                                    dRowTransfer["REF_EMP_NO"] = "";
                                    dRowTransfer["REF2_EMP_NO"] = "";
                                    dRowTransfer["APPROVER_1"] = strTransferApprover1;
                                    dRowTransfer["APPROVER_2"] = strTransferApprover2;
                                    dRowTransfer["APPROVER_3"] = strTransferApprover3;
                                    dRowTransfer["RIG_CODE"] = (!strRigCode.Equals(strOriRigCode) || string.IsNullOrEmpty(hidTrfRigCode.Value.Trim()) ? strRigCode : hidTrfRigCode.Value.Trim());

                                    dtTransferEmailInfo.Rows.Add(dRowTransfer);
                                }
                            }
                        }

                        // Catches a failed Save or a failed SaveTransferredInfo, both of which
                        // leave bStatus false.
                        if (!bStatus)
                        {
                            break;
                        }
                    }
                }
            }

            // The connection used by the save loop is closed and a new one opened before any email
            // work. Every email helper below receives DbConn by reference.
            base.CloseDB();
            base.OpenDB();

            //Begin send email
            if (bStatus)
            {
                // Distinct on an anonymous type compares all listed properties by value. Rows
                // collapse into one group per employee, name, rig and approver trio, and DATE is
                // left out so one message can cover several days. LINQToDataTable turns the groups
                // back into a DataTable for the loop.
                var distinctRows = dtEmailInfo.Rows.Cast<DataRow>().Select(dRow => new { EMP_NO = dRow["EMP_NO"], EMP_NAME = dRow["EMP_NAME"], RIG_CODE = dRow["RIG_CODE"], APPROVER_1 = dRow["APPROVER_1"], APPROVER_2 = dRow["APPROVER_2"], APPROVER_3 = dRow["APPROVER_3"] }).Distinct();
                DataTable dtEmployeeEmail = new DataTable();
                ECrewUtil.LINQToDataTable(distinctRows, ref dtEmployeeEmail);
                if (dtEmployeeEmail != null && dtEmployeeEmail.Rows.Count > 0)
                { 
                    foreach(DataRow dRow in dtEmployeeEmail.Rows)
                    {
                        string strRigCode = dRow["RIG_CODE"].ToString().Trim();
                        string strEmpNo = dRow["EMP_NO"].ToString().Trim();
                        string strEmpName = dRow["EMP_NAME"].ToString().Trim();
                        string strApprover1 = dRow["APPROVER_1"].ToString().Trim();
                        string strApprover2 = dRow["APPROVER_2"].ToString().Trim();
                        string strApprover3 = dRow["APPROVER_3"].ToString().Trim();

                        string strAdd2 = "";
                
                        string strDate = "";
                        // Collects the dates of every queued row in this group as yyyy-MM-dd
                        // strings, separated by commas. A date that DateTime.Parse cannot read is
                        // swallowed and contributes an empty entry, so the list may contain blanks
                        // such as ",d2".
                        foreach (DataRow drEmail in dtEmailInfo.Rows)
                        {                            
                            if (!drEmail["EMP_NO"].ToString().Trim().Equals(strEmpNo) || !drEmail["APPROVER_1"].ToString().Trim().Equals(strApprover1) || 
                                !drEmail["APPROVER_2"].ToString().Trim().Equals(strApprover2) || !drEmail["APPROVER_3"].ToString().Trim().Equals(strApprover3) || !drEmail["RIG_CODE"].ToString().Trim().Equals(strRigCode))
                            {
                                continue;
                            }

                            strDate = "";
                            try
                            {
                                strDate = ((DateTime.Parse(drEmail["DATE"].ToString()).ToString("yyyy-MM-dd")));
                            }
                            catch
                            {
                            }
                            strAdd2 += strDate + ",";
                        }
                        
                        
                        if (!string.IsNullOrEmpty(strAdd2.Trim()))
                        {
                            // Drops the trailing comma, so three matching rows building
                            // "d1,d2,d3," leave "d1,d2,d3". If every date failed to parse, a lone
                            // "," becomes an empty string.
                            strAdd2 = strAdd2.Substring(0, strAdd2.Length - 1);
                        }


                        string strApprover2List = "";
                        // Approver 2 is expanded into a list for the rig as of the session's
                        // system date. A failure prompts the adapter's message, ends this loop
                        // with bStatus false and skips all remaining email blocks. Messages
                        // already queued are still logged at the end.
                        bStatus = adpCrewShfLinkage.GetApprover2List(ref DbConn, ref strApprover2List, strApprover2, strRigCode, ECrewSession.SystemDate);
                        if (!bStatus)
                        {
                            MsgBox.ErrPrompt(this, adpCrewShfLinkage.ErrMsg);
                            break;
                        }
                        
                        string strErrMsgTemp = "";
                        // Uses the rig's display text from ddlAllRigs when the code is listed
                        // there, and the bare code otherwise.
                        string strRigCodeDesc = ddlAllRigs.Items.FindByValue(strRigCode) == null ? strRigCode : ddlAllRigs.Items.FindByValue(strRigCode).Text.Trim();

                        // Recipients are approver 1, approver 3 and the expanded approver 2 list,
                        // joined by commas. An empty approver leaves an empty slot, as in
                        // ",A3,L1". These three blocks pass 2 as the numeric argument, while the
                        // submission, replacement and transfer blocks pass 1. An error is recorded
                        // and sending continues with the next group.
                        if (!ECrewUtil.SendEmail(ref DbConn, ref lstParameter, ref strErrMsgTemp, strApprover1 + "," + strApprover3 + "," + strApprover2List, "", strEmpName, strEmpNo, LoginSession.EmpNo.Trim(), 2, strAdd2, strRigCodeDesc))
                        {
                            // String.Contains returns true for an empty string, so an empty
                            // strErrMsgTemp is never appended.
                            if (!strErrMsg.ToString().Trim().Contains(strErrMsgTemp.Trim()))
                            {
                                strErrMsg.Append(strErrMsgTemp + " \n ");
                            }
                        }
                    }
                }
            }

            if (bStatus)
            {
                // Same grouping and sending as the block above, applied to the approvers of crew
                // members already recorded as replacements. It runs only if the previous block
                // left bStatus true.
                var distinctRows = dtEmailInfoForRef.Rows.Cast<DataRow>().Select(dRow => new { EMP_NO = dRow["EMP_NO"], EMP_NAME = dRow["EMP_NAME"], RIG_CODE = dRow["RIG_CODE"], APPROVER_1 = dRow["APPROVER_1"], APPROVER_2 = dRow["APPROVER_2"], APPROVER_3 = dRow["APPROVER_3"] }).Distinct();

                DataTable dtEmployeeEmail = new DataTable();
                ECrewUtil.LINQToDataTable(distinctRows, ref dtEmployeeEmail);
                if (dtEmployeeEmail != null && dtEmployeeEmail.Rows.Count > 0)
                {
                    foreach (DataRow dRow in dtEmployeeEmail.Rows)
                    {
                        string strRigCode = dRow["RIG_CODE"].ToString().Trim();
                        string strEmpNo = dRow["EMP_NO"].ToString().Trim();
                        string strEmpName = dRow["EMP_NAME"].ToString().Trim();
                        string strApprover1 = dRow["APPROVER_1"].ToString().Trim();
                        string strApprover2 = dRow["APPROVER_2"].ToString().Trim();
                        string strApprover3 = dRow["APPROVER_3"].ToString().Trim();

                        string strAdd2 = "";

                        string strDate = "";
                        foreach (DataRow drEmail in dtEmailInfoForRef.Rows)
                        {
                            if (!drEmail["EMP_NO"].ToString().Trim().Equals(strEmpNo) || !drEmail["APPROVER_1"].ToString().Trim().Equals(strApprover1) || 
                                !drEmail["APPROVER_2"].ToString().Trim().Equals(strApprover2) || !drEmail["APPROVER_3"].ToString().Trim().Equals(strApprover3)
                                || !drEmail["RIG_CODE"].ToString().Trim().Equals(strRigCode))
                            {
                                continue;
                            }

                            strDate = "";
                            try
                            {
                                strDate = ((DateTime.Parse(drEmail["DATE"].ToString()).ToString("yyyy-MM-dd")));
                            }
                            catch
                            {
                            }
                            strAdd2 += strDate + ",";
                        }


                        if (!string.IsNullOrEmpty(strAdd2.Trim()))
                        {
                            strAdd2 = strAdd2.Substring(0, strAdd2.Length - 1);
                        }

                        string strApprover2List = "";
                        // A failure here also stops the transfer-approver block and every later
                        // block, because they all test bStatus.
                        bStatus = adpCrewShfLinkage.GetApprover2List(ref DbConn, ref strApprover2List, strApprover2, strRigCode, ECrewSession.SystemDate);
                        if (!bStatus)
                        {
                            MsgBox.ErrPrompt(this, adpCrewShfLinkage.ErrMsg);
                            break;
                        }

                        string strErrMsgTemp = "";
                        string strRigCodeDesc = ddlAllRigs.Items.FindByValue(strRigCode) == null ? strRigCode : ddlAllRigs.Items.FindByValue(strRigCode).Text.Trim();

                        if (!ECrewUtil.SendEmail(ref DbConn, ref lstParameter, ref strErrMsgTemp, strApprover1 + "," + strApprover3 + "," + strApprover2List, "", strEmpName, strEmpNo, LoginSession.EmpNo.Trim(), 2, strAdd2, strRigCodeDesc))
                        {
                            if (!strErrMsg.ToString().Trim().Contains(strErrMsgTemp.Trim()))
                            {
                                strErrMsg.Append(strErrMsgTemp + " \n ");
                            }
                        }
                    }
                }
            }

            if (bStatus)
            {
                // Notifies the transfer approvers stored with approved rows. Grouping uses the
                // transferred rig held in RIG_CODE, so an employee transferred to two rigs gets
                // separate messages.
                var distinctRows = dtEmailInfoForTransfer.Rows.Cast<DataRow>().Select(dRow => new { EMP_NO = dRow["EMP_NO"], EMP_NAME = dRow["EMP_NAME"], RIG_CODE = dRow["RIG_CODE"], APPROVER_1 = dRow["APPROVER_1"], APPROVER_2 = dRow["APPROVER_2"], APPROVER_3 = dRow["APPROVER_3"] }).Distinct();

                DataTable dtEmployeeEmail = new DataTable();
                ECrewUtil.LINQToDataTable(distinctRows, ref dtEmployeeEmail);
                if (dtEmployeeEmail != null && dtEmployeeEmail.Rows.Count > 0)
                {
                    foreach (DataRow dRow in dtEmployeeEmail.Rows)
                    {
                        string strRigCode = dRow["RIG_CODE"].ToString().Trim();
                        string strEmpNo = dRow["EMP_NO"].ToString().Trim();
                        string strEmpName = dRow["EMP_NAME"].ToString().Trim();
                        string strApprover1 = dRow["APPROVER_1"].ToString().Trim();
                        string strApprover2 = dRow["APPROVER_2"].ToString().Trim();
                        string strApprover3 = dRow["APPROVER_3"].ToString().Trim();

                        string strAdd2 = "";

                        string strDate = "";
                        foreach (DataRow drEmail in dtEmailInfoForTransfer.Rows)
                        {
                            if (!drEmail["EMP_NO"].ToString().Trim().Equals(strEmpNo) || !drEmail["APPROVER_1"].ToString().Trim().Equals(strApprover1) || 
                                !drEmail["APPROVER_2"].ToString().Trim().Equals(strApprover2) || !drEmail["APPROVER_3"].ToString().Trim().Equals(strApprover3)
                                || !drEmail["RIG_CODE"].ToString().Trim().Equals(strRigCode))
                            {
                                continue;
                            }

                            strDate = "";
                            try
                            {
                                strDate = ((DateTime.Parse(drEmail["DATE"].ToString()).ToString("yyyy-MM-dd")));
                            }
                            catch
                            {
                            }
                            strAdd2 += strDate + ",";
                        }


                        if (!string.IsNullOrEmpty(strAdd2.Trim()))
                        {
                            strAdd2 = strAdd2.Substring(0, strAdd2.Length - 1);
                        }

                        string strApprover2List = "";
                        // Same approver 2 expansion as above, here keyed to the transferred rig.
                        bStatus = adpCrewShfLinkage.GetApprover2List(ref DbConn, ref strApprover2List, strApprover2, strRigCode, ECrewSession.SystemDate);
                        if (!bStatus)
                        {
                            MsgBox.ErrPrompt(this, adpCrewShfLinkage.ErrMsg);
                            break;
                        }

                        string strErrMsgTemp = "";

                        string strRigCodeDesc = ddlAllRigs.Items.FindByValue(strRigCode) == null ? strRigCode : ddlAllRigs.Items.FindByValue(strRigCode).Text.Trim();

                        // The recipient string and the numeric argument match the two preceding
                        // blocks.
                        if (!ECrewUtil.SendEmail(ref DbConn, ref lstParameter, ref strErrMsgTemp, strApprover1 + "," + strApprover3 + "," + strApprover2List, "", strEmpName, strEmpNo, LoginSession.EmpNo.Trim(), 2, strAdd2, strRigCodeDesc))
                        {
                            if (!strErrMsg.ToString().Trim().Contains(strErrMsgTemp.Trim()))
                            {
                                strErrMsg.Append(strErrMsgTemp + " \n ");
                            }
                        }
                    }
                }
            }
            //End

            //Begin send email for submitted records
            if (bStatus && dtEmailInfoForRef2.Rows.Count > 0)
            {
                // Submitted rows are grouped by employee, approvers and the row's loaded rig. The
                // email goes only to the expanded approver 2 list.
                var distinctRows = dtEmailInfoForRef2.Rows.Cast<DataRow>().Select(dRow => new { EMP_NO = dRow["EMP_NO"], EMP_NAME = dRow["EMP_NAME"], APPROVER_1 = dRow["APPROVER_1"], APPROVER_2 = dRow["APPROVER_2"], APPROVER_3 = dRow["APPROVER_3"], RIG_CODE = dRow["RIG_CODE"] }).Distinct();
                DataTable dtEmployeeEmail = new DataTable();
                ECrewUtil.LINQToDataTable(distinctRows, ref dtEmployeeEmail);
                if (dtEmployeeEmail != null && dtEmployeeEmail.Rows.Count > 0)
                {
                    foreach (DataRow dRow in dtEmployeeEmail.Rows)
                    {
                        string strEmpNo = dRow["EMP_NO"].ToString().Trim();
                        string strApprover1 = dRow["APPROVER_1"].ToString().Trim();
                        string strApprover2 = dRow["APPROVER_2"].ToString().Trim();
                        string strApprover3 = dRow["APPROVER_3"].ToString().Trim();
                        string strRigCode = dRow["RIG_CODE"].ToString().Trim();

                        string strErrMsgTemp = "";
                        string strApprover2List = "";

                        string strAddTemp2 = "";
                        string strDateTemp = "";
                        foreach (DataRow drEmail in dtEmailInfoForRef2.Rows)
                        {
                            if (!drEmail["EMP_NO"].ToString().Trim().Equals(strEmpNo) || !drEmail["APPROVER_1"].ToString().Trim().Equals(strApprover1) || 
                                !drEmail["APPROVER_2"].ToString().Trim().Equals(strApprover2) || !drEmail["APPROVER_3"].ToString().Trim().Equals(strApprover3) || !drEmail["RIG_CODE"].ToString().Trim().Equals(strRigCode))
                            {
                                continue;
                            }

                            strDateTemp = "";
                            try
                            {
                                strDateTemp = ((DateTime.Parse(drEmail["DATE"].ToString()).ToString("yyyy-MM-dd")));
                            }
                            catch
                            {
                            }
                            strAddTemp2 += strDateTemp + ",";
                        }


                        if (!string.IsNullOrEmpty(strAddTemp2.Trim()))
                        {
                            strAddTemp2 = strAddTemp2.Substring(0, strAddTemp2.Length - 1);
                        }

                        // strApprover2List is declared per group, so each group starts with an
                        // empty list before the adapter fills it.
                        bStatus = adpCrewShfLinkage.GetApprover2List(ref DbConn, ref strApprover2List, strApprover2, strRigCode, ECrewSession.SystemDate);
                        if (!bStatus)
                        {
                            MsgBox.ErrPrompt(this, adpCrewShfLinkage.ErrMsg);
                            break;
                        }
                        
                        // Groups whose approver 2 list comes back empty send nothing and record no
                        // error.
                        if (!string.IsNullOrEmpty(strApprover2List.Trim()))
                        {
                            string strRigCodeDesc = ddlAllRigs.Items.FindByValue(strRigCode.Trim()) == null ? strRigCode : ddlAllRigs.Items.FindByValue(strRigCode.Trim()).Text.Trim();

                            if (!ECrewUtil.SendEmail(ref DbConn, ref lstParameter, ref strErrMsgTemp, strApprover2List, "", dRow["EMP_NAME"].ToString().Trim(), strEmpNo, LoginSession.EmpNo.Trim(), 1, strAddTemp2, strRigCodeDesc))
                            {
                                if (!strErrMsg.ToString().Trim().Contains(strErrMsgTemp.Trim()))
                                {
                                    strErrMsg.Append(strErrMsgTemp + " \n ");
                                }
                            }
                        }
                    }
                }

                //Send email to the replacement crew's approvers
                var distinctRowss = dtEmailInfoForRef2.Rows.Cast<DataRow>().Select(dRow => new { EMP_NO = dRow["EMP_NO"], EMP_NAME = dRow["EMP_NAME"], REF_EMP_NO = dRow["REF_EMP_NO"], REF2_EMP_NO = dRow["REF2_EMP_NO"], APPROVER_1 = dRow["APPROVER_1"], APPROVER_2 = dRow["APPROVER_2"], APPROVER_3 = dRow["APPROVER_3"], RIG_CODE = dRow["RIG_CODE"] }).Distinct();
                // This second pass over dtEmailInfoForRef2 also keys on REF_EMP_NO and
                // REF2_EMP_NO. One employee with different replacements therefore produces
                // separate groups.
                DataTable dtTempEmailInfo = new DataTable();
                ECrewUtil.LINQToDataTable(distinctRowss, ref dtTempEmailInfo);
                if (dtTempEmailInfo != null && dtTempEmailInfo.Rows.Count > 0)
                {
                    foreach (DataRow dRow in dtTempEmailInfo.Rows)
                    {
                        string strEmpNo = dRow["EMP_NO"].ToString().Trim();
                        string strRefEmpNo = dRow["REF_EMP_NO"].ToString().Trim();
                        string strRef2EmpNo = dRow["REF2_EMP_NO"].ToString().Trim();
                        string strApprover1 = dRow["APPROVER_1"].ToString().Trim();
                        string strApprover2 = dRow["APPROVER_2"].ToString().Trim();
                        string strApprover3 = dRow["APPROVER_3"].ToString().Trim();
                        string strRigCode = dRow["RIG_CODE"].ToString().Trim();

                        string strErrMsgTemp = "";

                        // Only groups with a replacement employee are handled. The replacement's
                        // calendar is read across the page's original start and end dates, with
                        // this employee as RepForEmpNo.
                        if (bStatus && !string.IsNullOrEmpty(strRefEmpNo.Trim()))
                        {
                            string strTable = "dtRefEmpApprover";

                            CrewEmpCalendarAdapter.Parameter pParameter = new CrewEmpCalendarAdapter.Parameter();
                            pParameter.Field = CrewEmpCalendarAdapter.Field.DefaultWithEmpName;
                            pParameter.Query.EmpNo = strRefEmpNo.Trim();
                            pParameter.Query.FromDate = hidOriStartDate.Value.Trim();
                            pParameter.Query.ToDate = hidOriEndDate.Value.Trim();
                            pParameter.Query.RepForEmpNo = strEmpNo.Trim();

                            // Unlike the lookup inside the row loop, a failure here is fatal. It
                            // prompts, leaves bStatus false and stops, which also skips the
                            // transfer block.
                            bStatus = adpCrewEmpCld.Open(ref DbConn, strTable, pParameter);
                            if (!bStatus)
                            {
                                MsgBox.ErrPrompt(this, ("Failed to get approver's info for " + strRefEmpNo));
                                break;
                            }

                            if (bStatus && DbConn.dbDataSet.Tables[strTable] != null && DbConn.dbDataSet.Tables[strTable].Rows.Count > 0)
                            { 
                                // The replacement's entries are grouped, and each group collects
                                // the dates of every entry with the same approver 1, regardless of
                                // rig or other approvers. A replacement seen on two rigs under one
                                // approver 1 therefore gets the dates of both rigs in each of the
                                // two messages.
                                var distinctRowsTemp = DbConn.dbDataSet.Tables[strTable].Rows.Cast<DataRow>().Select(dRowTemp => new { EMP_NO = dRowTemp["EMP_NO"], EMP_NAME = dRowTemp["EMP_NAME"], APPROVER_1 = dRowTemp["APPROVER_1"], APPROVER_2 = dRowTemp["APPROVER_2"], APPROVER_3 = dRowTemp["APPROVER_3"], RIG_CODE = dRowTemp["RIG_CODE"] }).Distinct();
                                DataTable dtEmployeeEmailTemp = new DataTable();
                                ECrewUtil.LINQToDataTable(distinctRowsTemp, ref dtEmployeeEmailTemp);
                                
                                foreach (DataRow dRowTemp in dtEmployeeEmailTemp.Rows)
                                {
                                    // strApprover1 and strRigCode from the outer group are
                                    // overwritten here with the replacement entry's values for the
                                    // rest of this iteration.
                                    strApprover1 = dRowTemp["APPROVER_1"].ToString().Trim();
                                    strRigCode = dRowTemp["RIG_CODE"].ToString().Trim();

                                    string strAddTemp2 = "";
                                    string strDateTemp = "";
                                    for (int j = 0; j < DbConn.dbDataSet.Tables[strTable].Rows.Count; j++)
                                    {
                                        if (!DbConn.dbDataSet.Tables[strTable].Rows[j]["APPROVER_1"].ToString().Trim().Equals(strApprover1))
                                        {
                                            continue;
                                        }
                                        
                                        strDateTemp = "";
                                        try
                                        {
                                            strDateTemp = ((DateTime.Parse(DbConn.dbDataSet.Tables[strTable].Rows[j]["DATE"].ToString()).ToString("yyyy-MM-dd")));
                                        }
                                        catch
                                        {
                                        }
                                        strAddTemp2 += strDateTemp + ",";
                                    }

                                    // Same trailing-comma removal as in the earlier blocks.
                                    if (!string.IsNullOrEmpty(strAddTemp2.Trim()))
                                    {
                                        strAddTemp2 = strAddTemp2.Substring(0, strAddTemp2.Length - 1);
                                    }


                                    strErrMsgTemp = "";
                                    string strRigCodeDesc = ddlAllRigs.Items.FindByValue(strRigCode.Trim()) == null ? strRigCode : ddlAllRigs.Items.FindByValue(strRigCode.Trim()).Text.Trim();

                                    // Mail goes to the replacement's approver 1 only, and names
                                    // the replacement employee rather than the submitted one.
                                    if (!ECrewUtil.SendEmail(ref DbConn, ref lstParameter, ref strErrMsgTemp, strApprover1, "", dRowTemp["EMP_NAME"].ToString().Trim(), dRowTemp["EMP_NO"].ToString().Trim(), LoginSession.EmpNo.Trim(), 1, strAddTemp2, strRigCodeDesc))
                                    {
                                        if (!strErrMsg.ToString().Trim().Contains(strErrMsgTemp.Trim()))
                                        {
                                            strErrMsg.Append(strErrMsgTemp + " \n ");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            //End

            //Begin send email for transfer
            if (bStatus && dtTransferEmailInfo.Rows.Count > 0)
            {
                // Sends the newly looked-up transfer approvers their notice. Grouping uses the rig
                // chosen when the row was queued.
                var distinctRows = dtTransferEmailInfo.Rows.Cast<DataRow>().Select(dRow => new { EMP_NO = dRow["EMP_NO"], EMP_NAME = dRow["EMP_NAME"], APPROVER_1 = dRow["APPROVER_1"], APPROVER_2 = dRow["APPROVER_2"], APPROVER_3 = dRow["APPROVER_3"], RIG_CODE = dRow["RIG_CODE"] }).Distinct();
                DataTable dtEmployeeEmail = new DataTable();
                ECrewUtil.LINQToDataTable(distinctRows, ref dtEmployeeEmail);
                if (dtEmployeeEmail != null && dtEmployeeEmail.Rows.Count > 0)
                {
                    foreach (DataRow dRow in dtEmployeeEmail.Rows)
                    {
                        string strEmpNo = dRow["EMP_NO"].ToString().Trim();
                        string strApprover1 = dRow["APPROVER_1"].ToString().Trim();
                        string strApprover2 = dRow["APPROVER_2"].ToString().Trim();
                        string strApprover3 = dRow["APPROVER_3"].ToString().Trim();
                        string strRigCode = dRow["RIG_CODE"].ToString().Trim();

                        string strErrMsgTemp = "";

                        string strAddTemp2 = "";
                        string strDateTemp = "";
                        // Collects dates only from transfer rows that match the group on employee,
                        // all three approvers and rig.
                        foreach (DataRow drEmail in dtTransferEmailInfo.Rows)
                        {
                            if (!drEmail["EMP_NO"].ToString().Trim().Equals(strEmpNo) || !drEmail["APPROVER_1"].ToString().Trim().Equals(strApprover1) ||
                                !drEmail["APPROVER_2"].ToString().Trim().Equals(strApprover2) || !drEmail["APPROVER_3"].ToString().Trim().Equals(strApprover3)
                                || !drEmail["RIG_CODE"].ToString().Trim().Equals(strRigCode))
                            {
                                continue;
                            }

                            strDateTemp = "";
                            try
                            {
                                strDateTemp = ((DateTime.Parse(drEmail["DATE"].ToString()).ToString("yyyy-MM-dd")));
                            }
                            catch
                            {
                            }
                            strAddTemp2 += strDateTemp + ",";
                        }


                        if (!string.IsNullOrEmpty(strAddTemp2.Trim()))
                        {
                            strAddTemp2 = strAddTemp2.Substring(0, strAddTemp2.Length - 1);
                        }

                        string strRigCodeDesc = ddlAllRigs.Items.FindByValue(strRigCode.Trim()) == null ? strRigCode : ddlAllRigs.Items.FindByValue(strRigCode.Trim()).Text.Trim();

                        // Only approver 1 is addressed here; approvers 2 and 3 take part in
                        // grouping but receive nothing.
                        if (!ECrewUtil.SendEmail(ref DbConn, ref lstParameter, ref strErrMsgTemp, strApprover1, "", dRow["EMP_NAME"].ToString().Trim(), dRow["EMP_NO"].ToString().Trim(), LoginSession.EmpNo.Trim(), 1, strAddTemp2, strRigCodeDesc))
                        {
                            if (!strErrMsg.ToString().Trim().Contains(strErrMsgTemp.Trim()))
                            {
                                strErrMsg.Append(strErrMsgTemp + " \n ");
                            }
                        }
                    }
                }
            }
            //End

            //Send all queued emails
            if (lstParameter.Count > 0)
            {
                string strErrMsgTemp = "";
                // Runs whatever bStatus holds, so messages queued before a failing step are still
                // passed to SendEmailLog. Log errors are deduplicated like the others.
                foreach (Dictionary<string, object> pParameter in lstParameter)
                {
                    if (!ECrewUtil.SendEmailLog(ref DbConn, pParameter, ref strErrMsgTemp))
                    {
                        if (!strErrMsg.ToString().Trim().Contains(strErrMsgTemp.Trim()))
                        {
                            strErrMsg.Append(strErrMsgTemp + " \n ");
                        }
                    }
                }
            }

            // The email connection is closed and another opened for the rebind that follows.
            base.CloseDB();
            base.OpenDB();

            if (bStatus)
            {
                // The grid is reloaded only after full success. The success prompt appears only
                // when no error text was gathered, so partial email failures replace it with the
                // error list.
                BindData(false, false);

                if (string.IsNullOrEmpty(strErrMsg.ToString().Trim()))
                {
                    MsgBox.MsgPrompt(this, "Successfully updated.");
                }
            }

            // Errors are shown whether or not bStatus is true. A failed save therefore still
            // reports any approver or email messages gathered before the failure.
            if (!string.IsNullOrEmpty(strErrMsg.ToString().Trim()))
            {
                MsgBox.ErrPrompt(this, strErrMsg.ToString().Trim());
            }
            
            // Closes the connection opened for the rebind.
            base.CloseDB();
        }

    }
}
