/*
 * Runs a pop-up employee search page that reads its query keys on every request, builds the grid
 * columns from templates, then rebinds the grid. The templates come from a module assembly through
 * reflection, or are built from defaults and a layout table. Search criteria are gathered from the
 * keyword box and drop-downs into an EmpSearchItem, which a module hook may enrich with extra SQL.
 * A module GetData method, or EmpSearchManager as a fallback, then runs the query. Row clicks call
 * client-side setEmpInfo or MultiSelect to hand the chosen employee to the parent window.
 * Page_Load must run InitControls before InitialGridViewTemplate, because the columns depend on
 * Templates and Multiselect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Solution.Web.Base;
using Lorrerex.Web.Controls;
using System.Data;
using System.Text;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Items;
using System.Globalization;
using Lorrerex.Misc.Utils;
using System.Reflection;
using Lorrerex.Solution.Web.Misc;
using Lorrerex.Solution.Web.Base.CodeSetup;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Web.Base.Approval;

namespace Lorrerex.Solution.Web.Base.Tools {
    public partial class EmployeeDetailSearch2 : BasePage {
        /// <summary>
        /// BindData splits hidMultiCodes with its own ';' literal, so changing this field alone
        /// does not change that split.
        /// </summary>
        public static string SplitKey = ";";
        /// <summary>
        /// CSS class that BindData gives to grid rows whose employee number is among the codes in
        /// hidMultiCodes.
        /// </summary>
        public static string SelectedRowCss = "grid-view-default-selected-row";
        /// <summary>
        /// Column definitions for gvData. InitControls sets them from the module's GetTemplates or
        /// from a default list, and InitialGridViewTemplate re-sorts them by ColNum. They are
        /// rebuilt on every request.
        /// </summary>
        public IEnumerable<TemplateControlItem> Templates { get; set; }
        /// <summary>
        /// Defaults once to the credential role in lower case, but a non-empty 'role' query key
        /// overwrites the stored value on every read, so the query string beats both the default
        /// and the setter.
        /// </summary>
        public string Role {
            get {
                if (ViewState["Role"] == null)
                    ViewState["Role"] = Credential.Role.ToLower();
                if (!string.IsNullOrEmpty(RequestKeys["role"].Trim()))
                    ViewState["Role"] = RequestKeys["role"].Trim();
                return ViewState["Role"].ToString();
            }
            set { ViewState["Role"] = value; }
        }
        /// <summary>
        /// Works like Role: defaults to the lower-cased credential module, and a non-empty
        /// 'ApprovalFlow' query key overrides it on every read. The result feeds
        /// EmpSearchItem.ApprovalFlow.
        /// </summary>
        public string ApprovalFlow {
            get {
                if(ViewState["ApprovalFlow"] == null)
                    ViewState["ApprovalFlow"] = Credential.Module.ToLower();
                if(!string.IsNullOrEmpty(RequestKeys["ApprovalFlow"].Trim()))
                    ViewState["ApprovalFlow"] = RequestKeys["ApprovalFlow"].Trim();
                return ViewState["ApprovalFlow"].ToString();
            }
            set {
                ViewState["ApprovalFlow"] = value;
            }
        }

        /// <summary>
        /// Maps the signed-in module to its web assembly name through ModuleEntity.WebName.
        /// InvokeMethod uses this both as the assembly to load and as the prefix of the type name.
        /// </summary>
        internal string AssemblyName {
            get {
                ModuleEntity entity = new ModuleEntity();
                entity.Value = Credential.Module;
                string returnValue = entity.WebName;
                return returnValue;
            }
        }

        
        /// <summary>
        /// Get the old assembly name e.g. Lorrerex.Timecard.Web.Leave 
        /// Mainly used for dynamtic invoke old method, we can change the file
        /// name which contain old file's method
        /// because the file name may different as new module's name but the assembly name is same and correct
        /// </summary>
        internal string OldAssemblyName {
            // Splits the executing assembly's name on dots and replaces its last segment with
            // CurrentModule, or with nothing when that is null. Example: assembly A.B.C with
            // CurrentModule 'Leave' gives 'A.B.Leave'; a one-segment name gives just 'Leave'.
            get {
                string[] assemblyNameDotFormat = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name.ToString(CultureInfo.InvariantCulture).Split('.'); // file nme e.g. Lorrerex.Timecard.Web.Leave.LeaveEntitlement
                string assemblyName = "";
                for (int n = 0; n < assemblyNameDotFormat.Length; n++) {
                    assemblyName = assemblyName + (n != (assemblyNameDotFormat.Length - 1) ? assemblyNameDotFormat[n] + "." : CurrentModule ?? "");
                }
                return assemblyName; // assembly name e.g. Lorrerex.Timecard.Web.Leave
            }
        }

        /// <summary>
        /// Get current module name
        /// </summary>
        public string CurrentModule {
            // Defaults to the credential's module, and a non-empty 'm' query key overrides it on
            // every read. GetEmpSearchItem tries the module SQL hook only when this value is
            // non-empty.
            get {
                if (ViewState["SearchModule"] == null)
                    ViewState["SearchModule"] = Credential.Module;
                if (!string.IsNullOrEmpty(RequestKeys["m"].Trim())) {
                    ViewState["SearchModule"] = RequestKeys["m"].Trim();
                }
                return ViewState["SearchModule"].ToString();
            }
            set { ViewState["SearchModule"] = value; }
        }

        /// <summary>
        /// Get current show mode
        /// </summary>
        public string ShowMode {
            // The 'mode' value is stored untrimmed and trimmed only on return through ToTrim. The
            // result feeds EmpSearchItem.Mode.
            get {
                if (ViewState["ShowMode"] == null)
                    ViewState["ShowMode"] = "";
                if (!string.IsNullOrEmpty(RequestKeys["mode"].Trim()))
                    ViewState["ShowMode"] = RequestKeys["mode"];
                return ViewState["ShowMode"].ToTrim();
            }
            set { ViewState["ShowMode"] = value; }
        }
        
        /// <summary>
        /// to determine whether to set record to top when click as control
        /// </summary>
        public bool SubmitTogether {
            // True only when the 'onsubmit' key equals TRUE, ignoring case. It is not cached, so
            // it is re-read from the request on each access. InitControls uses it together with
            // Multiselect to show btnSelect.
            get {
                bool retVal = false;
                if(!string.IsNullOrEmpty(RequestKeys["onsubmit"].Trim())) {
                    retVal = RequestKeys["onsubmit"].Trim().ToUpper().Equals("TRUE");
                }
                return retVal;
            }
        }

        /// <summary>
        /// Get/Set the old method name to get the old approval flow.
        /// e.g. OldAssemblyName = Lorrerex.Timecard.Web.Leave;   
        /// filename =  LeaveEntEntry;   
        /// If this new method contain GetApprovalUserOneLevelUp; 
        /// Please give the new method name = GetApprovalUserOneLevelUp;
        /// </summary>
        public string OldMethodName {
            // When this yields an empty string, GetEmpSearchItem calls the hook method
            // GetEmpSearchSql instead.
            get {
                if (ViewState["OldMethodName"] == null)
                    ViewState["OldMethodName"] = "";
                if (!string.IsNullOrEmpty(RequestKeys["method"].Trim()))
                    ViewState["OldMethodName"] = RequestKeys["method"].Trim();
                return ViewState["OldMethodName"].ToTrim();
            }
            set { ViewState["OldMethodName"] = value; }
        }

        /// <summary>
        /// Set from the 'call_control_name' key in InitControls and not persisted, so it stays null
        /// on requests without that key. The multi-select preload script is registered only when it
        /// is non-empty.
        /// </summary>
        public string CallControlName { get; set; }
        /// <summary>
        /// Name of a function in the parent window. RegisterJsScritpt drops any argument list, so
        /// 'closeIt(1)' becomes 'closeIt', and emits a local CloseDialog() that calls it.
        /// </summary>
        public string CloseDialog { get; set; }
        /// <summary>
        /// Set from the 'multiselect' key on each request. It adds a leading checkbox column, uses
        /// MultiSelect row scripts and highlights rows listed in hidMultiCodes.
        /// </summary>
        public bool Multiselect { get; set; }
        /// <summary>
        /// If this employee search support cross database
        /// </summary>
        public bool CrossDb { 
            // The visibility of the cross-database panel doubles as this flag. The checkbox value,
            // not this property, is what goes into EmpSearchItem.CrossDb.
            get { return divCrossDb.Visible; }
            set { 
                divCrossDb.Visible = value;
                chkCrossDb.Visible = value;
            } 
        }
        /// <summary>
        /// Watermark text shown in the keyword box. GetEmpSearchItem treats this exact text as no
        /// keyword, and the client OnFocus/OnBlur handlers receive it to clear and restore the box.
        /// </summary>
        private string DefaultSearch = "Type to search";
        /// <summary>
        /// Type-name suffix appended to AssemblyName to find the module's search helper class for
        /// reflection calls.
        /// </summary>
        private const string EmployeeDetailSearchPartialName = ".EmployeeDetailSearch.EmployeeDetailSearch";

        protected void Page_Load(object sender, EventArgs e) {
            // InitControls must come first, since it reads the query keys and sets Templates and
            // Multiselect. InitialGridViewTemplate needs both to build the columns, and it also
            // binds data.
            InitControls();
            InitialGridViewTemplate();

            // The drop-downs are filled only on the first request; on postbacks the framework
            // restores their items and selections. On the first request the grid has already been
            // bound before these lists exist, so that first result uses empty selections.
            if (!IsPostBack) {
                txtKeyWord.Attributes.Add("onfocus", string.Format("OnFocus('{0}', '{1}')", txtKeyWord.ClientID, DefaultSearch));
                txtKeyWord.Attributes.Add("onblur", string.Format("OnBlur('{0}', '{1}')", txtKeyWord.ClientID, DefaultSearch));
                txtKeyWord.Text = DefaultSearch;
                // FillDdlSearchBy reads Templates, and FillDdlFilter reads the FilterBy selection,
                // so these calls depend on InitControls and on FillDdlFilterBy running first.
                FillDdlSearchBy();
                FillDdlCompany();
                FillDdlFilterBy();
                FillDdlFilter();
                FillDdlFilter1();                
            }
            // Runs on every request so the CloseDialog helper is registered again after postbacks.
            RegisterJsScritpt();
        }

        /// <summary>
        /// Fired when page changed
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e) {
            // Converts the pager's 1-based page number into the grid's 0-based index and clamps
            // anything below 1 to the first page. For example, page 3 becomes index 2 and page 0
            // becomes index 0.
            gvData.PageSize = e.CurrentPageSize;
            custPager.PageSize = e.CurrentPageSize;
            gvData.PageIndex = e.CurrentPageNumber < 1 ? 0 : e.CurrentPageNumber - 1;
            BindData();
        }

        /// <summary>
        /// Fired when filter by changed
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        protected void ddlFilterBy_SelectedIndexChanged(object sender, EventArgs e) {
            // The list of filter values depends on the chosen filter field, so it is refilled
            // before rebinding.
            FillDdlFilter();
            BindData();
        }

        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e) {
            BindData();
        }

        /// <summary>
        /// Fired when filter changed
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        protected void ddlFilter_SelectedIndexChanged(object sender, EventArgs e) {
            BindData();
        }

        /// <summary>
        /// Fired when each row bound
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        protected void gvData_RowDataBound(object sender, GridViewRowEventArgs e) {
            // Only data rows get click handlers. Rows whose templates lack the lblEMP_NO or
            // lblEMP_NAME labels get no handlers.
            if (e.Row.RowType == DataControlRowType.DataRow) {
                Label lblEmpNo = (Label)e.Row.FindControl("lblEMP_NO");
                Label lblEmpName = (Label)e.Row.FindControl("lblEMP_NAME");
                if (lblEmpNo == null || lblEmpName == null) {
                    return;
                } 
                if(Multiselect) {
                    // The chkChk checkbox is expected in multi-select rows; its client id is
                    // passed to the MultiSelect script along with the row's even/odd stripe class.
                    CheckBox chk = (CheckBox) e.Row.FindControl("chkChk");
                    string css = (e.Row.RowIndex % 2 == 0) ? "grid-view-default-row" : "grid-view-default-alter-row";
                    // The number and name are URL-encoded before being passed, and apostrophes in
                    // the name are backslash-escaped first. The call control name is
                    // JavaScript-encoded.
                    string script = "javascript:MultiSelect(this, '" + css + "','" + HttpUtility.JavaScriptStringEncode(CallControlName) + "', '" + Server.UrlEncode(lblEmpNo.Text.Trim()) + "','" + Server.UrlEncode(lblEmpName.Text.Trim().Replace("'","\\'")) + "', '"  + chk.ClientID + "');";
                    e.Row.Attributes.Add("onclick", script);    
                    e.Row.Attributes.Add("onmouseover", "this.style.cursor='pointer';");    
                }
                else {
                    // Single-select rows pass JavaScript-encoded values to setEmpInfo. They swap
                    // classes on hover and restore the even/odd stripe class on mouse-out.
                    string script = "javascript:setEmpInfo('" + HttpUtility.JavaScriptStringEncode(lblEmpNo.Text) +"','" + HttpUtility.JavaScriptStringEncode(lblEmpName.Text) + "','" + HttpUtility.JavaScriptStringEncode(CallControlName) + "');";
                    e.Row.Attributes.Add("onclick", script);                    
                    e.Row.Attributes.Add("onmouseover", "this.style.cursor='pointer'; this.className='data-grid-default-selected-row'");
                    e.Row.Attributes.Add("onmouseout", (e.Row.RowIndex % 2 == 0) ? "this.style.textDecoration='none'; this.className='grid-view-default-row'" : "this.style.textDecoration='none'; this.className='grid-view-default-alter-row'");
                }                               
            }
        }

        protected void btnSearch_Click(object sender, EventArgs e) {
            BindData();
        }

        private void RegisterJsScritpt() {
            if (!string.IsNullOrEmpty(CloseDialog)) {
                StringBuilder sbScript = new StringBuilder();
                // Keeps only the function name. For example, 'closeIt(1)' yields 'closeIt', and
                // 'closeIt' stays unchanged.
                string strCloseDialog = CloseDialog.Contains("(") ? CloseDialog.Substring(0, CloseDialog.IndexOf('(')).Trim() : CloseDialog.Trim();
                sbScript.Append(" <script type='text/javascript'> \n  ");
                sbScript.Append("    function CloseDialog() { \n  ");
                sbScript.Append("         parent['" + HttpUtility.JavaScriptStringEncode(strCloseDialog) + "'](); \n  ");
                sbScript.Append("     } \n  ");
                sbScript.Append(" </script> \n  ");
                // The key includes this page's ClientID, so the block is registered once per page
                // instance.
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "empSearch"+this.ClientID, sbScript.ToString());
            }


            // Runs only on the first load. The script asks the parent window for getSelectedValues
            // and getSelectedDescs suffixed with the value of hidCallCodeControl, stores the
            // results in hidMultiCodes and hidMultiDescs, and calls SelectRows. On postbacks those
            // hidden fields carry the values back.
            if (!IsPostBack && Multiselect && !string.IsNullOrEmpty(CallControlName)) {
                StringBuilder strScript = new StringBuilder();
                strScript.Append(" <script type='text/javascript'> \n  ");
                strScript.Append(" $(document).ready(function () { \n  ");
                strScript.Append(" try { \n  ");
                strScript.Append("     if (parent != null) { \n  ");
                strScript.Append("         var codeName = 'getSelectedValues' + document.getElementById('" + hidCallCodeControl.ClientID + "').value;  \n  ");
                strScript.Append("         var code = parent[codeName](); \n  ");
                strScript.Append("         document.getElementById('" + hidMultiCodes.ClientID + "').value = code; \n  ");
                strScript.Append("         var descName = 'getSelectedDescs' + document.getElementById('" + hidCallCodeControl.ClientID + "').value;  \n  ");
                strScript.Append("         var desc = parent[descName](); \n  ");
                strScript.Append("         document.getElementById('" + hidMultiDescs.ClientID + "').value = desc; \n  ");
                strScript.Append("         SelectRows(); \n  ");
                strScript.Append("     } \n  ");
                strScript.Append(" } catch(e) { alert(e); }  \n  ");
                strScript.Append(" });\n  ");
                strScript.Append(" </script> \n  ");
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "multiEmps" + this.ClientID, strScript.ToString());
            }
        }

        /// <summary>
        /// Fetches the system-module layout rows. InitControls reads ROLE, FIELD_NAME and
        /// DISPLAY_NAME from them to add extra default columns.
        /// </summary>
        public DataTable GetDefaultLayoutList() {
            List<string> req = new List<string>();
            var handler = new LayoutHandler(Credential);
            var param = new LayoutParam();
            param.Query.Module = "System";
            param.Query.Type = "System".ToLower();
            DataTable reportDt = handler.Get(param);
            return reportDt;
        }

        protected void BindData() {
            DataTable dtData = GetData();
            // The whole result table goes to the pager together with gvData; GetEmpSearchItem sets
            // IgnorePaging on the criteria.
            custPager.SetPager(dtData, null, gvData);

            // The grid is hidden when GetData returns null or a table with no rows.
            gvData.Visible = (dtData != null) && (dtData.Rows.Count > 0);
            gvData.DataSource = dtData;
            gvData.DataBind();

            // mark rows
            if (Multiselect && !string.IsNullOrEmpty(hidMultiCodes.Value.Trim())) {
                string[] codes = hidMultiCodes.Value.Trim().Split(new char[] { ';' });
                if (codes.Length == 0) return;
                for (int i = 0; i < gvData.Rows.Count; i++) {
                    Label lblEmpNo = (Label)gvData.Rows[i].FindControl("lblEMP_NO");
                    if (lblEmpNo != null && codes.Contains(lblEmpNo.Text.Trim())) {
                        gvData.Rows[i].CssClass = SelectedRowCss;
                    }
                }
            }
        }

        /// <summary>
        /// Tries the module's GetData through reflection with the credential, templates, criteria
        /// and request keys. Any exception from that call falls back to EmpSearchManager with the
        /// same criteria.
        /// </summary>
        protected DataTable GetData() {
            EmpSearchItem item = GetEmpSearchItem();
            object result = null;
            try {
                result = InvokeMethod(new object[] { Credential, Templates, item, RequestKeys }, EmployeeDetailSearchPartialName, "GetData");
            }
            catch {
                EmpSearchManager manager = new EmpSearchManager(Credential);
                DataTable dt = manager.Get(item);
                result = dt;
            }
            // A null result gives null, which BindData treats as no rows. A result that is not a
            // DataTable makes this cast throw.
            return (DataTable)result;            
        }

        /// <summary>
        /// Read the EmpSearchItem
        /// </summary>
        /// <returns>emp search item</returns>
        private EmpSearchItem GetEmpSearchItem() {
            EmpSearchItem item = new EmpSearchItem();
            item.CrossDb = chkCrossDb.Checked;
            item.IgnorePaging = true;
            item.SignInEmpNo = Credential.UserId;
            item.Filter1 = ddlFilter1.SelectedValue;
            // Only one of the three keyword filters gets the text, chosen by the search-by value,
            // and the other two are cleared. If the box still shows the watermark, all three are
            // cleared. A search-by value outside the three listed leaves all three unset.
            if (txtKeyWord.Text != DefaultSearch) {
                if(ddlSearchBy.SelectedValue.ToUpper() == "EMP_NO")
                {
                    item.FilterEmpNo = txtKeyWord.Text;
                    item.FilterEmpName = "";
                    item.FilterIcNo = "";
                }
                else if (ddlSearchBy.SelectedValue.ToUpper() == "EMP_NAME")
                {
                    item.FilterEmpName = txtKeyWord.Text;
                    item.FilterEmpNo = "";
                    item.FilterIcNo = "";
                }
                else if (ddlSearchBy.SelectedValue.ToUpper() == "NEW_IC")
                {
                    item.FilterEmpName = "";
                    item.FilterEmpNo = "";
                    item.FilterIcNo = txtKeyWord.Text;
                }
            }
            else
            {
                item.FilterEmpNo = "";
                item.FilterEmpName = "";
                item.FilterIcNo = "";
            }
            // The '- ALL -' company entry has an empty value, which leaves FilterCompanyCode
            // unset.
            if(!string.IsNullOrEmpty(ddlCompany.SelectedValue)) {
                item.FilterCompanyCode = ddlCompany.SelectedValue.Trim();
            }
            // The field filter applies only when a field is chosen. Its value comes from ddlFilter
            // and is empty if that list has no items.
            if(!string.IsNullOrEmpty(ddlFilterBy.SelectedValue)) {
                item.FilterFieldName = ddlFilterBy.SelectedValue.ToUpper();
                item.FilterFieldValue = ddlFilter.SelectedValue.Trim();
            }
            item.Mode = ShowMode;
            item.ApprovalFlow = ApprovalFlow;
            item.Credential = Credential;
            // The active sign-in date is sent as yyyy-MM-dd text.
            item.LoginDate = SignInToken.ActiveDate.ToString("yyyy-MM-dd");
            item.CurrentRole = Role;
            item.GetCount = false;
            item.Module = Credential.Module;
            // copy to modulelogic then can change it without effect the original

            if(!string.IsNullOrEmpty(CurrentModule)) {
                // SqlByModuleLogic and ConditionByModuleLogic are copied back only when the hook
                // returns true. A non-bool result, or any exception from the copy or the call, is
                // caught and leaves the item as built above.
                try {
                    EmpSearchItem original_item = CopyEmpSearchItem(item);
                    object result = InvokeMethodOldMethod(new object[] { original_item }
                        , ".EmpSearchSql.EmpSearch", string.IsNullOrEmpty(OldMethodName.Trim()) ? "GetEmpSearchSql" : OldMethodName);
                    if(result != null && (bool)result) { // add into original item
                        item.SqlByModuleLogic = original_item.SqlByModuleLogic;
                        item.ConditionByModuleLogic = original_item.ConditionByModuleLogic;
                    }                    
                }
                catch {
                }
            }            
            return item;
        }

        /// <summary>
        /// Copy EmpSearchItem
        /// </summary>
        /// <param name="other">EmpSearchItem</param>
        /// <returns>Empsearch item</returns>
        public static EmpSearchItem CopyEmpSearchItem(EmpSearchItem other) {
            // Makes a deep copy by binary-serializing into memory and reading it back.
            // EmpSearchItem and everything it references, including Credential, must be
            // serializable or this throws.
            using (MemoryStream ms = new MemoryStream()) {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                bf.Serialize(ms, other);
                // Rewinds the stream so deserialization reads from the start of what was just
                // written.
                ms.Position = 0;
                return (EmpSearchItem)bf.Deserialize(ms);
            }
        }

        /// <summary>
        /// Fills filter1.
        /// </summary>
        private void FillDdlFilter1() {
            // Always starts with an '- ALL -' entry with an empty value, and module rows add
            // CODE/DESC pairs. If the module call throws, only that entry remains and Filter1
            // stays empty.
            ddlFilter1.Items.Clear();
            ddlFilter1.Items.Add(new ListItem("- ALL -", ""));
            DataTable dtResult = null;
            try {
                object result = InvokeMethod(new object[] { Credential }, EmployeeDetailSearchPartialName, "GetFilter1");
                dtResult = (DataTable)result;
            }
            catch {
            }
            if (dtResult != null && dtResult.Rows.Count > 0) {
                foreach (DataRow dr in dtResult.Rows) {
                    string strCode = dr["CODE"].ToTrim();
                    string strDesc = dr["DESC"].ToTrim();
                    ddlFilter1.Items.Add(new ListItem(strDesc, strCode));
                }
            }
        }

        #region Private Functions
        /// <summary>
        /// Fills the DDL search by.
        /// </summary>
        private void FillDdlSearchBy() {
            ddlSearchBy.Items.Clear();
            ddlSearchBy.Items.Add(new ListItem("EMP NO", "EMP_NO"));
            ddlSearchBy.Items.Add(new ListItem("EMP NAME", "EMP_NAME"));
            // The NRIC option is added only when some template has column NEW_IC, so search by IC
            // number is offered only when that column exists. The default selection is employee
            // name.
            if ((Templates != null) && (Templates.Count() > 0)) {
                foreach (TemplateControlItem itmTemp in Templates) {
                    if (itmTemp.ColName.ToUpper().Equals("NEW_IC")) {
                        ddlSearchBy.Items.Add(new ListItem("NRIC", "NEW_IC"));
                        break;
                    }
                }
            }
            ddlSearchBy.SelectedValue = "EMP_NAME";
        }

        /// <summary>
        /// Fills the DDL filter by.
        /// </summary>
        private void FillDdlFilterBy() {
            // If the module call throws, a fixed list of field names is added instead; these are
            // the values FillDdlFilter's fallback maps to code categories. A module returning no
            // rows leaves only '- ALL -'.
            ddlFilterBy.Items.Clear();
            ddlFilterBy.Items.Add(new ListItem("- ALL -", ""));
            try {
                object result = InvokeMethod(new object[] { Credential, RequestKeys }, EmployeeDetailSearchPartialName, "GetFilterByData");
                DataTable dt = (DataTable) result;
                if (dt != null && dt.Rows.Count > 0) {
                    foreach (DataRow dr in dt.Rows) {
                        string strCode = dr["CODE"].ToTrim();
                        string strDesc = dr["DESC"].ToTrim();
                        ddlFilterBy.Items.Add(new ListItem(strDesc, strCode));
                    }
                }
            } catch {
                ddlFilterBy.Items.Add(new ListItem("Department", "DEPARTMENT_CODE"));
                ddlFilterBy.Items.Add(new ListItem("Occupation", "OCCUPATION_CODE"));
                ddlFilterBy.Items.Add(new ListItem("Category", "CATEGORY_CODE"));
                ddlFilterBy.Items.Add(new ListItem("Cost Center", "COST_CENTRE_CODE"));
                ddlFilterBy.Items.Add(new ListItem("Division", "DIVISION_CODE"));
                ddlFilterBy.Items.Add(new ListItem("Job Grade", "JOB_GRADE_CODE"));
                ddlFilterBy.Items.Add(new ListItem("Section", "SECTION_CODE"));
                ddlFilterBy.Items.Add(new ListItem("Scheme", "LEAVE_SCHEME"));
            }                  
        }

        /// <summary>
        /// Fills the DDL filter.
        /// </summary>
        private void FillDdlFilter() {
            // No '- ALL -' entry is added here, so when items exist the first one is the effective
            // selection until the user picks another.
            ddlFilter.Items.Clear();
            try {
                object result = InvokeMethod(new object[] { Credential, ddlFilterBy.SelectedValue, RequestKeys }, EmployeeDetailSearchPartialName, "GetFilterData");
                DataTable dt = (DataTable) result;
                if (dt != null && dt.Rows.Count > 0) {
                    foreach (DataRow dr in dt.Rows) {
                        string strCode = dr["CODE"].ToTrim();
                        string strDesc = dr["DESC"].ToTrim();
                        ddlFilter.Items.Add(new ListItem(strDesc, strCode));
                    }
                }
            } catch {
                // Fallback that turns the chosen field name into a code category and loads that
                // category through CodeHandler. An unrecognised field leaves the category empty.
                if(!string.IsNullOrEmpty(ddlFilterBy.SelectedValue)) {
                    string category = "";
                    if(ddlFilterBy.SelectedValue == "DEPARTMENT_CODE") category = "DEP";
                    if(ddlFilterBy.SelectedValue == "OCCUPATION_CODE") category = "OCU";
                    if(ddlFilterBy.SelectedValue == "CATEGORY_CODE") category = "CAT";
                    if(ddlFilterBy.SelectedValue == "COST_CENTRE_CODE") category = "CST";
                    if(ddlFilterBy.SelectedValue == "DIVISION_CODE") category = "DIV";
                    if(ddlFilterBy.SelectedValue == "JOB_GRADE_CODE") category = "JOB";
                    if(ddlFilterBy.SelectedValue == "SECTION_CODE") category = "SEC";
                    if(ddlFilterBy.SelectedValue == "LEAVE_SCHEME") category = "LSC";
                    var param = new CodeParam {
                        Query = { Category = category },
                        Field = CodeParam.Fields.AllLanguages
                    };
                    DataTable dtResult = new CodeHandler(Credential).Get(param);
                    if (dtResult != null) {
                        foreach (DataRow dr in dtResult.Rows) {
                            ddlFilter.Items.Add(new ListItem(dr["DESC"].ToString().Trim(), dr["CODE"].ToString().Trim()));
                        }
                    }                    
                }
            }
            // The list is disabled when it ends up empty, for example when the fallback runs with
            // no field chosen.
            ddlFilter.Enabled = ddlFilter.Items.Count > 0;
        }

        /// <summary>
        /// Fills the DDL company.
        /// </summary>
        private void FillDdlCompany() {
            // Loads company codes straight from CodeHandler with no module override. The leading
            // '- ALL -' entry has an empty value.
            ddlCompany.Items.Clear();
            ddlCompany.Items.Add(new ListItem("- ALL -", ""));
            var param = new CodeParam {
                Query = { Category = "COM" },
                Field = CodeParam.Fields.AllLanguages
            };
            DataTable dt = new CodeHandler(Credential).Get(param);
            if (dt != null) {
                foreach (DataRow dr in dt.Rows) {
                    ddlCompany.Items.Add(new ListItem(dr["DESC"].ToString().Trim(), dr["CODE"].ToString().Trim()));
                }
            }
        }
        #endregion

        /// <summary>
        /// Init all sub controls and parameters
        /// </summary>
        protected void InitControls() {
            // The site map bar is hidden when FindSiteMapBar returns one.
            System.Web.UI.Control ctrSiteMapBar = FindSiteMapBar();
            if (ctrSiteMapBar != null) {
                ctrSiteMapBar.Visible = false;
            }

            // Shows or hides the cross-database option on every request from the 'CrossDb' key.
            CrossDb = RequestKeys["CrossDb"].ToBoolean();

            // The watermark class applies only on the first load, when the box holds the
            // DefaultSearch text; postbacks use the normal class.
            txtKeyWord.Attributes.Add("class", IsPostBack ? "normal" : "watermark");            

            // set the control will call
            if (!string.IsNullOrEmpty(RequestKeys["call_control_name"].Trim())) {
                CallControlName = RequestKeys["call_control_name"].ToString(CultureInfo.InvariantCulture);
                hidCallCodeControl.Value = CallControlName;
            }

            // set the method to close the dialog where you call this dialog
            if (!string.IsNullOrEmpty(RequestKeys["closedialog"].Trim())) {
                CloseDialog = RequestKeys["closedialog"].ToString(CultureInfo.InvariantCulture);
            }            
            
            if (!string.IsNullOrEmpty(RequestKeys["multiselect"].Trim())) {
                Multiselect = RequestKeys["multiselect"].ToString(CultureInfo.InvariantCulture).Trim().ToUpper().Equals("TRUE");
            }

            if (!string.IsNullOrEmpty(RequestKeys["sub_val_ctrl_name"].Trim())) {
                hidValCtrlName.Value = RequestKeys["sub_val_ctrl_name"].Trim();
            }
            if (!string.IsNullOrEmpty(RequestKeys["sub_txt_ctrl_name"].Trim())) {
                hidTxtCtrlName.Value = RequestKeys["sub_txt_ctrl_name"].Trim();
            }
            
            // Depends on Multiselect being set just above, so this line must stay after that
            // assignment.
            btnSelect.Visible = SubmitTogether && Multiselect;

            // Invoke current module side init control and template override logic
            try {
                // The module may adjust page controls and supply its own templates. If either call
                // throws, or GetTemplates returns null, Templates stays null and the default
                // columns below are built.
                InvokeMethod(new object[]{ Credential, Page }, EmployeeDetailSearchPartialName, "InitControls");
                object result = InvokeMethod(new object[]{ Credential, RequestKeys }, EmployeeDetailSearchPartialName, "GetTemplates");
                Templates = (IEnumerable<TemplateControlItem>)result;
            }
            catch {                
            }

            if (Templates == null) {
                // Default columns are employee number, name and hired date at ColNum 1 to 3.
                // Layout columns follow from ColNum 4 upward.
                List<TemplateControlItem> templateControlItems = new List<TemplateControlItem>();
                var item = new TemplateControlItem {
                        ColNum = 1,
                        HeaderText = "Emp No",
                        ColName = "EMP_NO",
                        Width = 100,
                        FieldType = "Label"
                    };
                var item1 = new TemplateControlItem {
                        ColNum = 2,
                        HeaderText = "Emp Name",
                        ColName = "EMP_NAME",
                        FieldType = "Label"
                    };
                var item2 = new TemplateControlItem {
                        ColNum = 3,
                        HeaderText = "Hired Date",
                        ColName = "HIRED_DATE",
                        Width = 120,
                        FieldType = "Label"
                    };
                templateControlItems.Add(item);
                templateControlItems.Add(item1);
                templateControlItems.Add(item2);

                DataTable dtLayout = GetDefaultLayoutList();
                int non_default_col = 4;
                if (dtLayout != null && dtLayout.Rows.Count > 0) {
                    // Layout rows for the current role are used if any exist; otherwise every
                    // layout row is added regardless of role. Quotes in the role are doubled for
                    // the DataTable filter expression. For example, two matching rows become
                    // ColNum 4 and 5.
                    DataRow[] filteredData = dtLayout.Select("ROLE = '" + Role.Replace("'", "''") + "'");
                    if(filteredData.Any()) {
                        foreach (DataRow dr in filteredData) {
                            string strDisplayName = dr["DISPLAY_NAME"].ToString().Trim();
                            string strFieldName = dr["FIELD_NAME"].ToString().Trim();
                            // A blank display name falls back to the field name for the header.
                            if (string.IsNullOrEmpty(strDisplayName)) {
                                strDisplayName = strFieldName;
                            }
                            var itemNDft = new TemplateControlItem {
                                ColNum = non_default_col,
                                HeaderText = strDisplayName,
                                ColName = strFieldName,
                                FieldType = "Label"
                            };
                            templateControlItems.Add(itemNDft);
                            non_default_col++;
                        }
                    }
                    else {
                        foreach (DataRow dr in dtLayout.Rows) {
                            string FIELD_NAME = dr["FIELD_NAME"].ToString().Trim();
                            string DISPLAY_NAME = dr["DISPLAY_NAME"].ToString().Trim();
                            if (string.IsNullOrEmpty(DISPLAY_NAME)) {
                                DISPLAY_NAME = FIELD_NAME;
                            }
                            var itemNDft = new TemplateControlItem {
                                ColNum = non_default_col,
                                HeaderText = DISPLAY_NAME,
                                ColName = FIELD_NAME,
                                FieldType = "Label"
                            };
                            templateControlItems.Add(itemNDft);
                            non_default_col++;
                        }
                    }
                }

                Templates = templateControlItems;
            }

        }
        /// <summary>
        /// Init GridView template columns
        /// </summary>
        protected void InitialGridViewTemplate() {
            // Rebuilds gvData's columns and then binds on every request, so every request,
            // postback or not, runs a search. With no templates, nothing is rebuilt or bound here.
            if(Templates != null && Templates.Count() > 0) {
                gvData.Columns.Clear();
                if(Multiselect) {
                    // In multi-select mode, the first column of the tempGV grid is reused in front
                    // of the data columns.
                    DataControlField field = tempGV.Columns[0];
                    gvData.Columns.Add(field);
                }

                IEnumerable<TemplateControlItem> ieItem = Templates.OrderBy(itmTemp => itmTemp.ColNum);
                // Templates is replaced with the sorted array, so later readers such as
                // FillDdlSearchBy see columns in ColNum order.
                Templates = ieItem.ToArray();
                foreach (TemplateControlItem itmTemp in ieItem.ToArray()) {
                    var field = new TemplateField();
                    field.HeaderText = itmTemp.HeaderText;
                    field.ItemStyle.VerticalAlign = VerticalAlign.Middle;
                    field.ItemStyle.HorizontalAlign = HorizontalAlign.Left;
                    // Each cell label gets the id 'lbl' plus the column name, for example
                    // lblEMP_NO, which is what RowDataBound and BindData look up.
                    var item = new TemplateItem {
                            ColName = itmTemp.ColName,
                            Id = "lbl" + itmTemp.ColName
                        };
                    // A width of 0 means no explicit width; the default Emp Name column relies on
                    // this.
                    if (itmTemp.Width != 0) {
                        field.ItemStyle.Width = Unit.Pixel(itmTemp.Width);
                    }
                    field.ItemTemplate = new GvLabelTemplate(item);
                    gvData.Columns.Add(field);
                }
                BindData();
            }            
        }

        private object InvokeMethod(object[] objParam, string callFullName, string methodName) {
            // Calls methodName on the type named AssemblyName plus callFullName inside assembly
            // AssemblyName, passing objParam. Callers catch its exceptions to fall back to
            // built-in behaviour.
            return ReflectionUtilSingleton.Instance.InvokeMethod(AssemblyName, (AssemblyName + callFullName), methodName, objParam);
        }

        /// <summary>
        /// Invoke old method, this method is used for compatiblity to get the approval flow from old module
        /// </summary>
        private object InvokeMethodOldMethod(object[] objParam, string callFullName, string methodName) {
            // Same call made against OldAssemblyName, so the type is resolved under the executing
            // assembly's prefix, with the current module as its last segment.
            return ReflectionUtilSingleton.Instance.InvokeMethod(OldAssemblyName, (OldAssemblyName + callFullName), methodName, objParam);
        }
    }
}
