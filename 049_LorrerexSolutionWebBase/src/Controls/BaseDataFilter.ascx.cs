using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Web.Controls;

namespace Lorrerex.Solution.Web.Base.Controls
{
    public partial class BaseDataFilter : BaseControl
    {
        #region Event

        /// <summary>
        /// Raised after the previous or next button has moved the employee selection, so the host
        /// can reload data for the new employee.
        /// </summary>
        public event EventHandler EmpNavigatorClick;
        public event EventHandler StandInCheckboxClick;

        #endregion

        #region Public Properties

        /// <summary>
        /// Token that supplies module settings such as CoVersion, EmpTextFormat and ApprovalRange;
        /// when none was assigned it falls back to the session's sign-in token.
        /// </summary>
        public BaseToken ModuleToken
        {
            get { return (ViewState["ModuleToken"] == null) ? Session["SignInToken"] as BaseToken : ViewState["ModuleToken"] as BaseToken; }
            set { ViewState["ModuleToken"] = value; }
        }

        /// <summary>
        /// A null or empty stored value falls back to the credential's role on every read, so
        /// clearing it restores the default.
        /// </summary>
        public string Role
        {
            get { return (ViewState["Role"] == null || (string.IsNullOrEmpty(ViewState["Role"].ToString()))) ? Credential.Role : ViewState["Role"].ToString(); }
            set { ViewState["Role"] = value; }
        }

        /// <summary>
        /// Defaults to the credential's module name in lower case, and that default is cached in
        /// ViewState on the first read.
        /// </summary>
        public string FlowType
        {
            get
            {
                if (ViewState["FlowType"] == null)
                    ViewState["FlowType"] = Credential.Module.ToLower();

                return ViewState["FlowType"].ToString();
            }
            set { ViewState["FlowType"] = value; }
        }

        /// <summary>
        /// Name of the jQuery method used to attach the click handlers in SetProperties. A missing
        /// or blank value is replaced with "live", and the result is trimmed before it is spliced
        /// into script text.
        /// </summary>
        public string JQueryLiveFunction
        {
            get
            {
                if (ViewState["JQueryLiveFunction"] == null)
                    ViewState["JQueryLiveFunction"] = "live";

                if (string.IsNullOrEmpty(ViewState["JQueryLiveFunction"].ToString().Trim()))
                    ViewState["JQueryLiveFunction"] = "live";

                return ViewState["JQueryLiveFunction"].ToString().Trim();
            }
            set { ViewState["JQueryLiveFunction"] = value; }
        }

        /// <summary>
        /// Setting this also enables or disables every input at once. Page_Load applies the stored
        /// value again on each request, so it also covers controls created after the setter ran.
        /// </summary>
        public bool Enabled
        {
            get
            {
                if (ViewState["Enabled"] == null)
                    ViewState["Enabled"] = true;
                return Convert.ToBoolean(ViewState["Enabled"]);
            }
            set
            {
                ViewState["Enabled"] = value;
                // Pushes the flag to the child controls straight away rather than waiting for
                // Page_Load.
                EnabledDataFilter(value);
            }
        }

        /// <summary>
        /// Pixel width for the label column. It is applied to the employee cells in Page_Load, to
        /// each grouping description cell during binding, and to the cross-database cell.
        /// </summary>
        public int LabelColumnWidth
        {
            get
            {
                if (ViewState["LabelColumnWidth"] == null)
                    ViewState["LabelColumnWidth"] = 100;

                return Convert.ToInt32(ViewState["LabelColumnWidth"]);
            }
            set { ViewState["LabelColumnWidth"] = value; }
        }

        /// <summary>
        /// Server IDs of the visible filter rows: the employee table first when the lookup is
        /// shown, then one group table per bound grouping item, in list order.
        /// </summary>
        public List<string> AllRowsUniqueID
        {
            get
            {
                List<string> rows = new List<string>();
                if (VisibleEmpLookUp)
                    rows.Add(this.tblEmp.UniqueID);
                foreach (DataListItem itm in dlMapField.Items)
                {
                    var tblMapGroup = (HtmlContainerControl)itm.FindControl("tblMapGroup");
                    if (tblMapGroup != null)
                        rows.Add(tblMapGroup.UniqueID);
                }

                return rows;
            }
        }

        /// <summary>
        /// Same order as AllRowsUniqueID, but gives client IDs for use in script.
        /// </summary>
        public List<string> AllRowsClientID
        {
            get
            {
                List<string> rows = new List<string>();
                if (VisibleEmpLookUp)
                    rows.Add(this.tblEmp.ClientID);
                foreach (DataListItem itm in dlMapField.Items)
                {
                    var tblMapGroup = (HtmlContainerControl)itm.FindControl("tblMapGroup");
                    if (tblMapGroup != null)
                        rows.Add(tblMapGroup.ClientID);
                }

                return rows;
            }
        }

        /// <summary>
        /// Parses the hidden field's posted text with Convert.ToBoolean, so the field must hold a
        /// boolean literal such as True or False.
        /// </summary>
        public bool IsSelectedValueChanged
        {
            get { return Convert.ToBoolean(hidIsSelectedValueChanged.Value); }
        }

        /// <summary>
        /// Modes 3 and 4 use the popup row's label; every other mode uses the dropdown row's label.
        /// The setter ignores modes outside 1 to 4.
        /// </summary>
        public string EmpLabel
        {
            get
            {
                if (EmpLookUp == "1") return lblEmp.Text;
                else if (EmpLookUp == "2") return lblEmp.Text;
                else if (EmpLookUp == "3" || EmpLookUp == "4") return lblEmpPopup.Text;
                else return lblEmp.Text;
            }
            set
            {
                if (this.EmpLookUp == "1" || this.EmpLookUp == "2") lblEmp.Text = value;
                else if (this.EmpLookUp == "3" || this.EmpLookUp == "4") lblEmpPopup.Text = value;
            }
        }

        /// <summary>
        /// Employee lookup mode. "1" is a multi-select dropdown and "2" a single-select dropdown;
        /// "3" and "4" use the popup employee list, single and multi-select. Other code in this
        /// class depends on these four values.
        /// </summary>
        public string EmpLookUp
        {
            get {
                // The first read with a PageCode set looks up the emp_search_setup parameter for
                // this page and module. PageCode must therefore be assigned before anything reads
                // this property, because once a value is cached no further lookup happens.
                if (ViewState["EmpLookUp"] == null && (!string.IsNullOrEmpty(PageCode)))
                {
                    ParamParam param = new ParamParam
                    {
                        Field = ParamParam.Fields.All,
                        Query = { Code = "emp_search_setup", Category = PageCode, Module = Credential.Module },
                        OrderBy = ParamParam.OrderBys.Order1
                    };
                    DataTable dt = new ParamHandler(Credential).Get(param);
                    if (dt.Rows.Count > 0)
                    {
                        // Only the first row returned under the Order1 ordering is used; a blank
                        // VALUE1 leaves the mode unset, and the default below applies.
                        string emp = dt.Rows[0]["VALUE1"].ToTrim();
                        if (!string.IsNullOrEmpty(emp))
                        {
                            EmpLookUp = emp;
                            // For popup multi-select mode, VALUE2 equal to "1" turns on the
                            // employee number text box; any other value turns it off.
                            if (emp == "4")
                                EnabledEmpNoTextBox = dt.Rows[0]["VALUE2"].ToTrim() == "1";
                        }
                    }
                }
                // When no parameter row exists, "1" is stored, so later reads also skip the
                // parameter query.
                if (ViewState["EmpLookUp"] == null)
                    EmpLookUp = "1";

                return ViewState["EmpLookUp"].ToString();
            }
            set { ViewState["EmpLookUp"] = value; }
        }

        /// <summary>
        /// When true (the default), binding leaves the employee lookup with nothing selected
        /// instead of picking the first employee.
        /// </summary>
        public bool EmpDefaultEmpty
        {
            get
            {
                if (ViewState["EmpDefaultEmpty"] == null)
                    ViewState["EmpDefaultEmpty"] = true;

                return ViewState["EmpDefaultEmpty"].ToBoolean();
            }
            set { ViewState["EmpDefaultEmpty"] = value; }
        }

        public BaseUiMultiSelect BaseEmployeeMultiSelect
        {
            get { return uimsEmp; }
            set { uimsEmp = value; }
        }

        public CheckBox StandInCheckBox
        {
            get { return chkStandIn; }
            set { chkStandIn = value; }
        }

        /// <summary>
        /// Popup modes read the employee number from the popup list. Dropdown modes return the
        /// comma-joined values, but only when the dropdown has items; otherwise the result is an
        /// empty string.
        /// </summary>
        public string SelectedEmployee
        {
            get
            {
                var retValue = string.Empty;
                // The popup check comes first, so in modes 3 and 4 the dropdown is never consulted
                // even if it still holds items.
                if ((EmpLookUp == "3" || EmpLookUp == "4") && empList != null)
                    retValue = empList.EmpNo;
                else if (uimsEmp != null && uimsEmp.Items.Count > 0)
                    retValue = uimsEmp.Values;
                return retValue;
            }
            set
            {
                // The dropdown only accepts a value that exactly matches one existing item. A
                // comma-joined list such as "A,B" matches no item, so the dropdown keeps its
                // previous selection, while the popup list still receives the value.
                if (uimsEmp != null && uimsEmp.Items.Count > 0 && uimsEmp.Items.FindByValue(value) != null)
                {
                    uimsEmp.Values = value;
                }
                if (empList != null) empList.EmpNo = value;
            }
        }

        /// <summary>
        /// When "1", every grouping multi-select posts back on change, and GroupingAutoPostBack is
        /// ignored (see SetProperties).
        /// </summary>
        public string EmpBindMode
        {
            get
            {
                if (ViewState["EmpBindMode"] == null)
                    ViewState["EmpBindMode"] = "1";

                return ViewState["EmpBindMode"].ToString();
            }
            set { ViewState["EmpBindMode"] = value; }
        }

        /// <summary>
        /// If EmpCodeCategory names a key in Resource.EmpCodes, the mapped column name wins over
        /// any value assigned to this property. Otherwise the assigned value is used, or an empty
        /// string when nothing is stored.
        /// </summary>
        public string EmpAdditionalColumn
        {
            get
            {
                if (!string.IsNullOrEmpty(EmpCodeCategory) && Resource.EmpCodes.ContainsKey(EmpCodeCategory))
                {
                    string ret = "";
                    Resource.EmpCodes.TryGetValue(EmpCodeCategory, out ret);
                    return ret;
                }
                else
                {
                    if (ViewState["EmpAdditionalColumn"] == null)
                        return "";
                    return ViewState["EmpAdditionalColumn"].ToString();
                }
            }
            set { ViewState["EmpAdditionalColumn"] = value; }
        }

        /// <summary>
        /// Key into Resource.EmpCodes that selects the first additional employee column; empty
        /// means no mapping.
        /// </summary>
        public string EmpCodeCategory
        {
            get
            {
                if (ViewState["EmpCodeCategory"] == null)
                    ViewState["EmpCodeCategory"] = "";

                return ViewState["EmpCodeCategory"].ToString();
            }
            set { ViewState["EmpCodeCategory"] = value; }
        }

        /// <summary>
        /// Second additional column, resolved exactly like EmpAdditionalColumn but through
        /// EmpCodeCategory2.
        /// </summary>
        public string EmpAdditionalColumn2
        {
            get
            {
                if (!string.IsNullOrEmpty(EmpCodeCategory2) && Resource.EmpCodes.ContainsKey(EmpCodeCategory2))
                {
                    string ret = "";
                    Resource.EmpCodes.TryGetValue(EmpCodeCategory2, out ret);
                    return ret;
                }
                else
                {
                    if (ViewState["EmpAdditionalColumn2"] == null)
                        return "";
                    return ViewState["EmpAdditionalColumn2"].ToString();
                }
            }
            set { ViewState["EmpAdditionalColumn2"] = value; }
        }

        public string EmpCodeCategory2
        {
            get
            {
                if (ViewState["EmpCodeCategory2"] == null)
                    ViewState["EmpCodeCategory2"] = "";

                return ViewState["EmpCodeCategory2"].ToString();
            }
            set { ViewState["EmpCodeCategory2"] = value; }
        }

        /// <summary>
        /// Optional prepared employee table. When it is set, binding and the Page_Load membership
        /// check use it instead of querying through GetEmp.
        /// </summary>
        public DataTable EmpSource
        {
            get
            {
                return ViewState["EmpSource"] as DataTable;
            }
            set { ViewState["EmpSource"] = value; }
        }

        /// <summary>
        /// Resolved once and cached. The module token's EmpTextFormat wins; without one, sorting
        /// mode gets an empty format, and otherwise "{0} [{1}]" is used. SetProperties only applies
        /// a non-empty format.
        /// </summary>
        public string EmpLookUpTextFormat
        {
            get
            {
                if (ViewState["EmpLookUpTextFormat"] == null)
                {
                    if (!string.IsNullOrEmpty(ModuleToken.EmpTextFormat))
                        ViewState["EmpLookUpTextFormat"] = ModuleToken.EmpTextFormat;
                    else if (EmpLookUpEnableSorting)
                        ViewState["EmpLookUpTextFormat"] = "";
                    else
                        ViewState["EmpLookUpTextFormat"] = "{0} [{1}]";
                }

                return ViewState["EmpLookUpTextFormat"].ToString();
            }
            set { ViewState["EmpLookUpTextFormat"] = value; }
        }

        public bool EmpLookUpAutoPostBack
        {
            get
            {
                if (ViewState["EmpLookUpAutoPostBack"] == null)
                    ViewState["EmpLookUpAutoPostBack"] = true;

                return Convert.ToBoolean(ViewState["EmpLookUpAutoPostBack"]);
            }
            set { ViewState["EmpLookUpAutoPostBack"] = value; }
        }

        /// <summary>
        /// With a module format, sorting is enabled only if it contains both {0} and {1}. For
        /// example, "{1} - {0}" enables it and "{0}" alone does not. Without a module format,
        /// sorting defaults to true.
        /// </summary>
        public bool EmpLookUpEnableSorting
        {
            get
            {
                if (ViewState["EmpLookUpEnableSorting"] == null)
                {
                    if (!string.IsNullOrEmpty(ModuleToken.EmpTextFormat))
                        ViewState["EmpLookUpEnableSorting"] = (ModuleToken.EmpTextFormat.Contains("{0}") && ModuleToken.EmpTextFormat.Contains("{1}"));
                    else ViewState["EmpLookUpEnableSorting"] = true;
                }

                return ViewState["EmpLookUpEnableSorting"].ToBoolean();
            }
            set { ViewState["EmpLookUpEnableSorting"] = value; }
        }

        /// <summary>
        /// Passes straight through to the popup employee list, so it needs empList to exist.
        /// </summary>
        public bool EnabledEmpNoTextBox
        {
            get
            {
                return empList.EnabledEmpNo;
            }
            set { empList.EnabledEmpNo = value; }
        }

        /// <summary>
        /// The setter immediately reapplies row visibility through SetEmpUI.
        /// </summary>
        public bool VisibleEmpLookUp
        {
            get
            {
                if (ViewState["VisibleEmpLookUp"] == null)
                    ViewState["VisibleEmpLookUp"] = true;

                return Convert.ToBoolean(ViewState["VisibleEmpLookUp"]);
            }
            set
            {
                ViewState["VisibleEmpLookUp"] = value;
                SetEmpUI();
            }
        }

        public bool VisiblelEmpNevigator
        {
            get
            {
                if (ViewState["VisiblelEmpNevigator"] == null)
                {
                    ViewState["VisiblelEmpNevigator"] = false;
                    divEmpNevigator.Visible = false;
                }

                return Convert.ToBoolean(ViewState["VisiblelEmpNevigator"]);
            }
            set
            {
                ViewState["VisiblelEmpNevigator"] = value;
                divEmpNevigator.Visible = true;
            }
        }

        /// <summary>
        /// Grouping fields to show, one multi-select per item, in list order. BindGrouping treats a
        /// COM key at index 0 specially when CoVersion is "1".
        /// </summary>
        public List<MapFieldItem> MapFieldGroupingSetting
        {
            get
            {
                if (ViewState["FieldGroupingSetting"] != null)
                    return ViewState["FieldGroupingSetting"] as List<MapFieldItem>;

                // Setting Default Grouping
                return new List<MapFieldItem>();
            }
            set { ViewState["FieldGroupingSetting"] = value; }
        }

        /// <summary>
        /// Category used for the emp_search_setup parameter lookup; empty when unset, which skips
        /// that lookup.
        /// </summary>
        public string PageCode
        {
            get
            {
                if (ViewState["PageCode"] == null)
                    return "";

                return ViewState["PageCode"].ToString();
            }
            set { ViewState["PageCode"] = value; }
        }

        public List<DataTable> MapFieldSource
        {
            get
            {
                if (ViewState["MapFieldSource"] == null)
                    ViewState["MapFieldSource"] = "";

                return ViewState["MapFieldSource"] as List<DataTable>;
            }
            set { ViewState["MapFieldSource"] = value; }
        }

        /// <summary>
        /// "2" makes each grouping a single-select and preselects its first row when filled from
        /// the database; any other value, including the default "1", allows multiple selections.
        /// </summary>
        public string GroupingLookUp
        {
            get
            {
                if (ViewState["GroupingLookUp"] == null)
                    ViewState["GroupingLookUp"] = "1";

                return ViewState["GroupingLookUp"].ToString();
            }
            set { ViewState["GroupingLookUp"] = value; }
        }

        /// <summary>
        /// Passed to DataFilterManager.Get when grouping options are queried in Fill.
        /// </summary>
        public string GroupingBindMode
        {
            get
            {
                if (ViewState["GroupingBindMode"] == null)
                    ViewState["GroupingBindMode"] = "1";

                return ViewState["GroupingBindMode"].ToString();
            }
            set { ViewState["GroupingBindMode"] = value; }
        }

        /// <summary>
        /// Same rule as the employee format: an empty format when grouping sorting is on, otherwise
        /// "{0} [{1}]", cached after the first read.
        /// </summary>
        public string GroupingTextFormat
        {
            get
            {
                if (ViewState["GroupingTextFormat"] == null)
                {
                    if (GroupingEnableSorting)
                        ViewState["GroupingTextFormat"] = "";
                    else
                        ViewState["GroupingTextFormat"] = "{0} [{1}]";
                }

                return ViewState["GroupingTextFormat"].ToString();
            }
            set { ViewState["GroupingTextFormat"] = value; }
        }

        public bool GroupingEnableSorting
        {
            get
            {
                if (ViewState["GroupingEnableSorting"] == null)
                    ViewState["GroupingEnableSorting"] = true;

                return ViewState["GroupingEnableSorting"].ToBoolean();
            }
            set { ViewState["GroupingEnableSorting"] = value; }
        }

        public bool GroupingAutoPostBack
        {
            get
            {
                if (ViewState["GroupingAutoPostBack"] == null)
                    ViewState["GroupingAutoPostBack"] = true;

                return Convert.ToBoolean(ViewState["GroupingAutoPostBack"]);
            }
            set { ViewState["GroupingAutoPostBack"] = value; }
        }

        /// <summary>
        /// Client script to run when a grouping dialog closes. When it is set, it replaces
        /// automatic postback for every grouping multi-select.
        /// </summary>
        public string ForcePostBackGroupingClose
        {
            get
            {
                if (ViewState["ForcePostBackGroupingClose"] == null)
                    ViewState["ForcePostBackGroupingClose"] = "";

                return ViewState["ForcePostBackGroupingClose"].ToString();
            }
            set { ViewState["ForcePostBackGroupingClose"] = value; }
        }

        /// <summary>
        /// Client script to run when the employee dialog closes; when it is set, the employee
        /// dropdown's automatic postback is turned off.
        /// </summary>
        public string ForcePostBackEmpClose
        {
            get
            {
                if (ViewState["ForcePostBackEmpClose"] == null)
                    ViewState["ForcePostBackEmpClose"] = "";

                return ViewState["ForcePostBackEmpClose"].ToString();
            }
            set { ViewState["ForcePostBackEmpClose"] = value; }
        }

        /// <summary>
        /// Reads the current grouping selections from the bound items. An empty selection gives
        /// null Values, which differs from GetGrouping, where null means all options are selected.
        /// GetEmp sends this list to filter the employee query.
        /// </summary>
        public List<MapFieldItem> MapFieldGrouping
        {
            get
            {
                List<MapFieldItem> items = new List<MapFieldItem>();

                foreach (DataListItem itm in dlMapField.Items)
                {
                    Label lblDesc = (Label)itm.FindControl("lblDesc");
                    Label key = (Label)itm.FindControl("valKey");
                    Label field = (Label)itm.FindControl("valField");
                    BaseUiMultiSelect uims = (BaseUiMultiSelect)itm.FindControl("uimsMapField");

                    items.Add(new MapFieldItem
                    {
                        Key = key.Text,
                        Field = field.Text,
                        Description = lblDesc.Text,
                        Values = string.IsNullOrEmpty(uims.Values) ? null : uims.Values.Split(',').ToList()
                    });
                }

                return items;
            }
        }

        /// <summary>
        /// Snapshot of everything the user chose. Grouping values come from GetGrouping, so fully
        /// selected groups carry null. Employee values are read according to the lookup mode.
        /// </summary>
        public DataFilterItem FilterItem
        {
            get
            {
                // Employee fields stay null when nothing is selected in the active mode.
                DataFilterItem item = new DataFilterItem { MapFieldGrouping = GetGrouping() };

                if (EmpLookUp == "1")
                {
                    if (!string.IsNullOrEmpty(uimsEmp.Values))
                    {
                        item.EmpSelectedValues = uimsEmp.Values.Split(',').ToList();
                        item.EmpSelectedTexts = uimsEmp.Texts.Split(',').ToList();
                    }

                    // Only mode 1 reports the values left unselected.
                    if (!string.IsNullOrEmpty(uimsEmp.UnselectedValues))
                    {
                        item.EmpUnSelectedValues = uimsEmp.UnselectedValues.Split(',').ToList();
                    }
                }

                else if (EmpLookUp == "2")
                {
                    if (!string.IsNullOrEmpty(uimsEmp.Value))
                    {
                        item.EmpSelectedValues =
                            uimsEmp.Value.Split(',').ToList();
                    }
                }

                else if (EmpLookUp == "3" || EmpLookUp == "4")
                {
                    if (!string.IsNullOrEmpty(empList.EmpNo))
                    {
                        // Popup employee numbers may be separated by commas or semicolons, but the
                        // names are split on commas only. The two lists can therefore differ in
                        // length when semicolons are used.
                        item.EmpSelectedValues =
                            empList.EmpNo.Split(',', ';').ToList();
                        item.EmpSelectedTexts = empList.EmpName.Split(',').ToList();
                    }
                }

                return item;
            }
        }

        /// <summary>
        /// When true, the grouping list is hidden and skipped, and employees are queried against
        /// the company chosen in the cross-database dropdown.
        /// </summary>
        public bool EnabledCrossDB
        {
            get
            {
                if (ViewState["EnabledCrossDB"] == null)
                    ViewState["EnabledCrossDB"] = false;

                return Convert.ToBoolean(ViewState["EnabledCrossDB"]);
            }
            set { ViewState["EnabledCrossDB"] = value; }
        }

        /// <summary>
        /// Column names shared by the binding code and the employee query; the DataTable.Select
        /// filters also use these names.
        /// </summary>
        protected string EmpNo
        {
            get { return "EMP_NO"; }
        }

        protected string EmpName
        {
            get { return "EMP_NAME"; }
        }

#endregion

        #region Event Handlers

        /// <summary>
        /// Hooks the page's PreLoad, which runs before the Load events, so the first bind is done
        /// before the host page's own Page_Load. Settings the host changes later take effect only
        /// after BindData is called.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            this.Page.PreLoad += OnPreLoad;
        }

        protected void OnPreLoad(object sender, EventArgs e)
        {
            if (!IsPostBack)
                FillCrossDBDdl();

            SetEmpUI();

            InitControl();
        }

        /// <summary>
        /// Runs on every request, after PreLoad. It reapplies display settings and the enabled
        /// state, then checks posted employee selections.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            SetProperties();
            tdEmp.Style.Add("width", LabelColumnWidth.ToString() + "px !important");
            tdEmpPopup.Style.Add("width", LabelColumnWidth.ToString() + "px !important");
            EnabledDataFilter(Enabled);

            bool isSingleEmp = EmpLookUp == "1" || EmpLookUp == "2";
            // On postbacks in dropdown modes, every selected employee number must exist in the
            // employee source. For example, if "E1,E9" is posted and E9 is not in the table, the
            // request fails with an exception.
            if (IsPostBack && VisibleEmpLookUp && isSingleEmp && !string.IsNullOrEmpty(SelectedEmployee))
            {
                DataTable dt = EmpSource ?? GetEmp();
                if (dt != null)
                {
                    List<string> selected = SelectedEmployee.Split(',').ToList();
                    foreach (string emp in selected)
                    {
                        if (emp.Trim() == "")
                            continue;
                        // Single quotes are doubled so the posted value stays a literal inside the
                        // DataTable.Select filter text.
                        DataRow[] rows = dt.Select("EMP_NO = '" + emp.Replace("'", "''") + "'");
                        if (!rows.Any())
                        {
                            // Request.UrlReferrer is dereferenced here, so a request without a
                            // Referer header raises a NullReferenceException instead of this
                            // message.
                            throw new Exception(string.Format("Malicious action at {0}", Request.UrlReferrer.ToString()));
                        }
                    }
                }
            }
        }

        public void btnQuery_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Moves the selection first, then notifies subscribers, so the handlers see the new
        /// employee.
        /// </summary>
        public void ibtnPrevious_Click(object sender, EventArgs e)
        {
            MovePreviousEmp();

            if(EmpNavigatorClick != null)
                EmpNavigatorClick(sender, e);
        }

        public void ibtnNext_Click(object sender, EventArgs e)
        {
            MoveNextEmp();

            if (EmpNavigatorClick != null)
                EmpNavigatorClick(sender, e);
        }

        protected void chkStandIn_CheckedChanged(object sender, EventArgs e)
        {
            BindEmpLookUp();

            if (StandInCheckboxClick != null)
                StandInCheckboxClick(sender, e);
        }

        /// <summary>
        /// A different company changes the source for GetEmp, so the employee list is rebound.
        /// </summary>
        protected void ddlCrossDB_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindEmpLookUp();
        }

        /// <summary>
        /// Attached to the COM multi-select in SetProperties when CoVersion is "1". Rebinding
        /// regroups the other fields by the newly chosen companies, and SetProperties reapplies
        /// their display settings.
        /// </summary>
        protected void ddlCom_SelectedIndexChanged(object sender, EventArgs e)
        {
            // fill group again
            BindGrouping();
            SetProperties();
        }

        #endregion

        #region BaseUiMultiSelect Methods
        /// <summary>
        /// Returns null when the index is past the end. The index follows MapFieldGroupingSetting
        /// order.
        /// </summary>
        public BaseUiMultiSelect GetMapFieldMultiSelect(int index)
        {
            if (index >= dlMapField.Items.Count)
                return null;

            BaseUiMultiSelect result = (BaseUiMultiSelect)dlMapField.Items[index].FindControl("uimsMapField");
            return result;
        }

        /// <summary>
        /// Finds the grouping multi-select whose key label matches exactly; returns null when there
        /// is none.
        /// </summary>
        public BaseUiMultiSelect GetMapFieldMultiSelect(string key)
        {
            foreach (DataListItem itm in dlMapField.Items)
            {
                Label valKey = itm.FindControl("valKey") as Label;
                if (valKey.Text == key)
                {
                    BaseUiMultiSelect result = itm.FindControl("uimsMapField") as BaseUiMultiSelect;
                    return result;
                }
            }

            return null;
        }

        public void SetMapFieldMultiSelect(int index, BaseUiMultiSelect value)
        {
            BaseUiMultiSelect result = (BaseUiMultiSelect)dlMapField.Items[index].FindControl("uimsMapField");
            result = value;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Does nothing when the employee lookup is hidden. Dropdown modes bind uimsEmp; popup
        /// modes only configure empList and optionally preselect the first employee. Both end by
        /// loading the translated "Employee" label.
        /// </summary>
        public void BindEmpLookUp()
        {
            if (VisibleEmpLookUp)
            {
                if (EmpLookUp == "1" || EmpLookUp == "2")
                {
                    // A prepared EmpSource skips the role-based query entirely.
                    DataTable dt = EmpSource ?? GetEmp();

                    uimsEmp.Items.Clear();
                    uimsEmp.DataTextField = EmpName;
                    uimsEmp.DataAdditionalField = GetEmpAdditionalColumnName();
                    uimsEmp.DataValueField = EmpNo;
                    uimsEmp.DataSource = dt;
                    uimsEmp.DataBind();

                    // With preselection on, the first item is chosen by display text when the
                    // dropdown sorts by text, because that item appears first to the user;
                    // otherwise the first bound row is chosen.
                    if (!EmpDefaultEmpty)
                    {
                        if (uimsEmp.Items.Count > 0)
                        {
                            if (uimsEmp.SortBy.ToString() == "Text")
                            {
                                var newlist = uimsEmp.Items.Cast<ListItem>().OrderBy(o => o.Text).ToList();
                                uimsEmp.Value = newlist[0].Value;
                                uimsEmp.Values = newlist[0].Value;
                            }
                            else
                            {
                                uimsEmp.SelectedIndex = 0;
                                uimsEmp.Values = uimsEmp.Items[0].Value;
                                uimsEmp.Value = uimsEmp.Items[0].Value;
                            }
                        }
                    }

                    // Single-select mode always points SelectedIndex at the first item, even when
                    // EmpDefaultEmpty is true.
                    if (EmpLookUp == "2" && uimsEmp.Items.Count > 0)
                    {
                        uimsEmp.SelectedIndex = 0;
                    }
                }

                else if (EmpLookUp == "3" || EmpLookUp == "4")
                {
                    empList.FlowType = FlowType;
                    empList.Role = Role;
                    empList.IsStandInMode = chkStandIn2.Checked;
                    empList.MultiSelect = false;
                    if (EmpLookUp == "4")
                        empList.MultiSelect = true;
                    // Preselection in popup modes queries GetEmp even when EmpSource is set. With
                    // no current selection the first row is used; otherwise only the name is
                    // looked up for the existing number.
                    if (!EmpDefaultEmpty)
                    {
                        DataTable dt = GetEmp();
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            if (string.IsNullOrEmpty(SelectedEmployee))
                            {
                                empList.EmpNo = dt.Rows[0][EmpNo].ToString();
                                empList.EmpName = dt.Rows[0][EmpName].ToString();
                                SelectedEmployee = empList.EmpNo;
                            }
                            else
                            {
                                // Quotes are doubled as in Page_Load. In multi-select popup mode a
                                // comma-joined selection matches no row, so the name is left
                                // unchanged.
                                DataRow[] rows = dt.Select(EmpNo + " = '" + SelectedEmployee.Replace("'", "''") + "'");
                                if (rows.Any())
                                {
                                    empList.EmpName = rows[0][EmpName].ToString().Trim();
                                }
                            }
                        }
                    }

                }

                // The single-select choice is also copied into SelectedEmployee so that the popup
                // list, when present, agrees with it.
                if (!EmpDefaultEmpty && EmpLookUp == "2" && uimsEmp.Items.Count > 0)
                {
                    uimsEmp.SelectedIndex = 0;
                    SelectedEmployee = uimsEmp.Value;
                }


                DataFilterManager mgr = new DataFilterManager(Credential, ModuleToken);
                // Loads the DataFilter language table; GetLanguageText then falls back to "EMP"
                // when no translation for "Employee" is found.
                GetLangaugeDataTable(SignInToken.Language, "DataFilter");
                string lblEmpText = GetLanguageText("Employee", "EMP");
                lblEmp.Text = lblEmpText;
                lblEmpPopup.Text = lblEmpText;
            }
        }

        /// <summary>
        /// Queries the options for one grouping field and binds them to the given multi-select,
        /// with DESC as text and CODE as value.
        /// </summary>
        protected void Fill(BaseUiMultiSelect uims, MapFieldItem mapField)
        {
            DataFilterManager mgr = new DataFilterManager(Credential, ModuleToken);

            List<string> com = new List<string>();
            // With CoVersion "1", every field except COM is limited to the companies currently
            // chosen in the COM multi-select; null means no company limit. COM itself is never
            // limited.
            if (ModuleToken.CoVersion == "1" && mapField.Key != "COM")
            {
                if (GetMapFieldMultiSelect("COM") == null || string.IsNullOrEmpty(GetMapFieldMultiSelect("COM").Values))
                    com = null;
                else
                    com = GetMapFieldMultiSelect("COM").Values.Split(',').ToList();
            }

            DataTable dt = mgr.Get(mapField, GroupingBindMode, FlowType, ModuleToken.Role.GetRoleQueryCode(Role, FlowType), com);

            uims.Items.Clear();
            uims.DataTextField = "DESC";
            uims.DataValueField = "CODE";
            uims.DataSource = dt;
            uims.DataBind();

            // Single-select grouping mode preselects the first option whenever any were returned.
            if (GroupingLookUp == "2" && dt.Rows.Count > 0)
                uims.SelectedIndex = 0;
        }

        /// <summary>
        /// Called only on the first request. Lists companies when cross-database mode is on;
        /// otherwise a single item holds the signed-in company, so SelectedValue is still
        /// meaningful.
        /// </summary>
        protected void FillCrossDBDdl()
        {
            ddlCrossDB.Items.Clear();
            divCrossDB.Visible = EnabledCrossDB;
            if (EnabledCrossDB)
            {
                tdCrossDB.Style.Add("width", LabelColumnWidth.ToString() + "px");
                // Companies are looked up with a root credential for the Country and Group values
                // taken from the request.
                CredentialToken cToken = new CredentialToken { IsRoot = true };
                CompanyEntity.Result res = new CompanyHandler(cToken).Get(Request["Country"], Request["Group"]);
                if (res.Companies.Count > 0)
                {
                    ddlCrossDB.Items.AddRange(res.Companies.Select(m => new ListItem { Text = m.Name, Value = m.Code }).ToArray());
                }
                // Preselects the signed-in company if it is in the list; otherwise the dropdown's
                // default selection stays.
                if (ddlCrossDB.Items.FindByValue(SignInToken.Company) != null)
                {
                    ddlCrossDB.ClearSelection();
                    ddlCrossDB.Items.FindByValue(SignInToken.Company).Selected = true;
                }

            }
            else
                ddlCrossDB.Items.Add(new ListItem(SignInToken.Company, SignInToken.Company));
        }

        /// <summary>
        /// Tells the host whether the current postback came from one of this control's grouping or
        /// employee lookups.
        /// </summary>
        public bool IsPostBackControl()
        {
            return IsPostBackGrouping() || IsPostBackEmpLookUp();
        }

        public bool IsPostBackGrouping()
        {
            foreach (DataListItem itm in dlMapField.Items)
            {
                var uims = (BaseUiMultiSelect)itm.FindControl("uimsMapField");
                // ASP.NET puts the UniqueID of the control that triggered the postback in the
                // __EVENTTARGET form field, so a match identifies the source.
                if (Request.Params["__EVENTTARGET"] == uims.UniqueID)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The hidden button counts too, because it carries postbacks from the popup employee list.
        /// </summary>
        public bool IsPostBackEmpLookUp()
        {
            if (Request.Params["__EVENTTARGET"] == uimsEmp.UniqueID
            || Request.Params["__EVENTTARGET"] == (btnEmpListPostback.UniqueID)
                )
            {
                return true;
            }

            return false;
        }

        public bool IsPostBackStandIn()
        {
            if (Request.Params["__EVENTTARGET"] == chkStandIn.UniqueID
            ||
                Request.Params["__EVENTTARGET"] == chkStandIn2.UniqueID
                )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Full rebind with the current settings: groupings first so that GetEmp filters by them,
        /// then employees, then display settings.
        /// </summary>
        public void BindData()
        {
            BindGrouping();
            if (VisibleEmpLookUp)
                BindEmpLookUp();
            SetProperties();
        }
        #endregion


        #region Protected Methods

        /// <summary>
        /// Builds the grouping filter that goes into FilterItem; a field with every option selected
        /// gets null Values, meaning no restriction.
        /// </summary>
        protected List<MapFieldItem> GetGrouping()
        {
            var mapFields = new List<MapFieldItem>();

            foreach (DataListItem itm in dlMapField.Items)
            {
                Label lblDesc = (Label)itm.FindControl("lblDesc");
                Label key = (Label)itm.FindControl("valKey");
                Label field = (Label)itm.FindControl("valField");
                BaseUiMultiSelect uims = (BaseUiMultiSelect)itm.FindControl("uimsMapField");

                List<string> uimsValues = null;
                // If nothing is selected and IsAllSelected is false, splitting an empty Values
                // string gives a list with one empty string.
                if (!uims.IsAllSelected)
                {
                    uimsValues = uims.Values.Split(',').ToList();
                }

                mapFields.Add(new MapFieldItem
                {
                    Key = key.Text,
                    Field = field.Text,
                    Description = lblDesc.Text,
                    Values = uimsValues
                });
            }

            return mapFields;
        }

        /// <summary>
        /// Binding happens only on the first request; after that, selections come back from
        /// ViewState and posted data.
        /// </summary>
        protected void InitControl()
        {
            if (!IsPostBack)
            {
                BindGrouping();
                BindEmpLookUp();
            }
        }

        /// <summary>
        /// Rebuilds the grouping rows from MapFieldGroupingSetting and fills each multi-select. It
        /// keeps the company selection across the rebind.
        /// </summary>
        protected void BindGrouping()
        {
            // Cross-database mode hides groupings and skips binding entirely.
            dlMapField.Visible = !EnabledCrossDB;
            if (EnabledCrossDB) return;
            GetLangaugeDataTable();
            string oldCom = "";
            // DataBind recreates the items and loses their selections, so the COM values are saved
            // first. This assumes COM is the first setting.
            if (dlMapField.Items.Count > 0)
            {
                if (ModuleToken.CoVersion == "1")
                {
                    if (MapFieldGroupingSetting[0].Key == "COM")
                        oldCom = GetMapFieldMultiSelect(0).Values;
                }
            }
            DataTable dt = new DataTable();
            dt.Columns.Add(new DataColumn("KEY"));
            dt.Columns.Add(new DataColumn("FIELD"));
            dt.Columns.Add(new DataColumn("DESCRIPTION"));
            for (int i = 0; i < MapFieldGroupingSetting.Count; i++)
            {
                MapFieldItem grp = MapFieldGroupingSetting[i];
                DataRow dr = dt.NewRow();
                dr["KEY"] = grp.Key;
                dr["FIELD"] = grp.Field;
                // Descriptions are translated through the loaded language table, with the key as
                // the fallback text.
                dr["DESCRIPTION"] = GetLanguageText(grp.Description, grp.Key);
                dt.Rows.Add(dr);
            }

            dlMapField.DataSource = dt;
            dlMapField.DataBind();
            int index = 0;
            // Items are filled in order. COM at index 0 gets its saved values back before later
            // fields call Fill, which reads the COM selection to limit their options.
            foreach (DataListItem itm in dlMapField.Items)
            {
                BindGroupingControl(dlMapField.Items.Count, index, itm, oldCom);
                index++;
            }
        }

        /// <summary>
        /// Virtual so a derived filter can change how one grouping row is filled. max is the item
        /// count and index its position.
        /// </summary>
        protected virtual void BindGroupingControl(int max, int index, DataListItem itm, string oldCom)
        {
            Label lblDesc = (Label)itm.FindControl("lblDesc");
            Label key = (Label)itm.FindControl("valKey");
            Label field = (Label)itm.FindControl("valField");
            BaseUiMultiSelect uims = (BaseUiMultiSelect)itm.FindControl("uimsMapField");
            var lbldesc = itm.FindControl("tdMapFieldDesc");
            if (lbldesc != null)
                (lbldesc as HtmlTableCell).Style.Add("width", LabelColumnWidth.ToString() + "px");
            // A host-supplied table at the same index takes priority over the database query. A
            // missing or null entry falls back to Fill.
            if (MapFieldSource != null && MapFieldSource.Count > index && (MapFieldSource[index] != null))
            {
                uims.Items.Clear();
                uims.DataTextField = "DESC";
                uims.DataValueField = "CODE";
                uims.DataSource = MapFieldSource[index];
                uims.DataBind();
            }
            else
                Fill(uims, new MapFieldItem { Key = key.Text, Field = field.Text });
            // Restores the saved company selection. On the first bind oldCom is empty, so COM
            // starts with nothing selected.
            if (key.Text == "COM")
                uims.Values = oldCom;
        }

        public void SetEmpUI()
        {
            if (VisibleEmpLookUp)
            {
                trEmp.Visible = (EmpLookUp == "1" || EmpLookUp == "2");
                trEmpPopup.Visible = (EmpLookUp == "3" || EmpLookUp == "4");

                if (!IsPostBack)
                {
                    if (Credential.Role == "sup")
                    {
                        bool chkVisible_StandIn = false, chkVisible_StandIn2 = false;
                        bool chkChecked_StandIn = false, chkEnabled_StandIn = false;
                        bool grpVisible_StandIn = false, grpVisible_StandIn2 = false;
                        bool grpChecked_StandIn = false, grpEnabled_StandIn = false;

                        ApprovalHandler appHandler = new ApprovalHandler(Credential);
                        ApprovalParam param = new ApprovalParam
                        {
                            Emp = new EmpItem { TerminationDate = Credential.TerminatedDate },
                            Query = { SupNo = Credential.EmpNo, Flow = FlowType, Module = Credential.Module }
                        };

                        // ApprovalRange "1" widens the approval query by clearing the normal-only
                        // flag.
                        if (ModuleToken.ApprovalRange == "1")
                            param.Query.IsNormal = false;

                        DataTable dtApproval = appHandler.Get(param);
                        DataView dv = dtApproval.AsDataView();

                        if (dtApproval.Rows.Count > 0)
                        {
                            dv.RowFilter = "STANDIN_LEVEL is not null";
                            if (dv.Count > 0)
                            {
                                // standin available
                                chkVisible_StandIn = dtApproval.Rows.Count > 0;
                                // The popup checkbox copies the dropdown checkbox's visibility as
                                // it stands before this method reassigns it below.
                                chkVisible_StandIn2 = chkStandIn.Visible;
                            }
                            dv.RowFilter = "STANDIN_LEVEL is null";
                            if (dv.Count == 0)
                            {
                                // always standin
                                chkChecked_StandIn = true;
                                chkEnabled_StandIn = false;
                            }
                        }

                        ApprovalGroupHandler appGroupHandler = new ApprovalGroupHandler(Credential);
                        ApprovalGroupParam grpParam = new ApprovalGroupParam
                        {
                            Query = { SupNo = Credential.EmpNo, Flow = FlowType, Module = Credential.Module }
                        };

                        DataTable dtApprovalGrp = appGroupHandler.Get(grpParam);
                        DataView grpView = dtApprovalGrp.AsDataView();

                        if (dtApprovalGrp.Rows.Count > 0)
                        {
                            grpView.RowFilter = "STANDIN_LEVEL is not null";
                            if (grpView.Count > 0)
                            {
                                // standin available
                                grpVisible_StandIn = dtApprovalGrp.Rows.Count > 0;
                                grpVisible_StandIn2 = chkStandIn.Visible;
                            }
                            grpView.RowFilter = "STANDIN_LEVEL is null";
                            if (grpView.Count == 0)
                            {
                                // always standin
                                grpChecked_StandIn = true;
                                grpEnabled_StandIn = false;
                            }
                        }

                        // Direct approvals and group approvals are combined: either source is
                        // enough to show or check the box.
                        chkStandIn.Visible = chkVisible_StandIn || grpVisible_StandIn;
                        chkStandIn2.Visible = chkVisible_StandIn2 || grpVisible_StandIn2;
                        chkStandIn.Checked = chkChecked_StandIn || grpChecked_StandIn;
                        chkStandIn.Enabled = chkEnabled_StandIn || grpEnabled_StandIn;

                    }
                }
            }
            else
            {
                trEmp.Visible = false;
                trEmpPopup.Visible = false;
            }

            // The navigator buttons appear only with the dropdown row, because MoveNextEmp and
            // MovePreviousEmp work on uimsEmp.
            if (VisiblelEmpNevigator && trEmp.Visible)
                divEmpNevigator.Visible = true;
            else
                divEmpNevigator.Visible = false;
        }

        /// <summary>
        /// Enables or disables every input in the filter, including each grouping multi-select and
        /// both navigator buttons.
        /// </summary>
        public void EnabledDataFilter(bool enabled)
        {
            this.ddlCrossDB.Enabled = enabled;
            foreach (DataListItem itm in dlMapField.Items)
            {
                BaseUiMultiSelect uims = (itm.FindControl("uimsMapField") as BaseUiMultiSelect);
                uims.Enabled = enabled;
            }
            this.uimsEmp.Enabled = enabled;
            this.chkStandIn.Enabled = enabled;
            this.chkStandIn2.Enabled = enabled;
            if (empList != null) this.empList.Enabled = enabled;
            this.ibtnPrevious.Enabled = enabled;
            this.ibtnNext.Enabled = enabled;
        }

        /// <summary>
        /// Applies display and postback settings to the employee and grouping multi-selects, and
        /// registers the dialog scripts. Page_Load calls it on every request.
        /// </summary>
        protected void SetProperties()
        {
            uimsEmp.AutoPostBack = EmpLookUpAutoPostBack;
            if (!string.IsNullOrEmpty(EmpLookUpTextFormat))
                uimsEmp.TextFormat = EmpLookUpTextFormat;
            uimsEmp.EnableSorting = EmpLookUpEnableSorting;

            uimsEmp.SortTextLabel = "Emp Name";
            uimsEmp.SortValueLabel = "Emp No";
            uimsEmp.HiddenSortByElement = "#" + hidEmpSortBy.ClientID;

            // A close script replaces automatic postback, so the page posts back only when that
            // script decides to.
            if (! string.IsNullOrEmpty(ForcePostBackEmpClose))
            {
                uimsEmp.OnClose = ForcePostBackEmpClose;
                uimsEmp.AutoPostBack = false;
            }

            if (EmpLookUp == "1" || EmpLookUp == "2")
            {
                // Binds the #imgEmp icon to open the dialog for the employee dropdown, using its
                // client ID.
                string script = "<script type=\"text/javascript\">$(document).ready(function () {if ($(\"#imgEmp\") != null) {$(\"#imgEmp\")." + JQueryLiveFunction + "(\"click\", function () {OpenDdlDialog(\"Selected Employee\", \"" + uimsEmp.ClientID + "\");});}});</script>";
                // ClientScriptManager keeps only the first block registered under a given type and
                // key, so repeated calls in one request add no duplicates.
                Page.ClientScript.RegisterClientScriptBlock(
                    this.Page.GetType(),
                    "empMultiSelect",
                    script
                );
            }

            // Mode "2" is single-select and mode "1" multi-select; other modes leave the setting
            // unchanged.
            if (EmpLookUp == "2")
                uimsEmp.Multiple = false;
            if (EmpLookUp == "1")
                uimsEmp.Multiple = true;

            // Collects one click binding per grouping icon into a single document-ready startup
            // script.
            StringBuilder s = new StringBuilder();
            s.Append("$(document).ready(function () {\n");

            foreach (DataListItem itm in dlMapField.Items)
            {
                BaseUiMultiSelect uims = (BaseUiMultiSelect)itm.FindControl("uimsMapField");
                HtmlControl imgEmp = (HtmlControl)itm.FindControl("imgMapField");
                Label lblDesc = (Label)itm.FindControl("lblDesc");
                Label valKey = (Label)itm.FindControl("valKey");
                // Multi-select is the default unless GroupingLookUp is "2".
                uims.Multiple = true;

                if (GroupingLookUp == "2")
                    uims.Multiple = false;
                // Only the COM field, and only when CoVersion is "1", rebinds the other groupings
                // when its selection changes.
                if (ModuleToken.CoVersion == "1" && valKey.Text == "COM")
                {
                    uims.SelectChanged += ddlCom_SelectedIndexChanged;
                }
                uims.TextFormat = GroupingTextFormat;
                uims.EnableSorting = GroupingEnableSorting;
                if (EmpBindMode == "1")
                {
                    uims.AutoPostBack = true;
                }
                else
                {
                    uims.AutoPostBack = GroupingAutoPostBack;
                }
                if (!string.IsNullOrEmpty(ForcePostBackGroupingClose))
                {
                    uims.OnClose = ForcePostBackGroupingClose;
                    uims.AutoPostBack = false;
                }

                // Each grouping icon opens the dialog for its own multi-select, titled "Selected "
                // plus the field's description.
                s.Append("$(\"#" + imgEmp.ClientID + "\")." + JQueryLiveFunction + "(\"click\", function () {\n");
                s.Append("\t OpenDdlDialog(\"Selected " + lblDesc.Text + "\", \"" + uims.ClientID + "\");\n");
                s.Append("});\n\n");
            }
            s.Append("});\n");

            string js = string.Format("<script type=\"text/javascript\">  \n\n {0} \n </script> \n", s.ToString());
            // Registered under one fixed key, so only the first script registered for that key in
            // a request is emitted.
            Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "DataFilterScript", js);
        }

        /// <summary>
        /// Moves to the next employee in the order the dropdown is sorted: by name when the hidden
        /// sort field says Text, otherwise by value. It starts from the first posted value.
        /// </summary>
        protected void MoveNextEmp()
        {
            if (trEmp.Visible)
            {
                if (hidEmpSortBy.Value == "Text")
                {
                    string vString = Request.Form[uimsEmp.UniqueID];
                    if (string.IsNullOrEmpty(vString))
                        return;
                    string[] vArray = vString.Split(',');
                    if (vArray != null && vArray.Length > 0)
                    {
                        string firstVe = vArray[0];
                        // The list is re-sorted here because the posted order does not give the
                        // position. For example, names Ann, Bob and Cy with Bob posted give index
                        // 1 and move to Cy.
                        var newlist = uimsEmp.Items.Cast<ListItem>().OrderBy(o => o.Text).ToList();
                        var itemValue = newlist.FirstOrDefault(m => m.Value == firstVe);
                        int idx = newlist.IndexOf(itemValue);
                        // The index of the last item (Count minus 1) fails this test, so the
                        // selection stays put at the end. A posted value not found gives index -1,
                        // which moves to the first item.
                        if (idx <= uimsEmp.Items.Count - 2)
                            uimsEmp.Value = newlist[idx + 1].Value;
                    }
                }
                else
                {
                    string vString = Request.Form[uimsEmp.UniqueID];
                    if (string.IsNullOrEmpty(vString))
                        return;
                    string[] vArray = vString.Split(',');
                    if (vArray != null && vArray.Length > 0)
                    {
                        string firstVe = vArray[0];
                        var newlist = uimsEmp.Items.Cast<ListItem>().OrderBy(o => o.Value).ToList();
                        var itemValue = newlist.FirstOrDefault(m => m.Value == firstVe);
                        int idx = newlist.IndexOf(itemValue);
                        if (idx <= uimsEmp.Items.Count - 2)
                            uimsEmp.Value = newlist[idx + 1].Value;
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors MoveNextEmp, but starts from the last posted value and steps back one place.
        /// </summary>
        protected void MovePreviousEmp()
        {
            if (trEmp.Visible)
            {
                if (hidEmpSortBy.Value == "Text")
                {
                    string vString = Request.Form[uimsEmp.UniqueID];
                    if (string.IsNullOrEmpty(vString))
                        return;
                    string[] vArray = vString.Split(',');
                    string lastVe = vArray[vArray.Length - 1];
                    var newlist = uimsEmp.Items.Cast<ListItem>().OrderBy(o => o.Text).ToList();
                    var itemValue = newlist.FirstOrDefault(m => m.Value == lastVe);
                    int idx = newlist.IndexOf(itemValue);
                    // Nothing moves when the current item is first or was not found.
                    if (idx > 0)
                        uimsEmp.Value = newlist[idx - 1].Value;
                }
                else
                {
                    string vString = Request.Form[uimsEmp.UniqueID];
                    if (string.IsNullOrEmpty(vString))
                        return;
                    string[] vArray = vString.Split(',');
                    string lastVe = vArray[vArray.Length - 1];
                    var newlist = uimsEmp.Items.Cast<ListItem>().OrderBy(o => o.Value).ToList();
                    var itemValue = newlist.FirstOrDefault(m => m.Value == lastVe);
                    int idx = newlist.IndexOf(itemValue);
                    if (idx > 0)
                        uimsEmp.Value = newlist[idx - 1].Value;
                }
            }
        }

        protected void btnEmpListPostback_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// When both additional columns are set, the dropdown shows the combined column aliased
        /// ADDITIONAL_CODE, matching the alias GetEmp builds; otherwise it shows whichever single
        /// column is set.
        /// </summary>
        protected string GetEmpAdditionalColumnName()
        {
            string datafield = EmpAdditionalColumn;
            if (!string.IsNullOrEmpty(EmpAdditionalColumn) && !string.IsNullOrEmpty(EmpAdditionalColumn2))
                datafield = "ADDITIONAL_CODE";
            else if (!string.IsNullOrEmpty(EmpAdditionalColumn))
                datafield = EmpAdditionalColumn;
            else if (!string.IsNullOrEmpty(EmpAdditionalColumn2))
                datafield = EmpAdditionalColumn2;

            return datafield;
        }

        /// <summary>
        /// Queries the employees visible to the current role and flow, filtered by the current
        /// grouping selections. Derived filters can override it.
        /// </summary>
        virtual public DataTable GetEmp()
        {
            CredentialToken cToken = Credential;
            // Cross-database mode queries the company chosen in the dropdown.
            if (EnabledCrossDB)
                cToken.Company = ddlCrossDB.SelectedValue;

            // Both codes come from the module token's role settings for this role and flow.
            string subQuery = ModuleToken.Role.GetRoleQueryCode(Role, FlowType);
            string empProfile = ModuleToken.Role.GetRoleProfileCode(Role, FlowType);

            // Emp Additional Column
            string customField = EmpNo + "," + EmpName;
            string addFields = "";
            // Both additional columns are joined into one aliased column. For example, columns
            // DEPT and POS on a SQL database give ", ''+TRIM(T.DEPT)+' , ' + TRIM(T.POS) as
            // ADDITIONAL_CODE"; other database types use RTRIM.
            if (!string.IsNullOrEmpty(EmpAdditionalColumn) && !string.IsNullOrEmpty(EmpAdditionalColumn2))
            {
                string trimFunc = Credential.DbType == "SQL" ? "TRIM" : "RTRIM";
                addFields = ", ''+{0}(T.{1})+' , ' + {2}(T.{3}) as " + GetEmpAdditionalColumnName();
                addFields = string.Format(addFields, trimFunc, EmpAdditionalColumn, trimFunc, EmpAdditionalColumn2);
            }
            else if (!string.IsNullOrEmpty(EmpAdditionalColumn))
            {
                addFields = ", " + EmpAdditionalColumn;
            }
            else if (!string.IsNullOrEmpty(EmpAdditionalColumn2))
            {
                addFields = ", " + EmpAdditionalColumn2;
            }

            customField += addFields;
            EmpManager mgr = new EmpManager(cToken);
            EmpParam param = new EmpParam
            {
                Field = EmpParam.Fields.Name,
                Query =
                {
                    MapFieldGrouping = MapFieldGrouping,
                    TerminationDate = Credential.GraceTerminatedDate,
                    HiredDate = Credential.GraceHiredDate
                },
                Base =
                {
                    FlowType = FlowType,
                    Module = Credential.Module,
                    EmpNo = Credential.EmpNo,
                    SubQuery = subQuery,
                    Code = empProfile,
                },
                Column =
                {
                    CustomField = customField,
                    CustomOrderBy = EmpNo + "," + EmpName
                },
                OrderBy = EmpParam.OrderBys.Order2
            };

            // Team Emp Selection
            if (!string.IsNullOrEmpty(ModuleToken.ApprovalGroup))
                param.Column.CustomQuery = Resource.EmpCodes[ModuleToken.ApprovalGroup];

            // is standin ?
            if (chkStandIn.Visible && chkStandIn.Checked)
                param.Base.StandIn = "1";

            // Global Flow
            if (ModuleToken.GlobalFlow == "1" && cToken.Role == "sup")
            {
                // For supervisors, global flow takes precedence over default flow. Either one
                // clears the supervisor's own employee number and sets its flag instead.
                param.Base.EmpNo = null;
                param.Base.GlobalFlow = "1";
            }
            // Default Flow
            else if (ModuleToken.DefaultFlow == "1" && cToken.Role == "sup")
            {
                param.Base.EmpNo = null;
                param.Base.DefaultFlow = "1";
            }

            DataTable dt = mgr.GetByRole(Role, subQuery, param);

            return dt;
        }
        #endregion
    }
}
