/*
 * Shows year-to-date entitlement for one employee, with a second grid of sub-entitlements for a
 * chosen claim code. Administrators can pick the employee; other users see their own
 * LoginSession.EmpNo, and the choice is kept in ViewState. BindData builds the adapter query from
 * session settings, filters the main table by claim code and loads the sub-claim table. The
 * RowDataBound handlers format amounts and footer totals. OnPreRender then replaces "No Limit"
 * cells with the configured YTD text.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eClaim.Business;

namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    public partial class YTDEntitlement : BasePage
    {
        #region Public, Private Variables

        /// <summary>
        /// Set in OnPreRender to the configured YTD text, or to "NO LIMIT" when that text is blank.
        /// </summary>
        private string _sYtdText;

        #endregion


        #region Properties

        #region VS-EmpNo (string)
        /// <summary>
        /// The employee whose entitlement is shown. It is kept in ViewState so it survives
        /// postbacks, and BindData reads it.
        /// </summary>
        private string EmpNo
        {
            get { return (string)ViewState["VsEmpNo"]; }
            set
            {
                if(ViewState["VsEmpNo"] == null) this.ViewState.Add("VsEmpNo", value);
                else this.ViewState["VsEmpNo"] = value;
            }
        }
        #endregion

        #endregion

        #region Initialize Control
        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);
        }
        #endregion

        #region Page_Load
        protected void Page_Load(object sender, EventArgs e)
        {
            InitializeControl();
            if (!IsPostBack)
            {
                SecurityRole role = new SecurityRole();
                LoginToken login = Session["LoginToken"] as LoginToken;

                // Only a logged-in administrator gets the employee filter. With no LoginToken in
                // the session, the page takes the non-admin branch.
                if (login != null && role.IsAdministrator(login.IsProfileAdminOfeClaim))
                {
                    FillDdlEmployee();
                    // The employee list has no blank row, so the first employee is selected and
                    // shown by default.
                    EmpNo = ddlEmployee.SelectedValue;
                }
                else
                {
                    tdEmp.Visible = false;
                    EmpNo = LoginSession.EmpNo;
                }

                // When the setting is off, the claim code list stays empty, so its SelectedValue
                // is empty and BindData hides the sub-entitlement grid.
                if (EClaimSession.ShowSubEntitlement)
                {
                    FillDdlClaimCode();
                }
                else
                {
                    tdClaimCode.Visible = false;
                }

                // The filter table is hidden when neither the employee cell nor the claim code
                // cell is visible.
                tbControl.Visible = (tdEmp.Visible || tdClaimCode.Visible);
                BindData();
            }
        }
        #endregion

        #region Page_PreRender
        /// <summary>
        /// Runs after the grids are bound, so it sees the cells as RowDataBound left them. Cells
        /// containing "No Limit" (the check is case-sensitive) get the configured text in the same
        /// blue span. A blank setting leaves them as they are.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            _sYtdText = !string.IsNullOrEmpty(EClaimSession.YTDText.Trim()) ? EClaimSession.YTDText.Trim() : "NO LIMIT";
            if (!_sYtdText.Equals("NO LIMIT"))
            {
                for (int i = 0; i < gvEntitlement.Rows.Count;i++ )
                {
                    // Column 2 of the main grid and column 4 of the sub grid hold the limit value.
                    if (gvEntitlement.Rows[i].Cells[2].Text.Contains("No Limit"))
                    {
                        gvEntitlement.Rows[i].Cells[2].Text = GetYtdText(_sYtdText);
                    }
                }

                for (int i = 0; i < gvSubEntitlement.Rows.Count; i++)
                {
                    if (gvSubEntitlement.Rows[i].Cells[4].Text.Contains("No Limit"))
                    {
                        gvSubEntitlement.Rows[i].Cells[4].Text = GetYtdText(_sYtdText);
                    }
                }
            }
        }
        #endregion

        #region Page_Unload
        protected void Page_Unload(object sender, EventArgs e)
        {
            CloseDB();
        }
        #endregion

        #region BindData
        public void BindData()
        {
            OpenDB();

            YtdEntitlementAdapter adt = new YtdEntitlementAdapter();
            // Every query value comes from the session or the selected claim code, except
            // ShowBonus and ShowCarryForward, which are fixed at false.
            YtdEntitlementAdapter.Parameter para = new YtdEntitlementAdapter.Parameter
            {
                Query =
                    {
                        EmpNo = EmpNo,
                        CompanyName = LoginSession.Company,
                        LoginDate = LoginSession.LoginDate.ToDateTime(),
                        IsEnabledEmpYearlyEntitlement = EClaimSession.EmpYearlyEntitlement,
                        IsEnableEntitlementAdjustment = EClaimSession.EnableEntitlementAdjustment,
                        IsShowCurrentMonthTaken = EClaimSession.ShowCurrentMonthTaken,
                        EnableProrateYearlyEnt = EClaimSession.ProratedYearlyEnt,
                        IgnorePrefixText = EClaimSession.IgnorePrefixCode,
                        FinancialYearStartMonth = EClaimSession.FinancialYearStartMonth,
                        ShowBonus = false,
                        ShowCarryForward = false,
                        SlfFlexSyGrt10 = EClaimSession.SlfFlexSyGrt10,
                        SlfFlexSyLesser10 = EClaimSession.SlfFlexSyLesser10,
                        SlfHlscAgeGrt40 = EClaimSession.SlfHlscAgeGrt40,
                        SlfHlscAgeLesser40 = EClaimSession.SlfHlscAgeLesser40,
                        BlockYearDateType = EClaimSession.BlockYearDateType,
                        ClaimCode = ddlClaimCode.SelectedValue
                    }
            };

            DataTable dt = adt.GetEntitlement(ref DbConn, para);

            // With a claim code chosen, say C, the main rows are filtered with "[Claim Code]='C'"
            // and the sub grid is loaded and shown. Without one, the sub grid is emptied and
            // hidden.
            if (!string.IsNullOrEmpty(ddlClaimCode.SelectedValue))
            {
                string rowFilter = string.Format("[Claim Code]='{0}'", ddlClaimCode.SelectedValue);
                dt = new DataView(dt) {RowFilter = rowFilter}.ToTable();

                DataTable dtSubClaimEnt = adt.GetSubClaimEntitlement(ref DbConn, para);
                tbSub.Visible = true;
                gvSubEntitlement.DataSource = dtSubClaimEnt;
                gvSubEntitlement.DataBind();
            }
            else
            {
                tbSub.Visible = false;
                gvSubEntitlement.DataSource = null;
                gvSubEntitlement.DataBind();
            }

            gvEntitlement.DataSource = dt;
            gvEntitlement.DataBind();

            CloseDB();
        }
        #endregion

        #region Grid View
        /// <summary>
        /// Cell 2 holds the limit and the later cells hold amounts; a sixth cell appears only in
        /// some layouts. A "NO LIMIT" row keeps its text in a blue span, formats the amounts and
        /// shows "---" in its last column. Other rows format every amount, so 1500 shows as
        /// "1,500.00".
        /// </summary>
        protected void gvEntitlement_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                string ytdText = e.Row.Cells[2].Text.Trim();
                if (ytdText.EqualsIgnoreCase("NO LIMIT"))
                {
                    e.Row.Cells[2].Text = GetYtdText(ytdText);
                    e.Row.Cells[3].Text = string.Format("{0:#,0.00}", e.Row.Cells[3].Text.ToDouble());
                    // A count above five means the grid has the extra amount column, which then
                    // takes the "---" instead of cell 4.
                    if (e.Row.Cells.Count > 5)
                    {
                        e.Row.Cells[4].Text = string.Format("{0:#,0.00}", e.Row.Cells[4].Text.ToDouble());
                        e.Row.Cells[5].Text = "---";
                    }
                    else
                    {
                        e.Row.Cells[4].Text = "---";
                    }
                }
                else
                {
                    e.Row.Cells[2].Text = string.Format("{0:#,0.00}", e.Row.Cells[2].Text.ToDouble());
                    e.Row.Cells[3].Text = string.Format("{0:#,0.00}", e.Row.Cells[3].Text.ToDouble());
                    e.Row.Cells[4].Text = string.Format("{0:#,0.00}", e.Row.Cells[4].Text.ToDouble());

                    if (e.Row.Cells.Count > 5)
                        e.Row.Cells[5].Text = string.Format("{0:#,0.00}", e.Row.Cells[5].Text.ToDouble());
                }
            }

            // Total
            if (EClaimSession.TotalEnt && e.Row.RowType == DataControlRowType.Footer)
            {
                // Only when TotalEnt is on. The footer sums the text already written into the
                // bound data rows for each amount column.
                double total2 = 0, total3 = 0, total4 = 0, total5 = 0;
                for (int i = 0; i < gvEntitlement.Rows.Count; i++)
                {
                    total2 += gvEntitlement.Rows[i].Cells[2].Text.ToDouble();
                    total3 += gvEntitlement.Rows[i].Cells[3].Text.ToDouble();
                    total4 += gvEntitlement.Rows[i].Cells[4].Text.ToDouble();
                    // The footer's cell count stands in for the data rows' cell count when
                    // deciding whether column 5 exists.
                    if (e.Row.Cells.Count > 5) total5 += gvEntitlement.Rows[i].Cells[5].Text.ToDouble();
                }
                e.Row.Cells[1].Text = "Total";
                e.Row.Cells[2].Text = string.Format("{0:#,0.00}", total2);
                e.Row.Cells[3].Text = string.Format("{0:#,0.00}", total3);
                e.Row.Cells[4].Text = string.Format("{0:#,0.00}", total4);

                if (e.Row.Cells.Count > 5)
                    e.Row.Cells[5].Text = string.Format("{0:#,0.00}", total5);
            }
        }

        #region Grid View - gvSubEntitlement

        /// <summary>
        /// Same handling as the main grid, moved over: cell 4 holds the limit, cells 5 and 6 hold
        /// amounts, and a "NO LIMIT" row shows "---" in cell 6.
        /// </summary>
        protected void gvSubEntitlement_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                string ytdText = e.Row.Cells[4].Text.Trim();
                if (ytdText.EqualsIgnoreCase("NO LIMIT"))
                {
                    e.Row.Cells[4].Text = GetYtdText(ytdText);
                    e.Row.Cells[5].Text = string.Format("{0:#,0.00}", e.Row.Cells[5].Text.ToDouble());
                    e.Row.Cells[6].Text = "---";
                }
                else
                {
                    e.Row.Cells[4].Text = string.Format("{0:#,0.00}", e.Row.Cells[4].Text.ToDouble());
                    e.Row.Cells[5].Text = string.Format("{0:#,0.00}", e.Row.Cells[5].Text.ToDouble());
                    e.Row.Cells[6].Text = string.Format("{0:#,0.00}", e.Row.Cells[6].Text.ToDouble());
                }
            }

            // Total
            if (EClaimSession.TotalEnt && e.Row.RowType == DataControlRowType.Footer)
            {
                // Footer totals for columns 4 to 6, written when TotalEnt is on, with the "Total"
                // caption in cell 3.
                double total4 = 0, total5 = 0, total6 = 0;
                for (int i = 0; i < gvSubEntitlement.Rows.Count; i++)
                {
                    total4 += gvSubEntitlement.Rows[i].Cells[4].Text.ToDouble();
                    total5 += gvSubEntitlement.Rows[i].Cells[5].Text.ToDouble();
                    total6 += gvSubEntitlement.Rows[i].Cells[6].Text.ToDouble();
                }

                e.Row.Cells[3].Text = "Total";
                e.Row.Cells[4].Text = string.Format("{0:#,0.00}", total4);
                e.Row.Cells[5].Text = string.Format("{0:#,0.00}", total5);
                e.Row.Cells[6].Text = string.Format("{0:#,0.00}", total6);
            }
        }

        #endregion

        #endregion

        #region Selected Index Changed

        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Saves the new employee before rebinding, because BindData reads EmpNo rather than
            // the drop-down.
            EmpNo = ddlEmployee.SelectedValue;
            BindData();
        }

        protected void ddlClaimCode_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebinding with the new claim code filters the main grid and shows or hides the sub
            // grid.
            BindData();
        }

        #endregion

        #region Fill Data - DropDownList
        /// <summary>
        /// Fills the employee list for the login date. No blank row is added, unlike the claim code
        /// list.
        /// </summary>
        private void FillDdlEmployee()
        {
            OpenDB();

            DropDownListDataManager mgr = new DropDownListDataManager();

            DataTable dt = mgr.GetDdlEmployee(ref DbConn, LoginSession.LoginDate.ToDateTime(), "Admin", "", "", "", "", "", 0).Table;
            
            ddlEmployee.DataSource = dt;
            ddlEmployee.DataBind();

            CloseDB();
        }

        private void FillDdlClaimCode()
        {
            OpenDB();
            DropDownListDataManager mgr = new DropDownListDataManager();
            DataView dv = mgr.GetDropDownListCat(ref DbConn, "MED", string.Empty);
            ddlClaimCode.DataSource = dv;
            ddlClaimCode.DataBind();
            // The blank item is inserted after binding so that it comes first and is selected,
            // which makes the first BindData show the sub grid hidden.
            ddlClaimCode.Items.Insert(0,new ListItem("",""));
            CloseDB();
        }
        #endregion 

        #region Other Method
        /// <summary>
        /// Wraps the text in a span styled color:#0000FF;, so "No Limit" becomes &lt;span
        /// style='color:#0000FF;'&gt;No Limit&lt;/span&gt;.
        /// </summary>
        private string GetYtdText(string newYtdText)
        {
            return string.Format(@"<span style='color:{0}'>" + newYtdText + "</span>", "#0000FF;");
        }
        #endregion
    }
}
