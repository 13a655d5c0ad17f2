/*
 * Maintains mail headers and the detail rows (table, field, description) attached to each one. The
 * ddlHeader selection drives everything: BindData loads the selected header's detail rows into
 * gvMail, the grid's edit, update and delete events change single rows through Handler, and each
 * change is followed by a rebind. A second panel (subHeader) adds or renames a header, and
 * btnSave.CommandName, set to ADD or EDIT by the button that opened the panel, tells btnSave_Click
 * which branch to run. ddlHeader must be filled before BindData, because BindData treats index 0
 * as "no header".
 */
using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Web.Base.Core;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
using Lorrerex.Web.Misc.MsgBoxs;
using System.Web.UI.WebControls;
using Lorrerex.Solution.Claim.Core;

namespace Lorrerex.Solution.Claim.Web.Base.Setup
{
    [Role("admin")]
    public partial class BaseMailHeaderSetup : BasePage
    {
        #region "Events"

        /// <summary>
        /// InitControls runs before the role check, so the no-cache setting and the delete
        /// confirmation are applied on every request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();

            // Only the roles hr and admin get past this point; any other role, including an empty
            // one, hides the page and skips binding.
            switch (Credential.Role)
            {
                case "hr": break;
                case "admin": break;
                default:
                    {
                        Page.Visible = false;
                        return;
                    }
            }

            // The header list and grid are bound only on the first load; postbacks rely on view
            // state and on the event handlers rebinding.
            if (!Page.IsPostBack)
            {
                FillDdlHeaderName();
                BindData();
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        protected void gvMail_RowCommand(object sender, GridViewCommandEventArgs e)
        {
        }

        /// <summary>
        /// Whether a row shows its labels or its edit drop-downs depends on the grid template, so
        /// every FindControl result is null-checked before use.
        /// </summary>
        protected void gvMail_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType != DataControlRowType.DataRow) return;

            var rv = (DataRowView)e.Row.DataItem;

            Label lblTable = (Label)e.Row.FindControl("lblTable");
            if (lblTable != null && !string.IsNullOrEmpty(rv["TABLE"].ToTrim()))
            {
                lblTable.Text = rv["TABLE"].ToTrim();
            }

            DropDownList ddlTable = (DropDownList)e.Row.FindControl("ddlTable");
            if (ddlTable != null)
            {
                // A blank first entry is selected by default, so the empty row added by
                // BindData(true) starts with no table; SelectByValue then picks the stored table
                // when the row has one.
                BindDdl(ddlTable, Resource.GetMailHeaderTable, false);
                ddlTable.Items.Insert(0, new ListItem("", ""));
                ddlTable.SelectedIndex = 0;
                WebUtil.SelectByValue(ddlTable, rv["TABLE"].ToTrim());
            }

            Label lblField = (Label)e.Row.FindControl("lblField");
            // The raw FIELD code is mapped to display text through the dictionary for the row's
            // table. A table other than EMPLOYEE or MEDICAL leaves the label unchanged.
            if (lblTable != null && lblField != null && !string.IsNullOrEmpty(rv["FIELD"].ToTrim()))
            {
                switch (lblTable.Text)
                {
                    case "EMPLOYEE":
                        lblField.Text = Resource.GetMailHeaderEmpTable.GetValueOrDefault(rv["FIELD"].ToTrim());
                        break;
                    case "MEDICAL":
                        lblField.Text = Resource.GetMailHeaderTransTable.GetValueOrDefault(rv["FIELD"].ToTrim());
                        break;
                }
            }

            DropDownList ddlField = (DropDownList)e.Row.FindControl("ddlField");
            if (ddlTable != null && ddlField != null)
            {
                // This must come after the table selection above, because the field list depends
                // on ddlTable.SelectedValue. For example, TABLE "MEDICAL" loads the
                // GetMailHeaderTransTable entries.
                FillDdlField(ddlField, ddlTable.SelectedValue);
                ddlField.SelectedIndex = 0;
                WebUtil.SelectByValue(ddlField, rv["FIELD"].ToTrim());
            }

            Label lblDesc = (Label)e.Row.FindControl("lblDesc");
            if (lblDesc != null && !string.IsNullOrEmpty(rv["DESC"].ToTrim()))
            {
                lblDesc.Text = rv["DESC"].ToTrim();
            }

            TextBox txtDesc = (TextBox)e.Row.FindControl("txtDesc");
            if (txtDesc != null && !string.IsNullOrEmpty(rv["DESC"].ToTrim())) 
            {
                txtDesc.Text = rv["DESC"].ToTrim();
            }
        }

        /// <summary>
        /// The edit template is rendered only after rebinding with the new EditIndex.
        /// </summary>
        protected void gvMail_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvMail.EditIndex = e.NewEditIndex;
            BindData();
        }

        protected void gvMail_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvMail.EditIndex = -1;
            BindData();
        }

        /// <summary>
        /// A row whose first data key does not give a positive id is inserted, not updated. LinkId
        /// ties the row to whichever header is currently selected in ddlHeader.
        /// </summary>
        protected void gvMail_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            var id = gvMail.DataKeys[e.RowIndex].Values.Count > 0 ? gvMail.DataKeys[e.RowIndex].Values[0].ToInt() : 0;
            var row = gvMail.Rows[e.RowIndex];
            var entity = new MailHeaderDetailEntity
            {
                Id = id,
                LinkId = ddlHeader.SelectedValue.ToInt(),
                ColumnTable = ((DropDownList)row.FindControl("ddlTable")).SelectedValue,
                ColumnField = ((DropDownList)row.FindControl("ddlField")).SelectedValue,
                ColumnDescription = ((TextBox)row.FindControl("txtDesc")).Text
            };

            if (entity.Id > 0)
                Handler.Update<MailHeaderDetailEntity>(entity);
            else
                Handler.Insert<MailHeaderDetailEntity>(entity);

            gvMail.EditIndex = -1;
            BindData();

            // The message is chosen by the same Id test as the save, so a new row reports
            // "inserted".
            MsgBox.Prompt(Page, entity.Id > 0 ? "Record has been updated." : "Record has been inserted.");
        }

        protected void gvMail_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            var id = gvMail.DataKeys[e.RowIndex].Values.Count > 0 ? gvMail.DataKeys[e.RowIndex].Values[0].ToInt() : 0;
            var entity = new MailHeaderDetailEntity { Id = id };

            // A row without a positive id, such as the blank insert row, is neither deleted nor
            // reported.
            if (entity.Id > 0)
            {
                Handler.Delete<MailHeaderDetailEntity>(entity);
                gvMail.EditIndex = -1;
                BindData();

                MsgBox.Prompt(Page, "Record has been deleted.");
            }
        }

        /// <summary>
        /// A detail row needs a header to link to, so adding a row is refused until a real header
        /// is chosen.
        /// </summary>
        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            if (ddlHeader.SelectedIndex <= 0)
            {
                MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "Header Name"));
                return;
            }

            // BindData(true) puts a blank row at the top and opens it in edit mode.
            BindData(true);
        }

        /// <summary>
        /// ADD makes btnSave_Click insert a new header instead of renaming one.
        /// </summary>
        protected void btnAddNew_Click(object sender, EventArgs e)
        {
            SetVisibleControl();

            btnSave.CommandName = "ADD";
            btnSave.Text = "Insert";
        }

        protected void btnEdit_Click(object sender, EventArgs e)
        {
            if (ddlHeader.SelectedIndex <= 0)
            {
                MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "Header Name"));
                return;
            }

            SetVisibleControl();

            btnSave.CommandName = "EDIT";
            btnSave.Text = "Update";

            // The current name is loaded into the text box so the header can be renamed; if no
            // entity comes back, the box keeps its text.
            var param = new MailHeaderParam { Query = { Id = ddlHeader.SelectedValue.ToInt() } };
            var entity = Handler.GetEntity<MailHeaderEntity>(param);

            if (entity != null)
            {
                txtHeaderName.Text = entity.Name.ToTrim();
            }
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            if (ddlHeader.SelectedIndex <= 0)
            {
                MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "Header Name"));
                return;
            }

            // The header is deleted through MailManager. The list is refilled before BindData so
            // the grid follows the refreshed selection.
            MailManager manager = new MailManager(Credential);
            manager.DeleteHeader(ddlHeader.SelectedValue.ToInt());

            gvMail.EditIndex = -1;
            FillDdlHeaderName();
            BindData();
            MsgBox.Prompt(Page, "Record has been deleted.");
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            #region "Validate"

            // Both commands require a non-blank trimmed name before anything is saved.
            if (btnSave.CommandName.Equals("ADD") || btnSave.CommandName.Equals("EDIT"))
            {
                if (string.IsNullOrEmpty(txtHeaderName.Text.Trim()))
                {
                    MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "Header Name"));
                    return;
                }
            }

            #endregion

            MailManager manager = new MailManager(Credential);

            if (btnSave.CommandName.Equals("ADD"))
            {
                #region "Insert"

                // The ADD check passes the trimmed name as typed, while the EDIT check below
                // passes it upper-cased together with the selected id.
                bool isRecordExist = manager.IsHeaderNameExist(txtHeaderName.Text.Trim());

                if (isRecordExist)
                {
                    MsgBox.Prompt(Page, string.Format("{0} is in use.", txtHeaderName.Text.Trim()));
                    return;
                }

                // Id is left unset here, so Handler.Insert creates a new header.
                MailHeaderEntity entity = new MailHeaderEntity { Name = txtHeaderName.Text.Trim() };
                Handler.Insert<MailHeaderEntity>(entity);

                MsgBox.Prompt(Page, "Record has been inserted.");

                #endregion
            }

            if (btnSave.CommandName.Equals("EDIT"))
            {
                #region "Update"

                bool isRecordExist = manager.IsHeaderNameExist(txtHeaderName.Text.Trim().ToUpper(), ddlHeader.SelectedValue.ToInt());
                if (isRecordExist)
                {
                    MsgBox.Prompt(Page, "Same record exists.");
                    return;
                }

                MailHeaderEntity entity = new MailHeaderEntity { Id = ddlHeader.SelectedValue.ToInt(), Name = txtHeaderName.Text.Trim() };
                Handler.Update<MailHeaderEntity>(entity);

                MsgBox.Prompt(Page, "Record has been updated.");

                #endregion
            }

            // Early returns on a blank or duplicate name skip this step, so the panel stays open
            // with the typed text.
            BackToMain();
            FillDdlHeaderName();
            BindData();
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            BackToMain();
        }

        protected void ddlHeader_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Switching headers drops any open edit row, because EditIndex would otherwise point
            // into the new header's rows.
            gvMail.EditIndex = -1;
            BindData();
        }

        /// <summary>
        /// Only the row being edited has a ddlTable whose change matters, and BindDdlField reads
        /// that row.
        /// </summary>
        protected void ddlTable_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindDdlField();
        }

        #endregion

        #region "Methods"

        /// <summary>
        /// Index 0 is the blank entry, so SelectedIndex &gt; 0 means a real header is chosen;
        /// otherwise an empty table is bound.
        /// </summary>
        private void BindData(bool isInserting = false)
        {
            if (ddlHeader.SelectedIndex > 0)
            {
                var param = new MailHeaderDetailParam { Query = { LinkId = ddlHeader.SelectedValue.ToInt() }, OrderBy = MailHeaderDetailParam.OrderBys.Id };
                DataTable dt = Handler.Get<MailHeaderDetailEntity>(param);

                if (isInserting)
                {
                    // The blank DataRow at index 0, with EditIndex 0, shows as an empty editable
                    // row. Saving it goes through gvMail_RowUpdating as an insert.
                    dt.Rows.InsertAt(dt.NewRow(), 0); // insert datarow at 0 index
                    gvMail.EditIndex = 0; // show textboxs in gridview
                }

                gvMail.DataSource = dt;
            }
            else
            {
                gvMail.DataSource = new DataTable();
            }

            gvMail.DataBind();
            // The header row is emitted inside thead rather than tbody.
            gvMail.HeaderRow.TableSection = TableRowSection.TableHeader; // thead
        }

        private void BindDdlField()
        {
            // With no row in edit mode (EditIndex -1), there is no field list to refresh.
            if (gvMail.EditIndex > -1)
            {
                GridViewRow editRow = gvMail.Rows[gvMail.EditIndex];
                var tableName = ((DropDownList)editRow.FindControl("ddlTable")).SelectedValue;
                DropDownList ddlField = (DropDownList)editRow.FindControl("ddlField");

                FillDdlField(ddlField, tableName);
            }
        }

        private void FillDdlHeaderName()
        {
            // CODE becomes the item value, which the page parses as the header id, and DESC
            // becomes the shown text.
            DropDownListManager manager = new DropDownListManager(Credential, ClaimToken);
            DataTable dt = manager.Get("MAILHEADER", null).ToTable();

            BindDdl(ddlHeader, dt, false, "CODE", "DESC");
            // This blank first item is what every SelectedIndex <= 0 check treats as "no header".
            ddlHeader.Items.Insert(0, new ListItem("", ""));
        }

        private void FillDdlField(DropDownList ddlField, string tableName)
        {
            // For a table other than EMPLOYEE or MEDICAL nothing is bound, and only the blank item
            // is added.
            switch (tableName)
            {
                case "EMPLOYEE":
                    BindDdl(ddlField, Resource.GetMailHeaderEmpTable, false);
                    break;
                case "MEDICAL":
                    BindDdl(ddlField, Resource.GetMailHeaderTransTable, false);
                    break;
            }
            ddlField.Items.Insert(0, new ListItem("", ""));
        }

        private void InitControls()
        {
            WebUtil.SetNoCache(this);

            // An empty role hides the page here. The role switch in Page_Load then ends the
            // request too.
            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
            }
            else
            {
                SignInToken.Location = "Mail Header Setup";
                // The browser confirm dialog must return true before the delete postback is sent.
                btnDelete.OnClientClick = "return confirm('Are you sure you want to delete?');";
            }
        }

        /// <summary>
        /// Clears the name box and shows the header list and grid again, hiding the name-entry
        /// panel.
        /// </summary>
        private void BackToMain()
        {
            txtHeaderName.Text = string.Empty;
            mainHeader.Visible = true;
            mainContent.Visible = true;
            subHeader.Visible = false;
        }

        /// <summary>
        /// Shows only the name-entry panel, hiding the header list and grid.
        /// </summary>
        private void SetVisibleControl()
        {
            mainHeader.Visible = false;
            mainContent.Visible = false;
            subHeader.Visible = true;
        }

        #endregion
    }
}
