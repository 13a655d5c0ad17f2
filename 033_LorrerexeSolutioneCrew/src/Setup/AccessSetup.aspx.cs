/*
 * Lets a user assign up to three approvers to each setup code. The first and third approvers are
 * employees picked through a crew popup, and the second is a role picked from a list by
 * autocomplete. BindData joins the setup codes with the stored approval-flow code items into the
 * grid, fills each row's controls and then calls RegisterJSForGridView to emit the client
 * handlers. btnSave_Click validates the ticked rows and writes one code item per setup code,
 * linked to it through its Description. btnRegenerateApprovers_Click copies the grid's approvers,
 * with adjusted approval levels, onto the calendar records of the ticked setup codes in the chosen
 * date range. Each request opens DbConn before its work and closes it afterwards.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.Class;
using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.eCrew.Core;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eCrew.Adapter;
using Lorrerex.eSolution.eCrew.UserControl;
using Lorrerex.WebUtil;
using WebControl = Lorrerex.WebUtil.WebControl;

namespace Lorrerex.eSolution.eCrew.Setup
{
    public partial class AccessSetup : Core.BasePage
    {
        # region Variables Declare

        /// <summary>
        /// Shared by all handlers; every call passes the page's DbConn by reference, and the
        /// adapter puts the rows it loads into that connection's dataset under the table name it is
        /// given.
        /// </summary>
        private EmpAdapter adpEmp = new EmpAdapter();
        private CodeAdapter adpCode = new CodeAdapter();
        private CrewEmpCalendarAdapter adpEmpCld = new CrewEmpCalendarAdapter();

        /// <summary>
        /// Cell indexes of the grid columns, in order: tick box, setup code, first, second and
        /// third approver. FindControl is called on these cells, so they must follow the column
        /// order in the markup. The setup-code cell also holds hidApprovalFlowID.
        /// </summary>
        private int _iChk = 0;
        private int _iSetupCode = 1;
        private int _iSup1 = 2;
        private int _iSup2 = 3;
        private int _iSup3 = 4;

        /// <summary>
        /// Name of the client-side array that feeds every role autocomplete. GetListOfDescFromDDL
        /// builds the script under this name and RegisterJSForGridView names it as the autocomplete
        /// source, so the two must agree.
        /// </summary>
        private string sArrNameForSup2 = "arrSup2";
        /// <summary>
        /// Script text for that array. It is rebuilt on every request in Page_Load, before anything
        /// that emits scripts reads it.
        /// </summary>
        private string sSup2List = "";

        # endregion

        # region Control Events

        /// <summary>
        /// Builds the lookup lists and the default date range on first load, rebuilds the role
        /// array script on every request, and then either binds the grid or re-registers its
        /// scripts.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            OpenDB();

            if (!IsPostBack)
            {
                // Fill DDL
                FillDDLEmployee();
                // Filled only on first load. BindData later reads the items of these lists to turn
                // stored codes into display names.
                FillDDLSup2();

                // Initialize Date
                wdcStartDate.Value = DateTime.Parse(DateTime.Parse(ECrewSession.SystemDate).Year.ToString() + "-" + DateTime.Parse(ECrewSession.SystemDate).Month + "-01");
                // Start is the 1st of the month that holds the session's system date, and end is
                // one month after that minus one day, which is the month's last day. A system date
                // on the 15th of a 30-day month gives the 1st and the 30th. wdcToday takes the
                // server clock instead.
                wdcEndDate.Value = DateTime.Parse(DateTime.Parse(ECrewSession.SystemDate).Year.ToString() + "-" + DateTime.Parse(ECrewSession.SystemDate).Month + "-01").AddMonths(1).AddDays(-1);
                wdcToday.Value = DateTime.Now;
            }

            // Computed on every request and before both branches below, because
            // RegisterJSForGridView always puts this text at the front of the script block.
            sSup2List = ECrewUtil.GetListOfDescFromDDL(ddlSup2Role, sArrNameForSup2);

            if (!IsPostBack)
            {
                // A first load binds the grid, and BindData registers the scripts itself. On a
                // postback the grid rows come back from the previous render, so only the client
                // handlers are emitted again here.
                BindData();
            }
            else
            {
                RegisterJSForGridView();
            }

            CloseDB();
        }
        /// <summary>
        /// Closes the connection once more at page unload, after any event handler has run.
        /// </summary>
        private void Page_Unload(object sender, EventArgs e)
        {
            CloseDB();
        }

        /// <summary>
        /// Walks the grid once, checking and saving each ticked row in turn. After the first failed
        /// check or write, every later row is skipped, because both steps depend on bSave.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            OpenDB();

            bool bSave = true;

            // Validate Data
            if (bSave)
            {
                for (int i = 0; i < gvAccessSetup.Rows.Count; i++)
                {
                    // Controls are located by ID inside the cell of their column;
                    // hidApprovalFlowID sits in the setup-code cell, not in an approver cell.
                    HiddenField hidSetUpCode = (HiddenField)gvAccessSetup.Rows[i].Cells[_iSetupCode].FindControl("hidSetUpCode");
                    CrewList elSup1 = (CrewList)gvAccessSetup.Rows[i].Cells[_iSup1].FindControl("elSup1");
                    TextBox txtSup2Code = (TextBox)gvAccessSetup.Rows[i].Cells[_iSup2].FindControl("txtSup2Code");
                    CrewList elSup3 = (CrewList)gvAccessSetup.Rows[i].Cells[_iSup3].FindControl("elSup3");
                    HiddenField hidApprovalFlowID = (HiddenField)gvAccessSetup.Rows[i].Cells[_iSetupCode].FindControl("hidApprovalFlowID");
                    CheckBox chkSub = (CheckBox)gvAccessSetup.Rows[i].Cells[_iChk].FindControl("chkSub");

                    CodeItem item = new CodeItem();

                    // Unticked rows are neither checked nor written, so their stored flow item
                    // stays as it is.
                    if (chkSub.Checked)
                    {
                        if (bSave)
                        {
                            // Approvers must be filled from the first level onward. With the first
                            // approver empty, the second and third must be empty too, or "Entry
                            // Sup is missing." is shown. With the first set and the second empty,
                            // the third must be empty. For example, first "A", second empty and
                            // third "B" gives "Sup 2 is missing.", while all three empty passes
                            // and is saved as an empty flow.
                            if (string.IsNullOrEmpty(elSup1.empNo.Trim()))
                            {
                                if (string.IsNullOrEmpty(txtSup2Code.Text.Trim()) && string.IsNullOrEmpty(elSup3.empNo.Trim()))
                                { }
                                else { MsgBox.MsgPrompt(this, "Entry Sup is missing."); bSave = false; }
                            }
                            else
                            {
                                if (string.IsNullOrEmpty(txtSup2Code.Text.Trim()))
                                {
                                    if (string.IsNullOrEmpty(elSup3.empNo.Trim()))
                                    { }
                                    else { MsgBox.MsgPrompt(this, "Sup 2 is missing."); bSave = false; }
                                }
                            }
                        }

                        if (bSave)
                        {
                            item.Id = hidApprovalFlowID.Value.Trim();
                            item.Sup = elSup1.empNo.Trim();
                            item.Sup2 = txtSup2Code.Text.Trim();
                            item.Sup3 = elSup3.empNo.Trim();
                            // Description carries the setup code. BindData matches flow items to
                            // setup codes through this field, and the lookup below uses it to find
                            // an existing item.
                            item.Description = hidSetUpCode.Value.Trim();
                            // These three fixed keys match the query in BindData, so items written
                            // here are the ones the grid reads back.
                            item.Category = "ESO";
                            item.Code = "SOLUTION";
                            item.CategoryCode = "eCrew";

                            // A row that was bound to an existing flow item carries its ID, so
                            // that item is updated directly.
                            if (!string.IsNullOrEmpty(hidApprovalFlowID.Value.Trim()))
                            {
                                bSave = adpCode.UpdateCodeItem(ref DbConn, false, item);
                            }
                            else
                            {
                                // With no ID in the row, the code item with these keys and this
                                // Description is looked up first. If one exists, its ID is reused
                                // and it is updated; only when none exists is a new item inserted.
                                // This keeps one item per setup code.
                                string strApprovalFlow = "dtCodeCheck";

                                CodeAdapter.Parameter paraCode = new CodeAdapter.Parameter();

                                paraCode.Query.Category = "ESO";
                                paraCode.Query.Code = "SOLUTION";
                                paraCode.Query.CategoryCode = "eCrew";
                                paraCode.Query.Desc = hidSetUpCode.Value.Trim();

                                bSave = adpCode.Open(ref DbConn, strApprovalFlow, paraCode);

                                if (bSave)
                                {
                                    if (DbConn.dbDataSet.Tables[strApprovalFlow].Rows.Count > 0)
                                    {
                                        item.Id = DbConn.dbDataSet.Tables[strApprovalFlow].Rows[0]["ID"].ToString().Trim();
                                        bSave = adpCode.UpdateCodeItem(ref DbConn, false, item);
                                    }
                                    else
                                    {
                                        bSave = adpCode.Insert(ref DbConn, false, item);
                                    }
                                }
                            }

                            // Shows the adapter's error and leaves the loop. Rows handled before
                            // this one have already been passed to the adapter and are not undone
                            // here.
                            if (!bSave) { MsgBox.ErrPrompt(this, adpCode.ErrMsg); break; }
                        }
                    }
                }
            }

            // After a successful save the grid is rebound, so newly inserted items show their IDs
            // in the hidden fields. On failure the posted rows stay as entered and only the
            // scripts are emitted again.
            if (bSave) { BindData(); }
            else { RegisterJSForGridView(); }

            CloseDB();
        }
        /// <summary>
        /// For each ticked row, loads that setup code's calendar rows between the two chosen dates.
        /// Each loaded row then gets the grid's approvers and approval levels adjusted to the new
        /// approver count. iCount counts the records written, which decides the final message.
        /// </summary>
        protected void btnRegenerateApprovers_Click(object sender, EventArgs e)
        {
            OpenDB();

            int iCount = 0;
            bool bRun = true;
            string stDtRegenEmpData = "dtRegenEmpData";

            for (int i = 0; i < gvAccessSetup.Rows.Count; i++)
            {
                CheckBox chkSub = (CheckBox)gvAccessSetup.Rows[i].Cells[_iChk].FindControl("chkSub");
                HiddenField hidSetUpCode = (HiddenField)gvAccessSetup.Rows[i].Cells[_iSetupCode].FindControl("hidSetUpCode");
                HiddenField hidSup1 = (HiddenField)gvAccessSetup.Rows[i].Cells[_iSup1].FindControl("hidSup1");
                TextBox txtSup2Code = (TextBox)gvAccessSetup.Rows[i].Cells[_iSup2].FindControl("txtSup2Code");
                HiddenField hidSup3 = (HiddenField)gvAccessSetup.Rows[i].Cells[_iSup3].FindControl("hidSup3");

                // A row qualifies only if it has a setup code, is ticked and has at least one
                // approver. The first and third approvers are read from the hidden fields, while
                // btnSave_Click reads the CrewList controls.
                if (!string.IsNullOrEmpty(hidSetUpCode.Value.Trim()) && chkSub.Checked && (!string.IsNullOrEmpty(hidSup1.Value.Trim()) || !string.IsNullOrEmpty(txtSup2Code.Text.Trim()) || !string.IsNullOrEmpty(hidSup3.Value.Trim())))
                {
                    CrewEmpCalendarAdapter.Parameter parCrewEmpCal = new CrewEmpCalendarAdapter.Parameter();
                    // The date range comes straight from the two date choosers as text, and the
                    // setup code is used as the rig code filter.
                    parCrewEmpCal.Query.FromDate = wdcStartDate.Value.ToString();
                    parCrewEmpCal.Query.ToDate = wdcEndDate.Value.ToString();
                    parCrewEmpCal.Query.RigCode = hidSetUpCode.Value.Trim();

                    // A failed load shows the adapter error and stops the whole grid loop.
                    bRun = adpEmpCld.Open(ref DbConn, stDtRegenEmpData, parCrewEmpCal);

                    if (!bRun)
                    {
                        MsgBox.ErrPrompt(this, adpEmpCld.ErrMsg);
                        break;
                    }

                    if (DbConn.dbDataSet.Tables[stDtRegenEmpData] != null)
                    {
                        if (DbConn.dbDataSet.Tables[stDtRegenEmpData].Rows.Count > 0)
                        {
                            foreach (DataRow row in DbConn.dbDataSet.Tables[stDtRegenEmpData].Rows)
                            {
                                string sApproveLvl1 = row["APPROVE_BY_LVL1"].ToString().Trim();
                                string sApproveLvl2 = row["APPROVE_BY_LVL2"].ToString().Trim();
                                string sApproveLvl3 = row["APPROVE_BY_LVL3"].ToString().Trim();

                                string sApprover1 = row["APPROVER_1"].ToString().Trim();
                                string sApprover2 = row["APPROVER_2"].ToString().Trim();
                                string sApprover3 = row["APPROVER_3"].ToString().Trim();

                                int iTotalApprFromCldDt = ECrewUtil.CalTotalApprs(row["APPROVER_1"].ToString().Trim(), row["APPROVER_2"].ToString().Trim(), row["APPROVER_3"].ToString().Trim());
                                // The number of approvers now set in the grid decides how the
                                // stored level flags are rewritten below.
                                int iTotalApprFromAccessSetUpDt = ECrewUtil.CalTotalApprs(hidSup1.Value.Trim(), txtSup2Code.Text.Trim(), hidSup3.Value.Trim());

                                // For a record with IS_APPROVED "1", every level up to the new
                                // approver count is marked approved and the rest are cleared. For
                                // example, a count of 2 gives "1", "1" and empty. A count outside
                                // 1 to 3 leaves the levels as loaded.
                                if (row["IS_APPROVED"].ToString().Trim().Equals("1"))
                                {                                    
                                    switch (iTotalApprFromAccessSetUpDt)
                                    {
                                        case 1:
                                            sApproveLvl1 = "1";
                                            sApproveLvl2 = "";
                                            sApproveLvl3 = "";
                                            break;

                                        case 2:
                                            sApproveLvl1 = "1";
                                            sApproveLvl2 = "1";
                                            sApproveLvl3 = "";
                                            break;

                                        case 3:
                                            sApproveLvl1 = "1";
                                            sApproveLvl2 = "1";
                                            sApproveLvl3 = "1";
                                            break;
                                    }
                                }
                                else if (row["IS_APPROVED"].ToString().Trim().Equals("2"))
                                {
                                    // For a record with IS_APPROVED "2", the levels at and above
                                    // the new count are cleared and the lower ones keep their
                                    // loaded values. A count of 2 keeps level 1 and clears levels
                                    // 2 and 3; a count of 1 clears all three. Any other status
                                    // leaves the levels as loaded.
                                    switch (iTotalApprFromAccessSetUpDt)
                                    {
                                        case 1:
                                            sApproveLvl1 = "";
                                            sApproveLvl2 = "";
                                            sApproveLvl3 = "";
                                            break;

                                        case 2:
                                            sApproveLvl2 = "";
                                            sApproveLvl3 = "";
                                            break;

                                        case 3:
                                            sApproveLvl3 = "";
                                            break;
                                    }
                                }
                                
                                // Whatever the status, the record's approvers are replaced with
                                // the grid's current values for this setup code.
                                sApprover1 = hidSup1.Value.Trim();
                                sApprover2 = txtSup2Code.Text.Trim();
                                sApprover3 = hidSup3.Value.Trim();

                                // Each record is identified by its date, formatted as yyyy-MM-dd,
                                // together with its employee number and rig code.
                                bRun = adpEmpCld.RegenerateApprovalFlow(ref DbConn, false, row["DATE"].ToDateTime().ToString("yyyy-MM-dd"), row["EMP_NO"].ToString().Trim(), row["RIG_CODE"].ToString().Trim(), sApprover1, sApprover2, sApprover3, sApproveLvl1, sApproveLvl2, sApproveLvl3);

                                // On a failure this break leaves only the loop over calendar rows;
                                // the outer loop goes on to the next grid row.
                                if (bRun) { iCount++; }
                                else { MsgBox.ErrPrompt(this, adpEmpCld.ErrMsg); break; }
                            }
                        }
                    }
                }
            }

            // The "nothing regenerated" notice appears only when no step reported an error and not
            // a single record was written.
            if (bRun) 
            { 
                if (iCount == 0) 
                {
                    MsgBox.MsgPrompt(this, "No Records has been regenerated. !");
                }
            }

            CloseDB();
        }
        # endregion

        # region Internal Methods

        /// <summary>
        /// Fills the employee list with employee numbers as values and names as text. BindData uses
        /// it to show the name for a stored employee number.
        /// </summary>
        private void FillDDLEmployee()
        {
            WebControl.FillDropDownList(DbConn, ddlEmployees, "EMPLOYEE", "EMP_NO", "EMP_NAME");
        }
        /// <summary>
        /// Maps the session's role setting to a code category and fills the role list with codes
        /// and descriptions from that category. A setting that matches no case keeps the default
        /// "OCU".
        /// </summary>
        private void FillDDLSup2()
        {
            //Category = COM, DEP, SEC, OCU, CAT
            string sCategory = "OCU";

            switch (ECrewSession.Sup2ByRole)
            {
                case "OCCUPATION_CODE": sCategory = "OCU"; break;
                case "SECTION_CODE": sCategory = "SEC"; break;
                case "CATEGORY_CODE": sCategory = "CAT"; break;
                case "COMPANY_CODE": sCategory = "COM"; break;
                case "DEPARTMENT_CODE": sCategory = "DEP"; break;
            }

            WebControl.FillDropDownList(DbConn, ddlSup2Role, "CODE", "CODE", "DESC", "CATEGORY", sCategory, false);
        }        
        /// <summary>
        /// Loads the setup codes and the approval-flow items, joins them into one table per setup
        /// code, binds the grid and then prepares the header and row controls and the client
        /// scripts. The steps run in order, and each stops once bRun turns false.
        /// </summary>
        private void BindData()
        {
            bool bRun = true;

            string stDt1 = "dtAccessSetup";
            string stDt2 = "dtApprovalFlow";

            DataTable dtFullData = new DataTable();

            // Get Data List Of Access Setup              
            if (bRun)
            {
                CodeAdapter.Parameter paraCode1 = new CodeAdapter.Parameter();
                // The category of setup codes to list comes from the session, so the grid shows a
                // different set of codes depending on that setting.
                paraCode1.Query.Category = ECrewSession.ApprovalFlowSetupBy.Trim();
                bRun = adpCode.Open(ref DbConn, stDt1, paraCode1);
                if (!bRun) { MsgBox.ErrPrompt(this, adpCode.ErrMsg); }
            }

            // Get Data List Of Approval Flow
            if (bRun)
            {
                // The same fixed keys that btnSave_Click writes, so every saved flow item is
                // loaded here.
                CodeAdapter.Parameter paraCode2 = new CodeAdapter.Parameter();
                paraCode2.Query.Category = "ESO";
                paraCode2.Query.Code = "SOLUTION";
                paraCode2.Query.CategoryCode = "eCrew";
                bRun = adpCode.Open(ref DbConn, stDt2, paraCode2);
                if (!bRun) { MsgBox.ErrPrompt(this, adpCode.ErrMsg); }
            }

            if (bRun)
            {
                // Prepare data source for Grid View
                ECrewUtil.AddStringColumn(ref dtFullData, "CODE", true);
                ECrewUtil.AddStringColumn(ref dtFullData, "DESC", true);
                ECrewUtil.AddStringColumn(ref dtFullData, "SUP1", true);
                ECrewUtil.AddStringColumn(ref dtFullData, "SUP2", true);
                ECrewUtil.AddStringColumn(ref dtFullData, "SUP3", true);
                ECrewUtil.AddStringColumn(ref dtFullData, "APPROVAL_ID", true);

                // Both tables are read back from the connection's dataset under the names given to
                // Open.
                DataTable dtByApprovalFlow = DbConn.dbDataSet.Tables[stDt2];
                DataTable dtByAccessSetup = DbConn.dbDataSet.Tables[stDt1];

                if (dtByApprovalFlow == null || dtByAccessSetup == null)
                {
                    bRun = false;
                    MsgBox.ErrPrompt(this, "Object references null.");
                }
                else
                {
                    // Produces one grid row per setup code, whether or not a flow item exists for
                    // it.
                    foreach (DataRow row in dtByAccessSetup.Rows)
                    {
                        DataRow FullDataRow = dtFullData.NewRow();
                        DataView dv = new DataView(dtByApprovalFlow);
                        // Single quotes are doubled for the DataView filter syntax, so a code O'X
                        // becomes the filter DESC = 'O''X'.
                        dv.RowFilter = "DESC = '" + row["CODE"].ToString().Trim().Replace("'", "''") + "'";

                        FullDataRow["CODE"] = row["CODE"].ToString().Trim();
                        FullDataRow["DESC"] = row["DESC"].ToString().Trim();
                        // Only the first matching flow item is used. A code with no match gets
                        // empty approvers and an empty ID, which makes btnSave_Click look it up or
                        // insert it later.
                        FullDataRow["SUP1"] = dv.Count > 0 ? dv[0]["SUP1"].ToString().Trim() : "";
                        FullDataRow["SUP2"] = dv.Count > 0 ? dv[0]["SUP2"].ToString().Trim() : "";
                        FullDataRow["SUP3"] = dv.Count > 0 ? dv[0]["SUP3"].ToString().Trim() : "";
                        FullDataRow["APPROVAL_ID"] = dv.Count > 0 ? dv[0]["ID"].ToString().Trim() : "";
                        
                        dtFullData.Rows.Add(FullDataRow);
                    }
                }
            }

            if (bRun)
            {
                if (dtFullData != null)
                {
                    gvAccessSetup.DataSource = dtFullData;
                    gvAccessSetup.DataBind();
                    // The grid is hidden when there are no setup codes.
                    gvAccessSetup.Visible = dtFullData.Rows.Count > 0 ? true : false;
                }
            }

            // Change header name for SUP1, SUP2, SUP3
            if (gvAccessSetup.Rows.Count > 0)
            {
                // The header labels keep their markup text unless the session supplies a non-empty
                // description for that level.
                Label lblSup1Header = (Label)gvAccessSetup.HeaderRow.FindControl("lblSup1Header");
                Label lblSup2Header = (Label)gvAccessSetup.HeaderRow.FindControl("lblSup2Header");
                Label lblSup3Header = (Label)gvAccessSetup.HeaderRow.FindControl("lblSup3Header");

                if (!string.IsNullOrEmpty(ECrewSession.Sup1Desc.Trim()))
                {
                    lblSup1Header.Text = ECrewSession.Sup1Desc.Trim();
                }
                if (!string.IsNullOrEmpty(ECrewSession.Sup2Desc.Trim()))
                {
                    lblSup2Header.Text = ECrewSession.Sup2Desc.Trim();
                }
                if (!string.IsNullOrEmpty(ECrewSession.Sup3Desc.Trim()))
                {
                    lblSup3Header.Text = ECrewSession.Sup3Desc.Trim();
                }
            }

            // Assign Emp No & Emp Name that have been saved.
            if (bRun)
            {
                // Crew List Controls & Copy button for Main Sup1, Sup2, and Sup 3 
                if (gvAccessSetup.Rows.Count > 0)
                {
                    // These header controls let the user pick one value and copy it down to every
                    // row through client script.
                    CrewList elMainSup1 = (CrewList)gvAccessSetup.HeaderRow.FindControl("elMainSup1");
                    ImageButton ibtnMainSup1 = (ImageButton)gvAccessSetup.HeaderRow.FindControl("ibtnMainSup1");
                    Button btnSup1CopyAll = (Button)gvAccessSetup.HeaderRow.FindControl("btnSup1CopyAll");

                    TextBox txtMainSup2Code = (TextBox)gvAccessSetup.HeaderRow.FindControl("txtMainSup2Code");
                    TextBox txtMainSup2 = (TextBox)gvAccessSetup.HeaderRow.FindControl("txtMainSup2");
                    Button btnSup2CopyAll = (Button)gvAccessSetup.HeaderRow.FindControl("btnSup2CopyAll");

                    CrewList elMainSup3 = (CrewList)gvAccessSetup.HeaderRow.FindControl("elMainSup3");
                    ImageButton ibtnMainSup3 = (ImageButton)gvAccessSetup.HeaderRow.FindControl("ibtnMainSup3");
                    Button btnSup3CopyAll = (Button)gvAccessSetup.HeaderRow.FindControl("btnSup3CopyAll");
                                        
                    //Main Sup 1   
                    elMainSup1.empNoSize = 10;
                    // Both boxes blur as soon as they get focus, so they cannot be typed into;
                    // their values come only from the popup.
                    elMainSup1.empNameSize = 20;
                    elMainSup1.empNoAddAttribute("onFocus", "blur();");
                    elMainSup1.empNameAddAttribute("onFocus", "blur();");
                    elMainSup1.empNoCSS("ctl_read_only");
                    elMainSup1.empNameCSS("ctl_read_only");
                    // Default assignment is switched off and both fields are emptied, so the
                    // header picker always starts blank.
                    elMainSup1.NeedDefaultAssignEmp = false; 
                    elMainSup1.empNo = "";
                    elMainSup1.empName = "";
                    ibtnMainSup1.Attributes.Add("onclick", "javascript:CallCrewPopUp('" + elMainSup1.ClientID + "','');return false;");
                    // Passes the grid's client ID and the header picker's code and name box IDs,
                    // so the client function can copy them into each row.
                    btnSup1CopyAll.Attributes["onclick"] = "javascript:return CopySup1ToAll('" + gvAccessSetup.ClientID + "','" + ((TextBox)elMainSup1.FindControl("txtCode")).ClientID + "','" + ((TextBox)elMainSup1.FindControl("txtValue")).ClientID + "'); return false;";

                    //Main Sup 2  
                    btnSup2CopyAll.Attributes["onclick"] = "javascript:return CopySup2ToAll('" + gvAccessSetup.ClientID + "','" + txtMainSup2Code.ClientID + "', '" + txtMainSup2.ClientID + "'); return false;";
                                        
                    //Main Sup 3
                    elMainSup3.empNoSize = 10;
                    elMainSup3.empNameSize = 20;
                    elMainSup3.empNoAddAttribute("onFocus", "blur();");
                    elMainSup3.empNameAddAttribute("onFocus", "blur();");
                    elMainSup3.empNoCSS("ctl_read_only");
                    elMainSup3.empNameCSS("ctl_read_only");
                    elMainSup3.NeedDefaultAssignEmp = false;
                    elMainSup3.empNo = "";
                    elMainSup3.empName = "";
                    ibtnMainSup3.Attributes.Add("onclick", "javascript:CallCrewPopUp('" + elMainSup3.ClientID + "','');return false;");
                    btnSup3CopyAll.Attributes["onclick"] = "javascript:return CopySup3ToAll('" + gvAccessSetup.ClientID + "','" + ((TextBox)elMainSup3.FindControl("txtCode")).ClientID + "','" + ((TextBox)elMainSup3.FindControl("txtValue")).ClientID + "'); return false;";
                }

                // Shows the stored values in each row's pickers and wires the popup and clear
                // buttons to that row's client IDs.
                for (int i = 0; i < gvAccessSetup.Rows.Count; i++)
                {
                    HiddenField hidSetUpCode = (HiddenField)gvAccessSetup.Rows[i].Cells[_iSetupCode].FindControl("hidSetUpCode");
                    Label lblSetUpDesc = (Label)gvAccessSetup.Rows[i].Cells[_iSetupCode].FindControl("lblSetUpDesc");

                    CrewList elSup1 = (CrewList)gvAccessSetup.Rows[i].Cells[_iSup1].FindControl("elSup1");
                    HiddenField hidSup1 = (HiddenField)gvAccessSetup.Rows[i].Cells[_iSup1].FindControl("hidSup1");
                    ImageButton ibtnSup1 = (ImageButton)gvAccessSetup.Rows[i].Cells[_iSup1].FindControl("ibtnSup1");
                    ImageButton ibtnClearSup1 = (ImageButton)gvAccessSetup.Rows[i].Cells[_iSup1].FindControl("ibtnClearSup1");

                    TextBox txtSup2Code = (TextBox)gvAccessSetup.Rows[i].Cells[_iSup2].FindControl("txtSup2Code");
                    TextBox txtSup2Desc = (TextBox)gvAccessSetup.Rows[i].Cells[_iSup2].FindControl("txtSup2Desc");
                    ImageButton ibtnClearSup2 = (ImageButton)gvAccessSetup.Rows[i].Cells[_iSup2].FindControl("ibtnClearSup2");

                    CrewList elSup3 = (CrewList)gvAccessSetup.Rows[i].Cells[_iSup3].FindControl("elSup3");
                    HiddenField hidSup3 = (HiddenField)gvAccessSetup.Rows[i].Cells[_iSup3].FindControl("hidSup3");
                    ImageButton ibtnSup3 = (ImageButton)gvAccessSetup.Rows[i].Cells[_iSup3].FindControl("ibtnSup3");
                    ImageButton ibtnClearSup3 = (ImageButton)gvAccessSetup.Rows[i].Cells[_iSup3].FindControl("ibtnClearSup3");

                    if (elSup1 != null)
                    {
                        elSup1.empNoSize = 10;
                        elSup1.empNameSize = 20;
                        elSup1.empNoAddAttribute("onFocus", "blur();");
                        elSup1.empNameAddAttribute("onFocus", "blur();");
                        elSup1.empNoCSS("ctl_read_only");
                        elSup1.empNameCSS("ctl_read_only");
                        elSup1.NeedDefaultAssignEmp = false;
                        elSup1.empNo = hidSup1.Value;
                        // The name is looked up in the employee list by employee number and is
                        // empty when the number is not in the list.
                        elSup1.empName = ddlEmployees.Items.FindByValue(hidSup1.Value.Trim()) == null ? "" : ddlEmployees.Items.FindByValue(hidSup1.Value.Trim()).Text.Trim();
                        ibtnSup1.Attributes.Add("onclick", "javascript:CallCrewPopUp('" + elSup1.ClientID + "','');return false;");
                        ibtnClearSup1.Attributes["onclick"] = "javascript:ClearValue('" + ((TextBox)elSup1.FindControl("txtCode")).ClientID + "'); ClearValue('" + ((TextBox)elSup1.FindControl("txtValue")).ClientID + "'); return false;";
                    }

                    // The role description is looked up in the role list by the stored code and is
                    // empty when the code is not found.
                    txtSup2Desc.Text = ddlSup2Role.Items.FindByValue(txtSup2Code.Text.Trim()) == null ? "" : ddlSup2Role.Items.FindByValue(txtSup2Code.Text.Trim()).Text.Trim();
                    ibtnClearSup2.Attributes["onclick"] = "javascript:ClearValue('" + txtSup2Desc.ClientID + "'); ClearValue('" + txtSup2Code.ClientID + "'); return false;";

                    elSup3.empNoSize = 10;
                    elSup3.empNameSize = 20;
                    elSup3.empNoAddAttribute("onFocus", "blur();");
                    elSup3.empNameAddAttribute("onFocus", "blur();");
                    elSup3.empNoCSS("ctl_read_only");
                    elSup3.empNameCSS("ctl_read_only");
                    elSup3.NeedDefaultAssignEmp = false;
                    // Like the first approver, the third takes its stored number from the hidden
                    // field bound to SUP3.
                    elSup3.empNo = hidSup3.Value;
                    elSup3.empName = ddlEmployees.Items.FindByValue(hidSup3.Value.Trim()) == null ? "" : ddlEmployees.Items.FindByValue(hidSup3.Value.Trim()).Text.Trim();
                    ibtnSup3.Attributes.Add("onclick", "javascript:CallCrewPopUp('" + elSup3.ClientID + "','');return false;");
                    ibtnClearSup3.Attributes["onclick"] = "javascript:ClearValue('" + ((TextBox)elSup3.FindControl("txtCode")).ClientID + "'); ClearValue('" + ((TextBox)elSup3.FindControl("txtValue")).ClientID + "'); return false;";
                }

                // Emitted after binding because the script needs the client IDs of the newly
                // created row controls.
                RegisterJSForGridView();
            }
        }

        /// <summary>
        /// Builds one script block that runs on document ready. It contains the role array, the
        /// popup click handlers for the header and the row buttons, and an autocomplete on each
        /// role box. Every ID in it is read from the current grid, so it must be rebuilt whenever
        /// the rows are recreated.
        /// </summary>
        private void RegisterJSForGridView()
        {
            System.Text.StringBuilder mStringScripts = new System.Text.StringBuilder();

            string sHead = "<script type='text/javascript'> $(document).ready(function () {";
            string sFtr = "}); </script>";
            // The role array text goes first, ahead of the autocompletes that name it as their
            // source.
            mStringScripts.Append(sSup2List);

            //Scripts for Main Main Sup 1, Sup 2, and Sup 3
            if (gvAccessSetup.Rows.Count > 0)
            {
                CrewList elMainSup1 = (CrewList)gvAccessSetup.HeaderRow.FindControl("elMainSup1");
                ImageButton ibtnMainSup1 = (ImageButton)gvAccessSetup.HeaderRow.FindControl("ibtnMainSup1");

                TextBox txtMainSup2Code = (TextBox)gvAccessSetup.HeaderRow.FindControl("txtMainSup2Code");
                TextBox txtMainSup2 = (TextBox)gvAccessSetup.HeaderRow.FindControl("txtMainSup2");

                CrewList elMainSup3 = (CrewList)gvAccessSetup.HeaderRow.FindControl("elMainSup3");
                ImageButton ibtnMainSup3 = (ImageButton)gvAccessSetup.HeaderRow.FindControl("ibtnMainSup3");

                // Attaches showPopupViaClient to the click of the header's first-approver button,
                // but only when that element exists on the page.
                mStringScripts.Append(" if (document.getElementById('" + ibtnMainSup1.ClientID + "') != null) { $addHandler($get('" + ibtnMainSup1.ClientID + "'), 'click', showPopupViaClient); } \n ");

                // With minLength 0 and a keydown sent on focus, the list opens as soon as the box
                // gets focus. Picking an item writes its value, the role code, into the code box
                // and its label into the visible box, and the default action is suppressed so the
                // visible box keeps the label.
                if (txtMainSup2 != null)
                    mStringScripts.Append(" $('input#" + txtMainSup2.ClientID + "').autocomplete({ source: " + sArrNameForSup2 + " , minLength: 0, select: function (event, ui) {   event.preventDefault();    $('input#" + txtMainSup2Code.ClientID + "').val(ui.item.value);   $(this).val(ui.item.label); } }).focus(function () { $(this).keydown(); });    \n");

                mStringScripts.Append(" if (document.getElementById('" + ibtnMainSup3.ClientID + "') != null) { $addHandler($get('" + ibtnMainSup3.ClientID + "'), 'click', showPopupViaClient); } \n ");
            }

            for (int i = 0; i < gvAccessSetup.Rows.Count; i++)
            {
                HiddenField hidSetUpCode = (HiddenField)gvAccessSetup.Rows[i].Cells[_iSetupCode].FindControl("hidSetUpCode");
                Label lblSetUpDesc = (Label)gvAccessSetup.Rows[i].Cells[_iSetupCode].FindControl("lblSetUpDesc");

                CrewList elSup1 = (CrewList)gvAccessSetup.Rows[i].Cells[_iSup1].FindControl("elSup1");
                HiddenField hidSup1 = (HiddenField)gvAccessSetup.Rows[i].Cells[_iSup1].FindControl("hidSup1");
                ImageButton ibtnSup1 = (ImageButton)gvAccessSetup.Rows[i].Cells[_iSup1].FindControl("ibtnSup1");
                ImageButton ibtnClearSup1 = (ImageButton)gvAccessSetup.Rows[i].Cells[_iSup1].FindControl("ibtnClearSup1");

                TextBox txtSup2Code = (TextBox)gvAccessSetup.Rows[i].Cells[_iSup2].FindControl("txtSup2Code");
                TextBox txtSup2Desc = (TextBox)gvAccessSetup.Rows[i].Cells[_iSup2].FindControl("txtSup2Desc");
                ImageButton ibtnClearSup2 = (ImageButton)gvAccessSetup.Rows[i].Cells[_iSup2].FindControl("ibtnClearSup2");

                CrewList elSup3 = (CrewList)gvAccessSetup.Rows[i].Cells[_iSup3].FindControl("elSup3");
                HiddenField hidSup3 = (HiddenField)gvAccessSetup.Rows[i].Cells[_iSup3].FindControl("hidSup3");
                ImageButton ibtnSup3 = (ImageButton)gvAccessSetup.Rows[i].Cells[_iSup3].FindControl("ibtnSup3");
                ImageButton ibtnClearSup3 = (ImageButton)gvAccessSetup.Rows[i].Cells[_iSup3].FindControl("ibtnClearSup3");

                // Same autocomplete for each row, filling that row's code box from the chosen
                // item.
                if (txtSup2Desc != null)
                    mStringScripts.Append(" $('input#" + txtSup2Desc.ClientID + "').autocomplete({ source: " + sArrNameForSup2 + " , minLength: 0, select: function (event, ui) {   event.preventDefault();    $('input#" + txtSup2Code.ClientID + "').val(ui.item.value);   $(this).val(ui.item.label); } }).focus(function () { $(this).keydown(); });    \n");

                mStringScripts.Append(" if (document.getElementById('" + ibtnSup1.ClientID + "') != null) { $addHandler($get('" + ibtnSup1.ClientID + "'), 'click', showPopupViaClient); } \n ");
                mStringScripts.Append(" if (document.getElementById('" + ibtnSup3.ClientID + "') != null) { $addHandler($get('" + ibtnSup3.ClientID + "'), 'click', showPopupViaClient); } \n ");
            }

            string tmpString;
            tmpString = sHead + mStringScripts.ToString() + sFtr;
            // The whole block is registered under the key "Script".
            Page.RegisterClientScriptBlock("Script", tmpString);
        }        
        # endregion
    }
}
