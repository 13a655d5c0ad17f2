/*
 * Backs a form that adds or edits one report setup record. The mode comes from hidId: on first
 * load InitControls copies the request "id" into it, and BindData then loads that record into the
 * fields and stores its report value and role in hidden fields. FillDdlRole and FillDdlReport fill
 * the lists and reselect those hidden values. The role and report lists come from a
 * module-specific type found by reflection through AssemblyName. Saving checks the inputs, inserts
 * or updates a ReportEntity, and redirects back to this page with an encrypted id and message, so
 * a new record reopens in edit mode.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.OleDb;

using Lorrerex.Shared.Entities;

using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

using Lorrerex.Misc.Utils;
using Lorrerex.Web.Misc.MsgBoxs;

using Lorrerex.Solution.Shared;
using System.Reflection;

namespace Lorrerex.Solution.Web.Base
{
    /// <summary>
    /// This class provides base support for BaseReportSetupInput page.
    /// </summary>
    public class BaseReportSetupInput : BasePage
    {
        #region Constructor & Destructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public BaseReportSetupInput()
        {
        }

        #endregion
        #region Controls

        protected Label lblTitle;

        protected HiddenField hidId;

        protected Label lblRole;
        protected DropDownList ddlRole;
        protected HiddenField hidRole;

        protected Label lblReport;
        protected HiddenField hidReport;
        protected DropDownList ddlReport;

        protected TextBox txtReportName;

        protected Label lblTemplate;
        protected TextBox txtTemplate;

        protected Label lblSortNo;
        protected TextBox txtSortNo;

        protected Label lblStatus;
        protected DropDownList ddlStatus;

        protected Button btnSave;

        protected Button btnCancel;

        #endregion

        #region Definitions

        /// <summary>
        /// Mode values returned by CurrentMode; the page never stores them, it derives them from
        /// hidId each time.
        /// </summary>
        private const int AddMode = 0;

        private const int EditMode = 1;

        /// <summary>
        /// Current mode 0: add, 1: edit.
        /// </summary>
        public int CurrentMode
        {
            get
            {
                // A blank hidId means add mode. Any non-blank id means edit mode, including the id
                // carried on the redirect after an insert.
                if (string.IsNullOrEmpty(hidId.Value.Trim()))
                {
                    return AddMode;
                }
                else
                {
                    return EditMode;
                }
            }
        }

        /// <summary>
        /// Appended to AssemblyName to form the full type name whose FillDdlReport method fills the
        /// report list.
        /// </summary>
        private const string ReportPartialName = ".Reports.ReportSetup";

        #endregion

        #region Main Procedure

        #region Events

        /// <summary>
        /// Process after page has been loaded.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            SignInToken.Location = "Report Setup Input";

            if (!IsPostBack)
            {
                // The order matters. InitControls must set hidId before BindData checks the mode.
                // BindData fills hidRole and hidReport before the lists try to reselect them. The
                // report list depends on the role chosen by FillDdlRole. The default template
                // needs a selected report.
                InitControls();
                BindData();

                FillDdlRole();
                FillDdlReport();

                SetDefaultReportTemplate();
            }
        }

        protected void ddlRole_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Reloads the report list for the newly chosen role; hidReport is reselected when it
            // is set.
            FillDdlReport();
        }

        protected void ddlReport_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // A template that is only another report's default is replaced; a typed one is kept.
            foreach (ListItem item in ddlReport.Items)
                if (item.Value.Trim() + ".xls" == txtTemplate.Text.Trim()) txtTemplate.Text = "";
            // Runs after any old default has been cleared, so the template becomes the new
            // report's value plus ".xls".
            SetDefaultReportTemplate();
        }

        protected void btnSave_Click(object sender, System.EventArgs e)
        {
            ReportEntity entity = new ReportEntity();

            // Checks run in order, and only the first failure is shown before returning; nothing
            // is saved on failure.
            if (string.IsNullOrEmpty(ddlRole.SelectedValue.Trim()))
            {
                MsgBox.Prompt(this, "Please select role.");
                return;
            }
            else if (string.IsNullOrEmpty(ddlReport.SelectedValue.Trim()))
            {
                MsgBox.Prompt(this, "Please select report.");
                return;
            }
            else if (string.IsNullOrEmpty(txtTemplate.Text.Trim()))
            {
                MsgBox.Prompt(this, "Please enter template.");
                return;
            }

            // Stays 0 in add mode until the insert returns the new id, which the redirect then
            // carries.
            int cid = 0;
            if (CurrentMode == AddMode)
            {
                // Role and module are set only on insert. In edit mode both lists are disabled,
                // and the entity is sent without them.
                entity.Role = ddlRole.SelectedValue.Trim();
                entity.Module = SignInToken.Module;
            }
            else
            {
                // hidId must hold an integer here; int.Parse throws on any other text.
                entity.Id = int.Parse(hidId.Value);
                cid = entity.Id.Value;
            }
            // A blank name falls back to the display text of the selected report.
            entity.Name = (string.IsNullOrEmpty(txtReportName.Text.Trim()) ? ddlReport.SelectedItem.Text.Trim() : txtReportName.Text.Trim());
            entity.Value = ddlReport.SelectedValue.Trim();
            entity.Template = txtTemplate.Text.Trim();
            entity.Active = ddlStatus.SelectedValue.Trim();
            try
            {
                // Empty or non-numeric input such as "abc" makes int.Parse throw, and the catch
                // stores 0 instead.
                entity.SortNo = int.Parse(txtSortNo.Text);
            }
            catch
            {
                entity.SortNo = 0;
            }

            string msg;
            if (CurrentMode == AddMode)
            {
                #region Insert
                cid = BaseHandler.InsertReturnId<ReportEntity>(entity);
                msg = "Record has been inserted.";
                #endregion
            }
            else
            {
                #region Update

                BaseHandler.Update<ReportEntity>(entity);

                msg = "Record has been updated.";

                #endregion
            }

            // The AES-encrypted query carries, for example, "id=5&msg=Record has been updated.".
            // InitControls reads it to reopen record 5 and show the message. Passing true ends the
            // current response.
            Response.Redirect("ReportSetupInput.aspx?" + EncryptUtil.AesEncrypt("id=" + cid.ToString() + "&msg=" + msg), true);
        }

        protected void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Returns to the list page, keeping the role currently chosen.
            Response.Redirect("ReportSetup.aspx?" + EncryptUtil.AesEncrypt("role=" + ddlRole.SelectedValue.Trim()), true);
        }

        #endregion

        #region Others

        /// <summary>
        /// Initialize controls.
        /// </summary>
        private void InitControls()
        {
            // Only a non-blank id is copied, so a blank one leaves the page in add mode.
            if (RequestKeys.ContainsKey("id") && !string.IsNullOrEmpty(RequestKeys["id"].Trim()))
            {
                hidId.Value = RequestKeys["id"].Trim();
            }

            if (RequestKeys.ContainsKey("msg") && !string.IsNullOrEmpty(RequestKeys["msg"].Trim()))
            {
                MsgBox.Prompt(this, RequestKeys["msg"].Trim());
            }
        }

        private string ModuleResource
        {
            get
            {
                // The ePayroll and Claim modules keep their roles on a ".Resource" type; every
                // other module uses ".Core.Resource".
                return (Credential.Module == "ePayroll" || Credential.Module == "Claim") ? ".Resource" : ".Core.Resource";
            }
        }

        private object InvokePropertyValue(string callFullName, string propertyName, object[] obj)
        {
            // Creates an instance of the type AssemblyName + callFullName from assembly
            // AssemblyName, then reads the named property from it.
            object objCall = ReflectionUtilSingleton.Instance.CreateInstance(AssemblyName, AssemblyName + callFullName, obj);
            return ReflectionUtilSingleton.Instance.GetPropertyValue(objCall, propertyName);
        }

        private void FillDdlRole()
        {
            ddlRole.Items.Clear();

            // Falls back to the shared Resource.Roles when reflection yields null. The value must
            // be a Dictionary<string, string>, because the cast throws on any other type.
            object oRoles = InvokePropertyValue(ModuleResource, "Roles", null) ?? Lorrerex.Solution.Shared.Resource.Roles;

            foreach (KeyValuePair<string, string> d in (Dictionary<string, string>)oRoles)
            {
                // The dictionary value is the display text and the key is the item value.
                ddlRole.Items.Add(new ListItem(d.Value.Trim(), d.Key.Trim()));
            }


            // Reselects the role of the record being edited. If that role is not in the list, it
            // is added as a new item, with the same text and value, so the record's role still
            // shows.
            if (!string.IsNullOrEmpty(hidRole.Value.Trim()))
            {
                if (ddlRole.Items.FindByValue(hidRole.Value.Trim()) != null)
                {
                    ddlRole.SelectedIndex = ddlRole.Items.IndexOf(ddlRole.Items.FindByValue(hidRole.Value.Trim()));
                }
                else
                {
                    ddlRole.Items.Add(hidRole.Value.Trim());
                    ddlRole.SelectedValue = hidRole.Value.Trim();
                }
            }

        }

        private void FillDdlReport()
        {
            // The reflected method receives the credential, the selected role and the dropdown
            // itself, and fills that dropdown in place.
            InvokeMethod(new object[] { Credential, ddlRole.SelectedValue, ddlReport }, ReportPartialName, "FillDdlReport");

            // Same reselect-or-append rule as the role list, using the report value saved by
            // BindData.
            if (!string.IsNullOrEmpty(hidReport.Value.Trim()))
            {
                if (ddlReport.Items.FindByValue(hidReport.Value.Trim()) != null)
                {
                    ddlReport.SelectedIndex = ddlReport.Items.IndexOf(ddlReport.Items.FindByValue(hidReport.Value.Trim()));
                }
                else
                {
                    ddlReport.Items.Add(hidReport.Value.Trim());
                    ddlReport.SelectedValue = hidReport.Value.Trim();
                }
            }
        }

        /// <summary>
        /// Bind all the data.
        /// </summary>
        private void BindData()
        {
            // Add mode binds nothing, so the fields keep their markup defaults.
            if (CurrentMode == AddMode)
            {
                #region Add

                #endregion
            }
            else
            {
                #region Edit

                ReportParam param = new ReportParam();

                param.Query.Id = int.Parse(hidId.Value);

                DataTable dt = BaseHandler.Get<ReportEntity>(param);

                // A missing record hides the whole page instead of showing an empty form.
                if (dt == null || dt.Rows.Count <= 0)
                {
                    this.Visible = false;

                    return;
                }

                DataRow dr = dt.Rows[0];

                txtReportName.Text = dr["NAME"].ToString().Trim();
                hidReport.Value = dr["VALUE"].ToString().Trim();
                hidRole.Value = dr["ACCESS"].ToString().Trim();
                txtTemplate.Text = dr["TEMPLATE"].ToString().Trim();
                txtSortNo.Text = dr["SORT_NO"].ToString().Trim();

                // An ACTIVE value of "1" or "true", in any case, selects status "1"; any other
                // value selects "0".
                if (dr["ACTIVE"].ToString().Trim().ToUpper().Equals("1") || dr["ACTIVE"].ToString().Trim().ToUpper().Equals("TRUE"))
                {
                    ddlStatus.SelectedValue = "1";
                }
                else
                {
                    ddlStatus.SelectedValue = "0";
                }

                // Report and role are locked in edit mode, which matches btnSave_Click not sending
                // Role on update.
                ddlReport.Enabled = false;
                ddlRole.Enabled = false;

                #endregion
            }
        }


        /// <summary>
        /// invoke method from specified source, variable as input
        /// </summary>
        private object InvokeMethod(object[] objParam, string callFullName, string methodName)
        {
            return ReflectionUtilSingleton.Instance.InvokeMethod(AssemblyName, AssemblyName + callFullName, methodName, objParam);
        }

        internal string AssemblyName
        {
            get
            {
                // The module on the sign-in token decides the assembly; its WebName is used as the
                // assembly name.
                ModuleEntity entity = new ModuleEntity { Value = SignInToken.Module };
                string returnItem = entity.WebName;

                return returnItem;
            }
        }

        private void SetDefaultReportTemplate()
        {
            // Fills the template only when a report is selected and the box is blank. For example,
            // report value "R01" gives "R01.xls", while a template the user typed is kept.
            if (!string.IsNullOrEmpty(ddlReport.SelectedValue.Trim()) && string.IsNullOrEmpty(txtTemplate.Text.Trim()))
            {
                txtTemplate.Text = ddlReport.SelectedValue.Trim() + ".xls";
            }
        }

        #endregion

        #endregion
    }
}
