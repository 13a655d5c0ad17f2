/*
 * Shows claims for the signed-in role in a filterable grid and runs the row actions (edit, delete,
 * submit, withdraw, reject, print) on the rows ticked with the chkRow checkboxes. Row binding
 * turns each data row into labels, approver status, an encrypted detail-popup argument and a print
 * query string, and resolves employee numbers through the Employees list. The action handlers read
 * the selection from the grid's cells and DataKeys, call ClaimProvider or TransManager for each
 * transaction, and rebind the grid after success. Withdraw and reject collect a reason first: a
 * client dialog fills a hidden field, and btnConfirm_Click posts it back. The static
 * GetPopupClaimCardDetail page method serves the detail popup from session tokens alone.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using FlexCel.Core;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared.Handlers;
using static Lorrerex.Shared.Resource;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Solution.Claim.Business;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Core;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;
using MsgBox = Lorrerex.Web.Misc.MsgBoxs.MsgBox;

namespace Lorrerex.Solution.Claim.Web.Application
{
    [RoleAttribute("admin,hr,emp,entry")]
    public partial class ClaimView : BasePage
    {
        #region Properties

        /// <summary>
        /// True for both the "admin" and "hr" roles. The comparison is case-sensitive, so a role
        /// stored in another case counts as neither.
        /// </summary>
        private bool IsAdmin
        {
            get { return Credential.Role.Equals("admin") || Credential.Role.Equals("hr"); }
        }

        private bool IsEntry
        {
            get { return Credential.Role.Equals("entry"); }
        }

        /// <summary>
        /// Approval lookup table passed to TransManager.GetApprovers for every bound row, so it
        /// must be loaded before the grid binds.
        /// </summary>
        private DataTable TransApproval { get; set; }

        /// <summary>
        /// Employee list that SearchEmp uses to turn employee numbers into display names; it must
        /// be set before rows are bound, or SearchEmp fails on a null source.
        /// </summary>
        private IEnumerable<EmpEntity> Employees
        {
            get;
            set;
        }

        /// <summary>
        /// Matches on the trimmed, upper-cased employee number. When nothing matches, it returns a
        /// new entity that carries only the given EmpNo, so name and alias stay unset and callers
        /// never get null.
        /// </summary>
        private EmpEntity SearchEmp(string empNo)
        {
            var emp = Employees.Where(x => x.EmpNo.ToTrim().ToUpper().Equals(empNo.ToTrim().ToUpper()));
            return (emp != null && emp.Any()) ? emp.FirstOrDefault() : new EmpEntity() { EmpNo = empNo };
        }
        #endregion

        #region Events
        protected void Page_Unload(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Handles the print button prepared in gvClaim_RowDataBound. Its CommandArgument is the
        /// plain query string, encrypted here and appended to Receipt.aspx, which a startup script
        /// opens in a separate window.
        /// </summary>
        protected void gvClaim_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "PRINT")
            {
                string Script =
                    "<script type='text/javascript'>window.open('Receipt.aspx?" +
                    EncryptUtil.AesEncrypt(e.CommandArgument.ToString()) +
                    "', 'Receipt', 'height=450,width=680,top=1,left=1,status=yes,resizable=yes,toolbar=no,menubar=yes,location=no,scrollbars=yes');</script>";
                Page.ClientScript.RegisterStartupScript(typeof(string), "print", Script);
            }
        }

        protected void gvClaim_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Wires the header's select-all checkbox to the client CheckAll function, passing the
            // grid's ClientID so the script can find the row checkboxes.
            if (e.Row.RowType == DataControlRowType.Header)
            {
                var chkAll = (CheckBox)e.Row.FindControl("chkAll");
                if (chkAll != null)
                {
                    chkAll.Attributes.Add("onclick", "CheckAll('" + gvClaim.ClientID + "', this)");
                }
            }

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var objRow = (DataRowView)e.Row.DataItem;

                var lblCreationDate = (Label)e.Row.FindControl("lblCreationDate");
                if (lblCreationDate != null && !string.IsNullOrEmpty(objRow["TRANS_NO"].ToTrim()))
                {
                    // The creation date comes from the transaction number, not from a date column.
                    // Every "B" is removed, and the first six characters are parsed as yyMMdd (the
                    // first six characters of the format string), then shown as dd/MM/yyyy. A
                    // number whose leading six characters are not a valid yyMMdd throws here.
                    lblCreationDate.Text = DateTime
                            .ParseExact(objRow["TRANS_NO"].ToTrim().Replace("B", "").Substring(0, 6), "yyMMddHHmmssff".Substring(0, 6), CultureInfo.InvariantCulture)
                            .ToString("dd/MM/yyyy");
                }

                var lblEmpNo = (Label)e.Row.FindControl("lblEmpNo");
                if (lblEmpNo != null && !string.IsNullOrEmpty(objRow["EMPCODE"].ToTrim()))
                {
                    lblEmpNo.Text = objRow["EMPCODE"].ToTrim();
                }

                var lblEmpName = (Label)e.Row.FindControl("lblEmpName");
                if (lblEmpName != null && !string.IsNullOrEmpty(objRow["EMP_NAME"].ToTrim()))
                {
                    lblEmpName.Text = objRow["EMP_NAME"].ToTrim();
                }

                var lblTransNo = (Label)e.Row.FindControl("lblTransNo");
                if (lblTransNo != null && !string.IsNullOrEmpty(objRow["TRANS_NO"].ToTrim()))
                {
                    lblTransNo.Text = objRow["TRANS_NO"].ToTrim();
                }

                var lblClaimCode = (Label)e.Row.FindControl("lblClaimCode");
                if (lblClaimCode != null && !string.IsNullOrEmpty(objRow["CLAIM_TYPE"].ToTrim()))
                {
                    lblClaimCode.Text = objRow["CLAIM_TYPE"].ToTrim();
                }

                var lblTotalAmount = (Label)e.Row.FindControl("lblTotalAmount");
                if (lblTotalAmount != null && !string.IsNullOrEmpty(objRow["TOTAL"].ToTrim()))
                {
                    // Formatted with grouping and two decimals; under a culture that uses comma
                    // grouping, 1234.5 becomes "1,234.50".
                    lblTotalAmount.Text = objRow["TOTAL"].ToDouble().ToString("#,##0.00");
                }

                var lblClaimableAmount = (Label)e.Row.FindControl("lblClaimableAmount");
                if (lblClaimableAmount != null && !string.IsNullOrEmpty(objRow["ER_AMOUNT"].ToTrim()))
                {
                    lblClaimableAmount.Text = objRow["ER_AMOUNT"].ToDouble().ToString("#,##0.00");
                }

                var lblSubmittedBy = (Label)e.Row.FindControl("lblSubmittedBy");
                if (lblSubmittedBy != null && !string.IsNullOrEmpty(objRow["SUBMITTED_BY"].ToTrim()))
                {
                    string empNo = objRow["SUBMITTED_BY"].ToTrim();
                    // SearchEmp falls back to an entity holding only the number, so an unknown
                    // submitter still renders through PreviewEmpName with empty name and alias.
                    lblSubmittedBy.Text = PreviewEmpName(empNo, SearchEmp(empNo).EmpName, SearchEmp(empNo).EmpAlias);
                }

                var lblSubmissionDate = (Label)e.Row.FindControl("lblSubmissionDate");
                if (lblSubmissionDate != null && !string.IsNullOrEmpty(objRow["SUBMITTED_DATE"].ToTrim()))
                {
                    lblSubmissionDate.Text = objRow["SUBMITTED_DATE"].ToDateTime().ToString("dd/MM/yyyy");
                }

                var lblLastActionBy = (Label)e.Row.FindControl("lblLastActionBy");
                if (lblLastActionBy != null && !string.IsNullOrEmpty(objRow["LAST_ACTION_BY"].ToTrim()))
                {
                    string empNo = objRow["LAST_ACTION_BY"].ToTrim();
                    lblLastActionBy.Text = PreviewEmpName(empNo, SearchEmp(empNo).EmpName, SearchEmp(empNo).EmpAlias);
                }

                var lblLastActionDate = (Label)e.Row.FindControl("lblLastActionDate");
                if (lblLastActionDate != null && !string.IsNullOrEmpty(objRow["APPROVED_DATE"].ToTrim()))
                {
                    lblLastActionDate.Text = FormatUtil.GetDateTimeFormat(objRow["APPROVED_DATE"].ToDateTime(), "dd/MM/yyyy");
                }

                var asApprover = (BaseApprovalStatus)e.Row.FindControl("asApprover");
                // Approvers are shown only for submitted rows whose STATUS is not "100".
                if (asApprover != null && (!string.IsNullOrEmpty(objRow["SUBMITTED_BY"].ToTrim()) && objRow["STATUS"].ToTrim() != "100"))
                {
                    int firstId = objRow["FIRST_ID"].ToInt();

                    // Any exception while loading approvers is swallowed, so the row still
                    // renders, just without approver status.
                    try
                    {
                        var approvers = new TransManager(Credential).GetApprovers(Credential.Role, objRow["CLAIM_TYPE"].ToTrim(), objRow["EMPCODE"].ToTrim(), firstId, false, TransApproval);
                        asApprover.Approvers = approvers;
                        asApprover.IsUsedEmpAlias = ClaimToken.ShowAlias == "1";
                        asApprover.ReBindData();
                    }
                    catch { }
                }

                var hplDetail = (HyperLink)e.Row.FindControl("hplDetail");
                if (hplDetail != null)
                {
                    // Field order matters: GetPopupClaimCardDetail splits this string on ";" and
                    // reads transaction number, employee, approval flag and status by position. It
                    // ignores the trailing role and takes the role from the session instead.
                    var lstPar = new List<string> { objRow["TRANS_NO"].ToTrim(), objRow["EMPCODE"].ToTrim(), objRow["CLAIM_APPROVED"].ToTrim(), objRow["STATUS"].ToTrim(), Credential.Role };
                    string Par = EncryptUtil.AesEncrypt(string.Join(";", lstPar));
                    hplDetail.Attributes.Add("onclick", "javascript:popup(this,\"" + Par + "\");");
                }

                var btnPrint = (ImageButton)e.Row.FindControl("btnPrint");
                if (btnPrint != null)
                {
                    // The query string is kept unencrypted in CommandArgument. gvClaim_RowCommand
                    // encrypts it when the button is clicked.
                    var strBuilder = new StringBuilder();
                    strBuilder.Append("role=" + Credential.Role);
                    strBuilder.Append("&transno=" + objRow["TRANS_NO"].ToTrim());
                    strBuilder.Append("&claimcode=" + objRow["MEDICAL_CODE"].ToTrim());
                    strBuilder.Append("&claimdesc=" + objRow["CLAIM_TYPE"].ToTrim());
                    strBuilder.Append("&status=" + objRow["STATUS"].ToTrim());
                    strBuilder.Append("&approved=" + objRow["CLAIM_APPROVED"].ToTrim());
                    strBuilder.Append("&noprompt=1");

                    btnPrint.CommandName = "PRINT";
                    btnPrint.CommandArgument = strBuilder.ToString();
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

        protected void btnQuery_Click(object sender, EventArgs e)
        {
            BindData();
        }

        protected void btnEdit_Click(object sender, EventArgs e)
        {
            // Values come from cell index 3 of each ticked row and are later used as transaction
            // numbers; exactly one row must be ticked to edit.
            var selectedItems = WebUtil.GetSelectedValue(gvClaim, "chkRow", 3);
            if (selectedItems.Count < 1)
                MsgBox.Prompt(Page, string.Format(Alert.RequireSelect, "Claim"));
            else if (selectedItems.Count > 1)
                MsgBox.Prompt(Page, string.Format(Alert.RequireSelect, "one record only"));
            else
            {
                var selected = WebUtil.GetSelectedRow(gvClaim, "chkRow");
                var dataKey = gvClaim.DataKeys[selected];

                if (dataKey != null)
                {
                    // DataKeys slot 0 holds the claim's approval flag as text ("TRUE"/"FALSE").
                    // Slots 1 to 5 are read below by position, and "STATUS_CODE" by name, so the
                    // grid's DataKeyNames order must match.
                    string isRejected = dataKey.Values[0].ToTrim();
                    // A "FALSE" flag blocks non-admins when resubmitting rejected records is
                    // disabled; a "TRUE" flag blocks admins when edit/delete of processed claims
                    // is disabled.
                    if (isRejected != null && isRejected.EqualsIngoreCase("FALSE") && ClaimToken.DisableResubmitRejectedRecord && !IsAdmin)
                    {
                        MsgBox.Prompt(Page, "This claim has been processed and not allowed to edit.");
                        return;
                    }
                    if (isRejected != null && isRejected.EqualsIngoreCase("TRUE") &&
                        !this.ClaimToken.EnableEditDeleteClaim && IsAdmin)
                    {
                        MsgBox.Prompt(Page, "This claim has been processed and not allowed to edit.");
                        return;
                    }
                    // Any non-empty STATUS_CODE blocks editing, whatever the role.
                    if (!string.IsNullOrEmpty(dataKey.Values["STATUS_CODE"].ToTrim()))
                    {
                        MsgBox.Prompt(Page, "This claim has been processed and not allowed to edit.");
                        return;
                    }

                    string status = dataKey.Values[1].ToTrimUp();
                    string empNo = dataKey.Values[2].ToTrimUp();
                    string claimCode = dataKey.Values[3].ToTrimUp();
                    string empName = dataKey.Values[4].ToTrimUp();
                    string claimDesc = dataKey.Values[5].ToTrimUp();

                    var strBuilder = new StringBuilder();
                    strBuilder.Append("role=" + Credential.Role);
                    strBuilder.Append("&empno=" + empNo);
                    strBuilder.Append("&empname=" + empName);
                    strBuilder.Append("&transno=" + selectedItems[0].ToTrim());
                    strBuilder.Append("&claimcode=" + claimCode);
                    strBuilder.Append("&claimdesc=" + claimDesc);
                    strBuilder.Append("&status=" + status);
                    strBuilder.Append("&approved=" + isRejected);

                    // Routing order: a false approval flag opens the input page in Resubmit mode.
                    // Otherwise an empty status or an admin role opens Edit mode. Otherwise Edit
                    // is allowed only if employee editing is enabled and GetClaimEditStatus
                    // returns true for the transaction.
                    if (!string.IsNullOrEmpty(isRejected) && !isRejected.ToBoolean())
                    {
                        strBuilder.Append("&action=Resubmit");
                        Response.Redirect("ClaimInput.aspx?" + EncryptUtil.AesEncrypt(strBuilder.ToString()));
                    }
                    else if (string.IsNullOrEmpty(status) || IsAdmin)
                    {
                        strBuilder.Append("&action=Edit");
                        Response.Redirect("ClaimInput.aspx?" + EncryptUtil.AesEncrypt(strBuilder.ToString()));
                    }
                    else if (ClaimToken.EnableEmployeeEditClaim)
                    {
                        bool notAllow = new MedicalHandler(Credential).GetClaimEditStatus(selectedItems[0].Trim(), false);
                        if (notAllow)
                        {
                            strBuilder.Append("&action=Edit");
                            Response.Redirect("ClaimInput.aspx?" + EncryptUtil.AesEncrypt(strBuilder.ToString()));
                        }
                    }
                }
                // Response.Redirect ends the request by default, so this prompt is reached only
                // when none of the branches above redirected, or the DataKey was null.
                MsgBox.Prompt(Page, "This claim has been processed and not allowed to edit.");
            }
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            // The Actor carries the role and action name into ClaimProvider for the removals
            // below.
            var actor = new Actor(Credential.Role, "Delete");
            var pvd = new ClaimProvider(Credential) { Actor = actor };
            var selectedItems = WebUtil.GetSelectedValue(gvClaim, "chkRow", 3);

            if (selectedItems.Count < 1)
            {
                MsgBox.Prompt(Page, string.Format(Alert.RequireSelect, "Claim"));
                return;
            }

            // Any stops at the first RemoveClaim that returns false, so later selections are not
            // attempted and the grid is not rebound; the provider's card-processor message is
            // shown.
            if (selectedItems.Any(transNo => !pvd.RemoveClaim(transNo)))
            {
                MsgBox.Prompt(Page, pvd.ClaimCardProcessor.ErrorMessage);
            }
            else
            {
                BindData();
                MsgBox.Prompt(Page, "Record has been deleted.");
            }
        }

        protected void btnWithdraw_OnClick(object sender, EventArgs e)
        {
            var selectedItems = WebUtil.GetSelectedValue(gvClaim, "chkRow", 3);
            if (selectedItems.Count < 1)
            {
                MsgBox.Prompt(Page, string.Format(Alert.RequireSelect, "Claim"));
                return;
            }

            // When a reason is required, the dialog is opened on the client and the actual
            // withdrawal happens on the confirm postback; otherwise it runs at once with no
            // reason.
            if (ClaimToken.EnableWithdrawReason)
            {
                txtWithdrawReason.Text = "";
                ClientScript.RegisterStartupScript(typeof(ClaimView), "ProptWithdrawReason", "<script>PromptWithdrawReason();</script>");
            }
            else
                Withdraw();
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            var selectedItems = WebUtil.GetSelectedValue(gvClaim, "chkRow", 3);
            var selectedIndexItems = WebUtil.GetSelectedIndex(gvClaim, "chkRow");

            if (selectedItems.Count < 1)
            {
                MsgBox.Prompt(Page, string.Format(Alert.RequireSelect, "Claim"));
                return;
            }

            var currentRecordSubmittedCount = 0;
            // Checks every selected row before submitting any. A positive DataKeys slot 1 value
            // marks a claim that is not a draft. The counter walks selectedItems in step with the
            // selected indexes, so it names the offending transaction, assuming both lists come
            // back in the same row order.
            foreach (var dataKey in from index in selectedIndexItems
                                    select gvClaim.DataKeys[index])
            {
                if (dataKey != null)
                {
                    int? totalSubmitted = dataKey.Values[1].ToIntNull();
                    if (totalSubmitted > 0)
                    {
                        MsgBox.Prompt(Page, string.Format("{0} is not {1}.", selectedItems[currentRecordSubmittedCount].Trim(), "draft claim"));
                        return;
                    }
                }
                currentRecordSubmittedCount++;
            }

            // Submit actor carrying the extra "0" argument, shared by every SubmitClaim call
            // below.
            var actor = new Actor(Credential.Role, "Submit", "0");
            var pvd = new ClaimProvider(Credential) { Actor = actor };

            // Submission stops at the first failure. The message joins the provider error, the
            // card-processor error and the shared resource error text with spaces, so empty parts
            // leave only extra spaces.
            if (selectedItems.Any(transNo => !pvd.SubmitClaim(transNo)))
            {
                var errMsg = new List<string>
				             	{
				             		pvd.ErrMsg,
									pvd.ClaimCardProcessor.ErrorMessage,
				             		Resource.Variable.ErrorMessage
				             	};
                MsgBox.Prompt(Page, string.Format("Error Caught when {0} : {1}", "Submit Claim", string.Join(" ", errMsg)));
            }
            else
            {
                BindData();
                MsgBox.Prompt(Page, "Record has been submitted.");
            }
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Only opens the reject-reason dialog; the rejection itself runs in btnConfirm_Click once
        /// the hidden reason field is posted.
        /// </summary>
        protected void btnReject_Click(object sender, EventArgs e)
        {
            var selectedItems = WebUtil.GetSelectedValue(gvClaim, "chkRow", 3);
            if (selectedItems.Count < 1)
            {
                MsgBox.Prompt(Page, string.Format(Alert.RequireSelect, "Claim"));
                return;
            }
            txtRejectReason.Text = "";
            ClientScript.RegisterStartupScript(typeof(ClaimView), "PromptRejectReason", "<script>PromptRejectReason();</script>");

        }

        /// <summary>
        /// The confirm button is shared by both dialogs. For "emp" and "entry" users with
        /// pending-claim withdrawal enabled, it always withdraws; for everyone else it rejects.
        /// </summary>
        protected void btnConfirm_Click(object sender, EventArgs e)
        {
            if (ClaimToken.EnableWithdrawPendingClaim && (Credential.Role == "emp" || Credential.Role == "entry"))
            {
                Withdraw();
                return;
            }
            // An empty reason re-prompts and reopens the dialog instead of rejecting.
            if (!string.IsNullOrEmpty(hidRejectReason.Value))
            {
                var actor = new Actor(Credential.Role, "Reject");
                var pvd = new ClaimProvider(Credential) { Actor = actor };
                var transManager = new TransManager(Credential, ClaimToken);

                var selectedItems = WebUtil.GetSelectedValue(gvClaim, "chkRow", 3);
                // Employee numbers are read from the lblEmpNo label in column 5 and paired with
                // transaction numbers by index, so both lists must have the same length and order.
                var selectedEmps = WebUtil.GetSelectedValue(gvClaim, "chkRow", "lblEmpNo", 5);
                for (int i = 0; i < selectedItems.Count; i++)
                {
                    var item = new TransQueryItem
                    {
                        IsEnableStandIn = ClaimToken.EnableStandIn,
                        TransNo = selectedItems[i].Trim(),
                        EmpNo = selectedEmps[i],
                        SupNo = SignInToken.UserId
                    };
                    var recIds = transManager.GetClaimRecordId(item);

                    // Stops at the first failed rejection; earlier rows in the loop have already
                    // been processed and the grid is not rebound.
                    if (!pvd.RejectClaim(selectedItems[i].Trim(), recIds.ToArray(), SignInToken.UserId, hidRejectReason.Value))
                    {
                        MsgBox.Prompt(Page, pvd.ClaimCardProcessor.ErrorMessage);
                        return;
                    }
                }

                // The hidden reason is cleared only after every row succeeds, so a failed run
                // keeps it for the next confirm.
                hidRejectReason.Value = "";
                BindData();
                MsgBox.Prompt(Page, "Record has been rejected.");
            }
            else
            {
                MsgBox.Prompt(Page, string.Format(Alert.RequireInput, "RejectReason"));
                ClientScript.RegisterStartupScript(typeof(ClaimView), "PromptRejectReason", "<script>PromptRejectReason();</script>");
            }
        }

        protected void btnAddNew_OnClick(object sender, EventArgs e)
        {
            Response.Redirect("ClaimSelect.aspx?" + EncryptUtil.AesEncrypt("role=" + Credential.Role));
        }

        protected void ddlClaimCode_SelectChanged(object sender, SelectionChangedEventArgs e)
        {
            BindData();
        }

        protected void ddlPeriodYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        protected void ddlStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }
        #endregion

        #region Methods

        private void SyncSubmittedDate()
        {
            var manager = new MedicalHandler(Credential);
            manager.SyncSubmittedDate();
        }

        /// <summary>
        /// Shared by the withdraw button, when no reason is needed, and the confirm button. When a
        /// reason is required and the hidden field is empty, it re-prompts and returns before
        /// touching any claim.
        /// </summary>
        private void Withdraw()
        {
            string withdrawReason = string.Empty;
            if (ClaimToken.EnableWithdrawReason)
            {
                if (!string.IsNullOrEmpty(hidWithdrawReason.Value))
                    withdrawReason = hidWithdrawReason.Value;
                else
                {
                    MsgBox.Prompt(Page, string.Format(Alert.RequireInput, "WithdrawReason"));
                    ClientScript.RegisterStartupScript(typeof(ClaimView), "PromptWithdrawReason", "<script>PromptWithdrawReason();</script>");
                    return;
                }
            }

            var actor = new Actor(Credential.Role, "Withdraw");
            var pvd = new ClaimProvider(Credential) { Actor = actor };

            var transManager = new TransManager(Credential, ClaimToken);

            var selectedItems = WebUtil.GetSelectedValue(gvClaim, "chkRow", 3);
            var selectedEmps = WebUtil.GetSelectedValue(gvClaim, "chkRow", "lblEmpNo", 5);
            // Same per-row pattern as rejection: the transaction and employee lists are paired by
            // index, record ids come from TransManager, and the loop stops at the first
            // WithdrawClaim failure.
            for (int i = 0; i < selectedItems.Count; i++)
            {
                var item = new TransQueryItem
                {
                    IsEnableStandIn = ClaimToken.EnableStandIn,
                    TransNo = selectedItems[i].Trim(),
                    EmpNo = selectedEmps[i],
                    SupNo = SignInToken.UserId
                };
                var recIds = transManager.GetClaimRecordId(item);

                if (!pvd.WithdrawClaim(selectedItems[i].Trim(), recIds.ToArray(), SignInToken.UserId, hidWithdrawReason.Value))
                {
                    MsgBox.Prompt(Page, pvd.ClaimCardProcessor.ErrorMessage);
                    return;
                }
            }

            hidWithdrawReason.Value = "";
            BindData();
            MsgBox.Prompt(Page, "Record has been withdrawn.");
        }

        /// <summary>
        ///   Used to get claim code.
        /// </summary>
        private void FillDdlClaimCode()
        {
            var manager = new DropDownListManager(Credential, ClaimToken);
            // Loads "MED" categories and binds CODE as the value and DESC as the text of the
            // multi-select filter.
            DataTable dtClaimCode = manager.GetCategory("MED", null, null, true);
            BindDdl(ddlClaimCode, dtClaimCode, false, "CODE", "DESC");
        }

        /// <summary>
        ///   Used to get preiod year.
        /// </summary>
        private void FillDdlPeriodYear()
        {
            // Adds years in ascending order ending at the sign-in year. With PeriodYearCount 3 and
            // year Y, i runs 2, 1, 0, giving Y-2, Y-1 and Y, and Y is then selected.
            int currentYear = SignInToken.Year.ToInt();

            for (int i = ClaimToken.PeriodYearCount - 1; i >= 0; i--)
            {
                ddlPeriodYear.Items.Add((currentYear - i).ToTrim());
            }

            ddlPeriodYear.SelectedValue = currentYear.ToTrim();
        }

        /// <summary>
        ///   Used to get status.
        /// </summary>
        private void FillDdlStatus()
        {
            BindDdl(ddlStatus, Resource.GetClaimStatus, false);
            // The "- ALL -" entry has an empty value and goes first so it is the default. The
            // extra statuses W, AP and ANP are appended only when their token switches are on.
            ddlStatus.Items.Insert(0, new ListItem("- ALL -", ""));

            if (ClaimToken.EnableWithdrawPendingClaim)
                ddlStatus.Items.Add(new ListItem("Withdrawn", "W"));
            if (ClaimToken.PeriodFilter)
            {
                ddlStatus.Items.Add(new ListItem("Approved and Paid", "AP"));
                ddlStatus.Items.Add(new ListItem("Approved not Paid", "ANP"));
            }
        }

        /// <summary>
        /// A blank role hides the whole page instead of redirecting. Otherwise button visibility
        /// follows role and token switches: submit for non-admins only when self-selected approval
        /// level is 0, reject for admins when rejecting approved claims is enabled, and withdraw
        /// for "emp" and "entry" when pending withdrawal is enabled.
        /// </summary>
        private void InitControls()
        {
            WebUtil.SetNoCache(this);
            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
            }
            else
            {
                SignInToken.Location = "View Claim";

                Credential.LogDateTime = SignInToken.LogDateTime.ToDateTime();

                btnDelete.OnClientClick = "return confirm('Are you sure you want to delete?');";

                btnSubmit.Visible = !IsAdmin && ClaimToken.SelfSelectApprovalLevel == 0;
                btnReject.Visible = IsAdmin && ClaimToken.EnableRejectApprovedClaim;
                btnWithdraw.Visible = ClaimToken.EnableWithdrawPendingClaim && (Credential.Role == "emp" || Credential.Role == "entry");

                // Points the popup panel at the static page method below, which the client calls
                // through PageMethods with the encrypted argument built in gvClaim_RowDataBound.
                popupPanel.PopupMethod = "PageMethods.GetPopupClaimCardDetail";
            }
        }

        /// <summary>
        /// Being static, this page method has no page instance, so it rebuilds a CredentialToken
        /// from the session's SignInToken and needs both "SignInToken" and "ClaimToken" in session.
        /// It decrypts the argument and reads the first four ";"-separated fields by position;
        /// fewer fields throw. Changing the period in the popup is enabled only for "hr" and
        /// "admin" when the token allows it, and the returned value is the HTML produced by
        /// PopupManager.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string GetPopupClaimCardDetail(string qs)
        {
            string[] tmp = EncryptUtil.AesDecrypt(qs).Split(';');
            string tnsNo = tmp[0];
            string empNo = tmp[1];
            string clmAprd = tmp[2];
            string status = tmp[3];
            var sessionToken = (SignInToken)HttpContext.Current.Session["SignInToken"];
            string userRole = sessionToken.Role;
            var credential = new CredentialToken
            {
                Company = sessionToken.Company,
                LoginId = sessionToken.LoginId,
                EmpNo = sessionToken.EmpNo,
                EmpName = sessionToken.EmpName,
                Role = sessionToken.Role,
                Period = sessionToken.Period,
                Module = sessionToken.Module,
                DbType = sessionToken.DbType,
                Ip = sessionToken.Ip,
                Location = sessionToken.Location
            };
            var token = (ClaimToken)HttpContext.Current.Session["ClaimToken"];

            var manager = new PopupManager(credential, token);
            bool enableChangePeriod = token.ChangePeriod && (sessionToken.Role == "hr" || sessionToken.Role == "admin");
            string html = manager.GetPopupClaimCardDetail(empNo, tnsNo, status, clmAprd, userRole, sessionToken.Domain, sessionToken.Domain2, false, true, enableChangePeriod);
            return html;
        }
        #endregion
    }
}
