/*
 * Maintains email headers, and the columns of the selected header, through a header dropdown, a
 * setup panel and an editable grid. Each request opens the connection and rebuilds the EMPLOYEE
 * and MEDICAL field lists in dsFieldTable. On first load it also calls CheckEmailHeader, fills the
 * header dropdown and binds the grid. The grid and button handlers open the connection, call an
 * adapter, then rebind through BindData, which needs the connection open and reads the header
 * chosen in ddlHeaderName. The field lists feed both the field dropdown of the row being edited
 * and the read-only field labels.
 */
namespace Lorrerex.eSolution.eClaim
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Web.UI.WebControls;
    using Business;
    using Class;
    using Controls;
    using Core;
    using Data;
    using Lorrerex.WebUtil;

    public partial class EmailHeaderSetup : BasePage
    {
        /// <summary>
        /// Cell positions in each grid row: cells 0 and 1 hold the edit and delete links, followed
        /// by table, field and description. The edit-row code reads Controls[1] of these cells, so
        /// a change to the column order in the markup breaks it.
        /// </summary>
        private const int TableFromCol = 2;
        private const int FieldCol = 3;
        private const int DescCol = 4;
        /// <summary>
        /// GetFieldTable rebuilds this on every request, with one table of field IDs and names per
        /// source table. Lookups by the names EMPLOYEE and MEDICAL depend on the adapter giving its
        /// tables those names.
        /// </summary>
        private DataSet dsFieldTable;

        protected void Page_Load(object sender, EventArgs e)
        {
            this.OpenDB();
            // The field lists load before any branch, because the first-load row binding and the
            // table-change rebind in InitializeControl both read them.
            this.GetFieldTable();
            if (!this.IsPostBack)
            {
                this.CheckDefaultHeader();
                this.FillDdlHeader();
                this.BindData();
            }
            // InitializeControl runs on every request, after any first-load binding, so the delete
            // confirmation and the field rebind also apply on postbacks.
            this.InitializeControl();
            this.CloseDB();
        }

        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);
            this.btnDeleteHeader.OnClientClick = "return confirm('Are you sure you want to delete?');";
            // __EVENTTARGET carries the ID of the control that raised the postback. A target
            // inside gvEmailHeader that contains ddlTable means the table dropdown of the edit row
            // changed, so the field list must follow it. Example: choosing EMPLOYEE rebinds
            // ddlField with the EMPLOYEE fields.
            string evtTarget = this.Request.Form["__EVENTTARGET"] ?? "";
            if (!string.IsNullOrEmpty(evtTarget) && evtTarget.Contains("gvEmailHeader") && evtTarget.Contains("ddlTable"))
            {
                this.BindFieldTable();
            }
        }

        protected void CheckDefaultHeader()
        {
            var iniAdapter = new InitializationAdapter();
            iniAdapter.CheckEmailHeader(ref this.DbConn);
        }

        /// <summary>
        /// Rebinds the edit row's field dropdown to the fields of the table now chosen in that row,
        /// and does nothing when no row is being edited. Any value other than MEDICAL, including an
        /// empty one, selects the EMPLOYEE fields.
        /// </summary>
        private void BindFieldTable()
        {
            if (this.gvEmailHeader.EditIndex > -1)
            {
                GridViewRow gvRow = this.gvEmailHeader.Rows[this.gvEmailHeader.EditIndex];
                string sTable = ((DropDownList)gvRow.Cells[TableFromCol].Controls[1]).SelectedValue;
                var ddlField = (DropDownList)gvRow.Cells[FieldCol].Controls[1];
                ddlField.DataTextField = "NAME";
                ddlField.DataValueField = "ID";
                ddlField.DataSource = sTable == "MEDICAL" ? this.dsFieldTable.Tables["MEDICAL"].DefaultView : this.dsFieldTable.Tables["EMPLOYEE"].DefaultView;
                ddlField.DataBind();
            }
        }

        /// <summary>
        /// The grid keeps no data source between postbacks, so each change of EditIndex is followed
        /// by BindData to render the rows in their new mode.
        /// </summary>
        protected void gvEmailHeader_RowEditing(object sender, GridViewEditEventArgs e)
        {
            this.gvEmailHeader.EditIndex = e.NewEditIndex;
            this.OpenDB();
            this.BindData();
            this.CloseDB();
        }

        /// <summary>
        /// Shapes each data row in three ways: link visibility and delete confirmation by edit
        /// state, the field dropdown for the edit row, and field names in place of IDs in read-only
        /// rows.
        /// </summary>
        protected void gvEmailHeader_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var lnkEdit = (LinkButton)e.Row.Cells[0].Controls[0];
                var lnkDelete = (LinkButton)e.Row.Cells[1].Controls[0];
                // While a row is being edited, only that row keeps its links, so no other row can
                // be edited or deleted until the edit ends.
                if (this.gvEmailHeader.EditIndex > -1)
                {
                    lnkDelete.Visible = this.gvEmailHeader.EditIndex == e.Row.RowIndex;
                    lnkEdit.Visible = this.gvEmailHeader.EditIndex == e.Row.RowIndex;
                }
                else
                {
                    lnkDelete.Attributes.Add("OnClick", "return confirm('Are you sure you want to delete?');");
                }

                var drv = (DataRowView)e.Row.DataItem;
                string sTable = drv["sTable"].ToString();
                // A row with no table yet is treated as MEDICAL when its field list is chosen.
                if (string.IsNullOrEmpty(sTable)) sTable = "MEDICAL";
                if (this.gvEmailHeader.EditIndex > -1)
                {
                    if (!string.IsNullOrEmpty(sTable))
                    {
                        // FindControl returns null in rows rendered with the read-only template,
                        // so only the edit row passes the null check below.
                        var ddlField = (DropDownList)e.Row.Cells[FieldCol].FindControl("ddlField");
                        var ddlTable = (DropDownList)e.Row.Cells[TableFromCol].FindControl("ddlTable");
                        if (ddlField != null)
                        {
                            ddlField.DataTextField = "NAME";
                            ddlField.DataValueField = "ID";
                            ddlField.DataSource = this.dsFieldTable.Tables[sTable == "MEDICAL" ? "MEDICAL" : "EMPLOYEE"].DefaultView;
                            ddlField.DataBind();
                            // SelectedValue is set after DataBind so the stored field can be found
                            // among the bound items. The table dropdown gets the stored value, not
                            // the MEDICAL default above.
                            ddlField.SelectedValue = drv["sHeaderColField"].ToString();
                            ddlTable.SelectedValue = drv["sTable"].ToString();
                        }
                    }
                }
                else
                {
                    var lblTable = (Label)e.Row.Cells[TableFromCol].FindControl("lblTable");
                    var lblField = (Label)e.Row.Cells[FieldCol].FindControl("lblField");
                    if (lblField != null && !string.IsNullOrEmpty(lblField.Text))
                    {
                        // Read-only rows show a table label and a field ID. The label text,
                        // trimmed and upper-cased, names the field list, and the ID is looked up
                        // in it. Example: table medical with field 12 selects ID = '12' from
                        // MEDICAL and shows its NAME; with no match the ID stays shown.
                        DataRow[] filterRow = this.dsFieldTable.Tables[lblTable.Text.Trim().ToUpper()].Select("ID = '" + lblField.Text + "'");
                        if (filterRow.Length > 0)
                        {
                            lblField.Text = filterRow[0]["NAME"].ToString().Trim();
                        }
                    }
                }
            }
        }

        protected void gvEmailHeader_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            this.gvEmailHeader.EditIndex = -1;
            this.OpenDB();
            this.BindData();
            this.CloseDB();
        }

        /// <summary>
        /// Saves the edit row as a column of the header chosen in ddlHeaderName, taking the column
        /// ID from the row's data key. On failure the row stays in edit mode and keeps its input.
        /// </summary>
        protected void gvEmailHeader_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            GridViewRow gvRow = this.gvEmailHeader.Rows[e.RowIndex];
            var emailAdapter = new EmailHeaderColumnAdapter();
            this.OpenDB();
            var eItem = new EmailHeaderColumnItem
            {
                iHeaderID = this.ddlHeaderName.SelectedValue.ToInt32(),
                sTable = ((DropDownList)gvRow.Cells[TableFromCol].Controls[1]).SelectedValue.Trim(),
                sHeaderColField = ((DropDownList)gvRow.Cells[FieldCol].Controls[1]).SelectedValue.Trim(),
                sHeaderColDesc = ((TextBox)gvRow.Cells[DescCol].Controls[1]).Text.Trim(),
                iHeaderColID = this.gvEmailHeader.DataKeys[e.RowIndex].Values[0].ToString().ToInt32()
            };
            if (!emailAdapter.Update(ref this.DbConn, eItem))
            {
                MsgBox.MsgPrompt(this.Page, "Error Caught : Update Record.");
                this.CloseDB();
                return;
            }

            MsgBox.MsgPrompt(this.Page, "Record Updated Successfully.");
            this.gvEmailHeader.EditIndex = -1;
            this.BindData();
            this.CloseDB();
        }

        protected void gvEmailHeader_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // The key comes from DataKeys, held in view state, so it is available without
            // rebinding. An empty key ends the handler without touching the database.
            string rowId = this.gvEmailHeader.DataKeys[e.RowIndex].Values[0].ToString().Trim();
            if (string.IsNullOrEmpty(rowId)) return;

            var adapter = new EmailHeaderColumnAdapter();
            this.OpenDB();
            if (!adapter.Delete(ref this.DbConn, rowId.ToInt32()))
            {
                MsgBox.MsgPrompt(this.Page, "Error Caught : Delete Record.");
                this.CloseDB();
                return;
            }
            MsgBox.MsgPrompt(this.Page, "Record Deleted Successfully.");
            this.gvEmailHeader.EditIndex = -1;
            this.BindData();
            this.CloseDB();
        }

        /// <summary>
        /// Loads the columns of the selected header and binds them, so the connection must be open.
        /// When there are no columns the grid gets a null source and shows no rows.
        /// </summary>
        private void BindData()
        {
            var adapter = new EmailHeaderColumnAdapter();
            IEnumerable<EmailHeaderColumnItem> emailItems = adapter.GetEmailHeaderColItem(ref this.DbConn, this.ddlHeaderName.SelectedValue.ToInt32());
            DataTable dtEmail = null;
            if (emailItems != null && emailItems.Any())
            {
                dtEmail = Extensionz.IEnumToDt(emailItems);
            }

            this.gvEmailHeader.DataSource = dtEmail;
            this.gvEmailHeader.DataBind();
        }

        /// <summary>
        /// Clears and replaces the field lists; each adapter call returns the fields of one source
        /// table.
        /// </summary>
        private void GetFieldTable()
        {
            if (this.dsFieldTable != null)
                this.dsFieldTable.Tables.Clear();
            this.dsFieldTable = new DataSet();

            var adapter = new EmailHeaderSetupAdapter();
            this.dsFieldTable.Tables.Add(adapter.GetFieldFromTable("EMPLOYEE"));
            this.dsFieldTable.Tables.Add(adapter.GetFieldFromTable("MEDICAL"));
        }

        /// <summary>
        /// The blank item is inserted at index 0 after binding, so index 0 stands for no header.
        /// The header buttons and btnAddRow_Click check for it.
        /// </summary>
        private void FillDdlHeader()
        {
            var dManager = new DropDownListDataManager();
            this.ddlHeaderName.DataSource = dManager.GetDropDownListCat(ref this.DbConn, "EMAILHEADER", string.Empty);
            this.ddlHeaderName.DataBind();
            this.ddlHeaderName.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// A new header has different columns, so any edit in progress is dropped before rebinding.
        /// </summary>
        protected void ddlHeaderName_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.gvEmailHeader.EditIndex = -1;
            this.OpenDB();
            this.BindData();
            this.CloseDB();
        }

        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            // The blank first item sits at SelectedIndex 0, so this guard requires an index above 0
            // before Insert is given a header value.
            if (this.ddlHeaderName.SelectedIndex < 1)
            {
                MsgBox.MsgPrompt(this.Page, "Please select Header.");
                return;
            }

            var emailAdapter = new EmailHeaderColumnAdapter();
            this.OpenDB();
            if (emailAdapter.Insert(ref this.DbConn, this.ddlHeaderName.SelectedValue.Trim()))
            {
                this.gvEmailHeader.EditIndex = -1;
                this.BindData();
                MsgBox.MsgPrompt(this.Page, "Record Added Successfully.");
            }
            else
            {
                MsgBox.MsgPrompt(this.Page, "Error Caught : Insert Record.");
            }
            this.CloseDB();
        }

        /// <summary>
        /// Submits the setup panel. The command name set by btnAddHeader_Click or
        /// btnEditHeader_Click chooses between inserting a new header and renaming the selected
        /// one, and both require a non-empty name.
        /// </summary>
        protected void btn_Click(object sender, EventArgs e)
        {
            var eAdapter = new EmailHeaderSetupAdapter();
            this.OpenDB();
            string msg = string.Empty;
            if (this.btnCommand.CommandName == "ADD" || this.btnCommand.CommandName == "EDIT")
            {
                if (string.IsNullOrEmpty(this.txtHeaderName.Text))
                {
                    MsgBox.MsgPrompt(this.Page, "Header Name Cannot be empty.");
                    this.CloseDB();
                    return;
                }
            }

            if (this.btnCommand.CommandName == "ADD")
            {
                if (!eAdapter.Insert(ref this.DbConn, this.txtHeaderName.Text))
                {
                    MsgBox.MsgPrompt(this.Page, "Error Caught : Insert Record.");
                    this.CloseDB();
                    return;
                }
                msg = "Record Added Successfully.";
            }
            else if (this.btnCommand.CommandName == "EDIT")
            {
                // The rename keeps the header ID from ddlHeaderName, which still holds the header
                // chosen before the panel opened.
                var eItem = new EmailHeaderItem
                {
                    sHeaderName = this.txtHeaderName.Text.Trim(),
                    iHeaderID = this.ddlHeaderName.SelectedValue.ToInt32()
                };
                if (!eAdapter.Update(ref this.DbConn, eItem))
                {
                    MsgBox.MsgPrompt(this.Page, "Error Caught : Update Record.");
                    this.CloseDB();
                    return;
                }
                msg = "Record Updated Successfully.";
            }

            // On success the user is told and sent back to this page. When the command name is
            // neither ADD nor EDIT, msg stays empty.
            MsgBox.PromptAndRedirect(this.Page, msg, "EmailHeaderSetup.aspx");

            this.txtHeaderName.Text = string.Empty;
            this.divSetup.Visible = false;
            this.divTop.Visible = true;
            this.CloseDB();
        }

        /// <summary>
        /// Hides the header selector and opens the setup panel for a new name; btn_Click acts on
        /// the ADD command set here.
        /// </summary>
        protected void btnAddHeader_Click(object sender, EventArgs e)
        {
            this.divTop.Visible = false;
            this.divSetup.Visible = true;
            this.btnCommand.CommandName = "ADD";
            this.btnCommand.Text = "Add New";
        }

        /// <summary>
        /// Only a real header, with an index above the blank item, can be edited. Its current name
        /// is loaded into the text box for changing.
        /// </summary>
        protected void btnEditHeader_Click(object sender, EventArgs e)
        {
            if (this.ddlHeaderName.SelectedIndex > 0)
            {
                this.divTop.Visible = false;
                this.divSetup.Visible = true;
                this.btnCommand.CommandName = "EDIT";
                this.btnCommand.Text = "Update";

                var headerAdapter = new EmailHeaderSetupAdapter();
                this.OpenDB();
                IEnumerable<EmailHeaderItem> headerItems =
                    headerAdapter.GetEmailHeaderItem(ref
                        this.DbConn, this.ddlHeaderName.SelectedValue.ToInt32());

                DataTable dtHeader = null;
                if (headerItems != null && headerItems.Any())
                {
                    dtHeader = Extensionz.IEnumToDt(headerItems);
                }

                // Only the first returned item supplies the name.
                if (dtHeader != null && dtHeader.Rows.Count > 0)
                {
                    this.txtHeaderName.Text = dtHeader.Rows[0]["sHeaderName"].ToString().Trim();
                }
                this.CloseDB();
            }
        }

        /// <summary>
        /// Deletes the selected header after the browser confirmation added in InitializeControl.
        /// Index 0, the blank item, does nothing.
        /// </summary>
        protected void btnDeleteHeader_Click(object sender, EventArgs e)
        {
            if (this.ddlHeaderName.SelectedIndex > 0)
            {
                var eAdapter = new EmailHeaderSetupAdapter();
                this.OpenDB();
                if (!eAdapter.Delete(ref this.DbConn, this.ddlHeaderName.SelectedValue.Trim()))
                {
                    MsgBox.MsgPrompt(this.Page, "Error Caught : Delete Record.");
                    this.CloseDB();
                    return;
                }

                MsgBox.PromptAndRedirect(this.Page, "Record Deleted!", "EmailHeaderSetup.aspx");
                this.CloseDB();
            }
        }

        /// <summary>
        /// Requesting the same URL again starts a fresh first load, which restores the default
        /// panels and binding.
        /// </summary>
        protected void btnBack_Click(object sender, EventArgs e)
        {
            this.Response.Redirect(this.Request.RawUrl);
        }
    }
}
