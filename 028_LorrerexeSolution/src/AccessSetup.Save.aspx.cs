/*
 * Saves every row of the access-setup grid when the save button is clicked. It first writes one
 * MAILLOG audit row, then picks one of two paths per row based on hdCategory and a module token.
 * In own-approval mode each row becomes a solution code profile, plus some EMPLOYEE fields and
 * training query-code settings. Otherwise the row writes straight into EMPLOYEE, SETUP, E_SETUP0
 * and, for a chosen leave code, a CODE 'LVS' row. After the loop, module-wide SQL copies the saved
 * supervisors onto pending training or job records, and secondary training mail goes into EMPMISC.
 * All statements share the one DbConn opened at the start, and nearly every failure shows a
 * message, closes it and stops the remaining rows.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Infragistics.WebUI.UltraWebGrid;

using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution
{
    public partial class AccessSetup : Lorrerex.eSolution.Core.BasePage
    {
        /// <summary>
        /// Handles the save button. The one return that does not close the connection is the
        /// SaveAudit failure, which only sets ErrMsg. Every other failure prompts the user, calls
        /// CloseDB and returns. The grid is rebound only when the whole method reaches its end.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Opens the shared DbConn that every query below uses. Its dbDataSet also holds the
            // named tables ("CheckByMapCode", "dtEmployee", "EMPMISC") that later steps read back.
            OpenDB();
            try
            {
                string strQuery = string.Empty;
                // The selected leave code decides the non-own-approval path. When it is empty, the
                // supervisor and approver boxes go into EMPLOYEE columns. When it is set, those
                // same boxes go into a CODE row with CATEGORY 'LVS' for that leave code instead.
                string sLv = ddlLeaveCode.SelectedValue.Trim();
                // Collects this row's new values for SaveAudit, which receives them together with
                // the employee row read before the update. It is created once, so fields set for
                // one row stay set for later rows unless a later row overwrites them.
                EmpItem emp = new EmpItem();
                bool bSucc = false;
                // Chooses between the two per-row paths in the loop and also gates the eJob
                // post-processing after it.
                bool bOwnApproval = false;

                // Kept in the page field sCategory so the loop and the post-loop steps compare
                // against the same module name.
                sCategory = hdCategory.Value;
                // Only this first test guards against an empty category. Each module reads its own
                // token: the training and job modules use "SupSetup", while appraisal and
                // recruitment use "OwnApproval". Own approval is on only when the token value is
                // exactly "1".
                if (!string.IsNullOrEmpty(sCategory) && sCategory.Equals(TrainingModuleName, StringComparison.CurrentCultureIgnoreCase))
                {
                    if (eTrainingUtil.GetTokenValue("SupSetup") == "1")
                    {
                        bOwnApproval = true;
                    }
                }
                else if (sCategory.Equals("eAppraisal", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Appraisal is matched case-insensitively, so "EAPPRAISAL" selects this branch
                    // as well.
                    if (eAppraisalUtil.GetTokenValue("OwnApproval") == "1")
                    {
                        bOwnApproval = true;
                    }
                }
                else if (sCategory.Equals("eRecruit", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (eRecruitUtil.GetTokenValue("OwnApproval") == "1")
                    {
                        bOwnApproval = true;
                    }
                }
                else if (sCategory.Equals("eJob", StringComparison.CurrentCultureIgnoreCase))
                {
                    // The job module shares the token name "SupSetup" with training, but reads it
                    // through eJobUtil.
                    if (eJobUtil.GetTokenValue("SupSetup") == "1")
                    {
                        bOwnApproval = true;
                    }
                }

                //Log Audit
                strQuery = "insert into MAILLOG (CATEGORY,CTYPE,THEDATE,THETIME,USER_ID,LEAVE_CODE,PERIOD,START_DATE,ID,FROM_ADDR,TO_ADDR,CC_ADDR,THEACTION,TRANS,_CANCEL,ERRORMSG,IP) " +
                    "values ('" + sCategory.Replace("'", "''") + "','Audit','" + DateTime.Now.ToString("yyyy-MM-dd") + "','" + DateTime.Now.ToShortTimeString() + "','" + WebUtil.LoginSession.EmpNo + "','" + ddlLeaveCode.SelectedValue.Trim().Replace("'", "''") +
                    "','',null,null,'" + ddlDept.SelectedValue.Trim().Replace("'", "''") + "','','','Access Setup ','Save Setting','',null,'" + Request.ServerVariables["REMOTE_ADDR"] + "')";
                // Records the save action itself, with the category, the user's employee number,
                // the selected leave code in LEAVE_CODE, the department in ID and the client IP.
                // ERRORMSG is null here. The per-row audits further down put the executed
                // statement text in that column instead. Text values have single quotes doubled so
                // they fit inside the SQL literals.
                bSucc = DbConn.ExecuteNonQuery(strQuery, false);
                if (!bSucc)
                {
                    // On failure the statement text follows the database message, so the rejected
                    // SQL can be read from the prompt.
                    WebUtil.MsgBox.MsgPrompt(this, DbConn.ErrMsg + "\\n" + strQuery);
                    CloseDB();
                    return;
                }


                // Walks every grid row from 0 to Count-1. An empty grid skips the loop, so only
                // the opening audit and the post-loop module steps run.
                for (int i = 0; i <= DataGrid1.Items.Count - 1; i++)
                {
                    //DataGrid Code
                    if (bOwnApproval)
                    {
                        #region Working on Code
                        // A hidden cell marks whether a code profile already exists. "1" leads to
                        // an update, and any other value leads to an insert further down.
                        string dataType = DataGrid1.Items[i].Cells[_iDataType].Text;

                        /* ~~~~~~~~ SOLUTION_CODE  ~~~~~~~~~ */
                        string sEmpNo = DataGrid1.Items[i].Cells[_iEmp_No].Text.Trim();

                        // Builds the code profile for this employee. Category and Code come from
                        // SolutionCategoryCode and SolutionCode, CategoryCode is the module name
                        // from the hidden field, and Description carries the employee number.
                        CodeItem cItem = new CodeItem();
                        cItem.Category = SolutionCategoryCode;
                        cItem.Code = SolutionCode;
                        cItem.CategoryCode = hdCategory.Value;
                        cItem.Description = sEmpNo;
                        // Each supervisor box is trimmed and has its quotes doubled. A missing box
                        // makes the TextBox cast null and its Text access throws, which ends the
                        // whole save through the catch at the bottom.
                        cItem.Sup = ((TextBox)DataGrid1.Items[i].Cells[_iSup].FindControl("txtSup")).Text.Trim().Replace("'", "''");
                        cItem.Sup2 = ((TextBox)DataGrid1.Items[i].Cells[_iSup2].FindControl("txtSup2")).Text.Trim().Replace("'", "''");
                        cItem.Sup3 = ((TextBox)DataGrid1.Items[i].Cells[_iSup3].FindControl("txtSup3")).Text.Trim().Replace("'", "''");
                        cItem.Sup4 = ((TextBox)DataGrid1.Items[i].Cells[_iSup4].FindControl("txtSup4")).Text.Trim().Replace("'", "''");
                        cItem.Sup5 = ((TextBox)DataGrid1.Items[i].Cells[_iSup5].FindControl("txtSup5")).Text.Trim().Replace("'", "''");
                        cItem.Sup6 = ((TextBox)DataGrid1.Items[i].Cells[_iSup6].FindControl("txtSup6")).Text.Trim().Replace("'", "''");
                        cItem.S_Sup1 = ((TextBox)DataGrid1.Items[i].Cells[_iS_Sup1].FindControl("txtS_Sup1")).Text.Trim().Replace("'", "''");
                        cItem.S_Sup2 = ((TextBox)DataGrid1.Items[i].Cells[_iS_Sup2].FindControl("txtS_Sup2")).Text.Trim().Replace("'", "''");
                        // The check boxes use 'as' and are looked up twice, so a missing control
                        // yields 0 instead of an exception. Checked gives 1 and unchecked gives 0.
                        cItem.PH = (DataGrid1.Items[i].Cells[_iPH].FindControl("chkPH") as CheckBox) == null ? 0 : ((DataGrid1.Items[i].Cells[_iPH].FindControl("chkPH") as CheckBox).Checked ? 1 : 0);
                        cItem.CH = (DataGrid1.Items[i].Cells[_iCH].FindControl("chkCH") as CheckBox) == null ? 0 : ((DataGrid1.Items[i].Cells[_iCH].FindControl("chkCH") as CheckBox).Checked ? 1 : 0);
                        cItem.ADV_ON = (DataGrid1.Items[i].Cells[_iADV_ON].FindControl("chkADV_ON") as CheckBox) == null ? 0 : ((DataGrid1.Items[i].Cells[_iADV_ON].FindControl("chkADV_ON") as CheckBox).Checked ? 1 : 0);
                        // For appraisal with own approval and either form-type token on, the map
                        // code is always the apply-to dropdown value, even when its row is hidden.
                        if (WebUtil.LoginSession.EApplication == "eAppraisal" && eAppraisalUtil.GetTokenValue("OwnApproval") == "1" && (eAppraisalUtil.GetTokenValue("OnAdminByFormType") == "1" || eAppraisalUtil.GetTokenValue("OnApprovalFlowByFormtype") == "1"))
                        {
                            cItem.MapCode = ddlApplyToType.SelectedValue;
                        }
                        else
                        {
                            // Otherwise the dropdown counts only while the trApplyToType row is
                            // visible. For example, a hidden row stores MapCode "ALL" whatever the
                            // dropdown holds.
                            cItem.MapCode = trApplyToType.Visible ? ddlApplyToType.SelectedValue : "ALL";
                        }


                        // EAPPR is set only when the appraisal-admin column is visible and the
                        // chkAdmin box exists and is visible. In every other case the item keeps
                        // whatever CodeItem starts with.
                        if (DataGrid1.Columns[_iEAPPAdmin].Visible)
                        {
                            CheckBox chkEmpAppraisalAdmin = (CheckBox)DataGrid1.Items[i].Cells[_iERecr].FindControl("chkAdmin");
                            if (chkEmpAppraisalAdmin != null)
                            {
                                if (chkEmpAppraisalAdmin.Visible)
                                {
                                    // Unchecked stores a single space in the code item, while the
                                    // EMPLOYEE update further down writes an empty string for the
                                    // same box.
                                    cItem.EAPPR = chkEmpAppraisalAdmin.Checked ? "Admin" : " ";
                                }
                            }
                        }
                        //Upsert Check
                        bool bUpsertCode = true;
                        // For appraisal with own approval, an existing-profile flag of "1" is not
                        // enough. A code row must also exist for the chosen apply-to type, or the
                        // profile is inserted instead.
                        if (sCategory.Equals("eAppraisal", StringComparison.CurrentCultureIgnoreCase) && eAppraisalUtil.GetTokenValue("OwnApproval") == "1")
                        {
                            // The named table is cleared first so rows left from the previous grid
                            // row's lookup cannot count toward this row's check.
                            if (DbConn.dbDataSet.Tables["CheckByMapCode"] != null)
                            {
                                DbConn.dbDataSet.Tables["CheckByMapCode"].Clear();
                            }
                            // Fills "CheckByMapCode" in DbConn's dataset with code rows for
                            // SolutionCategoryCode, the trimmed apply-to value and the module
                            // category.
                            bSucc = adpCode.OpenTableCode(ref DbConn, false, "CheckByMapCode", SolutionCategoryCode, "", ddlApplyToType.SelectedValue.Trim(), "", sCategory, "", "", true);
                            if (!bSucc)
                            {
                                WebUtil.MsgBox.MsgPrompt(this, adpCode.ErrMsg);
                                CloseDB();
                                return;
                            }
                            // No rows for this map code forces the insert path. For example, an
                            // employee marked "1" under apply-to "ALL" still gets a fresh profile
                            // when switched to a type that has none yet.
                            if (DbConn.dbDataSet.Tables["CheckByMapCode"].Rows.Count == 0)
                            {
                                bUpsertCode = false;
                            }
                        }
                        // Updates only when the hidden marker says "1" and the map-code check
                        // passed. Every other combination inserts.
                        if (dataType == "1" && bUpsertCode)
                        {
                            bSucc = adpCode.UpadateTableCodeItem(ref DbConn, false, cItem, "1");
                            if (!bSucc)
                            {
                                WebUtil.MsgBox.MsgPrompt(this, adpCode.ErrMsg);
                                CloseDB();
                                return;
                            }
                        }
                        else
                        {
                            // Insert path for rows without a profile, or whose profile is missing
                            // for the chosen map code.
                            bSucc = adpCode.InsertTableCodeProfile(ref DbConn, false, cItem);
                            if (!bSucc)
                            {
                                WebUtil.MsgBox.MsgPrompt(this, adpCode.ErrMsg);
                                CloseDB();
                                return;
                            }
                        }

                        #endregion
                        #region Working on Employee

                        // Builds the SET clause for this employee's EMPLOYEE row from whichever
                        // columns are visible. A comma is added only after something is already
                        // present. For example, with email and Windows ID visible the clause is
                        // "EMAIL_AC_NO ='x',WIN_ID ='y'".
                        string sUpdt = string.Empty;

                        //DataGrid Email
                        if (DataGrid1.Columns[_iEmail].Visible)
                        {
                            // Email is the first possible piece, so it never needs a leading
                            // comma.
                            sUpdt = "EMAIL_AC_NO ='" + ((TextBox)DataGrid1.Items[i].Cells[_iEmail].FindControl("txtEmail")).Text.Trim().Replace("'", "''") + "'";
                        }

                        //DataGrid Window ID
                        if (DataGrid1.Columns[_iWinId].Visible)
                        {
                            sUpdt += sUpdt.Length > 0 ? "," : "";
                            sUpdt += "WIN_ID ='" + ((TextBox)DataGrid1.Items[i].Cells[_iWinId].FindControl("txtWinId")).Text.Trim().Replace("'", "''") + "'";
                        }

                        //DataGrid Admin
                        //Appraisal By Form Type
                        if (DataGrid1.Columns[_iEAPPAdmin].Visible && (eAppraisalUtil.GetTokenValue("OnAdminByFormType") == "1" || eAppraisalUtil.GetTokenValue("OnApprovalFlowByFormtype") == "1") && !ddlApplyToType.SelectedValue.Equals("ALL"))
                        {
                            //do nothing
                        }
                        else if (DataGrid1.Columns[_iEAPPAdmin].Visible)
                        {
                            // Reached only when the admin column is visible and the form-type case
                            // above did not apply. That case is a form-type token on with a
                            // specific apply-to type, and there the admin flag is kept only in the
                            // code item while E_APPR is left untouched.
                            CheckBox chkEmpAppraisalAdmin = (CheckBox)DataGrid1.Items[i].Cells[_iERecr].FindControl("chkAdmin");
                            if (chkEmpAppraisalAdmin != null)
                            {
                                if (chkEmpAppraisalAdmin.Visible)
                                {
                                    sUpdt += sUpdt.Length > 0 ? "," : "";
                                    // Checked writes "Admin" and unchecked writes an empty string.
                                    sUpdt += " E_APPR='" + (chkEmpAppraisalAdmin.Checked ? "Admin" : "") + "'";
                                }
                            }
                        }

                        //DataGrid E-Recruitment
                        if (DataGrid1.Columns[_iERecr].Visible)
                        {
                            // For the recruitment module, E_RECR is appended and the accumulated
                            // clause is executed right here.
                            if (sCategory == "eRecruit")
                            {
                                sUpdt += sUpdt.Length > 0 ? "," : "";
                                sUpdt += "E_RECR ='" + ((TextBox)DataGrid1.Items[i].Cells[_iERecr].FindControl("txtERecruitAccess")).Text.Trim().Replace("'", "''") + "'";
                                // The WHERE value is the same trimmed employee cell that sEmpNo
                                // holds.
                                strQuery = "update EMPLOYEE set " + sUpdt + " where EMP_NO ='" + DataGrid1.Items[i].Cells[_iEmp_No].Text.Trim() + "'";
                                bSucc = DbConn.ExecuteNonQuery(strQuery, false);
                                if (!bSucc)
                                {
                                    WebUtil.MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                    CloseDB();
                                    return;
                                }
                                // The clause is cleared after its own update so the general
                                // EMPLOYEE update below does not run the same SET a second time.
                                sUpdt = string.Empty;
                            }
                        }

                        // Skipped when no visible column added anything. For example, with email,
                        // Windows ID and admin all hidden, EMPLOYEE is not touched for this row.
                        if (sUpdt != "")
                        {
                            strQuery = "update EMPLOYEE set " + sUpdt + " where EMP_NO ='" + sEmpNo + "'";

                            bSucc = DbConn.ExecuteNonQuery(strQuery, false);
                            if (!bSucc)
                            {
                                WebUtil.MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                CloseDB();
                                return;
                            }
                        }

                        #endregion

                        #region "eTraining Score Approval Query"

                        // Training only: stores the per-employee query chosen in the row's
                        // eTraining query dropdown as a misc setting.
                        if (!string.IsNullOrEmpty(sCategory) && sCategory.Equals(TrainingModuleName, StringComparison.CurrentCultureIgnoreCase))
                        {
                            // The two tokens decide the parameter suffix. "TrnRptUser" gives
                            // "@rpt", and failing that "TrnEntryOfficer" gives "@fficer". When
                            // both are "1", "@rpt" wins. With neither on, nothing in this block
                            // runs.
                            string sTrnRpt = eTrainingUtil.GetTokenValue("TrnRptUser");
                            string sTrnEntryOfficer = eTrainingUtil.GetTokenValue("TrnEntryOfficer");
                            string sTrnPar = string.Empty;
                            if (sTrnRpt == "1") sTrnPar = "@rpt";
                            else if (sTrnEntryOfficer == "1") sTrnPar = "@fficer";

                            if (sTrnRpt == "1" || sTrnEntryOfficer == "1")
                            {
                                ParameterAdapter pa = new ParameterAdapter();
                                // The existing query-code settings cached in ViewState decide
                                // between update and insert. ReloadTrnQueryCodeTableVS(false) is
                                // called after every outcome, so the next row sees a reloaded
                                // cache.
                                DataTable dtRefresh = ViewState[sViewStateTrnQueryCodeTable] as DataTable;
                                // If the dropdown is missing, the 'as' cast gives null and reading
                                // SelectedValue throws into the catch below.
                                DropDownList ddlQueryETraining = DataGrid1.Items[i].Cells[_iETrainingQuery].FindControl("ddlQueryETraining") as DropDownList;
                                string sqlQueryETraining = ddlQueryETraining.SelectedValue;
                                // A non-empty selection is saved. An empty selection deletes the
                                // setting for this employee and suffix.
                                if (!string.IsNullOrEmpty(sqlQueryETraining))
                                {
                                    if (dtRefresh != null)
                                    {
                                        // The setting key is the employee number plus the suffix.
                                        // For example, employee "E01" with "TrnRptUser" on gives
                                        // PARAM "E01@rpt", and Memo holds the chosen query value.
                                        MiscSettingItem mc = new MiscSettingItem();
                                        mc.Category = TrainingModuleName;
                                        mc.Param = sEmpNo + sTrnPar;
                                        mc.Memo = ddlQueryETraining.SelectedValue;

                                        // Matches the cached rows on that same key. A hit updates
                                        // the stored query and no hit inserts it. When the cache
                                        // is null, nothing is saved for this row.
                                        DataRow[] drTemp = dtRefresh.Select("PARAM='" + sEmpNo + "" + sTrnPar + "'");
                                        if (drTemp.Length > 0)
                                        {
                                            bSucc = pa.Update(ref DbConn, false, mc);
                                            if (!bSucc)
                                            {
                                                WebUtil.MsgBox.MsgPrompt(this, pa.ErrMsg);
                                                ReloadTrnQueryCodeTableVS(false);
                                                CloseDB();
                                                return;
                                            }
                                        }
                                        else
                                        {
                                            bSucc = pa.Insert(ref DbConn, false, mc);
                                            if (!bSucc)
                                            {
                                                WebUtil.MsgBox.MsgPrompt(this, pa.ErrMsg);
                                                ReloadTrnQueryCodeTableVS(false);
                                                CloseDB();
                                                return;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Deletes by category and key whether or not a setting exists.
                                    MiscSettingItem mc = new MiscSettingItem();
                                    mc.Category = TrainingModuleName;
                                    mc.Param = sEmpNo + sTrnPar;
                                    bSucc = pa.Delete(ref DbConn, false, mc);
                                    if (!bSucc)
                                    {
                                        WebUtil.MsgBox.MsgPrompt(this, pa.ErrMsg);
                                        ReloadTrnQueryCodeTableVS(false);
                                        CloseDB();
                                        return;
                                    }
                                }
                                ReloadTrnQueryCodeTableVS(false);
                            }
                        }

                        #endregion
                    }
                    else
                    {
                        #region Working on Employee
                        #region "sEmpNo Queries"

                        //DataGrid Code
                        strQuery = "select " + sDepartmentField + " as DEPT,EMP_NO,EMP_NAME,EMP_ALIAS,EMAIL_AC_NO,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,SUPERVISOR_CODE4,SUPERVISOR_CODE5,STIN,STIN2,STIN3,STIN4,STIN5,STIN_2,STIN2_2,STIN3_2,STIN4_2,STIN5_2,STIN_3,STIN2_3,STIN3_3,STIN4_3,STIN5_3,CHILD_MAX_DAY,MOBILE_PHONE,E.WIN_ID,STIN_BY,SUPERVISOR_LIST,SUPERVISOR_LIST2,SUPERVISOR_LIST3,SUPERVISOR_LIST4,SUPERVISOR_LIST5,E_JOB,E_RECR,QUERY_EJOB,SVISOR,COMPANY_CODE,SECTION_CODE,EXCLUDE_RP,'' as DATATYPE,'' as SUPERVISOR_CODE6,0 as PH,0 as CH,0 as ADV_ON, '' as S_SUP1, '' as S_SUP2, CCAPPRSAPPR,ENT_METHOD,E_APPR,E.APPLYSTP,E.QUERYRP,E.QUERYRP2,E.CHKLVREP,S.CAT,S.ENTRY_GROUP,S.SUPREL,S.ENTRY_QUERY from EMPLOYEE E inner join SETUP S on E.EMP_NO = S.EMPID where EMP_NO = '" + DataGrid1.Items[i].Cells[_iEmp_No].Text.Trim() + "'";
                        // Non-own-approval path. It first reads the employee's current EMPLOYEE
                        // and SETUP values into "dtEmployee" in the shared dataset, so SaveAudit
                        // later has the values from before the update. Because of the inner join,
                        // an employee without a SETUP row yields no row, and SaveAudit is then
                        // skipped.
                        bSucc = DbConn.OpenTable(strQuery, "dtEmployee");
                        DataTable dtEmployee = DbConn.dbDataSet.Tables["dtEmployee"];
                        if (!bSucc)
                        {
                            WebUtil.MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }

                        //DataGrid Email
                        string sEmailEmpHr = "EMAIL_AC_NO ='" + ((TextBox)DataGrid1.Items[i].Cells[_iEmail].FindControl("txtEmail")).Text.Trim().Replace("'", "''") + "'";
                        // Email is always written, with no visibility check. That is why the SET
                        // clause always starts with EMAIL_AC_NO and every later piece can begin
                        // with a comma.
                        emp.EmailAcNo = ((TextBox)DataGrid1.Items[i].Cells[_iEmail].FindControl("txtEmail")).Text.Trim().Replace("'", "''");

                        // Supervisor and approver columns go to EMPLOYEE only when no leave code
                        // is selected. With a leave code, the same boxes feed the CODE 'LVS'
                        // update near the end of the row.
                        if (sLv == "")
                        {
                            //DataGrid CCAppraisalSupervisorApprover
                            if (DataGrid1.Columns[_iNotCCApprAppr].Visible)
                            {
                                // Stores '1' when the box is checked and '0' when it is not. This
                                // only happens while the column is visible.
                                if (((CheckBox)DataGrid1.Items[i].Cells[_iNotCCApprAppr].FindControl("chkCCapprsappr")).Checked) sEmailEmpHr += ",CCAPPRSAPPR ='1'"; else sEmailEmpHr += ",CCAPPRSAPPR ='0'";
                            }


                            //DataGrid EntMethod
                            if (DataGrid1.Columns[_iEntMethod].Visible)
                            {
                                // Checked stores 'D' and unchecked stores an empty string in
                                // ENT_METHOD.
                                if (((CheckBox)DataGrid1.Items[i].Cells[_iEntMethod].FindControl("chkEntMethod")).Checked) sEmailEmpHr += ",ENT_METHOD ='D'"; else sEmailEmpHr += ",ENT_METHOD =''";
                            }

                            //DataGrid Supervisor
                            if (DataGrid1.Columns[_iSup].Visible)
                            {
                                // Each supervisor value goes both into the SET clause and into
                                // emp, so SaveAudit can compare it with the old SUPERVISOR_CODE.
                                sEmailEmpHr += ",SUPERVISOR_CODE ='" + ((TextBox)DataGrid1.Items[i].Cells[_iSup].FindControl("txtSup")).Text.Trim().Replace("'", "''") + "'";
                                emp.SupervisorCode = ((TextBox)DataGrid1.Items[i].Cells[_iSup].FindControl("txtSup")).Text.Trim().Replace("'", "''");
                            }

                            //DataGrid Supervisor2
                            if (DataGrid1.Columns[_iSup2].Visible)
                            {
                                sEmailEmpHr += ",SUPERVISOR_CODE2 ='" + ((TextBox)DataGrid1.Items[i].Cells[_iSup2].FindControl("txtSup2")).Text.Trim().Replace("'", "''") + "'";
                                emp.SupervisorCode2 = ((TextBox)DataGrid1.Items[i].Cells[_iSup2].FindControl("txtSup2")).Text.Trim().Replace("'", "''");
                            }

                            //DataGrid Supervisor3
                            if (DataGrid1.Columns[_iSup3].Visible)
                            {
                                sEmailEmpHr += ",SUPERVISOR_CODE3 ='" + ((TextBox)DataGrid1.Items[i].Cells[_iSup3].FindControl("txtSup3")).Text.Trim().Replace("'", "''") + "'";
                                emp.SupervisorCode3 = ((TextBox)DataGrid1.Items[i].Cells[_iSup3].FindControl("txtSup3")).Text.Trim().Replace("'", "''");
                            }

                            //DataGrid Supervisor4
                            if (DataGrid1.Columns[_iSup4].Visible)
                            {
                                sEmailEmpHr += ",SUPERVISOR_CODE4 ='" + ((TextBox)DataGrid1.Items[i].Cells[_iSup4].FindControl("txtSup4")).Text.Trim().Replace("'", "''") + "'";
                                emp.SupervisorCode4 = ((TextBox)DataGrid1.Items[i].Cells[_iSup4].FindControl("txtSup4")).Text.Trim().Replace("'", "''");
                            }

                            //DataGrid Supervisor5
                            if (DataGrid1.Columns[_iSup5].Visible)
                            {
                                sEmailEmpHr += ",SUPERVISOR_CODE5 ='" + ((TextBox)DataGrid1.Items[i].Cells[_iSup5].FindControl("txtSup5")).Text.Trim().Replace("'", "''") + "'";
                                emp.SupervisorCode5 = ((TextBox)DataGrid1.Items[i].Cells[_iSup5].FindControl("txtSup5")).Text.Trim().Replace("'", "''");
                            }

                            //DataGrid Supervisor Approver
                            if (DataGrid1.Columns[_iStin].Visible)
                            {
                                // The approver boxes fill STIN through STIN5 the same way. The
                                // numbered STIN_2 and STIN_3 variants below go into SQL only,
                                // without being copied into emp.
                                sEmailEmpHr += ",STIN ='" + ((TextBox)DataGrid1.Items[i].Cells[_iStin].FindControl("txtStin")).Text.Trim().Replace("'", "''") + "'";
                                emp.Stin = ((TextBox)DataGrid1.Items[i].Cells[_iStin].FindControl("txtStin")).Text.Trim().Replace("'", "''");
                            }

                            //DataGrid Supervisor Approver2
                            if (DataGrid1.Columns[_iStin2].Visible)
                            {
                                sEmailEmpHr += ",STIN2 ='" + ((TextBox)DataGrid1.Items[i].Cells[_iStin2].FindControl("txtStin2")).Text.Trim().Replace("'", "''") + "'";
                                emp.Stin2 = ((TextBox)DataGrid1.Items[i].Cells[_iStin2].FindControl("txtStin2")).Text.Trim().Replace("'", "''");
                            }

                            //DataGrid 3
                            if (DataGrid1.Columns[_iStin3].Visible)
                            {
                                sEmailEmpHr += ",STIN3 ='" + ((TextBox)DataGrid1.Items[i].Cells[_iStin3].FindControl("txtStin3")).Text.Trim().Replace("'", "''") + "'";
                                emp.Stin3 = ((TextBox)DataGrid1.Items[i].Cells[_iStin3].FindControl("txtStin3")).Text.Trim().Replace("'", "''");
                            }

                            //DataGrid 4
                            if (DataGrid1.Columns[_iStin4].Visible)
                            {
                                sEmailEmpHr += ",STIN4 ='" + ((TextBox)DataGrid1.Items[i].Cells[_iStin4].FindControl("txtStin4")).Text.Trim().Replace("'", "''") + "'";
                                emp.Stin4 = ((TextBox)DataGrid1.Items[i].Cells[_iStin4].FindControl("txtStin4")).Text.Trim().Replace("'", "''");
                            }

                            //DataGrid 5
                            if (DataGrid1.Columns[_iStin5].Visible)
                            {
                                sEmailEmpHr += ",STIN5 ='" + ((TextBox)DataGrid1.Items[i].Cells[_iStin5].FindControl("txtStin5")).Text.Trim().Replace("'", "''") + "'";
                                emp.Stin5 = ((TextBox)DataGrid1.Items[i].Cells[_iStin5].FindControl("txtStin5")).Text.Trim().Replace("'", "''");
                            }

                            //DataGrid STIN_2
                            if (DataGrid1.Columns[_iStin_2].Visible) sEmailEmpHr += ",STIN_2 ='" + ((TextBox)DataGrid1.Items[i].Cells[_iStin_2].FindControl("txtStin_2")).Text.Trim().Replace("'", "''") + "'";

                            //DataGrid STIN2_2
                            if (DataGrid1.Columns[_iStin2_2].Visible) sEmailEmpHr += ",STIN2_2 ='" + ((TextBox)DataGrid1.Items[i].Cells[_iStin2_2].FindControl("txtStin2_2")).Text.Trim().Replace("'", "''") + "'";

                            //DataGrid STIN3_2
                            if (DataGrid1.Columns[_iStin3_2].Visible) sEmailEmpHr += ",STIN3_2 ='" + ((TextBox)DataGrid1.Items[i].Cells[_iStin3_2].FindControl("txtStin3_2")).Text.Trim().Replace("'", "''") + "'";

                            //DataGrid STIN4_2
                            if (DataGrid1.Columns[_iStin4_2].Visible) sEmailEmpHr += ",STIN4_2 ='" + ((TextBox)DataGrid1.Items[i].Cells[_iStin4_2].FindControl("txtStin4_2")).Text.Trim().Replace("'", "''") + "'";

                            //DataGrid STIN5_2
                            if (DataGrid1.Columns[_iStin5_2].Visible) sEmailEmpHr += ",STIN5_2 ='" + ((TextBox)DataGrid1.Items[i].Cells[_iStin5_2].FindControl("txtStin5_2")).Text.Trim().Replace("'", "''") + "'";

                            //DataGrid STIN_3
                            if (DataGrid1.Columns[_iStin_3].Visible) sEmailEmpHr += ",STIN_3 ='" + ((TextBox)DataGrid1.Items[i].Cells[_iStin_3].FindControl("txtStin_3")).Text.Trim().Replace("'", "''") + "'";

                            //DataGrid STIN2_3
                            if (DataGrid1.Columns[_iStin2_3].Visible) sEmailEmpHr += ",STIN2_3 ='" + ((TextBox)DataGrid1.Items[i].Cells[_iStin2_3].FindControl("txtStin2_3")).Text.Trim().Replace("'", "''") + "'";

                            //DataGrid STIN3_3
                            if (DataGrid1.Columns[_iStin3_3].Visible) sEmailEmpHr += ",STIN3_3 ='" + ((TextBox)DataGrid1.Items[i].Cells[_iStin3_3].FindControl("txtStin3_3")).Text.Trim().Replace("'", "''") + "'";

                            //DataGrid STIN4_3
                            if (DataGrid1.Columns[_iStin4_3].Visible) sEmailEmpHr += ",STIN4_3 ='" + ((TextBox)DataGrid1.Items[i].Cells[_iStin4_3].FindControl("txtStin4_3")).Text.Trim().Replace("'", "''") + "'";

                            //DataGrid STIN5_3
                            if (DataGrid1.Columns[_iStin5_3].Visible) sEmailEmpHr += ",STIN5_3 ='" + ((TextBox)DataGrid1.Items[i].Cells[_iStin5_3].FindControl("txtStin5_3")).Text.Trim().Replace("'", "''") + "'";
                        }

                        //DataGrid BabyChildBirthNum
                        if (DataGrid1.Columns[_iChildNo].Visible) if (((TextBox)DataGrid1.Items[i].Cells[_iChildNo].FindControl("txtChildNo")).Text.Trim() != "") sEmailEmpHr += ",CHILD_MAX_DAY ='" + ((TextBox)DataGrid1.Items[i].Cells[_iChildNo].FindControl("txtChildNo")).Text.Trim().Replace("'", "''") + "'"; else sEmailEmpHr += ",CHILD_MAX_DAY = null";

                        //DataGrid ApplyStp
                        if (DataGrid1.Columns[_iApplyStp].Visible)
                        {
                            // APPLYSTP is written only while its column is visible. The child-day
                            // value set just above differs: a blank box stores SQL null rather
                            // than an empty string.
                            sEmailEmpHr += ",APPLYSTP ='" + ((TextBox)DataGrid1.Items[i].Cells[_iApplyStp].FindControl("txtApplyStp")).Text.Trim().Replace("'", "''") + "'";
                            emp.ApplyStp = ((TextBox)DataGrid1.Items[i].Cells[_iApplyStp].FindControl("txtApplyStp")).Text.Trim().Replace("'", "''");
                        }

                        //DataGrid QueryRP
                        if (DataGrid1.Columns[_iQueryRP].Visible)
                        {
                            sEmailEmpHr += ",QUERYRP ='" + ((TextBox)DataGrid1.Items[i].Cells[_iQueryRP].FindControl("txtQueryRP")).Text.Trim().Replace("'", "''") + "'";
                            emp.QueryRp = ((TextBox)DataGrid1.Items[i].Cells[_iQueryRP].FindControl("txtQueryRP")).Text.Trim().Replace("'", "''");
                        }

                        //DataGrid txtQueryRP2
                        if (DataGrid1.Columns[_iQueryRP2].Visible)
                        {
                            sEmailEmpHr += ",QUERYRP2 ='" + ((TextBox)DataGrid1.Items[i].Cells[_iQueryRP2].FindControl("txtQueryRP2")).Text.Trim().Replace("'", "''") + "'";
                            emp.QueryRp2 = ((TextBox)DataGrid1.Items[i].Cells[_iQueryRP2].FindControl("txtQueryRP2")).Text.Trim().Replace("'", "''");
                        }

                        //DataGrid Window ID
                        if (DataGrid1.Columns[_iWinId].Visible)
                        {
                            sEmailEmpHr += ",WIN_ID ='" + ((TextBox)DataGrid1.Items[i].Cells[_iWinId].FindControl("txtWinId")).Text.Trim().Replace("'", "''") + "'";
                            emp.WinId = ((TextBox)DataGrid1.Items[i].Cells[_iWinId].FindControl("txtWinId")).Text.Trim().Replace("'", "''");
                        }

                        //Set MobilePhone into Item.
                        if (DataGrid1.Columns[_iMobilePhone].Visible)
                        {
                            // Mobile phone is written only when its column is visible.
                            sEmailEmpHr += ",MOBILE_PHONE ='" + ((TextBox)DataGrid1.Items[i].Cells[_iMobilePhone].FindControl("txtMobilePhone")).Text.Trim().Replace("'", "''") + "'";
                            emp.MobilePhone = ((TextBox)DataGrid1.Items[i].Cells[_iMobilePhone].FindControl("txtMobilePhone")).Text.Trim().Replace("'", "''");
                        }
                        else
                        {
                            // When the column is hidden, emp gets the phone from the row read
                            // before the update. SaveAudit then sees no change, instead of a value
                            // left over from an earlier grid row.
                            if (dtEmployee.Rows.Count > 0)
                            {
                                emp.MobilePhone = dtEmployee.Rows[0]["MOBILE_PHONE"].ToString();
                            }
                        }

                        //DataGrid StinBy
                        if (DataGrid1.Columns[_iStinBy].Visible) sEmailEmpHr += ",STIN_BY ='" + ((TextBox)DataGrid1.Items[i].Cells[_iStinBy].FindControl("txtStinBy")).Text.Trim().Replace("'", "''") + "'";

                        //DataGrid Stin2By
                        if (DataGrid1.Columns[_iStin2By].Visible) sEmailEmpHr += ",STIN2_BY ='" + ((TextBox)DataGrid1.Items[i].Cells[_iStin2By].FindControl("txtStin2By")).Text.Trim().Replace("'", "''") + "'";

                        //DataGrid Stin3By
                        if (DataGrid1.Columns[_iStin3By].Visible) sEmailEmpHr += ",STIN3_BY ='" + ((TextBox)DataGrid1.Items[i].Cells[_iStin3By].FindControl("txtStin3By")).Text.Trim().Replace("'", "''") + "'";

                        //DataGrid SupList
                        if (DataGrid1.Columns[_iSupList].Visible) sEmailEmpHr += ",SUPERVISOR_LIST ='" + ((TextBox)DataGrid1.Items[i].Cells[_iSupList].FindControl("txtSupList")).Text.Trim().Replace("'", "''") + "'";

                        //DataGrid SupList2
                        if (DataGrid1.Columns[_iSupList2].Visible) sEmailEmpHr += ",SUPERVISOR_LIST2 ='" + ((TextBox)DataGrid1.Items[i].Cells[_iSupList2].FindControl("txtSupList2")).Text.Trim().Replace("'", "''") + "'";

                        //DataGrid SupList3
                        if (DataGrid1.Columns[_iSupList3].Visible) sEmailEmpHr += ",SUPERVISOR_LIST3 ='" + ((TextBox)DataGrid1.Items[i].Cells[_iSupList3].FindControl("txtSupList3")).Text.Trim().Replace("'", "''") + "'";

                        //DataGrid SupList4
                        if (DataGrid1.Columns[_iSupList4].Visible) sEmailEmpHr += ",SUPERVISOR_LIST4 ='" + ((TextBox)DataGrid1.Items[i].Cells[_iSupList4].FindControl("txtSupList4")).Text.Trim().Replace("'", "''") + "'";

                        //DataGrid SupList5
                        if (DataGrid1.Columns[_iSupList5].Visible) sEmailEmpHr += ",SUPERVISOR_LIST5 ='" + ((TextBox)DataGrid1.Items[i].Cells[_iSupList5].FindControl("txtSupList5")).Text.Trim().Replace("'", "''") + "'";

                        //DataGrid Section
                        if (DataGrid1.Columns[_iSection].Visible) sEmailEmpHr += ",SECTION_CODE ='" + ((TextBox)DataGrid1.Items[i].Cells[_iSection].FindControl("txtSectionCode")).Text.Trim().Replace("'", "''") + "'";

                        //DataGrid Company
                        if (DataGrid1.Columns[_iCompany].Visible) sEmailEmpHr += ",COMPANY_CODE ='" + ((TextBox)DataGrid1.Items[i].Cells[_iCompany].FindControl("txCompanyCode")).Text.Trim().Replace("'", "''") + "'";

                        //DataGrid SVISOR
                        if (DataGrid1.Columns[_iSvisor].Visible) sEmailEmpHr += ",SVISOR ='" + ((TextBox)DataGrid1.Items[i].Cells[_iSvisor].FindControl("txtSvisor")).Text.Trim().Replace("'", "''") + "'";

                        //DataGrid EJOB
                        if (DataGrid1.Columns[_iEJob].Visible) sEmailEmpHr += ",E_JOB ='" + ((TextBox)DataGrid1.Items[i].Cells[_iEJob].FindControl("txtEJobAccess")).Text.Trim().Replace("'", "''") + "'";

                        //DataGrid ERECR
                        if (DataGrid1.Columns[_iERecr].Visible) sEmailEmpHr += ",E_RECR ='" + ((TextBox)DataGrid1.Items[i].Cells[_iEJob].FindControl("txtERecruitAccess")).Text.Trim().Replace("'", "''") + "'";

                        //DataGrid QueryEJob
                        if (DataGrid1.Columns[_iQueryEJob].Visible) sEmailEmpHr += ",QUERY_EJOB ='" + ((DropDownList)DataGrid1.Items[i].Cells[_iQueryEJob].FindControl("ddlQueryEJob")).SelectedValue.Trim().Replace("'", "''") + "'";
                        
                        //DataGrid cboChkLvRep
                        if (DataGrid1.Columns[_iChkLvRep].Visible)
                        {
                            // The SQL value has its quotes doubled, while emp receives only the
                            // trimmed selection.
                            sEmailEmpHr += ",CHKLVREP ='" + ((DropDownList)DataGrid1.Items[i].Cells[_iChkLvRep].FindControl("cboChkLvRep")).SelectedValue.Trim().Replace("'", "''") + "'";
                            emp.CheckLvRep = ((DropDownList)DataGrid1.Items[i].Cells[_iChkLvRep].FindControl("cboChkLvRep")).SelectedValue.Trim();
                        }

                        //DataGrid txtExcludeRP
                        if (DataGrid1.Columns[_iExcludeRP].Visible)
                        {
                            // The exclude flag is stored as 'Y' when checked and as an empty
                            // string otherwise.
                            string sExcludeRP = (DataGrid1.Items[i].Cells[_iExcludeRP].FindControl("chkExcludeRP") as CheckBox).Checked ? "Y" : "";
                            sEmailEmpHr += ",EXCLUDE_RP ='" + sExcludeRP + "'";
                        }

                        //DataGrid txtEAPPAdmin
                        if (DataGrid1.Columns[_iEAPPAdmin].Visible)
                        {
                            // On this path the admin flag is written whenever the column and check
                            // box are visible. The form-type exception used by the own-approval
                            // path does not apply here.
                            CheckBox chkEmpAppraisalAdmin = (CheckBox)DataGrid1.Items[i].Cells[_iERecr].FindControl("chkAdmin");
                            if (chkEmpAppraisalAdmin != null)
                            {
                                if (chkEmpAppraisalAdmin.Visible)
                                {
                                    sEmailEmpHr += ", E_APPR='" + (chkEmpAppraisalAdmin.Checked ? "Admin" : "") + "'";
                                }
                            }
                        }

                        // One UPDATE per employee that carries every piece gathered above. It is
                        // keyed on the trimmed employee cell.
                        strQuery = "update EMPLOYEE set " + sEmailEmpHr + " where EMP_NO ='" + DataGrid1.Items[i].Cells[_iEmp_No].Text.Trim() + "'";
                        bSucc = DbConn.ExecuteNonQuery(strQuery, false);
                        if (!bSucc)
                        {
                            WebUtil.MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }
                        else
                        {
                            //Update ADDRESSES's EmailAddress
                            if (WebUtil.LoginSession.Enterprise == "1")
                            {
                                // In enterprise mode the new email is mirrored into ADDRESSES, but
                                // only for address types '1' and '6'. When this runs, strQuery
                                // holds this ADDRESSES statement rather than the EMPLOYEE one.
                                strQuery = "update ADDRESSES set EMAIL = '" + ((TextBox)DataGrid1.Items[i].Cells[_iEmail].FindControl("txtEmail")).Text.Trim().Replace("'", "''") + "' where EMP_NO ='" + DataGrid1.Items[i].Cells[_iEmp_No].Text.Trim() + "' AND ADDRESSTYPE IN ('1','6')";
                                bSucc = DbConn.ExecuteNonQuery(strQuery, false);
                                if (!bSucc)
                                {
                                    WebUtil.MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                    CloseDB();
                                    return;
                                }
                            }
                        }



                        //Log Audit
                        strQuery = "insert into MAILLOG (CATEGORY,CTYPE,THEDATE,THETIME,USER_ID,LEAVE_CODE,PERIOD,START_DATE,ID,FROM_ADDR,TO_ADDR,CC_ADDR,THEACTION,TRANS,_CANCEL,ERRORMSG,IP) " +
                            "values ('" + sCategory.Replace("'", "''") + "','Audit','" + DateTime.Now.ToString("yyyy-MM-dd") + "','" + DateTime.Now.ToShortTimeString() + "','" + WebUtil.LoginSession.EmpNo + "','" + ddlLeaveCode.SelectedValue.Trim().Replace("'", "''") +
                            "','',null,null,'" + ddlDept.SelectedValue.Trim().Replace("'", "''") + "','','','Access Setup ','Save Setting','','" + strQuery.Replace("'", "''") + "','" + Request.ServerVariables["REMOTE_ADDR"] + "')";
                        // Audits the row with the last executed statement in ERRORMSG, its quotes
                        // doubled so it fits in the literal. In enterprise mode that statement is
                        // the ADDRESSES update, not the EMPLOYEE update.
                        bSucc = DbConn.ExecuteNonQuery(strQuery, false);
                        if (!bSucc)
                        {
                            WebUtil.MsgBox.MsgPrompt(this, DbConn.ErrMsg + "\\n" + strQuery);
                            CloseDB();
                            return;
                        }

                        #endregion
                        #region "SETUP Queries"

	                    //UPDATE SETUP
                        strQuery = "select ENTRY_GROUP from SETUP where EMPID = '" + DataGrid1.Items[i].Cells[_iEmp_No].Text.Trim() + "'";
                        DataTable dtSetup = new DataTable();
                        // Uses a local DataTable through the ref overload, so this check leaves
                        // the shared dataset's named tables untouched.
                        bSucc = DbConn.OpenTable(strQuery, ref dtSetup);
                        if (!bSucc)
                        {
                            WebUtil.MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }

                        bool blnInsert = false;
                        // An empty result means the employee has no SETUP row yet, and one is
                        // inserted so the update below has a row to change.
                        if (dtSetup.Rows.Count == 0) blnInsert = true;
                        // Only the row count was needed, so the table is released right away.
                        dtSetup.Dispose();

                        if (blnInsert)
                        {
                            // The new row holds just EMPID, the name from the label at index 1 of
                            // the name cell's controls, and the login company. A different control
                            // at that index makes the Label cast throw into the catch.
                            strQuery = "insert into SETUP (EMPID,EMPNAME,EMPCOM) values ('" + DataGrid1.Items[i].Cells[_iEmp_No].Text.Trim() + "','" + ((Label)DataGrid1.Items[i].Cells[_iEmp_Name].Controls[1]).Text.Trim().Replace("'", "''") + "','" + WebUtil.LoginSession.Company + "')";
                            bSucc = DbConn.ExecuteNonQuery(strQuery, false);
                            if (!bSucc)
                            {
                                WebUtil.MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                CloseDB();
                                return;
                            }
                        }

                        // The same string is reused as the SET clause for SETUP. Entry group,
                        // SUPREL, entry query, calendar and CAT are always written, with no
                        // visibility check.
                        sEmailEmpHr = string.Empty;

                        //DataGrid EntryGroup
                        sEmailEmpHr += "ENTRY_GROUP = '" + ((TextBox)DataGrid1.Items[i].Cells[_iEntryGroup].FindControl("txtEntryGroup")).Text.Trim().Replace("'", "''") + "'";
                        // emp receives the trimmed text without doubled quotes, unlike the SQL
                        // value just above.
                        emp.EntryGroup = ((TextBox)DataGrid1.Items[i].Cells[_iEntryGroup].FindControl("txtEntryGroup")).Text.Trim();

                        //DataGrid SUPREL
                        sEmailEmpHr += ",SUPREL = '" + ((TextBox)DataGrid1.Items[i].Cells[_iSupRel].FindControl("txtSupRel")).Text.Trim().Replace("'", "''") + "'";
                        emp.SupRel = ((TextBox)DataGrid1.Items[i].Cells[_iSupRel].FindControl("txtSupRel")).Text.Trim();

                        //DataGrid Entry Query
                        sEmailEmpHr += ",ENTRY_QUERY = '" + ((TextBox)DataGrid1.Items[i].Cells[_iEntryQuery].FindControl("txtEntryQuery")).Text.Trim().Replace("'", "''") + "'";
                        emp.EntryQuery = ((TextBox)DataGrid1.Items[i].Cells[_iEntryQuery].FindControl("txtEntryQuery")).Text.Trim();

                        //DataGrid HID Calendar
                        sEmailEmpHr += ",LEAVE_HID_CAL = '" + ((DropDownList)DataGrid1.Items[i].Cells[_iHidCal].FindControl("ddlHidCal")).SelectedValue.Replace("'", "''") + "'";
                        emp.HidCal = ((DropDownList)DataGrid1.Items[i].Cells[_iHidCal].FindControl("ddlHidCal")).SelectedValue;

                        //DataGrid catStatus
                        if (((CheckBox)DataGrid1.Items[i].Cells[_iCat].FindControl("chkCat")).Checked)
                        {
                            // The check box maps to the literal 'hr', and unchecked maps to
                            // 'none'.
                            sEmailEmpHr += ",CAT='hr'";
                            emp.Cat = "hr";
                        }
                        else
                        {
                            sEmailEmpHr += ",CAT='none'";
                            emp.Cat = "none";
                        }

                        //DataGrid txtAssignTo
                        if (DataGrid1.Columns[_iAssignTo].Visible)
                        {
                            // A filled assign-to box stores that code.
                            if (((TextBox)DataGrid1.Items[i].Cells[_iAssignTo].FindControl("txtAssignTo")).Text.Trim() != "")
                            {
                                sEmailEmpHr += ",SUBCODE = '" + ((TextBox)DataGrid1.Items[i].Cells[_iAssignTo].FindControl("txtAssignTo")).Text.Trim().Replace("'", "''") + "'";
                                emp.AssignTo = ((TextBox)DataGrid1.Items[i].Cells[_iAssignTo].FindControl("txtAssignTo")).Text.Trim();
                            }
                            else
                            {
                                // A blank assign-to box sets SUBCODE to the row's own EMPID
                                // column, since EMPID is a column reference and not a quoted
                                // literal, and it clears emp.AssignTo.
                                sEmailEmpHr += ",SUBCODE = EMPID";
                                emp.AssignTo = "";
                            }
                        }
                        
                        // Updates the SETUP row, which now exists either from before or from the
                        // insert above.
                        strQuery = "update SETUP set " + sEmailEmpHr + " where EMPID ='" + DataGrid1.Items[i].Cells[_iEmp_No].Text.Trim() + "'";
                        bSucc = DbConn.ExecuteNonQuery(strQuery, false);
                        if (!bSucc)
                        {
                            WebUtil.MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }

                        // SaveAudit runs only when the before-update row was found. An employee
                        // missing from SETUP therefore gets no change audit on a first save.
                        if (dtEmployee.Rows.Count > 0)
                        {
                            // SaveAudit receives the new values in emp and the old DataRow. On
                            // failure it copies DbConn.ErrMsg into ErrMsg and leaves the handler,
                            // with no prompt.
                            bSucc = SaveAudit(ref DbConn, emp, dtEmployee.Rows[0]);
                            if (!bSucc)
                            {
                                ErrMsg = DbConn.ErrMsg;
                                return;
                            }
                        }
                        #region SwitchCompanySolution
                        // Switch-company settings live in E_SETUP0 under CATEGORY 'SwitchCompany',
                        // keyed by the employee number in PARAM.
                        if (DataGrid1.Columns[_iSwitchCompany].Visible)
                        {
                            //For Switch Company
                            strQuery = "select VALUE from E_SETUP0 where PARAM = '" + DataGrid1.Items[i].Cells[_iEmp_No].Text.Trim() + "' and CATEGORY = 'SwitchCompany'";
                            DataTable dtSwChkE_SE_SETUP0 = new DataTable();
                            // Checks for an existing row, then inserts an empty one if needed, so
                            // the single UPDATE below always finds its target.
                            bSucc = DbConn.OpenTable(strQuery, ref dtSwChkE_SE_SETUP0);
                            if (!bSucc)
                            {
                                WebUtil.MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                CloseDB();
                                return;
                            }

                            if (dtSwChkE_SE_SETUP0.Rows.Count == 0)
                            {
                                strQuery = "insert into E_SETUP0 (PARAM, CATEGORY) values ('" + DataGrid1.Items[i].Cells[_iEmp_No].Text.Trim() + "','SwitchCompany')";
                                bSucc = DbConn.ExecuteNonQuery(strQuery, false);
                                if (!bSucc)
                                {
                                    WebUtil.MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                    CloseDB();
                                    return;
                                }
                            }

                            // Stores the trimmed, quote-doubled switch-company text in VALUE.
                            strQuery = "update E_SETUP0 set VALUE = '" + ((TextBox)DataGrid1.Items[i].Cells[_iSwitchCompany].FindControl("txtSwitchCompany")).Text.Trim().Replace("'", "''") + "' where PARAM ='" + DataGrid1.Items[i].Cells[_iEmp_No].Text.Trim() + "' and CATEGORY='SwitchCompany'";
                            bSucc = DbConn.ExecuteNonQuery(strQuery, false);
                            if (!bSucc)
                            {
                                WebUtil.MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                CloseDB();
                                return;
                            }
                        }
                        #endregion
                        // A selected leave code keeps per-employee approvers in CODE rows with
                        // CATEGORY 'LVS', CODE set to the leave code and [DESC] set to the
                        // employee number.
                        if (sLv != "")
                        {
                            #region Appr Setting
                            // Only the row count of this lookup is used, to tell whether the 'LVS'
                            // row already exists.
                            strQuery = "select CODE,[DESC],SUP1,SUP2,S_SUP1,S_SUP2,BK_SUP1,BK_SUP2 from CODE where CATEGORY = 'LVS' and CODE = '" + sLv.Replace("'", "''") + "' and [DESC] = '" + DataGrid1.Items[i].Cells[_iEmp_No].Text.Trim() + "'";
                            DataTable dtValLvs = new DataTable();
                            bSucc = DbConn.OpenTable(strQuery, ref dtValLvs);
                            if (!bSucc)
                            {
                                WebUtil.MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                CloseDB();
                                return;
                            }
                           
                            // Reuses the insert flag from the SETUP step, reset for this check.
                            blnInsert = false;
                            if (dtValLvs.Rows.Count == 0) blnInsert = true;
                            dtValLvs.Dispose();

                            if (blnInsert)
                            {
                                // The new row holds only the key columns. The approver columns are
                                // filled by the update that follows.
                                strQuery = "insert into CODE (CODE,[DESC],CATEGORY) values ('" + sLv.Replace("'", "''") + "','" + DataGrid1.Items[i].Cells[_iEmp_No].Text.Trim() + "','LVS')";
                                bSucc = DbConn.ExecuteNonQuery(strQuery, false);
                                if (!bSucc)
                                {
                                    WebUtil.MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                    CloseDB();
                                    return;
                                }
                            }

                            // Reads all five supervisor and all five approver boxes whatever their
                            // column visibility. The approver boxes map to S_SUP1 through S_SUP5.
                            // A missing box throws into the catch.
                            strQuery = "update CODE set SUP1 = '" + ((TextBox)DataGrid1.Items[i].Cells[_iSup].FindControl("txtSup")).Text.Trim().Replace("'", "''") +
                                "',SUP2 = '" + ((TextBox)DataGrid1.Items[i].Cells[_iSup2].FindControl("txtSup2")).Text.Trim().Replace("'", "''") +
                                "',SUP3 = '" + ((TextBox)DataGrid1.Items[i].Cells[_iSup3].FindControl("txtSup3")).Text.Trim().Replace("'", "''") +
                                "',SUP4 = '" + ((TextBox)DataGrid1.Items[i].Cells[_iSup4].FindControl("txtSup4")).Text.Trim().Replace("'", "''") +
                                "',SUP5 = '" + ((TextBox)DataGrid1.Items[i].Cells[_iSup5].FindControl("txtSup5")).Text.Trim().Replace("'", "''") +
                                "',S_SUP1 = '" + ((TextBox)DataGrid1.Items[i].Cells[_iStin].FindControl("txtStin")).Text.Trim().Replace("'", "''") +
                                "',S_SUP2 = '" + ((TextBox)DataGrid1.Items[i].Cells[_iStin2].FindControl("txtStin2")).Text.Trim().Replace("'", "''") +
                                "',S_SUP3 = '" + ((TextBox)DataGrid1.Items[i].Cells[_iStin3].FindControl("txtStin3")).Text.Trim().Replace("'", "''") +
                                "',S_SUP4 = '" + ((TextBox)DataGrid1.Items[i].Cells[_iStin4].FindControl("txtStin4")).Text.Trim().Replace("'", "''") +
                                "',S_SUP5 = '" + ((TextBox)DataGrid1.Items[i].Cells[_iStin5].FindControl("txtStin5")).Text.Trim().Replace("'", "''") +
                                "' where CATEGORY = 'LVS' and CODE = '" + sLv.Replace("'", "''") + "' and [DESC] ='" + DataGrid1.Items[i].Cells[_iEmp_No].Text.Trim() + "'";
                            bSucc = DbConn.ExecuteNonQuery(strQuery, false);
                            if (!bSucc)
                            {
                                WebUtil.MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                CloseDB();
                                return;
                            }

                            //Log Audit
                            strQuery = "insert into MAILLOG (CATEGORY,CTYPE,THEDATE,THETIME,USER_ID,LEAVE_CODE,PERIOD,START_DATE,ID,FROM_ADDR,TO_ADDR,CC_ADDR,THEACTION,TRANS,_CANCEL,ERRORMSG,IP) " +
                                "values ('" + sCategory.Replace("'", "''") + "','Audit','" + DateTime.Now.ToString("yyyy-MM-dd") + "','" + DateTime.Now.ToShortTimeString() + "','" + WebUtil.LoginSession.EmpNo + "','" + ddlLeaveCode.SelectedValue.Trim().Replace("'", "''") +
                                "','',null,null,'" + ddlDept.SelectedValue.Trim().Replace("'", "''") + "','','','Access Setup ','Save Setting','','" + strQuery.Replace("'", "''") + "','" + Request.ServerVariables["REMOTE_ADDR"] + "')";
                            // Audits the leave-approver update with its statement text in
                            // ERRORMSG, just like the EMPLOYEE audit.
                            bSucc = DbConn.ExecuteNonQuery(strQuery, false);
                            if (!bSucc)
                            {
                                WebUtil.MsgBox.MsgPrompt(this, DbConn.ErrMsg + "\\n" + strQuery);
                                CloseDB();
                                return;
                            }
                            #endregion
                        }

                        #endregion
                        #endregion
                    }
                }

                // After all rows are saved, the training module propagates the new settings to
                // other apply-to types and to pending training records.
                if (!string.IsNullOrEmpty(sCategory) && sCategory.Equals(TrainingModuleName, StringComparison.CurrentCultureIgnoreCase))
                {
                    #region local_acess_update sql

                    // "AccessUpdateSql" holds an SQL template in which {0} becomes the apply-to
                    // value. When the token is empty, this propagation is skipped.
                    string sql = eTrainingUtil.GetTokenValue("AccessUpdateSql");
                    if (!string.IsNullOrEmpty(sql))
                    {
                        // "AccessUpdateCode" is a comma list of apply-to types that share training
                        // access settings.
                        string listApplyTo = eTrainingUtil.GetTokenValue("AccessUpdateCode");
                        string applyto = ddlApplyToType.SelectedValue;

                        bool exist = false;
                        // Entries are compared untrimmed and case-insensitively. For example, the
                        // list "A,B" with apply-to "b" matches, but "A, B" does not match "B"
                        // because of the leading space.
                        string[] arrAccessUpdateCode = listApplyTo.Split(',');
                        int len = arrAccessUpdateCode.Length;
                        for (int a = 0; a < len; a++)
                        {
                            if (applyto.Equals(listApplyTo.Split(',')[a], StringComparison.CurrentCultureIgnoreCase))
                            {
                                exist = true;
                                break;
                            }
                        }

                        // Nothing is copied or executed unless the current apply-to type is one of
                        // the listed codes.
                        if (exist)
                        {
                            // Copies the current type's training solution rows to every other
                            // listed type.
                            for (int a = 0; a < len; a++)
                            {
                                // In this template, {0} is the target map code and {1} the source.
                                // Employees that already have a row under the target are skipped.
                                // For example, apply-to "A" with list "A,B" copies each [DESC]
                                // under A that is missing under B into B.
                                string insert = "insert into CODE(CODE,CATEGORY,[DESC],MAPCODE,CATEGORY_CODE) select CODE,CATEGORY,[DESC],'{0}',CATEGORY_CODE from CODE where CATEGORY='ESO' AND CODE='SOLUTION' AND CATEGORY_CODE='eTraining' and MAPCODE='{1}' and [DESC] not in (select [DESC] from CODE WHERE CATEGORY='ESO' AND CODE='SOLUTION' AND CATEGORY_CODE='eTraining' and MAPCODE='{0}')";
                                // The source type itself is skipped, so it never copies onto
                                // itself.
                                if (!arrAccessUpdateCode[a].Equals(applyto, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    string sqlInsertCode = string.Format(insert, arrAccessUpdateCode[a], applyto);
                                    bSucc = DbConn.ExecuteNonQuery(sqlInsertCode, false);
                                    if (!bSucc)
                                    {
                                        WebUtil.MsgBox.MsgPrompt(this, "Some setting cannot be saved.\\nReason: " + DbConn.ErrMsg + sqlInsertCode);
                                        CloseDB();
                                        return;
                                    }
                                }
                            }

                            // Formatted with the apply-to value and executed once. A template with
                            // other unescaped braces makes string.Format throw into the catch.
                            sql = string.Format(sql, applyto);
                            bSucc = DbConn.ExecuteNonQuery(sql, false);
                            if (!bSucc)
                            {
                                WebUtil.MsgBox.MsgPrompt(this, "Some setting cannot be saved.\\nReason: " + DbConn.ErrMsg);
                                CloseDB();
                                return;
                            }
                        }
                    }

                    // With "SupSetup" on, pending plans and LNA records take their approver
                    // numbers from the employee's eTraining code row, and approver names from
                    // employee.emp_alias. This happens only where one of the first four approvers
                    // differs.
                    if (eTrainingUtil.GetTokenValue("SupSetup") == "1")
                    {
                        strQuery = "update TRN_PLAN set APPR_SUP_NO = C.SUP1,APPR_SUP2_NO=C.SUP2,APPR_SUP3_NO=C.SUP3,APPR_SUP4_NO=C.SUP4,APPR_SUP5_NO=C.SUP5,APPR_SUP6_NO=C.SUP6,APPR_SUP_NAME=(select emp_alias from employee where emp_no = C.SUP1),APPR_SUP2_NAME=(select emp_alias from employee where emp_no = C.SUP2),APPR_SUP3_NAME=(select emp_alias from employee where emp_no = C.SUP3),APPR_SUP4_NAME=(select emp_alias from employee where emp_no = C.SUP4),APPR_SUP5_NAME=(select emp_alias from employee where emp_no = C.SUP5),APPR_SUP6_NAME=(select emp_alias from employee where emp_no = C.SUP6) from " +
                            " (select CODE,[DESC],SUP1,SUP2,SUP3,SUP4,SUP5,SUP6,MAPCODE from CODE where CATEGORY = 'ESO' and CATEGORY_CODE='eTraining') as C where (TRN_PLAN.APPROVAL_STATUS like 'PENDING%' or TRN_PLAN.TRAINING_STATUS = 'PENDING') and TRN_PLAN.EMP_NO = C.[DESC] and (TRN_PLAN.APPR_SUP_NO <> C.SUP1 or TRN_PLAN.APPR_SUP2_NO <> C.SUP2 or TRN_PLAN.APPR_SUP3_NO <> C.SUP3 or TRN_PLAN.APPR_SUP4_NO <> C.SUP4)";
                        // Plans that carry an ENTRY_BY are left alone when "ExcludeEntrySup" is
                        // "1".
                        if (eTrainingUtil.GetTokenValue("ExcludeEntrySup") == "1") strQuery += " and (TRN_PLAN.ENTRY_BY is null or TRN_PLAN.ENTRY_BY='')";
                        // With "EmailSetup" on, a plan takes approvers only from the code row
                        // whose map code equals its KEY_PROGRAM.
                        if (eTrainingUtil.GetTokenValue("EmailSetup") == "1")
                        {
                            strQuery += " and C.MAPCODE=TRN_PLAN.KEY_PROGRAM";
                        }
                        bSucc = DbConn.ExecuteNonQuery(strQuery, false);
                        if (!bSucc)
                        {
                            WebUtil.MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }

                        // LNA records are matched the same way, but only on an APPROVAL_STATUS
                        // starting with PENDING.
                        strQuery = "update TRN_LNA set APPR_SUP_NO = C.SUP1,APPR_SUP2_NO=C.SUP2,APPR_SUP3_NO=C.SUP3,APPR_SUP4_NO=C.SUP4,APPR_SUP5_NO=C.SUP5,APPR_SUP6_NO=C.SUP6,APPR_SUP_NAME=(select emp_alias from employee where emp_no = C.SUP1),APPR_SUP2_NAME=(select emp_alias from employee where emp_no = C.SUP2),APPR_SUP3_NAME=(select emp_alias from employee where emp_no = C.SUP3),APPR_SUP4_NAME=(select emp_alias from employee where emp_no = C.SUP4),APPR_SUP5_NAME=(select emp_alias from employee where emp_no = C.SUP5),APPR_SUP6_NAME=(select emp_alias from employee where emp_no = C.SUP6) from " +
                            " (select CODE,[DESC],SUP1,SUP2,SUP3,SUP4,SUP5,SUP6,MAPCODE from CODE where CATEGORY = 'ESO' and CATEGORY_CODE='eTraining') as C where TRN_LNA.APPROVAL_STATUS like 'PENDING%' and TRN_LNA.EMP_NO = C.[DESC] and (TRN_LNA.APPR_SUP_NO <> C.SUP1 or TRN_LNA.APPR_SUP2_NO <> C.SUP2 or TRN_LNA.APPR_SUP3_NO <> C.SUP3 or TRN_LNA.APPR_SUP4_NO <> C.SUP4)";
                        // With "EmailSetup" on, LNA records use only the code row mapped to 'LNA'.
                        if (eTrainingUtil.GetTokenValue("EmailSetup") == "1")
                        {
                            strQuery += " and C.MAPCODE='LNA'";
                        }
                        bSucc = DbConn.ExecuteNonQuery(strQuery, false);
                        if (!bSucc)
                        {
                            WebUtil.MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }
                    }

                    // Must follow the block above. That block has just copied an empty SUP4 into
                    // APPR_SUP4_NO, which these updates then require. For employees whose code row
                    // has no fourth supervisor, pending statuses are re-expressed out of three
                    // steps instead of four.
                    if (eTrainingUtil.GetTokenValue("SupSetup") == "1")
                    {
                        //<<<START>>> LNA
                        //UPDATE PENDING%3/4
                        strQuery = "update TRN_LNA set APPROVAL_STATUS=(LEFT(APPROVAL_STATUS,8)+'2/3'),APPR_SUP_NO = C.SUP1,APPR_SUP2_NO=C.SUP2,APPR_SUP3_NO=C.SUP3,APPR_SUP4_NO=C.SUP4,APPR_SUP5_NO=C.SUP5,APPR_SUP6_NO=C.SUP6,APPR_SUP_NAME=(select emp_alias from employee where emp_no = C.SUP1),APPR_SUP2_NAME=(select emp_alias from employee where emp_no = C.SUP2),APPR_SUP3_NAME=(select emp_alias from employee where emp_no = C.SUP3),APPR_SUP4_NAME=(select emp_alias from employee where emp_no = C.SUP4),APPR_SUP5_NAME=(select emp_alias from employee where emp_no = C.SUP5),APPR_SUP6_NAME=(select emp_alias from employee where emp_no = C.SUP6) from " +
                            " (select CODE,[DESC],SUP1,SUP2,SUP3,SUP4,SUP5,SUP6 from CODE where CATEGORY = 'ESO' and (SUP4 = '' or SUP4 is null) and CATEGORY_CODE='eTraining') as C where  TRN_LNA.APPROVAL_STATUS like 'PENDING%3/4' and TRN_LNA.EMP_NO = C.[DESC] and (TRN_LNA.APPR_SUP4_NO is null or TRN_LNA.APPR_SUP4_NO ='')";
                        // Maps 3/4 to 2/3. The first eight characters of the status are kept and
                        // the new fraction is appended.
                        bSucc = DbConn.ExecuteNonQuery(strQuery, false);
                        if (!bSucc)
                        {
                            WebUtil.MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }
                        //UPDATE PENDING%4/4
                        strQuery = "update TRN_LNA set APPROVAL_STATUS=(LEFT(APPROVAL_STATUS,8)+'3/3'),APPR_SUP_NO = C.SUP1,APPR_SUP2_NO=C.SUP2,APPR_SUP3_NO=C.SUP3,APPR_SUP4_NO=C.SUP4,APPR_SUP5_NO=C.SUP5,APPR_SUP6_NO=C.SUP6,APPR_SUP_NAME=(select emp_alias from employee where emp_no = C.SUP1),APPR_SUP2_NAME=(select emp_alias from employee where emp_no = C.SUP2),APPR_SUP3_NAME=(select emp_alias from employee where emp_no = C.SUP3),APPR_SUP4_NAME=(select emp_alias from employee where emp_no = C.SUP4),APPR_SUP5_NAME=(select emp_alias from employee where emp_no = C.SUP5),APPR_SUP6_NAME=(select emp_alias from employee where emp_no = C.SUP6) from " +
                            " (select CODE,[DESC],SUP1,SUP2,SUP3,SUP4,SUP5,SUP6 from CODE where CATEGORY = 'ESO' and (SUP4 = '' or SUP4 is null) and CATEGORY_CODE='eTraining') as C where  TRN_LNA.APPROVAL_STATUS like 'PENDING%4/4' and TRN_LNA.EMP_NO = C.[DESC] and (TRN_LNA.APPR_SUP4_NO is null or TRN_LNA.APPR_SUP4_NO ='')";
                        // Maps 4/4 to 3/3. Each new status ends in /3, so no record matches a
                        // later /4 pattern and none is rewritten twice.
                        bSucc = DbConn.ExecuteNonQuery(strQuery, false);
                        if (!bSucc)
                        {
                            WebUtil.MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }
                        //UPDATE 1/4 AND 2/4
                        strQuery = "update TRN_LNA set APPROVAL_STATUS=(LEFT(APPROVAL_STATUS,8)+'1/3'),APPR_SUP_NO = C.SUP1,APPR_SUP2_NO=C.SUP2,APPR_SUP3_NO=C.SUP3,APPR_SUP4_NO=C.SUP4,APPR_SUP5_NO=C.SUP5,APPR_SUP6_NO=C.SUP6,APPR_SUP_NAME=(select emp_alias from employee where emp_no = C.SUP1),APPR_SUP2_NAME=(select emp_alias from employee where emp_no = C.SUP2),APPR_SUP3_NAME=(select emp_alias from employee where emp_no = C.SUP3),APPR_SUP4_NAME=(select emp_alias from employee where emp_no = C.SUP4),APPR_SUP5_NAME=(select emp_alias from employee where emp_no = C.SUP5),APPR_SUP6_NAME=(select emp_alias from employee where emp_no = C.SUP6) from " +
                            " (select CODE,[DESC],SUP1,SUP2,SUP3,SUP4,SUP5,SUP6 from CODE where CATEGORY = 'ESO' and (SUP4 = '' or SUP4 is null) and CATEGORY_CODE='eTraining') as C where  (TRN_LNA.APPROVAL_STATUS like 'PENDING%1/4' or  TRN_LNA.APPROVAL_STATUS like 'PENDING%2/4') and TRN_LNA.EMP_NO = C.[DESC] and (TRN_LNA.APPR_SUP4_NO is null or TRN_LNA.APPR_SUP4_NO ='')";
                        // Maps both 1/4 and 2/4 to 1/3.
                        bSucc = DbConn.ExecuteNonQuery(strQuery, false);
                        if (!bSucc)
                        {
                            WebUtil.MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }
                        //<<<END>>> LNA
                        
                        //<<<START>>> PLAN
                        //UPDATE PENDING%3/4
                        strQuery = "update TRN_PLAN set APPROVAL_STATUS=(LEFT(APPROVAL_STATUS,8)+'2/3'),APPR_SUP_NO = C.SUP1,APPR_SUP2_NO=C.SUP2,APPR_SUP3_NO=C.SUP3,APPR_SUP4_NO=C.SUP4,APPR_SUP5_NO=C.SUP5,APPR_SUP6_NO=C.SUP6,APPR_SUP_NAME=(select emp_alias from employee where emp_no = C.SUP1),APPR_SUP2_NAME=(select emp_alias from employee where emp_no = C.SUP2),APPR_SUP3_NAME=(select emp_alias from employee where emp_no = C.SUP3),APPR_SUP4_NAME=(select emp_alias from employee where emp_no = C.SUP4),APPR_SUP5_NAME=(select emp_alias from employee where emp_no = C.SUP5),APPR_SUP6_NAME=(select emp_alias from employee where emp_no = C.SUP6) from " +
                            " (select CODE,[DESC],SUP1,SUP2,SUP3,SUP4,SUP5,SUP6 from CODE where CATEGORY = 'ESO' and (SUP4 = '' or SUP4 is null) and CATEGORY_CODE='eTraining') as C where  TRN_PLAN.APPROVAL_STATUS like 'PENDING%3/4' and TRN_PLAN.EMP_NO = C.[DESC] and (TRN_PLAN.APPR_SUP4_NO is null or TRN_PLAN.APPR_SUP4_NO ='')";
                        // The plan updates repeat the three LNA mappings, and each honours
                        // "ExcludeEntrySup".
                        if (eTrainingUtil.GetTokenValue("ExcludeEntrySup") == "1") strQuery += " and (TRN_PLAN.ENTRY_BY is null or TRN_PLAN.ENTRY_BY='')";
                        bSucc = DbConn.ExecuteNonQuery(strQuery, false);
                        if (!bSucc)
                        {
                            WebUtil.MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }
                        //UPDATE PENDING%4/4
                        strQuery = "update TRN_PLAN set APPROVAL_STATUS=(LEFT(APPROVAL_STATUS,8)+'3/3'),APPR_SUP_NO = C.SUP1,APPR_SUP2_NO=C.SUP2,APPR_SUP3_NO=C.SUP3,APPR_SUP4_NO=C.SUP4,APPR_SUP5_NO=C.SUP5,APPR_SUP6_NO=C.SUP6,APPR_SUP_NAME=(select emp_alias from employee where emp_no = C.SUP1),APPR_SUP2_NAME=(select emp_alias from employee where emp_no = C.SUP2),APPR_SUP3_NAME=(select emp_alias from employee where emp_no = C.SUP3),APPR_SUP4_NAME=(select emp_alias from employee where emp_no = C.SUP4),APPR_SUP5_NAME=(select emp_alias from employee where emp_no = C.SUP5),APPR_SUP6_NAME=(select emp_alias from employee where emp_no = C.SUP6) from " +
                            " (select CODE,[DESC],SUP1,SUP2,SUP3,SUP4,SUP5,SUP6 from CODE where CATEGORY = 'ESO' and (SUP4 = '' or SUP4 is null) and CATEGORY_CODE='eTraining') as C where  TRN_PLAN.APPROVAL_STATUS like 'PENDING%4/4' and TRN_PLAN.EMP_NO = C.[DESC] and (TRN_PLAN.APPR_SUP4_NO is null or TRN_PLAN.APPR_SUP4_NO ='')";
                        if (eTrainingUtil.GetTokenValue("ExcludeEntrySup") == "1") strQuery += " and (TRN_PLAN.ENTRY_BY is null or TRN_PLAN.ENTRY_BY='')";
                        bSucc = DbConn.ExecuteNonQuery(strQuery, false);
                        if (!bSucc)
                        {
                            WebUtil.MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }
                        //UPDATE 1/4 AND 2/4
                        strQuery = "update TRN_PLAN set APPROVAL_STATUS=(LEFT(APPROVAL_STATUS,8)+'1/3'),APPR_SUP_NO = C.SUP1,APPR_SUP2_NO=C.SUP2,APPR_SUP3_NO=C.SUP3,APPR_SUP4_NO=C.SUP4,APPR_SUP5_NO=C.SUP5,APPR_SUP6_NO=C.SUP6,APPR_SUP_NAME=(select emp_alias from employee where emp_no = C.SUP1),APPR_SUP2_NAME=(select emp_alias from employee where emp_no = C.SUP2),APPR_SUP3_NAME=(select emp_alias from employee where emp_no = C.SUP3),APPR_SUP4_NAME=(select emp_alias from employee where emp_no = C.SUP4),APPR_SUP5_NAME=(select emp_alias from employee where emp_no = C.SUP5),APPR_SUP6_NAME=(select emp_alias from employee where emp_no = C.SUP6) from " +
                            " (select CODE,[DESC],SUP1,SUP2,SUP3,SUP4,SUP5,SUP6 from CODE where CATEGORY = 'ESO' and (SUP4 = '' or SUP4 is null) and CATEGORY_CODE='eTraining') as C where  (TRN_PLAN.APPROVAL_STATUS like 'PENDING%1/4' or  TRN_PLAN.APPROVAL_STATUS like 'PENDING%2/4') and TRN_PLAN.EMP_NO = C.[DESC] and (TRN_PLAN.APPR_SUP4_NO is null or TRN_PLAN.APPR_SUP4_NO ='')";
                        if (eTrainingUtil.GetTokenValue("ExcludeEntrySup") == "1") strQuery += " and (TRN_PLAN.ENTRY_BY is null or TRN_PLAN.ENTRY_BY='')";
                        bSucc = DbConn.ExecuteNonQuery(strQuery, false);
                        if (!bSucc)
                        {
                            WebUtil.MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }
                        //<<<END>>> PLAN
                    }

                    #endregion
                }
                else if (bOwnApproval)
                {
                    // With own approval on for the job module, open SL_TRANS records take SUP1 and
                    // SUP2 from the employee's eJob solution code row.
                    if (!string.IsNullOrEmpty(sCategory) && sCategory.Equals("eJob", StringComparison.CurrentCultureIgnoreCase))
                    {
                        #region local_acess_update sql

                        // Only records whose APPROVAL is null, empty, 'P' or 'PP' change. With
                        // several code rows the subquery takes the first one returned, and with
                        // none the supervisor becomes null.
                        strQuery = "update SL_TRANS set SUP1=(select top 1 SUP1 from CODE where CATEGORY='ESO' and CODE='SOLUTION' and SL_TRANS.EMP_NO=CODE.[DESC] and CODE.CATEGORY_CODE='eJob'),SUP2=(select top 1 SUP2 from CODE where CATEGORY='ESO' and CODE='SOLUTION' and SL_TRANS.EMP_NO=CODE.[DESC] and CODE.CATEGORY_CODE='eJob')  where (APPROVAL is null or APPROVAL='' or APPROVAL='P' or APPROVAL='PP')";
                        bSucc = DbConn.ExecuteNonQuery(strQuery, false);
                        if (!bSucc)
                        {
                            WebUtil.MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }
                        #endregion
                    }
                }

                // A separate pass runs in both modes whenever the secondary-mail column is
                // visible.
                if (DataGrid1.Columns[_iTrainingSecondaryMail].Visible)
                {
                    for (int i = 0; i <= DataGrid1.Items.Count - 1; i++)
                    {
                        // Rows with an empty employee number or no secondary-mail box are skipped.
                        string sEmpNoA = DataGrid1.Items[i].Cells[_iEmp_No].Text.ToTrim();
                        TextBox txtSecondaryMail = DataGrid1.Items[i].Cells[_iTrainingSecondaryMail].FindControl("txtSecondaryMail") as TextBox;

                        if (!string.IsNullOrEmpty(sEmpNoA) && txtSecondaryMail != null)
                        {
                            string sqlMisc = "select * from EMPMISC where EMP_NO ='" + sEmpNoA + "'";
                            bSucc = DbConn.OpenTable(sqlMisc, "EMPMISC");

                            // CHAR2 is updated only when an EMPMISC row already exists. No row is
                            // inserted for employees without one.
                            if (DbConn.dbDataSet.Tables["EMPMISC"] != null && DbConn.dbDataSet.Tables["EMPMISC"].Rows.Count > 0)
                            {
                                // The box text is stored without trimming, with its single quotes
                                // doubled.
                                sqlMisc = "update EMPMISC set CHAR2='" + txtSecondaryMail.Text.Replace("'", "''") + "' where EMP_NO='" + sEmpNoA + "'";
                                bSucc = DbConn.ExecuteNonQuery(sqlMisc, false);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a missing control or a failed cast or format, ends the
                // save with its message. Rows already written before it are not rolled back by
                // this handler, and the grid is not rebound.
                WebUtil.MsgBox.MsgPrompt(this, "Some setting cannot be saved.\\nReason: " + ex.Message);
                CloseDB();
                return;
            }
            // Reached only when no step returned early.
            WebUtil.MsgBox.MsgPrompt(this, "The setting has been saved.");

            // Rebinds the grid before the connection closes, so it is reloaded from the data just
            // saved.
            BindData();
            CloseDB();
            // Leaves the save button enabled once the save completes.
            btnSave.Enabled = true;
        }
    }
}
