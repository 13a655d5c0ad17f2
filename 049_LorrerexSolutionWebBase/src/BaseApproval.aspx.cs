/*
 * Builds an editable approval grid whose columns, data source, save rules and drop-down contents
 * come from a module-specific controller and view, reached by name through InvokeMethod. Every
 * request reloads the template table and rebuilds the grid columns in Page_Load, so click handlers
 * always run against a populated grid. BindData fetches rows or reuses the copy cached in
 * ViewState, swaps coded values for their descriptions and wires client-side change tracking.
 * Saving copies control values back into the bound rows and checks required fields, then keeps
 * only touched rows and passes them to PreSave and Save. Export rebuilds the rows under
 * header-text columns and sends them to an Excel report.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Data;
using Lorrerex.Misc.Attributes;
using static Lorrerex.Misc.Extensions;
using Lorrerex.Misc.Utils;
using static Lorrerex.Shared.Resource;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.Web.Base.Reports;
using Lorrerex.Solution.Web.Base.Approval;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Web.Base
{
    /// <summary>
    /// Tags the page with the admin, hr, hr-sub and sup roles; sup users can open it, but
    /// InitControls hides the copy, change and upload flow buttons from them.
    /// </summary>
    [RoleAttribute("admin,hr,hr-sub,sup")]
    public class BaseApproval : ApprovalBasePage
    {
        protected BaseUiDialog uiEmployeeSearch;
        protected BaseUiDialog uiFlowCopy;
        protected ScriptManager ScriptManager1;
        protected HtmlTable tblBody;
        protected HtmlContainerControl trFlowType;
        protected Label lblFlowType;
        protected DropDownList ddlFlowType;
        protected HtmlContainerControl trCategory;
        protected Label lblCategory;
        protected DropDownList ddlCategory;
        protected HtmlContainerControl trCategoryTo;
        protected Label lblToCategory;
        protected BaseUiMultiSelect uiToCategories;
        protected HtmlContainerControl trEmployee;
        protected BaseDataFilter filter;
        protected HtmlContainerControl trRange;
        protected Label lblRange;
        protected DropDownList ddlRange;
        protected Button btnQuery;
        protected Button btnSave;
        protected HtmlTable pnlAdvance;
        protected Label lblSortBy;
        protected DropDownList ddlSortBy;
        protected Label lblEmp;
        protected TextBox txtEmp;
        protected Label lblSup;
        protected TextBox txtSup;
        protected Button btnSearch;
        protected Button btnCopyFlow;
        protected Button btnChangeFlow;
        protected Button btnUploadFlow;
        protected Button btnExport;
        protected BaseUiDialog uiCopyFlow;
        protected BaseUiDialog uiChangeFlow;
        protected BaseUiDialog uiUploadFlow;
        protected ImageButton ibtnEmpSearch;
        /// <summary>
        /// Its columns are cleared and rebuilt on every request from the template rows; column 0 is
        /// always the column taken from tempGV, and columns 1 onward follow _templateProperties in
        /// order.
        /// </summary>
        protected BaseCustomGridView gvData;
        /// <summary>
        /// Only its first column is used; that column is copied into gvData as column 0, and the
        /// code below looks up the hidIsChanged hidden field in it.
        /// </summary>
        protected BaseCustomGridView tempGV;
        protected BaseCustomPager custPager;

        /// <summary>
        /// Appended to AssemblyName to give the name of the controller type that InvokeMethod calls
        /// for init, template processing, drop-down filling, row binding and saving.
        /// </summary>
        private const string ApprovalControllerPartialName = ".Approval.ApprovalController";

        /// <summary>
        /// Signature of the fallback source InvokeFillDropDown uses when the controller does not
        /// fill a list itself; it is only called when an ApprovalItem is supplied.
        /// </summary>
        public delegate DataTable GetDropDownData(Shared.Tokens.CredentialToken credential, ApprovalItem approvalItem);
        #region Build

        /// <summary>
        /// Template rows for the visible grid columns, sorted by ColNum; in a category view the
        /// _QUERY and _MENU columns are removed, so index j - 1 always matches grid column j.
        /// </summary>
        private TemplateControlItem[] _templateProperties = null;

        /// <summary>
        /// Column definitions returned by the view's ReadXml for the current module; reloaded on
        /// every request in InitControls.
        /// </summary>
        public DataTable Templates { get; set; }

        internal string AssemblyName
        {
            get
            {
                // Worked out again from SignInToken.Module on each access, so every InvokeMethod
                // call targets the web assembly of the signed-in module.
                ModuleEntity module = new ModuleEntity { Value = SignInToken.Module };
                string name = module.WebBaseName;

                return name;
            }
        }

        private DataTable Data
        {
            get
            {
                // Returns a copy of the cached table, so edits made during binding never touch
                // ViewState; without a cache it fetches through GetData, which also fills the
                // cache.
                return ViewState["DataTable"] != null ? (ViewState["DataTable"] as DataTable).Copy() : GetData().ToTable();
            }
        }

        protected void Page_Init(object sender, EventArgs e)
        {
            // Runs in Init, before Page_Load, so the filter's grouping settings are in place
            // before InitControls and the grid binding read the filter.
            object filterGrouping = InvokeMethod(new object[] { Credential }, ".Approval.ApprovalView", "GetGrouping");
            filter.MapFieldGroupingSetting = filterGrouping as List<MapFieldItem>;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, including postbacks, because the template table and dynamic
            // columns are not kept between requests.
            InitControls();

            if (!IsPostBack)
            {
                // The drop-downs are filled only on the first request and keep their items in
                // ViewState afterwards; each is filled only if its row is visible.
                FillDdlGrouping();

                if (trFlowType.Visible)
                    FillDdlFlowType();

                if (trCategory.Visible)
                    FillDdlCategory();

                if (trRange.Visible)
                    FillDdlRange();
            }

            // Rebuilds and binds the grid before any click handler runs, which is why
            // btnSave_Click can read gvData.DataSource.
            InitialGridViewTemplate();
        }

        protected void InitControls()
        {
            // Pressing Enter in the form triggers Save.
            Form.DefaultButton = btnSave.UniqueID;

            InvokeMethod(new object[] { Credential, Page }, ".Approval.ApprovalController", "InitControls");

            // A data query value takes priority; otherwise the selected flow type names the
            // module. On the first request this runs before FillDdlFlowType, so the selection is
            // whatever the list holds at that moment.
            string Module = !string.IsNullOrEmpty(Request["data"]) ? Request["data"] : ddlFlowType.SelectedValue;

            object objReturn = InvokeMethod(new object[] { Credential, Module }, ".Approval.ApprovalView", "ReadXml");
            Templates = (DataTable)objReturn;

            // Builds the employee list once and stores it in ApprovalContext; the export later
            // uses it to turn supervisor numbers into names.
            InitialEmpList();
            // Must run before InitialGridViewTemplate converts Templates into TemplateControlItem
            // objects, or the forced Visible flags would not take effect.
            SetDefaultTemplate();

            // Target categories can be chosen only when CopyFlow is "2"; the copy button is shown
            // for "1" or "2" and hidden for sup users.
            trCategoryTo.Visible = (SignInToken.CopyFlow == "2");
            btnCopyFlow.Visible = (Credential.Role != "sup" && (SignInToken.CopyFlow == "1" || SignInToken.CopyFlow == "2"));
            btnChangeFlow.Visible = (Credential.Role != "sup" && (SignInToken.ChangeAppr == "1" || SignInToken.ChangeAppr == "2"));
            btnUploadFlow.Visible = (Credential.Role != "sup" && SignInToken.UploadFlow == "1");
        }
        /// <summary>
        /// 建立表格
        /// </summary>
        protected void InitialGridViewTemplate()
        {
            if (Templates != null && Templates.Rows.Count > 0)
            {
                // Requires template rows; with none, no columns are built and no data is bound on
                // that request.
                _templateProperties = Templates.ToCollection<TemplateControlItem>().ToArray();

                // Lets the controller adjust the template items before any column is created.
                ProcessTemplate();

                gvData.Columns.Clear();
                DataControlField col = tempGV.Columns[0];
                gvData.Columns.Add(col);

                IEnumerable<TemplateControlItem> orderTemp = _templateProperties.OrderBy(itmTemp => itmTemp.ColNum);

                // When a category is picked, _QUERY and _MENU columns are left out. The same test
                // appears again in the loop below, so the filtered _templateProperties lines up
                // with the added columns.
                bool hasCategory = !string.IsNullOrEmpty(ddlCategory.SelectedValue.ToTrim());
                _templateProperties = orderTemp.Where(f => !(hasCategory && (f.ColName.ToTrim().ToUpper().Contains("_QUERY") || f.ColName.ToTrim().ToUpper().Contains("_MENU")))).ToArray();
                // Iterates the unfiltered sorted set and repeats the filter inside the loop, so
                // the result matches _templateProperties.
                TemplateControlItem[] fields = orderTemp.ToArray();

                #region add controls

                foreach (TemplateControlItem field in fields)
                {
                    if (hasCategory && (field.ColName.ToTrim().ToUpper().Contains("_QUERY") || field.ColName.ToTrim().ToUpper().Contains("_MENU")))
                        continue;

                    TemplateField item = new TemplateField();
                    // Each template row becomes one TemplateField whose controls TemplateHelper
                    // builds from that row's properties.
                    TemplateHelper.InitialTemplate(SignInToken, Credential, item, field);
                    gvData.Columns.Add(item);
                }

                #endregion

                // Keys must be set before BindData so the grid rows carry their table ids.
                SetDataKeys();
                if (filter.IsPostBackGrouping() || filter.IsPostBackEmpLookUp())
                {
                    // When the filter's grouping posted back, the employee lookup is rebound first
                    // so it reflects the new grouping.
                    if (filter.IsPostBackGrouping()) filter.BindEmpLookUp();
                }
                BindData(false, false);
            }
        }

        /// <summary>
        /// Preselects the first item of the first mapping multi-select when it has items.
        /// </summary>
        private void FillDdlGrouping()
        {
            BaseUiMultiSelect multiSelect = filter.GetMapFieldMultiSelect(0);
            if (multiSelect != null && multiSelect.Items.Count > 0)
                multiSelect.SelectedIndex = 0;
        }

        private void FillDdlCategory()
        {
            InvokeFillDropDown(ddlCategory, "FillDdlCategory", "DESC", "CODE", null, null);
            // The target category list is built from the category list just filled, so it must
            // come after it.
            FillDdlToCategories();
        }

        private void FillDdlToCategories()
        {
            uiToCategories.Items.Clear();

            foreach (ListItem item in ddlCategory.Items)
            {
                string Value = item.Value.Trim();
                string Text = item.Text.Trim();
                // Skips entries with a blank value, so an empty placeholder option never becomes a
                // copy target.
                if (String.IsNullOrEmpty(Value)) continue;
                uiToCategories.Items.Add(new ListItem(Text, Value));
            }
        }

        private void FillDdlFlowType()
        {
            InvokeFillDropDown(ddlFlowType, "FillDdlFlowType", "DESC", "CODE", null, null);
        }

        private void FillDdlRange()
        {
            InvokeFillDropDown(ddlRange, "FillDdlRange", "DESC", "CODE", null, null);
        }

        protected void BindData(bool isSave, bool isSearch)
        {

            // Header values must be published before GetData, so the fetch sees the current flow
            // type, category, range and filter.
            SetGetHeaderControlValue(isSearch);
            // Saves and filter postbacks fetch fresh rows; paging and plain rebuilds reuse the
            // cached copy.
            DataTable dt = (isSave || filter.IsPostBackControl()) ? GetData().ToTable() : Data;

            DataTable dtCode = null;

            #region Get Code

            List<string> codeCategories = new List<string>();

            // Gathers every code category named in the template so all descriptions can be loaded
            // in a single CodeHandler call.
            foreach (DataRow row in Templates.Rows)
            {
                string _CodeCategory = row["CodeCategory"].ToString().Trim();

                if (!String.IsNullOrEmpty(_CodeCategory))
                {
                    codeCategories.Add(_CodeCategory);
                }
            }
            if (codeCategories.Count > 0)
            {
                CodeHandler handler = new CodeHandler(Credential);
                CodeParam param = new CodeParam();

                param.Query.InCategory = codeCategories;

                dtCode = handler.Get(param);
            }


            #endregion

            DataTable dtOrderTemplates = Templates.Copy();
            dtOrderTemplates.Columns.Add("OrderNum", typeof(int));

            foreach (DataRow dr in dtOrderTemplates.Rows)
            {
                dr["OrderNum"] = dr["ColNum"];
            }

            DataRow[] rows = dtOrderTemplates.Select("EXPORT is null or EXPORT <> 'false'", "OrderNum");
            if (rows.Any())
            {
                dtOrderTemplates = rows.CopyToDataTable();
            }
            else
            {
                dtOrderTemplates.Clear();
            }

            foreach (DataRow dataRow in dt.Rows)
            {
                foreach (DataColumn col in dt.Columns)
                {
                    // For label columns with a code category, the stored code is replaced by its
                    // description. Example: a code M with a matching CODE and CATEGORY row shows
                    // that row's DESC; with no match it stays the trimmed code M.
                    DataRow[] dr = Templates.Select("ColName='" + col.ColumnName + "'");
                    if (dr.Length == 0) continue;

                    string ColName = ((String)dr[0]["ColName"]).ToTrim();
                    string FieldType = ((String)dr[0]["FieldType"]).ToTrim();
                    string CodeCategory = ((String)dr[0]["CodeCategory"]).ToTrim();

                    if (dtCode != null && dtCode.Rows.Count > 0)
                    {
                        if (!String.IsNullOrEmpty(CodeCategory) && FieldType.ToLower().Equals("label"))
                        {
                            string code = dataRow[ColName].ToTrim();
                            // Single quotes are doubled so a code or category that contains one
                            // does not break the DataTable filter expression.
                            DataRow[] code_rows = dtCode.Select("CODE = '" + code.Replace("'", "''") + "' AND CATEGORY = '" + CodeCategory.Replace("'", "''") + "'");
                            if (code_rows.Any())
                            {
                                code = code_rows[0]["DESC"].ToTrim();
                            }
                            dataRow[col.ColumnName] = code;
                        }
                    }
                }
            }
            // Paging is set before binding so the grid shows only the current page of dt.
            custPager.SetPager(dt, null, gvData);
            // An empty result hides the grid entirely.
            gvData.Visible = dt.Rows.Count > 0;
            gvData.DataSource = dt.DefaultView;
            gvData.DataBind();

            for (int i = 0; i < gvData.Rows.Count; i++)
            {
                // Every editable control in a row calls ChangedExist with this row's hidden field
                // id, so the client can mark the row as edited before Save reads the field.
                string clientId = gvData.Rows[i].Cells[0].FindControl("hidIsChanged").ClientID;

                string onPropertyChange = "ChangedExist('" + clientId + "', this);";

                // Starts at 1 because column 0 is the fixed tempGV column and holds no template
                // field.
                for (int j = 1; j < gvData.Columns.Count; j++)
                {
                    string fieldName, fieldType;
                    int controlCount;
                    fieldName = _templateProperties[j - 1].ColName;
                    fieldType = _templateProperties[j - 1].FieldType;
                    controlCount = _templateProperties[j - 1].ControlCount;

                    if (fieldType == "TextBox")
                    {
                        int ctlIdx = 0;
                        // ControlCount 0 checks one control named txt plus the field name with no
                        // suffix; ControlCount 2 checks _1 and then _2, and the break stops before
                        // a third pass.
                        while (ctlIdx <= controlCount)
                        {
                            string txtIdentity = controlCount > 0 ? "_" + (ctlIdx + 1) : "";

                            TextBox txt = (TextBox)gvData.Rows[i].Cells[j].FindControl("txt" + fieldName + txtIdentity);
                            if (txt != null)
                            {
                                txt.Attributes.Add("OnKeyDown", onPropertyChange);
                                txt.Attributes.Add("OnMouseDown", onPropertyChange);
                            }

                            ctlIdx++;
                            if (controlCount == ctlIdx) break;
                        }
                    }
                    else if (fieldType == "DropDownList")
                    {
                        DropDownList ddl = (DropDownList)gvData.Rows[i].Cells[j].FindControl("ddl" + fieldName);
                        if (ddl != null)
                        {
                            // Uses DataItemIndex to take the row's value from the bound view and
                            // selects it only when the list contains it, so unknown values leave
                            // the default selection.
                            string Value = dt.DefaultView.ToTable().Rows[gvData.Rows[i].DataItemIndex][fieldName].ToTrim();
                            if (ddl.Items.FindByValue(Value) != null) ddl.SelectedValue = Value;
                            ddl.Attributes.Add("OnChange", onPropertyChange);
                        }
                    }
                    else if (fieldType == "CheckBox")
                    {
                        CheckBox chk = (CheckBox)gvData.Rows[i].Cells[j].FindControl("chk" + fieldName);
                        if (chk != null)
                            chk.Attributes.Add("onclick", onPropertyChange);
                    }
                }
            }

            #region Employee Query

            if (gvData != null && gvData.Rows.Count > 0)
            {
                for (int i = 0; i < gvData.Rows.Count; i++)
                {
                    string hidClientId = gvData.Rows[i].FindControl("hidIsChanged").ClientID;

                    for (int j = 0; j < gvData.Columns.Count; j++)
                    {
                        ControlCollection collection = gvData.Rows[i].Cells[j].Controls;

                        if (collection.Count > 0)
                        {
                            foreach (Object controlItem in collection)
                            {

                                if (controlItem != null && controlItem.GetType() == typeof(TextBox))
                                {
                                    TextBox txt = (TextBox)controlItem;
                                    // Text boxes whose client id holds SUPERVISOR_CODE, or both
                                    // SUP and STIN, get key and change handlers that open the
                                    // employee picker and point it at the row's change flag.
                                    if (txt.ClientID.ToUpper().Contains("SUPERVISOR_CODE") || (txt.ClientID.ToUpper().Contains("SUP") && txt.ClientID.ToUpper().Contains("STIN")))
                                    {
                                        txt.Attributes.Add("onkeyup", "return OpenUiEmployee('" + txt.ClientID + "', '" + hidClientId + "', event);");
                                        txt.Attributes.Add("onkeydown", "return OpenUiEmployee('" + txt.ClientID + "', '" + hidClientId + "',event);");
                                        txt.Attributes.Add("onkeypress", "return OpenUiEmployee('" + txt.ClientID + "', '" + hidClientId + "',event);");
                                        txt.Attributes.Add("onchange", "return OpenUiEmployee('" + txt.ClientID + "', '" + hidClientId + "',event);");
                                    }
                                }
                            }
                        }
                    }

                }
            }

            #endregion  
        }

        protected DataView GetData()
        {
            // The view builds its DataView from the current template items, so _templateProperties
            // must already be set.
            object obj = InvokeMethod(new object[] { Credential, _templateProperties }, ".Approval.ApprovalView", "ReturnView");
        
            DataView dv = (DataView)obj;
            // Sorts by employee number when the sort list selects EmpNo, otherwise by employee
            // name.
            dv.Sort = ddlSortBy.SelectedValue == EmpParam.OrderBys.EmpNo.ToString() ? "EMP_NO" : "EMP_NAME" ;

            // The sorted rows are cached so later binds without a fresh fetch show the same order.
            ViewState["DataTable"] = dv.ToTable();

            return (DataView)obj;
        }

        private void ProcessTemplate()
        {
            InvokeMethod(new object[] {  _templateProperties }, ApprovalControllerPartialName, "ProcessTemplate");
        }

        protected void SetGetHeaderControlValue(bool isSearch)
        {
            // Gathers the header selections and stores them in ApprovalContext under
            // sHeaderControl. It runs before each fetch and before each drop-down fill.
            ApprovalViewBasePage.HeaderControlValue headerControl = new ApprovalViewBasePage.HeaderControlValue();
            headerControl.Request = Request["data"];
            headerControl.FlowType = ddlFlowType.SelectedValue.Trim();
            headerControl.Category = ddlCategory.SelectedValue.Trim();
            headerControl.Range = ddlRange.SelectedValue.Trim();
            // The filter's criteria apply only when the employee row and the filter are both
            // visible; otherwise an empty filter item is used.
            headerControl.FilterItem = (trEmployee.Visible && filter.Visible) ? filter.FilterItem : new DataFilterItem();

            // The target flow type is always the selected flow type.
            headerControl.ToFlowType = ddlFlowType.SelectedValue.Trim();
            if (uiToCategories.Visible)
            {
                headerControl.ToCategories = uiToCategories.Values.Trim();
            }

            // An employee search replaces the filter criteria with an empty item, so the typed
            // text is the only employee condition.
            if (isSearch && !string.IsNullOrEmpty(txtEmp.Text.Trim()))
            {
                headerControl.FilterItem = new DataFilterItem();
                headerControl.EmpSearch = txtEmp.Text.Trim();
            }

            // A supervisor search keeps any existing filter item and only adds the supervisor
            // text.
            if (isSearch && !string.IsNullOrEmpty(txtSup.Text.Trim()))
            {
                if (headerControl.FilterItem == null)
                    headerControl.FilterItem = new DataFilterItem();

                headerControl.SupSearch = txtSup.Text.Trim();
            }
            ApprovalContext.Current["sHeaderControl"] = headerControl;
        }

        /// <summary>
        /// 设置Key字段
        /// </summary>
        public void SetDataKeys()
        {
            if (_templateProperties != null && _templateProperties.Any())
            {
                // Each distinct non-empty TableId becomes a data key name; template rows without a
                // TableId add no key.
                IEnumerable<string> tableIds = _templateProperties.Where(prop => !string.IsNullOrEmpty(prop.TableId)).
                    Select(prop => prop.TableId).Distinct();
                gvData.DataKeyNames = tableIds.ToArray();
            }
        }

        #endregion

        #region Save
        /// <summary>
        /// 储存前事件，如检查数据是否合法，处理特别数据
        /// </summary>
        private bool InvokePreSave(DataView data)
        {
            // Returns the controller's verdict on the changed rows; a false result leaves an
            // explanation in ApprovalContext under ErrorMsg.
            return (bool)InvokeMethod(new object[] { Credential, data }, ApprovalControllerPartialName, "PreSave");
        }

        /// <summary>
        /// 储存数据事件
        /// </summary>
        private bool InvokeSave(DataView data)
        {
            // Same contract as PreSave: true on success, false with ErrorMsg set.
            return (bool)InvokeMethod(new object[] { Credential, data }, ApprovalControllerPartialName, "Save");
        }
        #endregion

        #region Util

        private object InvokeMethod(object[] objParam, string callFullName, string methodName)
        {
            DynamicUtil du = ReflectionUtilSingleton.Instance;
            // The type name is AssemblyName followed by the partial name, so the same calls reach
            // the controller or view of whichever module is signed in.
            return du.InvokeMethod(AssemblyName, AssemblyName + callFullName, methodName, objParam);
        }
        private void InvokeFillDropDown(DropDownList ddl, string method, string dataTextField, string dataValueField, GetDropDownData getDefaultData, ApprovalItem approvalItem)
        {
            // Header values are published first so the controller's fill method sees the current
            // selections.
            SetGetHeaderControlValue(false);
            object obj = InvokeMethod(new object[] { Credential, ddl }, ApprovalControllerPartialName, method);

            // A true result means the controller filled the list itself. Null or false falls back
            // to the default data, and with a null approvalItem, as in every call here, the list
            // is simply emptied.
            if (obj == null || !(bool)obj)
            {
                DataTable dt = new DataTable();
                if (approvalItem != null)
                {
                    dt = getDefaultData(Credential, approvalItem);
                }
                ddl.Items.Clear();
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Each item shows its text with the value in brackets, for example DESC
                    // [CODE], and uses the trimmed value as the key.
                    ddl.Items.AddRange(dt.AsEnumerable().Select(dr => new ListItem()
                    {
                        Text = dr[dataTextField].ToString().Trim() + " [" + dr[dataValueField].ToString().Trim() + "]",
                        Value = dr[dataValueField].ToString().Trim()
                    }).ToArray());
                }
            }
        }

        private void SetDefaultTemplate()
        {
            // Changes the in-memory template only, and only when an AdSignOn setting exists or
            // MenuSetup is "1".
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["AdSignOn"]) || SignInToken.MenuSetup == "1")
            {
                if (Templates != null && Templates.Rows.Count > 0)
                {
                    foreach (DataRow field in Templates.Rows)
                    {
                        // WIN_ID columns are forced visible when AdSignOn is "1", and _MENU
                        // columns when MenuSetup is "1".
                        if ((field["ColName"].ToTrim().ToUpper().Contains("WIN_ID") && ConfigurationManager.AppSettings["AdSignOn"].ToTrim() == "1") ||
                            (field["ColName"].ToTrim().ToUpper().Contains("_MENU") && SignInToken.MenuSetup == "1"))
                        {
                            field["Visible"] = "True";
                        }

                    }
                }
            }
        }

        private void InitialEmpList()
        {
            // Built only when no EmpList is present yet; later requests reuse the stored list.
            if (ApprovalContext.Current["EmpList"] == null)
            {
                ApprovalItem approvalItem = new ApprovalItem();
                approvalItem.Module = SignInToken.Module;    

                ApprovalContext.Current["EmpList"] = GetEmpList(approvalItem);
            }
        }


        public List<EmpEntity> GetEmpList(ApprovalItem approvalItem)
        {
            List<EmpEntity> empList = new List<EmpEntity>();

            EmpHandler handler = new EmpHandler(Credential);
            EmpParam param = new EmpParam()
            {
                Query = { TerminationDate = DateTime.Parse(SignInToken.Period.Substring(0, 4) + "-" + SignInToken.Period.Substring(4, 2) + "-01") },
                OrderBy = EmpParam.OrderBys.EmpNo,
                Field = EmpParam.Fields.Closed
            };
            // Only number, name and alias are requested, the three values an EmpEntity holds.
            param.Column.CustomField = "EMP_NO,EMP_NAME,EMP_ALIAS";
            DataTable dt = handler.Get(param);
            if (dt != null)
            {
                empList.AddRange(dt.AsEnumerable().Select(m => new EmpEntity()
                {
                    EmpNo = m["EMP_NO"].ToTrim(),
                    EmpName = m["EMP_NAME"].ToTrim(),
                    EmpAlias = m["EMP_ALIAS"].ToTrim()
                }));


                dt.Dispose();
            }
            dt = new EmpManager(Credential).GetCrossCompanyEmployee("", "");
            if (dt != null)
            {
                // Cross-company employees are added only if their EMPID is not already in the
                // list, so a local record always wins over a duplicate.
                foreach (DataRow m in dt.Rows.Cast<DataRow>().Where(dr => empList.All(a => a.EmpNo != dr["EMPID"].ToTrim())))
                {
                    empList.Add(new EmpEntity()
                    {
                        EmpNo = m["EMPID"].ToTrim(),
                        EmpName = m["EMPNAME"].ToTrim(),  
                        EmpAlias = m["EMPNAME"].ToTrim(), 
                    });
                }
                dt.Dispose(); 
            }
            return empList;
        }
        #region Generate Report

        private void GenerateReport(DataTable dt)
        {
            var args = new BaseReportParam
            {
                ReportId = -1,
                ReportName = "Approval",
                ReportFormat = Lorrerex.Shared.Resource.ReportFormat.Excel,
                Template = "Approval.xls",
                Data = dt
            };
            var provider = new BaseWebReportProvider
            {
                Credential = Credential,
                Path = HttpContext.Current.Request.MapPath("~/Template/Report/")
            };

            provider.Generate(args);
        }
        #endregion
        #endregion
        #region Events
        protected void gvData_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // All row-level formatting is handed to the controller unchanged.
            InvokeMethod(new object[] { sender, e }, ApprovalControllerPartialName, "gvData_RowDataBound");
        }

        protected void dropDownList_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetGetHeaderControlValue(false);
            InvokeMethod(new object[] { sender, e }, ApprovalControllerPartialName, "dropDownList_SelectedIndexChanged");

            // The controller may change state, so the grid is rebuilt from freshly fetched rows.
            BindData(true, false);
        }

        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            gvData.PageSize = e.CurrentPageSize;
            custPager.PageSize = e.CurrentPageSize;
            // Pager numbers start at 1 and grid indexes at 0, so page 3 becomes index 2; any value
            // below 1 becomes index 0.
            gvData.PageIndex = e.CurrentPageNumber < 1 ? 0 : (e.CurrentPageNumber - 1);
            BindData(false, false);
        }

        protected void btnQuery_Click(object sender, EventArgs e)
        {
            // Clearing both search boxes means the query uses only the header drop-downs and
            // filter.
            txtEmp.Text = "";
            txtSup.Text = "";
            BindData(true, false);
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {

            if (_templateProperties != null && _templateProperties.Any())
            {
                // Still holds the view bound during Page_Load, so values typed in the grid can be
                // copied back into its rows.
                DataView dv = (DataView)gvData.DataSource;

                if (dv == null || dv.Count == 0) return;

                DataTable dtChanged = dv.Table;

                // Marks every row Unchanged, so the rows the loop below writes to can be told
                // apart from those it never touches.
                dtChanged.AcceptChanges();

                // Adding a column leaves row states unchanged; the column carries each row's
                // client change flag on to the controller.
                dtChanged.Columns.Add("IS_CHANGED");

                if (dv.Count > 0)
                {
                    for (int i = 0; i < gvData.Rows.Count; i++)
                    {
                        string empNo = string.Empty;

                        for (int j = 1; j < gvData.Columns.Count; j++)
                        {
                            // Hidden fields are neither copied back nor checked.
                            if (!_templateProperties[j - 1].Visible) continue;
                            string fieldName = _templateProperties[j - 1].ColName;
                            // The row's employee number is read from its EMP_NO control and used
                            // to find the matching bound row.
                            if (fieldName == "EMP_NO")
                                empNo = GetControlValue(_templateProperties[j - 1], gvData.Rows[i], j);

                            string requiredValue = string.Empty;

                            foreach (DataRowView drv in dv)
                            {
                                if (drv["EMP_NO"].ToTrim() == empNo)
                                {
                                    HiddenField hidIsChanged = (HiddenField)gvData.Rows[i].Cells[0].FindControl("hidIsChanged");
                                    if (hidIsChanged != null && !string.IsNullOrEmpty(hidIsChanged.Value.Trim()))
                                    {
                                        drv["IS_CHANGED"] = hidIsChanged.Value.Trim();
                                    }

                                    // The bound row is updated from the grid control, which also
                                    // marks that row as changed.
                                    drv[fieldName] = GetControlValue(_templateProperties[j - 1], gvData.Rows[i], j);

                                    if (!String.IsNullOrEmpty(_templateProperties[j - 1].RequiredByColNum))
                                    {
                                        // RequiredByColNum holds 1-based column numbers. With "3",
                                        // template index 2 is read from grid column 3, and if that
                                        // value is filled while this field is empty, the save
                                        // stops with a prompt naming the employee.
                                        string[] reqNum = _templateProperties[j - 1].RequiredByColNum.Split(',');
                                        foreach (string number in reqNum)
                                        {
                                            if (number.ToInt() > 0)
                                            {
                                                requiredValue = GetControlValue(_templateProperties[number.ToInt() - 1], gvData.Rows[i], number.ToInt());
                                                if (string.IsNullOrEmpty(dv[i].Row[fieldName].ToTrim()) && !string.IsNullOrEmpty(requiredValue.ToTrim()))
                                                {
                                                    MsgBox.Prompt(Page, "Please fill in " + _templateProperties[j - 1].HeaderText + " when " + _templateProperties[number.ToInt() - 1].HeaderText + " has value. [" + empNo + "]");
                                                    return;
                                                }
                                            }
                                        }
                                    }
                                    // Only the first bound row with a matching employee number is
                                    // updated.
                                    break;
                                }
                            }
                            // Any empty required visible field stops the save before anything is
                            // sent to the controller.
                            if (_templateProperties[j - 1].Required && string.IsNullOrEmpty(dv[i].Row[fieldName].ToTrim()))
                            {
                                MsgBox.Prompt(Page, _templateProperties[j - 1].HeaderText + " is required field.");
                                return;
                            }
                        }
                    }

                    #region Delete Data
                    // Deletes rows still Unchanged. Each deletion shifts the indexes, so the scan
                    // starts again from 0, and only rows the loop wrote to are left.
                    for (int i = 0; i < dv.Count; i++)
                    {
                        if (dv[i].Row.RowState == DataRowState.Unchanged)
                        {
                            dv.Delete(i);
                            i = -1;
                        }
                    }

                    // Committing the deletes removes those rows for good, so PreSave and Save
                    // receive only the changed rows.
                    dv.Table.AcceptChanges();
                    #endregion
                }

                if (!InvokePreSave(dv))
                {
                    MsgBox.Prompt(Page, ApprovalContext.Current["ErrorMsg"].ToString());
                    return;
                }

                if (!InvokeSave(dv))
                {
                    MsgBox.Prompt(Page, ApprovalContext.Current["ErrorMsg"].ToString());
                    return;
                }

                // Uses the controller's SaveSuccessMsg when it is non-empty, otherwise a fixed
                // default.
                string saveSuccessMsg = !string.IsNullOrEmpty(ApprovalContext.Current["SaveSuccessMsg"].ToString()) ?
                    ApprovalContext.Current["SaveSuccessMsg"].ToString() : "Record saved successfully.";

                MsgBox.Prompt(Page, saveSuccessMsg);

                // After saving, the grid is refetched, and an active employee or supervisor search
                // is applied again.
                bool isSearch = !string.IsNullOrEmpty(txtEmp.Text.Trim()) || !string.IsNullOrEmpty(txtSup.Text.Trim());

                BindData(true, isSearch);

            }
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            BindData(true, true);
        }

        protected void btnExport_Click(object sender, EventArgs e)
        {
            // Depends on InitialEmpList having stored the list earlier in the session.
            List<EmpEntity> EmpList = (List<EmpEntity>)ApprovalContext.Current["EmpList"];
            // Always fetches fresh rows in the current sort order, whatever page the grid shows.
            DataTable dt = GetData().ToTable();

            DataTable dtOrderTemplates = Templates.Copy();
            dtOrderTemplates.Columns.Add("OrderNum", typeof(int));

            foreach (DataRow dr in dtOrderTemplates.Rows)
            {
                dr["OrderNum"] = dr["ColNum"];
            }

            DataRow[] rows = dtOrderTemplates.Select("EXPORT is null or EXPORT <> 'false'", "OrderNum");
            if (rows.Any())
            {
                dtOrderTemplates = rows.CopyToDataTable();
            }
            else
            {
                dtOrderTemplates.Clear();
            }
            DataTable NewData = new DataTable("datasource");
            DataTable dtCode = null;

            List<string> codeCategories = new List<string>();

            foreach (DataRow row in Templates.Rows)
            {
                string _CodeCategory = row["CodeCategory"].ToString().Trim();

                if (!String.IsNullOrEmpty(_CodeCategory))
                {
                    codeCategories.Add(_CodeCategory);
                }
            }
            if (codeCategories.Count > 0)
            {
                CodeHandler handler = new CodeHandler(Credential);
                CodeParam param = new CodeParam();

                param.Query.InCategory = codeCategories;

                dtCode = handler.Get(param);
            }

            foreach (DataRow dr in dtOrderTemplates.Rows)
            {
                try
                {
                    // Export columns are named by header text, so two template rows with the same
                    // header make the add fail; the user is told column names must be unique and
                    // no report is produced.
                    NewData.Columns.Add(dr["HeaderText"].ToTrim(), typeof(string));
                }
                catch (Exception ex)
                {
                    MsgBox.Prompt(Page, ex.Message, default(PromptTypes), null, default(PromptActions), "Column name must be unique", null);
                    return;
                }
                // Supervisor columns get an extra column named by the header plus " Name", placed
                // right after them, to hold resolved employee names.
                if (dr["ColName"].ToTrim().Contains("SUPERVISOR_CODE"))
                    NewData.Columns.Add(dr["HeaderText"].ToTrim() + " Name", typeof(string));
                if (dr["ColName"].ToTrim().Contains("STIN"))
                    NewData.Columns.Add(dr["HeaderText"].ToTrim() + " Name", typeof(string));
            }

            foreach (DataRow dr in dt.Rows)
            {
                DataRow newRow = NewData.NewRow();
                foreach (DataColumn dc in NewData.Columns)
                {
                    // Template rows are found by header text; the added " Name" columns match no
                    // template row, so this pass skips them and they are filled only by the
                    // supervisor lookups below.
                    DataRow[] tmpRow = Templates.Select("HeaderText='" + dc.ColumnName.Replace("'", "''") + "'");
                    if (tmpRow.Length == 0) continue;
                    string ColName = ((String)tmpRow[0]["ColName"]).ToTrim();
                    string FieldType = ((String)tmpRow[0]["FieldType"]).ToTrim();
                    string CodeCategory = ((String)tmpRow[0]["CodeCategory"]).ToTrim();

                    newRow[dc.ColumnName] = dr[ColName].ToString().Trim();
                    if (dtCode != null && dtCode.Rows.Count > 0)
                    {
                        if (!String.IsNullOrEmpty(CodeCategory) && FieldType.ToLower().Equals("label"))
                        {
                            string code = dr[ColName].ToTrim();
                            DataRow[] code_rows = dtCode.Select("CODE = '" + code.Replace("'", "''") + "' AND CATEGORY = '" + CodeCategory.Replace("'", "''") + "'");
                            if (code_rows.Any())
                            {
                                code = code_rows[0]["DESC"].ToTrim();
                            }
                            newRow[dc.ColumnName] = code;
                        }
                    }
                    // Supervisor values may list several numbers separated by commas. For A1,B2,
                    // where only A1 is known, the name column gets A1's name, a comma, then the
                    // invalid employee number message.
                    if (ColName.Contains("SUPERVISOR_CODE") && !string.IsNullOrEmpty(dr[ColName].ToTrim()))
                    {
                        string supNos = dr[ColName].ToString().Trim();
                        if (supNos.Contain(","))
                        {
                            string[] supNo = supNos.Split(',');
                            string supName = "";
                            foreach (string eNo in supNo)
                            {
                                var entity = EmpList.Find(o => o.EmpNo.Equals(eNo));
                                if (entity != null)
                                    supName += (string.IsNullOrEmpty(supName) ? "" : ",") + entity.EmpName;
                                else supName += (string.IsNullOrEmpty(supName) ? "" : ",") + string.Format(Alert.Invalid, "emp no");
                            }
                            newRow[dc.ColumnName + " Name"] = supName.Trim();
                        }
                        else
                        {
                            var entity = EmpList.Find(o => o.EmpNo.Equals(supNos));
                            if (entity != null)
                                newRow[dc.ColumnName + " Name"] = entity.EmpName.Trim();
                            else newRow[dc.ColumnName + " Name"] = string.Format(Alert.Invalid, "emp no");
                        }
                    }
                    // STIN columns get the same resolution from numbers to names as supervisor
                    // code columns.
                    if (ColName.Contains("STIN") && !string.IsNullOrEmpty(dr[ColName].ToTrim()))
                    {
                        string supNos = dr[ColName].ToString().Trim();
                        if (supNos.Contain(","))
                        {
                            string[] supNo = supNos.Split(',');
                            string supName = "";
                            foreach (string eNo in supNo)
                            {
                                var entity = EmpList.Find(o => o.EmpNo.Equals(eNo));
                                if (entity != null)
                                    supName += (string.IsNullOrEmpty(supName) ? "" : ",") + entity.EmpName;
                                else supName += (string.IsNullOrEmpty(supName) ? "" : ",") + string.Format(Alert.Invalid, "emp no");
                            }
                            newRow[dc.ColumnName + " Name"] = supName.Trim();
                        }
                        else
                        {
                            var entity = EmpList.Find(o => o.EmpNo.Equals(supNos));
                            if (entity != null)
                                newRow[dc.ColumnName + " Name"] = entity.EmpName.Trim();
                            else newRow[dc.ColumnName + " Name"] = string.Format(Alert.Invalid, "emp no");
                        }
                    }
                }
                NewData.Rows.Add(newRow);
            }
            // The rebuilt table, with export columns in ColNum order, goes to the Excel report.
            GenerateReport(NewData);
        }

        #endregion

        /// <summary>
        /// A page method with session access that the client can call. It prepends 1=1 to the raw
        /// parameter text and returns that string AES-encrypted through EncryptUtil.
        /// </summary>
        [System.Web.Services.WebMethod(true)]
        public static string GetParams(string rawParams)
        {
            //将参数加密
            string encryParams = EncryptUtil.AesEncrypt("1=1" + rawParams);

            return encryParams;
        }
    }
}
