/*
 * Runs a code-setup web page on which a user picks a category of codes for a module, then lists,
 * pages, inserts, edits and deletes the codes in a GridView whose columns are built at run time.
 * OnInitComplete reads a layout table, or else a per-module template reached by reflection, into
 * ColumnItems and DtLayout and adds TemplateFields to gvCode. Page_Load then fills the category
 * list and binds the data. Validate, BindRowData and the insert and update paths all walk DtLayout
 * and find controls by a prefix ("txt", "chk", "ddl") plus a column name, so that table must be
 * built before any row event runs. Module-specific behaviour goes through InvokeMethod, which
 * tries a custom-key assembly before the module's own, and the current page of rows is kept in
 * ViewState["code"] together with the filters it was built for.
 */
namespace Lorrerex.Solution.Web.Base.CodeSetup
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;

    using FlexCel.Core;
    using FlexCel.Report;

    using Lorrerex.Data;
    using Lorrerex.Misc;
    using Lorrerex.Misc.Attributes;
    using Lorrerex.Misc.Utils;
    using static Lorrerex.Shared.Resource.Messages;
    using Lorrerex.Solution.Shared.CodeSetup;
    using Lorrerex.Solution.Shared.Core.Entities;
    using Lorrerex.Solution.Shared.Core.Handlers;
    using Lorrerex.Solution.Shared.Core.Items;
    using Lorrerex.Solution.Shared.Entities;
    using static Lorrerex.Solution.Shared.Extensions;
    using Lorrerex.Solution.Shared.Handlers;
    using Lorrerex.Solution.Shared.Params;
    using Lorrerex.Solution.Web.Misc;
    using Lorrerex.Shared.Items;
    using Lorrerex.Solution.Shared.Items;
    using Lorrerex.Web.Controls;
    using Lorrerex.Web.Misc;
    using Lorrerex.Web.Misc.MsgBoxs;
    using System.Web.UI.WebControls.Expressions;

/// <summary>
/// Page base whose markup supplies the protected controls named in the fields below. Public fields
/// such as Selected, IsEnableAddDelete and Counter are plain fields, so they start from their
/// initial values on every request and hold only what has been set during that request.
/// </summary>
public class BaseCodeSetup : BasePage
{
    /// <summary>
    /// The partial class name of the code setup class.
    /// </summary>
    private const string CodeSetupPartialName = ".CodeSetup.CodeSetup"; // For CodeSetup.

    #region Member Fields

    /// <summary>The div list field.</summary>
    protected HtmlGenericControl divList;

    /// <summary>The ddl category filter field.</summary>
    protected DropDownList ddlCategoryFilter;

    /// <summary>The lbtn add.</summary>
    protected LinkButton lbtnAdd;

    /// <summary>The lbtn delete.</summary>
    protected LinkButton lbtnDelete;

    /// <summary>Is Enable Add/Delete Permission</summary>
    public bool IsEnableAddDelete;

    /// <summary>The selected string.</summary>
    public string Selected = string.Empty;

    /// <summary>The hid custom key field.</summary>
    protected HiddenField hidCustomKey;

    /// <summary>The ui code setup field.</summary>
    protected BaseUiDialog uiCodeSetup;

    /// <summary>The td map code.</summary>
    protected HtmlContainerControl tdMapCode;

    /// <summary>The ddl map code.</summary>
    protected DropDownList ddlMapCode;

    /// <summary>The txt param pwd.</summary>
    protected TextBox txtParamPwd;

    /// <summary>The script manager 1.</summary>
    protected ScriptManager ScriptManager1;

    /// <summary>The gv code.</summary>
    protected GridView gvCode;

    /// <summary>The cust pager.</summary>
    protected BaseCustomPager custPager;

    /// <summary>The columns data table</summary>
    public DataTable DtLayout = new DataTable();

    /// <summary>The tr empty row.</summary>
    public HtmlTableRow TrEmptyRow;

    /// <summary>The tr no records.</summary>
    public HtmlTableRow TrNoRecords;

    /// <summary>The td no records.</summary>
    public HtmlTableCell TdNoRecords;

    /// <summary>The counter.</summary>
    public bool Counter;
    #endregion

    /// <summary>
    /// Gets or sets ColumnItems.
    /// </summary>
    /// <value>
    /// The ColumnItems.
    /// </value>
    public List<ColumnItem> ColumnItems { get; set; }

    /// <summary>
    /// Gets Assembly.
    /// </summary>
    internal string Assembly
    {
        // Maps the current Module through ModuleEntity.WebName to the assembly name that
        // InvokeMethod falls back to, and that the empty-row drop-down lists use directly.
        get
        {
            var module = new ModuleEntity { Value = this.Module };
            var assemblyName = module.WebName;

            return assemblyName;
        }
    }

    /// <summary>
    /// Gets AssemblyCustomKey.
    /// </summary>
    internal string AssemblyCustomKey
    {
        get
        {
            // Adds the custom key to the module name before mapping it. With Module "HR" and
            // CustomKey "X" this maps "HR.X" through WebBaseName; with no custom key only "HR" is
            // mapped.
            var moduleCustom = this.Module;

            if (!string.IsNullOrEmpty(this.CustomKey))
            {
                moduleCustom = this.Module + "." + this.CustomKey;
            }

            var moduleEntity = new ModuleEntity { Value = moduleCustom };
            var assemblyCustomName = moduleEntity.WebBaseName;

            return assemblyCustomName;
        }
    }

    /// <summary>
    /// Gets Categories.
    /// </summary>
    private List<LstItem> Categories
    {
        get
        {
            // The module must appear in ModuleHandler.Modules, compared case-insensitively;
            // otherwise the result is null, which Page_Load reports as "No categories." Every
            // access repeats this lookup and the reflection call below, because nothing is cached.
            var moduleHandler = new ModuleHandler(this.Credential, false);
            var checkModule = moduleHandler.Modules.FirstOrDefault(app => app.Value.Equals(this.Module, StringComparison.InvariantCultureIgnoreCase));
            if (checkModule == null)
            {
                return null;
            }

            // The module's CodeSetup class gets the first chance to supply the categories; only a
            // null result falls through to reading the stored codes.
            var result = this.InvokeMethod(CodeSetupPartialName, "GetCategories", new object[] { this.Credential, this.Module });

            if (result == null)
            {
                // Fallback source: the module's code rows of category "CTG". Each row gives one
                // list item, with DESC as its text and CODE as its value.
                var dt = this.BaseHandler.Get<CodeEntity>(
                            new CodeParam
                            {
                                Query =
                                {
                                    CategoryCode = this.Module,
                                    Category = "CTG"
                                }
                            });

                var items = new List<LstItem>();
                foreach (DataRow row in dt.Rows)
                {
                    items.Add(new LstItem { Text = row["DESC"].ToTrim(), Value = row["CODE"].ToTrim() });
                }

                return items;
            }

            // A non-null result that is not a List<LstItem> becomes null here, and callers treat
            // that the same as having no categories.
            var categories = result as List<LstItem>;

            return categories;
        }
    }

    /// <summary>
    /// Gets a value indicating whether IsMapCodeFilter.
    /// </summary>
    public bool IsMapCodeFilter
    {
        get
        {
            // True only when the "is_map_code_filter" request key is exactly "1" after trimming.
            // ReBindData writes this key whenever the map-code cell was visible, so the filter
            // carries over redirects.
            return this.RequestKeys["is_map_code_filter"].Trim().Equals("1");
        }
    }

    /// <summary>
    /// Gets Module.
    /// </summary>
    public string Module
    {
        get
        {
            // The "module" request key wins; when it is absent or empty, the module of the
            // signed-in token is used.
            string result = !string.IsNullOrEmpty(this.RequestKeys["module"]) ? this.RequestKeys["module"] : this.SignInToken.Module;

            return result;
        }
    }

    /// <summary>
    /// Gets SelectedValue.
    /// </summary>
    public string SelectedValue
    {
        get
        {
            // Selected is filled in OnInitComplete from the raw posted form value. It takes
            // precedence because the drop-down may not yet hold the posted selection at the point
            // this is read.
            return !string.IsNullOrEmpty(this.Selected) ? this.Selected : this.ddlCategoryFilter.SelectedValue.ToTrim();
        }
    }

    /// <summary>
    /// Gets QueryString.
    /// </summary>
    public string QueryString
    {
        get
        {
            // Produces an empty string when there is no custom key. Otherwise the whole
            // "custom_key=<key>" pair is AES-encrypted and prefixed with "?", ready to append to a
            // page URL.
            string queryString = string.Empty;

            if (!string.IsNullOrEmpty(this.CustomKey))
            {
                queryString = "custom_key=" + this.CustomKey;
            }

            if (!string.IsNullOrEmpty(queryString))
            {
                queryString = "?" + EncryptUtil.AesEncrypt(queryString);
            }

            return queryString;
        }
    }

    /// <summary>
    /// Gets CustomKey.
    /// </summary>
    public string CustomKey
    {
        get
        {
            // Starts from the module token's custom key. A value stored in ViewState["CustomKey"]
            // replaces it, including an empty string that was stored there.
            string customKey = this.ModuleToken.CustomKey;

            if (this.ViewState["CustomKey"] != null)
            {
                customKey = this.ViewState["CustomKey"].ToString();
            }

            return customKey;
        }
    }

    /// <summary>
    /// The Page_Load event.
    /// </summary>
    /// <param name="sender">The current event sender.</param>
    /// <param name="e">The Arguments of current event.</param>
    protected void Page_Load(object sender, EventArgs e)
    {
        // First request only: clear the add/delete flag and the category override, stop with a
        // prompt when there are no categories, and otherwise fill the filter list and bind the
        // first page.
        if (!this.Page.IsPostBack)
        {
            this.IsEnableAddDelete = false;
            this.Selected = string.Empty;

            if (this.Categories == null || this.Categories.Count == 0)
            {
                MsgBox.Prompt(this, "No categories.");

                return;
            }

            this.FillDdl();
            this.BindData();
        }

        // Visibility is set again on every request from IsEnableAddDelete. Because that field is
        // not persisted it is false at this point, and only txtParamPwd_TextChanged, which runs
        // later in the request, turns the buttons back on.
        this.lbtnAdd.Visible = this.IsEnableAddDelete;
        this.lbtnDelete.Visible = this.IsEnableAddDelete;

        // [ScriptManager] 修改code set後沒有按回car，而是直接點save， 引發銃突，需要刷新畫面
        // [REF] http://stackoverflow.com/questions/824799/find-the-cause-of-postback-in-asp-net
        // [REF] http://msdn.microsoft.com/en-us/library/system.web.ui.page.ispostback.aspx
        // Re-Fresh * When You Clicking Update [Classic].
        if (this.Request[this.postEventSourceID] != null && (this.Request[this.postEventSourceID].Contains("ibtnUpdateCode") || this.Request[this.postEventSourceID].Contains("lbtnUpdateCode")))
        {
            // A postback raised by an update button in a row rebinds the grid before RowUpdating
            // runs. gvCode_RowDataBound makes the image button post its own UniqueID, so its name
            // appears in the event-target value tested here.
            this.BindData();
        }
        else if (this.Request[this.postEventSourceID] != null && this.Request[this.postEventSourceID].Contains("ddlCategoryFilter") && this.Request[this.postEventArgumentID].Contains("UpdateDdl"))
        {
            // Re-Fresh * When You Updated the Code Type by this CodeSetup.
            this.FillDdl();
        }
        else if (this.Request[this.postEventSourceID] != null && this.Request[this.postEventSourceID].Contains("ddlMapCode"))
        {
        }
        else if (this.Page.IsPostBack)
        {
            // Any postback not matched above rebinds. This also recreates the empty-data row, so
            // TrEmptyRow and its siblings are set before RowCommand runs.
            this.BindData();
        }

        // When the sign-in token's CodeUpperCase is "1", a script block is registered that
        // uppercases the value of every input and textarea on each key-up.
        if (this.SignInToken.CodeUpperCase == "1")
        {
            string js = @"<script type=""text/javascript"">
$(document).ready(function () {
jQuery('input').keyup(function () {
this.value = this.value.toLocaleUpperCase();
});
jQuery('textarea').keyup(function () {
this.value = this.value.toLocaleUpperCase();
});
});
</script>
";
            this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "CodeUpperCase", js);
        }
    }

    /// <summary>
    /// The OnInitComplete event.
    /// </summary>
    /// <param name="e">The Arguments of current event.</param>
    protected override void OnInitComplete(EventArgs e)
    {
        // Runs before view state and posted data are loaded into the controls. The raw posted
        // value of the category filter is therefore read straight from Request.Form when that
        // drop-down caused the postback.
        base.OnInitComplete(e);

        if (this.Request[this.postEventSourceID] != null && this.Request[this.postEventSourceID].Contains("ddlCategoryFilter"))
        {
            this.Selected = this.Request.Form[this.ddlCategoryFilter.UniqueID].ToTrim();
        }

        if (this.ddlCategoryFilter.Items.Count == 0)
        {
            // On a postback the list items have not been restored yet at this stage, so the list
            // is filled here to give SelectedValue and the layout lookup below something to work
            // with.
            this.FillDdl();
        }

        // Layout rows are looked up by the credential's module with type "codesetup". This can
        // differ from the Module property, which may come from the request.
        var rightQuery = new LayoutParam();
        rightQuery.Query.Module = this.Credential.Module;
        rightQuery.Query.Type = "codesetup";

        var layoutHandler = new LayoutHandler(this.Credential);
        var dataLayout = layoutHandler.Get(rightQuery);

        this.ColumnItems = new List<ColumnItem>();
        // The module's grid template is fetched every time, but it is used only when no layout
        // rows exist.
        var controls = this.InvokeMethod(CodeSetupPartialName, "ReturnGridViewTemplate", new object[] { this.Credential, this.ddlCategoryFilter.SelectedValue });

        Dictionary<string, List<ColumnItem>> categoryDic = null;
        string selected = this.ddlCategoryFilter.SelectedValue;

        // Layout rows are grouped by CATEGORY into a dictionary of column lists. A blank category
        // is keyed as "DEFAULT", and the select filter doubles single quotes so a value such as
        // O'NEIL matches literally.
        if (dataLayout != null && dataLayout.Rows.Count > 0)
        {
            categoryDic = new Dictionary<string, List<ColumnItem>>();
            dataLayout = dataLayout.TrimColumns();

            var dtGroup = dataLayout.DistinctColumns(new List<string> { "CATEGORY" });

            foreach (DataRow group in dtGroup.Rows)
            {
                var category = group["CATEGORY"].ToTrim();
                category = string.IsNullOrEmpty(category) ? "DEFAULT" : category;

                var columnItems = new List<ColumnItem>();
                var drGroup = dataLayout.Select("CATEGORY = '" + group["CATEGORY"].ToTrim().Replace("'", "''") + "'");

                if (drGroup.Any())
                {
                    foreach (DataRow dr in drGroup)
                    {
                        var item = new ColumnItem();
                        var editable = dr["EDITABLE"].ToTrim();

                        item.HeaderText = dr["DISPLAY_NAME"].ToTrim();
                        item.FieldName = dr["FIELD_NAME"].ToTrim();
                        item.ControlType = editable;
                        item.NeedValidation = dr["MANDATORY"].ToTrim().Equals("Y");
                        item.Width = dr["WIDTH"].ToTrim().ToIntNull();
                        item.Identifier = dr["IDENTIFIER"].ToTrim();
                        // CheckBox and DropDownList columns get the fixed method name
                        // "DropDownItemMethodName", which the drop-down branch below invokes on
                        // the module's CodeSetup class to fetch its items.
                        item.DropDownItemMethodName = editable.Equals("CheckBox") || editable.Equals("DropDownList") ? "DropDownItemMethodName" : string.Empty;

                        columnItems.Add(item);
                    }
                }

                categoryDic.Add(category, columnItems);
            }
        }
        else
        {
            categoryDic = controls as Dictionary<string, List<ColumnItem>>;
        }

        if (categoryDic != null && categoryDic.Count > 0)
        {
            // Chooses which layout to show: the uppercased Selected value, else the drop-down
            // value. If that category's CTG row has a non-blank GROUP_CODE, the group is used
            // instead, so category "A1" with GROUP_CODE "GRP" shows the "GRP" layout.
            var gridViewCategory = !string.IsNullOrEmpty(this.Selected) ? this.Selected.ToUpper().ToTrim() : selected;
            var dtCategory = this.BaseHandler.Get<CodeEntity>(
                new CodeParam
                {
                    Field = CodeParam.Fields.Group,
                    Query =
                        {
                            CategoryCode = this.Module,
                            Category = "CTG",
                            Code = gridViewCategory
                        }
                });

            if (dtCategory.Rows.Count > 0)
            {
                if (!string.IsNullOrEmpty(dtCategory.Rows[0]["GROUP_CODE"].ToTrim()))
                {
                    gridViewCategory = dtCategory.Rows[0]["GROUP_CODE"].ToTrim();
                }
            }

            // Falls back from the chosen category to "DEFAULT" and then to no columns at all.
            // ColumnItems therefore is never null after this method, though it may be empty.
            this.ColumnItems.AddRange(categoryDic.ContainsKey(gridViewCategory) ? categoryDic[gridViewCategory] : categoryDic.ContainsKey("DEFAULT") ? categoryDic["DEFAULT"] : new List<ColumnItem>());
        }

        // Flattens the column items into DtLayout, the table that Validate, BindRowData,
        // RowCommand and RowDataBound read. Type defaults to "TextBox", NeedValidation becomes "Y"
        // or "N", and Override becomes "Code", "Desc" or empty.
        var dt = new DataTable();
        dt.Columns.Add("ColumnName");
        dt.Columns.Add("Description");
        dt.Columns.Add("Type");
        dt.Columns.Add("NeedValidation");
        dt.Columns.Add("MethodName");
        dt.Columns.Add("Override");
        dt.Columns.Add("Identifier");

        foreach (var item in this.ColumnItems)
        {
            // Record "columnItems" to "dt" for BindRowData (for "RowInserting" and "RowUpdating")
            var row = dt.NewRow();
            row["ColumnName"] = item.FieldName.ToTrim();
            row["Description"] = item.HeaderText.ToTrim();
            row["Type"] = !string.IsNullOrEmpty(item.ControlType.ToTrim()) ? item.ControlType.ToTrim() : "TextBox";
            row["NeedValidation"] = item.NeedValidation ? "Y" : "N";
            row["MethodName"] = item.DropDownItemMethodName.ToTrim();
            // OverrideCode is tested first, so a column flagged both ways records "Code".
            row["Override"] = item.OverrideCode ? "Code" : item.OverrideDesc ? "Desc" : string.Empty;
            row["Identifier"] = !string.IsNullOrEmpty(item.Identifier) ? item.Identifier : string.Empty;
            dt.Rows.Add(row);
        }

        this.DtLayout = dt.Copy();
        // Hidden by default; the loop below shows it only when a MAPCODE column exists and the
        // map-code filter flag is on.
        this.tdMapCode.Visible = false;

        foreach (var item in this.ColumnItems)
        {
            var field = new TemplateField { HeaderText = item.HeaderText };
            field.ItemStyle.VerticalAlign = VerticalAlign.Middle;
            field.ItemStyle.HorizontalAlign = HorizontalAlign.Left;
            field.FooterStyle.HorizontalAlign = HorizontalAlign.Left;

            object label = null;
            string description = string.Empty;

            // An override replaces the control-name suffix. Field "REMARK" with OverrideDesc gets
            // "lblDesc" and "txtDesc" instead of "lblRemark". Because OverrideDesc is checked
            // second, it wins over OverrideCode here, while the DtLayout row above records "Code"
            // for the same column.
            if (item.OverrideCode)
            {
                description = "Code";
            }

            if (item.OverrideDesc)
            {
                description = "Desc";
            }

            // Control types outside these cases still add a column, but one without templates.
            switch (item.ControlType.ToTrim())
            {
                case "":
                case "TextBox":
                case "txt":

                    // Control IDs combine a prefix with the override name or the field name
                    // converted by FirstUpperCase, so "MAP_CODE" gives "lblMapCode" and
                    // "txtMapCode". A missing width defaults to 100, and a missing length to 0.
                    field.ItemTemplate = new GvLabelTemplate(new TemplateItem { ColName = item.FieldName, Id = "lbl" + (!string.IsNullOrEmpty(description) ? description : this.FirstUpperCase(item.FieldName)) });
                    field.ItemStyle.Width = item.Width ?? 100;
                    field.EditItemTemplate = new GvEditTemplate(new TemplateItem { ColName = item.FieldName, Id = "txt" + (!string.IsNullOrEmpty(description) ? description : this.FirstUpperCase(item.FieldName)), Width = item.Width ?? 100, Length = item.Length ?? 0 });
                    field.FooterTemplate = new GvEditTemplate(new TemplateItem { ColName = item.FieldName, Id = "txt" + (!string.IsNullOrEmpty(description) ? description : this.FirstUpperCase(item.FieldName)), Width = item.Width ?? 100, Length = item.Length ?? 0 });

                    // If the first existing row already holds this column's label, the column is
                    // taken to exist and is not added again below. The lookup always uses the
                    // field-name form, even when an override is set.
                    if (gvCode.Rows.Count > 0)
                    {
                        label = gvCode.Rows[0].FindControl("lbl" + this.FirstUpperCase(item.FieldName)) as Label;
                    }

                    break;
                case "CheckBox":
                case "chk":
                    field.ItemTemplate = new GvLabelTemplate(new TemplateItem { ColName = item.FieldName, Id = "lbl" + (!string.IsNullOrEmpty(description) ? description : this.FirstUpperCase(item.FieldName)) });
                    field.EditItemTemplate = new gvCheckboxTemplate(new TemplateItem { ColName = item.FieldName, Id = "chk" + (!string.IsNullOrEmpty(description) ? description : this.FirstUpperCase(item.FieldName)) });
                    field.FooterTemplate = new gvCheckboxTemplate(new TemplateItem { ColName = item.FieldName, Id = "chk" + (!string.IsNullOrEmpty(description) ? description : this.FirstUpperCase(item.FieldName)) });

                    if (gvCode.Rows.Count > 0)
                    {
                        label = gvCode.Rows[0].FindControl("lbl" + this.FirstUpperCase(item.FieldName)) as Label;
                    }

                    break;

                case "DropDownList":
                case "ddl":
                    // When the column has an Identifier, it is passed as a second argument after
                    // the credential, so one item method can serve several columns.
                    object[] methodParam = !string.IsNullOrEmpty(item.Identifier)
                                               ? new object[] { this.Credential, item.Identifier }
                                               : new object[] { this.Credential };

                    // The item list comes from the module's CodeSetup class. A result that is not
                    // a List<LstItem> leaves the templates' Items null.
                    var dropDownItems = this.InvokeMethod(CodeSetupPartialName, item.DropDownItemMethodName, methodParam);

                    field.ItemTemplate = new GvLabelTemplate(new TemplateItem { ColName = item.FieldName, Id = "lbl" + (!string.IsNullOrEmpty(description) ? description : this.FirstUpperCase(item.FieldName)) });
                    field.EditItemTemplate = new GvDropDownTemplate(new TemplateItem { ColName = item.FieldName, Id = "ddl" + (!string.IsNullOrEmpty(description) ? description : this.FirstUpperCase(item.FieldName)), Items = dropDownItems as List<LstItem> });
                    field.FooterTemplate = new GvDropDownTemplate(new TemplateItem { ColName = item.FieldName, Id = "ddl" + (!string.IsNullOrEmpty(description) ? description : this.FirstUpperCase(item.FieldName)), Items = dropDownItems as List<LstItem> });

                    if (gvCode.Rows.Count > 0)
                    {
                        label = gvCode.Rows[0].FindControl("lbl" + this.FirstUpperCase(item.FieldName)) as Label;
                    }

                    break;
            }

            if (label == null)
            {
                this.gvCode.Columns.Add(field);
            }

            // MAPCODE is matched case-insensitively, after trimming.
            if ((item.FieldName.ToTrim().ToUpper().Equals("MAPCODE")) && this.IsMapCodeFilter)
            {
                this.tdMapCode.Visible = true;
            }
        }
    }

    /// <summary>
    /// The ddl category filter_ selected index changed event.
    /// </summary>
    /// <param name="sender">The current event sender.</param>
    /// <param name="e">The Arguments of current event.</param>
    protected void ddlCategoryFilter_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Changing the category redirects through ReBindData so the page is rebuilt with the
        // layout of the new category.
        this.ReBindData();
    }

    /// <summary>The ddl map code_ selected index changed.</summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The e.</param>
    protected void ddlMapCode_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Changing the map-code filter also redirects, carrying map_code in the encrypted query
        // string that BindData reads.
        this.ReBindData();
    }

    /// <summary>
    /// The gv code_ row canceling edit event.
    /// </summary>
    /// <param name="sender">The current event sender.</param>
    /// <param name="e">The Arguments of current event.</param>
    protected void gvCode_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
    {
        // An edit index of -1 leaves edit mode before the rebind.
        this.gvCode.EditIndex = -1;

        this.BindData();
    }

    /// <summary>
    /// The gv code_ row deleting event.
    /// </summary>
    /// <param name="sender">The current event sender.</param>
    /// <param name="e">The Arguments of current event.</param>
    protected void gvCode_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        // Removes the custom key and every dot from Module to get the base module name. With
        // Module "HR.X" and custom key "X" this gives "HR", which is then used to locate
        // Lorrerex.Solution.HR.Managers.CodeManager.
        var module = !string.IsNullOrEmpty(this.CustomKey) ? this.Module.Replace(this.CustomKey, string.Empty).Replace(".", string.Empty) : this.Module;

        // The manager is created with the credential, and IsCodeInUsed is later called with the
        // code and the selected category. A type that cannot be resolved reaches CreateInstance as
        // null.
        object codec = Activator.CreateInstance(GetType("Lorrerex.Solution." + module + ".Managers.CodeManager"), new object[] { this.Credential });
        var method = codec.GetType().GetMethod("IsCodeInUsed");
        string returnDesc = string.Empty;

        // The row must contain labels with the IDs lblID, lblCode and lblDesc; the direct casts
        // and the .Text reads below depend on them.
        GridViewRow gvr = this.gvCode.Rows[e.RowIndex];
        var tempID = (Label)gvr.FindControl("lblID");
        var tempCode = (Label)gvr.FindControl("lblCode");
        var tempName = (Label)gvr.FindControl("lblDesc");

        object result = method.Invoke(codec, new object[] { tempCode.Text, this.ddlCategoryFilter.SelectedValue });

        // Only codes not in use are deleted, by their numeric ID through the module's DeleteCode.
        // A code that is in use appends its description to returnDesc, and that alone decides
        // which message is shown.
        if ((bool)result == false)
        {
            var entity = new CodeEntity { Id = tempID.Text.ToInt() };
            var deleteResult = this.InvokeMethod(CodeSetupPartialName, "DeleteCode", new object[] { this.Credential, entity });
        }
        else
        {
            if (!string.IsNullOrEmpty(returnDesc))
            {
                returnDesc += ", ";
            }

            returnDesc += tempName.Text;
        }

        // With returnDesc empty the success text is shown; any collected description switches to
        // "Code is in used." The rebind afterwards passes true, so the pager is rebuilt from the
        // full data.
        MsgBox.Prompt(this, string.IsNullOrEmpty(returnDesc) ? "Record has been deleted." : "Code is in used.");

        // Re-Fresh * When You Deleted the Code.
        this.BindData(true);
    }

    /// <summary>
    /// The gv code_ row editing event.
    /// </summary>
    /// <param name="sender">The current event sender.</param>
    /// <param name="e">The Arguments of current event.</param>
    protected void gvCode_RowEditing(object sender, GridViewEditEventArgs e)
    {
        // Counter is set together with IsEnableAddDelete in txtParamPwd_TextChanged. While it is
        // true, an edit click keeps the grid out of edit mode.
        this.gvCode.EditIndex = this.Counter ? -1 : e.NewEditIndex;

        this.BindData();
    }

    /// <summary>
    /// The gv code_ row updating event.
    /// </summary>
    /// <param name="sender">The current event sender.</param>
    /// <param name="e">The Arguments of current event.</param>
    protected void gvCode_RowUpdating(object sender, GridViewUpdateEventArgs e)
    {
        // ViewState["code"] holds only the current page of rows, as stored by BindData, so the
        // edited row is found there by matching its ID with the grid's data key.
        var dt = (DataTable)this.ViewState["code"];
        var dtCip = this.DtLayout.Copy();

        var dataKey = this.gvCode.DataKeys[e.RowIndex];

        // The rest of this method reads newValues[0], so it assumes exactly one row of the stored
        // page matches the key.
        var newValues = dt.Rows.Cast<DataRow>()
            .Where(dr => dataKey != null && dr.Field<int>("ID").ToInt() == dataKey.Value.ToInt()).ToArray();

        // Validate.
        if (!this.Validate(this.gvCode.Rows[e.RowIndex]))
        {
            // Validate has already shown its error prompt, so nothing is written and the row stays
            // in edit mode.
            return;
        }

        // Update DataRow.
        this.BindRowData(ref newValues[0], this.gvCode.Rows[e.RowIndex]);

        // Dynamic Row Binder.
        var codeFields = new Dictionary<string, string>
            {
                { "ID", "Id" }
            };

        // The entity type is resolved by name from Module, so "HR" gives
        // Lorrerex.Solution.HR.Entities.CodeEntity. Activator needs a parameterless constructor on
        // that type.
        var codeType = GetType("Lorrerex.Solution." + this.Module + ".Entities.CodeEntity");
        var entity = Activator.CreateInstance(codeType);

        // Builds a map from layout column names to entity property names by matching
        // FieldAttribute.Name. The entry for "ID" is preset, and Dictionary.Add throws
        // ArgumentException if a layout column maps to a key that is already present, such as ID.
        foreach (DataRow dr in dtCip.Rows)
        {
            foreach (var pi in codeType.GetProperties())
            {
                var attributes = pi.GetCustomAttributes(typeof(FieldAttribute), false);

                foreach (FieldAttribute attribute in attributes)
                {
                    if (!string.IsNullOrEmpty(attribute.Name) && attribute.Name == dr["ColumnName"].ToTrim())
                    {
                        codeFields.Add(attribute.Name, pi.Name);
                        break;
                    }
                }
            }
        }

        // If any layout column carries an override, duplicates are later checked by description
        // instead of by code.
        var overrideMode = false;

        // Bind
        foreach (DataRow dr in dtCip.Rows)
        {
            if (!string.IsNullOrEmpty(dr["Override"].ToTrim()))
            {
                overrideMode = true;
            }

            if (codeFields.TryGetValue(dr["ColumnName"].ToTrim(), out string fieldName))
            {
                var prop = codeType.GetProperty(fieldName);
                if (prop != null)
                {
                    // Copies the edited row's value for each mapped column into the matching
                    // entity property.
                    prop.SetPropertyValue(newValues[0][dr["ColumnName"].ToTrim()], entity);
                }
            }
        }

        // ID is copied separately because the layout need not list it; the update relies on the
        // entity carrying the row's ID.
        var id = string.Empty;
        if (codeFields.TryGetValue("ID", out id))
        {
            var prop = codeType.GetProperty(id);
            if (prop != null)
            {
                prop.SetPropertyValue(newValues[0]["ID"], entity);
            }
        }

        // The duplicate check searches the selected category and excludes this row's own ID
        // through NotId, so saving a row unchanged does not clash with itself.
        var codeParam = new CodeParam { Query = { Category = this.ddlCategoryFilter.SelectedValue.ToTrim(), NotId = newValues[0]["ID"].ToIntNull() } };

        if (overrideMode)
        {
            codeParam.Query.Description = newValues[0]["DESC"].ToTrim();
        }
        else
        {
            codeParam.Query.Code = newValues[0]["CODE"].ToTrim();
        }

        var existingData = this.BaseHandler.Get<CodeEntity>(codeParam);

        // On a duplicate, the edits to the cached row are rolled back and a prompt is shown; the
        // grid stays in edit mode.
        if (existingData.Rows.Count > 0)
        {
            newValues[0].RejectChanges();
            MsgBox.Prompt(this, "Same record exists.", title: "Information");
            return;
        }

        // Update.
        var result = this.InvokeMethod(CodeSetupPartialName, "UpdateCode", new object[] { this.Credential, entity, codeType });

        if ((int)result < 0)
        {
            newValues[0].RejectChanges();
            MsgBox.Prompt(this, "Please key in at least one input.", title: "Information");
            return;
        }

        // The insert footer may have been open while editing, so it is closed before rebinding.
        if (this.gvCode.FooterRow != null)
        {
            this.gvCode.ShowFooter = false;
            this.gvCode.FooterRow.Visible = false;
        }

        // The cached table is stored back with its changes accepted, edit mode is left, and the
        // grid rebinds.
        dt.AcceptChanges();
        this.ViewState["code"] = dt;
        this.gvCode.EditIndex = -1;

        this.BindData();
    }

    /// <summary>
    /// The gv code_ row command event.
    /// </summary>
    /// <param name="sender">The current event sender.</param>
    /// <param name="e">The Arguments of current event.</param>
    protected void gvCode_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        // TrEmptyRow, TrNoRecords and TdNoRecords are set only when gvCode_RowDataBound bound an
        // empty-data row during this request; otherwise they are null and the toggling below is
        // skipped.
        var dtCip = this.DtLayout.Copy();

        // Handle if no records in grid view - dynamic create footer row only when there is record.
        // Hide & Show Tag According (Insert).
        if ((e.CommandName.Equals("ShowEmpty") || e.CommandName.Equals("InsertEmpty")) && this.TrEmptyRow != null)
        {
            // "ShowEmpty" and "InsertEmpty" show the input row of the empty grid. Any other
            // command shows the no-records row, spanning two more columns than DtLayout has rows.
            this.TrEmptyRow.Visible = true;
            this.TrNoRecords.Visible = false;
        }
        else if (this.TrEmptyRow != null)
        {
            this.TrEmptyRow.Visible = false;
            this.TrNoRecords.Visible = true;
            this.TdNoRecords.ColSpan = dtCip.Rows.Count + 2;
        }

        // Insert Click.
        if (e.CommandName.Equals("Show") && !this.gvCode.FooterRow.Visible)
        {
            // Opens the footer as the insert row; this path requires a footer row to exist. The
            // category and category-code boxes are prefilled from the filter and the module when
            // the layout includes them.
            this.gvCode.ShowFooter = true;
            this.gvCode.FooterRow.Visible = true;

            var txtCategory = this.gvCode.FooterRow.FindControl("txtCategory") as TextBox;
            var txtCategoryCode = this.gvCode.FooterRow.FindControl("txtCategoryCode") as TextBox;

            if (txtCategory != null)
            {
                txtCategory.Text = this.ddlCategoryFilter.SelectedValue.ToTrim();
            }

            if (txtCategoryCode != null)
            {
                txtCategoryCode.Text = this.Module.ToTrim();
            }
        }

        // Insert and InsertEmpty both read values from a row, validate them, map them onto the
        // module's entity, check for duplicates and then call the module's InsertCode.
        if (e.CommandName.Equals("Insert") || e.CommandName.Equals("InsertEmpty"))
        {
            // Codes cannot be inserted without a category to put them in.
            if (this.ddlCategoryFilter.Items.Count == 0)
            {
                MsgBox.Prompt(this, "Kindly insert at least one category", PromptTypes.Error, title: "Error");

                return;
            }

            var dt = (DataTable)this.ViewState["code"];

            // Values are read from the footer when there is one, and otherwise from the first row
            // of the grid's inner table, which is the empty-data row. InsertEmpty always reads
            // from that empty-data row.
            var gvr = this.gvCode.FooterRow != null ? this.gvCode.FooterRow : this.gvCode.Controls[0].Controls[0] as GridViewRow;
            if (e.CommandName.Equals("InsertEmpty"))
            {
                gvr = this.gvCode.Controls[0].Controls[0] as GridViewRow;
            }

            // Validate.
            if (!this.Validate(gvr))
            {
                // Validate has already shown the error; the footer is reopened and refilled so the
                // user can correct the input.
                if (this.gvCode.FooterRow != null)
                {
                    this.gvCode.ShowFooter = true;
                    this.gvCode.FooterRow.Visible = true;

                    var txtCategory = this.gvCode.FooterRow.FindControl("txtCategory") as TextBox;
                    var txtCategoryCode = this.gvCode.FooterRow.FindControl("txtCategoryCode") as TextBox;

                    if (txtCategory != null)
                    {
                        txtCategory.Text = this.ddlCategoryFilter.SelectedValue.ToTrim();
                    }

                    if (txtCategoryCode != null)
                    {
                        txtCategoryCode.Text = this.Module.ToTrim();
                    }
                }

                return;
            }

            // The new row is added to the cached table before it is saved. If the save is refused,
            // RejectChanges on an added row removes it from the table again.
            var row = dt.NewRow();

            // Update DataRow.
            this.BindRowData(ref row, gvr);
            dt.Rows.Add(row);

            // Dynamic Row Binder.
            var codeFields = new Dictionary<string, string>
                {
                    { "ID", "Id" },
                    { "CATEGORY", "Category" },
                    { "CATEGORY_CODE", "CategoryCode" }
                };

            var codeType = GetType("Lorrerex.Solution." + this.Module + ".Entities.CodeEntity");
            var entity = Activator.CreateInstance(codeType);

            foreach (DataRow dr in dtCip.Rows)
            {
                foreach (var pi in codeType.GetProperties())
                {
                    var attributes = pi.GetCustomAttributes(typeof(FieldAttribute), false);
                    foreach (FieldAttribute attribute in attributes)
                    {
                        if (!string.IsNullOrEmpty(attribute.Name) && attribute.Name == dr["ColumnName"].ToTrim())
                        {
                            if (codeFields.FirstOrDefault(x => x.Key.Equals(attribute.Name)).Key == null)
                            {
                                codeFields.Add(attribute.Name, pi.Name);
                            }

                            break;
                        }
                    }
                }
            }

            // Same override rule as in the update path: any overridden column switches the
            // duplicate check to descriptions.
            var overrideMode = false;
            foreach (DataRow dr in dtCip.Rows)
            {
                if (!string.IsNullOrEmpty(dr["Override"].ToTrim()))
                {
                    overrideMode = true;
                }

                if (codeFields.TryGetValue(dr["ColumnName"].ToTrim(), out string fieldName))
                {
                    var prop = codeType.GetProperty(fieldName);
                    if (prop != null)
                    {
                        prop.SetPropertyValue(row[dr["ColumnName"].ToTrim()], entity);
                    }
                }
            }

            // Fixed fields are set last and override what the user typed: CATEGORY comes from the
            // filter and CATEGORY_CODE from Module, while ID comes from the bound row, where an
            // empty value was stored as DBNull.
            var fixedFields = new List<string> { "ID", "CATEGORY", "CATEGORY_CODE" };

            foreach (var fixedField in fixedFields)
            {
                var fixedFieldValue = row[fixedField].ToTrim();

                if (fixedField.Equals("CATEGORY"))
                {
                    fixedFieldValue = this.ddlCategoryFilter.SelectedValue.ToTrim();
                }

                if (fixedField.Equals("CATEGORY_CODE"))
                {
                    fixedFieldValue = this.Module.ToTrim();
                }

                if (codeFields.TryGetValue(fixedField, out string fieldName))
                {
                    var prop = codeType.GetProperty(fieldName);
                    if (prop != null)
                    {
                        prop.SetPropertyValue((object)fixedFieldValue, entity);
                    }
                }
            }

            // The duplicate check runs within the selected category; an existing DESC (override
            // mode) or CODE blocks the insert.
            var codeParam = new CodeParam { Query = { Category = this.ddlCategoryFilter.SelectedValue.ToTrim() } };

            if (overrideMode)
            {
                codeParam.Query.Description = row["DESC"].ToTrim();
            }
            else
            {
                codeParam.Query.Code = row["CODE"].ToTrim();
            }

            var existingData = this.BaseHandler.Get<CodeEntity>(codeParam);

            // RejectChanges removes the added row from the cached table, and the footer is kept
            // open with the typed values.
            if (existingData.Rows.Count > 0)
            {
                row.RejectChanges();
                MsgBox.Prompt(this, "Same record exists.", title: "Information");

                if (this.gvCode.FooterRow != null)
                {
                    this.gvCode.ShowFooter = true;
                    this.gvCode.FooterRow.Visible = true;
                }

                return;
            }

            // The module's InsertCode receives the credential, the entity and its runtime type; a
            // negative result is reported as an empty input.
            var result = this.InvokeMethod(
                CodeSetupPartialName,
                "InsertCode",
                new object[] { this.Credential, entity, codeType });

            if ((int)result < 0)
            {
                row.RejectChanges();
                MsgBox.Prompt(this, "Please key in at least one input.", title: "Information");
                return;
            }

            if (this.gvCode.FooterRow != null)
            {
                this.gvCode.ShowFooter = false;
                this.gvCode.FooterRow.Visible = false;
            }

            // Passing true to BindData rebuilds the pager from the full data, so the page counts
            // include the new code.
            dt.AcceptChanges();
            this.gvCode.EditIndex = -1;
            this.ViewState["code"] = dt;

            this.BindData(true);
        }

        // "CancelInsert" only closes the footer; nothing else is rebound.
        if (e.CommandName.Equals("CancelInsert") && this.gvCode.FooterRow != null)
        {
            this.gvCode.ShowFooter = false;
            this.gvCode.FooterRow.Visible = false;
        }
    }

    /// <summary>
    /// The gv code_ data bound event.
    /// </summary>
    /// <param name="sender">The current event sender.</param>
    /// <param name="e">The Arguments of current event.</param>
    protected void gvCode_DataBound(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// The gv code_ row data bound event.
    /// </summary>
    /// <param name="sender">The current event sender.</param>
    /// <param name="e">The Arguments of current event.</param>
    protected void gvCode_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Replica of RowCommand for Editing.
        // ref:http://www.c-sharpcorner.com/UploadFile/0acb7e/how-to-add-permanent-empty-row-to-a-gridview/
        // ref2: http://stackoverflow.com/questions/1410191/add-a-blank-row-to-asp-gridview
        // Handle if no records in grid view - when the page load.
        if (e.Row.RowType == DataControlRowType.EmptyDataRow)
        {
            // With no categories, the empty-data row is hidden entirely.
            if (this.ddlCategoryFilter.Items.Count == 0)
            {
                 e.Row.Visible = false;
            }

            var dtCip = this.DtLayout.Copy();
            // The two placeholders receive the extra header cells and input cells for layout
            // columns other than CODE and DESC, which have fixed cells in the template.
            var phTitle = e.Row.FindControl("phTitle") as PlaceHolder;
            var phControls = e.Row.FindControl("phControls") as PlaceHolder;

            // These are stored in fields so that gvCode_RowCommand, which runs later in the same
            // request, can toggle them. Page_Load binds on every postback branch that rebinds,
            // which happens before postback events are raised.
            this.TrEmptyRow = e.Row.FindControl("trEmptyRow") as HtmlTableRow;
            this.TrNoRecords = e.Row.FindControl("trNoRecords") as HtmlTableRow;
            this.TdNoRecords = e.Row.FindControl("tdNoRecords") as HtmlTableCell;

            var thCode = e.Row.FindControl("thCode") as HtmlTableCell;
            var thDesc = e.Row.FindControl("thDesc") as HtmlTableCell;
            var tdEmptyCode = e.Row.FindControl("tdEmptyCode") as HtmlTableCell;
            var tdEmptyDesc = e.Row.FindControl("tdEmptyDesc") as HtmlTableCell;

            // The DESC column's length and width, when given, are applied to the fixed description
            // box of the empty row. The code assumes tdEmptyDesc exists in the template.
            var txtDesc = tdEmptyDesc.FindControl("txtDesc") as TextBox;
            if (this.ColumnItems != null)
            {
                foreach (var item in this.ColumnItems)
                {
                    if (item.FieldName == "DESC")
                    {
                        if (item.Length != null)
                        {
                            txtDesc.MaxLength = item.Length.Value;
                        }

                        if (item.Width != null)
                        {
                            txtDesc.Width = item.Width.Value;
                        }
                    }
                }
            }

            // Show empty data table.
            if (this.TrEmptyRow != null && this.TrNoRecords != null)
            {
                // The empty grid starts by showing the no-records row, spanning two more columns
                // than DtLayout has rows, with the input row hidden.
                this.TrEmptyRow.Visible = false;
                this.TrNoRecords.Visible = true;
                this.TdNoRecords.ColSpan = this.DtLayout.Rows.Count + 2;
            }

            if (phTitle != null)
            {
                // Both placeholders are cleared first, so binding again does not add their
                // controls twice.
                phTitle.Controls.Clear();
            }

            if (phControls != null)
            {
                phControls.Controls.Clear();
            }

            // Bind data table Header.
            var dtCode = dtCip.Select("ColumnName = 'CODE'");
            // CODE, DESC and any overridden rows are looked up in the layout to decide the
            // captions and visibility of the fixed code and description cells.
            var dtDesc = dtCip.Select("ColumnName = 'DESC'");
            // Overridden rows are those whose Override value is neither empty nor null.
            var dtOverride = dtCip.Select("Override <> '' and Override is not null");

            bool overrideMode = false;
            // Only the first overridden row is considered. If it is the DESC column, the
            // description cell is hidden and the code header shows that column's caption, so one
            // cell serves the description.
            if (dtOverride.Any())
            {
                if (dtOverride[0]["ColumnName"].ToTrim().Equals("DESC"))
                {
                    overrideMode = true;
                    thDesc.Visible = false;
                    tdEmptyDesc.Visible = false;
                    thCode.InnerText = dtOverride[0]["Description"].ToTrim();
                }
            }
            else
            {
                // Without a CODE column the fixed code header and cell are hidden; otherwise the
                // header takes the column's caption.
                if (!dtCode.Any())
                {
                    thCode.Visible = false;
                    tdEmptyCode.Visible = false;
                }
                else
                {
                    thCode.InnerText = dtCode[0]["Description"].ToTrim();
                }
            }

            if (!overrideMode)
            {
                // Outside override mode the description cell follows the same rule, based on
                // whether a DESC column exists.
                if (!dtDesc.Any())
                {
                    thDesc.Visible = false;
                    tdEmptyDesc.Visible = false;
                }
                else
                {
                    thDesc.InnerText = dtDesc[0]["Description"].ToTrim();
                }
            }

            foreach (DataRow dr in dtCip.Rows)
            {
                // Columns overridden as Code or Desc are also skipped below, because their values
                // belong in the fixed cells.
                var noneColumnHeaders = !string.IsNullOrEmpty(dr["Override"].ToTrim()) && (dr["Override"].ToTrim().Equals("Code") || dr["Override"].ToTrim().Equals("Desc"));

                if (phTitle != null)
                {
                    // The single bar is a non-short-circuit OR; both sides are plain booleans, so
                    // the result matches ||. The continue also skips the control cell below for
                    // the same column.
                    if ((dr["ColumnName"].ToTrim().Equals("CODE") || dr["ColumnName"].ToTrim().Equals("DESC")) | noneColumnHeaders)
                    {
                        continue;
                    }

                    // Each remaining layout column adds a header cell whose text is its caption.
                    phTitle.Controls.Add(new Literal { Text = "<th scope='col'>" + dr["Description"].ToTrim() + "</th>" });
                }

                if (phControls != null)
                {
                    var columnName = dr["ColumnName"].ToTrim();
                    if ((columnName.Equals("CODE") || columnName.Equals("DESC")) | noneColumnHeaders)
                    {
                        continue;
                    }

                    var addedCell = new HtmlTableCell();

                    // Types other than these add an empty cell. An empty Type cannot reach this
                    // switch, because DtLayout defaults it to "TextBox".
                    switch (dr["Type"].ToTrim())
                    {
                        case "TextBox":
                        case "txt":
                            var txtBox = new TextBox
                            {
                                ID = "txt" + this.FirstUpperCase(dr["ColumnName"].ToTrim())
                            };

                            // The category fields are read-only and prefilled from the filter and
                            // the module; on insert they are overwritten from the same sources
                            // anyway.
                            if (columnName.Equals("CATEGORY") || columnName.Equals("CATEGORY_CODE"))
                            {
                                txtBox.Enabled = false;
                            }

                            if (columnName.Equals("CATEGORY"))
                            {
                                txtBox.Text = this.ddlCategoryFilter.SelectedValue.ToTrim();
                            }
                            else if (columnName.Equals("CATEGORY_CODE"))
                            {
                                txtBox.Text = this.Module.ToTrim();
                            }

                            addedCell.Controls.Add(txtBox);
                            break;
                        case "CheckBox":
                        case "chk":
                            var chkBox = new CheckBox
                            {
                                ID = "chk" + this.FirstUpperCase(dr["ColumnName"].ToTrim())
                            };

                            if (columnName.Equals("CATEGORY") || columnName.Equals("CATEGORY_CODE"))
                            {
                                chkBox.Enabled = false;
                            }

                            addedCell.Controls.Add(chkBox);
                            break;

                        case "DropDownList":
                        case "ddl":
                            // When the column has an Identifier, it is passed after the
                            // credential, as in OnInitComplete.
                            object[] methodParam = !string.IsNullOrEmpty(dr["Identifier"].ToTrim())
                                                 ? new object[] { this.Credential, dr["Identifier"].ToTrim() }
                                                 : new object[] { this.Credential };

                            // Unlike InvokeMethod, this call goes only to the module's own
                            // assembly and does not try the custom-key assembly first. The result
                            // is cast directly to List<LstItem>.
                            var dropDownItems = ((DynamicUtil)ReflectionUtilSingleton.Instance).InvokeMethod(
                                this.Assembly,
                                this.Assembly + CodeSetupPartialName,
                                dr["MethodName"].ToTrim(),
                                methodParam);

                            var ddl = new DropDownList { ID = "ddl" + this.FirstUpperCase(dr["ColumnName"].ToTrim()) };
                            foreach (var dropDownItem in (List<LstItem>)dropDownItems)
                            {
                                ddl.Items.Add(new ListItem { Text = dropDownItem.Text.ToTrim(), Value = dropDownItem.Value.ToTrim() });
                            }

                            addedCell.Controls.Add(ddl);
                            break;
                    }

                    phControls.Controls.Add(addedCell);
                }
            }
        }

        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // To load data from parent page.
            var lblCode = e.Row.FindControl("lblCode") as Label;
            // In an edit row the code box or code list is disabled, so the code of a saved row
            // cannot change while editing.
            var txtCode = e.Row.FindControl("txtCode") as TextBox;
            var ddlCode = e.Row.FindControl("ddlCode") as DropDownList;

            // ClientScript - GetPostBackEventReference();
            // http://msdn.microsoft.com/en-us/library/62629s1b(v=vs.110).aspx
            var btnUpdate = e.Row.FindControl("ibtnUpdateCode") as ImageButton;
            if (btnUpdate != null)
            {
                // Makes the image button post back with its own UniqueID as the event target,
                // which is what Page_Load checks for "ibtnUpdateCode".
                btnUpdate.OnClientClick = "javascript:__doPostBack('" + btnUpdate.UniqueID + "','');";
            }

            if (txtCode != null || ddlCode != null)
            {
                if (txtCode != null)
                {
                    txtCode.Enabled = false;
                    // The code length comes from the module token; 12 is used when none is set.
                    txtCode.MaxLength = !string.IsNullOrEmpty(this.ModuleToken.CodeLength) ? this.ModuleToken.CodeLength.ToInt() : 12;
                }

                if (ddlCode != null)
                {
                    ddlCode.Enabled = false;
                }
            }

            // When the page is opened with controlid and controlcid request keys, each code label
            // becomes clickable and calls SetCodeList with both IDs and the code, each encoded as
            // a JavaScript string.
            if (lblCode != null && this.RequestKeys["controlid"] != null && this.RequestKeys["controlcid"] != null)
            {
                lblCode.Attributes.Add("style", "cursor:pointer;display:inline;");
                lblCode.Attributes["onclick"] = "SetCodeList('" + HttpUtility.JavaScriptStringEncode(this.RequestKeys["controlid"]) + "','" + HttpUtility.JavaScriptStringEncode(this.RequestKeys["controlcid"]) + "','" + HttpUtility.JavaScriptStringEncode(lblCode.Text.Trim()) + "');";
            }
        }
    }

    /// <summary>
    /// The lbtn delete_ click event.
    /// </summary>
    /// <param name="sender">The current event sender.</param>
    /// <param name="e">The Arguments of current event.</param>
    protected void lbtnDelete_Click(object sender, EventArgs e)
    {
        // Deletes the CTG row whose Code is the selected category within this module.
        var category = this.ddlCategoryFilter.SelectedValue.ToTrim();

        var result = this.BaseHandler.Delete(new CodeEntity { Conditions = new[] { new ConditionItem { Name = "Code", Value = category.ToTrim() }, new ConditionItem { Name = "CategoryCode", Value = this.Module.ToTrim() }, new ConditionItem { Name = "Category", Value = "CTG" } } }, null, false);
        // A negative result means the category was not removed. On success the list is refilled
        // and the category-change handler is called directly with null arguments, which redirects.
        if (result < 0)
        {
            MsgBox.Prompt(this.Page, "Category cannot be deleted.", PromptTypes.Error, title: "Error");
        }
        else
        {
            this.FillDdl();
            this.ddlCategoryFilter_SelectedIndexChanged(this.ddlCategoryFilter, null);
        }
    }

    /// <summary>
    /// The txt param pwd_ text changed event.
    /// </summary>
    /// <param name="sender">The current event sender.</param>
    /// <param name="e">The Arguments of current event.</param>
    protected void txtParamPwd_TextChanged(object sender, EventArgs e)
    {
        // Add and delete are enabled only when the trimmed text equals the fixed keyword, ignoring
        // case. Counter follows the same value, which keeps rows out of edit mode while adding and
        // deleting are enabled.
        this.IsEnableAddDelete = this.txtParamPwd.Text.Trim().Equals("SHOWPARAM", StringComparison.CurrentCultureIgnoreCase);
        this.Counter = this.IsEnableAddDelete;
        this.lbtnAdd.Visible = this.IsEnableAddDelete;
        this.lbtnDelete.Visible = this.IsEnableAddDelete;
    }

    /// <summary>The cust pager Page Change Event.</summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The e.</param>
    protected void custPager_PageChanged(object sender, CustomPageChangeArgs e)
    {
        // Leaves edit mode and applies the new page size. The page index and Reset flag are read
        // from the pager by BindData.
        this.gvCode.EditIndex = -1;
        this.custPager.PageSize = e.CurrentPageSize;

        this.BindData();
    }

    #region Support Method

    /// <summary>The re bind data.</summary>
    private void ReBindData()
    {
        // Rebuilds the page state as a query string of module, role and category, plus the custom
        // key and map code when present. It is AES-encrypted and sent with a redirect to
        // CodeSetup.aspx, where FillDdl and BindData read the keys back. The module here comes
        // from the sign-in token.
        string url = "module=" + this.SignInToken.Module + "&role=" + this.SignInToken.Role + "&category=" + (this.ddlCategoryFilter.SelectedValue);

        if (!string.IsNullOrEmpty(this.CustomKey))
        {
            url = url + "&custom_key=" + this.CustomKey;
        }

        if (this.tdMapCode.Visible)
        {
            url = url + "&map_code=" + this.ddlMapCode.SelectedValue.Trim();
            url += "&is_map_code_filter=1";
        }

        url = EncryptUtil.AesEncrypt(url);

        string redirectTo = "CodeSetup.aspx?" + url;

        this.Response.Redirect(redirectTo);

        if (this.ddlCategoryFilter.Items.FindByValue(this.ddlCategoryFilter.SelectedValue) != null)
        {
            this.ddlCategoryFilter.SelectedValue = this.ddlCategoryFilter.SelectedValue;
        }

        this.Selected = this.ddlCategoryFilter.SelectedValue;

        this.gvCode.EditIndex = -1;
        this.gvCode.ShowFooter = false;

        if (this.gvCode.FooterRow != null)
        {
            this.gvCode.FooterRow.Visible = false;
        }

        this.BindData();
    }

    /// <summary>The gv code_ fill ddl.</summary>
    private void FillDdl()
    {
        // The list is cleared before filling, so calling this again does not duplicate the items.
        this.ddlCategoryFilter.Items.Clear();
        if (this.Categories == null)
        {
            return;
        }

        // Each item shows its text followed by its code in brackets, so a category "Colors" with
        // code "CLR" shows "Colors [CLR]" and keeps "CLR" as its value.
        this.ddlCategoryFilter.Items.AddRange(this.Categories.Select(m => new ListItem { Text = string.Format("{0} [{1}]", m.Text, m.Value), Value = m.Value }).ToArray());

        var currentCategory = this.RequestKeys["category"];
        // The "category" request key, carried over by ReBindData's redirect, preselects its item
        // when that item exists.
        if (!string.IsNullOrEmpty(currentCategory) && this.ddlCategoryFilter.Items.FindByValue(currentCategory) != null)
        {
            this.ddlCategoryFilter.Items.FindByValue(currentCategory).Selected = true;
        }
    }

    /// <summary>The sort column from method.</summary>
    /// <returns>The System.String.</returns>
    private string SortColumns()
    {
        // The result is used as a DataView sort expression; "CODE" is kept unless the module's
        // GetSortColumns returns a value. Any exception from that call is swallowed, and the
        // default is kept.
        string customSortColumns = "CODE";

        try
        {
            object result = this.InvokeMethod(CodeSetupPartialName, "GetSortColumns", new object[] { this.Credential, this.Module });

            if (result != null)
            {
                customSortColumns = result.ToString();
            }
        }
        catch
        {
        }

        return customSortColumns;
    }

    /// <summary>The gv code_ bound data.</summary> Methods to bind data. Insert,
    /// Editing, Update, Delete.
    /// <param name="rebind">The rebind.</param>
    private void BindData(bool rebind = false)
    {
        // With no categories the grid is bound to nothing, which makes it render its empty-data
        // row.
        if (this.ddlCategoryFilter.Items.Count == 0)
        {
            this.gvCode.DataSource = null;
            this.gvCode.DataBind();
        }
        else
        {
            // When nothing is selected, the first item is selected. Because the lookup goes by the
            // first item's text, the first item with that text is the one selected.
            if (string.IsNullOrEmpty(this.ddlCategoryFilter.SelectedValue.ToTrim()) && this.ddlCategoryFilter.Items.Count > 0)
            {
                this.ddlCategoryFilter.Items.FindByText(this.ddlCategoryFilter.Items[0].Text).Selected = true;
            }

            var codeParam = new CodeParam
            {
                Query =
                {
                    Category = this.SelectedValue
                }
            };

            // Loads every code of the selected category; paging is applied afterwards, in memory.
            var dataSource = new CodeHandler(this.Credential).Get(codeParam);

            // With the map-code filter visible, the map-code list is rebuilt from the distinct
            // MAPCODE values of the data.
            if (this.tdMapCode.Visible && dataSource != null)
            {
                this.ddlMapCode.Items.Clear();

                var dtMapCode = dataSource.DistinctColumns(new List<string> { "MAPCODE" });
                foreach (DataRow dr in dtMapCode.Rows)
                {
                    this.ddlMapCode.Items.Add(dr["MAPCODE"].ToTrim());
                }

                // The map_code request key chooses the selection. A value not in the list makes
                // IndexOf return -1, which clears the selection and leaves the data unfiltered.
                this.ddlMapCode.SelectedIndex = this.ddlMapCode.Items.IndexOf(this.ddlMapCode.Items.FindByValue(this.RequestKeys["map_code"].Trim()));
                if (!string.IsNullOrEmpty(this.ddlMapCode.SelectedValue.Trim()))
                {
                    // Single quotes are doubled for the filter expression. When no row matches,
                    // the table is emptied rather than left unfiltered.
                    var drrMapCode = dataSource.Select("MAPCODE = '" + this.ddlMapCode.SelectedValue.Trim().Replace("'", "''") + "'");
                    if (drrMapCode.Any())
                    {
                        dataSource = drrMapCode.CopyToDataTable();
                    }
                    else
                    {
                        dataSource.Clear();
                    }
                }
            }

            // sort values.
            dataSource.DefaultView.Sort = this.SortColumns();
            // ToTable copies the rows in sorted order, so the removal and slicing below follow the
            // sort.
            dataSource = dataSource.DefaultView.ToTable();

            var pageSize = this.custPager.PageSize;
            var currentPage = this.custPager.PageIndex;
            // i is the 1-based number of the first row on the current page: page 0 gives 1, and
            // page 2 with size 10 gives 21.
            var i = currentPage <= 0 ? 1 : (currentPage * pageSize) + 1;

            var fromCompleteData = true;

            // GridView is TOO Slow when Large amount of data (-1 for load all (Complete Data)).
            if (this.ViewState["categoryfilter"] != null && this.ViewState["categoryfilter"].ToString().Trim() == this.ddlCategoryFilter.SelectedValue.Trim() &&
                this.ViewState["mapcodefilter"] != null && this.ViewState["mapcodefilter"].ToString().Trim() == this.ddlMapCode.SelectedValue.Trim())
            {
                // When the category and map-code filters match those of the last bind, the pager's
                // Reset flag decides whether to rebuild from the full data; any change of filter
                // rebuilds.
                fromCompleteData = this.custPager.Reset;
            }

            if (rebind)
            {
                // Callers pass true after an insert or delete, so the row count and page count are
                // recalculated.
                fromCompleteData = true;
            }

            if (fromCompleteData)
            {
                // SetPager receives the full table before it is trimmed, then the rows after the
                // first page are removed. With 45 rows and a page size of 10, rows 0 to 9 remain.
                this.custPager.Reset = true;

                this.custPager.SetPager(dataSource);
                pageSize = this.custPager.PageSize;

                // Remove beyond page limit before bind.
                while (dataSource.Rows.Count > pageSize)
                {
                    dataSource.Rows.RemoveAt(pageSize);
                }
            }
            else
            {
                // Otherwise only one page is copied from the full table: i becomes 0-based, so
                // page 2 with size 10 copies rows 20 to 29, or fewer at the end of the data.
                var ndt = dataSource.Copy();
                ndt.Clear();

                var count = 0;

                if (i > 0)
                {
                    i--;
                }

                for (var r = i; r < dataSource.Rows.Count; r++)
                {
                    var row = ndt.NewRow();

                    for (var c = 0; c < dataSource.Columns.Count; c++)
                    {
                        var name = dataSource.Columns[c].ColumnName;
                        row[name] = dataSource.Rows[r][name];
                    }

                    ndt.Rows.Add(row);

                    count++;

                    if (count >= pageSize)
                    {
                        break;
                    }
                }

                dataSource = ndt.Copy();
            }

            // The bound page and the filters it was built for are stored, so the next bind can
            // compare filters and the row events can find rows by ID.
            this.ViewState["code"] = dataSource;
            this.ViewState["categoryfilter"] = this.ddlCategoryFilter.SelectedValue.Trim();
            this.ViewState["mapcodefilter"] = this.ddlMapCode.SelectedValue.Trim();

            this.gvCode.DataSource = dataSource;
            this.gvCode.DataBind();
        }
    }

    /// <summary>The first upper case.</summary>
    /// <param name="s">The s.</param>
    /// <returns>The System.String.</returns>
    public string FirstUpperCase(string s)
    {
        // Converts underscore-separated names to Pascal case: "CATEGORY_CODE" gives
        // "CategoryCode". A null or empty input gives an empty string, and an empty segment from a
        // leading, trailing or doubled underscore has no first character, so indexing it throws.
        if (string.IsNullOrEmpty(s))
        {
            return string.Empty;
        }

        string[] list = s.Split('_');

        List<string> containerList = new List<string>();
        foreach (string name in list)
        {
            string vStr = name.ToLower();
            char[] a = vStr.ToCharArray();

            a[0] = char.ToUpper(a[0]);

            containerList.Add(new string(a));
        }

        string newStr = string.Empty;

        foreach (string item in containerList)
        {
            newStr += item;
        }

        return newStr;
    }

    /// <summary>The validate.</summary>
    /// <param name="gvr">The gvr.</param>
    /// <returns>The System.Boolean.</returns>
    public bool Validate(GridViewRow gvr)
    {
        // Checks the row control of each layout column, found by prefix and override or
        // Pascal-case name. Only the exact types "TextBox" and "DropDownList" are checked; check
        // boxes and the short names "txt" and "ddl" are not, and the direct casts expect the
        // control to exist.
        var dtCode = this.DtLayout.Copy();

        foreach (DataRow dr in dtCode.Rows)
        {
            var cController = string.Empty;
            var colName = dr["Description"].ToTrim();
            var needValidaiton = dr["NeedValidation"].ToTrim();
            var type = dr["Type"].ToTrim();
            var overrideField = dr["Override"].ToTrim();

            var controllerValue = string.Empty;
            var errMsg = string.Empty;
            var tag = true;

            var newColumnName = !string.IsNullOrEmpty(overrideField) ? overrideField : this.FirstUpperCase(dr["ColumnName"].ToTrim());

            switch (type)
            {
                case "TextBox":
                    cController = "txt" + newColumnName;
                    tag = ((TextBox)gvr.FindControl(cController)).Enabled;
                    controllerValue = ((TextBox)gvr.FindControl(cController)).Text;
                    errMsg = "Please key in " + colName + ".";
                    break;

                case "DropDownList":
                    cController = "ddl" + newColumnName;
                    tag = ((DropDownList)gvr.FindControl(cController)).Enabled;
                    controllerValue = ((DropDownList)gvr.FindControl(cController)).SelectedValue.ToTrim();
                    errMsg = "Please select " + colName + ".";
                    break;
            }

            // A required, enabled control left empty stops validation with a prompt naming the
            // column's caption; the first failure ends the check.
            if (tag && string.IsNullOrEmpty(controllerValue) && needValidaiton.Equals("Y"))
            {
                if (!string.IsNullOrEmpty(errMsg))
                {
                    MsgBox.Prompt(this, errMsg, PromptTypes.Error, title: "Error");
                    return false;
                }
            }
            else if (tag && !string.IsNullOrEmpty(controllerValue) && newColumnName == "Code")
            {
                // A non-empty code, including a column overridden as Code, may hold only word
                // characters, plus signs, dots and hyphens: "AB-1.2" passes, and "AB 1" fails.
                var rRegex = new Regex(@"^[\w+\.\-]+$");
                if (!rRegex.IsMatch(controllerValue))
                {
                    MsgBox.Prompt(this, string.Format(Alert.Invalid, "character contain in code"), PromptTypes.Error, title: "Error");

                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Get type start with namespace.
    /// </summary>
    /// <param name="typeName">
    /// The type name.
    /// </param>
    /// <returns>
    /// The type, or null when it is not found.
    /// </returns>
    public static Type GetType(string typeName)
    {
        // Try Type.GetType() first.
        var type = Type.GetType(typeName);

        // If it worked, then we're done here
        if (type != null)
        {
            return type;
        }

        // Otherwise search the assemblies loaded in the application domain.
        foreach (var assemblies in AppDomain.CurrentDomain.GetAssemblies())
        {
            type = assemblies.GetType(typeName);
            if (type != null)
            {
                return type;
            }
        }

        // Null is returned when no loaded assembly defines the type; the callers pass the result
        // straight to Activator.CreateInstance or GetProperties.
        return null;
    }

    /// <summary>The bind row data.</summary>
    /// <param name="row">The row.</param>
    /// <param name="gvRow">The gv row.</param>
    public void BindRowData(ref DataRow row, GridViewRow gvRow)
    {
        // Copies each layout column's control value into the matching column of the data row.
        // Check boxes give "true" or "false", and an empty value or an unlisted control type
        // stores DBNull.
        var dtCode = this.DtLayout.Copy();
        var type = string.Empty;
        var value = string.Empty;

        foreach (DataRow dr in dtCode.Rows)
        {
            type = dr["Type"].ToTrim();
            var tempCol = dr["ColumnName"].ToTrim();
            var cController = string.Empty;
            value = string.Empty;

            var newColumnName = !string.IsNullOrEmpty(dr["Override"].ToTrim()) ? dr["Override"].ToTrim() : this.FirstUpperCase(tempCol);

            switch (type)
            {
                case "TextBox":
                case "txt":
                    cController = "txt" + newColumnName;
                    value = ((TextBox)gvRow.FindControl(cController)).Text;

                    break;
                case "CheckBox":
                case "chk":
                    cController = "chk" + newColumnName;
                    value = ((CheckBox)gvRow.FindControl(cController)).Checked ? "true" : "false";
                    break;

                case "DropDownList":
                case "ddl":
                    cController = "ddl" + newColumnName;
                    value = ((DropDownList)gvRow.FindControl(cController)).SelectedValue.ToTrim();
                    break;
            }

            row[tempCol] = !string.IsNullOrEmpty(value) ? value : (object)DBNull.Value;
        }
    }

    /// <summary>The invoke method.</summary>
    /// <param name="className">The class name.</param>
    /// <param name="methodName">The method name.</param>
    /// <param name="methodParam">The method param.</param>
    /// <returns>The System.Object.</returns>
    private object InvokeMethod(string className, string methodName, object[] methodParam)
    {
        // First tries the class in the custom-key assembly, such as AssemblyCustomKey plus
        // ".CodeSetup.CodeSetup". Only a null result moves on to the same class in the module's
        // own assembly, so a method that returns null can run in both places.
        var assemblyName = this.AssemblyCustomKey + className;
        var result = ((DynamicUtil)ReflectionUtilSingleton.Instance).InvokeMethodNull(
            this.AssemblyCustomKey,
            assemblyName,
            methodName,
            methodParam,
            null);

        if (result != null)
        {
            return result;
        }

        // Fall back to the module's own assembly.
        assemblyName = this.Assembly + className;
        result = ((DynamicUtil)ReflectionUtilSingleton.Instance).InvokeMethodNull(
            this.Assembly,
            assemblyName,
            methodName,
            methodParam,
            null);

        return result;
    }

    #endregion
}
}
