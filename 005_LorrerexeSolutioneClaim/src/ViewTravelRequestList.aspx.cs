/*
 * Lists travel requests in a paged grid filtered by period and status, and handles add, edit,
 * delete and submitting drafts. BindData reads the filter drop-downs, fills DbConn.dbDataSet with
 * the "dtTravel" table and binds it. Row binding then swaps country codes for descriptions from a
 * code table kept in ViewState. The action handlers read checked rows through the "cbRow"
 * checkboxes and the grid's DataKeys, call claim providers on a connection they open themselves,
 * and mostly end by redirecting to TravelRequestInput.aspx with a built query string. A static
 * page method serves the claim detail popup with its own connection.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Text;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.DataUtil;
using System.Web.UI;
using System.Configuration;

namespace Lorrerex.eSolution.eClaim
{
    public partial class ViewTravelRequestList : FrontEndBasePage
    {
        /// <summary>
        /// ViewState key for the country code table that gvTravel_RowDataBound uses to turn codes
        /// into descriptions.
        /// </summary>
        private const string VsCountryCode = "VsCode";
        /// <summary>
        /// Cell indexes into each gvTravel row; they must match the column order in the page
        /// markup, or the wrong cells are read or overwritten.
        /// </summary>
        private const int TransNoCol = 4;
        private const int DepartureCol = 7;
        private const int DestinationCol = 8;

        protected void Page_Load(object sender, EventArgs e)
        {
            InitializeControl();

            // The client popup calls the static GetPopupClaimCardDetail method below by this name.
            pPopup.PopupMethod = "PageMethods.GetPopupClaimCardDetail";

            if (!IsPostBack)
            {
                // Filters are filled before BindData, which reads ddlPeriod and ddlStatus.
                FillFilterDdl(ddlPeriod, ddlStatus, ddlMonth);

                OpenDB();

                // The "CTY" code table is fetched only on first load; row binding on later
                // postbacks reads it back from ViewState under VsCountryCode.
                GetCode(VsCountryCode, "CTY", "");

                BindData();
                CloseDB();
            }

            // Runs on every request, including postbacks that do not rebind the grid.
            ChangeRowStatus(gvTravel);
        }

        protected void InitializeControl()
        {
            btnDelete.OnClientClick = "return confirm('Are you sure you want to delete?');";
        }

        protected void BindData()
        {
            // Callers such as custPager_PageChanged do not open the connection first, so BindData
            // opens it when it is missing.
            if (DbConn.dbConn == null)
            {
                OpenDB();
            }

            ClmTravelRequestAdapter ta = new ClmTravelRequestAdapter();
            ClmTravelRequestAdapter.Parameter parameter = new ClmTravelRequestAdapter.Parameter();

            // The session setting decides whether the selected period filters on start year or
            // apply year; only one of the two is set.
            if (EClaimSession.FilterByStartYear)
            {
                parameter.Query.StartYear = ddlPeriod.SelectedValue.ToInt();
            }
            else
            {
                parameter.Query.ApplyYear = ddlPeriod.SelectedValue.ToInt();
            }
            
            parameter.Query.Status = ddlStatus.SelectedValue.Trim();

            if (!ta.Open(ref DbConn, "dtTravel", parameter))
            {
                MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            DataTable dtTravel = DbConn.dbDataSet.Tables["dtTravel"];

            // The pager is set up from the full table before the grid is bound.
            custPager.SetPager(dtTravel, null, gvTravel);

            gvTravel.DataSource = dtTravel;
            gvTravel.DataBind();

            if (gvTravel.Rows.Count > 0)
            {
                WebHelper.SetSortableHeader("GV", gvTravel);
            }

            ChangeRowStatus(gvTravel);
        }

        protected void ddl_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();

            BindData();

            CloseDB();
        }

        protected void gvTravel_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView drv = (DataRowView)e.Row.DataItem;

                // Empty codes leave the bound cell text unchanged.
                if (!string.IsNullOrEmpty(drv["DEPARTURE_FROM"].ToString()))
                {
                    e.Row.Cells[DepartureCol].Text = Helper.GetCodeDesc((DataTable)ViewState[VsCountryCode], drv["DEPARTURE_FROM"].ToString().Trim());
                }

                if (!string.IsNullOrEmpty(drv["DESTINATION"].ToString()))
                {
                    string destination = drv["DESTINATION"].ToString().Trim();
                    // Checked again after Trim, so a value of only spaces is also left unchanged.
                    if (!string.IsNullOrEmpty(destination))
                    {
                        // "MULTIPLE", in any letter case, is shown as is instead of being looked
                        // up as a country code.
                        if (destination.EqualsIgnoreCase("MULTIPLE"))
                        {
                            e.Row.Cells[DestinationCol].Text = "MULTIPLE";
                        }
                        else
                        {
                            e.Row.Cells[DestinationCol].Text = Helper.GetCodeDesc((DataTable)ViewState[VsCountryCode], destination);
                        }
                    }
                }
            }
        }

        protected void gvTravel_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
        }

        protected void gvTravel_DataBound(object sender, EventArgs e)
        {

        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            ClaimProvider adapter = new ClaimProvider { IsTravelRequest = true };
            // Transaction numbers are read from column TransNoCol of the rows whose "cbRow" box is
            // checked.
            List<string> selectedTranNo = WebHelper.GetSelectedValue(gvTravel, "cbRow", TransNoCol);
            if (selectedTranNo.Count < 1)
            {
                MsgBox.MsgPrompt(Page, "Please select record(s) to delete.");
                return;
            }

            OpenDB();
            // Deletes one by one and stops at the first failure with the provider's message, so
            // the grid is not rebound in that case.
            foreach (string trans_no in selectedTranNo)
            {
                if (!adapter.RemoveClaim(ref DbConn, trans_no))
                {
                    MsgBox.MsgPrompt(Page, adapter.ClmCardProcessor.ErrorMessage);
                    CloseDB();
                    return;
                }
            }
            BindData();
            CloseDB();
            MsgBox.MsgPrompt(Page, "Claim Deleted Successfully.");
        }

        protected void btnAdd_Click(object sender, EventArgs e)
        {
            WebHelper.ClearSession("SessionToAdd");

            // Entry officers get a client dialog first; btnProceed_Click later continues with the
            // employee number held in hidValue.
            if (Request.Params["role"] != null && Request.Params["role"].EqualsIgnoreCase("EntryOfficer"))
            {
                ScriptManager.RegisterStartupScript(Page, typeof(Page), "EntryOfficerScript", "ShowFancyBox();", true);
            }
            else
            {
                RedirectPage("");
            }
        }

        protected void btnEdit_Click(object sender, EventArgs e)
        {
            WebHelper.ClearSession("SessionToAdd");

            // Get Selected Trans No
            List<string> lstSelectedTransNo = WebHelper.GetSelectedValue(gvTravel, "cbRow", TransNoCol);

            if (lstSelectedTransNo.Count < 1)
            {
                MsgBox.MsgPrompt(Page, "Please select claim to edit.");
                return;
            }
            else if (lstSelectedTransNo.Count > 1)
            {
                MsgBox.MsgPrompt(Page, "Only one record can be selected to edit.");
                return;
            }
            ClmMiscHelperAdapter s = new ClmMiscHelperAdapter();

            // Get Grid Row by Selected Trans No
            int row = WebHelper.GetSelectedRow(gvTravel);
            // DataKeys values are read by position: 0 is the approved flag, 1 the status, 2 the
            // employee number.
            DataKey key = gvTravel.DataKeys[row];

            if (key != null)
            {
                string claimapproved = key.Values[0].ToString().Trim().ToUpper(); // Claim Approved Value
              
                if (!string.IsNullOrEmpty(claimapproved))
                {
                    // A non-empty approved value is normalised through an integer, so a stored 1
                    // becomes "1".
                    claimapproved = Convert.ToInt32(key.Values[0]).ToString();
                }
              
                string empno = key.Values[2].ToString().Trim().ToUpper(); // emp no
             
                string loginEmpno = LoginSession.EmpNo; // Login Emp.No
              
                string status = key.Values[1].ToString().Trim().ToUpper(); // Status
              
                // Construct Selected Claim Code
                StringBuilder sQueryString = new StringBuilder();
                sQueryString.Append("../../Employee/Travel/TravelRequestInput.aspx?trans_no=" + lstSelectedTransNo[0].Trim());
                sQueryString.Append("&claim=" + GetTravelCode());
                sQueryString.Append("&edit=" + loginEmpno.Trim());
                sQueryString.Append("&claimapprove=" + claimapproved);

                SecurityRole sr = new SecurityRole();
                // For administrators, the draft branch below is always taken, so they are
                // redirected without the approved or edit-status checks.
                if (sr.IsAdministrator(TokenLogin.IsProfileAdminOfeClaim))
                {
                    status = "0"; // administrator can edit any status of record
                    claimapproved = "";
                }

                // A non-empty approved value that does not convert to false falls through to the
                // "not allowed to edit" message.
                if (!string.IsNullOrEmpty(claimapproved))
                {
                    if (claimapproved.ConvertObjToBool() == false) // Check Whether is Rejected Claim
                    {
                        sQueryString.Append("&resubmit=true" + "&empno=" + empno);

                        CloseDB();
                        // Response.Redirect ends the response, so the message at the end of the
                        // method is reached only when no redirect happened.
                        Response.Redirect(sQueryString.ToString());
                    }
                }
                else
                {
                    if (status.Trim().Equals("0"))  // Draft Claim Allow Edit
                    {
                        sQueryString.Append("&empno=" + empno + "&status=" + status);

                        CloseDB();
                        Response.Redirect(sQueryString.ToString());
                    }
                    else // check whether can edit record
                    {
                        OpenDB();
                        // Records that are neither drafts nor rejected open only when the
                        // edit-status check allows it.
                        if (s.GetClaimEditStatus(ref DbConn, lstSelectedTransNo[0].Trim(), true))
                        {
                            sQueryString.Append("&empno=" + empno);

                            CloseDB();
                            Response.Redirect(sQueryString.ToString());
                        }
                        CloseDB();
                    }
                }
            }

            MsgBox.MsgPrompt(Page, "This record has been processed and not allowed to edit.");
        }

        protected void btnSubmitDraft_Click(object sender, EventArgs e)
        {
            WebHelper.ClearSession("SessionToAdd");

            // Get Selected Trans No & Retain Array Index So We Can SelectByValue After Finding Grid Row
            List<string> lstSelectedTransNo = WebHelper.GetSelectedValue(gvTravel, "cbRow", TransNoCol); // returns string list to pass to db provider
            // This index list is assumed to follow the same order as lstSelectedTransNo; the
            // counter i pairs each index with its transaction number in the message.
            List<int> lstSelectedIndex = WebHelper.GetSelectedIndex(gvTravel, "cbRow"); // returns index list - to find row

            if (lstSelectedTransNo.Count < 1)
            {
                MsgBox.MsgPrompt(Page, "Please select record to Submit.");
                return;
            }
            else
            {
                // Check Selected Record as Draft Claim
                int i = 0;
                foreach (int idx in lstSelectedIndex)
                {
                    // Any status above 0 means the row is not a draft, and the whole submission
                    // stops before anything is submitted.
                    if (gvTravel.DataKeys[idx].Values[1].ToInt() > 0) // check status
                    {
                        MsgBox.MsgPrompt(Page, lstSelectedTransNo[i].Trim() + " is not draft claim.");
                        return;
                    }
                    i++;
                }

                ClaimProvider clmProvider = new ClaimProvider();
                clmProvider.IsTravelRequest = true;
                clmProvider.IsSubmitDraftClaim = true;

                OpenDB();

                // Submits in selection order and stops at the first failure, showing the
                // connection's error message.
                foreach (string transNo in lstSelectedTransNo)
                {
                    if (!clmProvider.SubmitClaim(ref DbConn, transNo))
                    {
                        MsgBox.ErrPrompt(Page, "Error Caught : Submit Claim. " + DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }
                }

                string currentUrl = Request.RawUrl;
                // The URL is JavaScript-encoded because it is placed inside a quoted script
                // string; the alert and reload run after the response reaches the browser.
                string script = "window.alert('Record(s) has been submitted.');window.location.href = '" + System.Web.HttpUtility.JavaScriptStringEncode(currentUrl) + "';";
                ScriptManager.RegisterStartupScript(Page, typeof(Page), "SubmitPageScript", script, true);
                WebHelper.ClearSession("SessionToAdd");

                CloseDB();
            }
            
        }

        protected void btnProceed_Click(object sender, EventArgs e)
        {
            RedirectPage(hidValue.Value);
        }

        /// <summary>
        /// Starts a new travel request by redirecting to the input page with a new transaction
        /// number and the setting code from the first "dtSetting" row. A non-empty sEntryEmpNo adds
        /// an EO parameter, giving for example trans_no=new&amp;claim=code&amp;EO=emp.
        /// </summary>
        public void RedirectPage(string sEntryEmpNo)
        {
            OpenDB();

            ClmTravelRequestAdapter ta = new ClmTravelRequestAdapter();
            ClaimCardDataManager dm = new ClaimCardDataManager();

            if (!ta.OpenSetting(ref DbConn, "dtSetting"))
            {
                MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            DataTable dtSetting = DbConn.dbDataSet.Tables["dtSetting"];

            if (dtSetting != null && dtSetting.Rows.Count > 0)
            {
                string claimSetCode = dtSetting.Rows[0]["CODE"].ToString().Trim(); // Get Setting Code

                // PostGenerateTransNo is passed straight to CreateNewTransNo to control how the
                // new number is produced.
                string queryString = "../../Employee/Travel/TravelRequestInput.aspx?trans_no=" + dm.CreateNewTransNo(EClaimSession.PostGenerateTransNo); // Construct QueryString
                queryString += "&claim=" + claimSetCode;

                if (!string.IsNullOrEmpty(sEntryEmpNo))
                {
                    queryString += "&EO=" + sEntryEmpNo;
                }

                CloseDB();
                Response.Redirect(queryString);
            }
            else
            {
                MsgBox.MsgPrompt(Page, "Travel Request setting is not found. Please approach administrator for further assistance.");
            }

            CloseDB();
        }

        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            gvTravel.PageSize = e.CurrentPageSize;
            // The pager counts pages from 1 and the grid from 0, so page 3 becomes index 2, and
            // anything below 1 becomes index 0.
            gvTravel.PageIndex = (e.CurrentPageNumber < 1) ? 0 : e.CurrentPageNumber - 1;
            custPager.PageSize = e.CurrentPageSize;
            this.BindData();
        }

        /// <summary>
        /// A static page method has no access to the page's DbConn, so it opens its own connection
        /// from the DbToken kept in session. It returns two HTML fragments joined together: the
        /// claim card from PopupManager, then the travel detail from TravelExpensesProvider.
        /// </summary>
        [System.Web.Services.WebMethod(EnableSession = true)]
        public static string GetPopupClaimCardDetail(string sTransNo, string sClaimCode, string sClaimApproved, string sEmpNo, string sStatus)
        {
            DbConnect dbCom = new DbConnect();
            dbCom.OpenConnection(System.Web.HttpContext.Current.Session["DbToken"] as DbToken);

            PopupClaimCardItem popup = new PopupClaimCardItem();
            popup.IsTravelRequest = true;
            popup.TravelExpCode = EClaimSession.TravelExpCode;
            popup.TravelExpTemplateFileName = EClaimSession.TravelExpTemplateFileName;
            popup.ExgRateDecimalPoint = EClaimSession.ExgRateDecimalPoint;
            popup.TransNo = sTransNo;
            popup.ReqFormTransNo = sTransNo;
            popup.ClaimApproved = sClaimApproved;
            popup.EmpNo = sEmpNo;
            popup.Status = sStatus;

            PopupManager popManager = new PopupManager();
            popManager.IsTravelRequest = true;
            popup.IsTravelRequestDetail = false;
            string htmlStr1 = popManager.GetPopupClaimCardDetail1(ref dbCom, false, sTransNo, sClaimCode, sClaimApproved, sEmpNo, sStatus, EClaimSession.EnabledStandIn, false);

            TravelExpensesProvider prov = new TravelExpensesProvider();
            // The flags are switched before the second call so the provider renders the
            // request-detail part.
            popup.IsTravelRequest = false;
            popup.IsTravelRequestDetail = true;
            string htmlStr2 = prov.GetPopupClaimCardDetail(ref dbCom, popup);

            dbCom.CloseConnection();
            
            return htmlStr1 + htmlStr2;
        }
    }
}
