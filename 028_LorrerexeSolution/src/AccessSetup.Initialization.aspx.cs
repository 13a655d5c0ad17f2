/*
 * Configures the access-setup grid DataGrid1 and its surrounding rows, labels, drop-downs and
 * buttons for whichever module sCategory names. Each case reads that module's settings through its
 * GetTokenValue helper, then switches grid columns on or off by index fields such as _iSup, and
 * rewrites header captions. Two token formats drive most of the work: an AccessView string of
 * '0'/'1' flags, read per character, and a supervisor depth paired with a comma-separated caption
 * list. Later steps in a case deliberately override earlier ones, so the order of assignments
 * decides the final visibility. A caption/depth mismatch prompts the user and returns early, which
 * skips everything after it in that case, including the eTraining ViewState step.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Language;
using System.DirectoryServices.Protocols;
using System.Security.Cryptography.X509Certificates;
using System.Security;
using System.Security.Permissions;

namespace Lorrerex.eSolution
{
    public partial class AccessSetup : Lorrerex.eSolution.Core.BasePage
    {

        /// <summary>
        /// Sets column visibility, header captions and extra controls for the module in sCategory.
        /// A case only changes the columns it names, so every other column keeps the visibility set
        /// in the markup or by earlier code. The eJob and eTraining branches can return early on a
        /// configuration mismatch, which leaves the rest of that branch undone. An unrecognised
        /// category falls through to default and changes nothing.
        /// </summary>
        private void InitializeControl()
        {
            // Holds a module's AccessView flags. The empty default means the loops below do
            // nothing when a case never assigns a value.
            string sAccessView = string.Empty;

            // Exact, case-sensitive string match: "ejob" or a padded value reaches default and
            // configures nothing.
            switch (sCategory)
            {
                // Casual labour hides the first three supervisor levels and the category column
                // unconditionally, with no token lookups.
                case "eCasualLabor":
                    DataGrid1.Columns[_iSup].Visible = false;
                    DataGrid1.Columns[_iSup2].Visible = false;
                    DataGrid1.Columns[_iSup3].Visible = false;
                    DataGrid1.Columns[_iCat].Visible = false;
                    break;

                case "eJob":
                    // All eJob setup depends on the EJobToken session entry. Without it the grid
                    // keeps its markup defaults and Save keeps its normal click behaviour.
                    if (Session["EJobToken"] != null)
                    {
                        string svalue = eJobUtil.GetTokenValue("ApprCompulsory");
                        // The handler returns SaveCheck()'s result, so a false result from that
                        // client check cancels the Save postback.
                        if (svalue == "1") btnSave.Attributes["onclick"] = "javascript:return SaveCheck();";
                        sAccessView = eJobUtil.GetTokenValue("AccessView");

                        // Here each character position is used directly as a DataGrid1 column
                        // index: '1' shows column i, '0' hides it, and any other character leaves
                        // it unchanged. For example, "1021" shows columns 0 and 3, hides column 1
                        // and leaves column 2 alone. The string must therefore be no longer than
                        // the grid's column count.
                        for (int i = 0; i < sAccessView.Length; i++)
                        {
                            char c = sAccessView[i];
                            if (c.ToString() == "1")
                            {
                                DataGrid1.Columns[i].Visible = true;

                                // When one of these four shared columns is shown, it gets an
                                // eJob-specific header. Hidden columns keep their existing header.
                                if (i == _iSection)
                                {
                                    DataGrid1.Columns[_iSection].HeaderText = "EJob Email Alert";
                                }
                                else if (i == _iSvisor)
                                {
                                    DataGrid1.Columns[_iSvisor].HeaderText = "EJob Approver";
                                }
                                else if (i == _iPH)
                                {
                                    DataGrid1.Columns[_iPH].HeaderText = "Entry of Behalf";
                                }
                                else if (i == _iCH)
                                {
                                    DataGrid1.Columns[_iCH].HeaderText = "Approval Right";
                                }
                            }
                            else 
                            {
                                // This re-reads the same character, so only an explicit '0' hides
                                // the column.
                                c = sAccessView[i];
                                if (c.ToString() == "0")
                                {
                                    DataGrid1.Columns[i].Visible = false;
                                }
                            }
                        }

                        // SupSetup "1" turns on configurable supervisor levels. Number_Of_Sup
                        // gives the depth, and SupCaption gives one header per level, separated by
                        // commas.
                        if (eJobUtil.GetTokenValue("SupSetup") == "1")
                        {
                            string sValue = eJobUtil.GetTokenValue("Number_Of_Sup");

                            // With an empty depth, neither the captions nor the level visibility
                            // below are touched.
                            if (!string.IsNullOrEmpty(sValue))
                            {
                                if (!string.IsNullOrEmpty(eJobUtil.GetTokenValue("SupCaption")))
                                {
                                    string[] sSvrCaption = eJobUtil.GetTokenValue("SupCaption").Split(',');
                                    int iLen = sSvrCaption.Length;

                                    // The comparison is textual. "A,B,C" splits into 3 entries, so
                                    // depth "3" passes, but "03" or "4" shows the prompt and
                                    // returns. That return leaves the supervisor headers and
                                    // visibility unchanged.
                                    if (iLen.ToString() != sValue)
                                    {
                                        MsgBox.MsgPrompt(this.Page, "Please verify your sup_depth parameter.");
                                        return;
                                    }

                                    // Caption k (0-based) is applied to level k+1, from _iSup up
                                    // to _iSup6. Only as many levels as there are captions are
                                    // renamed, and any seventh or later caption is ignored.
                                    if (sSvrCaption.Length > 5)
                                    {
                                        DataGrid1.Columns[_iSup6].HeaderText = sSvrCaption[5];
                                    }
                                    if (sSvrCaption.Length > 4)
                                    {
                                        DataGrid1.Columns[_iSup5].HeaderText = sSvrCaption[4];
                                    }
                                    if (sSvrCaption.Length > 3)
                                    {
                                        DataGrid1.Columns[_iSup4].HeaderText = sSvrCaption[3];
                                    }
                                    if (sSvrCaption.Length > 2)
                                    {
                                        DataGrid1.Columns[_iSup3].HeaderText = sSvrCaption[2];
                                    }
                                    if (sSvrCaption.Length > 1)
                                    {
                                        DataGrid1.Columns[_iSup2].HeaderText = sSvrCaption[1];
                                    }
                                    if (sSvrCaption.Length > 0)
                                    {
                                        DataGrid1.Columns[_iSup].HeaderText = sSvrCaption[0];
                                    }
                                }

                                // Depth 6 shows levels 4 to 6 in its own test. The else-if chain
                                // below has no "6" branch, so levels 1 to 3 keep their current
                                // visibility.
                                if (sValue == "6")
                                {
                                    DataGrid1.Columns[_iSup4].Visible = true;
                                    DataGrid1.Columns[_iSup5].Visible = true;
                                    DataGrid1.Columns[_iSup6].Visible = true;
                                }

                                // Depth 5 shows levels 4 and 5, depth 4 shows level 4, depth 3
                                // changes nothing, depth 2 hides level 3, and depth 1 hides levels
                                // 2 and 3. Levels 1 to 3 are never switched on here, so whether
                                // they appear depends on AccessView or the markup. Values such as
                                // "0" or "7" change nothing.
                                if (sValue == "5")
                                {
                                    DataGrid1.Columns[_iSup4].Visible = true;
                                    DataGrid1.Columns[_iSup5].Visible = true;
                                }
                                else if (sValue == "4")
                                {
                                    DataGrid1.Columns[_iSup4].Visible = true;
                                }
                                else if (sValue == "3")
                                {

                                }
                                else if (sValue == "2")
                                {
                                    DataGrid1.Columns[_iSup3].Visible = false;
                                }
                                else if (sValue == "1")
                                {
                                    DataGrid1.Columns[_iSup2].Visible = false;
                                    DataGrid1.Columns[_iSup3].Visible = false;
                                }
                            }

                           
                        }

                    }
                    break;
                // eRecruit starts by hiding the category, leave-report, section, company and first
                // four supervisor columns. It then shows the eRecruit column and hides the eJob
                // query and exclusion columns.
                case "eRecruit" :
                    DataGrid1.Columns[_iCat].Visible = false;
                    DataGrid1.Columns[_iChkLvRep].Visible = false;
                    DataGrid1.Columns[_iSection].Visible = false;
                    DataGrid1.Columns[_iCompany].Visible = false;
                    DataGrid1.Columns[_iSup].Visible = false;
                    DataGrid1.Columns[_iSup2].Visible = false;
                    DataGrid1.Columns[_iSup3].Visible = false;
                    DataGrid1.Columns[_iSup4].Visible = false;

                    DataGrid1.Columns[_iERecr].Visible = true;

                    DataGrid1.Columns[_iQueryEJob].Visible = false;
                    DataGrid1.Columns[_iExcludeRP].Visible = false;
                    
                    // Headers are renamed while the columns are still hidden, so they read
                    // correctly once the approver count below shows them.
                    DataGrid1.Columns[_iSection].HeaderText = "EJob Email Alert";
                    DataGrid1.Columns[_iSup].HeaderText = "eRecruit Approver 1";
                    DataGrid1.Columns[_iSup2].HeaderText = "eRecruit Approver 2";
                    DataGrid1.Columns[_iSup3].HeaderText = "eRecruit Approver 3";
                    DataGrid1.Columns[_iSup4].HeaderText = "eRecruit Approver 4";

                    // The number of approver columns shown equals the length of the
                    // ApproveNotBudgeted value, not its content: a three-character value shows
                    // approvers 1 to 3. An empty value, or one longer than four characters, leaves
                    // all four approver columns hidden.
                    if (eRecruitUtil.GetTokenValue("ApproveNotBudgeted").Length == 1)
                    {
                        DataGrid1.Columns[_iSup].Visible = true;
                    }
                    else if (eRecruitUtil.GetTokenValue("ApproveNotBudgeted").Length == 2)
                    {
                        DataGrid1.Columns[_iSup].Visible = true;
                        DataGrid1.Columns[_iSup2].Visible = true;

                        if(eRecruitUtil.GetTokenValue("InterviewType") == "4")
                        {
                        
                        }
                    }
                    else if (eRecruitUtil.GetTokenValue("ApproveNotBudgeted").Length == 3)
                    {
                        DataGrid1.Columns[_iSup].Visible = true;
                        DataGrid1.Columns[_iSup2].Visible = true;
                        DataGrid1.Columns[_iSup3].Visible = true;
                    }
                    else if (eRecruitUtil.GetTokenValue("ApproveNotBudgeted").Length == 4)
                    {
                        DataGrid1.Columns[_iSup].Visible = true;
                        DataGrid1.Columns[_iSup2].Visible = true;
                        DataGrid1.Columns[_iSup3].Visible = true;
                        DataGrid1.Columns[_iSup4].Visible = true;
                    }
                    break;

                // eLeave always shows this fixed set of entry, apply, leave-report, query,
                // reporting, supervisor-relation and category columns, then applies the
                // token-driven options.
                case "eLeave":
                    DataGrid1.Columns[_iEntryGroup].Visible = true;
                    DataGrid1.Columns[_iApplyStp].Visible = true;
                    DataGrid1.Columns[_iChkLvRep].Visible = true;
                    DataGrid1.Columns[_iEntryQuery].Visible = true;
                    DataGrid1.Columns[_iQueryRP].Visible = true;
                    DataGrid1.Columns[_iQueryRP2].Visible = true;
                    DataGrid1.Columns[_iSupRel].Visible = true;
                    DataGrid1.Columns[_iCat].Visible = true;

                    // EntryText renames three entry columns. For example, "Clerk" produces "Member
                    // Of Clerk", "Is Clerk of" and "Clerk Query". An empty value keeps the default
                    // headers.
                    if (eLeaveUtil.GetTokenValue("EntryText") != "")
                    {
                        DataGrid1.Columns[_iApplyStp].HeaderText = "Member Of " + eLeaveUtil.GetTokenValue("EntryText");
                        DataGrid1.Columns[_iEntryGroup].HeaderText = "Is " + eLeaveUtil.GetTokenValue("EntryText") + " of";
                        DataGrid1.Columns[_iEntryQuery].HeaderText = eLeaveUtil.GetTokenValue("EntryText") + " Query";
                    }

                    // The column controlling whether approvers are copied on approvals only
                    // appears when CCApprsAppr is "1". Otherwise it keeps its markup visibility.
                    if (eLeaveUtil.GetTokenValue("CCApprsAppr") == "1") DataGrid1.Columns[_iNotCCApprAppr].Visible = true;

                    // Unlike eJob and eTraining, eLeave maps each flag position to a named column
                    // rather than a raw index. Only '1' changes anything, and it can only show,
                    // never hide. Position 0 has no column, and positions beyond 34 are ignored.
                    // For example, "0100000001" shows _iStin_2 (position 1) and _iWinId (position
                    // 9).
                    sAccessView = eLeaveUtil.GetTokenValue("AccessView");
                    for (int i = 0; i < sAccessView.Length; i++)
                    {
                        char c = sAccessView[i];
                        if (c.ToString() == "1")
                        {
                            if (i == 0)
                            { }
                            else if (i == 1)
                                DataGrid1.Columns[_iStin_2].Visible = true;
                            else if (i == 2)
                                DataGrid1.Columns[_iStin2_2].Visible = true;
                            else if (i == 3)
                                DataGrid1.Columns[_iStin3_2].Visible = true;
                            else if (i == 4)
                                DataGrid1.Columns[_iStin_3].Visible = true;
                            else if (i == 5)
                                DataGrid1.Columns[_iStin2_3].Visible = true;
                            else if (i == 6)
                                DataGrid1.Columns[_iStin3_3].Visible = true;
                            else if (i == 7)
                                DataGrid1.Columns[_iChildNo].Visible = true;
                            else if (i == 8)
                                DataGrid1.Columns[_iMobilePhone].Visible = true;
                            else if (i == 9)
                                DataGrid1.Columns[_iWinId].Visible = true;
                            else if (i == 10)
                                DataGrid1.Columns[_iStinBy].Visible = true;
                            else if (i == 11)
                                DataGrid1.Columns[_iStin2By].Visible = true;
                            else if (i == 12)
                                DataGrid1.Columns[_iStin3By].Visible = true;
                            else if (i == 13)
                                DataGrid1.Columns[_iSupList].Visible = true;
                            else if (i == 14)
                                DataGrid1.Columns[_iSupList2].Visible = true;
                            else if (i == 15)
                                DataGrid1.Columns[_iSupList3].Visible = true;
                            else if (i == 16)
                                DataGrid1.Columns[_iSection].Visible = true;
                            else if (i == 17)
                                DataGrid1.Columns[_iCompany].Visible = true;
                            else if (i == 18)
                                DataGrid1.Columns[_iSvisor].Visible = true;
                            else if (i == 19)
                                DataGrid1.Columns[_iEJob].Visible = true;
                            else if (i == 20)
                                DataGrid1.Columns[_iQueryEJob].Visible = true;
                            else if (i == 21)
                                DataGrid1.Columns[_iSwitchCompany].Visible = true;
                            else if (i == 22)
                                DataGrid1.Columns[_iAssignTo].Visible = true;
                            else if (i == 23)
                                DataGrid1.Columns[_iSup4].Visible = true;
                            else if (i == 24)
                                DataGrid1.Columns[_iStin4].Visible = true;
                            else if (i == 25)
                                DataGrid1.Columns[_iStin4_2].Visible = true;
                            else if (i == 26)
                                DataGrid1.Columns[_iStin4_3].Visible = true;
                            else if (i == 27)
                                DataGrid1.Columns[_iSupList4].Visible = true;
                            else if (i == 28)
                                DataGrid1.Columns[_iSup5].Visible = true;
                            else if (i == 29)
                                DataGrid1.Columns[_iStin5].Visible = true;
                            else if (i == 30)
                                DataGrid1.Columns[_iStin5_2].Visible = true;
                            else if (i == 31)
                                DataGrid1.Columns[_iStin5_3].Visible = true;
                            else if (i == 32)
                                DataGrid1.Columns[_iSupList5].Visible = true;
                            else if (i == 33)
                                DataGrid1.Columns[_iEntMethod].Visible = true;
                            else if (i == 34)
                                DataGrid1.Columns[_iHidCal].Visible = true;
                        }
                    }

                   
                    if (eLeaveUtil.GetTokenValue("NoStandinSup") == "1")
                    {
                    }
                    else
                    {
                        DataGrid1.Columns[_iStin].Visible = true;
                        DataGrid1.Columns[_iStin2].Visible = true;
                        DataGrid1.Columns[_iStin3].Visible = true;

                        if (DataGrid1.Columns[_iSup4].Visible)
                            DataGrid1.Columns[_iStin4].Visible = true;
                        if (DataGrid1.Columns[_iSup5].Visible)
                            DataGrid1.Columns[_iStin5].Visible = true;
                    }
                    
                    // The ADSignOn app setting equal to "1" forces the Windows ID column on,
                    // whatever AccessView position 9 says. A missing key leaves the column as it
                    // is.
                    if (ConfigurationManager.AppSettings["ADSignOn"] != null && ConfigurationManager.AppSettings["ADSignOn"].ToString() == "1") DataGrid1.Columns[_iWinId].Visible = true;

                    // For user admins, the third character (index 2) of UserAdmRight controls
                    // Save. "001" hides the button, while "01" is too short to be checked, so Save
                    // stays visible.
                    if (LoginSession.IsUserAdmin == "1")
                        if (eLeaveUtil.GetTokenValue("UserAdmRight") != "")
                            if (eLeaveUtil.GetTokenValue("UserAdmRight").Length >= 3)
                                if (eLeaveUtil.GetTokenValue("UserAdmRight").Substring(2, 1) == "1")
                                    btnSave.Visible = false;

                    if (ddlLeaveCode.SelectedValue.Trim() != "")
                    {
                        DataGrid1.Columns[_iStin_2].Visible = false;
                        DataGrid1.Columns[_iStin2_2].Visible = false;
                        DataGrid1.Columns[_iStin3_2].Visible = false;
                        DataGrid1.Columns[_iStin4_2].Visible = false;
                        DataGrid1.Columns[_iStin5_2].Visible = false;
                        DataGrid1.Columns[_iStin_3].Visible = false;
                        DataGrid1.Columns[_iStin2_3].Visible = false;
                        DataGrid1.Columns[_iStin3_3].Visible = false;
                        DataGrid1.Columns[_iStin4_3].Visible = false;
                        DataGrid1.Columns[_iStin5_3].Visible = false;
                        DataGrid1.Columns[_iSupList].Visible = false;
                        DataGrid1.Columns[_iSupList2].Visible = false;
                        DataGrid1.Columns[_iSupList3].Visible = false;
                        DataGrid1.Columns[_iSupList4].Visible = false;
                        DataGrid1.Columns[_iSupList5].Visible = false;
                        DataGrid1.Columns[_iEntMethod].Visible = false;
                    }

                    // RptSupListBtn reveals the report button, and AccStpCopySup reveals the
                    // copy-supervisor row. Neither setting hides anything when it is off.
                    if (eLeaveUtil.GetTokenValue("RptSupListBtn") == "1")
                        btnReport.Visible = true;

                    if (eLeaveUtil.GetTokenValue("AccStpCopySup") == "1")
                        trCopySup.Visible = true;

                    // Batch-update users get the selection checkbox column and the batch-update
                    // row together, and these two must be shown as a pair.
                    if (LoginSession.BatchUpdate == "1")
                    {
                        DataGrid1.Columns[_iChkId].Visible = true;
                        trBatchUpdate.Visible = true;
                    }

                    // SetEntpLvl "1" shows the scheme picker without the company row, labelled
                    // from EntpGrp2Desc. "2" also shows the company row, labelled from
                    // EntpGrp1Desc. Any other value leaves trEntpSetup untouched.
                    if (eLeaveUtil.GetTokenValue("SetEntpLvl") == "1" || eLeaveUtil.GetTokenValue("SetEntpLvl") == "2")
                    {
                        trEntpSetup.Visible = true;
                        if (eLeaveUtil.GetTokenValue("SetEntpLvl") == "1")
                        {
                            trCompany.Visible = false;
                            lblLvSchm.Visible = true;
                            ddlLvSchm.Visible = true;
                            lblLvSchm.Text = eLeaveUtil.GetTokenValue("EntpGrp2Desc") + " : ";
                        }
                        else if (eLeaveUtil.GetTokenValue("SetEntpLvl") == "2")
                        {
                            trCompany.Visible = true;
                            lblLvSchm.Visible = true;
                            ddlLvSchm.Visible = true;
                            lblCompany.Text = eLeaveUtil.GetTokenValue("EntpGrp1Desc") + " : ";
                            lblLvSchm.Text = eLeaveUtil.GetTokenValue("EntpGrp2Desc") + " : ";
                        }
                    }

                    break;

                // eTraining treats AccessView as raw column indexes, the same way eJob does: '1'
                // shows column i, '0' hides it, and other characters leave it unchanged.
                case "eTraining":
                    sAccessView = eTrainingUtil.GetTokenValue("AccessView");
                    for (int i = 0; i < sAccessView.Length; i++)
                    {
                        char c = sAccessView[i];
                        if (c.ToString() == "1")
                        {
                            DataGrid1.Columns[i].Visible = true;
                        }
                        else
                        {
                            c = sAccessView[i];
                            if (c.ToString() == "0")
                            {
                                DataGrid1.Columns[i].Visible = false;
                            }
                        }
                    }

                    // The Windows ID column is hidden after the loop, so it overrides any
                    // AccessView flag for that index.
                    DataGrid1.Columns[_iWinId].Visible = false;

                    // Batch update shows the checkbox column and batch row together, as in eLeave.
                    if (LoginSession.BatchUpdate == "1")
                    {
                        DataGrid1.Columns[_iChkId].Visible = true;
                        trBatchUpdate.Visible = true;
                    }

                    // The secondary-mail column is set both ways, so SecondaryEmail alone decides
                    // it, and it overrides AccessView.
                    if (eTrainingUtil.GetTokenValue("SecondaryEmail") == "1")
                        DataGrid1.Columns[_iTrainingSecondaryMail].Visible = true;
                    else
                        DataGrid1.Columns[_iTrainingSecondaryMail].Visible = false;

                    // && binds tighter than ||, so each module flag is paired with its own flow.
                    // The picker appears if training applications or LNA use the supervisor flow
                    // code, compared case-insensitively under the current culture.
                    String _sLNAApprFlow = eTrainingUtil.GetTokenValue("LNA_Appr_Flow");
                    String _sTrnAppApprFlow = eTrainingUtil.GetTokenValue("Trn_Appr_Flow");
                    if (eTrainingUtil.GetTokenValue("ApplyTrn") == "1" 
                        && _sTrnAppApprFlow.Equals(TrainingApprFlowSupCode, StringComparison.CurrentCultureIgnoreCase)
                        || eTrainingUtil.GetTokenValue("LNA") == "1"
                            && _sLNAApprFlow.Equals(TrainingApprFlowSupCode, StringComparison.CurrentCultureIgnoreCase))
                    {
                        lblApplyToType.Visible = true;
                        ddlApplyToType.Visible = true;
                        trApplyToType.Visible = true;

                        // ALL is always the first item. The LNA and TRN items are added only for
                        // the flows that matched above.
                        ddlApplyToType.Items.Add(new ListItem(TrainingApplyToALLCode, TrainingApplyToALLCode));
                        if (eTrainingUtil.GetTokenValue("LNA") == "1"
                            && _sLNAApprFlow.Equals(TrainingApprFlowSupCode, StringComparison.CurrentCultureIgnoreCase))
                        {
                            ddlApplyToType.Items.Add(new ListItem(TrainingApplyToLNACode, TrainingApplyToLNACode));
                        }
                        if (eTrainingUtil.GetTokenValue("ApplyTrn") == "1"
                            && _sTrnAppApprFlow.Equals(TrainingApprFlowSupCode, StringComparison.CurrentCultureIgnoreCase))
                        {
                            ddlApplyToType.Items.Add(new ListItem(TrainingApplyToTRNCode, TrainingApplyToTRNCode));
                        }
                    }
                    // Approval categories from GetApprCategoryTable add further items with DESCR
                    // as text and APPR_CODE as value. Blank codes and codes already in the list
                    // are skipped, so an APPR_CODE equal to a fixed code keeps the earlier item.
                    DataTable dtApprCategory = GetApprCategoryTable();
                    if (dtApprCategory != null && dtApprCategory.Rows.Count > 0)
                    {
                        lblApplyToType.Visible = true;
                        ddlApplyToType.Visible = true;
                        trApplyToType.Visible = true;
                        foreach (DataRow drApprCategory in dtApprCategory.Rows)
                        {
                            String _sDescr = drApprCategory["DESCR"].ToString().Trim();
                            String _sApprCode = drApprCategory["APPR_CODE"].ToString().Trim();
                            if (!string.IsNullOrEmpty(_sApprCode) && ddlApplyToType.Items.FindByValue(_sApprCode) == null) ddlApplyToType.Items.Add(new ListItem(_sDescr, _sApprCode));
                        }
                    }

                    // Without SupSetup "1", the picker is hidden no matter what enabled it above.
                    // The items added remain in the list.
                    if (eTrainingUtil.GetTokenValue("SupSetup") != "1")
                    {
                        lblApplyToType.Visible = false;
                        ddlApplyToType.Visible = false;
                        trApplyToType.Visible = false;
                    }

                    // DdlDeptCom turns on these three columns together. The query column follows
                    // whether the user is a report user or an entry officer.
                    if (eTrainingUtil.GetTokenValue("DdlDeptCom") == "1")
                    {
                        DataGrid1.Columns[_iPH].Visible = true;
                        DataGrid1.Columns[_iCH].Visible = true;
                        DataGrid1.Columns[_iADV_ON].Visible = true;
                    }

                    if (eTrainingUtil.GetTokenValue("TrnRptUser") == "1" || eTrainingUtil.GetTokenValue("TrnEntryOfficer") == "1")
                    {
                        DataGrid1.Columns[_iETrainingQuery].Visible = true;
                    }

                    if (eTrainingUtil.GetTokenValue("StandInSup") == "1")
                    {
                        DataGrid1.Columns[_iS_Sup1].Visible = true;
                        DataGrid1.Columns[_iS_Sup2].Visible = true;
                    }

                    // SupApprDepth plays the role that Number_Of_Sup plays for eJob. An empty
                    // value skips captions and levels but still reaches the ViewState step.
                    string sSupDepth = eTrainingUtil.GetTokenValue("SupApprDepth");

                    if (!string.IsNullOrEmpty(sSupDepth))
                    {
                        // Without SupSetup the depth is capped at 3. int.Parse throws a
                        // FormatException on a non-numeric value, and a value such as 4 prompts
                        // and returns before the ViewState step.
                        if (eTrainingUtil.GetTokenValue("SupSetup") != "1")
                        {
                            int iVal = int.Parse(sSupDepth);
                            if (iVal > 3)
                            {
                                MsgBox.MsgPrompt(this.Page, "Please verify your sup_depth parameter.");
                                return;
                            }
                        }

                        if (!string.IsNullOrEmpty(eTrainingUtil.GetTokenValue("SupCaption")))
                        {
                            string[] sSvrCaption = eTrainingUtil.GetTokenValue("SupCaption").Split(',');
                            int iLen = sSvrCaption.Length;

                            // Same textual check as eJob: four captions require the depth to be
                            // exactly "4".
                            if (iLen.ToString() != sSupDepth)
                            {
                                MsgBox.MsgPrompt(this.Page, "Please verify your sup_depth parameter.");
                                return;
                            }

                            // As in eJob, captions map in order to levels _iSup through _iSup6,
                            // and extra captions are ignored.
                            if (sSvrCaption.Length > 5)
                            {
                                DataGrid1.Columns[_iSup6].HeaderText = sSvrCaption[5];
                            }
                            if (sSvrCaption.Length > 4)
                            {
                                DataGrid1.Columns[_iSup5].HeaderText = sSvrCaption[4];
                            }
                            if (sSvrCaption.Length > 3)
                            {
                                DataGrid1.Columns[_iSup4].HeaderText = sSvrCaption[3];
                            }
                            if (sSvrCaption.Length > 2)
                            {
                                DataGrid1.Columns[_iSup3].HeaderText = sSvrCaption[2];
                            }
                            if (sSvrCaption.Length > 1)
                            {
                                DataGrid1.Columns[_iSup2].HeaderText = sSvrCaption[1];
                            }
                            if (sSvrCaption.Length > 0)
                            {
                                DataGrid1.Columns[_iSup].HeaderText = sSvrCaption[0];
                            }
                        }

                        // Depth 6 is tested separately from the else-if chain, so it shows levels
                        // 4 to 6 and changes nothing else.
                        if (sSupDepth == "6")
                        {
                            DataGrid1.Columns[_iSup4].Visible = true;
                            DataGrid1.Columns[_iSup5].Visible = true;
                            DataGrid1.Columns[_iSup6].Visible = true;
                        }

                        // Depth 5 shows levels 4 and 5, 4 shows level 4, 3 changes nothing, 2
                        // hides level 3, and 1 hides levels 2 and 3. Levels 1 to 3 are not shown
                        // here, so they rely on AccessView or the markup.
                        if (sSupDepth == "5")
                        {
                            DataGrid1.Columns[_iSup4].Visible = true;
                            DataGrid1.Columns[_iSup5].Visible = true;
                        }
                        else if (sSupDepth == "4")
                        {
                            DataGrid1.Columns[_iSup4].Visible = true;
                        }
                        else if (sSupDepth == "3")
                        {

                        }
                        else if (sSupDepth == "2")
                        {
                            DataGrid1.Columns[_iSup3].Visible = false;
                        }
                        else if (sSupDepth == "1")
                        {
                            DataGrid1.Columns[_iSup2].Visible = false;
                            DataGrid1.Columns[_iSup3].Visible = false;
                        }
                    }
                    // The query-code table is stored in ViewState under
                    // sViewStateTrnQueryCodeTable so later postbacks can read it. Any early return
                    // above skips this, leaving the entry unset.
                    this.ViewState[sViewStateTrnQueryCodeTable] = this.GetTrnQueryCodeTable();

                    break;

                // eAppraisal only relabels columns and fills the form-type picker. It leaves
                // supervisor columns as they are.
                case "eAppraisal":
                    if (eAppraisalUtil.GetTokenValue("EmpAliasUsed") == "1")
                    {
                        // With aliases in use, the name column header and a new sort option say
                        // Emp Alias, but the selected sort stays EMP_NO.
                        DataGrid1.Columns[_iEmp_Name].HeaderText = "Emp Alias";
                        ddlOrderBy.Items.Add(new ListItem("Emp Alias", "EMP_ALIAS"));
                        ddlOrderBy.SelectedValue = "EMP_NO";
                    }

                    DataGrid1.Columns[_iEAPPAdmin].Visible = true;

                    // Because && binds tighter than ||, the picker appears when OwnApproval and
                    // OnAdminByFormType are both "1", or when OnApprovalFlowByFormtype is "1" on
                    // its own.
                    if (eAppraisalUtil.GetTokenValue("OwnApproval") == "1" && eAppraisalUtil.GetTokenValue("OnAdminByFormType") == "1"
                        || eAppraisalUtil.GetTokenValue("OnApprovalFlowByFormtype") == "1")
                    {
                        trApplyToType.Visible = true;
                        lblApplyToType.Text = "Form Type:";
                        // Global, Performance and Probation are always offered. Promotion and
                        // Demotion are added only when their own tokens are "1".
                        ddlApplyToType.Items.Add(new ListItem("Global", "ALL"));
                        ddlApplyToType.Items.Add(new ListItem("Performance Appraisal", "NORMAL"));
                        ddlApplyToType.Items.Add(new ListItem("Probation Appraisal", "PROBATION"));
                        if (eAppraisalUtil.GetTokenValue("OnPromote") == "1")
                        {
                            ddlApplyToType.Items.Add(new ListItem("Promotion Appraisal", "PROMOTION"));
                        }
                        if (eAppraisalUtil.GetTokenValue("OnDemote") == "1")
                        {
                            ddlApplyToType.Items.Add(new ListItem("Demotion Appraisal", "DEMOTION"));
                        }
                    }

                    break;

                // Payslip hides supervisor levels 1 to 3 unconditionally and reads no tokens.
                case "ePaySlip":
                    DataGrid1.Columns[_iSup].Visible = false;
                    DataGrid1.Columns[_iSup2].Visible = false;
                    DataGrid1.Columns[_iSup3].Visible = false;
                    break;

                default:
                    break;
            }

        }

    }
}
