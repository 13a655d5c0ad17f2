/*
 * Shows an employee's year-to-date claim entitlements in one grid and, once a claim code is
 * chosen, that claim's sub-claim limits in a second grid. On the first request, Page_Load picks
 * whose entitlement to show by role, stores that employee number in view state, and sets optional
 * rows and columns from ClaimToken flags before calling BindData. BindData builds an
 * EntitlementQueryItem from the stored employee, the sign-in token and the claim-code drop-down,
 * then fetches entitlements through EntitlementManager and binds both grids. Changing either
 * drop-down rebinds. The RowDataBound handlers format each row and, when totals are enabled, sum
 * the rendered rows into the footer.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Base.Core;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
using Lorrerex.Web.Controls;

namespace Lorrerex.Solution.Claim.Web.Base.Utility
{
    public class BaseEntitlement : BasePage
    {
        protected ScriptManager ScriptManager1;
        protected HtmlGenericControl divMainHeader;
        protected HtmlContainerControl trEmp;
        protected Label lblEmployee;
        protected DropDownList ddlEmployee;
        protected CustomTextBox txtFilter1;
        protected HtmlContainerControl trClaimCode;
        protected Label lblClaimCode;
        protected DropDownList ddlClaimCode;
        protected CustomTextBox txtFilter2;
        protected GridView gvEntitlement;
        protected GridView gvSubEntitlement;

        /// <summary>
        /// Text shown in place of a "No Limit" entitlement. It uses ClaimToken.YtdText when that is
        /// set, otherwise the literal "No Limit", and in both cases passes it through
        /// AppUtil.ReturnYtdText; it is evaluated again on every access.
        /// </summary>
        private string YtDText => AppUtil.ReturnYtdText(!string.IsNullOrEmpty(ClaimToken.YtdText) ? ClaimToken.YtdText : "No Limit");

        /// <summary>
        /// Employee whose entitlement is shown, kept in view state under "VsEmployee" so it
        /// survives postbacks. Page_Load sets it on the first request,
        /// ddlEmployee_SelectedIndexChanged sets it later, and BindData reads it; the getter
        /// returns null until it has been set.
        /// </summary>
        private string EmpNo
        {
            set
            {
                if (ViewState["VsEmployee"] == null) ViewState.Add("VsEmployee", value);
                else ViewState["VsEmployee"] = value;
            }
            get => (string)ViewState["VsEmployee"];
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request. It turns caching off and hides the page when the credential
            // has no role, so the role switch below only decides among non-empty roles.
            InitControls();

            if (!IsPostBack)
            {
                // Role decides whose data is listed, matched case-sensitively. "hr" and "admin"
                // get the employee picker and start with whatever it selects after filling; "emp"
                // sees only their own number from SignInToken; any other role hides the page.
                switch (Credential.Role)
                {
                    case "hr":
                    case "admin":
                        trEmp.Visible = true;
                        FillDdlEmployee();
                        EmpNo = ddlEmployee.SelectedValue;
                        break;
                    case "emp":
                        trEmp.Visible = false;
                        EmpNo = SignInToken.EmpNo;
                        break;
                    default:
                        Page.Visible = false;
                        break;
                }

                // The claim-code filter is filled only when sub-claim entitlement is enabled. When
                // it is not, ddlClaimCode stays empty, its SelectedValue is an empty string, and
                // BindData therefore hides the sub-entitlement grid.
                if (ClaimToken.ShowSubClaimEntitlement)
                {
                    trClaimCode.Visible = true;
                    FillDdlClaimCode();
                }
                else
                {
                    trClaimCode.Visible = false;
                }

                // Column visibility is set once, on first load, because GridView keeps column
                // settings in view state across postbacks. The bring-forward and bonus columns
                // need yearly entitlement as well as their own flag, which matches
                // ShowBringForward and ShowBonus in BindData.
                gvEntitlement.Columns[Column.Dependant].Visible = ClaimToken.EnableDependantEntitlement;
                gvEntitlement.Columns[Column.MonthlyTaken].Visible = ClaimToken.ShowCurrentMonthTaken;
                gvEntitlement.Columns[Column.BringForward].Visible = ClaimToken.EnableYearlyEntitlement && ClaimToken.ShowEntitlementBringForward;
                gvEntitlement.Columns[Column.Bonus].Visible = ClaimToken.EnableYearlyEntitlement && ClaimToken.ShowEntitlementBonus;

                BindData();
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {

        }

        protected void gvEntitlement_RowCommand(object sender, GridViewCommandEventArgs e)
        {
        }

        /// <summary>
        /// On a data row, fills the template labels from the row's EntitlementItem; on the footer,
        /// totals the data rows. Each label is written only if the template contains it, so a
        /// template without a label simply skips that field.
        /// </summary>
        protected void gvEntitlement_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var item = (EntitlementItem)e.Row.DataItem;

                // A data row without an EntitlementItem is left exactly as the template rendered
                // it.
                if (item == null)
                {
                    return;
                }

                //lblClaimCode
                if (e.Row.FindControl("lblClaimCode") is Label lblClaimCode && item.ClaimCode != null)
                {
                    lblClaimCode.Text = item.ClaimCode.ClaimCode;
                }

                //lblClaimCodeDesc
                if (e.Row.FindControl("lblClaimDesc") is Label lblClaimCodeDesc && item.ClaimCode != null)
                {
                    lblClaimCodeDesc.Text = item.ClaimCode.TemplateDescription;
                }

                //lblDependant
                if (e.Row.FindControl("lblDependant") is Label lblDependant && item.Dependant != null)
                {
                    // The relationship always appears in brackets, and the name is prefixed only
                    // when present. For example, an empty name with relationship Spouse gives
                    // "[Spouse]", and name N gives "N [Spouse]".
                    lblDependant.Text = string.IsNullOrEmpty(item.Dependant.Name) ?
                        "[" + item.Dependant.Relationship + "]" : item.Dependant.Name + " [" + item.Dependant.Relationship + "]";
                }

                //lblEntitlement
                if (e.Row.FindControl("lblEntitlement") is Label lblEntitlement && item.Entitlement != null)
                {
                    // The "No Limit" marker is replaced with YtDText; any other entitlement text
                    // is shown as returned.
                    lblEntitlement.Text = item.Entitlement == "No Limit" ? YtDText : item.Entitlement;
                }

                //lblTaken
                if (e.Row.FindControl("lblTaken") is Label lblTaken)
                {
                    // Every numeric field goes through AppUtil.ReturnDecimal with 2 as its second
                    // argument, as the footer totals do.
                    lblTaken.Text = AppUtil.ReturnDecimal(item.Taken, 2);
                }

                //lblMonthlyTaken
                if (e.Row.FindControl("lblMonthlyTaken") is Label lblMonthlyTaken)
                {
                    lblMonthlyTaken.Text = AppUtil.ReturnDecimal(item.MonthlyTaken, 2);
                }

                //lblBalance
                if (e.Row.FindControl("lblBalance") is Label lblBalance)
                {
                    lblBalance.Text = AppUtil.ReturnDecimal(item.Balance, 2);
                }

                //lblBringForward
                if (e.Row.FindControl("lblBringForward") is Label lblBringForward)
                {
                    lblBringForward.Text = AppUtil.ReturnDecimal(item.BringForward, 2);
                }

                //lblBonus
                if (e.Row.FindControl("lblBonus") is Label lblBonus)
                {
                    lblBonus.Text = AppUtil.ReturnDecimal(item.Bonus, 2);
                }
            }

            // Totals are built when the footer row is bound. GridView binds the footer after all
            // data rows, so gvEntitlement.Rows already holds every data row at this point.
            if (ClaimToken.ShowTotalEntitlement && e.Row.RowType == DataControlRowType.Footer)
            {
                double totalEntitle = 0;
                double totalMonthlyTaken = 0;
                double totalBalance = 0;
                double totalTaken = 0;
                foreach (GridViewRow row in gvEntitlement.Rows)
                {
                    totalEntitle = totalEntitle + ((Label)(row.FindControl("lblEntitlement"))).Text.ToDouble();
                    totalTaken = totalTaken + ((Label)(row.FindControl("lblTaken"))).Text.ToDouble();
                    totalMonthlyTaken = totalMonthlyTaken + ((Label)(row.FindControl("lblMonthlyTaken"))).Text.ToDouble();
                    totalBalance = totalBalance + ((Label)(row.FindControl("lblBalance"))).Text.ToDouble();
                }

                //lblTotal
                if (e.Row.FindControl("lblTotal") is Label lblTotal)
                {
                    lblTotal.Text = "Total";
                }

                //lblTotalEntitle
                if (e.Row.FindControl("lblTotalEntitle") is Label lblTotalEntitle)
                {
                    lblTotalEntitle.Text = AppUtil.ReturnDecimal(totalEntitle, 2);
                }

                //lblTotalTaken
                if (e.Row.FindControl("lblTotalTaken") is Label lblTotalTaken)
                {
                    lblTotalTaken.Text = AppUtil.ReturnDecimal(totalTaken, 2);
                }

                //lblTotalMonthly
                if (e.Row.FindControl("lblTotalMonthly") is Label lblTotalMonthly)
                {
                    lblTotalMonthly.Text = AppUtil.ReturnDecimal(totalMonthlyTaken, 2);
                }

                //lblTotalBalance
                if (e.Row.FindControl("lblTotalBalance") is Label lblTotalBalance)
                {
                    lblTotalBalance.Text = AppUtil.ReturnDecimal(totalBalance, 2);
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

        protected void gvSubEntitlement_RowCommand(object sender, GridViewCommandEventArgs e)
        {
        }

        protected void gvSubEntitlement_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // The item and its SubClaim are read without null checks, so each bound
                // SubEntitlementItem must carry a SubClaim.
                var item = (SubEntitlementItem)e.Row.DataItem;

                //lblSubClaim
                if (e.Row.FindControl("lblSubClaim") is Label lblSubClaim)
                {
                    lblSubClaim.Text = item.SubClaim.Code;
                }

                //lblSubClaimDesc
                if (e.Row.FindControl("lblSubClaimDesc") is Label lblSubClaimDesc)
                {
                    lblSubClaimDesc.Text = item.SubClaim.Desc;
                }

                //lblMethod
                if (e.Row.FindControl("lblMethod") is Label lblMethod)
                {
                    lblMethod.Text = item.Method;
                }

                //lblLimit
                if (e.Row.FindControl("lblLimit") is Label lblLimit)
                {
                    // Applies the same "No Limit" substitution as the entitlement column of the
                    // main grid.
                    lblLimit.Text = item.Entitlement == "No Limit" ? YtDText : item.Entitlement;
                }

                //lblTaken
                if (e.Row.FindControl("lblTaken") is Label lblTaken)
                {
                    lblTaken.Text = AppUtil.ReturnDecimal(item.Taken, 2);
                }

                //lblBalance
                if (e.Row.FindControl("lblBalance") is Label lblBalance)
                {
                    lblBalance.Text = AppUtil.ReturnDecimal(item.Balance, 2);
                }
            }

            // Footer totals work as in the main grid, but over limit, taken and balance, read from
            // the labels of gvSubEntitlement's rows.
            if (ClaimToken.ShowTotalEntitlement && e.Row.RowType == DataControlRowType.Footer)
            {
                double totalLimit = 0;
                double totalTaken = 0;
                double totalBalance = 0;
                foreach (GridViewRow row in gvSubEntitlement.Rows)
                {
                    totalLimit = totalLimit + ((Label)(row.FindControl("lblLimit"))).Text.ToDouble();
                    totalTaken = totalTaken + ((Label)(row.FindControl("lblTaken"))).Text.ToDouble();
                    totalBalance = totalBalance + ((Label)(row.FindControl("lblBalance"))).Text.ToDouble();
                }

                //lblTotal
                if (e.Row.FindControl("lblTotal") is Label lblTotal)
                {
                    lblTotal.Text = "Total";
                }

                //lblTotalLimit
                if (e.Row.FindControl("lblTotalLimit") is Label lblTotalLimit)
                {
                    lblTotalLimit.Text = AppUtil.ReturnDecimal(totalLimit, 2);
                }

                //lblTotalTaken
                if (e.Row.FindControl("lblTotalTaken") is Label lblTotalTaken)
                {
                    lblTotalTaken.Text = AppUtil.ReturnDecimal(totalTaken, 2);
                }

                //lblTotalBalance
                if (e.Row.FindControl("lblTotalBalance") is Label lblTotalBalance)
                {
                    lblTotalBalance.Text = AppUtil.ReturnDecimal(totalBalance, 2);
                }
            }
        }

        protected void gvSubEntitlement_RowEditing(object sender, GridViewEditEventArgs e)
        {
        }

        protected void gvSubEntitlement_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
        }

        protected void gvSubEntitlement_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
        }

        protected void gvSubEntitlement_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
        }

        /// <summary>
        /// Only hr and admin users see this picker. The new selection is stored as the employee
        /// before the grids are rebound.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            EmpNo = ddlEmployee.SelectedValue;
            BindData();
        }

        /// <summary>
        /// Picking a claim code rebinds both grids; choosing the blank first item hides the
        /// sub-entitlement grid again.
        /// </summary>
        protected void ddlClaimCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        /// <summary>
        /// Rebuilds both grids on each call. Feature settings come from ClaimToken, the employee
        /// from view state and the claim code from the drop-down, so the same method serves the
        /// first load and every drop-down change.
        /// </summary>
        private void BindData()
        {
            var manager = new EntitlementManager(Credential);
            var param = new EntitlementQueryItem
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
                ShowSubClaim = ClaimToken.ShowSubClaimEntitlement && !string.IsNullOrEmpty(ddlClaimCode.SelectedValue),
                ShowTaken = true,
            };
            // The benefit scheme is set after the initializer because it is looked up from the
            // employee number and date carried by param itself.
            param.BenefitScheme = new EmpManager(Credential).GetEmpBenefitScheme(param.EmpNo, param.Date);

            var ents = manager.GetEnts(param);

            // With a claim code selected, the sub-grid shows that claim's sub-claims. With none,
            // the grid is bound to null and hidden, so rows from an earlier selection do not stay
            // on screen.
            if (!string.IsNullOrEmpty(ddlClaimCode.SelectedValue))
            {
                gvSubEntitlement.Visible = true;
                // SingleOrDefault throws if more than one returned item has no Dependancy; with
                // none, or a null list, the grid is bound to null and shows nothing.
                var claimTypeItem = ents?.SingleOrDefault(o => o.Dependancy == null);
                gvSubEntitlement.DataSource = claimTypeItem?.SubClaims;
                gvSubEntitlement.DataBind();
            }
            else
            {
                gvSubEntitlement.Visible = false;
                gvSubEntitlement.DataSource = null;
                gvSubEntitlement.DataBind();
            }

            // The main grid is bound last and lists whatever GetEnts returned.
            gvEntitlement.DataSource = ents;
            gvEntitlement.DataBind();
        }

        private void FillDdlEmployee()
        {
            //role
            var roleCode = ClaimToken.Role.GetRoleQueryCode(Credential.Role, "claim");

            var manager = new DropDownListManager(Credential, ClaimToken);

            var emps = manager.GetEmployee(roleCode, SignInToken.ActiveDate);

            BindDdl(ddlEmployee, emps, true, "EMP_NO", "EMP_NAME");
        }

        private void FillDdlClaimCode()
        {
            var manager = new DropDownListManager(Credential, ClaimToken);
            var dts = manager.GetCategory("MED");
            BindDdl(ddlClaimCode, dts, true, "CODE", "DESC");
            // A blank item is inserted at the top after binding. By default no claim code is
            // selected, so the sub-entitlement grid stays hidden until one is chosen.
            ddlClaimCode.Items.Insert(0, new ListItem("", ""));
        }

        private void InitControls()
        {
            WebUtil.SetNoCache(this);

            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
            }
            else SignInToken.Location = "YTD Entitlement";
        }

        /// <summary>
        /// Indexes into gvEntitlement.Columns used to toggle optional columns. They must match the
        /// column order in the page markup; for example, Dependant = 2 is the third column.
        /// </summary>
        private struct Column
        {
            public const int Dependant = 2;
            public const int MonthlyTaken = 5;
            public const int BringForward = 7;
            public const int Bonus = 8;
        }
    }
}
