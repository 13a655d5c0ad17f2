/*
 * Lists query records in gvQuery and deletes one through a row command. The grid is bound only on
 * the first request and rebound after a successful delete.
 */
using System;
using System.Web.UI.WebControls;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Web.Base;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Web.Setup
{
    public partial class QuerySetup : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                BindData();
            }
        }

        private void BindData()
        {
            // Loads the default fields in the default order.
            var dat = new QueryHandler(Credential).Get(
                new QueryParam
                {
                    Field = QueryParam.Fields.Default,
                    OrderBy = QueryParam.OrderBys.Default
                });

            gvQuery.DataSource = dat;
            gvQuery.DataBind();
        }

        protected void gvQuery_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {

            }
        }

        protected void gvQuery_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName.Equals("Delete", StringComparison.CurrentCultureIgnoreCase))
            {

                // The row's CommandArgument is the key passed to Delete. A negative result shows
                // an error and leaves the grid as it was.
                if (new QueryHandler(Credential).Delete(false, e.CommandArgument.ToString()) < 0)
                {
                    MsgBox.Prompt(Page, "Failed to delete record.", PromptTypes.Error);
                    return;
                }

                BindData();
            }
        }

        /// <summary>
        /// A Delete command also raises RowDeleting, and GridView throws if that event is not
        /// handled when the grid is bound through DataSource. This empty handler lets RowCommand do
        /// the actual deleting.
        /// </summary>
        protected void gvQuery_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {

        }
    }
}
