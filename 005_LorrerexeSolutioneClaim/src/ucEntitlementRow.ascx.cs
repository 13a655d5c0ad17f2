/*
 * Shows one claim's entitlement summary (yearly entitlement, year-to-date used and balance, plus
 * optional bonus and carry-forward columns) for the employee and claim code in the query string.
 * The data is fetched, filtered to the claim and kept in view state, and extra columns are added
 * according to session switches before binding. Row binding formats the numbers and handles
 * unlimited entitlements, and pre-render replaces the unlimited label with the session's
 * configured text.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    public partial class ucEntitlementRow : UserControlBasePage
    {
        /// <summary>
        /// Text shown for unlimited entitlements, chosen in OnPreRender.
        /// </summary>
        private String _sYtdText;
        /// <summary>
        /// Fixed positions of the declared columns in gvEnt; columns added at run time are appended
        /// after them.
        /// </summary>
        private const int EntitlementCol = 0;
        private const int YtdCol = 1;
        private const int BalanceCol = 2;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The data is loaded and bound only on first load, and only when the session enables
            // this row.
            if (!IsPostBack)
            {
                if (EClaimSession.ShowEntitlementRow)
                {
                    DataTable table;
                    if (ViewState["table"] == null)
                    {
                        //Entitlement
                        OpenDB();
                        YtdEntitlementAdapter adapter = new YtdEntitlementAdapter();
                        YtdEntitlementAdapter.Parameter param = new YtdEntitlementAdapter.Parameter();
                        param.Query.EmpNo = Request.Params["empno"];
                        param.Query.LoginDate = LoginSession.LoginDate.ToDateTime();
                        param.Query.IsEnabledEmpYearlyEntitlement = EClaimSession.EmpYearlyEntitlement;
                        param.Query.IsEnableEntitlementAdjustment = EClaimSession.EnableEntitlementAdjustment;
                        param.Query.IsShowCurrentMonthTaken = EClaimSession.ShowCurrentMonthTaken;
                        param.Query.CompanyName = LoginSession.Company;
                        param.Query.EnableProrateYearlyEnt = EClaimSession.ProratedYearlyEnt;
                        param.Query.FinancialYearStartMonth = EClaimSession.FinancialYearStartMonth;
                        // Pending claim amounts are left out of these figures.
                        param.Query.IncludePendingClaimAmount = false;
                        param.Query.ShowBonus = EClaimSession.ShowEntBonus;
                        param.Query.ShowCarryForward = EClaimSession.ShowEntCarryForward;
                        param.Query.BlockYearDateType = EClaimSession.BlockYearDateType;
                        DataView dataView = new DataView(adapter.GetEntitlement(ref DbConn, param));
                        // Keeps only the row for the claim query parameter. Single quotes are
                        // doubled so a code containing one stays a valid filter literal, e.g.
                        // O'Neil becomes 'O''Neil'. The claim parameter must be present, because
                        // Trim is called on it.
                        dataView.RowFilter = "[Claim Code] = '" + Request.Params["claim"].Trim().Replace("'", "''") + "'";
                        table = dataView.ToTable();
                        // Stores the filtered copy in view state so later requests can reuse it.
                        ViewState.Add("table", table);
                        CloseDB();
                    }
                    else
                    {
                        table = (DataTable)ViewState["table"];
                    }

                    //Bonus
                    if (EClaimSession.ShowEntBonus)
                    {
                        // Columns must be added before DataBind so they are filled during binding.
                        AddBoundField(ref gvEnt, "Bonus$", "Bonus");
                    }

                    //Carry Forward
                    if (EClaimSession.ShowEntCarryForward)
                    {
                        AddBoundField(ref gvEnt, "Carry Forward", "Carry Forward");
                    }

                    gvEnt.DataSource = table;
                    gvEnt.DataBind();
                }
            }
        }

        private void AddBoundField(ref GridView gv, String sText, String sValue)
        {
            BoundField bound = new BoundField();
            bound.HeaderText = sText;
            bound.DataField = sValue;
            bound.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
            gv.Columns.Add(bound);
        }

        protected override void OnPreRender(EventArgs e)
        {
            // Runs after binding on every request. When the session text is blank, the default NO
            // LIMIT is kept and no cell changes; otherwise any entitlement cell containing "No
            // Limit" (case-sensitive) gets the configured text in green.
            _sYtdText = !string.IsNullOrEmpty(EClaimSession.YTDText.Trim()) ? EClaimSession.YTDText.Trim() : "NO LIMIT";

            if (!_sYtdText.Equals("NO LIMIT"))
            {
                for (Int32 i = 0; i < gvEnt.Rows.Count; i++)
                {
                    if (gvEnt.Rows[i].Cells[EntitlementCol].Text.Contains("No Limit"))
                    {
                        gvEnt.Rows[i].Cells[EntitlementCol].Text = GetYtdText(_sYtdText);
                    }
                }
            }
        }

        /// <summary>
        /// A row whose entitlement text equals NO LIMIT, ignoring case, keeps that label in green,
        /// takes YTD Used from the data item and shows --- as the balance, and its added columns
        /// are not reformatted. Every other row has all its cells, added ones included, reformatted
        /// to two decimals, e.g. 1500 becomes 1,500.00.
        /// </summary>
        protected void gvEnt_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                //Yearly Ent
                String sEntVal = e.Row.Cells[EntitlementCol].Text;

                if (sEntVal.EqualsIgnoreCase("NO LIMIT"))
                {
                    e.Row.Cells[EntitlementCol].Text = GetYtdText(sEntVal);

                    //YTD Used
                    e.Row.Cells[YtdCol].Text =
                            String.Format("{0:#,0.00}", Math.Round(Extensionz.ToDouble(DataBinder.Eval(e.Row.DataItem, "YTD Used")), 2));
                    
                    //Balance
                    e.Row.Cells[BalanceCol].Text = "---";
                }
                else
                {
                    for (Int32 i = 0; i < e.Row.Cells.Count; i++)
                    {
                        e.Row.Cells[i].Text = String.Format("{0:#,0.00}", Math.Round(Extensionz.ToDouble((e.Row.Cells[i].Text)), 2));
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the text in a green span. The text is inserted into the markup as-is, without
        /// encoding.
        /// </summary>
        private String GetYtdText(string sNewYtdText)
        {
            return String.Format("<span style='color:{0}'>" + sNewYtdText + "</span>", "#00FF00;");
        }
    }
}
