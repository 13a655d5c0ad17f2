/*
 * Lists saved queries ordered by code and deletes one when the grid raises its row-deleting event.
 * BindData reads the simple field set through QueryAdapter into DbConn's data set and binds that
 * table. RowDeleting takes the query code from the row's label, deletes it, and rebinds only on
 * success.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;
using Lorrerex.DbUtil;


namespace Lorrerex.eSolution.Setup
{
    public partial class QuerySetup : BasePage
    {
        /// <summary>
        /// One adapter serves both the listing and the delete; the delete failure message shows
        /// this adapter's ErrMsg.
        /// </summary>
        QueryAdapter adpQuery = new QueryAdapter();

        /// <summary>
        /// Cell position of the code label in each grid row; RowDeleting reads the code from this
        /// cell.
        /// </summary>
        private int iColCode = 2;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {

                // Postbacks do not rebind here; the grid is rebound only after a successful
                // delete.
                BindData();
            }
        }

        private void BindData()
        {
            QueryAdapter.Parameter param = new QueryAdapter.Parameter();
            param.Field = QueryAdapter.Field.Simple;
            param.OrderBy = QueryAdapter.OrderBy.Code;
            string dtQuery = "dtQuery";
            OpenDB();
            adpQuery.Open(ref DbConn, dtQuery, param);
            CloseDB();

            // The table is read back by the same name it was opened under, after the connection is
            // closed.
            DataTable iTable = DbConn.dbDataSet.Tables[dtQuery];
            clGridView.DataSource = iTable;
            clGridView.DataBind();

        }

        protected void clGridView_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
            }
        }

        protected void clGridView_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName.Equals("Delete", StringComparison.CurrentCultureIgnoreCase))
            {
            }
        }

        protected void clGridView_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // The row comes from the event's index and the label from the code cell. If the label
            // is missing, nothing is deleted and nothing is shown.
            Label lblCode = clGridView.Rows[e.RowIndex].Cells[iColCode].FindControl("lblCode") as Label;
            
            if (lblCode != null)
            {
                string sQueryCode = lblCode.Text.Trim();
                //-------------------------------------------------------
                // Delete Query
                //-------------------------------------------------------
                OpenDB();
                bool iReturn = adpQuery.Delete(ref DbConn, false, sQueryCode);
                CloseDB();
                if (!iReturn)
                {
                    // On failure the adapter's error is shown and the grid keeps its current rows.
                    MsgBox.MsgPrompt(Page, "Failed to delete record." + adpQuery.ErrMsg);
                    return;
                }
                else
                    BindData();

            }
        }
}
}
