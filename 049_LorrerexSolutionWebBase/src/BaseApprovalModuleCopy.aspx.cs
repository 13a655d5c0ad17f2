/*
 * Copies one employee's approval flow to other employees chosen in a grid. On first load it may
 * fill the source employee from the "e" request key. It then binds candidate target employees: a
 * termination-date query for admins, otherwise a role-based query, or an empty grid. The copy
 * button collects checked employee numbers, requires a source and at least one target, then
 * switches Credential to a "System" context and calls ApprovalManager.CopyFlowByEmp, showing its
 * error text on failure.
 */
using System;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Shared.Handlers;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Web.Base.Approval;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Web.Base
{
    [RoleAttribute("admin,hr,hr-sub,sup")]
    public partial class BaseApprovalModuleCopy : ApprovalBasePage
    {

        public string FixModule
        {
            get
            {
                // Falls back to Credential.Module when the "module" request key is missing or
                // empty.
                string value = RequestKeys["module"];
                if (string.IsNullOrEmpty(value))
                    value = Credential.Module;
                return value;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                InitControls();
                BindData();
            }

            // Runs before any button handler, so a success text set by btnCopyFlow_Click shows
            // only on the postback that set it.
            lblMessage.Text = "";
        }

        protected void btnCopyFlow_Click(object sender, EventArgs e)
        {
            // May come from the hidden text box that InitControls filled from the "e" request key.
            string source = txtEmpNo.Text;

            var targetList = new System.Collections.Generic.List<string>();
            // Keeps rows in grid order whose chkId is checked and whose trimmed lblEmpNo is
            // non-empty; duplicates are not removed.
            foreach (GridViewRow row in gvEmp.Rows)
            {
                var chk = (CheckBox)row.FindControl("chkId");
                var lblEmpNo = (Label) row.FindControl("lblEmpNo");
                if (chk.Checked == true && !string.IsNullOrEmpty(lblEmpNo.Text.Trim()))
                    targetList.Add(lblEmpNo.Text.Trim());
            }

            if (string.IsNullOrEmpty(source))
            {
                string warning = string.Format(Alert.RequireInput, "employee no");
                MsgBox.Prompt(this, warning);
                return;
            }

            if (!(targetList.Count > 0))
            {
                string warning = string.Format(Alert.SelectAtLeastOne, "employee");
                MsgBox.Prompt(this, warning);
                return;
            }


            // These change the shared Credential for the rest of the request and are set before
            // the manager is built from it.
            Credential.AuditOff = true;
            Credential.Location = "ApprovalModuleCopy";
            Credential.Module = "System";
            var mgr = new ApprovalManager(Credential, SignInToken);
            bool result = mgr.CopyFlowByEmp(source, targetList);
            if(!result)
            {
                MsgBox.Prompt(this, mgr.ErrMsg);
                return;
            }
            lblMessage.Text = "Record has been copied";
        }


        private void InitControls()
        {
            string empNo = RequestKeys["e"];
            if (!string.IsNullOrEmpty(empNo))
            {
                // With an employee passed in, the site map bar and the input box are hidden.
                var siteBar = FindSiteMapBar();
                if(siteBar != null)
                {
                    siteBar.Visible = false;
                }

                txtEmpNo.Visible = false;
                // The hidden box still holds the number, so the copy handler reads it as the
                // source.
                txtEmpNo.Text = empNo;
                string empName = empNo;
                var empHnd = new EmpHandler(Credential);
                var param = new EmpParam();
                param.Query.EmpNo = empNo;
                var dt = empHnd.Get(param);
                if(dt != null && dt.Rows.Count > 0)
                {
                    // Shows the name and number as "NAME[001]"; if no row is found, the label
                    // keeps the raw number.
                    empName = dt.Rows[0]["EMP_NAME"].ToString().Trim() + 
                        "[" + dt.Rows[0]["EMP_NO"].ToString().Trim() + "]";
                }

                valEmpNo.Text = empName;
            }
        }

        private void BindData()
        {
            if(SignInToken.IsAdmin)
            {
                var param = new EmpParam
                {
                    Field = EmpParam.Fields.Sql,
                    Query = { TerminationDate = Credential.TerminatedDate },
                    Column = { CustomField = "WORKGROUP, EMP_NO, EMP_NAME" }
                };
                var dt = new EmpHandler(Credential).Get(param);

                gvEmp.DataSource = dt;
                gvEmp.DataBind();
                return;
            }

            // An empty table with the grid's three columns, bound when the user has no admin role
            // row or no query text.
            var dt2 = new System.Data.DataTable();
            dt2.Columns.Add("EMP_NO");
            dt2.Columns.Add("EMP_NAME");
            dt2.Columns.Add("WORKGROUP");

            var roleParam = new RoleParam
                                {
                                    Query = { Role = "admin", EmpNo = Credential.UserId, 
                                              Module = "System", Flow = "System".ToLower()}
                                };
            var roleHnd = new RoleHandler(Credential);
            var dt3 = roleHnd.Get(roleParam);
            if(dt3.Rows.Count == 0)
            {
                gvEmp.DataSource = dt2;
                gvEmp.DataBind();
                return;
            }
            // The QUERY value of the first matching admin role row is passed to GetByRole to pick
            // the visible employees.
            string tmp = dt3.Rows[0]["QUERY"].ToTrim();
            if(string.IsNullOrEmpty(tmp))
            {
                gvEmp.DataSource = dt2;
                gvEmp.DataBind();
                return;
            }

            var param2 = new EmpParam();
            // ToLower makes this "system", matching the Flow used in the role lookup above.
            param2.Base.FlowType = "System".ToLower();
            param2.Base.EmpNo = Credential.EmpNo;
            param2.Base.Module = "System";

            var dt4 = new EmpHandler(Credential).GetByRole("admin", tmp, param2);
            gvEmp.DataSource = dt4;
            gvEmp.DataBind();
        }

    }
}
