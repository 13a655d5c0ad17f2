/*
 * Maintains transfer mapping records inline in a grid. The records are filtered by a query value
 * chosen from a dropdown of the distinct QUERY values. The grid is bound only on first load; after
 * that, rebinding happens only inside event handlers. Those handlers change EditIndex and reload,
 * so the grid's edit state lives in EditIndex. Adding inserts a blank row at the top in edit mode,
 * and RowUpdating inserts or updates depending on whether the row's hidden Id is empty.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;

using System.Web.UI.WebControls;
using Lorrerex.Misc;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Solution.TimeSheet.Handlers;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Setup
{
    public class BaseTransferSetup: BasePage
    {
        #region "Controls"

        protected BaseCustomGridView gvTransfer;
        protected DropDownList ddlQueries;

        #endregion

        #region événements de la page

        /// <summary>
        /// occurs lorsqu'on charge la page
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // On postbacks the grid and dropdown are not reloaded here, so they keep the
                // values rendered on the previous request.
                this.InitControls();

                this.BindData(false);
            }
        }

        protected void gvTransfer_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            // EditIndex -1 leaves edit mode, and the rebind discards the unsaved values.
            gvTransfer.EditIndex = -1;

            this.BindData();
        }

        protected void gvTransfer_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                HiddenField hidId = (HiddenField)e.Row.FindControl("hidId");
                LinkButton lbtnDelete = (LinkButton)e.Row.FindControl("lbtnDelete");

                // The blank row added in add mode has no Id yet. Its Delete link is hidden because
                // there is no stored record to delete.
                if (string.IsNullOrEmpty(hidId.Value.Trim()))
                {
                    lbtnDelete.Visible = false;
                }
                
            }
        }

        protected void gvTransfer_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            HiddenField hidId = (HiddenField)gvTransfer.Rows[e.RowIndex].FindControl("hidId");
            if (hidId != null)
            {
                string id = hidId.Value.Trim();
                // A blank hidden Id means an unsaved row, so nothing is deleted.
                if (!string.IsNullOrEmpty(id))
                {
                    (new TransferManager(this.Credential)).Delete(int.Parse(id));
                    // ReBindData also clears any pending edit before reloading, so a deleted row
                    // doesn't stay in edit mode.
                    this.ReBindData();
                }
            }
        }

        protected void gvTransfer_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "Add")
            {
                // BindData(true) puts an empty row at index 0 and opens it for editing.
                this.BindData(true);
            }
        }

        protected void gvTransfer_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // Only the chosen row renders its edit templates after the rebind.
            gvTransfer.EditIndex = e.NewEditIndex;

            this.BindData();
        }

        protected void gvTransfer_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            // The edit-template controls of the posted row are read; their names must match the
            // grid markup.
            HiddenField hidId = (HiddenField)gvTransfer.Rows[e.RowIndex].FindControl("hidId");
            CheckBox chkSelected = (CheckBox)gvTransfer.Rows[e.RowIndex].FindControl("chkSelected");
            TextBox txtNo = (TextBox)gvTransfer.Rows[e.RowIndex].FindControl("txtNo");
            TextBox txtWidth = (TextBox)gvTransfer.Rows[e.RowIndex].FindControl("txtWidth");
            TextBox txtComponent = (TextBox)gvTransfer.Rows[e.RowIndex].FindControl("txtComponent");
            TextBox txtMapField = (TextBox)gvTransfer.Rows[e.RowIndex].FindControl("txtMapField");
            TextBox txtMapRef = (TextBox)gvTransfer.Rows[e.RowIndex].FindControl("txtMapRef");
            TextBox txtDisplayName = (TextBox)gvTransfer.Rows[e.RowIndex].FindControl("txtDisplayName");
            TextBox txtLinkC = (TextBox)gvTransfer.Rows[e.RowIndex].FindControl("txtLinkC");
            TextBox txtLinkL = (TextBox)gvTransfer.Rows[e.RowIndex].FindControl("txtLinkL");
            TextBox txtQuery = (TextBox)gvTransfer.Rows[e.RowIndex].FindControl("txtQuery");
            TextBox txtFormula = (TextBox)gvTransfer.Rows[e.RowIndex].FindControl("txtFormula");
            TextBox txtQueryFilter = (TextBox)gvTransfer.Rows[e.RowIndex].FindControl("txtQueryFilter");
            TextBox txtTransferFilter = (TextBox)gvTransfer.Rows[e.RowIndex].FindControl("txtTransferFilter");
            TextBox txtDateFrom = (TextBox)gvTransfer.Rows[e.RowIndex].FindControl("txtDateFrom");
            TextBox txtDateTo = (TextBox)gvTransfer.Rows[e.RowIndex].FindControl("txtDateTo");

            if (!string.IsNullOrEmpty(hidId.Value.Trim()) && (string.IsNullOrEmpty(hidId.Value.Trim())))
            {
                MsgBox.Prompt(this, string.Format("Record Id is missing."));
                return;
            }
            // Component and Map Field are required. Each failed check prompts and returns, so the
            // row stays in edit mode with the user's input.
            if (string.IsNullOrEmpty(txtComponent.Text.Trim()))
            {
                MsgBox.Prompt(this, string.Format(Alert.RequireInput, "Component"));
                return;
            }
            if (string.IsNullOrEmpty(txtMapField.Text.Trim()))
            {
                MsgBox.Prompt(this, string.Format(Alert.RequireInput, "Map Field"));
                return;
            }
            // No and Width are optional, but when given they must parse as int. For example, "12"
            // passes, while "1.5" or "abc" is rejected with a prompt.
            if (!string.IsNullOrEmpty(txtNo.Text.Trim()))
            {
                try
                {
                    int.Parse(txtNo.Text);
                }
                catch (Exception)
                {
                    MsgBox.Prompt(this, "No must be numeric.");
                    return;
                }
            }
            if (!string.IsNullOrEmpty(txtWidth.Text.Trim()))
            {
                try
                {
                    int.Parse(txtWidth.Text);
                }
                catch (Exception)
                {
                    MsgBox.Prompt(this, "Width must be numeric");
                    return;
                }
            }
            TransferEntity myEntity = new TransferEntity();

            TransferManager manager = new TransferManager(this.Credential);
            // Every record saved from this page gets the category "Payroll".
            myEntity.Category = "Payroll";
            // Selected is stored as "1" or "0". BindData turns "1" or "TRUE" back into a checked
            // box.
            myEntity.Selected = chkSelected.Checked ? "1" : "0";
            myEntity.Component = txtComponent.Text.Trim();
            myEntity.MappingField = txtMapField.Text.Trim();
            myEntity.MapRef = txtMapRef.Text.Trim();
            myEntity.DisplayName = txtDisplayName.Text.Trim();
            myEntity.LinkC = txtLinkC.Text.Trim();
            myEntity.LinkL = txtLinkL.Text.Trim();
            myEntity.Query = txtQuery.Text.Trim();
            myEntity.Formula = txtFormula.Text.Trim();
            myEntity.QueryFilter = txtQueryFilter.Text.Trim();
            myEntity.TransferFilter = txtTransferFilter.Text.Trim();
            myEntity.DateFrom = txtDateFrom.Text.Trim();
            myEntity.DateTo = txtDateTo.Text.Trim();
            if (!string.IsNullOrEmpty(txtNo.Text.Trim()))
            {
                myEntity.Number = int.Parse(txtNo.Text.Trim());
            }
            if (!string.IsNullOrEmpty(txtWidth.Text.Trim()))
            {
                myEntity.Width = int.Parse(txtWidth.Text);
            }


            // A blank hidden Id marks the row added in add mode, so it is inserted. The dropdown
            // is then refilled because the new record may bring a new query value.
            if (string.IsNullOrEmpty(hidId.Value.Trim()))
            {
                //INSERT
                manager.Insert(myEntity);
                this.FillDdlQueries();
            }
            else
            {
                //UPDATE
                myEntity.Id = int.Parse(hidId.Value);
                manager.Update(myEntity);

            }

            // The grid leaves edit mode only after a successful save.
            gvTransfer.EditIndex = -1;
            this.BindData();
        }

        /// <summary>
        /// occurs lorsqu'on change le ddlQueries
        /// </summary>
        protected void ddlQueries_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ReBindData();
        }
        #endregion

        #region Méthodes
        private void ReBindData()
        {
            gvTransfer.EditIndex = -1;
            this.BindData();
        }

        /// <summary>
        /// bind le gvTransfer
        /// </summary>
        private void BindData(bool addMode = false)
        {
            // An empty selected query sets IsNullQuery, so the query looks for records with no
            // query value instead of matching an empty string. Rows are ordered by component.
            TransferParam param = new TransferParam { Query = { Query = ddlQueries.SelectedValue.Trim(), IsNullQuery = string.IsNullOrEmpty(ddlQueries.SelectedValue.Trim()) }, OrderBy = TransferParam.OrderBys.Component };
            DataTable dt = (new TransferManager(this.Credential)).Get(param);

            // In add mode the empty row sits at the top and becomes the edit row. It is never
            // saved to the database unless the user presses update.
            if (dt != null & addMode)
            {
                DataRow newRow = dt.NewRow();

                dt.Rows.InsertAt(newRow, 0);
                gvTransfer.EditIndex = 0;
            }

            gvTransfer.DataSource = dt;
            gvTransfer.DataBind();
            // After binding, each checkbox is set from its row's hidden value, since the stored
            // value is a string rather than a boolean.
            foreach (GridViewRow dr in gvTransfer.Rows)
            {
                CheckBox chkSelected = (CheckBox)dr.FindControl("chkSelected");
                HiddenField hidSelected = (HiddenField)dr.FindControl("hidSelected");
                if (chkSelected != null && hidSelected != null)
                {
                    string selectedValue = hidSelected.Value.Trim().ToUpper();
                    chkSelected.Checked = (selectedValue.Equals("TRUE") || selectedValue.Equals("1"));
                }
            }
        }

        /// <summary>
        /// bind le ddlQueries
        /// </summary>
        protected void FillDdlQueries()
        {
            this.ddlQueries.Items.Clear();
            // Each distinct QUERY value becomes one item, used as both its text and its value.
            TransferParam param = new TransferParam { Field = TransferParam.Fields.DistinctQuery };
            DataTable dt = (new TransferManager(this.Credential)).Get(param);
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    ddlQueries.Items.Add(new ListItem(dr["QUERY"].ToString().Trim(), dr["QUERY"].ToString().Trim()));
                }
            }

            // A "queryfilter" request key preselects the matching query. A value that is not in
            // the list matches no item.
            if (RequestKeys["queryfilter"] != null)
            {
                string selectedQueryFilter = RequestKeys["queryfilter"].Trim();
                ddlQueries.SelectedIndex = ddlQueries.Items.IndexOf(ddlQueries.Items.FindByValue(selectedQueryFilter));
            }
        }
        /// <summary>
        /// initialise les contrôles
        /// </summary>
        private void InitControls()
        {
            this.FillDdlQueries();
        }
        #endregion
    }
}
