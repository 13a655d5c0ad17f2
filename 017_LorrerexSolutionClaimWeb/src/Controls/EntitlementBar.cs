/*
 * Shows an employee's entitlement figures for one claim code in a grid. On the first request,
 * Page_Load hides the optional columns according to ClaimToken switches. If the entitlement row is
 * enabled, BindData builds an EntitlementQueryItem from the request keys, the sign-in token and
 * the claim settings, asks EntitlementManager for the items and binds them.
 * gvEntitlement_RowDataBound then writes each bound EntitlementItem into that row's labels.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Core.Items;

namespace Lorrerex.Solution.Claim.Web.Controls
{
    public class EntitlementBar : ControlBagePage
    {
        #region Data Members
        protected GridView gvEntitlement;
        /// <summary>
        /// Positions in gvEntitlement.Columns of the columns whose visibility depends on settings;
        /// they must match the grid's column order, or Page_Load hides the wrong columns.
        /// </summary>
        private struct Column
        {
            public const int Dependant = 0;
            public const int BringForward = 5;
            public const int Bonus = 6;
        }
        #endregion

        #region Public Properties
        #endregion

        #region Private Properties
        /// <summary>
        /// Text shown in place of an entitlement of "No Limit": the configured ClaimToken.YtdText,
        /// or "No Limit" itself when that is null or empty, passed through AppUtil.ReturnYtdText.
        /// </summary>
        private string YtDText { get { return AppUtil.ReturnYtdText(!string.IsNullOrEmpty(ClaimToken.YtdText) ? ClaimToken.YtdText : "No Limit"); } }
        #endregion

        #region Event Handler
        protected void Page_Load(object sender, EventArgs e)
        {
            // Column visibility and data binding are set only on the first request; none of this
            // runs again on a postback.
            if (!IsPostBack)
            {
                gvEntitlement.Columns[(int)Column.Dependant].Visible = ClaimToken.EnableDependantEntitlement;
                // The bring-forward and bonus columns need yearly entitlement switched on as well
                // as their own show flag; with EnableYearlyEntitlement false both stay hidden
                // whatever the show flags say.
                gvEntitlement.Columns[(int)Column.BringForward].Visible = ClaimToken.EnableYearlyEntitlement && ClaimToken.ShowEntitlementBringForward;
                gvEntitlement.Columns[(int)Column.Bonus].Visible = ClaimToken.EnableYearlyEntitlement && ClaimToken.ShowEntitlementBonus;

                // Without ShowEntitlementRow the grid is never bound, so it has no data rows.
                if (ClaimToken.ShowEntitlementRow)
                {
                    BindData();
                }
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {

        }

        protected void gvEntitlement_RowCommand(object sender, GridViewCommandEventArgs e)
        {
        }

        protected void gvEntitlement_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Only data rows carry an EntitlementItem; header and footer rows have no item to
            // format.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // The cast assumes the data source set in BindData yields EntitlementItem objects;
                // any other item type throws here.
                var item = (EntitlementItem)e.Row.DataItem;

                var lblDependant = (Label)e.Row.FindControl("lblDependant");
                // Each label is looked up by ID and skipped when the row has no control with that
                // ID; a missing dependant also leaves the label as it is.
                if (lblDependant != null && item.Dependant != null)
                {
                    // Shows "Name [Relationship]", or only "[Relationship]" when the dependant's
                    // name is null or empty; an item with an empty name and relationship Spouse
                    // shows "[Spouse]".
                    lblDependant.Text = !string.IsNullOrEmpty(item.Dependant.Name) ? item.Dependant.Name + " [" + item.Dependant.Relationship + "]" : "[" + item.Dependant.Relationship + "]";
                }

                var lblEntitlement = (Label)e.Row.FindControl("lblEntitlement");
                if (lblEntitlement != null)
                {
                    // Only an entitlement of exactly "No Limit" is replaced by YtDText; any other
                    // value is shown as it comes.
                    lblEntitlement.Text = item.Entitlement == "No Limit" ? YtDText : item.Entitlement;
                }

                var lblTaken = (Label)e.Row.FindControl("lblTaken");
                if (lblTaken != null)
                {                    
                    // Taken, balance, pending, bring-forward and bonus all go through
                    // AppUtil.ReturnDecimal with 2 as the second argument.
                    lblTaken.Text = AppUtil.ReturnDecimal(item.Taken, 2);
                }

                var lblBalance = (Label)e.Row.FindControl("lblBalance");
                if (lblBalance != null)
                {                   
                    lblBalance.Text = AppUtil.ReturnDecimal(item.Balance, 2);
                }

                var lblPending = (Label)e.Row.FindControl("lblPending");
                if (lblPending != null)
                {
                    lblPending.Text = AppUtil.ReturnDecimal(item.Pending, 2);
                }

                var lblBringForward = (Label)e.Row.FindControl("lblBringForward");
                if (lblBringForward != null)
                {
                    lblBringForward.Text = AppUtil.ReturnDecimal(item.BringForward, 2);
                }

                var lblBonus = (Label)e.Row.FindControl("lblBonus");
                if (lblBonus != null)
                {
                    lblBonus.Text = AppUtil.ReturnDecimal(item.Bonus, 2);
                }
            }
        }

        protected void gvEntitlement_RowEditing(object sender, GridViewEditEventArgs e)
        {

        }

        protected void gvEntitlement_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {

        }

        protected void gvEntitlement_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {

        }

        protected void gvEntitlement_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {

        }
        #endregion

        #region Public Methods
        #endregion

        #region Private Methods
        private void BindData()
        {
            // The employee number and claim code come from RequestKeys, company and active date
            // from the sign-in token, and the rest copies the claim settings; ShowTaken is always
            // true. If RequestKeys yields null for claimcode, the Trim call throws.
            var query = new EntitlementQueryItem
            {
                EmpNo = RequestKeys["empno"],
                CompanyName = SignInToken.Company,
                LoginDate = SignInToken.ActiveDate,
                ClaimCode = RequestKeys["claimcode"].Trim(),
                IsEnableAdjustEntitlement = ClaimToken.EnableAdjustEntitlement,
                IsEnableYearlyEntitlement = ClaimToken.EnableYearlyEntitlement,
                IsEnableYearlyEntitlementProrate = ClaimToken.EnableYearlyEntitlementProrate,
                IsEnableRangeEntitlement = ClaimToken.EnableRangeEntitlement,
                IsEnableBlockYearByYear = ClaimToken.EnableBlockYearByYear,
                BlockYearDateType = ClaimToken.BlockYearDateType,
                FinancialYearStartMonth = ClaimToken.FinancialYearStartMonth,
                IgnorePrefixCode = ClaimToken.IgnorePrefixCode,
                ShowCurrentMonthTaken = ClaimToken.ShowCurrentMonthTaken,
                ShowBonus = ClaimToken.ShowEntitlementBonus,
                ShowBringForward = ClaimToken.ShowEntitlementBringForward,
                ShowTaken = true,
            };
            // The benefit scheme is looked up with the query's EmpNo and Date and stored on the
            // query before GetEnts runs, so the entitlement lookup receives it.
            query.BenefitScheme = new EmpManager(Credential).GetEmpBenefitScheme(query.EmpNo, query.Date);
            // DataBind raises gvEntitlement_RowDataBound once for each returned item.
            var items = new EntitlementManager(Credential).GetEnts(query);
            gvEntitlement.DataSource = items;
            gvEntitlement.DataBind();
        }
        #endregion
    }
}
