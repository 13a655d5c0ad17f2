/*
 * Drives the mobile claim entry screen: it reads the employee, transaction and claim code from
 * RequestKeys, loads the claim's entitlement and existing rows into a ClaimListView, and lets the
 * user add rows and submit. Page_Load always runs InitControls first, because that builds the
 * Actor whose flags choose the buttons, the status used for the list and the submit path. Submit
 * sends the claim through ClaimProvider in one of three ways (resubmit, edit or new), may send a
 * notification, and then sends the browser on with a startup script. The static web methods answer
 * client-side calls by rebuilding a CredentialToken from the session's SignInToken and returning
 * strings shaped as "clientId@value".
 */
#region Using

using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Solution.Claim.Business;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Items.Service;
using Lorrerex.Solution.Claim.Web.Core;
using Lorrerex.Solution.Claim.Web.Controls;
using Lorrerex.Solution.Claim.Core.Entities;
using static Lorrerex.Solution.Claim.Core.Resource;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared;
using System.Linq;
using Lorrerex.Solution.Web.Controls;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Notify;
using System.Web.Services;
using Lorrerex.Shared.Items;

#endregion

namespace Lorrerex.Solution.Claim.Web.m
{
    public partial class ClaimInput : MobileFormBasePage
    {
        #region Private Property

        /// <summary>
        /// Each request-key property falls back to an empty string when its key is absent, so later
        /// concatenation and IsNullOrEmpty checks never see null.
        /// </summary>
        private string AppNo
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
        /// Null when the "approved" key is missing or empty; otherwise whatever ToBooleanNull makes
        /// of the text, so the three states mean not given, approved and rejected.
        /// </summary>
        private bool? Approved
        {
            get { return !string.IsNullOrEmpty(RequestKeys["approved"]) ? RequestKeys["approved"].ToBooleanNull() : null; }
        }

        /// <summary>
        /// False unless the "new" key is present and converts to true; ClaimSelect sets new=true
        /// when it redirects here for a fresh claim.
        /// </summary>
        private bool IsNew
        {
            get { return !string.IsNullOrEmpty(RequestKeys["new"]) && RequestKeys["new"].ToBoolean(); }
        }



        /// <summary>
        /// The first read in a request with no ViewState entry stores 1 and returns 1. On later
        /// postbacks the stored value is still 1, so the getter returns 2. Page_Load uses "&lt; 2"
        /// to mean the first load of the page.
        /// </summary>
        public int PageLoadCount
        {
            get
            {
                if (this.ViewState["FirstLoad"] != null)
                    return (int)this.ViewState["FirstLoad"] + 1;
                else
                    this.ViewState.Add("FirstLoad", 1);
                return 1;
            }

        }
        #endregion
        #region Public Property

        /// <summary>
        /// Built in InitControls from role, action, status and approved; its flags decide button
        /// visibility, list status and which branch Submit takes.
        /// </summary>
        public Claim.Core.Actor Actor;

        /// <summary>
        /// Claim details from Service.GetClaimDetails, set on every Page_Load; supplies the
        /// entitlement tables and the claim code used to filter them.
        /// </summary>
        public TransItem Item { get; set; }
        
        #endregion

        #region Override

        /// <summary>
        /// The list view templates are set during init, so they are in place before Page_Load binds
        /// and builds the rows.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            ListView.ItemTemplate = new ClaimList.ClmItemTemplate();
            ListView.LayoutTemplate = new ClaimList.ClmLayoutTemplate();
        }

        #endregion

        #region Page Event

        /// <summary>
        /// The order matters: InitControls sets the role and Actor, the card is set on the provider
        /// before InitialListView uses it, and ClaimCard is read only after SetClaimCard. All
        /// database work sits between OpenDb and CloseDb.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();

            // Only the hr, entry, sup and emp roles keep the page visible; any other role hides
            // the whole page but lets the rest of the method run.
            switch (Credential.Role)
            {
                case "hr":
                    break;
                case "entry":
                    break;
                case "sup":
                    break;
                case "emp":
                    break;
                default:
                    Page.Visible = false;
                    break;
            }

            Item = Service.GetClaimDetails(AuthToken, TransNo, AppNo, ClaimCode);

            // Keeps only the entitlement rows whose "Claim Code" column equals the loaded item's
            // claim code.
            lvEntitlement.DataSource = new DataView(Item.Entitlement) { RowFilter = "[Claim Code]='" + Item.ClaimCode.Code + "'" };
            lvEntitlement.DataBind();

            lvSubEntitlement.DataSource = Item.SubClaimEntitlement;
            lvSubEntitlement.DataBind();

            OpenDb();
            var status = string.Empty;

            var helper = new ClaimListViewHelper();
            var transMgr = new TransManager(Credential, ClaimToken);
            var rdManager = new DropDownListManager(Credential, ClaimToken);
            
            var provider = new ClaimProvider(Credential) { Actor = Actor };

            // In edit mode the list status comes from the request. For example, approved=true
            // gives "A", approved=false gives "R", and with no approved key the raw status is
            // passed to GetStatus, which may rewrite it through the ref parameter.
            if (Actor.DoEdit)
            {
                var tempStatus = !Approved.HasValue ? Status : ((bool?)Approved).ToBoolean() ? "A" : "R";
                helper.GetStatus(ref status, tempStatus);

                // The claim code label is replaced only when the transaction has a stored claim
                // code, so the label's existing text survives an empty lookup.
                var temp = transMgr.GetClaimCode(TransNo);
                lblClaimCode.Text = !string.IsNullOrEmpty(temp) ? temp : lblClaimCode.Text;

                // A supervisor who is not resubmitting goes through ManageReSubmitEvent, which may
                // change the status again before the list is built.
                if (!Actor.DoResubmit && Actor.IsSup)
                {
                    var userId = SignInToken.UserId;
                    helper.ManageReSubmitEvent(Actor.IsAdmin, AppNo, TransNo, userId, ref status);
                }
            }
            else
            {
                // Request values are HTML-encoded before they are put in the label.
                lblClaimCode.Text = HttpUtility.HtmlEncode(ClaimDesc + " [" + ClaimCode + "]");
            }

            lblEmp.Text = HttpUtility.HtmlEncode(EmpName + " [" + AppNo + "]");

            // Loads the claim card that InitialListView and the TemplateUniqueKey lookup below
            // both depend on.
            provider.SetClaimCard(AppNo, ClaimCode, TransNo, SignInToken.UserId);

            helper.DropDownListManager = rdManager;
            // The helper's delegates point back at its own methods, so the list view calls into
            // the helper to set control states and check required fields.
            helper.DelegateControlStatus = new ClaimListView.SetControlStatusDelegate(helper.SetControlStatus);
            helper.DelegateCheckRequiredField = new ClaimListView.CheckRequiredFieldDelegate(helper.CheckRequiredField);
            // Returns false when building the list fails; the error is shown only after CloseDb,
            // so the connection is closed first.
            var result = helper.InitialListView(DbToken, provider, ListView, lblTotal, Actor, ClaimCode, AppNo, status, false, false, Actor.DoResubmit);

            // A blank row opens automatically only on the first load of a new claim, and only when
            // ShowClaimRow is on, so postbacks never add extra rows.
            if (PageLoadCount < 2 && IsNew && ClaimToken.ShowClaimRow)
            {
                hidSubClaim.Value = string.Empty;
                ListView.ListView_NewRow();
            }

            var uniqueKey = provider.ClaimCard.ClaimCodeDetail.TemplateUniqueKey;

            CheckUserControl(uniqueKey);
            SetFooterUserControlValue(uniqueKey);

            CloseDb();

            if (!result)
            {
                Prompt(Variable.ErrorMessage);
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {

        }

        #endregion

        #region Control Event

        /// <summary>
        /// Only one row can be edited at a time: EditIndex -1 means nothing is open, so a new row
        /// is refused while another edit is pending.
        /// </summary>
        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            if (ListView.EditIndex > -1)
            {
                Prompt("Please save your record before add new record.");
            }
            else
            {
                hidSubClaim.Value = string.Empty;
                ListView.ListView_NewRow();
            }
        }

        /// <summary>
        /// A "canceledit" marker in hidValue drops any open edit before the checks, so a cancelled
        /// edit does not block submission. Submission also needs at least one row in TableSource.
        /// </summary>
        protected void btnConfirm_Click(object sender, EventArgs e)
        {
            if (hidValue.Value.Contains("canceledit"))
            {
                ListView.EditIndex = -1;
            }

            if (ListView.EditIndex > -1)
            {
                Prompt("Please save your record before proceed to next step.");
            }
            else if (ListView.TableSource.Rows.Count < 1)
            {
                Prompt("No records to submit.");
            }
            else
            {
                ListView.SetDispose();
                Submit();
            }
        }

        /// <summary>
        /// Returns to ClaimSelect with the same employee, transaction and claim values,
        /// AES-encrypted in the query string as this page receives them.
        /// </summary>
        protected void btnBack_Click(object sender, EventArgs e)
        {
            var temp = new StringBuilder();
            temp.Append("role=" + Credential.Role);
            temp.Append("&empno=" + AppNo);
            temp.Append("&empname=" + EmpName);
            temp.Append("&transno=" + TransNo);
            temp.Append("&claimcode=" + ClaimCode);
            temp.Append("&claimdesc=" + ClaimDesc);
            Response.Redirect("ClaimSelect.aspx?" + EncryptUtil.AesEncrypt(temp.ToString()));
        }

        #endregion

        #region Private Method

        /// <summary>
        /// With no "role" key the page is hidden and Actor is never built. Otherwise the role is
        /// trimmed and lowercased, so the Page_Load switch matches regardless of case or spacing.
        /// </summary>
        private void InitControls()
        {
            if (!RequestKeys.ContainsKey("role"))
            {
                Page.Visible = false;
            }
            else
            {
                Credential.LogDateTime = SignInToken.LogDateTime.ToDateTime();
                Credential.Role = RequestKeys["role"].Trim().ToLower();

                SignInToken.Location = "Submit Claim";

                Actor = new Claim.Core.Actor(Credential.Role, Action, Status, Approved);

                lblTransNo.Text = TransNo;

                // A supervisor or admin editing a claim that is neither draft nor rejected sees it
                // read-only, without add or confirm buttons.
                if ((Actor.IsSupEdit || Actor.IsAdminEdit) && (!Actor.IsDraft && !Actor.IsRejected))
                {
                    btnAddRow.Visible = false;
                    btnConfirm.Visible = false;
                }

                divEntitlement.Visible = divEntitlementTitle.Visible = ClaimToken.ShowEntitlementRow;
                lvSubEntitlement.Visible = false;

                // The navigation links carry only the encrypted role, so the target pages start
                // with no claim context.
                btnApply.PostBackUrl = "ClaimSelect.aspx?" + EncryptUtil.AesEncrypt("role=" + Credential.Role);
                btnView.PostBackUrl = "ClaimView.aspx?" + EncryptUtil.AesEncrypt("role=" + Credential.Role);
            }
        }

        /// <summary>
        /// Three paths: a resubmit sends the record ids found by GetResubmitClaimRecordId, an edit
        /// sends the ids from GetRecordIdToSubmit, and otherwise the whole claim is submitted
        /// without ids. Any SubmitClaim failure returns early with no redirect. isSendExecMail
        /// marks that one of the first two paths has already submitted.
        /// </summary>
        private void Submit()
        {
            // This first provider only loads the claim card. The provider used for submission is
            // rebuilt with ClaimToken below and given the same Actor settings.
            var provider = new ClaimProvider(Credential);
            SetProvider(ref provider);
            provider.SetClaimCard(EmpNo, ClaimCode, TransNo, string.Empty);

            var claimNo = TransNo;
            var helper = new SubmitHelper(Credential);
            var item = new Claim.Core.Items.ClaimItem
            {
                EmpNo = SignInToken.EmpNo,
                LoginId = SignInToken.LoginId,
                Role = Credential.Role,
                IsAdmin = Actor.IsAdmin,
                Cycle = SignInToken.Cycle,
                Domain = SignInToken.Domain,
                Domain2 = SignInToken.Domain2,
                AttachmentPass = EncryptUtil.AesDecrypt("ENCRYPTED_ATTACHMENT_PASS_PLACEHOLDER"),
                IsTravelRequest = false,
                IsTravelExpense = false
            };

            provider = new ClaimProvider(Credential, ClaimToken);
            SetProvider(ref provider);
            var isSendExecMail = false;

            var temp = new StringBuilder();
            temp.Append("role=" + Credential.Role);
            temp.Append("&claimcode=" + ClaimCode);
            temp.Append("&claimdesc=" + ClaimDesc);
            temp.Append("&action=" + Action);
            temp.Append("&status=" + Status);
            temp.Append("&approved=" + Approved.ToString());


            var transMgr = new TransManager(Credential, ClaimToken);
            if (Actor.DoResubmit)
            {
                isSendExecMail = true;

                var query = new TransQueryItem { TransNo = claimNo, IsTravelRequest = false };
                var result = transMgr.GetResubmitClaimRecordId(query);

                temp.Append("&recordid=" + helper.FormatRecordId(result));
                if (!provider.SubmitClaim(ref claimNo, result.ToArray(), null)) return;
                
                // The notification is skipped only for an admin when EnableAdminMail is off. It
                // gets the possibly updated claimNo from SubmitClaim together with the record ids.
                if (!Actor.IsAdmin || ClaimToken.EnableAdminMail)
                {
                    item.TransNo = claimNo;
                    item.RecordIds = result;
                    item.EventId = "0";
                    item.IsResubmit = true;
                    item.IsApproved = ((bool?)Approved).ToBoolean();
                    new NotifyManager(Credential, ClaimToken).Notify(item);
                }
            }
            else
            {
                if (Actor.DoEdit)
                {
                    isSendExecMail = true;
                    var result = helper.GetRecordIdToSubmit(claimNo, string.Empty, false);
                    temp.Append("&recordid=" + helper.FormatRecordId(result));

                    if (!provider.SubmitClaim(ref claimNo, result.ToArray(), null)) return;

                    if (!Actor.IsAdmin || ClaimToken.EnableAdminMail)
                    {
                        item.TransNo = claimNo;
                        item.RecordIds = result;
                        item.EventId = "0";
                        item.IsResubmit = false;
                        item.IsApproved = ((bool?)Approved).ToBoolean();
                        new NotifyManager(Credential, ClaimToken).Notify(item);
                    }
                }
            }

            if (!isSendExecMail)
            {
                if (!provider.SubmitClaim(claimNo, null)) return;
            }

            // After a submit the provider may hold a posted transaction number, which replaces the
            // one the page started with.
            claimNo = ManageTransNo(provider, claimNo);
            temp.Append("&transno=" + claimNo);

            // Supervisors who are not doing an admin submit go to ClaimApprove instead of the
            // helper's URL; the role is then added as a plain query parameter.
            var redirectTo = helper.GetRedirectToUrl(false, false);


            if (!Actor.IsAdminSubmit)
            {
                if (Actor.IsSup)
                {
                    redirectTo = "ClaimApprove.aspx";
                }
            }

            redirectTo = redirectTo + "?role=" + Credential.Role;



            string script = string.Empty;
            if (Actor.IsAdminSubmit) Prompt("Record has been submitted.");

            // Navigation happens in a startup script in the response rather than through
            // Response.Redirect, so the browser moves on when the script runs.
            script += "window.location.href='" + redirectTo + "';";
            ScriptManager.RegisterStartupScript(Page, typeof(Page), "SubmitPageScript", script, true);
        }

        /// <summary>
        /// Prefers the processor's PostTransNo. For example, an empty PostTransNo with transNo "T1"
        /// returns "T1"; a PostTransNo of "T2" returns "T2".
        /// </summary>
        public string ManageTransNo(ClaimProvider provider, string transNo)
        {
            string postTransNo = provider.ClaimCardProcessor.PostTransNo;
            return (!string.IsNullOrEmpty(postTransNo)) ? postTransNo : transNo;
        }

        /// <summary>
        /// Both providers in Submit get the same Actor and are marked as not a travel request.
        /// </summary>
        private void SetProvider(ref ClaimProvider provider)
        {
            provider.Actor = Actor;
            provider.IsTravelRequest = false;
        }

        /// <summary>
        /// Adds the info legend user control to pnlUserControl only when ShowInfoLegend is enabled;
        /// uniqueKey plays no part.
        /// </summary>
        private void CheckUserControl(string uniqueKey)
        {
            if (ClaimToken.ShowInfoLegend)
            {
                var ctrl = Page.LoadControl("../Control/ucInfoLegend.ascx");
                pnlUserControl.Controls.Add(ctrl);
            }
        }

        private void SetFooterUserControlValue(string uniqueKey)
        {
        }

        #endregion

        /// <summary>
        /// Needs the session's SignInToken to be present; the caller's credential is rebuilt from
        /// it because a static method cannot use the page's Credential. The returned status comes
        /// from GroupFieldManager unchanged.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string CheckSubClaim(string subClaim, string claimCode, string clientId)
        {
            SignInToken login = (SignInToken)HttpContext.Current.Session["SignInToken"];
            CredentialToken token = new CredentialToken
            {
                Company = login.Company,
                LoginId = login.LoginId,
                EmpNo = login.EmpNo,
                EmpName = login.EmpName,
                Role = login.Role,
                DbType = login.DbType,
                Period = login.Period,
                Ip = login.Ip,
                Location = login.Location,
                Module = login.Module
            };

            GroupFieldManager grpMgr = new GroupFieldManager(token);
            String strStatus = grpMgr.SetSubClaimStatus(subClaim, claimCode, clientId);

            return strStatus;
        }

        /// <summary>
        /// Echoes the date back with a control suffix picked by the session's company. For example,
        /// clientId "r1_" and date "x" give "r1_DAYOFWEEK@x", or "r1_STRING10@x" for the matched
        /// company.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string CheckDayOfWeek(string date, string clientId)
        {
            SignInToken login = (SignInToken)HttpContext.Current.Session["SignInToken"];
            string strTemp = "";

            if (login.Company.Equals("COH"))
                strTemp = "STRING10";
            else
                strTemp = "DAYOFWEEK";

            string strReturn = clientId + strTemp + "@";

            strReturn = strReturn + date;

            return strReturn;

        }

        [WebMethod(EnableSession = true)]
        public static string CheckCurrencyCode(string currencyCode, string clientId, string receiptDate)
        {
            SignInToken login = (SignInToken)HttpContext.Current.Session["SignInToken"];
            CredentialToken token = new CredentialToken
            {
                Company = login.Company,
                LoginId = login.LoginId,
                EmpNo = login.EmpNo,
                EmpName = login.EmpName,
                Role = login.Role,
                DbType = login.DbType,
                Period = login.Period,
                Ip = login.Ip,
                Location = login.Location,
                Module = login.Module
            };

            clientId = clientId.Replace("@", "_EXCHANGE_RATE");

            CurrencyManager currencyMgr = new CurrencyManager(token);

            string strReturn = currencyMgr.GetCurrencyRate(currencyCode, receiptDate);

            if (!string.IsNullOrEmpty(strReturn))
                return clientId + "@" + strReturn;
            else
                return clientId + "@0.00";
            
        }

        /// <summary>
        /// Returns the sub claim's default value for the claim code, prefixed with clientId and "@"
        /// so the client knows which control to fill.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string GetSubClaimDefaultValue(string subClaim, string claimCode, string clientId)
        {
            SignInToken login = (SignInToken)HttpContext.Current.Session["SignInToken"];
            CredentialToken token = new CredentialToken
            {
                Company = login.Company,
                LoginId = login.LoginId,
                EmpNo = login.EmpNo,
                EmpName = login.EmpName,
                Role = login.Role,
                DbType = login.DbType,
                Period = login.Period,
                Ip = login.Ip,
                Location = login.Location,
                Module = login.Module
            };

            CodeManager codeMgr = new CodeManager(token);
            string strValue = codeMgr.GetSubClaimDefaultValue(subClaim, claimCode);
            return clientId + "@" + strValue;
        }

        /// <summary>
        /// Same reply shape as the sub claim default, but the lookup passes null instead of a claim
        /// code.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string GetSubCodeDefaultValue(string subCode, string claimCode, string clientId)
        {
            SignInToken login = (SignInToken)HttpContext.Current.Session["SignInToken"];
            CredentialToken token = new CredentialToken
            {
                Company = login.Company,
                LoginId = login.LoginId,
                EmpNo = login.EmpNo,
                EmpName = login.EmpName,
                Role = login.Role,
                DbType = login.DbType,
                Period = login.Period,
                Ip = login.Ip,
                Location = login.Location,
                Module = login.Module
            };

            CodeManager codeMgr = new CodeManager(token);
            string strValue = codeMgr.GetSubCodeDefaultValue(subCode, null);
            return clientId + "@" + strValue;
        }

        /// <summary>
        /// The GL account depends on the given employee's company code, looked up first, then on
        /// the claim and sub claim codes.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string GetGlAccountCode(string subClaim, string claimCode, string empNo, string clientId)
        {
            SignInToken login = (SignInToken)HttpContext.Current.Session["SignInToken"];
            CredentialToken token = new CredentialToken
            {
                Company = login.Company,
                LoginId = login.LoginId,
                EmpNo = login.EmpNo,
                EmpName = login.EmpName,
                Role = login.Role,
                DbType = login.DbType,
                Period = login.Period,
                Ip = login.Ip,
                Location = login.Location,
                Module = login.Module
            };

            EmployeeHandler empHandler = new EmployeeHandler(token);
            var companyCode = empHandler.GetField(empNo, "COMPANY_CODE");

            GlManager glMgr = new GlManager(token);
            string strValue = glMgr.Get(companyCode, claimCode, subClaim);
            return clientId + "@" + strValue;
        }

    }
}
