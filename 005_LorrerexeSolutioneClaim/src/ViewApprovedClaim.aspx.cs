/*
 * Lists the claims that ClaimCardAdapter.GetApprovedClaim returns for the signed-in employee, for
 * one of two years, filtered by status, an optional claim type and a text search, and serves a
 * popup with one claim's detail. Page_Load fills the year list on the first request, then BindData
 * runs the query, filters the DataView and hands it to both the custom pager and the grid.
 * ChangeRowStatus then colours each row by its approval key. The dropdown, search and pager events
 * all rebind through BindData, so each postback reruns the query. The static page method reruns
 * the query for both offered years before building popup markup, and returns an empty string for a
 * claim it doesn't find.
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
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    public partial class ViewApprovedClaim : BasePage
    {
        /// <summary>
        /// Zero-based cell indexes that gvClaim_RowDataBound overwrites; they must match the grid's
        /// column order, or the amounts land in the wrong cells.
        /// </summary>
        private const int TotalAmountCol = 7;
        private const int EmployerAmountCol = 8;

        protected void Page_Load(object sender, EventArgs e)
        {
            InitializeControl();
            if (!IsPostBack)
            {
                // Only the login year Y and Y-1 are offered, with Y selected; adding them only on
                // the first request keeps postbacks from appending them again.
                var currYear = LoginSession.LogDateTime.ToDateTime().Year;
                ddlPeriod.Items.Add((currYear - 1).ToString());
                ddlPeriod.Items.Add(currYear.ToString());
                ddlPeriod.SelectedValue = currYear.ToString();

                // The saved search column is preselected only when its text exists in ddlSearch;
                // ClearSelection comes first because a DropDownList rejects two selected items.
                if (!string.IsNullOrEmpty(EClaimSession.SearchDefault) && ddlSearch.Items.FindByText(EClaimSession.SearchDefault) != null)
                {
                    ddlSearch.ClearSelection();
                    ddlSearch.Items.FindByText(EClaimSession.SearchDefault).Selected = true;
                }
            }
            // Binding runs on every request, first load and postback alike, and row colours are
            // applied after it because binding rebuilds the grid rows.
            BindData();
            ChangeRowStatus();
        }

        protected void InitializeControl()
        {
            hidLoginEmp.Value = LoginSession.EmpNo;
            // Names the client-side proxy for the static GetPopupClaimCardDetail page method
            // below; renaming that method means changing this string.
            pPopup.PopupMethod = "PageMethods.GetPopupClaimCardDetail";
        }

        public void BindData()
        {
            // The claim-type filter applies only when IsValrobex is set; otherwise an empty type
            // is passed to the query.
            string claimType = "";
            if (EClaimSession.IsValrobex)
            {
                claimType = ddlClaimType.SelectedValue;
            }

            var adapter = new ClaimCardAdapter();
            var query = new ClaimCardAdapter.Parameter();
            query.Query.LoginUser = LoginSession.EmpNo;
            query.Query.ClaimApproved = ddlStatus.SelectedValue.Trim();
            // Only the year of the period is used: year Y becomes a LoginDate of 1 January Y.
            query.Query.LoginDate = new DateTime(ddlPeriod.SelectedValue.ToInt32(), 1, 1);
            query.Query.IsTravelExpenses = false;
            query.Query.EnabledTravelReqClaim = EClaimSession.EnabledTravelReqClaim;
            // A non-empty RgsFlexiDeductionCode turns on ExcludeSubMedicalTransNo; the popup
            // method uses the same code to decide whether to add the Rgs section.
            query.Query.ExcludeSubMedicalTransNo = !string.IsNullOrEmpty(EClaimSession.RgsFlexiDeductionCode);
            query.Query.IsTravelExpenses = false;
            query.Query.ClaimType = claimType;

            // The connection is held only for the query; filtering, paging and binding all work on
            // the returned DataView.
            OpenDB();
            var dv = adapter.GetApprovedClaim(ref DbConn, query);
            CloseDB();

            if (!string.IsNullOrEmpty(ddlSearch.SelectedValue) && !string.IsNullOrEmpty(txtSearch.Text.Trim()) && dv != null)
            {
                // Builds a DataView filter on the chosen column. Single quotes are doubled, and
                // each *, %, [ and ] is wrapped in brackets so it matches literally. For the text
                // 50% the filter becomes COLUMN like '%50[%]%'.
                dv.RowFilter = ddlSearch.SelectedValue + " like '%" + System.Text.RegularExpressions.Regex.Replace(txtSearch.Text.Trim().Replace("'", "''"), @"[*%\[\]]", "[$0]") + "%'";
            }

            // The pager gets a table copy of the filtered rows while the grid binds to the view
            // itself; a null view gives the pager null.
            custPager.SetPager(dv != null ? dv.ToTable() : null, null, gvClaim);

            gvClaim.DataSource = dv;
            gvClaim.DataBind();

            if (gvClaim != null && gvClaim.Rows.Count > 0)
            {
                WebHelper.SetSortableHeader("GV", gvClaim);
                ChangeRowStatus();
            }
        }

        private void ChangeRowStatus()
        {
            if (gvClaim.Rows.Count > 0)
            {
                for (int i = 0; i < gvClaim.Rows.Count; i++)
                {
                    // The first data key value holds the approval flag. TRUE or blank gets the
                    // first highlight colour and FALSE gets the second; any other value keeps the
                    // default row colour, and rows without a key are skipped.
                    var dataKey = gvClaim.DataKeys[i];
                    if (dataKey != null)
                    {
                        var approve = dataKey.Values[0].ToString().Trim().ToUpper();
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
        }

        protected void gvClaim_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // TOTAL and ER_AMOUNT are rounded to two places before formatting, so a value of
                // 10.456 is formatted from 10.46.
                e.Row.Cells[TotalAmountCol].Text = DataFormat.GetDoubleFormat(Math.Round(DataBinder.Eval(e.Row.DataItem, "TOTAL").ToDouble(), 2).ToString(), "");
                e.Row.Cells[EmployerAmountCol].Text = DataFormat.GetDoubleFormat(Math.Round(DataBinder.Eval(e.Row.DataItem, "ER_AMOUNT").ToDouble(), 2).ToString(), "");

                var strClaimType = DataBinder.Eval(e.Row.DataItem, "Claim_Type").ToString().Trim();
                // Under IsValrobex, a row whose trimmed Claim_Type is OT/RD/PH CLAIM shows 0 in
                // both amount cells, replacing the formatted values.
                if (EClaimSession.IsValrobex && strClaimType == "OT/RD/PH CLAIM")
                {
                    e.Row.Cells[TotalAmountCol].Text = "0";
                    e.Row.Cells[EmployerAmountCol].Text = "0";
                }
            }
        }

        protected void ddl_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            BindData();
        }

        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            gvClaim.PageSize = e.CurrentPageSize;
            // CurrentPageNumber counts from 1 and PageIndex from 0: page 3 becomes index 2, and 0
            // or less becomes index 0.
            gvClaim.PageIndex = e.CurrentPageNumber < 1 ? 0 : e.CurrentPageNumber - 1;
            custPager.PageSize = e.CurrentPageSize;
            BindData();
        }

        [WebMethod(EnableSession = true)]
        public static string GetPopupClaimCardDetail(string sTransNo, string sClaimCode, string sClaimApproved, string sEmpNo, string sStatus)
        {
            // A static page method has no page instance, so it opens its connection from the
            // DbToken held in session and closes it on both return paths.
            var dbtoken = HttpContext.Current.Session["DbToken"] as DbToken;
            var dbConn = new DbConnect();
            dbConn.OpenConnection(dbtoken);

            // Only a claim the page lists for the signed-in approver (in either year it offers) is shown.
            var adapter = new ClaimCardAdapter();
            var query = new ClaimCardAdapter.Parameter();
            // The check uses an empty ClaimApproved instead of the selected status, so the claim
            // is looked for without the grid's status filter.
            query.Query.LoginUser = LoginSession.EmpNo;
            query.Query.ClaimApproved = string.Empty;
            query.Query.IsTravelExpenses = false;
            query.Query.EnabledTravelReqClaim = EClaimSession.EnabledTravelReqClaim;
            query.Query.ExcludeSubMedicalTransNo = !string.IsNullOrEmpty(EClaimSession.RgsFlexiDeductionCode);
            var currYear = LoginSession.LogDateTime.ToDateTime().Year;
            bool bListed = false;
            // Tries Y-1 and then Y, stopping at the first year whose rows hold the same TRANS_NO
            // and EMP_NO after trimming; a claim found in Y-1 saves the second query.
            for (int year = currYear - 1; year <= currYear && !bListed; year++)
            {
                query.Query.LoginDate = new DateTime(year, 1, 1);
                var dv = adapter.GetApprovedClaim(ref dbConn, query);
                bListed = dv != null && dv.Table.AsEnumerable().Any(r => r["TRANS_NO"].ToString().Trim() == sTransNo.Trim()
                    && r["EMP_NO"].ToString().Trim() == sEmpNo.Trim());
            }
            if (!bListed)
            {
                dbConn.CloseConnection();
                return string.Empty;
            }

            // The claim card is built first, and the Rgs section is appended only when
            // RgsFlexiDeductionCode is set, matching the exclusion flag used in BindData.
            var popupManager = new PopupManager { IsTravelRequest = false, IsTravelRequestDetail = false };
            var popup = popupManager.GetPopupViewApprovedClaimCard1(ref dbConn, false, sTransNo, sClaimCode, sClaimApproved, sEmpNo, sStatus, EClaimSession.EnabledStandIn);

            if (!string.IsNullOrEmpty(EClaimSession.RgsFlexiDeductionCode))
            {
                popup += popupManager.GetRgsPopup(ref dbConn, false, sTransNo, sClaimApproved, sEmpNo, EClaimSession.EnabledStandIn);
            }

            dbConn.CloseConnection();

            return popup;
        }
    }
}
