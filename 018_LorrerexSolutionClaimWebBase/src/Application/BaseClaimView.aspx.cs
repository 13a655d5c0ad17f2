/*
 * Lists claims in a paged grid and lets the signed-in user query, add, edit, delete, submit,
 * withdraw or reject the checked rows, with the buttons shown depending on role and ClaimToken
 * settings. Page_Init sets up the data-filter control, and Page_Load fills the year, status and
 * claim-code lists on first load and then binds. Every filter change goes through BindData, which
 * builds a TransQueryItem from the role, the dropdowns and EmpNos and reloads the grid through
 * TransManager. btnQuery_Click runs a separate transaction-number search and keeps its term in
 * ViewState so the pager can repeat it; BindData clears that key, which ends search mode. Row
 * binding writes the encrypted parameters that RowCommand, the detail popup and the static
 * GetPopupClaimCardDetail method later read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Services;

using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared.Handlers;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Business;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Web.Base.Core;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
using Resource = Lorrerex.Solution.Claim.Core.Resource.Variable;
using ClaimUtil = Lorrerex.Solution.Claim.Core.Resource;

namespace Lorrerex.Solution.Claim.Web.Base.Application
{
    public partial class BaseClaimView : BasePage
    {
        #region props
        /// <summary>
        /// Employee numbers passed to BindData as the EmpNos filter. For hr and entry roles, the
        /// employees ticked in the data filter are used; if none are ticked, its unselected list is
        /// used instead. Every other role, admin included, gets a one-item list holding its own
        /// user id.
        /// </summary>
        private List<string> EmpNos
        {
            // The cast of dfMapping to BaseDataFilter assumes the page's filter control is that
            // type, and the same cast is repeated throughout the page.
            get
            {
                if (Credential.Role.Equals("hr") || Credential.Role.Equals("entry"))
                {
                    if (((BaseDataFilter)dfMapping).FilterItem.EmpSelectedValues != null && ((BaseDataFilter)dfMapping).FilterItem.EmpSelectedValues.Count > 0)
                        return ((BaseDataFilter)dfMapping).FilterItem.EmpSelectedValues;
                    else
                        return ((BaseDataFilter)dfMapping).FilterItem.EmpUnSelectedValues;
                }
                else
                    return new List<string> { SignInToken.UserId };
            }
        }
        /// <summary>
        /// Treats hr as an admin as well, so the button rules, edit rules and queries that test
        /// IsAdmin apply to both roles.
        /// </summary>
        private bool IsAdmin { get { return Credential.Role.Equals("admin") || Credential.Role.Equals("hr"); } }

        private bool IsEntry { get { return Credential.Role.Equals("entry"); } }

        #endregion

        #region events

        /// <summary>
        /// Runs before Page_Load so the filter control already has its token, flow type and
        /// grouping when Page_Load calls its BindData or checks its postback state.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            ((BaseDataFilter)dfMapping).ModuleToken = ClaimToken;
            ((BaseDataFilter)dfMapping).FlowType = "claim";
            ((BaseDataFilter)dfMapping).MapFieldGroupingSetting = GetGrouping(string.Empty);
        }

        /// <summary>
        /// On first load the role switch binds the filter, and only then are the dropdowns filled
        /// and the grid bound. On postbacks the grid is rebound here only when the filter's
        /// grouping or employee lookup caused the postback; every other postback leaves rebinding
        /// to its event handler.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // When the role is empty, InitControls hides the page and returns, but Page_Load still
            // goes on with the code below.
            InitControls();

            switch (Credential.Role)
            {
                case "admin":
                case "hr":
                case "entry":
                    // Only the admin, hr and entry roles see the mapping filter; emp sees only its
                    // own claims through EmpNos.
                    trMapping.Visible = true;

                    if (!IsPostBack)
                        ((BaseDataFilter)dfMapping).BindData();
                    else
                    {
                        // A grouping change has to rebuild the employee lookup before the grid is
                        // bound, because EmpNos reads its values from that lookup.
                        if (((BaseDataFilter)dfMapping).IsPostBackGrouping())
                            ((BaseDataFilter)dfMapping).BindEmpLookUp();

                        if (((BaseDataFilter)dfMapping).IsPostBackGrouping() || ((BaseDataFilter)dfMapping).IsPostBackEmpLookUp())
                            BindData();
                    }

                    break;
                case "emp":
                    break;
                default:
                    // Any role other than the four handled here hides the whole page.
                    Page.Visible = false;
                    break;
            }

            // The three dropdowns must be filled before BindData, because BindData reads
            // ddlStatus, ddlPeriodYear and ddlClaimCode when it builds its query.
            if (!IsPostBack)
            {
                FillDdlClaimCode();
                FillDdlPeriodYear();
                FillDdlStatus();

                BindData();
            }

            // Runs on every request, including postbacks where the grid was not rebound in this
            // method.
            SetRowStatus(gvClaim);
        }
        protected void Page_Unload(object sender, EventArgs e)
        {

        }
        
        /// <summary>
        /// Handles the print image button. Its CommandArgument is the plain query string built in
        /// RowDataBound. It is encrypted as a whole and put after the "?" of Receipt.aspx, and a
        /// startup script opens that page in a separate window.
        /// </summary>
        protected void gvClaim_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "PRINT")
            {
                var script = "<script type='text/javascript'>window.open('Receipt.aspx?" + EncryptUtil.AesEncrypt(e.CommandArgument.ToString()) +
                             "', 'Receipt', 'height=450,width=680,top=1,left=1,status=yes,resizable=yes,toolbar=no,menubar=yes,location=no,scrollbars=yes');</script>";
                Page.ClientScript.RegisterStartupScript(typeof(string), "print", script, false);
            }
        }
        /// <summary>
        /// The header row's check-all box gets a client handler that is given the grid's client id.
        /// Each data row fills its labels from the DataRowView and builds its approval status,
        /// detail link and print argument. A label is only written when its column has a non-blank
        /// trimmed value.
        /// </summary>
        protected void gvClaim_RowDataBound(object sender, GridViewRowEventArgs e)
        {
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
                var drv = (DataRowView)e.Row.DataItem;

                var lblCreationDate = (Label) e.Row.FindControl("lblCreationDate");
                if (lblCreationDate != null && !string.IsNullOrEmpty(drv["TRANS_NO"].ToTrim()))
                {
                    // Takes the transaction number, drops every "B" and parses the first six
                    // characters with the format "yyMMdd", which is the first six characters of
                    // the longer pattern. So the creation date comes from the leading yyMMdd
                    // digits of the number and is shown as dd/MM/yyyy. A number whose first six
                    // characters are not a valid yyMMdd makes ParseExact throw.
                    lblCreationDate.Text = DateTime.ParseExact(drv["TRANS_NO"].ToTrim().Replace("B", "").Substring(0, 6), "yyMMddHHmmssff".Substring(0, 6), CultureInfo.InvariantCulture).ToString("dd/MM/yyyy");
                }

                var lblEmpNo = (Label)e.Row.FindControl("lblEmpNo");
                if (lblEmpNo != null && !string.IsNullOrEmpty(drv["EMPCODE"].ToTrim()))
                {
                    lblEmpNo.Text = drv["EMPCODE"].ToTrim();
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
                    // Amounts are shown with thousands separators and two decimals, so 1234.5
                    // becomes "1,234.50".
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
                    lblSubmissionDate.Text = drv["SUBMITTED_DATE"].ToDateTime().ToString("dd/MM/yyyy");
                }

                var lblLastActionBy = (Label)e.Row.FindControl("lblLastActionBy");
                if (lblLastActionBy != null && !string.IsNullOrEmpty(drv["LAST_ACTION_BY"].ToTrim()))
                {
                    lblLastActionBy.Text = drv["LAST_ACTION_BY"].ToTrim();
                }

                var lblLastActionDate = (Label)e.Row.FindControl("lblLastActionDate");
                if (lblLastActionDate != null && !string.IsNullOrEmpty(drv["APPROVED_DATE"].ToTrim()))
                {
                    lblLastActionDate.Text = drv["APPROVED_DATE"].ToDateTime().GetDateTimeFormat("dd/MM/yyyy");
                }

                BaseApprovalStatus approvalStatus = (BaseApprovalStatus)e.Row.FindControl("asApprover");
                if (approvalStatus != null)
                {
                    // Looks up the transaction id for each row, then the approvers for the current
                    // role, the row's claim type and employee. The list is given to the row's
                    // approval-status control, and ReBindData redraws it.
                    var transId = new MedicalHandler(Credential).GetTransId(drv["TRANS_NO"].ToTrim(), false);
                    List<Approver> approvers = new TransManager(Credential)
                                .GetApprovers(Credential.Role, drv["CLAIM_TYPE"].ToTrim(), drv["EMPCODE"].ToTrim(), transId, false);
                    approvalStatus.Approvers = approvers;
                    approvalStatus.ReBindData();
                }

                var hyperlinkDetail = (HyperLink) e.Row.FindControl("hplDetail");
                if (hyperlinkDetail != null)
                {
                    // The five fields are joined with ";" and encrypted as one string.
                    // GetPopupClaimCardDetail decrypts it and splits it by position, so the order
                    // here must match the order it reads.
                    var callbackParam = new List<string>
                                            {
                                                drv["TRANS_NO"].ToTrim()
                                                , drv["EMPCODE"].ToTrim()                                                
                                                , drv["CLAIM_APPROVED"].ToTrim()
                                                , drv["STATUS"].ToTrim()
                                                , Credential.Role
                                            };

                    var param = EncryptUtil.AesEncrypt(string.Join(";", callbackParam));
                    hyperlinkDetail.Attributes.Add("onclick", "javascript:popup(this,\"" + param + "\");");
                }

                var imgBtnPrint = (ImageButton) e.Row.FindControl("btnPrint");
                if (imgBtnPrint != null)
                {
                    // This argument uses MEDICAL_CODE for claimcode and CLAIM_TYPE for claimdesc.
                    // It stays unencrypted in CommandArgument until gvClaim_RowCommand encrypts
                    // it.
                    var sb = new StringBuilder();
                    sb.Append("role=" + Credential.Role);
                    sb.Append("&transno=" + drv["TRANS_NO"].ToTrim());
                    sb.Append("&claimcode=" + drv["MEDICAL_CODE"].ToTrim());
                    sb.Append("&claimdesc=" + drv["CLAIM_TYPE"].ToTrim()); 
                    sb.Append("&status=" + drv["STATUS"].ToTrim());
                    sb.Append("&approved=" + drv["CLAIM_APPROVED"].ToTrim());
                    sb.Append("&noprompt=1");

                    imgBtnPrint.CommandName = "PRINT";
                    imgBtnPrint.CommandArgument = sb.ToString();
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
        /// Search by transaction number only. Unlike BindData, the query sets an empty status and
        /// no year, employee or claim-code filter.
        /// </summary>
        protected void btnQuery_Click(object sender, EventArgs e)
        {
            var roleQueryCode = ClaimToken.Role.GetRoleQueryCode(Credential.Role, "claim");

            var query = new TransQueryItem
                            {
                                LoginUser = SignInToken.UserId,
                                IsAdmin = IsAdmin,
                                IsEntryOfficer = IsEntry,
                                IsEnableTravelRequest = ClaimToken.EnableTravelRequest,
                                TerminationDate = Credential.TerminatedDate,
                                RoleQuery = new QueryManager(Credential).GetExpression(roleQueryCode),
                                LikeTransNo = sender != pager ? txtTransNo.Text.Trim() : (string)ViewState["QueryTransNo"],
                                Status=string.Empty
                            };
            // Stores the term so pager_PageChanged can tell that the grid is in search mode and
            // call this method again.
            ViewState["QueryTransNo"] = query.LikeTransNo;

            var transManager = new TransManager(Credential, ClaimToken);
            var dt = transManager.GetClaimCardGroup(query);
            pager.SetPager(dt, null, gvClaim);
            gvClaim.DataSource = dt;
            gvClaim.DataBind();
            SetRowStatus(gvClaim);
        }
        /// <summary>
        /// Edits exactly one checked row. The row's DataKeys are read by position: 0 is the
        /// approval flag, 1 status, 2 employee number, 3 claim code, 4 employee name and 5 claim
        /// description. The method then redirects to ClaimInput.aspx with an encrypted query string
        /// whose action is either Resubmit or Edit.
        /// </summary>
        protected void btnEdit_Click(object sender, EventArgs e)
        {
            var selTransNo = WebUtil.GetSelectedValue(gvClaim, "chkRow", 3);
            if (selTransNo.Count < 1)
                MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "Claim"));
            else if (selTransNo.Count > 1)
                MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "one record only"));
            else
            {
                // Row index of the checked row, used to read that row's DataKeys, which hold more
                // than the value read from the grid above.
                var rowIndex = WebUtil.GetSelectedRow(gvClaim, "chkRow");
                var currentRowKey = gvClaim.DataKeys[rowIndex];
                if (currentRowKey != null)
                {
                    var approval = currentRowKey.Values[0].ToTrim();
                    // A "FALSE" approval blocks editing for non-admins when resubmitting rejected
                    // records is turned off. A "TRUE" approval blocks admins when editing
                    // processed claims is turned off. Any non-empty STATUS_CODE blocks everyone.
                    if (approval != null && approval.EqualsIngoreCase("FALSE") && ClaimToken.DisableResubmitRejectedRecord && !IsAdmin)
                    {
                        MsgBox.Prompt(Page, "This claim has been processed and not allowed to edit.");
                        return;
                    }

                    if (approval != null && approval.EqualsIngoreCase("TRUE") && !ClaimToken.EnableEditDeleteClaim && IsAdmin)
                    {
                        MsgBox.Prompt(Page, "This claim has been processed and not allowed to edit.");
                        return;
                    }

                    if (!string.IsNullOrEmpty(currentRowKey.Values["STATUS_CODE"].ToTrim()))
                    {
                        MsgBox.Prompt(Page, "This claim has been processed and not allowed to edit.");
                        return;
                    }


                    var status = currentRowKey.Values[1].ToTrimUp();
                    var empNo = currentRowKey.Values[2].ToTrimUp();
                    var medicalCode = currentRowKey.Values[3].ToTrimUp();
                    var empName = currentRowKey.Values[4].ToTrimUp();
                    var medicalDesc = currentRowKey.Values[5].ToTrimUp();

                    // The outer string joins its pairs with "&". A name or description that itself
                    // contains "&" is encrypted on its own first, so it is not read as a separator
                    // once the outer string is decrypted.
                    if (empName.Contains("&"))
                        empName = EncryptUtil.AesEncrypt(empName);

                    if (medicalDesc.Contains("&"))
                        medicalDesc = EncryptUtil.AesEncrypt(medicalDesc);

                    var sb = new StringBuilder();
                    sb.Append("role=" + Credential.Role);
                    sb.Append("&empno=" + empNo);
                    sb.Append("&empname=" + empName);
                    sb.Append("&transno=" + selTransNo[0].ToTrim());
                    sb.Append("&claimcode=" + medicalCode);
                    sb.Append("&claimdesc=" + medicalDesc);
                    sb.Append("&status=" + status);
                    sb.Append("&approved=" + approval);

                    // A non-empty approval that converts to false goes to Resubmit. Otherwise Edit
                    // is allowed when the row has no status or the user is an admin. Failing both,
                    // it is allowed when employee editing is turned on and MedicalHandler says
                    // this transaction can be edited.
                    if (!string.IsNullOrEmpty(approval) && approval.ToBoolean() == false)
                    {
                        sb.Append("&action=Resubmit");
                        Response.Redirect("ClaimInput.aspx?" + EncryptUtil.AesEncrypt(sb.ToString()));
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(status) || IsAdmin)
                        {
                            sb.Append("&action=Edit");
                            Response.Redirect("ClaimInput.aspx?" + EncryptUtil.AesEncrypt(sb.ToString()));
                        }
                        else if (ClaimToken.EnableEmployeeEditClaim)
                        {
                            var canEdit = new MedicalHandler(Credential)
                                .GetClaimEditStatus(selTransNo[0].Trim(), false);

                            if (canEdit)
                            {
                                sb.Append("&action=Edit");
                                Response.Redirect("ClaimInput.aspx?" + EncryptUtil.AesEncrypt(sb.ToString()));
                            }
                        }
                    }
                }

                // Reached only when no redirect happened, because Response.Redirect(string) ends
                // the response. That covers a missing data key and every branch that refused the
                // edit.
                MsgBox.Prompt(Page, "This claim has been processed and not allowed to edit.");
            }
        }
        /// <summary>
        /// Removes each checked claim through ClaimProvider as a Delete actor. Any() stops at the
        /// first removal that fails and shows its error. Removals done before that stay done, and
        /// the grid is not rebound.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            var actor = new Actor(Credential.Role, "Delete");
            var provider = new ClaimProvider(Credential) { Actor = actor };
            var selTransNo = WebUtil.GetSelectedValue(gvClaim, "chkRow", 3);
            if (selTransNo.Count < 1)
                MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "Claim"));
            else if (selTransNo.Any(transNo => !provider.RemoveClaim(transNo)))
                MsgBox.Prompt(Page, provider.ClaimCardProcessor.ErrorMessage);
            else
            {
                BindData();
                MsgBox.Prompt(Page, "Record has been deleted.");
            }
        }
        /// <summary>
        /// When withdraw reasons are enabled, this clears the reason box and opens the reason
        /// dialog through PromptWithdrawReason; the withdrawal itself then runs from
        /// btnConfirm_Click. Otherwise it withdraws at once.
        /// </summary>
        protected void btnWithdraw_OnClick(object sender, EventArgs e)
        {
            var selTransNo = WebUtil.GetSelectedValue(gvClaim, "chkRow", 3);
            if (selTransNo.Count < 1)
            {
                MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "Claim"));
                return;
            }

            if (ClaimToken.EnableWithdrawReason)
            {
                txtWithdrawReason.Text = "";
                Page.ClientScript.RegisterStartupScript(typeof(BaseClaimView), "ProptWithdrawReason",
                    "<script>PromptWithdrawReason();</script>");
            }
            else
                Withdraw();
        }
        /// <summary>
        /// Only draft claims can be submitted: a checked row whose DataKeys value 1 converts to an
        /// integer above zero stops the whole submission before any claim is sent. The error names
        /// the transaction by position, so the checked indexes and the selected values are expected
        /// to come in the same order.
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            var selTransNo = WebUtil.GetSelectedValue(gvClaim, "chkRow", 3);
            var selRowIndex = WebUtil.GetSelectedIndex(gvClaim, "chkRow");            
            if (selTransNo.Count < 1)
            {
                MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "Claim"));
                return;
            }

            var idx = 0;
            foreach (var id in selRowIndex.Select(id => gvClaim.DataKeys[id]))
            {
                if (id != null)
                {
                    if (id.Values[1].ToIntNull() > 0)
                    {
                        MsgBox.Prompt(Page, string.Format("{0} is not {1}.", selTransNo[idx].Trim(), "draft claim"));
                        return;
                    }
                }

                idx++;
            }

            // Submissions stop at the first failure. The prompt then joins the provider's message,
            // the processor's message and the shared resource message, and claims submitted before
            // that stay submitted.
            var actor = new Actor(Credential.Role, "Submit", "0");
            var provider = new ClaimProvider(Credential) { Actor = actor };
            if (selTransNo.Any(transNo => !provider.SubmitClaim(transNo)))
            {
                var errorMessage = new List<string>()
                                       {
                                           provider.ErrMsg,
                                           provider.ClaimCardProcessor.ErrorMessage,
                                           Resource.ErrorMessage
                                       };
                MsgBox.Prompt(Page, string.Format("Error Caught when {0} : {1}", "Submit Claim", string.Join(" ", errorMessage)));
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
        /// Rejects the checked claims, which needs a reason in txtReason. The reason is copied into
        /// hidRejectReason and given to RejectClaim. Each claim's record ids come from
        /// TransManager, using the selected transaction and employee number at the same position
        /// plus the signed-in user as SupNo.
        /// </summary>
        protected void btnReject_Click(object sender, EventArgs e)
        {
            var selTransNo = WebUtil.GetSelectedValue(gvClaim, "chkRow", 3);
            if (selTransNo.Count < 1)
            {
                MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "Claim"));
                return;
            }

            if (!string.IsNullOrEmpty(txtReason.Text))
            {
                hidRejectReason.Value = txtReason.Text;
                var actor = new Actor(Credential.Role, "Reject");
                var provider = new ClaimProvider(Credential) { Actor = actor };
                var manager = new TransManager(Credential, ClaimToken);
                var transNo = WebUtil.GetSelectedValue(gvClaim, "chkRow", 3);
                // Employee numbers come from the lblEmpNo label of the checked rows. They are
                // paired with transNo by index, so both lists must list the checked rows in the
                // same order.
                var empNo = WebUtil.GetSelectedValue(gvClaim, "chkRow", "lblEmpNo", 5);
                for (var i = 0; i < transNo.Count; i++)
                {
                    var item = new TransQueryItem
                                   {
                                       IsEnableStandIn = ClaimToken.EnableStandIn,
                                       TransNo = transNo[i].Trim(),
                                       EmpNo = empNo[i],
                                       SupNo = SignInToken.UserId
                                   };
                    var recordId = manager.GetClaimRecordId(item);

                    // On the first failed reject the method returns with hidRejectReason still
                    // set, so a later confirm can use it.
                    if (!provider.RejectClaim(transNo[i].Trim(), recordId.ToArray(), SignInToken.UserId, hidRejectReason.Value))
                    {
                        MsgBox.Prompt(Page, provider.ClaimCardProcessor.ErrorMessage);
                        return;
                    }
                }

                hidRejectReason.Value = "";
                BindData();
                MsgBox.Prompt(Page, "Record has been rejected.");
            }
            else
            {
                // With no reason entered, a message is shown and the client-side reject dialog is
                // opened.
                MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "RejectReason"));
                Page.ClientScript.RegisterStartupScript(typeof(BaseClaimView), "PromptRejectReason",
                    "<script>PromptRejectReason();</script>");
            }
            txtRejectReason.Text = "";
        }

        /// <summary>
        /// Confirm button shared by the dialogs. When pending-claim withdrawal is enabled and the
        /// role is emp or entry, it runs Withdraw. Otherwise it treats the click as a reject
        /// confirmation and needs hidRejectReason to be filled; the loop that follows matches
        /// btnReject_Click.
        /// </summary>
        protected void btnConfirm_Click(object sender, EventArgs e)
        {
            if (ClaimToken.EnableWithdrawPendingClaim && (Credential.Role == "emp" || Credential.Role == "entry"))
            {
                Withdraw();
                return;
            }

            if (!string.IsNullOrEmpty(hidRejectReason.Value))
            {
                var actor = new Actor(Credential.Role, "Reject");
                var provider = new ClaimProvider(Credential) { Actor = actor };
                var manager = new TransManager(Credential, ClaimToken);
                var transNo = WebUtil.GetSelectedValue(gvClaim, "chkRow", 3);
                var empNo = WebUtil.GetSelectedValue(gvClaim, "chkRow", "lblEmpNo", 5);
                for (var i = 0; i < transNo.Count; i++)
                {
                    var item = new TransQueryItem
                                   {
                                       IsEnableStandIn = ClaimToken.EnableStandIn,
                                       TransNo = transNo[i].Trim(),
                                       EmpNo = empNo[i],
                                       SupNo = SignInToken.UserId
                                   };
                    var recordId = manager.GetClaimRecordId(item);
                    if (!provider.RejectClaim(transNo[i].Trim(), recordId.ToArray(), SignInToken.UserId, hidRejectReason.Value))
                    {
                        MsgBox.Prompt(Page, provider.ClaimCardProcessor.ErrorMessage);
                        return;
                    }
                }

                hidRejectReason.Value = "";
                BindData();
                MsgBox.Prompt(Page, "Record has been rejected.");
            }
            else
            {
                MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "RejectReason"));
                Page.ClientScript.RegisterStartupScript(typeof(BaseClaimView), "PromptRejectReason",
                    "<script>PromptRejectReason();</script>");
            }
        }

        protected void btnAddNew_OnClick(object sender, EventArgs e)
        {
            // The role goes to ClaimSelect.aspx inside an encrypted query string, like the other
            // page links here.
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

        /// <summary>
        /// The pager numbers pages from 1 and the grid from 0, so page 3 becomes index 2 and any
        /// number below 1 becomes 0. The page is then reloaded in whatever mode was last used: the
        /// saved transaction-number search or the filtered BindData.
        /// </summary>
        protected void pager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            gvClaim.EditIndex = -1;
            gvClaim.PageSize = e.CurrentPageSize;
            pager.PageSize = e.CurrentPageSize;
            gvClaim.PageIndex = e.CurrentPageNumber < 1 ? 0 : e.CurrentPageNumber - 1;
            // btnQuery_Click gets the pager as sender, which makes it read the saved term from
            // ViewState.
            if (ViewState["QueryTransNo"] != null) btnQuery_Click(sender, EventArgs.Empty);
            else BindData();
        }
        #endregion

        #region private methods


        /// <summary>
        /// Removing QueryTransNo first leaves search mode, so later paging goes through this
        /// method. The year dropdown becomes January 1 of that year as LoginDate. The claim-code
        /// control's comma-separated values become a list, or null when nothing is chosen.
        /// </summary>
        private void BindData()
        {
            var roleQueryCode = ClaimToken.Role.GetRoleQueryCode(Credential.Role, "claim");
            ViewState.Remove("QueryTransNo");

            var query = new TransQueryItem
                            {
                                LoginUser = SignInToken.UserId,
                                IsAdmin = IsAdmin,
                                IsEntryOfficer = IsEntry,
                                IsTravelRequest = false,
                                IsTravelExpense=false,
                                IsEnableTravelRequest = ClaimToken.EnableTravelRequest,
                                TerminationDate = Credential.TerminatedDate,
                                RoleQuery = new QueryManager(Credential).GetExpression(roleQueryCode),
                                Status = ddlStatus.SelectedValue,
                                LoginDate = new DateTime(ddlPeriodYear.SelectedValue.ToInt(), 1, 1, 0, 0, 0),
                                EmpNos = EmpNos,
                                ClaimCodes = !string.IsNullOrEmpty(ddlClaimCode.Values) ? ddlClaimCode.Values.Split(',').ToList() : null
                            };

            var transManager = new TransManager(Credential, ClaimToken);
            var dt = transManager.GetClaimCardGroup(query);
            pager.SetPager(dt, null, gvClaim);
            gvClaim.DataSource = dt;
            gvClaim.DataBind();
            SetRowStatus(gvClaim);
        }
        /// <summary>
        /// Withdraws every checked claim for the current user as a Withdraw actor. When reasons are
        /// enabled and hidWithdrawReason is empty, it asks for a reason, reopens the dialog and
        /// stops. It stops at the first failure; after full success it clears the hidden reason,
        /// rebinds and confirms.
        /// </summary>
        private void Withdraw()
        {
            var withdrawReason = string.Empty;
            if (ClaimToken.EnableWithdrawReason)
            {
                if (!string.IsNullOrEmpty(hidWithdrawReason.Value))
                    withdrawReason = hidWithdrawReason.Value;
                else
                {
                    MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput,
                                                      "WithdrawReason"));
                    Page.ClientScript.RegisterStartupScript(typeof(BaseClaimView), "PromptWithdrawReason",
                                                            "<script>PromptWithdrawReason();</script>");
                    return;
                }
            }

            var actor = new Actor(Credential.Role, "Withdraw");
            var provider = new ClaimProvider(Credential) { Actor = actor };
            var manager = new TransManager(Credential, ClaimToken);
            var transNo = WebUtil.GetSelectedValue(gvClaim, "chkRow", 3);
            var empNo = WebUtil.GetSelectedValue(gvClaim, "chkRow", "lblEmpNo", 5);
            // As in the reject loop, transaction and employee numbers are paired by index, and
            // record ids come from TransManager for each pair.
            for (var i = 0; i < transNo.Count; i++)
            {
                var item = new TransQueryItem
                               {
                                   IsEnableStandIn = ClaimToken.EnableStandIn,
                                   TransNo = transNo[i].Trim(),
                                   EmpNo = empNo[i],
                                   SupNo = SignInToken.UserId
                               };
                var recordId = manager.GetClaimRecordId(item);
                if (!provider.WithdrawClaim(transNo[i].Trim(), recordId.ToArray(), SignInToken.UserId, hidWithdrawReason.Value))
                {
                    MsgBox.Prompt(Page, provider.ClaimCardProcessor.ErrorMessage);
                    return;
                }
            }

            hidWithdrawReason.Value = "";
            BindData();
            MsgBox.Prompt(Page, "Record has been withdrawn.");
        }

        private void FillDdlClaimCode()
        {
            var dropDownListManager = new DropDownListManager(Credential, ClaimToken);
            // Binds the "MED" category list, using the CODE and DESC columns of the returned
            // table.
            var dt = dropDownListManager.GetCategory("MED", null, null, true);
            BindDdl(ddlClaimCode, dt, false, "CODE", "DESC");
        }
        /// <summary>
        /// Adds the last PeriodYearCount years in ascending order, ending at the sign-in year, and
        /// selects that year. With a count of 3 and sign-in year Y, the items are Y-2, Y-1 and Y,
        /// and Y is selected.
        /// </summary>
        private void FillDdlPeriodYear()
        {
            var currentYear = SignInToken.Year.ToInt();
            for (var i = ClaimToken.PeriodYearCount - 1; i >= 0; i--)
            {
                ddlPeriodYear.Items.Add((currentYear - i).ToTrim());
            }

            ddlPeriodYear.SelectedValue = currentYear.ToTrim();
        }
        /// <summary>
        /// The "- ALL -" item with an empty value is inserted at the top, so BindData sends an
        /// empty Status when it is chosen. "Withdrawn" with value "W" is added only when
        /// pending-claim withdrawal is enabled.
        /// </summary>
        private void FillDdlStatus()
        {
            BindDdl(ddlStatus, ClaimUtil.GetClaimStatus, false);
            ddlStatus.Items.Insert(0, new ListItem("- ALL -", ""));

            if (ClaimToken.EnableWithdrawPendingClaim)
                ddlStatus.Items.Add(new ListItem("Withdrawn", "W"));
        }
        /// <summary>
        /// Runs at the start of every Page_Load.
        /// </summary>
        private void InitControls()
        {
            WebUtil.SetNoCache(this);

            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
                return;
            }

            SignInToken.Location = "View Claim";
            Credential.LogDateTime = SignInToken.LogDateTime.ToDateTime();
            btnDelete.OnClientClick = "return confirm('Are you sure you want to delete?');";
            // Submit is shown to non-admins only when SelfSelectApprovalLevel is 0. Reject and its
            // reason box are shown to admin and hr when rejecting approved claims is enabled.
            // Withdraw is shown to emp and entry when pending-claim withdrawal is enabled.
            btnSubmit.Visible = !IsAdmin && ClaimToken.SelfSelectApprovalLevel == 0;
            btnReject.Visible = IsAdmin && ClaimToken.EnableRejectApprovedClaim;
            txtReason.Visible = IsAdmin && ClaimToken.EnableRejectApprovedClaim;
            btnWithdraw.Visible = ClaimToken.EnableWithdrawPendingClaim && (Credential.Role == "emp" || Credential.Role == "entry");
            // The popup panel calls the static page method below through PageMethods.
            popupPanel.PopupMethod = "PageMethods.GetPopupClaimCardDetail";
        }
        #endregion

        #region web method
        /// <summary>
        /// Static page method called from the client for the detail popup. With no page instance,
        /// it rebuilds a CredentialToken from the SignInToken in session and reads the ClaimToken
        /// from session too. It then asks PopupManager for the detail, which it returns as a
        /// string.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string GetPopupClaimCardDetail(string qs)
        {
            // Decrypts the string the Detail link built in gvClaim_RowDataBound and splits it on
            // ";".
            var q = EncryptUtil.AesDecrypt(qs).Split(';');
            // In the order the Detail link writes them (TRANS_NO, EMPCODE, CLAIM_APPROVED, STATUS, role).
            var transNo = q[0];
            var empNo = q[1];
            var approved = q[2];
            var status = q[3];
            var role = q[4];

            var qSignInToken = (SignInToken)HttpContext.Current.Session["SignInToken"];
            var qCredentialToken = new CredentialToken
            {
                Company = qSignInToken.Company,
                LoginId = qSignInToken.LoginId,
                EmpNo = qSignInToken.EmpNo,
                EmpName = qSignInToken.EmpName,
                Role = qSignInToken.Role,
                Period = qSignInToken.Period,
                Module = qSignInToken.Module,
                DbType = qSignInToken.DbType,
                Ip = qSignInToken.Ip,
                Location = qSignInToken.Location
            };
            var qClaimToken = (ClaimToken)HttpContext.Current.Session["ClaimToken"];

            var manager = new PopupManager(qCredentialToken, qClaimToken);

            // The popup lets the status be changed only when ChangePeriod is on and the session
            // role is hr or admin.
            var isUpdate = qClaimToken.ChangePeriod && (qSignInToken.Role == "hr" || qSignInToken.Role == "admin");
            var dt = manager.GetPopupClaimCardDetail(empNo, transNo, status, approved, role,
                                                      qSignInToken.Domain, qSignInToken.Domain2,
                                                      false, showStatus: true, changeStatus: isUpdate);
            return dt;
        }
        #endregion
    }
}
