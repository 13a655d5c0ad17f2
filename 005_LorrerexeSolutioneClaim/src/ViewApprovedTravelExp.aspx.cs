/*
 * Lists travel expense claims for the signed-in employee and serves a popup that shows each claim
 * together with the travel request it belongs to. It uses the same GetApprovedClaim query as the
 * claim list, but sets IsTravelExpenses to true and leaves the claim type and exclusion flag
 * unset. Page_Load fills the two-year period list once and rebinds on every request. BindData
 * hands the returned DataView to the pager and the grid and colours rows by approval flag. The
 * static GetPopupDetail method checks that the claim is listed for the given request in either
 * year, then joins three pieces of markup: the request card, the request's travel detail and the
 * expense claim.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Services;

using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    public partial class ViewApprovedTravelExp : FrontEndBasePage
    {
        /// <summary>
        /// Cell indexes that are rewritten with rounded amounts; they must match the grid's column
        /// order.
        /// </summary>
        private const int TotalCol = 5;
        private const int EmployerAmountCol = 6;

        protected void Page_Load(object sender, EventArgs e)
        {
            InitializeControl();

            if (!IsPostBack)
            {
                // Years Y-1 and Y are added only on the first request, with Y selected, so
                // postbacks don't add them twice.
                var currYear = LoginSession.LogDateTime.ToDateTime().Year;
                ddlPeriod.Items.Add((currYear - 1).ToString());
                ddlPeriod.Items.Add(currYear.ToString());
                ddlPeriod.SelectedValue = currYear.ToString();
            }

            BindData();
        }

        protected void InitializeControl()
        {
            hidLoginEmp.Value = LoginSession.EmpNo;
            // Names the client proxy for GetPopupDetail below; this string and the method name
            // must stay in step.
            pPopup.PopupMethod = "PageMethods.GetPopupDetail";
        }

        public void BindData()
        {
            var adapter = new ClaimCardAdapter();
            var query = new ClaimCardAdapter.Parameter();
            query.Query.LoginUser = LoginSession.EmpNo;
            query.Query.ClaimApproved = ddlStatus.SelectedValue.Trim();
            // The selected year Y becomes 1 January Y; only the year reaches the query.
            query.Query.LoginDate = new DateTime(ddlPeriod.SelectedValue.ToInt32(), 1, 1);
            query.Query.IsTravelExpenses = true;
            query.Query.EnabledTravelReqClaim = EClaimSession.EnabledTravelReqClaim;

            OpenDB();
            var dv = adapter.GetApprovedClaim(ref DbConn, query);
            CloseDB();

            // The page size is copied from the grid, so a size chosen through
            // custPager_PageChanged reaches the pager. The pager gets a table copy while the grid
            // binds to the view.
            custPager.PageSize = gvClaim.PageSize;
            custPager.SetPager(dv.ToTable(), null, gvClaim);

            gvClaim.DataSource = dv;
            gvClaim.DataBind();

            if (gvClaim != null && gvClaim.Rows.Count > 0)
            {
                WebHelper.SetSortableHeader("GV", gvClaim);
                ChangeRowStatus();
            }

            ChangeRowStatus();
        }

        private void ChangeRowStatus()
        {
            if (gvClaim.Rows.Count > 0)
            {
                for (int i = 0; i < gvClaim.Rows.Count; i++)
                {
                    // The first data key holds the approval flag: TRUE or blank gets the first
                    // highlight colour, FALSE gets the second, and anything else keeps the
                    // default.
                    string approve = gvClaim.DataKeys[i].Values[0].ToString().Trim().ToUpper();
                    if (approve == "TRUE" || string.IsNullOrEmpty(approve.Trim()))
                    {
                        gvClaim.Rows[i].BackColor = System.Drawing.Color.FromName("#FFF380");
                    }
                    else if (approve == "FALSE")
                    {
                        gvClaim.Rows[i].BackColor = System.Drawing.Color.FromName("#F778A1");
                    }
                }
            }
        }

        protected void gvClaim_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Both amounts are rounded to two places before formatting, so 3.14159 is
                // formatted from 3.14.
                e.Row.Cells[TotalCol].Text = DataFormat.GetDoubleFormat(Math.Round(DataBinder.Eval(e.Row.DataItem, "TOTAL").ToDouble(), 2).ToString(), "");
                e.Row.Cells[EmployerAmountCol].Text = DataFormat.GetDoubleFormat(Math.Round(DataBinder.Eval(e.Row.DataItem, "ER_AMOUNT").ToDouble(), 2).ToString(), "");
            }
        }

        protected void ddl_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            gvClaim.PageSize = e.CurrentPageSize;
            // CurrentPageNumber counts from 1 and PageIndex from 0; page 3 becomes index 2, and 0
            // or less becomes index 0.
            gvClaim.PageIndex = e.CurrentPageNumber < 1 ? 0 : e.CurrentPageNumber - 1;
            BindData();
        }

        [WebMethod(EnableSession = true)]
        public static string GetPopupDetail(string sTransNo, string sReqFormTransNo, string sClaimApproved, string sEmpNo, string sStatus)
        {
            // The connection comes from the session DbToken because a static method has no page,
            // and it is closed before each return.
            var dbtoken = HttpContext.Current.Session["DbToken"] as DbToken;
            var dbConn = new DbConnect();
            dbConn.OpenConnection(dbtoken);

            // Only an expense claim (and its request) the page lists for the signed-in approver (in either year it
            // offers) is shown.
            var adapter = new ClaimCardAdapter();
            var query = new ClaimCardAdapter.Parameter();
            query.Query.LoginUser = LoginSession.EmpNo;
            // Runs the same query as BindData but with an empty ClaimApproved, for Y-1 and then Y.
            // A row matches only when TRANS_NO, EMP_NO and TRAVEL_REQ_TRANS_NO all equal the
            // trimmed arguments, so the request shown must be the one the listed claim row
            // carries.
            query.Query.ClaimApproved = string.Empty;
            query.Query.IsTravelExpenses = true;
            query.Query.EnabledTravelReqClaim = EClaimSession.EnabledTravelReqClaim;
            var currYear = LoginSession.LogDateTime.ToDateTime().Year;
            bool bListed = false;
            for (int year = currYear - 1; year <= currYear && !bListed; year++)
            {
                query.Query.LoginDate = new DateTime(year, 1, 1);
                var dv = adapter.GetApprovedClaim(ref dbConn, query);
                bListed = dv != null && dv.Table.AsEnumerable().Any(r => r["TRANS_NO"].ToString().Trim() == sTransNo.Trim()
                    && r["EMP_NO"].ToString().Trim() == sEmpNo.Trim() && r["TRAVEL_REQ_TRANS_NO"].ToString().Trim() == sReqFormTransNo.Trim());
            }
            if (!bListed)
            {
                dbConn.CloseConnection();
                return string.Empty;
            }

            var popupManager = new PopupManager { IsTravelRequest = true, IsTravelRequestDetail = false, };
            // The request card is built from sReqFormTransNo with a fixed "true" argument instead
            // of sClaimApproved.
            var popup = popupManager.GetPopupClaimCardDetail(ref dbConn, false, sReqFormTransNo, "true",
                                                             sEmpNo, sStatus, EClaimSession.EnabledStandIn, false);

            var provider = new TravelExpensesProvider();
            provider.IsTravelRequest = false;
            provider.IsTravelRequestDetail = true;
            // The first provider call renders the request's travel detail, with both TransNo and
            // ReqFormTransNo set to the request number.
            var pci = new PopupClaimCardItem()
                         {
                             IsTravelRequest = false,
                             IsTravelRequestDetail = true,
                             TravelExpCode = EClaimSession.TravelExpCode,
                             TravelExpTemplateFileName = EClaimSession.TravelExpTemplateFileName,
                             ExgRateDecimalPoint = EClaimSession.ExgRateDecimalPoint,
                             TransNo = sReqFormTransNo,
                             ReqFormTransNo = sReqFormTransNo,
                             ClaimApproved = sClaimApproved,
                             EmpNo = sEmpNo,
                             Status = sStatus,
                         };

            popup += provider.GetPopupClaimCardDetail(ref dbConn, pci);

            // pci is reused for the expense claim: TransNo switches to the claim, detail mode goes
            // off and IsTravelExpenses goes on. The template, exchange-rate and status fields set
            // above carry over, and this markup is appended last.
            provider = new TravelExpensesProvider();
            pci.TransNo = sTransNo;
            pci.ReqFormTransNo = sReqFormTransNo;
            pci.IsTravelRequestDetail = false;
            pci.IsTravelExpenses = true;
            pci.ClaimApproved = sClaimApproved;
            popup += provider.GetPopupClaimCardDetail(ref dbConn, pci);

            dbConn.CloseConnection();
            return popup;
        }
    }
}
