/*
 * Base page for picking codes. The field list, the type list and the selected view all come from
 * methods called by reflection on the type "<AssemblyName>.CodeSelection.CodeSelection" in the
 * module's web assembly. AssemblyName is derived from the signed-in module, so every reflective
 * call depends on SignInToken. Changing either drop-down rebinds through BindData. GetSelectedData
 * passes the record Id, the selection type and the field's text to the "ReturnView" method.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Lorrerex.Misc.Utils;
using Lorrerex.Web.Controls;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Core.Entities;

using Lorrerex.Misc; 
using System.Linq;


namespace Lorrerex.Solution.Web.Base
{
    public partial class BaseCodeSelection : BasePage
    {
        #region CONTROLS

        protected HtmlContainerControl trField;
        protected DropDownList ddlField;
        protected HtmlContainerControl trType;
        protected DropDownList ddlType;
        protected Button btnSave;
        protected MultiSelectListBox mlb1;

        #endregion CONTROLS

        #region PUBLIC VARIABLES/PROPERTIES

        /// <summary>
        /// Appended to the assembly name to form the full type name. For example, a WebName of
        /// "Abc.Web" gives "Abc.Web.CodeSelection.CodeSelection".
        /// </summary>
        const string CodeSelectionPartialName = ".CodeSelection.CodeSelection";

        public int? Id
        {
            // A missing or blank "Id" yields 0, not null. A non-blank value goes through
            // ToIntNull.
            get { return !string.IsNullOrEmpty(Request.QueryString["Id"].ToTrim()) ? Request.QueryString["Id"].ToIntNull() : 0; }
        }

        public string Type
        {
            // Falls back to an empty string when no "Type" is given.
            get { return !string.IsNullOrEmpty(Request.QueryString["Type"]) ? Request.QueryString["Type"] : string.Empty; }
        }

        internal string AssemblyName
        {
            get
            {
                // Maps SignInToken.Module through ModuleEntity to get the web assembly name used
                // for every reflective call.
                var module = new ModuleEntity() { Value = SignInToken.Module };
                string assemblyName = module.WebName;
                return assemblyName;
            }
        }

        /// <summary>
        /// Fallback source for a drop-down's rows, keyed by a category name.
        /// </summary>
        public delegate DataTable GetDropDownData(CredentialToken credential, string Category);

        #endregion PUBLIC VARIABLES/PROPERTIES

        #region PROTECTED METHODS

        protected void ddlField_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.BindData();
        }

        protected void ddlType_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.BindData();
        }

        #endregion PROTECTED METHODS

        #region PRIVATE METHODS

        private void InitialDropDownList()
        {
            // Both calls pass no fallback, so only the reflected methods fill these lists.
            this.InvokeFillDropDown(this.ddlField, "FillDdlField", "DESC", "CODE", "Field", null);
            this.InvokeFillDropDown(this.ddlType, "FillDdlType", "DESC", "CODE", "Type", null);
        }

        private void InvokeFillDropDown(DropDownList ddl, string method, string dataTextField, string dataValueField, string category, GetDropDownData getDefaultData)
        {
            // The reflected method receives the credential and the list itself, fills it in place
            // and returns a bool. The fallback runs only when the result is null or false and a
            // delegate was supplied. It clears the list, then adds one item per row using the
            // trimmed text and value columns.
            var result = InvokeMethod(new object[] { Credential, ddl }, CodeSelectionPartialName, method);
            if ((result == null || (bool)result == false) && getDefaultData != null)
            {
                DataTable dt = new DataTable();
                dt = getDefaultData(Credential, category);
                ddl.Items.Clear();
                if (dt != null && dt.Rows.Count > 0)
                {
                    ddl.Items.AddRange(dt.AsEnumerable().Select(dr => new ListItem { Text = dr[dataTextField].ToString().Trim(), Value = dr[dataValueField].ToString().Trim() }).ToArray());
                }
            }
        }

        private object InvokeMethod(object[] objParam, string callFullName, string methodName)
        {
            // The same shared reflection helper is used for every call.
            DynamicUtil callUtil = ReflectionUtilSingleton.Instance;
            return callUtil.InvokeMethod(this.AssemblyName, this.AssemblyName + callFullName, methodName, objParam);
        }

        protected Tuple<List<string>, string> GetSelectedData()
        {
            // A "Type" in the query string overrides the drop-down. For example, "?Type=A" ignores
            // ddlType entirely.
            var selectionType = !(string.IsNullOrEmpty(this.Type)) ? this.Type : this.ddlType.SelectedValue.ToTrim();
            // The field's displayed text, not its value, is passed on as the column name.
            var columnName = !(string.IsNullOrEmpty(this.ddlField.Items[ddlField.SelectedIndex].Text)) ? ddlField.Items[ddlField.SelectedIndex].Text : string.Empty;
            var result = InvokeMethod(new object[] { this.Credential, this.Id, selectionType, columnName }, CodeSelectionPartialName, "ReturnView");
            return (Tuple<List<string>, string>)result;
        }

        #endregion PRIVATE METHODS
    }
}
