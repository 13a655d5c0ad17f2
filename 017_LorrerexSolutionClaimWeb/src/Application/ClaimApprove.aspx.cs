/*
 * Code-behind for a page where an approver lists claims in gvClaim and then approves, rejects,
 * edits or prints the ticked rows. gvClaim_RowDataBound fills each data row and builds encrypted
 * strings for the detail popup and a plain parameter string for the print command. The detail
 * popup gets its HTML from the static GetPopupClaimCardDetail page method. Approve and reject
 * first refuse drafts and resubmit any claims awaiting resubmission, then look up record ids per
 * transaction before calling ClaimProvider. Rejection takes two postbacks: btnReject_Click opens
 * the reason dialog and btnConfirm_Click rejects using the reason held in hidRejectReason.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Core;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using Lorrerex.Solution.Claim.Business;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Claim.Web.Controls;
using Lorrerex.Web.Misc;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Solution.Shared.Entities;
using static Lorrerex.Solution.Shared.Resource;
using System.Web.Services;
using static Lorrerex.Shared.Resource.Messages;
using System.Data;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Web.Application
{
    public partial class ClaimApprove : BasePage
    {
        #region Property : Private

        /// <summary>
        /// Query value 'autoclose' from RequestKeys, or an empty string when absent, so callers
        /// never get null.
        /// </summary>
        private string AutoClose
        {
            get { return RequestKeys["autoclose"] ?? string.Empty; }
        }

        /// <summary>
        /// Same pattern for the 'status' key; empty string when missing.
        /// </summary>
        private string Status
        {
            get { return RequestKeys["status"] ?? string.Empty; }
        }

        /// <summary>
        /// True only for roles exactly 'admin' or 'hr'; string.Equals is ordinal and
        /// case-sensitive, so 'Admin' does not count. Admins skip the resubmit block in edit, query
        /// record ids without a level in approve and reject, and never see the role selector.
        /// </summary>
        private bool IsAdmin
        {
            get { return Credential.Role.Equals("admin") || Credential.Role.Equals("hr"); }
        }

        /// <summary>
        /// Table passed unchanged to every GetApprovers call in gvClaim_RowDataBound when building
        /// each row's approver display.
        /// </summary>
        private DataTable TransApproval { get; set; }

        /// <summary>
        /// Employee list searched by SearchEmp to turn submitter and last-actor numbers into names.
        /// </summary>
        private IEnumerable<EmpEntity> Employees { get; set; }

        #endregion

        #region Method : Private

        /// <summary>
        /// Returns the first employee whose number matches after trimming and upper-casing both
        /// sides, so ' e01 ' matches 'E01'. With no match it returns a new EmpEntity carrying only
        /// the given EmpNo, so callers can read EmpName and EmpAlias without a null check.
        /// </summary>
        private EmpEntity SearchEmp(string empNo)
        {
            var emp = from x in Employees where x.EmpNo.ToTrim().ToUpper().Equals(empNo.ToTrim().ToUpper()) select x;
            return (emp != null && emp.Any()) ? emp.FirstOrDefault() : new EmpEntity { EmpNo = empNo };
        }

        #endregion

        #region Event : Page

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Handles the PRINT command set on btnPrint in gvClaim_RowDataBound; other command names
        /// do nothing here.
        /// </summary>
        protected void gvClaim_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "PRINT")
            {
                // The plain parameter string from CommandArgument is AES-encrypted and used as the
                // whole query string of Receipt.aspx, opened in a fixed-size popup window.
                string script = "<script type='text/javascript'>window.open('Receipt.aspx?" +
                                   EncryptUtil.AesEncrypt(e.CommandArgument.ToString()) +
                                   "', 'Receipt', 'height=450,width=680,top=1,left=1,status=yes,resizable=yes,toolbar=no,menubar=yes,location=no,scrollbars=yes');</script>";
                // Registered as a startup script so the window opens when the postback response
                // loads; the key 'print' with type string allows one such script per response.
                Page.ClientScript.RegisterStartupScript(typeof(string), "print", script);
            }
        }

        protected void gvClaim_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header row: wire the select-all checkbox to the client CheckAll function, passing
            // this grid's client id so it ticks only this grid's rows.
            if (e.Row.RowType == DataControlRowType.Header)
            {
                CheckBox chkAll = (CheckBox)e.Row.FindControl("chkAll");
                if (chkAll != null)
                {
                    chkAll.Attributes.Add("onclick", "CheckAll('" + gvClaim.ClientID + "', this)");
                }
            }

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Each label below is filled only if the control exists and its source column is
                // non-empty after trimming, so a blank column leaves the label as set in markup.
                DataRowView row = (DataRowView)e.Row.DataItem;

                Label lblCreationDate = (Label)e.Row.FindControl("lblCreationDate");
                if (lblCreationDate != null && !string.IsNullOrEmpty(row["TRANS_NO"].ToTrim()))
                {
                    // Creation date is derived from the transaction number: every 'B' is removed,
                    // the first six characters are parsed as yyMMdd and shown as dd/MM/yyyy. For
                    // example 'B2403150930' becomes '2403150930', its first six characters
                    // '240315' read as 15 March 2024 and shown as 15/03/2024. Characters that are
                    // not a valid date throw here.
                    lblCreationDate.Text = DateTime.ParseExact(row["TRANS_NO"].ToTrim().Replace("B", "").Substring(0, 6), "yyMMddHHmmssff".Substring(0, 6), System.Globalization.CultureInfo.InvariantCulture).ToString("dd/MM/yyyy");
                }

                Label lblEmpNo = (Label)e.Row.FindControl("lblEmpNo");
                if (lblEmpNo != null && !string.IsNullOrEmpty(row["EMP_NO"].ToTrim()))
                {
                    lblEmpNo.Text = row["EMP_NO"].ToTrim();
                }

                Label lblEmpName = (Label)e.Row.FindControl("lblEmpName");
                if (lblEmpName != null && !string.IsNullOrEmpty(row["EMP_NAME"].ToTrim()))
                {
                    lblEmpName.Text = row["EMP_NAME"].ToTrim();
                }

                Label lblTransNo = (Label)e.Row.FindControl("lblTransNo");
                if (lblTransNo != null && !string.IsNullOrEmpty(row["TRANS_NO"].ToTrim()))
                {
                    lblTransNo.Text = row["TRANS_NO"].ToTrim();
                }

                Label lblClaimCode = (Label)e.Row.FindControl("lblClaimCode");
                if (lblClaimCode != null && !string.IsNullOrEmpty(row["CLAIM_TYPE"].ToTrim()))
                {
                    lblClaimCode.Text = row["CLAIM_TYPE"].ToTrim();
                }

                Label lblTotalAmount = (Label)e.Row.FindControl("lblTotalAmount");
                if (lblTotalAmount != null && !string.IsNullOrEmpty(row["TOTAL"].ToTrim()))
                {
                    // Amounts get thousands separators and two decimals, e.g. 1234.5 is shown as
                    // 1,234.50.
                    lblTotalAmount.Text = row["TOTAL"].ToDouble().ToString("#,##0.00");
                }

                Label lblClaimableAmount = (Label)e.Row.FindControl("lblClaimableAmount");
                if (lblClaimableAmount != null && !string.IsNullOrEmpty(row["ER_AMOUNT"].ToTrim()))
                {
                    lblClaimableAmount.Text = row["ER_AMOUNT"].ToDouble().ToString("#,##0.00");
                }

                Label lblSubmittedBy = (Label)e.Row.FindControl("lblSubmittedBy");
                if (lblSubmittedBy != null && !string.IsNullOrEmpty(row["SUBMITTED_BY"].ToTrim()))
                {
                    string empNo = row["SUBMITTED_BY"].ToTrim();
                    // Display text comes from PreviewEmpName given the number plus the looked-up
                    // name and alias; an unknown number still yields an entity with only EmpNo
                    // set.
                    lblSubmittedBy.Text = PreviewEmpName(empNo, SearchEmp(empNo).EmpName
                        , SearchEmp(empNo).EmpAlias);
                }

                Label lblSubmissionDate = (Label)e.Row.FindControl("lblSubmissionDate");
                if (lblSubmissionDate != null && !string.IsNullOrEmpty(row["SUBMITTED_DATE"].ToTrim()))
                {
                    // Date columns are converted to DateTime and formatted day-first through
                    // FormatUtil.
                    lblSubmissionDate.Text = FormatUtil.GetDateTimeFormat(row["SUBMITTED_DATE"].ToDateTime(), "dd/MM/yyyy");
                }

                Label lblLastActionBy = (Label)e.Row.FindControl("lblLastActionBy");
                if (lblLastActionBy != null && !string.IsNullOrEmpty(row["LAST_ACTION_BY"].ToTrim()))
                {
                    string empNo = row["LAST_ACTION_BY"].ToTrim();
                    lblLastActionBy.Text = PreviewEmpName(empNo, SearchEmp(empNo).EmpName
                        , SearchEmp(empNo).EmpAlias);
                }

                Label lblLastActionDate = (Label)e.Row.FindControl("lblLastActionDate");
                if (lblLastActionDate != null && !string.IsNullOrEmpty(row["APPROVED_DATE"].ToTrim()))
                {
                    lblLastActionDate.Text = FormatUtil.GetDateTimeFormat(row["APPROVED_DATE"].ToDateTime(), "dd/MM/yyyy");
                }

                BaseApprovalStatus asApprover = (BaseApprovalStatus)e.Row.FindControl("asApprover");
                if (asApprover != null)
                {
                    // Approvers are fetched per row from the caller's role, claim type, employee
                    // and FIRST_ID, so a page of N rows makes N GetApprovers calls. Alias display
                    // is on when ClaimToken.ShowAlias is '1', and ReBindData must run after
                    // Approvers and IsUsedEmpAlias are set.
                    int firstId = row["FIRST_ID"].ToInt();
                    var approvers = new TransManager(Credential).GetApprovers(Credential.Role
                        , row["CLAIM_TYPE"].ToTrim(), row["EMP_NO"].ToTrim()
                        , firstId, false, TransApproval);
                    asApprover.Approvers = approvers;
                    asApprover.IsUsedEmpAlias = ClaimToken.ShowAlias == "1";
                    asApprover.ReBindData();
                }

                HyperLink hplDetail = (HyperLink)e.Row.FindControl("hplDetail");
                if (hplDetail != null)
                {
                    // These five values are joined with ';' and encrypted into the argument of the
                    // client popup function; GetPopupClaimCardDetail splits on ';' and reads by
                    // position, so the order here must stay in step with the indices read there.
                    var param = new List<string>
                {
                    row["TRANS_NO"].ToTrim(),
                    row["EMP_NO"].ToTrim(),
                    row["CLAIM_APPROVED"].ToTrim(),
                    row["STATUS"].ToTrim(),
                    Credential.Role
                };

                    string queryString = EncryptUtil.AesEncrypt(string.Join(";", param));
                    hplDetail.Attributes.Add("onclick", "javascript:popup(this,\"" + queryString + "\");");
                }

                ImageButton btnPrint = (ImageButton)e.Row.FindControl("btnPrint");
                if (btnPrint != null)
                {
                    // Builds a plain query string for the receipt with role, transaction, claim
                    // code and type, status, approved flag and noprompt=1; it is stored
                    // unencrypted as CommandArgument and encrypted only when gvClaim_RowCommand
                    // handles PRINT.
                    var param = new StringBuilder();
                    param.Append("role=" + Credential.Role);
                    param.Append("&transno=" + row["TRANS_NO"].ToTrim());
                    param.Append("&claimcode=" + row["CLAIM_CODE"].ToTrim());
                    param.Append("&claimdesc=" + row["CLAIM_TYPE"].ToTrim());
                    param.Append("&status=" + row["STATUS"].ToTrim());
                    param.Append("&approved=" + row["CLAIM_APPROVED"].ToTrim());
                    param.Append("&noprompt=1");

                    btnPrint.CommandName = "PRINT";
                    btnPrint.CommandArgument = param.ToString();
                }
            }
        }

        protected void gvClaim_RowEditing(object sender, GridViewEditEventArgs e)
        {

        }

        protected void gvClaim_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {

        }

        protected void gvClaim_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {

        }

        protected void gvClaim_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {

        }

        /// <summary>
        /// Edit needs exactly one ticked row; zero or several rows show a prompt. Column 3 gives
        /// the transaction number placed in the redirect.
        /// </summary>
        protected void btnEdit_Click(object sender, EventArgs e)
        {
            List<string> selectedValue = WebUtil.GetSelectedValue(gvClaim, "chkRow", 3);
            if (selectedValue.Count < 1)
                MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "Claim"));
            else if (selectedValue.Count > 1)
                MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "one record only"));
            else
            {
                // The ticked row's index selects its DataKey; the six key values are read by
                // position below, so their order must match the grid's DataKeyNames.
                int rowIndex = WebUtil.GetSelectedRow(gvClaim, "chkRow");
                DataKey key = gvClaim.DataKeys[rowIndex];
                if (key != null)
                {
                    // A non-empty first key value is normalised through ToInt to an invariant
                    // integer string, which becomes the approved parameter. Editing is then
                    // refused when that key value reads 'FALSE' in any case, ClaimToken disables
                    // resubmitting rejected records, and the user is neither admin nor hr.
                    var approved = key.Values[0].ToTrim();
                    if (!string.IsNullOrEmpty(approved))
                        approved = key.Values[0].ToInt().ToString(System.Globalization.CultureInfo.InvariantCulture);

                    //Check if is allowed to resubmit claim
                    if (approved != null && key.Values[0].ToTrim().EqualsIngoreCase("FALSE")
                        && ClaimToken.DisableResubmitRejectedRecord
                        && !IsAdmin)
                    {
                        MsgBox.Prompt(Page, "This claim has been processed and not allowed to edit.");
                        return;
                    }

                    string strStatusCode = key.Values[1].ToTrimUp();
                    string strEmpNo = key.Values[2].ToTrimUp();
                    string strClaimCode = key.Values[3].ToTrimUp();
                    string strEmpName = key.Values[4].ToTrimUp();
                    string strClaimType = key.Values[5].ToTrimUp();

                    var superAccess = new SupervisorAccessManager(Credential, ClaimToken);
                    // SupervisorAccessManager decides from the numeric status and the claim code
                    // whether this supervisor may edit the record.
                    var isEditable = superAccess.IsEditable(strStatusCode.ToInt(), strClaimCode);
                    if (isEditable)
                    {
                        // Parameters for ClaimInput.aspx are AES-encrypted as a whole query string
                        // with action=Edit; Response.Redirect with one argument ends the current
                        // response.
                        StringBuilder param = new StringBuilder();
                        param.Append("role=" + Credential.Role);
                        param.Append("&empno=" + strEmpNo);
                        param.Append("&empname=" + strEmpName);
                        param.Append("&transno=" + selectedValue[0].ToTrim());
                        param.Append("&claimcode=" + strClaimCode);
                        param.Append("&claimdesc=" + strClaimType);
                        param.Append("&status=" + strStatusCode);
                        param.Append("&approved=" + approved);
                        param.Append("&action=Edit");
                        Response.Redirect("ClaimInput.aspx?" + EncryptUtil.AesEncrypt(param.ToString()));
                    }
                    else
                    {
                        MsgBox.Prompt(Page, "Not allowed to edit current record.");
                    }
                }
                
                MsgBox.Prompt(Page, "This claim has been processed and not allowed to edit.");
            }
        }

        protected void btnApprove_Click(object sender, EventArgs e)
        {
            // An actor with action 'Approve' drives every ClaimProvider call below, including the
            // resubmit step.
            var claimActor = new Actor(Credential.Role, "Approve");
            var claimProvider = new ClaimProvider(Credential) { Actor = claimActor };
            var transManager = new Lorrerex.Solution.Claim.Business.Managers.TransManager(Credential, ClaimToken);

            // Column 3 gives transaction numbers and the lblEmpNo label in column 5 gives employee
            // numbers; both lists come from the same ticked rows and are indexed together in the
            // loop, so entry i of each must belong to the same row.
            List<string> selectedTrans = WebUtil.GetSelectedValue(gvClaim, "chkRow", 3); // TransNo
            List<string> selectedApprovableEmpNos = WebUtil.GetSelectedValue(gvClaim, "chkRow", "lblEmpNo", 5); // Approvable EmpNo

            if (selectedTrans.Count < 1)
            {
                MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "Claim"));
                return;
            }

            //Check if record is unsubmitted status
            if (Handler.HasDraft(selectedTrans, false))
            {
                MsgBox.Prompt(Page, string.Format("{0} is not {1}.", "Certain claim", "submitted by employee"));
                return;
            }

            #region Process Resubmit Claim

            // Claims awaiting resubmission are resubmitted before approval. Approvers are computed
            // once, from the first such claim's id, employee and claim code, and reused for all of
            // them; claims with no record ids are skipped. Any stops at the first failed
            // SubmitClaimEdit, so later claims are not attempted and nothing is approved.
            List<ClaimItem> reSubmitClaims = Handler.HasUnsubmitted(selectedTrans, false);
            if (reSubmitClaims != null && reSubmitClaims.Count > 0)
            {
                var claimCard = new ClaimCardItem() { Id = reSubmitClaims.First().Id, EmpNo = reSubmitClaims.First().EmpNo, ClaimCode = reSubmitClaims.First().ClaimCode };
                var selectedApprovers = transManager.GetApprovers(claimActor.Role, claimCard, false);
                if (reSubmitClaims.Where(claim => claim.RecordIds.Any()).Any(claim => !claimProvider.SubmitClaimEdit(claim.TransNo, claim.RecordIds.ToArray(), selectedApprovers)))
                {
                    MsgBox.Prompt(Page, "An unexpected error was caught when resubmit claim record.");
                    return;
                }
            }

            #endregion

            // Transactions are approved one at a time and the method returns on the first failure,
            // so earlier transactions stay approved and the grid is not rebound.
            for (int i = 0; i < selectedTrans.Count; i++)
            {
                var query = new TransQueryItem { EmpNo = selectedApprovableEmpNos[i], SupNo = SignInToken.UserId, TransNo = selectedTrans[i].Trim(), IsEnableStandIn = ClaimToken.EnableStandIn };
                // Current approver level for the transaction; non-admins query at this level,
                // admins query without one.
                var approvalLevel = transManager.GetCurrentApproverLevel("", selectedTrans[i].Trim());

                List<string> listRecId;
                if (IsAdmin)
                {
                    listRecId = transManager.GetClaimRecordId(query);
                }
                else
                {
                    query.Level = approvalLevel.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    listRecId = transManager.GetClaimRecordId(query);
                }

                // When no ids came back, the level is read again and the query retried with it
                // set, for admins too: an admin query without a level that returns zero ids is
                // retried at the current level.
                if (listRecId.Count < 1)
                {
                    approvalLevel = transManager.GetCurrentApproverLevel("", selectedTrans[i].Trim());
                    query.Level = approvalLevel.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    listRecId = transManager.GetClaimRecordId(query);
                }

                if (listRecId.Count > 0)
                {
                    // One ClaimProvider is shared across the loop, so this reset happens before
                    // each transaction.
                    claimProvider.ClaimCardProcessor = null; // Dispose last process if have
                    if (!claimProvider.ProcessAndApproveClaimCard(selectedTrans[i].Trim(), listRecId.ToArray(), SignInToken.UserId))
                    {
                        // Shows the shared error text from Core.Resource.Variable when it is set,
                        // otherwise a generic message.
                        MsgBox.Prompt(Page, !string.IsNullOrEmpty(Lorrerex.Solution.Claim.Core.Resource.Variable.ErrorMessage) ? Lorrerex.Solution.Claim.Core.Resource.Variable.ErrorMessage : "An unexpected error was caught when approving claim record.");
                        return;
                    }
                }
                else
                {
                    MsgBox.Prompt(Page, "No records found.");
                    return;
                }
            }

            // The grid is rebound only after every ticked transaction succeeds.
            BindData();
            MsgBox.Prompt(Page, "Record has been approved.");
        }

        /// <summary>
        /// Reject runs the same selection, draft and resubmit checks as approve, then only clears
        /// the reason box and opens the reason dialog on the client; the rejection itself happens
        /// in btnConfirm_Click on the next postback.
        /// </summary>
        protected void btnReject_Click(object sender, EventArgs e)
        {
            List<string> selectedTrans = WebUtil.GetSelectedValue(gvClaim, "chkRow", 3);

            if (selectedTrans.Count < 1)
            {
                MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "Claim"));
                return;
            }

            //Check if record is unsubmitted status
            if (Handler.HasDraft(selectedTrans, false))
            {
                MsgBox.Prompt(Page, string.Format("{0} is not {1}.", "Certain claim", "submitted by employee"));
                return;
            }

            // Resubmission here also runs under an 'Approve' actor, as in btnApprove_Click; the
            // 'Reject' actor is created only in btnConfirm_Click.
            var claimActor = new Actor(Credential.Role, "Approve");
            var claimProvider = new ClaimProvider(Credential) { Actor = claimActor };

            #region Process Resubmit Claim

            List<ClaimItem> reSubmitClaims = Handler.HasUnsubmitted(selectedTrans, false);
            if (reSubmitClaims != null && reSubmitClaims.Count > 0)
            {
                var claimCard = new ClaimCardItem() { Id = reSubmitClaims.First().Id, EmpNo = reSubmitClaims.First().EmpNo, ClaimCode = reSubmitClaims.First().ClaimCode };
                var selectedApprovers = new TransManager(Credential, ClaimToken).GetApprovers(claimActor.Role, claimCard, false);
                if (reSubmitClaims.Where(claim => claim.RecordIds.Any()).Any(claim => !claimProvider.SubmitClaimEdit(claim.TransNo, claim.RecordIds.ToArray(), selectedApprovers)))
                {
                    MsgBox.Prompt(Page, "An unexpected error was caught when resubmit claim record.");
                    return;
                }
            }

            #endregion

            txtRejectReason.Text = "";
            Page.ClientScript.RegisterStartupScript(typeof(ClaimApprove), "PromptRejectReason", "<script>PromptRejectReason();</script>");
        }

        /// <summary>
        /// Rejects every ticked transaction with the reason from hidRejectReason; an empty reason
        /// shows a prompt and reopens the dialog instead.
        /// </summary>
        protected void btnConfirm_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(hidRejectReason.Value))
            {
                var claimActor = new Actor(Credential.Role, "Reject");
                var claimProvider = new ClaimProvider(Credential) { Actor = claimActor };
                var transManager = new Lorrerex.Solution.Claim.Business.Managers.TransManager(Credential, ClaimToken);

                // Selection is read from the grid again on this postback, so the rows must still
                // be ticked; transaction and employee entries are paired by index as in approve.
                List<string> selectedTrans = WebUtil.GetSelectedValue(gvClaim, "chkRow", 3);
                List<string> selectedEmpNos = WebUtil.GetSelectedValue(gvClaim, "chkRow", "lblEmpNo", 5);

                for (int i = 0; i < selectedTrans.Count; i++)
                {
                    var query = new TransQueryItem { EmpNo = selectedEmpNos[i], SupNo = SignInToken.UserId, TransNo = selectedTrans[i].Trim(), IsEnableStandIn = ClaimToken.EnableStandIn };
                    var approvalLevel = transManager.GetCurrentApproverLevel("", selectedTrans[i].Trim());

                    // Record ids are looked up as in approve, admins without a level, but with no
                    // retry at a fresh level.
                    List<string> listRecId;
                    if (IsAdmin)
                        listRecId = transManager.GetClaimRecordId(query);
                    else
                    {
                        query.Level = approvalLevel.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        listRecId = transManager.GetClaimRecordId(query);
                    }

                    // On failure the processor's own ErrorMessage is shown and the loop stops;
                    // transactions already rejected stay rejected.
                    if (!claimProvider.RejectClaimCard(selectedTrans[i].Trim(), listRecId.ToArray(), SignInToken.UserId, hidRejectReason.Value))
                    {
                        MsgBox.Prompt(Page, claimProvider.ClaimCardProcessor.ErrorMessage);
                        return;
                    }
                }

                // The reason is cleared only after all transactions succeed, before rebinding.
                hidRejectReason.Value = "";
                BindData();
                MsgBox.Prompt(Page, "Record has been rejected.");
            }
            else
            {
                MsgBox.Prompt(Page, "Please input reason for reject claim.");
                Page.ClientScript.RegisterStartupScript(typeof(ClaimView), "PromptRejectReason", "<script>PromptRejectReason();</script>");
            }
        }

        /// <summary>
        /// Each filter change rebinds the grid.
        /// </summary>
        protected void ddlClaimCode_SelectChanged(object sender, Lorrerex.Web.Controls.SelectionChangedEventArgs e)
        {
            BindData();
        }

        protected void ddlLevel_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        protected void ddlRole_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        #endregion

        #region Method Override

        private void FillDdlClaimCode()
        {
            var dal = new Lorrerex.Solution.Claim.Business.Managers.DropDownListManager(Credential, ClaimToken);
            // Category 'MED' rows are bound with CODE as value and DESC as text.
            var dt = dal.GetCategory("MED", null, null, true);
            BindDdl(ddlClaimCode, dt, false, "CODE", "DESC");
        }

        private void FillDdlRole()
        {
            BindDdl(ddlRole, Lorrerex.Solution.Claim.Core.Resource.GetApproverRole, false);
            // '- ALL -' with an empty value is inserted at index 0 after binding, so it stays the
            // first item.
            ddlRole.Items.Insert(0, new ListItem("- ALL -", string.Empty));
        }

        /// <summary>
        /// A caller without a role gets an invisible page and none of the remaining setup runs.
        /// </summary>
        private void InitControls()
        {
            WebUtil.SetNoCache(this);
            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
                return;
            }
            SignInToken.Location = "Approve Claim";

            Credential.LogDateTime = SignInToken.LogDateTime.ToDateTime();
            // The popup panel calls the static GetPopupClaimCardDetail through its client
            // PageMethods proxy.
            popupPanel.PopupMethod = "PageMethods.GetPopupClaimCardDetail";

            if (IsAdmin || !ClaimToken.EnableStandIn)
            {
               lblRole.Visible = false;
               ddlRole.Visible = false;
            }

            // Must run before the script is built, because it sets btnEdit.Visible, which decides
            // whether the edit button is disabled too.
            ValidateSupervisorAccess();
            string script = "this.disabled=true;"
                + btnReject.ClientID + ".disabled=true;";
            if (btnEdit.Visible) script += btnEdit.ClientID+".disabled=true;";

            // Clicking approve disables itself, reject and a visible edit button on the client; a
            // disabled button does not post itself, so the postback reference is appended to
            // submit explicitly.
            btnApprove.Attributes.Add("onclick", "javascript:" + script + Page.ClientScript.GetPostBackEventReference(btnApprove, ""));
        }

        /// <summary>
        /// Edit button visibility follows the supervisor edit setup type: 0 hides it, negative
        /// values and values of 1 or more show it, and type 3 also calls UpdateSupervisorEditType
        /// first.
        /// </summary>
        protected void ValidateSupervisorAccess()
        {
            //Check if is set supervisor access and how many type had been applied.
            var superAccess = new SupervisorAccessManager(Credential, ClaimToken);
            int editType = superAccess.GetSupervisorEditSetupType(SignInToken.UserId);
            if (editType < 1)
            {
                btnEdit.Visible = editType != 0;
            }
            else
            {
                if (editType == 3)
                    superAccess.UpdateSupervisorEditType();

                btnEdit.Visible = true;
            }
        }

        #endregion
        
        /// <summary>
        /// Static page method with session access and no page instance: it rebuilds a
        /// CredentialToken from the session SignInToken and reads the session ClaimToken. The
        /// argument is decrypted and split on ';' into five positional parts; fewer parts throw
        /// IndexOutOfRangeException, and a missing session token throws on first use.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string GetPopupClaimCardDetail(string qs)
        {
            string[] arr = EncryptUtil.AesDecrypt(qs).Split(';');
            string transNo = arr[0];
            string empNo = arr[1];
            string claimCode = arr[2];
            string claimDesc = arr[3];
            string reportType = arr[4];
            var sessToken = (SignInToken)System.Web.HttpContext.Current.Session["SignInToken"];
            var credential = new CredentialToken()
            {
                Company = sessToken.Company,
                LoginId = sessToken.LoginId,
                EmpNo = sessToken.EmpNo,
                EmpName = sessToken.EmpName,
                Role = sessToken.Role,
                Period = sessToken.Period,
                Module = sessToken.Module,
                DbType = sessToken.DbType,
                Ip = sessToken.Ip,
                Location = sessToken.Location
            };
            var claimToken = (Lorrerex.Solution.Claim.Core.Tokens.ClaimToken)System.Web.HttpContext.Current.Session["ClaimToken"];
            var popupCardManager = new PopupManager(credential, claimToken) { IsTravelRequest = false, IsTravelRequestDetail = false };

            // Returns HTML built by PopupManager with both travel request flags off and the
            // session token's two domain values.
            string html = popupCardManager.GetPopupClaimCardDetail(empNo, transNo, claimDesc
                , claimCode, reportType, sessToken.Domain, sessToken.Domain2, false, true, false);
            return html;
        }
    }
}
