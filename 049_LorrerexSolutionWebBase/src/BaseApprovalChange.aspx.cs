/*
 * Lets a user replace one supervisor with another in the approval flows of the module held in the
 * credential. Page_Load hides the site map bar, blocks the page when no module is set, and on the
 * first load fills the role checkboxes and the flow, category and filter lists, mostly by
 * reflective calls into module-specific assemblies. The assembly name depends on the shared Layer
 * property, so each reflective caller sets Layer just before the call. btnChange_Click validates
 * input, checks both supervisor numbers, runs ApprovalManager.ChangeFlow, then optionally the
 * module's ChangeTranApprovers, and reports the outcome in dvError.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared.Handlers;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Web.Base
{
    public partial class BaseApprovalChange : Approval.ApprovalBasePage
    {
        /// <summary>
        /// Every reflective type creation, method call and property read on this page goes through
        /// this cast singleton.
        /// </summary>
        private DynamicUtil coreTable { get { return (DynamicUtil)ReflectionUtilSingleton.Instance; } }
        /// <summary>
        /// Type suffix appended to AssemblyName; module "Claim" gives
        /// ".Managers.Approval.ClaimRouteManager". The module is trimmed here but not in the other
        /// name builders.
        /// </summary>
        private string TransApprovalManager { get { return   ".Managers.Approval." + Credential.Module.Trim() + "RouteManager"; } }
        private const string ApprovalSetupControllerPartialName = ".Approval.ApprovalController";
        /// <summary>
        /// ePayroll and Claim read roles from ".Resource" under their layered assembly name, while
        /// other modules use ".Core.Resource" under their plain name.
        /// </summary>
        private string ModuleRoles { get { return (Credential.Module == "ePayroll" || Credential.Module == "Claim") ? ".Resource" : ".Core.Resource"; } }
        protected void Page_Load(object sender, EventArgs e)
        {
            // Both tokens get the same location so later work on this request is tagged
            // consistently.
            SignInToken.Location = "Change Flow";
            Credential.Location = "Change Flow";

           Control siteMapBar=FindSiteMapBar();
           if (siteMapBar != null)
               siteMapBar.Visible = false;

            // Without a module no assembly or type name can be built, so the main panel is hidden
            // and none of the controls are filled.
            if (string.IsNullOrEmpty(Credential.Module))
            {
                dvMain.Visible = false;
                MsgBox.Prompt(this, "Unauthorized access.", PromptTypes.E);
            }
            else
            {
                // Cleared on every request so a message from an earlier postback does not stay on
                // screen.
                dvError.InnerHtml = "";
                if (!IsPostBack)
                {
                    lblModule.Text = Credential.Module;
                    InitControls();
                    FillChkRole();
                    FillDdlFlow();
                    FillDdlCategory();
                    FillDdlFilter();
                    
                }
            }
   
        }


        /// <summary>
        /// Takes the first MapFieldGrouping entry of the module token, so at least one entry is
        /// expected. Its Key selects the code category, its Field is kept in hidFilter1 for
        /// ChangeFlow, and each code is listed as description plus code, for example "Finance
        /// [FIN]". The empty-valued "- ALL -" item is added first.
        /// </summary>
        private void FillDdlFilter()
        {
            ddlFilter1.Items.Clear();
            ddlFilter1.Items.Add(new ListItem("- ALL -", ""));

            ModuleHandler hdlr = new ModuleHandler(Credential, false);

            BaseToken t = (BaseToken)hdlr.InitializeToken(Credential);
            string category = t.MapFieldGrouping[0].Key;
            hidFilter1.Value = t.MapFieldGrouping[0].Field;
            lblFilter1.Text = t.MapFieldGrouping[0].Description;

            CodeHandler codeHdlr = new CodeHandler(Credential);
            CodeParam codeParam = new CodeParam();
            codeParam.Query.Category = category;
            codeParam.OrderBy = CodeParam.OrderBys.CATEGORY_ASC;
            codeParam.Query.IsActiveNull = true;

            DataTable dt = codeHdlr.Get(codeParam);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    string code = dr["CODE"].ToString().Trim();
                    string text = dr["DESC"].ToString().Trim() + " [" + code + "]";
                    ddlFilter1.Items.Add(new ListItem(text, code));
                }
            }
        }


        /// <summary>
        /// Sets Layer to "Core" so AssemblyName for ePayroll or Claim ends in ".Core". If the
        /// module returns no Roles, the shared Roles dictionary is used instead. The keys "emp",
        /// "ssup" and "sup" are left out of the list after trimming.
        /// </summary>
        private void FillChkRole()
        {
            chkRole.Items.Clear();
            Layer = "Core";
            Dictionary<string, string> roleDic = (Dictionary<string, string>)(InvokePropertyValue(ModuleRoles, "Roles", null) ?? Lorrerex.Solution.Shared.Resource.Roles);
 
            foreach (var role in roleDic)
            {
                if (role.Key.Trim() != "emp" && role.Key.Trim() != "ssup" && role.Key.Trim() != "sup")
                    chkRole.Items.Add(new ListItem(role.Value, role.Key));
            }
        }

        /// <summary>
        /// The module's web controller fills the list in place; a false or null result leaves it
        /// empty.
        /// </summary>
        private void FillDdlFlow()
        {
            ddlFlow.Items.Clear();
            if (!string.IsNullOrEmpty(Credential.Module))
                InvokeFillDropDown(ddlFlow, "FillDdlFlowType");

        }

        /// <summary>
        /// The category table is made visible only when the controller supplied items, and an item
        /// with a blank value is relabelled "- ALL -".
        /// </summary>
        private void FillDdlCategory()
        {
            ddlCategory.Items.Clear();
            if (!string.IsNullOrEmpty(Credential.Module))
                InvokeFillDropDown(ddlCategory, "FillDdlCategory");

            if (ddlCategory.Items.Count > 0)
            {
                tblCategory.Visible = true;

                for (int i = 0; i < ddlCategory.Items.Count; i++)
                {
                    if (string.IsNullOrEmpty(ddlCategory.Items[i].Value.Trim()))
                    {
                        ddlCategory.Items[i].Text = "- ALL -";
                    }
                }
            }
        }

        /// <summary>
        /// Empty when no module is set, which makes every web-controller type name a bare suffix.
        /// </summary>
        internal string WebAssemblyName
        {
            get
            {
                if (!String.IsNullOrEmpty(Credential.Module)) 
                {
                    var modEntity = new ModuleEntity { Value = Credential.Module };
                    string modBaseNameSpace = modEntity.WebBaseName;
                    return modBaseNameSpace;
                }
                return "";
            }
        }

        /// <summary>
        /// Only ePayroll and Claim append the current Layer; with Layer "Business" the name becomes
        /// the module FullName plus ".Business". Other modules ignore Layer.
        /// </summary>
        internal string AssemblyName
        {
            get
            {
                if (!String.IsNullOrEmpty(Credential.Module))
                {
                    var modEntity = new ModuleEntity { Value = Credential.Module };
                    string AssemblyName = modEntity.FullName;
                    if (Credential.Module == "ePayroll" || Credential.Module == "Claim") AssemblyName += "." + Layer;
                    return AssemblyName;
                }
                return "";
            }
        }



        /// <summary>
        /// Shared state read by AssemblyName; its value is whatever the most recent caller set.
        /// </summary>
        internal string Layer { get; set; }
        /// <summary>
        /// Builds the route manager with the credential and two nulls and reads TableName; any
        /// exception, including a failed creation, yields null.
        /// </summary>
        private object GetModuleApprovalTable()
        {
            object[] obj = new object[] { Credential, null, null };
            try
            {
                Layer = "Business";
                return InvokePropertyValue(TransApprovalManager, "TableName", obj);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Same pattern as GetModuleApprovalTable, reading StatusColumn instead.
        /// </summary>
        private object GetStatusColumn()
        {
            object[] obj = new object[] { Credential, null, null };
            try
            {
                Layer = "Business";
                return InvokePropertyValue(TransApprovalManager, "StatusColumn", obj);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The transaction-flow checkbox always starts unchecked and is hidden by CSS unless the
        /// route manager reports OnTranApprovalChange as true. The raw-change checkbox is shown
        /// only when ChangeAppr is "2".
        /// </summary>
        private void InitControls()
        {
            bool enable = OnTranApprovalChange();
            chkIncludeTransFlow.Checked = false;
            if (enable)
            {
                chkIncludeTransFlow.Style.Add("display", "");

            }
            else
            {
                chkIncludeTransFlow.Style.Add("display", "none");
            }


            if (SignInToken.ChangeAppr == "2")
            {
                chkRawChangeFlow.Visible = true;
            }
        }

        /// <summary>
        /// The controller method receives the credential and the list and fills the list directly;
        /// a null or false return clears any items it may have added.
        /// </summary>
        private void InvokeFillDropDown(DropDownList ddl, string method)
        {
            object result = InvokeWebMethod(new object[] { Credential, ddl }, ApprovalSetupControllerPartialName, method);

            if (result == null || (bool)result == false)
            {
                ddl.Items.Clear();
            }
        }

        /// <summary>
        /// Resolves the type by joining WebAssemblyName with the suffix, for example
        /// WebAssemblyName + ".Approval.ApprovalController", and calls the named method with the
        /// given arguments.
        /// </summary>
        private object InvokeWebMethod(object[] objParam, string callFullName, string methodName)
        {
            return coreTable.InvokeMethod(WebAssemblyName, WebAssemblyName + callFullName, methodName, objParam);
        }
        /// <summary>
        /// Creation uses AssemblyName, so Layer must be set first. Only exceptions from the method
        /// call become null; a failed creation propagates to the caller.
        /// </summary>
        private object InvokeMethod(object[] objParam, object[] constructorObjParam, string callFullName, string methodName)
        {
            object obj = coreTable.CreateInstance(AssemblyName, AssemblyName + callFullName, constructorObjParam);
            try
            {
                return coreTable.InvokeMethod(obj, methodName, objParam);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// No exception handling here; every caller wraps it in try/catch.
        /// </summary>
        private object InvokePropertyValue(string callFullName, string propertyName, object[] obj)
        {
            object o = coreTable.CreateInstance(AssemblyName, AssemblyName + callFullName, obj);
            return  coreTable.GetPropertyValue(o,propertyName);
        }

        /// <summary>
        /// Any exception, including a null or non-boolean property value, makes the feature count
        /// as off.
        /// </summary>
        private bool OnTranApprovalChange()
        {
            object[] obj = new object[] { Credential, null, null };
            try
            {
                Layer = "Business";
                return (bool)InvokePropertyValue(TransApprovalManager, "OnTranApprovalChange", obj);
            }
            catch
            {
                return false;
            }
        }

        #region btnChange_Click
        /// <summary>
        /// The error style is applied first so every early return below shows as an error; only
        /// full success switches it to the success style.
        /// </summary>
        protected void btnChange_Click(object sender, EventArgs e)
        {
            dvError.Attributes.Add("class", "err-message");

            // A flow is required unless the module token marks a default flow with "1".
            if (string.IsNullOrEmpty(ddlFlow.SelectedValue) && ModuleToken.DefaultFlow != "1")
            {
                dvError.InnerText = "Please select flow.";
                return;
            }
            if (string.IsNullOrEmpty(txtFromSup.Text.Trim()))
            {
                dvError.InnerText = "Please enter original supervisor number.";
                return;
            }

            if (string.IsNullOrEmpty(txtToSup.Text.Trim()))
            {
                dvError.InnerText = "Please enter supervisor number to replace.";
                return;
            }

            EmpHandler empHandler = new EmpHandler(Credential);
            EmpParam oriEmpParam = new EmpParam();
            oriEmpParam.Query.EmpNo = txtFromSup.Text.Trim();

            EmpParam newEmpParam = new EmpParam();
            newEmpParam.Query.EmpNo = txtToSup.Text.Trim();

            SetupHandler setupHandler = new SetupHandler(Credential);
            SetupParam oriSetupParam = new SetupParam();
            oriSetupParam.Query.EmpNo = txtFromSup.Text.Trim();
            SetupParam newSetupParam = new SetupParam();
            newSetupParam.Query.EmpNo = txtToSup.Text.Trim();

            // A supervisor number is accepted if it appears in either the setup records or the
            // employee records; a number found only in setup records still passes.
            DataTable dtOriSup = setupHandler.Get(oriSetupParam);
            DataTable dtNewSup = setupHandler.Get(newSetupParam);

            DataTable dtOriEmp = empHandler.Get(oriEmpParam);
            DataTable dtNewEmp = empHandler.Get(newEmpParam);

            if ((dtOriEmp == null || dtOriEmp.Rows.Count <= 0) && (dtOriSup == null || dtOriSup.Rows.Count <= 0))
            {
                dvError.InnerText = "Original supervisor number is invalid.";
                return;
            }

            if ((dtNewEmp == null || dtNewEmp.Rows.Count <= 0) && (dtNewSup == null || dtNewSup.Rows.Count <= 0))
            {
                dvError.InnerText = "Supervisor number to replace is invalid.";
                return;
            }

            // Values of the ticked roles; the list is empty when none is ticked.
            List<string> roles = new List<string>();

            for (int i = 0; i < chkRole.Items.Count; i++)
            {
                if (chkRole.Items[i].Selected)
                {
                    roles.Add(chkRole.Items[i].Value.Trim());
                }
            }

            #region Change Main Flow

            // Auditing is switched off and the location set before the manager is built from the
            // credential.
            Credential.AuditOff = true;
            Credential.Location = "ApprovalChange";
            ApprovalManager manager = new ApprovalManager(Credential, SignInToken);
            // Raw-flow changing is honoured only when ChangeAppr is "2"; otherwise it stays false
            // whatever the checkbox holds.
            bool changeRawFlow = false;
            if (SignInToken.ChangeAppr == "2")
            {
                changeRawFlow = chkRawChangeFlow.Checked;
            }

            /*By Default Need to copy whole flow who have not been allocated for the following reasons:
             * 1. To resolve if employee request backup to hr alrdy , the only way to edit the supervisor level no. as structure flow
             * 2. If hr already approve, someone will be replaced will failed on hr change flow function which flow already been approved by hr.
             * */
            bool result = manager.ChangeFlow(txtFromSup.Text.Trim(), txtToSup.Text.Trim(), Credential.Module, ddlFlow.SelectedValue.Trim(),
                ddlCategory.SelectedValue.Trim(), ddlFilter1.SelectedValue.Trim(), hidFilter1.Value, roles, changeRawFlow, SignInToken.CopyFlow == "2", txtEmps.Text.Trim(),
                ModuleToken.DefaultFlow == "1");

            // A failed main change shows the manager's message as HTML and skips the
            // transaction-flow step.
            bool hasError = false;
            if (!result)
            {
                dvError.InnerHtml = manager.ErrMsg;
                hasError = true;
            }

            #endregion

            #region New Transaction Flow
            // Argument order must match the route manager's ChangeTranApprovers parameters; unlike
            // ChangeFlow, the filter field comes before the filter value here. The constructor
            // receives the credential, the module token from GetToken and a null.
            if (!hasError && chkIncludeTransFlow.Checked)
            {
                object[] tflowParam = new object[] { txtFromSup.Text.Trim(), txtToSup.Text.Trim(), ddlFlow.SelectedValue.Trim(), ddlCategory.SelectedValue.Trim(), roles, changeRawFlow, hidFilter1.Value, ddlFilter1.SelectedValue.Trim(), txtEmps.Text.Trim() };
                object[] tflowConstructorParam = new object[] { Credential, GetToken(), null };
                // Layer is set so that, for ePayroll or Claim, the route manager is looked up in
                // the ".Business" assembly.
                Layer = "Business";
                object objTflow = InvokeMethod(tflowParam, tflowConstructorParam, TransApprovalManager, "ChangeTranApprovers");

                // A null result means the transaction manager call could not be made. That is
                // treated as a failure, the same as a false result.
                hasError = objTflow == null || !(bool)objTflow;
                if (hasError)
                {
                    dvError.InnerHtml = "Failed To Change Transaction Flow.";
                }
            }
            #endregion

            // The success message replaces any text only when both the main change and the
            // optional transaction change succeeded.
            if (!hasError)
            {
                dvError.Attributes.Add("class", "success-msg");
                dvError.InnerHtml = "Record has been updated.";
            }

        }
        #endregion


        /// <summary>
        /// Type.GetType alone searches only the calling assembly and the core library, so every
        /// loaded assembly is scanned next; null when no match is found.
        /// </summary>
        public static Type GetType(string typeName)
        {
            var type = Type.GetType(typeName);
            if (type != null) return type;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(typeName);
                if (type != null)
                    return type;
            }
            return null;
        }

        /// <summary>
        /// Creates the module's BaseHandler with the credential and reads its token property.
        /// </summary>
        public object GetToken()
        {
            var strMod = SignInToken.Module;
            
            // ePayroll and Claim place their handlers under a Business namespace. For "Claim" this
            // looks up "Lorrerex.Solution.Claim.Business.Handlers.BaseHandler".
            if(SignInToken.Module=="ePayroll" || SignInToken.Module == "Claim") strMod+=".Business" ;   
            Type dataTypeBase =
                GetType(string.Format("Lorrerex.Solution.{0}.Handlers.BaseHandler", strMod));
            
            object objBaseHandlerBase = Activator.CreateInstance(dataTypeBase, new object[] { Credential });

            // The property name uses the unmodified module, so ePayroll reads "ePayrollToken" even
            // though its handler type name includes ".Business".
            var propInfo = objBaseHandlerBase.GetType().GetProperty(SignInToken.Module + "Token");
            
            object objToken = propInfo.GetValue(objBaseHandlerBase, null);
            return objToken;
        }
    }
}
