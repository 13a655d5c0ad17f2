/*
 * Edits the "map_field" parameter rows of the module named in the request, filtered by a page or
 * report picked in ddlPage, in an editable grid. On the first request the module key is copied
 * into hidModule, ddlPage is filled, and the grid is loaded through ParamHandler. While the grid
 * binds, each row fills its own role and employee-code dropdowns. Update inserts or updates a
 * ParamEntity and delete removes one by id. After each successful change the session token is
 * rebuilt and the grid is rebound. hidModule carries the module across postbacks; when it is
 * empty, loading is skipped and the main panel is hidden.
 */
using System;
using System.Data;
using System.Reflection;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Web.Misc.Utils;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Web.Misc.MsgBoxs;
using Resource = Lorrerex.Solution.Shared.Resource;

namespace Lorrerex.Solution.Web.Base.Setup
{
    /// <summary>
    /// Rows are loaded from, and written back to, ParamHandler using the module, code, category and
    /// genre chosen on this page.
    /// </summary>
    public class BaseMappingGroupSetup : BasePage
    {
        protected HtmlGenericControl dvMain;
        protected Label lblPage;
        protected DropDownList ddlPage;
        protected HiddenField hidModule;
        protected GridView gv;

        #region [Props]
        /// <summary>
        /// Suffix added to AssemblyName to name the resource class that InvokePropertyValue
        /// creates. "Claim" takes ".Resource" because its AssemblyName already ends in ".Core", so
        /// for an assembly X both cases reach X.Core.Resource.
        /// </summary>
        private string ModuleResource
        {
            get
            {
                if (SignInToken.Module == "Claim")
                    return ".Resource";
                else
                    return ".Core.Resource";
            }
        }
        /// <summary>
        /// Every row this page reads carries this code, and every row it inserts is stamped with
        /// it.
        /// </summary>
        private const string MappingGroupCode = "map_field";
        /// <summary>
        /// Built from the module in the sign-in token, not from hidModule, and used both as the
        /// assembly to load and as the type-name prefix. It is empty when the token has no module.
        /// </summary>
        internal string AssemblyName
        {
            get
            {
                if (!string.IsNullOrEmpty(SignInToken.Module))
                {
                    ModuleEntity module = new ModuleEntity() { Value = SignInToken.Module };
                    string _assemblyName = module.FullName;
                    if (SignInToken.Module == "Claim")
                        _assemblyName = _assemblyName + ".Core";
                    return _assemblyName;
                }
                else
                    return "";
            }
        }
        /// <summary>
        /// Assembly name and type prefix that InvokeMethod uses to reach the module's web-side
        /// classes.
        /// </summary>
        internal string WebName
        {
            get
            {
                if (!string.IsNullOrEmpty(SignInToken.Module))
                {
                    ModuleEntity module = new ModuleEntity() { Value = SignInToken.Module };
                    string _name = module.WebBaseName;
                    return _name;
                }
                else
                    return "";
            }
        }
        /// <summary>
        /// True when the "category" request key is "report", ignoring case and surrounding spaces.
        /// It switches the ddlPage source, the query filters and the fields stamped on inserts.
        /// </summary>
        public bool IsReportSetup { get { return RequestKeys["category"].Trim().ToLower().Equals("report"); } }
        #endregion
        #region [Page Events]
        /// <summary>
        /// The order matters: InitControls sets hidModule, which the next two calls check, and
        /// FillDdlPage sets the ddlPage selection that GetData reads. Postbacks rely on view state
        /// and on the event handlers to rebind.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                InitControls();
                FillDdlPage();
                BindData();
            }
        }
        #endregion
        #region [Methods]
        /// <summary>
        /// Without a module nothing is bound, so the grid stays empty.
        /// </summary>
        private void BindData()
        {
            if (string.IsNullOrEmpty(hidModule.Value))
                return;
            DataTable dt = GetData();
            gv.DataSource = dt;
            gv.DataBind();
        }
        /// <summary>
        /// In report mode the category is fixed to "report" and the chosen report goes into Genre.
        /// Otherwise the chosen page becomes the category.
        /// </summary>
        private DataTable GetData()
        {
            ParamParam param = new ParamParam();
            param.Query.Module = hidModule.Value.Trim();
            param.Query.Code = MappingGroupCode;
            if (IsReportSetup)
            {
                param.Query.Category = "report";
                param.Query.Genre = ddlPage.SelectedValue.Trim();
            }
            else param.Query.Category = ddlPage.SelectedValue.Trim();
            // An empty selection overrides the category in either mode. For example, the blank
            // first item in page mode queries Category "_Blank", so no page-specific rows are
            // returned.
            if (string.IsNullOrEmpty(ddlPage.SelectedValue.Trim())) param.Query.Category = "_Blank";
            param.OrderBy = ParamParam.OrderBys.SortNo;
            ParamHandler handler = new ParamHandler(Credential);
            DataTable dt = handler.Get(param);

            return dt;
        }
        /// <summary>
        /// The panel is hidden here, and the other loaders also return early on an empty hidModule.
        /// </summary>
        private void InitControls()
        {
            hidModule.Value = RequestKeys["module"].Trim();
            #region [Hide Panel When No Module Key]
            if (string.IsNullOrEmpty(hidModule.Value))
                dvMain.Visible = false;
            #endregion
        }
        /// <summary>
        /// Creates AssemblyName + callFullName from AssemblyName, passing obj as constructor
        /// arguments, and reads the named property from that instance.
        /// </summary>
        private object InvokePropertyValue(string callFullName, string propertyName, object[] obj)
        {
            object classInstance = ReflectionUtilSingleton.Instance.CreateInstance(AssemblyName, AssemblyName + callFullName, obj);
            object propertyValue = ReflectionUtilSingleton.Instance.GetPropertyValue(classInstance, propertyName);
            return propertyValue;
        }
        /// <summary>
        /// Calls methodName on the type WebName + callFullName in the WebName assembly, passing
        /// objParam.
        /// </summary>
        private object InvokeMethod(object[] objParam, string callFullName, string methodName)
        {
            object ret = ReflectionUtilSingleton.Instance.InvokeMethod(WebName, WebName + callFullName, methodName, objParam);
            return ret;
        }
        /// <summary>
        /// Report mode lists the distinct VALUE of the module's active reports, except
        /// "AdvanceReport". It adds no blank item, so the first report is preselected, and it
        /// returns with an empty list when there are no rows.
        /// </summary>
        private void FillDdlPage()
        {
            if (string.IsNullOrEmpty(hidModule.Value))
                return;
            ddlPage.Items.Clear();
            if (IsReportSetup)
            {
                lblPage.Text = "Report:";
                ReportHandler rh = new ReportHandler(Credential);
                ReportParam param = new ReportParam();
                param.Query.Module = hidModule.Value.Trim();
                param.Query.Active = "1";
                DataTable dt = rh.Get(param);
                if (dt == null) return;
                if (!(dt.Rows.Count > 0)) return;//no data
                DataTable dtdistr = dt.DistinctColumns(new List<string>() { "VALUE" });
                foreach (DataRow dr in dtdistr.Rows)
                {
                    string ck = dr["VALUE"].ToTrim();
                    if (!ck.Equals("AdvanceReport"))
                        ddlPage.Items.Add(new ListItem(ck, ck));
                }
            }
            else
            {
                // Page mode starts with a blank item and adds the dictionary returned by GetPages,
                // showing each value as text with the key as the item value. A result of any other
                // type ends in the empty catch, leaving only the items added so far.
                lblPage.Text = "Page:";
                ddlPage.Items.Add(new ListItem("", ""));
                object ret = InvokeMethod(new object[] { this.Credential }, ".Core.SolutionProcess", "GetPages");
                if (ret != null)
                {
                    try
                    {
                        Dictionary<string, string> dicPages = (Dictionary<string, string>)ret;
                        foreach (KeyValuePair<string, string> pair in dicPages)
                        {
                            ddlPage.Items.Add(new ListItem(pair.Value.Trim(), pair.Key.Trim()));
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
        /// <summary>
        /// Adds a blank item, then the module's "Roles" dictionary, read through reflection with no
        /// constructor arguments. Each dictionary value becomes the item text and each key the item
        /// value.
        /// </summary>
        protected void FillDdlRole(DropDownList ddl)
        {
            ddl.Items.Clear();
            ddl.Items.Add(new ListItem("", ""));
            object ret = InvokePropertyValue(ModuleResource, "Roles", null);
            if (ret != null)
            {
                try
                {
                    Dictionary<string, string> dicRoles = (Dictionary<string, string>)ret;
                    foreach (KeyValuePair<string, string> pair in dicRoles)
                    {
                        ddl.Items.Add(new ListItem(pair.Value.Trim(), pair.Key.Trim()));
                    }
                }
                catch (Exception)
                {
                }
            }

        }
        /// <summary>
        /// Item text is the dictionary value and item value is the key. On save, the text is stored
        /// as Value1 and the key as Value2.
        /// </summary>
        protected void BindEmpCode(ref DropDownList ddl)
        {
            ddl.Items.Clear();
            ddl.Items.Add(new ListItem("", ""));
            Dictionary<string, string> dic = Resource.EmpCodes;
            foreach (KeyValuePair<string, string> pair in dic)
            {
                ddl.Items.Add(new ListItem(pair.Value.Trim(), pair.Key.Trim()));
            }

        }
        /// <summary>
        /// Leaves edit mode before rebinding so that no row stays open after the list changes.
        /// </summary>
        private void ReBindData()
        {
            gv.EditIndex = -1;
            BindData();
        }
        /// <summary>
        /// Called after every successful insert, update or delete. "System" rebuilds the
        /// SignInToken; other modules build their module token. Either token is stored in session
        /// under its Name.
        /// </summary>
        private void ReloadToken()
        {
            ModuleHandler mh = new ModuleHandler(this.Credential,false);
            if (SignInToken.Module == "System")
            {
                SignInToken signInToken = mh.ReInitializeSigninToken(this.Credential, SignInToken);
                WebReflectionUtilSingleton.Instance.SetSessionInstance(signInToken.Name, signInToken);
            }
            else
            {
                object baseToken = mh.InitializeToken(this.Credential);
                WebReflectionUtilSingleton.Instance.SetSessionInstance(((BaseToken)baseToken).Name, baseToken);
            }
        }
        #endregion
        #region [Gridview]
        /// <summary>
        /// Only data rows are handled. Template controls other than hidId and ibtnDelete are
        /// null-checked, because edit and view templates contain different controls.
        /// </summary>
        protected virtual void GridViewRowBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                HiddenField hidId = (HiddenField)e.Row.FindControl("hidId");
                HiddenField hidValue1 = (HiddenField)e.Row.FindControl("hidValue1");
                DropDownList ddlValue1 = (DropDownList)e.Row.FindControl("ddlValue1");
                Label lblValue2 = (Label)e.Row.FindControl("lblValue2");
                TextBox txtValue3 = (TextBox)e.Row.FindControl("txtValue3");
                TextBox txtSortNo = (TextBox)e.Row.FindControl("txtSortNo");
                WebControl ibtnDelete = (WebControl)e.Row.FindControl("ibtnDelete");
                HiddenField hidRole = (HiddenField)e.Row.FindControl("hidRole");
                DropDownList ddlGvRole = (DropDownList)e.Row.FindControl("ddlGvRole");
                Label lblRole = (Label)e.Row.FindControl("lblRole");

                // A row without an id, such as the one added by the "Add" command, has nothing to
                // delete.
                if (string.IsNullOrEmpty(hidId.Value.Trim()))
                {
                    ibtnDelete.Visible = false;
                }
                if (ddlGvRole != null)
                    FillDdlRole(ddlGvRole);
                // In view mode the label holds the role key, and it is replaced by that key's
                // display text when the key is known.
                if (lblRole != null && ddlGvRole != null)
                {
                    ListItem li = ddlGvRole.Items.FindByValue(lblRole.Text.Trim());
                    if (li != null)
                    {
                        lblRole.Text = li.Text.Trim();
                    }
                }
                // A stored role that is missing from the list is added with the same text and
                // value, so the current value can still be selected and saved unchanged.
                if (ddlGvRole != null && hidRole != null)
                {
                    ListItem li = ddlGvRole.Items.FindByValue(hidRole.Value.Trim());
                    if (li == null)
                    {
                        ddlGvRole.Items.Add(new ListItem(hidRole.Value.Trim()));
                    }
                    ddlGvRole.SelectedIndex = ddlGvRole.Items.IndexOf(ddlGvRole.Items.FindByValue(hidRole.Value.Trim()));

                }
                // Value1 stores the display text, so matching here uses FindByText, not
                // FindByValue. An unknown stored text is added as both text and value.
                if (ddlValue1 != null)
                {
                    BindEmpCode(ref ddlValue1);
                    if (hidValue1 != null)
                    {
                        string val = hidValue1.Value.Trim();
                        ListItem li = ddlValue1.Items.FindByText(val);
                        if (li == null)
                        {
                            ddlValue1.Items.Add(new ListItem(val, val));
                        }
                        ddlValue1.SelectedIndex = ddlValue1.Items.IndexOf(ddlValue1.Items.FindByText(val));
                    }
                    // When empty, the label shows the key of the selected item, and the
                    // client-side ShowKey handler updates it when the selection changes.
                    if (lblValue2 != null)
                    {
                        if (string.IsNullOrEmpty(lblValue2.Text.Trim()))
                        {
                            lblValue2.Text = ddlValue1.SelectedItem != null ? ddlValue1.SelectedItem.Value.Trim() : "";
                        }
                        ddlValue1.Attributes.Add("onchange", "ShowKey(this, '" + lblValue2.ClientID + "');");
                    }
                }
                if (txtValue3 != null)
                    txtValue3.Text = txtValue3.Text.Trim();
                if (txtSortNo != null)
                    txtSortNo.Text = txtSortNo.Text.Trim();
            }
        }
        #endregion
        #region [Event]
        /// <summary>
        /// Rebinds with the new filter and closes any open edit row.
        /// </summary>
        protected void ddlPage_SelectedIndexChanged(object sender, EventArgs e)
        {
            ReBindData();
        }
        protected void gv_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gv.EditIndex = -1;
            BindData();
        }
        protected void gv_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            GridViewRowBound(sender, e);
        }
        protected void gv_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            string commandName = e.CommandName;
            switch (commandName)
            {
                // Appends a blank row to the current data and opens it for editing at the last
                // index. Because the row has no id, delete is hidden and saving inserts it. If
                // GetData returns null, null is bound and the edit index is not changed.
                case "Add":
                    DataTable dt = GetData();
                    if (dt != null)
                    {
                        DataRow dr = dt.NewRow();
                        dt.Rows.Add(dr);
                        gv.EditIndex = dt.Rows.Count - 1;
                    }
                    gv.DataSource = dt;
                    gv.DataBind();
                    break;
                default:
                    break;
            }
        }
        protected void gv_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gv.EditIndex = e.NewEditIndex;
            BindData();
        }
        /// <summary>
        /// An empty id, as on an unsaved added row, does nothing. A negative result shows the
        /// handler's ErrMsg and skips the token reload and rebind.
        /// </summary>
        protected void gv_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            HiddenField hidId = gv.Rows[e.RowIndex].FindControl("hidId") as HiddenField;

            if (hidId != null)
            {
                string sVal = hidId.Value.Trim();
                if (!string.IsNullOrEmpty(sVal))
                {
                    ParamHandler ah = new ParamHandler(Credential);
                    int ret = ah.Delete<ParamEntity>(new ParamEntity()
                    {
                        Id = int.Parse(sVal)
                    });
                    if (ret < 0)
                    {
                        MsgBox.Prompt(this.Page, "Failed to delete data." + ah.ErrMsg);
                        return;
                    }
                    ReloadToken();
                    ReBindData();
                }
            }
        }
        /// <summary>
        /// An empty hidId means insert, otherwise update by that id. A field must be selected in
        /// either case, and inserts also need a module.
        /// </summary>
        protected void gv_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            HiddenField hidId = (HiddenField)gv.Rows[e.RowIndex].FindControl("hidId");
            DropDownList ddlValue1 = (DropDownList)gv.Rows[e.RowIndex].FindControl("ddlValue1");
            HiddenField hidValue1 = (HiddenField)gv.Rows[e.RowIndex].FindControl("hidValue1");
            TextBox txtValue3 = (TextBox)gv.Rows[e.RowIndex].FindControl("txtValue3");
            TextBox txtSortNo = (TextBox)gv.Rows[e.RowIndex].FindControl("txtSortNo");
            DropDownList ddlGvRole = (DropDownList)gv.Rows[e.RowIndex].FindControl("ddlGvRole");

            string sId = string.Empty;
            if (hidId != null && hidId.Value.Trim().Length > 0) sId = hidId.Value.Trim();
            bool isInsert = true;
            if (!string.IsNullOrEmpty(sId)) isInsert = false;

            if (string.IsNullOrEmpty(ddlValue1.SelectedValue.Trim()))
            {
                MsgBox.Prompt(this, "Please select field.");
                return;
            }
            if (isInsert)
            {
                if (string.IsNullOrEmpty(hidModule.Value.Trim()))
                {
                    MsgBox.Prompt(this, "Module is missing.");
                    return;
                }
            }
            ParamEntity ae = new ParamEntity();
            ParamHandler ah = new ParamHandler(Credential);
            // The item text goes to Value1 and its key to Value2, matching how GridViewRowBound
            // looks items up by text.
            ae.Value1 = ddlValue1.SelectedItem.Text.Trim();
            ae.Value2 = ddlValue1.SelectedItem.Value.Trim();
            ae.Value3 = txtValue3.Text.Trim();
            ae.Role = ddlGvRole.SelectedValue.Trim();
            // Sort text that cannot be parsed is dropped, so SortNo keeps the entity's default
            // value.
            try
            {
                ae.SortNo = int.Parse(txtSortNo.Text.Trim());
            }
            catch { }

            int ret = 0;
            if (!string.IsNullOrEmpty(sId))
            {
                ae.Id = int.Parse(sId);
                ret = ah.Update<ParamEntity>(ae);
            }
            else
            {
                // Only inserts are stamped with module, code and category or genre, set the same
                // way as in GetData. Updates change only the value, role and sort fields.
                ae.Module = hidModule.Value.Trim();
                ae.Code = MappingGroupCode;
                if (IsReportSetup)
                {
                    ae.Category = "report";
                    ae.Genre = ddlPage.SelectedValue.Trim();
                }
                else
                    ae.Category = ddlPage.SelectedValue.Trim();
                ret = ah.Insert<ParamEntity>(ae);
            }
            // A negative result means failure. The row stays in edit mode, so the user's input is
            // kept.
            if (ret < 0)
            {
                MsgBox.Prompt(this.Page, "Failed to save data." + ah.ErrMsg);
            }
            else
            {
                gv.EditIndex = -1;
                ReloadToken();
                BindData();
            }
        }
        #endregion

    }
}
