/*
 * Lists the controls or grid columns of a target page and saves their display settings and
 * per-language texts. Page_Load stores the requested page path in hidPage on the first load, and
 * every later handler reads it back from there. ddlViewType picks one of four views. BindData
 * builds the grid's table for that view by reflecting over the page's class, by reading stored
 * settings, or by parsing column XML posted in hidColumns. gvSetting_RowDataBound syncs each row's
 * dropdowns and translated text, while the save and delete handlers read rows back by fixed cell
 * positions and write to XML language files or to the page handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml;
using Lorrerex.Misc.Attributes;

using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Web.Misc;
using Lorrerex.Web.Misc.MsgBoxs;
using Lang = Lorrerex.Solution.Language.Utils.Lang;
using Resource = Lorrerex.Shared.Resource;

namespace Lorrerex.Solution.Web.Base.Setup
{
    /// <summary>
    /// BasePage control
    /// </summary>
    [Role("ADMIN")]
    public class BasePageSetup : BasePage
    {
        protected DropDownList ddlViewType;
        protected HtmlContainerControl trControlType;
        protected DropDownList ddlControlType;
        protected HtmlContainerControl trLanguage;
        protected DropDownList ddlLanguage;
        protected HtmlInputHidden hidColumns;
        protected Lorrerex.Web.Controls.BaseCustomGridView gvSetting;
        protected HtmlInputHidden hidPage;
        protected Button btnAdd;
        protected Button btnSave;
        protected Button btnDelete;
        /// <summary>
        /// Cell positions of gvSetting's columns, shared by row binding, save and delete. They must
        /// stay in step with the grid's column order, or FindControl looks in the wrong cell.
        /// </summary>
        private const int ColChkId = 0;
        private const int ColPage = 1;
        private const int ColColumnIndex = 2;
        private const int ColColumnKey = 3;
        private const int ColControlType = 4;
        private const int ColDefaultText = 5;
        private const int ColColumnText = 6;
        private const int ColVisible = 7;
        private const int ColId = 8;
        private const int ColRole = 9;
        private const int ColRunat = 10;
        private const int ColGridId = 11;
        private const int ColMaxLength = 12;
        /// <summary>
        /// Handlers are created lazily from the current Credential on first use and reused for the
        /// rest of the request.
        /// </summary>
        private PageHandler _pageHandler = null;
        private PageLangHandler _pageLangHandler = null;
        protected virtual PageHandler PageHandler
        {
            get { return this._pageHandler ?? (this._pageHandler = new PageHandler(this.Credential)); }
        }
        protected virtual PageLangHandler PageLangHandler
        {
            get { return this._pageLangHandler ?? (this._pageLangHandler = new PageLangHandler(Credential)); }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only on the first request. Postbacks rely on hidPage and the dropdowns keeping
            // their state, so a missing "page" key leaves the grid unbound.
            if (!Page.IsPostBack)
            {
                string page = RequestKeys["page"];
                if (!string.IsNullOrEmpty(page))
                {
                    // Kept in a hidden field because the save, delete, add and dropdown handlers
                    // all rebind from hidPage.Value rather than from the request.
                    this.hidPage.Value = page;
                    string type = this.RequestKeys["type"];
                    this.InitControl(type);
                    BindData(page);
                }
            }
        }
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }
        /// <summary>
        /// Languages are filled before the view type is chosen. An unknown "type" value keeps the
        /// dropdown's default view.
        /// </summary>
        private void InitControl(string type)
        {
            FillDdlLanguage();
            if (this.ddlViewType.Items.FindByValue(type) != null)
            {
                // Cleared first so only one item ends up selected in the view-type list.
                this.ddlViewType.ClearSelection();
                this.ddlViewType.Items.FindByValue(type).Selected = true;
            }
            // After FillDdlLanguage has tried the sign-in language, this also tries to mark the
            // credential's language, but only when it is one of the listed items.
            if (!string.IsNullOrEmpty(this.Credential.Language))
            {
                if (this.ddlLanguage.Items.FindByValue(this.Credential.Language) != null) this.ddlLanguage.Items.FindByValue(this.Credential.Language).Selected = true;
            }
        }



        /// <summary>
        /// Matching is case-sensitive on lowercase codes, so "Job" or an unlisted code returns an
        /// empty string. BindData then falls back to the base web assembly.
        /// </summary>
        private string GetModuleName(string sModule)
        {
            switch (sModule)
            {
                case "booking":
                    return "Booking";
                case "job":
                    return "JobSheet";
                case "training":
                    return "Training";
                case "leave":
                    return "Leave";
                case "hr":
                    return "HR";
                case "employee":
                    return "Employee";
                case "casuallabor":
                    return "CasualLabor";
                case "casuallabour":
                    return "CasualLabour";
                case "recruit":
                    return "Recruit";
                case "payslip":
                    return "PaySlip";
                case "attendance":
                    return "Attendance";
                case "timesheet":
                    return "TimeSheet";
                case "hris":
                    return "Hris";
                case "support":
                    return "Support";
                case "appraisal":
                    return "Appraisal";
                case "claim":
                    return "Claim";
            }
            return string.Empty;
        }
        /// <summary>
        /// Returns false for string, int, double, string[], bool, decimal and DateTime and true for
        /// any other type. GetControls therefore keeps only fields of other types, such as
        /// controls, as rows.
        /// </summary>
        private bool IsType(Type type)
        {
            if (type == typeof(string) || type == typeof(int) || type == typeof(double) || type == typeof(string[]) || type == typeof(bool) || type == typeof(decimal) || type == typeof(DateTime)) return false;
            return true;
        }
        private bool IsGrid(Type type)
        {
            // Compares exact types, so a subclass of GridView or DataGrid gives false.
            if (type == typeof(GridView) || type == typeof(DataGrid)) return true;
            return false;
        }
        private string GetPageName(string page)
        {
            // Takes the part after the last directory separator. A dotted type name with no
            // separators comes back whole.
            return Path.GetFileName(page);
        }
        private DataTable GetModules()
        {
            return new ParamHandler(this.Credential).Get(new ParamParam { Query = { Module = "Module", Value1 = "T" } });
        }
        /// <summary>
        /// "employee" counts as a module without querying. Other codes are compared trimmed and
        /// case-insensitively against the CODE column, and an empty or null table gives false.
        /// </summary>
        private bool IsModule(string sModule)
        {
            bool bReturn = false;
            if (sModule.Equals("employee", StringComparison.CurrentCultureIgnoreCase)) return true;
            DataTable dt = GetModules();
            if (dt != null && dt.Rows.Count > 0)
            {
                if (dt.Rows.Cast<DataRow>().Any(dr => dr["CODE"].ToString().Trim().Equals(sModule, StringComparison.CurrentCultureIgnoreCase)))
                {
                    bReturn = true;
                }
            }
            return bReturn;
        }
        private ViewType GetViewType(string viewType)
        {
            // The dropdown value is converted to an integer and cast to ViewType, so list item
            // values must match the enum's numbers.
            return (ViewType)viewType.ToInt();
        }
        private DataTable GetControls(string page)
        {
            // The page value is a dotted type name whose third segment is the module code. A value
            // with fewer than three segments makes aPage[2] throw.
            string[] aPage = page.Split('.');
            string pageName = GetPageName(page);
            string path = page;
            // The stored table is loaded only for its schema. dtColumns is a row-less Clone, so
            // the result holds only fields found by reflection.
            DataTable dt = GetPage(pageName, RunType.All);
            if (dt != null)
            {
                if (!dt.Columns.Contains("TYPE")) dt.Columns.Add("TYPE");
                if (!dt.Columns.Contains("DEFAULT_TEXT")) dt.Columns.Add("DEFAULT_TEXT");
                DataTable dtColumns = dt.Clone();
                string module = aPage[2];
                // GetModuleName maps "job" to "JobSheet", so the format below yields
                // "Lorrerex.Solution.JobSheet.Web.Base". An unknown module yields
                // "Lorrerex.Solution.Web.Base".
                string moduleName = GetModuleName(module);
                // Builds the assembly name from the module, e.g. "job" gives
                // "Lorrerex.Solution.JobSheetWeb.Base."; an unknown module leaves it as
                // "Lorrerex.Solution.Web.Base".
                string moduleDll = string.Format("Lorrerex.Solution.{0}Web.Base", moduleName + (!string.IsNullOrEmpty(moduleName) ? "." : string.Empty));
                bool isModule = IsModule(module);

                // Get a reference to the assembly
                Assembly asm = Assembly.Load(moduleDll);
                if (asm != null)
                {
                    // Get a Type object using the type's fully qualified name
                    var type = asm.GetType(path, false, true);
                    // Get the fields of the type
                    if (type == null) return null;
                    // Only instance fields declared on the page class itself, not inherited ones,
                    // and only non-public ones such as its protected control fields.
                    FieldInfo[] objMembers = type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.NonPublic | BindingFlags.Instance);
                    // Needs a public parameterless constructor on the type, or this throws.
                    object activeClass = Activator.CreateInstance(type);
                    foreach (FieldInfo member in objMembers)
                    {
                        bool b = IsType(member.FieldType);
                        if (b)
                        {
                            DataRow dr = dtColumns.NewRow();
                            dr["PAGE"] = pageName;
                            dr["KEY"] = member.Name;
                            // Keeps the last segment of the full type name, e.g.
                            // "System.Web.UI.WebControls.TextBox" gives "TextBox". This is the
                            // value later offered in ddlControlType.
                            string strType = member.FieldType.ToString().Split('.')[member.FieldType.ToString().Split('.').Length - 1];
                            dr["TYPE"] = strType;
                            switch (strType)
                            {
                                case "Label":
                                    Label label = member.GetValue(activeClass) as Label;
                                    break;
                                case "TextBox":
                                    TextBox txtBox = member.GetValue(activeClass) as TextBox;
                                    break;
                            }
                            dtColumns.Rows.Add(dr);
                        }
                    }
                    // Sorting by KEY ascending lists the discovered fields alphabetically by field
                    // name.
                    var dv = new DataView(dtColumns) { Sort = "KEY asc" };
                    return dv.ToTable();
                }

            }
            return null;
        }
        private DataSet GetColumns()
        {
            // hidColumns carries HTML-encoded XML, so it is decoded before parsing.
            string hidColumnsValue = HttpUtility.HtmlDecode(this.hidColumns.Value);
            // A '<' right after a quote and a '>' right before one become entities. For example,
            // Text="<b>" becomes Text="&lt;b&gt;", so a markup-valued attribute can still be
            // parsed as XML.
            hidColumnsValue = hidColumnsValue.Replace("\"<", "\"&lt;");
            hidColumnsValue = hidColumnsValue.Replace(">\"", "&gt;\"");
            hidColumnsValue = hidColumnsValue.Replace("<br/>", "");
            // Encoded as UTF-8, so characters outside ASCII reach the parser unchanged.
            byte[] byteArray = Encoding.UTF8.GetBytes(hidColumnsValue);
            if (!string.IsNullOrEmpty(hidColumnsValue))
            {
                var stream = new MemoryStream(byteArray);
                var ds = new DataSet("dsColumns");
                stream.Seek(0, SeekOrigin.Begin);
                // DTDs are ignored and no resolver is set, so the reader fetches no external
                // resources.
                var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
                using (XmlReader reader = XmlReader.Create(stream, settings))
                {
                    // ReadXml infers tables from nesting. A "Columns" element with "Column"
                    // children gives a "Columns" table and a "Column" table joined by an inferred
                    // integer "Columns_Id" column.
                    ds.ReadXml(reader);
                }
                if (ds.Tables["Column"] == null) return null;
                if (!ds.Tables["Column"].Columns.Contains("GridId")) ds.Tables["Column"].Columns.Add("GridId");
                // Copies the parent Columns element's Id attribute onto each Column row as GridId.
                // For example, two Column rows under a Columns element with Id "gvList" both get
                // GridId "gvList", and no match leaves GridId null.
                foreach (DataRow dr in ds.Tables["Column"].Rows)
                {
                    int columnsId = dr["Columns_Id"].ToInt();
                    string gridId = ds.Tables["Columns"].AsEnumerable().Where(m => m.Field<int>("Columns_Id") == columnsId).Select(m => m.Field<string>("Id")).FirstOrDefault();
                    dr["GridId"] = gridId;
                }

                return ds;
            }
            return null;
        }
        /// <summary>
        /// Fills gvSetting for the selected view. controlType is re-selected in ddlControlType
        /// after the list is rebuilt, and an empty value means no type filter.
        /// </summary>
        private void BindData(string sPage, string controlType = "")
        {
            string language = ddlLanguage.SelectedValue;
            string page = GetPageName(sPage);
            DataTable dt = null;

            var viewType = GetViewType(ddlViewType.SelectedValue);
            switch (viewType)
            {
                case ViewType.PageControls:
                    dt = GetControls(sPage);
                    break;
                case ViewType.SavedPageControls:
                    // When LanguageXml is "1", settings come from the XML language store for the
                    // selected language; otherwise they come from GetPage.
                    dt = ConfigUtil.Key("LanguageXml") == "1" ? Lang.Read(language, hidPage.Value) : GetPage(page, RunType.All);
                    if (dt != null)
                    {
                        // A null or empty CATEGORY marks a page-control row, as opposed to
                        // grid-column rows saved with "GV".
                        DataView dv = new DataView(dt) { RowFilter = "CATEGORY is null or CATEGORY=''" };
                        dt = dv.ToTable();
                    }
                    break;
                case ViewType.SaveGridColumns:
                    // DataSet table lookups ignore case when only one table matches, so "COLUMN"
                    // here finds the inferred "Column" table.
                    DataSet dsColumns = GetColumns();
                    dt = ConfigUtil.Key("LanguageXml") == "1" ? Lang.Read(language, hidPage.Value) : GetPage(page, RunType.All);
                    if (dt != null)
                    {
                        if (!dt.Columns.Contains("TYPE")) dt.Columns.Add("TYPE");
                        if (!dt.Columns.Contains("DEFAULT_TEXT")) dt.Columns.Add("DEFAULT_TEXT");
                        DataView dv = new DataView(dt) { RowFilter = "CATEGORY='GV'" };
                        dt = dv.ToTable();
                        if (dsColumns?.Tables["COLUMN"] != null && dsColumns.Tables["COLUMN"].Rows.Count > 0)
                        {
                            foreach (DataRow dr in dt.Rows)
                            {
                                // Default text is taken from the posted column with the same
                                // INDEX. With no match, DEFAULT_TEXT becomes null.
                                string column = dsColumns.Tables["COLUMN"].AsEnumerable().Where(m => m["INDEX"].ToInt() == dr["INDEX"].ToInt()).Select(m => m["TEXT"].ToTrim()).FirstOrDefault();
                                dr["DEFAULT_TEXT"] = column;
                            }
                        }

                    }
                    break;
                // Rows are built only from the posted column XML, not from stored rows. If nothing
                // was posted, the grid shows an empty table with the stored schema.
                case ViewType.GridColumns:
                    DataSet dsColumns2 = GetColumns();
                    dt = GetPage(page, RunType.All);
                    if (dt != null)
                    {
                        if (!dt.Columns.Contains("TYPE")) dt.Columns.Add("TYPE");
                        if (!dt.Columns.Contains("Default_Text")) dt.Columns.Add("Default_Text");
                        DataTable dt2 = dt.Clone();
                        if (dsColumns2 != null && dsColumns2.Tables.Count > 0)
                        {
                            foreach (DataRow dr in dsColumns2.Tables["column"].Rows)
                            {
                                // Column Index serves as both KEY and INDEX, and TEXT starts
                                // blank. No Id is set, so on save these are treated as rows
                                // without an existing id.
                                DataRow drNew = dt2.NewRow();
                                drNew["PAGE"] = page;
                                drNew["KEY"] = dr["Index"];
                                drNew["TEXT"] = "";
                                drNew["INDEX"] = dr["Index"];
                                drNew["DEFAULT_TEXT"] = dr["Text"];
                                drNew["VISIBLE"] = dr["Display"];
                                drNew["GRIDID"] = dr["GridId"];
                                dt2.Rows.Add(drNew);
                            }
                        }
                        dt = dt2;
                    }
                    break;
            }

            // These columns are added in every view so the grid's bindings find them even when the
            // source table lacks them.
            if (dt != null && !dt.Columns.Contains("Default_Text")) dt.Columns.Add("Default_Text");
            if (dt != null && !dt.Columns.Contains("GridId")) dt.Columns.Add("GridId");
            if (viewType == ViewType.PageControls || viewType == ViewType.SavedPageControls)
            {
                if (dt != null)
                {
                    // The type list is rebuilt from the full table before filtering, so every type
                    // stays selectable after one is picked.
                    FillDdlControlType(dt, controlType);
                    // Sorted by ROLE and then INDEX. The TYPE filter applies only when a non-blank
                    // type is selected.
                    DataView dv = new DataView(dt) { Sort = "ROLE asc, INDEX asc" };
                    if (!string.IsNullOrEmpty(ddlControlType.SelectedValue)) dv.RowFilter = string.Format("TYPE='{0}'", ddlControlType.SelectedValue);
                    dt = dv.ToTable();
                }
            }
            gvSetting.DataSource = dt;
            gvSetting.DataBind();
        }
        private void FillDdlControlType(DataTable dt, string controlType)
        {
            ddlControlType.Items.Clear();
            // The leading blank item means "all types".
            ddlControlType.Items.Add("");
            if (dt != null)
            {
                // Distinct trimmed TYPE values sorted by ordinal order. For example, TextBox,
                // Label, TextBox gives "", "Label", "TextBox".
                ddlControlType.Items.AddRange(
                      dt.AsEnumerable().Select(m => m["TYPE"].ToTrim()).Distinct().OrderBy(m => m).Select(m => new ListItem(m, m)).ToArray());
            }
            if (ddlControlType.Items.FindByValue(controlType) != null) ddlControlType.Items.FindByValue(controlType).Selected = true;
        }
        private void FillDdlLanguage()
        {
            // Language codes come from the comma-separated "Language" setting. Codes missing from
            // Resource.Languages are skipped, and nothing changes when the setting is empty.
            if (!string.IsNullOrEmpty(ConfigUtil.Key("Language")))
            {
                ddlLanguage.Items.Clear();
                string[] aLanguage = ConfigUtil.Key("Language").Split(',');
                foreach (string language in aLanguage)
                {
                    if (Resource.Languages.ContainsKey(language))
                    {
                        ddlLanguage.Items.Add(new ListItem(Resource.Languages[language], language));
                    }
                    // This check runs after each code is processed, so the sign-in language is
                    // selected as soon as it has been added.
                    if (this.ddlLanguage.Items.FindByValue(SignInToken.Language) != null)
                    {
                        ddlLanguage.SelectedValue = SignInToken.Language;
                    }
                }
            }
        }
        private DataTable GetPageLang(string page, string key)
        {
            DataTable dt = this.PageLangHandler.Get(new PageLangParam { Query = { Page = page, Key = key } });
            return dt;

        }

        protected void ddlViewType_SelectedIndexChanged(object sender, EventArgs e)
        {
            var viewType = GetViewType(ddlViewType.SelectedValue);
            // Delete applies only to saved views, whose rows carry stored ids. The control-type
            // filter row shows only in the two control views.
            this.btnDelete.Visible = viewType == ViewType.SavedPageControls || viewType == ViewType.SaveGridColumns;
            this.trControlType.Visible = viewType == ViewType.SavedPageControls || viewType == ViewType.PageControls;
            BindData(hidPage.Value);
        }

        protected void gvSetting_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            var viewType = GetViewType(ddlViewType.SelectedValue);
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // The index cell is hidden in every view for data rows. The header gets the same
                // treatment below so columns stay aligned.
                e.Row.Cells[ColColumnIndex].Visible = false;
                if (viewType == ViewType.SaveGridColumns || viewType == ViewType.GridColumns)
                {
                    e.Row.Cells[ColControlType].Visible = false;
                }

                // Each row's template holds a label with the stored value and a dropdown for
                // editing. The dropdown is set to the label's value when that value is one of its
                // items.
                var ddlVisible = e.Row.Cells[ColVisible].FindControl("ddlVisible") as DropDownList;
                if (ddlVisible != null)
                {
                    var lblVisible = e.Row.Cells[ColVisible].FindControl("lblVisible") as Label;
                    if (lblVisible != null && ddlVisible.Items.FindByValue(lblVisible.Text) != null) ddlVisible.Items.FindByValue(lblVisible.Text).Selected = true;
                }
                var ddlRole = e.Row.Cells[ColRole].FindControl("ddlRole") as DropDownList;
                if (ddlRole != null)
                {
                    var lblRole = e.Row.Cells[ColRole].FindControl("lblRole") as Label;
                    if (lblRole != null && ddlRole.Items.FindByValue(lblRole.Text) != null) ddlRole.Items.FindByValue(lblRole.Text).Selected = true;
                }
                var ddlRunat = e.Row.Cells[ColRunat].FindControl("ddlRunat") as DropDownList;
                if (ddlRunat != null)
                {
                    var lblRunat = e.Row.Cells[ColRunat].FindControl("lblRunat") as Label;
                    if (lblRunat != null && ddlRunat.Items.FindByValue(lblRunat.Text) != null)
                    {
                        // Cleared first because the Runat dropdown may already have a default
                        // selected item.
                        ddlRunat.ClearSelection();
                        ddlRunat.Items.FindByValue(lblRunat.Text).Selected = true;
                    }
                }

                // Saved views load the row's translated text for the selected language.
                // hidPageLangId keeps the id of the matching translation record, so save can refer
                // to it, and stays empty when none exists.
                if (viewType == ViewType.SavedPageControls || viewType == ViewType.SaveGridColumns)
                {
                    var lblId = (Label)e.Row.Cells[ColId].FindControl("lblId");
                    var txtColumnText = (TextBox)e.Row.Cells[ColColumnText].FindControl("txtColumnText");
                    var hidPageLangId = (HiddenField)e.Row.Cells[ColColumnText].FindControl("hidPageLangId");
                    hidPageLangId.Value = "";
                    // In XML mode this lookup is skipped, and the text box shows whatever the
                    // row's own binding supplies.
                    if (ConfigUtil.Key("LanguageXml") != "1")
                    {
                        string page = string.Empty;
                        var lblPage = (Label)e.Row.Cells[ColPage].FindControl("lblPage");
                        if (lblPage != null) page = lblPage.Text.ToTrim();

                        string key = string.Empty;
                        var lblColumnKey = (Label)e.Row.Cells[ColColumnKey].FindControl("lblColumnKey");
                        if (lblColumnKey != null) key = lblColumnKey.Text.ToTrim();
                        txtColumnText.Text = "";

                        DataTable dtPageLang = GetPageLang(page, key);
                        if (dtPageLang != null)
                        {
                            // Matches trimmed KEY, PAGE and LANGUAGE. Only the first match is
                            // used, and a blank stored text leaves the box empty.
                            var dataRow = dtPageLang.AsEnumerable().Where(m => m["KEY"].ToTrim() == key && m["PAGE"].ToTrim() == page && m["LANGUAGE"].ToTrim() == this.ddlLanguage.SelectedValue).FirstOrDefault();
                            if (dataRow != null)
                            {
                                string text = dataRow["Text"].ToTrim();
                                if (!string.IsNullOrEmpty(text)) txtColumnText.Text = text;
                                hidPageLangId.Value = dataRow["Id"].ToString();
                            }

                        }

                    }
                }
            }

            if (e.Row.RowType == DataControlRowType.Header)
            {
                e.Row.Cells[ColColumnIndex].Visible = false;
                if (viewType == ViewType.SaveGridColumns || viewType == ViewType.GridColumns)
                {
                    // In grid views KEY holds the column index, so the header is relabelled to
                    // match.
                    e.Row.Cells[ColColumnKey].Text = "Column Index";
                    e.Row.Cells[ColControlType].Visible = false;
                }
            }
            if (e.Row.RowType == DataControlRowType.DataRow || e.Row.RowType == DataControlRowType.Header)
            {
                if (viewType == ViewType.SavedPageControls || viewType == ViewType.SaveGridColumns)
                {
                    e.Row.Cells[ColPage].Visible = false;
                    // SavedPageControls hides the page and index cells. SaveGridColumns hides only
                    // the page cell here, after the index cell was hidden earlier for every view.
                    if (viewType == ViewType.SavedPageControls) e.Row.Cells[ColColumnIndex].Visible = false;
                }
                if (viewType == ViewType.SavedPageControls || viewType == ViewType.PageControls)
                {
                    e.Row.Cells[ColGridId].Visible = false;
                }
            }
        }

        /// <summary>
        /// Appends a blank row carrying only the page name to the stored rows and opens it for
        /// editing. For example, 5 stored rows give the new row index 5 and EditIndex 5.
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            string page = GetPageName(hidPage.Value);
            DataTable dt = GetPage(page, RunType.All);
            if (dt != null)
            {
                DataRow dr = dt.NewRow();
                dr["Page"] = page;
                dt.Rows.Add(dr);
                this.gvSetting.EditIndex = dt.Rows.Count - 1;
            }
            gvSetting.DataSource = dt;
            gvSetting.DataBind();
        }
        protected void btnSave_Click(object sender, EventArgs e)
        {
            string language = this.ddlLanguage.SelectedValue;
            List<PageEntity> pageEntities = new List<PageEntity>();
            var viewType = GetViewType(ddlViewType.SelectedValue);


            for (int i = 0; i < gvSetting.Rows.Count; i++)
            {
                // The two unsaved views, discovered controls and posted columns, save only ticked
                // rows. Saved views save every row, and a row without a checkbox is always kept.
                if (viewType == ViewType.PageControls || viewType == ViewType.GridColumns)
                {
                    var chkId = gvSetting.Rows[i].Cells[ColChkId].FindControl("chkID") as CheckBox;
                    if (chkId != null && !chkId.Checked) continue;
                }

                var lblPage = (Label)gvSetting.Rows[i].Cells[ColPage].FindControl("lblPage");
                var lblColumnKey = (Label)gvSetting.Rows[i].Cells[ColColumnKey].FindControl("lblColumnKey");
                // The column index label is looked up in the key column's cell, not in the hidden
                // index cell.
                var lblColumnIndex = (Label)gvSetting.Rows[i].Cells[ColColumnKey].FindControl("lblColumnIndex");
                var txtColumnText = (TextBox)gvSetting.Rows[i].Cells[ColColumnText].FindControl("txtColumnText");
                var ddlVisible = (DropDownList)gvSetting.Rows[i].Cells[ColVisible].FindControl("ddlVisible");
                var txtControlType = (Label)gvSetting.Rows[i].Cells[ColControlType].FindControl("lblControlType");
                var ddlRole = (DropDownList)gvSetting.Rows[i].Cells[ColRole].FindControl("ddlRole");
                var ddlRunat = (DropDownList)gvSetting.Rows[i].Cells[ColRunat].FindControl("ddlRunat");
                var hidPageLangId = (HiddenField)gvSetting.Rows[i].Cells[ColColumnText].FindControl("hidPageLangId");
                var lblGridId = (Label)gvSetting.Rows[i].Cells[ColGridId].FindControl("lblGridId");
                var txtMaxLength = (TextBox)gvSetting.Rows[i].Cells[ColMaxLength].FindControl("txtMaxLength");
                var lblId = (Label)gvSetting.Rows[i].Cells[ColId].FindControl("lblId");
                // Rows without an Id label are skipped. A blank Id gives a null Id on the entity.
                if (lblId != null)
                {
                    string id = lblId.Text.Trim();
                    PageEntity pageEntity = new PageEntity { Id = id.ToIntNull() };
                    if (lblPage != null) pageEntity.Page = lblPage.Text.Trim();
                    if (lblColumnKey != null) pageEntity.Value = lblColumnKey.Text.Trim();
                    // In database mode the page row's own Text stays blank, and the typed text
                    // travels in PageLangEntity instead.
                    if (txtColumnText != null) pageEntity.Text = ConfigUtil.Key("LanguageXml") == "1" ? txtColumnText.Text.Trim() : "";
                    if (ddlVisible != null) pageEntity.Visible = ddlVisible.SelectedValue;
                    if (viewType == ViewType.SaveGridColumns || viewType == ViewType.GridColumns) pageEntity.Category = "GV";
                    // A blank index is stored as "0".
                    if (lblColumnIndex != null) pageEntity.Index = !string.IsNullOrEmpty(lblColumnIndex.Text) ? lblColumnIndex.Text : "0";
                    if (txtControlType != null) pageEntity.Type = txtControlType.Text.Trim();
                    pageEntity.Module = SignInToken.Module;
                    if (ddlRole != null) pageEntity.Role = ddlRole.SelectedValue;
                    if (ddlRunat != null) pageEntity.Runat = ddlRunat.SelectedValue;
                    if (lblGridId != null) pageEntity.GridId = lblGridId.Text.Trim();
                    if (txtMaxLength != null) pageEntity.MaxLength = txtMaxLength.Text.ToIntNull();
                    if (lblColumnKey != null && txtColumnText != null)
                    {
                        ParamEntity paramEntity = new ParamEntity
                        {
                            Code = lblColumnKey.Text.Trim(),
                            Value1 = txtColumnText.Text.Trim(),

                        };
                        if (viewType == ViewType.SaveGridColumns || viewType == ViewType.GridColumns) paramEntity.Category = "GV";
                        paramEntity.Id = id.ToInt();
                    }
                    pageEntities.Add(pageEntity);
                    // An empty hidden id is passed through ToInt. The translation record is tied
                    // to the page entity so both reach the same save call.
                    int pageLangId = hidPageLangId.Value.ToInt();
                    PageLangEntity pageLangEntity = new PageLangEntity
                    {
                        Id = pageLangId,
                        ColumnKey = pageEntity.Value,
                        Page = pageEntity.Page,
                        Text = txtColumnText.Text.Trim(),
                        Language = language,
                        GridId = pageEntity.GridId,
                    };
                    pageEntity.PageLangEntity = pageLangEntity;
                }
            }
            if (ConfigUtil.Key("LanguageXml") == "1")
            {
                // XML mode converts the entity list into a table and writes it for the selected
                // language and page.
                var dtPage = pageEntities.ToDataTableWithFieldName();
                Lang.Save(language, hidPage.Value, dtPage);
            }
            else
            {
                int t = this.PageHandler.Save(language, pageEntities);
            }
            string sRedirectPage = Request.RawUrl;
            // After saving discovered controls or posted columns, the browser is sent to the same
            // .aspx with an AES-encrypted query holding the page and type 1 or 2. InitControl then
            // opens that view on reload.
            if (viewType == ViewType.PageControls)
            {
                var queryString = EncryptUtil.AesEncrypt("page=" + this.RequestKeys["page"] + "&type=1");
                // The raw URL is lowercased and cut just after ".aspx". For example,
                // "/Setup/PageSetup.aspx?x=1" becomes "/setup/pagesetup.aspx?" followed by the
                // encrypted query.
                sRedirectPage = sRedirectPage.ToLower().Substring(0, sRedirectPage.ToLower().IndexOf(".aspx", StringComparison.Ordinal) + 5) + "?" + queryString;
                MsgBox.Prompt(this.Page, "Data has been saved.", PromptTypes.Success, sRedirectPage, PromptActions.Redirect);
            }
            else if (viewType == ViewType.GridColumns)
            {
                var queryString = EncryptUtil.AesEncrypt("page=" + this.RequestKeys["page"] + "&type=2");
                sRedirectPage = sRedirectPage.ToLower().Substring(0, sRedirectPage.ToLower().IndexOf(".aspx", StringComparison.Ordinal) + 5) + "?" + queryString;
                MsgBox.Prompt(this.Page, "Data has been saved.", PromptTypes.Success, sRedirectPage, PromptActions.Redirect);
            }
            else MsgBox.Prompt(this.Page, "Data has been saved.", PromptTypes.Success);
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < gvSetting.Rows.Count; i++)
            {
                // Only unticked rows are skipped, so a row without a checkbox is still processed.
                var chk = gvSetting.Rows[i].Cells[ColChkId].FindControl("chkID") as CheckBox;
                if (chk != null && !chk.Checked) continue;

                var lblId = (Label)gvSetting.Rows[i].Cells[ColId].FindControl("lblId");
                if (lblId != null)
                {
                    string id = lblId.Text.Trim();
                    // Rows with no stored id have nothing to delete.
                    if (id != "")
                    {

                        string language = this.ddlLanguage.SelectedValue;


                        if (ConfigUtil.Key("LanguageXml") == "1")
                        {
                            // XML mode deletes the entry only from the selected language's file
                            // for this page.
                            Lang.Delete(language, hidPage.Value, id);
                        }
                        else
                        {
                            int i2 = PageHandler.Delete(id.ToInt());
                            // A negative result stops at that row, shows the handler's message and
                            // skips the rebind. Rows deleted earlier in the loop stay deleted.
                            if (i2 < 0)
                            {
                                MsgBox.Prompt(this.Page, "Failed to delete record." + PageHandler.ErrMsg);
                                return;
                            }
                        }



                    }
                }
            }

            // Rebinding reloads the grid from storage, so the removed rows disappear.
            BindData(hidPage.Value);
        }

        protected void ddlControlType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Passing the current value keeps the chosen type selected after FillDdlControlType
            // rebuilds the list.
            BindData(hidPage.Value, ddlControlType.SelectedValue);
        }

        protected void ddlControlLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebinding with the new language makes gvSetting_RowDataBound reload each row's
            // translated text and keeps the type filter.
            BindData(hidPage.Value, ddlControlType.SelectedValue);
        }
    }
}
