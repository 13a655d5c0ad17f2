/*
 * Lets a user keep, for one module, which pages use which employee-search mode. Each setting is
 * stored as a parameter record with code "emp_search_setup". On first load the module is read from
 * the request into hidModule, the page and mode lists are filled, and the grid is bound. Every
 * later bind runs GetData, then DataBind, then BindGridViewControl, which turns stored codes into
 * display text and prepares each row's drop-downs. hidModule is shared state: when it is empty,
 * loading, list filling and binding all stop early. Page names come from a GetPages method invoked
 * by reflection on the module's web assembly, mode names from a fixed list, and saves are checked
 * against freshly fetched rows so a page is not set up twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Web.Misc.MsgBoxs;
using System.Reflection;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Notify;


namespace Lorrerex.Solution.Web.Base.Setup
{
    public class BaseEmpSearchSetup : BasePage
    {
        protected HtmlGenericControl dvMain;
        /// <summary>
        /// Holds the module key taken from the request; FillDdlPage, FillDdlMode, BindData, GetData
        /// and the insert check all treat an empty value as "no module".
        /// </summary>
        protected HiddenField hidModule;
        protected DropDownList ddlMainPages;
        protected DropDownList ddlMainModes;
        protected GridView clGridView;

        /// <summary>
        /// Suffix chosen by module: "Claim" gives ".Resource", and any other value, including
        /// empty, gives ".Core.Resource".
        /// </summary>
        private string ModuleResource
        {
            get
            {
                if (SignInToken.Module == "Claim") return ".Resource";
                else return ".Core.Resource";
            }
        }
        /// <summary>
        /// Starts from the module entity's FullName and appends ".Core" only for "Claim"; with no
        /// module in the sign-in token it is an empty string. InvokePropertyValue uses it both as
        /// the assembly name and as the prefix of the type name.
        /// </summary>
        internal string AssemblyName
        {
            get
            {
                if (!string.IsNullOrEmpty(SignInToken.Module))
                {
                    ModuleEntity module = new ModuleEntity() { Value = this.SignInToken.Module };
                    string result = module.FullName;
                    if (SignInToken.Module == "Claim") result += ".Core";
                    return result;
                }
                else return "";
            }
        }
        /// <summary>
        /// Web assembly name for the signed-in module, empty when the token has no module;
        /// InvokeMethod uses it as both assembly name and type-name prefix.
        /// </summary>
        internal string WebName
        {
            get
            {
                if (!string.IsNullOrEmpty(SignInToken.Module))
                {
                    ModuleEntity module = new ModuleEntity() { Value = this.SignInToken.Module };
                    string result = module.WebName;
                    return result;
                }
                else return "";
            }
        }

        /// <summary>
        /// Setup runs only on the first request, and InitControls must come first because every
        /// fill and bind method checks hidModule. Postbacks rely on the grid events to rebind.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                this.InitControls();
                this.FillDdlPage(ddlMainPages);
                this.FillDdlMode(ddlMainModes);
                this.BindData();
            }
        }
        /// <summary>
        /// BindGridViewControl has to follow DataBind because it works on the rows that DataBind
        /// creates; without a module nothing is bound.
        /// </summary>
        private void BindData()
        {
            if (string.IsNullOrEmpty(hidModule.Value))
            {
                return;
            }

            DataTable dtSource = this.GetData();
            clGridView.DataSource = dtSource;
            clGridView.DataBind();
            this.BindGridViewControl();
        }
        private void BindGridViewControl()
        {
            if (clGridView.Rows.Count > 0)
            {
                foreach (GridViewRow row in clGridView.Rows)
                {
                    HiddenField hidId = (HiddenField)row.FindControl("hidId");
                    ImageButton ibtnDelete = (ImageButton)row.FindControl("ibtnDelete");
                    // Rows without a stored id, such as the blank row from the Add command, get no
                    // delete button, since RowDeleting needs an id.
                    if (string.IsNullOrEmpty(hidId.Value.Trim())) ibtnDelete.Visible = false;
                    
                    // Which of these controls exist depends on the row's template, so each block
                    // below runs only when the controls it needs were found.
                    Control c = row.FindControl("lblPage");
                    Control hidPage = row.FindControl("hidPage");
                    Control ddlPage = row.FindControl("ddlPage");
                    Control lblMode = row.FindControl("lblMode");
                    Control ddlMode = row.FindControl("ddlMode");
                    Control hidMode = row.FindControl("hidMode");
                    Control lblOnTextBox = row.FindControl("lblOnTextBox");
                    Control chkOnTextBox = row.FindControl("chkOnTextBox");
                    Control hidOnTextBox = row.FindControl("hidOnTextBox");
                    if(chkOnTextBox != null && hidOnTextBox != null && hidMode != null)
                    {
                        // Mode "4" ("Dialog Multiple" in FillDdlMode) is the only mode with a
                        // show-textbox option; the checkbox is made visible and checked when the
                        // stored flag is "1".
                        if (((HiddenField)hidMode).Value.Trim().Equals("4"))
                        {
                            //Display show text box control
                            ((CheckBox)chkOnTextBox).Attributes.Add("style", "display:");
                            ((CheckBox)chkOnTextBox).Checked = ((HiddenField)hidOnTextBox).Value.Trim().Equals("1");
                        }
                    }
                    

                    if(lblOnTextBox != null && hidMode != null)
                    {
                        if (((HiddenField)hidMode).Value.Trim().Equals("4"))
                        {
                            // The stored flag is replaced by readable text: "1" becomes "[ Show
                            // Textbox (Yes) ]", and any other value, empty included, becomes
                            // "(No)".
                            if (((Label)lblOnTextBox).Text.Trim().Equals("1"))
                                ((Label)lblOnTextBox).Text = "   [ Show Textbox (Yes) ]";
                            else
                                ((Label)lblOnTextBox).Text = "   [ Show Textbox (No) ]";
                        }
                    }
                    //Page label
                    if (c != null)
                    {
                        // The label holds the stored page key; it is swapped for that page's
                        // display name from ddlMainPages, or left as the raw key if the page is no
                        // longer listed.
                        ListItem item = this.ddlMainPages.Items.FindByValue(((Label)c).Text.Trim());
                        if (item != null)
                            ((Label)c).Text = item.Text.Trim();
                    }
                    //hidPage - ddlPage
                    if(hidPage != null && ddlPage != null)
                    {
                        HiddenField h = (HiddenField)hidPage;
                        DropDownList ddl = (DropDownList)ddlPage;
                        this.FillDdlPage(ddl);
                        // FindByValue returns null for an unknown value, IndexOf then gives -1,
                        // and that clears the selection rather than picking a wrong page.
                        ddl.SelectedIndex = ddl.Items.IndexOf(ddl.Items.FindByValue(h.Value.Trim()));
                    }
                    //Label mode
                    if (lblMode != null)
                    {
                        // Same lookup as for pages, e.g. a stored "2" is shown as "Single".
                        ListItem item = this.ddlMainModes.Items.FindByValue(((Label)lblMode).Text.Trim());
                        if (item != null)
                            ((Label)lblMode).Text = item.Text.Trim();
                    }
                    //hidMode - ddlMode
                    if (ddlMode != null && hidMode != null && chkOnTextBox != null)
                    {
                        HiddenField h = (HiddenField)hidMode;
                        DropDownList ddl = (DropDownList)ddlMode;
                        this.FillDdlMode(ddl);
                        // Each change of mode calls the client-side ShowHideModeTxt with the
                        // ClientID of the same row's checkbox.
                        ddl.Attributes.Add("onchange", "ShowHideModeTxt(this, '" + chkOnTextBox.ClientID + "');");
                        ddl.SelectedIndex = ddl.Items.IndexOf(ddl.Items.FindByValue(h.Value.Trim()));
                    }
                }
            }
        }
        /// <summary>
        /// Returns null without a module, a case the Add command checks for before appending a row.
        /// </summary>
        private DataTable GetData()
        {
            if (string.IsNullOrEmpty(hidModule.Value.Trim())) return null;
            ParamParam param = new ParamParam();
            param.Query.Module = hidModule.Value.Trim();
            param.Query.Code = "emp_search_setup";
            ParamHandler handler = new ParamHandler(Credential);
            DataTable dtSource = handler.Get(param);
            return dtSource;
        }
        private void InitControls()
        {
            // Keeping the module in a hidden field preserves it across postbacks; with no module
            // the main panel is hidden and nothing else is set up.
            hidModule.Value = this.RequestKeys["module"].Trim();

            if (string.IsNullOrEmpty(hidModule.Value))
            {
                dvMain.Visible = false;
                return;
            }
        }
        /// <summary>
        /// The type to create is AssemblyName followed by callFullName, e.g. full name "A.B" with
        /// ".Resource" gives "A.B.Resource"; obj is passed to CreateInstance, and the named
        /// property of the result is returned.
        /// </summary>
        private object InvokePropertyValue(string callFullName, string propertyName, object[] obj)
        {
            object values = ReflectionUtilSingleton.Instance.CreateInstance(this.AssemblyName, this.AssemblyName + callFullName, obj);
            return ReflectionUtilSingleton.Instance.GetPropertyValue(values, propertyName);
        }
        /// <summary>
        /// Calls methodName on the type WebName + callFullName in the WebName assembly, passing
        /// objParam; FillDdlPage uses it with ".Core.SolutionProcess" and "GetPages".
        /// </summary>
        private object InvokeMethod(object[] objParam, string callFullName, string methodName)
        {
            return ReflectionUtilSingleton.Instance.InvokeMethod(this.WebName, this.WebName + callFullName, methodName, objParam);
        }
        /// <summary>
        /// The blank first item lets RowUpdating tell that no mode was chosen; values "1" to "4"
        /// are what records store in Value1.
        /// </summary>
        private void FillDdlMode(DropDownList ddlMode)
        {
            if (string.IsNullOrEmpty(hidModule.Value))
            {
                return;
            }
            if (ddlMode == null) return;
            // Clearing first lets the same list be refilled on every bind without duplicate items.
            ddlMode.Items.Clear();
            ddlMode.Items.Add(new ListItem("", ""));
            ddlMode.Items.Add(new ListItem("Multiple", "1"));
            ddlMode.Items.Add(new ListItem("Single", "2"));
            ddlMode.Items.Add(new ListItem("Dialog Single", "3"));
            ddlMode.Items.Add(new ListItem("Dialog Multiple", "4"));
        }
        /// <summary>
        /// Each returned dictionary entry becomes an item, with the value as text and the key as
        /// value; that key is what a record stores as CATEGORY.
        /// </summary>
        private void FillDdlPage(DropDownList ddlPage)
        {
            if (string.IsNullOrEmpty(hidModule.Value))
            {
                return;
            }
            if (ddlPage == null) return;
            ddlPage.Items.Clear();
            ddlPage.Items.Add(new ListItem("", ""));
            object result = this.InvokeMethod(new object[] { Credential }, ".Core.SolutionProcess", "GetPages");
            if (result != null)
            {
                // If the result is not a Dictionary<string, string> or an entry cannot be read,
                // the exception is caught and the list keeps what was already added, at least the
                // blank item.
                try
                {
                    foreach (KeyValuePair<string, string> kvp in (Dictionary<string, string>)result)
                    {
                        ddlPage.Items.Add(new ListItem(kvp.Value.Trim(), kvp.Key.Trim()));
                    }
                }
                catch (Exception) {
                    
                }
            }
        }
        /// <summary>
        /// Leaves edit mode before rebinding; used after a successful delete.
        /// </summary>
        private void ReBindData()
        {
            clGridView.EditIndex = -1;
            this.BindData();
        }

        protected void clGridView_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            clGridView.EditIndex = -1;
            this.BindData();
        }

        protected void clGridView_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
            }
        }
        /// <summary>
        /// Add appends an empty row to freshly fetched data and makes it the edit row, e.g. with 3
        /// stored rows the new row gets EditIndex 3. The row exists only in this bind; RowUpdating
        /// saves it as an insert because its hidId is empty.
        /// </summary>
        protected void clGridView_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            string cmd = e.CommandName;
            switch (cmd)
            {
                case "Add":
                    DataTable dt;
                    dt = this.GetData();
                    // With no module GetData returns null, and the grid is bound to nothing.
                    if (dt != null)
                    {
                        DataRow dr = dt.NewRow();
                        dt.Rows.Add(dr);
                        clGridView.EditIndex = dt.Rows.Count - 1;
                    }
                    clGridView.DataSource = dt;
                    clGridView.DataBind();
                    this.BindGridViewControl();
                    return;
            }
        }
        protected void clGridView_RowEditing(object sender, GridViewEditEventArgs e)
        {
            clGridView.EditIndex = e.NewEditIndex;
            this.BindData();
        }
        /// <summary>
        /// A negative return from Delete counts as failure: the handler's ErrMsg is shown and the
        /// grid is not rebound. Rows without an id do nothing.
        /// </summary>
        protected void clGridView_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            HiddenField hf = clGridView.Rows[e.RowIndex].FindControl("hidId") as HiddenField;
            if (hf != null)
            {
                string sId = hf.Value.Trim();
                if (!string.IsNullOrEmpty(sId))
                {
                    ParamHandler handler = new ParamHandler(Credential);
                    int iReturn = handler.Delete(new ParamEntity() { Id = int.Parse(sId) });
                    if (iReturn < 0)
                    {
                        MsgBox.Prompt(this.Page, "Failed to delete data." + handler.ErrMsg);
                        return;
                    }
                    this.ReBindData();
                    
                }
            }
        }
        /// <summary>
        /// An empty hidId means insert, otherwise update by id. Page and mode are both required,
        /// and the page must not already be used by another record of the module.
        /// </summary>
        protected void clGridView_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            HiddenField hf1 = (HiddenField)clGridView.Rows[e.RowIndex].FindControl("hidId");
            DropDownList ddlMode = (DropDownList)clGridView.Rows[e.RowIndex].FindControl("ddlMode");
            DropDownList ddlPage = (DropDownList)clGridView.Rows[e.RowIndex].FindControl("ddlPage");
            CheckBox ctlChk = (CheckBox)clGridView.Rows[e.RowIndex].FindControl("chkOnTextBox");

            string sId = string.Empty;
            if (hf1 != null && hf1.Value.Trim().Length > 0) sId = hf1.Value.Trim();
            
            bool isNew = true;
            if (!string.IsNullOrEmpty(sId)) isNew = false;

            if (string.IsNullOrEmpty(ddlPage.SelectedValue.Trim()))
            {
                MsgBox.Prompt(this, "Please select page.");
                return;
            }
            else if (string.IsNullOrEmpty(ddlMode.SelectedValue.Trim()))
            {
                MsgBox.Prompt(this, "Please select mode.");
                return;
            }

            //validate
            if (isNew)
            {
                // Only inserts need the module, because they set Module and Code on the new
                // record; updates go by id alone.
                if (string.IsNullOrEmpty(hidModule.Value.Trim()))
                {
                    MsgBox.Prompt(this, "Module is missing.");
                    return;
                }
            }
            // The duplicate checks run against a fresh fetch rather than the grid, so they see the
            // records as stored.
            DataTable dt = this.GetData();

            ParamEntity param = new ParamEntity();
            ParamHandler handler = new ParamHandler(Credential);
            param.Category = ddlPage.SelectedValue.Trim();
            param.Value1 = ddlMode.SelectedValue.Trim();
            // The show-textbox flag is kept only for mode "4": "1" when checked, otherwise empty,
            // and every other mode stores an empty Value2.
            if (param.Value1.Equals("4"))
                param.Value2 = ctlChk.Checked ? "1" : "";
            else
                param.Value2 = "";
            int iReturn = 0;
            if (!string.IsNullOrEmpty(sId))
            {
                //update
                DataRow[] dr2 = dt.Select("ID <> " + sId + " AND CATEGORY = '" + param.Category.Replace("'", "''") + "'");
                if (dr2.Any())
                {
                    MsgBox.Prompt(this, "Select page is already setup.");
                    return;
                }
                param.Id = int.Parse(sId);
                iReturn = handler.Update(param);
            }
            else
            {
                //insert
                DataRow[] dr2 = dt.Select("CATEGORY = '" + param.Category.Replace("'", "''") + "'");
                if (dr2.Any())
                {
                    MsgBox.Prompt(this, "Select page is already setup.");
                    return;
                }
                param.Module = hidModule.Value.Trim();
                param.Code = "emp_search_setup";
                iReturn = handler.Insert(param);
            }
            // On failure the row stays in edit mode so the entry can be corrected.
            if (iReturn < 0)
            {
                MsgBox.Prompt(this.Page, "Failed to save data." + handler.ErrMsg);
                return;
            }
            clGridView.EditIndex = -1;
            this.BindData();
        }
    }
}
