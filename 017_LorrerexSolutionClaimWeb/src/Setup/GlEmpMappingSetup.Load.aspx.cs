/*
 * Loads employee GL mappings from GlEmpMappingHandler, limited by the credential's terminated
 * date. It then sorts and searches them in memory and pages them into gvEmpMapping, optionally
 * with a blank row opened for insert.
 */
using System.Data;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Claim.Web.Setup
{
    // List binding of GlEmpMappingSetup (in no piece), after 018's GlEmpMapping.
    public partial class GlEmpMappingSetup
    {
        void BindData(bool isInserting = false)
        {
            GlEmpMappingHandler handler = new GlEmpMappingHandler(Credential);
            GlEmpMappingParam p = new GlEmpMappingParam
            {
                Query = { TerminationDate = Credential.TerminatedDate },
                Child = new ChildItem()
            };

            DataTable tbl = handler.Get(p);

            DataView dv = new DataView(tbl);
            dv.Sort = ddlSortBy.SelectedValue;
            // The search text has quotes doubled and *, %, [ and ] bracketed so they match
            // literally: a'b becomes like '%a''b%'.
            if (!string.IsNullOrEmpty(txtSearch.Text.Trim()))
                dv.RowFilter = ddlSearch.SelectedValue + " like '%" + System.Text.RegularExpressions.Regex.Replace(txtSearch.Text.Trim().Replace("'", "''"), @"[*%\[\]]", "[$0]") + "%'";
            tbl = dv.ToTable();

            // The blank row goes in after sorting and filtering, so it stays first and is never
            // filtered out. EditIndex 0 opens it for editing, and the pager counts it as a row.
            if (isInserting)
            {
                tbl.Rows.InsertAt(tbl.NewRow(), 0);
                gvEmpMapping.EditIndex = 0;
            }

            ((Lorrerex.Web.Controls.BaseCustomPager)pager).SetPager(tbl, null, gvEmpMapping);
            gvEmpMapping.DataSource = tbl;
            gvEmpMapping.DataBind();
        }
    }
}
