/*
 * Lists employees for a mobile picker and hands the chosen one or several back to the parent frame
 * by client script. The search is built from the sign-in credential and from query-string keys.
 * Page_Load runs InitControls on every request and BindData only on first load, then registers
 * script. InitControls and GetData first call a module-specific class through reflection; the
 * assembly comes from the credential's module. GetData falls back to EmpSearchManager if that call
 * throws. Row binding writes onclick handlers for single or multiple selection, and multiselect
 * mode pulls the parent's current selection into hidden fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Core;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Web.Base;
using Lorrerex.Solution.Web.Base.Approval;
using Lorrerex.Solution.Web.Mobile;

namespace Lorrerex.Solution.Web.Tools.m
{
    public class EmployeeDetailSearch : MobileBasePage
    {
        /// <summary>
        /// Separator for multiselect codes; BindData splits hidMultiCodes on the same character as
        /// a literal.
        /// </summary>
        public static string SplitKey = ";";
        /// <summary>
        /// Added after DefaultRowCss on rows whose employee number is already among the selected
        /// codes.
        /// </summary>
        public static string SelectedRowCss = "list-group-item-success";
        public static string DefaultRowCss = "list-group-item";
        /// <summary>
        /// Appended to AssemblyName to form the full type name that InvokeMethod passes to the
        /// reflection call.
        /// </summary>
        private const string EmployeeDetailSearchPartialName = ".EmployeeDetailSearch.EmployeeDetailSearch";

        protected HiddenField hidValCtrlName;
        protected HiddenField hidTxtCtrlName;
        protected HiddenField hidCallCodeControl;
        protected HiddenField hidMultiCodes;
        protected HiddenField hidMultiDescs;
        protected TextBox txtSearch;
        protected HtmlGenericControl divCrossDb;
        protected CheckBox chkCrossDB;
        protected LinkButton btnSelect;
        protected HtmlGenericControl dvContent;
        protected ListView lvEmployee;

        /// <summary>
        /// Defaults once to the credential role in lower case. A non-empty trimmed "role" request
        /// key replaces the stored value on every read, so the query string wins even over a value
        /// set in code.
        /// </summary>
        public string Role
        {
            get
            {
                if (ViewState["Role"] == null) ViewState["Role"] = Credential.Role.ToLower();
                if (!string.IsNullOrEmpty(RequestKeys["role"].Trim())) ViewState["Role"] = RequestKeys["role"].Trim();
                return ViewState["Role"].ToString();
            }
            set { ViewState["Role"] = value; }
        }

        /// <summary>
        /// Same pattern as Role. The default is the lowercased credential module, but a value from
        /// the "ApprovalFlow" key keeps its case.
        /// </summary>
        public string ApprovalFlow
        {
            get
            {
                if (ViewState["ApprovalFlow"] == null) ViewState["ApprovalFlow"] = Credential.Module.ToLower();
                if (!string.IsNullOrEmpty(RequestKeys["ApprovalFlow"].Trim()))
                    ViewState["ApprovalFlow"] = RequestKeys["ApprovalFlow"].Trim();
                return ViewState["ApprovalFlow"].ToString();
            }
            set { ViewState["ApprovalFlow"] = value; }
        }
        /// <summary>
        /// Recomputed on every read from the credential module's WebName. It serves both as the
        /// assembly name and as the namespace prefix of the reflected type.
        /// </summary>
        internal string AssemblyName
        {
            get
            {
                ModuleEntity m = new ModuleEntity() { Value = Credential.Module };
                string t = m.WebName;
                return t;
            }
        }
        /// <summary>
        /// Defaults to the credential module without lowercasing; a non-empty "m" request key
        /// overrides it on each read.
        /// </summary>
        public string CurrentModule
        {
            get
            {
                if (ViewState["SearchModule"] == null) ViewState["SearchModule"] = Credential.Module;
                if (!string.IsNullOrEmpty(RequestKeys["m"].Trim()))
                {
                    ViewState["SearchModule"] = RequestKeys["m"].Trim();
                }

                return ViewState["SearchModule"].ToString();
            }
            set { ViewState["SearchModule"] = value; }
        }
        /// <summary>
        /// The raw "mode" value is stored untrimmed, and ToTrim trims it only when it is returned.
        /// </summary>
        public string ShowMode
        {
            get
            {
                if (ViewState["ShowMode"] == null) ViewState["ShowMode"] = "";
                if (!string.IsNullOrEmpty(RequestKeys["mode"].Trim())) ViewState["ShowMode"] = RequestKeys["mode"];
                return ViewState["ShowMode"].ToTrim();
            }
            set { ViewState["ShowMode"] = value; }
        }
        /// <summary>
        /// True only when "onsubmit" trims and upper-cases to "TRUE". For example, "true" or " True
        /// " gives true, while "yes" or an empty value gives false.
        /// </summary>
        public bool SubmitTogether
        {
            get
            {
                bool blnOnSubmit = false;
                if (!string.IsNullOrEmpty(RequestKeys["onsubmit"].Trim()))
                {
                    blnOnSubmit = RequestKeys["onsubmit"].Trim().ToUpper().Equals("TRUE");
                }
                return blnOnSubmit;

            }
        }

        /// <summary>
        /// These three are plain properties, not view state, so InitControls must fill them again
        /// on every request, postbacks included.
        /// </summary>
        public string CallControlName { get; set; }
        public string CloseDialog { get; set; }
        public bool Multiselect { get; set; }

        public IEnumerable<TemplateControlItem> Templates { get; set; }

        /// <summary>
        /// Shows or hides the cross-database option. GetEmpSearchItem reads chkCrossDB.Visible as
        /// the search's CrossDb flag.
        /// </summary>
        public bool CrossDb
        {
            get { return divCrossDb.Visible; }
            set
            {
                divCrossDb.Visible = value;
                chkCrossDB.Visible = value;
            }
        }

        /// <summary>
        /// Under a Flatty master, hides its header and footer navigation. FindControl results are
        /// used without a null check, so that master must contain both controls.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Flatty ms = Page.Master as Flatty;
            if (ms != null)
            {
                ms.IsDashboard = true;
                System.Web.UI.Control objNavHeader = ms.FindControl("navHeader");
                objNavHeader.Visible = false;

                System.Web.UI.Control objFooterNav = ms.FindControl("footerNav");
                objFooterNav.Visible = false;
            }
        }

        /// <summary>
        /// InitControls runs before binding because GetData and row binding depend on the values it
        /// sets. On postback the list is not rebound.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();
            if (!Page.IsPostBack)
            {
                BindData();
            }
            RegisterJsScritpt();
        }
        /// <summary>
        /// Fills lblVal1..lblValN from the template columns by position. i still advances when a
        /// column is missing from the row, so label numbers stay aligned with template order. For
        /// example, with templates [A, B] and no B column, lblVal1 gets A and lblVal2 is left
        /// unchanged.
        /// </summary>
        protected void lvEmployee_ItemDataBound(object sender, ListViewItemEventArgs e)
        {
            if (e.Item.ItemType == ListViewItemType.DataItem)
            {
                System.Web.UI.Control divEmp = e.Item.FindControl("dvEmp");
                HyperLink hlEmp = (HyperLink)e.Item.FindControl("hlEmp");
                Label lblEmpNo = (Label)e.Item.FindControl("lblEmpNo");
                Label lblEmpName = (Label)e.Item.FindControl("lblEmpName");
                CheckBox chkChk = (CheckBox)e.Item.FindControl("chkChk");

                DataRowView rowVal = (DataRowView)e.Item.DataItem;
                if (Templates != null && Templates.Count() > 0)
                {
                    int i = 1;
                    foreach (var objTemplate in Templates)
                    {
                        string strCol = objTemplate.ColName;
                        if (rowVal.Row.Table.Columns.Contains(strCol))
                        {
                            System.Web.UI.Control objLable = e.Item.FindControl("lblVal" + i);
                            if (objLable != null)
                            {
                                ((Label)objLable).Text = rowVal[strCol].ToTrim();
                            }
                        }
                        i++;
                    }
                }

                // Without the number and name labels, no click handlers are attached to the row.
                if (lblEmpNo == null || lblEmpName == null)
                {
                    return;
                }
                if (Multiselect)
                {
                    string strRowCss = DefaultRowCss;
                    // Multiselect handler: the employee number and name are URL-encoded, and
                    // apostrophes in the name are escaped before encoding. The row div and
                    // checkbox client IDs let the client toggle selection.
                    string jsStr = "javascript:MultiSelect('" + divEmp.ClientID + "', '" + strRowCss + "'," +
                                   "'" + System.Web.HttpUtility.JavaScriptStringEncode(CallControlName) + "', '" + Server.UrlEncode((lblEmpNo.Text.Trim())) + "'," +
                                   "'" + Server.UrlEncode(lblEmpName.Text.Trim().Replace("'", "\\'")) + "', '" + chkChk.ClientID + "');";

                    hlEmp.Attributes.Add("onclick", jsStr);
                }
                else
                {
                    // Single-select handler passes number and name unencoded, escaping only
                    // apostrophes in the name. Hover swaps the row div between a highlight class
                    // and DefaultRowCss.
                    string jsStr = "javascript:setEmpInfo('" + lblEmpNo.Text + "','" + lblEmpName.Text.Replace("'", "\\'") + "','" + System.Web.HttpUtility.JavaScriptStringEncode(CallControlName) + "');";
                    hlEmp.Attributes.Add("onclick", jsStr);
                    hlEmp.Attributes.Add("onmouseover", "SetDivClass('" + divEmp.ClientID + "', 'data-grid-default-selected-row');");
                    hlEmp.Attributes.Add("onmouseout", "SetDivClass('" + divEmp.ClientID + "', '" + DefaultRowCss + "');");

                }
            }

        }

        /// <summary>
        /// After binding, in multiselect mode, marks each row whose trimmed employee number appears
        /// in the semicolon list in hidMultiCodes. For example, "E01;E02" gives the E01 and E02
        /// rows both row classes.
        /// </summary>
        private void BindData()
        {
            DataTable dt = GetData();
            lvEmployee.DataSource = dt;
            lvEmployee.DataBind();
            if (Multiselect && !string.IsNullOrEmpty(hidMultiCodes.Value.Trim()))
            {
                string[] aarrCodes = hidMultiCodes.Value.Trim().Split(';');
                if (aarrCodes.Length == 0) return;
                for (int i = 0; i < lvEmployee.Items.Count; i++)
                {
                    Label lblEmpNo = (Label)lvEmployee.Items[i].FindControl("lblEmpNo");
                    HtmlGenericControl divEmp = ((HtmlGenericControl)lvEmployee.Items[i].FindControl("dvEmp"));
                    if (lblEmpNo != null && aarrCodes.Contains(lblEmpNo.Text.Trim()))
                    {
                        divEmp.Attributes.Add("class", DefaultRowCss + " " + SelectedRowCss);
                    }
                }
            }
        }

        /// <summary>
        /// The reflected GetData receives the credential, null, the search item and RequestKeys in
        /// that order. Any exception from it, including a missing type, falls back to
        /// EmpSearchManager.Get with the same search item.
        /// </summary>
        protected DataTable GetData()
        {
            EmpSearchItem objSearchItem = GetEmpSearchItem();
            object objReturn = null;
            try
            {
                objReturn = InvokeMethod(new object[] { Credential, null, objSearchItem, RequestKeys }, EmployeeDetailSearchPartialName, "GetData");
            }
            catch 
            {
                EmpSearchManager objManager = new EmpSearchManager(Credential);
                DataTable dtReturn = objManager.Get(objSearchItem);
                objReturn = dtReturn;
            }
                
            return (DataTable)objReturn;
        }
        /// <summary>
        /// IgnorePaging true and GetCount false ask for every match in one table. LoginDate uses
        /// the active sign-in date in yyyy-MM-dd form. CrossDb follows the checkbox visibility that
        /// InitControls set from the "CrossDb" key.
        /// </summary>
        private EmpSearchItem GetEmpSearchItem()
        {
            EmpSearchItem objSearchItem = new EmpSearchItem()
            {
                IgnorePaging = true,
                SignInEmpNo = Credential.UserId,
                Mode = ShowMode,
                ApprovalFlow = ApprovalFlow,
                Credential = Credential,
                LoginDate = SignInToken.ActiveDate.ToString("yyyy-MM-dd"),
                CurrentRole = Role,
                GetCount = false,
                Module = Credential.Module,
                CrossDb = chkCrossDB.Visible
            };
            return objSearchItem;
        }

        /// <summary>
        /// Makes a deep copy by serializing to memory and reading it back. EmpSearchItem and
        /// everything it references must be serializable. The stream is rewound to position 0
        /// before it is deserialized.
        /// </summary>
        public static EmpSearchItem CopyEmpSearchItem(EmpSearchItem other)
        {
            using (var ms = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(ms, other);
                ms.Position = 0;
                return (EmpSearchItem)formatter.Deserialize(ms);
            }
        }

        protected void InitControls()
        {
            CrossDb = RequestKeys["CrossDb"].ToBoolean();
            // The call control name goes into a hidden field so that the multiselect script can
            // build the parent function names from it.
            if (!string.IsNullOrEmpty(RequestKeys["call_control_name"].Trim()))
            {
                CallControlName = RequestKeys["call_control_name"].ToString(CultureInfo.InvariantCulture);
                hidCallCodeControl.Value = CallControlName;
            }
            if (!string.IsNullOrEmpty(RequestKeys["closedialog"].Trim()))
            {
                CloseDialog = RequestKeys["closedialog"].ToString(CultureInfo.InvariantCulture);

            }
            if (!string.IsNullOrEmpty(RequestKeys["multiselect"].Trim()))
            {
                Multiselect = RequestKeys["multiselect"].ToString(CultureInfo.InvariantCulture).Trim().ToUpper().Equals("TRUE");
            }

            if (!string.IsNullOrEmpty(RequestKeys["sub_val_ctrl_name"].Trim()))
            {
                hidValCtrlName.Value = RequestKeys["sub_val_ctrl_name"].Trim();
            }
            if (!string.IsNullOrEmpty(RequestKeys["sub_txt_ctrl_name"].Trim()))
            {
                hidTxtCtrlName.Value = RequestKeys["sub_txt_ctrl_name"].Trim();
            }
            // The select button appears only when both "onsubmit" and "multiselect" are true.
            btnSelect.Visible = SubmitTogether && Multiselect;
            // Failures in either reflected call are swallowed. If the InitControls call throws,
            // GetMobileTemplates is not tried, Templates stays null and row binding skips the
            // template labels.
            try
            {
                InvokeMethod(new object[] { Credential, Page }, EmployeeDetailSearchPartialName, "InitControls");
                var objTemplate = InvokeMethod(new object[] { Credential, RequestKeys }, EmployeeDetailSearchPartialName, "GetMobileTemplates");
                Templates = (IEnumerable<TemplateControlItem>)objTemplate;
            }
            catch { }
        }

        /// <summary>
        /// Registration keys include ClientID, so each block is added at most once per page.
        /// </summary>
        private void RegisterJsScritpt()
        {
            if (!string.IsNullOrEmpty(CloseDialog))
            {
                StringBuilder strBuilder = new StringBuilder();
                // Keeps the text before the first '(' as a function name; for example,
                // "closeEmp(1)" becomes "closeEmp". The generated CloseDialog() then calls
                // parent['closeEmp']().
                string jsStr = CloseDialog.Contains("(") ? CloseDialog.Substring(0, CloseDialog.IndexOf('(')).Trim() : CloseDialog.Trim();
                strBuilder.Append(" <script type='text/javascript'> \n  ");
                strBuilder.Append("    function CloseDialog() { \n  ");
                strBuilder.Append("         parent['" + System.Web.HttpUtility.JavaScriptStringEncode(jsStr) + "'](); \n  ");
                strBuilder.Append("     } \n  ");
                strBuilder.Append(" </script> \n  ");
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "empSearch" + ClientID, strBuilder.ToString());
            }
            // On first load in multiselect mode, asks the parent for its current selection. For
            // example, with call control name "Emp", it calls parent.getSelectedValuesEmp() and
            // parent.getSelectedDescsEmp(), stores the results in the hidden fields, then runs
            // SelectRows. Script errors are shown in an alert.
            if (!Page.IsPostBack && Multiselect && !string.IsNullOrEmpty(CallControlName))
            {
                StringBuilder strBuilder = new StringBuilder();
                strBuilder.Append(" <script type='text/javascript'> \n  ");
                strBuilder.Append(" $(document).ready(function () { \n  ");
                strBuilder.Append(" try { \n  ");
                strBuilder.Append("     if (parent != null) { \n  ");
                strBuilder.Append("         var codeName = 'getSelectedValues' + document.getElementById('" + hidCallCodeControl.ClientID + "').value;  \n  ");
                strBuilder.Append("         var code = parent[codeName](); \n  ");
                strBuilder.Append("         document.getElementById('" + hidMultiCodes.ClientID + "').value = code; \n  ");
                strBuilder.Append("         var descName = 'getSelectedDescs' + document.getElementById('" + hidCallCodeControl.ClientID + "').value;  \n  ");
                strBuilder.Append("         var desc = parent[descName](); \n  ");
                strBuilder.Append("         document.getElementById('" + hidMultiDescs.ClientID + "').value = desc; \n  ");
                strBuilder.Append("         SelectRows(); \n  ");
                strBuilder.Append("     } \n  ");
                strBuilder.Append(" } catch(e) { alert(e); }  \n  ");
                strBuilder.Append(" });\n  ");
                strBuilder.Append(" </script> \n  ");
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "multiEmps" + ClientID, strBuilder.ToString());

            }
        }

        /// <summary>
        /// Loads the type named AssemblyName plus the suffix from the assembly AssemblyName through
        /// the shared DynamicUtil. The parameter array must match the target method's signature in
        /// order.
        /// </summary>
        private object InvokeMethod(object[] objParam, string callFullName, string methodName)
        {
            DynamicUtil objUtil = ReflectionUtilSingleton.Instance;
            return objUtil.InvokeMethod(AssemblyName, AssemblyName + callFullName, methodName, objParam);
        }

    }
}
