/*
 * Shows a pick-list popup: it runs a query whose SQL text is kept in session under a request key,
 * then filters, sorts and pages the rows into a grid. Search, sort and pager events each rebuild
 * the grid through BindData. Clicking a row sends the grid id, the calling control id and the row
 * index to the client-side SetCode. Nothing is queried or shown when the user has no role.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Web.Base.Core;
using Lorrerex.Web.Controls;

namespace Lorrerex.Solution.Claim.Web.Base.Application
{
    public partial class BaseSmartSearch : BasePage
    {
        /// <summary>
        /// The session entry is "SmartSearch" plus the request's "key" value, so several popups can
        /// each hold their own query.
        /// </summary>
        public string Sql { get { return Session["SmartSearch" + RequestKeys["key"]].ToTrim(); } }

        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();

            // Postbacks rebind only through the search, sort and pager handlers.
            if (!Page.IsPostBack)
            {
                BindData();
            }
        }

        protected void Page_Init(Object sender, EventArgs e)
        { }

        protected void Page_Unload(Object sender, EventArgs e)
        { }

        protected void gvQuery_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                //Set Mouse Cursor Style 
                e.Row.Attributes.Add("style", "cursor:pointer;");
                //Set JavaScript when clicked 
                e.Row.Attributes["onclick"] = "SetCode('" + gvQuery.ClientID + "','" + System.Web.HttpUtility.JavaScriptStringEncode(Convert.ToString(RequestKeys["controlid"])) + "', '" + e.Row.RowIndex.ToString() + "');";

                var col = (System.Data.DataRowView)e.Row.DataItem;

                var lblCode = (Label)e.Row.FindControl("lblCode");
                // The label keeps its markup text when CODE is empty.
                if (lblCode != null && !String.IsNullOrEmpty(col["CODE"].ToTrim()))
                {
                    lblCode.Text = col["CODE"].ToTrim();
                }
                var lblDesc = (Label)e.Row.FindControl("lblDesc");
                if (lblDesc != null && !String.IsNullOrEmpty(col["DESC"].ToTrim()))
                {
                    lblDesc.Text = col["DESC"].ToTrim();
                }
            }
        }

        protected void gvQuery_RowCommand(object sender, GridViewCommandEventArgs e)
        {
        }

        protected void gvQuery_RowEditing(object sender, GridViewEditEventArgs e)
        {
        }

        protected void gvQuery_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
        }

        protected void gvQuery_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
        }

        protected void gvQuery_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
        }

        protected void btnSearch_OnClick(object sender, EventArgs e)
        {
            BindData();
        }

        protected void pager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            // The edit index is cleared so no row stays in edit mode on another page.
            gvQuery.EditIndex = -1;
            gvQuery.PageSize = e.CurrentPageSize;
            ((BaseCustomPager)(object)pager).PageSize = e.CurrentPageSize;
            // The pager counts pages from 1 and the grid from 0, so 3 maps to 2, and 0 or below
            // maps to 0.
            gvQuery.PageIndex = (e.CurrentPageNumber < 1) ? 0 : e.CurrentPageNumber - 1;

            BindData();
        }

        protected void rbtnSortBy_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        private void BindData()
        {
            // Without SQL text or a role, the grid and count keep their previous contents.
            if (String.IsNullOrEmpty(Sql) || String.IsNullOrEmpty(Credential.Role)) return;

            var dt = Handler.Open(Sql, null, null);
            DataView dv = new DataView(dt) { Sort = rbtnSortBy.SelectedValue };
            // Quotes are doubled, and *, %, [ and ] are wrapped in brackets so they match
            // literally; "50%" becomes "like '%50[%]%'".
            if (!String.IsNullOrEmpty(txtSearch.Text.Trim()))
                dv.RowFilter = ddlSearch.SelectedValue + " like '%" + System.Text.RegularExpressions.Regex.Replace(txtSearch.Text.Trim().Replace("'", "''"), @"[*%\[\]]", "[$0]") + "%'";

            // The filtered, sorted view is copied to a new table so the pager, the grid and the
            // count all use the same rows.
            dt = dv.ToTable();
            ((BaseCustomPager)(object)pager).SetPager(dt, null, gvQuery);
            gvQuery.DataSource = dt;
            gvQuery.DataBind();

            lblCount.Text = String.Format("Total {0} records found.", dt.Rows.Count);
        }

        private void InitControls()
        {
            if (String.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
            }
        }
    }
}
