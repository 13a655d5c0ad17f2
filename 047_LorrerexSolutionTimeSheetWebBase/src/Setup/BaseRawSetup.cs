/*
 * Maintains the "raw" category parameter records of the "TimeSheet" module and groups them by
 * their Value2 field. The template dropdown lists the distinct Value2 values, and the grid shows
 * the records whose Value2 equals the selected one. Every grid event first sets gvLayout.EditIndex
 * and then calls BindData, so the grid's edit row is the only state that lasts between postbacks.
 * Insert, update and delete go through ParamHandler. Update and delete then ask BindData to refill
 * the dropdown, so a template value that was added or removed appears in the list or drops out of
 * it.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Web.Misc.MsgBoxs;
using LocRes = Lorrerex.Shared.Resource;
using Lorrerex.Solution.Shared.Params;
using System.Collections.Generic;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Setup
{
    public class BaseRawSetup : Lorrerex.Solution.Web.Base.BasePage
    {
        #region ASP.Net Controls Delaration

        /// <summary>
        /// Filled with the distinct trimmed Value2 values of the raw records; its selected value is
        /// the filter BindData applies to the grid.
        /// </summary>
        protected DropDownList ddlTemplateID;
        protected GridView gvLayout;

        #endregion
        #region Events

        /// <summary>
        /// Page Load event when a page is called
        /// </summary>
        /// <param name="sender">Object that raised the event</param>
        /// <param name="e">List of event arguments</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the first request fills and binds the controls; on postbacks the dropdown and
            // grid keep their state and each event rebinds as it needs.
            if (!this.Page.IsPostBack)
            {
                this.InitControls();
                this.BindData(false);
            }
        }
        protected void ddlTemplateID_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Another template brings in a different set of rows, so an old edit index would point
            // at the wrong record; edit mode is closed before rebinding.
            gvLayout.EditIndex = -1;
            BindData();
        }

        protected void ddlModule_SelectedIndexChanged(object sender, EventArgs e)
        {
            gvLayout.EditIndex = -1;
            BindData();
        } 
        
        protected void gvLayout_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "Insert")
            {
                // While a row is in edit mode an Insert does nothing, so its unsaved input is not
                // replaced and at most one row is edited at a time.
                if (gvLayout.EditIndex > -1)
                {
                    return;
                }
                // BindData appends an empty row and opens it for editing, without saving anything.
                BindData(isNew: true);
            }
        }

        protected void gvLayout_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
            }
        }

        protected void gvLayout_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvLayout.EditIndex = e.NewEditIndex;
            BindData();
        }

        protected void gvLayout_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvLayout.EditIndex = -1;
            BindData();
        }

        protected void gvLayout_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            // These controls are looked up in the row being edited, so the casts rely on that
            // row's edit template holding these IDs.
            HiddenField hidUniqueId = (HiddenField)gvLayout.Rows[e.RowIndex].FindControl("hidUniqueId");
            TextBox txtCode = (TextBox)gvLayout.Rows[e.RowIndex].FindControl("txtCode");
            TextBox txtValue1 = (TextBox)gvLayout.Rows[e.RowIndex].FindControl("txtValue1");
            TextBox txtValue2 = (TextBox)gvLayout.Rows[e.RowIndex].FindControl("txtValue2");
            TextBox txtValue3 = (TextBox)gvLayout.Rows[e.RowIndex].FindControl("txtValue3");

            // Code and Value1 are required; Value2 and Value3 may be left empty.
            if (String.IsNullOrEmpty(txtCode.Text.Trim()))
            {
                MsgBox.Prompt(this, String.Format(LocRes.Messages.Alert.RequireInput, "Code"));
                return;
            }

            if (String.IsNullOrEmpty(txtValue1.Text.Trim()))
            {
                MsgBox.Prompt(this, String.Format(LocRes.Messages.Alert.RequireInput, "Value"));
                return;
            }

            var entity = new ParamEntity();
            var handler = new ParamHandler(Credential);

            // Category and GroupName are fixed so that the record falls within the same "raw"
            // query that loads the dropdown and the grid.
            entity.Category = "raw";
            entity.Code = txtCode.Text.Trim();
            entity.Value1 = txtValue1.Text.Trim();
            entity.Value2 = txtValue2.Text.Trim();
            entity.Value3 = txtValue3.Text.Trim();
            entity.DataType1 = "TextBox";
            entity.DataType2 = "TextBox";
            entity.DataType3 = "TextBox";
            entity.GroupName = "Raw Setup";

            //New Raw
            if (String.IsNullOrEmpty(hidUniqueId.Value.Trim()))
            {
                // Module is set only on the insert path; the entity passed to Update has no Module
                // assigned.
                entity.Module = "TimeSheet";                
                handler.Insert(entity);
            }
            //Modify Rows
            else
            {
                // The hidden field holds the record Id; int.Parse throws if the text is not an
                // integer.
                entity.Id = int.Parse(hidUniqueId.Value);
                
                handler.Update(entity);
            }
            
            gvLayout.EditIndex = -1;
            // The "Update" command makes BindData refill the dropdown, so a Value2 typed into the
            // row shows up as a template.
            BindData(command: "Update");
        }

        protected void gvLayout_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            HiddenField hidUniqueId = (HiddenField)gvLayout.Rows[e.RowIndex].FindControl("hidUniqueId");

            // A blank Id marks the unsaved new row; nothing is deleted, and the rebind simply
            // drops that row.
            if (!String.IsNullOrEmpty(hidUniqueId.Value.Trim()))
            {
                var entity = new ParamEntity();
                var handler = new ParamHandler(this.Credential);

                entity.Id = int.Parse(hidUniqueId.Value);

                handler.Delete(entity);
            }
            gvLayout.EditIndex = -1;
            // Refilling the dropdown removes a template value once its last record has been
            // deleted.
            BindData(command: "Delete");
        }

        #endregion
        #region Custom Methods
        private void InitControls()
        {
            FillDdlTemplateId();
        }

        private void FillDdlTemplateId()
        {
            InvokeFillDropDown(ddlTemplateID);
        }
        
        private void InvokeFillDropDown(DropDownList ddl)
        {
            // This query has no Value2 filter, so it returns the records of every template, from
            // which the distinct names are taken.
            var param = new Lorrerex.Solution.Shared.Params.ParamParam();
            param.Query.Module = "TimeSheet";
            param.Query.Category = "raw";

            // The current selection is kept before Items.Clear so it can be restored after the
            // refill.
            ListItem sli = ddl.SelectedItem;

            // The Value2 values are sorted ascending and made distinct; for example, "B", "A", "A"
            // becomes "A", "B".
            IEnumerable<string> result =
                (from a in new ParamHandler(Credential).GetEntities<ParamEntity>(param)
                 orderby a.Value2 ascending
                 select a.Value2).Distinct();


            ddl.Items.Clear();
            foreach (string i in result)
            {
                if (i != null)
                {
                    string v = i.Trim();

                    ddl.Items.Add(new ListItem(v, v));
                }
            }

            if (ddl.Items.Count > 0)
            {
                // The old selection is kept if an equal item is still present; otherwise the first
                // item is selected. If the list is empty nothing is selected, and BindData then
                // filters on "_Blank".
                if (ddl.Items.Contains(sli))
                {
                    ddl.SelectedValue = sli.Value;
                }
                else
                {
                    ddl.SelectedIndex = 0;
                }
            }

        }

        private void BindData(bool isNew = false, string command = "")
        {
            if (String.IsNullOrEmpty("TimeSheet"))
            {
                gvLayout.DataSource = null;
                gvLayout.DataBind();
                return;
            }
            if (ddlTemplateID != null)
            {
                if (command == "Update" || command == "Delete")
                {
                    FillDdlTemplateId();
                }
            }

            // An empty selection is turned into the literal "_Blank" for the Value2 filter.
            string templateId = String.IsNullOrEmpty(ddlTemplateID.SelectedValue.Trim()) ? "_Blank" : ddlTemplateID.SelectedValue.Trim();

            ParamParam param = new ParamParam();
            param.Query.Module = "TimeSheet";
            param.Query.Value2 = templateId;
            param.Query.Category = "raw";


            DataTable dtLayouts = new ParamHandler(Credential).Get(param);

            if (isNew)
            {
                // The empty row is added last, so Rows.Count - 1 is its index; for example, with 3
                // loaded rows it opens row 3 for editing.
                DataRow dr = dtLayouts.NewRow();
                dtLayouts.Rows.Add(dr);
                gvLayout.EditIndex = dtLayouts.Rows.Count - 1;
            }

            gvLayout.DataSource = dtLayouts;
            gvLayout.DataBind();

            if(gvLayout != null) {
                    // Delete links exist only after DataBind, so the confirm handler is attached
                    // afterwards; when confirm returns false the postback is cancelled.
                    foreach(GridViewRow gvr in gvLayout.Rows) {
                        var lbtnDelete = gvr.FindControl("lbtnDelete") as LinkButton;

                        if(lbtnDelete !=null) {
                            string errMsg = string.Format("Proceed to delete record(s)?", "column");
                            lbtnDelete.OnClientClick = "return confirm('" + errMsg + "?')"; 
                        }
                    }
                }
        }
        #endregion
    }
}
