/*
 * Edits one language's vocabulary list for the shared set or for one module, read and written as a
 * whole through LanguageUtil. BindData loads the list into ViewState under VOL and binds the grid
 * straight to it, so grid row indexes equal list indexes. Updating or deleting changes that list,
 * saves all of it to the folder for the selected language and module, then reloads from the file.
 * The Add command appends a blank item held only in ViewState and opens it for editing; it reaches
 * the file only when that row is updated.
 */
#region 1.0 Import Library

using Lorrerex.Misc;
using static Lorrerex.Shared.Resource;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Web.Misc.MsgBoxs;

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;


using Lorrerex.Misc.Attributes;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Web.Misc.Utils;

#endregion

namespace Lorrerex.Solution.Web.Base.Setup
{
    [RoleAttribute("ADMIN")]
    public class BaseVocabularySetup : BasePage
    {
        #region 1.0 Controls

        protected System.Web.UI.WebControls.Label lblLanguage;
        protected System.Web.UI.WebControls.DropDownList ddlLanguage;

        protected System.Web.UI.WebControls.Label lblModule;
        protected System.Web.UI.WebControls.DropDownList ddlModule;

        protected System.Web.UI.WebControls.GridView gv;

        #endregion

        #region 2.0 Global


        /// <summary>
        /// The getter returns the list object held in ViewState, so RemoveAt and property changes
        /// on it are kept for the rest of the request. Null before the first bind, or after
        /// BindData cleared it.
        /// </summary>
        private List<VocabularyItem> CurrentVocbularyLists
        {
            get
            {
                if (this.ViewState["VOL"] == null)
                    return null;
                else
                    return (List<VocabularyItem>)this.ViewState["VOL"];
            }
            set
            {
                this.ViewState["VOL"] = value;
            }
        }
        #endregion

        #region 3.0 Event

        #region 3.1 Main Events

        protected void Page_Load(object sender, EventArgs e)
        {
            // Later requests rely on ViewState for the dropdown items.
            if (!this.Page.IsPostBack)
            {
                InitControls();

                BindData();
            }
        }

        #endregion

        #region 3.2 Custom Events

        protected void ddlModule_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clears the edit index so it cannot open a row of the newly selected list.
            gv.EditIndex = -1;
            BindData();
        }

        protected void ddlLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            gv.EditIndex = -1;
            BindData();
        }

        #endregion

        #region 3.2 Object Events

        protected void gv_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            int rowIndex = e.CommandArgument.ToTrim().ToInt();
            string cmd = e.CommandName;

            switch (cmd)
            {
                case "Add":

                    // Ignored while a row is being edited, so only one blank row is added at a
                    // time and an edit in progress is not lost.
                    if (gv.EditIndex > -1) return;

                    BindData(true);

                    break;
            }
        }

        protected void gv_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {

            }
        }

        protected void gv_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gv.EditIndex = e.NewEditIndex;

            BindData();
        }

        protected void gv_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            // Rebinding from the file also drops a blank row added by Add and never saved.
            gv.EditIndex = -1;
            BindData();
        }

        protected void gv_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            TextBox txtKey = (TextBox)gv.Rows[e.RowIndex].FindControl("txtKey");
            TextBox txtValue = (TextBox)gv.Rows[e.RowIndex].FindControl("txtValue");

            if (string.IsNullOrEmpty(txtKey.Text.Trim()))
            {
                MsgBox.Prompt(this, string.Format(Messages.Alert.RequireInput, "key"), PromptTypes.Information);
            }
            else if (string.IsNullOrEmpty(txtValue.Text.Trim()))
            {
                MsgBox.Prompt(this, string.Format(Messages.Alert.RequireInput, "value"), PromptTypes.Information);
            }
            else
            {
                // Writes into the ViewState list at the grid row's index, including a blank row
                // appended by Add.
                CurrentVocbularyLists[e.RowIndex].Key = txtKey.Text.Trim();
                CurrentVocbularyLists[e.RowIndex].Value = txtValue.Text.Trim();

                var util = new LanguageUtil(ddlModule.SelectedValue, ddlLanguage.SelectedValue);

                var lanItem = new LanguageItem()
                {
                    VocabularyItems = CurrentVocbularyLists
                };

                // "Shared" is the value of the "- ALL -" item added in FillDdlModule; it selects
                // the shared folder instead of a module folder.
                if (ddlModule.SelectedValue.Trim().Equals("Shared"))
                {
                    util.Save(lanItem, util.GetSharedFolderPath(ddlLanguage.SelectedValue.Trim()), util.FileName);
                }
                else
                {
                    util.Save(lanItem, util.GetModuleFolderPath(ddlLanguage.SelectedValue.Trim(), ddlModule.SelectedValue.Trim()), util.FileName);

                }
                gv.EditIndex = -1;
                BindData();
            }
        }

        protected void gv_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // Removes by grid index and saves the remaining list at once.
            CurrentVocbularyLists.RemoveAt(e.RowIndex);

            var util = new LanguageUtil(ddlModule.SelectedValue, ddlLanguage.SelectedValue);

            var lanItem = new LanguageItem()
            {
                VocabularyItems = CurrentVocbularyLists
            };

            if (ddlModule.SelectedValue.Trim().Equals("Shared"))
            {
                util.Save(lanItem, util.GetSharedFolderPath(ddlLanguage.SelectedValue.Trim()), util.FileName);
            }
            else
            {
                util.Save(lanItem, util.GetModuleFolderPath(ddlLanguage.SelectedValue.Trim(), ddlModule.SelectedValue.Trim()), util.FileName);

            }

            gv.EditIndex = -1;
            BindData();
        }

        #endregion

        #endregion

        #region 4.0 Method


        private void InitControls()
        {
            FillDdlModule();
            FillDdlLanguage();
        }

        #region 4.2.1
        private void FillDdlLanguage()
        {
            ddlLanguage.Items.Clear();

            // The config key holds a comma-separated list; "En" and any code not found in
            // Languages are skipped.
            if (!string.IsNullOrEmpty(ConfigUtil.Key("Language")))
            {
                ddlLanguage.Items.Clear();

                string[] languages = ConfigUtil.Key("Language").Split(',');

                foreach (string language in languages)
                {
                    if (language.Equals("En"))
                    {
                        continue; // Skip English Language
                    }

                    if (Languages.ContainsKey(language))
                    {
                        ddlLanguage.Items.Add(new ListItem(Languages[language], language));
                    }

                    if (ddlLanguage.Items.FindByValue(this.SignInToken.Language) != null)
                    {
                        ddlLanguage.SelectedValue = this.SignInToken.Language;
                    }
                }

                // Selects the signed-in user's language when it is listed; IndexOf gives -1 when
                // it is not.
                ddlLanguage.SelectedIndex = ddlLanguage.Items.IndexOf(ddlLanguage.Items.FindByValue(this.SignInToken.Language));
            }
        }

        private void FillDdlModule()
        {
            ddlModule.Items.Clear();

            // By default To See Shared lanugage
            ddlModule.Items.Add(new ListItem("- ALL -", "Shared"));

            // Only module rows whose VALUE1 is "T" are listed, with the code standing in for an
            // empty description.
            var handler = new ModuleHandler(this.Credential, false);

            DataTable dt = handler.GetModules(false, "", false);

            
            if (dt == null || dt.Rows.Count <= 0)
                return;
            

            foreach (DataRow dr in dt.Rows)
            {
                // Only Show Parent
                if (dr["VALUE1"].ToString().Trim().Equals("T"))
                {
                    string moduleDescription = dr["DESCRIPTION"].ToTrim();
                    string moduleValue = dr["CODE"].ToString().Trim();

                    if (string.IsNullOrEmpty(moduleDescription))
                    {
                        moduleDescription = moduleValue;
                    }
                    ddlModule.Items.Add(new ListItem(moduleDescription, moduleValue));
                }
            }

            // With Redirect Key
            if (RequestKeys.ContainsKey("module") && !string.IsNullOrEmpty(RequestKeys["module"].Trim()))
            {
                string mod = RequestKeys["module"].Trim();

                var li = ddlModule.Items.FindByValue(mod);

                // Add New If not exists
                if (li == null)
                {
                    ddlModule.Items.Add(new ListItem(mod, mod));
                }

                ddlModule.SelectedValue = mod;
            }
        }
        #endregion

        /// <summary>
        /// The module argument picks the shared or module folder; whatever Read returns, including
        /// null, is passed on.
        /// </summary>
        private LanguageItem GetData(string module, string language)
        {
            LanguageUtil uti = new LanguageUtil(ddlModule.SelectedValue, ddlLanguage.SelectedValue);

            LanguageItem item = null;

            if (module.Trim().Equals("Shared"))
            {
                item = uti.Read(uti.GetSharedFolderPath(language), uti.FileName);
            }
            else
            {
                item = uti.Read(uti.GetModuleFolderPath(language, module), uti.FileName);
            }

            return item;
        }

        private void BindData(bool isNew = false)
        {
            string selectedModule = ddlModule.SelectedValue.Trim();
            string selectedLanguage = ddlLanguage.SelectedValue.Trim();

            // Without a module or language, the grid and the ViewState list are both cleared.
            if (string.IsNullOrEmpty(selectedModule) || string.IsNullOrEmpty(selectedLanguage))
            {
                gv.DataSource = null;
                CurrentVocbularyLists = null;
                gv.DataBind();
            }
            else
            {
                var item = this.GetData(selectedModule, selectedLanguage);

                // A missing file becomes an empty list, so Add still works.
                if (item == null)
                {
                    item = new LanguageItem
                    {
                        VocabularyItems = new List<VocabularyItem>()
                    };
                }

                if (isNew)
                {
                    var nVol = new VocabularyItem();

                    item.VocabularyItems.Add(nVol);

                    // Puts the appended blank item, the last row, into edit mode.
                    gv.EditIndex = item.VocabularyItems.Count - 1;
                }

                CurrentVocbularyLists = item.VocabularyItems;

                gv.DataSource = CurrentVocbularyLists;
                gv.DataBind();

                if (gv != null)
                {
                    foreach (GridViewRow row in gv.Rows)
                    {
                        ImageButton ibtnDelete = (ImageButton)row.FindControl("ibtnDelete");

                        if (ibtnDelete != null)
                        {
                            // string.Format returns the text unchanged because it has no
                            // placeholder. The script appends "?", and returning false from
                            // confirm cancels the delete postback.
                            string warningAlert = string.Format("Proceed to delete record(s)?", "column");

                            ibtnDelete.OnClientClick = "return confirm('" + warningAlert + "?')";
                        }
                    }
                }
            }
        }


        #endregion
    }
}
