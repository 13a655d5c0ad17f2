/*
 * Lets a user copy an approval flow from one module, flow, category and range to another. On first
 * load the module lists are filled before the flow, category, range and filter lists, because each
 * of those reads the selected module. It fills them by calling, through reflection, a method on a
 * controller type named from that module's WebBaseName. Changing a module refills only that side's
 * lists. The copy button checks the selections, builds an ApprovalCopyItem and passes it to
 * ApprovalGroupManager when the request key "group" is "1", and to ApprovalManager otherwise. The
 * manager's error message or a success message then appears in dvError.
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
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Base.Approval;

namespace Lorrerex.Solution.Web.Base
{

    public class BaseApprovalCopy : ApprovalBasePage
    {
        protected Label lblFrom;
        protected Label lblTo;
        protected Label lblFromModule;
        protected DropDownList ddlFromModule;
        protected Label lblFromFlow;
        protected DropDownList ddlFromFlow;
        protected HtmlContainerControl trFromCategory;
        protected Label lblFromCategory;
        protected DropDownList ddlFromCategory;

        protected Label lblFromFilter;
        protected HiddenField hidFromFilter;
        protected DropDownList ddlFromFilter;

        protected Label lblToModule;
        protected DropDownList ddlToModule;
        protected Label lblToFlow;
        protected DropDownList ddlToFlow;
        protected HtmlContainerControl trToCategory;
        protected Label lblToCategory;
        protected DropDownList ddlToCategory;
        protected CheckBox chkCopyStandIn;
        protected CheckBox chkOverrideFlow;
        protected Button btnCopy;
        protected HtmlGenericControl dvError;

        protected HtmlContainerControl trFromFlow;
        protected HtmlContainerControl trToFlow;

        protected HtmlContainerControl trFromRange;
        protected HtmlContainerControl trToRange;
        protected DropDownList ddlFromRange;
        protected DropDownList ddlToRange;

        /// <summary>
        /// Appended to a module's assembly name to form the controller's full type name: assembly
        /// "M" gives type "M.Approval.ApprovalController".
        /// </summary>
        private const string ApprovalSetupControllerPartialName = ".Approval.ApprovalController";

        #region Properties

        /// <summary>
        /// Maps the selected from-module to the WebBaseName of a ModuleEntity built from it, and
        /// returns an empty string when no module is selected.
        /// </summary>
        internal string FromAssemblyName
        {
            get
            {
                if (!string.IsNullOrEmpty(ddlFromModule.SelectedValue))
                {
                    ModuleEntity moduleEntity = new ModuleEntity { Value = ddlFromModule.SelectedValue };
                    string assemblyName = moduleEntity.WebBaseName;

                    return assemblyName;
                }

                return "";
            }
        }

        internal string ToAssemblyName
        {
            get
            {
                if (!string.IsNullOrEmpty(ddlToModule.SelectedValue))
                {
                    ModuleEntity moduleEntity = new ModuleEntity { Value = ddlToModule.SelectedValue };
                    string assemblyName = moduleEntity.WebBaseName;

                    return assemblyName;
                }

                return "";
            }
        }

        /// <summary>
        /// Group mode applies only when the "group" request key is exactly "1"; any other value
        /// means single-flow mode.
        /// </summary>
        public bool IsApprovalGroup
        {
            get { return RequestKeys["group"] == "1"; }
        }

        #endregion

        #region Page Events

        protected void Page_Load(object sender, EventArgs e)
        {
            // Cleared on every request so a message only shows for the action that produced it.
            dvError.InnerHtml = "";

            SignInToken.Location = IsApprovalGroup ? "Copy Group Flow" : "Copy Flow";

            Control siteMapBar = FindSiteMapBar();
            if (siteMapBar != null)
            {
                siteMapBar.Visible = false;
            }

            // Runs on first load only; later refills come from the module change events. On first
            // fill the module lists select their first item, and that item decides what the
            // dependent lists load.
            if (!IsPostBack)
            {
                FillDdlModule();
                FillDdlFromFlow();
                FillDdlToFlow();
                FillDdlFromCategory();
                FillDdlToCategory();
                FillDdlFromRange();
                FillDdlToRange();
                FillDdlFilter();
            }
        }

        /// <summary>
        /// The list starts with "- ALL -" (empty value), followed by the active codes of the
        /// category named by the first MapFieldGrouping entry of a token from ModuleHandler. That
        /// entry's Field goes into hidFromFilter, so the copy carries both the field and the chosen
        /// value. The code expects at least one grouping entry.
        /// </summary>
        private void FillDdlFilter()
        {
            ddlFromFilter.Items.Clear();
            ddlFromFilter.Items.Add(new ListItem("- ALL -", ""));

            ModuleHandler handler = new ModuleHandler(Credential, false);
            object token = handler.InitializeToken(Credential);
            string category = ((BaseToken)token).MapFieldGrouping[0].Key;
            hidFromFilter.Value = ((BaseToken)token).MapFieldGrouping[0].Field;

            lblFromFilter.Text = ((BaseToken)token).MapFieldGrouping[0].Description;

            CodeHandler codeHandler = new CodeHandler(Credential);
            CodeParam codeParam = new CodeParam();
            
            codeParam.Query.Category = category;
            codeParam.Query.IsActive = true;

            var codeTable = codeHandler.Get(codeParam);

            if (codeTable != null && codeTable.Rows.Count > 0)
            {
                foreach (System.Data.DataRow row in codeTable.Rows)
                {
                    string code = row["CODE"].ToString().Trim();
                    // Display text shows the description with the code in brackets, e.g. CODE "A1"
                    // with DESC "North" becomes "North [A1]" with value "A1".
                    string desc= row["DESC"].ToString().Trim() + " [" + code + "]";

                    ddlFromFilter.Items.Add(new ListItem(desc, code));
                }
            }
        }

        /// <summary>
        /// Only module parameter rows whose VALUE1 is "T" and whose code is not in the
        /// DisableModule setting are offered. When the credential carries a module, the To list
        /// holds only that module. Otherwise it mirrors the From list without Employee.
        /// </summary>
        private void FillDdlModule()
        {
            ddlFromModule.Items.Clear();
            ddlToModule.Items.Clear();

            // Entries are compared as written, without trimming, against the trimmed CODE, so they
            // must match exactly.
            List<string> disableModules = ConfigUtil.Key("DisableModule").Split(',').ToList();

            ParamParam paramParam = new ParamParam { Query = { Module = "Module" } };
            ParamHandler paramHandler = new ParamHandler(Credential);
            System.Data.DataTable paramTable = paramHandler.Get(paramParam);

            if (!string.IsNullOrEmpty(Credential.Module))
            {
                ddlToModule.Items.Add(new ListItem(Credential.Module, Credential.Module));
            }

            if (paramTable != null && paramTable.Rows.Count > 0)
            {
                foreach (System.Data.DataRow row in paramTable.Rows)
                {
                    var code = row["CODE"].ToTrim(); // toTrim() trim the string value;
                    var value1 = row["VALUE1"].ToTrim();

                    if (disableModules.Contains(code))
                        continue;

                    if (value1.Equals("T"))
                    {
                        ddlFromModule.Items.Add(new ListItem(code, code));

                        // If module is not set, system will allow user to select the module
                        if (string.IsNullOrEmpty(Credential.Module))
                        {
                            ddlToModule.Items.Add(new ListItem(code, code));
                        }
                    }
                }
            }

            // Group not need to copy employee
            if (!IsApprovalGroup) ddlFromModule.Items.Add(new ListItem("Employee", "EMPLOYEE"));
        }

        private void FillDdlFromFlow()
        {
            ddlFromFlow.Items.Clear();

            chkCopyStandIn.Checked = false;
            chkCopyStandIn.Enabled = false;

            if (!string.IsNullOrEmpty(ddlFromModule.SelectedValue) && !ddlFromModule.SelectedValue.Equals("EMPLOYEE"))
            {
                InvokeFillFromDropDown(ddlFromFlow, "FillDdlFlowType");

                chkCopyStandIn.Enabled = true;
            }
            else if (ddlFromModule.SelectedValue.Equals("EMPLOYEE"))
            {
                ddlFromFlow.Items.Add(new ListItem("Employee", "EMPLOYEE"));
                chkCopyStandIn.Enabled = true;
            }

            // The row is hidden whenever the list ends up empty, and the copy checks later rely on
            // that visibility.
            if (ddlFromFlow.Items.Count > 0) trFromFlow.Visible = true; else trFromFlow.Visible = false;
        }

        private void FillDdlToFlow()
        {
            ddlToFlow.Items.Clear();

            if (!string.IsNullOrEmpty(ddlToModule.SelectedValue))
            {
                InvokeFillToDropDown(ddlToFlow, "FillDdlFlowType");
            }

            if (ddlToFlow.Items.Count > 0) trToFlow.Visible = true; else trToFlow.Visible = false;
        }

        /// <summary>
        /// This tests the credential's module rather than the from-module selection, and EMPLOYEE
        /// never gets categories.
        /// </summary>
        private void FillDdlFromCategory()
        {
            ddlFromCategory.Items.Clear();

            if (!string.IsNullOrEmpty(Credential.Module) && !ddlFromModule.SelectedValue.Equals("EMPLOYEE"))
            {
                InvokeFillFromDropDown(ddlFromCategory, "FillDdlCategory");
            }

            if (ddlFromCategory.Items.Count > 0) trFromCategory.Visible = true; else trFromCategory.Visible = false;
        }

        private void FillDdlToCategory()
        {
            ddlToCategory.Items.Clear();

            if (!string.IsNullOrEmpty(Credential.Module))
            {
                InvokeFillToDropDown(ddlToCategory, "FillDdlCategory");
            }

            if (ddlToCategory.Items.Count > 0) trToCategory.Visible = true; else trToCategory.Visible = false;
        }

        private void FillDdlFromRange()
        {
            ddlFromRange.Items.Clear();

            if (!string.IsNullOrEmpty(Credential.Module))
            {
                InvokeFillFromDropDown(ddlFromRange, "FillDdlFromRange");
            }

            if (ddlFromRange.Items.Count > 0) trFromRange.Visible = true; else trFromRange.Visible = false;
        }

        private void FillDdlToRange()
        {
            ddlToRange.Items.Clear();

            if (!string.IsNullOrEmpty(Credential.Module))
            {
                InvokeFillToDropDown(ddlToRange, "FillDdlToRange");
            }

            if (ddlToRange.Items.Count > 0) trToRange.Visible = true; else trToRange.Visible = false;
        }

        /// <summary>
        /// The controller method receives the credential and the list to fill, and is expected to
        /// return a bool. A null or false result empties the list so its row hides. Any exception,
        /// including a non-bool result failing the cast, is swallowed, and the list keeps whatever
        /// items it holds at that point.
        /// </summary>
        private void InvokeFillFromDropDown(DropDownList ddl, string method)
        {
            try
            {
                object result = InvokeFromMethod(new object[] { Credential, ddl }, ApprovalSetupControllerPartialName, method);

                if (result == null || !(bool)result)
                    ddl.Items.Clear();
            }
            catch { }
        }

        private void InvokeFillToDropDown(DropDownList ddl, string method)
        {
            try
            {
                object result = InvokeToMethod(new object[] { Credential, ddl }, ApprovalSetupControllerPartialName, method);

                if (result == null || !(bool)result)
                    ddl.Items.Clear();
            }
            catch { }
        }

        /// <summary>
        /// Passes the assembly name, the full type name (assembly name plus suffix) and the method
        /// name to ReflectionUtilSingleton.
        /// </summary>
        private object InvokeFromMethod(object[] objParam, string callFullName, string methodName)
        {
            return ReflectionUtilSingleton.Instance.InvokeMethod(FromAssemblyName, FromAssemblyName + callFullName, methodName, objParam);
        }

        private object InvokeToMethod(object[] objParam, string callFullName, string methodName)
        {
            return ReflectionUtilSingleton.Instance.InvokeMethod(ToAssemblyName, ToAssemblyName + callFullName, methodName, objParam);
        }

        #endregion

        #region Button Click

        /// <summary>
        /// Checks run in order, and the first failure writes its message and returns. The class is
        /// set to err-message up front and switched to success-msg only in the final branch.
        /// </summary>
        protected void btnCopy_Click(object sender, EventArgs e)
        {
            dvError.Attributes.Add("class", "err-message");

            if (string.IsNullOrEmpty(ddlFromModule.SelectedValue))
            {
                dvError.InnerHtml = "Please select from module.";
                return;
            }

            if (string.IsNullOrEmpty(ddlToModule.SelectedValue))
            {
                dvError.InnerHtml = "Please select to module.";
                return;
            }

            if (string.IsNullOrEmpty(ddlFromFlow.SelectedValue))
            {
                // For the Training module an empty flow is allowed, so the copy can go ahead
                // without a flow.
                if (ddlFromModule.SelectedValue.Equals("Training"))
                {
                    // workaround to allow skip the error msg
                }
                else
                {
                    dvError.InnerHtml = "Please select from flow.";
                    return;
                }
            }

            if (string.IsNullOrEmpty(ddlToFlow.SelectedValue))
            {
                if (ddlToModule.SelectedValue.Equals("Training"))
                {
                    // workaround to allow skip the error msg
                }
                else
                {
                    dvError.InnerHtml = "Please select to flow.";
                    return;
                }

            }

            // With the same module and flow on both sides, the copy must differ in whatever lists
            // are visible. Example: both category and range visible, categories "A"/"A" and equal
            // ranges are rejected, but categories "A"/"B" pass. When no category or range pair is
            // visible, the same module and flow is rejected outright.
            if (ddlFromModule.SelectedValue.Trim().Equals(ddlToModule.SelectedValue.Trim()) &&
                ddlFromFlow.SelectedValue.Trim().Equals(ddlToFlow.SelectedValue.Trim()))
            {
                if (ddlFromCategory.Visible && ddlToCategory.Visible && ddlFromRange.Visible && ddlToRange.Visible)
                {
                    if (ddlFromCategory.SelectedValue.Trim().Equals(ddlToCategory.SelectedValue.Trim()) &&
                        ddlFromRange.SelectedValue.Trim().Equals(ddlToRange.SelectedValue.Trim()))
                    {
                        dvError.InnerHtml = "Please choose different category or range.";
                        return;
                    }
                }
                else if (ddlFromCategory.Visible && ddlToCategory.Visible)
                {
                    if (ddlFromCategory.SelectedValue.Trim().Equals(ddlToCategory.SelectedValue.Trim()))
                    {
                        dvError.InnerHtml = "Please choose the different category.";
                        return;
                    }
                }
                else if (ddlFromRange.Visible && ddlToRange.Visible)
                {
                    if (ddlFromRange.SelectedValue.Trim().Equals(ddlToRange.SelectedValue.Trim()))
                    {
                        dvError.InnerHtml = "Please choose the different range.";
                        return;
                    }
                }
                else
                {
                    dvError.InnerHtml = "Please choose the different flow type.";
                    return;
                }
            }

            if (ddlFromRange.Visible)
            {
                if (string.IsNullOrEmpty(ddlFromRange.SelectedValue))
                {
                    dvError.InnerHtml = "Please select from Range.";
                    return;
                }

                // A range value must be "low-high" with both parts non-empty. "0-1000" passes,
                // while "1000-" splits into "1000" and "" and is rejected.
                bool chk2 = ddlFromRange.SelectedValue.Split('-').Any<string>(x => x == "");
                if (chk2)
                {
                    dvError.InnerHtml = "Missing value in Range. Please check the Code Setup";
                    return;
                }
            }

            if (ddlToRange.Visible)
            {
                if (string.IsNullOrEmpty(ddlToRange.SelectedValue))
                {
                    dvError.InnerHtml = "Please select to Range.";
                    return;
                }

                bool chk2 = ddlToRange.SelectedValue.Split('-').Any<string>(x => x == "");
                if (chk2)
                {
                    dvError.InnerHtml = "Missing value in Range. Please check the Code Setup";
                    return;
                }
            }

            // The credential is marked before it reaches the manager below.
            Credential.AuditOff = true;
            Credential.Location = "ApprovalCopy";
            
            string errMsg = string.Empty;
            bool isExe = false;

            ApprovalCopyItem approvalCopyItem = new ApprovalCopyItem
            {
                FromModule = ddlFromModule.SelectedValue.Trim(),
                ToModule = ddlToModule.SelectedValue.Trim(),
                FromFlow = ddlFromFlow.SelectedValue.Trim(),
                ToFlow = ddlToFlow.SelectedValue.Trim(),
                FromCategory = ddlFromCategory.SelectedValue.Trim(),
                ToCategory = ddlToCategory.SelectedValue.Trim(),
                IncludeStandIn = chkCopyStandIn.Checked,
                OverrideFlow=chkOverrideFlow.Checked,

                FilterVal = ddlFromFilter.SelectedValue,
                FilterField = hidFromFilter.Value,
                IgnoreQueryFilter = SignInToken.CopyFlow == "2"

            };

            if (ddlFromRange.Visible)
            {
                string[] array=ddlFromRange.SelectedValue.Split('-');

                var valFrom=array[0].ToDoubleNull();
                var valTo = array[1].ToDoubleNull();

                approvalCopyItem.FromRange1 = valFrom;
                 approvalCopyItem.ToRange1 = valTo;
            }

            if (ddlToRange.Visible)
            {
                string[] array=ddlToRange.SelectedValue.Split('-');

                var valFrom=array[0].ToDoubleNull();
                var valTo = array[1].ToDoubleNull();

                approvalCopyItem.FromRange2 = valFrom;
                approvalCopyItem.ToRange2 = valTo;
            }

            // Group mode needs the module-specific token from GetToken and its ApprovalGroup.
            // Single-flow mode uses the sign-in token directly.
            if (IsApprovalGroup)
            {
                object baseToken = GetToken();
                ApprovalGroupManager manager = new ApprovalGroupManager(Credential, (BaseToken)baseToken, ((BaseToken)baseToken).ApprovalGroup);
                isExe = manager.CopyFlow(approvalCopyItem);
                errMsg = manager.ErrMsg;
            }
            else
            {
                ApprovalManager manager = new ApprovalManager(Credential, SignInToken);
                isExe = manager.CopyFlow(approvalCopyItem);
                errMsg = manager.ErrMsg;
            }

            // An error is shown only when the copy returns false and the manager supplied a
            // message. In every other case the success class and text replace it.
            if (!isExe && !string.IsNullOrEmpty(errMsg))
            {
                dvError.InnerHtml = errMsg;
            }
            else
            {
                dvError.Attributes.Add("class", "success-msg");
                dvError.InnerHtml = "Successfully copied.";
            }
        }

        #endregion

        #region Drop Down Events

        /// <summary>
        /// Refills only the from side's flow, category and range. The filter list and the to side
        /// keep their values.
        /// </summary>
        protected void ddlFromModule_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillDdlFromFlow();
            FillDdlFromCategory();
            FillDdlFromRange();
        }

        protected void ddlToModule_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillDdlToFlow();
            FillDdlToCategory();
            FillDdlToRange();
        }

        #endregion

        #region Token

        /// <summary>
        /// First tries Type.GetType, then asks each assembly already loaded in the current
        /// AppDomain and returns the first match. Assemblies not yet loaded are not searched, and
        /// null is returned when nothing matches.
        /// </summary>
        public static Type GetType(string typeName)
        {
            Type type = Type.GetType(typeName);
            if (type != null) return type;

            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(typeName);
                if (type != null) return type;
            }

            return null;
        }

        public object GetToken()
        {
            // For ePayroll and Claim the handler namespace gains ".Business". For example, "Claim"
            // looks up "Lorrerex.Solution.Claim.Business.Handlers.BaseHandler", while the property
            // read is still "ClaimToken", built from the unmodified module name.
            string moduleName = SignInToken.Module;
            if (SignInToken.Module == "ePayroll" || SignInToken.Module == "Claim") moduleName += ".Business";

            Type handlerType = GetType(string.Format("Lorrerex.Solution.{0}.Handlers.BaseHandler", moduleName));

            // The handler type must have a constructor taking the credential as its only argument.
            object handler = Activator.CreateInstance(handlerType, new object[] { Credential });
            PropertyInfo tokenProperty = handler.GetType().GetProperty(SignInToken.Module + "Token");

            return tokenProperty.GetValue(handler, null);
        }

        #endregion
    }
}
