/*
 * Drives the yearly entitlement grid. Page_Init points the data filter at the claim module and its
 * grouping before any load. Page_Load fills the year and claim-code lists and the grid on the
 * first request, and later postbacks rebind only when the filter's grouping or employee lookup
 * raised them. BindData asks MedEntHandler for consumed entitlement by year, role scope, employees
 * and claim codes, and the pager event reruns it for the chosen page.
 */
using System;
using System.Data;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Web.Base.Controls;

namespace Lorrerex.Solution.Claim.Web
{
    // Page set-up and list binding of YearlyEntitlement (in no piece), in the shape of the claim view pages.
    public partial class YearlyEntitlement
    {
        /// <summary>
        /// Runs before Page_Load, so the filter already knows its module, flow and grouping when
        /// the load and postback checks use it.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            ((BaseDataFilter)dfMapping).ModuleToken = ClaimToken;
            ((BaseDataFilter)dfMapping).FlowType = "claim";
            ((BaseDataFilter)dfMapping).MapFieldGroupingSetting = GetGrouping(string.Empty);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included.
            InitControls();

            if (!IsPostBack)
            {
                ((BaseDataFilter)dfMapping).BindData();
                FillDdlClaimCode();
                FillDdlYear();
                BindData();
            }
            else
            {
                // A grouping change first refreshes the employee lookup, then also triggers the
                // rebind below, because the same check holds there.
                if (((BaseDataFilter)dfMapping).IsPostBackGrouping())
                    ((BaseDataFilter)dfMapping).BindEmpLookUp();

                if (((BaseDataFilter)dfMapping).IsPostBackGrouping() || ((BaseDataFilter)dfMapping).IsPostBackEmpLookUp())
                    BindData();
            }
        }

        protected void pager_PageChanged(object sender, Lorrerex.Web.Controls.CustomPageChangeArgs e)
        {
            gvEntitlement.EditIndex = -1;
            gvEntitlement.PageSize = e.CurrentPageSize;
            ((Lorrerex.Web.Controls.BaseCustomPager)pager).PageSize = e.CurrentPageSize;
            // The pager counts pages from 1 and the grid from 0: page 3 gives PageIndex 2, and 0
            // or a negative number clamps to 0.
            gvEntitlement.PageIndex = e.CurrentPageNumber < 1 ? 0 : e.CurrentPageNumber - 1;
            BindData();
        }

        private void BindData()
        {
            var roleQuery = new QueryManager(Credential).GetExpression(ClaimToken.Role.GetRoleQueryCode(Credential.Role, "claim"));
            // A blank claim-code selection passes null, and "A,B" becomes the list [A, B]. The
            // role expression limits which employees' entitlement is returned.
            var dt = new MedEntHandler(Credential).GetConsumedEntitlement(null, null, null, ddlYear.SelectedValue.ToInt(), roleQuery,
                ((BaseDataFilter)dfMapping).FilterItem.EmpSelectedValues, !string.IsNullOrEmpty(ddlClaimCode.Values) ? ddlClaimCode.Values.Split(',').ToList() : null);
            // The table is kept in ViewState under VsEntitlement, so it travels with the page
            // across postbacks.
            ViewState[VsEntitlement] = dt;

            ((Lorrerex.Web.Controls.BaseCustomPager)pager).SetPager(dt, null, gvEntitlement);
            gvEntitlement.DataSource = dt;
            gvEntitlement.DataBind();
        }
    }
}
