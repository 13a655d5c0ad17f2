/*
 * Maintains export field mappings grouped by map name. The map-name list is built once from the
 * export setup records, and each bind loads the mappings of the selected name into gvMapping.
 * Changing the name, editing, cancelling, saving and deleting all rebind the grid. A new mapping
 * starts as a blank row appended to the loaded data and opened for editing. On save, a row whose
 * data key gives no id is inserted under the selected map name; any other row is updated by id.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Notify;


namespace Lorrerex.Solution.Web.Base.Setup
{
    public class BaseExportSetup : BasePage
    {
        protected Label lblMapName;
        protected DropDownList ddlMapName;
        protected GridView gvMapping;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                this.FillDdlMappingName();
                this.BindData();
            }
        }

        /// <summary>
        /// Leaves edit mode so a row opened under the previous map name is not carried over.
        /// </summary>
        protected void ddlMapName_SelectedIndexChanged(object sender, EventArgs e)
        {
            gvMapping.EditIndex = -1;
            this.BindData();
        }
        protected void gvMapping_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            int index = e.CommandArgument.ToTrim().ToInt();

            switch (e.CommandName)
            {
                case "Add":
                    if (gvMapping.EditIndex > -1) return;//dont allow another insert when currently editing
                    // BindData(true) appends the blank row and puts it in edit mode.
                    this.BindData(true);
                    return;
            }
        }

        protected void gvMapping_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // The presence of txtCode decides whether the other three boxes are cast; all four
                // have their bound values trimmed before display.
                Control ctlCode = e.Row.FindControl("txtCode");
                Control ctlDesc = e.Row.FindControl("txtDescription");
                Control ctlTable = e.Row.FindControl("txtField");
                Control ctlFilter = e.Row.FindControl("txtFilter");

                if (ctlCode != null)
                {
                    TextBox txtCode = (TextBox)ctlCode;
                    txtCode.Text = txtCode.Text.Trim();

                    TextBox txtDesc = (TextBox)ctlDesc;
                    txtDesc.Text = txtDesc.Text.Trim();

                    TextBox txtTable = (TextBox)ctlTable;
                    txtTable.Text = txtTable.Text.Trim();

                    TextBox txtFilter = (TextBox)ctlFilter;
                    txtFilter.Text = txtFilter.Text.Trim();
                }
            }
        }

        protected void gvMapping_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvMapping.EditIndex = e.NewEditIndex;
            this.BindData();
        }

        protected void gvMapping_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvMapping.EditIndex = -1;
            this.BindData();
        }

        protected void gvMapping_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            // When the key yields no id, as for the blank Add row, the save below becomes an
            // insert.
            DataKey dk = gvMapping.DataKeys[e.RowIndex];
            GridViewRow gvr = gvMapping.Rows[e.RowIndex];

            int? id = dk.Value.ToString().ToIntNull();
            TextBox txtCode = (TextBox)gvr.FindControl("txtCode");
            TextBox txtDesc = (TextBox)gvr.FindControl("txtDescription");
            TextBox txtTable = (TextBox)gvr.FindControl("txtField");
            TextBox txtFilter = (TextBox)gvr.FindControl("txtFilter");

            // A map name is required because inserts store it as the mapping's Name. Code,
            // description and field are also required, while filter may be empty.
            if (string.IsNullOrEmpty(ddlMapName.SelectedValue.Trim()))
            {
                MsgBox.Prompt(this, "Currently there is no pre-defined mapping name.");
                return;
            }
            else if (string.IsNullOrEmpty(txtCode.Text.Trim()))
            {
                MsgBox.Prompt(this, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "code"));
                return;
            }
            else if (string.IsNullOrEmpty(txtDesc.Text.Trim()))
            {
                MsgBox.Prompt(this, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "description"));
                return;
            }
            else if (string.IsNullOrEmpty(txtTable.Text.Trim()))
            {
                MsgBox.Prompt(this, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "field"));
                return;
            }

            ExportMappingHandler handler = new ExportMappingHandler(this.Credential);
            ExportMappingEntity entity = new ExportMappingEntity();
            entity.Field = txtTable.Text.Trim();
            entity.Description = txtDesc.Text.Trim();
            entity.Code = txtCode.Text.Trim();
            entity.Filter = txtFilter.Text.Trim();

            if (!id.HasValue)
            {
                entity.Name = ddlMapName.SelectedValue.Trim();
                handler.Insert(entity, true);
            }
            else
            {
                // An update goes by id and does not set Name, so a mapping keeps its map name.
                entity.Id = id;
                handler.Update(entity, true);
            }

            MsgBox.Prompt(this, "Record has been saved.");

            gvMapping.EditIndex = -1;
            this.BindData();
        }

        protected void gvMapping_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            DataKey dk = gvMapping.DataKeys[e.RowIndex];
            int? id = dk.Value.ToString().ToIntNull();

            // A row without an id, such as the unsaved Add row, is only rebound.
            if (id.HasValue)
            {
                ExportMappingHandler handler = new ExportMappingHandler(this.Credential);
                ExportMappingEntity entity = new ExportMappingEntity();
                entity.Id = id;
                handler.Delete(entity, true);

                MsgBox.Prompt(this, "Record has been deleted.");
            }
            this.BindData();
        }


        private void FillDdlMappingName()
        {
            ddlMapName.Items.Clear();

            ExportSetupHandler handler = new ExportSetupHandler(this.Credential);
            ExportSetupParam param = new ExportSetupParam();
            DataTable dt = handler.Get(param);

            if (dt != null && dt.Rows.Count > 0)
            {
                // Names are trimmed and upper-cased before the distinct step, so "abc " and "ABC"
                // become a single item "ABC"; only the in-memory table is changed.
                foreach (DataRow dtr in dt.Rows)
                    dtr["MAP_NAME"] = dtr["MAP_NAME"].ToTrim().ToUpper();

                // ToTable with distinct set to true keeps one row per MAP_NAME value.
                DataTable dtSource = new DataView(dt).ToTable(true, new string[] { "MAP_NAME" });
                foreach (DataRow dr in dtSource.Rows) ddlMapName.Items.Add(new ListItem(dr["MAP_NAME"].ToTrim(), dr["MAP_NAME"].ToTrim()));
            }
        }

        /// <summary>
        /// Loads the mappings of the selected map name. With isEmpty an unsaved blank row is
        /// appended and becomes the edit row, e.g. 5 loaded rows give EditIndex 5.
        /// </summary>
        private void BindData(bool isEmpty = false)
        {
            ExportMappingHandler handler = new ExportMappingHandler(this.Credential);
            ExportMappingParam param = new ExportMappingParam();
            param.Query.Name = ddlMapName.SelectedValue.Trim();

            DataTable dt = handler.Get(param);

            if (isEmpty)
            {
                dt.Rows.Add(dt.NewRow());
                gvMapping.EditIndex = dt.Rows.Count - 1;
            }

            gvMapping.DataSource = dt;
            gvMapping.DataBind();
        }
    }
}
