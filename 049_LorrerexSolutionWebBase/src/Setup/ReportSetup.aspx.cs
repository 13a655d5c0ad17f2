/*
 * Lists the report setup records for the signed-in module and one chosen role, and routes add,
 * edit and delete actions from the grid. On first load the role list is filled from a roles
 * dictionary read by reflection, and then the grid is bound; changing the role rebinds it. Add and
 * edit redirect to ReportSetupInput.aspx with a query string passed through
 * EncryptUtil.AesEncrypt, while delete runs in place and rebinds. Layer must be set before
 * AssemblyName is read, and FillDdlRole does this.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Web.Base.Setup
{
    public class BaseReportSetup : BasePage
    {
        #region "Web Control Fields"

        protected Label lblTitle;
        protected Label lblRole;
        protected DropDownList ddlRole;
        protected HtmlGenericControl dvContent;
        protected GridView gvReport;

        #endregion

        #region "Constants"


        private const string ApprovalSetupControllerPartialName = ".Approval.ApprovalController";

        #endregion

        internal string WebAssemblyName
        {
            get
            {
                if (string.IsNullOrEmpty(Credential.Module)) return "";
                var m = new ModuleEntity { Value = Credential.Module };
                var name = m.WebName;
                return name;
            }
        }
        /// <summary>
        /// Suffix joined to AssemblyName to form the roles type name. For "Claim" with Layer "Core"
        /// this gives assembly FullName.Core and type FullName.Core.Resource. For any other module
        /// it gives assembly FullName and type FullName.Core.Resource.
        /// </summary>
        private string ModuleRoles
        {
            get { return Credential.Module == "ePayroll" || Credential.Module == "Claim" ? ".Resource" : ".Core.Resource"; }
        }
        /// <summary>
        /// Only "ePayroll" and "Claim" get the "." + Layer suffix, so Layer must be assigned before
        /// this is read; an unset Layer would leave the name ending in a bare dot.
        /// </summary>
        internal string AssemblyName
        {
            get
            {
                if (string.IsNullOrEmpty(Credential.Module)) return "";
                var m = new ModuleEntity { Value = Credential.Module };
                var name = m.FullName;
                if (Credential.Module == "ePayroll" || Credential.Module == "Claim") name = name + "." + Layer;
                return name;
            }
        }
        internal string Layer { get; set; }

        #region "Page Events"

        protected void Page_Load(object sender, EventArgs e)
        {
            // The role list must be filled before BindData, because BindData reads its selected
            // value; on first load that is the first role in the list.
            if (!IsPostBack)
            {
                FillDdlRole();
                BindData();
            }
        }

        #endregion

        #region "Web Controls Events"

        protected void ddlRole_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        protected void gvReport_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "Insert")
            {
                const string url = "ReportSetupInput.aspx?";
                var qs = string.Format("module={0}", SignInToken.Module);
                Response.Redirect(url + EncryptUtil.AesEncrypt(qs));
            }
            else if (e.CommandName == "Update")
            {
                const string url = "ReportSetupInput.aspx?";
                var qs = string.Format("module={0}&id={1}", SignInToken.Module, e.CommandArgument);
                Response.Redirect(url + EncryptUtil.AesEncrypt(qs));
            }
            else if (e.CommandName == "Delete")
            {
                // The command argument is taken as the record id. The message and rebind happen
                // only when Delete reports more than zero affected rows.
                var entity = new ReportEntity { Id = e.CommandArgument.ToInt() };
                var i = BaseHandler.Delete<ReportEntity>(entity, null, false);

                if (i > 0)
                {
                    MsgBox.Prompt(this, "Record has been deleted.");
                    BindData();
                }

            }
        }

        protected void gvReport_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                //Check value in Status column
                var lblStatus = (Label)e.Row.FindControl("lblStatus");
                // Examples: "1", "true" or "TRUE" show Active; "0", "false" or empty show
                // Inactive.
                if (lblStatus.Text.Trim().Equals("1") || lblStatus.Text.Trim().ToUpper().Equals("TRUE"))
                {
                    lblStatus.Text = "Active";
                }
                else
                {
                    lblStatus.Text = "Inactive";
                }
            }
        }

        /// <summary>
        /// The GridView raises RowDeleting for the built-in "Delete" command and throws when that
        /// event has no handler. This empty handler lets the delete done in gvReport_RowCommand
        /// finish.
        /// </summary>
        protected void gvReport_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
        }

        #endregion
        #region "Private Methods"

        private void FillDdlRole()
        {
            ddlRole.Items.Clear();

            // Layer is set here because InvokePropertyValue reads AssemblyName. A null result
            // falls back to the shared Resource.Roles dictionary. Each key becomes an item value,
            // with its value as the shown text.
            Layer = "Core";
            var dic = (Dictionary<string, string>)(InvokePropertyValue(ModuleRoles, "Roles", null) ?? Lorrerex.Solution.Shared.Resource.Roles);
            foreach (var pair in dic)
                ddlRole.Items.Add(new ListItem(pair.Value, pair.Key));
        }

        private void BindData()
        {
            // Hidden first, so a missing or blank module, or an empty role, leaves no grid
            // showing.
            gvReport.Visible = false;

            if (string.IsNullOrEmpty(Credential.Module) || string.IsNullOrEmpty(Credential.Module.Trim()) || string.IsNullOrEmpty(ddlRole.SelectedValue.Trim()))
                return;

            gvReport.Visible = true;

            var param = new ReportParam { Query = { Module = Credential.Module, Role = ddlRole.SelectedValue.Trim() } };
            // Type "report" matches the Type that ReportSetupInput sets on insert, so only those
            // records are listed.
            param.Query.Type = "report";
            var dt = BaseHandler.Get<ReportEntity>(param, null);
            gvReport.DataSource = dt;
            gvReport.DataBind();
        }

        private object InvokePropertyValue(string callFullName, string propertyName, object[] obj)
        {
            // Creates the type named AssemblyName + callFullName from assembly AssemblyName,
            // passing obj along, then reads the named property from that instance.
            var e = ReflectionUtilSingleton.Instance.CreateInstance(AssemblyName, AssemblyName + callFullName, obj);
            return ReflectionUtilSingleton.Instance.GetPropertyValue(e, propertyName);
        }

        #endregion
    }
}
