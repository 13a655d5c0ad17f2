/*
 * Adds or edits one report setup record for the signed-in module. The page is in add mode unless
 * the id request key fills the hidden id field. That field is carried across postbacks and decides
 * both what BindData loads and whether btnSave_Click inserts or updates. The report list is built
 * by reflecting over the module's handler assembly, and an optional custom-key assembly, for types
 * marked with ReportAttribute; roles and flows also come through reflection. Saving checks role,
 * report and template, copies the inputs onto a ReportEntity, and redirects back to
 * ReportSetup.aspx.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Web.Base.Setup
{
    public class BaseReportSetupInput : BasePage
    {
        #region "Web Control Fields"
        protected Label lblTitle;

        protected HiddenField hidId;

        protected Label lblRole;
        protected DropDownList ddlRole;
        protected Label lblProfile;
        protected TextBox txtProfile;
        protected Label lblFlow;
        protected DropDownList ddlFlow;

        protected Label lblReport;
        protected DropDownList ddlReport;
        protected TextBox txtReportName;
        protected Label lblTemplate;
        protected TextBox txtTemplate;
        protected Label lblSql;
        protected TextBox txtSql;
        protected HtmlContainerControl trNameSpace;
        protected Label lblNameSpace;
        protected TextBox txtNameSpace;
        protected Label lblFilter;
        protected TextBox txtFilter;
        protected Label lblFormat;
        protected TextBox txtFormat;
        protected Label lblCustomValue1;
        protected TextBox txtCustomValue1;
        protected Label lblCustomValue2;
        protected TextBox txtCustomValue2;
        protected Label lblCustomValue3;
        protected TextBox txtCustomValue3;
        protected Label lblCustomValue4;
        protected TextBox txtCustomValue4;
        protected Label lblCustomValue5;
        protected TextBox txtCustomValue5;
        protected Label lblCustomValue6;
        protected TextBox txtCustomValue6;
        protected Label lblSortNo;
        protected TextBox txtSortNo;
        protected Label lblStatus;
        protected DropDownList ddlStatus;

        protected Button btnSave;
        protected Button btnCancel;
        #endregion

        #region "Constants"



        private const int AddMode = 0, EditMode = 1;

        private const string ApprovalSetupControllerPartialName = ".Approval.ApprovalController";

        #endregion

        /// <summary>
        /// Uses WebBaseName, so InvokeWebMethod looks up the approval controller in that assembly.
        /// </summary>
        internal string WebAssemblyName
        {
            get
            {
                if (string.IsNullOrEmpty(Credential.Module)) return "";
                var m = new ModuleEntity { Value = Credential.Module };
                var name = m.WebBaseName;
                return name;
            }
        }
        private string ModuleRoles
        {
            get { return Credential.Module == "ePayroll" || Credential.Module == "Claim" ? ".Resource" : ".Core.Resource"; }
        }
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

        /// <summary>
        /// The mode depends on hidId alone: empty or whitespace means add, anything else means
        /// edit. InitControls fills hidId from the id request key, and as a hidden field it is
        /// posted back with the form, so btnSave_Click sees the same mode.
        /// </summary>
        public int CurrentMode
        {
            get
            {
                if (string.IsNullOrEmpty(hidId.Value.Trim()))
                {
                    return AddMode;
                }
                return EditMode;
            }
        }
        internal string Layer { get; set; }

        #region "Page Events"

        protected void Page_Load(object sender, EventArgs e)
        {
            SignInToken.Location = "Report Setup Input";
            if (!IsPostBack)
            {
                // Order matters here. InitControls sets hidId, which decides the mode for
                // BindData. The three lists must be filled before BindData selects stored values
                // in them. SetDefaultReportTemplate runs before BindData, so on add the template
                // is the first report's value plus ".xls", while on edit BindData overwrites it
                // with the stored template.
                InitControls();
                FillDdlRole();
                FillDdlFlow();
                FillDdlReport();
                SetDefaultReportTemplate();
                BindData();
            }
        }

        #endregion

        #region "Web Controls Events"

        protected void ddlReport_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A template that is only another report's default is replaced; a typed one is kept.
            var template = txtTemplate.Text.Trim();
            // Example: with items "A" and "B", template "A.xls", and B newly chosen, the text
            // matches "A" + ".xls" and is cleared, so SetDefaultReportTemplate fills "B.xls". A
            // template "custom.xls" matches no item and is kept.
            if (ddlReport.Items.Cast<ListItem>().Any(i => i.Value.Trim() + ".xls" == template))
            {
                txtTemplate.Text = "";
            }
            SetDefaultReportTemplate();
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            var entity = new ReportEntity();
            // Checking stops at the first missing role, report or template, shows a message, and
            // saves nothing.
            if (string.IsNullOrEmpty(ddlRole.SelectedValue.Trim()))
            {
                MsgBox.Prompt(this, "Please select role.");
                return;
            }

            if (string.IsNullOrEmpty(ddlReport.SelectedValue.Trim()))
            {
                MsgBox.Prompt(this, "Please select report.");
                return;
            }
            if (string.IsNullOrEmpty(txtTemplate.Text.Trim()))
            {
                MsgBox.Prompt(this, "Please enter template.");
                return;
            }
            var currentId = 0;
            // Module and Type are set only on insert, and Type "report" is what ReportSetup's list
            // query filters on. An update carries the id from hidId and leaves Module and Type
            // unset.
            if (CurrentMode == AddMode)
            {
                entity.Module = SignInToken.Module;
                entity.Type = "report";
            }
            else
            {
                entity.Id = int.Parse(hidId.Value);
                currentId = entity.Id.Value;
            }

            entity.Role = ddlRole.SelectedValue.Trim();
            // An empty display name falls back to the selected report value.
            entity.Name = string.IsNullOrEmpty(txtReportName.Text.Trim()) ? ddlReport.SelectedItem.Value.Trim() : txtReportName.Text.Trim();
            entity.Value = ddlReport.SelectedValue.Trim();
            entity.Template = txtTemplate.Text.Trim();
            entity.Active = ddlStatus.SelectedValue.Trim();
            // With no flow chosen, the lower-cased module name is stored; "Claim" gives "claim".
            entity.Flow = string.IsNullOrEmpty(ddlFlow.SelectedValue.Trim()) ? SignInToken.Module.ToLower() : ddlFlow.SelectedValue.Trim();
            entity.Sql = txtSql.Text.Trim();
            entity.Profile = txtProfile.Text.Trim();
            // Items added for a custom key have text name.key, so the second dot-separated part
            // becomes CustomKey: "Payslip.K1" gives "K1". Text without a dot leaves CustomKey
            // unset. Text with more dots still yields only the second part.
            if (ddlReport.SelectedItem.Text.Trim().Contains("."))
            {
                var reportName = ddlReport.SelectedItem.Text.Trim().Split('.');
                if (reportName.Length >= 2)
                {
                    entity.CustomKey = reportName[1];
                }
            }
            // Any parse failure, such as empty, non-numeric or out-of-range text, stores 0; "12"
            // stores 12.
            try
            {
                entity.SortNo = int.Parse(txtSortNo.Text);
            }
            catch
            {
                entity.SortNo = 0;
            }
            entity.Filter = txtFilter.Text.Trim();
            entity.Format = txtFormat.Text.Trim();
            entity.CustomValue1 = txtCustomValue1.Text.Trim();
            entity.CustomValue2 = txtCustomValue2.Text.Trim();
            entity.CustomValue3 = txtCustomValue3.Text.Trim();
            entity.CustomValue4 = txtCustomValue4.Text.Trim();
            entity.CustomValue5 = txtCustomValue5.Text.Trim();
            entity.CustomValue6 = txtCustomValue6.Text.Trim();
            // A ReportHandler built with the current Credential does the insert or update. The
            // user then returns to the list with the module in the query string.
            var handler = new ReportHandler(Credential);
            if (CurrentMode == AddMode)
            {
                currentId = handler.InsertReturnId(entity, true);
            }
            else
            {
                handler.Update(entity, true);
            }
            const string url = "ReportSetup.aspx?";
            var qs =  string.Format("module={0}", SignInToken.Module);
            Response.Redirect(url + EncryptUtil.AesEncrypt(qs));
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            const string url = "ReportSetup.aspx?";
            var qs = string.Format("module={0}", SignInToken.Module);
            Response.Redirect(url + EncryptUtil.AesEncrypt(qs));
        }

        #endregion
        #region "Private Methods"

        private void BindData()
        {
            // Add mode has nothing to load. In edit mode hidId must hold an integer, or int.Parse
            // throws.
            if (CurrentMode == AddMode) return;
            var param = new ReportParam();
            param.Query.Id = int.Parse(hidId.Value);
            var dt = BaseHandler.Get<ReportEntity>(param, null);
            // When no row matches, the whole page is hidden rather than shown with empty fields.
            if (dt == null || dt.Rows.Count <= 0)
            {
                Visible = false;
                return;
            }
            var row = dt.Rows[0];

            var key = row["CUSTOM_KEY"].ToString().Trim();
            txtReportName.Text = row["NAME"].ToString().Trim();
            txtTemplate.Text = row["TEMPLATE"].ToString().Trim();
            txtSortNo.Text = row["SORT_NO"].ToString().Trim();

            txtSql.Text = row["SQL"].ToString().Trim();
            txtProfile.Text = row["PROFILE"].ToString().Trim();
            txtFilter.Text = row["FILTER"].ToString().Trim();
            txtFormat.Text = row["FORMAT"].ToString().Trim();
            txtCustomValue1.Text = row["CUSTOM_VALUE1"].ToString().Trim();
            txtCustomValue2.Text = row["CUSTOM_VALUE2"].ToString().Trim();
            txtCustomValue3.Text = row["CUSTOM_VALUE3"].ToString().Trim();
            txtCustomValue4.Text = row["CUSTOM_VALUE4"].ToString().Trim();
            txtCustomValue5.Text = row["CUSTOM_VALUE5"].ToString().Trim();
            txtCustomValue6.Text = row["CUSTOM_VALUE6"].ToString().Trim();

            var value = row["VALUE"].ToString().Trim();
            var role = row["ROLE"].ToString().Trim();


            var flow = row["FLOW"].ToString().Trim();
            // A stored value missing from a list is appended as a plain item before it is
            // selected, because setting SelectedValue to a value not in the items throws. This
            // keeps records editable when their report, role or flow is no longer offered.
            if (ddlReport.Items.FindByValue(value) == null)
            {
                ddlReport.Items.Add(value);
            }
            ddlReport.SelectedValue = value;

            if (ddlRole.Items.FindByValue(role) == null)
            {
                ddlRole.Items.Add(role);
            }
            ddlRole.SelectedValue = role;

            if (ddlFlow.Items.FindByValue(flow) == null)
            {
                ddlFlow.Items.Add(flow);
            }
            ddlFlow.SelectedValue = flow;
            //Check value in Status column
            if (row["ACTIVE"].ToString().Trim().ToUpper().Equals("1") || row["ACTIVE"].ToString().Trim().ToUpper().Equals("TRUE"))
            {
                ddlStatus.SelectedValue = "1";
            }
            else
            {
                ddlStatus.SelectedValue = "0";
            }

            //Disable report and role selection for edit
            ddlReport.Enabled = false;
            ddlRole.Enabled = false;
        }

        private void InitControls()
        {
            // A present but blank id leaves hidId empty, so the page stays in add mode.
            if (RequestKeys.ContainsKey("id") && !string.IsNullOrEmpty(RequestKeys["id"].Trim()))
            {
                hidId.Value = RequestKeys["id"].Trim();
            }
            if (RequestKeys.ContainsKey("msg") && !string.IsNullOrEmpty(RequestKeys["msg"].Trim()))
            {
                MsgBox.Prompt (this, RequestKeys["msg"].Trim());
            }
        }

        private void FillDdlRole()
        {
            ddlRole.Items.Clear();

            Layer = "Core";
            var dic = (Dictionary<string, string>)(InvokePropertyValue(ModuleRoles, "Roles", null) ?? Lorrerex.Solution.Shared.Resource.Roles);
            foreach (var pair in dic)
            {
                ddlRole.Items.Add(new ListItem(pair.Value, pair.Key));
            }
        }

        private void FillDdlFlow()
        {
            ddlFlow.Items.Clear();

            // With no module the flow list stays empty; otherwise the controller's FillDdlFlowType
            // fills it through InvokeFillDropDown.
            if (!string.IsNullOrEmpty(Credential.Module))
            {
                InvokeFillDropDown(ddlFlow, "FillDdlFlowType");
            }
        }

        private void FillDdlReport()
        {
            ddlReport.Items.Clear();

            var module = SignInToken.Module;
            var m = new ModuleEntity { Value = module };
            // Reports are found by scanning the handler assembly, with ".Business" appended for
            // "Claim". A type is kept when its first attribute's type name contains the
            // ReportAttribute type name and its full name contains that assembly name plus
            // ".Reports".
            var assemblyName = m.HandlerName;
            if (module.Equals("Claim"))
            {
                assemblyName += ".Business";
            }
            var spaceReport = assemblyName + ".Reports";
            const string selectReportType = "Lorrerex.Solution.Shared.Reports.ReportAttribute";
            var assembly = Assembly.Load(assemblyName);
            if (assembly != null)
            {
                foreach (var type in assembly.GetExportedTypes())
                {
                    var attributes = type.GetCustomAttributes(false);
                    // Only the first attribute is checked, so a type whose ReportAttribute is not
                    // first is skipped. ToString on an attribute gives its type's full name, which
                    // is what the Contains test matches.
                    if (!attributes.Any()) continue;
                    var attribute = attributes[0].ToString();
                    var name = type.Name;
                    var space = type.FullName;
                    if (attribute.Contains(selectReportType) && space.Contains(spaceReport))
                    {
                        var reportAttribute = (ReportAttribute)attributes[0];
                        // Base reports use the ReportAttribute value as both item text and item
                        // value.
                        ddlReport.Items.Add(reportAttribute.Value);
                    }
                }
            }
            // When the module has a custom key, a second assembly named handler assembly + "." +
            // key is scanned the same way. Its items show type name + "." + key but store the bare
            // type name, for example text "Payslip.K1" and value "Payslip"; btnSave_Click splits
            // that text back into CustomKey.
            if (!string.IsNullOrEmpty(ModuleToken.CustomKey))
            {
                var key = ModuleToken.CustomKey;
                var cusAssemblyName = assemblyName + "." + key;
                var cusSpaceReport = cusAssemblyName + ".Reports";
                var cusAssembly = Assembly.Load(cusAssemblyName);
                if (cusAssembly != null)
                {
                    foreach (var type in cusAssembly.GetExportedTypes())
                    {
                        var attributes = type.GetCustomAttributes(false);
                        if (!attributes.Any()) continue;
                        var attribute = attributes[0].ToString();
                        var name = type.Name;
                        var space = type.FullName;
                        if (attribute.Contains(selectReportType) && space.Contains(cusSpaceReport))
                        {
                            ddlReport.Items.Add(new ListItem(name + "." + key, name));
                        }
                    }
                }
            }
        }

        private void SetDefaultReportTemplate()
        {
            // Fills only an empty template, so a typed template is never overwritten; the value
            // "Payslip" gives "Payslip.xls".
            if (!string.IsNullOrEmpty(ddlReport.SelectedValue.Trim()) && string.IsNullOrEmpty(txtTemplate.Text.Trim()))
            {
                txtTemplate.Text = ddlReport.SelectedValue.Trim() + ".xls";
            }
        }


        private void InvokeFillDropDown(DropDownList ddl, string method)
        {
            var o = InvokeWebMethod(new object[] { Credential, ddl }, ApprovalSetupControllerPartialName, method);
            // The filled list is kept only when the reflected call returns boolean true; a null or
            // false result clears it.
            if (o == null || !(bool)o)
            {
                ddl.Items.Clear();
            }
        }

        private object InvokeWebMethod(object[] objParam, string callFullName, string methodName)
        {
            // Calls methodName on the type named WebAssemblyName + callFullName in assembly
            // WebAssemblyName, passing objParam; here that is Credential and the list to fill.
            return ReflectionUtilSingleton.Instance.InvokeMethod(WebAssemblyName, WebAssemblyName + callFullName, methodName, objParam);
        }
        private object InvokePropertyValue(string callFullName, string propertyName, object[] obj)
        {
            // Reads AssemblyName, so Layer must already be set, as FillDdlRole does before calling
            // this.
            var e = ReflectionUtilSingleton.Instance.CreateInstance(AssemblyName, AssemblyName + callFullName, obj);
            return ReflectionUtilSingleton.Instance.GetPropertyValue(e, propertyName);
        }
        #endregion
    }
}
