/*
 * Lists travel requests in a grid for an employee, an entry officer working for employees, or an
 * administrator (a request with access=admin), and runs add, edit, delete, draft submission and
 * rejection from that grid. On first load, Page_Load fills the filters and reads the request-form
 * template to learn which code category translates departure and destination codes. It passes
 * ViewState keys for those code tables to GetCode and then binds the grid, and
 * gvTravel_RowDataBound later reads ViewState under the same keys. Most handlers wrap their
 * database work in OpenDB and CloseDB on the shared DbConn field, and they find selected rows
 * through the cbRow checkbox and fixed cell indexes. Before RedirectPage creates a new transaction
 * number, btnAdd_Click and btnProceed_Click run the same approval-flow and email checks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim
{
    public partial class TravelRequestList : FrontEndBasePage
    {
        /// <summary>
        /// Zero-based cell indexes in gvTravel rows. WebHelper.GetSelectedValue reads selected
        /// transaction and employee numbers from these cells, and RowDataBound overwrites the
        /// departure and destination cells, so they must match the grid's column order.
        /// </summary>
        private const int EmpNoCol = 2;
        private const int TransNoCol = 4;
        private const int DepartureCol = 7;
        private const int DestinationCol = 8;

        /// <summary>
        /// ViewState keys that Page_Load passes to GetCode. gvTravel_RowDataBound casts ViewState
        /// under these same keys to DataTable to turn codes into descriptions.
        /// </summary>
        private const String VsCountryCodeFrom = "VsCodeFrom";
        private const String VsCountryCodeTo = "VsCodeTo";

        /// <summary>
        /// Static, so this one lock object is shared by every request in the application domain.
        /// btnSubmit_Click holds it so that rejection batches from concurrent users run one at a
        /// time.
        /// </summary>
        private static readonly object SequenceLockApprove = new object();

        /// <summary>
        /// Employee whose requests are listed. With entry-officer access it is the trimmed ddlEmpNo
        /// value, or an empty string when the "All" item (value "") is picked. Otherwise it is
        /// always the signed-in employee.
        /// </summary>
        private string EmpNo
        {
            get
            {
                if (IsEntryOfficerAccess())
                {
                    if (!string.IsNullOrEmpty(ddlEmpNo.SelectedValue))
                    {
                        return ddlEmpNo.SelectedValue.Trim();
                    }
                    
                    return string.Empty;
                }
                
                return LoginSession.EmpNo;
            }
        }
        
        /// <summary>
        /// True only when the access request parameter equals admin ignoring case, so ADMIN also
        /// counts. Request.Params also searches form, cookie and server variables. This value
        /// drives button visibility, the list query and the admin edit redirect.
        /// </summary>
        private bool IsAdmin
        {
            get
            {
                bool bIsAdmin = false;
                
                if ((Request.Params["access"] != null) && (Request.Params["access"].EqualsIgnoreCase("admin")))
                {
                    bIsAdmin = true;
                }
                
                return bIsAdmin;                
            }
        }

        #region events
        protected void Page_Init(object sender, EventArgs e)
        {
            // Written on every request, postbacks included, as a 14-digit yyyyMMddHHmmss string at
            // second precision, so two loads in the same second store the same value.
            Session["unikey"] = DateTime.Now.ToString("yyyyMMddHHmmss");
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            Helper.LogPageEvent("TravelRequestList Load");

            // Runs before the postback check, so button visibility, page titles and the delete
            // confirmation are applied again on every request.
            InitializeControl();
            
            if (!IsPostBack)
            {
                // DbConn stays open through all the first-load steps and is closed at the end, or
                // on the early return when the travel settings cannot be read.
                this.OpenDB();
                
                if (IsEntryOfficerAccess())
                {
                    trEntryOfficer.Visible = true;
                    
                    if (!IsPostBack)
                    {
                        // The employee list for an entry officer is loaded only on first load;
                        // later postbacks keep the dropdown items through ViewState.
                        DataTable dtEmpName = this.GetEntryOfficerList(ref this.DbConn, LoginSession.EmpNo);
                        ddlEmpNo.DataSource = dtEmpName;
                        ddlEmpNo.DataBind();
                        // The "All" item is inserted after DataBind so that it stays at index 0.
                        // Choosing it makes EmpNo an empty string.
                        ddlEmpNo.Items.Insert(0, new ListItem("All", ""));
                    }
                }

                this.FillFilterDdl(this.ddlPeriod, this.ddlStatus, this.ddlMonth);
                TemplateHelper helper = new TemplateHelper();

                // Country Exp Code
                ClmTravelRequestAdapter adapter = new ClmTravelRequestAdapter();
                String countryCodeDeptFrom = string.Empty, countryCodeDestTo = string.Empty;
                // OpenSetting fills a table named dtTravelSetting in DbConn.dbDataSet. On failure
                // the error goes to ScriptMgrMsgPrompt with the current URL, the connection is
                // closed, and the grid is not bound.
                if (!adapter.OpenSetting(ref DbConn, "dtTravelSetting"))
                {
                    this.ScriptMgrMsgPrompt(DbConn.ErrMsg, false, Request.RawUrl);
                    this.CloseDB();
                    return;
                }
                // When the settings table is missing or empty, both categories stay empty strings
                // and are passed to GetCode as they are.
                DataTable dt = DbConn.dbDataSet.Tables["dtTravelSetting"];
                if (dt != null && dt.Rows.Count > 0)
                {
                    DataView dv = new DataView(dt);
                    // Only the first row flagged as the request form picks the template. With no
                    // such row both categories again stay empty.
                    dv.RowFilter = "IS_REQUEST_FORM = 1"; // Request  From
                    
                    if (dv.Count>0)
                    {
                        // The template name is TEMPLATE_FILE, trimmed, plus .xml; for example a
                        // value TRF gives TRF.xml.
                        String travelReqFormTemplateFileName = dv[0]["TEMPLATE_FILE"].ToString().Trim() + ".xml";
                        DataTable result = helper.GetTemplateXml(travelReqFormTemplateFileName).ToTable();
                        
                        // CTY: Located in TemplateFieldTrans Table
                        // EXV: For Individual Country Table
                        countryCodeDeptFrom =
                            result.Rows.Cast<DataRow>().Where(dr => (string)dr["UseField"] == "DEPARTURE_FROM").Select(
                                dr => (string)dr["SelectCat"]).FirstOrDefault();
                        // The first template row whose UseField is DEPARTURE_FROM supplies the
                        // category. When no row matches, or its SelectCat is empty, CTY is used
                        // instead.
                        countryCodeDeptFrom = !string.IsNullOrEmpty(countryCodeDeptFrom) ? countryCodeDeptFrom : "CTY";

                        countryCodeDestTo =
                            result.Rows.Cast<DataRow>().Where(dr => (string)dr["UseField"] == "DESTINATION").Select(
                                dr => (string)dr["SelectCat"]).FirstOrDefault();
                        // Same rule for the DESTINATION row, falling back to CTY independently of
                        // the departure result.
                        countryCodeDestTo = !string.IsNullOrEmpty(countryCodeDestTo) ? countryCodeDestTo : "CTY";
                    }
                }

                // The third argument is always empty here. These calls come before BindData
                // because row binding reads ViewState under these keys.
                this.GetCode(VsCountryCodeFrom, countryCodeDeptFrom, string.Empty);
                this.GetCode(VsCountryCodeTo, countryCodeDestTo, string.Empty);

                // BindData uses DbConn without opening it, so it must run while the connection
                // opened above is still open.
                this.BindData(); 
                this.CloseDB();
            }
            
            // Runs on every request, postbacks included, so the row status is applied even when
            // the grid is restored rather than rebound.
            this.ChangeRowStatus(this.gvTravel);
            Helper.LogPageEvent("TravelRequestList Load Done");
        }

        protected void InitializeControl()
        {


            // When confirm returns false the postback is cancelled, so btnDelete_Click runs only
            // after the user accepts.
            btnDelete.OnClientClick = "return confirm('Are you sure you want to delete?');";

            SetPageName();

            // The popup control calls the static GetPopupClaimCardDetail page method at the end of
            // this class through ASP.NET PageMethods.
            pPopup.PopupMethod = "PageMethods.GetPopupClaimCardDetail";

            // Admins lose add, delete and draft submit. Edit shows for non-admins, and for admins
            // only when the session allows editing and deleting claims. Reject shows only for
            // admins when rejecting approved claims is enabled.
            btnAdd.Visible = !IsAdmin;
            btnEdit.Visible = !IsAdmin || EClaimSession.EnabledEditDeleteClaim;
            btnDelete.Visible = !IsAdmin;
            btnSubmitDraft.Visible = !IsAdmin;
            btnReject.Visible = (IsAdmin && EClaimSession.RejectApprovedClaim);
        }

        private void SetPageName()
        {
            // Both the module and the page title switch on entry-officer access.
            ucPageNavigation1.ModuleName = this.IsEntryOfficerAccess() ? "Entry Officer" : "Employee";
            ucPageNavigation1.PageName = this.IsEntryOfficerAccess() ? "View Travel Request" : "Travel Request List";   
        }

        /// <summary>
        /// Builds the list query from the filters and the caller's role, then binds the custom
        /// pager and gvTravel. DbConn must already be open. If loading fails, this method prompts
        /// and closes the connection itself before returning.
        /// </summary>
        protected void BindData()
        {
            DataTable dt;
            ClmTravelRequestAdapter adapter = new ClmTravelRequestAdapter();
            ClmTravelRequestAdapter.Parameter objParam = new ClmTravelRequestAdapter.Parameter();
            
            // The period dropdown filters either by start year or by application year, depending
            // on the session setting, and never by both.
            if (EClaimSession.FilterByStartYear)
            {
                objParam.Query.StartYear = this.ddlPeriod.SelectedValue.ToInt();
            }
            else
            {
                objParam.Query.ApplyYear = this.ddlPeriod.SelectedValue.ToInt();
            }
            objParam.Query.EmpNo = this.EmpNo;
            objParam.Query.IsAdmin = IsAdmin;
            objParam.Query.EnteredBy = LoginSession.EmpNo;
            objParam.Query.Status = ddlStatus.SelectedValue.Trim();
            // Entry-officer query mode comes only from role=EntryOfficer in the request,
            // separately from the IsEntryOfficerAccess call used by EmpNo.
            objParam.Query.IsEntryOfficer = (this.Request.Params["role"] != null && this.Request.Params["role"].EqualsIgnoreCase("EntryOfficer"));
            // LoginDate is January 1 of the selected period year; a period value Y gives year Y,
            // month 1, day 1.
            objParam.Query.LoginDate = new DateTime(this.ddlPeriod.SelectedValue.ToInt32(), 1, 1);

            if (!adapter.Open(ref DbConn, "dtTravel", objParam))
            {
                MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                this.CloseDB();
                return;
            }
            dt = DbConn.dbDataSet.Tables["dtTravel"];
            // The pager gets the table before the grid binds, so the page size and index set in
            // custPager_PageChanged take effect on this bind.
            custPager.SetPager(dt, null, gvTravel);
            gvTravel.DataSource = dt;
            gvTravel.DataBind();

            // Sortable headers and row status are applied only when at least one row was bound; an
            // empty list skips both.
            if (gvTravel.Rows.Count > 0)
            {
                WebHelper.SetSortableHeader("GV", gvTravel);
                ChangeRowStatus(gvTravel);
            }

        }

        /// <summary>
        /// Rebinds the grid with the current dropdown selections, opening and closing the
        /// connection around BindData.
        /// </summary>
        protected void ddl_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.OpenDB();
            
            this.BindData();
            
            this.CloseDB();
        }

        /// <summary>
        /// Replaces the stored codes in the departure and destination cells with descriptions from
        /// the ViewState code tables. An empty code leaves the cell text as bound.
        /// </summary>
        protected void gvTravel_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView drv = e.Row.DataItem as DataRowView;

                if (!string.IsNullOrEmpty(drv["DEPARTURE_FROM"].ToString()))
                {
                    e.Row.Cells[DepartureCol].Text = Helper.GetCodeDesc((DataTable)ViewState[VsCountryCodeFrom], drv["DEPARTURE_FROM"].ToString().Trim());
                }

                if (!string.IsNullOrEmpty(drv["DESTINATION"].ToString()))
                {
                    string destination = drv["DESTINATION"].ToString().Trim();
                    if (!string.IsNullOrEmpty(destination))
                    {
                        // MULTIPLE, in any case, is written as the literal MULTIPLE. The return
                        // skips nothing, because destination is the last cell handled here.
                        if (destination.EqualsIgnoreCase("MULTIPLE"))
                        {
                            // To Hide the Description ; for Multiple Destination Case
                            e.Row.Cells[DestinationCol].Text = "MULTIPLE";
                            return;
                        }
                        
                        e.Row.Cells[DestinationCol].Text = Helper.GetCodeDesc((DataTable)ViewState[VsCountryCodeTo], destination);
                    }
                }
            }
        }
        
        /// <summary>
        /// Deletes the selected requests one by one. The first failure prompts with the processor's
        /// error and stops, so requests deleted before it stay deleted and the grid is not rebound.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            Helper.LogPageEvent("TravelRequestList - Delete");
            ClaimProvider adapter = new ClaimProvider { IsTravelRequest = true };
            // Transaction numbers come from cell TransNoCol of the rows whose cbRow checkbox is
            // checked.
            List<string> selectedTranNo = WebHelper.GetSelectedValue(this.gvTravel, "cbRow", TransNoCol);
            if (selectedTranNo.Count < 1)
            {
                MsgBox.MsgPrompt(this.Page, "Please select record(s) to delete.");
                return;
            }

            this.OpenDB();
            foreach (string trans_no in selectedTranNo)
            {
                if (!adapter.RemoveClaim(ref this.DbConn, trans_no))
                {
                    MsgBox.MsgPrompt(this.Page, adapter.ClmCardProcessor.ErrorMessage);
                    this.CloseDB();
                    return;
                }
            }
            // The rebind runs before the success prompt, so the grid reloads from the database
            // after the deletions.
            this.BindData();
            this.CloseDB();
            MsgBox.MsgPrompt(this.Page, "Claim Deleted Successfully.");
            Helper.LogPageEvent("TravelRequestList - Delete Done");
        }

        protected void btnAdd_Click(object sender, EventArgs e)
        {
            // to clear travel session
            WebHelper.ClearSession("SessionToAdd");

            // if entry officer, trigger employee fancy box popup
            if (this.Request.Params["role"] != null && this.Request.Params["role"].EqualsIgnoreCase("EntryOfficer"))
            {
                // For entry officers no checks run here; only the ShowFancyBox client script is
                // registered. btnProceed_Click runs the same checks for the employee number held
                // in hidValue.
                ScriptManager.RegisterStartupScript(this.Page, typeof(Page), "EntryOfficerScript", "ShowFancyBox();", true);
                return;
            }

            // Checks run for the signed-in employee. Any missing configuration stops with a prompt
            // before a transaction number is created.
            string empNo = LoginSession.EmpNo;
            string claimCode = this.GetTravelCode();

            // Check User Role
            DefaultFlowAdapter dfAdapter = new DefaultFlowAdapter();
            DefaultFlowAdapter.Parameter objParam = new DefaultFlowAdapter.Parameter();
            objParam.Query.EmpNo = empNo;
            objParam.Query.IsLimitApprovalFlowApproach = EClaimSession.IsLimitApprovalFlowApproach;

            this.OpenDB();
            // Approval-flow existence is checked in every mode. The flow-group and email checks
            // below run only when the limit-approval-flow approach is off.
            if (!dfAdapter.IsApprovalFlowExist(ref this.DbConn, objParam))
            {
                MsgBox.MsgPrompt(this.Page, "Your approval flow is not found. Please contact Administrator for further assistance.");
                this.CloseDB();
                return;
            }

            this.CloseDB();

            // Check Claim Flow
            if (!EClaimSession.IsLimitApprovalFlowApproach)
            {
                this.OpenDB();
                ClaimFlowAdapter clmFlowAdapter = new ClaimFlowAdapter();
                // The flow group is looked up by the travel claim code. An empty or null result
                // means no flow group.
                string flowgroup = clmFlowAdapter.GetClaimFlowGroup(ref this.DbConn, claimCode);

                if (string.IsNullOrEmpty(flowgroup))
                {
                    MsgBox.MsgPrompt(this.Page, "Your flow group is not found. Please contact Administrator for further assistance.");
                    this.CloseDB();
                    return;
                }

                EmailCommonAdapter commonAdapter = new EmailCommonAdapter();
                EmailRouteAdapter adapter = new EmailRouteAdapter();

                // Only the first row's QUERY is used. It goes to the email-route lookup with
                // approver level "1".
                DataTable dtEmployee = commonAdapter.GetEmpApprovalInfo(ref this.DbConn, empNo, flowgroup);
                if (dtEmployee != null && dtEmployee.Rows.Count > 0)
                {
                    string strQuery = dtEmployee.Rows[0]["QUERY"].ToString().Trim();
                    if (string.IsNullOrEmpty(strQuery))
                    {
                        MsgBox.MsgPrompt(this.Page, "Your query is not found. Please contact Administrator for further assistance.");
                        this.CloseDB();
                        return;
                    }

                    IEnumerable<EmailRouteItem> list = null;
                    
                    // To validate If Email Config is Existed
                    if (dtEmployee.Rows.Count > 0)
                    {
                        // Deal with First Approver Only
                        list = adapter.GetEmailRouteItem(ref this.DbConn, flowgroup, strQuery, "1");
                    }
                    // A null or empty route list stops the add even when email alerts would be
                    // off.
                    if (list == null || !list.Any())
                    {
                        MsgBox.MsgPrompt(Page, "Email Route Not Found! Please contact Administrator for further assistance.");
                        this.CloseDB();
                        return;
                    }
                    
                    // The email template and mapping are required only when the first route item
                    // has email alerts turned on.
                    if (list.First().bEmailAlert)
                    {
                        EmailTemplateAdapter tempAdapter = new EmailTemplateAdapter();
                        if (!tempAdapter.IsEmailTemplateExists(ref this.DbConn, claimCode))
                        {
                            MsgBox.MsgPrompt(this.Page, "Email Template for this claim type is not found. Please contact Administrator for further assistance.");
                            this.CloseDB();
                            return;
                        }

                        EmailMappingAdapter mappingAdapter = new EmailMappingAdapter();
                        if (!mappingAdapter.IsEmailMappingFound(ref this.DbConn, claimCode))
                        {
                            MsgBox.MsgPrompt(this.Page, "Email Mapping for this claim type is not found. Please contact Administrator for further assistance.");
                            this.CloseDB();
                            return;
                        }
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this.Page, "Your Approval flow is not found. Please contact Administrator for further assistance.");
                    this.CloseDB();
                    return;
                }
                this.CloseDB();
            }

            // Reached only when every check passed. The empty argument means RedirectPage adds no
            // EO parameter.
            this.RedirectPage(string.Empty);
        }
        
        protected void btnEdit_Click(object sender, EventArgs e)
        {
            Helper.LogPageEvent("TravelRequestList - Edit");
            // to clear travel session
            WebHelper.ClearSession("SessionToAdd");

            // Exactly one checked row is required. Zero or several checked rows prompt and return
            // before any key is read.
            List<string> selectedTranNo = WebHelper.GetSelectedValue(gvTravel, "cbRow", TransNoCol);
            if (selectedTranNo.Count < 1)
            {
                MsgBox.MsgPrompt(this.Page, "Please select claim to edit.");
                return;
            }
            if (selectedTranNo.Count > 1)
            {
                MsgBox.MsgPrompt(this.Page, "Only one record can be selected to edit.");
                return;
            }

            ClmMiscHelperAdapter helperAdapter = new ClmMiscHelperAdapter();
            // Key values at the selected row index are used by position: 0 is the claim-approved
            // flag, 1 is the status and 2 is the employee number.
            int rowIndex = WebHelper.GetSelectedRow(gvTravel);
            DataKey key = gvTravel.DataKeys[rowIndex];

            if (key != null)
            {
                // if Claim Approved in Status as NO, %%, Display Normal Entry Format [Rejected]
                // if Claim Approved in Status as YES, Display Read Only Format [Approved]
                string claimApprove = key.Values[0].ToString().Trim().ToUpper();
                // A non-empty approved value goes through Convert.ToInt32, so a stored 1 becomes
                // "1". An empty value stays empty and routing then depends on status.
                if (!string.IsNullOrEmpty(claimApprove))
                {
                    claimApprove = (Convert.ToInt32(key.Values[0])).ToString();
                }
                string empNo = key.Values[2].ToString().Trim().ToUpper();
                string loginENO = LoginSession.EmpNo;
                string status = key.Values[1].ToString().Trim().ToUpper();

                // admin access
                if (this.IsAdmin && EClaimSession.EnabledEditDeleteClaim)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("../../Employee/Travel/TravelRequestInput.aspx?trans_no=" + selectedTranNo[0].Trim());
                    sb.Append("&claim=" + this.GetTravelCode());
                    sb.Append("&edit=" + loginENO);
                    sb.Append("&role=admin&empno=" + empNo);
                    Response.Redirect(sb.ToString());
                }
                // The non-admin URL is relative to this page, while the admin URL climbs two
                // folders into Employee/Travel.
                StringBuilder redirectUrl = new StringBuilder();
                redirectUrl.Append("TravelRequestInput.aspx?trans_no=" + selectedTranNo[0].Trim());
                redirectUrl.Append("&claim=" + this.GetTravelCode());
                redirectUrl.Append("&edit=" + loginENO.Trim());
                redirectUrl.Append("&claimapprove=" + claimApprove);                

                if (this.Request.Params["role"] != null && this.Request.Params["role"].EqualsIgnoreCase("entryofficer"))
                {
                    redirectUrl.Append("&role=" + this.Request.Params["role"]);
                }

                // Profile administrators are treated like a draft edit, with status "0" and an
                // empty approved value, so they take the status branch below.
                if (new SecurityRole().IsAdministrator(TokenLogin.IsProfileAdminOfeClaim))
                {
                    status = "0";
                    claimApprove = "";
                }

                Helper.LogPageEvent("TravelRequestList - Edit Done");
                // An approved value that converts to false adds resubmit=true, and one that
                // converts to true falls through to the prompt. With no approved value, status 0
                // redirects directly, and any other status redirects only if GetClaimEditStatus
                // returns true.
                if (!string.IsNullOrEmpty(claimApprove))
                {
                    if (!ConvertUtil.ConvertObjToBool(claimApprove))
                    {                        
                        redirectUrl.Append("&resubmit=true&empno=" + empNo);
                        this.CloseDB();
                        Response.Redirect(redirectUrl.ToString());                        
                    }
                }
                else if (status.Trim().Equals("0"))
                {
                    redirectUrl.Append("&empno=" + empNo + "&status=" + status);
                    this.CloseDB();
                    Response.Redirect(redirectUrl.ToString());
                }
                else
                {
                    this.OpenDB();
                    if (helperAdapter.GetClaimEditStatus(ref this.DbConn, selectedTranNo[0].Trim(), true))
                    {
                        redirectUrl.Append("&empno=" + empNo);
                        this.CloseDB();
                        Response.Redirect(redirectUrl.ToString());
                    }
                    this.CloseDB();
                }
            }
            // Shown only when no redirect happened: a null key, a true approved value, or an edit
            // status check that returned false.
            MsgBox.MsgPrompt(this.Page, "This record has been processed and not allowed to edit.");
        }
        
        protected void btnSubmitDraft_Click(object sender, EventArgs e)
        {
            Helper.LogPageEvent("TravelRequestList - Submit Draft");
            // to clear travel session
            WebHelper.ClearSession("SessionToAdd");

            // Transaction numbers and row indexes are both read from the checked cbRow boxes, and
            // the check loop pairs them by position through i.
            List<string> selectedTranNo = WebHelper.GetSelectedValue(this.gvTravel, "cbRow", TransNoCol);
            List<int> selectedRowIndex = WebHelper.GetSelectedIndex(this.gvTravel, "cbRow");
            if (selectedTranNo.Count < 1)
            {
                MsgBox.MsgPrompt(this.Page, "Please select record to Submit.");
                return;
            }
            // Checking to ensure all record selected is in 'Draft' status
            int i = 0;
            foreach (int idx in selectedRowIndex)
            {
                // Status key values above 0 mark a request as not a draft. One such row stops the
                // whole batch before anything is submitted.
                if (gvTravel.DataKeys[idx].Values[1].ToInt() > 0)
                {
                    MsgBox.MsgPrompt(this.Page, selectedTranNo[i].Trim() + " is not draft claim.");
                    return;
                }
                i++;
            }
            ClaimProvider adapter = new ClaimProvider();
            adapter.IsTravelRequest = true;
            // Uses the claimApprove request parameter, or an empty string when the parameter is
            // absent.
            adapter.ClaimApproved = Request.Params["claimApprove"] ?? "";
            adapter.IsSubmitDraftClaim = true;

            this.OpenDB();
            foreach (string trans_no in selectedTranNo)
            {
                // Each request is submitted and then its detail is updated. A failure stops the
                // loop, so requests submitted before it stay submitted.
                if (!adapter.SubmitClaim(ref this.DbConn, trans_no))
                {
                    MsgBox.ErrPrompt(this.Page, "Error Caught : Submit Claim. " + DbConn.ErrMsg);
                    this.CloseDB();
                    return;
                }
                new ClmMiscHelperAdapter().UpdateTravalRequestDetail(ref this.DbConn, trans_no);
            }

            // The alert and reload run on the client, so the list refreshes by reloading the
            // current URL instead of rebinding here.
            string refreshPage = Request.RawUrl;
            string script = "window.alert('Record(s) has been submitted.');" +
                                "window.location.href = '" + refreshPage + "';";
            Helper.LogPageEvent("TravelRequestList - Submit Draft Done");
            ScriptManager.RegisterStartupScript(this.Page, typeof(Page), "SubmitPageScript", script, true);
            WebHelper.ClearSession("SessionToAdd");
            this.CloseDB();
        }
        
        // Claim Flow Process
        protected void btnProceed_Click(object sender, EventArgs e)
        {
            // Runs the same checks as btnAdd_Click, but for the employee number in hidValue
            // instead of the signed-in employee. That number then goes to RedirectPage as the EO
            // parameter.
            Helper.LogPageEvent("TravelRequestList - Proceed Submit");
            string empNo = hidValue.Value;
            string claimCode = this.GetTravelCode();
            
            // Check User Role
            DefaultFlowAdapter dfAdapter = new DefaultFlowAdapter();
            DefaultFlowAdapter.Parameter objParam = new DefaultFlowAdapter.Parameter();
            objParam.Query.EmpNo = empNo;
            objParam.Query.IsLimitApprovalFlowApproach = EClaimSession.IsLimitApprovalFlowApproach;

            this.OpenDB();
            if (!dfAdapter.IsApprovalFlowExist(ref this.DbConn, objParam))
            {
                MsgBox.MsgPrompt(this.Page, "Your approval flow is not found. Please contact Administrator for further assistance.");
                this.CloseDB();
                return;
            }

            this.CloseDB();

            // Check Claim Flow
            if (!EClaimSession.IsLimitApprovalFlowApproach)
            {
                this.OpenDB();
                ClaimFlowAdapter clmFlowAdapter = new ClaimFlowAdapter();
                string flowgroup = clmFlowAdapter.GetClaimFlowGroup(ref this.DbConn, claimCode);

                if (string.IsNullOrEmpty(flowgroup))
                {
                    MsgBox.MsgPrompt(this.Page, "Your flow group is not found. Please contact Administrator for further assistance.");
                    this.CloseDB();
                    return;
                }

                EmailCommonAdapter commonAdapter = new EmailCommonAdapter();
                EmailRouteAdapter adapter = new EmailRouteAdapter();

                DataTable dtEmployee = commonAdapter.GetEmpApprovalInfo(ref this.DbConn, empNo, flowgroup);
                if (dtEmployee != null && dtEmployee.Rows.Count > 0)
                {
                    string strQuery = dtEmployee.Rows[0]["QUERY"].ToString().Trim();
                    if (string.IsNullOrEmpty(strQuery))
                    {
                        MsgBox.MsgPrompt(this.Page, "Your query is not found. Please contact Administrator for further assistance.");
                        this.CloseDB();
                        return;
                    }

                    IEnumerable<EmailRouteItem> list = null;
                    
                    // To validate If Email Config is Existed
                    if (dtEmployee.Rows.Count > 0)
                    {
                        // Deal with First Approver Only
                        list = adapter.GetEmailRouteItem(ref this.DbConn, flowgroup, strQuery, "1");
                    }
                    if (list == null || !list.Any())
                    {
                        MsgBox.MsgPrompt(Page, "Email Route Not Found! Please contact Administrator for further assistance.");
                        this.CloseDB();
                        return;
                    }
                    
                    if (list.First().bEmailAlert)
                    {
                        EmailTemplateAdapter tempAdapter = new EmailTemplateAdapter();
                        if (!tempAdapter.IsEmailTemplateExists(ref this.DbConn, claimCode))
                        {
                            MsgBox.MsgPrompt(this.Page, "Email Template for this claim type is not found. Please contact Administrator for further assistance.");
                            this.CloseDB();
                            return;
                        }

                        EmailMappingAdapter mappingAdapter = new EmailMappingAdapter();
                        if (!mappingAdapter.IsEmailMappingFound(ref this.DbConn, claimCode))
                        {
                            MsgBox.MsgPrompt(this.Page, "Email Mapping for this claim type is not found. Please contact Administrator for further assistance.");
                            this.CloseDB();
                            return;
                        }
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this.Page, "Your Approval flow is not found. Please contact Administrator for further assistance.");
                    this.CloseDB();
                    return;
                }
                this.CloseDB();
            }
            Helper.LogPageEvent("TravelRequestList - Proceed Submit Done");
            this.RedirectPage(hidValue.Value);
        }

        protected void btnReject_Click(object sender, EventArgs e)
        {
            Helper.LogPageEvent("TravelRequestList - Reject");
            // An EditIndex above -1 means a grid row is in edit mode, and rejection is refused
            // until that row is saved.
            if (gvTravel.EditIndex > -1)
            {
                MsgBox.MsgPrompt(this.Page, "Please save the record before proceed to reject.");
                return;
            }
            List<string> selectedTranNo = WebHelper.GetSelectedValue(gvTravel, "cbRow", TransNoCol);
            if (selectedTranNo.Count < 1)
            {
                MsgBox.MsgPrompt(this.Page, "Please select a record to reject.");
                return;
            }

            Helper.LogPageEvent("TravelRequestList - Reject Done");
            // Nothing is rejected here; only the PromptReasonForAmendment client script is
            // registered. The rejection itself happens in btnSubmit_Click using txtReason.
            ScriptManager.RegisterClientScriptBlock(btnReject, GetType(), "On_Load", "PromptReasonForAmendment();", true);

        }
        
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            Helper.LogPageEvent("TravelRequestList - Submit");
            if (!string.IsNullOrEmpty(txtReason.Text))
            {
                lock (SequenceLockApprove) // To Ensure Process is Run Sequentially.
                {
                    // IsApproveByAdmin takes the IsAdmin value and applies to every rejection in
                    // the batch.
                    ClaimProvider adapter = new ClaimProvider { IsTravelRequest = true, IsApproveByAdmin = IsAdmin };
                    ClaimCardAdapter clmCardAdapter = new ClaimCardAdapter();

                    List<string> selectedTranNo = WebHelper.GetSelectedValue(gvTravel, "cbRow", TransNoCol);
                    // Employee numbers from cell EmpNoCol are paired with transaction numbers by
                    // list position.
                    List<string> selectedEmpNo = WebHelper.GetSelectedValue(gvTravel, "cbRow", EmpNoCol);

                    this.OpenDB();
                    for (int i = 0; i < selectedTranNo.Count; i++)
                    {
                        ClaimCardAdapter.Parameter objParam = new ClaimCardAdapter.Parameter();
                        objParam.Query.IsTravelRequest = true;
                        objParam.Query.IsEnableStandIn = EClaimSession.EnabledStandIn;
                        objParam.Query.TransNo = selectedTranNo[i].Trim();
                        objParam.Query.EmpNo = selectedEmpNo[i];
                        objParam.Query.SupervisorCode = LoginSession.EmpNo;

                        List<string> recIdList = clmCardAdapter.GetClaimRecId(ref this.DbConn, objParam);

                        if (!adapter.RejectClaim(ref this.DbConn, selectedTranNo[i].Trim(), recIdList.ToArray(),
                            LoginSession.EmpNo, txtReason.Text))
                        {
                            // ReleaseResources prompts with the processor error and closes the
                            // connection. Requests rejected before the failure stay rejected.
                            this.ReleaseResources(adapter.ClmCardProcessor.ErrorMessage);
                            return;
                        }
                    }

                    this.txtReason.Text = string.Empty;
                    // The grid is rebound before PromptAndRedirect, which gets the current URL.
                    this.BindData();

                    MsgBox.PromptAndRedirect(this.Page, "Travel Request(s) has been rejected.", Request.RawUrl);
                }
            }
            else
            {
                // An empty reason shows a prompt and registers the reason script again.
                MsgBox.MsgPrompt(this.Page, "Please input Reason for reject claim.");
                ScriptManager.RegisterClientScriptBlock(btnReject, GetType(), "On_Load", "PromptReasonForAmendment();", true);
            }
            Helper.LogPageEvent("TravelRequestList - Submit Done");
        }
        
        /// <summary>
        /// Opens its own connection, reads the first travel setting row's CODE, creates a new
        /// transaction number and redirects to TravelRequestInput. For example, CODE TR and entry
        /// employee E001 give trans_no=&lt;new number&gt;&amp;claim=TR&amp;EO=E001.
        /// </summary>
        public void RedirectPage(String sEntryEmpNo)
        {
            this.OpenDB();
            ClmTravelRequestAdapter adapter = new ClmTravelRequestAdapter();
            ClaimCardDataManager dataMgr = new ClaimCardDataManager();

            if (!adapter.OpenSetting(ref this.DbConn, "dtSetting"))
            {
                MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                this.CloseDB();
                return;
            }
            DataTable dt = DbConn.dbDataSet.Tables["dtSetting"];
            if (dt != null && dt.Rows.Count > 0)
            {
                String sCode = dt.Rows[0]["CODE"].ToString().Trim();

                string redirectURL = "TravelRequestInput.aspx?trans_no=" +
                                     dataMgr.CreateNewTransNo(EClaimSession.PostGenerateTransNo);

                redirectURL += "&claim=" + sCode;
                
                if (!string.IsNullOrEmpty(sEntryEmpNo))
                {
                    // EO is added only for a non-empty entry employee number, as passed by
                    // btnProceed_Click.
                    redirectURL += "&EO=" + sEntryEmpNo;
                }

                // The connection is closed before Response.Redirect, because Redirect ends the
                // request and no code after it runs.
                this.CloseDB();
                Response.Redirect(redirectURL);
            }
            else
                MsgBox.MsgPrompt(this.Page, "Travel Request setting is not found. Please approach administrator for further assistance.");
            // Reached after the empty-settings prompt.
            this.CloseDB();
        }
        
        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            gvTravel.PageSize = e.CurrentPageSize;
            // The pager's page number is one-based. Page 3 gives PageIndex 2, and any number below
            // 1 gives index 0.
            gvTravel.PageIndex = (e.CurrentPageNumber < 1) ? 0 : e.CurrentPageNumber - 1;
            custPager.PageSize = e.CurrentPageSize;

            this.OpenDB();
            this.BindData();
            this.CloseDB();
        }
        
        /// <summary>
        /// Prompts only for a non-empty message, then always closes the connection.
        /// </summary>
        public void ReleaseResources(String sPromptMsg)
        {
            if (!string.IsNullOrEmpty(sPromptMsg))
            {
                MsgBox.MsgPrompt(this.Page, sPromptMsg);
            }
            CloseDB();
        }
        #endregion

        #region webmethod

        /// <summary>
        /// A static page method called from the client with session enabled. It cannot use the
        /// page's DbConn, so it opens its own connection from the DbToken stored in session.
        /// </summary>
        [System.Web.Services.WebMethod(EnableSession = true)]
        public static String GetPopupClaimCardDetail(String sTransNo, String sClaimCode, String sClaimApproved, 
            String sEmpNo, String sStatus)
        {
            DbConnect objConn = new DbConnect();
            objConn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);

            // Only a request of an employee whose requests the signed-in user's list shows is shown.
            DataTable dtRequest = new ClaimCardAdapter().GetClaimData(ref objConn, new ClaimCardAdapter.Parameter { Query = { TransNo = sTransNo, IsTravelRequest = true } });
            // Returns an empty string if the employee check fails, the request data is null, or
            // any row's EMPCODE differs from sEmpNo after trimming and a case-insensitive compare.
            // A result table with no rows passes the row check.
            if (!IsListedEmp(ref objConn, sEmpNo) || dtRequest == null || dtRequest.AsEnumerable().Any(r => !r["EMPCODE"].ToString().Trim().EqualsIgnoreCase(sEmpNo.Trim())))
            {
                objConn.CloseConnection();
                return string.Empty;
            }
            
            // Obtain Travel Request Header Information
            PopupManager popupManger = new PopupManager { IsTravelRequest = true, IsTravelRequestDetail = false };
            
            // The header HTML comes from the popup manager in travel-request mode, and the detail
            // HTML comes from the travel expense provider in detail mode.
            String sTravelRequetHeader = popupManger.GetPopupClaimCardDetail1(ref objConn, false, sTransNo, 
                                                                              sClaimCode, sClaimApproved, sEmpNo, sStatus,
                                                                              EClaimSession.EnabledStandIn, false);
            
            TravelExpensesProvider travelReqExpManager = new TravelExpensesProvider();
            travelReqExpManager.IsTravelRequest = false;
            travelReqExpManager.IsTravelRequestDetail = true;

            // The same transaction number is used as both TransNo and ReqFormTransNo.
            PopupClaimCardItem pItem = new PopupClaimCardItem
                                           {
                                               IsTravelRequest = false, 
                                               IsTravelRequestDetail = true,
                                               TravelExpCode = EClaimSession.TravelExpCode,
                                               TravelExpTemplateFileName = EClaimSession.TravelExpTemplateFileName,
                                               ExgRateDecimalPoint = EClaimSession.ExgRateDecimalPoint,
                                               TransNo = sTransNo,
                                               ReqFormTransNo = sTransNo,
                                               ClaimApproved = sClaimApproved,
                                               EmpNo = sEmpNo,
                                               Status = sStatus
                                           };

            // Obtain Travle Request Details
            String sTravelRequestDet = travelReqExpManager.GetPopupClaimCardDetail(ref objConn, pItem);
            objConn.CloseConnection();

            // The result is the header HTML followed directly by the detail HTML, with nothing
            // between them.
            return sTravelRequetHeader + sTravelRequestDet;
        }
        #endregion
    }
}
