/*
 * Manages email templates and the display columns each template shows. The top section (divTop)
 * lists templates and shows a grid of the selected template's display columns, whose rows can be
 * edited or deleted. The Add and Edit buttons hide that section and show divSetup, fill its style,
 * header and claim-code lists, and set btnCommand's CommandName to ADD or EDIT. btn_Click reads
 * that CommandName to insert or update, then redirects back to this page, and deleting a template
 * redirects the same way. Handlers wrap adapter calls in OpenDB and CloseDB on the shared DbConn.
 * BindTemplateDropDownList opens no connection itself, while BindData opens and closes its own.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim
{
    public class EmailTemplateSetup : BasePage
    {
        protected HtmlForm form1;
        protected ucPageNavigation ucPageNavigation1;
        protected HtmlGenericControl divTop;
        protected DropDownList ddlTemplateName;
        protected Button btnAddTemplate;
        protected Button btnEditTemplate;
        protected Button btnDeleteTemplate;
        protected GridView gvTemplate;
        protected TSButton btnAddRow;
        protected HtmlGenericControl divSetup;
        protected TextBox txtTemplateName;
        protected HtmlTableRow trContent;
        protected TextBox txtEmailContent;
        protected DropDownList ddlClaimCode;
        protected DropDownList ddlHeader;
        protected DropDownList ddlStyle;
        protected TSButton btnCommand;
        protected TSButton btnBack;

        #region PageEvents

        /// <summary>
        /// On the first load the template list is filled before the grid is bound, because BindData
        /// reads the selected template. The list has no blank item, so its first template starts
        /// selected.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitializeControl();
            if (!IsPostBack)
            {
                FillDdlTemplate();
                BindData();
            }
        }

        #endregion

        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);
        }

        #region GridView Events

        protected void gvTemplate_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvTemplate.EditIndex = e.NewEditIndex;
            BindData();
        }
        /// <summary>
        /// These indexes must match the grid's column layout. Cells 0 and 1 hold the delete and
        /// edit links, which RowDataBound reads by position.
        /// </summary>
        private const int ColTextCol = 2;  //"Column Text"
        private const int DisplayOrderCol = 3; //"Display Order"
        private const int VisibilityCol = 4; //"Visibility"

        protected void gvTemplate_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            var dRow = (DataRowView)e.Row.DataItem;
            if (e.Row.RowType == DataControlRowType.DataRow && dRow != null)
            {
                var deleteLink = (LinkButton)e.Row.Cells[0].Controls[0];
                var editLink = (LinkButton)e.Row.Cells[1].Controls[0];

                // While a row is being edited, only that row keeps its edit and delete links, so
                // no other row can be acted on mid-edit.
                if (gvTemplate.EditIndex > -1)
                {
                    editLink.Visible = (gvTemplate.EditIndex == e.Row.RowIndex);
                    deleteLink.Visible = (gvTemplate.EditIndex == e.Row.RowIndex);
                }
                else
                {
                    editLink.Attributes.Add("OnClick", "return confirm('Are you sure you want to delete?');");
                }

                // Replace boolean with Yes or No
                var lblDisplay = (Label)e.Row.Cells[VisibilityCol].FindControl("lblDisplay");
                if (lblDisplay != null)
                {
                    lblDisplay.Text = Helper.ReturnYesNo(lblDisplay.Text.Trim());
                }
            }
        }

        protected void gvTemplate_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvTemplate.EditIndex = -1;
            BindData();
        }

        /// <summary>
        /// The column text comes from a Label, so it stays read-only even while the row is edited,
        /// and the order comes from the numeric edit control. The template ID comes from the
        /// dropdown, and the column ID and name come from DataKeys slots 0 and 1. Controls[1] skips
        /// the literal that usually sits at index 0 of a template cell.
        /// </summary>
        protected void gvTemplate_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            GridViewRow grdrw = gvTemplate.Rows[e.RowIndex];
            var adapter = new EmailDisplayColumnAdapter();

            OpenDB();

            var item = new EmailDisplayColItem
                           {
                               sDisplayColText = ((Label)(grdrw.Cells[ColTextCol].Controls[1])).Text.Trim(),
                               iDisplayColOrder =
                                   ((WebNumericEdit)(grdrw.Cells[DisplayOrderCol].Controls[1])).Text.Trim().ToInt32(),
                               iEmailTemptId = ddlTemplateName.SelectedValue.ToInt32(),
                               bDisplay = ((CheckBox)(grdrw.Cells[VisibilityCol].Controls[1])).Checked,

                               iDisplayColId = gvTemplate.DataKeys[e.RowIndex].Values[0].ToString().ToInt32(),

                               sDisplayColName = gvTemplate.DataKeys[e.RowIndex].Values[1].ToString().Trim()
                           };

            if (!adapter.Update(ref DbConn, item))
            {
                MsgBox.MsgPrompt(Page, "Error Caught : Update Record.");
                CloseDB();
                return;
            }

            MsgBox.MsgPrompt(Page, "Record Updated Successfully.");
            CloseDB();
            // Resetting the edit index before rebinding returns the grid to read-only rows that
            // show the saved values.
            gvTemplate.EditIndex = -1;
            BindData();

        }

        /// <summary>
        /// Deletes the display column whose ID is in DataKeys slot 0 and rebinds on success. On
        /// failure the grid is left as it was.
        /// </summary>
        protected void gvTemplate_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            string strId = gvTemplate.DataKeys[e.RowIndex].Values[0].ToString().Trim().ToUpper();

            var adapter = new EmailDisplayColumnAdapter();

            OpenDB();
            if (!adapter.Delete(ref DbConn, strId.ToInt32()))
            {
                MsgBox.MsgPrompt(Page, "Error Caught : Delete Record.");
                CloseDB();
                return;
            }
            MsgBox.MsgPrompt(Page, "Record Deleted Successfully.");
            CloseDB();
            BindData();

        }

        #endregion

        #region Functions

        /// <summary>
        /// Opens and closes its own connection, so callers close theirs first, as the handlers here
        /// do. An empty result binds null and shows no rows.
        /// </summary>
        private void BindData()
        {
            OpenDB();

            var adapter = new EmailDisplayColumnAdapter();
            IEnumerable<EmailDisplayColItem> item = adapter.GetEmailDisplayColItem(ref DbConn, ddlTemplateName.SelectedValue.ToInt32());
            DataTable dt = null;

            if (item != null && item.Any())
            {
                dt = item.IEnumToDt();
            }

            gvTemplate.DataSource = dt;
            gvTemplate.DataBind();
            CloseDB();
        }

        private void FillDdlTemplate()
        {
            OpenDB();
            var dll = new DropDownListDataManager();
            ddlTemplateName.DataSource = dll.GetDropDownListCat(ref DbConn, "EMAILTEMPLATE", string.Empty);
            ddlTemplateName.DataBind();

            CloseDB();
        }

        /// <summary>
        /// Uses the connection the caller has already opened. The lists are cleared first, so
        /// repeated Add or Edit clicks do not pile up items. If no EMAILSTYLE entries exist,
        /// default styles are inserted and the list is read again.
        /// </summary>
        private void BindTemplateDropDownList()
        {
            var dll = new DropDownListDataManager();

            ddlStyle.Items.Clear();
            ddlHeader.Items.Clear();
            ddlClaimCode.Items.Clear();

            var dt = dll.GetDropDownListCat(ref DbConn, "EMAILSTYLE", string.Empty).Table;
            dt = Helper.TrimDt(dt);
            if (dt == null || dt.Rows.Count < 1)
            {
                var stleAdapter = new EmailStyleAdapter();
                if (stleAdapter.Insert(ref DbConn))
                {
                    dt = dll.GetDropDownListCat(ref DbConn, "EMAILSTYLE", string.Empty).Table;
                    dt = Helper.TrimDt(dt);
                }
            }

            ddlStyle.DataSource = dt;
            ddlStyle.DataBind();


            ddlHeader.DataSource = Helper.TrimDt(dll.GetDropDownListCat(ref DbConn, "EMAILHEADER", string.Empty).Table);
            ddlHeader.DataBind();

            ddlClaimCode.DataSource = Helper.TrimDt(dll.GetDropDownListCat(ref DbConn, "MED", string.Empty).Table);
            ddlClaimCode.DataBind();
        }

        #endregion

        #region GridView

        protected void ddlTemplateName_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Leaving edit mode matters because the old edit index points at a row of the previous
            // template's grid.
            gvTemplate.EditIndex = -1;
            BindData();
        }

        protected void btnAddRow_Click(object sender, EventArgs e)
        {

        }

        #endregion

        #region Template Setup

        /// <summary>
        /// ADD and EDIT both need a template name. IsNullOrEmpty lets a name of only spaces
        /// through. ADD loads the claim template data for the chosen claim code and passes it to
        /// Insert together with the name, content, style and header. EDIT updates the template
        /// still selected in ddlTemplateName, because the list keeps its selection across the
        /// postback that opened the setup section.
        /// </summary>
        protected void btn_Click(object sender, EventArgs e)
        {
            var adapter = new EmailTemplateAdapter();
            var adapterClmTmplt = new ClaimTemplateAdapter();

            OpenDB();
            var strMessage = string.Empty;

            if (btnCommand.CommandName == "ADD" || btnCommand.CommandName == "EDIT")
            {
                if (string.IsNullOrEmpty(txtTemplateName.Text))
                {
                    MsgBox.MsgPrompt(Page, "Template Name Cannot be empty.");
                    CloseDB();
                    return;
                }
            }

            switch (btnCommand.CommandName)
            {
                case "ADD":
                    DataSet dsTemplate = adapterClmTmplt.GetTemplateByClaimCode(ref DbConn,
                                                                                PathHelper.eClaimServerMapPath,
                                                                                ddlClaimCode.SelectedValue.Trim());

                    if (!adapter.Insert(ref DbConn, ddlClaimCode.SelectedValue.Trim(), txtTemplateName.Text, txtEmailContent.Text,
                                      ddlStyle.SelectedValue.Trim(), ddlHeader.SelectedValue.Trim(), dsTemplate))
                    {
                        MsgBox.MsgPrompt(Page, "Error Caught : Insert Email Header.");
                        CloseDB();
                        return;
                    }

                    strMessage = "Record Added Successfully.";
                    break;
                case "EDIT":

                    EmailTemplateItem item = new EmailTemplateItem
                    {
                        sEmailTemplateName = txtTemplateName.Text.Trim(),
                        sEmailContent = txtEmailContent.Text.Trim(),
                        sClaimCode = ddlClaimCode.SelectedValue.TrimEnd(),
                        iEmailStyleFID = ddlStyle.SelectedValue.TrimEnd().ToInt32(),
                        iEmailHeaderFid = ddlHeader.SelectedValue.TrimEnd().ToInt32(),
                        iEmailTemplateID = ddlTemplateName.SelectedValue.ToInt32()
                    };

                    if (!adapter.Update(ref DbConn, item))
                    {
                        MsgBox.MsgPrompt(Page, "Error Caught : Update Record.");
                        CloseDB();
                        return;
                    }

                    strMessage = "Record Updated Successfully.";
                    break;
            }

            // Redirecting to this page reloads the template list, so an added or renamed template
            // appears.
            MsgBox.PromptAndRedirect(Page, strMessage, "EmailTemplateSetup.aspx");


            txtTemplateName.Text = string.Empty;
            txtEmailContent.Text = string.Empty;

            divSetup.Visible = false;
            divTop.Visible = true;

            CloseDB();
        }

        /// <summary>
        /// Switches to the setup section in add mode and fills its lists under a connection opened
        /// and closed here.
        /// </summary>
        protected void btnAddTemplate_Click(object sender, EventArgs e)
        {
            divTop.Visible = false;
            divSetup.Visible = true;

            btnCommand.CommandName = "ADD";
            btnCommand.Text = "Add New";

            OpenDB();
            BindTemplateDropDownList();
            CloseDB();
        }

        /// <summary>
        /// BindTemplateDropDownList must run before SelectByValue because it clears and refills
        /// those lists. If the template is not found, the text boxes keep their current text while
        /// the command stays EDIT. Disabling the claim-code list stops the claim code from changing
        /// during an edit.
        /// </summary>
        protected void btnEditTemplate_Click(object sender, EventArgs e)
        {
            var adapter = new EmailTemplateAdapter();

            OpenDB();
            BindTemplateDropDownList();

            divTop.Visible = false;
            divSetup.Visible = true;

            btnCommand.CommandName = "EDIT";
            btnCommand.Text = "Update";

            IEnumerable<EmailTemplateItem> item = adapter.GetEmailTemplateItem(ref DbConn, ddlTemplateName.SelectedValue.ToInt32());
            DataTable dt = null;

            if (item != null && item.Any())
            {
                dt = item.IEnumToDt();
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                txtTemplateName.Text = dt.Rows[0]["sEmailTemplateName"].ToString().Trim();
                txtEmailContent.Text = dt.Rows[0]["sEmailContent"].ToString().Trim();
                ControlUtil.SelectByValue(ddlClaimCode, dt.Rows[0]["sClaimCode"].ToString().Trim());
                ControlUtil.SelectByValue(ddlStyle, dt.Rows[0]["iEmailStyleFID"].ToString().Trim());
                ControlUtil.SelectByValue(ddlHeader, dt.Rows[0]["iEmailHeaderFID"].ToString().Trim());
                ddlClaimCode.Enabled = false;
            }
            CloseDB();
        }

        /// <summary>
        /// Deletes the template selected in the top list. On success the redirect reloads the page,
        /// so the list no longer shows it.
        /// </summary>
        protected void btnDeleteTemplate_Click(object sender, EventArgs e)
        {
            var adapter = new EmailTemplateAdapter();

            OpenDB();

            if (!adapter.Delete(ref DbConn, ddlTemplateName.SelectedValue.ToInt32()))
            {
                MsgBox.MsgPrompt(Page, "Error Caught : Deleting Record.");
                CloseDB();
                return;
            }

            MsgBox.PromptAndRedirect(Page, "Record Deleted Successfully.", "EmailTemplateSetup.aspx");
            CloseDB();
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            // Redirecting to the same URL starts a fresh GET, which drops the postback state and
            // shows the top section with the first template again.
            Response.Redirect(Request.RawUrl);
        }

        #endregion

    }
}
