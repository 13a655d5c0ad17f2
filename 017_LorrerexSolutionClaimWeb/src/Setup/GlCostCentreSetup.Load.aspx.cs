/*
 * Fetches the CST code rows through the generic handler, then sorts and searches them in memory
 * with the page's sort and search choices. The result is paged and bound into gvCstCode.
 */
using System.Data;
using System.Web.UI.WebControls;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;

namespace Lorrerex.Solution.Claim.Web.Setup
{
    // List binding of GlCostCentreSetup (in no piece), after 018's BaseGlCostCentreSetup.
    public partial class GlCostCentreSetup
    {
        void BindData()
        {
            CodeParam p = new CodeParam
            {
                Field = CodeParam.Fields.CODE_DESCRIPTION1,
            };
            // Only category CST rows that have a code and a description1 not like
            // ClaimToken.IgnorePrefixCode are fetched, ordered by code before the page's own sort.
            p.Query.Category = "CST";
            p.Query.IsNotNullCode = true;
            p.Query.NotLikeDescription1 = ClaimToken.IgnorePrefixCode;
            p.OrderBy = CodeParam.OrderBys.CODE;

            DataTable tbl = Handler.Get<CodeEntity, CodeParam>(p);

            DataView dv = new DataView(tbl);
            dv.Sort = ddlSortBy.SelectedValue;
            // Quotes are doubled, and *, %, [ and ] are wrapped in brackets, so the search text
            // matches literally: 10% becomes like '%10[%]%'.
            if (!string.IsNullOrEmpty(txtSearch.Text.Trim()))
                dv.RowFilter = ddlSearch.SelectedValue + " like '%" + System.Text.RegularExpressions.Regex.Replace(txtSearch.Text.Trim().Replace("'", "''"), @"[*%\[\]]", "[$0]") + "%'";
            tbl = dv.ToTable();

            ((Lorrerex.Web.Controls.BaseCustomPager)pager).SetPager(tbl, null, gvCstCode);
            gvCstCode.DataSource = tbl;
            gvCstCode.DataBind();
            // HeaderRow is null when nothing rendered a header. Otherwise it is moved into a thead
            // section.
            if (gvCstCode.HeaderRow != null)
                gvCstCode.HeaderRow.TableSection = TableRowSection.TableHeader;
        }
    }
}
