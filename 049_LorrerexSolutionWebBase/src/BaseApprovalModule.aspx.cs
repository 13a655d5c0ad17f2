namespace Lorrerex.Solution.Web.Base
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Lorrerex.Misc;
    using Lorrerex.Misc.Attributes;
    using Lorrerex.Misc.Utils;
    using Lorrerex.Solution.Shared.Entities;
    using Lorrerex.Solution.Shared.Handlers;
    using Lorrerex.Solution.Shared.Params;
    using Lorrerex.Solution.Web.Base.Approval;
    using Lorrerex.Solution.Web.Base.Controls;
    using Lorrerex.Solution.Shared.Core.Entities;
    using Lorrerex.Web.Controls;
    using Lorrerex.Web.Controls.GridViewTemplate;
    using Lorrerex.Web.Misc.MsgBoxs;

    /// <summary>
    /// Credential, SignInToken, ModuleToken and RequestKeys come from the base page chain; state
    /// that must survive between requests is kept in ViewState under TColumns, DynamicColumnCount
    /// and ModuleColumnIndex.
    /// </summary>
    [RoleAttribute("admin,hr,hr-sub,sup")]
    public class BaseApprovalModule : ApprovalBasePage
    {
        protected Button btnQuery;
        /// <summary>
        /// Employee selector whose SelectedEmployee drives both BindData and btnSave_Click; both
        /// return without doing anything while it is empty.
        /// </summary>
        protected BaseDataFilter ddlGrouping;
        protected Button btnSave;
        /// <summary>
        /// One item per enabled module; the item template supplies hidModule, hidFlow, hidCategory,
        /// hidStaticColumn and the gvData grid, all looked up by ID.
        /// </summary>
        protected DataList dlModules;
        protected BaseUiDialog uiCopyFlow;
        protected Button btnCopyFlow;
        protected BaseUiDialog uiEmployeeSearch;

        /// <summary>
        /// Approval template for each "module,flow" key, with each item kept as a dictionary of its
        /// non-null property values. InitControls writes it on the first request only. It returns
        /// null when nothing is stored, and BindData and btnSave_Click enumerate it without a null
        /// check, so InitControls must have run in an earlier request or in the same one.
        /// </summary>
        private Dictionary<string, List<Dictionary<string, object>>> Columns
        {
            get
            {
                if (ViewState["TColumns"] == null) return null;
                return (Dictionary<string, List<Dictionary<string, object>>>)ViewState["TColumns"];
            }
            set
            {
                ViewState["TColumns"] = value;
            }
        }

        /// <summary>
        /// Number of dynamic approver columns for each module's grid, keyed by module code. When
        /// nothing is stored, the getter returns a new empty dictionary that is not saved, so
        /// callers read no count and fall back to 0.
        /// </summary>
        private Dictionary<string, int> DynamicColumnCount
        {
            get
            {
                if (ViewState["DynamicColumnCount"] == null) return new Dictionary<string, int>();
                return (Dictionary<string, int>)ViewState["DynamicColumnCount"];
            }
            set
            {
                ViewState["DynamicColumnCount"] = value;
            }
        }

        /// <summary>
        /// Employee whose approval settings are shown and saved.
        /// </summary>
        public string SelectedEmployee
        {
            get
            {
                return ddlGrouping.SelectedEmployee;
            }
        }

        /// <summary>
        /// Module code from the "module" request key, or Credential.Module when that key is missing
        /// or empty.
        /// </summary>
        public string FixModule
        {
            get
            {
                string module = RequestKeys["module"];
                if (string.IsNullOrEmpty(module)) module = Credential.Module;
                return module;
            }
        }

        /// <summary>
        /// Runs before Page_Load so the selector already has its module token and the list of
        /// employees this user may choose from.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            ddlGrouping.ModuleToken = ModuleToken;
            ddlGrouping.EmpSource = GetDataFilterEmp();
        }

        /// <summary>
        /// The employee-name map and the module table are rebuilt on every request, while the
        /// ViewState templates are built only once. BindData also runs on postbacks, before the
        /// click handlers, so the dynamic text boxes and hidden fields are recreated with the same
        /// IDs and btnSave_Click can read their posted values.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            LogUtil.WriteLog("0. Start" + DateTime.Now.ToString());
            #region Employees
            EmpHandler empHandler = new EmpHandler(Credential);
            EmpParam empParam = new EmpParam() { Field = EmpParam.Fields.EmpNoName };
            empParam.Column.CustomField = "EMP_NO, EMP_NAME, EMP_ALIAS";
            System.Data.DataTable dtEmp = empHandler.Get(empParam);
            Employees = new Dictionary<string, string>();
            // Employees maps EMP_NO to EMP_NAME. If a number appears twice, the first row wins. A
            // null or empty table leaves the map empty, and GetEmpName then returns "" for every
            // number.
            if (dtEmp != null && dtEmp.Rows.Count > 0)
            {
                foreach (System.Data.DataRow dr in dtEmp.Rows)
                {
                    string empNo = dr["EMP_NO"].ToTrim();
                    string empName = dr["EMP_NAME"].ToTrim();
                    if (!Employees.ContainsKey(empNo))
                        Employees.Add(empNo, empName);
                }
            }
            #endregion
            LogUtil.WriteLog("1. After Init Employee List" + DateTime.Now.ToString());
            #region Get Modules
            System.Data.DataTable dt = GetModules();
            LogUtil.WriteLog("2. After Get Modules " + DateTime.Now.ToString());
            #endregion
            #region Init Controls
            // Templates and the column layout go into ViewState only on the first request;
            // postbacks reuse them, so the layout stays as it was when the page was first opened.
            if (!IsPostBack)
            {
                LogUtil.WriteLog("3. Before Init Controls " + DateTime.Now.ToString());
                InitControls(dt);
                LogUtil.WriteLog("4. After Init Controls " + DateTime.Now.ToString());
            }
            #endregion
            LogUtil.WriteLog("5. Before BindData " + DateTime.Now.ToString());
            BindData(dt);
            LogUtil.WriteLog("6. After BindData" + DateTime.Now.ToString());
        }

        /// <summary>
        /// Writes the edited approvers back. Nothing happens when no employee is selected. The
        /// ViewState templates are first turned back into TemplateControlItem objects, just as
        /// BindData does. Then every grid row marked as changed, in every module item, is walked
        /// column by column.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            string empNo = ddlGrouping.SelectedEmployee;
            if (string.IsNullOrEmpty(empNo)) return;
            #region Create current Column
            Dictionary<string, List<TemplateControlItem>> ColumnItems = new Dictionary<string, List<TemplateControlItem>>();
            foreach (KeyValuePair<string, List<Dictionary<string, object>>> moduleItems in Columns)
            {
                List<TemplateControlItem> columnItems = new List<TemplateControlItem>();
                foreach (Dictionary<string, object> controlItem in moduleItems.Value)
                {
                    TemplateControlItem itemControl = new TemplateControlItem();
                    foreach (KeyValuePair<string, object> kvpItem in controlItem)
                    {
                        // Each stored property is restored by name. Names that TemplateControlItem
                        // does not have, and values that are nested dictionaries, are skipped, so
                        // those properties keep their defaults.
                        System.Reflection.PropertyInfo propInfo = typeof(TemplateControlItem).GetProperty(kvpItem.Key);
                        if (propInfo == null) continue;
                        object o = kvpItem.Value;
                        if (o is Dictionary<string, object>) continue;
                        propInfo.SetValue(itemControl, o, null);
                    }
                    columnItems.Add(itemControl);
                }
                ColumnItems.Add(moduleItems.Key, columnItems);
            }
            #endregion
            #region Start Save
            // dlModules and each gvData were rebuilt by BindData in this request's Page_Load, so
            // the controls found below hold the values posted from the browser.
            foreach (DataListItem item in dlModules.Items)
            {
                HiddenField hidFlow = (HiddenField)item.FindControl("hidFlow");
                HiddenField hidCategory = (HiddenField)item.FindControl("hidCategory");
                HiddenField hid = (HiddenField)item.FindControl("hidModule");
                BaseCustomGridView gridView = (BaseCustomGridView)item.FindControl("gvData");
                string currentModule = hid.Value.Trim();
                int totalDynamicColumns = 0;
                if (DynamicColumnCount.ContainsKey(currentModule))
                    totalDynamicColumns = DynamicColumnCount[currentModule];
                // One handler per module item; Credential.Module is switched to that module before
                // any record is written.
                ApprovalHandler handler = new ApprovalHandler(Credential);
                Credential.Module = currentModule; //set module for apply immedietly
                for (int rIndex = 0; rIndex < gridView.Rows.Count; rIndex++)
                {
                    Label lblModule = (Label)gridView.Rows[rIndex].FindControl("lblCODE");
                    Label lblFlow = (Label)gridView.Rows[rIndex].FindControl("lblFLOW");
                    Label lblCategory = (Label)gridView.Rows[rIndex].FindControl("lblCATEGORY");
                    // This is the marker FillChildGvData adds to cell 0 and wires to ChangedExist;
                    // rows whose marker is not "1" are skipped entirely, even if their boxes hold
                    // values.
                    HiddenField hidIsChanged = (HiddenField)gridView.Rows[rIndex].FindControl("hidIsChanged");
                    if (!hidIsChanged.Value.Trim().Equals("1")) continue; //for save
                    string currModule = lblModule.Text.Trim();
                    string curFlow = lblFlow.Text.Trim();
                    string curCategory = lblCategory.Text.Trim();
                    // The key is built as module + "," + flow, the same shape GetData uses; a
                    // module and flow pair with no template got an empty list in InitControls.
                    List<TemplateControlItem> approvalItems = ColumnItems[currModule + "," + curFlow];
                    #region DicColumnIndex
                    Dictionary<string, ApprovalByEmpColumnItem> DicColumnIndex =
                        new Dictionary<string, ApprovalByEmpColumnItem>();
                    // Maps approver column names to their 1-based dynamic column index for this
                    // module; if the module has no entry, the map stays empty and every cIndex
                    // below stays 0.
                    if (ModuleColumnIndex.ContainsKey(currentModule))
                        DicColumnIndex = ModuleColumnIndex[currentModule];
                    #endregion
                    foreach (TemplateControlItem item2 in approvalItems)
                    {
                        #region check Supervisor or standin sup?
                        string currColName = item2.ColName;
                        int totalControl = item2.ControlCount;
                        int cIndex = 0;
                        #region replace col index
                        // If the column name is not indexed, cIndex stays 0 and the lookups below
                        // search cell 2, the Category column.
                        foreach (KeyValuePair<string, ApprovalByEmpColumnItem> columnIndex in DicColumnIndex)
                        {
                            if (columnIndex.Value.ColName.Equals(currColName))
                            {
                                cIndex = columnIndex.Value.Index;
                                break;
                            }
                        }
                        #endregion
                        bool isSup = false;
                        int? levelNo = null;
                        int? levelStinNo = null;
                        if (currColName.Trim().ToUpper().Contains("SUPERVISOR_CODE"))
                        {
                            isSup = true;
                            levelNo = (currColName.Trim().ToUpper().Replace("SUPERVISOR_CODE", "")).ToInt();
                        } else if (currColName.Trim().ToUpper().Contains("STIN") && currColName.Trim().ToUpper().Contains("_SUP"))
                        {
                            isSup = true;
                            string[] level = currColName.Trim().ToUpper().Replace("STIN", "").Replace("SUP", "").Split('_');
                            levelStinNo = (level[0]).ToInt();
                            levelNo = (level[1]).ToInt();
                        }
                        #endregion
                        // A ControlCount of 0 means one box named after the column; otherwise
                        // there are ControlCount boxes with suffixes 1 to ControlCount, matching
                        // the IDs FillChildGvData creates.
                        if (totalControl == 0)
                        {
                            // Dynamic column 1 sits in cell 3, after Module, Flow and Category,
                            // hence cIndex + 2.
                            TextBox txtEmp = (TextBox)gridView.Rows[rIndex].Cells[cIndex + 2].FindControl(currColName);
                            HiddenField hidEmp = (HiddenField)gridView.Rows[rIndex].Cells[cIndex + 2].FindControl("hid" + currColName);
                            int? approvalId = hidEmp.Value.ToIntNull();
                            string empSupNo = txtEmp.Text.Trim();
                            if (isSup)
                            {
                                ApprovalEntity data = new ApprovalEntity() { Id = approvalId };
                                // The hidden field holds the existing record ID. No ID and a
                                // number typed means insert. An ID and a number means an update of
                                // SupNo only. An ID and an empty box means delete. No ID and an
                                // empty box changes nothing.
                                if (!approvalId.HasValue && !string.IsNullOrEmpty(empSupNo))
                                {
                                    data.Module = currModule;
                                    data.Flow = curFlow;
                                    data.Level = levelNo;
                                    data.StinLevel = levelStinNo;
                                    data.EmpNo = empNo;
                                    data.SupNo = empSupNo;
                                    // Category is set only when the row has one, which matches the
                                    // display filter in FillChildGvData that treats a null or
                                    // empty CATEGORY as "no category".
                                    if (!string.IsNullOrEmpty(curCategory))
                                        data.Category = curCategory; 
                                    handler.Insert(data, true);
                                }
                                else if (approvalId.HasValue && !string.IsNullOrEmpty(empSupNo))
                                {
                                    data.SupNo = empSupNo;
                                    handler.Update(data, true);
                                }
                                else if (approvalId.HasValue && string.IsNullOrEmpty(empSupNo))
                                {
                                    handler.Delete(data, true);
                                }
                            }
                        }
                        else
                        {
                            // Same insert, update and delete rules, applied to each numbered box
                            // of the column in turn, each with its own hidden record ID.
                            for (int seqNo = 1; seqNo <= totalControl; seqNo++)
                            {
                                TextBox txtEmp = (TextBox)gridView.Rows[rIndex].Cells[cIndex + 2].FindControl(currColName + seqNo.ToString());
                                HiddenField hidEmp = (HiddenField)gridView.Rows[rIndex].Cells[cIndex + 2].FindControl("hid" + currColName + seqNo.ToString());
                                int? approvalId = hidEmp.Value.ToIntNull();
                                string empSupNo = txtEmp.Text.Trim();
                                if (isSup)
                                {
                                    ApprovalEntity data = new ApprovalEntity() { Id = approvalId };
                                    if (!approvalId.HasValue && !string.IsNullOrEmpty(empSupNo))
                                    {
                                        data.Module = currModule;
                                        data.Flow = curFlow;
                                        data.Level = levelNo;
                                        data.StinLevel = levelStinNo;
                                        data.EmpNo = empNo;
                                        data.SupNo = empSupNo;
                                        data.SortNo = 1;
                                        if (!string.IsNullOrEmpty(curCategory))
                                            data.Category = curCategory;
                                        handler.Insert(data, true);
                                    }
                                    else if (approvalId.HasValue && !string.IsNullOrEmpty(empSupNo))
                                    {
                                        data.SupNo = empSupNo;
                                        handler.Update(data, true);
                                    }
                                    else if (approvalId.HasValue && string.IsNullOrEmpty(empSupNo))
                                    {
                                        handler.Delete(data, true);
                                    }
                                }

                            }
                        }

                    }
                }
            }
            #endregion
            // Rebinds from freshly read modules and approval records, so the hidden fields carry
            // the IDs of records just inserted and the name labels show the new approvers.
            BindData(GetModules());
            MsgBox.Prompt(this, "Record has been saved.");
        }

        protected void btnQuery_Click(object sender, EventArgs e)
        {
            // Rebuilds the module grids for the currently selected employee from freshly read
            // modules and approval records.
            BindData(GetModules());
        }

        /// <summary>
        /// Builds the grids for the selected employee, binding nothing when none is selected. It
        /// reads the employee's approval records once. Then, for each module item, it sets up the
        /// grid columns, creates one grid row per flow or per flow and category, and passes the
        /// rows to FillChildGvData, which adds the editors.
        /// </summary>
        private void BindData(System.Data.DataTable dt)
        {
            string empNo = ddlGrouping.SelectedEmployee;
            if (string.IsNullOrEmpty(empNo)) return;
            dlModules.DataSource = dt;
            dlModules.DataBind();
            #region Get Approval Existed
            ApprovalHandler APPROVAL_HANDLER = new ApprovalHandler(Credential);
            ApprovalParam APPROVAL_Param = new ApprovalParam();
            APPROVAL_Param.Query.EmpNo = empNo;
            // One query covers all modules; FillChildGvData narrows it in memory for each row and
            // column with DataTable.Select.
            System.Data.DataTable dtApproval = APPROVAL_HANDLER.Get(APPROVAL_Param);
            #endregion
            #region Convert Module
            Dictionary<string, List<TemplateControlItem>> ColumnItems = new Dictionary<string, List<TemplateControlItem>>();
            foreach (KeyValuePair<string, List<Dictionary<string, object>>> moduleItems in Columns)
            {
                List<TemplateControlItem> columnItems = new List<TemplateControlItem>();
                foreach (Dictionary<string, object> controlItem in moduleItems.Value)
                {
                    TemplateControlItem itemControl = new TemplateControlItem();
                    foreach (KeyValuePair<string, object> kvpItem in controlItem)
                    {
                        System.Reflection.PropertyInfo propInfo = typeof(TemplateControlItem).GetProperty(kvpItem.Key);
                        if (propInfo == null) continue;
                        object o = kvpItem.Value;
                        if (o is Dictionary<string, object>) continue;
                        propInfo.SetValue(itemControl, o, null);
                    }
                    columnItems.Add(itemControl);
                }
                ColumnItems.Add(moduleItems.Key, columnItems);
            }
            #endregion
            #region Init for each module
            LogUtil.WriteLog("5. After Bind First GV " + DateTime.Now.ToString());
            foreach (DataListItem item in dlModules.Items)
            {
                HiddenField hidStaticColumn = (HiddenField)item.FindControl("hidStaticColumn");
                HiddenField hidFlow = (HiddenField)item.FindControl("hidFlow");
                HiddenField hidCategory = (HiddenField)item.FindControl("hidCategory");
                HiddenField hid = (HiddenField)item.FindControl("hidModule");
                BaseCustomGridView gvData = (BaseCustomGridView)item.FindControl("gvData");
                int totalDynamicColumns = 0;
                string currentModule = hid.Value.Trim();
                if (DynamicColumnCount.ContainsKey(currentModule))
                    totalDynamicColumns = DynamicColumnCount[currentModule];
                #region DicColumnIndex
                Dictionary<string, ApprovalByEmpColumnItem> DicColumnIndex =
                    new Dictionary<string, ApprovalByEmpColumnItem>();
                if (ModuleColumnIndex.ContainsKey(currentModule))
                    DicColumnIndex = ModuleColumnIndex[currentModule];
                #endregion
                #region Init Template gvData
                InitTemplates(gvData, totalDynamicColumns, DicColumnIndex);
                #endregion
                #region dtSub
                // Copy followed by Clear keeps all columns of the module table, including CODE,
                // FLOW and CATEGORY, but no rows, giving the grid an empty source of the same
                // shape.
                System.Data.DataTable dtSub = dt.Copy();
                dtSub.Clear();
                #endregion
                #region Get Flow
                Dictionary<string, string> dicFlows = new Dictionary<string, string>();
                // hidFlow and hidCategory are read as comma-separated "key=name" pairs, the shape
                // GetModules writes; "A=First,B=Second" gives keys A and B with display names
                // First and Second.
                string[] dicFlowArray = hidFlow.Value.Split(',');
                Dictionary<string, string> moduleCategories = new Dictionary<string, string>();
                // An empty category string leaves moduleCategories empty, which selects the
                // one-row-per-flow layout below.
                if (!string.IsNullOrEmpty(hidCategory.Value.Trim()))
                {
                    string[] str = hidCategory.Value.Trim().Split(',');
                    foreach (string s in str)
                    {
                        string val = s.Split('=')[0];
                        string val1 = s.Split('=')[1];
                        if (!moduleCategories.ContainsKey(val))
                            moduleCategories.Add(val, val1);
                    }
                }

                bool hasCategory = false;
                foreach (string fFlows in dicFlowArray)
                {
                    string eachFlows = fFlows.Split('=')[0];
                    string eachName = fFlows.Split('=')[1];
                    dicFlows.Add(eachFlows, eachName);
                }
                #region Bind Subs

                foreach (KeyValuePair<string, string> flowItem in dicFlows)
                {
                    string flow = flowItem.Key;
                    string flowName = flowItem.Value;
                    // Without categories, each non-empty flow gets one row. With categories, each
                    // flow is repeated once per category, so 2 flows and 3 categories give 6 rows.
                    // Empty flow keys are skipped in both cases.
                    if (!string.IsNullOrEmpty(flow.Trim()) && moduleCategories.Count <= 0)
                    {
                        System.Data.DataRow dr = dtSub.NewRow();
                        dr["CODE"] = currentModule;
                        dr["FLOW"] = flow.Trim();
                        dtSub.Rows.Add(dr);
                    }
                    else if (!string.IsNullOrEmpty(flow.Trim()) && moduleCategories.Count > 0)
                    {
                        foreach (KeyValuePair<string, string> category in moduleCategories)
                        {
                            System.Data.DataRow dr = dtSub.NewRow();
                            dr["CODE"] = currentModule;
                            dr["FLOW"] = flow.Trim();
                            dr["CATEGORY"] = category.Key.Trim();
                            hasCategory = true;
                            dtSub.Rows.Add(dr);
                        }
                    }
                }
                // InitTemplates creates the Category column (index 2) hidden; it is shown only
                // when at least one row was given a category.
                if (hasCategory)
                    gvData.Columns[2].Visible = true;
                gvData.DataSource = dtSub;
                gvData.DataBind();
                #endregion
                #endregion
                #region Fill Child Grid for Flow
                // The editors are added after DataBind because they go into the cells of rows the
                // binding has just created.
                FillChildGvData(gvData, dicFlows, moduleCategories, ColumnItems, 
                    DicColumnIndex,dtApproval);
                #endregion

            }
            LogUtil.WriteLog("5. After Bind Sub Modules " + DateTime.Now.ToString());
            #endregion
        }

        /// <summary>
        /// Adds the editing controls to each bound grid row. For each row it adds a change marker
        /// and display labels. Then, for each approver column of the row's module and flow, it
        /// finds the matching approval records and puts a text box, a name label and a hidden
        /// record ID into that column's cell. The IDs it gives these controls are the ones
        /// btnSave_Click looks up.
        /// </summary>
        private void FillChildGvData(BaseCustomGridView gvData, Dictionary<string, string> flows,
            Dictionary<string, string> categoires, Dictionary<string, List<TemplateControlItem>> moduleTemplates,
            Dictionary<string, ApprovalByEmpColumnItem> ColumnAndIndexes, System.Data.DataTable approvalData)
        {
            for (int rIndex = 0; rIndex < gvData.Rows.Count; rIndex++)
            {
                #region create ref emp No to identified did change?
                Label lblCode = (Label)gvData.Rows[rIndex].FindControl("lblCODE");
                Label lblFlow = (Label)gvData.Rows[rIndex].FindControl("lblFLOW");
                Label lblCategory = (Label)gvData.Rows[rIndex].FindControl("lblCATEGORY");
                // The change marker goes into cell 0; its client ID is passed to the browser
                // scripts below so that any edit in the row sets it.
                HiddenField hidRef = new HiddenField() { ID = "hidIsChanged" };
                Label lblShowFlow = new Label() { ID = "lblShowFlow", Text = lblFlow.Text.Trim() };
                Label lblShowCategroy = new Label() { ID = "lblShowCategroy", Text = lblCategory.Text.Trim() };
                lblShowCategroy.CssClass = "category-label";
                gvData.Rows[rIndex].Cells[0].Controls.Add(hidRef);
                gvData.Rows[rIndex].Cells[1].Controls.Add(lblShowFlow);
                gvData.Rows[rIndex].Cells[2].Controls.Add(lblShowCategroy);
                // The raw labels are hidden but kept, because btnSave_Click reads the module, flow
                // and category codes from them. The visible labels show names from the flow and
                // category maps, or the code itself when a code has no entry.
                lblFlow.Visible = false;
                lblCategory.Visible = false;
                //update display name
                if (categoires.ContainsKey(lblCategory.Text.Trim()))
                    lblShowCategroy.Text = categoires[lblCategory.Text.Trim()];
                if (flows.ContainsKey(lblFlow.Text.Trim()))
                    lblShowFlow.Text = flows[lblFlow.Text.Trim()];
                string hidRefId = hidRef.ClientID;
                // Every box in the row gets this call on key down and mouse down with the row's
                // marker ID, so touching any box marks the whole row for saving.
                string script = "ChangedExist('" + hidRefId + "', this);";
                #endregion
                string codeName = lblCode.Text.Trim();
                string flowName = lblFlow.Text.Trim();
                string cateName = lblCategory.Text.Trim();
                // The lookup uses the same module + "," + flow key as the save path; InitControls
                // gave every flow of the module a key, an empty list when it had no template.
                List<TemplateControlItem> approvalItems = moduleTemplates[codeName + "," + flowName];
                foreach (TemplateControlItem item in approvalItems)
                {
                    #region replace col index/get info
                    string currColName = item.ColName;
                    int totalControl = item.ControlCount;
                    int cIndex = 0;
                    foreach (KeyValuePair<string, ApprovalByEmpColumnItem> item2 in ColumnAndIndexes)
                    {
                        if (item2.Value.ColName.Equals(currColName))
                        {
                            cIndex = item2.Value.Index;
                            break;
                        }
                    }
                    // Only records without RANGE_FROM and RANGE_TO are shown. A row with a
                    // category matches only records of that category; a row without one matches
                    // records whose CATEGORY is null or empty.
                    string filterString = "MODULE = '" + codeName + "' AND FLOW = '" + flowName + 
                        "' AND RANGE_FROM IS NULL AND RANGE_TO IS NULL ";
                    if (!string.IsNullOrEmpty(cateName)) {
                        filterString += " AND CATEGORY = '" + cateName + "' ";
                    }
                    else {
                        filterString += " AND (CATEGORY IS NULL OR CATEGORY = '') ";
                    }
                    System.Data.DataRow[] filterRows = null;
                    bool isSup = false;
                    bool isReplaceQuery = false;
                    if (currColName.Trim().ToUpper().Contains("SUPERVISOR_CODE"))
                    {
                        isSup = true;
                        int level = (currColName.Trim().ToUpper().Replace("SUPERVISOR_CODE", "")).ToInt();
                        filterRows = approvalData.Select(filterString + " AND LEVEL = " + level.ToString() + " AND STANDIN_LEVEL IS NULL", "SORT_NO");
                    }
                    else if (currColName.Trim().ToUpper().Contains("STIN") && currColName.Trim().ToUpper().Contains("_SUP"))
                    {
                        isSup = true;
                        string[] col = currColName.Trim().ToUpper().Replace("STIN", "").Replace("SUP", "").Split('_');
                        // Example: "STIN1_SUP2" becomes "1_2", so records with STANDIN_LEVEL = 1
                        // and LEVEL = 2 are selected, ordered by ID and then SORT_NO.
                        filterRows = approvalData.Select(filterString + " AND STANDIN_LEVEL = " + col[0] + " AND LEVEL = " + col[1], "ID, SORT_NO");
                    }
                    #endregion
                    // A single box shows only the first matching record; any further matching
                    // records are not shown.
                    if (totalControl == 0)
                    {
                        string txtValue = "";
                        string hidValue = "";
                        if (isSup && filterRows != null && filterRows.Count() > 0)
                        {
                            txtValue = filterRows[0]["SUP_NO"].ToTrim();
                            hidValue = filterRows[0]["ID"].ToTrim();
                        }
                        if (isReplaceQuery && filterRows != null && filterRows.Count() > 0)
                        {
                            txtValue = filterRows[0]["QUERY"].ToTrim();
                            hidValue = filterRows[0]["ID"].ToTrim();
                        }
                        TextBox txt = new TextBox() { ID = currColName, Text = txtValue, Width = 100 };
                        Label lblEmpName = new Label() { ID = "lbl" + currColName, Text = GetEmpName(txtValue) };
                        HiddenField hidId = new HiddenField() { ID = "hid" + currColName, Value = hidValue };
                        #region Append Js for Detect OnChange
                        txt.Attributes.Add("OnKeyDown", script);
                        txt.Attributes.Add("OnMouseDown", script);
                        #endregion
                        gvData.Rows[rIndex].Cells[cIndex + 2].Controls.Add(txt);
                        // The line break is added only when a name was found, so an empty box
                        // takes no extra line.
                        if (!string.IsNullOrEmpty(lblEmpName.Text.Trim()))
                        {
                            gvData.Rows[rIndex].Cells[cIndex + 2].Controls.Add(new LiteralControl("<br />"));
                        }
                        gvData.Rows[rIndex].Cells[cIndex + 2].Controls.Add(lblEmpName);
                        gvData.Rows[rIndex].Cells[cIndex + 2].Controls.Add(hidId);
                        RegisterEmpPopup(ref txt, hidRefId, codeName);
                    }
                    else
                    {
                        // Box n shows the n-th matching record. With 3 boxes and 2 records, the
                        // third box is left empty; records beyond the box count are not shown.
                        for (int seqNo = 1; seqNo <= totalControl; seqNo++)
                        {
                            string txtValue = "";
                            string hidValue = "";
                            if (filterRows != null && filterRows.Count() > 0 &&
                                filterRows.Count() >= seqNo)
                            {
                                txtValue = filterRows[seqNo - 1]["SUP_NO"].ToTrim();
                                hidValue = filterRows[seqNo - 1]["ID"].ToTrim();
                            }
                            TextBox txt = new TextBox() { ID = currColName + seqNo.ToString(), Text = txtValue, Width = 100 };
                            Label lblEmpName = new Label() { ID = "lbl" + currColName + seqNo.ToString(), Text = GetEmpName(txtValue) };
                            HiddenField hidId = new HiddenField() { ID = "hid" + currColName + seqNo.ToString(), Value = hidValue };
                            #region Append Js for Detect OnChange
                            txt.Attributes.Add("OnKeyDown", script);
                            txt.Attributes.Add("OnMouseDown", script);
                            #endregion
                            gvData.Rows[rIndex].Cells[cIndex + 2].Controls.Add(txt);
                            if (!string.IsNullOrEmpty(lblEmpName.Text.Trim()))
                            {
                                gvData.Rows[rIndex].Cells[cIndex + 2].Controls.Add(new LiteralControl("<br />"));
                            }
                            gvData.Rows[rIndex].Cells[cIndex + 2].Controls.Add(lblEmpName);
                            gvData.Rows[rIndex].Cells[cIndex + 2].Controls.Add(hidId);
                            RegisterEmpPopup(ref txt, hidRefId, codeName);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Adds OpenUiEmployee to the key and change events of approver boxes, passing the box's
        /// client ID, the row's change marker and the module code. A box is recognised by its
        /// client ID, which contains the column name, so the same SUPERVISOR_CODE and STIN/SUP name
        /// checks apply as elsewhere.
        /// </summary>
        private void RegisterEmpPopup(ref TextBox txt, string isChangedCtrlid, string module)
        {
            if (txt.ClientID.ToUpper().Contains("SUPERVISOR_CODE") ||
                (txt.ClientID.ToUpper().Contains("SUP") && txt.ClientID.ToUpper().Contains("STIN")))
            {
                txt.Attributes.Add("onkeyup", "return OpenUiEmployee('" + txt.ClientID + "', '" + isChangedCtrlid + "', '" + module + "', event);");
                txt.Attributes.Add("onkeydown", "return OpenUiEmployee('" + txt.ClientID + "', '" + isChangedCtrlid + "', '" + module + "', event);");
                txt.Attributes.Add("onkeypress", "return OpenUiEmployee('" + txt.ClientID + "', '" + isChangedCtrlid + "', '" + module + "', event);");
                txt.Attributes.Add("onchange", "return OpenUiEmployee('" + txt.ClientID + "', '" + isChangedCtrlid + "', '" + module + "', event);");
            }
        }

        /// <summary>
        /// Clears and rebuilds the grid's columns: three label columns, Module, Flow and Category
        /// (Category hidden), followed by totalDynamicColumns placeholder columns numbered from 1.
        /// Because the static columns take cells 0 to 2, dynamic column n is cell n + 2.
        /// </summary>
        private void InitTemplates(BaseCustomGridView gvData, int totalDynamicColumns,
            Dictionary<string, ApprovalByEmpColumnItem> columnAndIndexes)
        {
            gvData.Columns.Clear();
            List<TemplateControlItem> staticItems = new List<TemplateControlItem>() { 
            new TemplateControlItem(){ HeaderText = "Module", ColName = "CODE", Visible = true, 
                FieldType = "Label", Alignment = "Left", Width = 150},
            new TemplateControlItem(){ HeaderText = "Flow", ColName = "FLOW", Visible = true, 
                FieldType = "Label", Alignment = "Left", Width = 150},
            new TemplateControlItem(){ HeaderText = "Category", ColName = "CATEGORY", Visible = false, 
                FieldType = "Label", Alignment = "Left", Width = 210},
            };
            foreach (TemplateControlItem item in staticItems.ToArray())
            {
                TemplateField tfStatic = new TemplateField();
                TemplateHelper.InitialTemplate(SignInToken, Credential,
                    tfStatic, item);
                gvData.Columns.Add(tfStatic);
            }
            for (int acc = 1; acc <= totalDynamicColumns; acc++)
            {
                GvDynamicTemplate gvdtTemplate = new GvDynamicTemplate(new Control[] { new PlaceHolder() { ID = "ph" + acc.ToString() } });
                string headerTxt = "";
                // A dynamic column's header is the HeaderText of the indexed name whose Index
                // equals its number. If several names match, the last one wins; if none matches,
                // the header is empty.
                foreach (KeyValuePair<string, ApprovalByEmpColumnItem> item in columnAndIndexes)
                {
                    if (item.Value.Index == acc) headerTxt = item.Value.HeaderText;
                }
                TemplateField tfDynamic = new TemplateField() { Visible = true, HeaderText = headerTxt };
                tfDynamic.ItemStyle.VerticalAlign = VerticalAlign.Top;
                tfDynamic.ItemStyle.Width = 160;
                tfDynamic.ItemTemplate = gvdtTemplate;
                gvData.Columns.Add(tfDynamic);
            }
        }

        /// <summary>
        /// For each module, the approver column names mapped to their dynamic column index and
        /// header. As with DynamicColumnCount, a missing value reads as a new empty dictionary that
        /// is not stored.
        /// </summary>
        private Dictionary<string, Dictionary<string, ApprovalByEmpColumnItem>> ModuleColumnIndex
        {
            get
            {
                if (ViewState["ModuleColumnIndex"] == null) return new Dictionary<string, Dictionary<string, ApprovalByEmpColumnItem>>();
                return (Dictionary<string, Dictionary<string, ApprovalByEmpColumnItem>>)ViewState["ModuleColumnIndex"];
            }
            set
            {
                ViewState["ModuleColumnIndex"] = value;
            }
        }

        /// <summary>
        /// Returns "" for any number not in Employees, including an empty box.
        /// </summary>
        private string GetEmpName(string empNo)
        {
            string empName = "";
            if (Employees.ContainsKey(empNo))
                empName = Employees[empNo];
            return empName;
        }

        /// <summary>
        /// Rebuilt in every Page_Load and not kept in ViewState.
        /// </summary>
        private Dictionary<string, string> Employees { get; set; }

        /// <summary>
        /// Set column.
        /// </summary>
        /// <param name="dt">Data Source</param>
        private void InitControls(System.Data.DataTable dt)
        {
            #region Init Approval template 
            // For each module row, this asks the module for its flows, loads each flow's template
            // through GetData and indexes the approver column names. The results are gathered in
            // local maps and written to the three ViewState properties only at the end.
            Dictionary<string, IEnumerable<TemplateControlItem>> ColumnsAndModule =
                new Dictionary<string, IEnumerable<TemplateControlItem>>();
            Dictionary<string, List<Dictionary<string, object>>> ColumnsAndModuleWithSerialzible =
                new Dictionary<string, List<Dictionary<string, object>>>();
            Dictionary<string, int> DynamicColumnCount = new Dictionary<string, int>();
            Dictionary<string, Dictionary<string, ApprovalByEmpColumnItem>> DicModuleColumnIndex =
                new Dictionary<string, Dictionary<string, ApprovalByEmpColumnItem>>();
            foreach (System.Data.DataRow dr in dt.Rows)
            {
                Dictionary<string, ApprovalByEmpColumnItem> DicColumnIndex =
                    new Dictionary<string, ApprovalByEmpColumnItem>();
                string currentModule = dr["CODE"].ToTrim();
                Dictionary<string, string> Flows = GetModuleFlows(currentModule);
                int totalColumn = 0;
                foreach (KeyValuePair<string, string> item in Flows)
                {
                    // GetData raises totalColumn to the largest number of visible approver columns
                    // found in any single flow of this module.
                    GetData(currentModule, item.Key, ref totalColumn, ref ColumnsAndModule);
                    IEnumerable<TemplateControlItem> approvalItems;
                    if (!ColumnsAndModule.TryGetValue(currentModule + "," + item.Key, out approvalItems))
                        ColumnsAndModule.Add(currentModule + "," + item.Key, approvalItems = new List<TemplateControlItem>());
                    #region Cache replace Approval Columns name and Original Name
                    // Indexes continue after the names already indexed for the module, and
                    // DicColumnIndex is shared by the whole module and skips names already seen,
                    // so a name keeps the index given by the first flow that had it.
                    int replaceCol = DicColumnIndex.Count + 1;
                    if (approvalItems != null)
                    {
                        foreach (TemplateControlItem approvalItem in approvalItems)
                        {
                            if (approvalItem.ColName.Trim().ToUpper().Contains("SUPERVISOR_CODE"))
                            {
                                if (!DicColumnIndex.ContainsKey(approvalItem.ColName.Trim()))
                                {
                                    DicColumnIndex.Add(approvalItem.ColName.Trim(), new ApprovalByEmpColumnItem()
                                    {
                                        ColName = approvalItem.ColName.Trim(),
                                        HeaderText = approvalItem.HeaderText.Trim(),
                                        Index = replaceCol
                                    });
                                    replaceCol++;
                                }
                            }
                        }
                    }
                    if (approvalItems != null)
                    {
                        foreach (TemplateControlItem approvalItem in approvalItems)
                        {
                            if (approvalItem.ColName.Trim().ToUpper().Contains("STIN") && 
                                approvalItem.ColName.Trim().ToUpper().Contains("_SUP"))
                            {
                                if (!DicColumnIndex.ContainsKey(approvalItem.ColName.Trim()))
                                {
                                    DicColumnIndex.Add(approvalItem.ColName.Trim(), new ApprovalByEmpColumnItem()
                                    {
                                        ColName = approvalItem.ColName.Trim(),
                                        HeaderText = approvalItem.HeaderText.Trim(),
                                        Index = replaceCol
                                    });
                                    replaceCol++;
                                }
                            }
                        }
                    }
                    #endregion
                }
                // DynamicColumnCount is the largest visible approver count over the module's
                // flows, as found by GetData, or the number of indexed names if that is larger.
                if (totalColumn < DicColumnIndex.Count) totalColumn = DicColumnIndex.Count;
                // Dictionary.Add throws if the module table lists the same CODE twice.
                DynamicColumnCount.Add(currentModule, totalColumn);
                DicModuleColumnIndex.Add(currentModule, DicColumnIndex);
            }
            foreach (KeyValuePair<string, IEnumerable<TemplateControlItem>>
                item in ColumnsAndModule)
            {
                List<Dictionary<string, object>> itemColumn = new List<Dictionary<string, object>>();
                #region bind column template item
                foreach (TemplateControlItem part in item.Value)
                {
                    Dictionary<string, object> staticFields = new Dictionary<string, object>();
                    // Only non-null property values are kept, so a restored item keeps its
                    // defaults for properties that were null here.
                    System.Reflection.PropertyInfo[] p = part.GetType().GetProperties();
                    foreach (System.Reflection.PropertyInfo pItem in p)
                    {
                        object val = pItem.GetValue(part, null);
                        if (val != null)
                            staticFields.Add(pItem.Name, val);
                    }
                    itemColumn.Add(staticFields);
                }
                ColumnsAndModuleWithSerialzible.Add(item.Key, itemColumn);
                #endregion
            }
            Columns = ColumnsAndModuleWithSerialzible; //hold current module template itself
            this.DynamicColumnCount = DynamicColumnCount;
            ModuleColumnIndex = DicModuleColumnIndex;
            #endregion
        }

        /// <summary>
        /// Get column for bind web control.
        /// </summary>
        private System.Data.DataTable GetModules()
        {
            // Reads the Module parameter table, drops modules excluded by code or not flagged with
            // VALUE1 "T", and adds FLOW and CATEGORY strings to each remaining row. For each row
            // it calls into the module's controller twice, and it runs on every load and again
            // after save and query.
            ParamHandler paramHandler = new ParamHandler(Credential);
            ParamParam pParam = new ParamParam();
            pParam.Query.Module = "Module";
            System.Data.DataTable dt = paramHandler.Get(pParam);
            if (dt != null && dt.Rows.Count > 0)
            {
                #region remove disabled module
                // After RemoveAt(i), the next row moves into position i, so stepping i back keeps
                // that row from being skipped.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string customFlag = dt.Rows[i]["VALUE1"].ToString().Trim();
                    string cusTomName = dt.Rows[i]["CODE"].ToString().Trim();;
                    bool isRemove = false;
                    #region remove hardcode, can adjust by out side source later
                    if (cusTomName.Equals("Payroll") || cusTomName.Equals("Iras") ||
                        cusTomName.Equals("EEA") || cusTomName.Equals("PaySlip") ||
                        cusTomName.Equals("Calendar") || !customFlag.Equals("T"))
                    #endregion
                    {
                        isRemove = true;
                    }
                    if (isRemove)
                    {
                        dt.Rows.RemoveAt(i);
                        i--;
                    }
                }
                dt.AcceptChanges();
                #endregion
            }
            if (dt != null)
            {
                dt.Columns.Add("FLOW");
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    string module = dr["CODE"].ToTrim();
                    Dictionary<string, string> dicCategories = GetModuleCategories(module);
                    Dictionary<string, string> dicFlow = GetModuleFlows(module);
                    string strFlow = "";
                    string strCate = "";
                    // Both lists are joined as comma-separated "key=name" pairs, so flows {A:
                    // First, B: Second} give "A=First,B=Second"; a module with no categories gets
                    // an empty CATEGORY string.
                    foreach (KeyValuePair<string, string> item in dicCategories)
                    {
                        if (string.IsNullOrEmpty(strCate))
                            strCate = item.Key + "=" + item.Value;
                        else
                            strCate = strCate + "," + item.Key + "=" + item.Value;
                    }
                    foreach (KeyValuePair<string, string> item in dicFlow)
                    {
                        if (string.IsNullOrEmpty(strFlow))
                            strFlow = item.Key + "=" + item.Value;
                        else
                            strFlow = strFlow + "," + item.Key + "=" + item.Value;
                    }
                    dr["FLOW"] = strFlow;
                    dr["CATEGORY"] = strCate;
                }
            }
            return dt;
        }

        /// <summary>
        /// Getting sub template for set in column.
        /// </summary>
        /// <param name="currentModule">Current actual module to get.</param>
        /// <param name="currentFlows">Current flow type in approval module.</param>
        /// <param name="totalDynamicCol">This will count for maximum number of approval column.</param>
        /// <param name="moduleTemplates">Filled template for each module.</param>
        private void GetData(string currentModule, string currentFlows, 
            ref int totalDynamicCol, ref Dictionary<string, 
            IEnumerable<TemplateControlItem>> moduleTemplates)
        {
            // Returns without change when the module or flow is empty. The flow text is split on
            // commas, and only the part before '=' of each piece is used, so a bare key and a
            // "key=name" list both work.
            if (string.IsNullOrEmpty(currentModule) || string.IsNullOrEmpty(currentFlows)) return;
            #region Prepare to touch sub module
            string mod = currentModule;
            string[] str = currentFlows.Trim().Split(',');
            foreach (string fl in str)
            {
                string flow = fl.Split('=')[0];
                System.Data.DataTable dtTemplate = GetTemplateByModule(mod, flow);
                if (dtTemplate != null)
                {

                    IEnumerable<TemplateControlItem> approvalItems =
                        dtTemplate.ToCollection<TemplateControlItem>(false, true, false);
                    int maxColumn = 0;
                    List<TemplateControlItem> items = new List<TemplateControlItem>();
                    #region Detect Sup level
                    foreach (TemplateControlItem item in approvalItems)
                    {

                        if (!item.Visible) continue;
                        if (item.ColName.Trim().ToUpper().Contains("SUPERVISOR_CODE") ||
                            (item.ColName.Trim().ToUpper().Contains("STIN") && item.ColName.Trim().ToUpper().Contains("_SUP")))
                        {
                            items.Add(item);
                            maxColumn++;
                        }

                    }
                    #endregion
                    if (totalDynamicCol < maxColumn)
                        totalDynamicCol = maxColumn;
                    moduleTemplates.Add(mod + "," + flow, items);
                }
            }
            #endregion
        }


        #region CALL TO APPROVAL MODULE INFO
        /// <summary>
        /// Getting template column from controller
        /// </summary>
        /// <param name="module">Which module to get.</param>
        /// <returns>Column information.</returns>
        private System.Data.DataTable GetTemplateByModule(string module, string flow)
        {
            // Calls ReadXml on the module's Approval.ApprovalView type, passing the credential and
            // the flow. ViewState["module"] is set first; GetModuleCategories and GetModuleFlows
            // do the same, so after a loop it holds the last module called.
            ViewState["module"] = module;
            object o = InvokeMethod(new object[] { Credential, flow }, module, ".Approval.ApprovalView", "ReadXml");
            return (System.Data.DataTable)o;
        }

        /// <summary>
        /// Getting category from controller to get.
        /// </summary>
        /// <param name="module">Which module.</param>
        /// <returns>Collection of category</returns>
        private Dictionary<string, string> GetModuleCategories(string module)
        {
            ViewState["module"] = module;
            // The module's FillDdlCategory fills this drop-down list, which is used only here. Its
            // items become the category map, value to text, skipping items whose value and text
            // are both empty.
            System.Web.UI.WebControls.DropDownList ddlFlow = new System.Web.UI.WebControls.DropDownList(); 
            Dictionary<string, string> categories = new Dictionary<string, string>();
            object o = InvokeMethod(new object[] { Credential, ddlFlow }, 
                module, ".Approval.ApprovalController", "FillDdlCategory");
            foreach (System.Web.UI.WebControls.ListItem item in ddlFlow.Items)
            {
                if (string.IsNullOrEmpty(item.Value.Trim()) && string.IsNullOrEmpty(item.Text.Trim())) continue;
                categories.Add(item.Value.Trim(), item.Text.Trim());
            }
            return categories;
        }
        private Dictionary<string, string> GetModuleFlows(string module)
        {
            ViewState["module"] = module;
            System.Web.UI.WebControls.DropDownList ddlFlow = new System.Web.UI.WebControls.DropDownList();
            Dictionary<string, string> flows = new Dictionary<string, string>();
            object o = InvokeMethod(new object[] { Credential, ddlFlow }, 
                module, ".Approval.ApprovalController", "FillDdlFlowType");
            foreach (System.Web.UI.WebControls.ListItem item in ddlFlow.Items)
            {
                if (string.IsNullOrEmpty(item.Value.Trim())) continue;
                flows.Add(item.Value.Trim(), item.Text.Trim());
            }
            // A module without flows gets one flow whose key and name are the lowercased module
            // code ("Training" gives "training"), so it still gets a grid row.
            if(flows.Count <=0) flows.Add(module.ToLower(),module.ToLower());
            return flows;   //for non flow 
        }
        /// <summary>
        /// Data source for employee list.
        /// </summary>
        /// <returns>Emplist</returns>
        private System.Data.DataTable GetDataFilterEmp()
        {
            // Admins get employees filtered by Credential.TerminatedDate, with WORKGROUP, EMP_NO
            // and EMP_NAME. Other users get the employees of the workgroups listed in the QUERY
            // field of their first System admin role record. If there is no such record, or its
            // QUERY is empty, they get an empty table with the same three columns.
            if (SignInToken.IsAdmin)
            {
                #region if admin
                EmpParam eParam = new EmpParam() { Field = EmpParam.Fields.EmpNoName };
                eParam.Query.TerminationDate = Credential.TerminatedDate;
                eParam.Column.CustomField = "WORKGROUP, EMP_NO, EMP_NAME";
                System.Data.DataTable dtEmp = new EmpHandler(Credential).Get(eParam);
                return dtEmp;
                #endregion
            }
            else
            {
                #region For Filter by Role
                #region Initial DataTable
                System.Data.DataTable dtEmp = new System.Data.DataTable();
                dtEmp.Columns.Add("EMP_NO");
                dtEmp.Columns.Add("EMP_NAME");
                dtEmp.Columns.Add("WORKGROUP");
                #endregion
                RoleParam mParam = new RoleParam();
                mParam.Query.Role = "admin";
                mParam.Query.EmpNo = Credential.UserId;
                mParam.Query.Module = "System";
                mParam.Query.Flow = "System".ToLower();
                System.Data.DataTable dtRole = new RoleHandler(Credential).Get(mParam);
                if (dtRole.Rows.Count == 0) return dtEmp;
                string listWorkGroup = dtRole.Rows[0]["QUERY"].ToTrim();
                if (string.IsNullOrEmpty(listWorkGroup)) return dtEmp;
                EmpParam eParam = new EmpParam();
                eParam.Base.FlowType = "System".ToLower();
                eParam.Base.EmpNo = Credential.EmpNo;
                eParam.Base.Module = "System";
                dtRole = new EmpHandler(Credential).GetByRole("admin", listWorkGroup, eParam);
                return dtRole;
                #endregion
            }
        }
        #endregion
        #region Method Module call To
        /// <summary>
        /// Resolves the assembly name from the module code and calls methodName on the type whose
        /// name is that assembly name followed by callFullName, such as
        /// ".Approval.ApprovalController".
        /// </summary>
        private object InvokeMethod(object[] objParam, string module, string callFullName, string methodName)
        {
            return ReflectionUtilSingleton.Instance.InvokeMethod(
                AssemblyName(module),
                AssemblyName(module)+callFullName,
                methodName,
                objParam);
        }
        #endregion

        /// <summary>
        /// Getting module infromation for call to assembly dynamically
        /// </summary>
        /// <param name="module">which module information</param>
        /// <returns>module information</returns>
        private string AssemblyName(string module)
        {

            // The module's WebBaseName is used both as the assembly name and as the type-name
            // prefix in InvokeMethod.
            ModuleEntity info = new ModuleEntity() { Value = module };
            return info.WebBaseName;
        }

        #region Serializable
        /// <summary>
        /// Serializable because instances are stored in ViewState through ModuleColumnIndex. Index
        /// is the 1-based dynamic column number, so that column's cell in a grid row is Index + 2.
        /// </summary>
        [Serializable]
        public class ApprovalByEmpColumnItem
        {
            public string ColName { get; set; }
            public string HeaderText { get; set; }
            public int Index { get; set; }
        }
        #endregion
    }
}
