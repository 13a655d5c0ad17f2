/*
 * Shows a year-to-date entitlement grid for one employee. Profile administrators pick the employee
 * from a dropdown, and everyone else sees their own number. Data is rebound on every load, and
 * each grid row is formatted as it binds. A footer of totals can be added, and pre-render then
 * swaps "No Limit" cells for the configured session text.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using AjaxControlToolkit;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim {
    public partial class YTDEntitlementOld : Lorrerex.eSolution.Class.BasePage {
        /// <summary>
        /// Set during pre-render from the session; "NO LIMIT" means no replacement text is
        /// configured.
        /// </summary>
        private string _sYtdText;

        /// <summary>
        /// The grid is rebound on every request, postbacks included. When the employee dropdown
        /// changes, BindData runs here with the new value and again in the change handler.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e) {
            var objRole = new SecurityRole();
            var loginToken = Session["LoginToken"] as LoginToken;
            
            // Admin access depends both on a login token in the session and on its eClaim
            // profile-admin flag; a missing token falls to the own-data branch.
            if (loginToken != null && objRole.IsAdministrator(loginToken.IsProfileAdminOfeClaim)) {
                if (!IsPostBack)
                    FillDdlEmployee();

                BindData(ddlEmployee.SelectedValue);
            } else {
                ddlEmployee.Visible = false;
                BindData(LoginSession.EmpNo);
            }
        }

        protected override void OnPreRender(EventArgs e) {
            // The session text is trimmed; empty or blank text falls back to "NO LIMIT", which
            // leaves the grid as bound.
            _sYtdText = !string.IsNullOrEmpty(EClaimSession.YTDText.Trim())
                            ? EClaimSession.YTDText.Trim()
                            : "NO LIMIT";

            if (!_sYtdText.Equals("NO LIMIT")) {
                for (var i = 0; i < dgEntitlement.Items.Count; i++) {
                    // The check is case-sensitive, so only cells whose text, after the coloured
                    // wrapping from item binding, contains "No Limit" in that exact casing are
                    // replaced.
                    if (dgEntitlement.Items[i].Cells[2].Text.Contains("No Limit")) {
                        dgEntitlement.Items[i].Cells[2].Text = GetYtdText(_sYtdText);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the entitlement query from the employee number, the login date and the session's
        /// entitlement settings. Bonus and carry-forward columns are always turned off here.
        /// </summary>
        private void BindData(string sEmpNo) {
            OpenDB();

            var adapter = new YtdEntitlementAdapter();
            var p = new YtdEntitlementAdapter.Parameter();
            p.Query.EmpNo = sEmpNo;
            p.Query.LoginDate = LoginSession.LoginDate.ToDateTime();
            p.Query.IsEnabledEmpYearlyEntitlement = EClaimSession.EmpYearlyEntitlement;
            p.Query.IsEnableEntitlementAdjustment = EClaimSession.EnableEntitlementAdjustment;
            p.Query.IsShowCurrentMonthTaken = EClaimSession.ShowCurrentMonthTaken;
            p.Query.CompanyName = LoginSession.Company;
            p.Query.EnableProrateYearlyEnt = EClaimSession.ProratedYearlyEnt;
            p.Query.IgnorePrefixText = EClaimSession.IgnorePrefixCode;
            p.Query.FinancialYearStartMonth = EClaimSession.FinancialYearStartMonth;
            p.Query.ShowBonus = false;
            p.Query.ShowCarryForward = false;

            p.Query.SlfFlexSyGrt10 = EClaimSession.SlfFlexSyGrt10;
            p.Query.SlfFlexSyLesser10 = EClaimSession.SlfFlexSyLesser10;
            p.Query.SlfHlscAgeGrt40 = EClaimSession.SlfHlscAgeGrt40;
            p.Query.SlfHlscAgeLesser40 = EClaimSession.SlfHlscAgeLesser40;
            p.Query.BlockYearDateType = EClaimSession.BlockYearDateType;

            DataTable dtEntitlement = adapter.GetEntitlement(ref DbConn, p);

            // An empty or null result binds a null source, so the grid shows no rows and old rows
            // do not linger.
            if (dtEntitlement != null && dtEntitlement.Rows.Count > 0) {
                dgEntitlement.DataSource = new DataView(dtEntitlement);
                dgEntitlement.DataBind();
            } else {
                dgEntitlement.DataSource = null;
                dgEntitlement.DataBind();
            }

            CloseDB();
        }

        /// <summary>
        /// The column order is fixed: cell 2 holds the limit or assigned amount, cells 3 and 4 hold
        /// balances, and cell 5 exists only in the wider layout. Amounts are reformatted with
        /// thousands separators and two decimals, so 1234.5 becomes "1,234.50".
        /// </summary>
        protected void dgEntitlement_ItemDataBound(object sender, DataGridItemEventArgs e) {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem) {

                var strLimitStatus = e.Item.Cells[2].Text.Trim();
                // A no-limit row keeps its text but coloured, and its remaining balance column
                // shows "---". With six or more cells that is cell 5, otherwise cell 4.
                if (strLimitStatus.EqualsIgnoreCase("NO LIMIT")) {
                    //add this to colour selected ytd text if found
                    e.Item.Cells[2].Text = GetYtdText(strLimitStatus);
                    e.Item.Cells[3].Text = string.Format("{0:#,0.00}", e.Item.Cells[3].Text.ToDouble());

                    //nil block needs some parameters in this condition to work properly.
                    // set for back compatibility
                    if (e.Item.Cells.Count > 5) {
                        e.Item.Cells[4].Text = string.Format("{0:#,0.00}", e.Item.Cells[4].Text.ToDouble());
                        e.Item.Cells[5].Text = "---";
                    } else
                        e.Item.Cells[4].Text = "---";
                } else {
                    e.Item.Cells[2].Text = string.Format("{0:#,0.00}", e.Item.Cells[2].Text.ToDouble());
                    e.Item.Cells[3].Text = string.Format("{0:#,0.00}", e.Item.Cells[3].Text.ToDouble());
                    e.Item.Cells[4].Text = string.Format("{0:#,0.00}", e.Item.Cells[4].Text.ToDouble());

                    if (e.Item.Cells.Count > 5) {
                        e.Item.Cells[5].Text = string.Format("{0:#,0.00}", e.Item.Cells[5].Text.ToDouble());
                    }
                }
            }

            //total row
            if (!EClaimSession.TotalEnt)
                return;

            // The footer is bound after all item rows, so the loop below sums the
            // already-formatted text of every bound row.
            if (e.Item.ItemType != ListItemType.Footer)
                return;

            double totOrigAssigned = 0;
            double totOpenBalance = 0;
            double totAvailableBalance = 0;
            double totUsedBalance = 0;
            for (var i = 0; i < dgEntitlement.Items.Count; i++) {
                totOrigAssigned += dgEntitlement.Items[i].Cells[2].Text.ToDouble();
                totOpenBalance += dgEntitlement.Items[i].Cells[3].Text.ToDouble();
                totAvailableBalance += dgEntitlement.Items[i].Cells[4].Text.ToDouble();

                // Whether cell 5 is summed is decided by the footer's cell count, not by each
                // row's.
                if (e.Item.Cells.Count > 5) {
                    totUsedBalance += dgEntitlement.Items[i].Cells[5].Text.ToDouble();
                }
            }

            e.Item.Cells[1].Text = "Total";
            e.Item.Cells[2].Text = string.Format("{0:#,0.00}", totOrigAssigned);
            e.Item.Cells[3].Text = string.Format("{0:#,0.00}", totOpenBalance);
            e.Item.Cells[4].Text = string.Format("{0:#,0.00}", totAvailableBalance);
            if (e.Item.Cells.Count > 5) {
                e.Item.Cells[5].Text = string.Format("{0:#,0.00}", totUsedBalance);
            }
            
        }

        private void FillDdlEmployee() {
            OpenDB();

            var objDropDownListData = new DropDownListDataManager();
            // The employee list is the "Admin" listing as of the login date, with the other
            // filters left empty.
            var dtEmployee = objDropDownListData.GetDdlEmployee(ref DbConn, LoginSession.LoginDate.ToDateTime(), "Admin", "", "", "", "", "", 0).Table;

            ddlEmployee.DataSource = dtEmployee;
            ddlEmployee.DataBind();

            CloseDB();
        }

        /// <summary>
        /// The grid was already rebound with this selection in Page_Load; this binds it once more.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e) {

            BindData(ddlEmployee.SelectedValue);
        }

        /// <summary>
        /// Wraps the text in a span with a fixed colour; the colour includes its trailing
        /// semicolon, so it ends the style declaration.
        /// </summary>
        private string GetYtdText(string sNewYtdText) {
            var sColor = "#0000FF;";
            return string.Format("<span style='color:{0}'>" + sNewYtdText + "</span>", sColor);
        }
    }
}
