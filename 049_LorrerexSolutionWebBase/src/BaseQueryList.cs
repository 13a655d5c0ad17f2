/*
 * Shows a searchable, sortable list of saved queries or shared reports. Clicking a row calls the
 * client-side SetQueryList with the grid id, the "controlid" request value and the row index.
 * Page_Load runs InitControls on every request and hides the page when the credential has no role.
 * On the first load, a search click or a sort change, BindData fetches the list from the
 * configured database source. It then applies the chosen sort and an optional LIKE filter through
 * a DataView before binding gvQuery.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Web.Controls;

namespace Lorrerex.Solution.Web.Base
{
    public class BaseQueryList : BasePage
    {
        protected HtmlForm form1;

        protected Label lblSortBy;
        protected RadioButtonList rbtnSortBy;
        protected DropDownList ddlSearch;
        protected TextBox txtSearch;
        protected Button btnSearch;
        protected BaseCustomGridView gvQuery;

        /// <summary>
        /// Reads the "query" request value, URL-decodes it and splits it on commas into trimmed
        /// items. For example, "A, B" gives ["A", "B"]. Returns null when the value is missing or
        /// decodes to empty.
        /// </summary>
        public List<string> Queries
        {
            get
            {
                var query = RequestKeys["query"].ToTrim();

                if (!string.IsNullOrEmpty(query))
                {
                    var paramquery = Server.UrlDecode(query);
                    if (!string.IsNullOrEmpty(paramquery)) return paramquery.Split(',').Select(m => m.Trim()).ToList();
                }

                return null;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();

            if (!Page.IsPostBack)
            {
                BindData();
            }
        }
        protected void Page_Init(object sender, EventArgs e)
        {
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }
        
        /// <summary>
        /// Data rows become clickable. The onclick arguments are JavaScript-string-encoded because
        /// they are placed inside quoted literals. Both data sources in BindData must supply CODE
        /// and DESC columns, since they are read by name here.
        /// </summary>
        protected void gvQuery_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                e.Row.Attributes.Add("style", "cursor:pointer;");
                e.Row.Attributes["onclick"] = "SetQueryList('" + HttpUtility.JavaScriptStringEncode(gvQuery.ClientID) + "','" + HttpUtility.JavaScriptStringEncode(Convert.ToString(RequestKeys["controlid"])) + "', '" + e.Row.RowIndex.ToString() + "');";

                var drv = (DataRowView) e.Row.DataItem;

                var lblCode = (Label)e.Row.FindControl("lblCode");
                if (lblCode != null && !String.IsNullOrEmpty(drv["CODE"].ToTrim()))
                {
                    lblCode.Text = drv["CODE"].ToTrim();
                }

                var lblDesc = (Label)e.Row.FindControl("lblDesc");
                if (lblDesc != null && !String.IsNullOrEmpty(drv["DESC"].ToTrim()))
                {
                    lblDesc.Text = drv["DESC"].ToTrim();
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

        protected void rbtnSortBy_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        private void BindData()
        {
            DataTable dtQuery;

            // The DotNet source lists distinct shared reports of type "Q". Sql and any other value
            // list query codes ordered by QryCode.
            switch ((DbSources)BaseHandler.DbConnToken.DbSource)
            {
                case DbSources.DotNet:
                    var rParam = new ReportMainParam
                    {
                        Field = ReportMainParam.Fields.ReportId_ReportDesc_ReportDetail,
                        Query = {InDistinctReportId = true, IsShared = true, ReportType = "Q"}
                    };
                    dtQuery = BaseHandler.Get<ReportMainEntity>(rParam);
                    break;
                case DbSources.Sql:
                default:
                    var qParam = new QueryParam
                    {
                        Field = QueryParam.Fields.QryCode_QryDesc_QryLine,
                        OrderBy = QueryParam.OrderBys.QryCode
                    };
                    dtQuery = BaseHandler.Get<QueryEntity>(qParam);
                    break;
            }

            // The sort expression is the selected radio value, so each option's value must name a
            // column of the returned table.
            var dv = new DataView(dtQuery) {Sort = rbtnSortBy.SelectedValue};
            // The filter is added only for non-blank search text. It matches the column picked in
            // ddlSearch against the escaped text wrapped in % wildcards.
            if (!string.IsNullOrEmpty(txtSearch.Text.Trim())) dv.RowFilter = ddlSearch.SelectedValue + " like '%" + EscapeLikeValue(txtSearch.Text.Trim()) + "%'";

            gvQuery.DataSource = dv;
            gvQuery.DataBind();
        }

        /// <summary>
        /// Makes user text literal inside a DataView LIKE pattern. *, %, [ and ] are wrapped in
        /// brackets, and single quotes are doubled. For example, 50%'s becomes 50[%]''s.
        /// </summary>
        private static string EscapeLikeValue(string value)
        {
            var sb = new StringBuilder(value.Length);
            foreach (var c in value)
            {
                if (c == '*' || c == '%' || c == '[' || c == ']') sb.Append('[').Append(c).Append(']');
                else if (c == '\'') sb.Append("''");
                else sb.Append(c);
            }
            return sb.ToString();
        }
        
        /// <summary>
        /// Runs on every request, including postbacks. A credential with an empty role makes the
        /// whole page invisible.
        /// </summary>
        private void InitControls()
        {
            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
            }
        }
    }
}
