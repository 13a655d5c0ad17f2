/*
 * Lists travel expense claims for the signed-in employee, an entry officer's chosen employee, or
 * an administrator, filtered by period year and status, and lets the user add, edit, delete or
 * reject claims. Each request first runs InitializeControl, which sets _sEmpNo; BindData later
 * uses _sEmpNo to load the grid, so it must not run before InitializeControl. Add and proceed run
 * the same approval-flow and email-setup checks before RedirectPage builds a new transaction
 * number and redirects to TravelExpInput.aspx. Database work goes through the shared DbConn, which
 * each handler opens and closes around its adapter calls. The static GetPopupDetail page method
 * opens its own connection from the session token and returns the popup content.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;

#endregion

namespace Lorrerex.eSolution.eClaim
{
    public partial class TravelExpList : FrontEndBasePage
    {
        /// <summary>
        /// Employee whose claims are listed; reset on every request in InitializeControl, and
        /// replaced by the entry officer's dropdown choice, where "All" gives an empty string.
        /// </summary>
        private string _sEmpNo;

        /// <summary>
        /// ViewState key for the claim code that RedirectPage appends as the claim parameter when
        /// present.
        /// </summary>
        private const string VsTravelSetting = "VsTravelSetting";

        #region GridView Columns

        /// <summary>
        /// Cell index used with WebHelper.GetSelectedValue; btnEdit also uses it as a DataKeys
        /// index, so the employee number must sit at data key position 2 as well.
        /// </summary>
        private const int EmpNoCol = 2;
        /// <summary>
        /// Cell holding the claim transaction number that is read for delete, edit and reject.
        /// </summary>
        private const int TransNoCol = 4;
        /// <summary>
        /// Cell holding the linked travel request transaction number that btnEdit checks for
        /// approval.
        /// </summary>
        private const int TravelReqCol = 5;
        /// <summary>
        /// Cells that gvClaim_RowDataBound overwrites with the rounded, formatted TOTAL and
        /// ER_AMOUNT values.
        /// </summary>
        private const int TotalCol = 6;
        private const int EmployerAmountCol = 7;

        #endregion

        /// <summary>
        /// True only when the request's "access" parameter equals "admin", ignoring case; it
        /// switches the buttons shown, the grid query and the rejection mode.
        /// </summary>
        private bool IsAdmin
        {
            get
            {
                return Request.Params["access"] != null && Request.Params["access"].EqualsIgnoreCase("admin");
            }
        }

        /// <summary>
        /// Runs on every request, postbacks included, so the session value is a fresh 14-digit
        /// timestamp string each time.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            Session["unikey"] = DateTime.Now.ToString("yyyyMMddHHmmss");
        }

        /// <summary>
        /// Controls are set up on every request, but the filter dropdowns are filled and the grid
        /// is bound only on first load; after that, handlers rebind when filters, pages or data
        /// change.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            Helper.LogPageEvent("TravelExpenseList Load");
            InitializeControl();

            if (!IsPostBack)
            {
                FillFilterDdl(ddlPeriod, ddlStatus, ddlMonth);
                BindData();
            }

            ChangeRowStatus(gvClaim);
            Helper.LogPageEvent("TravelExpenseList Load Done");
        }

        /// <summary>
        /// Fills the entry officer employee list only on first load, since ViewState keeps its
        /// items across postbacks, while _sEmpNo is taken again from the current selection on every
        /// request.
        /// </summary>
        protected void InitializeControl()
        {
            pPopup.PopupMethod = "PageMethods.GetPopupDetail";
            WebHelper.SetNoCache(this);
            SetPageName();

            btnDelete.OnClientClick = "return confirm('Are you sure you want to delete?');";
            _sEmpNo = LoginSession.EmpNo;

            if (IsEntryOfficerAccess())
            {
                trEntryOfficer.Visible = true;

                if (!IsPostBack)
                {
                    OpenDB();
                    var dt = GetEntryOfficerList(ref DbConn, _sEmpNo);
                    ddlEmpNo.DataSource = dt;
                    ddlEmpNo.DataBind();
                    // Inserted after DataBind so the empty-valued "All" entry stays first.
                    ddlEmpNo.Items.Insert(0, new ListItem("All", ""));
                    CloseDB();
                }

                _sEmpNo = ddlEmpNo.SelectedValue.Trim();
            }

            // Admins get only the reject button, and only when the RejectApprovedClaim setting is
            // on; everyone else gets add, edit and delete.
            btnAdd.Visible = !IsAdmin;
            btnEdit.Visible = !IsAdmin;
            btnDelete.Visible = !IsAdmin;
            btnReject.Visible = IsAdmin && EClaimSession.RejectApprovedClaim;
        }

        private void SetPageName()
        {
            ucPageNavigation1.ModuleName = IsEntryOfficerAccess() ? "Entry Officer" : "Employee";
            ucPageNavigation1.PageName = IsEntryOfficerAccess() ? "View Travel Expenses" : "Travel Expense List";
        }

        #region Button

        /// <summary>
        /// Checks, in order, that an approval flow exists and, unless the limit-approach setting is
        /// on, that the claim type has a flow group, the employee has approval info with a
        /// non-empty QUERY, level "1" email routes exist, and, when the first route sends alerts, a
        /// template and mapping exist. Each failure shows a message, closes the connection and
        /// stops; success redirects for the signed-in user.
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            if (IsEntryOfficerAccess())
            {
                // Entry officers get a client-side dialog instead of the checks below.
                ScriptManager.RegisterStartupScript(Page, typeof(Page), "EntryOfficerScript", "ShowFancyBox();", true);
                return;
            }

            var empNo = LoginSession.EmpNo;
            var claimCode = GetTravelCode();
            var defaultFlowAdapter = new DefaultFlowAdapter();
            var parameter = new DefaultFlowAdapter.Parameter();
            parameter.Query.EmpNo = empNo;
            parameter.Query.IsLimitApprovalFlowApproach = EClaimSession.IsLimitApprovalFlowApproach;
            OpenDB();

            if (!defaultFlowAdapter.IsApprovalFlowExist(ref DbConn, parameter))
            {
                MsgBox.MsgPrompt(Page, "Your approval flow is not found. Please contact Administrator for further assistance.");
                CloseDB();
                return;
            }

            CloseDB();

            if (!EClaimSession.IsLimitApprovalFlowApproach)
            {
                OpenDB();
                var getFlowGroup = new ClaimFlowAdapter();
                var flowGroup = getFlowGroup.GetClaimFlowGroup(ref DbConn, claimCode);

                if (string.IsNullOrEmpty(flowGroup))
                {
                    MsgBox.MsgPrompt(Page, "Your flow group is not found. Please contact Administrator for further assistance.");
                    CloseDB();
                    return;
                }

                var getEmailCommonAdapter = new EmailCommonAdapter();
                var getEmailRoudAdapter = new EmailRouteAdapter();
                var emailAppr = getEmailCommonAdapter.GetEmpApprovalInfo(ref DbConn, empNo, flowGroup);

                if ((emailAppr != null) && (emailAppr.Rows.Count > 0))
                {
                    var query = emailAppr.Rows[0]["QUERY"].ToString().Trim();

                    if (string.IsNullOrEmpty(query))
                    {
                        MsgBox.MsgPrompt(Page, "Your query is not found. Please contact Administrator for further assistance.");
                        CloseDB();
                        return;
                    }

                    IEnumerable<EmailRouteItem> emailRouteList = null;

                    // The outer condition already requires at least one row, so the route lookup
                    // always runs at this point.
                    if (emailAppr.Rows.Count > 0)
                    {
                        emailRouteList = getEmailRoudAdapter.GetEmailRouteItem(ref DbConn, flowGroup, query, "1");
                    }

                    if ((emailRouteList != null) && (emailRouteList.Any())) // send email
                    {
                        // Template and mapping are required only when the first route item has
                        // email alerts turned on.
                        if (emailRouteList.First().bEmailAlert)
                        {
                            if (!new EmailTemplateAdapter().IsEmailTemplateExists(ref DbConn, claimCode))
                            {
                                MsgBox.MsgPrompt(Page, "Email Template for this claim type is not found. Please contact Administrator for further assistance.");
                                CloseDB();
                                return;
                            }

                            if (!new EmailMappingAdapter().IsEmailMappingFound(ref DbConn, claimCode))
                            {
                                MsgBox.MsgPrompt(Page, "Email Mapping for this claim type is not found. Please contact Administrator for further assistance.");
                                CloseDB();
                                return;
                            }
                        }
                    }
                    else
                    {
                        MsgBox.MsgPrompt(Page, "Email Route Not Found! Please contact Administrator for further assistance.");
                        CloseDB();
                        return;
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(Page, "Your Approval flow is not found. Please contact Administrator for further assistance.");
                    CloseDB();
                    return;
                }

                CloseDB();
            }

            // An empty employee number is passed because the signed-in user adds a claim for
            // themself.
            RedirectPage("");
        }

        /// <summary>
        /// Removes each checked claim in the order the rows are read; the first failure shows the
        /// processor's message and stops, and claims removed before it are not restored here.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            Helper.LogPageEvent("TravelExpenseList - Delete");

            var claimPro = new ClaimProvider();
            var transNo = WebHelper.GetSelectedValue(gvClaim, "cbRow", TransNoCol);

            if (transNo.Count < 1)
            {
                MsgBox.MsgPrompt(Page, "Please select record(s) to delete.");
                return;
            }

            OpenDB();

            foreach (var cl in transNo)
            {
                if (!claimPro.RemoveClaim(ref DbConn, cl))
                {
                    MsgBox.MsgPrompt(Page, claimPro.ClmCardProcessor.ErrorMessage);
                    return;
                }
            }

            CloseDB();
            BindData();
            MsgBox.MsgPrompt(Page, "Record(s) Deleted Successfully.");

            Helper.LogPageEvent("TravelExpenseList - Delete Done");
        }

        /// <summary>
        /// Allows editing one checked claim and redirects to the input page only in the cases
        /// below; any path that does not redirect ends with the "processed" message.
        /// </summary>
        protected void btnEdit_Click(object sender, EventArgs e)
        {
            Helper.LogPageEvent("TravelExpenseList - Edit");

            var miscAdapter = new ClmMiscHelperAdapter();
            OpenDB();

            var transNo = WebHelper.GetSelectedValue(gvClaim, "cbRow", TransNoCol);

            if (transNo.Count < 1)
            {
                MsgBox.MsgPrompt(Page, "Please select record to edit.");
                CloseDB();
                return;
            }
            
            if (transNo.Count > 1)
            {
                MsgBox.MsgPrompt(Page, "Only one record can be selected to edit.");
                CloseDB();
                return;
            }

            var adapter = new ClaimCardAdapter();

            /* check approval of travel request. */
            var travelReqTransNo = WebHelper.GetSelectedValue(gvClaim, "cbRow", TravelReqCol);
            // Editing is blocked when any returned request row has CLAIM_APPROVED that is not
            // true; an empty or null result lets the edit continue.
            var travelReqTransTable = adapter.GetTravelReqIdStatus(ref DbConn, travelReqTransNo[0]);

            if (travelReqTransTable != null && travelReqTransTable.Rows.Count > 0)
            {
                if (travelReqTransTable.Rows.Cast<DataRow>().Any(row => row["CLAIM_APPROVED"] == null || !row["CLAIM_APPROVED"].ToBoolean()))
                {
                    MsgBox.MsgPrompt(Page, "Claim cannot be edited. The travel request has not been approved yet.");
                    CloseDB();
                    return;
                }
            }

            var selectedIndex = WebHelper.GetSelectedRow(gvClaim);
            // Data key values by position: 0 claim-approved flag, 1 status, EmpNoCol (2) employee
            // number, 3 travel request transaction number.
            var key = gvClaim.DataKeys[selectedIndex];

            if (key != null)
            {
                var claimApproved = key.Values[0].ToString().Trim().ToUpper();

                if (!string.IsNullOrEmpty(claimApproved))
                {
                    // Normalises a non-empty flag to an integer string, for example true becomes
                    // "1" and false becomes "0"; a null value stays empty.
                    claimApproved = Convert.ToInt32(key.Values[0]).ToString();
                }

                var empNo = key.Values[EmpNoCol].ToString().Trim().ToUpper();
                var eoId = LoginSession.EmpNo;
                var status = key.Values[1].ToString().Trim().ToUpper();
                var reqTransNo = key.Values[3].ToString().Trim().ToUpper();

                var pageUrl = new StringBuilder();
                pageUrl.Append("TravelExpInput.aspx?trans_no=" + transNo[0].Trim());
                pageUrl.Append("&claim=" + miscAdapter.GetClaimCode(ref DbConn, transNo[0].Trim()).Trim());
                pageUrl.Append("&edit=" + eoId.Trim());
                pageUrl.Append("&claimapprove=" + claimApproved);
                pageUrl.Append("&reqtransno=" + reqTransNo);
                pageUrl.Append("&resubmit=1");

                if (Request.Params["role"] != null && Request.Params["role"].EqualsIgnoreCase("entryofficer"))
                {
                    pageUrl.Append("&EO=" + LoginSession.EmpNo);
                }

                OpenDB();

                // Tells the input page to disable copying when request data was already copied
                // into this claim.
                if (new ClmTravelRequestDetailAdapter().IsDataCopied(ref DbConn, transNo[0], reqTransNo))
                {
                    pageUrl.Append("&disable_copy=1");
                }

                // Administrators are treated as editing a draft (status "0", no approval flag), so
                // they always reach the redirect in the status branch.
                if (new SecurityRole().IsAdministrator(TokenLogin.IsProfileAdminOfeClaim))
                {
                    status = "0";
                    claimApproved = "";
                }

                Helper.LogPageEvent("TravelExpenseList - Edit Done");

                // A rejected claim (flag "0") is reopened for resubmission, an approved claim
                // ("1") redirects nowhere and falls to the message, and a claim with no flag is
                // editable when its status is "0" or the edit-status lookup allows it.
                if (!string.IsNullOrEmpty(claimApproved))
                {
                    if (!ConvertUtil.ConvertObjToBool(claimApproved))
                    {
                        pageUrl.Append("&resubmit=true&empno=" + empNo);
                        WebHelper.ClearSession("SessionToAdd");
                        CloseDB();
                        // Response.Redirect ends the response, so the message at the end of the
                        // method is reached only when no branch redirected.
                        Response.Redirect(pageUrl.ToString());
                    }
                }
                else
                {
                    if (status.Trim().Equals("0"))
                    {
                        pageUrl.Append("&empno=" + empNo + "&status=" + status);
                        WebHelper.ClearSession("SessionToAdd");
                        CloseDB();
                        Response.Redirect(pageUrl.ToString());
                    }
                    else
                    {
                        if (miscAdapter.GetClaimEditStatus(ref DbConn, transNo[0].Trim(), false))
                        {
                            pageUrl.Append("&empno=" + empNo);
                            WebHelper.ClearSession("SessionToAdd");
                            CloseDB();
                            Response.Redirect(pageUrl.ToString());
                        }
                    }
                }
            }

            MsgBox.MsgPrompt(Page, "This claim has been processed and not allowed to edit.");
            CloseDB();
        }

        /// <summary>
        /// Runs the same checks as btnAdd_Click, but for the employee in hidValue; on success that
        /// value becomes both the empno and EO parameters in RedirectPage.
        /// </summary>
        protected void btnProceed_Click(object sender, EventArgs e)
        {
            Helper.LogPageEvent("TravelExpenseList - Proceed Submit");

            var empNo = hidValue.Value;
            var claimCode = GetTravelCode();
            var defaultFlowAdapter = new DefaultFlowAdapter();
            var parameter = new DefaultFlowAdapter.Parameter();
            parameter.Query.EmpNo = empNo;
            parameter.Query.IsLimitApprovalFlowApproach = EClaimSession.IsLimitApprovalFlowApproach;
            OpenDB();

            if (!defaultFlowAdapter.IsApprovalFlowExist(ref DbConn, parameter))
            {
                MsgBox.MsgPrompt(Page, "Your approval flow is not found. Please contact Administrator for further assistance.");
                CloseDB();
                return;
            }

            CloseDB();

            if (!EClaimSession.IsLimitApprovalFlowApproach)
            {
                OpenDB();
                var getFlowGroup = new ClaimFlowAdapter();
                var flowGroup = getFlowGroup.GetClaimFlowGroup(ref DbConn, claimCode);

                if (string.IsNullOrEmpty(flowGroup))
                {
                    MsgBox.MsgPrompt(Page, "Your flow group is not found. Please contact Administrator for further assistance.");
                    CloseDB();
                    return;
                }

                var getEmailCommonAdapter = new EmailCommonAdapter();
                var getEmailRoudAdapter = new EmailRouteAdapter();
                var emailAppr = getEmailCommonAdapter.GetEmpApprovalInfo(ref DbConn, empNo, flowGroup);

                if ((emailAppr != null) && (emailAppr.Rows.Count > 0))
                {
                    var query = emailAppr.Rows[0]["QUERY"].ToString().Trim();

                    if (string.IsNullOrEmpty(query))
                    {
                        MsgBox.MsgPrompt(Page, "Your query is not found. Please contact Administrator for further assistance.");
                        CloseDB();
                        return;
                    }

                    IEnumerable<EmailRouteItem> emailRouteList = null;

                    if (emailAppr.Rows.Count > 0)
                    {
                        emailRouteList = getEmailRoudAdapter.GetEmailRouteItem(ref DbConn, flowGroup, query, "1");
                    }

                    if ((emailRouteList != null) && (emailRouteList.Any())) // send email
                    {
                        if (emailRouteList.First().bEmailAlert)
                        {
                            if (!new EmailTemplateAdapter().IsEmailTemplateExists(ref DbConn, claimCode))
                            {
                                MsgBox.MsgPrompt(Page, "Email Template for this claim type is not found. Please contact Administrator for further assistance.");
                                CloseDB();
                                return;
                            }

                            if (!new EmailMappingAdapter().IsEmailMappingFound(ref DbConn, claimCode))
                            {
                                MsgBox.MsgPrompt(Page, "Email Mapping for this claim type is not found. Please contact Administrator for further assistance.");
                                CloseDB();
                                return;
                            }
                        }
                    }
                    else
                    {
                        MsgBox.MsgPrompt(Page, "Email Route Not Found! Please contact Administrator for further assistance.");
                        CloseDB();
                        return;
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(Page, "Your Approval flow is not found. Please contact Administrator for further assistance.");
                    CloseDB();
                    return;
                }

                CloseDB();
            }

            Helper.LogPageEvent("TravelExpenseList - Proceed Submit Done");
            RedirectPage(hidValue.Value);
        }

        /// <summary>
        /// Only validates that no row is being edited and that at least one row is checked, then
        /// opens the client reason prompt; no claim is changed here.
        /// </summary>
        protected void btnReject_Click(object sender, EventArgs e)
        {
            Helper.LogPageEvent("TravelExpenseList - Reject");

            if (gvClaim.EditIndex > -1)
            {
                MsgBox.MsgPrompt(Page, "Please save the record before proceed to reject.");
                return;
            }

            var transNo = WebHelper.GetSelectedValue(gvClaim, "cbRow", TransNoCol);

            if (transNo.Count < 1)
            {
                MsgBox.MsgPrompt(Page, "Please select a record to reject.");
                return;
            }

            Helper.LogPageEvent("TravelExpenseList - Reject Done");
            ScriptManager.RegisterClientScriptBlock(btnReject, GetType(), "On_Load", "PromptReasonForAmendment();", true);
        }

        #endregion

        #region RejectClaim

        /// <summary>
        /// Static, so it is shared by every request in the application domain; rejections therefore
        /// run one at a time across all users in that process.
        /// </summary>
        private static readonly object SequenceLockApprove = new object();

        /// <summary>
        /// Reject the claim by approver/supervisor.
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            Helper.LogPageEvent("TravelExpenseList - Submit Reject");

            if (!string.IsNullOrEmpty(txtReason.Text))
            {
                lock (SequenceLockApprove)
                {
                    var claimPro = new ClaimProvider { IsApproveByAdmin = IsAdmin };
                    var adapter = new ClaimCardAdapter();

                    // Both lists come from the same checked rows in the same order, so index i
                    // pairs each transaction with its employee.
                    var transNo = WebHelper.GetSelectedValue(gvClaim, "cbRow", TransNoCol);
                    var empNos = WebHelper.GetSelectedValue(gvClaim, "cbRow", EmpNoCol);
                    OpenDB();

                    var countTransNo = transNo.Count;

                    for (var i = 0; i < countTransNo; i++)
                    {
                        /* get current approver level */
                        var param = new ClaimCardAdapter.Parameter();
                        param.Query.IsEnableStandIn = EClaimSession.EnabledStandIn;
                        param.Query.TransNo = transNo[i].Trim();
                        param.Query.EmpNo = empNos[i];
                        param.Query.SupervisorCode = LoginSession.EmpNo;

                        adapter.GetCurrentApproverLevel(ref DbConn, param);
                        var recId = adapter.GetClaimRecId(ref DbConn, param);

                        // The first failed rejection closes the connection with the error message
                        // and stops; claims rejected earlier in the loop stay rejected.
                        if (!claimPro.RejectClaim(ref DbConn, transNo[i].Trim(), recId.ToArray(), LoginSession.EmpNo, txtReason.Text))
                        {
                            ReleaseResources(claimPro.ClmCardProcessor.ErrorMessage);
                            return;
                        }
                    }

                    // Cleared only after all claims succeed, so on failure the typed reason is
                    // kept for another try.
                    txtReason.Text = string.Empty;

                    ReleaseResources("");

                    BindData();
                    MsgBox.MsgPrompt(Page, "Claim(s) has been rejected.");
                }
            }
            else
            {
                // An empty reason rejects nothing and opens the prompt again.
                MsgBox.MsgPrompt(Page, "Please input Reason for reject claim.");
                ScriptManager.RegisterClientScriptBlock(btnReject, GetType(), "On_Load", "PromptReasonForAmendment();", true);
            }

            Helper.LogPageEvent("TravelExpenseList - Submit Reject Done");
        }

        #endregion

        #region Redirect Page

        /// <summary>
        /// Builds the input page link from a newly created transaction number (its format depends
        /// on the PostGenerateTransNo setting), the given employee number, the optional claim code
        /// from ViewState and, when hidValue is set, the EO parameter.
        /// </summary>
        public void RedirectPage(string sEmpNo)
        {
            var transFormat = new ClaimCardDataManager();
            var transNo = transFormat.CreateNewTransNo(EClaimSession.PostGenerateTransNo);
            WebHelper.ClearSession("SessionToAdd");
            var linkAdd = new StringBuilder();
            linkAdd.Append("TravelExpInput.aspx?trans_no=" + transNo);
            linkAdd.Append("&empno=" + sEmpNo);

            if (ViewState[VsTravelSetting] != null)
            {
                linkAdd.Append("&claim=" + ViewState[VsTravelSetting]);
            }

            if (!string.IsNullOrEmpty(hidValue.Value))
            {
                linkAdd.Append("&EO=" + hidValue.Value);
            }

            WebHelper.ClearSession("SessionToAdd");
            Response.Redirect(linkAdd.ToString());
        }

        #endregion

        #region DataBinding

        /// <summary>
        /// Loads travel expense claim groups for _sEmpNo with the admin, status and entry officer
        /// filters; the period dropdown value Y becomes January 1 of year Y as the date filter.
        /// </summary>
        private void BindData()
        {
            var adapter = new ClaimCardAdapter();
            var parameter = new ClaimCardAdapter.Parameter();
            parameter.Query.EmpNo = _sEmpNo;
            parameter.Query.IsAdmin = IsAdmin;
            parameter.Query.LoginUser = LoginSession.EmpNo;
            parameter.Query.Status = ddlStatus.SelectedValue.Trim();
            parameter.Query.LoginDate = new DateTime(ddlPeriod.SelectedValue.ToInt32(), 1, 1);
            parameter.Query.EnabledTravelReqClaim = true;
            parameter.Query.IsTravelExpenses = true;

            // True when an "entryofficer" parameter is present with any value, or when role equals
            // "EntryOfficer" ignoring case.
            parameter.Query.IsEntryOfficer = Request.Params["entryofficer"] != null || (Request.Params["role"] != null && Request.Params["role"].EqualsIgnoreCase("EntryOfficer"));

            OpenDB();
            var dt = adapter.GetClaimCardGroup(ref DbConn, parameter);
            CloseDB();

            // The pager is set from the same table before the grid binds, so its page counts match
            // the rows shown.
            custPager.SetPager(dt, null, gvClaim);
            gvClaim.DataSource = dt;
            gvClaim.DataBind();

            if (gvClaim.Rows.Count > 0)
                WebHelper.SetSortableHeader("GV", gvClaim);

            ChangeRowStatus(gvClaim);
        }

        /// <summary>
        /// Colours each data row: a non-empty CLAIM_APPROVED picks one colour for true and another
        /// for false, which requires that column to hold a boolean; otherwise a status below 1 gets
        /// a third colour.
        /// </summary>
        protected void gvClaim_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                if (!string.IsNullOrEmpty(DataBinder.Eval(e.Row.DataItem, "CLAIM_APPROVED").ToString()))
                {
                    var approve = (bool)DataBinder.Eval(e.Row.DataItem, "CLAIM_APPROVED");
                    e.Row.BackColor = Color.FromName(approve ? "#FFF380" : "#F778A1");
                }
                else if ((!string.IsNullOrEmpty(DataBinder.Eval(e.Row.DataItem, "STATUS").ToString())) && (Convert.ToInt16(DataBinder.Eval(e.Row.DataItem, "STATUS").ToString()) < 1))
                {
                    e.Row.BackColor = Color.FromName("#CCFB5D");
                }
                // For Travel Expenses.
                e.Row.Cells[TotalCol].Text = DataFormat.GetDoubleFormat(Math.Round(DataBinder.Eval(e.Row.DataItem, "TOTAL").ToDouble(), 2).ToString(), "", 0);
                // Both amounts are rounded to two decimals before formatting, for example 10.126
                // becomes 10.13.
                e.Row.Cells[EmployerAmountCol].Text = DataFormat.GetDoubleFormat(Math.Round(DataBinder.Eval(e.Row.DataItem, "ER_AMOUNT").ToDouble(), 2).ToString(), "", 0);
            }
        }

        /// <summary>
        /// Paging is refused while a row is in edit mode; the message shows the 1-based page, so
        /// NewPageIndex 2 reads as page 3.
        /// </summary>
        protected void gvClaim_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            if (gvClaim.EditIndex > -1)
            {
                e.Cancel = true;
                var page = e.NewPageIndex + 1;
                MsgBox.MsgPrompt(Page, "Please update the record before moving to page " + page + ".");
                return;
            }

            gvClaim.PageIndex = e.NewPageIndex;
            BindData();
        }

        protected void gvClaim_DataBound(object sender, EventArgs e)
        {
        }

        protected void ddl_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        /// <summary>
        /// Converts the custom pager's 1-based page number to the grid's 0-based index, clamping 0
        /// or negative values to 0, so page 3 becomes index 2.
        /// </summary>
        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            gvClaim.PageSize = e.CurrentPageSize;
            gvClaim.PageIndex = e.CurrentPageNumber < 1 ? 0 : e.CurrentPageNumber - 1;
            custPager.PageSize = e.CurrentPageSize;
            BindData();
        }

        /// <summary>
        /// Shows the message only when it is not empty, but always closes the shared connection.
        /// </summary>
        public void ReleaseResources(string sPromptMsg)
        {
            if (!string.IsNullOrEmpty(sPromptMsg))
            {
                MsgBox.MsgPrompt(Page, sPromptMsg);
            }

            CloseDB();
        }

        #endregion

        #region PopupDetail

        /// <summary>
        /// Static page method called by the popup control; it cannot use the page's DbConn, so it
        /// opens its own connection from the session's DbToken and must close it on every return
        /// path.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string GetPopupDetail(string sTransNo, string sReqFormTransNo, string sClaimApproved, string sEmpNo, string sStatus)
        {
            var dbConn = new DbConnect();
            dbConn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);

            /* Only an expense claim and its request of an employee whose claims the signed-in user's list shows are shown. */
            var claimAdapter = new ClaimCardAdapter();
            DataTable dtClaim = claimAdapter.GetClaimData(ref dbConn, new ClaimCardAdapter.Parameter { Query = { TransNo = sTransNo } });
            DataTable dtRequest = claimAdapter.GetClaimData(ref dbConn, new ClaimCardAdapter.Parameter { Query = { TransNo = sReqFormTransNo, IsTravelRequest = true } });
            // Returns an empty string unless the employee is listed for the user, both lookups
            // returned tables, and every claim and request row has EMPCODE equal to sEmpNo after
            // trimming, ignoring case.
            if (!IsListedEmp(ref dbConn, sEmpNo) || dtClaim == null || dtRequest == null
                || dtClaim.AsEnumerable().Concat(dtRequest.AsEnumerable()).Any(r => !r["EMPCODE"].ToString().Trim().EqualsIgnoreCase(sEmpNo.Trim())))
            {
                dbConn.CloseConnection();
                return string.Empty;
            }

            /* Travel Request Popup. */
            var popup = new PopupManager { IsTravelRequest = true, IsTravelRequestDetail = false };
            // The first of three content blocks; the result is the request summary, then the
            // request detail, then the expense detail, joined in that order.
            var tbTravel = popup.GetPopupClaimCardDetail(ref dbConn, false, sReqFormTransNo, "true", sEmpNo, sStatus, EClaimSession.EnabledStandIn, false);

            /* Travel Request Detail. */

            var travel = new TravelExpensesProvider();
            travel.IsTravelRequest = false;
            travel.IsTravelRequestDetail = true;
            // One item object is reused for both detail calls; only the fields set again before
            // the expense call change between them.
            var popupItem = new PopupClaimCardItem();
            popupItem.IsTravelRequest = false;
            popupItem.IsTravelRequestDetail = true;
            popupItem.TravelExpCode = EClaimSession.TravelExpCode;
            popupItem.TravelExpTemplateFileName = EClaimSession.TravelExpTemplateFileName;
            popupItem.ExgRateDecimalPoint = EClaimSession.ExgRateDecimalPoint;
            popupItem.TransNo = sReqFormTransNo;
            popupItem.ReqFormTransNo = sReqFormTransNo;
            popupItem.ClaimApproved = sClaimApproved;
            popupItem.EmpNo = sEmpNo;
            popupItem.Status = sStatus;
            var tbTravelReqDetail = travel.GetPopupClaimCardDetail(ref dbConn, popupItem);

            /* Travel Expenses Popup. */
            var travelExpenses = new TravelExpensesProvider();
            // Switches the item from the request to the expense claim itself while keeping the
            // request number for reference.
            popupItem.TransNo = sTransNo;
            popupItem.ReqFormTransNo = sReqFormTransNo;
            popupItem.IsTravelRequestDetail = false;
            popupItem.IsTravelExpenses = true;
            popupItem.ClaimApproved = sClaimApproved;
            var tbTravelExp = travelExpenses.GetPopupClaimCardDetail(ref dbConn, popupItem);

            dbConn.CloseConnection();
            return tbTravel + tbTravelReqDetail + tbTravelExp;
        }

        #endregion
    }
}
