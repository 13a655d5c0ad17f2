/*
 * Runs the admin setup page for mail templates. A dropdown picks a template, and its detail rows
 * (header text, sort order, visibility) are listed in gvMail and edited inline. The Add and Edit
 * buttons swap the list panels for a sub-form that saves the template's name, header and claim
 * code. Page_Load fills the dropdown and grid only on the first request; after that, each handler
 * rebinds what it changed, and grid handlers reset EditIndex before calling BindData. The
 * CommandName that btnAddNew or btnEdit puts on btnSave survives the postback in view state, and
 * btnSave_Click uses it to choose between insert and update.
 */
using System;
using System.Linq;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Web.Controls;
using Lorrerex.Solution.Claim.Web.Base.Core;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Web.Misc;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Shared.Items;
using static Lorrerex.Shared.Resource;
using Lorrerex.Shared.Interfaces;

namespace Lorrerex.Solution.Claim.Web.Base.Setup
{
    /// <summary>
    /// Page_Load also hides the page unless Credential.Role is "hr" or "admin".
    /// </summary>
    [Role("admin")]
    public class BaseMailTemplateSetup : BasePage
    {
        #region Controls

        protected ScriptManager ScriptManager1;
        /// <summary>
        /// mainHeader and mainContent make up the list view and subHeader the add/edit form;
        /// BackToMain and SetVisibleControl always set them as opposites.
        /// </summary>
        protected HtmlGenericControl mainHeader;
        protected Label lblTemplate;
        protected DropDownList ddlTemplate;
        protected Button btnAddNew;
        protected Button btnEdit;
        protected Button btnDelete;
        protected CustomTextBox txtFilter;
        protected HtmlGenericControl subHeader;
        protected Label lblTemplateName;
        protected TextBox txtTemplateName;
        protected Label lblClaimCode;
        protected DropDownList ddlClaimCode;
        protected Label lblHeader;
        protected DropDownList ddlHeader;
        protected Button btnSave;
        protected Button btnBack;
        protected HtmlGenericControl mainContent;
        /// <summary>
        /// The row handlers read DataKeys value 0 as the detail Id and value 1 as its field name.
        /// </summary>
        protected GridView gvMail;

        #endregion

        #region Handler Events

        /// <summary>
        /// InitControls runs on every request so the page is hidden when no role is set; the switch
        /// then hides it for any other role. Binding only when not a postback keeps the user's
        /// dropdown selection for the event handlers that follow.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();

            switch (Credential.Role)
            {
                case "hr":
                case "admin":
                    {
                        if (!Page.IsPostBack)
                        {
                            FillDdlTemplateName();
                            BindData();
                        }
                        break;
                    }
                default:
                    Page.Visible = false;
                    break;
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {

        }

        #endregion

        #region GridView Events

        protected void gvMail_RowCommand(object sender, GridViewCommandEventArgs e)
        {

        }

        /// <summary>
        /// The same DataRowView feeds both the read-only labels and the editor controls, because
        /// FindControl returns null for controls the current row's template lacks. A null, empty or
        /// blank column leaves the control's default value.
        /// </summary>
        protected void gvMail_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView drv = (DataRowView)e.Row.DataItem;

                #region ReadOnly

                Label lblHeaderText = (Label)e.Row.FindControl("lblHeaderText");
                if (lblHeaderText != null && !String.IsNullOrEmpty(drv["DESC"].ToTrim()))
                {
                    lblHeaderText.Text = drv["DESC"].ToTrim();
                }

                Label lblOrder = (Label)e.Row.FindControl("lblOrder");
                if (lblOrder != null && !String.IsNullOrEmpty(drv["SORT_NO"].ToTrim()))
                {
                    lblOrder.Text = drv["SORT_NO"].ToTrim();
                }

                Label lblVisible = (Label)e.Row.FindControl("lblVisible");
                if (lblVisible != null && !String.IsNullOrEmpty(drv["VISIBLE"].ToTrim()))
                {
                    // The stored VISIBLE value is shown through AppUtil.ReturnYesNo instead of as
                    // raw text.
                    lblVisible.Text = AppUtil.ReturnYesNo(drv["VISIBLE"].ToTrim());
                }

                #endregion

                #region Editor

                CustomTextBox txtOrder = (CustomTextBox)e.Row.FindControl("txtOrder");
                if (txtOrder != null && !String.IsNullOrEmpty(drv["SORT_NO"].ToTrim()))
                {
                    txtOrder.Text = drv["SORT_NO"].ToTrim();
                }

                CheckBox chkVisible = (CheckBox)e.Row.FindControl("chkVisible");
                if (chkVisible != null && !String.IsNullOrEmpty(drv["VISIBLE"].ToTrim()))
                {
                    chkVisible.Checked = drv["VISIBLE"].ToBoolean();
                }

                #endregion
            }
        }

        /// <summary>
        /// Setting EditIndex alone does not redraw the row; the rebind renders it with its edit
        /// template.
        /// </summary>
        protected void gvMail_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvMail.EditIndex = e.NewEditIndex;
            BindData();
        }

        protected void gvMail_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            // An EditIndex of -1 puts every row back into read-only display.
            gvMail.EditIndex = -1;
            BindData();
        }

        /// <summary>
        /// Reads the row's keys and edited values; Id falls back to 0 when the row has no keys. The
        /// header comes from a label, so Description is resent unchanged, and LinkId ties the
        /// detail to the template currently selected above.
        /// </summary>
        protected void gvMail_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            int Id = gvMail.DataKeys[e.RowIndex].Values.Count > 0 ? gvMail.DataKeys[e.RowIndex].Values[0].ToInt() : 0;
            string field = gvMail.DataKeys[e.RowIndex].Values.Count > 0 ? gvMail.DataKeys[e.RowIndex].Values[1].ToTrim() : "";

            GridViewRow row = gvMail.Rows[e.RowIndex];

            string Header = ((Label)row.FindControl("lblHeaderText")).Text;
            int SortNo = ((CustomTextBox)row.FindControl("txtOrder")).Text.ToInt();
            bool Visible = ((CheckBox)row.FindControl("chkVisible")).Checked;

            var entity = new MailTemplateDetailEntity
            {
                Id = Id,
                Field = field,
                LinkId = ddlTemplate.SelectedValue.ToInt(),
                Description = Header,
                SortNo = SortNo,
                Visible = Visible
            };

            Handler.Update(entity);

            // Leaves edit mode before rebinding so the saved values show read-only.
            gvMail.EditIndex = -1;
            BindData();
            MsgBox.Prompt(Page, "Record has been updated.");
        }

        protected void gvMail_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            int Id = gvMail.DataKeys[e.RowIndex].Values.Count > 0 ? gvMail.DataKeys[e.RowIndex].Values[0].ToInt() : 0;

            var entity = new MailTemplateDetailEntity { Id = Id };

            // A row with no key leaves Id at 0; nothing is deleted and no message is shown.
            if (entity.Id > 0)
            {
                Handler.Delete(entity);

                gvMail.EditIndex = -1;
                BindData();
                MsgBox.Prompt(Page, "Record has been deleted.");
            }
        }

        #endregion

        #region Button Events

        /// <summary>
        /// Opens the sub-form in insert mode and fills the header and claim code lists. The claim
        /// code list is enabled so a new code can be picked.
        /// </summary>
        protected void btnAddNew_Click(object sender, EventArgs e)
        {
            SetVisibleControl();

            btnSave.CommandName = "ADD";
            btnSave.Text = "Insert";

            BindTemplateDropDownList();
            ddlClaimCode.Enabled = true;
        }

        protected void btnEdit_Click(object sender, EventArgs e)
        {
            // Index 0 is the blank item FillDdlTemplateName inserts, so only a real template
            // passes.
            if (!(ddlTemplate.SelectedIndex > 0))
            {
                MsgBox.Prompt(Page, String.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "Template Name"));
                return;
            }

            SetVisibleControl();

            // The lists are bound before the stored template is loaded so SelectByValue below has
            // items to match.
            BindTemplateDropDownList();

            btnSave.CommandName = "EDIT";
            btnSave.Text = "Update";

            var param = new MailTemplateParam { Query = { Id = ddlTemplate.SelectedValue.ToInt() } };
            var result = Handler.GetEntity<MailTemplateEntity>(param);

            if (result != null)
            {
                txtTemplateName.Text = result.Name.Trim();
                WebUtil.SelectByValue(ddlHeader, result.LinkId.ToString());
                WebUtil.SelectByValue(ddlClaimCode, result.ClaimCode);
                // Locks the claim code in edit mode; btnSave_Click still sends the selected value.
                ddlClaimCode.Enabled = false;
            }
        }

        /// <summary>
        /// The browser confirm set in InitControls runs before this postback. The template list is
        /// refilled afterwards so the deleted entry no longer appears.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            if (!(ddlTemplate.SelectedIndex > 0))
            {
                MsgBox.Prompt(Page, String.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "Template Name"));
                return;
            }

            var objManager = new MailManager(Credential);
            objManager.DeleteTemplate(ddlTemplate.SelectedValue.ToInt());

            gvMail.EditIndex = -1;
            FillDdlTemplateName();
            BindData();

            MsgBox.Prompt(Page, "Record has been deleted.");
        }

        /// <summary>
        /// Both modes require a non-blank name. Any other CommandName skips the insert and update
        /// but still returns to the list and rebinds.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            #region Validation

            if (btnSave.CommandName.Equals("ADD") || btnSave.CommandName.Equals("EDIT"))
            {
                if (String.IsNullOrEmpty(txtTemplateName.Text.Trim()))
                {
                    MsgBox.Prompt(Page, String.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "Template Name"));
                    return;
                }
            }

            #endregion

            if (btnSave.CommandName.Equals("ADD"))
            {
                var objManager = new MailManager(Credential);
                var objTemplateManager = new TemplateManager(Credential, ClaimToken);

                // A claim code that already has a template stops the insert and leaves the form
                // open so the user can choose another.
                bool ds = objManager.IsTemplateExist(ddlClaimCode.SelectedValue.Trim());

                if (ds)
                {
                    MsgBox.Prompt(Page, String.Format("{0} is in use.", ddlClaimCode.SelectedItem.Text.Trim()));
                    return;
                }

                var entity = new MailTemplateEntity { LinkId = ddlHeader.SelectedValue.ToInt(), ClaimCode = ddlClaimCode.SelectedValue, Name = txtTemplateName.Text.Trim() };
                // Reads the template definitions for the chosen claim code from the XML file that
                // WebPathUtil maps to a server path. They are inserted together with the new
                // template.
                var templates = objTemplateManager.GetTemplateByClaimCode(WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath), ddlClaimCode.SelectedValue);

                objManager.InsertTemplate(entity, templates);
                MsgBox.Prompt(Page, "Record has been inserted.");
            }

            if (btnSave.CommandName.Equals("EDIT"))
            {
                var objManager = new MailManager(Credential);

                // Same in-use check as insert, but the current template's Id is passed as well.
                bool ds = objManager.IsTemplateExist(ddlClaimCode.SelectedValue.Trim(), ddlTemplate.SelectedValue.ToInt());

                if (ds)
                {
                    MsgBox.Prompt(Page, String.Format("{0} is in use.", ddlClaimCode.SelectedItem.Text.Trim()));
                    return;
                }

                var entity = new MailTemplateEntity
                {
                    Id = ddlTemplate.SelectedValue.ToInt(),
                    LinkId = ddlHeader.SelectedValue.ToInt(),
                    Name = txtTemplateName.Text.Trim(),
                    ClaimCode = ddlClaimCode.SelectedValue
                };

                Handler.Update(entity);
                MsgBox.Prompt(Page, "Record has been updated.");
            }

            // Returns to the list and refills the dropdown so a new or renamed template is listed.
            BackToMain();
            FillDdlTemplateName();
            BindData();
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            BackToMain();
        }

        #endregion

        #region DropDownList Events

        protected void ddlTemplate_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A row left in edit mode would not match the other template's rows, so edit mode is
            // cleared before reloading.
            gvMail.EditIndex = -1;
            BindData();

        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Loads the selected template's detail rows sorted by SortNo ascending. With the blank
        /// item selected it binds an empty DataTable, so the grid shows no rows.
        /// </summary>
        private void BindData()
        {
            var param = new MailTemplateDetailParam
            {
                Field = MailTemplateDetailParam.Fields.All,
                Query = { LinkId = ddlTemplate.SelectedValue.ToInt() },
                OrderBy = MailTemplateDetailParam.OrderBys.SortNoASC
            };

            gvMail.DataSource = ddlTemplate.SelectedIndex > 0 ? (object)Handler.Get<MailTemplateDetailEntity>(param) : new DataTable();
            gvMail.DataBind();
            // Makes the header row render in a thead section.
            gvMail.HeaderRow.TableSection = TableRowSection.TableHeader;
        }

        /// <summary>
        /// Fills the list with the MAILTEMPLATE entries, using CODE as the value and DESC as the
        /// text, and then puts a blank item at index 0. The SelectedIndex &gt; 0 checks treat that
        /// item as "no template".
        /// </summary>
        private void FillDdlTemplateName()
        {
            var objManager = new DropDownListManager(Credential, ClaimToken);
            var ds = objManager.Get("MAILTEMPLATE");
            var dt = ds.ToTable();

            BindDdl(ddlTemplate, dt, false, "CODE", "DESC");
            ddlTemplate.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// The header choices come from the MAILHEADER list; the claim code choices come from the
        /// categories of group "MED".
        /// </summary>
        private void BindTemplateDropDownList()
        {
            string groupCode = "MED";
            var objManager = new DropDownListManager(Credential, ClaimToken);
            var ds = objManager.Get("MAILHEADER");
            BindDdl(ddlHeader, ds.ToTable(), false, "CODE", "DESC");

            BindDdl(ddlClaimCode, objManager.GetCategory(groupCode), false, "CODE", "DESC");
        }

        /// <summary>
        /// Marks the response not to be cached and hides the page when no role is set. Otherwise it
        /// records the page location and adds a confirm dialog to the delete button; cancelling the
        /// dialog cancels the postback.
        /// </summary>
        private void InitControls()
        {
            WebUtil.SetNoCache(this);

            if (String.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
            }
            else
            {
                SignInToken.Location = "Mail Template Setup";
                btnDelete.OnClientClick = "return confirm('Are you sure you want to delete?');";
            }
        }

        private void BackToMain()
        {
            txtTemplateName.Text = String.Empty;
            mainHeader.Visible = true;
            mainContent.Visible = true;
            subHeader.Visible = false;
        }

        private void SetVisibleControl()
        {
            mainHeader.Visible = false;
            mainContent.Visible = false;
            subHeader.Visible = true;
        }

        #endregion
    }
}
