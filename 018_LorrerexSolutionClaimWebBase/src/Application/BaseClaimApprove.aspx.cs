/*
 * Runs the claim approval page for the admin, hr and sup roles. It lists claim cards waiting for
 * the signed-in approver and lets them filter, page, print, open a detail popup, edit one claim,
 * or approve or reject several at once. Every listing goes through BindData, which builds a
 * TransQueryItem from the session tokens, the data-filter control and the drop-downs, then hands
 * it to MedicalHandler. Approve and reject first resubmit any selected claims that are still
 * unsubmitted, then walk the selected transaction numbers, resolve their record ids through
 * TransManager and pass them to ClaimProvider. Row binding encrypts per-row parameters that the
 * print command and the static page method GetPopupClaimCardDetail later decrypt, so the field
 * order must match on both sides.
 */
namespace Lorrerex.Solution.Claim.Web.Base.Application
{
    #region using directives

    using System;
    using System.Data;
    using System.Linq;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;
    using System.Web.Services;
    using Claim.Core;
    using Claim.Core.Interfaces;
    using Claim.Core.Items;
    using Claim.Core.Utils;
    using Core;
    using Core.Utils;
    using Claim.Core.Tokens;
    using Claim.Business;
    using Claim.Business.Handlers;
    using Claim.Business.Managers;
    using Lorrerex.Misc;
    using Misc.Utils;
    using Shared.Items;
    using Shared.Managers;
    using Shared.Managers.Approval;
    using Shared.Params;
    using Shared.Tokens;
    using Lorrerex.Solution.Shared.Handlers;
    using Lorrerex.Solution.Web.Base.Controls;
    using Lorrerex.Web.Misc.MsgBoxs;
    using Controls;
    using Lorrerex.Web.Misc;
    using Messages = Lorrerex.Shared.Resource.Messages;
    using ApprovalHandler = Lorrerex.Solution.Shared.Handlers.ApprovalHandler;

    #endregion using directives

    /// <summary>
    /// Page code-behind whose Credential, ClaimToken, SignInToken, Handler and RequestKeys members
    /// are inherited from BasePage. Nearly every handler reads the role and user id from these
    /// tokens, so they must be populated before any event runs.
    /// </summary>
    public class BaseClaimApprove : BasePage
    {
        #region Controls

        protected ScriptManager ScriptManager1;
        /// <summary>
        /// Holds the reject reason that is passed to RejectClaimCard. It is set from txtReason in
        /// btnReject_Click and emptied after a successful reject.
        /// </summary>
        protected HiddenField hidRejectReason;
        /// <summary>
        /// Declared as a plain UserControl but always cast to BaseDataFilter here, so the cast
        /// throws if the markup places any other control under this id.
        /// </summary>
        protected UserControl dfMapping;
        protected Label lblClaimCode;
        /// <summary>
        /// Multi-select whose Values property is a comma-separated string. BindData splits it into
        /// the ClaimCodes list and sends null when nothing is selected, meaning no claim code
        /// filter.
        /// </summary>
        protected Lorrerex.Web.Controls.BaseUiMultiSelect ddlClaimCode;
        protected Label lblLevel;
        protected DropDownList ddlLevel;
        protected Label lblRole;
        protected DropDownList ddlRole;
        protected Lorrerex.Web.Controls.BaseCustomTextBox txtTransNo;
        protected Button btnQuery;
        protected Lorrerex.Web.Controls.BaseCustomTextBox txtFilter;
        protected GridView gvClaim;
        protected Lorrerex.Web.Controls.BaseCustomPager pager;
        protected Button btnEdit;
        protected Button btnApprove;
        protected Button btnReject;
        /// <summary>
        /// Its PopupMethod is set in InitControls to the static page method at the bottom of this
        /// class, which renders the claim card detail.
        /// </summary>
        protected BasePopupPanel popupPanel;
        protected Lorrerex.Web.Controls.BaseUiDialog udRejectReason;
        protected TextBox txtRejectReason;
        protected TextBox txtReason;
        protected Button btnConfirm;

        #endregion Controls

        #region Data

        private string AutoClose
        {
            // Returns the query key's value, or an empty string when the key is absent, so callers
            // never see null.
            get { return this.RequestKeys["autoclose"] ?? string.Empty; }
        }
        private string Status
        {
            get { return this.RequestKeys["status"] ?? string.Empty; }
        }
        private bool IsAdmin
        {
            // Case-sensitive comparison of the role code. Only admin and hr count, so a sup user
            // is never treated as admin. Admin users get no approver-level filter, and the level
            // and role drop-downs are hidden for them.
            get { return Credential.Role.Equals("admin") || Credential.Role.Equals("hr"); }
        }

        #endregion Data

        #region Constructors

        #endregion Constructors

        #region Event Handlers

        /// <summary>
        /// Runs before Page_Load and configures the data filter's module, flow type and grouping so
        /// the filter is ready when Page_Load binds it or inspects its postbacks.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            // Overwritten on every request, postbacks included, with the current local time to the
            // second.
            HttpContext.Current.Session["unikey"] = System.DateTime.Now.ToString("yyyyMMddHHmmss");

            ((BaseDataFilter)dfMapping).ModuleToken = ClaimToken;
            ((BaseDataFilter)dfMapping).FlowType = "claim";
            ((BaseDataFilter)dfMapping).MapFieldGroupingSetting = this.GetGrouping("");
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();
            // Only these three role codes get a working page. Any other role, including an empty
            // one, leaves the whole page invisible.
            switch (Credential.Role)
            {
                case "admin":
                case "hr":
                case "sup":
                    if (!Page.IsPostBack)
                    {
                        ((BaseDataFilter)dfMapping).BindData();
                        FillDdlClaimCode();
                        FillDdlLevel();
                        FillDdlRole();
                        BindData();
                    }
                    else
                    {
                        if (((BaseDataFilter)dfMapping).IsPostBackGrouping()) ((BaseDataFilter)dfMapping).BindEmpLookUp();
                        if (((BaseDataFilter)dfMapping).IsPostBackStandIn())
                        {
                            FillDdlLevel();
                            ((BaseDataFilter)dfMapping).BindEmpLookUp();
                        }

                        // Only postbacks raised by the data filter rebind here. Buttons,
                        // drop-downs and the pager rebind in their own handlers, so a rebind here
                        // would bind twice.
                        if (((BaseDataFilter)dfMapping).IsPostBackGrouping() || ((BaseDataFilter)dfMapping).IsPostBackEmpLookUp() || ((BaseDataFilter)dfMapping).IsPostBackStandIn()) BindData();
                    }
                    break;
                default:
                    Page.Visible = false;
                    break;
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        protected void gvClaim_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // The command argument is the plain query string built in gvClaim_RowDataBound. It is
            // AES-encrypted here and opened in a Receipt.aspx popup through a startup script that
            // runs when the page reloads.
            if (e.CommandName == "PRINT")
            {
                string js = "<script type='text/javascript'>" +
                            "window.open('Receipt.aspx?" + EncryptUtil.AesEncrypt(e.CommandArgument.ToString()) + "', 'Receipt', 'height=450,width=680,top=1,left=1,status=yes,resizable=yes" +
                            ",toolbar=no,menubar=yes,location=no,scrollbars=yes');" +
                            "</script>";
                Page.ClientScript.RegisterStartupScript(typeof(string), "print", js, false);
            }
        }

        protected void gvClaim_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.Header)
            {
                // The select-all checkbox calls the client function CheckAll with the grid's
                // client id so it can tick every row checkbox of this grid.
                var chkAll = (CheckBox)e.Row.FindControl("chkAll");
                if (chkAll != null)
                {
                    // add onclick method for select/deselect all checkbox
                    chkAll.Attributes.Add("onclick", "CheckAll('" + gvClaim.ClientID + "', this)");
                }
            }

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var drv = (DataRowView)e.Row.DataItem;

                var lblCreationDate = (Label)e.Row.FindControl("lblCreationDate");
                if (lblCreationDate != null && !string.IsNullOrEmpty(drv["TRANS_NO"].ToTrim()))
                {
                    // The creation date comes from the transaction number. Every "B" is removed,
                    // the first six characters are read as yyMMdd, and the result is shown as
                    // dd/MM/yyyy. A remainder shorter than six characters throws
                    // ArgumentOutOfRangeException, and non-date characters throw FormatException.
                    lblCreationDate.Text = DateTime.ParseExact(drv["TRANS_NO"].ToTrim().Replace("B", "").Substring(0, 6), "yyMMddHHmmssff".Substring(0, 6), CultureInfo.InvariantCulture).ToString("dd/MM/yyyy");
                }

                var lblEmpNo = (Label)e.Row.FindControl("lblEmpNo");
                if (lblEmpNo != null && !string.IsNullOrEmpty(drv["EMP_NO"].ToTrim()))
                {
                    lblEmpNo.Text = drv["EMP_NO"].ToTrim();
                }

                var lblEmpName = (Label)e.Row.FindControl("lblEmpName");
                if (lblEmpName != null && !string.IsNullOrEmpty(drv["EMP_NAME"].ToTrim()))
                {
                    lblEmpName.Text = drv["EMP_NAME"].ToTrim();
                }

                var lblTransNo = (Label)e.Row.FindControl("lblTransNo");
                if (lblTransNo != null && !string.IsNullOrEmpty(drv["TRANS_NO"].ToTrim()))
                {
                    lblTransNo.Text = drv["TRANS_NO"].ToTrim();
                }

                var lblClaimCode = (Label)e.Row.FindControl("lblClaimCode");
                if (lblClaimCode != null && !string.IsNullOrEmpty(drv["CLAIM_TYPE"].ToTrim()))
                {
                    lblClaimCode.Text = drv["CLAIM_TYPE"].ToTrim();
                }

                var lblTotalAmount = (Label)e.Row.FindControl("lblTotalAmount");
                if (lblTotalAmount != null && !string.IsNullOrEmpty(drv["TOTAL"].ToTrim()))
                {
                    // Formatted with a thousands group and two decimals. For example, 1234.5 shows
                    // as 1,234.50 under a culture that uses commas and points.
                    lblTotalAmount.Text = drv["TOTAL"].ToDouble().ToString("#,##0.00");
                }

                var lblClaimableAmount = (Label)e.Row.FindControl("lblClaimableAmount");
                if (lblClaimableAmount != null && !string.IsNullOrEmpty(drv["ER_AMOUNT"].ToTrim()))
                {
                    lblClaimableAmount.Text = drv["ER_AMOUNT"].ToDouble().ToString("#,##0.00");
                }

                var lblSubmittedBy = (Label)e.Row.FindControl("lblSubmittedBy");
                if (lblSubmittedBy != null && !string.IsNullOrEmpty(drv["SUBMITTED_BY"].ToTrim()))
                {
                    lblSubmittedBy.Text = drv["SUBMITTED_BY"].ToTrim();
                }

                var lblSubmissionDate = (Label)e.Row.FindControl("lblSubmissionDate");
                if (lblSubmissionDate != null && !string.IsNullOrEmpty(drv["SUBMITTED_DATE"].ToTrim()))
                {
                    lblSubmissionDate.Text = FormatUtil.GetDateTimeFormat(drv["SUBMITTED_DATE"].ToDateTime(), "dd/MM/yyyy");
                }

                var lblLastActionBy = (Label)e.Row.FindControl("lblLastActionBy");
                if (lblLastActionBy != null && !string.IsNullOrEmpty(drv["LAST_ACTION_BY"].ToTrim()))
                {
                    lblLastActionBy.Text = drv["LAST_ACTION_BY"].ToTrim();
                }

                var lblLastActionDate = (Label)e.Row.FindControl("lblLastActionDate");
                if (lblLastActionDate != null && !string.IsNullOrEmpty(drv["APPROVED_DATE"].ToTrim()))
                {
                    lblLastActionDate.Text = FormatUtil.GetDateTimeFormat(drv["APPROVED_DATE"].ToDateTime(), "dd/MM/yyyy");
                }

                var asApprover = (BaseApprovalStatus)e.Row.FindControl("asApprover");
                if (asApprover != null)
                {
                    // Runs once per bound row: it looks up the transaction id, then the approvers
                    // for that claim type and employee. The number of backend calls therefore
                    // grows with the page size.
                    var handler = new MedicalHandler(this.Credential);
                    var transId = handler.GetTransId(drv["TRANS_NO"].ToTrim(), false);
                    var approvers = new TransManager(this.Credential).GetApprovers(this.Credential.Role, drv["CLAIM_TYPE"].ToTrim(), drv["EMP_NO"].ToTrim(), transId, false);
                    asApprover.Approvers = approvers;
                    asApprover.ReBindData();
                }

                var hplDetail = (HyperLink)e.Row.FindControl("hplDetail");
                if (hplDetail != null)
                {
                    // Field order is transaction number, employee number, approved flag, status,
                    // role. GetPopupClaimCardDetail reads the decrypted string by these same
                    // positions, so both places must change together.
                    var parameters = new List<string>() { drv["TRANS_NO"].ToTrim(), drv["EMP_NO"].ToTrim(), drv["CLAIM_APPROVED"].ToTrim(), drv["STATUS"].ToTrim(), Credential.Role };
                    string onclickStr = EncryptUtil.AesEncrypt(string.Join(";", parameters));
                    hplDetail.Attributes.Add("onclick", "javascript:popup(this," + "\"" + onclickStr + "\"" + ");");
                }

                var btnPrint = (ImageButton)e.Row.FindControl("btnPrint");
                if (btnPrint != null)
                {
                    // Built as a plain query string here and only encrypted in gvClaim_RowCommand
                    // when the print command fires. noprompt=1 is passed on to the receipt page.
                    var tempBuilder = new StringBuilder();
                    tempBuilder.Append("role=" + Credential.Role);
                    tempBuilder.Append("&transno=" + drv["TRANS_NO"].ToTrim());
                    tempBuilder.Append("&claimcode=" + drv["CLAIM_CODE"].ToTrim());
                    tempBuilder.Append("&claimdesc=" + drv["CLAIM_TYPE"].ToTrim());
                    tempBuilder.Append("&status=" + drv["STATUS"].ToTrim());
                    tempBuilder.Append("&approved=" + drv["CLAIM_APPROVED"].ToTrim());
                    tempBuilder.Append("&noprompt=1");

                    btnPrint.CommandName = "PRINT";
                    btnPrint.CommandArgument = tempBuilder.ToString();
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
        /// Builds a narrower query than BindData. It omits the data filter's employees and
        /// grouping, the claim codes, the level, the approver role and the withdraw flag, so only
        /// the transaction number text narrows the result.
        /// </summary>
        protected void btnQuery_Click(object sender, EventArgs e)
        {
            var roleCode = this.ClaimToken.Role.GetRoleQueryCode(this.Credential.Role, "claim");

            var transQueryItem = new TransQueryItem
            {
                SupNo = this.SignInToken.UserId,
                LoginDate = this.SignInToken.LogDateTime.ToDateTime(),
                IsAdminApprove = this.IsAdmin,
                IsTravelExpense = false,
                IsEnableStandIn = this.ClaimToken.EnableStandIn,
                IsEnableTravelRequest = this.ClaimToken.EnableTravelRequest,
                TerminationDate = this.Credential.TerminatedDate,
                RoleQuery = new QueryManager(this.Credential).GetExpression(roleCode),
                LikeTransNo = txtTransNo.Text.Trim()
            };

            var dt = new MedicalHandler(this.Credential).GetClaimCardToApprove(transQueryItem);

            // The pager is set from the same table before the grid is bound so its counts match
            // the rows shown.
            pager.SetPager(dt, null, gvClaim);
            gvClaim.DataSource = dt;
            gvClaim.DataBind();
        }

        protected void btnEdit_Click(object sender, EventArgs e)
        {
            // Reads the value in grid column 3 of every checked row. It is later used as the
            // transaction number.
            List<string> recordIds = WebUtil.GetSelectedValue(gvClaim, "chkRow", 3);

            // Editing needs exactly one checked row: none prompts to select a claim, and more than
            // one prompts to select one record only.
            if (recordIds.Count < 1) MsgBox.Prompt(this.Page, string.Format(Messages.Alert.RequireSelect, "Claim"));
            else if (recordIds.Count > 1) MsgBox.Prompt(this.Page, string.Format(Messages.Alert.RequireSelect, "one record only"));
            else
            {
                int index = WebUtil.GetSelectedRow(gvClaim, "chkRow");
                // Data key positions used below: 0 approved flag, 1 status id, 2 employee number,
                // 3 claim code, 4 employee name, 5 claim description.
                DataKey dk = gvClaim.DataKeys[index];
                if (dk != null)
                {
                    string approved = dk.Values[0].ToTrim();

                    if (!string.IsNullOrEmpty(approved)) approved = dk.Values[0].ToInt().ToString(CultureInfo.InvariantCulture);
                    // Blocks editing when the approved key reads "FALSE", ClaimToken disables
                    // resubmitting rejected records, and the user is not admin or hr.
                    if (approved != null && dk.Values[0].ToTrim().EqualsIngoreCase("FALSE") && ClaimToken.DisableResubmitRejectedRecord && !IsAdmin)
                    {
                        MsgBox.Prompt(this.Page, "This claim has been processed and not allowed to edit.");
                        return;
                    }

                    string id = dk.Values[1].ToTrimUp();
                    string empno = dk.Values[2].ToTrimUp();
                    string claimCode = dk.Values[3].ToTrimUp();
                    string claimDesc = dk.Values[5].ToTrimUp();
                    string empName = dk.Values[4].ToTrimUp();

                    var supervisorAccess = new SupervisorAccessManager(this.Credential, this.ClaimToken);
                    // SupervisorAccessManager decides from the numeric status id and claim code
                    // whether this user may edit the record.
                    var valid = supervisorAccess.IsEditable(id.ToInt(), claimCode);

                    var tempBuilder = new StringBuilder();
                    tempBuilder.Append("role=" + Credential.Role);
                    tempBuilder.Append("&empno=" + empno);
                    tempBuilder.Append("&empname=" + empName);
                    tempBuilder.Append("&transno=" + recordIds[0].ToTrim());
                    tempBuilder.Append("&claimcode=" + claimCode);
                    tempBuilder.Append("&claimdesc=" + claimDesc);
                    tempBuilder.Append("&status=" + id);
                    tempBuilder.Append("&approved=" + approved);

                    if (valid)
                    {
                        tempBuilder.Append("&action=Edit");
                        // The edit parameters travel to ClaimInput.aspx only as one AES-encrypted
                        // query string. Response.Redirect with a single argument ends the
                        // response, so execution stops here on this path.
                        Response.Redirect("ClaimInput.aspx?" + EncryptUtil.AesEncrypt(tempBuilder.ToString()));
                    }
                    else
                    {
                        MsgBox.Prompt(this.Page, "Not allowed to edit current record.");
                    }
                }
                MsgBox.Prompt(this.Page, "This claim has been processed and not allowed to edit.");
            }
        }

        protected void btnApprove_Click(object sender, EventArgs e)
        {
            var recordIds = WebUtil.GetSelectedValue(gvClaim, "chkRow", 3);
            // Two lists from the same checked rows: transaction numbers from column 3 and employee
            // numbers from the lblEmpNo label in column 5. The loop below indexes both with the
            // same i, so they must stay aligned.
            var empNos = WebUtil.GetSelectedValue(gvClaim, "chkRow", "lblEmpNo", 5);
            if (recordIds.Count < 1)
            {
                MsgBox.Prompt(this.Page, string.Format(Messages.Alert.RequireSelect, "Claim"));
                return;
            }

            // If any selected claim is a draft, the whole batch stops before anything is changed.
            if (Handler.HasDraft(recordIds))
            {
                MsgBox.Prompt(this.Page, string.Format("{0} is not {1}.", "Certain claim", "submitted by employee"));
                return;
            }

            var actor = new Actor(this.Credential.Role, "Approve");
            var provider = new ClaimProvider(this.Credential) { Actor = actor };
            var transManager = new TransManager(this.Credential, this.ClaimToken);

            // Unsubmitted claims are resubmitted before approval, all with the approvers resolved
            // for the first such claim. Claims without record ids are skipped. All stops at the
            // first failed SubmitClaimEdit and the approval is abandoned.
            var draftClaims = Handler.HasUnsubmitted(recordIds);
            if (draftClaims != null && draftClaims.Count > 0)
            {
                var claimCard = new ClaimCardItem
                {
                    Id = draftClaims.First().Id,
                    EmpNo = draftClaims.First().EmpNo,
                    ClaimCode = draftClaims.First().ClaimCode
                };

                var selectedApprovers = transManager.GetApprovers(actor.Role, claimCard);

                var updateSuccess = draftClaims.Where(claim => claim.RecordIds.Any())
                    .All(claim => provider.SubmitClaimEdit(claim.TransNo, claim.RecordIds.ToArray(), selectedApprovers));

                if (!updateSuccess)
                {
                    MsgBox.Prompt(this.Page, "An unexpected error was caught when resubmit claim record.");
                    return;
                }
            }

            // Transactions are approved one at a time. A failure stops the loop and returns
            // without rebinding, and this method does nothing to undo transactions approved in
            // earlier iterations.
            for (int i = 0; i < recordIds.Count; i++)
            {
                var transQueryItem = new TransQueryItem
                {
                    EmpNo = empNos[i],
                    SupNo = this.SignInToken.UserId,
                    TransNo = recordIds[i].Trim(),
                    IsEnableStandIn = this.ClaimToken.EnableStandIn
                };

                var approverLevel = transManager.GetCurrentApproverLevel("", recordIds[i].Trim(), false);
                var recordIdArray = new List<string>();
                // Admin and hr fetch record ids without a level filter. Other approvers are
                // limited to the transaction's current approver level.
                if (IsAdmin)
                {
                    recordIdArray = transManager.GetClaimRecordId(transQueryItem);
                }
                else
                {
                    transQueryItem.Level = approverLevel.ToString(CultureInfo.InvariantCulture);
                    recordIdArray = transManager.GetClaimRecordId(transQueryItem);
                }

                // When the first lookup finds nothing, the level is read again and applied. This
                // also applies to admin, whose first lookup had no level.
                if (recordIdArray.Count < 1)
                {
                    approverLevel = transManager.GetCurrentApproverLevel("", recordIds[i].Trim(), false);
                    transQueryItem.Level = approverLevel.ToString(CultureInfo.InvariantCulture);
                    recordIdArray = transManager.GetClaimRecordId(transQueryItem);
                }

                if (recordIdArray.Count > 0)
                {
                    // Cleared before each card so nothing the previous card's call left on the
                    // provider remains.
                    provider.ClaimCardProcessor = null;

                    if (!provider.ProcessAndApproveClaimCard(recordIds[i].Trim(), recordIdArray.ToArray(), SignInToken.UserId))
                    {
                        // Prefers the shared error message from Claim.Core.Resource.Variable when
                        // it is set, and otherwise shows a generic one.
                        MsgBox.Prompt(this.Page, !string.IsNullOrEmpty(Claim.Core.Resource.Variable.ErrorMessage) ? Claim.Core.Resource.Variable.ErrorMessage : "An unexpected error was caught when approving claim record.");
                        return;
                    }
                }
                else
                {
                    MsgBox.Prompt(this.Page, "No records found.");
                    return;
                }
            }

            // Rebinds before the prompt so approved claims drop out of the list shown behind the
            // message.
            BindData();
            MsgBox.Prompt(this.Page, "Record has been approved.");
        }

        /// <summary>
        /// Rejecting needs a reason in txtReason. Without one, the user is prompted and the client
        /// function PromptRejectReason is started, and btnConfirm_Click then runs the same reject
        /// flow.
        /// </summary>
        protected void btnReject_Click(object sender, EventArgs e)
        {
            var recordIds = WebUtil.GetSelectedValue(gvClaim, "chkRow", 3);
            if (recordIds.Count < 1)
            {
                MsgBox.Prompt(this.Page, string.Format(Messages.Alert.RequireSelect, "Claim"));
                return;
            }

            if (Handler.HasDraft(recordIds))
            {
                MsgBox.Prompt(this.Page, string.Format("{0} is not {1}.", "Certain claim", "submitted by employee"));
                return;
            }

            //Process draft
            var rejActor = new Actor(this.Credential.Role, "Approve");
            var provider = new ClaimProvider(this.Credential) { Actor = rejActor };

            var draftClaims = Handler.HasUnsubmitted(recordIds);
            if (draftClaims != null && draftClaims.Count > 0)
            {
                var claimCard = new ClaimCardItem
                {
                    Id = draftClaims.First().Id,
                    EmpNo = draftClaims.First().EmpNo,
                    ClaimCode = draftClaims.First().ClaimCode
                };

                var selectedApprovers = new TransManager(this.Credential, this.ClaimToken).GetApprovers(rejActor.Role, claimCard);

                var updateSuccess = draftClaims.Where(claim => claim.RecordIds.Any())
                    .All(claim => provider.SubmitClaimEdit(claim.TransNo, claim.RecordIds.ToArray(), selectedApprovers));

                if (!updateSuccess)
                {
                    MsgBox.Prompt(this.Page, "An unexpected error was caught when resubmit claim record.");
                    return;
                }
            }

            if (!string.IsNullOrEmpty(txtReason.Text))
            {
                // The reason is copied into the hidden field because RejectClaimCard is given
                // hidRejectReason.Value, not the text box.
                hidRejectReason.Value = txtReason.Text;

                var actor = new Actor(this.Credential.Role, "Reject");
                var prov = new ClaimProvider(this.Credential) { Actor = actor };
                var transManager = new TransManager(this.Credential, this.ClaimToken);

                // The checked rows are read again here. They come from the same grid state as
                // recordIds above.
                var recordIds2 = WebUtil.GetSelectedValue(gvClaim, "chkRow", 3);
                var empNos = WebUtil.GetSelectedValue(gvClaim, "chkRow", "lblEmpNo", 5);
                for (int i = 0; i < recordIds2.Count; i++)
                {
                    var transQueryItem = new TransQueryItem
                    {
                        EmpNo = empNos[i],
                        SupNo = this.SignInToken.UserId,
                        TransNo = recordIds2[i].Trim(),
                        IsEnableStandIn = this.ClaimToken.EnableStandIn
                    };

                    var approverLevel = transManager.GetCurrentApproverLevel("", recordIds2[i].Trim(), false);
                    List<string> recordIdArray;
                    // The same level rule as approval applies: no level filter for admin and hr,
                    // the current approver level for everyone else.
                    if (IsAdmin) recordIdArray = transManager.GetClaimRecordId(transQueryItem);
                    else
                    {
                        transQueryItem.Level = approverLevel.ToString(CultureInfo.InvariantCulture);
                        recordIdArray = transManager.GetClaimRecordId(transQueryItem);
                    }

                    if (!prov.RejectClaimCard(recordIds2[i].Trim(), recordIdArray.ToArray(), SignInToken.UserId, hidRejectReason.Value))
                    {
                        // On failure the processor's own error message is shown and the remaining
                        // transactions are left untouched.
                        MsgBox.Prompt(this.Page, prov.ClaimCardProcessor.ErrorMessage);
                        return;
                    }
                }

                hidRejectReason.Value = "";
                BindData();
                MsgBox.Prompt(this.Page, "Record has been rejected.");
            }
            else
            {
                MsgBox.Prompt(this.Page, "Please input reason for reject claim.");
                ClientScript.RegisterStartupScript(typeof(BaseClaimView), "PromptRejectReason", "<script>PromptRejectReason();</script>");
            }
            // Reached on both the rejected and the missing-reason paths, but not on the early
            // returns above.
            txtRejectReason.Text = "";
        }

        protected void btnConfirm_Click(object sender, EventArgs e)
        {
            // Proceeds when either the hidden field or the dialog text box has text, but the
            // reject call below is given hidRejectReason.Value.
            if ((!string.IsNullOrEmpty(hidRejectReason.Value)) || (!string.IsNullOrEmpty(txtRejectReason.Text)))
            {
                var recordIds = WebUtil.GetSelectedValue(gvClaim, "chkRow", 3);
                if (recordIds.Count < 1)
                {
                    MsgBox.Prompt(this.Page, string.Format(Messages.Alert.RequireSelect, "Claim"));
                    return;
                }

                if (Handler.HasDraft(recordIds))
                {
                    MsgBox.Prompt(this.Page, string.Format("{0} is not {1}.", "Certain claim", "submitted by employee"));
                    return;
                }

                //Process draft
                var actor = new Actor(this.Credential.Role, "Approve");
                // This provider, with an Approve actor, is used only to resubmit unsubmitted
                // claims. A separate provider with a Reject actor performs the rejections.
                var prov = new ClaimProvider(this.Credential) { Actor = actor };

                var draftClaims = Handler.HasUnsubmitted(recordIds);
                if (draftClaims != null && draftClaims.Count > 0)
                {
                    var claimCard = new ClaimCardItem
                    {
                        Id = draftClaims.First().Id,
                        EmpNo = draftClaims.First().EmpNo,
                        ClaimCode = draftClaims.First().ClaimCode
                    };

                    var selectedApprovers = new TransManager(this.Credential, this.ClaimToken).GetApprovers(actor.Role, claimCard);

                    var updateSuccess = draftClaims.Where(claim => claim.RecordIds.Any())
                        .All(claim => prov.SubmitClaimEdit(claim.TransNo, claim.RecordIds.ToArray(), selectedApprovers));

                    if (!updateSuccess)
                    {
                        MsgBox.Prompt(this.Page, "An unexpected error was caught when resubmit claim record.");
                        return;
                    }
                }

                // The actor is rebuilt with the Reject action so the second provider records the
                // rejections under that action.
                actor = new Actor(this.Credential.Role, "Reject");
                var provider = new ClaimProvider(this.Credential) { Actor = actor };
                var transManager = new TransManager(this.Credential, this.ClaimToken);

                var recordIds2 = WebUtil.GetSelectedValue(gvClaim, "chkRow", 3);
                var empNos = WebUtil.GetSelectedValue(gvClaim, "chkRow", "lblEmpNo", 5);
                for (int i = 0; i < recordIds2.Count; i++)
                {
                    var transQueryItem = new TransQueryItem
                    {
                        EmpNo = empNos[i],
                        SupNo = this.SignInToken.UserId,
                        TransNo = recordIds2[i].Trim(),
                        IsEnableStandIn = this.ClaimToken.EnableStandIn
                    };

                    var approverLevel = transManager.GetCurrentApproverLevel("", recordIds2[i].Trim(), false);
                    List<string> recordIdArray;
                    if (IsAdmin) recordIdArray = transManager.GetClaimRecordId(transQueryItem);
                    else
                    {
                        transQueryItem.Level = approverLevel.ToString(CultureInfo.InvariantCulture);
                        recordIdArray = transManager.GetClaimRecordId(transQueryItem);
                    }

                    // Each transaction is rejected with the same reason. The first failure shows
                    // the processor's message and stops the remaining ones.
                    if (!provider.RejectClaimCard(recordIds2[i].Trim(), recordIdArray.ToArray(), SignInToken.UserId, hidRejectReason.Value))
                    {
                        MsgBox.Prompt(this.Page, provider.ClaimCardProcessor.ErrorMessage);
                        return;
                    }
                }

                hidRejectReason.Value = "";
                BindData();
                MsgBox.Prompt(this.Page, "Record has been rejected.");
            }
            else
            {
                MsgBox.Prompt(this.Page, "Please input reason for reject claim.");
                ClientScript.RegisterStartupScript(typeof(BaseClaimView), "PromptRejectReason", "<script>PromptRejectReason();</script>");
            }
        }

        /// <summary>
        /// Each filter change reruns the full query with the new selection.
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

        protected void pager_PageChanged(object sender, Lorrerex.Web.Controls.CustomPageChangeArgs e)
        {
            // Editing is cancelled first so a row left in edit mode does not carry over to the new
            // page.
            gvClaim.EditIndex = -1;
            gvClaim.PageSize = e.CurrentPageSize;
            pager.PageSize = e.CurrentPageSize;
            // The pager's page number is 1-based and the grid's index is 0-based. For example,
            // page 3 becomes index 2, while 0 or a negative number becomes index 0.
            gvClaim.PageIndex = e.CurrentPageNumber < 1 ? 0 : e.CurrentPageNumber - 1;
            BindData();
        }

        #endregion Event Handlers

        #region Methods

        private void BindData()
        {
            var roleCode = this.ClaimToken.Role.GetRoleQueryCode(this.Credential.Role, "claim");

            var transQueryItem = new TransQueryItem
            {
                SupNo = this.SignInToken.UserId,
                LoginDate = this.SignInToken.LogDateTime.ToDateTime(),
                IsAdminApprove = this.IsAdmin,
                IsTravelRequest = false,
                IsTravelExpense = false,
                IsEnableStandIn = this.ClaimToken.EnableStandIn,
                IsEnableTravelRequest = this.ClaimToken.EnableTravelRequest,
                IsWithdraw = this.ClaimToken.EnableWithdrawPendingClaim,
                TerminationDate = this.Credential.TerminatedDate,
                RoleQuery = new QueryManager(this.Credential).GetExpression(roleCode),
                EmpNos = ((BaseDataFilter)dfMapping).FilterItem.EmpSelectedValues,
                ClaimCodes = !string.IsNullOrEmpty(ddlClaimCode.Values) ? ddlClaimCode.Values.Split(',').ToList() : null,
                ApproverRole = ((BaseDataFilter)dfMapping).StandInCheckBox.Checked ? "stin" : "sup",
                Level = ddlLevel.SelectedValue,
                MapFieldGrouping = ((BaseDataFilter)dfMapping).MapFieldGrouping,
                LikeTransNo = txtTransNo.Text.Trim()
            };

            var dt = new MedicalHandler(this.Credential).GetClaimCardToApprove(transQueryItem);

            pager.SetPager(dt, null, gvClaim);
            gvClaim.DataSource = dt;
            gvClaim.DataBind();
        }

        private void FillDdlClaimCode()
        {
            var manager = new DropDownListManager(this.Credential, this.ClaimToken);
            // Fills the claim code list with the categories returned for "MED", using CODE as
            // value and DESC as text.
            var dataTable = manager.GetCategory("MED", null, null, true);
            BindDdl(ddlClaimCode, dataTable, false, "CODE", "DESC");
        }

        private void FillDdlLevel()
        {
            // Admin and hr see every level, so the level filter is hidden rather than filled.
            if (this.IsAdmin)
            {
                lblLevel.Visible = false;
                ddlLevel.Visible = false;
            }
            else
            {
                var subQuery = ((BaseDataFilter)dfMapping).StandInCheckBox.Checked ? "STANDIN_LEVEL is not null" : "STANDIN_LEVEL is null";
                ApprovalParam param = new ApprovalParam { Field = ApprovalParam.Fields.TransNo, Query = { Module = "Claim", Flow = "claim", SupNo = Credential.EmpNo } };
                param.Base.SubQuery = subQuery;
                param.Column.CustomField = "distinct [LEVEL]";
                var queryApproval = new ApprovalHandler(Credential).Get(param);

                var paramGroup = new ApprovalGroupParam { Field = ApprovalGroupParam.Fields.TransNo, Query = { Module = "Claim", Flow = "claim", SupNo = Credential.EmpNo } };
                paramGroup.Base.SubQuery = subQuery;
                paramGroup.Column.CustomField = "distinct [LEVEL]";
                var groupApproval = new ApprovalGroupHandler(Credential).Get(paramGroup);

                var result = queryApproval;
                // Levels from group approvals are merged in only when that table has rows.
                // Otherwise the individual approval levels are used as they are.
                if (groupApproval != null && groupApproval.Rows.Count > 0) result = queryApproval.AsEnumerable().Union(groupApproval.AsEnumerable()).CopyToDataTable();

                BindDdl(ddlLevel, result, false, "LEVEL", "LEVEL");

                // Inserted after binding so "- ALL -" stays first. Its empty value reaches
                // BindData as an empty Level.
                ddlLevel.Items.Insert(0, new ListItem("- ALL -", ""));
            }
        }

        private void FillDdlRole()
        {
            // Bound from the approver role list in Claim.Core.Resource, with an "- ALL -" entry
            // added on top.
            BindDdl(ddlRole, Claim.Core.Resource.GetApproverRole, false);

            ddlRole.Items.Insert(0, new ListItem("- ALL -", ""));
        }

        private void InitControls()
        {
            // Runs on every request before the role switch in Page_Load. An empty role hides the
            // page here, before any data is loaded.
            WebUtil.SetNoCache(this);
            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
            }
            else
            {
                SignInToken.Location = "Approve Claim";
                // Copies the sign-in log time into the credential so queries built later in the
                // request carry it.
                Credential.LogDateTime = SignInToken.LogDateTime.ToDateTime();

                popupPanel.PopupMethod = "PageMethods.GetPopupClaimCardDetail";
                if (this.IsAdmin || !this.ClaimToken.EnableStandIn)
                {
                    lblRole.Visible = false;
                    ddlRole.Visible = false;
                }

                // Must run before the approve script is built below, because that script checks
                // btnEdit.Visible, which is set here.
                ValidateSupervisorAccess();

                var jsString = "this.disabled=true;" + btnReject.ClientID + ".disabled=true;";
                if (btnEdit.Visible) jsString += btnEdit.ClientID + ".disabled=true;";
                // The approve click disables itself, reject and, if visible, edit to stop repeat
                // clicks. A disabled button no longer submits itself, so an explicit postback
                // reference for btnApprove is appended.
                btnApprove.Attributes.Add("onclick", "javascript:" + jsString + ClientScript.GetPostBackEventReference(btnApprove, ""));
            }
        }

        protected void ValidateSupervisorAccess()
        {
            var supervisorAccessManager = new SupervisorAccessManager(this.Credential, this.ClaimToken);
            var setupType = supervisorAccessManager.GetSupervisorEditSetupType(this.SignInToken.UserId);
            // Setup type 0 hides the edit button and a negative type shows it. Type 1 or above
            // shows it, and type 3 also calls UpdateSupervisorEditType first.
            if (setupType < 1)
            {
                btnEdit.Visible = setupType != 0;
            }
            else
            {
                if (setupType == 3) supervisorAccessManager.UpdateSupervisorEditType();
                btnEdit.Visible = true;
            }
        }
        #endregion Methods

        /// <summary>
        /// A page method with session enabled, called from the popup panel with the encrypted
        /// string built for hplDetail. Being static, it rebuilds a CredentialToken from the session
        /// SignInToken and throws if that session entry is missing.
        /// </summary>
        [WebMethod(true)]
        public static string GetPopupClaimCardDetail(string qs)
        {
            // Fields are read by position in the order they were joined in gvClaim_RowDataBound,
            // so a string with fewer than five parts throws IndexOutOfRangeException.
            var qsArray = EncryptUtil.AesDecrypt(qs).Split(';');

            string transNo = qsArray[0];
            string empNo = qsArray[1];
            string approved = qsArray[2];
            string status = qsArray[3];
            string role = qsArray[4];

            var signInToken = (SignInToken)HttpContext.Current.Session["SignInToken"];
            var credentialToken = new CredentialToken { Company = signInToken.Company, LoginId = signInToken.LoginId, EmpNo = signInToken.EmpNo, EmpName = signInToken.EmpName, Role = signInToken.Role, Period = signInToken.Period, Module = signInToken.Module, DbType = signInToken.DbType, Ip = signInToken.Ip, Location = signInToken.Location };

            var token = (ClaimToken)HttpContext.Current.Session["ClaimToken"];

            var manager = new PopupManager(credentialToken, token) { IsTravelRequest = false, IsTravelRequestDetail = false };
            // The signed-in user's two domain values are passed along with the decrypted
            // transaction fields. The returned content is sent back to the client as it is.
            var content = manager.GetPopupClaimCardDetail(empNo, transNo, status, approved, role, signInToken.Domain, signInToken.Domain2, false, true, false);
            return content;
        }
    }
}
