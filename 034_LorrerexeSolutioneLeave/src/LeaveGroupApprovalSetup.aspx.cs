/*
 * Lets an administrator maintain three settings for each employee group, and optionally for a
 * second-level sub-group: the leave approval chain, the CC recipient list and the list of entry
 * employees. Page_Load checks access and reads the group settings from the leave session into the
 * key, field and description fields. It also switches between picker controls and plain text
 * boxes. On first load it fills the dropdowns and binds the three sections in a fixed order,
 * because each depends on the selected group. Event handlers open DbConn, write the CODE,
 * EMPLOYEE, EMPCCGRP, E_SETUP0 and MAILLOG tables with concatenated SQL, rebind the affected
 * section and close the connection, reporting outcomes by assigning ErrMsg.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Data;
using Infragistics.WebUI.UltraWebGrid;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eLeave.Adapter;

using System.Configuration;
using Lorrerex.eSolution.Controls;

namespace Lorrerex.eSolution.eLeave
{
	/// <summary>
	/// Members such as DbConn, CrossDbConn, ErrMsg, LoginSession, ELeaveSession, OpenDB and CloseDB
	/// are not declared in this class, so they come from the ELeaveBasePage base class.
	/// </summary>
	public class LeaveGroupApprovalSetup : ELeaveBasePage
	{
        /// <summary>
        /// Chooses the ROLE filter used by every EMPCCGRP query here. "SUP" matches only
        /// supervisor-role rows and hides the two checkbox grid columns. Any other value matches
        /// rows whose ROLE is empty or null. The value is also written into ROLE when a CC entry is
        /// inserted.
        /// </summary>
        private string sRole = string.Empty;
        /// <summary>
        /// Set to true in Page_Load only for administrators. Page_Load runs before postback event
        /// handlers, so each handler can test this flag and return without doing anything for other
        /// users.
        /// </summary>
        private bool bAccessAllowed = false;
        #region definition

        /// <summary>
        /// Typed dataset whose empccgrp and employee2 tables are filled by the bind methods and
        /// shown by the CC grid and the entry grid.
        /// </summary>
        protected DataSet1 dataSet11 = new DataSet1();
        LeaveAdapter adpLeave = new LeaveAdapter();
        /// <summary>
        /// Defaults for the first grouping level. sKey is the CODE category listed in ddlGroup,
        /// sField is the EMPLOYEE column compared with the group code when supervisors are pushed
        /// to employees, and sDesc is the label text. Page_Load replaces all three together, and
        /// only when all three session values are non-empty.
        /// </summary>
        private string sKey = "SEC";
        private string sField = "SECTION_CODE";
        private string sDesc = "Section Code";

        /// <summary>
        /// Defaults for the second grouping level. sKey2 is the CODE category that fills ddlGroup2,
        /// and sField2 is the EMPLOYEE column used to narrow updates to a sub-group.
        /// </summary>
        private string sKey2 = "DEP";
        private string sField2 = "DEPARTMENT_CODE";
        private string sDesc2 = "Department Code";
        /// <summary>
        /// CATEGORY under which approval-flow rows are read and written in CODE. It stays empty
        /// unless the first level is configured, then takes that level's key, and becomes "GAS"
        /// when the second level is configured. Example: with both levels on, a row is stored with
        /// CATEGORY 'GAS', CODE set to the group and CATEGORY_CODE set to the sub-group.
        /// </summary>
        private string sCategory = "";

        /// <summary>
        /// Ten pickers in a fixed order. EmployeeList1 to EmployeeList5 hold supervisor levels SUP1
        /// to SUP5, and EmployeeList6 to EmployeeList10 hold S_SUP1 to S_SUP5. They mirror
        /// txtSup1–5 and txtStin1–5.
        /// </summary>
        protected EmployeeList EmployeeList1;
        protected EmployeeList EmployeeList2;
        protected EmployeeList EmployeeList3;
        protected EmployeeList EmployeeList4;
        protected EmployeeList EmployeeList5;
        protected EmployeeList EmployeeList6;
        protected EmployeeList EmployeeList7;
        protected EmployeeList EmployeeList8;
        protected EmployeeList EmployeeList9;
        protected EmployeeList EmployeeList10;

        /// <summary>
        /// Separate connection used only inside FillDDLCompany; it is opened there, read, closed
        /// and set back to null.
        /// </summary>
        private DbConnect Tp8DbConn;

        protected HtmlForm Form1;
        protected UserControl ucSiteMapBar;
        protected ScriptManager ScriptManager1;
        protected AjaxControlToolkit.ModalPopupExtender mpeEmpSearch;
        protected Button btnHiddenEmpSearch;
        protected HiddenField hidEmpCurrentPopup;
        protected Panel pnlEmpSearch;
        protected Label lblSerachTitle1;
        protected HtmlGenericControl ifrmEmpSearchSub;
        protected HtmlTable tblBody;
        protected Label lblGroup;
        protected DropDownList ddlGroup;
        protected HtmlTableRow trGroup2;
        protected Label lblGroup2;
        protected DropDownList ddlGroup2;
        protected HtmlTable tblApprovalFlow;
        protected Label lblTitle1;
        protected Label Label1;
        protected TextBox txtSup1;
        protected Label lblSup1;
        protected ImageButton ibtnEmpSearch;
        protected Label Label2;
        protected TextBox txtSup2;
        protected Label lblSup2;
        protected ImageButton ibtnEmpSearch2;
        protected Label Label3;
        protected TextBox txtSup3;
        protected Label lblSup3;
        protected ImageButton ibtnEmpSearch3;
        protected HtmlTableRow trSup4;
        protected Label Label4;
        protected TextBox txtSup4;
        protected Label lblSup4;
        protected ImageButton ibtnEmpSearch4;
        protected HtmlTableRow trSup5;
        protected Label Label5;
        protected TextBox txtSup5;
        protected Label lblSup5;
        protected ImageButton ibtnEmpSearch5;
        protected Label Label8;
        protected TextBox txtStin1;
        protected Label lblStin1;
        protected ImageButton ibtnEmpSearch6;
        protected Label Label9;
        protected TextBox txtStin2;
        protected Label lblStin2;
        protected ImageButton ibtnEmpSearch7;
        protected Label Label10;
        protected TextBox txtStin3;
        protected Label lblStin3;
        protected ImageButton ibtnEmpSearch8;
        protected HtmlTableRow trStin4;
        protected Label Label11;
        protected TextBox txtStin4;
        protected Label lblStin4;
        protected ImageButton ibtnEmpSearch9;
        protected HtmlTableRow trStin5;
        protected Label Label12;
        protected TextBox txtStin5;
        protected Label lblStin5;
        protected ImageButton ibtnEmpSearch10;
        protected Button btnSaveApprovalFlow;
        protected HtmlTable tblCcList;
        protected Label lblTitle2;
        protected HtmlTableRow trCompany;
        protected Label lblDatabase;
        protected DropDownList ddlCompany;
        protected Label lblCC;
        protected DropDownList ddlCC;
        protected TextBox txtCC;
        protected Lorrerex.eSolution.Controls.UltraWebGrid wgCcList;
        protected Button btnAddCcList;
        protected Button btnDeleteCc;
        protected Button btnSaveCcList;
        protected HtmlTable tblEntryList;
        protected Label lblTitle3;
        protected Label lblEmployee;
        protected DropDownList ddlEntry;
        protected Lorrerex.eSolution.Controls.UltraWebGrid wgEntryList;
        protected Button btnAddEntry;
        protected Button btnDeleteEntry;

        #endregion        

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    

		}
		#endregion

		protected void Page_Load(object sender, System.EventArgs e)
		{
            #region check admin
            // Access is granted to the ADMIN or ADMINISTRATOR login (compared case-insensitively
            // under the current culture) or to a user whose profile-admin or user-admin flag is
            // "1". Anyone else gets a prompt, and the method returns before any setup runs, so
            // controls keep their markup defaults and every handler exits early.
            if (LoginSession.EmpNo.Equals("ADMIN", StringComparison.CurrentCultureIgnoreCase) || 
                LoginSession.EmpNo.Equals("ADMINISTRATOR", StringComparison.CurrentCultureIgnoreCase) ||
                LoginSession.IsProfileAdmin == "1" ||
                LoginSession.IsUserAdmin == "1")
            {
                bAccessAllowed = true;
            }
            else
            {

                MsgBox.MsgPrompt(this, "Access Denied!");
                return;
            }
            #endregion
            #region Check Group Applicable
            // The group settings are re-read on every request, postbacks included, because page
            // fields start fresh each request and the handlers depend on sKey, sField, sKey2,
            // sField2 and sCategory.
            if (ELeaveSession.LvGrpApp == "1")
            {
                if (ELeaveSession.LvGrpAppDesc != "" && ELeaveSession.LvGrpAppField != "" && ELeaveSession.LvGrpAppKey != "")
                {
                    sKey = ELeaveSession.LvGrpAppKey;
                    sField = ELeaveSession.LvGrpAppField;
                    sDesc = ELeaveSession.LvGrpAppDesc;
                    sCategory = sKey;
                }
            }
            // Turning on the second level makes trGroup2 visible. BindDataDDLGroup2Related tests
            // that visibility before filling ddlGroup2.
            if (ELeaveSession.LvGrpApp2 == "1")
            {
                if (ELeaveSession.LvGrpApp2Desc != "" && ELeaveSession.LvGrpApp2Field != "" && ELeaveSession.LvGrpApp2Key != "")
                {
                    trGroup2.Visible = true;

                    sKey2 = ELeaveSession.LvGrpApp2Key;
                    sField2 = ELeaveSession.LvGrpApp2Field;
                    sDesc2 = ELeaveSession.LvGrpApp2Desc;
                    sCategory = "GAS";
                }
            }

            // When EmpSearch is "1", the text boxes and name labels are hidden and the picker
            // controls and search buttons are shown. BindDataApprovalFlow, ResetForm and the save
            // handler test the same flag to decide which set of controls to read or write. Because
            // this runs on every request, the choice holds on postbacks too.
            if (ELeaveSession.EmpSearch == "1")
            {
                txtSup1.Visible = false;
                lblSup1.Visible = false;
                txtSup2.Visible = false;
                lblSup2.Visible = false;
                txtSup3.Visible = false;
                lblSup3.Visible = false;
                txtSup4.Visible = false;
                lblSup4.Visible = false;
                txtSup5.Visible = false;
                lblSup5.Visible = false;

                txtStin1.Visible = false;
                lblStin1.Visible = false;
                txtStin2.Visible = false;
                lblStin2.Visible = false;
                txtStin3.Visible = false;
                lblStin3.Visible = false;
                txtStin4.Visible = false;
                lblStin4.Visible = false;
                txtStin5.Visible = false;
                lblStin5.Visible = false;

                EmployeeList1.Visible = true;
                ibtnEmpSearch.Visible = true;
                EmployeeList2.Visible = true;
                ibtnEmpSearch2.Visible = true;
                EmployeeList3.Visible = true;
                ibtnEmpSearch3.Visible = true;
                EmployeeList4.Visible = true;
                ibtnEmpSearch4.Visible = true;
                EmployeeList5.Visible = true;
                ibtnEmpSearch5.Visible = true;
                EmployeeList6.Visible = true;
                ibtnEmpSearch6.Visible = true;
                EmployeeList7.Visible = true;
                ibtnEmpSearch7.Visible = true;
                EmployeeList8.Visible = true;
                ibtnEmpSearch8.Visible = true;
                EmployeeList9.Visible = true;
                ibtnEmpSearch9.Visible = true;
                EmployeeList10.Visible = true;
                ibtnEmpSearch10.Visible = true;

                EmployeeList1.NeedDefaultAssignEmp = false; 
                EmployeeList2.NeedDefaultAssignEmp = false; 
                EmployeeList3.NeedDefaultAssignEmp = false; 
                EmployeeList4.NeedDefaultAssignEmp = false; 
                EmployeeList5.NeedDefaultAssignEmp = false; 
                EmployeeList6.NeedDefaultAssignEmp = false; 
                EmployeeList7.NeedDefaultAssignEmp = false; 
                EmployeeList8.NeedDefaultAssignEmp = false; 
                EmployeeList9.NeedDefaultAssignEmp = false; 
                EmployeeList10.NeedDefaultAssignEmp = false; 
            }
            #endregion

			if (!IsPostBack)
			{
                #region Setup Control Visibility
                // The company row appears only for cross-company CC. FillDDLCc consults the
                // selected company's database root only while this row is visible.
                if (ELeaveSession.CrossComCc == "1")
                    trCompany.Visible = true;
                // SupLevel "4" shows the fourth supervisor row and "5" shows the fourth and fifth.
                // Any other value leaves both rows at their markup setting. The save handler
                // clears levels whose rows are hidden.
                if (ELeaveSession.SupLevel == "4")
                {
                    trSup4.Visible = true;
                }
                else if (ELeaveSession.SupLevel == "5")
                {
                    trSup4.Visible = true;
                    trSup5.Visible = true;
                }
                // GrpAppSetup is read as a string of flags: position 0 controls the approval flow,
                // position 1 the CC list and position 2 the entry list, with "0" hiding that
                // section. A string that is too short makes Substring throw, and the empty catch
                // swallows it, leaving the remaining sections visible. Example: "10" keeps the
                // approval flow, hides the CC list and leaves the entry list shown.
                if (ELeaveSession.GrpAppSetup != "")
                {
                    try
                    {
                        if (ELeaveSession.GrpAppSetup.Substring(0, 1) == "0")
                            tblApprovalFlow.Visible = false;
                        if (ELeaveSession.GrpAppSetup.Substring(1, 1) == "0")
                            tblCcList.Visible = false;
                        if (ELeaveSession.GrpAppSetup.Substring(2, 1) == "0")
                            tblEntryList.Visible = false;
                    }
                    catch
                    {
                    }
                }
                #endregion

                lblGroup.Text = sDesc;
                lblGroup2.Text = sDesc2;

                // FillDDLCompany and FillDDLCc use their own connections, so they run before
                // OpenDB. FillDDLCc depends on ddlCompany having been filled and preselected
                // first.
                FillDDLCompany();
                FillDDLCc();

				OpenDB();
                // FillDDLEntry reads through DbConn, so it must come after OpenDB.
                FillDDLEntry();
                

                ddlGroup.Items.Clear();

                // The "All" item goes in at index 0, before the codes. The save handler's fan-out
                // loops start at index 1 to skip it.
                if (ELeaveSession.LvGrpAppAll == "1")
                    ddlGroup.Items.Add(new ListItem("All", "[ALL]"));

                // If the group list cannot be bound, the method stops here, so none of the
                // dependent sections are bound against an empty group.
                if (!adpLeave.BindDataDDLCode(ref DbConn, sKey, ref ddlGroup))
				{
					ErrMsg = adpLeave.ErrMsg;
					CloseDB();
					return;
				}

                // ddlGroup2 must be filled before the approval flow is bound, because that lookup
                // uses ddlGroup2.SelectedValue.
                BindDataDDLGroup2Related();

                BindDataApprovalFlow();
                BindDataCcList();
                BindDataEntryList();

                CloseDB();
			}
        }

        #region Approval Flow Setup
        /// <summary>
        /// Clears the approval fields and then loads the CODE row for the current group and
        /// sub-group pair under sCategory. The form stays blank when no group is selected or no row
        /// exists. Returns false only when the lookup or a name lookup fails, after setting ErrMsg
        /// where the adapter supplies one.
        /// </summary>
        private bool BindDataApprovalFlow()
        {
           
            ResetForm();

            if (ddlGroup.SelectedValue.Trim() != "")
            {
                DataTable dt = new DataTable();
                if (!adpLeave.OpenTableCode(
                    ref DbConn,
                    sCategory,
                    ddlGroup.SelectedValue,
                    ddlGroup2.SelectedValue,"","",
                    ref dt,42))
                {
                    ErrMsg = adpLeave.ErrMsg;
                    CloseDB();
                    return false;
                }
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];

                    // Picker mode hands each stored employee code to its control. Text mode writes
                    // the codes into the text boxes and then resolves each name separately.
                    if (ELeaveSession.EmpSearch == "1")
                    {
                        EmployeeList1.SetEmpInfo(ref DbConn, dr["SUP1"].ToString().Trim());
                        EmployeeList2.SetEmpInfo(ref DbConn, dr["SUP2"].ToString().Trim());
                        EmployeeList3.SetEmpInfo(ref DbConn, dr["SUP3"].ToString().Trim());
                        EmployeeList4.SetEmpInfo(ref DbConn, dr["SUP4"].ToString().Trim());
                        EmployeeList5.SetEmpInfo(ref DbConn, dr["SUP5"].ToString().Trim());
                        EmployeeList6.SetEmpInfo(ref DbConn, dr["S_SUP1"].ToString().Trim());
                        EmployeeList7.SetEmpInfo(ref DbConn, dr["S_SUP2"].ToString().Trim());
                        EmployeeList8.SetEmpInfo(ref DbConn, dr["S_SUP3"].ToString().Trim());
                        EmployeeList9.SetEmpInfo(ref DbConn, dr["S_SUP4"].ToString().Trim());
                        EmployeeList10.SetEmpInfo(ref DbConn, dr["S_SUP5"].ToString().Trim());
                    }
                    else
                    {
                        txtSup1.Text = dr["SUP1"].ToString().Trim();
                        txtSup2.Text = dr["SUP2"].ToString().Trim();
                        txtSup3.Text = dr["SUP3"].ToString().Trim();
                        txtSup4.Text = dr["SUP4"].ToString().Trim();
                        txtSup5.Text = dr["SUP5"].ToString().Trim();
                        txtStin1.Text = dr["S_SUP1"].ToString().Trim();
                        txtStin2.Text = dr["S_SUP2"].ToString().Trim();
                        txtStin3.Text = dr["S_SUP3"].ToString().Trim();
                        txtStin4.Text = dr["S_SUP4"].ToString().Trim();
                        txtStin5.Text = dr["S_SUP5"].ToString().Trim();

                        // Names are looked up one slot at a time against both connections. The
                        // first failed lookup returns false at once, so the later name labels keep
                        // the blank values ResetForm gave them.
                        string sEmpName = "";
                        if (!adpLeave.GetEmpName(ref DbConn, ref CrossDbConn, txtSup1.Text, out sEmpName))
                            return false;
                        lblSup1.Text = sEmpName;
                        sEmpName = "";
                        if (!adpLeave.GetEmpName(ref DbConn, ref CrossDbConn, txtSup2.Text, out sEmpName))
                            return false;
                        lblSup2.Text = sEmpName;
                        sEmpName = "";
                        if (!adpLeave.GetEmpName(ref DbConn, ref CrossDbConn, txtSup3.Text, out sEmpName))
                            return false;
                        lblSup3.Text = sEmpName;
                        sEmpName = "";
                        if (!adpLeave.GetEmpName(ref DbConn, ref CrossDbConn, txtSup4.Text, out sEmpName))
                            return false;
                        lblSup4.Text = sEmpName;
                        sEmpName = "";
                        if (!adpLeave.GetEmpName(ref DbConn, ref CrossDbConn, txtSup5.Text, out sEmpName))
                            return false;
                        lblSup5.Text = sEmpName;
                        sEmpName = "";
                        if (!adpLeave.GetEmpName(ref DbConn, ref CrossDbConn, txtStin1.Text, out sEmpName))
                            return false;
                        lblStin1.Text = sEmpName;
                        sEmpName = "";
                        if (!adpLeave.GetEmpName(ref DbConn, ref CrossDbConn, txtStin2.Text, out sEmpName))
                            return false;
                        lblStin2.Text = sEmpName;
                        sEmpName = "";
                        if (!adpLeave.GetEmpName(ref DbConn, ref CrossDbConn, txtStin3.Text, out sEmpName))
                            return false;
                        lblStin3.Text = sEmpName;
                        sEmpName = "";
                        if (!adpLeave.GetEmpName(ref DbConn, ref CrossDbConn, txtStin4.Text, out sEmpName))
                            return false;
                        lblStin4.Text = sEmpName;
                        sEmpName = "";
                        if (!adpLeave.GetEmpName(ref DbConn, ref CrossDbConn, txtStin5.Text, out sEmpName))
                            return false;
                        lblStin5.Text = sEmpName;
                    }
                }
            }
            
            return true;
        }

        /// <summary>
        /// Clears only the set of controls that is in use, as chosen by the same EmpSearch flag
        /// used elsewhere.
        /// </summary>
        private void ResetForm()
        {
            if (ELeaveSession.EmpSearch == "1")
            {
                EmployeeList1.Clear();
                EmployeeList2.Clear();
                EmployeeList3.Clear();
                EmployeeList4.Clear();
                EmployeeList5.Clear();
                EmployeeList6.Clear();
                EmployeeList7.Clear();
                EmployeeList8.Clear();
                EmployeeList9.Clear();
                EmployeeList10.Clear();
            }
            else
            {
                txtSup1.Text = "";
                txtSup2.Text = "";
                txtSup3.Text = "";
                txtSup4.Text = "";
                txtSup5.Text = "";
                txtStin1.Text = "";
                txtStin2.Text = "";
                txtStin3.Text = "";
                txtStin4.Text = "";
                txtStin5.Text = "";

                lblSup1.Text = "";
                lblSup2.Text = "";
                lblSup3.Text = "";
                lblSup4.Text = "";
                lblSup5.Text = "";

                lblStin1.Text = "";
                lblStin2.Text = "";
                lblStin3.Text = "";
                lblStin4.Text = "";
                lblStin5.Text = "";
            }
        }

        /// <summary>
        /// Collects the ten approver codes, writes them to CODE for the selected pair, and then
        /// fans out to every group or sub-group when "All" is chosen. Employees are updated as well
        /// when GrpAppUpdtEmp is "1". It then rebinds the form and reports "Data Saved." through
        /// ErrMsg.
        /// </summary>
        protected void btnSaveApprovalFlow_Click(object sender, System.EventArgs e)
        {
            if (!bAccessAllowed)
                return;

            // Slots 0–4 hold supervisor levels 1–5 and slots 5–9 hold the S_SUP/STIN levels 1–5.
            // UpdateSupervisorCodeTbl and UpdateSupervisorEmpTbl read them in that order.
            string[] sSupervisorList = new string[10];



            if (ELeaveSession.EmpSearch == "1")
            {
                sSupervisorList[0] = EmployeeList1.empNo;
                sSupervisorList[1] = EmployeeList2.empNo;
                sSupervisorList[2] = EmployeeList3.empNo;
                sSupervisorList[5] = EmployeeList6.empNo;
                sSupervisorList[6] = EmployeeList7.empNo;
                sSupervisorList[7] = EmployeeList8.empNo;
                // Slots 3/8 and 4/9 are filled only when the fourth or fifth row is shown;
                // otherwise they are written as empty, which clears hidden levels in the database.
                // This relies on the row visibility set on first load being kept across the
                // postback.
                if (trSup4.Visible)
                {
                    sSupervisorList[3] = EmployeeList4.empNo;
                    sSupervisorList[8] = EmployeeList9.empNo;
                }
                else
                {
                    sSupervisorList[3] = "";
                    sSupervisorList[8] = "";
                }
                if (trSup5.Visible)
                {
                    sSupervisorList[4] = EmployeeList5.empNo;
                    sSupervisorList[9] = EmployeeList10.empNo;
                }
                else
                {
                    sSupervisorList[4] = "";
                    sSupervisorList[9] = "";
                }
            }
            else
            {
                // In text mode all ten slots are read from the boxes first. The visibility checks
                // below then blank the fourth and fifth levels when their rows are hidden.
                sSupervisorList[0] = txtSup1.Text.Trim();
                sSupervisorList[1] = txtSup2.Text.Trim();
                sSupervisorList[2] = txtSup3.Text.Trim();
                sSupervisorList[3] = txtSup4.Text.Trim();
                sSupervisorList[4] = txtSup5.Text.Trim();
                sSupervisorList[5] = txtStin1.Text.Trim();
                sSupervisorList[6] = txtStin2.Text.Trim();
                sSupervisorList[7] = txtStin3.Text.Trim();
                sSupervisorList[8] = txtStin4.Text.Trim();
                sSupervisorList[9] = txtStin5.Text.Trim();
                if (trSup4.Visible)
                {
                    sSupervisorList[3] = txtSup4.Text.Trim();
                    sSupervisorList[8] = txtStin4.Text.Trim();
                }
                else
                {
                    sSupervisorList[3] = "";
                    sSupervisorList[8] = "";
                }
                if (trSup5.Visible)
                {
                    sSupervisorList[4] = txtSup5.Text.Trim();
                    sSupervisorList[9] = txtStin5.Text.Trim();
                }
                else
                {
                    sSupervisorList[4] = "";
                    sSupervisorList[9] = "";
                }
            }

            OpenDB();
            // This first write stores the pair exactly as selected, including the literal "[ALL]"
            // values when an All item is chosen. That stored row is what the rebind at the end
            // shows again.
            if (!UpdateSupervisorCodeTbl(sSupervisorList, ddlGroup.SelectedValue, ddlGroup2.SelectedValue)) return;


            // Fan-out when both levels are "All". Example: ddlGroup holds All, A, B and ddlGroup2
            // holds All, X, Y. CODE rows are then written for (A,X), (A,Y), (B,X) and (B,Y), in
            // addition to the ([ALL],[ALL]) row above. The first failure returns at once.
            if (ddlGroup.SelectedValue == "[ALL]" && ddlGroup2.SelectedValue == "[ALL]")
            {
                for (int i=1;i<ddlGroup.Items.Count ; i++)
	            {
                    for (int j=1;j<ddlGroup2.Items.Count ; j++)
	                {
                        if (!UpdateSupervisorCodeTbl(sSupervisorList, ddlGroup.Items[i].Value, ddlGroup2.Items[j].Value)) return;
                        if (ELeaveSession.GrpAppUpdtEmp == "1")
                            if (!UpdateSupervisorEmpTbl(sSupervisorList, ddlGroup.Items[i].Value, ddlGroup2.Items[j].Value)) return;
	                }
	            }
            }
            else if (ddlGroup.SelectedValue == "[ALL]")
            {
                // Only the first level is "All", so every group is written with the single
                // selected sub-group.
                for (int i=1;i<ddlGroup.Items.Count ; i++)
	                {
                    if (!UpdateSupervisorCodeTbl(sSupervisorList, ddlGroup.Items[i].Value, ddlGroup2.SelectedValue)) return;
                    if (ELeaveSession.GrpAppUpdtEmp == "1")
                        if (!UpdateSupervisorEmpTbl(sSupervisorList, ddlGroup.Items[i].Value, ddlGroup2.SelectedValue)) return;
                }
            }
            else if (ddlGroup2.SelectedValue == "[ALL]")
            {
                // Only the second level is "All", so the selected group is written with every
                // sub-group in ddlGroup2.
                for (int j=1;j<ddlGroup2.Items.Count ; j++)
	                {
                    if (!UpdateSupervisorCodeTbl(sSupervisorList, ddlGroup.SelectedValue, ddlGroup2.Items[j].Value)) return;
                    if (ELeaveSession.GrpAppUpdtEmp == "1")
                        if (!UpdateSupervisorEmpTbl(sSupervisorList, ddlGroup.SelectedValue, ddlGroup2.Items[j].Value)) return;

                }
            }
            else
            {
                // For a single pair, CODE was already written above, so only the optional employee
                // update remains.
                if (ELeaveSession.GrpAppUpdtEmp == "1")
                    if (!UpdateSupervisorEmpTbl(sSupervisorList, ddlGroup.SelectedValue, ddlGroup2.SelectedValue)) return;
            }

            BindDataApprovalFlow();
            CloseDB();
            ErrMsg = "Data Saved.";
        }

        /// <summary>
        /// Inserts or updates the approver codes for one group and sub-group pair in CODE under
        /// sCategory. An existing row is updated. Otherwise a row is inserted, but only when Group2
        /// is non-empty; with an empty Group2 and no existing row, no insert statement is built. On
        /// failure it sets ErrMsg, closes DbConn and returns false.
        /// </summary>
        private bool UpdateSupervisorCodeTbl(string[] sSupervisorList,
            string Group1, string Group2)
        {
            string sSql = "";

            DataTable dt = new DataTable();

            if (!adpLeave.OpenTableCode(
                    ref DbConn,
                    sCategory,
                    Group1,
                    Group2,"","",
                    ref dt,42))
            {
                ErrMsg = adpLeave.ErrMsg;
                CloseDB();
                return false;
            }

            if (dt.Rows.Count > 0)
            {
                sSql = "update CODE set " +
                    " SUP1 = '" + SqlStr(sSupervisorList[0]) + "' " +
                    ",SUP2 = '" + SqlStr(sSupervisorList[1]) + "' " +
                    ",SUP3 = '" + SqlStr(sSupervisorList[2]) + "' " +
                    ",SUP4 = '" + SqlStr(sSupervisorList[3]) + "' " +
                    ",SUP5 = '" + SqlStr(sSupervisorList[4]) + "' " +

                    ",S_SUP1 = '" + SqlStr(sSupervisorList[5]) + "' " +
                    ",S_SUP2 = '" + SqlStr(sSupervisorList[6]) + "' " +
                    ",S_SUP3 = '" + SqlStr(sSupervisorList[7]) + "' " +
                    ",S_SUP4 = '" + SqlStr(sSupervisorList[8]) + "' " +
                    ",S_SUP5 = '" + SqlStr(sSupervisorList[9]) + "' " +

                    "where CATEGORY = '" + sCategory + "' AND CODE='" + SqlStr(Group1) + "' ";
                // An empty Group2 matches rows whose CATEGORY_CODE is empty or null, so group-only
                // rows are found whichever way they were stored.
                if (string.IsNullOrEmpty(Group2))
                    sSql += " AND (CATEGORY_CODE='' OR CATEGORY_CODE IS NULL)  ";
                else
                    sSql += " AND CATEGORY_CODE='" + SqlStr(Group2) + "'";
            }
            else
            {
                if (!string.IsNullOrEmpty(Group2))
                {
                    sSql = "insert into CODE (CODE, CATEGORY, CATEGORY_CODE, " +
                    "SUP1,SUP2,SUP3,SUP4,SUP5," +
                    "S_SUP1,S_SUP2,S_SUP3,S_SUP4,S_SUP5) VALUES (" +
                    " '" + SqlStr(Group1) + "'" +
                    " ,'" + sCategory + "'" +
                    " ,'" + SqlStr(Group2) + "'" +
                    " ,'" + SqlStr(sSupervisorList[0]) + "'" +
                    " ,'" + SqlStr(sSupervisorList[1]) + "'" +
                    " ,'" + SqlStr(sSupervisorList[2]) + "'" +
                    " ,'" + SqlStr(sSupervisorList[3]) + "'" +
                    " ,'" + SqlStr(sSupervisorList[4]) + "'" +

                    " ,'" + SqlStr(sSupervisorList[5]) + "'" +
                    " ,'" + SqlStr(sSupervisorList[6]) + "'" +
                    " ,'" + SqlStr(sSupervisorList[7]) + "'" +
                    " ,'" + SqlStr(sSupervisorList[8]) + "'" +
                    " ,'" + SqlStr(sSupervisorList[9]) + "' )";
                }
            }

            bool ok = DbConn.ExecuteNonQuery(sSql, false);
            if (!ok)
            {
                ErrMsg = DbConn.ErrMsg;
                CloseDB();

                return false;
            }
            else return true;
        }

        /// <summary>
        /// Copies the ten codes into the supervisor and STIN columns of every EMPLOYEE row whose
        /// sField equals Group1. When Group2 is given, rows must also have sField2 equal to Group2.
        /// The column names come from sField and sField2 as they are, not quoted.
        /// </summary>
        private bool UpdateSupervisorEmpTbl(string[] sSupervisorList,
            string Group1, string Group2)
        {
            string sSql = "update EMPLOYEE set " +
                " SUPERVISOR_CODE = '" + SqlStr(sSupervisorList[0]) + "' " +
                ",SUPERVISOR_CODE2 = '" + SqlStr(sSupervisorList[1]) + "' " +
                ",SUPERVISOR_CODE3 = '" + SqlStr(sSupervisorList[2]) + "' " +
                ",SUPERVISOR_CODE4 = '" + SqlStr(sSupervisorList[3]) + "' " +
                ",SUPERVISOR_CODE5 = '" + SqlStr(sSupervisorList[4]) + "' " +

                ",STIN = '" + SqlStr(sSupervisorList[5]) + "' " +
                ",STIN2 = '" + SqlStr(sSupervisorList[6]) + "' " +
                ",STIN3 = '" + SqlStr(sSupervisorList[7]) + "' " +
                ",STIN4 = '" + SqlStr(sSupervisorList[8]) + "' " +
                ",STIN5 = '" + SqlStr(sSupervisorList[9]) + "' " +

                "where " + sField + "='" + SqlStr(Group1) + "' ";
            
            // Without a sub-group, every employee in the first-level group is updated.
            if (!string.IsNullOrEmpty(Group2))
                sSql += " AND " + sField2 + "='" + SqlStr(Group2) + "'";

            bool ok = DbConn.ExecuteNonQuery(sSql, false);
            if (!ok)
            {
                ErrMsg = DbConn.ErrMsg;

                return false;
            }
            else return true;
        }
        #endregion

        private void btnEmpList_Click(object sender, System.EventArgs e)
        {

        }

        #region event handler
        /// <summary>
        /// A new group changes the sub-group choices, so ddlGroup2 is refilled first. All three
        /// sections are then rebound, because the CC and entry lists are keyed on the group alone.
        /// </summary>
        protected void ddlGroup_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (!bAccessAllowed)
                return;

            OpenDB();
            BindDataDDLGroup2Related();
            BindDataApprovalFlow();
            BindDataCcList();
            BindDataEntryList();
            CloseDB();
        }

        /// <summary>
        /// The sub-group only affects the approval flow, so the CC and entry lists are not
        /// reloaded.
        /// </summary>
        protected void ddlGroup2_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (!bAccessAllowed)
                return;

            OpenDB();
            BindDataApprovalFlow();
            CloseDB();
        }
        #endregion

        #region CC List Setup
        private void FillDDLCompany()
        {
            // The ConnectionType setting must exist, because ToString is called on it directly.
            // The company list is filled only for the two Advantage connection types; with any
            // other type ddlCompany is left untouched here.
            string CnType = System.Configuration.ConfigurationManager.AppSettings["ConnectionType"].ToString().Trim();

            if (CnType == "ADS" || CnType == "ADSOLEDB")
            {
                DbToken token = new DbToken();
                token.Server = System.Configuration.ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();
                token.Database = System.Configuration.ConfigurationManager.AppSettings["AdvDBRoot"].ToString().Trim();
                token.User = new AESEncryption().DecryptString("");
                token.Id = new AESEncryption().DecryptString("");
                if (CnType == "ADS")
                    token.DbSource = DbSource.Advantage;
                else if (CnType == "ADSOLEDB")
                    token.DbSource = DbSource.AdvantageOleDb;
                if (System.Configuration.ConfigurationManager.AppSettings["PromptDebugInfo"] != null)
                    token.PromptDebugInfo = System.Configuration.ConfigurationManager.AppSettings["PromptDebugInfo"].ToString();
                if (System.Configuration.ConfigurationManager.AppSettings["DebugFilePath"] != null)
                    token.DebugFilePath = System.Configuration.ConfigurationManager.AppSettings["DebugFilePath"].ToString();

                Tp8DbConn = new DbConnect();

                // If the connection fails, ErrMsg is set and the company list stays empty.
                if (!Tp8DbConn.OpenConnection(token))
                {
                    ErrMsg = "TP8DbConn: " + Tp8DbConn.ErrMsg;

                }
                else
                {
                    string sSql = "select COMPANY_CODE from MCOMPANY order by COMPANY_CODE";
                    System.Data.IDataReader dr = null;
                    bool ok = Tp8DbConn.FillReader(sSql, false, ref dr);
                    if (!ok)
                    {
                        ErrMsg = Tp8DbConn.ErrMsg;
                        Tp8DbConn.CloseConnection();
                        Tp8DbConn = null;
                    }
                    else
                    {
                        string[] ComExcList = null;
                        // Each company code is compared exactly with each entry of the comma-split
                        // ExcludeCompany setting. The whole setting is trimmed, but the individual
                        // entries are not. Example: "A01,A02" excludes both codes, while "A01,
                        // A02" yields " A02", which does not match "A02".
                        if (System.Configuration.ConfigurationManager.AppSettings["ExcludeCompany"] != null)
                        {
                            ComExcList = System.Configuration.ConfigurationManager.AppSettings["ExcludeCompany"].ToString().Trim().Split(',');
                        }
                        while (dr.Read())
                        {
                            bool allow = true;
                            if (ComExcList != null)
                            {
                                for (int i = 0; i < ComExcList.Length; i++)
                                {
                                    if (ComExcList[i] == dr[0].ToString().Trim())
                                        allow = false;
                                }
                            }
                            if (allow)
                            {
                                ListItem li = new ListItem();
                                li.Value = dr[0].ToString().Trim();
                                li.Text = dr[0].ToString().Trim();
                                ddlCompany.Items.Add(li);
                            }
                        }
                        Tp8DbConn.CloseConnection();
                        Tp8DbConn = null;

                        // On first load the login company is preselected, so FillDDLCc opens that
                        // company's database.
                        if (!IsPostBack)
                            ddlCompany.SelectedValue = LoginSession.Company;
                    }
                }
            }
        }

        /// <summary>
        /// Fills ddlCC with active employees from the selected company's database, opened through
        /// CrossDbConn. The last item is always the "Please enter the email address" entry, which
        /// unlocks free-text entry.
        /// </summary>
        private void FillDDLCc()
        {
            ddlCC.Items.Clear();

            // With no company selected, ddlCC is left empty and no connection is opened.
            if (ddlCompany.SelectedValue.Trim() == "")
                return;

            DbToken token = new DbToken();
            string[] sAut = new string[2];
            sAut[0] = new AESEncryption().DecryptString("");
            sAut[1] = new AESEncryption().DecryptString("");

            #region for AD
            // When both access settings are present, the credentials come from AccessUtil for the
            // selected company.
            if (System.Configuration.ConfigurationManager.AppSettings["DBUserFilePath"] != null &&
                System.Configuration.ConfigurationManager.AppSettings["DBUser"] != null)
            {
                AccessUtil accUtil = new AccessUtil();
                sAut = accUtil.GetAccessInfo(System.Configuration.ConfigurationManager.AppSettings["AdvDBRoot"].ToString().Trim(),
                    System.Configuration.ConfigurationManager.AppSettings["DBUserFilePath"].ToString(),
                    ddlCompany.SelectedValue.Trim(),
                    System.Configuration.ConfigurationManager.AppSettings["DBUser"].ToString());
            }
            #endregion

            string CnType = System.Configuration.ConfigurationManager.AppSettings["ConnectionType"].ToString().Trim();

            string AdvDBRoot = System.Configuration.ConfigurationManager.AppSettings["AdvDBRoot"].ToString().Trim();

            // Database root precedence: the general AdvDBRoot, then "<login company>-AdvDBRoot" if
            // set, then "<selected company>-AdvDBRoot" if set, the last applying only while the
            // company row is visible.
            if (System.Configuration.ConfigurationManager.AppSettings[LoginSession.Company + "-AdvDBRoot"] != null)
            {
                AdvDBRoot = System.Configuration.ConfigurationManager.AppSettings[LoginSession.Company + "-AdvDBRoot"].ToString();
            }
            if (trCompany.Visible)
            {
                if (System.Configuration.ConfigurationManager.AppSettings[ddlCompany.SelectedValue.ToString().Trim() + "-AdvDBRoot"] != null)
                {
                    AdvDBRoot = System.Configuration.ConfigurationManager.AppSettings[ddlCompany.SelectedValue.ToString().Trim() + "-AdvDBRoot"].ToString();
                }
            }

            switch (CnType)
            {
                // The Advantage path is root\Company\<code>\<code>.add. Example: root "ROOT" and
                // company "C01" give ROOT\Company\C01\C01.add.
                case "ADS":	//Advantage 
                    token.Server = System.Configuration.ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();
                    token.Database = AdvDBRoot
                        + "\\Company\\"
                        + ddlCompany.SelectedValue.Trim()
                        + "\\" + ddlCompany.SelectedValue.Trim() + ".add";
                    token.User = sAut[0];
                    token.Id = sAut[1];
                    token.DbSource = DbSource.Advantage;
                    if (System.Configuration.ConfigurationManager.AppSettings["PromptDebugInfo"] != null)
                        token.PromptDebugInfo = System.Configuration.ConfigurationManager.AppSettings["PromptDebugInfo"].ToString();
                    if (System.Configuration.ConfigurationManager.AppSettings["DebugFilePath"] != null)
                        token.DebugFilePath = System.Configuration.ConfigurationManager.AppSettings["DebugFilePath"].ToString();
                    break;
                case "ADSOLEDB":	//Advantage OLE DB
                    token.Server = System.Configuration.ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();
                    token.Database = AdvDBRoot
                        + "\\Company\\"
                        + ddlCompany.SelectedValue.Trim()
                        + "\\" + ddlCompany.SelectedValue.Trim() + ".add";
                    token.User = sAut[0];
                    token.Id = sAut[1];
                    token.DbSource = DbSource.AdvantageOleDb;
                    if (System.Configuration.ConfigurationManager.AppSettings["PromptDebugInfo"] != null)
                        token.PromptDebugInfo = System.Configuration.ConfigurationManager.AppSettings["PromptDebugInfo"].ToString();
                    if (System.Configuration.ConfigurationManager.AppSettings["DebugFilePath"] != null)
                        token.DebugFilePath = System.Configuration.ConfigurationManager.AppSettings["DebugFilePath"].ToString();
                    break;
                // For SQL Server the database name is the company code itself, with server and
                // login taken from app settings. Any other ConnectionType leaves the token unset.
                case "SQL":	//SQL SERVER
                    token.Server = System.Configuration.ConfigurationManager.AppSettings["SqlServer"].ToString().Trim();
                    token.Database = ddlCompany.SelectedValue.Trim();
                    token.User = System.Configuration.ConfigurationManager.AppSettings["SqlUser"].ToString().Trim();
                    token.Id = System.Configuration.ConfigurationManager.AppSettings["SqlPassword"].ToString().Trim();
                    token.DbSource = DbSource.SqlNative;
                    if (System.Configuration.ConfigurationManager.AppSettings["PromptDebugInfo"] != null)
                        token.PromptDebugInfo = System.Configuration.ConfigurationManager.AppSettings["PromptDebugInfo"].ToString();
                    if (System.Configuration.ConfigurationManager.AppSettings["DebugFilePath"] != null)
                        token.DebugFilePath = System.Configuration.ConfigurationManager.AppSettings["DebugFilePath"].ToString();
                    break;
            }

            // CrossDbConn is created only if it does not already exist, and is opened with the
            // token built above.
            if (CrossDbConn == null)
                CrossDbConn = new DbConnect();

            CrossDbConn.OpenConnection(token);

            string sSql = "select EMP_NO,EMP_NAME,EMAIL_AC_NO from EMPLOYEE where TERMINATION_DATE is null order by EMP_NAME";
            IDataReader dr = null;
            bool ok = CrossDbConn.FillReader(sSql, false, ref dr);
            if (!ok)
            {
                ErrMsg = CrossDbConn.ErrMsg;
                CloseCrossDB();
            }
            else
            {
                while (dr.Read())
                {
                    ListItem li = new ListItem();
                    // Employees of the login company are stored by employee number. Employees of
                    // other companies are stored by their email account, which is why
                    // InitializeRow treats a LINKNO containing '@' as an address.
                    if (ddlCompany.SelectedValue == LoginSession.Company)
                        li.Value = dr[0].ToString().Trim();
                    else
                        li.Value = dr[2].ToString().Trim();
                    li.Text = dr[1].ToString().Trim();
                    ddlCC.Items.Add(li);
                }
                dr.Close();
                // The sentinel is a text-only item, so its value equals its text.
                // ddlCC_SelectedIndexChanged1 recognises it by being the last index, and
                // btnAddCc_Click recognises it by its text. txtCC stays hidden until it is chosen.
                ddlCC.Items.Add("Please enter the email address");
                txtCC.Visible = false;
                CloseCrossDB();
            }
        }

        /// <summary>
        /// Fills ddlEntry with active employees from the current database, using employee numbers
        /// as values. Nothing is cleared first, so it is meant to run once, on first load.
        /// </summary>
        private void FillDDLEntry()
        {
            string sSql = "select EMP_NO,EMP_NAME,EMAIL_AC_NO from EMPLOYEE " +
                "where TERMINATION_DATE is null order by EMP_NAME";
            IDataReader dr = null;
            bool ok = DbConn.FillReader(sSql, false, ref dr);
            if (!ok)
            {
                ErrMsg = DbConn.ErrMsg;
                CloseCrossDB();
            }
            else
            {
                while (dr.Read())
                {
                    ListItem li = new ListItem();

                    li.Value = dr[0].ToString().Trim();
                    li.Text = dr[1].ToString().Trim();
                    ddlEntry.Items.Add(li);
                }
                dr.Close();
            }
        }

        /// <summary>
        /// Loads the EMPCCGRP entries for the selected group into the CC grid, filtered by sRole
        /// and sorted by leave code and link.
        /// </summary>
        private void BindDataCcList()
        {
            string sSqlRole = string.Empty;

            if (sRole == "SUP")
                sSqlRole = "and ROLE = 'SUP'";
            else
                sSqlRole = "and (ROLE = '' or ROLE is null)";

            // EMPNO holds the group code here. The left join keeps address-only entries: they
            // match no employee, so TERMINATION_DATE is null and they pass the filter. Today is
            // compared as a yyyy-MM-dd string, so employees terminated today or later are still
            // listed.
            string sSql = "select rtrim(EMPCCGRP.LINKNO) as LINKNO,rtrim(EMPLOYEE.EMP_NAME) as EMP_NAME,APPLY,APPROVE,rtrim(LINKCOM) as LINKCOM, " +
                "rtrim(LEAVE_CODE) as LEAVE_CODE from EMPCCGRP left join EMPLOYEE on EMPLOYEE.EMP_NO = EMPCCGRP.LINKNO " +
                "where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + System.DateTime.Now.ToString("yyyy-MM-dd") +
                "') and EMPNO = '" + SqlStr(ddlGroup.SelectedValue.Trim()) + "' " + sSqlRole + 
                "order by LEAVE_CODE,LINKNO";

            DataTable dt = dataSet11.empccgrp;
            bool ok = DbConn.FillTable(sSql, false, ref dt);

            if (!ok)
            {
                ErrMsg = DbConn.ErrMsg;
                CloseDB();
            }
            else
            {
                wgCcList.DataBind();

                // Supervisor-role lists hide grid columns 5 and 6, the two columns
                // btnSaveCcList_Click reads.
                if (sRole == "SUP")
                {
                    wgCcList.Columns[5].Hidden = true;
                    wgCcList.Columns[6].Hidden = true;
                }
            }
        }

        /// <summary>
        /// Switching company reloads the CC candidates from that company's database.
        /// </summary>
        protected void ddlCompany_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (!bAccessAllowed)
                return;

            FillDDLCc();
        }

        protected void ddlCC_SelectedIndexChanged1(object sender, System.EventArgs e)
        {
            // Shows the free-text box only while the trailing sentinel item is selected.
            if (ddlCC.SelectedIndex == ddlCC.Items.Count - 1)
                txtCC.Visible = true;
            else
                txtCC.Visible = false;
        }

        /// <summary>
        /// Builds the display text for each CC row. An address is shown as itself. An employee is
        /// shown as "number - name", or as the name alone when HidEmpNoCCEmp is "1". The stored "T"
        /// flags become checked boxes.
        /// </summary>
        protected void UltraWebGrid1_InitializeRow(object sender, RowEventArgs e)
        {
            if (e.Row.Cells.FromKey("LINKNO").Text.Trim().Contains("@"))
                e.Row.Cells.FromKey("EMP_NAME").Text = e.Row.Cells.FromKey("LINKNO").Text.Trim();
            else
            {
                if (ELeaveSession.HidEmpNoCCEmp == "1")
                    e.Row.Cells.FromKey("EMP_NAME").Text = e.Row.Cells.FromKey("EMP_NAME").Text;
                else
                    e.Row.Cells.FromKey("EMP_NAME").Text = e.Row.Cells.FromKey("LINKNO").Text.Trim() + " - " + e.Row.Cells.FromKey("EMP_NAME").Text;
            }
            // Only an exact "T" after trimming checks a box; any other value leaves it unchecked.
            if (e.Row.Cells.FromKey("APPLY").Text.Trim() == "T")
                e.Row.Cells.FromKey("CHK_APPLY").Text = "true";
            if (e.Row.Cells.FromKey("APPROVE").Text.Trim() == "T")
                e.Row.Cells.FromKey("CHK_APPROVE").Text = "true";
        }

        /// <summary>
        /// Adds one CC recipient to the selected group, unless the same entry already exists, and
        /// writes an audit row to MAILLOG.
        /// </summary>
        protected void btnAddCc_Click(object sender, System.EventArgs e)
        {
            if (!bAccessAllowed)
                return;

            OpenDB();
            string sEmail = "";
            string sLeaveCode = "";

            // With the sentinel chosen, the typed text is accepted only if it contains '@'.
            // Otherwise sEmail stays empty and the user is prompted.
            if (ddlCC.SelectedValue.Trim() == "Please enter the email address")
            {
                if (txtCC.Text.Contains("@"))
                    sEmail = txtCC.Text;
            }
            else if (ddlCC.SelectedValue.Trim() != "")
                sEmail = ddlCC.SelectedValue.Trim();

            if (sEmail == "")
            {
                MsgBox.MsgPrompt(this, "Please select the employee to addin to the list.");
                CloseDB();
                return;
            }

            bool bAllow = true;
            string sSqlRole = string.Empty; 

            if (sRole == "SUP")
                sSqlRole = "and ROLE = 'SUP' ";
            else
                sSqlRole = "and (ROLE = '' or ROLE is null)";

            // Duplicate check on group, recipient, leave code and role. sLeaveCode is always empty
            // here, so entries added from this page apply to all leave codes.
            string sSql = "select EMPNO from EMPCCGRP where EMPNO = '" + SqlStr(ddlGroup.SelectedValue.Trim()) +
                "' and LINKNO = '" + SqlStr(sEmail) + "' and LEAVE_CODE = '" + sLeaveCode + "' " + sSqlRole;
            IDataReader dr = null;
            bool ok = DbConn.FillReader(sSql, false, ref dr);

            if (!ok)
            {
                ErrMsg = DbConn.ErrMsg;
                CloseDB();
                return;
            }
            else
            {
                if (dr.Read())
                    bAllow = false;
                dr.Close();

                if (bAllow)
                {
                    // New entries default to APPLY 'F' and APPROVE 'T', record the login company
                    // in LINKCOM and store the current sRole.
                    sSql = "insert into EMPCCGRP (EMPNO,LINKCOM,LINKNO,LEAVE_CODE,APPLY,APPROVE,ROLE) values ('" +
                        SqlStr(ddlGroup.SelectedValue.Trim()) + "','" + LoginSession.Company + "','" + SqlStr(sEmail) + "','" + sLeaveCode + "','F','T','" + sRole + "')";
                    ok = DbConn.ExecuteNonQuery(sSql, false);
                    if (!ok)
                    {
                        ErrMsg = DbConn.ErrMsg;
                        CloseDB();
                        return;
                    }

                    // The audit values map to the column list by position, with CTYPE 'Success'
                    // and the client IP address from the request.
                    sSql = "insert into MAILLOG (CATEGORY,CTYPE,THEDATE,THETIME,EMP_NO,LEAVE_CODE,PERIOD,START_DATE," +
                        "ID,FROM_ADDR,TO_ADDR,CC_ADDR,THEACTION,TRANS,_CANCEL,ERRORMSG,IP) values ('eLeave','Success','" + System.DateTime.Now.ToString("yyyy-MM-dd") +
                        "','" + System.DateTime.Now.ToShortTimeString() + "','" +
                        SqlStr(ddlGroup.SelectedValue.Trim()) + "','" + LoginSession.EmpNo + "','" + sLeaveCode + "',null,null,'','','" +
                        SqlStr(sEmail.Trim()) + "','Emp Cc Setup ','Add Cc','',null,'" + Request.ServerVariables["REMOTE_ADDR"] + "')";
                    ok = DbConn.ExecuteNonQuery(sSql, false);
                    if (!ok)
                    {
                        ErrMsg = DbConn.ErrMsg + "\\n" + sSql;
                        CloseDB();
                        return;
                    }
                }
                BindDataCcList();
                CloseDB();
            }
        }

        /// <summary>
        /// Deletes each checked CC row, matched on group, link, the row's own leave code and role,
        /// and logs each deletion. The first failure stops the loop, leaving earlier deletions in
        /// place.
        /// </summary>
        protected void btnDeleteCc_Click(object sender, System.EventArgs e)
        {
            if (!bAccessAllowed)
                return;

            OpenDB();

            string sChk, sLeaveCode = "";
            for (int intSel = 0; intSel <= wgCcList.Rows.Count - 1; intSel++)
            {
                // Cell 0 is the selection checkbox; only the exact text "true" counts as checked.
                sChk = wgCcList.Rows[intSel].Cells[0].GetText();

                if (sChk == "true")
                {
                    string sSqlRole = string.Empty;

                    if (sRole == "SUP")
                        sSqlRole = "and ROLE = 'SUP'";
                    else
                        sSqlRole = "and (ROLE = '' or ROLE is null)";

                    sLeaveCode = "";
                    if (!string.IsNullOrEmpty(wgCcList.Rows[intSel].Cells.FromKey("LEAVE_CODE").Text))
                        sLeaveCode = wgCcList.Rows[intSel].Cells.FromKey("LEAVE_CODE").Text.Trim();

                    string sSql = "delete from EMPCCGRP where EMPNO = '" +
                        SqlStr(ddlGroup.SelectedValue.Trim()) + "' and LINKNO = '" +
                        SqlStr(wgCcList.Rows[intSel].Cells.FromKey("LINKNO").Text.Trim()) + "' and LEAVE_CODE = '" + SqlStr(sLeaveCode) + "' " + sSqlRole;
                    bool ok = DbConn.ExecuteNonQuery(sSql, false);

                    if (!ok)
                    {
                        ErrMsg = DbConn.ErrMsg;
                        CloseDB();
                        return;
                    }

                    sSql = "insert into MAILLOG (CATEGORY,CTYPE,THEDATE,THETIME,EMP_NO,LEAVE_CODE,PERIOD,START_DATE," +
                        "ID,FROM_ADDR,TO_ADDR,CC_ADDR,THEACTION,TRANS,_CANCEL,ERRORMSG,IP) values ('eLeave','Success','" + System.DateTime.Now.ToString("yyyy-MM-dd") +
                        "','" + System.DateTime.Now.ToShortTimeString() + "','" +
                        SqlStr(ddlGroup.SelectedValue.Trim()) + "','" + LoginSession.EmpNo + "','" + SqlStr(sLeaveCode) + "',null,null,'','','" +
                        SqlStr(wgCcList.Rows[intSel].Cells.FromKey("LINKNO").Text.Trim()) + "','Emp Cc Setup ','Delete Cc','',null,'" + Request.ServerVariables["REMOTE_ADDR"] + "')";
                    ok = DbConn.ExecuteNonQuery(sSql, false);
                    if (!ok)
                    {
                        ErrMsg = DbConn.ErrMsg + "\\n" + sSql;
                        CloseDB();
                        return;
                    }
                }
            }

            BindDataCcList();
            CloseDB();

        }

        /// <summary>
        /// Writes the Apply and Approve checkboxes back for every row in the grid, whether changed
        /// or not.
        /// </summary>
        protected void btnSaveCcList_Click(object sender, System.EventArgs e)
        {
            if (!bAccessAllowed)
                return;

            OpenDB();
            string sApply = "";
            string sApprove = "";
            string sLeaveCode = "";

            for (int intSel = 0; intSel <= wgCcList.Rows.Count - 1; intSel++)
            {
                sApply = wgCcList.Rows[intSel].Cells[5].GetText();
                sApprove = wgCcList.Rows[intSel].Cells[6].GetText();

                // Any text other than "true" (ignoring case) is stored as "F", including an empty
                // cell.
                if (sApply.ToLower() == "true")
                    sApply = "T";
                else
                    sApply = "F";
                if (sApprove.ToLower() == "true")
                    sApprove = "T";
                else
                    sApprove = "F";

                string sSqlRole = string.Empty;

                if (sRole == "SUP")
                    sSqlRole = "and ROLE = 'SUP'";
                else
                    sSqlRole = "and (ROLE = '' or ROLE is null)";

                sLeaveCode = "";
                if (!string.IsNullOrEmpty(wgCcList.Rows[intSel].Cells.FromKey("LEAVE_CODE").Text))
                    sLeaveCode = wgCcList.Rows[intSel].Cells.FromKey("LEAVE_CODE").Text.Trim();

                string sSql = "update EMPCCGRP set APPLY = '" + sApply + "', APPROVE = '" + sApprove + "' where EMPNO = '" +
                    SqlStr(ddlGroup.SelectedValue.Trim()) + "' and LINKNO = '" +
                    SqlStr(wgCcList.Rows[intSel].Cells.FromKey("LINKNO").Text.Trim()) + "' and LEAVE_CODE = '" + SqlStr(sLeaveCode) + "' " + sSqlRole;
                bool ok = DbConn.ExecuteNonQuery(sSql, false);

                if (!ok)
                {
                    ErrMsg = DbConn.ErrMsg;
                    CloseDB();
                    return;
                }
            }
            BindDataCcList();
            CloseDB();
        }
        #endregion

        #region Entry List Setup
        private void BindDataEntryList()
        {
            string sSql = "select EMP_NO,EMP_NAME from E_SETUP0 left join EMPLOYEE on EMPLOYEE.EMP_NO = REPLACE(E_SETUP0.PARAM,'@ntry','') " +
                "where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + System.DateTime.Now.ToString("yyyy-MM-dd") + 
                "') and SUB_CATEGORY = '" + SqlStr(ddlGroup.SelectedValue.Trim()) + "' order by EMP_NAME";

            DataTable dt = dataSet11.employee2;
            bool ok = DbConn.FillTable(sSql, false, ref dt);

            if (!ok)
            {
                ErrMsg = DbConn.ErrMsg;
                CloseDB();
            }
            else
                wgEntryList.DataBind();
        }

        protected void wgEntryList_InitializeRow(object sender, RowEventArgs e)
        {
        }

        /// <summary>
        /// Adds the selected employee as an entry employee for the group, unless a matching eLeave
        /// row already exists, and logs the addition.
        /// </summary>
        protected void btnAddEntry_Click(object sender, System.EventArgs e)
        {
            if (!bAccessAllowed)
                return;

            string sLeaveCode = "";

            OpenDB();

            bool bAllow = true;
            string sSqlParam = "select PARAM from E_SETUP0 where PARAM = '" + SqlStr(ddlEntry.SelectedValue) + "@ntry' and SUB_CATEGORY = '" +
                SqlStr(ddlGroup.SelectedValue.Trim()) + "' and CATEGORY = 'eLeave'";
            bool bOk = DbConn.OpenTable(sSqlParam,false,"dtParameter");
            if (!bOk)
            {
                ErrMsg = DbConn.ErrMsg;
                CloseDB();
                return;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["dtParameter"].Rows.Count > 0)
                    bAllow = false;
                // The lookup result is read into the connection's dataset as "dtParameter" and
                // disposed of once its row count has been checked.
                DbConn.dbDataSet.Tables["dtParameter"].Dispose();

                if (bAllow)
                {
                    // MEMO stores a SQL filter fragment on ELeaveSession.LvGrpAppField (the
                    // session field, not sField). The group is escaped twice so that the stored
                    // fragment keeps valid quoting. Example: for group O'N, SqlStr twice gives
                    // O''''N, the statement literal holds ''O''''N'', and MEMO is stored as " and
                    // FIELD='O''N'".
                    sSqlParam = "insert into E_SETUP0 (PARAM,MEMO,CATEGORY,SUB_CATEGORY) values ('" + SqlStr(ddlEntry.SelectedValue) + "@ntry',' and " + ELeaveSession.LvGrpAppField + "=''" +
                        SqlStr(SqlStr(ddlGroup.SelectedValue)) + "''','eLeave','" + SqlStr(ddlGroup.SelectedValue) + "')";
                    bOk = DbConn.ExecuteNonQuery(sSqlParam, false);

                    if (!bOk)
                    {
                        ErrMsg = DbConn.ErrMsg;
                        CloseDB();
                        return;
                    }
                    sSqlParam = "insert into MAILLOG (CATEGORY,CTYPE,THEDATE,THETIME,EMP_NO,LEAVE_CODE,PERIOD,START_DATE," +
                        "ID,FROM_ADDR,TO_ADDR,CC_ADDR,THEACTION,TRANS,_CANCEL,ERRORMSG,IP) values ('eLeave','Success','" + System.DateTime.Now.ToString("yyyy-MM-dd") +
                        "','" + System.DateTime.Now.ToShortTimeString() + "','" + SqlStr(ddlGroup.SelectedValue.Trim()) + "','" + LoginSession.EmpNo + "','" + 
                        sLeaveCode + "',null,null,'','','" + SqlStr(ddlEntry.SelectedValue) + "','Group Cc Setup ','Add Cc','',null,'" + 
                        Request.ServerVariables["REMOTE_ADDR"] + "')";
                    bOk = DbConn.ExecuteNonQuery(sSqlParam, false);
                    if (!bOk)
                    {
                        ErrMsg = DbConn.ErrMsg + "\\n" + sSqlParam;
                        CloseDB();
                        return;
                    }
                }
                BindDataEntryList();
                CloseDB();
            }
        }

        protected void btnDeleteEntry_Click(object sender, System.EventArgs e)
        {
            if (!bAccessAllowed)
                return;

            OpenDB();

            string sChk;

            for (int intSel = 0; intSel <= wgEntryList.Rows.Count - 1; intSel++)
            {
                sChk = wgEntryList.Rows[intSel].Cells[0].GetText();

                if (sChk == "true")
                {
                    string sSql = "delete from E_setup0 where PARAM = '" + SqlStr(wgEntryList.Rows[intSel].Cells.FromKey("EMP_NO").Text.Trim()) + "@ntry' and SUB_CATEGORY = '" +
                        SqlStr(ddlGroup.SelectedValue.Trim()) + "' and CATEGORY = 'eLeave'";
                    bool ok = DbConn.ExecuteNonQuery(sSql, false);

                    if (!ok)
                    {
                        ErrMsg = DbConn.ErrMsg;
                        CloseDB();
                        return;
                    }

                    sSql = "insert into MAILLOG (CATEGORY,CTYPE,THEDATE,THETIME,EMP_NO,LEAVE_CODE,PERIOD,START_DATE," +
                        "ID,FROM_ADDR,TO_ADDR,CC_ADDR,THEACTION,TRANS,_CANCEL,ERRORMSG,IP) values ('eLeave','Success','" + System.DateTime.Now.ToString("yyyy-MM-dd") +
                        "','" + System.DateTime.Now.ToShortTimeString() + "','" + SqlStr(ddlGroup.SelectedValue.Trim()) + 
                        "','" + LoginSession.EmpNo + "','',null,null,'','','" + SqlStr(wgEntryList.Rows[intSel].Cells.FromKey("EMP_NO").Text.Trim()) + "','Group Cc Setup ','Delete Cc','',null,'" + 
                        Request.ServerVariables["REMOTE_ADDR"] + "')";
                    ok = DbConn.ExecuteNonQuery(sSql, false);
                    if (!ok)
                    {
                        ErrMsg = DbConn.ErrMsg + "\\n" + sSql;
                        CloseDB();
                        return;
                    }
                }
            }

            BindDataEntryList();
            CloseDB();
        }
        #endregion

        /// <summary>
        /// Refills ddlGroup2, only while the second level is shown, with the sub-group codes
        /// actually used by employees of the selected group. The "All" item is added first when
        /// LvGrpApp2All is "1".
        /// </summary>
        protected void BindDataDDLGroup2Related()
        {
            if (trGroup2.Visible)
            {
                ddlGroup2.Items.Clear();
                #region Group2

                if (ELeaveSession.LvGrpApp2All == "1")
                    ddlGroup2.Items.Add(new ListItem("All", "[ALL]"));

                DataTable dt = new System.Data.DataTable();
                // CODE and DESC are bracketed because DESC is a SQL keyword. The subquery limits
                // the list to sub-group values found on employees whose sField equals the selected
                // group.
                string sSql = "select [CODE], [DESC] from CODE where CATEGORY = '" + sKey2 +
                    "' AND [CODE] IN " +
                    " ( " +
                    " SELECT distinct(" + sField2 + ") FROM EMPLOYEE WHERE " + sField + " = '" +
                        SqlStr(ddlGroup.SelectedValue) + "' " +
                    " ) " +
                    " ORDER BY [DESC]";
                bool bOk = DbConn.OpenTable(sSql, ref dt);
                if (!bOk)
                {
                    ErrMsg = DbConn.ErrMsg;
                    CloseDB();
                }
                else
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        ListItem li = new ListItem();
                        li.Value = dr["CODE"].ToString().Trim();
                        li.Text = dr["DESC"].ToString().Trim();

                        ddlGroup2.Items.Add(li);
                    }
                    dt.Clear();
                    dt.Dispose();
                }

                #endregion
            }
        }

        #region Miscellaneous
        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal, and returns an
        /// empty string for null. Example: O'Neil becomes O''Neil.
        /// </summary>
        private static string SqlStr(string sValue)
        {
            if (sValue == null)
                return "";
            return sValue.Replace("'", "''");
        }
        #endregion
		
	}
}
