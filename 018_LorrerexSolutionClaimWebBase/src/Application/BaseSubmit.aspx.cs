/*
 * Shows a confirmation page for submitting a claim or travel request, then performs the
 * submission. On load it builds an Actor from the request's role, action, status and approved
 * values. It renders the claim card HTML and, where configured, the self-select approver picker
 * and the travel total footer; all database work in Page_Load sits between OpenDb and CloseDb. On
 * confirm, approvers are checked in level order, the claim goes through one of three paths
 * (resubmit, edit or new), status is re-read and notifications are sent. A client script then
 * opens an encrypted receipt URL and redirects. Back rebuilds the query values and returns to the
 * matching input page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Text;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Solution.Web.Base.Core;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Interfaces;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Business;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Business.Notify;
using Lorrerex.Solution.Claim.Web.Base.Controls;
using Lorrerex.Solution.Claim.Web.Base.Core;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Shared.Entities;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Web.Controls;

namespace Lorrerex.Solution.Claim.Web.Base.Application
{
    public partial class BaseSubmit : Core.BasePage
    {
        #region Property

        #region Provate Property

        /// <summary>
        /// Each of these accessors reads one key from RequestKeys and falls back to an empty
        /// string, so callers never get null.
        /// </summary>
        private string EmpNo
        {
            get { return RequestKeys["empno"] ?? string.Empty; }
        }

        private string EmpName
        {
            get { return RequestKeys["empname"] ?? string.Empty; }
        }
        private string TransNo
        {
            get { return RequestKeys["transno"] ?? string.Empty; }
        }

        private string ClaimCode
        {
            get { return RequestKeys["claimcode"] ?? string.Empty; }
        }

        private string ClaimDesc
        {
            get { return RequestKeys["claimdesc"] ?? string.Empty; }
        }

        private string Action
        {
            get { return RequestKeys["action"] ?? string.Empty; }
        }

        private string Status
        {
            get { return RequestKeys["status"] ?? string.Empty; }
        }

        /// <summary>
        /// Unlike the other accessors, a missing or empty value becomes null, which keeps "not set"
        /// apart from an explicit false.
        /// </summary>
        private string Approved
        {
            get { return string.IsNullOrEmpty(RequestKeys["approved"]) ? null : RequestKeys["approved"]; }
        }

        #endregion

        #region Public Property

        /// <summary>
        /// A missing or empty key returns false without calling ToBoolean; only a value that
        /// converts to true makes this true.
        /// </summary>
        public bool IsTravelRequest
        {
            get { return !string.IsNullOrEmpty(RequestKeys["istravelrequest"]) && RequestKeys["istravelrequest"].ToBoolean(); }
        }

        public bool IsTravelExpense
        {
            get { return !string.IsNullOrEmpty(RequestKeys["istravelexpense"]) && RequestKeys["istravelexpense"].ToBoolean(); }
        }

        public string RequestId
        {
            get { return RequestKeys["requestid"] ?? string.Empty; }
        }

        #endregion
        #endregion

        protected void Page_init(object sender, EventArgs e)
        {
            // For ASP.NET 2.0 Session Upload Issue 
            HttpContext.Current.Session["unikey"] = DateTime.Now.ToString("yyyyMMddHHmmss");
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // InitControls must run first because it creates _actor, which SetProvider and the
            // click handlers use. With an empty role it hides the page and returns before _actor
            // is created.
            InitControls();
            // Only the admin, hr, entry and emp roles keep the page visible. Any other role hides
            // it, but the rest of Page_Load still runs.
            switch (Credential.Role)
            {
                case "admin":
                case "hr":
                    break;
                case "entry":
                    break;
                case "emp":
                    break;
                default:
                    Page.Visible = false;
                    break;
            }

            #region Open DataBase

            OpenDb(); // Open DB Connection

            #endregion

            // The claim card, provider and approver list are set up only when a transaction number
            // was passed in; with an empty TransNo this whole block is skipped.
            if (!string.IsNullOrEmpty(TransNo))
            {
                _provider = new ClaimProvider(Credential);
                SetProvider(ref _provider);
                var popupManager = new PopupManager(Credential, ClaimToken) { IsTravelRequest = IsTravelRequest };
                var html = popupManager.GetClaimCardDetail(TransNo, "", "", Approved, Credential.Role, SignInToken.Domain, SignInToken.Domain2, false, false, true, false);
                pnlClaim.Controls.Add(new LiteralControl(html));

                // Fills hidTotal with the claimable total so that GetSelfSelectQuery, called later
                // in Page_Load, can compare it against the N1CLAIM threshold.
                if (ClaimToken.RangeApproval && !IsTravelRequest)
                {
                    var helper = new Core.BaseSubmitHelper(Credential, ClaimToken);
                    helper.GetTotalClaimableAmount(hidTotal, TransNo, null, IsTravelRequest, false);
                }

                // Loads the claim card whose template unique key drives the header and footer user
                // controls and is kept in ViewState below.
                _provider.SetClaimCard(EmpNo, ClaimCode, TransNo, "");
                var uniqueKey = _provider.ClaimCard.ClaimCodeDetail.TemplateUniqueKey;
                SetHeaderUserControlValue(uniqueKey);
                SetFooterUserControlValue(uniqueKey);
                // Binds the approver list only on the first request, so a postback keeps whatever
                // the user selected.
                if (!IsPostBack)
                    BindSelfSelectApprovers();

                // Stored once per page lifetime; btnConfirm_Click reads this key to handle the
                // footer user control on postback.
                if (ViewState["VsUniqueKey"] == null)
                    ViewState.Add("VsUniqueKey", uniqueKey);
            }

            // The expense settings are written into ViewState under VsExpenseSetting first, then
            // read back through GetOriginExpSettingTable to build the travel footer and its total.
            if (IsTravelRequest)
            {
                StoreTravelExpenseSettingsIntoViewState("VsExpenseSetting", ClaimToken.TravelRequestCode);
                #region Prepare Controls
                var helper = new Core.BaseSubmitHelper(Credential, ClaimToken);
                helper.LoadTravelFooter(lblTotal, hidTotal, GetOriginExpSettingTable("VsExpenseSetting"), controlsPlaceHolder, TransNo);
                #endregion
            }
            // Called again here after hidTotal may have been filled, so the approver panel's
            // visibility reflects the current total; the earlier call in InitControls ran before
            // the total existed.
            GetSelfSelectQuery();
            CloseDb(); // Close DB Connection

        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        #region Event

        protected void btnConfirm_Click(object sender, EventArgs e)
        {
            var transNo = TransNo;
            // This helper is built without ClaimToken, unlike the ones in Page_Load.
            var helper = new Core.BaseSubmitHelper(Credential);
            var claimItem = new ClaimItem
            {
                EmpNo = SignInToken.EmpNo,
                LoginId = SignInToken.LoginId,
                Role = Credential.Role,
                IsAdmin = _actor.IsAdmin,
                Cycle = SignInToken.Cycle,
                Domain = SignInToken.Domain,
                Domain2 = SignInToken.Domain2,
                AttachmentPass = EncryptUtil.AesDecrypt("<ENCRYPTED_ATTACHMENT_PASSWORD>"),
                IsTravelRequest = IsTravelRequest,
                IsTravelExpense = false
            };

            // The key exists only if Page_Load ran with a non-empty TransNo.
            if (ViewState["VsUniqueKey"] != null)
            {
                helper.ManageFooterUserControl(ViewState["VsUniqueKey"].ToString(), transNo, Credential.Role, pnlFooterUserControl);
            }
            
            List<Approver> approvers = null;

            #region Selected Approvers
            // Approvers are collected only while the self-select panel is shown; otherwise
            // approvers stays null and null is passed to SubmitClaim.
            if (divSelfSelect.Visible)
            {
                var approverDict = ((BaseDataSelect)dsSelfSelect).SelectedValues();
                if (approverDict != null && approverDict.Count > 0)
                {
                    approvers = new List<Approver>();
                }
                // levelCount counts the non-empty selections, and each one must sit at the key
                // equal to that running count, so levels must be filled from 1 with no gaps.
                // Example: 1="A", 2="", 3="B" gives count 1 for key 1, skips key 2, then count 2
                // against key 3, which prompts for "approver 2".
                int levelCount = 0;

                #region Validate And Add
                foreach (KeyValuePair<int, string> item in approverDict)
                {
                    // Users other than admin and hr must fill every level when self-select or
                    // range approval is on. Admin and hr may leave levels blank, and those blanks
                    // are skipped below.
                    if (string.IsNullOrEmpty(item.Value) && (ClaimToken.SelfSelectApprover || ClaimToken.RangeApproval) && base.Role != "admin" && base.Role != "hr")
                    {
                        MsgBox.Prompt(this, string.Format(Alert.RequireSelect, "approver "));
                        return;
                    }

                    if (String.IsNullOrEmpty(item.Value))
                    {
                        // Ignore Empty approver result in no need to assign approver from domain tmp_empmast table
                        continue;
                    }

                    levelCount += 1;
                    if (levelCount != item.Key)
                    {
                        MsgBox.Prompt(this, string.Format(Alert.RequireSelect, "approver " + levelCount));
                        return;
                    }

                    // Compares with the level directly above after trimming. Example: level 1
                    // "E100" and level 2 "E100 " count as the same supervisor and are rejected.
                    var preKey = item.Key - 1;
                    if (approverDict.ContainsKey(preKey))
                    {
                        if (item.Value.Trim().Equals(approverDict[preKey].Trim()))
                        {
                            MsgBox.Prompt(this, "Please do not set the same supervisor consecutively. [" + item.Value.Trim() + "]");
                            return;
                        }
                    }

                    var approver = new Approver
                    {
                        Level = item.Key,
                        EmpNo = item.Value,
                        Role = "sup",
                        Category = ClaimCode
                    };

                    approvers.Add(approver);
                }
                #endregion

                #region Validate By Dll 

                // Further approver rules come from a dynamically loaded manager; any failure shows
                // its message and stops the submission.
                var transManager = new TransManager(Credential, ClaimToken).LoadDll(ClaimToken, null, "Lorrerex.Solution.Claim.Business") as ITransManager;
                var result = transManager.ValidateApprovers(approvers, EmpNo);
                if (!result.Ok)
                {
                    MsgBox.Prompt(this, result.Message);
                    return;
                }
                #endregion
            }

            #endregion

            _provider = new ClaimProvider(Credential, ClaimToken);
            SetProvider(ref _provider);

            // Set by both the resubmit and edit paths so that the new-submit block below is
            // skipped.
            var isResubmit = false;
            string status = Status;
            string approved = Approved;

            // Collects the receipt parameters as plain text; the whole string is encrypted as one
            // value when the receipt URL is built.
            var helperUrl = new StringBuilder();
            helperUrl.Append("role=" + Credential.Role);
            helperUrl.Append("&claimcode=" + ClaimCode);
            helperUrl.Append("&claimdesc=" + ClaimDesc);
            helperUrl.Append("&action=" + Action);

            var transManager1 = new TransManager(Credential, ClaimToken);

            if (IsTravelRequest)
            {
                helperUrl.Append("&istravelrequest=" + IsTravelRequest.ToString());
                helperUrl.Append("&noprompt=1"); // send email flag only
            }

            #region Resubmit
            // The resubmit, edit and new-submit paths exclude each other, chosen by the Actor's
            // flags.
            if (_actor.DoResubmit)
            {
                isResubmit = true;
                var query = new TransQueryItem { TransNo = transNo, IsTravelRequest = IsTravelRequest };
                var resubmitIds = transManager1.GetResubmitClaimRecordId(query);
                helperUrl.Append("&recordid=" + helper.FormatRecordId(resubmitIds));
                // transNo is passed by ref and may be replaced by the provider. The re-read just
                // below queries by the TransNo request value, not by this local.
                var success = _provider.SubmitClaim(ref transNo, resubmitIds.ToArray(), approvers);
                if (!success)
                {
                    MsgBox.Prompt(this, Lorrerex.Solution.Claim.Core.Resource.Variable.ErrorMessage);
                    return;
                }
                // Refreshes status and approved from the stored claim; if no row comes back, the
                // request values are kept for the receipt URL.
                var dt = transManager1.GetClaimData(new TransQueryItem { TransNo = TransNo, IsTravelRequest = false });
                if (dt != null && dt.Rows.Count > 0)
                {
                    status = dt.Rows[0]["STATUS"].ToTrim();
                    approved = dt.Rows[0]["CLAIM_APPROVED"].ToTrim();
                }

                // Admin submissions send no notification unless EnableAdminMail is on.
                if (!_actor.IsAdmin || ClaimToken.EnableAdminMail)
                {
                    claimItem.TransNo = transNo;
                    claimItem.RecordIds = resubmitIds;
                    claimItem.EventId = "0";
                    claimItem.IsResubmit = true;
                    claimItem.IsApproved = approved.ToBoolean();
                    new NotifyManager(Credential, ClaimToken).Notify(claimItem);
                }
            }
            #endregion

            #region Edit
            else if (_actor.DoEdit)
            {
                isResubmit = true;
                var editIds = helper.GetRecordIdToSubmit(transNo, "", IsTravelRequest);
                helperUrl.Append("&recordid=" + helper.FormatRecordId(editIds));
                // On failure this path returns with no prompt, unlike the resubmit path.
                if (!_provider.SubmitClaim(ref transNo, editIds.ToArray(), approvers))
                    return;
                var dt = transManager1.GetClaimData(new TransQueryItem { TransNo = TransNo, IsTravelRequest = false });
                if (dt != null && dt.Rows.Count > 0)
                {
                    status = dt.Rows[0]["STATUS"].ToTrim();
                    approved = dt.Rows[0]["CLAIM_APPROVED"].ToTrim();
                }

                if (!_actor.IsAdmin || ClaimToken.EnableAdminMail)
                {
                    claimItem.TransNo = transNo;
                    claimItem.RecordIds = editIds;
                    claimItem.EventId = "0";
                    claimItem.IsResubmit = false;
                    claimItem.IsApproved = approved.ToBoolean();
                    new NotifyManager(Credential, ClaimToken).Notify(claimItem);
                }
            }
            #endregion

            #region New Submit

            if (!isResubmit)
            {
                if (!_provider.SubmitClaim(transNo, approvers))
                    return;

                var dt = transManager1.GetClaimData(new TransQueryItem { TransNo = TransNo, IsTravelRequest = false });
                if (dt != null && dt.Rows.Count > 0)
                {
                    status = dt.Rows[0]["STATUS"].ToTrim();
                    approved = dt.Rows[0]["CLAIM_APPROVED"].ToTrim();
                }
            }

            #endregion

            // Prefers the number the provider posted after submission; for example, with
            // PostTransNo empty the original transNo is kept.
            transNo = ManageTransNo(_provider, transNo);
            helperUrl.Append("&transno=" + transNo);

            // For travel requests, sets Level to "1" on the travel detail rows whose TransNo
            // matches the final transaction number.
            if (IsTravelRequest)
            {
                var item = new TravelTransDetailEntity { Level = "1" };

                item.Conditions = new ConditionItem[]{
                                    new ConditionItem{
                                        Name = "TransNo",
                                        Value = transNo
                                    }
                };

                Handler.Update<TravelTransDetailEntity>(item);
            }

            helperUrl.Append("&status=" + status);
            helperUrl.Append("&approved=" + approved);

            var receiptUrl = "Receipt.aspx?" + EncryptUtil.AesEncrypt(helperUrl.ToString());
            var redirectToUrl = helper.GetRedirectToUrl(IsTravelRequest, IsTravelExpense);
            // Supervisors who are not admin-submitting are sent to ClaimApprove.aspx and get no
            // receipt popup.
            bool isSupReview = false;
            if (!_actor.IsAdminSubmit)
            {
                if (_actor.IsSup)
                {
                    redirectToUrl = "ClaimApprove.aspx";
                    isSupReview = true;
                }
            }
            redirectToUrl = redirectToUrl + "?" + EncryptUtil.AesEncrypt("role=" + Credential.Role);
            var script = string.Empty;

            // Admin submissions show a confirmation prompt instead of opening the receipt window.
            if (_actor.IsAdminSubmit)
                MsgBox.Prompt(Page, "Record has been submitted.");

            // _provider.Actor is the same _actor that SetProvider assigned, so this repeats the
            // earlier IsAdminSubmit check.
            if (!isSupReview && !_provider.Actor.IsAdminSubmit)
                script += "window.open('" + receiptUrl + "','Receipt','height=450,width=680,top=1,left=1,status=yes,resizable=yes,toolbar=no,menubar=yes,location=no,scrollbars=yes');";

            script += "window.location.href='" + redirectToUrl + "';";
            // The startup script runs in the browser after the postback response loads: it may
            // open the receipt window and then navigates away.
            ScriptManager.RegisterStartupScript(Page, typeof(Page), "SubmitPageScript", script, true);
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            var sb = new StringBuilder();
            // Values containing "&" are encrypted on their own so they cannot split the query
            // string before the whole string is encrypted. Example: "Meals & Travel" becomes one
            // encrypted value.
            string empName = EmpName.Contains("&") ? EncryptUtil.AesEncrypt(EmpName) : EmpName;
            string claimDesc = ClaimDesc.Contains("&") ? EncryptUtil.AesEncrypt(ClaimDesc) : ClaimDesc;

            sb.Append("role=" + Credential.Role);
            sb.Append("&empno=" + EmpNo);
            sb.Append("&empname=" + empName);
            sb.Append("&transno=" + TransNo);
            sb.Append("&claimcode=" + ClaimCode);
            sb.Append("&claimdesc=" + claimDesc);
            sb.Append("&action=" + Action);
            sb.Append("&status=" + Status);
            sb.Append("&approved=" + Approved);
            sb.Append("&requestid=" + RequestId);

            // The return page is chosen with travel request checked first, then travel expense,
            // else the general claim input page.
            if (IsTravelRequest)
                Response.Redirect("TravelRequestInput.aspx?" + EncryptUtil.AesEncrypt(sb.ToString()));
            else if (IsTravelExpense)
                Response.Redirect("TravelExpenseInput.aspx?" + EncryptUtil.AesEncrypt(sb.ToString()));
            else
                Response.Redirect("ClaimInput.aspx?" + EncryptUtil.AesEncrypt(sb.ToString()));
        }

        #endregion

        #region Method

        private void BindSelfSelectApprovers()
        {
            // The approver options come from a dynamically loaded manager and are filtered by
            // ClaimCode.
            var manager = new DropDownListManager(Credential, ClaimToken).LoadDll(ClaimToken, null, "Lorrerex.Solution.Claim.Business") as IDropDownListManager;
            ((BaseDataSelect)dsSelfSelect).DataSource = manager.GetSelfSelectApprovers(ClaimCode, "");
            ((BaseDataSelect)dsSelfSelect).BindData();
        }

        private void InitControls()
        {
            WebUtil.SetNoCache(this);
            // With an empty role the page is hidden and _actor stays null; Page_Load still
            // continues after this returns.
            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
                return;
            }

            SignInToken.Location = "Submit Claim";
            Credential.LogDateTime = SignInToken.LogDateTime.ToDateTime(); // For Admin Support
            // The Actor's flags (DoResubmit, DoEdit, IsSup, IsAdminSubmit) steer the submit path
            // and redirect in btnConfirm_Click.
            _actor = new Actor(Credential.Role, Action, Status, Approved.ToBooleanNull());

            if (IsTravelRequest)
            {
                var masterPage = Master;
                var sitemapBar = (BaseSiteMapBar)masterPage.FindControl("smb");

                sitemapBar.PageTitle = "Travel Request Form";
                lblClaimCodeTitle.Text = "Travel Request Code: ";
                btnConfirm.HtmlContent = "Click [Confirm] to proceed or [Cancel] to review travel request.";
                SignInToken.Location = "Submit Travel Request";
            }

            lblTransNo.Text = TransNo;
            lblEmp.Text = WebUtil.GetDdlText(EmpNo, EmpName, SignInToken.DdlCodeLayout);
            lblClaimCode.Text = WebUtil.GetDdlText(ClaimCode, ClaimDesc, SignInToken.DdlCodeLayout);
            // The click script disables the confirm and close buttons before posting back, which
            // stops a second submission while the first is running.
            btnConfirm.Attributes.Add("onclick", "javascript:this.disabled=true;btnClose.disabled=true;" + Page.ClientScript.GetPostBackEventReference(btnConfirm, ""));
            // This visibility is replaced at once by GetSelfSelectQuery on the next line.
            divSelfSelect.Visible = ClaimToken.SelfSelectApprovalLevel > 0;
            GetSelfSelectQuery();
        }

        public string ManageTransNo(ClaimProvider provider, string transNo)
        {
            var postNo = provider.ClaimCardProcessor.PostTransNo;
            return string.IsNullOrEmpty(postNo) ? transNo : postNo;
        }

        private void SetHeaderUserControlValue(string uniqueKey)
        {
            if (!string.IsNullOrEmpty(uniqueKey))
            {
            }
        }

        private void SetFooterUserControlValue(string uniqueKey)
        {
            if (string.IsNullOrEmpty(uniqueKey))
                return;
        }

        /// <summary>
        /// Copies the actor and travel flag into the provider; it must run after InitControls so
        /// that _actor is set.
        /// </summary>
        private void SetProvider(ref ClaimProvider provider)
        {
            provider.Actor = _actor;
            provider.IsTravelRequest = IsTravelRequest;
        }

        /// <summary>
        /// Reads the first row of the MED code lookup for ClaimCode, so at least one row must exist
        /// or Rows[0] throws.
        /// </summary>
        private void GetSelfSelectQuery()
        {
            var param = new CodeParam { Field = CodeParam.Fields.Medical };
            param.Query.Category = "MED";
            param.Query.Code = ClaimCode;
            var handler = new CodeHandler(Credential);
            var dt1 = handler.Get(param);

            String query = dt1.Rows[0]["QUERY"].ToTrim();
            String n1Claim = dt1.Rows[0]["N1CLAIM"].ToTrim();

            // Example: hidTotal "1500" and N1CLAIM "1000" means the total is over the threshold,
            // so visibility follows RangeApproval. If the total is at or below the threshold, or
            // either value is empty, SelfSelectApprover decides. Either way a non-empty QUERY is
            // required.
            divSelfSelect.Visible = ClaimToken.SelfSelectApprover && !string.IsNullOrEmpty(query);

            if (!string.IsNullOrEmpty(hidTotal.Value) && !string.IsNullOrEmpty(n1Claim))
            {
                if (hidTotal.Value.ToDouble() > n1Claim.ToDouble())
                    divSelfSelect.Visible = ClaimToken.RangeApproval && !string.IsNullOrEmpty(query);
            }
        }

        #endregion

        #region Private Field 

        /// <summary>
        /// Set in InitControls and shared by Page_Load, SetProvider and both click handlers.
        /// </summary>
        private Actor _actor;
        private ClaimProvider _provider;

        #endregion
    }
}
