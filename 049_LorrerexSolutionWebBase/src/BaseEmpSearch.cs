/*
 * Runs an employee lookup page: it shows search results in a grid and hands the picked employees
 * back to a parent window through client script. On each load it reads options from the request
 * and asks a module assembly, found by reflection, for filter lists, grid columns and data. The
 * custom-key assembly is tried first, then the common one, and built-in defaults are used whenever
 * those calls throw. InitControls must run before InitialGridViewTemplate, because it sets
 * Multiselect and Templates, which drive the columns that are rebuilt and bound on every load.
 * Search criteria are collected into an EmpSearchItem, and an older module hook may rewrite its
 * SQL on a deep copy.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Lorrerex.Web.Controls;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Shared.Items;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared;

using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Core.Handlers;

using Eos = Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Web.Base.CodeSetup;
using Lorrerex.Solution.Web.Base.Approval;
using Lorrerex.Solution.Web.Misc.Utils;

namespace Lorrerex.Solution.Web.Base
{
    /// <summary>
    /// Base page for employee search screens. Derived pages can override the column-name properties
    /// and the virtual hooks below. Every control field except custPager is used without a null
    /// check, so a derived page must supply all of them.
    /// </summary>
    public class BaseEmpSearch : BasePage
    {
        /// <summary>
        /// Suffix added to a module assembly name to build the type name that InvokeMethod calls.
        /// For assembly A, the type is A followed by this suffix.
        /// </summary>
        public const string EmpSearchPartialName = ".EmployeeDetailSearch.EmployeeDetailSearch";
        /// <summary>
        /// Suffix joined to OldAssemblyName by InvokeMethodOldMethod to reach the older SQL hook
        /// type.
        /// </summary>
        public const string OldEmpSearchPartialName = ".EmpSearchSql.EmpSearch";

        public BaseCustomPager custPager; 
        public BaseCustomGridView gvData;
        /// <summary>
        /// Only its first column is read. It is the checkbox column that InitialGridViewTemplate
        /// copies into gvData when Multiselect is on.
        /// </summary>
        public BaseCustomGridView tempGV;

        public DropDownList ddlFilter;
        public DropDownList ddlFilterBy;
        public DropDownList ddlFilter1;
        public DropDownList ddlSearchBy;
        public DropDownList ddlCompany;

        public TextBox txtKeyWord;
        public Button btnSelect;

        /// <summary>
        /// Comma-separated employee numbers already selected in the parent. The client script from
        /// RegisterJsScritpt fills it, and BindData uses it to highlight matching rows.
        /// </summary>
        public HiddenField hidMultiCodes;
        public HiddenField hidValCtrlName;
        /// <summary>
        /// Holds CallControlName so client script can build the parent function names
        /// getSelectedValues and getSelectedDescs followed by that name.
        /// </summary>
        public HiddenField hidCallCodeControl;
        public HiddenField hidTxtCtrlName;
        public HiddenField hidMultiDescs;
        protected CheckBox chkCrossDB;
        protected System.Web.UI.HtmlControls.HtmlContainerControl divCrossDb;

        /// <summary>
        /// Watermark text. GetEmpSearchItem treats a keyword equal to this text as no keyword at
        /// all, so typing exactly this phrase searches without a keyword filter.
        /// </summary>
        public string DefaultSearch = "Type to search";
        public static string SplitKey = ",";

        /// <summary>
        /// Kept in ViewState because GetCustomKey sets it only on the first request, and
        /// AssemblyCustomKey still needs it on postbacks.
        /// </summary>
        public string CustomKey
        {
            get { return (ViewState["CustomKey"]).ToTrim(); }
            set { ViewState["CustomKey"] = value; }
        }

        public IEnumerable<TemplateControlItem> Templates { get; set; }

        /// <summary>
        /// The first read seeds the role from the credential in lower case. On every read, a
        /// non-empty "role" request key then overwrites it, so the query string always wins over
        /// the stored value.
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
        /// Same pattern as Role: the default is the credential module in lower case, and a
        /// non-empty "ApprovalFlow" request key replaces it on every read. The value is copied into
        /// EmpSearchItem.ApprovalFlow.
        /// </summary>
        public string FlowType
        {
            get
            {
                if (ViewState["ApprovalFlow"] == null)
                    ViewState["ApprovalFlow"] = Credential.Module.ToLower();
                if (!string.IsNullOrEmpty(RequestKeys["ApprovalFlow"].Trim()))
                    ViewState["ApprovalFlow"] = RequestKeys["ApprovalFlow"].Trim();
                return ViewState["ApprovalFlow"].ToString();
            }
            set { ViewState["ApprovalFlow"] = value; }
        }

        /// <summary>
        /// Drops the last dot segment of the executing assembly name and replaces the one before it
        /// with CurrentModule. For "A.B.C" the loop adds "A." at i=0 and CurrentModule at i=1,
        /// giving "A." plus the module. A name with one segment gives an empty string.
        /// </summary>
        public string OldAssemblyName
        {
            get
            {
                string[] fullName = Assembly.GetExecutingAssembly().GetName().Name.ToString(CultureInfo.InvariantCulture).Split('.');
                string assemblyName = string.Empty;

                for (int i = 0; i < fullName.Length - 1; i++)
                {
                    assemblyName += (i == fullName.Length - 2 ? CurrentModule : fullName[i] + ".");
                }

                return assemblyName;
            }
        }
        
        /// <summary>
        /// The default is Credential.Module, and a non-empty "m" request key overrides it on every
        /// read. GetEmpSearchItem runs the old module hook only while this is non-empty.
        /// </summary>
        public string CurrentModule
        {
            get
            {
                if (ViewState["SearchModule"] == null)
                    ViewState["SearchModule"] = Credential.Module;
                if (!string.IsNullOrEmpty(RequestKeys["m"].Trim()))
                    ViewState["SearchModule"] = RequestKeys["m"].Trim();
                return ViewState["SearchModule"].ToString();
            }
            set { ViewState["SearchModule"] = value; }
        }
        
        /// <summary>
        /// The default is empty, and a non-empty "mode" request key replaces it on each read. The
        /// result goes to EmpSearchItem.Mode.
        /// </summary>
        public string ShowMode
        {
            get
            {
                if (ViewState["ShowMode"] == null)
                    ViewState["ShowMode"] = "";
                if (!string.IsNullOrEmpty(RequestKeys["mode"].Trim()))
                    ViewState["ShowMode"] = RequestKeys["mode"];
                return (ViewState["ShowMode"]).ToTrim();
            }
            set
            {
                ViewState["ShowMode"] = value;
            }
        }

        /// <summary>
        /// Not stored anywhere; it is re-read from the "onsubmit" key each time. It is true only
        /// for a case-insensitive "true", and together with Multiselect it decides whether
        /// btnSelect is shown.
        /// </summary>
        public bool SubmitTogether
        {
            get
            {
                var isTogether = false;
                if (!string.IsNullOrEmpty(RequestKeys["onsubmit"].Trim()))
                    isTogether = RequestKeys["onsubmit"].Trim().ToUpper().Equals("TRUE");
                return isTogether;
            }
        }

        public string OldMethodName
        {
            get
            {
                if (ViewState["OldMethodName"] == null)
                    ViewState["OldMethodName"] = "";
                if (!string.IsNullOrEmpty(RequestKeys["method"].Trim()))
                    ViewState["OldMethodName"] = RequestKeys["method"].Trim();
                return (ViewState["OldMethodName"]).ToTrim();
            }
            set
            {
                ViewState["OldMethodName"] = value;
            }
        }

        /// <summary>
        /// These plain properties are not kept in ViewState. They start at their defaults on each
        /// request and are filled from request keys in InitControls on every load, postbacks
        /// included.
        /// </summary>
        public string CallControlName { get; set; }
        public string CloseDialog { get; set; }
        public bool Multiselect { get; set; }
        public bool ShowSelectAll { get; set; }

        /// <summary>
        /// Assembly name of the common module, taken from ModuleEntity.WebName for the signed-in
        /// module. InvokeMethod uses it as the second choice.
        /// </summary>
        protected virtual string AssemblyName
        {
            get
            {
                Eos.ModuleEntity module = new Eos.ModuleEntity() { Value = Credential.Module };
                string assemblyName = module.WebName;

                return assemblyName;
            }
        }
        /// <summary>
        /// Appends "." and CustomKey to the module value before the WebName lookup, so a
        /// customer-specific assembly is tried first. With an empty CustomKey it resolves from the
        /// same value as AssemblyName.
        /// </summary>
        protected virtual string AssemblyCustomKey
        {
            get
            {
                string custKey = Credential.Module;
                if (!string.IsNullOrEmpty(CustomKey)) custKey = custKey + "." + CustomKey;
                Eos.ModuleEntity module = new Eos.ModuleEntity() { Value = custKey };
                string assemblyName = module.WebName;

                return assemblyName;
            }
        }
        /// <summary>
        /// These column names also serve as ddlSearchBy values and as grid label ids ("lbl" plus
        /// the name). GetEmpSearchItem compares them with an upper-cased selection, so overrides
        /// must be upper case to match.
        /// </summary>
        protected virtual string EmpNo { get { return "EMP_NO"; } }
        protected virtual string EmpName { get { return "EMP_NAME"; } }
        protected virtual string IcNo { get { return "NEW_IC"; } }
        protected virtual string Department { get { return "DEPARTMENT_CODE"; } }
        protected virtual string Occupation { get { return "OCCUPATION_CODE"; } }
        protected virtual string Category { get { return "CATEGORY_CODE"; } }
        protected virtual string CostCentre { get { return "COST_CENTRE_CODE"; } }
        protected virtual string Division { get { return "DIVISION_CODE"; } }
        protected virtual string JobGrade { get { return "JOB_GRADE_CODE"; } }
        protected virtual string Section { get { return "SECTION_CODE"; } }
        protected virtual string LeaveScheme { get { return "LEAVE_SCHEME"; } }
        protected virtual string WorkGroup { get { return "WORKGROUP"; } }
        /// <summary>
        /// Row CSS classes. Even row indexes use GridViewRowCss and odd ones use
        /// GridViewAlternateRowCss; selected rows in multi-select use SelectedRowCss.
        /// </summary>
        protected virtual string SelectedRowCss { get { return "grid-view-default-selected-row"; } }
        protected virtual string GridViewRowCss { get { return "grid-view-default-row"; } }
        protected virtual string GridViewAlternateRowCss { get { return "grid-view-default-alter-row"; } }
        protected virtual string GridViewRowMouseOverCss { get { return "data-grid-default-selected-row"; } }

        #region Cross DB
        /// <summary>
        /// The getter reads only the div's visibility. The setter shows or hides both the div and
        /// the checkbox together.
        /// </summary>
        public bool CrossDb
        {
            get 
            {
                return divCrossDb.Visible;
            }
            set
            {
                divCrossDb.Visible = value;
                chkCrossDB.Visible = value;
            }
        }
        #endregion

        /// <summary>
        /// Order matters here: InitControls prepares Templates and the request options, and
        /// InitialGridViewTemplate then builds the columns and binds. On the first request that
        /// bind happens before the dropdowns and the watermark are filled, so the first search runs
        /// with empty selections.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (Context != null)
            {
                InitControls();
                InitialGridViewTemplate();

                // Dropdown items are filled only on the first request. On postbacks the lists and
                // their selections come back from the posted state.
                if (!IsPostBack)
                {
                    
                    #region Default Search
                    txtKeyWord.Attributes.Add("onfocus", string.Format("OnFocus('{0}', '{1}')", txtKeyWord.ClientID, DefaultSearch));
                    txtKeyWord.Attributes.Add("onblur", string.Format("OnBlur('{0}', '{1}')", txtKeyWord.ClientID, DefaultSearch));
                    txtKeyWord.Text = DefaultSearch;
                    #endregion

                    FillDdlSearchBy();
                    FillDdlCompany();
                    // FillDdlFilterBy must come before FillDdlFilter, because FillDdlFilter reads
                    // ddlFilterBy.SelectedValue to decide which codes to list.
                    FillDdlFilterBy();
                    FillDdlFilter();
                    FillDdlFilter1();
                }

                // Registered on every request. The CloseDialog block depends on
                // CallControlName-style request values that are re-read each time.
                RegisterJsScritpt();
            }
        }

        /// <summary>
        /// Gives each data row its client click behavior. Rows that lack either the employee number
        /// label or the name label are left without handlers.
        /// </summary>
        public virtual void GridViewRowDataBound(GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                Label lblEmpNo = (Label)e.Row.FindControl("lbl" + EmpNo);
                Label lblEmpName = (Label)e.Row.FindControl("lbl" + EmpName);

                if (lblEmpNo == null || lblEmpName == null) return;

                if (Multiselect)
                {
                    CheckBox chkChk = (CheckBox)e.Row.FindControl("chkChk");
                    // Despite its name, this is the row's normal class, chosen by parity. For
                    // RowIndex 3 it is GridViewAlternateRowCss, which MultiSelect receives as the
                    // class to go back to.
                    string mouseOverCss = (e.Row.RowIndex % 2 == 0 ? GridViewRowCss : GridViewAlternateRowCss);
                    
                    // The employee number and name are URL-encoded and the caller name is
                    // JavaScript-encoded before they are placed inside the quoted arguments of the
                    // inline call.
                    string url = "javascript:MultiSelect(this, '" + mouseOverCss + "'," +
                                 "'" + System.Web.HttpUtility.JavaScriptStringEncode(CallControlName) + "', " +
                                 "'" + Server.UrlEncode(lblEmpNo.Text.Trim()) + "'," +
                                 "'" + Server.UrlEncode(lblEmpName.Text.Trim().Replace("'", "\\'")) + "', " +
                                 "'" + chkChk.ClientID + "');";
                    e.Row.Attributes.Add("onclick", url);
                    e.Row.Attributes.Add("onmouseover", "this.style.cursor='pointer';");
                }
                else
                {
                    // Single select: clicking calls setEmpInfo with the number, the name (single
                    // quotes escaped) and the caller name. Mouse over and out swap between the
                    // hover class and the parity class.
                    string url = "javascript:setEmpInfo('" + lblEmpNo.Text + "','" + lblEmpName.Text.Replace("'", "\\'") +
                                         "','" + System.Web.HttpUtility.JavaScriptStringEncode(CallControlName) + "');";
                    e.Row.Attributes.Add("onclick", url);
                    e.Row.Attributes.Add("onmouseover", "this.style.cursor='pointer'; this.className='" + GridViewRowMouseOverCss + "'");
                    e.Row.Attributes.Add("onmouseout", (e.Row.RowIndex % 2 == 0 ? "this.style.textDecoration='none'; this.className='" + GridViewRowCss + "'" : "this.style.textDecoration='none'; this.className='" + GridViewAlternateRowCss + "'"));
                }
            }
        }
        
        /// <summary>
        /// Fetches data, updates the pager, and hides the grid when the table is null or empty. It
        /// then binds and adjusts the header checkbox and the highlight of rows that are already
        /// selected.
        /// </summary>
        public void BindData()
        {
            DataTable dataTable = GetData();
            SetPagerData(dataTable);
            gvData.Visible = dataTable != null && dataTable.Rows.Count > 0;

            gvData.DataSource = dataTable;
            gvData.DataBind();

            // The header checkbox is hidden first and shown again only when ShowSelectAll is set.
            if (Multiselect && gvData.HeaderRow != null)
            {
                var chkHeader = gvData.HeaderRow.FindControl("chkHeader");
                if (chkHeader != null) chkHeader.Visible = false;

                if (ShowSelectAll)
                {
                    if (chkHeader != null) chkHeader.Visible = true;
                }
            }

            if (Multiselect && !string.IsNullOrEmpty(hidMultiCodes.Value.Trim()))
            {
                // Codes are not trimmed one by one, so "E1, E2" leaves " E2" unmatched. Rows are
                // matched through the fixed label id lblEMP_NO by exact trimmed text.
                string[] codes = hidMultiCodes.Value.Trim().Split(',');
                if (codes.Length > 0)
                {
                    for (int i = 0; i < gvData.Rows.Count; i++)
                    {
                        Label lblEmpNo = (Label)gvData.Rows[i].FindControl("lblEMP_NO");
                        if (lblEmpNo != null)
                        {
                            if (codes.Contains(lblEmpNo.Text.Trim()))
                                gvData.Rows[i].CssClass = SelectedRowCss;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the search criteria from the controls and request-driven properties. IgnorePaging
        /// is true and GetCount is false on every item built here.
        /// </summary>
        public EmpSearchItem GetEmpSearchItem()
        {
            var empSearchItem = new EmpSearchItem
                {
                    IgnorePaging = true,
                    SignInEmpNo = Credential.UserId,
                    Filter1 = ddlFilter1.SelectedValue
                };

            empSearchItem.CrossDb = chkCrossDB.Checked;

            // The keyword goes into exactly one of the three filters chosen by ddlSearchBy. If the
            // selection matches none of them (for example, empty on the first bind), all three
            // filters are left unassigned.
            if (txtKeyWord.Text != DefaultSearch)
            {
                if (ddlSearchBy.SelectedValue.ToUpper() == EmpNo)
                {
                    empSearchItem.FilterEmpNo = txtKeyWord.Text;
                    empSearchItem.FilterEmpName = "";
                    empSearchItem.FilterIcNo = "";
                }
                else if (ddlSearchBy.SelectedValue.ToUpper() == EmpName)
                {
                    empSearchItem.FilterEmpName = txtKeyWord.Text;
                    empSearchItem.FilterEmpNo = "";
                    empSearchItem.FilterIcNo = "";

                }
                else if (ddlSearchBy.SelectedValue.ToUpper() == IcNo)
                {
                    empSearchItem.FilterEmpName = "";
                    empSearchItem.FilterEmpNo = "";
                    empSearchItem.FilterIcNo = txtKeyWord.Text;
                }
            }
            else
            {
                empSearchItem.FilterEmpNo = "";
                empSearchItem.FilterEmpName = "";
                empSearchItem.FilterIcNo = "";
            }

            if (!string.IsNullOrEmpty(ddlCompany.SelectedValue)) empSearchItem.FilterCompanyCode = ddlCompany.SelectedValue.Trim();
            // The filter field is set only when a filter-by column is chosen. Its value comes from
            // ddlFilter even when that list is empty.
            if (!string.IsNullOrEmpty(ddlFilterBy.SelectedValue))
            {
                empSearchItem.FilterFieldName = ddlFilterBy.SelectedValue.ToUpper();
                empSearchItem.FilterFieldValue = ddlFilter.SelectedValue.Trim();
            }
            empSearchItem.Mode = ShowMode;
            empSearchItem.ApprovalFlow = FlowType;
            empSearchItem.Credential = Credential;
            // The active date is sent as text in yyyy-MM-dd form, for example 2020-01-31.
            empSearchItem.LoginDate = SignInToken.ActiveDate.ToString("yyyy-MM-dd");
            empSearchItem.CurrentRole = Role;
            empSearchItem.GetCount = false;
            empSearchItem.Module = Credential.Module;

            #region Overwrite At Module EmpSearch/CustomEmployeeDetailSearch
            if (!string.IsNullOrEmpty(CurrentModule))
            {
                try
                {
                    // The hook works on a deep copy, so its changes reach the real item only when
                    // it returns true. Even then, only the SQL, the condition and LoginDate are
                    // copied back.
                    var newEmpSearchItem = CopyEmpSearchItem(empSearchItem);
                    // Uses GetEmpSearchSql unless a "method" request key names another method. A
                    // non-bool result makes the cast throw, and that error, like any hook failure,
                    // is swallowed by the catch below.
                    object result = InvokeMethodOldMethod(new object[] { newEmpSearchItem },
                                                    OldEmpSearchPartialName,
                                                    string.IsNullOrEmpty(OldMethodName.Trim()) ? "GetEmpSearchSql" : OldMethodName);
                    if (result != null && (bool)result)
                    {
                        empSearchItem.SqlByModuleLogic = newEmpSearchItem.SqlByModuleLogic;
                        empSearchItem.ConditionByModuleLogic = newEmpSearchItem.ConditionByModuleLogic;
                        empSearchItem.LoginDate = newEmpSearchItem.LoginDate;
                    }
                }
                catch
                {
                }
            }
            #endregion

            return empSearchItem;
        }

        /// <summary>
        /// Always starts with an ALL entry whose value is empty. Rows from the module's GetFilter1
        /// must have DESC and CODE columns. If the call fails, only ALL is left.
        /// </summary>
        public void FillDdlFilter1()
        {
            ddlFilter1.Items.Clear();
            ddlFilter1.Items.Add(new ListItem("- ALL -", ""));

            DataTable dt = null;
            try
            {
                var result = InvokeMethod(new object[] { Credential }, EmpSearchPartialName, "GetFilter1");
                dt = (DataTable)result;
            }
            catch { }
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                    ddlFilter1.Items.Add(new ListItem(dr["DESC"].ToTrim(), dr["CODE"].ToTrim()));
            }
        }

        /// <summary>
        /// Always offers employee number and name. NRIC is added once, and only when some template
        /// column upper-cases to IcNo, so Templates must already be set by InitControls. The
        /// default selection is the name.
        /// </summary>
        public void FillDdlSearchBy()
        {
            ddlSearchBy.Items.Clear();
            ddlSearchBy.Items.Add(new ListItem("EMP NO", EmpNo));
            ddlSearchBy.Items.Add(new ListItem("EMP NAME", EmpName));

            if (Templates != null)
                if (Templates.Count() > 0)
                    foreach (TemplateControlItem item in Templates)
                    {
                        if (item.ColName.ToUpper().Equals(IcNo))
                        {
                            ddlSearchBy.Items.Add(new ListItem("NRIC", IcNo));
                            break;
                        }
                    }

            ddlSearchBy.SelectedValue = EmpName;
        }

        /// <summary>
        /// Asks the module for the filter-by list. Any exception switches to the fixed list below.
        /// If the error happens partway through the loop, the rows already added stay ahead of the
        /// fixed entries.
        /// </summary>
        public void FillDdlFilterBy()
        {
            ddlFilterBy.Items.Clear();
            ddlFilterBy.Items.Add(new ListItem("- ALL -", ""));

            try
            {
                var result = InvokeMethod(new object[] { Credential, RequestKeys }, EmpSearchPartialName, "GetFilterByData");
                DataTable dt = (DataTable)result;
                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                        ddlFilterBy.Items.Add(new ListItem(dr["DESC"].ToTrim(), dr["CODE"].ToTrim()));
                }
            }
            catch
            {
                ddlFilterBy.Items.Add(new ListItem("Department", Department));
                ddlFilterBy.Items.Add(new ListItem("Occupation", Occupation));
                ddlFilterBy.Items.Add(new ListItem("Category", Category));
                ddlFilterBy.Items.Add(new ListItem("Cost Center", CostCentre));
                ddlFilterBy.Items.Add(new ListItem("Division", Division));
                ddlFilterBy.Items.Add(new ListItem("Job Grade", JobGrade));
                ddlFilterBy.Items.Add(new ListItem("Section", Section));
                ddlFilterBy.Items.Add(new ListItem("Scheme", LeaveScheme));
                // Compares case-sensitively with the signed-in module, so only the exact value
                // TimeSheet adds the Work Group choice.
                if (SignInToken.Module == "TimeSheet") ddlFilterBy.Items.Add(new ListItem("Work Group", WorkGroup));
            }

        }

        /// <summary>
        /// Has no ALL entry. It lists the values for the current filter-by column, first from the
        /// module and otherwise from the code table.
        /// </summary>
        public void FillDdlFilter()
        {
            ddlFilter.Items.Clear();
            
            try
            {
                var result = InvokeMethod(new object[] { Credential, ddlFilterBy.SelectedValue, RequestKeys }, EmpSearchPartialName, "GetFilterData");
                DataTable dt = (DataTable)result;
                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                        ddlFilter.Items.Add(new ListItem(dr["DESC"].ToTrim(), dr["CODE"].ToTrim()));
                }
            }
            catch
            {
                if (!string.IsNullOrEmpty(ddlFilterBy.SelectedValue))
                {
                    // Maps each filter-by column to a code category. A value that matches none of
                    // them keeps an empty category, which is still queried.
                    string category = "";
                    if (ddlFilterBy.SelectedValue == Department) category = "DEP";
                    if (ddlFilterBy.SelectedValue == Occupation) category = "OCU";
                    if (ddlFilterBy.SelectedValue == Category) category = "CAT";
                    if (ddlFilterBy.SelectedValue == CostCentre) category = "CST";
                    if (ddlFilterBy.SelectedValue == Division) category = "DIV";
                    if (ddlFilterBy.SelectedValue == JobGrade) category = "JOB";
                    if (ddlFilterBy.SelectedValue == Section) category = "SEC";
                    if (ddlFilterBy.SelectedValue == LeaveScheme) category = "LSC";
                    if (ddlFilterBy.SelectedValue == WorkGroup) category = "WGP";

                    var param = new CodeParam() { Query = { Category = category }, Field = CodeParam.Fields.ShortCode };
                    param.OrderBy = CodeParam.OrderBys.Code;
                    DataTable dt = new CodeHandler(Credential).Get(param);
                    if (dt != null)
                    {
                        foreach (DataRow dr in dt.Rows)
                            ddlFilter.Items.Add(new ListItem(dr["DESC"].ToString().Trim(), dr["CODE"].ToString().Trim()));
                    }
                }
            }

            // The list is disabled whenever no items were added. For example, when filter-by is
            // ALL, the fallback path adds nothing.
            ddlFilter.Enabled = ddlFilter.Items.Count > 0;
        }

        /// <summary>
        /// Lists companies from the code table under category "COM" after an ALL entry. There is no
        /// try block, so a handler failure propagates out of OnLoad.
        /// </summary>
        public void FillDdlCompany()
        {
            ddlCompany.Items.Clear();
            ddlCompany.Items.Add(new ListItem("- ALL -", ""));

            var param = new CodeParam() { Query = { Category = "COM" }, Field = CodeParam.Fields.ShortCode };
            DataTable dt = new CodeHandler(Credential).Get(param);
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                    ddlCompany.Items.Add(new ListItem(dr["DESC"].ToString().Trim(), dr["CODE"].ToString().Trim()));
            }
        }

        /// <summary>
        /// Reads the request options and loads module templates. It runs on every load, before the
        /// columns are built.
        /// </summary>
        public void InitControls()
        {
            // Only on the first request, because the CustomKey it sets persists in ViewState for
            // later postbacks.
            if (!IsPostBack) GetCustomKey();

            Control siteMapBar = FindSiteMapBar();
            if (siteMapBar != null) siteMapBar.Visible = false;
            CrossDb = RequestKeys["CrossDb"].ToBoolean();
            // The watermark class applies only on the first request, when the box holds
            // DefaultSearch. On postbacks the normal class is used.
            txtKeyWord.Attributes.Add("class", (IsPostBack ? "normal" : "watermark"));

            if (!string.IsNullOrEmpty(RequestKeys["call_control_name"].Trim()))
            {
                CallControlName = RequestKeys["call_control_name"].ToString(CultureInfo.InvariantCulture);
                hidCallCodeControl.Value = CallControlName;
            }

            if (!string.IsNullOrEmpty(RequestKeys["closedialog"].Trim()))
                CloseDialog = RequestKeys["closedialog"].ToString(CultureInfo.InvariantCulture);
            if (!string.IsNullOrEmpty(RequestKeys["multiselect"].Trim()))
                Multiselect = RequestKeys["multiselect"].ToString(CultureInfo.InvariantCulture).Trim().ToUpper().Equals("TRUE");
            if (!string.IsNullOrEmpty(RequestKeys["show_select_all"].Trim()))
                ShowSelectAll = RequestKeys["show_select_all"].Trim().ToUpper().Equals("TRUE");

            if (!string.IsNullOrEmpty(RequestKeys["sub_val_ctrl_name"].Trim()))
                hidValCtrlName.Value = RequestKeys["sub_val_ctrl_name"].Trim();
            if (!string.IsNullOrEmpty(RequestKeys["sub_txt_ctrl_name"].Trim()))
                hidTxtCtrlName.Value = RequestKeys["sub_txt_ctrl_name"].Trim();
            // The select button appears only when both onsubmit=true and multiselect=true were
            // passed.
            btnSelect.Visible = SubmitTogether && Multiselect;
            #region Old Module
            try
            {
                // If either module call throws, Templates stays at its per-request default of
                // null, and InitDefaultTemplates then supplies the columns.
                InvokeMethod(new object[] { Credential, Page }, EmpSearchPartialName, "InitControls");
                object res = InvokeMethod(new object[] { Credential, RequestKeys }, EmpSearchPartialName, "GetTemplates");
                Templates = (IEnumerable<TemplateControlItem>)res;
            }
            catch { }
            #endregion
            InitDefaultTemplates();
        }

        /// <summary>
        /// Builds columns only when no module supplied them. It adds the fixed columns and then
        /// adds layout rows by role, or all layout rows when none match the role.
        /// </summary>
        public virtual void InitDefaultTemplates()
        {
            if (Templates == null)
            {
                var _templates = new List<TemplateControlItem>();
                _templates.Add(new TemplateControlItem() { ColNum = 1, HeaderText = "Emp No", ColName = EmpNo, Width = 100, FieldType = "Label" });
                _templates.Add(new TemplateControlItem() { ColNum = 2, HeaderText = "Emp Name", ColName = EmpName, FieldType = "Label" });

                // The posted checkbox state is already applied during OnLoad, so a cross-database
                // search shows the company columns instead of the hired date.
                if (!chkCrossDB.Checked)
                    _templates.Add(new TemplateControlItem() { ColNum = 3, HeaderText = "Hired Date", ColName = "HIRED_DATE", Width = 120, FieldType = "Label" });
                else
                {
                    _templates.Add(new TemplateControlItem() { ColNum = 3, HeaderText = "Emp Company", ColName = "EMPCOM", Width = 120, FieldType = "Label" });
                    _templates.Add(new TemplateControlItem() { ColNum = 4, HeaderText = "Sub Company", ColName = "SUBCOM", Width = 120, FieldType = "Label" });
                }

                DataTable dt = GetDefaultLayoutList();
                // Extra columns start at 4. In the cross-database case the first extra column ties
                // with Sub Company at 4, and the stable OrderBy in InitialGridViewTemplate keeps
                // them in list order.
                int colNum = 4;
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Single quotes in the role are doubled for the DataTable filter expression.
                    // With role "hr", only rows whose ROLE is hr are used, if there are any.
                    var layoutDTByRole = dt.Select("ROLE = '" + (Role ?? "").Replace("'", "''") + "'");

                    if (layoutDTByRole.Any())
                    {
                        foreach (var dr in layoutDTByRole)
                        {
                            string ColName = dr["DISPLAY_NAME"].ToString().Trim();

                            string ColOName = dr["FIELD_NAME"].ToString().Trim();
                            // A field already present is skipped without using a column number.
                            // For example, a layout row for EMP_NO is dropped, and the next new
                            // field still gets 4 in the non-cross case.
                            if (_templates.Find(x => x.ColName == ColOName) != null) continue;
                            if (string.IsNullOrEmpty(ColName)) ColName = ColOName;
                            var itmTemplate = new TemplateControlItem()
                            {
                                ColNum = colNum,
                                HeaderText = ColName,
                                ColName = ColOName,
                                FieldType = "Label"
                            };
                            _templates.Add(itmTemplate);
                            colNum++;
                        }
                    }
                    else
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            string ColOName = dr["FIELD_NAME"].ToString().Trim();
                            string ColName = dr["DISPLAY_NAME"].ToString().Trim();
                            if (_templates.Find(x => x.ColName == ColOName) != null) continue;
                            if (string.IsNullOrEmpty(ColName)) ColName = ColOName;
                            var itmTemplate = new TemplateControlItem()
                            {
                                ColNum = colNum,
                                HeaderText = ColName,
                                ColName = ColOName,
                                FieldType = "Label"
                            };
                            _templates.Add(itmTemplate);
                            colNum++;

                        }
                    }
                }
                Templates = _templates;
            }
        }

        /// <summary>
        /// Rebuilds the grid columns from Templates on every load, then binds. When Templates is
        /// null or empty, the grid is neither changed nor bound.
        /// </summary>
        public void InitialGridViewTemplate()
        {
            if (Templates != null && Templates.Count() > 0)
            {
                gvData.Columns.Clear();
                #region Checkbox
                if (Multiselect)
                {
                    // The same field object from tempGV is added, placing the checkbox column
                    // before all template columns.
                    DataControlField newField = tempGV.Columns[0];
                    gvData.Columns.Add(newField);
                }
                #endregion

                IEnumerable<TemplateControlItem> templates = Templates.OrderBy(itmTemp => itmTemp.ColNum);
                // Stored back in sorted order, so later readers such as FillDdlSearchBy see the
                // columns ordered by ColNum.
                Templates = templates.ToArray();

                foreach (TemplateControlItem item in templates.ToArray())
                {
                    var template = new TemplateField { HeaderText = item.HeaderText };
                    template.ItemStyle.VerticalAlign = VerticalAlign.Middle;
                    template.ItemStyle.HorizontalAlign = HorizontalAlign.Left;
                    // The label id "lbl" plus the column name is what GridViewRowDataBound and
                    // BindData look up in each row.
                    var templateItem = new TemplateItem() { ColName = item.ColName, Id = "lbl" + item.ColName };
                    if (item.Width != 0) template.ItemStyle.Width = Unit.Pixel(item.Width);
                    template.ItemTemplate = new GvLabelTemplate(templateItem);
                    gvData.Columns.Add(template);
                }

                BindData();
            }
        }

        /// <summary>
        /// Calls the named method on the custom-key assembly and returns its result if it does not
        /// throw. Otherwise it tries the common assembly. When both throw, the last exception is
        /// wrapped in a CustomException. A null return from a successful call is passed through
        /// unchanged.
        /// </summary>
        public object InvokeMethod(object[] objParam, string callFullName, string methodName)
        {
            bool isFound = false, isFound1 = false;
            object result = null;
            Exception lastException = null;

            #region Custom Module
            try
            {
                result = ((DynamicUtil)ReflectionUtilSingleton.Instance).InvokeMethod(AssemblyCustomKey
                                                , AssemblyCustomKey + callFullName
                                                , methodName
                                                , objParam);
                isFound = true;
                return result;
            }
            catch (Exception ex)
            {
                lastException = ex;
            }
            #endregion

            #region Common Module
            try
            {
                result = ((DynamicUtil)ReflectionUtilSingleton.Instance).InvokeMethod(AssemblyName
                                                , AssemblyName + callFullName
                                                , methodName
                                                , objParam);
                isFound1 = true;
                return result;
            }
            catch (Exception ex)
            {
                lastException = ex;
            }
            #endregion

            if (!isFound && !isFound1)
            {
                var customException = new CustomException { Exception = lastException, ExceptionType = ExceptionType.WBWDU1000 };
                throw customException;
            }
            return result;
        }

        /// <summary>
        /// Calls only the old assembly, with no fallback. Any exception reaches the caller.
        /// </summary>
        public object InvokeMethodOldMethod(object[] objParam, string callFullName, string methodName)
        {
            return ((DynamicUtil)ReflectionUtilSingleton.Instance).InvokeMethod(OldAssemblyName
                                          , OldAssemblyName + callFullName
                                          , methodName
                                          , objParam);
        }

        /// <summary>
        /// Initializes the module token, stores it in the session instance under the token's name,
        /// and copies its CustomKey into ViewState when one is set. A result that is not a
        /// BaseToken makes the casts throw.
        /// </summary>
        public void GetCustomKey()
        {
            var handler = new ModuleHandler(Credential, false);
            object result = handler.InitializeToken(Credential);

            WebReflectionUtilSingleton.Instance.SetSessionInstance(((BaseToken)result).Name, result);

            if (!string.IsNullOrEmpty(((BaseToken)result).CustomKey)) CustomKey = ((BaseToken)result).CustomKey;
        }

        /// <summary>
        /// Makes a deep copy by a serialize and deserialize round trip. The stream is rewound
        /// before it is read back. Everything reachable from the item must be serializable, or this
        /// throws and GetEmpSearchItem skips the module hook.
        /// </summary>
        public static EmpSearchItem CopyEmpSearchItem(EmpSearchItem other)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(memoryStream, other);
                memoryStream.Position = 0;

                return (EmpSearchItem)formatter.Deserialize(memoryStream);
            }
        }

        /// <summary>
        /// Loads the EmpSearch layout rows for the System module. InitDefaultTemplates expects
        /// ROLE, FIELD_NAME and DISPLAY_NAME columns in them.
        /// </summary>
        public DataTable GetDefaultLayoutList()
        {
            var param = new LayoutParam() { Query = { Module = "System", Type = "System".ToLower(), GroupName = "EmpSearch" } };
            DataTable LayoutDT = new LayoutHandler(Credential).Get(param);

            return LayoutDT;
        }

        /// <summary>
        /// The pager is optional. Without it, BindData just binds the full table.
        /// </summary>
        public virtual void SetPagerData(DataTable dt)
        {
            if (custPager != null) custPager.SetPager(dt, null, gvData);
        }

        public virtual void RegisterJsScritpt()
        {
            #region CloseDialog
            if (!string.IsNullOrEmpty(CloseDialog))
            {
                var jScrpt = new StringBuilder();

                // Keeps only the text before the first parenthesis as the parent function name.
                // For example, "closeEmp(1)" becomes "closeEmp", and the arguments are dropped.
                string paramCall = CloseDialog.Contains("(")
                                     ? CloseDialog.Substring(0, CloseDialog.IndexOf('(')).Trim()
                                     : CloseDialog.Trim();

                jScrpt.Append(" <script type='text/javascript'> \n  ");
                jScrpt.Append("    function CloseDialog() { \n  ");
                jScrpt.Append("         parent['" + System.Web.HttpUtility.JavaScriptStringEncode(paramCall) + "'](); \n  ");
                jScrpt.Append("     } \n  ");
                jScrpt.Append(" </script> \n  ");

                // The key includes ClientID, so each page registers this block at most once per
                // request.
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "empSearch" + ClientID, jScrpt.ToString());
            }
            #endregion

            #region Multiselect
            // Only on the first request: once the document is ready, the script pulls the parent's
            // current codes and descriptions into the hidden fields and calls SelectRows. Any
            // error is shown in an alert.
            if (!IsPostBack && Multiselect && !string.IsNullOrEmpty(CallControlName))
            {
                var jScrpt = new StringBuilder();

                jScrpt.Append(" <script type='text/javascript'> \n  ");
                jScrpt.Append(" $(document).ready(function () { \n  ");
                jScrpt.Append(" try { \n  ");
                jScrpt.Append("     if (parent != null) { \n  ");
                jScrpt.Append("         var codeName = 'getSelectedValues' + document.getElementById('" + hidCallCodeControl.ClientID + "').value;  \n  ");
                jScrpt.Append("         var code = parent[codeName](); \n  ");
                jScrpt.Append("         document.getElementById('" + hidMultiCodes.ClientID + "').value = code; \n  ");
                jScrpt.Append("         var descName = 'getSelectedDescs' + document.getElementById('" + hidCallCodeControl.ClientID + "').value;  \n  ");
                jScrpt.Append("         var desc = parent[descName](); \n  ");
                jScrpt.Append("         document.getElementById('" + hidMultiDescs.ClientID + "').value = desc; \n  ");
                jScrpt.Append("         SelectRows(); \n  ");
                jScrpt.Append("     } \n  ");
                jScrpt.Append(" } catch(e) { alert(e); }  \n  ");
                jScrpt.Append(" });\n  ");
                jScrpt.Append(" </script> \n  ");

                Page.ClientScript.RegisterClientScriptBlock(GetType(), "multiEmps" + ClientID, jScrpt.ToString());
            }
            #endregion
        }
        /// <summary>
        /// Builds the criteria and asks the module's GetData first. Any exception falls back to
        /// EmpSearchManager. A non-null result that is not a DataTable makes the final cast throw
        /// out of this method.
        /// </summary>
        public virtual DataTable GetData()
        {
            EmpSearchItem empSearchItem = GetEmpSearchItem();

            object result = null;

            try
            {
                result =  InvokeMethod(new object[] { Credential, Templates, empSearchItem, RequestKeys }, EmpSearchPartialName, "GetData");
            }
            catch
            {
                DataTable dt = new EmpSearchManager(Credential).Get(empSearchItem);
                result = dt;
            }
            return (DataTable)result;
        }
    }
}
