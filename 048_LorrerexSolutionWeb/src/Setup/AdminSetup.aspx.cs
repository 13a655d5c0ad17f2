/*
 * Manages the admin users of one company in a grid whose columns are built in code, and lets the
 * user insert, edit, delete and e-mail a reset password. Page_Load fills the company list on the
 * first request only, then calls BindData on every request. BindData merges admin rows, per-module
 * role queries and stored passwords into one DataTable, rebuilds the columns with InitGrid and
 * binds it. RowDataBound puts text boxes named "txt_" + field into each placeholder, and
 * btnSave_Click reads them back by those names. Every handler gets its credential from the
 * dropdown's current selection, and the module list is cached per page instance in _modules.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Encryption;
using Lorrerex.Misc.Utils;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Notify;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Base;
using Lorrerex.Web.Controls.GridViewTemplate;
using Lorrerex.Web.Misc.MsgBoxs;
using ConfigUtil = Lorrerex.Misc.Utils.ConfigUtil;

namespace Lorrerex.Solution.Web.Setup
{
    public partial class AdminSetup : BasePage
    {
        #region Fields
        /// <summary>
        /// The modules.
        /// </summary>
        private List<string> _modules;
        #endregion

        #region Properties

        /// <summary>
        /// Gets the credential token.
        /// </summary>
        /// <value>The credential token.</value>
        protected CredentialToken CredentialToken
        {
            // A new token is built on each read and carries only the selected company, so every
            // handler works against whatever company the dropdown shows at that moment.
            get { return new CredentialToken { Company = ddlCompany.SelectedValue }; }
        }

        /// <summary>
        /// Gets the modules.
        /// </summary>
        /// <value>The modules.</value>
        private List<string> Modules
        {
            get
            {
                // The cache lives only as long as this page instance, so the first read in a
                // request fixes the list used by InitGrid, BindData and btnSave_Click alike.
                if (_modules != null)
                    return _modules;

                _modules = new List<string>();
                // Module codes come from the CODE column, trimmed; they decide the module grid
                // columns, the role values copied in BindData and the placeholders read on save.
                var dt = new ModuleHandler(CredentialToken, false).GetModules(false, "", false);
                foreach (DataRow dr in dt.Rows)
                    _modules.Add(dr["CODE"].ToTrim());

                return _modules;
            }
        }

        #endregion


        #region Events

        /// <summary>
        /// Handles the Load event of the Page control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Runs only on the first request; postbacks skip both calls.
                InitControls();
                FillDdlCompany();
            }

            // Runs on postbacks too, so the columns built in code and their text boxes exist again
            // before the click and command handlers look them up.
            BindData();
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the ddlCompany control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            // CredentialToken now reads the new selection, so the grid shows that company's
            // admins.
            BindData();
        }

        /// <summary>
        /// Handles the Click event of the btnInsert control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void btnInsert_Click(object sender, EventArgs e)
        {
            // All three inputs are trimmed, but only the user id is required.
            string userId = txtAdmin.Text.ToTrim();
            string winId = txtWinId.Text.ToTrim();
            string company = txtCompany.Text.ToTrim();

            if (string.IsNullOrEmpty(userId))
            {
                MsgBox.Prompt(Page, string.Format(Alert.RequireInput, "New Admin"));
                return;
            }

            // Checks for a duplicate by user id within the currently selected company before
            // inserting.
            bool isExist = IsUserExist(userId);
            if (isExist)
            {
                MsgBox.Prompt(Page, "Same record exists.");
                return;
            }

            var etyAdmin = new AdminEntity { UserId = userId, WinId = winId, Company = company, CreatedDate = DateTime.Now };
            int id = new AdminHandler(CredentialToken).Insert(etyAdmin, false);

            // Only a positive id counts as success and gets the prompt; the inputs are cleared and
            // the grid is rebound either way.
            if (id >0)
                MsgBox.Prompt(Page, "Record has been inserted.");

            txtAdmin.Text = "";
            txtWinId.Text = "";
            txtCompany.Text = "";

            BindData();
        }

        /// <summary>
        /// Handles the Click event of the btnSave control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // One handler of each kind is reused for every row.
            var roleHandler = new RoleHandler(CredentialToken);
            var adminHandler = new AdminHandler(CredentialToken);

            //First, save Admin Tab.
            foreach (GridViewRow row in gvView.Rows)
            {
                var lblId = row.FindControl("ID") as Label;
                var lblEmpNo = row.FindControl("USER_ID") as Label;
                // The entity starts with only Id set, parsed from the hidden ID label; any field
                // whose placeholder or text box is not found stays unset on update.
                var etyAdmin = new AdminEntity { Id = lblId.Text.ToInt() };

                var phWinId = row.FindControl("WIN_ID");
                if (phWinId is PlaceHolder)
                {
                    var ctlWinId = phWinId.FindControl("txt_WIN_ID");
                    if (ctlWinId is TextBox)
                    {
                        var winId = ((TextBox)ctlWinId).Text;
                        etyAdmin.WinId = winId;
                    }
                }

                var phCompany = row.FindControl("COMPANY");
                if (phCompany is PlaceHolder)
                {
                    var ctlCompany = phCompany.FindControl("txt_COMPANY");
                    if (ctlCompany is TextBox)
                    {
                        var company = ((TextBox)ctlCompany).Text;
                        etyAdmin.Company = company;
                    }
                }

                // The email columns exist only when this flag is "1", which matches the columns
                // InitGrid adds.
                if (SignInToken.UserAdminSupport == "1") // 启用默认邮箱地址和生成onetime连接两个单独地址
                {
                    var email = row.FindControl("EMAIL");
                    if (email is PlaceHolder)
                    {
                        var ctlEmail = email.FindControl("txt_EMAIL");
                        if (ctlEmail is TextBox)
                        {
                            var txtEmail = ((TextBox)ctlEmail).Text;
                            etyAdmin.Email = txtEmail;
                        }
                    }

                    var linkEmail = row.FindControl("LINK_EMAIL");
                    if (linkEmail is PlaceHolder)
                    {
                        var ctlLink = linkEmail.FindControl("txt_LINK_EMAIL");
                        if (ctlLink is TextBox)
                        {
                            var txtEmail = ((TextBox)ctlLink).Text;
                            etyAdmin.LinkEmail = txtEmail;
                        }
                    }   
                }
               

                // The admin row is updated before its module roles are handled.
                adminHandler.Update(etyAdmin, false);

                //Second, save Module tab.
                foreach (var field in Modules)
                {
                    var placeHolder = row.FindControl(field);
                    if (!(placeHolder is PlaceHolder))
                        continue;

                    var ctl = placeHolder.FindControl("txt_" + field);
                    if (ctl is TextBox)
                    {
                        var txtRole = ((TextBox)ctl).Text;

                        if (!string.IsNullOrEmpty(txtRole))
                        {
                            var etyRole = new RoleEntity { EmpNo = lblEmpNo.Text, Role = "admin", Module = field, Flow = field.ToLower(), Query = txtRole };
                            roleHandler.Save(etyRole);
                            etyRole = new RoleEntity { EmpNo = lblEmpNo.Text, Role = "hr", Module = field, Flow = field.ToLower(), Query = txtRole };
                            roleHandler.Save(etyRole);
                        }
                        else
                        {
                            // The delete is limited to this user's EMP_NO and this MODULE, so
                            // roles for other modules are kept.
                            var dicWhere = new Dictionary<string, object> { { "EMP_NO", lblEmpNo.Text }, { "MODULE", field } };
                            new RoleHandler(CredentialToken).Delete(dicWhere, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the RowDataBound event of the gvView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="GridViewRowEventArgs"/> instance containing the event data.</param>
        protected void gvView_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Only data rows are filled; header and footer rows are skipped.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var dv = (DataRowView)e.Row.DataItem;
                var ibtDelete = (ImageButton)e.Row.FindControl("DELETE");

                // Each configured column is dispatched on the field name that GetField reads from
                // its template.
                foreach (var column in gvView.Columns)
                {
                    string field = GetField(column);

                    switch (field)
                    {
                        case "USER_ID":
                            var lblId = (Label)e.Row.FindControl(field);
                            // A missing label returns from the whole handler, which skips every
                            // remaining column of this row.
                            if (lblId == null) return;

                            lblId.Text = dv[field].ToTrim();
                            break;

                        case "PASSWORD":
                            GetPassword(e, field);
                            break;

                        case "DELETE":
                            GetDelete(e, field);
                            break;

                        default:

                            // Handles WIN_ID, COMPANY, the email fields and the module columns;
                            // only a PlaceHolder gets a text box.
                            var control = e.Row.FindControl(field);
                            if (control == null) break;

                            if (control is PlaceHolder)
                            {
                                GetControls(e, field);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Handles the RowDeleting event of the gvView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="GridViewDeleteEventArgs"/> instance containing the event data.</param>
        protected void gvView_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
        }

        /// <summary>
        /// Handles the RowCommand event of the gvView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="GridViewCommandEventArgs"/> instance containing the event data.</param>
        protected void gvView_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // The admin entity is read first because its UserId keys the role and password deletes
            // that must run before the admin row itself is removed.
            if (e.CommandName == "DELETE")
            {
                #region Delete Item
                string pkId = e.CommandArgument.ToTrim();
                var adminHandler = new AdminHandler(CredentialToken);
                var param = new AdminParam { Query = { Id = pkId.ToInt() } };
                var etyAmdin = adminHandler.GetEntity(param);

                // 1st,删除Role数据
                var dicWhere = new Dictionary<string, object> { { "EMP_NO", etyAmdin.UserId } };
                new RoleHandler(CredentialToken).Delete(dicWhere, null);

                // 2nd,删除Private Password.
                var dicWhere2 = new Dictionary<string, object> { { "ID", etyAmdin.UserId } };
                new IntPassHandler(CredentialToken).Delete(dicWhere2, null);

                //3rd,删除Admin数据
                ResultItem ri = new AdminHandler(CredentialToken).Delete(pkId.ToInt(), false);
                // On failure the message is shown and the grid is not rebound.
                if (!ri.Ok)
                {
                    MsgBox.Prompt(this, ri.Message);
                    return;
                }
                #endregion

                BindData();
            }

            if (e.CommandName == "PASSWORD")
            {
                string adminId = e.CommandArgument.ToTrim();
                var param = new AdminParam { Query = { Id = adminId.ToInt() } };
                var etyAmdin = new AdminHandler(CredentialToken).GetEntity(param);
                // Produces a password for the selected company and this admin's UserId, then mails
                // it with the "UserPassword" template.
                var ityIntPassword = new PasswordHandler(CredentialToken).UserPwd(ddlCompany.SelectedValue, etyAmdin.UserId);

                //Notify user
                var notify = new SendUserP(CredentialToken);
                // The mail configuration is loaded before Notify is called.
                notify.LoadMailConfig();

                var item = new PItem { TemplateId = "UserPassword", EmpNo = ityIntPassword.EmpNo, Password = ityIntPassword.Password };
                var ri = notify.Notify(item);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Inits the controls.
        /// </summary>
        private void InitControls()
        {
            // The Win Id row is shown only when the ADSignOn key equals "1".
            trWinId.Visible = ConfigUtil.Key("ADSignOn") == "1";
        }

        /// <summary>
        /// Fills the DDL company.
        /// </summary>
        private void FillDdlCompany()
        {
            // With the flag "1", all companies are listed through a root credential, filtered by
            // the config keys. Otherwise the list holds only the signed-in company.
            if (SignInToken.UserAdminCompany == "1")
            {
                var handler = new CompanyHandler(new CredentialToken { IsRoot = true });
                var param = new CompanyEntity.Param
                {
                    ShowName = "1",
                    IncludeCompany = ConfigUtil.Key("IncludeCompany"),
                    ExcludeCompany = ConfigUtil.Key("ExcludeCompany"),
                    ConnectionType = ConfigUtil.Key("ConnectionType"),
                    AdvDatabase = ConfigUtil.Key("AdvDatabase"),
                    SqlDatabase = ConfigUtil.Key("SqlDatabase")
                };
                var ret = handler.Get(param);

                foreach (var item in ret.Companies)
                {
                    var list = new ListItem(item.Code.Trim(), item.Code.Trim());
                    ddlCompany.Items.Add(list);
                }

                // The signed-in company is preselected when it is listed; if not, the dropdown's
                // first item stays selected.
                if (ddlCompany.Items.FindByValue(SignInToken.Company) != null)
                    ddlCompany.Items.FindByValue(SignInToken.Company).Selected = true;

                trCompany.Visible = true;
            }
            else
            {
                var li = new ListItem(SignInToken.Company, SignInToken.Company);
                ddlCompany.Items.Add(li);
            }
        }

        /// <summary>
        /// Binds the data.
        /// </summary>
        private void BindData()
        {
            //1. Admin
            var dtAdmin = new AdminHandler(CredentialToken).Get(new AdminParam());

            //2. Role
            var param = new RoleParam { Query = { Role = "admin" }, OrderBy = RoleParam.OrderBys.EmpNoAsc };
            // Only role rows with Role "admin" are read, ordered by employee number.
            DataTable dtRole = new RoleHandler(CredentialToken).Get(param);

            //3. Internal Password.
            var param2 = new IntPassParam { Query = { Role = "admin" }, OrderBy = IntPassParam.OrderBys.IdAsc };
            DataTable dtPassword = new IntPassHandler(CredentialToken).Get(param2);

            // Adds one column per module code, upper-cased, to hold that module's query text.
            foreach (var module in Modules)
                dtAdmin.Columns.Add(module.ToUpper());

            // PASSWORD is added only when the admin result does not already have that column.
            if (!dtAdmin.Columns.Contains("PASSWORD"))
                dtAdmin.Columns.Add("PASSWORD");

            foreach (DataRow dr in dtAdmin.Rows)
            {
                string userId = dr["USER_ID"].ToTrim();
                // Single quotes are doubled so the id stays inside the filter's string literal;
                // for example, O'Neil becomes O''Neil.
                string filterUserId = (userId ?? string.Empty).Replace("'", "''");

                // Each of the user's role rows fills the cell of its module with its QUERY text,
                // but only when a matching column exists.
                var dv = new DataView(dtRole) { RowFilter = "EMP_NO ='" + filterUserId + "'" };
                foreach (DataRowView drr in dv)
                {
                    string module = drr["MODULE"].ToTrim();
                    if (dtAdmin.Columns.Contains(module))
                        dr[module] = drr["QUERY"].ToTrim();
                }

                // Only the first matching password row is used.
                var dv2 = new DataView(dtPassword) { RowFilter = "ID ='" + filterUserId + "'" };
                if (dv2.Count > 0)
                {
                    // PwdEncrypt "1" uses the Rijndael helper and "2" uses AES; any other value
                    // shows the stored text as it is.
                    string encryptedPassword = dv2[0]["PASSWORD"].ToTrim();
                    // Decrypt Password
                    if (SignInToken.PwdEncrypt == "1")
                        encryptedPassword = new RijndaelEncrypt().Decrypting(encryptedPassword);
                    else if (SignInToken.PwdEncrypt == "2")
                        encryptedPassword = EncryptUtil.AesDecrypt(encryptedPassword);

                    dr["PASSWORD"] = encryptedPassword;
                }
            }

            // Commits the added values so every row is in the unchanged state before binding.
            dtAdmin.AcceptChanges();
            // Columns are rebuilt before binding so RowDataBound sees the current column set.
            InitGrid(gvView);
            gvView.DataSource = dtAdmin;
            gvView.DataBind();
        }

        /// <summary>
        /// Inits the grid.
        /// </summary>
        /// <param name="gv">The gv.</param>
        private void InitGrid(GridView gv)
        {
            // Cleared first because BindData calls this on every request; without it columns would
            // pile up.
            gv.Columns.Clear();

            // The hidden ID column carries the primary key that btnSave_Click reads back.
            var pkId = new TemplateField { ItemTemplate = new GvItemTemplate("ID", false, null), Visible = false };
            gv.Columns.Add(pkId);

            var ibtDelete = new TemplateField { ItemTemplate = new GvImageButtonTemplate("DELETE", false), Visible = true };
            gv.Columns.Add(ibtDelete);

            var tfEmpNo = new TemplateField { HeaderText = "User Id", ItemTemplate = new GvItemTemplate("USER_ID", false, null), Visible = true };
            gv.Columns.Add(tfEmpNo);

            var tfWinId = new TemplateField { HeaderText = "Win Id", ItemTemplate = new GvPlaceHolderTemplate("WIN_ID") };
            gv.Columns.Add(tfWinId);

            var tfCompany = new TemplateField { HeaderText = "Company", ItemTemplate = new GvPlaceHolderTemplate("COMPANY") };
            gv.Columns.Add(tfCompany);

            // 启用默认邮箱地址和生成onetime连接两个单独地址
            if (SignInToken.UserAdminSupport == "1")
            {
                var tfUserAdmin = new TemplateField { HeaderText = "TIMES Email", ItemTemplate = new GvPlaceHolderTemplate("EMAIL") };
                gv.Columns.Add(tfUserAdmin);

                var tfLink = new TemplateField { HeaderText = "Client Email", ItemTemplate = new GvPlaceHolderTemplate("LINK_EMAIL") };
                gv.Columns.Add(tfLink);

                // The password button column exists only when the support flag is "1".
                var tfPassword = new TemplateField { HeaderText = "Password", ItemTemplate = new GvImageButtonTemplate("PASSWORD", false), Visible = true };
                gv.Columns.Add(tfPassword);
            }

            //4th,模块名称,Login admin role.
            foreach (string key in Modules)
            {
                // The header is the raw module code, and the placeholder is named the same so save
                // and bind can find it.
                var field = new TemplateField { HeaderText = key, ItemTemplate = new GvPlaceHolderTemplate(key) };
                gv.Columns.Add(field);
            }
        }

        /// <summary>
        /// Gets the text box.
        /// </summary>
        /// <param name="e">The <see cref="GridViewRowEventArgs"/> instance containing the event data.</param>
        /// <param name="field">The @field.</param>
        /// <param name="width">The width.</param>
        /// <returns></returns>
        protected virtual TextBox GetTextBox(GridViewRowEventArgs e, string field, int width)
        {
            // The ID "txt_" + field is the name btnSave_Click looks up. The text comes trimmed
            // from the bound row's column of the same name.
            var txt = new TextBox
            {
                ID = "txt_" + field,
                Text = ((DataRowView)e.Row.DataItem).Row[field].ToTrim(),
                Width = width,
            };

            return txt;
        }

        /// <summary>
        /// Gets the controls.
        /// </summary>
        /// <param name="e">The <see cref="GridViewRowEventArgs"/> instance containing the event data.</param>
        /// <param name="field">The @field.</param>
        private void GetControls(GridViewRowEventArgs e, string field)
        {
            var panel = (PlaceHolder) e.Row.FindControl(field);

            // With the support flag off, the email and password fields get no text box.
            if (SignInToken.UserAdminSupport != "1")
            {
                if (field == "EMAIL" || field == "LINK_EMAIL" || field == "PASSWORD")
                    return;
            }

            // The wider 200 width is for WIN_ID, COMPANY, EMAIL and LINK_EMAIL; module columns get
            // 100.
            int width = field == "WIN_ID" || field == "COMPANY"||field=="EMAIL"||field=="LINK_EMAIL" ? 200 : 100;
            var txt = GetTextBox(e, field, width);

            panel.Controls.Add(txt);
        }

        private void GetDelete(GridViewRowEventArgs e, string field)
        {
            // The row's ID becomes the CommandArgument, which gvView_RowCommand parses back with
            // ToInt.
            string pkId = ((DataRowView) e.Row.DataItem).Row["ID"].ToTrim();
            var ibtDelete = (ImageButton)e.Row.FindControl(field);
            if (ibtDelete == null) return;

            ibtDelete.Style.Add("color", "blue");
            ibtDelete.Style.Add("text-decoration", "underline");
            ibtDelete.CommandName = field;
            ibtDelete.CommandArgument = pkId;
            // The image path is rooted at the solution name.
            ibtDelete.Attributes.Add("src", string.Format("/{0}/Images/delete.gif", PathUtil.GetSolutionName()));
            // Cancel in the browser confirm returns false and stops the postback.
            ibtDelete.OnClientClick = "return confirm('Proceed to delete record(s)?');";
        }

        private void GetPassword(GridViewRowEventArgs e, string field)
        {
            string pkId = ((DataRowView)e.Row.DataItem).Row["ID"].ToTrim();
            var ibtPassword = (ImageButton)e.Row.FindControl(field);
            if (ibtPassword == null) return;


            ibtPassword.Style.Add("color", "blue");
            ibtPassword.Style.Add("text-decoration", "underline");
            ibtPassword.CommandName = field;
            ibtPassword.CommandArgument = pkId;
            // Works like GetDelete, but with a mail icon and its own confirm text; the PASSWORD
            // command triggers the reset mail.
            ibtPassword.Attributes.Add("src", string.Format("/{0}/Images/email.png", PathUtil.GetSolutionName()));
            ibtPassword.OnClientClick = "return confirm('Reset and send password via email?');";
        }


        /// <summary>
        /// Gets the field.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <returns></returns>
        protected string GetField(object column)
        {
            // Any column that is neither a template column with a GvBaseTemplate nor a DataColumn
            // yields an empty string.
            string tmpField = string.Empty;
            if (column is TemplateField)
            {
                if (((TemplateField)column).ItemTemplate is GvBaseTemplate)
                {
                    tmpField = ((GvBaseTemplate)((TemplateField)column).ItemTemplate).FieldName;
                }
            }
            else if (column is DataColumn)
            {
                tmpField = ((DataColumn)column).ColumnName;
            }
            return tmpField;
        }

        /// <summary>
        /// Determines whether [is user exist] [the specified user id].
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <returns><c>true</c> if [is user exist] [the specified user id]; otherwise, <c>false</c>.</returns>
        private bool IsUserExist(string userId)
        {
            var param = new AdminParam { Query = { UserId = userId } };
            DataTable dt = new AdminHandler(CredentialToken).Get(param);
            // True when any admin row with this user id exists for the selected company.
            return dt.Rows.Count>0;
        }

        #endregion
    }
}
