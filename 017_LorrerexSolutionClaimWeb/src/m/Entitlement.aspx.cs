/*
 * Shows claim entitlements for one employee, optionally narrowed to one claim code, with a
 * sub-claim entitlement list controlled by the ShowSubClaimEntitlement setting. InitControls runs
 * on every request. The first load picks the employee source by role, fills the claim codes and
 * binds, and the search button rebinds with the current filters.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Items.Service;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Web.m
{
    public partial class Entitlement: MobileBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();
            if (!IsPostBack)
            {
                // hr and admin choose an employee from a list, and emp sees only their own
                // entitlement. Any other role, entry included, hides the page.
                switch (Credential.Role)
                {
                    case "hr":
                    case "admin":
                        divEmployee.Visible = true;
                        FillDdlEmployee();
                        break;
                    case "emp":
                        divEmployee.Visible = false;
                        break;
                    default:
                        (Page as Page).Visible = false;
                        break;
                }
                // With the setting off, the sub-entitlement sections are hidden at first load, and
                // BindData never shows them again.
                if (!ClaimToken.ShowSubClaimEntitlement)
                {
                    divSubEntHeader.Visible = ClaimToken.ShowSubClaimEntitlement;
                    divSubEntContent.Visible = ClaimToken.ShowSubClaimEntitlement;   
                }
                
                FillDdlClaimCode();
                BindData();
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {

        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            BindData();
        }

        private void BindData()
        {
            // The visibility of the employee filter decides the source: the dropdown value for hr
            // and admin, otherwise the signed-in credential's employee number.
            var empNo = divEmployee.Visible ? ddlEmployee.SelectedValue : Credential.EmpNo;
            var claimCode = !string.IsNullOrEmpty(ddlClaimCode.SelectedValue) ? ddlClaimCode.SelectedValue : null;
            var table = Service.GetEntitlementItem(AuthToken, empNo, claimCode);

            // Sub-claim entitlements show only when the setting is on and a claim code is chosen.
            // With "- ALL -" their list is bound to null and hidden.
            if (ClaimToken.ShowSubClaimEntitlement)
            {

                if (!string.IsNullOrEmpty(ddlClaimCode.SelectedValue))
                {
                    divSubEntHeader.Visible = true;
                    divSubEntContent.Visible = true;
                    // Single quotes are doubled so the code stays a literal in the RowFilter
                    // expression. For example, the code O'B becomes [Claim Code]='O''B'.
                    lvEntitlement.DataSource = new DataView(table.Entitlement) { RowFilter = "[Claim Code]='" + ddlClaimCode.SelectedValue.Replace("'", "''") + "'" };
                    lvEntitlement.DataBind();
                    lvSubEntitlement.DataSource = table.SubClaimEntitlement;
                    lvSubEntitlement.DataBind();
                }
                else
                {
                    divSubEntHeader.Visible = false;
                    divSubEntContent.Visible = false;
                    lvEntitlement.DataSource = table.Entitlement;
                    lvEntitlement.DataBind();
                    lvSubEntitlement.DataSource = null;
                    lvSubEntitlement.DataBind();
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(ddlClaimCode.SelectedValue))
                {
                    lvEntitlement.DataSource = new DataView(table.Entitlement) { RowFilter = "[Claim Code]='" + ddlClaimCode.SelectedValue.Replace("'", "''") + "'" };
                    lvEntitlement.DataBind();
                }
                else
                {
                    lvEntitlement.DataSource = table.Entitlement;
                    lvEntitlement.DataBind();
                }
            }
           
        }

        private void FillDdlEmployee()
        {
            var claimCodes = ClaimToken.Role.GetRoleQueryCode(Credential.Role, "claim");
            var table = Service.GetEmployee(AuthToken, SignInToken.ActiveDate, null, null, null, null, null, null, claimCodes);
            // No "- ALL -" item is inserted here. BindData passes the selected value to
            // GetEntitlementItem as a single employee number.
            BindDdl(ddlEmployee, table, true, "EMP_NO", "EMP_NAME");
        }

        private void FillDdlClaimCode()
        {
            var table = Service.GetClaimCode(AuthToken);
            BindDdl(ddlClaimCode, table, false, "CODE", "DESC");
            ddlClaimCode.Items.Insert(0, new ListItem("- ALL -", string.Empty));
        }

        private void InitControls()
        {
            if (string.IsNullOrEmpty(Credential.Role))
            {
                (Page as Page).Visible = false;
            }
            else
            {
                SignInToken.Location = "Entitlement";
                Credential.LogDateTime = SignInToken.LogDateTime.ToDateTime();
            }
        }
    }
}
