/*
 * Lists travel requests for the signed-in employee from ClmTravelRequestAdapter.OpenApproved, for
 * one of two years and a status, and serves a popup for one request. Page_Load opens one
 * connection that covers the code lookup on the first request and BindData. BindData fills the
 * dtTravel table of DbConn's data set and binds it to the pager and the grid.
 * gvTravel_RowDataBound turns departure and destination codes into descriptions, and
 * ChangeRowStatus colours rows by their approval key. The static page method checks that the
 * request is listed in either offered year before joining a request card with travel-detail
 * markup.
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
    public partial class ViewApprovedTravel : FrontEndBasePage
    {
        #region Global Variable

        /// <summary>
        /// VsCode is the ViewState key from which gvTravel_RowDataBound reads the code table; the
        /// column indexes must match the grid's column order.
        /// </summary>
        private const string VsCode = "VsCode";
        private const int DepartureCol = 5;
        private const int DestinationCol = 6;

        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            InitializeControl();
            if (!IsPostBack)
            {
                // Years Y-1 and Y are added only on the first request, with Y selected.
                var currYear = LoginSession.LogDateTime.ToDateTime().Year;
                ddlPeriod.Items.Add((currYear - 1).ToString());
                ddlPeriod.Items.Add(currYear.ToString());
                ddlPeriod.SelectedValue = currYear.ToString();
            }

            // One connection serves both GetCode and BindData; BindData uses DbConn as it finds it
            // and doesn't open it.
            OpenDB();

            if (!IsPostBack)
            {
                // The CTY codes are requested only on the first request, under the same VsCode key
                // that RowDataBound reads from ViewState on every bind.
                GetCode(VsCode, "CTY", "");
            }

            BindData();

            CloseDB();
        }

        protected void InitializeControl()
        {
            hidLoginEmp.Value = LoginSession.EmpNo;
            pPopup.PopupMethod = "PageMethods.GetPopupClaimCardDetail";
        }

        protected void BindData()
        {
            var clmBtravelAdapt = new ClmTravelRequestAdapter();
            // OpenApproved returns false on failure; the adapter's error message is then shown,
            // the connection is closed and the grid is not rebound. On success the rows sit in
            // DbConn.dbDataSet under dtTravel, and the period is passed as the year string.
            if (!clmBtravelAdapt.OpenApproved(ref DbConn, "dtTravel", LoginSession.EmpNo, ddlStatus.SelectedValue.Trim(), ddlPeriod.SelectedValue.Trim()))
            {
                MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            var dt = DbConn.dbDataSet.Tables["dtTravel"];
            // The pager takes its page size from the grid before SetPager, so a size set in
            // custPager_PageChanged carries through to it.
            custPager.PageSize = gvTravel.PageSize;
            custPager.SetPager(dt, null, gvTravel);

            gvTravel.DataSource = dt;
            gvTravel.DataBind();
            if (gvTravel.Rows.Count > 0)
            {
                WebHelper.SetSortableHeader("GV", gvTravel);
            }

            ChangeRowStatus();
        }

        private void ChangeRowStatus()
        {
            if (gvTravel.Rows.Count > 0)
            {
                for (int i = 0; i < gvTravel.Rows.Count; i++)
                {
                    // Same rule as the claim list: TRUE or blank gets the first highlight colour,
                    // FALSE gets the second, and any other value is left unchanged.
                    string approve = gvTravel.DataKeys[i].Values[0].ToString().Trim().ToUpper();
                    if (approve == "TRUE" || string.IsNullOrEmpty(approve.Trim()))
                    {
                        gvTravel.Rows[i].BackColor = System.Drawing.Color.FromName("#FFF380");
                    }
                    else if (approve == "FALSE")
                    {
                        gvTravel.Rows[i].BackColor = System.Drawing.Color.FromName("#F778A1");
                    }
                }
            }
        }

        protected void gvTravel_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var dr = (DataRowView)e.Row.DataItem;

                if (!string.IsNullOrEmpty(dr["DEPARTURE_FROM"].ToString()))
                {
                    // Codes are trimmed and looked up in the ViewState code table with
                    // Helper.GetCodeDesc; an empty DEPARTURE_FROM leaves the bound text in place.
                    e.Row.Cells[DepartureCol].Text = Helper.GetCodeDesc((DataTable)ViewState[VsCode], dr["DEPARTURE_FROM"].ToString().Trim());
                }

                if (!string.IsNullOrEmpty(dr["DESTINATION"].ToString()))
                {
                    var destination = dr["DESTINATION"].ToString().Trim();
                    if (!string.IsNullOrEmpty(destination))
                    {
                        // MULTIPLE, in any letter case, is shown as that literal word instead of
                        // being looked up, and the handler returns there.
                        if (destination.EqualsIgnoreCase("MULTIPLE"))
                        {
                            e.Row.Cells[DestinationCol].Text = "MULTIPLE";
                            return;
                        }

                        e.Row.Cells[DestinationCol].Text = Helper.GetCodeDesc((DataTable)ViewState[VsCode], destination);
                    }
                }
            }
        }

        protected void ddl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebinds outside Page_Load open and close their own connection around BindData,
            // because BindData needs DbConn open.
            OpenDB();
            BindData();
            CloseDB();
        }

        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            gvTravel.PageSize = e.CurrentPageSize;
            // CurrentPageNumber counts from 1 and PageIndex from 0, so page 2 becomes index 1, and
            // 0 or less becomes index 0.
            gvTravel.PageIndex = e.CurrentPageNumber < 1 ? 0 : e.CurrentPageNumber - 1;
            OpenDB();
            BindData();
            CloseDB();
        }

        [WebMethod(EnableSession = true)]
        public static string GetPopupClaimCardDetail(string sTransNo, string sClaimCode, string sClaimApproved, string sEmpNo, string sStatus)
        {
            // A static method can't use the page's connection, so it opens one from the session
            // DbToken and closes it before each return.
            var dbtoken = HttpContext.Current.Session["DbToken"] as DbToken;
            var dbConn = new DbConnect();
            dbConn.OpenConnection(dbtoken);

            // Only a request the page lists for the signed-in approver (in either year it offers) is shown.
            var clmBtravelAdapt = new ClmTravelRequestAdapter();
            var currYear = LoginSession.LogDateTime.ToDateTime().Year;
            bool bListed = false;
            // Looks for the request in Y-1 and then Y with an empty status. The && means the
            // dtTravel table is searched only when OpenApproved succeeds, and the loop stops at
            // the first year with a matching TRANS_NO and EMP_NO.
            for (int year = currYear - 1; year <= currYear && !bListed; year++)
            {
                bListed = clmBtravelAdapt.OpenApproved(ref dbConn, "dtTravel", LoginSession.EmpNo, string.Empty, year.ToString())
                    && dbConn.dbDataSet.Tables["dtTravel"].AsEnumerable().Any(r => r["TRANS_NO"].ToString().Trim() == sTransNo.Trim()
                        && r["EMP_NO"].ToString().Trim() == sEmpNo.Trim());
            }
            if (!bListed)
            {
                dbConn.CloseConnection();
                return string.Empty;
            }

            // pci uses the same number for both TransNo and ReqFormTransNo; its IsTravelRequest
            // flag is switched off before pci is used below.
            var pci = new PopupClaimCardItem
            {
                IsTravelRequest = true,
                TravelExpCode = EClaimSession.TravelExpCode,
                TravelExpTemplateFileName = EClaimSession.TravelExpTemplateFileName,
                ExgRateDecimalPoint = EClaimSession.ExgRateDecimalPoint,
                TransNo = sTransNo,
                ReqFormTransNo = sTransNo,
                ClaimApproved = sClaimApproved,
                EmpNo = sEmpNo,
                Status = sStatus,
            };

            var popupManager = new PopupManager { IsTravelRequest = true, IsTravelRequestDetail = false, };
            // The request card from PopupManager comes first. The TravelExpensesProvider detail is
            // appended after it, using pci with IsTravelRequest off and IsTravelRequestDetail on.
            var popup = popupManager.GetPopupClaimCardDetail1(ref dbConn, false,
                                                              sTransNo, sClaimCode, sClaimApproved, sEmpNo, sStatus, EClaimSession.EnabledStandIn, false);

            var provider = new TravelExpensesProvider();
            pci.IsTravelRequest = false;
            pci.IsTravelRequestDetail = true;
            popup += provider.GetPopupClaimCardDetail(ref dbConn, pci);

            dbConn.CloseConnection();

            return popup;
        }
    }
}
