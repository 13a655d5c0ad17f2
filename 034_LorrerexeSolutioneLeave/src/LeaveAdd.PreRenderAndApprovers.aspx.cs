/*
 * Renders the leave-entitlement summary and fills the approver drop-downs of the leave entry page:
 * the authoriser list, the CD officer list and the supervisor lists. Page_PreRender applies only
 * when ELeaveSession.LblEntInfo holds a template. In that case it hides the separate entitlement
 * fields and shows one label, built by putting their values into the template. Each Fill method
 * follows the same path through the shared DbConn. It clears its list, queries EMPLOYEE (and for
 * some settings SETUP, for people of other companies) and adds one item per row. It then
 * preselects a default approver, appending that person by name when the query did not return them.
 * On a failed query a Fill method shows DbConn.ErrMsg, calls CloseDB and returns false.
 * GenerateDownloadUrl separately builds an encrypted attachment link.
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
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.Misc.Utils;
namespace Lorrerex.eSolution.eLeave
{
    public partial class LeaveAdd : ELeaveBasePage
    {
        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal built by
        /// concatenation, e.g. O'Neil becomes O''Neil; null becomes an empty string.
        /// </summary>
        private static string EscapeSql(string sValue)
        {
            if (sValue == null)
                return "";
            return sValue.Replace("'", "''");
        }

        /// <summary>
        /// Runs in PreRender, after control event handlers have run, so the summary uses the text
        /// boxes' final values for this request.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            // With an empty template the individual fields stay visible and no summary label is
            // added.
            if (ELeaveSession.LblEntInfo != "")
            {
          
                // Hidden controls keep their Text on the server, and the replacements below still
                // read it; only their rendering stops. Some text boxes read below, such as
                // txtTotalTaken or txtOIL, are not hidden here.
                lblFullEntitle.Visible = false;
                lblBF.Visible = false;
                lblCurrentEntitle.Visible = false;
                lblTaken.Visible = false;
                lblBalance.Visible = false;
                lblAdjust.Visible = false;
                txtFullEntitle.Visible = false;
                txtBF.Visible = false;
                txtCurrentEntitle.Visible = false;
                txtTaken.Visible = false;
                txtBalance.Visible = false;
                txtAdjust.Visible = false;
                txtYtdAllocation.Visible = false;
                txtBfMinusTaken.Visible = false;
                txtBfMinusTotalTaken.Visible = false;
                txtFullBfMinusTaken.Visible = false;
                
                // The label is created on every request because controls added at run time are not
                // kept across postbacks; it is added to pnlLeaveInfo at the end.
                Label LabelLeaveInfo = new Label();
                LabelLeaveInfo.Text = ELeaveSession.LblEntInfo;

                // Tokens that begin with #BF are replaced before the bare #BF. Replacing #BF first
                // would turn #BFMINUSTAKEN into the BF value followed by MINUSTAKEN. Keep longer
                // tokens ahead of any shorter token that is their prefix.
                LabelLeaveInfo.Text = LabelLeaveInfo.Text.Replace("#BFMINUSTAKEN", txtBfMinusTaken.Text);
                LabelLeaveInfo.Text = LabelLeaveInfo.Text.Replace("#BFMINUSTOTALTAKEN", txtBfMinusTotalTaken.Text);
                LabelLeaveInfo.Text = LabelLeaveInfo.Text.Replace("#TXBFMINUSTOTALTAKEN", txtTxBfMinusTotalTaken.Text);
                LabelLeaveInfo.Text = LabelLeaveInfo.Text.Replace("#TXTTOCLEAR", txtToClear.Text);
                LabelLeaveInfo.Text = LabelLeaveInfo.Text.Replace("#FULLBFMINUSTAKEN", txtFullBfMinusTaken.Text);
                LabelLeaveInfo.Text = LabelLeaveInfo.Text.Replace("#BFMINUSTTAKENADJU", txtBfMinusTTakenAdju.Text);

                LabelLeaveInfo.Text = LabelLeaveInfo.Text.Replace("#BF", txtBF.Text);
                LabelLeaveInfo.Text = LabelLeaveInfo.Text.Replace("#FULLENTITLE", txtFullEntitle.Text);
                LabelLeaveInfo.Text = LabelLeaveInfo.Text.Replace("#ADJUST", txtAdjust.Text);
                LabelLeaveInfo.Text = LabelLeaveInfo.Text.Replace("#CURRENTENTITLE", txtCurrentEntitle.Text);
                // #TAKEN does not clash with #TOTALTAKEN or #LOGINTAKEN, because in those tokens
                // other letters follow the '#'; the same holds for #BALANCE and #TOTALBALANCE.
                LabelLeaveInfo.Text = LabelLeaveInfo.Text.Replace("#TAKEN", txtTaken.Text);
                LabelLeaveInfo.Text = LabelLeaveInfo.Text.Replace("#BALANCE", txtBalance.Text);
                LabelLeaveInfo.Text = LabelLeaveInfo.Text.Replace("#FULLYEAR", txtFullYear.Text);
                LabelLeaveInfo.Text = LabelLeaveInfo.Text.Replace("#TOTALTAKEN", txtTotalTaken.Text);
                LabelLeaveInfo.Text = LabelLeaveInfo.Text.Replace("#TOTALBALANCE", txtTotalBalance.Text);
                LabelLeaveInfo.Text = LabelLeaveInfo.Text.Replace("#OIL", txtOIL.Text);
                LabelLeaveInfo.Text = LabelLeaveInfo.Text.Replace("#TOTALENTITLE", txtTotalEntitle.Text);
                LabelLeaveInfo.Text = LabelLeaveInfo.Text.Replace("#YTDALLOCATION", txtYtdAllocation.Text);
                LabelLeaveInfo.Text = LabelLeaveInfo.Text.Replace("#FORFEIT", txtForfeit.Text);
                LabelLeaveInfo.Text = LabelLeaveInfo.Text.Replace("#LOGINENTITLE", txtLoginPeriodEntitle.Text);
                LabelLeaveInfo.Text = LabelLeaveInfo.Text.Replace("#LOGINBALANCE", txtLoginPeriodBalInfo.Text);
                LabelLeaveInfo.Text = LabelLeaveInfo.Text.Replace("#LOGINTAKEN", txtLoginPeriodTakenInfo.Text);

              if (!string.IsNullOrEmpty(txtCurrentEntitle.Text) && !string.IsNullOrEmpty(txtTotalTaken.Text))
              {
                  double k = Convert.ToDouble(txtCurrentEntitle.Text) - Convert.ToDouble(txtTotalTaken.Text);
                  LabelLeaveInfo.Text = LabelLeaveInfo.Text.Replace("#[CURRENTENTITLE-TOTALTAKEN]", k.ToString());
              }
              else
                  LabelLeaveInfo.Text = LabelLeaveInfo.Text.Replace("#[CURRENTENTITLE-TOTALTAKEN]", string.Empty);
              // A Label writes its Text without HTML encoding, so markup in the template is
              // rendered as markup.
              pnlLeaveInfo.Controls.Add(LabelLeaveInfo);
            }
        }

        /// <summary>
        /// Fills the authoriser list behind a blank first item, which stands for no authoriser
        /// chosen. Returns false after a message when a query or the name lookup fails.
        /// </summary>
        private bool FillDDLAuthoriser()
        {
            ddlAuthoriser.Items.Clear();
            ddlAuthoriser.Items.Add("");

            string sSQL = string.Empty;
            // With AuthrEJob "1" the candidates are the people named as authoriser or deputy on
            // SL_CODE rows of category JC; UNION drops rows repeated in both roles. Otherwise the
            // candidates are employees with IS_EPF_OLD = 'T'. Each query ends in "order by " for
            // the sort columns appended next.
            if (ELeaveSession.AuthrEJob == "1")
            {
                sSQL = "select EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,EMPLOYEE.EMP_ALIAS from EMPLOYEE,SL_CODE where EMPLOYEE.EMP_NO = SL_CODE.AUTHORISER and "
                    + adpLeave.GetTerminationQuery("default")
                    + "and SL_CODE.CATEGORY = 'JC' union "
                    + "select EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,EMPLOYEE.EMP_ALIAS from EMPLOYEE,SL_CODE where EMPLOYEE.EMP_NO = SL_CODE.AUTHORISER_DEPUTY and "
                    + adpLeave.GetTerminationQuery("default") 
                    + " and SL_CODE.CATEGORY = 'JC' order by ";
            }
            else
                sSQL = "select EMP_NO,EMP_NAME,EMP_ALIAS from EMPLOYEE where " + adpLeave.GetTerminationQuery("default") + " and IS_EPF_OLD = 'T' order by ";

            // The sort order matches the item text chosen below: name then alias, or alias then
            // name.
            if (ELeaveSession.DDLSupByName == "1")
                sSQL = sSQL + "EMPLOYEE.EMP_NAME,EMPLOYEE.EMP_ALIAS";
            else
                sSQL = sSQL + "EMPLOYEE.EMP_ALIAS,EMPLOYEE.EMP_NAME";

            // OpenTable reports success, and the rows are then read from DbConn.dbDataSet under
            // the table name passed to it.
            bool bGotIt = DbConn.OpenTable(sSQL, "dtEmployee");
            DataTable dtEmp = DbConn.dbDataSet.Tables["dtEmployee"];
            if (!bGotIt)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                base.CloseDB();
                return false;
            }
            foreach (DataRow dr in dtEmp.Rows)
            {
                bool bClick = true;
                // With NotSelectSelf "1" the logged-in employee is left out, so login E100 is
                // never offered as their own authoriser.
                if (ELeaveSession.NotSelectSelf == "1")
                    if (LoginSession.EmpNo == dr["EMP_NO"].ToString().Trim())
                        bClick = false;

                if (bClick)
                {
                    ListItem itemSup = new ListItem();
                    itemSup.Value = dr["EMP_NO"].ToString().Trim();
                    if (ELeaveSession.DDLSupByName == "1")
                        itemSup.Text = dr["EMP_NAME"].ToString().Trim();
                    else
                    {
                        // In alias mode a blank alias falls back to the employee's name.
                        if (dr["EMP_ALIAS"].ToString().Trim() != "")
                            itemSup.Text = dr["EMP_ALIAS"].ToString().Trim();
                        else
                            itemSup.Text = dr["EMP_NAME"].ToString().Trim();
                    }
                    ddlAuthoriser.Items.Add(itemSup);
                }
            }

            bool bSelect = false;

            // sAuthoriser is the preset authoriser. If it is in the list it is selected. Otherwise
            // adpLeave.GetEmpName looks up the name and the person is appended and selected, so a
            // preset value the query did not return still shows.
            if (sAuthoriser != "" && sAuthoriser != null)
            {
                if (ddlAuthoriser.Items.FindByValue(sAuthoriser) != null)
                {
                    bSelect = true;
                    ddlAuthoriser.SelectedValue = sAuthoriser;
                }

                /* Add the not existing item */
                if (!bSelect)
                {
                    ListItem itemSup = new ListItem();
                    itemSup.Value = sAuthoriser;
                    string sEmpName = "";
                    // If the name lookup fails, the method returns false with the list filled but
                    // the preset value not selected.
                    if (!adpLeave.GetEmpName(ref DbConn, ref CrossDbConn, sAuthoriser, out sEmpName))
                        return false;
                    itemSup.Text = sEmpName;

                    ddlAuthoriser.Items.Add(itemSup);
                    ddlAuthoriser.SelectedValue = sAuthoriser;
                }
            }
            return true;
        }
 
        /// <summary>
        /// The whole query string of the Download2.aspx link is the AES-encrypted form of company,
        /// module "eLeave", FileAttachUtil.Password and the file name, e.g.
        /// c=C1&amp;m=eLeave&amp;p=…&amp;file=a.pdf before encryption.
        /// </summary>
        private string GenerateDownloadUrl(string fileName)
        {
            string sCompany = LoginSession.Company;
            string sModule = "eLeave";
            string sPwd = FileAttachUtil.Password;
            string param = "c=" + sCompany + "&m=" + sModule + "&p=" + sPwd + "&file=" + fileName;
            string hashstr = EncryptUtil.AesEncrypt(param);
            return "Download2.aspx?" + hashstr;
        }
        
        /// <summary>
        /// Fills the CD officer list, by default from the selected employee's department, then
        /// preselects a default officer.
        /// </summary>
        private bool FillDDLCDOfficer()
        {
            /* save original value */
            string sOrigSelectValue = ddlCDOfficer.SelectedValue;

            // The selection saved just above is taken before Items.Clear, because clearing drops
            // it.
            ddlCDOfficer.Items.Clear();
            // With CDONone "1" the empty value gets the visible text "-None-"; either way an empty
            // value is the first choice.
            if (ELeaveSession.CDONone == "1")
            {
                ListItem item = new ListItem();
                item.Value = "";
                item.Text = "-None-";
                ddlCDOfficer.Items.Add(item);
            }
            else
            {
                ddlCDOfficer.Items.Add("");
            }
            
            // The grouping column defaults to DEPARTMENT_CODE and is replaced by the column named
            // in ELeaveSession.CDOByCode. The same column is read here and filtered on below.
            string sColumnNameDeptCode = "DEPARTMENT_CODE";
            if (ELeaveSession.CDOByCode != "")
                sColumnNameDeptCode = ELeaveSession.CDOByCode; // Default "DEPARTMENT_CODE"

            string sSQL = "select " + sColumnNameDeptCode + " from EMPLOYEE where EMP_NO = '" + EscapeSql(Selected_Emp) + "'";
            bool bGotIt = DbConn.OpenTable(sSQL, "dtEmployee");
            DataTable dtEmp = DbConn.dbDataSet.Tables["dtEmployee"];
            if (!bGotIt)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                base.CloseDB();
                return false;
            }

            string sDepFilter = "";
            // If the selected employee has no row, the filter value stays empty, and the list
            // query matches employees whose column equals ''.
            if (dtEmp.Rows.Count > 0)
                sDepFilter = dtEmp.Rows[0][sColumnNameDeptCode].ToString();
            // With AllIsCDO "1" the list is every employee passing the termination clause except
            // the selected one. Otherwise it is the selected employee's department group, which
            // excludes that employee unless SelfEntry is "1".
            if (ELeaveSession.AllIsCDO == "1")
                sSQL = "select EMP_NO,EMP_NAME,EMP_ALIAS from EMPLOYEE where " + adpLeave.GetTerminationQuery("default") + " and (EMP_NO <> '" + EscapeSql(Selected_Emp) + "') order by ";
            else
            {
                string sAddRestrict = " and EMP_NO <> '" + EscapeSql(Selected_Emp) + "'";
                if (ELeaveSession.SelfEntry == "1") sAddRestrict = ""; 
                sSQL = "select EMP_NO,EMP_NAME,EMP_ALIAS from EMPLOYEE where " + adpLeave.GetTerminationQuery("default") + " and (" 
                    + sColumnNameDeptCode + " = '" + EscapeSql(sDepFilter) + "'" + sAddRestrict
                    + ") order by ";
            }

            if (ELeaveSession.DDLCDOByName == "1")
                sSQL = sSQL + "EMP_NAME,EMP_ALIAS";
            else
                sSQL = sSQL + "EMP_ALIAS,EMP_NAME";

            // Clears the department lookup rows before the list query reuses the dtEmployee name.
            dtEmp.Clear();
            bGotIt = DbConn.OpenTable(sSQL, "dtEmployee");
            dtEmp = DbConn.dbDataSet.Tables["dtEmployee"];
            if (!bGotIt)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                base.CloseDB();
                return false;
            }

            foreach (DataRow dr in dtEmp.Rows)
            {
                ListItem itemSup = new ListItem();
                itemSup.Value = dr["EMP_NO"].ToString().Trim();
                
                if (ELeaveSession.DDLCDOByName == "1")
                {
                    itemSup.Text = dr["EMP_NAME"].ToString().Trim();
                }
                else
                {
                    if (!string.IsNullOrEmpty(dr["EMP_ALIAS"].ToString().Trim()))
                        itemSup.Text = dr["EMP_ALIAS"].ToString().Trim();
                    else
                        itemSup.Text = dr["EMP_NAME"].ToString().Trim();
                }
                
                ddlCDOfficer.Items.Add(itemSup);
            }

            // With CrossComCDO "1", people from SETUP whose EMPCOM is set and differs from the
            // login company are appended after the same-company entries. Each uses EMPID as value
            // and "company - name" as text.
            if (ELeaveSession.CrossComCDO == "1")
            {
                sSQL = "select EMPID,EMPNAME,EMPCOM from SETUP where EMPCOM is not null and EMPCOM <> '' and EMPCOM <> '" + EscapeSql(LoginSession.Company) + "' order by EMPCOM,EMPNAME";
                bGotIt = DbConn.OpenTable(sSQL, "dtSetup");
                DataTable dtSetup = DbConn.dbDataSet.Tables["dtSetup"];
                if (!bGotIt)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    base.CloseDB();
                    return false;
                }
                foreach (DataRow dr in dtSetup.Rows)
                {
                    ListItem itemCrossComSup = new ListItem();
                    itemCrossComSup.Value = dr["EMPID"].ToString().Trim();
                    itemCrossComSup.Text = dr["EMPCOM"].ToString().Trim() + " - " + dr["EMPNAME"].ToString().Trim();
                    ddlCDOfficer.Items.Add(itemCrossComSup);
                }
            }

            // get default First Supervisor
            string sSupervisorNo = "";
            // The default officer is the selected employee's SUPERVISOR_CODE, replaced by
            // sCDOfficer when that is set; "NONE" means no default. If the employee has no row,
            // neither applies and nothing is preselected.
            sSQL = "select SUPERVISOR_CODE from EMPLOYEE where EMP_NO = '" + EscapeSql(Selected_Emp) + "'";
            dtEmp.Clear();
            bGotIt = DbConn.OpenTable(sSQL, "dtEmployee");
            dtEmp = DbConn.dbDataSet.Tables["dtEmployee"];
            if (!bGotIt)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                base.CloseDB();
                return false;
            }

            if (dtEmp.Rows.Count > 0)
            {
                sSupervisorNo = dtEmp.Rows[0]["SUPERVISOR_CODE"].ToString().Trim();

                if (!string.IsNullOrEmpty(this.sCDOfficer))
                    sSupervisorNo = this.sCDOfficer;
                
                if(sSupervisorNo == "NONE")
                    sSupervisorNo = "";
            }
            
            bool bSelect = false;
            // A default that is in the list is selected; otherwise it is looked up by name,
            // appended and selected, as for the authoriser.
            if (sSupervisorNo != "")
            {
                if (ddlCDOfficer.Items.FindByValue(sSupervisorNo) != null)
                {
                    bSelect = true;
                    ddlCDOfficer.SelectedValue = sSupervisorNo;
                }

                /* Add the not existing item */
                if (!bSelect)
                {
                    ListItem itemSup = new ListItem();
                    itemSup.Value = sSupervisorNo;
                    string sEmpName = "";
                    if (!adpLeave.GetEmpName(ref DbConn, ref CrossDbConn, sSupervisorNo, out sEmpName))
                        return false;
                    itemSup.Text = sEmpName;

                    ddlCDOfficer.Items.Add(itemSup);
                    ddlCDOfficer.SelectedValue = sSupervisorNo;
                }
            }

            // Restoring last lets a choice made before this refill win over the default, as long
            // as the new list still holds it; if not, the default or first item stays selected.
            if (sOrigSelectValue != "")
            {
                if (ddlCDOfficer.Items.FindByValue(sOrigSelectValue) != null)
                    ddlCDOfficer.SelectedValue = sOrigSelectValue;
            }
            return true;
        }
        
        /* fill drop down Supervisor */
        private bool FillDDLSup(string sSupNo, ref DropDownList ddlSup, string sSupList)
        {
            // Fills one supervisor list for slot sSupNo "1" to "5". sSupList chooses the
            // candidates: "" or "ByDept" group by a department column, "By#COL" groups by column
            // COL, "ByCheckedSup" means IS_EPF_OLD = 'T', and anything else is a comma-separated
            // list of EMP_NOs. The current selection is kept to restore at the end.
            string sOrigSelectValue = ddlSup.SelectedValue;

            ddlSup.Items.Clear();
            ddlSup.Items.Add("");

            string sSQL = "";
            string sEmpNo = "";
            string sDepFilter = "";
            bool bGotIt = false;
            string sRestrict = "";
            bool bNoRest = true;
            DataTable dtEmp = new DataTable();
            if (sSupList != "")
            {
                if (sSupList == "ByDept" || sSupList.StartsWith("By#")) { }// Split by Department
                else
                {
                    if (sSupList == "ByCheckedSup")
                        { }
                    else
                    {
                        // Example: "E01,E02" becomes EMP_NO in ('E01','E02'). Escaping runs before
                        // commas become quote separators, so quotes inside the values stay
                        // doubled. Spaces after commas become part of the values.
                        sRestrict = "EMP_NO in ('" + EscapeSql(sSupList).Replace(",", "','") + "')";
                        bNoRest = false;
                    }
                }
            }

            // Later assignments win: GetCheckedSup "1" replaces an explicit list, and AllIsSup "1"
            // replaces either with 1=1, i.e. every employee passing the termination clause.
            if (ELeaveSession.GetCheckedSup == "1" || sSupList == "ByCheckedSup")
            {
                sRestrict = "IS_EPF_OLD = 'T'";
                bNoRest = false;
            }

            if (ELeaveSession.AllIsSup == "1")
            {
                sRestrict = "1=1";
                bNoRest = false;
            }
            
            // The group filter runs when nothing above set a restriction, and always for "By#",
            // where it overwrites even the AllIsSup restriction. The column is DEPARTMENT_CODE,
            // SelfDefSupByCode if set, or the name after "By#". For example, "By#BRANCH" keeps
            // employees whose BRANCH equals the selected employee's.
            if (bNoRest || sSupList.StartsWith("By#"))
            {
                string sColumnName = "DEPARTMENT_CODE";
                if (ELeaveSession.SelfDefSupByCode != "")
                    sColumnName = ELeaveSession.SelfDefSupByCode; // Default

                if (sSupList.StartsWith("By#"))
                    sColumnName = sSupList.Replace("By#", "");

                sSQL = "select " + sColumnName + " from EMPLOYEE where EMP_NO = '" + EscapeSql(Selected_Emp) + "'";
                bGotIt = DbConn.OpenTable(sSQL, "dtEmployee");
                dtEmp = DbConn.dbDataSet.Tables["dtEmployee"];
                if (!bGotIt)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    base.CloseDB();
                    return false;
                }
                string sFilterVal = string.Empty;
                // With no row for the selected employee the filter value is empty, so only
                // employees whose column equals '' match.
                if (dtEmp.Rows.Count > 0)
                    sFilterVal = dtEmp.Rows[0][sColumnName].ToString().Trim();
                sRestrict = sColumnName + " = '" + EscapeSql(sFilterVal) + "'";
            }

            // Default supervisors are OR-ed in, so they appear whatever the other restriction is;
            // the parentheses in the query below keep the OR inside the termination filter.
            if (ELeaveSession.DefSupStr != "")
            {
                if (sRestrict != "")
                    sRestrict = sRestrict + " or ";
                // Example: a group restriction plus DefSupStr "S1,S2" gives DEPARTMENT_CODE = 'D1'
                // or EMP_NO in ('S1','S2').
                sRestrict = sRestrict + "EMP_NO in ('" + EscapeSql(ELeaveSession.DefSupStr).Replace(",", "','") + "')";
            }

            sSQL = "select EMP_NO,EMP_NAME,EMP_ALIAS from EMPLOYEE where " + adpLeave.GetTerminationQuery("default") + " and (" + sRestrict + ") order by ";

            if (ELeaveSession.DDLSupByName == "1")
                sSQL = sSQL + "EMP_NAME,EMP_ALIAS";
            else
                sSQL = sSQL + "EMP_ALIAS,EMP_NAME";
                                                
            dtEmp.Clear();
            bGotIt = DbConn.OpenTable(sSQL, "dtEmployee");
            dtEmp = DbConn.dbDataSet.Tables["dtEmployee"];
            if (!bGotIt)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                base.CloseDB();
                return false;
            }
            foreach (DataRow dr in dtEmp.Rows)
            {
                bool bClick = true;
                // As in the authoriser list, NotSelectSelf "1" leaves out the logged-in employee.
                if (ELeaveSession.NotSelectSelf == "1")
                    if (LoginSession.EmpNo == dr["EMP_NO"].ToString().Trim())
                        bClick = false;

                if (bClick)
                 {
                    ListItem itemSup = new ListItem();
                    itemSup.Value = dr["EMP_NO"].ToString().Trim();
                    
                    if (ELeaveSession.DDLSupByName == "1")
                        itemSup.Text = dr["EMP_NAME"].ToString().Trim();
                    else
                    {
                        if (!string.IsNullOrEmpty(dr["EMP_ALIAS"].ToString().Trim()))
                            itemSup.Text = dr["EMP_ALIAS"].ToString().Trim();
                        else
                            itemSup.Text = dr["EMP_NAME"].ToString().Trim();
                    }
                    
                    ddlSup.Items.Add(itemSup);
                }
            }
            
            /* Set the Default Supervisor */

            sSQL = "select SUP1 as SUPERVISOR_CODE,SUP2 as SUPERVISOR_CODE2,SUP3 as SUPERVISOR_CODE3,SUP4 as SUPERVISOR_CODE4,SUP5 as SUPERVISOR_CODE5 from CODE where CATEGORY = 'LVS' and [DESC] = '"
                + EscapeSql(Selected_Emp) + "' AND CODE = '" + EscapeSql(ddlLeaveCode.SelectedValue) + "'";
            // The default supervisors are first read from the CODE row of category LVS whose DESC
            // is the selected employee and whose CODE is the chosen leave code, so defaults can
            // differ by leave type. SUP1 to SUP5 are aliased to the EMPLOYEE column names, so the
            // code below reads either source the same way.
            dtEmp.Clear();
            bGotIt = DbConn.OpenTable(sSQL, "dtEmployee");
            dtEmp = DbConn.dbDataSet.Tables["dtEmployee"];
            if (!bGotIt)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                base.CloseDB();
                return false;
            }
            
            // The employee's own SUPERVISOR_CODE columns are used only when no LVS row exists; an
            // LVS row with empty columns does not fall back.
            if ( dtEmp.Rows.Count == 0)
            {
                sSQL = "select SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,SUPERVISOR_CODE4,SUPERVISOR_CODE5 from EMPLOYEE where EMP_NO = '"
                + EscapeSql(Selected_Emp) + "'";
                dtEmp.Clear();
                bGotIt = DbConn.OpenTable(sSQL, "dtEmployee");
                dtEmp = DbConn.dbDataSet.Tables["dtEmployee"];
                if (!bGotIt)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    base.CloseDB();
                    return false;
                }
            }

            if (dtEmp.Rows.Count > 0)
            {
                DataRow drEmp = dtEmp.Rows[0];
                // sSupNo picks which column gives the default, and the matching sTemp1 to sTemp5
                // replaces it when set. Any other sSupNo value leaves no default.
                if (sSupNo == "1")
                {
                    sEmpNo = drEmp["SUPERVISOR_CODE"].ToString().Trim();
                    if (!string.IsNullOrEmpty(this.sTemp1))
                        sEmpNo = sTemp1;
                }
                else if (sSupNo == "2")
                {
                    sEmpNo = drEmp["SUPERVISOR_CODE2"].ToString().Trim();
                    if (!string.IsNullOrEmpty(this.sTemp2))
                        sEmpNo = sTemp2;
                }
                else if (sSupNo == "3")
                {
                    sEmpNo = drEmp["SUPERVISOR_CODE3"].ToString().Trim();
                    if (!string.IsNullOrEmpty(this.sTemp3))
                        sEmpNo = sTemp3;
                }
                else if (sSupNo == "4")
                {
                    sEmpNo = drEmp["SUPERVISOR_CODE4"].ToString().Trim();
                    if (!string.IsNullOrEmpty(this.sTemp4))
                        sEmpNo = sTemp4;
                }
                else if (sSupNo == "5")
                {
                    sEmpNo = drEmp["SUPERVISOR_CODE5"].ToString().Trim();
                    if (!string.IsNullOrEmpty(this.sTemp5))
                        sEmpNo = sTemp5;
                }
                
            }

            bool bSelect = false;

            // An empty value or "NONE" means no default. Otherwise the value is selected if
            // listed, or looked up with GetEmpName, appended and selected.
            if (!string.IsNullOrEmpty(sEmpNo) && sEmpNo != "NONE")
            {
                if (ddlSup.Items.FindByValue(sEmpNo) != null)
                {
                    bSelect = true;
                    ddlSup.SelectedValue = sEmpNo;
                }
                
                /* Add the not existing item */
                if (!bSelect)
                {
                    ListItem itemSup = new ListItem();
                    itemSup.Value = sEmpNo;
                    string sEmpName = "";
                    if (!adpLeave.GetEmpName(ref DbConn, ref CrossDbConn, sEmpNo, out sEmpName))
                        return false;
                    itemSup.Text = sEmpName;

                    ddlSup.Items.Add(itemSup);
                    ddlSup.SelectedValue = sEmpNo;
                }
            }
            
            /* To cross company employee */
            sSQL = "";
            // Cross-company entries are appended after the default is chosen. With a non-empty
            // sSupList they are limited to SETUP EMPIDs in that comma list. Otherwise all
            // other-company entries are added, but only when CrossComSup is "1".
            if (sSupList != "")
                sSQL = "select EMPID,EMPNAME,EMPCOM from SETUP where EMPCOM is not null and EMPCOM <> '' and EMPCOM <> '" + EscapeSql(LoginSession.Company) + "' and EMPID in ('" + EscapeSql(sSupList).Replace(",", "','") + "') order by EMPCOM,EMPNAME";
            else if (ELeaveSession.CrossComSup == "1")
                sSQL = "select EMPID,EMPNAME,EMPCOM from SETUP where EMPCOM is not null and EMPCOM <> '' and EMPCOM <> '" + EscapeSql(LoginSession.Company) + "' order by EMPCOM,EMPNAME";

            if (sSQL != "")
            {
                bGotIt = DbConn.OpenTable(sSQL, "dtSetup");
                DataTable dtSetup = DbConn.dbDataSet.Tables["dtSetup"];
                if (!bGotIt)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    base.CloseDB();
                    return false;
                }
                foreach (DataRow dr in dtSetup.Rows)
                {
                    ListItem itemCrossComSup = new ListItem();
                    itemCrossComSup.Value = dr["EMPID"].ToString().Trim();
                    itemCrossComSup.Text = dr["EMPCOM"].ToString().Trim() + " - " + dr["EMPNAME"].ToString().Trim();
                    ddlSup.Items.Add(itemCrossComSup);
                }
            }

            // As for the CD officer list, a selection from before the refill wins over the default
            // when it is still in the list.
            if (sOrigSelectValue != "")
            {
                if (ddlSup.Items.FindByValue(sOrigSelectValue) != null)
                    ddlSup.SelectedValue = sOrigSelectValue;
            }
            return true;
        }
    }
}
