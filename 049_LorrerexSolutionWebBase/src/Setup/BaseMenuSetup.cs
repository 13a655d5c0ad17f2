/*
 * An admin page that links a menu profile to the items it may show, per role, for one module. The
 * main grid lists the saved profiles. Editing or adding a profile loads the module's menu
 * definition DataSet through MenuHandler and caches it in view state. That DataSet supplies the
 * role dropdown and a repeater with one inner grid per role. Each inner row is pre-checked when
 * the profile already has a saved entry for that role and tag. On save, the checkboxes and hidden
 * ids are compared to decide which entries to insert and which to delete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using Lorrerex.Solution.Web.Base;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Misc;
using Lorrerex.Shared.Items;

namespace Lorrerex.Solution.Web.Base.Setup
{
    [RoleAttribute("admin")]
    public class BaseMenuSetup : BasePage
    {
        protected HtmlGenericControl content;
        protected HtmlGenericControl divList;
        protected GridView gvMenu;
        protected HtmlGenericControl divButtons;
        protected Button btnAdd;
        protected Button btnDelete;
        protected HtmlGenericControl divEdit;
        protected TextBox txtProfile;
        protected DropDownList ddlRole;
        protected Repeater rptRoleMenu;
        protected HtmlInputHidden hidProfile;
        protected Button btnSave;
        protected Button btnCancel;

        /// <summary>
        /// Cell indexes into gvMenu rows: the selection checkbox and the profile label.
        /// </summary>
        const int ColId = 0;
        const int ColProfile = 2;

        /// <summary>
        /// Cell indexes into each inner gvRoleMenuItem row. They must match the column order in the
        /// page markup, or FindControl looks in the wrong cell.
        /// </summary>
        private const int ColCId = 0;
        private const int ColCDefaultItemName = 1;
        private const int ColCItemUrl = 2;
        private const int ColCTag = 3;
        private const int ColCItemName = 4;
        private const int ColCOrderNo = 5;

        private MenuHandler _menuHandler;

        /// <summary>
        /// Gets the module.
        /// </summary>
        public string Module
        {
            get
            {
                // A non-empty "module" query-string value takes priority; otherwise the module
                // comes from the sign-in token.
                return !string.IsNullOrEmpty(Request.QueryString["module"]) ? Request.QueryString["module"] : SignInToken.Module;
            }
        }

        /// <summary>
        /// Gets the menu handler.
        /// </summary>
        /// <value>
        /// The menu handler.
        /// </value>
        public MenuHandler MenuHandler
        {
            get
            {
                // Mobile sessions read menu definitions from ../Menu/m and others from ../Menu.
                // The handler is built on first access and reused for the rest of the request.
                string path = SignInToken.IsMobile ? Server.MapPath("../Menu/m") : Server.MapPath("../Menu");
                return _menuHandler ?? (_menuHandler = new MenuHandler(Credential, path));
            }
        }

        #region ViewState
        /// <summary>
        /// View state keys. ViewStateMenuItems holds the menu definition DataSet (with "Role" and
        /// "MenuItem" tables); ViewStateRoleMenuItems holds the saved database rows for the profile
        /// being edited.
        /// </summary>
        const string ViewStateRoleMenuItems = "ViewStateRoleMenuItems";
        const string ViewStateMenuItems = "ViewStateMenuItems";
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // "System" is accepted even when it is not in the module table, but only as an
                // exact, case-sensitive match after trimming.
                if (CheckModule() || Module.Trim() == "System")
                {
                    BindRoleMenus();
                }
                else
                {
                    content.Visible = false;
                    MsgBox.Prompt(this, "Invalid module.");
                }
            }
        }

        private bool CheckModule()
        {
            DataTable dt = new ModuleHandler(Credential, SignInToken.IsMobile).GetModules();
            bool isExists = false;
            foreach (DataRow dr in dt.Rows)
            {
                // Module codes are compared trimmed and case-insensitively; the loop stops at the
                // first match.
                if (Module.Trim().ToUpper().Equals(dr["CODE"].ToString().Trim().ToUpper()))
                {
                    isExists = true;
                    break;
                }
            }
            return isExists;
        }

        /// <summary>
        /// Fills the role dropdownlist
        /// </summary>
        private void FillDdlRole()
        {
            ddlRole.Items.Clear();
            // The leading blank item stands for "all roles", which leaves BindRoleMenus and
            // BindMenuItems unfiltered by role.
            ddlRole.Items.Add("");
            // Reads from the cached DataSet, so this must run after BindMenuItems has filled
            // ViewStateMenuItems; otherwise only the blank item is listed.
            DataTable dt = GetRoleTableFromXml();
            if (dt != null)
            {
                ddlRole.Items.AddRange(
                    dt.AsEnumerable().Select(m => new ListItem { Text = m["Type"].ToTrim(), Value = m["Type"].ToTrim() }).ToArray());
            }
        }

        /// <summary>
        /// Initializes the control.
        /// </summary>
        /// <param name="isEdit">if set to <c>true</c> [is edit].</param>
        private void InitControl(bool isEdit)
        {
            divList.Visible = !isEdit;
            divButtons.Visible = !isEdit;
            divEdit.Visible = isEdit;
            hidProfile.Value = "";
        }

        /// <summary>
        /// Binds the role menus.
        /// </summary>
        private void BindRoleMenus()
        {
            // Lists saved profiles for the module, narrowed by whatever role is currently
            // selected.
            gvMenu.DataSource = new RoleMenuHandler(Credential).Get(new MenuParam
            {
                Field = MenuParam.Fields.Profile,
                Query = { Module = Module, Role = ddlRole.SelectedValue }
            });
            gvMenu.DataBind();
        }

        /// <summary>
        /// Binds the menu items.
        /// </summary>
        /// <param name="profile">The profile.</param>
        private void BindMenuItems(string profile)
        {
            DataSet ds = null;
            // The menu definition is loaded at most once per edit session; Add and Insert clear
            // the key first to force a reload, while Edit reuses any cached copy.
            if (this.ViewState[ViewStateMenuItems] != null)
            {
                ds = this.ViewState[ViewStateMenuItems] as DataSet;
            }
            else
            {
                string customKey = "";
                if (ModuleToken != null) customKey = ModuleToken.CustomKey;
                ds = MenuHandler.LoadMenu(Module, customKey);
                this.ViewState[ViewStateMenuItems] = ds;
            }
            //from database
            this.ViewState[ViewStateRoleMenuItems] = null;
            if (!string.IsNullOrEmpty(profile))
            {
                DataTable dtRoleMenus = new RoleMenuHandler(Credential).Get(new MenuParam { 
                    Query = { Module = Module, Profile = profile } 
                });
                this.ViewState[ViewStateRoleMenuItems] = dtRoleMenus;
            }
            //from xml
            DataView dv = new DataView(GetRoleTableFromXml());
            if (!string.IsNullOrEmpty(ddlRole.SelectedValue))
            {
                // The role text is placed inside quotes in the filter expression exactly as
                // selected.
                dv.RowFilter = string.Format("Type='{0}'", ddlRole.SelectedValue);
            }
            rptRoleMenu.DataSource = dv.ToTable();
            rptRoleMenu.DataBind();
        }

        /// <summary>
        /// Gets the role table from XML.
        /// </summary>
        /// <returns></returns>
        private DataTable GetRoleTableFromXml()
        {
            DataSet ds = this.ViewState[ViewStateMenuItems] as DataSet;
            if (ds != null)
            {
                DataView dv = new DataView(ds.Tables["Role"]);
                return dv.ToTable();
            }
            return null;
        }

        /// <summary>
        /// Gets the menu item table from XML.
        /// </summary>
        /// <param name="roleId">The role id.</param>
        /// <returns></returns>
        private DataTable GetMenuItemTableFromXml(string roleId)
        {
            DataSet ds = (this.ViewState[ViewStateMenuItems] as DataSet);
            if (ds != null)
            {
                DataTable table = ds.Tables["MenuItem"];
                DataTable dt = table.Clone();
                // When the source has no Setup column, the added column is null in every row, so
                // the Setup='Y' filter below returns no items.
                if (!dt.Columns.Contains("Setup")) dt.Columns.Add("Setup");
                // The column type is changed on the empty clone before any rows are imported,
                // since a DataColumn's type cannot change once the table holds data. Sorting as
                // int puts order 10 after 9 rather than after 1.
                dt.Columns["OrderNo"].DataType = typeof(int);
                foreach (DataRow dr in table.Rows) dt.ImportRow(dr);
                if (dt != null)
                {
                    DataView dv = new DataView
                    {
                        Table = dt,
                        RowFilter = string.Format("Role_Id={0} and Visible<>'{1}' and Setup='{2}'", roleId, "H", "Y"),
                        Sort = "OrderNo asc"
                    };
                    return dv.ToTable();
                }
            }
            return null;
        }

        protected void gvMenu_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName.Equals("Edit", StringComparison.CurrentCultureIgnoreCase))
            {
                string profile = e.CommandArgument.ToTrim();
                InitControl(true);
                hidProfile.Value = profile;
                // BindMenuItems runs before FillDdlRole because the role list is read from the
                // DataSet that BindMenuItems caches.
                txtProfile.Text = profile;
                ddlRole.ClearSelection();
                BindMenuItems(profile);
                FillDdlRole();
            }
            else if (e.CommandName.Equals("Insert", StringComparison.CurrentCultureIgnoreCase))
            {
                InitControl(true);
                hidProfile.Value = "";
                txtProfile.Text = "";
                ddlRole.ClearSelection();
                // Forces the menu definition to reload for a new profile instead of reusing one
                // cached from an earlier edit.
                this.ViewState[ViewStateMenuItems] = null;
                BindMenuItems("");
                FillDdlRole();
            }
        }

        protected void gvMenu_RowEditing(object sender, GridViewEditEventArgs e)
        {
        }

        protected void btnAdd_Click(object sender, EventArgs e)
        {
            InitControl(true);
            hidProfile.Value = "";
            txtProfile.Text = "";
            ddlRole.ClearSelection();
            this.ViewState[ViewStateMenuItems] = null;
            BindMenuItems("");
            FillDdlRole();
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            RoleMenuHandler roleMenuHandler = new RoleMenuHandler(Credential);
            int c = gvMenu.Rows.Count;
            for (int i = 0; i < c; i++)
            {
                CheckBox ckb = gvMenu.Rows[i].Cells[ColId].FindControl("ckbId") as CheckBox;
                // Only a checkbox that is found and unchecked skips the row; a row with no
                // checkbox is still deleted.
                if (ckb != null && ckb.Checked == false)
                {
                    continue;
                }
                Label lblProfile = gvMenu.Rows[i].Cells[ColProfile].FindControl("lblProfile") as Label;
                // Deletes the whole profile for this module, limited by the selected role when one
                // is chosen; the return value is not checked, and the success prompt is shown
                // either way.
                int result = roleMenuHandler.DeleteByModule(Module, lblProfile.Text, ddlRole.SelectedValue);
            }
            MsgBox.Prompt(this, "Data has been deleted successfully.");
            BindRoleMenus();
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtProfile.Text))
            {
                MsgBox.Prompt(this, "Please input profile.");
                return;
            }
            int count = rptRoleMenu.Items.Count;
            List<MenuEntity> lss = new List<MenuEntity>();
            List<MenuEntity> lsd = new List<MenuEntity>();

            for (int i = 0; i < count; i++)
            {
                Label roleId = rptRoleMenu.Items[i].FindControl("lblRole") as Label;
                GridView gvRoleMenuItem = rptRoleMenu.Items[i].FindControl("gvRoleMenuItem") as GridView;

                int cc = gvRoleMenuItem.Rows.Count;
                for (int j = 0; j < cc; j++)
                {
                    CheckBox ckb = gvRoleMenuItem.Rows[j].Cells[ColCId].FindControl("ckbId") as CheckBox;
                    HiddenField hidId = gvRoleMenuItem.Rows[j].Cells[ColCId].FindControl("hidId") as HiddenField;

                    // An unchecked row that has a saved id (filled in by
                    // gvRoleMenuItem_RowDataBound) becomes a delete.
                    if (!ckb.Checked && !string.IsNullOrEmpty(hidId.Value.Trim()))
                    {
                        lsd.Add(new MenuEntity
                                    {
                                        Id = hidId.Value.ToInt()
                                    });
                    }

                    // A checked row with no saved id becomes an insert. Rows that are already
                    // saved and still checked are neither inserted nor updated, so edits to their
                    // name or order are not stored.
                    if (ckb.Checked && string.IsNullOrEmpty(hidId.Value.Trim()))
                    {
                        Label lblTag = gvRoleMenuItem.Rows[j].Cells[ColCTag].FindControl("lblTag") as Label;
                        TextBox txtItemName = gvRoleMenuItem.Rows[j].Cells[ColCItemName].FindControl("txtItemName") as TextBox;
                        TextBox txtOrderNo = gvRoleMenuItem.Rows[j].Cells[ColCOrderNo].FindControl("txtOrderNo") as TextBox;

                        lss.Add(new MenuEntity
                                    {
                                        Module = Module,
                                        Role = roleId.Text,
                                        Profile = txtProfile.Text,
                                        Tag = lblTag.Text,
                                        ItemName = txtItemName.Text,
                                        SortNo = txtOrderNo.Text.ToInt()
                                    });
                    }
                }
            }
            try
            {
                // All inserts run first, then all deletes. Only CustomException is caught; entries
                // written before a failure stay written.
                foreach (MenuEntity dr in lss)
                {
                    int result = new RoleMenuHandler(Credential).Insert(dr);
                }

                foreach (MenuEntity dr in lsd)
                {
                    int result = new RoleMenuHandler(Credential).Delete(dr);
                }
            }
            catch(CustomException cex)
            {
                MsgBox.Prompt(this, "Failed to save record." + cex.Message);
                return;
            }
            MsgBox.Prompt(this, "Data has been saved successfully.");
            InitControl(false);
            BindRoleMenus();
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            InitControl(false);
        }

        protected void rptRoleMenu_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header and footer items have no inner grid, so only data items are bound.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                GridView gvRoleMenuItem = e.Item.FindControl("gvRoleMenuItem") as GridView;
                if (gvRoleMenuItem != null)
                {
                    Label lblRoleId = e.Item.FindControl("lblRoleId") as Label;

                    gvRoleMenuItem.DataSource = GetMenuItemTableFromXml(lblRoleId.Text);
                    gvRoleMenuItem.DataBind();
                }
            }
        }

        protected void gvRoleMenuItem_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Without saved rows (a new profile), every item stays unchecked with an empty
                // hidden id.
                DataTable dt = this.ViewState[ViewStateRoleMenuItems] as DataTable;
                if (dt != null)
                {
                    TextBox txtItemName = e.Row.Cells[ColCItemName].FindControl("txtItemName") as TextBox;
                    Label lblTag = e.Row.Cells[ColCTag].FindControl("lblTag") as Label;
                    string tag = lblTag.Text;
                    Label lblRole = ((Control)sender).NamingContainer.FindControl("lblRole") as Label;
                    string role = lblRole != null ? lblRole.Text.ToTrim() : "";
                    // Matches saved entries to menu items by role and tag, case-insensitively; only
                    // the first match is used.
                    var iqs = dt.AsEnumerable().Where(m => m.Field<string>("Tag").ToTrim().Equals(tag, StringComparison.CurrentCultureIgnoreCase)
                        && m.Field<string>("Role").ToTrim().Equals(role, StringComparison.CurrentCultureIgnoreCase));
                    if (iqs.Any())
                    {
                        CheckBox ckb = e.Row.Cells[ColCId].FindControl("ckbId") as CheckBox;
                        HiddenField hidId = e.Row.Cells[ColCId].FindControl("hidId") as HiddenField;
                        ckb.Checked = true;
                        // Storing the saved ID in the hidden field is what lets btnSave_Click tell
                        // existing entries (delete when unchecked) from new ones (insert when
                        // checked).
                        hidId.Value = iqs.First().Field<int>("ID").ToTrim();
                        txtItemName.Text = iqs.First().Field<string>("ITEM_NAME").ToTrim();
                        TextBox txtOrderNo = e.Row.Cells[ColCOrderNo].FindControl("txtOrderNo") as TextBox;
                        txtOrderNo.Text = iqs.First().Field<int>("SORT_NO").ToTrim();
                    }
                }
            }
        }

        protected void ddlRole_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebinds the repeater for the newly selected role, using the cached menu definition
            // and the profile text currently typed.
            BindMenuItems(txtProfile.Text);
        }

    }

}
