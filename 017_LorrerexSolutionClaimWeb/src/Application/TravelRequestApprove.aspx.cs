/*
 * Code-behind for a Web Forms page where a signed-in approver works through travel requests in the
 * gvRequest grid: print a receipt, open a detail popup, edit one request, or approve or reject the
 * checked rows. Row binding packs each row's values into AES-encrypted strings, which go back to
 * the server through the RowCommand handler, the edit redirect or the static
 * GetPopupClaimCardDetail page method. Approve and reject first resubmit any still-unsubmitted
 * claims among the checked rows, then resolve record ids per transaction by approver level and
 * hand them to ClaimProvider. Rejection takes two postbacks: btnReject prepares the rows and
 * btnConfirm does the work with the reason from hidRejectReason. After either action BindData
 * refreshes the grid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Solution.Claim.Business;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Web.Core;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Solution.Claim.Core.Utils;


namespace Lorrerex.Solution.Claim.Web.Application
{
    public partial class TravelRequestApprove : BasePage
    {
        #region Declaration

        /// <summary>
        /// Set in btnApprove_Click and used both by the resubmit lambdas and by the approval loop
        /// in that handler; the reject handlers build their own local providers instead.
        /// </summary>
        private ClaimProvider _provider;

        /// <summary>
        /// Never null: a missing "autoclose" request key yields an empty string.
        /// </summary>
        private string AutoClose
        {
            get { return RequestKeys["autoclose"] ?? string.Empty; }
        }

        /// <summary>
        /// Never null: a missing "status" request key yields an empty string.
        /// </summary>
        private string Status
        {
            get { return RequestKeys["status"] ?? string.Empty; }
        }

        /// <summary>
        /// Fixed positions passed to WebUtil.GetSelectedValue to pick which value is read from each
        /// checked row; they must follow the grid layout.
        /// </summary>
        private struct Column
        {
            public const int TransNo = 2;
            public const int EmpNo = 3;
        }

        #endregion Declaration

        #region Events Handlers

        protected void Page_Unload(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Handles the print buttons set up in RowDataBound, whose CommandArgument holds a plain
        /// query string.
        /// </summary>
        protected void gvRequest_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "PRINT")
            {
                // The query string is AES-encrypted before it goes into the URL, and Receipt.aspx
                // opens in its own sized popup window.
                string str = String.Format("<script type='text/javascript'>" +
                                           "window.open('Receipt.aspx?{0}', 'Receipt', 'height=450,width=680,top=1,left=1,status=yes,resizable=yes,toolbar=no,menubar=yes,location=no,scrollbars=yes');" +
                                           "</script>", EncryptUtil.AesEncrypt(e.CommandArgument.ToString()));
                // The fixed "print" key means one such script is registered per postback.
                Page.ClientScript.RegisterStartupScript(typeof(string), "print", str, false);

            }
        }

        /// <summary>
        /// The header row is wired for client-side select-all, and data rows fill their labels, the
        /// detail popup key and the print command.
        /// </summary>
        protected void gvRequest_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.Header)
            {
                CheckBox chkAll = (CheckBox)e.Row.FindControl("chkAll");
                if (chkAll != null)
                {
                    // The grid's ClientID is passed so the client CheckAll function can find the
                    // row checkboxes of this grid.
                    chkAll.Attributes.Add("onclick", "CheckAll('" + gvRequest.ClientID + "', this)");
                }
            }

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var rv = (DataRowView)e.Row.DataItem;
                var lblTransNo = (Label)e.Row.FindControl("lblTransNo");
                // Each label is set only when the trimmed source field is non-empty, so blank
                // fields keep whatever text the template gave the label.
                if (lblTransNo != null && !string.IsNullOrEmpty(rv["TRANS_NO"].ToTrim()))
                {
                    lblTransNo.Text = rv["TRANS_NO"].ToTrim();
                }

                var lblEmpNo = (Label)e.Row.FindControl("lblEmpNo");
                if (lblEmpNo != null && !string.IsNullOrEmpty(rv["EMPCODE"].ToTrim()))
                {
                    lblEmpNo.Text = rv["EMPCODE"].ToTrim();
                }

                var lblEmpName = (Label)e.Row.FindControl("lblEmpName");
                if (lblEmpName != null && !string.IsNullOrEmpty(rv["EMP_NAME"].ToTrim()))
                {
                    lblEmpName.Text = rv["EMP_NAME"].ToTrim();
                }

                var lblStartDate = (Label)e.Row.FindControl("lblStartDate");
                if (lblStartDate != null && !string.IsNullOrEmpty(rv["START_DATE"].ToTrim()))
                {
                    // Dates are shown day first, e.g. 5 March 2024 becomes "05/03/2024".
                    lblStartDate.Text = rv["START_DATE"].ToDateTime().ToString("dd/MM/yyyy");
                }

                var lblEndDate = (Label)e.Row.FindControl("lblEndDate");
                if (lblEndDate != null && !string.IsNullOrEmpty(rv["END_DATE"].ToTrim()))
                {
                    lblEndDate.Text = rv["END_DATE"].ToDateTime().ToString("dd/MM/yyyy");
                }

                var lblDeparture = (Label)e.Row.FindControl("lblDeparture");
                if (lblDeparture != null && !string.IsNullOrEmpty(rv["DEPARTURE"].ToTrim()))
                {
                    // Codes are turned into descriptions through the code table kept in
                    // ViewState["VsCode"], so that table must be in view state before rows bind.
                    lblDeparture.Text = DataUtil.GetCodeDesc((DataTable)ViewState["VsCode"],
                        rv["DEPARTURE"].ToTrim());
                }

                var lblDestination = (Label)e.Row.FindControl("lblDestination");
                if (lblDestination != null && !string.IsNullOrEmpty(rv["DESTINATION"].ToTrim()))
                {
                    lblDestination.Text = DataUtil.GetCodeDesc((DataTable)ViewState["VsCode"],
                        rv["DESTINATION"].ToTrim());
                }


                var hplDetail = (HyperLink)e.Row.FindControl("hplDetail");
                if (hplDetail != null)
                {
                    // The five values are joined with ';' in this exact order, because
                    // GetPopupClaimCardDetail splits the decrypted string by position: trans no,
                    // employee code, approved flag, status, role.
                    var kay = new List<string> { rv["TRANS_NO"].ToTrim(), rv["EMPCODE"].ToTrim(), rv["CLAIM_APPROVED"].ToTrim(), rv["STATUS"].ToTrim(), Credential.Role };
                    var key2 = EncryptUtil.AesEncrypt(string.Join(";", kay));
                    hplDetail.Attributes.Add("onclick", "javascript:popup(this,\"" + key2 + "\");");
                }

                ImageButton btn = (ImageButton)e.Row.FindControl("btnPrint");
                if (btn != null)
                {
                    // The query string is left unencrypted here; gvRequest_RowCommand encrypts it
                    // when the button is clicked.
                    StringBuilder sb = new StringBuilder();
                    sb.Append("role=" + Credential.Role);
                    sb.Append("&transno=" + rv["TRANS_NO"].ToTrim());
                    sb.Append("&claimcode=" + rv["MEDICAL_CODE"].ToTrim());
                    sb.Append("&claimdesc=" + rv["CLAIM_TYPE"].ToTrim());
                    sb.Append("&status=" + rv["STATUS"].ToTrim());
                    sb.Append("&approved=" + rv["CLAIM_APPROVED"].ToTrim());
                    sb.Append("&istravelrequest=" + "true");
                    sb.Append("&noprompt=1");
                    btn.CommandName = "PRINT";
                    btn.CommandArgument = sb.ToString();
                }
            }
        }

        protected void gvRequest_RowEditing(object sender, GridViewEditEventArgs e)
        {
        }

        protected void gvRequest_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
        }

        protected void gvRequest_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
        }

        protected void gvRequest_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
        }

        /// <summary>
        /// Edit needs exactly one checked row: zero or several checked rows only produce a prompt.
        /// </summary>
        protected void btnEdit_Click(object sender, EventArgs e)
        {
            var row = WebUtil.GetSelectedValue(gvRequest, "chkRow", Column.TransNo);

            if (row.Count < 1)
                MsgBox.Prompt(this, string.Format(Alert.RequireSelect, "Travel Request"));
            else if (row.Count > 1)
                MsgBox.Prompt(this, string.Format(Alert.RequireSelect, "one record only"));
            else
            {
                // Edit the first row only.
                int rowno = WebUtil.GetSelectedRow(gvRequest, "chkRow");
                // Data keys are read by position, so the order of the grid's DataKeyNames must
                // match the indexes 0 to 7 used below.
                var key = gvRequest.DataKeys[rowno];

                if (key != null)
                {
                    // Data key 0 holds the approved flag. The raw value is compared with "FALSE",
                    // and a non-empty value is normalised through ToInt into an invariant number string.
                    var value = key.Values[0].ToTrim();
                    // For example a stored "1" stays "1" after ToInt, and an empty value stays
                    // empty and is passed on as is in the approved parameter.
                    if (!string.IsNullOrEmpty(value))
                        value = key.Values[0].ToInt().ToString(CultureInfo.InvariantCulture);

                    // The block on editing applies only when the raw flag reads "FALSE" (case
                    // ignored), the resubmit setting is on and the user is not admin or hr.
                    if (value != null && key.Values[0].ToTrim().EqualsIngoreCase("FALSE") && ClaimToken.DisableResubmitRejectedRecord && !IsAdmin)
                    {
                        MsgBox.Prompt(this, "This claim has been processed and not allowed to edit.");
                        return;
                    }
                    var status = key.Values[1].ToTrimUp();
                    var empCode = key.Values[2].ToTrimUp();
                    var claimCode = key.Values[3].ToTrimUp();
                    var empName = key.Values[4].ToTrimUp();
                    var claimDesc = key.Values[5].ToTrimUp();
                    var startDate = key.Values[6].ToTrim();
                    var endDate = key.Values[7].ToTrim();

                    var man = new SupervisorAccessManager(Credential, ClaimToken);
                    // The SupervisorAccessManager decides editability from the numeric status and
                    // the claim code.
                    bool edit = man.IsEditable(status.ToInt(), claimCode);

                    var sb = new StringBuilder();
                    sb.Append("role=" + Credential.Role);
                    sb.Append("&empno=" + empCode);
                    sb.Append("&empname=" + empName);
                    sb.Append("&transno=" + row[0].ToTrim());
                    sb.Append("&claimcode=" + claimCode);
                    sb.Append("&claimdesc=" + claimDesc);
                    sb.Append("&status=" + status);
                    sb.Append("&approved=" + value);
                    // Start and end dates go into the edit query string day first, the same way
                    // the grid shows them.
                    sb.Append("&startdate=" + startDate.ToDateTime().ToString("dd/MM/yyyy"));
                    sb.Append("&enddate=" + endDate.ToDateTime().ToString("dd/MM/yyyy"));

                    if (edit)
                    {
                        sb.Append("&action=" + "Edit");

                        // TravelRequestInput.aspx receives all parameters as one AES-encrypted
                        // query string, with action=Edit added.
                        Response.Redirect("TravelRequestInput.aspx?" + EncryptUtil.AesEncrypt(sb.ToString()));
                    }
                    else
                    {
                        MsgBox.Prompt(this, "Not allowed to edit current record.");
                    }
                }

                MsgBox.Prompt(this, "This claim has been processed and not allowed to edit.");
            }
        }

        private bool IsAdmin
        {
            get
            {
                // The comparison is exact and case-sensitive, so only the role strings "admin" or
                // "hr" count.
                return Credential.Role.Equals("admin") || Credential.Role.Equals("hr");
            }
        }

        protected void btnApprove_Click(object sender, EventArgs e)
        {
            // Both lists are built from the same checked rows and are indexed together by i in the
            // loop below; the employee list comes from the lblEmpNo label.
            var textApprove = WebUtil.GetSelectedValue(gvRequest, "chkRow", Column.TransNo);
            var employee = WebUtil.GetSelectedValue(gvRequest, "chkRow", "lblEmpNo", Column.EmpNo);

            if (textApprove.Count < 1)
            {
                MsgBox.Prompt(this, string.Format(Alert.RequireSelect, "Travel Request"));
            }
            else if (Handler.HasDraft(textApprove, true))
            {
                // If any selected request is still a draft, nothing is approved.
                MsgBox.Prompt(this, string.Format("{0} is not {1}.", "Certain travel request", "submitted by employee"));
            }
            else
            {
                var actor = new Actor(Credential.Role, "Approve");
                _provider = new ClaimProvider(Credential, ClaimToken) { Actor = actor, IsTravelRequest = true };

                // One TransManager serves every selected transaction in the loop.
                var transManager = new TransManager(Credential, ClaimToken);

                //if there are claims where the status is still DRAFT, submit them first.
                List<ClaimItem> lstClaimsInDraft = Handler.HasUnsubmitted(textApprove, true);

                if (lstClaimsInDraft != null && lstClaimsInDraft.Count > 0)
                {
                    ClaimCardItem claimCard = new ClaimCardItem
                    {
                        Id = lstClaimsInDraft.First().Id,
                        EmpNo = lstClaimsInDraft.First().EmpNo,
                        ClaimCode = lstClaimsInDraft.First().ClaimCode
                    };

                    // Approvers are looked up only from the first unsubmitted claim's card, and
                    // that same approver list is reused for every claim being resubmitted.
                    var selectedApprovers = new TransManager(Credential, ClaimToken).GetApprovers(actor.Role, claimCard, false);

                    // Claims without record ids are skipped, and Any stops at the first failed
                    // SubmitClaimEdit, so later claims are not resubmitted once one fails.
                    if (lstClaimsInDraft.Where(claim => claim.RecordIds.Any()).Any(claim => !_provider.SubmitClaimEdit(claim.TransNo, claim.RecordIds.ToArray(), selectedApprovers)))
                    {
                        MsgBox.Prompt(this, "An unexpected error was caught when resubmit claim record.");
                        return;
                    }
                }

                for (int i = 0; i < textApprove.Count; i++)
                {
                    var transQueyObj = new TransQueryItem
                    {
                        EmpNo = employee[i],
                        SupNo = SignInToken.UserId,
                        TransNo = textApprove[i].Trim(),
                        IsEnableStandIn = ClaimToken.EnableStandIn,
                        IsTravelRequest = true
                    };

                    // The level comes from GetCurrentApproverLevel with the flag true; the
                    // fallback below repeats the lookup with false.
                    int currApprLevel = transManager.GetCurrentApproverLevel("", textApprove[i].Trim(), true);

                    List<string> recordids;

                    // Admin and hr users query record ids without a level filter, while other
                    // approvers are limited to the current approver level.
                    if (IsAdmin)
                    {
                        recordids = transManager.GetClaimRecordId(transQueyObj);
                    }
                    else
                    {
                        transQueyObj.Level = currApprLevel.ToString(CultureInfo.InvariantCulture);
                        recordids = transManager.GetClaimRecordId(transQueyObj);
                    }

                    // When the first query finds nothing, the level is looked up again with the
                    // flag false and the query is repeated.
                    if (recordids.Count < 1)
                    {
                        currApprLevel = transManager.GetCurrentApproverLevel("", textApprove[i].Trim(), false);
                        transQueyObj.Level = currApprLevel.ToString(CultureInfo.InvariantCulture);
                        recordids = transManager.GetClaimRecordId(transQueyObj);
                    }

                    if (recordids.Count > 0)
                    {
                        // A failure stops the loop at once; transactions approved in earlier
                        // passes keep their approval and the grid is not rebound.
                        if (!_provider.ProcessAndApproveClaimCard(textApprove[i].Trim(), recordids.ToArray(), SignInToken.UserId))
                        {
                            MsgBox.Prompt(this, "An unexpected error was caught when approving travel request record.");
                            return;
                        }

                        // Add leave mapping for travel request
                        var txtEmpNo = WebUtil.GetGridViewDataKeysValue(gvRequest, "chkRow", 3);
                        // Data key positions 3, 6 and 7 are read for every checked row and indexed
                        // by i, the same as the selected transaction numbers.
                        var txtStartDate = WebUtil.GetGridViewDataKeysValue(gvRequest, "chkRow", 6);
                        var txtEndDate = WebUtil.GetGridViewDataKeysValue(gvRequest, "chkRow", 7);

                        _provider.SetClaimCard(employee[i], txtEmpNo[i], textApprove[i], "");
                        // The approver chain is fetched again for the card just set on the
                        // provider, and its last entry is treated as the final approver.
                        List<Approver> approvers = transManager.GetApprovers(actor.Role, _provider.ClaimCard, true);

                        // Leave is recorded only when a travel leave code is configured and the
                        // signed-in user is that last approver, e.g. the second approver in a
                        // two-level chain.
                        if (!string.IsNullOrEmpty(ClaimToken.TravelLeaveCode) && approvers.Last().EmpNo.Equals(SignInToken.UserId))
                        {
                            Handler.InsertLeave(employee[i], txtStartDate[i].ToDateTime(), txtEndDate[i].ToDateTime(), ClaimToken.TravelLeaveCode, "");
                        }
                    }
                    else
                    {
                        // A transaction with no record ids ends processing with this prompt,
                        // without rebinding the grid.
                        MsgBox.Prompt(this, "No records found.");
                        return;
                    }
                }

                // The grid is rebound only after every selected transaction has been approved.
                BindData();
                MsgBox.Prompt(this, "Record has been approved.");
            }
        }

        /// <summary>
        /// Only checks the selection and resubmits unsubmitted claims; the rejection itself happens
        /// in btnConfirm_Click once a reason has been entered.
        /// </summary>
        protected void btnReject_Click(object sender, EventArgs e)
        {
            var transNo = WebUtil.GetSelectedValue(gvRequest, "chkRow", Column.TransNo);

            if (transNo.Count < 1)
                MsgBox.Prompt(this, string.Format(Alert.RequireSelect, "Travel Request"));
            else if (Handler.HasDraft(transNo, true))
            {
                MsgBox.Prompt(this, string.Format("{0} is not {1}.", "Certain travel request", "submitted by employee"));
            }
            else
            {
                var actor = new Actor(Credential.Role, "Approve");
                // This provider is built from Credential alone, without ClaimToken or the travel
                // request flag that the approve and confirm handlers set.
                var provider = new ClaimProvider(Credential) { Actor = actor };

                //if there are claims where the status is still DRAFT, submit them first.
                List<ClaimItem> lstClaimsInDraft = Handler.HasUnsubmitted(transNo, true);

                if (lstClaimsInDraft != null && lstClaimsInDraft.Count > 0)
                {
                    ClaimCardItem claimCard = new ClaimCardItem
                    {
                        Id = lstClaimsInDraft.First().Id,
                        EmpNo = lstClaimsInDraft.First().EmpNo,
                        ClaimCode = lstClaimsInDraft.First().ClaimCode
                    };

                    // As in approval, the approver list from the first unsubmitted claim is reused
                    // for all of them.
                    var selectedApprovers = new TransManager(Credential, ClaimToken).GetApprovers(actor.Role, claimCard, false);

                    if (lstClaimsInDraft.Where(claim => claim.RecordIds.Any()).Any(claim => !provider.SubmitClaimEdit(claim.TransNo, claim.RecordIds.ToArray(), selectedApprovers)))
                    {
                        MsgBox.Prompt(this, "An unexpected error was caught when resubmit claim record.");
                        return;
                    }
                }

                // Clears the reason box so a reason from an earlier rejection is not shown again.
                txtRejectReason.Text = "";
            }
        }

        protected void btnConfirm_Click(object sender, EventArgs e)
        {
            // The reason is taken from the hidden field, not from txtRejectReason, so the client
            // side must copy it there before posting back.
            if (!string.IsNullOrEmpty(hidRejectReason.Value))
            {
                var actor = new Actor(Credential.Role, "Reject");
                var provider = new ClaimProvider(Credential, ClaimToken) { Actor = actor, IsTravelRequest = true };

                var transManager = new TransManager(Credential, ClaimToken);

                var textApprove = WebUtil.GetSelectedValue(gvRequest, "chkRow", Column.TransNo);
                var employee = WebUtil.GetSelectedValue(gvRequest, "chkRow", "lblEmpNo", Column.EmpNo);

                for (int i = 0; i < textApprove.Count; i++)
                {
                    TransQueryItem transQueryObj = new TransQueryItem
                    {
                        EmpNo = employee[i],
                        SupNo = SignInToken.UserId,
                        TransNo = textApprove[i].Trim(),
                        IsTravelRequest = true,
                        IsEnableStandIn = ClaimToken.EnableStandIn
                    };

                    // Record ids are looked up as in approval, but there is no retry with a second
                    // level lookup when none are found.
                    int currApprLevel = transManager.GetCurrentApproverLevel("", textApprove[i].Trim(), true);

                    List<string> recordids;
                    if (IsAdmin)
                    {
                        recordids = transManager.GetClaimRecordId(transQueryObj);
                    }
                    else
                    {
                        transQueryObj.Level = currApprLevel.ToString(CultureInfo.InvariantCulture);
                        recordids = transManager.GetClaimRecordId(transQueryObj);
                    }

                    // The reason is passed with each rejection; on failure the processor's own
                    // error text is shown and the remaining rows are left untouched.
                    if (!provider.RejectClaimCard(textApprove[i].Trim(), recordids.ToArray(), SignInToken.UserId, hidRejectReason.Value))
                    {
                        MsgBox.Prompt(this, provider.ClaimCardProcessor.ErrorMessage);
                        return;
                    }
                }

                // The hidden reason is cleared so a later confirm cannot reuse it.
                hidRejectReason.Value = "";
                BindData();
                MsgBox.Prompt(this, "Record has been rejected.");
            }
            else
            {
                MsgBox.Prompt(this, "Please input reason for reject travel request.");
                // When the reason is empty, the client PromptRejectReason function is run again
                // through a startup script.
                ClientScript.RegisterStartupScript(typeof(TravelRequestApprove), "PromptRejectReason", "<script>PromptRejectReason();</script>");
            }
        }

        #endregion Events Handlers

        #region Page Deceleration

        /// <summary>
        /// Both dropdowns are bound to the same category table, with CODE as value and DESC as
        /// text.
        /// </summary>
        private void FillDdlCountry()
        {
            var man = new DropDownListManager(Credential, ClaimToken);
            var dt = man.GetCategory("CTY", null);
            BindDdl(ddlDeparture, dt, false, "CODE", "DESC");
            BindDdl(ddlDestination, dt, false, "CODE", "DESC");
        }

        #endregion Page Deceleration

        #region Events Handler
        /// <summary>
        /// Changing either dropdown filter rebinds the grid at once.
        /// </summary>
        protected void ddlDeparture_SelectChanged(object sender, SelectionChangedEventArgs e)
        {
            BindData();
        }

        protected void ddlDestination_SelectChanged(object sender, SelectionChangedEventArgs e)
        {
            BindData();
        }
        #endregion Events Handler

        #region Page Deceleration

        /// <summary>
        /// An empty role hides the whole page; otherwise the sign-in location and log time are
        /// recorded and the buttons are prepared.
        /// </summary>
        private void InitControls()
        {
            WebUtil.SetNoCache(this);

            if (string.IsNullOrEmpty(Credential.Role))
                Page.Visible = false;
            else
            {
                SignInToken.Location = "Approve Travel Request";
                Credential.LogDateTime = SignInToken.LogDateTime.ToDateTime();

                // check popup box
                popupPanel.PopupMethod = "PageMethods.GetPopupClaimCardDetail";

                //check can edit button?
                ValidateSupervisorAccess();
                var sb2 = "this.disabled=true;" + btnReject.ClientID + ".disabled=true;";
                if (btnEdit.Visible) { sb2 += btnEdit.ClientID + ".disabled=true;"; }
                // A click disables Approve, Reject and (when visible) Edit to block a second
                // submit, then starts the postback through GetPostBackEventReference, since a
                // disabled button would not post on its own.
                btnApprove.Attributes.Add("onclick", "javascript:" + sb2 + Page.ClientScript.GetPostBackEventReference(btnApprove, ""));
            }
        }

        /// <summary>
        /// Sets whether btnEdit is shown from the supervisor's edit setup type.
        /// </summary>
        protected void ValidateSupervisorAccess()
        {
            var sm = new SupervisorAccessManager(Credential, ClaimToken);

            int editType = sm.GetSupervisorEditSetupType(SignInToken.UserId);
            if (editType < 1)
            {
                // Below 1, the button is hidden only for exactly 0, e.g. -1 shows it and 0 hides
                // it.
                btnEdit.Visible = editType != 0;
            }
            else
            {
                // Type 3 first triggers UpdateSupervisorEditType; every value of 1 or more shows
                // the button.
                if (editType == 3)
                    sm.UpdateSupervisorEditType();

                btnEdit.Visible = true;
            }
        }
        #endregion Page Deceleration

        /// <summary>
        /// Session access is enabled because this static method has no page instance and reads its
        /// tokens from the session.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string GetPopupClaimCardDetail(string qs)
        {
            string sqs = EncryptUtil.AesDecrypt(qs);
            // The five fields are read by position in the order set in gvRequest_RowDataBound; a
            // string with fewer parts throws on indexing.
            string[] value = sqs.Split(';');
            string transNo = value[0];
            string empNo = value[1];
            string autoApprove = value[2];
            string status = value[3];
            string role = value[4];

            SignInToken sit = (SignInToken)HttpContext.Current.Session["SignInToken"];
            ClaimToken ct = (ClaimToken)HttpContext.Current.Session["ClaimToken"];
            // A credential is rebuilt from the session SignInToken, since the page's Credential
            // property is not reachable from a static method.
            CredentialToken cred = new CredentialToken
                                       {
                                           Company = sit.Company,
                                           LoginId = sit.LoginId,
                                           EmpNo = sit.EmpNo,
                                           EmpName = sit.EmpName,
                                           Role = sit.Role,
                                           Period = sit.Period,
                                           Module = sit.Module,
                                           DbType = sit.DbType,
                                           Ip = sit.Ip,
                                           Location = sit.Location
                                       };

            // The first part comes from PopupManager in travel request mode.
            var pop = new PopupManager(cred, ct) { IsTravelRequest = true, IsTravelRequestDetail = false };

            var t1 = pop.GetPopupClaimCardDetail(empNo, transNo, status, autoApprove, role, sit.Domain, sit.Domain2, false, true, false);

            // The second part comes from TravelExpenseProvider in detail mode, with the
            // transaction number passed twice.
            var tv = new TravelExpenseProvider(cred, ct) { IsTravelRequest = false, IsTravelRequestDetail = true };

            var t2 = tv.GetPopupClaimCardDetail(empNo, transNo, transNo, status, autoApprove, role, sit.Domain, sit.Domain2, false, false, false, null);

            // The two results are joined with request content first, then detail content.
            return t1 + t2;
        }
    }
}
