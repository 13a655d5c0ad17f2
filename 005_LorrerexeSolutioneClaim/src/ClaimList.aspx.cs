/*
 * Lists claim cards in a paged, filterable grid and runs draft submission, deletion, edit
 * redirection and admin rejection on the rows ticked in it. Every request resets a session key and
 * sets up the controls. On first load it also fills the filters and binds the grid through
 * BindData, which each action calls again after changing data. Actions read ticked rows by column
 * index and by the grid's data keys, open the shared page connection, call the claim provider per
 * transaction and close the connection before prompting. Rejection takes two postbacks: Reject
 * asks for a reason in the browser, then Submit rejects the claims under a static lock. A static
 * page method serves the detail popup with its own connection.
 */
#region NameSpaces

using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;

#endregion

namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    public partial class ClaimList : FrontEndBasePage
    {
        /// <summary>
        /// Static, so one lock object is shared by every instance of this page in the application;
        /// it makes reject submissions run one at a time.
        /// </summary>
        private static readonly object SequenceLockApprove = new object();
        /// <summary>
        /// Zero-based grid cell indexes that WebHelper and RowDataBound use to read or overwrite
        /// values; they must match the column order in the grid markup.
        /// </summary>
        private const int EmpNoCol = 3;
        private const int TransNoCol = 4;
        private const int TotalCol = 6;
        private const int EmployerAmountCol = 7;

        #region Properties
        /// <summary>
        /// The employee filter for BindData. An entry officer's value comes from the drop-down,
        /// where the inserted "All" item yields an empty string; everyone else is limited to their
        /// own login number.
        /// </summary>
        private string EmpNo
        {
            get 
            {
                if (IsEntryOfficerAccess()) 
                {
                    return ddlEmpNo.SelectedValue != null ? ddlEmpNo.SelectedValue.Trim() : string.Empty;
                }
                else
                {
                    return LoginSession.EmpNo;
                }
            }
        }

        /// <summary>
        /// Check wheather it is access by admin
        /// </summary>
        private bool IsAdmin
        {
            get
            {
                // Request.Params also covers form fields, cookies and server variables, so
                // "access=admin" need not come from the query string; the comparison ignores case.
                return (Request.Params["access"] != null && Request.Params["access"].EqualsIgnoreCase("admin"));
            }
        }
        #endregion

        #region Page Events
        /// <summary>
        /// Prepare Request Ajax Action
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Init(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, so the stored value is overwritten with
            // the current time to the second each time.
            HttpContext.Current.Session["unikey"] = DateTime.Now.ToString("yyyyMMddHHmmss"); // Used to get same session when postback
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            Helper.LogPageEvent("ClaimList Load");
            // Controls are set up on every request, but the entry officer list is filled only on
            // first load and relies on view state after that.
            InitializeControl();
            pPopup.PopupMethod = "PageMethods.GetPopupClaimCardDetail";
            if (!IsPostBack) 
            {
                // Filters are filled before BindData because BindData reads the period, status and
                // month selections.
                FillFilterDdl(ddlPeriod, ddlStatus, ddlMonth);
                BindData();
                // The default search column is chosen after the first bind; the search box is
                // empty at that point, so the text filter had no effect on that bind anyway.
                if(!string.IsNullOrEmpty(EClaimSession.SearchDefault) && ddlSearch.Items.FindByText(EClaimSession.SearchDefault) != null)
                {
                    ddlSearch.ClearSelection();
                    ddlSearch.Items.FindByText(EClaimSession.SearchDefault).Selected = true;
                }
            }
            // Runs on every request, not only after a rebind, so row state is reapplied when the
            // grid is restored from view state.
            ChangeRowStatus(gvClaim);
            Helper.LogPageEvent("ClaimList Load Done");
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
            
        }
        #endregion

        #region Initialize Controls
        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);
            SetPageName();
            // Asks the browser to confirm; returning false from the dialog stops the postback, so
            // btnDelete_Click is never reached.
            btnDelete.OnClientClick = "return confirm('Are you sure you want to delete?');";
            
            #region Entry Officer
            if (IsEntryOfficerAccess())
            {
                tdEntryOfficer.Visible = true;
                if(!IsPostBack)
                {
                    OpenDB();
                    DataTable dtEntryOfficer = GetEntryOfficerList(ref DbConn, LoginSession.EmpNo);
                    ddlEmpNo.DataSource = dtEntryOfficer;
                    ddlEmpNo.DataBind();
                    // Added after DataBind so the bound rows do not replace it; its empty value
                    // makes EmpNo return an empty string.
                    ddlEmpNo.Items.Insert(0, new ListItem("All",""));
                    CloseDB();
                }
            }
            #endregion

            // Admin mode hides draft submission; the reject button also needs the
            // RejectApprovedClaim session setting.
            btnSubmitDraft.Visible = !IsAdmin;
            btnReject.Visible = IsAdmin && EClaimSession.RejectApprovedClaim; 
        }

        /// <summary>
        /// Sets tthe page name
        /// </summary>
        private void SetPageName()
        {
            // Only the presence of "entryofficer" counts, whatever its value.
            ucPageNavigation1.ModuleName = Request.Params["entryofficer"] != null ? "Entry Officer" : "Existing Claim";
            ucPageNavigation1.PageName = Request.Params["entryofficer"] != null ? "View Claim" : "Claim List";
        }
        #endregion

        #region Button Action

        /// <summary>
        /// Rebinds the claim list with the current search
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            BindData();
        }

        /// <summary>
        /// Call to button Submission button gets pressed by employee from the claim list page. This function popup up a warning message that record(s) has been submitted and updated in databases.
        /// Objectives: To submit/mark draft claims 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnSubmitDraft_Click(object sender, EventArgs e)
        {
            Helper.LogPageEvent("ClaimList - Submit Draft");
            // The transaction numbers and the row indexes come from two calls, so the check below
            // assumes both lists follow the same row order; i walks lstTransNo in step with idx.
            List<string> lstTransNo = WebHelper.GetSelectedValue(gvClaim, "cbRow", TransNoCol);
            List<int> idx = WebHelper.GetSelectedIndex(gvClaim, "cbRow");
            if (lstTransNo.Count < 1)
            {
                MsgBox.MsgPrompt(this.Page, "Please select record to Submit.");
                return;
            }
            int i = 0;
            // Every ticked row is checked before any is submitted, so one non-draft row blocks the
            // whole batch. Data key 1 holds the status; any value above zero is refused.
            foreach (int row in idx)
            {
                DataKey dtKey = gvClaim.DataKeys[row];
                if(dtKey != null)
                {
                    if(dtKey.Values[1].ToInt32() > 0)
                    {
                        MsgBox.MsgPrompt(this.Page, lstTransNo[i].Trim() + " is not draft claim.");
                        return;
                    }
                }
                i++;
            }
            OpenDB();
            ClaimProvider claimProvider = new ClaimProvider { IsSubmitDraftClaim = true };
            // Claims are submitted one at a time. The first failure shows the error from
            // eClaimContext (or a generic one), closes the connection and stops, so later claims
            // are not attempted.
            foreach (string transNo in lstTransNo)
            {
                if (!claimProvider.SubmitClaim(ref DbConn, transNo))
                {
                    string sErrMsg = eClaimContext.Current["ErrorMsg"] != null ? eClaimContext.Current["ErrorMsg"].ToString() : "Error Caught : Submit Claim.";
                    MsgBox.MsgPrompt(this.Page, sErrMsg);
                    CloseDB();
                    return;
                }
            }
            MsgBox.MsgPrompt(this.Page, "Claim(s) has been submitted.");
            CloseDB();
            BindData();
            Helper.LogPageEvent("ClaimList - Submit Draft Done");
        }

        /// <summary>
        /// This function invoke when employee deletes the claim by using "Delete" button in the claim list page.
        /// Objectives: To allow employee to delete draft record(s)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            Helper.LogPageEvent("ClaimList - Delete");
            // The provider carries admin mode and the login number into each RemoveClaim call.
            ClaimProvider claimProvider = new ClaimProvider{IsEntryByAdmin = IsAdmin, LoginUser = LoginSession.EmpNo};
            List<string> lstTransNo = WebHelper.GetSelectedValue(gvClaim, "cbRow", TransNoCol);
            if (lstTransNo.Count < 1)
            {
                MsgBox.MsgPrompt(this.Page, "Please select record(s) to delete.");
                return;
            }

            OpenDB();
            // Stops at the first claim that cannot be removed and shows the card processor's
            // error; claims removed before it are not restored here.
            foreach (string transNo in lstTransNo)
            {
                if (!claimProvider.RemoveClaim(ref DbConn, transNo))
                {
                    MsgBox.MsgPrompt(this.Page, claimProvider.ClmCardProcessor.ErrorMessage);
                    CloseDB();
                    return;
                }
            }
            CloseDB();
            BindData();
            MsgBox.MsgPrompt(this.Page, "Claim Deleted Successfully.");
            Helper.LogPageEvent("ClaimList - Delete Done");
        }

        /// <summary>
        /// This function will be triggered when "Edit" button is submited by Admin and Employee from the claim list page which analyse the data.
        /// Objectives: To check whether the data is ready to edit or not.
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnEdit_Click(object sender, EventArgs e)
        {
            Helper.LogPageEvent("ClaimList - Edit");

            List<string> lstTransNo = WebHelper.GetSelectedValue(gvClaim, "cbRow", TransNoCol);
            // Editing needs exactly one ticked row; its grid index is then used to read the data
            // keys.
            if (lstTransNo.Count < 1)
            {
                MsgBox.MsgPrompt(this.Page, "Please select claim to edit.");
                return;
            }
            else if (lstTransNo.Count > 1)
            {
                MsgBox.MsgPrompt(this.Page, "Only one record can be selected to edit.");
                return;
            }
            int selectedRow = WebHelper.GetSelectedRow(gvClaim);
            DataKey keyValues = gvClaim.DataKeys[selectedRow];
            if (keyValues != null)
            {
                #region Assign Variables

                // Data key 0 is the approval value; when set it is turned into an integer string,
                // so a true value becomes "1" and false becomes "0". An empty value stays empty
                // and skips both checks below.
                string claimStatus = keyValues.Values[0].ToString().Trim();
                if (!string.IsNullOrEmpty(claimStatus))
                {
                    claimStatus = Convert.ToInt32(keyValues.Values[0]).ToString();
                }

                // An approval of "0" blocks editing for non-admins when resubmitting rejected
                // claims is disabled; an approval of "1" blocks it for admins when editing and
                // deleting claims is not enabled.
                if (claimStatus.EqualsIgnoreCase("0") && EClaimSession.DisabledResubmitRejected && !IsAdmin)
                {
                    MsgBox.MsgPrompt(this.Page, "This claim has been processed and not allowed to edit.");
                    return;
                }
                else if (claimStatus.EqualsIgnoreCase("1") && !EClaimSession.EnabledEditDeleteClaim && IsAdmin)
                {
                    MsgBox.MsgPrompt(this.Page, "This claim has been processed and not allowed to edit.");
                    return;
                }

                string empNo = keyValues.Values[2].ToString().Trim().ToUpper();
                string claimCode = keyValues.Values[3].ToString().Trim().ToUpper();
                string loginUser = LoginSession.EmpNo;
                string status = keyValues.Values[1].ToString().Trim().ToUpper();

                StringBuilder sb = new StringBuilder();
                sb.Append("ClaimInput.aspx?trans_no=" + lstTransNo[0].Trim());
                sb.Append("&claim=" + claimCode);
                sb.Append("&edit=" + loginUser.Trim());
                sb.Append("&claimapprove=" + claimStatus);
                #endregion

                Helper.LogPageEvent("ClaimList - Edit Done");

                // Response.Redirect(string) ends the response, so for an admin nothing after this
                // block runs.
                if (IsAdmin)
                {
                    #region Admin
                    sb.Append("&role=sup");
                    sb.Append("&empno=" + empNo);
                    sb.Append("&isentrybyadmin=1");
                    // An approval value that is set but does not read as true sends a resubmit
                    // flag; otherwise a status of "0" marks the claim as a draft being edited.
                    if (!string.IsNullOrEmpty(claimStatus) && !claimStatus.ConvertObjToBool())
                    {
                        sb.Append("&resubmit=true");
                    }
                    else if (status.EqualsIgnoreCase("0"))
                    {
                        sb.Append("&editdraft=1");
                    }
                    Response.Redirect(sb.ToString());
                    #endregion
                }

                if (IsEntryOfficerAccess())
                {
                    #region Entry Officer Access
                    // Adds the claim's employee number so the input page knows the entry officer
                    // is editing for that employee.
                    sb.Append(string.Format("&EO={0}", empNo));
                    #endregion
                }

                #region Super Admin
                SecurityRole sr = new SecurityRole();
                if (sr.IsAdministrator(TokenLogin.IsProfileAdminOfeClaim))
                {
                    #region Super Admin Access
                    status = "0";
                    claimStatus = string.Empty;
                    #endregion
                }
                #endregion

                // Branches are checked in order: resubmit for a set, non-true approval; draft edit
                // for status "0"; otherwise editing depends on the EnableEmpEditClaim setting and
                // the claim's edit status.
                if (!string.IsNullOrEmpty(claimStatus) && !claimStatus.ConvertObjToBool())
                {
                    #region Claim Status (Draft, Submit, Rejected & Approved)
                    sb.Append("&resubmit=true");
                    sb.Append(string.Format("&empno={0}", empNo));
                    Response.Redirect(sb.ToString());
                    #endregion
                }
                else if (status.EqualsIgnoreCase("0"))
                {
                    #region Claim Status (Pending - Draft & Submit)
                    sb.Append(string.Format("&empno={0}&status={1}", empNo, status));
                    sb.Append("&editdraft=1");
                    Response.Redirect(sb.ToString());
                    #endregion
                }
                else if (EClaimSession.EnableEmpEditClaim)
                {
                    #region Enable Edit by Claim Status (Submit)
                    ClmMiscHelperAdapter mix = new ClmMiscHelperAdapter();
                    OpenDB();
                    if (mix.GetClaimEditStatus(ref DbConn, lstTransNo[0].Trim(), false))
                    {
                        sb.Append(string.Format("&empno={0}", empNo));

                        // The connection is closed before redirecting because the redirect ends
                        // the request and the CloseDB below would not run.
                        CloseDB();
                        Response.Redirect(sb.ToString());
                    }
                    CloseDB(); 
                    #endregion
                }
            }
            // Reached only when no branch redirected, for example a submitted claim while
            // EnableEmpEditClaim is off, or when the selected row has no data key.
            MsgBox.MsgPrompt(this.Page, "This claim has been processed and not allowed to edit.");
        }

        protected void btnReject_Click(object sender, EventArgs e)
        {
            Helper.LogPageEvent("ClaimList - Reject");
            // An EditIndex above -1 means a grid row is still in edit mode.
            if (gvClaim.EditIndex > -1)
            {
                MsgBox.MsgPrompt(this.Page, "Please save the record before proceed to reject.");
                return;
            }
            List<string> lstTransNo = WebHelper.GetSelectedValue(gvClaim, "cbRow", TransNoCol);
            if (lstTransNo.Count < 1)
            {
                MsgBox.MsgPrompt(this.Page, "Please select a record to reject.");
                return;
            }

            Helper.LogPageEvent("ClaimList - Reject Done");
            // Only validates the selection and opens the reason prompt in the browser. The
            // rejection itself runs in btnSubmit_Click, which reads the ticked rows again when
            // that postback arrives.
            ScriptManager.RegisterClientScriptBlock(btnReject, GetType(), "On_Load", "PromptReasonForAmendment();", true);
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            Helper.LogPageEvent("ClaimList - Submit Reject");

            // An empty reason shows a message and reopens the prompt instead of rejecting
            // anything.
            if (!string.IsNullOrEmpty(txtReason.Text))
            {
                lock (SequenceLockApprove)
                {
                    ClaimProvider claimProvider = new ClaimProvider { IsApproveByAdmin = IsAdmin };
                    ClaimCardAdapter clmCard = new ClaimCardAdapter();
                    List<string> lstTransNo = WebHelper.GetSelectedValue(gvClaim, "cbRow", TransNoCol);
                    List<string> lstEmpNo = WebHelper.GetSelectedValue(gvClaim, "cbRow", "lblRow", EmpNoCol);
                    if (lstEmpNo.Count > 0)
                    {
                        // Take the value enclosed in brackets as the Emp No
                        for (int i = 0; i < lstEmpNo.Count; i++)
                        {
                            // Each employee label must contain a bracketed part, since index 1 of
                            // the split is taken. For example, "Name [A01]" splits into "Name ",
                            // "A01" and "", giving "A01".
                            lstEmpNo[i] = lstEmpNo[i].Split(new[] { '[', ']' })[1];
                        }
                    }
                    OpenDB();

                    // Fixed from the selection before the loop. ManageRgsClaim can append
                    // sub-medical claims to both lists, which lengthens the loop. For example,
                    // with 2 ticked claims the value is 1. If the first claim adds two sub-medical
                    // entries, indexes 2 and 3 exceed it, so submit notifications are cancelled
                    // for the appended claims only.
                    int rejectApproveCount = lstTransNo.Count - 1;
                    for (int i = 0; i < lstTransNo.Count; i++)
                    {
                        ManageRgsClaim(ref lstTransNo, ref lstEmpNo, i);
                        claimProvider.CancelSubmitEventNotification = i > rejectApproveCount;
                        ClaimCardAdapter.Parameter claimCardDto = new ClaimCardAdapter.Parameter();
                        claimCardDto.Query.IsEnableStandIn = EClaimSession.EnabledStandIn;
                        claimCardDto.Query.TransNo = lstTransNo[i].Trim();
                        claimCardDto.Query.EmpNo = lstEmpNo[i];
                        claimCardDto.Query.SupervisorCode = LoginSession.EmpNo; /* Current Approver Code */
                        // The approver level is looked up with the signed-in user as approver
                        // before the claim's approver record ids are fetched for RejectClaim.
                        clmCard.GetCurrentApproverLevel(ref DbConn, claimCardDto);
                        List<string> allApproverIds = clmCard.GetClaimRecId(ref DbConn, claimCardDto);

                        // The first failed rejection shows the card processor's error, closes the
                        // connection and leaves the loop; no later claim is attempted.
                        if (!claimProvider.RejectClaim(ref DbConn, lstTransNo[i].Trim(), allApproverIds.ToArray(), LoginSession.EmpNo, txtReason.Text))
                        {
                            ReleaseResources(claimProvider.ClmCardProcessor.ErrorMessage);
                            return;
                        }
                    }
                    // The reason is cleared only after every claim was rejected, so a failure
                    // keeps the text for a retry.
                    txtReason.Text = string.Empty;  // Clear after reject Claim successful
                    ReleaseResources(string.Empty);
                    BindData();
                    MsgBox.MsgPrompt(this.Page, "Claim(s) has been rejected.");

                    Helper.LogPageEvent("ClaimList - Submit Reject Done");
                }
            }
            else
            {
                MsgBox.MsgPrompt(this.Page, "Please input Reason for reject claim.");
                ScriptManager.RegisterClientScriptBlock(btnReject, GetType(), "On_Load", "PromptReasonForAmendment();", true);
            }
        }
        #endregion

        #region GridView
        protected void gvClaim_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows are skipped; only data rows are coloured and
            // formatted.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                if (!string.IsNullOrEmpty(DataBinder.Eval(e.Row.DataItem, "CLAIM_APPROVED").ToString()))
                {
                    // The cast needs CLAIM_APPROVED to be a boolean column; true and false each
                    // get their own background colour.
                    bool bStatus = (bool)DataBinder.Eval(e.Row.DataItem, "CLAIM_APPROVED");
                    e.Row.BackColor = System.Drawing.Color.FromName(bStatus ? "#FFF380" : "#F778A1");
                }
                else if (!string.IsNullOrEmpty(DataBinder.Eval(e.Row.DataItem, "STATUS").ToString()) && Convert.ToInt16(DataBinder.Eval(e.Row.DataItem, "STATUS").ToString()) < 1)
                {
                    e.Row.BackColor = System.Drawing.Color.FromName("#CCFB5D");
                }

                // Amounts are rounded to two places and shown with group separators, for example
                // 1234.5 becomes "1,234.50".
                e.Row.Cells[TotalCol].Text = string.Format("{0:#,0.00}", Math.Round(DataBinder.Eval(e.Row.DataItem, "TOTAL").ToDouble(), 2));
                e.Row.Cells[EmployerAmountCol].Text = string.Format("{0:#,0.00}", Math.Round(DataBinder.Eval(e.Row.DataItem, "ER_AMOUNT").ToDouble(), 2));
                // when its Valrobex and the claim card is ott the amount for total is set to 0
                string clmcode = DataBinder.Eval(e.Row.DataItem, "Medical_Code").ToString().Trim();
                // Replaces the formatted amounts just written, so both cells read "0" for this
                // claim code when the session setting is on.
                if (EClaimSession.IsValrobex && clmcode == "OTRDPH")
                {
                    e.Row.Cells[TotalCol].Text = "0";
                    e.Row.Cells[EmployerAmountCol].Text = "0";
                }
            }
        }
        #endregion

        protected void ddl_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        /// <summary>
        /// Invoke From Pager File while click arror mark
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            gvClaim.PageSize = e.CurrentPageSize;
            custPager.PageSize = e.CurrentPageSize;
            // The pager counts pages from 1 and the grid from 0, so page 3 becomes index 2; a page
            // of 0 or below falls back to the first page.
            gvClaim.PageIndex = e.CurrentPageNumber < 1 ? 0 : e.CurrentPageNumber - 1;
            BindData();
        }

        #region Misc Function

        /// <summary>
        /// Check wheather it is item record and have its own specifics code
        /// </summary>
        /// <param name="sTransNo">Claim Trans No</param>
        /// <returns>validation whether the item is the med and is a subrecord</returns>
        public bool IsSubMedicalRecord(string sTransNo)
        {
            // Opens and closes its own use of the shared page connection around a single lookup.
            OpenDB();
            bool bIsSubMed = new SubMedicalAdapter().IsSubMedicalRecord(ref DbConn, sTransNo);
            CloseDB();
            return bIsSubMed;
        }

        /// <summary>
        /// Prompts the given message, if any, and closes the connection
        /// </summary>
        /// <param name="sPromptMsg">Set Resources error message</param>
        public void ReleaseResources(string sPromptMsg)
        {
            // An empty message skips the prompt, so success paths can use this just to close the
            // connection.
            if (!string.IsNullOrEmpty(sPromptMsg))
            {
                MsgBox.MsgPrompt(this.Page, sPromptMsg);
            }
            CloseDB();
        }
        
        /// <summary>
        /// Get the list of Submedical Claim transaction. This method will retrieve the parameters if found submedical claims records, otherwise 
        /// no changes are being made
        /// <param name="dbConn">Connection object to database</param>
        /// <param name="lstTransNo">The list of transaction numbers in the claimcard</param>
        /// <param name="lstEmpNo">The list of empcode of the claimant</param>
        /// <param name="dtOutMedtSub">The datatable of original claim item and followed by item(s) associated with offset amount in the submedical module</param>
        /// </summary>
        public void GetSubMedicalTransNo(ref DbConnect dbConn
                                        ,ref List<string> lstTransNo
                                        ,ref List<string> lstEmpNo
                                        ,ref DataTable dtOutMedtSub
                                        ,int i)
        {
            // Changes the caller's lists in place. For example, [T1] with two sub-medical rows
            // becomes [T1, S1, S2], with the employee codes appended in the same order. If nothing
            // is found, the lists and dtOutMedtSub stay unchanged.
            SubMedicalManager sbm = new SubMedicalManager();
            DataTable dtSubMedical = sbm.GetSubMedicalData(ref dbConn, lstTransNo[i]);
            if (dtSubMedical != null && dtSubMedical.Rows.Count > 0)
            {
                dtOutMedtSub = dtSubMedical;
                foreach (DataRow dtRow in dtSubMedical.Rows)
                {
                    lstTransNo.Add(dtRow["TRANS_NO"].ToString().Trim());
                    lstEmpNo.Add(dtRow["EMPCODE"].ToString().Trim());
                }
            }
        }

        /// <summary>
        /// Generates the RGS Flexi deduction amount which is accountable to the employee's remaining claim balance for claims rejection.
        /// Revert back the negative amount otherwise the defaulth positive amount will be deducted from employee's claim balance. 
        /// </summary>
        /// <param name="lstTransNo">The list of transaction numbers in the claimcard</param>
        /// <param name="lstEmpNo">The list of empcode of the claimant</param>
        /// <param name="i">The index used in iteration</param>
        public void ManageRgsClaim(ref List<string> lstTransNo
                                  , ref List<string> lstEmpNo
                                  , int i)
        {

            // Does nothing unless the session has a flexi deduction code; it then collects the
            // sub-medical claims for the claim at index i.
            if (!string.IsNullOrEmpty(EClaimSession.RgsFlexiDeductionCode))
            {
                ClaimCardDataManager clmCardDtx = new ClaimCardDataManager();
                DataTable dtSubMedical = null;
                GetSubMedicalTransNo(ref DbConn, ref lstTransNo, ref lstEmpNo, ref dtSubMedical, i);
                if (dtSubMedical != null && dtSubMedical.Rows.Count > 0)
                {       
                    // The rows are reversed before the offset table is built, and the result is
                    // stored in eClaimContext under "RgsOffsetDataTable".
                    dtSubMedical = dtSubMedical.ReverseOrder();      
                    eClaimContext.Current["RgsOffsetDataTable"] = clmCardDtx.GenerateRgsOffsetDataTable(dtSubMedical);
                }
            }
        }
        #endregion

        #region Internal
        private void BindData()
        {
            ClaimCardAdapter claimCard = new ClaimCardAdapter();
            ClaimCardAdapter.Parameter param = new ClaimCardAdapter.Parameter();
            param.Query.EmpNo = EmpNo;
            param.Query.IsAdmin = IsAdmin;
            param.Query.LoginUser = LoginSession.EmpNo;
            param.Query.Status = ddlStatus.SelectedValue.Trim();            
            // Only the year is taken from the period list; it becomes 1 January of that year.
            param.Query.LoginDate = new DateTime(ddlPeriod.SelectedValue.ToInt32(), 1, 1); 
            param.Query.EnabledTravelReqClaim = EClaimSession.EnabledTravelReqClaim;
            // Entry officer mode is on when "entryofficer" is present at all, or when "role"
            // equals "EntryOfficer" ignoring case.
            param.Query.IsEntryOfficer = Request.Params["entryofficer"] != null || (Request.Params["role"] != null && Request.Params["role"].EqualsIgnoreCase("EntryOfficer"));
            OpenDB();
            DataTable dt = claimCard.GetClaimCardGroup(ref DbConn, param);
            CloseDB();
            // The text search runs on the loaded table, not in the query. The selected column name
            // is joined into a DataView filter of the form "COLUMN like '%text%'", and the
            // filtered rows are copied into a new table.
            if (!string.IsNullOrEmpty(ddlSearch.SelectedValue) && !string.IsNullOrEmpty(txtSearch.Text.Trim()) && dt != null)
            {
                DataView dv = new DataView(dt);
                dv.RowFilter = ddlSearch.SelectedValue + " like '%" + EscapeLikeValue(txtSearch.Text.Trim()) + "%'";
                dt = dv.ToTable();
            }
            // The pager is given the final table before the grid is bound.
            custPager.SetPager(dt, null, gvClaim);
            gvClaim.DataSource = dt;
            gvClaim.DataBind();
            ChangeRowStatus(gvClaim);
        }

        private static string EscapeLikeValue(string value)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in value)
            {
                // Escapes the text for a DataView LIKE expression: wildcard and bracket characters
                // are wrapped in brackets so they match literally, and a quote is doubled to stay
                // inside the string literal. For example, "50%" becomes "50[%]" and "it's" becomes
                // "it''s".
                if (c == '*' || c == '%' || c == '[' || c == ']')
                {
                    sb.Append('[').Append(c).Append(']');
                }
                else if (c == '\'')
                {
                    sb.Append("''");
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
        #endregion

        #region AWM
        /// <summary>
        /// Get the details of an Claim record
        /// </summary>
        /// <param name="sTransNo">Trans No</param>
        /// <param name="sClaimCode">Claim Code</param>
        /// <param name="sClaimApproved">It is approved by admin or not</param>
        /// <param name="sEmpNo">Employee No</param>
        /// <param name="sStatus">Status</param>
        /// <returns>Details of an claim</returns>
        [System.Web.Services.WebMethod(EnableSession = true)]
        public static string GetPopupClaimCardDetail(string sTransNo, string sClaimCode, string sClaimApproved, string sEmpNo, string sStatus)
        {
            // A static page method cannot use the page's DbConn, so it opens its own connection
            // with the DbToken kept in session; EnableSession makes that session available.
            DbConnect dbConn = new DbConnect();
            dbConn.OpenConnection(System.Web.HttpContext.Current.Session["DbToken"] as DbToken);
            // Only a claim of an employee whose claims the signed-in user's list shows is shown.
            DataTable dtClaim = new ClaimCardAdapter().GetClaimData(ref dbConn, new ClaimCardAdapter.Parameter { Query = { TransNo = sTransNo } });
            // Returns an empty string when IsListedEmp is false, when no claim table comes back,
            // or when any row belongs to another employee than sEmpNo. An empty table passes the
            // row check, because Any is false with no rows.
            if (!IsListedEmp(ref dbConn, sEmpNo) || dtClaim == null || dtClaim.AsEnumerable().Any(r => !r["EMPCODE"].ToString().Trim().EqualsIgnoreCase(sEmpNo.Trim())))
            {
                dbConn.CloseConnection();
                return string.Empty;
            }
            PopupManager pm = new PopupManager();
            // The connection is closed on both return paths once the popup markup has been built.
            string sResult = pm.GetPopupClaimCardDetail1(ref dbConn, false, sTransNo, sClaimCode, sClaimApproved, sEmpNo, sStatus, EClaimSession.EnabledStandIn, false);
            dbConn.CloseConnection();
            return sResult;
        }
        #endregion
    }
}
