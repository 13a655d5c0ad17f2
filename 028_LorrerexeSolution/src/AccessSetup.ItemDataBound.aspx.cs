/*
 * Fills in each data row of an access-setup grid as the row is bound, taking one of two paths
 * based on the page's hidden category value. For the training module name or "eJob", it ticks
 * check boxes from hidden "1" labels and fills the training query drop-down. It also reads the
 * SETUP and EMPMISC rows for the row's employee number. For any other category it reads SETUP and
 * E_SETUP0, and for "eLeave" it also reads EMPLOYEE and CODE rows and sets the leave-specific
 * controls. After either path the row's text boxes are trimmed, display names are looked up
 * through GetEmpName for every non-empty employee code box, and for "eJob" the eJob query list is
 * filled. A failed database read records the employee number and query tag in sErrMsg, closes the
 * connection and stops work on that row.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Core;

namespace Lorrerex.eSolution
{
    public partial class AccessSetup : Lorrerex.eSolution.Core.BasePage
    {
        /// <summary>
        /// Runs once per grid item while the grid binds. Only Item and AlternatingItem rows carry
        /// the templated controls and the employee number cell, so header, footer, pager and
        /// separator rows pass through without change.
        /// </summary>
        protected void DataGrid1_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {

            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                // hdCategory is a hidden field on the page, and its value alone decides which
                // branch fills the row.
                string sCategory = hdCategory.Value;

                // Both comparisons ignore case under the current culture, so "EJOB" or "ejob" take
                // this branch. The "eLeave" test in the else branch uses == and so must match case
                // exactly.
                if (!string.IsNullOrEmpty(sCategory) && (sCategory.Equals(TrainingModuleName, StringComparison.CurrentCultureIgnoreCase) 
                        || sCategory.Equals("eJob", StringComparison.CurrentCultureIgnoreCase)))
                {
                    CheckBox p_oChkPHfield;
                    Label p_oLblPHfield;
                    CheckBox p_oChkCHfield;
                    Label p_oLblCHfield;
                    #region eTraining / eJob

                    // The second supervisor box gets the "suptextbox" class only when an EJobToken
                    // is in session and the "Number_Of_Sup" token value is exactly "2".
                    if (this.Session["EJobToken"] != null)
                    {
                        string sToken = eJobUtil.GetTokenValue("Number_Of_Sup");
                        if (sToken == "2")
                        {
                            // FindControl with "as" gives null when the control is not in this
                            // cell, and the null check then skips the class change.
                            TextBox txtSup2 = e.Item.Cells[_iSup2].FindControl("txtSup2") as TextBox;
                            if (txtSup2 != null)
                            {
                                txtSup2.CssClass = "suptextbox";
                            }
                        }
                    }

                    // Each check box takes its state from a bound hidden label beside it. Only a
                    // trimmed text of exactly "1" ticks it; any other value, including empty,
                    // leaves the template's default state.
                    p_oChkPHfield = e.Item.Cells[_iPH].FindControl("chkPH") as CheckBox;
                    p_oLblPHfield = e.Item.Cells[_iPH].FindControl("lblPH") as Label;
                    if (p_oLblPHfield != null)
                    {
                        if (p_oLblPHfield.Text.Trim() == "1")
                        {
                            p_oChkPHfield.Checked = true;
                        }
                    }

                    p_oChkCHfield = e.Item.Cells[_iCH].FindControl("chkCH") as CheckBox;
                    p_oLblCHfield = e.Item.Cells[_iCH].FindControl("lblCH") as Label;
                    if (p_oLblCHfield != null)
                    {
                        if (p_oLblCHfield.Text.Trim() == "1")
                        {
                            p_oChkCHfield.Checked = true;
                        }
                    }

                    // The ADV_ON check box and the training query drop-down apply only to the
                    // training module category, not to eJob.
                    if (sCategory.Equals(TrainingModuleName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        CheckBox p_oChkADVfield = e.Item.Cells[_iADV_ON].FindControl("chkADV_ON") as CheckBox;
                        Label p_oLblADVfield = e.Item.Cells[_iADV_ON].FindControl("lblADV_ON") as Label;
                        if (p_oLblADVfield != null)
                        {
                            if (p_oLblADVfield.Text.Trim() == "1")
                            {
                                p_oChkADVfield.Checked = true;
                            }
                        }

                        //Query Code
                        DataTable oQueryCodeTable = GetQueryCodeTable();
                        // When GetQueryCodeTable returns null, the drop-down keeps only its
                        // template items and no preselection is tried.
                        if (oQueryCodeTable != null)
                        {
                            DropDownList p_oddlQueryETraining = (e.Item.Cells[_iETrainingQuery].FindControl("ddlQueryETraining")) as DropDownList;
                            foreach (DataRow oDR in oQueryCodeTable.Rows)
                            {
                                // Each query code row adds NAME as the visible text and CODE as
                                // the value, so the later FindByValue matches on code. Items are
                                // appended after any that the template already holds.
                                p_oddlQueryETraining.Items.Add(new ListItem(oDR["NAME"].ToString().Trim(), oDR["CODE"].ToString().Trim()));
                            }

                            string sTrnRptUser = eTrainingUtil.GetTokenValue("TrnRptUser");
                            string sTrnEntryOfficer = eTrainingUtil.GetTokenValue("TrnEntryOfficer");
                            // The parameter suffix is "@rpt" when TrnRptUser is "1", which takes
                            // precedence over TrnEntryOfficer. It is "@fficer" when only
                            // TrnEntryOfficer is "1", and empty otherwise, in which case the
                            // filter uses the bare employee number.
                            string sParamValue = string.Empty;
                            if (sTrnRptUser == "1")
                                sParamValue = "@rpt";
                            else if (sTrnEntryOfficer == "1")
                                sParamValue = "@fficer";

                            // The table is read from ViewState under sViewStateTrnQueryCodeTable.
                            // When nothing is stored there, no query code is preselected.
                            DataTable oTrnQueryCodeTable = this.ViewState[sViewStateTrnQueryCodeTable] as DataTable;
                            if (oTrnQueryCodeTable != null)
                            {
                                string sEmpNo = e.Item.Cells[_iEmp_No].Text.Trim();
                                // For example, employee "E01" with TrnRptUser "1" builds the
                                // filter PARAM='E01@rpt' for DataTable.Select.
                                string sParam = "PARAM='" + sEmpNo + sParamValue + "'";
                                DataRow[] oRows = oTrnQueryCodeTable.Select(sParam);
                                // Only the first matching row's MEMO is used, and an empty MEMO
                                // leaves the selection unchanged.
                                if (oRows.Length > 0)
                                {
                                    string sMemo = oRows[0]["MEMO"].ToString().Trim();
                                    if (!string.IsNullOrEmpty(sMemo))
                                    {
                                        // The MEMO is selected only if it equals one of the codes
                                        // just added. A memo with no matching item leaves the list
                                        // as it was.
                                        if (p_oddlQueryETraining.Items.FindByValue(sMemo) != null)
                                        {
                                            p_oddlQueryETraining.Items.FindByValue(sMemo).Selected = true;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // This connection serves only the SETUP read. It is closed before the EMPMISC
                    // read, which opens its own.
                    OpenDB();

                    // Single quotes in the employee number are doubled so the value stays inside
                    // the SQL string literal.
                    string sSql =
                        "select ENTRY_GROUP,SUPREL,SUBCODE,CAT,ENTRY_QUERY from SETUP where EMPID = '" + e.Item.Cells[_iEmp_No].Text.Trim().Replace("'", "''") + "'";
                    DataTable oDT = new DataTable();
                    bool bret = DbConn.OpenTable(sSql, ref oDT);
                    // On failure sErrMsg is replaced with "Emp#: <number> 1. <error>", the
                    // connection is closed, and the method returns. The trimming and name lookups
                    // after the branches are then skipped for this row.
                    if (!bret)
                    {
                        sErrMsg = "Emp#: " + e.Item.Cells[_iEmp_No].Text.Trim() + " 1. " + DbConn.ErrMsg;
                        CloseDB();
                        return;
                    }

                    // Only the first SETUP row is used. Its columns are read by position: 0
                    // ENTRY_GROUP, 1 SUPREL, 2 SUBCODE, 3 CAT, 4 ENTRY_QUERY.
                    if (oDT.Rows.Count > 0)
                    {
                        DataRow oDR = oDT.Rows[0];
                        ((TextBox)e.Item.Cells[_iEntryGroup].FindControl("txtEntryGroup")).Text = oDR[0].ToString().Trim();
                        ((TextBox)e.Item.Cells[_iEntryQuery].FindControl("txtEntryQuery")).Text = oDR[4].ToString().Trim();
                        ((TextBox)e.Item.Cells[_iSupRel].FindControl("txtSupRel")).Text = oDR[1].ToString().Trim();
                        // SUBCODE goes into the assign-to box only when it differs from the row's
                        // own employee number. With employee "E01", a SUBCODE of "E01" leaves the
                        // box untouched, while "E07" shows "E07".
                        if (e.Item.Cells[_iEmp_No].Text.Trim() != oDR[2].ToString().Trim()) ((TextBox)e.Item.Cells[_iAssignTo].FindControl("txtAssignTo")).Text = oDR[2].ToString().Trim();
                        // CAT must be lowercase "hr" after trimming to tick chkCat; "HR" leaves it
                        // unticked.
                        if (oDR[3].ToString().Trim() == "hr") ((CheckBox)e.Item.Cells[_iCat].FindControl("chkCat")).Checked = true;
                    }

                    oDT.Dispose();
                    CloseDB();

                    #region Secondary Email

                    // The secondary mail box sits in the _iTrainingSecondaryMail cell, and the
                    // employee number is trimmed through the ToTrim extension.
                    TextBox txtSecondaryMail = e.Item.Cells[_iTrainingSecondaryMail].FindControl("txtSecondaryMail") as TextBox;
                    string sMiscEmpNo = e.Item.Cells[_iEmp_No].Text.ToTrim();
                    string sSql2 = "select * from EMPMISC where EMP_NO ='" + sMiscEmpNo.Replace("'", "''") + "'";
                    DataTable oDT2 = new DataTable();
                    OpenDB();
                    // The boolean result here does not end the method the way the SETUP read does.
                    // The box is filled only when a row came back, from its CHAR2 column.
                    bret = DbConn.OpenTable(sSql2, ref oDT2);
                    if (oDT2 != null && oDT2.Rows.Count > 0)
                        txtSecondaryMail.Text = oDT2.Rows[0]["CHAR2"].ToTrim();
                    oDT2.Dispose();
                    CloseDB();

                    #endregion
                    #endregion
                }
                else
                {
                // This branch covers every other category, including an empty hdCategory. A single
                // connection stays open across all of its reads until the CloseDB at the end.
                OpenDB();

                // The same SETUP query also reads LEAVE_HID_CAL, which the code accesses by name
                // rather than by position.
                string sSql =
                    "select ENTRY_GROUP,SUPREL,SUBCODE,CAT,ENTRY_QUERY,LEAVE_HID_CAL from SETUP where EMPID = '" + e.Item.Cells[_iEmp_No].Text.Trim().Replace("'", "''") + "'";
                DataTable oDT = new DataTable();
                bool bret = DbConn.OpenTable(sSql, ref oDT);
                if (!bret)
                {
                    sErrMsg = "Emp#: " + e.Item.Cells[_iEmp_No].Text.Trim() + " 1. " + DbConn.ErrMsg;
                    CloseDB();
                    return;
                }

                if (oDT.Rows.Count > 0)
                {
                    DataRow oDR = oDT.Rows[0];
                    ((TextBox)e.Item.Cells[_iEntryGroup].FindControl("txtEntryGroup")).Text = oDR[0].ToString().Trim();
                    ((TextBox)e.Item.Cells[_iEntryQuery].FindControl("txtEntryQuery")).Text = oDR[4].ToString().Trim();
                    ((TextBox)e.Item.Cells[_iSupRel].FindControl("txtSupRel")).Text = oDR[1].ToString().Trim();
                    // A non-empty LEAVE_HID_CAL is selected only if the ddlHidCal list holds that
                    // value; otherwise the current selection stays. An empty stored value sets
                    // SelectedValue to the empty string.
                    if (!string.IsNullOrEmpty(oDR["LEAVE_HID_CAL"].ToTrim()))
                    {
                        if (((DropDownList)e.Item.Cells[_iHidCal].FindControl("ddlHidCal")).Items.FindByValue(oDR["LEAVE_HID_CAL"].ToTrim()) != null)
                            ((DropDownList)e.Item.Cells[_iHidCal].FindControl("ddlHidCal")).SelectedValue = oDR["LEAVE_HID_CAL"].ToTrim();
                    }
                    else ((DropDownList)e.Item.Cells[_iHidCal].FindControl("ddlHidCal")).SelectedValue = "";
                    // The same SUBCODE and "hr" rules as the training branch apply here.
                    if (e.Item.Cells[_iEmp_No].Text.Trim() != oDR[2].ToString().Trim()) ((TextBox)e.Item.Cells[_iAssignTo].FindControl("txtAssignTo")).Text = oDR[2].ToString().Trim();
                    if (oDR[3].ToString().Trim() == "hr") ((CheckBox)e.Item.Cells[_iCat].FindControl("chkCat")).Checked = true;
                }
                oDT.Dispose();

                // Reads the SwitchCompany setting for this employee from E_SETUP0, and the first
                // row's VALUE goes into txtSwitchCompany.
                sSql = "select VALUE from E_SETUP0 where PARAM = '" + e.Item.Cells[_iEmp_No].Text.Trim().Replace("'", "''") + "' and CATEGORY = 'SwitchCompany'";
                DataTable oDT1 = new DataTable();
                bret = DbConn.OpenTable(sSql,ref oDT1);
                // The number after the employee in sErrMsg tells which read failed: 1 for SETUP, 2
                // for E_SETUP0, 3 for EMPLOYEE, 4 for CODE.
                if (!bret)
                {
                    sErrMsg = "Emp#: " + e.Item.Cells[_iEmp_No].Text.Trim() + " 2. " + DbConn.ErrMsg;
                    CloseDB();
                    return;
                }

                if (oDT1.Rows.Count > 0)
                {
                    DataRow oDR1 = oDT1.Rows[0];
                    ((TextBox)e.Item.Cells[_iSwitchCompany].FindControl("txtSwitchCompany")).Text = oDR1[0].ToString().Trim();
                }
                oDT1.Dispose();

                // The eLeave-only steps follow and use an exact, case-sensitive comparison.
                if (sCategory == "eLeave")
                {
                    // When the CCApprsAppr token is "1", the bound hidden value is trimmed in
                    // place, and a value of "1" ticks chkCCapprsappr.
                    if (eLeaveUtil.GetTokenValue("CCApprsAppr") == "1")
                    {
                        ((HiddenField)e.Item.Cells[_iNotCCApprAppr].FindControl("hfCCapprsappr")).Value = ((HiddenField)e.Item.Cells[_iNotCCApprAppr].FindControl("hfCCapprsappr")).Value.Trim();
                        if (((HiddenField)e.Item.Cells[_iNotCCApprAppr].FindControl("hfCCapprsappr")).Value == "1") ((CheckBox)e.Item.Cells[_iNotCCApprAppr].FindControl("chkCCapprsappr")).Checked = true;
                    }

                    // When the StinBy token is "1", STIN_BY, STIN2_BY and STIN3_BY from the
                    // EMPLOYEE row fill the three "by" boxes in that order.
                    if (eLeaveUtil.GetTokenValue("StinBy") == "1")
                    {
                        sSql = "select STIN_BY,STIN2_BY,STIN3_BY from EMPLOYEE where EMP_NO = '" + e.Item.Cells[_iEmp_No].Text.Trim().Replace("'", "''") + "'";
                        DataTable oDT2 = new DataTable();
                        bret = DbConn.OpenTable(sSql, ref oDT2);
                        if (!bret)
                        {
                            sErrMsg = "Emp No: " + e.Item.Cells[_iEmp_No].Text.Trim() + " 3. " + DbConn.ErrMsg;
                            CloseDB();
                            return;
                        }

                        if (oDT2.Rows.Count > 0)
                        {
                            DataRow oDR2 = oDT2.Rows[0];
                            ((TextBox)e.Item.Cells[_iStinBy].FindControl("txtStinBy")).Text = oDR2[0].ToString().Trim();
                            ((TextBox)e.Item.Cells[_iStin2By].FindControl("txtStin2By")).Text = oDR2[1].ToString().Trim();
                            ((TextBox)e.Item.Cells[_iStin3By].FindControl("txtStin3By")).Text = oDR2[2].ToString().Trim();
                        }
                        oDT2.Dispose();
                    }

                    // The variable holds the leave code selected on the page, not SQL text.
                    string sSql2 = ddlLeaveCode.SelectedValue.Trim();
                    if (sSql2 != "")
                    {
                        ((TextBox)e.Item.Cells[_iSup].FindControl("txtSup")).Text = "";
                        ((TextBox)e.Item.Cells[_iSup2].FindControl("txtSup2")).Text = "";
                        ((TextBox)e.Item.Cells[_iSup3].FindControl("txtSup3")).Text = "";
                        ((TextBox)e.Item.Cells[_iSup4].FindControl("txtSup4")).Text = "";
                        ((TextBox)e.Item.Cells[_iSup5].FindControl("txtSup5")).Text = "";
                        ((TextBox)e.Item.Cells[_iStin].FindControl("txtStin")).Text = "";
                        ((TextBox)e.Item.Cells[_iStin2].FindControl("txtStin2")).Text = "";
                        ((TextBox)e.Item.Cells[_iStin3].FindControl("txtStin3")).Text = "";
                        ((TextBox)e.Item.Cells[_iStin4].FindControl("txtStin4")).Text = "";
                        ((TextBox)e.Item.Cells[_iStin5].FindControl("txtStin5")).Text = "";

                        // Looks up the LVS code row whose CODE is the selected leave code and
                        // whose [DESC] is the employee number. DESC is bracketed because it is a
                        // SQL keyword. The BK_SUP columns are selected but not read below.
                        sSql = "select CODE,[DESC],SUP1,SUP2,SUP3,SUP4,SUP5,S_SUP1,S_SUP2,S_SUP3,S_SUP4,S_SUP5,BK_SUP1,BK_SUP2,BK_SUP3 from CODE where CATEGORY = 'LVS' and CODE = '" + sSql2.Replace("'", "''") + "' and [DESC] = '" + e.Item.Cells[_iEmp_No].Text.Trim().Replace("'", "''") + "'";
                        DataTable oDT2 = new DataTable();
                        bret = DbConn.OpenTable(sSql, ref oDT2);
                        if (!bret)
                        {
                            sErrMsg = "Emp No: " + e.Item.Cells[_iEmp_No].Text.Trim() + " 4. " + DbConn.ErrMsg;
                            CloseDB();
                            return;
                        }

                        // SUP1 to SUP5 fill txtSup to txtSup5, and S_SUP1 to S_SUP5 fill txtStin
                        // to txtStin5.
                        if (oDT2.Rows.Count > 0)
                        {
                            DataRow oDR = oDT2.Rows[0];
                            ((TextBox)e.Item.Cells[_iSup].FindControl("txtSup")).Text = oDR["SUP1"].ToString().Trim();
                            ((TextBox)e.Item.Cells[_iSup2].FindControl("txtSup2")).Text = oDR["SUP2"].ToString().Trim();
                            ((TextBox)e.Item.Cells[_iSup3].FindControl("txtSup3")).Text = oDR["SUP3"].ToString().Trim();
                            ((TextBox)e.Item.Cells[_iSup4].FindControl("txtSup4")).Text = oDR["SUP4"].ToString().Trim();
                            ((TextBox)e.Item.Cells[_iSup5].FindControl("txtSup5")).Text = oDR["SUP5"].ToString().Trim();
                            ((TextBox)e.Item.Cells[_iStin].FindControl("txtStin")).Text = oDR["S_SUP1"].ToString().Trim();
                            ((TextBox)e.Item.Cells[_iStin2].FindControl("txtStin2")).Text = oDR["S_SUP2"].ToString().Trim();
                            ((TextBox)e.Item.Cells[_iStin3].FindControl("txtStin3")).Text = oDR["S_SUP3"].ToString().Trim();
                            ((TextBox)e.Item.Cells[_iStin4].FindControl("txtStin4")).Text = oDR["S_SUP4"].ToString().Trim();
                            ((TextBox)e.Item.Cells[_iStin5].FindControl("txtStin5")).Text = oDR["S_SUP5"].ToString().Trim();
                        }
                        oDT2.Dispose();
                    }

                    ((DropDownList)e.Item.Cells[_iChkLvRep].FindControl("cboChkLvRep")).SelectedIndex = 0;

                    // The list starts at index 0. The loop then picks the last item whose value
                    // equals the bound label text, and if none matches, index 0 stays.
                    if (((Label)e.Item.Cells[_iChkLvRep].FindControl("lblChkLvRep")).Text.Trim() != "")
                    {
                        string sChkLvRep = ((Label)e.Item.Cells[_iChkLvRep].FindControl("lblChkLvRep")).Text.Trim();
                        for (int iIndex = 0; iIndex < ((DropDownList)e.Item.Cells[_iChkLvRep].FindControl("cboChkLvRep")).Items.Count; iIndex++)
                            if (((DropDownList)e.Item.Cells[_iChkLvRep].FindControl("cboChkLvRep")).Items[iIndex].Value == sChkLvRep)
                                ((DropDownList)e.Item.Cells[_iChkLvRep].FindControl("cboChkLvRep")).SelectedIndex = iIndex;
                    }

                    // A bound entry method of exactly "D" after trimming ticks chkEntMethod.
                    if (((Label)e.Item.Cells[_iEntMethod].FindControl("lblEntMethod")).Text.Trim() == "D")
                    {
                        ((CheckBox)e.Item.Cells[_iEntMethod].FindControl("chkEntMethod")).Checked = true;
                    }
                }

                // Closes the connection shared by this branch's reads. Each early return above
                // closes it itself.
                CloseDB();
                }
                
                ((TextBox)e.Item.Cells[_iEmail].FindControl("txtEmail")).Text = ((TextBox)e.Item.Cells[_iEmail].FindControl("txtEmail")).Text.Trim();
                ((TextBox)e.Item.Cells[_iSup].FindControl("txtSup")).Text = ((TextBox)e.Item.Cells[_iSup].FindControl("txtSup")).Text.Trim();
                ((TextBox)e.Item.Cells[_iSup2].FindControl("txtSup2")).Text = ((TextBox)e.Item.Cells[_iSup2].FindControl("txtSup2")).Text.Trim();
                ((TextBox)e.Item.Cells[_iSup3].FindControl("txtSup3")).Text = ((TextBox)e.Item.Cells[_iSup3].FindControl("txtSup3")).Text.Trim();
                ((TextBox)e.Item.Cells[_iSup4].FindControl("txtSup4")).Text = ((TextBox)e.Item.Cells[_iSup4].FindControl("txtSup4")).Text.Trim();
                ((TextBox)e.Item.Cells[_iSup5].FindControl("txtSup5")).Text = ((TextBox)e.Item.Cells[_iSup5].FindControl("txtSup5")).Text.Trim();
                ((TextBox)e.Item.Cells[_iStin].FindControl("txtStin")).Text = ((TextBox)e.Item.Cells[_iStin].FindControl("txtStin")).Text.Trim();
                ((TextBox)e.Item.Cells[_iStin2].FindControl("txtStin2")).Text = ((TextBox)e.Item.Cells[_iStin2].FindControl("txtStin2")).Text.Trim();
                ((TextBox)e.Item.Cells[_iStin3].FindControl("txtStin3")).Text = ((TextBox)e.Item.Cells[_iStin3].FindControl("txtStin3")).Text.Trim();
                ((TextBox)e.Item.Cells[_iStin4].FindControl("txtStin4")).Text = ((TextBox)e.Item.Cells[_iStin4].FindControl("txtStin4")).Text.Trim();
                ((TextBox)e.Item.Cells[_iStin5].FindControl("txtStin5")).Text = ((TextBox)e.Item.Cells[_iStin5].FindControl("txtStin5")).Text.Trim();
                ((TextBox)e.Item.Cells[_iApplyStp].FindControl("txtApplyStp")).Text = ((TextBox)e.Item.Cells[_iApplyStp].FindControl("txtApplyStp")).Text.Trim();
                ((TextBox)e.Item.Cells[_iQueryRP].FindControl("txtQueryRP")).Text = ((TextBox)e.Item.Cells[_iQueryRP].FindControl("txtQueryRP")).Text.Trim();
                ((TextBox)e.Item.Cells[_iQueryRP2].FindControl("txtQueryRP2")).Text = ((TextBox)e.Item.Cells[_iQueryRP2].FindControl("txtQueryRP2")).Text.Trim();

                ((TextBox)e.Item.Cells[_iStin_2].FindControl("txtStin_2")).Text = ((TextBox)e.Item.Cells[_iStin_2].FindControl("txtStin_2")).Text.Trim();
                ((TextBox)e.Item.Cells[_iStin2_2].FindControl("txtStin2_2")).Text = ((TextBox)e.Item.Cells[_iStin2_2].FindControl("txtStin2_2")).Text.Trim();
                ((TextBox)e.Item.Cells[_iStin3_2].FindControl("txtStin3_2")).Text = ((TextBox)e.Item.Cells[_iStin3_2].FindControl("txtStin3_2")).Text.Trim();
                ((TextBox)e.Item.Cells[_iStin4_2].FindControl("txtStin4_2")).Text = ((TextBox)e.Item.Cells[_iStin4_2].FindControl("txtStin4_2")).Text.Trim();
                ((TextBox)e.Item.Cells[_iStin5_2].FindControl("txtStin5_2")).Text = ((TextBox)e.Item.Cells[_iStin5_2].FindControl("txtStin5_2")).Text.Trim();

                ((TextBox)e.Item.Cells[_iStin_3].FindControl("txtStin_3")).Text = ((TextBox)e.Item.Cells[_iStin_3].FindControl("txtStin_3")).Text.Trim();
                ((TextBox)e.Item.Cells[_iStin2_3].FindControl("txtStin2_3")).Text = ((TextBox)e.Item.Cells[_iStin2_3].FindControl("txtStin2_3")).Text.Trim();
                ((TextBox)e.Item.Cells[_iStin3_3].FindControl("txtStin3_3")).Text = ((TextBox)e.Item.Cells[_iStin3_3].FindControl("txtStin3_3")).Text.Trim();
                ((TextBox)e.Item.Cells[_iStin4_3].FindControl("txtStin4_3")).Text = ((TextBox)e.Item.Cells[_iStin4_3].FindControl("txtStin4_3")).Text.Trim();
                ((TextBox)e.Item.Cells[_iStin5_3].FindControl("txtStin5_3")).Text = ((TextBox)e.Item.Cells[_iStin5_3].FindControl("txtStin5_3")).Text.Trim();
                ((TextBox)e.Item.Cells[_iChildNo].FindControl("txtChildNo")).Text = ((TextBox)e.Item.Cells[_iChildNo].FindControl("txtChildNo")).Text.Trim();
                ((TextBox)e.Item.Cells[_iWinId].FindControl("txtWinId")).Text = ((TextBox)e.Item.Cells[_iWinId].FindControl("txtWinId")).Text.Trim();
                ((TextBox)e.Item.Cells[_iMobilePhone].FindControl("txtMobilePhone")).Text = ((TextBox)e.Item.Cells[_iMobilePhone].FindControl("txtMobilePhone")).Text.Trim();
                ((TextBox)e.Item.Cells[_iStinBy].FindControl("txtStinBy")).Text = ((TextBox)e.Item.Cells[_iStinBy].FindControl("txtStinBy")).Text.Trim();
                ((TextBox)e.Item.Cells[_iStin2By].FindControl("txtStin2By")).Text = ((TextBox)e.Item.Cells[_iStinBy].FindControl("txtStin2By")).Text.Trim();
                ((TextBox)e.Item.Cells[_iStin3By].FindControl("txtStin3By")).Text = ((TextBox)e.Item.Cells[_iStinBy].FindControl("txtStin3By")).Text.Trim();
                ((TextBox)e.Item.Cells[_iSupList].FindControl("txtSupList")).Text = ((TextBox)e.Item.Cells[_iSupList].FindControl("txtSupList")).Text.Trim();
                ((TextBox)e.Item.Cells[_iSupList2].FindControl("txtSupList2")).Text = ((TextBox)e.Item.Cells[_iSupList2].FindControl("txtSupList2")).Text.Trim();
                ((TextBox)e.Item.Cells[_iSupList3].FindControl("txtSupList3")).Text = ((TextBox)e.Item.Cells[_iSupList3].FindControl("txtSupList3")).Text.Trim();
                ((TextBox)e.Item.Cells[_iSupList4].FindControl("txtSupList4")).Text = ((TextBox)e.Item.Cells[_iSupList4].FindControl("txtSupList4")).Text.Trim();
                ((TextBox)e.Item.Cells[_iSupList5].FindControl("txtSupList5")).Text = ((TextBox)e.Item.Cells[_iSupList5].FindControl("txtSupList5")).Text.Trim();
                ((TextBox)e.Item.Cells[_iSection].FindControl("txtSectionCode")).Text = ((TextBox)e.Item.Cells[_iSection].FindControl("txtSectionCode")).Text.Trim();
                ((TextBox)e.Item.Cells[_iCompany].FindControl("txCompanyCode")).Text = ((TextBox)e.Item.Cells[_iCompany].FindControl("txCompanyCode")).Text.Trim();
                ((TextBox)e.Item.Cells[_iSvisor].FindControl("txtSvisor")).Text = ((TextBox)e.Item.Cells[_iSvisor].FindControl("txtSvisor")).Text.Trim();
                ((TextBox)e.Item.Cells[_iEJob].FindControl("txtEJobAccess")).Text = ((TextBox)e.Item.Cells[_iEJob].FindControl("txtEJobAccess")).Text.Trim();
                ((TextBox)e.Item.Cells[_iERecr].FindControl("txtERecruitAccess")).Text = ((TextBox)e.Item.Cells[_iERecr].FindControl("txtERecruitAccess")).Text.Trim();

                // Trimming above means a box holding only spaces counts as empty here. Each
                // non-empty code box gets its label from GetEmpName, and empty boxes leave their
                // label as bound.
                if (((TextBox)e.Item.Cells[_iSup].FindControl("txtSup")).Text != "")
                    ((Label)e.Item.Cells[_iSup].FindControl("lblSup")).Text = GetEmpName(((TextBox)e.Item.Cells[_iSup].FindControl("txtSup")).Text.Trim());

                if (((TextBox)e.Item.Cells[_iSup2].FindControl("txtSup2")).Text != "")
                    ((Label)e.Item.Cells[_iSup2].FindControl("lblSup2")).Text = GetEmpName(((TextBox)e.Item.Cells[_iSup2].FindControl("txtSup2")).Text.Trim());

                if (((TextBox)e.Item.Cells[_iSup3].FindControl("txtSup3")).Text != "")
                    ((Label)e.Item.Cells[_iSup3].FindControl("lblSup3")).Text = GetEmpName(((TextBox)e.Item.Cells[_iSup3].FindControl("txtSup3")).Text.Trim());

                if (((TextBox)e.Item.Cells[_iSup4].FindControl("txtSup4")).Text != "")
                    ((Label)e.Item.Cells[_iSup4].FindControl("lblSup4")).Text = GetEmpName(((TextBox)e.Item.Cells[_iSup4].FindControl("txtSup4")).Text.Trim());

                if (((TextBox)e.Item.Cells[_iSup5].FindControl("txtSup5")).Text != "")
                    ((Label)e.Item.Cells[_iSup5].FindControl("lblSup5")).Text = GetEmpName(((TextBox)e.Item.Cells[_iSup5].FindControl("txtSup5")).Text.Trim());

                if (((TextBox)e.Item.Cells[_iSup6].FindControl("txtSup6")).Text != "")
                    ((Label)e.Item.Cells[_iSup6].FindControl("lblSup6")).Text = GetEmpName(((TextBox)e.Item.Cells[_iSup6].FindControl("txtSup6")).Text.Trim());

                if (((TextBox)e.Item.Cells[_iStin].FindControl("txtStin")).Text != "")
                    ((Label)e.Item.Cells[_iStin].FindControl("lblStin")).Text = GetEmpName(((TextBox)e.Item.Cells[_iStin].FindControl("txtStin")).Text.Trim());

                if (((TextBox)e.Item.Cells[_iStin2].FindControl("txtStin2")).Text != "")
                    ((Label)e.Item.Cells[_iStin2].FindControl("lblStin2")).Text = GetEmpName(((TextBox)e.Item.Cells[_iStin2].FindControl("txtStin2")).Text.Trim());

                if (((TextBox)e.Item.Cells[_iStin3].FindControl("txtStin3")).Text != "")
                    ((Label)e.Item.Cells[_iStin3].FindControl("lblStin3")).Text = GetEmpName(((TextBox)e.Item.Cells[_iStin3].FindControl("txtStin3")).Text.Trim());

                if (((TextBox)e.Item.Cells[_iStin4].FindControl("txtStin4")).Text != "")
                    ((Label)e.Item.Cells[_iStin4].FindControl("lblStin4")).Text = GetEmpName(((TextBox)e.Item.Cells[_iStin4].FindControl("txtStin4")).Text.Trim());

                if (((TextBox)e.Item.Cells[_iStin5].FindControl("txtStin5")).Text != "")
                    ((Label)e.Item.Cells[_iStin5].FindControl("lblStin5")).Text = GetEmpName(((TextBox)e.Item.Cells[_iStin5].FindControl("txtStin5")).Text.Trim());

                if (((TextBox)e.Item.Cells[_iStinBy].FindControl("txtStinBy")).Text != "")
                    ((Label)e.Item.Cells[_iStinBy].FindControl("lblStinBy")).Text = GetEmpName(((TextBox)e.Item.Cells[_iStinBy].FindControl("txtStinBy")).Text.Trim());

                if (((TextBox)e.Item.Cells[_iStin2By].FindControl("txtStin2By")).Text != "")
                    ((Label)e.Item.Cells[_iStin2By].FindControl("lblStin2By")).Text = GetEmpName(((TextBox)e.Item.Cells[_iStin2By].FindControl("txtStin2By")).Text.Trim());

                if (((TextBox)e.Item.Cells[_iStin3By].FindControl("txtStin3By")).Text != "")
                ((Label)e.Item.Cells[_iStin3By].FindControl("lblStin3By")).Text = GetEmpName(((TextBox)e.Item.Cells[_iStin3By].FindControl("txtStin3By")).Text.Trim());

                if (((TextBox)e.Item.Cells[_iS_Sup1].FindControl("txtS_Sup1")).Text != "")
                ((Label)e.Item.Cells[_iS_Sup1].FindControl("lblS_Sup1")).Text = GetEmpName(((TextBox)e.Item.Cells[_iS_Sup1].FindControl("txtS_Sup1")).Text.Trim());

                if (((TextBox)e.Item.Cells[_iS_Sup2].FindControl("txtS_Sup2")).Text != "")
                ((Label)e.Item.Cells[_iS_Sup2].FindControl("lblS_Sup2")).Text = GetEmpName(((TextBox)e.Item.Cells[_iS_Sup2].FindControl("txtS_Sup2")).Text.Trim());

                // This eJob step runs after the common trimming and name lookups, so it is reached
                // only when the earlier SETUP read succeeded.
                if (!string.IsNullOrEmpty(hdCategory.Value) && hdCategory.Value.Equals("eJob", StringComparison.CurrentCultureIgnoreCase))
                {
                    DataTable oQueryCodeTable = GetQueryCodeTable();
                    if (oQueryCodeTable != null)
                    {
                        // Unlike the training list, this list uses CODE as both text and value.
                        DropDownList p_oddlQueryEJob = (e.Item.Cells[_iQueryEJob].FindControl("ddlQueryEJob")) as DropDownList;
                        foreach (DataRow oDR in oQueryCodeTable.Rows)
                        {
                            p_oddlQueryEJob.Items.Add(new ListItem(oDR["CODE"].ToString().Trim(), oDR["CODE"].ToString().Trim()));
                        }

                        // The bound label supplies the code to preselect. An empty code, or one
                        // not in the list, leaves the selection unchanged.
                        string sQueryCode = ((Label)e.Item.Cells[_iQueryEJob].FindControl("lblQueryEJob")).Text.Trim();
                        if (!string.IsNullOrEmpty(sQueryCode))
                        {
                            if (p_oddlQueryEJob.Items.FindByValue(sQueryCode) != null)
                            {
                                p_oddlQueryEJob.Items.FindByValue(sQueryCode).Selected = true;
                            }
                        }
                    }

                    // The exclude flag is applied only when its column cell is visible. "Y" in any
                    // case ticks chkExcludeRP.
                    if (e.Item.Cells[_iExcludeRP].Visible)
                    {
                        string sExcludeRP = (e.Item.Cells[_iExcludeRP].FindControl("lblExcludeRP") as Label).Text.Trim();
                        if (sExcludeRP.Equals("Y", StringComparison.CurrentCultureIgnoreCase))
                        {
                            (e.Item.Cells[_iExcludeRP].FindControl("chkExcludeRP") as CheckBox).Checked = true;
                        }
                    }
                }

            }// if
        }


    }
}
