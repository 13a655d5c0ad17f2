/*
 * Shows the confirmation step for a claim or travel request and then submits it. Page_Load renders
 * the claim card for the TransNo query key, fills hidTotal, binds the self-select approver list
 * and decides whether that panel is visible. btnConfirm_Click checks the selected approvers, then
 * submits through ClaimProvider on a resubmit, edit or plain path, and reads back status and
 * approval. It ends with a startup script that may open an encrypted receipt window and then
 * redirects. The _actor built in InitControls is attached to every provider through SetProvider,
 * and ViewState carries the template key and expense settings across the postback.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared;
using Lorrerex.Shared.Items;
using static Lorrerex.Shared.Resource;
using Lorrerex.Solution.Claim.Business;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Business.Notify;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Interfaces;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Params;
using static Lorrerex.Solution.Claim.Core.Resource;
using Lorrerex.Solution.Claim.Web.Core;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Params.Querys;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Solution.Web.Controls;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;
using BaseSubmitHelper = Lorrerex.Solution.Claim.Web.Base.Core.BaseSubmitHelper;

namespace Lorrerex.Solution.Claim.Web.Application
{
    public partial class Submit : BasePage
    {
        #region declares

        /// <summary>
        /// Built in InitControls from role, action, status and approved keys; it picks the submit
        /// branch and the redirect target, and stays null when the credential has no role.
        /// </summary>
        Actor _actor;
        /// <summary>
        /// Created in Page_Load only when a TransNo is present, and created again with ClaimToken
        /// in btnConfirm_Click before submitting.
        /// </summary>
        ClaimProvider _provider;

        #endregion

        #region props

        /// <summary>
        /// Each of these string keys returns an empty string when the key is absent, so callers
        /// never get null from them.
        /// </summary>
        private string EmpNo
        {
            get { return this.RequestKeys["empno"] ?? string.Empty; }
        }

        private string EmpName
        {
            get { return this.RequestKeys["empname"] ?? string.Empty; }
        }

        private string TransNo
        {
            get { return this.RequestKeys["transno"] ?? string.Empty; }
        }

        private string ClaimCode
        {
            get { return this.RequestKeys["claimcode"] ?? string.Empty; }
        }

        private string ClaimDesc
        {
            get { return this.RequestKeys["claimdesc"] ?? string.Empty; }
        }

        private string Action
        {
            get { return this.RequestKeys["action"] ?? string.Empty; }
        }

        private string Status
        {
            get { return this.RequestKeys["status"] ?? string.Empty; }
        }

        private string Approved
        {
            // Unlike the other keys, an empty value becomes null, so ToBooleanNull in InitControls
            // can tell "not given" from false; "approved=" therefore yields null.
            get { return string.IsNullOrEmpty(RequestKeys["approved"]) ? null : RequestKeys["approved"]; }
        }

        public bool IsTravelRequest
        {
            // False when the key is missing or empty; ToBoolean runs only on a non-empty value.
            get { return !string.IsNullOrEmpty(RequestKeys["istravelrequest"]) && RequestKeys["istravelrequest"].ToBoolean(); }
        }

        public bool IsTravelExpense
        {
            get { return !string.IsNullOrEmpty(RequestKeys["istravelexpense"]) && RequestKeys["istravelexpense"].ToBoolean(); }
        }

        public string RequestId
        {
            get { return this.RequestKeys["requestid"] ?? string.Empty; }
        }

        #endregion

        #region events

        protected void Page_init(object sender, EventArgs e)
        {
            // Overwritten on every request with the local time as 14 digits: year, month, day,
            // hour, minute and second.
            HttpContext.Current.Session["unikey"] = DateTime.Now.ToString("yyyyMMddHHmmss");
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs first because it builds _actor, which SetProvider copies into the provider
            // below; it also hides the page when the role is empty.
            this.InitControls();

            #region Claim duty

            // Only admin, hr, entry and emp keep the page visible; any other role hides it, but
            // the rest of Page_Load still runs.
            switch (base.Credential.Role)
            {
                case "admin":
                case "hr":
                    break;
                case "entry":
                    break;
                case "emp":
                    break;
                default:
                    this.Page.Visible = false;
                    break;
            }

            #endregion

            this.OpenDb();

            // With no transaction number, no provider is created, no card is rendered and
            // VsUniqueKey is never stored.
            if (!string.IsNullOrEmpty(this.TransNo))
            {
                _provider = new ClaimProvider(base.Credential);

                this.SetProvider(ref _provider);

                PopupManager manager = new PopupManager(base.Credential, ClaimToken) { IsTravelRequest = IsTravelRequest };
                // Asks for the whole transaction (empty record and line) in submit mode and adds
                // the returned HTML as a literal, so it renders exactly as built.
                string view = manager.GetClaimCardDetail(
                    this.TransNo, // transNo
                    string.Empty, // recordId
                    string.Empty, // lineNo
                    this.Approved, // isapprove
                    base.Credential.Role, // role
                    base.SignInToken.Domain, // domain
                    base.SignInToken.Domain2, // domain2
                    false, // isBatch
                    false, // isReview
                    true, // isSubmit
                    false, // isPayroll
                    null); // computeAmount

                this.pnlClaim.Controls.Add(new LiteralControl(view));

                // Fills hidTotal before GetSelfSelectQuery runs below, so the N1CLAIM threshold
                // check sees the total.
                if(ClaimToken.RangeApproval && !IsTravelRequest)
                {
                    BaseSubmitHelper helper = new BaseSubmitHelper(base.Credential, ClaimToken);
                    helper.GetTotalClaimableAmount(this.hidTotal, this.TransNo, null, IsTravelRequest, false);
                }

                // Loads the claim card so its template unique key can be read on the next line.
                this._provider.SetClaimCard(this.EmpNo, this.ClaimCode, this.TransNo, string.Empty);

                string uniqueKey = this._provider.ClaimCard.ClaimCodeDetail.TemplateUniqueKey;

                SetHeaderUserControlValue(uniqueKey);
                SetFooterUserControlValue(uniqueKey);

                // Binding only on the first request leaves the posted approver selections for
                // btnConfirm_Click to read.
                if (!IsPostBack)
                    BindSelfSelectApprovers();

                #region Property for ViewState

                // Stored once; later postbacks keep the first value, which btnConfirm_Click passes
                // to ManageFooterUserControl.
                if (this.ViewState["VsUniqueKey"] == null)
                    this.ViewState.Add("VsUniqueKey", uniqueKey);

                #endregion
            }

            #region travel request

            // Runs even without a TransNo. The expense settings are cached in ViewState under
            // VsExpenseSetting and read back for the travel footer.
            if (IsTravelRequest)
            {
                StoreTravelExpenseSettingsIntoViewState("VsExpenseSetting", ClaimToken.TravelRequestCode);

                BaseSubmitHelper helper = new BaseSubmitHelper(base.Credential, ClaimToken);
                helper.LoadTravelFooter(lblTotal, hidTotal, GetOriginExpSettingTable("VsExpenseSetting"), controlsPlaceHolder, TransNo);
            }

            // InitControls already called this before hidTotal was filled; this second call
            // applies the total-versus-threshold rule.
            GetSelfSelectQuery();

            #endregion

            this.CloseDb();
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        protected void btnConfirm_Click(object sender, EventArgs e)
        {
            string transNo = this.TransNo;
            // Built without ClaimToken, unlike the helpers in Page_Load.
            BaseSubmitHelper helper = new BaseSubmitHelper(base.Credential);

            #region let-inside setup

            // Filled now but handed to NotifyManager only on the resubmit and edit paths, after
            // TransNo, RecordIds and flags are added.
            ClaimItem item = new ClaimItem()
            {
                EmpNo = base.SignInToken.EmpNo,
                LoginId = base.SignInToken.LoginId,
                Role = base.Credential.Role,
                IsAdmin = this._actor.IsAdmin,
                Cycle = base.SignInToken.Cycle,
                Domain = base.SignInToken.Domain,
                Domain2 = base.SignInToken.Domain2,
                AttachmentPass = EncryptUtil.AesDecrypt("ENCRYPTED_ATTACHMENT_PASSWORD_PLACEHOLDER"),
                IsTravelRequest = IsTravelRequest,
                IsTravelExpense = false
            };

            #endregion

            #region get footerusercontrol data

            // Footer data is handled only when Page_Load stored a template key, which needs a
            // TransNo.
            if (this.ViewState["VsUniqueKey"] != null)
            {
                helper.ManageFooterUserControl(
                    this.ViewState["VsUniqueKey"].ToString(),
                      transNo,
                       base.Credential.Role, pnlFooterUserControl);
            }

            #endregion

            #region self select approver

            List<Approver> selfselectApprovers = null;

            // Approver checks apply only when the panel is visible, as set by InitControls and
            // GetSelfSelectQuery.
            if (divSelfSelect.Visible)
            {
                Dictionary<int, string> collection = ((BaseDataSelect)dsSelfSelect).SelectedValues();

                // The list exists only when something was selected or SelfOrMainApprover is on;
                // otherwise null goes to ValidateApprovers and SubmitClaim.
                if(!(collection == null || collection.Count <= 0) || ClaimToken.SelfOrMainApprover)
                {
                    selfselectApprovers = new List<Approver>();
                }

                // key counts non-empty entries, and each entry's level must equal that count.
                // Example: levels 1 "A", 2 "", 3 "B". With SelfSelectApprover or RangeApproval and
                // a non-admin, non-hr role, level 2 stops with a warning. Otherwise level 2 is
                // skipped, key becomes 2 at level 3, and the "approver 2" prompt appears.
                int key = 0;
                foreach (KeyValuePair<int, string> item2 in collection)
                {
                    if(string.IsNullOrEmpty(item2.Value))
                    {
                        if (ClaimToken.SelfSelectApprover || ClaimToken.RangeApproval)
                        {
                            if (base.Credential.Role == "admin" || base.Credential.Role == "hr") continue;

                            MsgBox.Prompt(this, string.Format(Messages.Alert.RequireSelect, "approver "), PromptTypes.Warning);
                            return;
                        }
                        else
                        {
                            continue;
                        }
                    } 
                    key++;
                    
                    #region validate consecutive self-select approver

                    if (key != item2.Key)
                    {
                        MsgBox.Prompt(this, string.Format(Messages.Alert.RequireSelect, "approver " + key.ToString()), PromptTypes.Warning);
                        return;
                    }

                    // Rejects the same employee at adjacent levels after trimming, so level 1
                    // "E01" and level 2 " E01 " fail.
                    int suffixKey = item2.Key - 1;
                    if (collection.ContainsKey(suffixKey))
                    {
                        if (item2.Value.Trim().Equals(collection[suffixKey].Trim()))
                        {
                            MsgBox.Prompt(this, "Please do not set the same supervisor consecutively. [" + item2.Value.Trim() + "]", PromptTypes.Warning);
                            return;
                        }
                    }

                    #endregion
                    
                    // Each chosen approver is stored with supervisor role at its own level, under
                    // the current claim code.
                    Approver selfApprover = new Approver()
                    {
                        Level = item2.Key,
                        EmpNo = item2.Value,
                        Role = "sup",
                        Category = ClaimCode
                    };

                    selfselectApprovers.Add(selfApprover);
                }

                // The manager is loaded from the business assembly through LoadDll; a failed
                // result's message is shown as is and nothing is submitted.
                ITransManager manager = new TransManager(Credential, ClaimToken).LoadDll(ClaimToken, null, "Lorrerex.Solution.Claim.Business") as ITransManager;
                ResultItem result = manager.ValidateApprovers(selfselectApprovers, EmpNo);
                if(!result.Ok)
                {
                    MsgBox.Prompt(this, result.Message, PromptTypes.Warning);
                    return;
                }
            }

            #endregion

            // A fresh provider, this time with ClaimToken, gets the actor and travel flag before
            // any submit call.
            this._provider = new ClaimProvider(base.Credential, ClaimToken);

            this.SetProvider(ref _provider);

            #region claim extensions

            // isResubmitted stops the plain submit below from running a second time. status and
            // approved start from the request and are replaced by stored values after a successful
            // submit.
            bool isResubmitted = false;
            string status = Status;
            string approved = Approved;
            // Becomes the receipt page query, encrypted as a whole when the URL is built.
            StringBuilder query = new StringBuilder();
            query.Append("role=" + base.Credential.Role);
            query.Append("&claimcode=" + ClaimCode);
            query.Append("&claimdesc=" + ClaimDesc);
            query.Append("&action=" + Action);

            TransManager manager2 = new TransManager(Credential, ClaimToken);

            if (IsTravelRequest)
            {
                query.Append("&istravelrequest=" + IsTravelRequest.ToString());
                query.Append("&noprompt=1");
            }

            // Resubmit path: record IDs come from the stored transaction, and transNo is passed by
            // ref so the provider can change it.
            if (_actor.DoResubmit)
            {
                isResubmitted = true;

                TransQueryItem trans = new TransQueryItem()
                {
                    TransNo = transNo,
                    IsTravelRequest = IsTravelRequest
                };

                List<string> recordIds = manager2.GetResubmitClaimRecordId(trans);
                query.Append("&recordid=" + helper.FormatRecordId(recordIds));

                bool result = this._provider.SubmitClaim(ref transNo, recordIds.ToArray(), selfselectApprovers);
                if (!result)
                {
                    MsgBox.Prompt(this, Variable.ErrorMessage);
                    return;
                }

                // If no row comes back, the status and approval taken from the request are kept.
                TransQueryItem qItem = new TransQueryItem() { TransNo = TransNo, IsTravelRequest = false };
                DataTable dt = manager2.GetClaimData(qItem);
                if (dt != null && dt.Rows.Count > 0)
                {
                    status = dt.Rows[0]["STATUS"].ToTrim();
                    approved = dt.Rows[0]["CLAIM_APPROVED"].ToTrim();
                }

                #region mail notification

                // Non-admin actors always notify; admins notify only when EnableAdminMail is set.
                // This path marks the event as a resubmit.
                if (!_actor.IsAdmin || ClaimToken.EnableAdminMail)
                {
                    item.TransNo = transNo;
                    item.RecordIds = recordIds;
                    item.EventId = "0";
                    item.IsResubmit = true;
                    item.IsApproved = approved.ToBoolean();
                    NotifyManager manager = new NotifyManager(base.Credential, ClaimToken);
                    manager.Notify(item);
                }

                #endregion
            }
            else
            {
                // Edit path: same steps as resubmit, with record IDs from GetRecordIdToSubmit and
                // IsResubmit false. When neither flag is set, the plain submit below runs.
                if(_actor.DoEdit)
                {
                    isResubmitted = true;

                    List<string> recordIds = helper.GetRecordIdToSubmit(transNo, string.Empty, IsTravelRequest);

                    query.Append("&recordid=" + helper.FormatRecordId(recordIds));

                    bool result = this._provider.SubmitClaim(ref transNo, recordIds.ToArray(), selfselectApprovers);
                    if (!result)
                    {
                        MsgBox.Prompt(this, Variable.ErrorMessage);
                        return;
                    }

                    TransQueryItem qItem = new TransQueryItem() { TransNo = TransNo, IsTravelRequest = false };
                    DataTable dt = manager2.GetClaimData(qItem);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        status = dt.Rows[0]["STATUS"].ToTrim();
                        approved = dt.Rows[0]["CLAIM_APPROVED"].ToTrim();
                    }

                    #region mail notification

                    if (!_actor.IsAdmin || ClaimToken.EnableAdminMail)
                    {
                        item.TransNo = transNo;
                        item.RecordIds = recordIds;
                        item.EventId = "0";
                        item.IsResubmit = false;
                        item.IsApproved = approved.ToBoolean();
                        NotifyManager manager = new NotifyManager(base.Credential, ClaimToken);
                        manager.Notify(item);
                    }

                    #endregion
                }
            }

            // A failed plain submit returns with no prompt, and this path sends no notification.
            if (!isResubmitted)
            {
                if (!this._provider.SubmitClaim(transNo, selfselectApprovers)) return;

                TransQueryItem qItem = new TransQueryItem() { TransNo = TransNo, IsTravelRequest = false };
                DataTable dt = manager2.GetClaimData(qItem);
                if (dt != null && dt.Rows.Count > 0)
                {
                    status = dt.Rows[0]["STATUS"].ToTrim();
                    approved = dt.Rows[0]["CLAIM_APPROVED"].ToTrim();
                }
            }

            // Prefers the processor's PostTransNo, so the receipt and the travel update use the
            // final number.
            transNo = ManageTransNo(this._provider, transNo);
            query.Append("&transno=" + transNo);

            // For travel requests, the detail row matched by TransNo is updated with level "1".
            if (IsTravelRequest)
            {
                TravelTransDetailEntity detail = new TravelTransDetailEntity
                {
                    Level = "1",
                    Conditions = new[]
                                        {
                                            new ConditionItem{ Name = "TransNo", Value = transNo }
                                        }
                };

                Handler.Update<TravelTransDetailEntity>(detail);
            }

            query.Append("&status=" + status);
            query.Append("&approved=" + approved);

            // The whole query is encrypted into one string after the '?'.
            string urlReceipt = "Receipt.aspx?" + EncryptUtil.AesEncrypt(query.ToString());
            string urlRedirect = helper.GetRedirectToUrl(IsTravelRequest, IsTravelExpense);

            #region url redirecting

            // Supervisors not submitting as admin go to ClaimApprove.aspx and get no receipt
            // window; everyone else goes to the helper's URL. The role is appended encrypted in
            // both cases.
            bool isApproveUrl = false;
            if (!_actor.IsAdminSubmit)
            {
                if (_actor.IsSup)
                {
                    urlRedirect = "ClaimApprove.aspx";
                    isApproveUrl = true;
                }
            }

            urlRedirect = urlRedirect + "?" + EncryptUtil.AesEncrypt("role=" + base.Credential.Role);

            #endregion

            string jScript = string.Empty;

            // Admin submissions show a message instead of the receipt window.
            if (_actor.IsAdminSubmit) MsgBox.Prompt(this.Page, "Record has been submitted.");

            // Provider.Actor is the same _actor attached by SetProvider, so both checks read one
            // object.
            if (!isApproveUrl)
                if (!_provider.Actor.IsAdminSubmit) 
                    jScript += "window.open('" + urlReceipt + "','Receipt','height=450,width=680,top=1,left=1,status=yes,resizable=yes,toolbar=no,menubar=yes,location=no,scrollbars=yes');";

            // The redirect comes last in the script so the receipt window opens before the page
            // navigates away.
            jScript += "window.location.href='" + urlRedirect + "';";

            // Hiding the footer removes the buttons once submission has completed.
            divMainFooter.Visible = false;

            // The fixed key "SubmitPageScript" registers the script once; the last argument adds
            // the script tags.
            ScriptManager.RegisterStartupScript(this.Page, typeof(System.Web.UI.Page), "SubmitPageScript", jScript, true);

            #endregion
        }

        /// <summary>
        /// Sends every request key back to the matching input page; travel request wins when both
        /// travel flags are set, and a null Approved appends an empty "approved=".
        /// </summary>
        protected void btnBack_Click(object sender, EventArgs e)
        {
            StringBuilder query = new StringBuilder();
            query.Append("role=" + base.Credential.Role);
            query.Append("&empno=" + EmpNo);
            query.Append("&empname=" + EmpName);
            query.Append("&transno=" + TransNo);
            query.Append("&claimcode=" + ClaimCode);
            query.Append("&claimdesc=" + ClaimDesc);
            query.Append("&action=" + Action);
            query.Append("&status=" + Status);
            query.Append("&approved=" + Approved);
            query.Append("&requestid=" + RequestId);

            if (IsTravelRequest)
                Response.Redirect("TravelRequestInput.aspx?" + EncryptUtil.AesEncrypt(query.ToString()));
            else if (IsTravelExpense)
                Response.Redirect("TravelExpenseInput.aspx?" + EncryptUtil.AesEncrypt(query.ToString()));
            else
                Response.Redirect("ClaimInput.aspx?" + EncryptUtil.AesEncrypt(query.ToString()));
        }

        #endregion

        #region private methods

        /// <summary>
        /// Options come from a manager loaded through LoadDll, filtered by claim code and employee
        /// number.
        /// </summary>
        private void BindSelfSelectApprovers()
        {
            IDropDownListManager manager = new DropDownListManager(base.Credential, ClaimToken).
                LoadDll(ClaimToken, null, "Lorrerex.Solution.Claim.Business") as IDropDownListManager;

            ((BaseDataSelect)dsSelfSelect).DataSource = manager.GetSelfSelectApprovers(this.ClaimCode, this.EmpNo);
            ((BaseDataSelect)dsSelfSelect).BindData();
        }

        private void InitControls()
        {
            WebUtil.SetNoCache(this);

            // An empty role hides the page and leaves _actor null, which later code dereferences.
            if (string.IsNullOrEmpty(base.Credential.Role))
            {
                this.Page.Visible = false;
            }
            else
            {
                base.SignInToken.Location = "Submit Claim";
                base.Credential.LogDateTime = base.SignInToken.LogDateTime.ToDateTime();
                // Approved is null when absent, so ToBooleanNull gets null rather than false.
                _actor = new Actor(base.Credential.Role, this.Action, this.Status, this.Approved.ToBooleanNull());
                if (IsTravelRequest)
                {
                    var siteMapBar = (SiteMapBar)Master.FindControl("smb");
                    siteMapBar.PageTitle = "Travel Request Form";

                    lblClaimCodeTitle.Text = "Travel Request Code: ";
                    btnConfirm.HtmlContent = "Click [Confirm] to proceed or [Cancel] to review travel request.";
                    base.SignInToken.Location = "Submit Travel Request";
                }

                this.lblTransNo.Text = HttpUtility.HtmlEncode(this.TransNo);
                this.lblEmp.Text = HttpUtility.HtmlEncode(WebUtil.GetDdlText(this.EmpNo, this.EmpName, base.SignInToken.DdlCodeLayout));
                this.lblClaimCode.Text = HttpUtility.HtmlEncode(WebUtil.GetDdlText(this.ClaimCode, this.ClaimDesc, base.SignInToken.DdlCodeLayout));

                // Disables the confirm and close buttons in the browser, then posts back through
                // the postback reference so the server click event still fires.
                this.btnConfirm.Attributes.Add("onclick", "javascript:this.disabled=true;btnClose.disabled=true;" + this.ClientScript.GetPostBackEventReference(this.btnConfirm, string.Empty));

                // An initial visibility from the approval level only; GetSelfSelectQuery right
                // below recomputes it.
                divSelfSelect.Visible = ClaimToken.SelfSelectApprovalLevel > 0;
                
                this.GetSelfSelectQuery();
            }
        }

        /// <summary>
        /// Returns PostTransNo when it is set; for example, an empty PostTransNo returns the given
        /// transNo unchanged.
        /// </summary>
        public string ManageTransNo(ClaimProvider provider, string transNo)
        {
            string value = provider.ClaimCardProcessor.PostTransNo;
            return !string.IsNullOrEmpty(value) ? value : transNo;
        }

        private void SetHeaderUserControlValue(string uniqueKey)
        {
            if (!string.IsNullOrEmpty(uniqueKey))
            {
            }
        }

        private void SetFooterUserControlValue(string uniqueKey)
        {
            if (!string.IsNullOrEmpty(uniqueKey))
            {
            }
        }

        private void SetProvider(ref ClaimProvider provider)
        {
            // Both providers need the page's actor and travel flag before any submit call.
            provider.Actor = _actor;
            provider.IsTravelRequest = IsTravelRequest;
        }

        private void GetSelfSelectQuery()
        {
            // Reads the QUERY and N1CLAIM columns of the "MED" code row for this claim code.
            CodeParam param2 = new CodeParam()
                         {
                             Field = CodeParam.Fields.Default // the page reads QUERY and N1CLAIM too
                         };
            ((CodeQuerys)param2.Query).Category = "MED";
            ((CodeQuerys)param2.Query).Code = this.ClaimCode;

            DataTable result2 = new CodeHandler(Credential).Get(param2);
            string query = result2.Rows[0]["QUERY"].ToTrim();
            string totalGreaterthan = result2.Rows[0]["N1CLAIM"].ToTrim();
            // Shown when an approval level is set, or when SelfSelectApprover is on and either a
            // query exists or ApprovalProfile is "1".
            divSelfSelect.Visible = (ClaimToken.SelfSelectApprovalLevel > 0) || (ClaimToken.SelfSelectApprover && !string.IsNullOrEmpty(query)) || 
                (ClaimToken.SelfSelectApprover && ClaimToken.ApprovalProfile.Equals("1"));

            // When the total exceeds N1CLAIM, visibility depends only on RangeApproval and a
            // non-empty query. Example: total 1500 against 1000 with RangeApproval off hides the
            // panel even with a level set. If either value is empty, the result above stands.
            if (!string.IsNullOrEmpty(hidTotal.Value) && !string.IsNullOrEmpty(totalGreaterthan))
            {
                if (hidTotal.Value.ToDouble() > totalGreaterthan.ToDouble()) 
                    divSelfSelect.Visible = ClaimToken.RangeApproval && !string.IsNullOrEmpty(query);
            }
        }
        #endregion
    }
}
