/*
 * Code-behind for a grid page where supervisors, admin and hr users review submitted travel
 * expense claims and approve, reject, edit or print them. Row binding formats each row and builds
 * two things per row: an AES-encrypted, semicolon-joined query for the detail popup, and a plain
 * parameter string for printing. The print command encrypts that string into a startup script that
 * opens Receipt.aspx. Approve and reject first resubmit any unsubmitted claim records to the
 * current approvers, then resolve each selected transaction's claim record ids at the approver's
 * level and hand them to the claim provider. Rejection takes two postbacks: btnReject_Click
 * prepares it, and btnConfirm_Click performs it with the reason held in hidReejctReason's hidden
 * field.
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
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Claim.Business;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Web.Core;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Web.Misc.MsgBoxs;


namespace Lorrerex.Solution.Claim.Web.Application
{
    public partial class TravelExpenseApprove : BasePage
    {
        /// <summary>
        /// Assigned only in btnApprove_Click and shared by its resubmit step and its approve loop;
        /// the other handlers build their own local providers.
        /// </summary>
        ClaimProvider _provider;


        /// <summary>
        /// Falls back to an empty string when the request key is absent, so readers never get null.
        /// </summary>
        string AutoClose
        {
            get { return RequestKeys["autoclose"] ?? string.Empty; }
        }


        string Status
        {
            get { return RequestKeys["status"] ?? string.Empty; }
        }


        /// <summary>
        /// The comparison is case-sensitive, so only the exact role strings "admin" and "hr" count.
        /// This flag lifts the level filter when record ids are fetched and bypasses the block on
        /// editing rejected records.
        /// </summary>
        bool IsAdmin
        {
            get { return Credential.Role.Equals("admin") || Credential.Role.Equals("hr"); }
        }


        protected void Page_Unload(object sender, EventArgs e)
        {
        }


        protected void gvExpense_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // Only the PRINT command is handled; its CommandArgument is the parameter string built
            // in gvExpense_RowDataBound.
            if (e.CommandName == "PRINT")
            {
                // The whole parameter string is encrypted and placed right after the '?', so
                // Receipt.aspx receives one opaque query string rather than separate key/value
                // pairs.
                string url = "<script type='text/javascript'>" +
                             "window.open('Receipt.aspx?" + EncryptUtil.AesEncrypt(e.CommandArgument.ToString()) +
                             "', 'Receipt', " +
                             "'height=450,width=680,top=1,left=1,status=yes,resizable=yes,toolbar=no,menubar=yes,location=no,scrollbars=yes');" +
                             "</script>";

                // addTags is false because the string already carries its own script tags; the
                // fixed key "print" lets only one such script register per response.
                Page.ClientScript.RegisterStartupScript(typeof (String), "print", url, false);
            }
        }


        protected void gvExpense_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.Header)
            {
                var chkAll = (CheckBox) e.Row.FindControl("chkAll");

                // Reference the Select All CheckBox and attach the JavaScript function
                if (chkAll != null)
                {
                    // The grid's ClientID is passed so the client-side CheckAll function can find
                    // the row checkboxes inside this grid.
                    chkAll.Attributes.Add("onclick", "CheckAll('" + gvExpense.ClientID + "', this)");
                }
            }

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // The cast requires the grid to be bound to a DataView/DataTable source with the
                // column names used below; any other data item type throws here.
                var dr = (DataRowView) e.Row.DataItem;

                var lblCreationDate = (Label) e.Row.FindControl("lblCreationDate");
                // Each label is filled only when the control exists and the column is non-blank
                // after trimming; otherwise the label keeps whatever text the markup gives it.
                if (lblCreationDate != null && !string.IsNullOrEmpty(dr["CREATE_DATE"].ToTrim()))
                {
                    lblCreationDate.Text = dr["CREATE_DATE"].ToDateTime().ToString("dd/MM/yyyy");
                }

                var lblEmpNo = (Label) e.Row.FindControl("lblEmpNo");
                if (lblEmpNo != null && !string.IsNullOrEmpty(dr["EMP_NO"].ToTrim()))
                {
                    lblEmpNo.Text = dr["EMP_NO"].ToTrim();
                }

                var lblEmpName = (Label) e.Row.FindControl("lblEmpName");
                if (lblEmpName != null && !string.IsNullOrEmpty(dr["EMP_NAME"].ToTrim()))
                {
                    lblEmpName.Text = dr["EMP_NAME"].ToTrim();
                }

                var lblTransNo = (Label) e.Row.FindControl("lblTransNo");
                if (lblTransNo != null && !string.IsNullOrEmpty(dr["TRANS_NO"].ToTrim()))
                {
                    lblTransNo.Text = dr["TRANS_NO"].ToTrim();
                }

                var lblRequestId = (Label) e.Row.FindControl("lblRequestId");
                if (lblRequestId != null && !string.IsNullOrEmpty(dr["TRAVEL_REQ_TRANS_NO"].ToTrim()))
                {
                    lblRequestId.Text = dr["TRAVEL_REQ_TRANS_NO"].ToTrim();
                }

                var lblTotalAmount = (Label) e.Row.FindControl("lblTotalAmount");
                if (lblTotalAmount != null && !string.IsNullOrEmpty(dr["TOTAL"].ToTrim()))
                {
                    // The "#,##0.00" format uses the current culture's separators; for example,
                    // 1234.5 becomes "1,234.50" under an English culture.
                    lblTotalAmount.Text = dr["TOTAL"].ToDouble().ToString("#,##0.00");
                }

                var lblClaimableAmount = (Label) e.Row.FindControl("lblClaimableAmount");
                if (lblClaimableAmount != null && !string.IsNullOrEmpty(dr["ER_AMOUNT"].ToTrim()))
                {
                    lblClaimableAmount.Text = dr["ER_AMOUNT"].ToDouble().ToString("#,##0.00");
                }

                var hplDetail = (HyperLink) e.Row.FindControl("hplDetail");
                if (hplDetail != null)
                {
                    // The order is fixed: GetPopupClaimCardDetail splits on ';' and reads
                    // positions 0 to 5 by index, taking the employee number at index 2 as its
                    // supNo. A value containing ';' would shift every later field.
                    var queries = new List<string>
                             {
                                 dr["TRANS_NO"].ToTrim(),
                                 dr["TRAVEL_REQ_TRANS_NO"].ToTrim(),
                                 dr["EMP_NO"].ToTrim(),
                                 dr["CLAIM_APPROVED"].ToTrim(),
                                 dr["STATUS"].ToTrim(),
                                 Credential.Role
                             };

                    var query = EncryptUtil.AesEncrypt(String.Join(";", queries));
                    // The client popup function receives the encrypted string and forwards it to
                    // the page method named in InitControls through popupPanel.PopupMethod.
                    hplDetail.Attributes.Add("onclick", "javascript:popup(this,\"" + query + "\");");
                }

                var btnPrint = (ImageButton) e.Row.FindControl("btnPrint");
                if (btnPrint != null)
                {
                    // The parameters stay unencrypted here; gvExpense_RowCommand encrypts the
                    // whole string when the button is clicked.
                    var param = new StringBuilder();

                    // Added user role in url to determine the logged user is from admin/employee/approver.
                    param.Append("role=" + Credential.Role);
                    param.Append("&transno=" + dr["TRANS_NO"].ToTrim());
                    param.Append("&requestid=" + dr["TRAVEL_REQ_TRANS_NO"].ToTrim());
                    param.Append("&claimcode=" + dr["CLAIM_CODE"].ToTrim());
                    param.Append("&claimdesc=" + dr["CLAIM_TYPE"].ToTrim());
                    param.Append("&status=" + dr["STATUS"].ToTrim());
                    param.Append("&approved=" + dr["CLAIM_APPROVED"].ToTrim());
                    param.Append("&istravelexpense=" + "true");
                    param.Append("&noprompt=" + "1");

                    btnPrint.CommandName = "PRINT";
                    btnPrint.CommandArgument = param.ToString();
                }
            }
        }


        protected void gvExpense_RowEditing(object sender, GridViewEditEventArgs e)
        {
        }


        protected void gvExpense_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
        }


        protected void gvExpense_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
        }


        protected void gvExpense_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
        }


        protected void btnEdit_Click(object sender, EventArgs e)
        {
            // Column index 3 of the checked rows supplies the transaction numbers; selected[0]
            // becomes transno below.
            List<string> selected = WebUtil.GetSelectedValue(gvExpense, "chkRow", 3);
            if (selected.Count < 1)
            {
                MsgBox.Prompt(Page, String.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "Travel Expense"));
            }
            else if (selected.Count > 1)
            {
                MsgBox.Prompt(Page, String.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "one record only"));
            }
            else
            {
                // The checked row's index selects its DataKeys entry. The positional reads below
                // assume the grid's key order: approved flag, status, employee number, claim code,
                // employee name, claim description, request id.
                int index = WebUtil.GetSelectedRow(gvExpense, "chkRow");
                var dkey = gvExpense.DataKeys[index];
                if (dkey != null)
                {
                    var strApproved = dkey.Values[0].ToTrim();
                    // A non-empty approved value is normalised to its integer text form, so the
                    // "0" comparison below works whatever raw form the key holds.
                    if (!string.IsNullOrEmpty(strApproved)) strApproved = dkey.Values[0].ToInt().ToString(CultureInfo.InvariantCulture);
                    // Editing is refused only when all of these hold: the approved value reads as
                    // false or 0, the token's DisableResubmitRejectedRecord setting is on, and the
                    // user is neither admin nor hr.
                    if (strApproved != null && (strApproved.EqualsIngoreCase("FALSE") || strApproved == "0") && ClaimToken.DisableResubmitRejectedRecord && !IsAdmin)
                    {
                        MsgBox.Prompt(Page, "This claim has been processed and not allowed to edit.");
                        return;
                    }

                    var status = dkey.Values[1].ToTrimUp();
                    var empNo = dkey.Values[2].ToTrimUp();
                    var claimCode = dkey.Values[3].ToTrimUp();
                    var empName = dkey.Values[4].ToTrimUp();
                    var claimDesc = dkey.Values[5].ToTrimUp();
                    var requestId = dkey.Values[6].ToTrimUp();

                    var accessManager = new SupervisorAccessManager(Credential, ClaimToken);
                    // The access manager decides editability from the numeric status and the claim
                    // code; only an editable record is redirected to the input page.
                    bool isEditable = accessManager.IsEditable(status.ToInt(), claimCode);

                    var param = new StringBuilder();

                    // Added user role in url to determine the logged user is from admin/employee/approver.
                    param.Append("role=" + Credential.Role);
                    param.Append("&empno=" + empNo);
                    param.Append("&empname=" + empName);
                    param.Append("&transno=" + selected[0].ToTrim());
                    param.Append("&requestid=" + requestId);
                    param.Append("&claimcode=" + claimCode);
                    param.Append("&claimdesc=" + claimDesc);
                    param.Append("&status=" + status);
                    param.Append("&approved=" + strApproved);

                    if (isEditable)
                    {
                        param.Append("&action=" + "Edit");
                        // The redirect carries the full encrypted parameter set, including
                        // action=Edit, so the input page opens in edit mode for this transaction.
                        Response.Redirect("TravelExpenseInput.aspx?" + EncryptUtil.AesEncrypt(param.ToString()));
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
            var selected = WebUtil.GetSelectedValue(gvExpense, "chkRow", 3);
            // Employee numbers come from the lblEmpNo label in column 5 and are paired with
            // selected by index, so both lists must come from the same checked rows in the same
            // order.
            var empNos = WebUtil.GetSelectedValue(gvExpense, "chkRow", "lblEmpNo", 5);

            if (selected.Count < 1)
            {
                MsgBox.Prompt(Page, String.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "Travel Expense"));
                return;
            }
            // A single draft among the selected claims rejects the whole batch before any change
            // is made.
            if (Handler.HasDraft(selected, false))
            {
                MsgBox.Prompt(Page, String.Format("{0} is not {1}.", "Certain travel expense", "submitted by employee"));
                return;
            }

            // THIS SCOPE IS FOR RESUBMIT RECORD TO THE NEW CURRENT LEVEL APPROVER WHERE THE SUBMITTED INFORMATION IN MSC_CD_CLAIM_RECORD_ID
            var actor = new Actor(Credential.Role, "Approve", null, null);
            _provider = new ClaimProvider(Credential, ClaimToken)
                {
                    Actor = actor,
                    IsTravelExpense = true
                };
            
            var transManager = new TransManager(Credential, ClaimToken);

            // When some selected claims have unsubmitted record ids, the approver list is looked
            // up once, from the first claim's id, employee number and claim code. That same list
            // is reused for every claim resubmitted below.
            List<ClaimItem> claims = Handler.HasUnsubmitted(selected, false);
            if (claims != null && claims.Count > 0)
            {
                var claimCard = new ClaimCardItem
                {
                    Id = claims.First().Id,
                    EmpNo = claims.First().EmpNo,
                    ClaimCode = claims.First().ClaimCode
                };
                var approvers = new TransManager(Credential, ClaimToken).GetApprovers(actor.Role, claimCard, false);
                // Claims with no record ids are skipped. Any stops at the first failed
                // SubmitClaimEdit, so claims after it are not resubmitted and approval does not
                // start.
                if (claims.Where(claim => claim.RecordIds.Any()).Any(claim => !_provider.SubmitClaimEdit(claim.TransNo, claim.RecordIds.ToArray(), approvers)))
                {
                    MsgBox.Prompt(Page, "An unexpected error was caught when resubmit claim record.");
                    return;
                }
            }
            // END - THIS SCOPE IS FOR RESUBMIT RECORD TO THE NEW CURRENT LEVEL APPROVER WHERE THE SUBMITTED INFORMATION IN MSC_CD_CLAIM_RECORD_ID

            for (int i = 0; i < selected.Count; i++)
            {
                var query = new TransQueryItem
                    {
                        EmpNo = empNos[i],
                        SupNo = SignInToken.UserId,
                        TransNo = selected[i].Trim(),
                        IsEnableStandIn = ClaimToken.EnableStandIn,
                        IsTravelExpense = true
                    };

                int currentLevel = transManager.GetCurrentApproverLevel(String.Empty, selected[i].Trim(), true);
                
                List<string> recordIds;
                if (IsAdmin)
                {
                    // Admin and hr users query without a Level, so record ids are not limited to
                    // one approver level.
                    recordIds = transManager.GetClaimRecordId(query);
                }
                else
                {
                    query.Level = currentLevel.ToString(CultureInfo.InvariantCulture);
                    recordIds = transManager.GetClaimRecordId(query);
                }

                // The fallback also runs for admins when their unfiltered query returns nothing;
                // it then sets a level derived with false and queries again.
                if (recordIds.Count < 1)
                {
                    currentLevel = transManager.GetCurrentApproverLevel(String.Empty, selected[i].Trim(), false);
                    query.Level = currentLevel.ToString(CultureInfo.InvariantCulture);
                    recordIds = transManager.GetClaimRecordId(query);
                }

                if (recordIds.Count > 0)
                {
                    // A failure stops the loop: transactions earlier in the batch stay approved
                    // and the grid is not rebound.
                    if (!_provider.ProcessAndApproveClaimCard(selected[i].Trim(), recordIds.ToArray(), SignInToken.UserId))
                    {
                        MsgBox.Prompt(Page, "An unexpected error was caught when approving travel expense record.");
                        return;
                    }
                }
                else
                {
                    MsgBox.Prompt(Page, "No records found.");
                    return;
                }
            }

            // Rebinding before the prompt refreshes the grid so it no longer shows the rows just
            // approved.
            BindData();
            MsgBox.Prompt(Page, "Record has been approved.");
        }


        /// <summary>
        /// Validates the selection and resubmits unsubmitted records as btnApprove_Click does, then
        /// clears the reason textbox; the actual rejection happens in btnConfirm_Click.
        /// </summary>
        protected void btnReject_Click(object sender, EventArgs e)
        {
            var selected = WebUtil.GetSelectedValue(gvExpense, "chkRow", 3);

            if (selected.Count < 1)
            {
                MsgBox.Prompt(Page, String.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "Travel Expense"));
                return;
            }
            if (Handler.HasDraft(selected, false))
            {
                MsgBox.Prompt(Page, String.Format("{0} is not {1}.", "Certain travel expense", "submitted by employee"));
                return;
            }

            // THIS SCOPE IS FOR RESUBMIT RECORD TO THE NEW CURRENT LEVEL APPROVER WHERE THE SUBMITTED INFORMATION IN MSC_CD_CLAIM_RECORD_ID
            var actor = new Actor(Credential.Role, "Approve", null, null);
            // Unlike the approve path, this provider is built from the credential only, without
            // the claim token or the IsTravelExpense flag.
            ClaimProvider provider = new ClaimProvider(Credential)
                {
                    Actor = actor
                };

            List<ClaimItem> claims = Handler.HasUnsubmitted(selected, false);
            if (claims != null && claims.Count > 0)
            {
                var claimCard = new ClaimCardItem
                {
                    Id = claims.First().Id,
                    EmpNo = claims.First().EmpNo,
                    ClaimCode = claims.First().ClaimCode
                };
                var approvers = new TransManager(Credential, ClaimToken).GetApprovers(actor.Role, claimCard, false);
                if (claims.Where(claim => claim.RecordIds.Any()).Any(claim => !provider.SubmitClaimEdit(claim.TransNo, claim.RecordIds.ToArray(), approvers)))
                {
                    MsgBox.Prompt(Page, "An unexpected error was caught when resubmit claim record.");
                    return;
                }
            }
            // END - THIS SCOPE IS FOR RESUBMIT RECORD TO THE NEW CURRENT LEVEL APPROVER WHERE THE SUBMITTED INFORMATION IN MSC_CD_CLAIM_RECORD_ID

            txtRejectReason.Text = "";
        }


        protected void btnConfirm_Click(object sender, EventArgs e)
        {
            // The reason is read from the hidden field, not from txtRejectReason. An empty value
            // skips every rejection and reopens the reason prompt through client script.
            if (!string.IsNullOrEmpty(hidRejectReason.Value))
            {
                var actor = new Actor(Credential.Role, "Reject", null, null);
                var provider = new ClaimProvider(Credential, ClaimToken)
                    {
                        Actor = actor,
                        IsTravelExpense = true
                    };
                var transManager = new TransManager(Credential, ClaimToken);

                var selected = WebUtil.GetSelectedValue(gvExpense, "chkRow", 3);
                var empNos = WebUtil.GetSelectedValue(gvExpense, "chkRow", "lblEmpNo", 5);

                for (int i = 0; i < selected.Count; i++)
                {
                    var query = new TransQueryItem
                        {
                            EmpNo = empNos[i],
                            SupNo = SignInToken.UserId,
                            TransNo = selected[i].Trim(),
                            IsTravelExpense = true,
                            IsEnableStandIn = ClaimToken.EnableStandIn
                        };

                    // Unlike approval, the level is always resolved with false, and there is no
                    // retry when the lookup returns nothing.
                    int currentLevel = transManager.GetCurrentApproverLevel(String.Empty, selected[i].Trim(), false);
                    var search = IsAdmin
                                     ? transManager.GetClaimRecordId(query)
                                     : transManager.GetClaimRecordId(
                                         new TransQueryItem
                                             {
                                                 EmpNo = empNos[i],
                                                 SupNo = SignInToken.UserId,
                                                 TransNo = selected[i].Trim(),
                                                 Level = currentLevel.ToString(CultureInfo.InvariantCulture),
                                                 IsTravelExpense = true,
                                                 IsEnableStandIn = ClaimToken.EnableStandIn
                                             });
                    // The processor's own error message is shown, and the loop stops, leaving
                    // earlier transactions in the batch already rejected.
                    if (!provider.RejectClaimCard(selected[i].Trim(), search.ToArray(), SignInToken.UserId, hidRejectReason.Value))
                    {
                        MsgBox.Prompt(Page, provider.ClaimCardProcessor.ErrorMessage);
                        return;
                    }
                }

                // Clearing the reason means a later confirm needs a new one before anything is
                // rejected again.
                hidRejectReason.Value = "";
                BindData();

                MsgBox.Prompt(Page, "Record has been rejected.");
            }
            else
            {
                MsgBox.Prompt(Page, "Please input reason for reject travel expense.");
                // The startup script calls the client function PromptRejectReason so the user can
                // enter the missing reason.
                Page.ClientScript.RegisterStartupScript(typeof(TravelExpenseApprove), "PromptRejectReason", "<script>PromptRejectReason();</script>");
            }
        }


        void InitControls()
        {
            WebUtil.SetNoCache(this);
            // With no role on the credential, the whole page is hidden and no buttons are wired.
            if (String.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
                return;
            }

            SignInToken.Location = "Approve Travel Expense";
            Credential.LogDateTime = SignInToken.LogDateTime.ToDateTime();

            // Points the popup panel at the static page method below, which the client calls
            // through PageMethods.
            popupPanel.PopupMethod = "PageMethods.GetPopupClaimCardDetail";
            ValidateSupervisorAccess();

            // Approve, Reject and Edit (when visible) are disabled on the client to block double
            // submission. Since a disabled button does not post itself, the postback is raised
            // explicitly through GetPostBackEventReference.
            var disableButtons = "this.disabled=true;" + btnReject.ClientID + ".disabled=true;";
            if (btnEdit.Visible) disableButtons += btnEdit.ClientID + ".disabled=true;";
            btnApprove.Attributes.Add("onclick", "javascript:" + disableButtons + Page.ClientScript.GetPostBackEventReference(btnApprove, ""));
        }


        protected void ValidateSupervisorAccess()
        {
            var manager = new SupervisorAccessManager(Credential, ClaimToken);
            // For example: -1 shows Edit, 0 hides it, and 2 shows it; 3 first calls
            // UpdateSupervisorEditType and then shows it.
            var auth = manager.GetSupervisorEditSetupType(SignInToken.UserId);
            if (auth < 1)
            {
                btnEdit.Visible = (auth != 0);
                return;
            }
            if (auth == 3) manager.UpdateSupervisorEditType();
            btnEdit.Visible = true;
        }


        /// <summary>
        /// EnableSession is required because the method reads the sign-in and claim tokens from
        /// session state.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string GetPopupClaimCardDetail(string qs)
        {
            // Expects the six fields in the order gvExpense_RowDataBound joined them; a shorter
            // array throws when indexed.
            var query = EncryptUtil.AesDecrypt(qs).Split(';');

            var transNo = query[0];
            var requestId = query[1];
            var supNo = query[2];
            var approved = query[3];
            var status = query[4];
            var role = query[5];

            // Both session tokens must be present; a missing SignInToken makes the credential
            // build below throw.
            var signInToken = (SignInToken) HttpContext.Current.Session["SignInToken"];
            var clmToken = (ClaimToken) HttpContext.Current.Session["ClaimToken"];

            var credential = new CredentialToken
                {
                    Company = signInToken.Company,
                    LoginId = signInToken.LoginId,
                    EmpNo = signInToken.EmpNo,
                    EmpName = signInToken.EmpName,
                    Role = signInToken.Role,
                    Period = signInToken.Period,
                    Module = signInToken.Module
                };
            credential.DbType = signInToken.DbType;
            credential.Ip = signInToken.Ip;
            credential.Location = signInToken.Location;

            // The first fragment shows the linked travel request, with the approved argument fixed
            // to "TRUE".
            var preProvider = new PopupManager(credential, clmToken) {IsTravelRequest = true, IsTravelRequestDetail = false};
            var approvedPopup = preProvider.GetPopupClaimCardDetail(supNo, requestId, status, "TRUE", role, signInToken.Domain, signInToken.Domain2, false, true, false);

            var reqProvider = new TravelExpenseProvider(credential, clmToken) {IsTravelRequest = false, IsTravelRequestDetail = true};
            // The second fragment shows the request detail for the same request id.
            var reqPopup = reqProvider.GetPopupClaimCardDetail(supNo, requestId, requestId, status, approved, role, signInToken.Domain, signInToken.Domain2, false, false, false);

            var provider = new TravelExpenseProvider(credential, clmToken) {IsTravelExpense = true, IsTravelRequestDetail = false};
            // The third fragment shows the expense itself, keyed by the transaction number.
            var popup = provider.GetPopupClaimCardDetail(supNo, transNo, requestId, status, approved, role, signInToken.Domain, signInToken.Domain2, false, true, false);

            // The fragments are concatenated in this order (request, request detail, expense) into
            // one HTML string for the popup panel.
            return approvedPopup + reqPopup + popup;
        }
    }
}
