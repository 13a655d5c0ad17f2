/*
 * Lets permitted users build and maintain named employee groups, each scoped to the upper-cased
 * System query-string value. Page_Load checks the session's roles against that system and sets
 * bAccessDenied, which every later handler checks first because postback events run after
 * Page_Load. The left DataList shows employees filtered by company and department, and the right
 * DataList holds the members of the group being edited. Add and remove rebuild the member list
 * from the values in its controls, and nothing reaches the database until save. Whether the group
 * dropdown or the name text box is visible decides between update and insert, and also how
 * validation and binding behave.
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
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution
{
    public partial class EmpGroupSetup : Core.BasePage
    {
        /// <summary>
        /// One adapter is shared by every handler; after any of its calls returns false, its ErrMsg
        /// is what gets shown.
        /// </summary>
        EmpGroupAdapter adpEmpGroup = new EmpGroupAdapter();
        /// <summary>
        /// Stays "System" unless the query string supplies a value; every group adapter call passes
        /// it, so groups are kept separate per system.
        /// </summary>
        private string sSystem = "System";

        private bool bIsAdmin = false;
        /// <summary>
        /// Set only in Page_Load; handlers and the validator return early when it is true.
        /// </summary>
        private bool bAccessDenied = false;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(Request.QueryString["System"]))
                sSystem = Request.QueryString["System"].ToUpper();

            if (LoginSession.EApplication.ToUpper() == "EHR" || LoginSession.EApplication.ToUpper() == "EEMPLOYEE")
            {
            }
            if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
                bIsAdmin = true;

            bool isAdmin = false;

            // Session admins pass for any system. Other users need IsHROfeHR or
            // IsProfileAdminOfeHR set to "1" for EHR/EEMPLOYEE, or IsHROfeAppraisal set to "1" for
            // EAPPRAISAL; any other system denies them. Example: a non-admin with no System
            // parameter gets "SYSTEM", which takes the final else branch and is denied.
            if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR" || LoginSession.IsUserAdmin == "1")
            { }
            else if (sSystem.ToUpper() == "EHR" || sSystem.ToUpper() == "EEMPLOYEE")
            {
                if (LoginSession.IsHROfeHR != "1" && LoginSession.IsProfileAdminOfeHR != "1")
                    isAdmin = true;
            }
            else if (sSystem.ToUpper() == "EAPPRAISAL")
            {
				if (LoginSession.IsHROfeAppraisal != "1")
					isAdmin = true;
            }
            else
                isAdmin = true;

            // A true isAdmin here means the user failed the check above.
            if (isAdmin)
            {
                bAccessDenied = true;
                MsgBox.MsgPrompt(this, "Access Denied!");
                // Returning skips the first-load fill, so a denied user sees empty lists.
                return;
            }

            if (!IsPostBack)
            {
                // The company row is shown only when CoVersion is "1", the same condition under
                // which BindDataDeptEmp uses the chosen company.
                if (LoginSession.CoVersion == "1") trCompany.Style.Add("display", ""); else trCompany.Style.Add("display", "none");
                btnDeleteGroup.OnClientClick = "return confirm('Are you sure you want to delete?');";
                btnRemoveMember.OnClientClick = "return confirm('Are you sure you want to remove member?');";
                // Order matters: the department filter reads the selected company, and BindData
                // reads the selected group, so both dropdowns must be filled first.
                FillDDLCompany();           
                FillDDLDepartment();
                FillDDLEmpGroupData();
                BindData();
            }
        }

        /// <summary>
        /// Refreshes both sides: employees of the selected department, and members of the selected
        /// group, or an empty list in new-group mode.
        /// </summary>
        private void BindData()
        {         
            BindDataDeptEmp();
            BindDataGroupEmp();
        }
        #region "Drop Down List Events"
        private void FillDDLCompany()
        {
            ddlCompany.Items.Clear();
            // The adapter loads "dtCompany" into DbConn's shared dataset, so the rows can still be
            // read after CloseDB.
            OpenDB();
            CodeAdapter adpC = new CodeAdapter();
            bool result = adpC.GetCodeLinkByEmployee(ref DbConn, "dtCompany", "COM", ActualSubQuery, "COMPANY_CODE");
            CloseDB();
            if (!result)
            {
				MsgBox.ErrPrompt(this, adpC.ErrMsg);
                return;
            }

            if (DbConn.dbDataSet.Tables["dtCompany"].Rows.Count > 0)
            {
                foreach (DataRow row in DbConn.dbDataSet.Tables["dtCompany"].Rows)
                {
                    ddlCompany.Items.Add(new ListItem(row["DESC"].ToString().Trim(), row["CODE"].ToString().Trim()));
                }
                // Only when companies exist, a "- ALL -" entry is put first and selected.
                ddlCompany.Items.Insert(0, new ListItem("- ALL -", ""));
                ddlCompany.SelectedIndex = 0;                    
            }
        }
        private void FillDDLDepartment()
        {
            ddlDepartment.Items.Clear();
            OpenDB();
            CodeAdapter adpD = new CodeAdapter();
            // The filter is built from the current company choice, which is why a company change
            // calls this method again.
            bool result = adpD.GetCodeLinkByEmployee(ref DbConn, "dtDep", "DEP",GetQueryFilterForDeptDdl(ddlCompany.SelectedValue), "DEPARTMENT_CODE");
            CloseDB();
            if (!result)
            {
                MsgBox.ErrPrompt(this.Page, adpD.ErrMsg);
                return;
            }
            else
            {

                foreach (DataRow row in DbConn.dbDataSet.Tables["dtDep"].Rows)
                {
                    ddlDepartment.Items.Add(new ListItem(row["DESC"].ToString().Trim(), row["CODE"].ToString().Trim()));
                }
                // Unlike the company list, the "- ALL -" entry is added even when no departments
                // come back.
                ddlDepartment.Items.Insert(0, new ListItem("- ALL -", ""));
                ddlDepartment.SelectedIndex = 0;
                // Right after the fill this shows the value of the "- ALL -" entry.
                lblDepartmentHeader1.Text = "Employee List of Department " + ddlDepartment.SelectedValue.ToString();
            }
        }
        private void FillDDLEmpGroupData()
        {
            ddlEmployeeGroup.Items.Clear();
            OpenDB();
            bool result = adpEmpGroup.OpenTableEmpGroupProfile(ref DbConn, false, "dtAplEmpGroup", sSystem , null);
            CloseDB();
            if (!result)
            {
                MsgBox.ErrPrompt(this.Page, adpEmpGroup.ErrMsg);
                return;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["dtAplEmpGroup"].Rows.Count > 0)
                {
                    for (int i = 0; i < DbConn.dbDataSet.Tables["dtAplEmpGroup"].Rows.Count; i++)
                    {
                        // The list was cleared first, so Items[i] is the item just added for row
                        // i; text and value are both the trimmed GROUPNAME.
                        ddlEmployeeGroup.Items.Add(DbConn.dbDataSet.Tables["dtAplEmpGroup"].Rows[i]["GROUPNAME"].ToString().Trim());
                        ddlEmployeeGroup.Items[i].Value = DbConn.dbDataSet.Tables["dtAplEmpGroup"].Rows[i]["GROUPNAME"].ToString().Trim();
                        ddlEmployeeGroup.Items[i].Value = DbConn.dbDataSet.Tables["dtAplEmpGroup"].Rows[i]["GROUPNAME"].ToString().Trim();
                    }
                    // The first group becomes the selection, and BindDataGroupEmp then loads its
                    // members.
                    ddlEmployeeGroup.SelectedIndex = 0;
                }
                else
                    ddlEmployeeGroup.Items.Insert(0, "Please add new group");
                lblSelectEmployeeHeader1.Text = "Selected Employee of " + ddlEmployeeGroup.SelectedValue.ToString();
            }
        }
        protected void ddlDepartment_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (bAccessDenied) return;
            BindDataDeptEmp();
            lblDepartmentHeader1.Text = "Employee List of Department " + ddlDepartment.SelectedValue.ToString();
        }
        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (bAccessDenied) return;
            // Refilling departments resets the selection to "- ALL -" before the employee list is
            // rebound.
            FillDDLDepartment();
            BindDataDeptEmp();
        }
        protected void ddlEmployeeGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (bAccessDenied) return;
            BindDataGroupEmp();
            lblSelectEmployeeHeader1.Text = "Selected Employee of " + ddlEmployeeGroup.SelectedValue.ToString();
        }
        #endregion
        #region "List View Events"
        /// <summary>
        /// Copies every current member row into a new table, then adds each checked department row
        /// whose employee number isn't already a member. Example: members E1, E2 with E2 and E3
        /// checked gives E1, E2, E3.
        /// </summary>
        protected void btnAddMember_Click(object sender, EventArgs e)
        {
            if (bAccessDenied) return;
            DataTable dt = GetEmpGroupDataTable();
            foreach (DataListItem item in dlistEmployeeDetail.Items)
            {
                HiddenField hidEmpNo = (HiddenField)item.FindControl("hidEmpNo");
                Label lblDepartment = (Label)item.FindControl("valDepartment");
                Label lblPosition = (Label)item.FindControl("valPosition");
                Label lblEmpName = (Label)item.FindControl("valEmpName");

                DataRow row = dt.NewRow();
                row["EMP_NO"] = hidEmpNo.Value.ToString();
                row["EMP_NAME"] = lblEmpName.Text.ToString();
                row["OCCUPATION_CODE"] = lblPosition.Text.ToString();
                row["DEPARTMENT_CODE"] = lblDepartment.Text.ToString();
                dt.Rows.Add(row);
            }
            foreach (DataListItem item in dlistDepartmentDetail.Items)
            {
                CheckBox chk = (CheckBox)item.FindControl("chkSelect");
                if (chk.Checked)
                {
                    HiddenField hidEmpNo = (HiddenField)item.FindControl("hidEmpNo");
                    Label lblDepartment = (Label)item.FindControl("valDepartment");
                    Label lblPosition = (Label)item.FindControl("valPosition");
                    Label lblEmpName = (Label)item.FindControl("valEmpName");
                    // The duplicate check runs against the member list as it is still bound,
                    // before the rebind below.
                    if (!CheckDuplicateEmp(hidEmpNo.Value.ToString()))
                    {
                        DataRow row = dt.NewRow();
                        row["EMP_NO"] = hidEmpNo.Value.ToString();
                        row["EMP_NAME"] = lblEmpName.Text.ToString();
                        row["OCCUPATION_CODE"] = lblPosition.Text.ToString();
                        row["DEPARTMENT_CODE"] = lblDepartment.Text.ToString();
                        dt.Rows.Add(row);
                    }
                }

            }
            dlistEmployeeDetail.DataSource = dt;
            dlistEmployeeDetail.DataBind();
            // Re-running validation updates cvEmployeeGroup's message for the new member count.
            Page.Validate();
        }
        /// <summary>
        /// Linear scan of the bound member rows using exact, case-sensitive string equality on
        /// hidEmpNo.
        /// </summary>
        private bool CheckDuplicateEmp(string sEmpNo)
        {
            foreach (DataListItem item in dlistEmployeeDetail.Items)
            {
                HiddenField hidEmpNo = (HiddenField)item.FindControl("hidEmpNo");
                if (sEmpNo == hidEmpNo.Value.ToString())
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Enters new-group mode: the text box replaces the dropdown, and save, validation and
        /// BindDataGroupEmp all branch on that visibility. The member list starts empty.
        /// </summary>
        protected void btnNewGroup_Click(object sender, EventArgs e)
        {
            if (bAccessDenied) return;
            txtEmployeeGroup.Visible = true;
            ddlEmployeeGroup.Visible = false;
            DataTable dt = GetEmpGroupDataTable();
            dlistEmployeeDetail.DataSource = dt;
            dlistEmployeeDetail.DataBind();
        }
        protected void btnDeleteGroup_Click(object sender, EventArgs e)
        {
            if (bAccessDenied) return;
            OpenDB();
            // Deletes the group selected in the dropdown for the current system.
            bool result = adpEmpGroup.RemoveTableEmpGroupProfile(ref DbConn, false, ddlEmployeeGroup.SelectedValue.ToString(), sSystem);
            CloseDB();
            if (!result)
            {
                MsgBox.ErrPrompt(this.Page, adpEmpGroup.ErrMsg);
                return;
            }
            else
            {
                // The reload selects the first remaining group, and BindData then shows its
                // members.
                FillDDLEmpGroupData();
                txtEmployeeGroup.Text = "";
                BindData();
                Page.Validate();
            }
        }
        protected void btnSaveGroup_Click(object sender, EventArgs e)
        {
            if (bAccessDenied) return;
            // IsValid includes the result of cvEmployeeGroup_ServerValidate.
            if (Page.IsValid)
            {
                // A visible dropdown means an existing group, whose membership is replaced by the
                // current rows; otherwise a new group is inserted under the text box name.
                if (ddlEmployeeGroup.Visible)
                {
                    OpenDB();
                    bool result = adpEmpGroup.UpdateTableEmpGroupProfile(ref DbConn, false, GetEmpGroupProfileItem());
                    CloseDB();
                    if (!result)
                    {
						MsgBox.ErrPrompt(this.Page, adpEmpGroup.ErrMsg);
                        return;
                    }
                    else
                    {
                        BindData();
                    }
                }
                else
                {
                    OpenDB();
                    bool result = adpEmpGroup.InsertTableEmpGroupProfile(ref DbConn, false, GetEmpGroupProfileItem());
                    CloseDB();
                    if (!result)
                    {
                        MsgBox.ErrPrompt(this.Page, adpEmpGroup.ErrMsg);
                        return;
                    }
                    else
                    {
                        FillDDLEmpGroupData();
                        ddlEmployeeGroup.Visible = true;
                        txtEmployeeGroup.Visible = false;
                        // The text box keeps its text while hidden, so the new group can be
                        // selected after the refill. Setting SelectedValue to a name that isn't in
                        // the list throws.
                        ddlEmployeeGroup.SelectedValue = txtEmployeeGroup.Text.Trim();
                        // Members are now reloaded from the database for the saved group.
                        BindData();
                    }
                }
            }
        }
        /// <summary>
        /// Leaves new-group mode; staged members are dropped and the selected group's stored
        /// members come back.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            if (bAccessDenied) return;
            ddlEmployeeGroup.Visible = true;
            txtEmployeeGroup.Visible = false;
            txtEmployeeGroup.Text = "";
            BindData();
            Page.Validate();
        }
        /// <summary>
        /// Keeps only the unchecked member rows; the database is unchanged until save. Example: E1,
        /// E2, E3 with E2 checked leaves E1, E3.
        /// </summary>
        protected void btnRemoveMember_Click(object sender, EventArgs e)
        {
            if (bAccessDenied) return;
            DataTable dt = GetEmpGroupDataTable();
            foreach (DataListItem item in dlistEmployeeDetail.Items)
            {
                CheckBox chk = (CheckBox)item.FindControl("chkSelect");
                HiddenField hidEmpNo = (HiddenField)item.FindControl("hidEmpNo");
                Label lblDepartment = (Label)item.FindControl("valDepartment");
                Label lblPosition = (Label)item.FindControl("valPosition");
                Label lblEmpName = (Label)item.FindControl("valEmpName");
                if (!chk.Checked)
                {
                    DataRow row = dt.NewRow();
                    row["EMP_NO"] = hidEmpNo.Value.ToString();
                    row["EMP_NAME"] = lblEmpName.Text.ToString();
                    row["OCCUPATION_CODE"] = lblPosition.Text.ToString();
                    row["DEPARTMENT_CODE"] = lblDepartment.Text.ToString();
                    dt.Rows.Add(row);
                }
            }
            dlistEmployeeDetail.DataSource = dt;
            dlistEmployeeDetail.DataBind();
        }
        /// <summary>
        /// Builds one item per bound member row, in display order, each with its employee number,
        /// the group name for the current mode, and sSystem.
        /// </summary>
        private EmpGroupProfileItem[] GetEmpGroupProfileItem()
        {
            EmpGroupProfileItem[] items = new EmpGroupProfileItem[dlistEmployeeDetail.Items.Count];

            int i = 0;
            foreach (DataListItem item in dlistEmployeeDetail.Items)
            {
                items[i] = new EmpGroupProfileItem();
                HiddenField hidEmpNo = (HiddenField)item.FindControl("hidEmpNo");
                Label lblDepartment = (Label)item.FindControl("valDepartment");
                Label lblPosition = (Label)item.FindControl("valPosition");

                items[i].EmpNo = hidEmpNo.Value.Trim();
                if (ddlEmployeeGroup.Visible)
                {
                    items[i].GroupName = ddlEmployeeGroup.SelectedValue.ToString().Trim();
                }
                else
                {
                    items[i].GroupName = txtEmployeeGroup.Text.Trim();
                }
                    items[i].System = sSystem;
                i++;
            }
            return items;
        }

        #endregion
        /// <summary>
        /// Uses the four columns the member DataList template binds; add and remove both rebuild
        /// the list through this table.
        /// </summary>
        private DataTable GetEmpGroupDataTable()
        {
            DataTable dt = new DataTable("");
            dt.Columns.Add("EMP_NO");
            dt.Columns.Add("EMP_NAME");
            dt.Columns.Add("OCCUPATION_CODE");
            dt.Columns.Add("DEPARTMENT_CODE");
            return dt;
        }
        private void BindDataDeptEmp()
        {
            OpenDB();

            // sCompanyQuery is the default company filter. A specific company replaces it only
            // when CoVersion is "1" and something other than "- ALL -" is chosen.
            string createdCo = sCompanyQuery;
			if (LoginSession.CoVersion == "1" && !string.IsNullOrEmpty(ddlCompany.SelectedValue))
                createdCo = ddlCompany.SelectedValue;

			// The department filter, together with the admin and user-access subqueries and the
			// login date, decides which employees appear.
			bool result = adpEmpGroup.OpenTableDepartmentProfileDetail(ref DbConn, false, "dtAplDepartmentDetail", ddlDepartment.SelectedValue, createdCo, sAdminSubQuery, sUserACQuery, Lorrerex.WebUtil.LoginSession.LoginDate);
            CloseDB();
            if (!result)
            {
                MsgBox.ErrPrompt(this.Page, adpEmpGroup.ErrMsg);
                return;
            }
            else
            {
                dlistDepartmentDetail.DataSource = DbConn.dbDataSet.Tables["dtAplDepartmentDetail"];
                dlistDepartmentDetail.DataBind();
            }

        }
        private void BindDataGroupEmp()
        {
            // In new-group mode there is nothing stored to load, so the else branch binds an empty
            // table with the same columns.
            if (ddlEmployeeGroup.Visible)
            {
                OpenDB();
				bool result = adpEmpGroup.OpenTableEmpGrouptProfileDetail(ref DbConn, false, "dtAplEmpGroupDetail", ddlEmployeeGroup.SelectedValue, sSystem);
                CloseDB();
                if (!result)
                {
					MsgBox.ErrPrompt(this.Page, adpEmpGroup.ErrMsg);
                    return;
                }
                else
                {
                    dlistEmployeeDetail.DataSource = DbConn.dbDataSet.Tables["dtAplEmpGroupDetail"];
                    dlistEmployeeDetail.DataBind();
                }
            }
            else
            {
                DataTable dt = new DataTable("dtAplEmpGroup");
                dt.Columns.Add("EMP_NO");
                dt.Columns.Add("EMP_NAME");
                dt.Columns.Add("OCCUPATION_CODE");
                dt.Columns.Add("DEPARTMENT_CODE");
                dlistEmployeeDetail.DataSource = dt;
                dlistEmployeeDetail.DataBind();
            }
        }
        protected void cvEmployeeGroup_ServerValidate(object source, ServerValidateEventArgs args)
        {
            // A denied user always fails validation, so save can never proceed.
            if (bAccessDenied)
            {
                args.IsValid = false;
                return;
            }
            // A new group needs a non-empty name that CheckEmpGroupCode accepts for this system,
            // and at least one member. An existing group needs only at least one member.
            if (txtEmployeeGroup.Visible)
            {
                if (string.IsNullOrEmpty(txtEmployeeGroup.Text))
                {
                    args.IsValid = false;
                    cvEmployeeGroup.ErrorMessage = "Please input group name.";
                }
                else
                {
                    OpenDB();
                    // A false result means the name is refused; the connection opened just above
                    // is closed after both checks.
                    if (!adpEmpGroup.CheckEmpGroupCode(ref DbConn, txtEmployeeGroup.Text.Trim(), sSystem ))
                    {
                        args.IsValid = false;
                        cvEmployeeGroup.ErrorMessage = "Please input other group name.";
                    }
                    else if (dlistEmployeeDetail.Items.Count < 1)
                    {
                        args.IsValid = false;
                        cvEmployeeGroup.ErrorMessage = "Please input employee data from the list of department.";
                    }
                    CloseDB();
                }

            }
            else if (ddlEmployeeGroup.Visible)
            {
                if (dlistEmployeeDetail.Items.Count < 1)
                {
                    args.IsValid = false;
                    cvEmployeeGroup.ErrorMessage = "Please input employee data from the list of department.";
                }
            }
        }

        protected void chkCheckAll_CheckedChanged(object sender, EventArgs e)
        {
            if (bAccessDenied) return;
            CheckBox chkSelect;
            // Controls[0] is taken as the header item holding the select-all box; its state is
            // copied to every department row, and checked rows are shaded pink.
            CheckBox chkSelectAll = (CheckBox)dlistDepartmentDetail.Controls[0].FindControl("chkCheckAll");

            foreach (DataListItem item in dlistDepartmentDetail.Items)
            {
                chkSelect = (CheckBox)item.FindControl("chkSelect");
                chkSelect.Checked = chkSelectAll.Checked;

                if (chkSelect.Checked)
                {
                    item.Style.Add("background-color", "pink");
                }
                else
                {
                    item.Style.Add("background-color", "");
                }
            }
        }

        protected void chkCheckAllEmp_CheckedChanged(object sender, EventArgs e)
        {
            if (bAccessDenied) return;
            CheckBox chkSelect;
            // Same select-all for the member list; the rows it checks are the ones btnRemoveMember
            // drops.
            CheckBox chkSelectAll = (CheckBox)dlistEmployeeDetail.Controls[0].FindControl("chkCheckAllEmp");

            foreach (DataListItem item in dlistEmployeeDetail.Items)
            {
                chkSelect = (CheckBox)item.FindControl("chkSelect");
                chkSelect.Checked = chkSelectAll.Checked;

                if (chkSelect.Checked)
                {
                    item.Style.Add("background-color", "pink");
                }
                else
                {
                    item.Style.Add("background-color", "");
                }
            }
        }
    }
}
