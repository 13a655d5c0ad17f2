/*
 * Reads every GL template ordered by number, then re-sorts and filters the templates by the page's
 * sort and search choices. They are bound to gvTemplate, with an optional blank first row opened
 * for insert.
 */
using System.Data;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;

namespace Lorrerex.Solution.Claim.Web.Setup
{
    // List binding of GlTemplateSetup (in no piece), after 018's BaseGlTemplateSetup.
    public partial class GlTemplateSetup
    {
        private void BindData(bool isInserting = false)
        {
            var param = new GlTemplateParam
                            {
                                OrderBy = GlTemplateParam.OrderBys.NoAsc,
                            };
            var dt = Handler.Get<GlTemplateEntity>(param);

            // The sort choice replaces the handler's NoAsc order; an empty choice keeps it.
            var dw = new DataView(dt) { Sort = ddlSortBy.SelectedValue };
            if (!string.IsNullOrEmpty(txtSearch.Text.Trim()))
                dw.RowFilter = ddlSearch.SelectedValue + " like '%" + System.Text.RegularExpressions.Regex.Replace(txtSearch.Text.Trim().Replace("'", "''"), @"[*%\[\]]", "[$0]") + "%'";
            dt = dw.ToTable();

            // Inserted after filtering, so the blank row is always row 0, which EditIndex 0 puts
            // in edit mode.
            if (isInserting)
            {
                dt.Rows.InsertAt(dt.NewRow(), 0);
                gvTemplate.EditIndex = 0;
            }

            ((Lorrerex.Web.Controls.BaseCustomPager)pager).SetPager(dt, null, gvTemplate);
            gvTemplate.DataSource = dt;
            gvTemplate.DataBind();
        }
    }
}
