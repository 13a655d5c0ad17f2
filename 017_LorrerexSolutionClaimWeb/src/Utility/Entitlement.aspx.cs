using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Web.Utility
{
    /// <summary>
    /// Page handle year to date entitlement page operation.
    /// </summary>
    public partial class Entitlement : Core.BasePage
    {
        /// <summary>
        /// Check whether is postback for employee lookup.
        /// </summary>
        /// <returns>True is postback employee lookup. False is not postback employee lookup.</returns>
        public bool IsPostBackEmpLookUp()
        {
            // Only a postback raised by the employee selector counts; postbacks from the claim
            // code list or the grids return false here, so they keep the stored EmpNo.
            if (Request.Params["__EVENTTARGET"] == ddlEmployee.UniqueID)
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Property to get year to date text.
        /// </summary>
        private String YtDText
        {
            get
            {
                // An empty or null YtdText in the token falls back to the literal "No Limit"
                // before formatting, so a label never shows a blank limit.
                return
                    AppUtil.ReturnYtdText(!string.IsNullOrEmpty(ClaimToken.YtdText) ? ClaimToken.YtdText : "No Limit");
            }
        }

        /// <summary>
        /// Property to get YTD Emp No.
        /// </summary>
        private String EmpNo
        {
            // Returns null until a value has been stored, which happens on the first request for
            // the hr, admin and emp roles only.
            get { return (String) ViewState["VsEmployee"]; }
            set
            {
                // ViewState keeps the selected employee across postbacks, so a later rebind
                // queries the same person when the selector itself did not post back.
                if (ViewState["VsEmployee"] == null) ViewState.Add("VsEmployee", value);
                else ViewState["VsEmployee"] = value;
            }
        }

        // ReSharper disable InconsistentNaming

        /// <summary>
        /// Page load event handler.
        /// </summary>
        /// <param name="sender">Referece of caller control.</param>
        /// <param name="e">Event arguments.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();

            // Role routing and list filling run only on the first request; later postbacks rely on
            // view state for the employee, claim code list and column visibility.
            if (!IsPostBack)
            {
                // Only hr and admin may choose an employee; emp is pinned to its own sign-in
                // number, and any other role hides the whole page.
                switch (Credential.Role)
                {
                    case "hr":
                    case "admin":
                        trEmp.Visible = true; // enable hr and admin selection.
                        FillDdlEmployee();
                        // Takes whatever the selector holds after binding, normally its first
                        // entry, so the first grid shows that employee without a postback.
                        EmpNo = ddlEmployee.Value;
                        break;
                    case "emp":
                        trEmp.Visible = false;
                        EmpNo = SignInToken.EmpNo;
                        break;
                    default:
                        // The page is hidden, yet BindData below still runs with a null EmpNo.
                        Page.Visible = false;
                        break;
                }

                // The claim code row and list exist only when sub-claim entitlement is on;
                // otherwise ddlClaimCode stays empty and BindData shows no sub grid.
                if (ClaimToken.ShowSubClaimEntitlement)
                {
                    trClaimCode.Visible = true;
                    FillDdlClaimCode();
                }
                else
                {
                    trClaimCode.Visible = false;
                }

                // These column indexes must match the Column struct and the column order in the
                // markup; reordering the grid columns shows or hides the wrong data.
                gvEntitlement.Columns[2].Visible = ClaimToken.EnableDependantEntitlement;
                gvEntitlement.Columns[5].Visible = ClaimToken.ShowCurrentMonthTaken;
                // Bring-forward and bonus columns need yearly entitlement enabled as well as their
                // own display switch.
                gvEntitlement.Columns[7].Visible = ClaimToken.EnableYearlyEntitlement && ClaimToken.ShowEntitlementBringForward;
                gvEntitlement.Columns[8].Visible = ClaimToken.EnableYearlyEntitlement && ClaimToken.ShowEntitlementBonus;

                

                // Binding must follow the column visibility settings and the EmpNo assignment
                // above, or the grid queries a null employee.
                BindData(); // bind data.
            }

            // Runs after the first-request block, so an hr or admin change of employee rebinds
            // with the newly chosen value; an emp request can never change EmpNo this way.
            if (IsPostBackEmpLookUp() && (Credential.Role == "hr" || Credential.Role == "admin"))
            {
                EmpNo = ddlEmployee.Value;
                BindData(); // bind data.
            }
        }

        /// <summary>
        /// Page unload event handler.
        /// </summary>
        /// <param name="sender">Referece of caller control.</param>
        /// <param name="e">Event arguments.</param>
        protected void Page_Unload(object sender, EventArgs e)
        {

        }

        #region Main Entitlement Grid
        /// <summary>
        /// Gridview Main Enitlement Row Command event handler.
        /// </summary>
        /// <param name="sender">Referece of caller control.</param>
        /// <param name="e">Event arguments.</param>
        protected void gvEntitlement_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // do nothing.
        }

        /// <summary>
        /// Names for the grid column indexes that Page_Load toggles; the values must stay equal to
        /// the literals used there.
        /// </summary>
        private struct Column
        {
            public const int Dependant = 2;

            public const int MonthlyTaken = 5;

            public const int BringForward = 7;

            public const int Bonus = 8;
        }

        /// <summary>
        /// Gridview Main Entitlement Row Data Bound event handler.
        /// </summary>
        /// <param name="sender">Referece of caller control.</param>
        /// <param name="e">Event arguments.</param>
        protected void gvEntitlement_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var entitle = (EntitlementItem)e.Row.DataItem;

                // A data row without an EntitlementItem is left blank instead of throwing on the
                // property reads below.
                if (entitle == null)
                {
                    return;
                }

                var lblClaimCode = (Label)e.Row.FindControl("lblClaimCode");
                if (lblClaimCode != null && entitle.ClaimCode != null)
                {
                    lblClaimCode.Text = entitle.ClaimCode.ClaimCode;
                }

                var lblClaimDesc = (Label)e.Row.FindControl("lblClaimDesc");
                if (lblClaimDesc != null && entitle.ClaimCode != null)
                {
                    lblClaimDesc.Text = entitle.ClaimCode.TemplateDescription;
                }

                var lblDependant = (Label)e.Row.FindControl("lblDependant");
                if (lblDependant != null && entitle.Dependant != null)
                {
                    // With no dependant name only the relationship appears in brackets; with a
                    // name it reads like "Ann [Child]".
                    lblDependant.Text = String.IsNullOrEmpty(entitle.Dependant.Name) ? "[" + entitle.Dependant.Relationship + "]" :
                        entitle.Dependant.Name + " [" + entitle.Dependant.Relationship + "]";
                }

                var lblEntitlement = (Label)e.Row.FindControl("lblEntitlement");
                if (lblEntitlement != null && entitle.Entitlement != null)
                {
                    // The literal "No Limit" from the item is replaced by the configured
                    // year-to-date text; any other value is shown as given.
                    lblEntitlement.Text = entitle.Entitlement.Equals("No Limit") ? YtDText : entitle.Entitlement;
                }

                var lblTaken = (Label)e.Row.FindControl("lblTaken");
                if (lblTaken != null)
                {
                    lblTaken.Text = AppUtil.ReturnDecimal(entitle.Taken, 2);
                }

                var lblMonthlyTaken = (Label)e.Row.FindControl("lblMonthlyTaken");
                if (lblMonthlyTaken != null)
                {
                    lblMonthlyTaken.Text = AppUtil.ReturnDecimal(entitle.MonthlyTaken, 2);
                }

                var lblBalance = (Label)e.Row.FindControl("lblBalance");
                if (lblBalance != null)
                {
                    lblBalance.Text = AppUtil.ReturnDecimal(entitle.Balance, 2);
                }

                var lblBringForward = (Label)e.Row.FindControl("lblBringForward");
                if (lblBringForward != null)
                {
                    lblBringForward.Text = AppUtil.ReturnDecimal(entitle.BringForward, 2);
                }

                var lblBonus = (Label)e.Row.FindControl("lblBonus");
                if (lblBonus != null)
                {
                    lblBonus.Text = AppUtil.ReturnDecimal(entitle.Bonus, 2);
                }
            }

            // The footer is bound after every data row, so the totals are summed from the label
            // text already written to those rows rather than from the items.
            if (ClaimToken.ShowTotalEntitlement && e.Row.RowType == DataControlRowType.Footer)
            {
                double totalEntitle = 0;
                double totalTaken = 0;
                double totalMth = 0;
                double totalBal = 0;

                foreach (var dr in gvEntitlement.Rows.OfType<GridViewRow>())
                {
                    totalEntitle += ((Label)dr.FindControl("lblEntitlement")).Text.ToDouble();
                    totalTaken += ((Label)dr.FindControl("lblTaken")).Text.ToDouble();
                    // The monthly label is summed even when its column is hidden, because hidden
                    // columns still bind their rows.
                    totalMth += ((Label)dr.FindControl("lblMonthlyTaken")).Text.ToDouble();
                    totalBal += ((Label)dr.FindControl("lblBalance")).Text.ToDouble();
                }

                var lblTotal = (Label)e.Row.FindControl("lblTotal");
                if (lblTotal != null)
                {
                    lblTotal.Text = "Total";
                }

                var lblTotalEntitle = (Label)e.Row.FindControl("lblTotalEntitle");
                if (lblTotalEntitle != null)
                {
                    lblTotalEntitle.Text = AppUtil.ReturnDecimal(totalEntitle, 2);
                }

                var lblTotalTaken = (Label)e.Row.FindControl("lblTotalTaken");
                if (lblTotalTaken != null)
                {
                    lblTotalTaken.Text = AppUtil.ReturnDecimal(totalTaken, 2);
                }

                var lblTotalMonthly = (Label)e.Row.FindControl("lblTotalMonthly");
                if (lblTotalMonthly != null)
                {
                    lblTotalMonthly.Text = AppUtil.ReturnDecimal(totalMth, 2);
                }

                var lblTotalBalance = (Label)e.Row.FindControl("lblTotalBalance");
                if (lblTotalBalance != null)
                {
                    lblTotalBalance.Text = AppUtil.ReturnDecimal(totalBal, 2);
                }
            }
        }

        /// <summary>
        /// Gridview Main Enitlement Row Editing event handler.
        /// </summary>
        /// <param name="sender">Referece of caller control.</param>
        /// <param name="e">Event arguments.</param>
        protected void gvEntitlement_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // do nothing
        }

        /// <summary>
        /// Gridview Main Entitlement Row Canceling Edit event handler.
        /// </summary>
        /// <param name="sender">Referece of caller control.</param>
        /// <param name="e">Event arguments.</param>
        protected void gvEntitlement_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            // do nothing.
        }

        /// <summary>
        /// Gridview Main Entitlement Row Updating event handler.
        /// </summary>
        /// <param name="sender">Referece of caller control.</param>
        /// <param name="e">Event arguments.</param>
        protected void gvEntitlement_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            // do nothing.
        }

        /// <summary>
        /// Gridview Main Entitlemeent Row Deleting event handler.
        /// </summary>
        /// <param name="sender">Referece of caller control.</param>
        /// <param name="e">Event arguments.</param>
        protected void gvEntitlement_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // do nothing.
        }
        #endregion

        #region Sub Entitlement Grid

        /// <summary>
        /// Gridview Sub Entitlement Row Command event handler.
        /// </summary>
        /// <param name="sender">Referece of caller control.</param>
        /// <param name="e">Event arguments.</param>
        protected void gvSubEntitlement_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // do nothing.
        }

        /// <summary>
        /// Gridview Sub Entitlement Row Data Bound event handler.
        /// </summary>
        /// <param name="sender">Referece of caller control.</param>
        /// <param name="e">Event arguments.</param>
        protected void gvSubEntitlement_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Unlike the main grid there is no null check here; every data item must be a
                // SubEntitlementItem with a non-null SubClaim.
                var subEntitle = (SubEntitlementItem)e.Row.DataItem;

                var lblSubClaim = (Label)e.Row.FindControl("lblSubClaim");
                if (lblSubClaim != null)
                {
                    lblSubClaim.Text = subEntitle.SubClaim.Code;
                }

                var lblSubClaimDesc = (Label)e.Row.FindControl("lblSubClaimDesc");
                if (lblSubClaimDesc != null)
                {
                    lblSubClaimDesc.Text = subEntitle.SubClaim.Desc;
                }

                var lblMethod = (Label)e.Row.FindControl("lblMethod");
                if (lblMethod != null)
                {
                    lblMethod.Text = subEntitle.Method;
                }

                var lblLimit = (Label)e.Row.FindControl("lblLimit");
                if (lblLimit != null)
                {
                    // Same "No Limit" substitution as the main grid, compared with == instead of
                    // Equals, so a null limit is shown as empty.
                    lblLimit.Text = subEntitle.Entitlement == "No Limit" ? YtDText : subEntitle.Entitlement;
                }

                var lblTaken = (Label)e.Row.FindControl("lblTaken");
                if (lblTaken != null)
                {
                    lblTaken.Text = AppUtil.ReturnDecimal(subEntitle.Taken, 2);
                }

                var lblBalance = (Label)e.Row.FindControl("lblBalance");
                if (lblBalance != null)
                {
                    lblBalance.Text = AppUtil.ReturnDecimal(subEntitle.Balance, 2);
                }

            }

            // Totals are read back from the already bound row labels, as in the main grid, so they
            // depend on the 2-decimal text rather than the raw values.
            if (ClaimToken.ShowTotalEntitlement && e.Row.RowType == DataControlRowType.Footer)
            {
                double totalEntitle = 0;
                double totalTaken = 0;
                double totalBal = 0;

                foreach (var dr in gvSubEntitlement.Rows.OfType<GridViewRow>())
                {
                    totalEntitle += ((Label)dr.FindControl("lblLimit")).Text.ToDouble();
                    totalTaken += ((Label)dr.FindControl("lblTaken")).Text.ToDouble();
                    totalBal += ((Label)dr.FindControl("lblBalance")).Text.ToDouble();
                }

                var lblTotal = (Label)e.Row.FindControl("lblTotal");
                if (lblTotal != null)
                {
                    lblTotal.Text = "Total";
                }

                var lblTotalLimit = (Label)e.Row.FindControl("lblTotalLimit");
                if (lblTotalLimit != null)
                {
                    lblTotalLimit.Text = AppUtil.ReturnDecimal(totalEntitle, 2);
                }

                var lblTotalTaken = (Label)e.Row.FindControl("lblTotalTaken");
                if (lblTotalTaken != null)
                {
                    lblTotalTaken.Text = AppUtil.ReturnDecimal(totalTaken, 2);
                }

                var lblTotalBalance = (Label)e.Row.FindControl("lblTotalBalance");
                if (lblTotalBalance != null)
                {
                    lblTotalBalance.Text = AppUtil.ReturnDecimal(totalBal, 2);
                }
            }
        }

        /// <summary>
        /// Gridview Sub Entitlement Row Editing event handler.
        /// </summary>
        /// <param name="sender">Referece of caller control.</param>
        /// <param name="e">Event arguments.</param>
        protected void gvSubEntitlement_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // do nothing.
        }

        /// <summary>
        /// Gridview Sub Entitlement Row Canceling event handler.
        /// </summary>
        /// <param name="sender">Referece of caller control.</param>
        /// <param name="e">Event arguments.</param>
        protected void gvSubEntitlement_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            // do nothing.
        }

        /// <summary>
        /// Gridview Sub Entitlement Row Updating event handler.
        /// </summary>
        /// <param name="sender">Referece of caller control.</param>
        /// <param name="e">Event arguments.</param>
        protected void gvSubEntitlement_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            // do nothing.
        }

        /// <summary>
        /// Gridview Sub Entitlement Row Deleting event handler.
        /// </summary>
        /// <param name="sender">Referece of caller control.</param>
        /// <param name="e">Event arguments.</param>
        protected void gvSubEntitlement_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // do nothing.
        }
        #endregion

        /// <summary>
        /// Drop down list claim code selected index changed event handler.
        /// </summary>
        /// <param name="sender">Referece of caller control.</param>
        /// <param name="e">Event arguments.</param>
        protected void ddlClaimCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebinds with the new claim code, which switches the sub-entitlement grid on or off;
            // the employee stays as stored in view state.
            BindData();
        }

        #region Method

        /// <summary>
        /// Bind data for entitlement.
        /// </summary>
        private void BindData()
        {
            // init manager.
            var entMgr = new EntitlementManager(Credential);

            // init item.
            var filter = new EntitlementQueryItem
            {
                EmpNo = EmpNo,
                CompanyName = SignInToken.Company,
                LoginDate = SignInToken.ActiveDate,
                ClaimCode = ddlClaimCode.SelectedValue,
                ShowBonus = ClaimToken.EnableYearlyEntitlement && ClaimToken.ShowEntitlementBonus,
                ShowBringForward = ClaimToken.EnableYearlyEntitlement && ClaimToken.ShowEntitlementBringForward,
                IsEnableAdjustEntitlement = ClaimToken.EnableAdjustEntitlement,
                IsEnableYearlyEntitlement = ClaimToken.EnableYearlyEntitlement,
                IsEnableYearlyEntitlementProrate = ClaimToken.EnableYearlyEntitlementProrate,
                IsEnableRangeEntitlement = ClaimToken.EnableRangeEntitlement,
                IsEnableBlockYearByYear = ClaimToken.EnableBlockYearByYear,
                BlockYearDateType = ClaimToken.BlockYearDateType,
                FinancialYearStartMonth = ClaimToken.FinancialYearStartMonth,
                IgnorePrefixCode = ClaimToken.IgnorePrefixCode,
                ShowCurrentMonthTaken = ClaimToken.ShowCurrentMonthTaken,
                ShowSubClaim =  ClaimToken.ShowSubClaimEntitlement && !string.IsNullOrEmpty(ddlClaimCode.SelectedValue),
                ShowTaken = true
            };

            // The benefit scheme is resolved after the filter is built because it needs the
            // filter's employee number and date.
            filter.BenefitScheme = new EmpManager(Credential).GetEmpBenefitScheme(filter.EmpNo, filter.Date);

            // get.
            List<EntitlementItem> ents = entMgr.GetEnts(filter);
            // A selected claim code shows the sub-claim grid for that code; no selection clears
            // and hides it so old rows are not shown.
            if (!string.IsNullOrEmpty(ddlClaimCode.SelectedValue))
            {
                gvSubEntitlement.Visible = true;

                // SingleOrDefault throws if several entitlements have no dependancy; with none the
                // grid is bound to null and shows nothing.
                gvSubEntitlement.DataSource = ents == null ? null : ents.SingleOrDefault(o => o.Dependancy == null)?.SubClaims;
                gvSubEntitlement.DataBind();
            }
            else
            {
                gvSubEntitlement.Visible = false;
                // Binding a null source empties the grid left over from an earlier selection.
                gvSubEntitlement.DataSource =  null;
                gvSubEntitlement.DataBind();
            }
            // The main grid is bound last, so its footer totals always see the rows of this bind.
            gvEntitlement.DataSource = ents;
            gvEntitlement.DataBind();
        }

        /// <summary>
        /// Fill drop down list with employee.
        /// </summary>
        private void FillDdlEmployee()
        {
            // get role code.
            string role = ((BaseToken)ClaimToken).Role.GetRoleQueryCode(Credential.Role, "claim");

            // init.
            var dropDList = new DropDownListManager(Credential, ClaimToken);

            // get data.
            DataTable employee = dropDList.GetEmployee(role, SignInToken.ActiveDate, null, null, null, null, null, null, "TERMINATION_DATE", false, null);

            // fill in drop down list;
            ddlEmployee.Items.Clear();
            // The employee table must provide EMP_NAME and EMP_NO columns, or binding throws.
            ddlEmployee.DataTextField = "EMP_NAME";
            ddlEmployee.DataValueField = "EMP_NO";
            ddlEmployee.DataSource = employee;
            ddlEmployee.DataBind();
        }


        /// <summary>
        /// Fill drop down list claim category.
        /// </summary>
        private void FillDdlClaimCode()
        {
            // init.
            var dropDList = new DropDownListManager(Credential, ClaimToken);

            // get data.
            DataTable categoryCode = dropDList.GetCategory("MED", null, null, false);

            // fill in.
            BindDdl(ddlClaimCode, categoryCode, true, "CODE", "DESC");
            // A blank first entry means "no claim code", which BindData reads as showing only the
            // main grid.
            ddlClaimCode.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Initialize controls.
        /// </summary>
        private void InitControls()
        {
            // Runs on every request, postbacks included, so the role check and the no-cache
            // setting always apply.
            WebUtil.SetNoCache(this);

            if (string.IsNullOrEmpty(Credential.Role))
            {
                // No role hides the page, but Page_Load still continues with its role switch.
                Page.Visible = false;
            }
            else SignInToken.Location = "YTD Entitlement";
        }
        #endregion Method

        // ReSharper restore InconsistentNaming
    }
}
