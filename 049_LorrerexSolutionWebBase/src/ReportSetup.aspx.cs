/*
 * Lists the report entries set up for the signed-in module and a chosen role, and lets the user
 * delete checked entries or open the input page to add one. The role list is a Roles dictionary
 * read by reflection from the module's web assembly, and the "role" request key can preselect a
 * role. BindData queries reports by module and role, adds an encrypted edit link and an Active or
 * Inactive label to each row, and runs again after a role change or a delete.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Misc.Utils;
using System.Collections.Generic;

namespace Lorrerex.Solution.Web.Base
{
    public class BaseReportSetup : BasePage
    {
        protected Label lblTitle;
        protected Label lblRole;
        protected DropDownList ddlRole;
        protected HtmlGenericControl dvContent;
        protected GridView gvReport;
        protected Button btnAdd;
        protected Button btnDelete;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                FillDdlRole();
                BindData();
            }
        }

        protected void ddlRole_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            var isDeleted = false;
            foreach (GridViewRow gvr in gvReport.Rows)
            {
                var hidId = (HiddenField)gvr.FindControl("hidId");
                var chkSelect = (CheckBox)gvr.FindControl("chkSelect");
                if (chkSelect.Checked)
                {
                    var report = new ReportEntity();
                    // int.Parse throws when the hidden id is not a whole number, which ends the
                    // loop with any earlier deletes already done.
                    report.Id = int.Parse(hidId.Value);
                    this.BaseHandler.Delete<ReportEntity>(report);
                    isDeleted = true;
                }
            }

            if (isDeleted)
            {
                MsgBox.Prompt(this, "Record has been deleted.", PromptTypes.Alert);
            }
            BindData();
        }

        protected void btnAdd_Click(object sender, EventArgs e)
        {
            // Passing true ends the current response, so nothing after the redirect runs.
            Response.Redirect("ReportSetupInput.aspx", true);
        }

    #region Methods

        private const string ReportPartialName = ".Reports.ReportSetup";
        
        private string ModuleResource
        {
            get
            {
                // ePayroll and Claim keep their resources under ".Resource" and other modules
                // under ".Core.Resource"; the suffix is appended to AssemblyName to form a type
                // name.
                return ((Credential.Module == "ePayroll" || Credential.Module == "Claim") ? ".Resource":".Core.Resource");
            }
        }

        private object InvokePropertyValue(string callFullName, string propertyName, object[] obj)
        {
            // Creates an instance of the type AssemblyName plus callFullName from the assembly of
            // that name, passing obj to its constructor, and returns the value of the named
            // property.
            var instance = ReflectionUtilSingleton.Instance.CreateInstance(AssemblyName, AssemblyName + callFullName, obj);
            return ReflectionUtilSingleton.Instance.GetPropertyValue(instance, propertyName);
        }

        private void FillDdlRole()
        {
            ddlRole.Items.Clear();
            // When the module's resource yields no Roles value, the shared Roles dictionary is
            // used instead.
            var roles = (InvokePropertyValue(ModuleResource , "Roles", null) ?? Shared.Resource.Roles) as Dictionary<string, string>;
            foreach (var item in roles)
            {
                ddlRole.Items.Add(new ListItem(item.Value.Trim(), item.Key.Trim()));
            }

            // A non-blank "role" request key selects the list item whose value matches it.
            if (RequestKeys.ContainsKey("role") && !string.IsNullOrEmpty(RequestKeys["role"].Trim()))
            {
                ddlRole.SelectedIndex = ddlRole.Items.IndexOf(ddlRole.Items.FindByValue(RequestKeys["role"].Trim()));
            }
        }

        private void BindData()
        {
            gvReport.Visible = false;
            // The grid stays hidden and nothing is queried while the module is blank or no role is
            // selected.
            if (string.IsNullOrEmpty((this.Credential.Module ?? "").Trim()) || string.IsNullOrEmpty(ddlRole.SelectedValue.Trim())) return;

            gvReport.Visible = true;

            var param = new ReportParam { Query = { Module = Credential.Module, Role = ddlRole.SelectedValue.Trim() } };
            var dt = this.BaseHandler.Get<ReportEntity>(param);
            gvReport.DataSource = dt;
            gvReport.DataBind();

            if (dt != null && dt.Rows.Count > 0)
            {
                if (this.gvReport != null && this.gvReport.Rows.Count > 0)
                {
                    var chkHeader = (CheckBox)gvReport.HeaderRow.FindControl("chkHeader");
                    if (chkHeader != null)
                    {
                        // The header checkbox calls the page script CheckOrUncheckAll with its own
                        // client ID and the grid's.
                        chkHeader.Attributes.Add("onclick", "CheckOrUncheckAll('" + chkHeader.ClientID + "','" + this.gvReport.ClientID + "');");
                    }
                }
                foreach (GridViewRow gvr in gvReport.Rows)
                {
                    var hidId = (HiddenField)gvr.FindControl("hidId");
                    var lblStatus = (Label)gvr.FindControl("lblStatus");
                    var hidStatus = (HiddenField)gvr.FindControl("hidStatus");
                    var lblEdit = (Label)gvr.FindControl("lblEdit");

                    // The edit link's query string is the AES-encrypted text "id=" plus the record
                    // id, for example "id=7", not a plain parameter.
                    var url = "<a href='ReportSetupInput.aspx?" + EncryptUtil.AesEncrypt("id=" + hidId.Value.Trim()) + "'>" + lblEdit.Text + "</a> ";
                    lblEdit.Text = url;

                    // Status is Active when the hidden value is "1" or "true" in any letter case,
                    // and anything else, including empty, is Inactive.
                    if (hidStatus.Value.Trim().ToUpper().Equals("1") || hidStatus.Value.Trim().ToUpper().Equals("TRUE"))
                    {
                        lblStatus.Text = "Active";
                    }
                    else
                    {
                        lblStatus.Text = "Inactive";
                    }
                }
            }
        }

        private object InvokeMethod(object[] objParam, string callFullName, string methodName)
        {
            // Invokes methodName with objParam on the type AssemblyName plus callFullName and
            // returns the result.
            return ReflectionUtilSingleton.Instance.InvokeMethod(AssemblyName, AssemblyName + callFullName, methodName, objParam);
        }

        internal string AssemblyName
        {
            get
            {
                // The assembly name is the WebName of a ModuleEntity built from the token's module
                // value.
                var module = new ModuleEntity { Value = SignInToken.Module };
                var assemblyName = module.WebName;
                return assemblyName;
            }
        }



        #endregion

    }


}
