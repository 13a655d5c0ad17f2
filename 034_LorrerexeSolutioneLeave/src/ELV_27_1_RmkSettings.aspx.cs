/*
 * Lists, edits, adds and deletes remark codes of category "ROP" in an editable grid through the
 * shared adpCode adapter. BindData reads the rows in ByDesc order and rebinds clGridView. The
 * edit, cancel, delete, save and list handlers each change EditIndex or the stored data first,
 * then call BindData, so the grid shows what storage now holds. A new entry starts in btnAdd_Click
 * as an unsaved blank row in edit mode. RowUpdating then uses the ID label to choose between an
 * insert and an update.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;

using Lorrerex.Engine.Leave.Adapter;
using Lorrerex.Engine.Leave;
using Lorrerex.eSolution.eLeave.Adapter;


namespace Lorrerex.eSolution.eLeave
{
    public partial class LeaveRemarkSettings : ELeaveBasePage
    {
        /// <summary>
        /// One adapter instance serves every handler, and its ErrMsg is read right after a failed
        /// call to explain the failure.
        /// </summary>
        LvCodeAdapter adpCode = new LvCodeAdapter();
        LeaveAdapter adpLeave = new LeaveAdapter();

        string sViewstateLeaveCodeTable = "ViewstateLeaveCodeTable";
        /// <summary>
        /// Cell positions in clGridView where the code, remarks and ID template controls are looked
        /// up, so they must match the grid's column order.
        /// </summary>
        int iCodeIndex = 1;
        int iRemarksIndex = 2;
        int iIDIndex = 3;

        protected void Page_Load(object sender, EventArgs e)
        {
            lblErrorMsg.Text = "";
            // Binds only on the first request; on postbacks the grid keeps its rendered rows until
            // a handler rebinds it.
            if (!Page.IsPostBack)
            {
                OpenDB();

                BindData();                

                CloseDB();
            }
        }

        private void BindData()
        {
            LvCodeAdapter.Parameter prmCode = new LvCodeAdapter.Parameter();
            prmCode.Query.Category = "ROP";
            prmCode.OrderBy = LvCodeAdapter.OrderBy.ByDesc;
            prmCode.Field = LvCodeAdapter.Field.Empty;

            DataTable dtCode = new DataTable();

            // On a failed read the grid keeps its previous binding and only a message is shown.
            if (false == adpCode.Open(ref dtCode, prmCode))
            {
                MsgBox.MsgPrompt(Page, "Failed to retrieve data. " + adpCode.ErrMsg);
                return;
            }
            else
            {
                if (dtCode != null)
                {
                    clGridView.DataSource = dtCode;
                    clGridView.DataBind();

                    // DataBind has already built the grid rows from the table, so the table can be
                    // emptied and released here.
                    dtCode.Clear();
                    dtCode.Dispose();
                }
                else
                {
                    // Binding null renders the grid with no data rows.
                    clGridView.DataSource = null;
                    clGridView.DataBind();
                }
            }
        }

        protected void clGridView_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            // EditIndex -1 leaves edit mode, and rebinding from storage also drops an unsaved
            // blank row added by btnAdd_Click.
            clGridView.EditIndex = -1;
            BindData();
        }

        protected void clGridView_RowCommand(object sender, GridViewCommandEventArgs e)
        {

        }

        protected void clGridView_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {

            }
        }

        protected void clGridView_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // The record ID comes from the lblID label in the ID cell; a missing label or blank
            // text makes the delete do nothing.
            Label lbl = clGridView.Rows[e.RowIndex].Cells[iIDIndex].FindControl("lblID") as Label;
            if (lbl != null)
            {
                string sID = lbl.Text.Trim();
                if (!string.IsNullOrEmpty(sID))
                {
                    LvCodeAdapter.Parameter prm = new LvCodeAdapter.Parameter();
                    prm.Query.Id = sID.ToInt();

                    // On failure the grid is not rebound, so the row stays visible.
                    if (false == adpCode.Delete(prm))
                    {
                        MsgBox.MsgPrompt(Page, "Failed to delete data." + adpCode.ErrMsg);
                        return;
                    }

                    BindData();
                }
            }
        }

        protected void clGridView_RowEditing(object sender, GridViewEditEventArgs e)
        {
            clGridView.EditIndex = e.NewEditIndex;
            BindData();
        }

        protected void clGridView_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {            
            LvCodeAdapter.Parameter prm = new LvCodeAdapter.Parameter();

            // A blank text box leaves ApyMsg or Desc unset on the parameter instead of passing an
            // empty string.
            TextBox txtCode = clGridView.Rows[e.RowIndex].Cells[iCodeIndex].FindControl("txtCode") as TextBox;
            if (txtCode != null && txtCode.Text.Trim().Length > 0)
                prm.Query.ApyMsg = txtCode.Text.Trim();

            TextBox txtRemarks = clGridView.Rows[e.RowIndex].Cells[iRemarksIndex].FindControl("txtRemarks") as TextBox;
            if (txtRemarks != null && txtRemarks.Text.Trim().Length > 0)
                prm.Query.Desc = txtRemarks.Text.Trim();

            Label lbl = clGridView.Rows[e.RowIndex].Cells[iIDIndex].FindControl("lblID") as Label;
            if (lbl != null && lbl.Text.Trim().Length > 0)
            {
                // Non-numeric ID text is ignored, which leaves Id at the value the new parameter
                // started with.
                if (lbl.Text.Trim().IsInteger())
                    prm.Query.Id = lbl.Text.ToInt();
            }

            bool ok = true;

            // Only a positive Id updates an existing record. A row added by btnAdd_Click has an
            // empty ID label, so it takes the insert branch, which also sets the "ROP" category
            // that the list query filters on.
            if (prm.Query.Id > 0)
                ok = adpCode.Update(prm);
            else
            {
                prm.Query.Category = "ROP";
                ok = adpCode.Insert(prm);
            }

            // On failure the row stays in edit mode, so the values typed in are not lost.
            if (false == ok)
            {
                MsgBox.MsgPrompt(Page, "Failed to save data." + adpCode.ErrMsg);
                return;
            }
      
            clGridView.EditIndex = -1;
            BindData();
        }

        protected void ddlEmp_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing either list leaves edit mode and reloads the grid.
            clGridView.EditIndex = -1;
            BindData();
        }

        protected void ddlCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            clGridView.EditIndex = -1;
            BindData();
        }

        protected void btnAdd_Click(object sender, EventArgs e)
        {
            // Reads the stored rows with the same query as BindData, then appends one empty
            // DataRow to this in-memory table only; nothing is saved yet.
            DataTable dtCode = new DataTable();
            LvCodeAdapter.Parameter prmCode = new LvCodeAdapter.Parameter();
            
            prmCode.Query.Category = "ROP";
            prmCode.OrderBy = LvCodeAdapter.OrderBy.ByDesc;
            prmCode.Field = LvCodeAdapter.Field.Empty;

            if (false == adpCode.Open(ref dtCode, prmCode))
            {
                MsgBox.MsgPrompt(Page, "Failed to retrieve data. " + adpCode.ErrMsg);
                return;
            }

            if (dtCode != null)
            {
                DataRow dr = dtCode.NewRow();
                dtCode.Rows.Add(dr);

                // The blank row is last, so with 5 stored rows the count becomes 6 and index 5
                // opens for editing; saving it goes through RowUpdating.
                clGridView.EditIndex = dtCode.Rows.Count - 1;
            }

            clGridView.DataSource = dtCode;
            clGridView.DataBind();
        }
    }
}
