/*
 * Shows one travel request transaction with its header and expense lines, and lets the user add
 * expense rows, save or submit them, and approve or reject the request. Page_Load runs
 * InitControls on each request. It builds an Actor from the role and query keys, sets which
 * buttons are visible, loads travel settings into ViewState, and wires RequestTable and
 * ExpensePanel to two TravelExpenseProvider instances between OpenDb and CloseDb. The button
 * handlers that fire later in the same postback work on those already-configured controls, and
 * approve and reject find claim record ids through TransManager. Three static web methods rebuild
 * a credential from the session SignInToken to answer client-side lookups.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Services;
using Ionic.Zip;
using Lorrerex.Data;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Claim.Business;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Web.Controls;
using Lorrerex.Solution.Claim.Web.Core;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;
using TransManager = Lorrerex.Solution.Claim.Business.Managers.TransManager;

#endregion

namespace Lorrerex.Solution.Claim.Web.Application
{
    public partial class TravelRequestInput : BasePage
    {
        #region Local Variables

        /// <summary>
        /// _requestProvider supplies RequestTable's BeforeUpdate, TravelRequestUi and Expression
        /// callbacks and also ExpensePanel's Expression. _expenseProvider supplies only
        /// ExpensePanel's BeforeUpdate. InitControls creates both with the same Actor.
        /// </summary>
        private TravelExpenseProvider _requestProvider;
        private TravelExpenseProvider _expenseProvider;

        /// <summary>
        /// RetrieveTravelSetting fills both fields, either from the setting table on the first
        /// request or from ViewState on postbacks. _travelCode is the claim code used for the
        /// request provider's claim card.
        /// </summary>
        private string _templateName;
        private string _travelCode;

        /// <summary>
        /// Only ManageReSubmitEvent assigns this field, by ref. Concatenating an unassigned null
        /// into the Condition strings adds nothing.
        /// </summary>
        private string _append;

        #endregion

        #region Global Variables

        /// <summary>
        /// InitControls assigns this on each request before any click handler runs, so
        /// btnConfirm_Click can read its edit flags.
        /// </summary>
        public Actor Actor;

        #endregion

        #region Properties

        /// <summary>
        /// Each string key property reads one RequestKeys entry and maps a missing key to an empty
        /// string, so the Condition builder and the submit query string never receive null.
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
        /// A missing or empty "approved" key gives null, which is passed to Actor as is. In the
        /// submit query string a null value appends nothing, so the text reads "approved=" with an
        /// empty value, while true gives "approved=True".
        /// </summary>
        private bool? Approved
        {
            get
            {
                return string.IsNullOrEmpty(RequestKeys["approved"])
                           ? (bool?)null
                           : RequestKeys["approved"].ToBooleanNull();
            }
        }

        /// <summary>
        /// Parsed the same way as Approved. StartDate and EndDate are used only when the final
        /// approver inserts travel leave.
        /// </summary>
        private DateTime? StartDate
        {
            get
            {
                return string.IsNullOrEmpty(RequestKeys["startdate"])
                           ? (DateTime?)null
                           : RequestKeys["startdate"].ToDateTimeNull();
            }
        }

        private DateTime? EndDate
        {
            get
            {
                return string.IsNullOrEmpty(RequestKeys["enddate"])
                           ? (DateTime?)null
                           : RequestKeys["enddate"].ToDateTimeNull();
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Puts " - " in front of the employee text that WebUtil.GetDdlText builds from EmpNo,
        /// EmpName and the sign-in layout.
        /// </summary>
        protected string GetEmp
        {
            get { return " - " + WebUtil.GetDdlText(EmpNo, EmpName, SignInToken.DdlCodeLayout); }
        }

        /// <summary>
        /// The first read stores 1 under ViewState["FirstLoad"] and returns 1. Later reads return
        /// the stored value plus one but never write it back, so the stored value stays 1. For
        /// example, reads give 1, then 2, then 2, and on later postbacks they give 2, because
        /// ViewState keeps the 1.
        /// </summary>
        public int PageLoadCount
        {
            get
            {
                if (ViewState["FirstLoad"] != null)
                {
                    return ((int)ViewState["FirstLoad"]) + 1;
                }
                ViewState.Add("FirstLoad", 1);
                return 1;
            }
        }

        #endregion

        #region Construction

        /// <summary>
        /// Writes a 14-digit timestamp with one-second resolution to Session["unikey"], replacing
        /// it on every request, postbacks included.
        /// </summary>
        protected void Page_init(object sender, EventArgs e)
        {
            HttpContext.Current.Session["unikey"] = DateTime.Now.ToString("yyyyMMddHHmmss");
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();
            // The role check happens after InitControls has already run. The five listed roles
            // keep the page visible. Any other role, compared with case-sensitive string matching,
            // hides the whole page.
            switch (Credential.Role)
            {
                case "admin":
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
        }

        protected void Page_Unload(object sender, EventArgs e)
        {

        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Adds an expense row for the sub-claim code posted in hidSubClaim. IsTravelRequestDetail
        /// is set again before the row is added.
        /// </summary>
        protected void btnAddNew_Click(object sender, EventArgs e)
        {
            if (ExpensePanel != null)
            {
                ExpensePanel.IsTravelRequestDetail = true;
                // Add New Row
                ExpensePanel.AddNewRow(hidSubClaim.Value);
            }
        }

        #region Save

        /// <summary>
        /// Posted header values are copied into RequestTable and validated first. An invalid header
        /// stops the handler before any expense row is written.
        /// </summary>
        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            RequestTable.UpdateData(sender, e);
            if (!RequestTable.IsValid)
            {
                MsgBox.Prompt(Page, RequestTable.ErrorMessage, PromptTypes.Warning, null, PromptActions.None, null, null);
                return;
            }

            // Expense rows are saved in "UPDATE" mode, and then a startup script is registered
            // that calls PromptExpenseSelection in the browser.
            ExpensePanel.UpdateData(sender, e);
            ExpensePanel.SaveData("UPDATE");

            Page.ClientScript.RegisterStartupScript(typeof(TravelRequestInput), "PromptExpense", "<script>PromptExpenseSelection();</script>");
        }

        protected void btnConfirm_Click(object sender, EventArgs e)
        {
            // The handler stops before any data is touched when the expense grid has no rows.
            if (ExpensePanel.ExpenseTable.Rows.Count == 0)
            {
                MsgBox.Prompt(Page, "No records to submit.", PromptTypes.Warning, null, PromptActions.None, null, null);
                return;
            }

            ExpensePanel.UpdateData(sender, e);

            // Admins or supervisors editing must supply a reason for the amendment. If hidReason
            // is empty, the handler only registers the reason prompt script and returns without
            // saving. Saving therefore goes ahead only on a postback where hidReason already holds
            // text.
            if (Actor.IsSupEdit || Actor.IsAdminEdit)
            {
                if (string.IsNullOrEmpty(hidReason.Value))
                {
                    Page.ClientScript.RegisterStartupScript(typeof(TravelRequestInput), "PromptReason", "<script>PromptReasonForAmendment();</script>");
                    return;
                }
                RequestTable.ReasonAmendment = hidReason.Value;
                ExpensePanel.ReasonAmendment = hidReason.Value;
            }

            // SupNo is set to the signed-in user for every role before the header is saved.
            RequestTable.SupNo = SignInToken.UserId;
            RequestTable.SaveData(sender, e);
            if (!RequestTable.IsValid)
            {
                MsgBox.Prompt(Page, RequestTable.ErrorMessage, PromptTypes.Warning, null, PromptActions.None, null, null);
                return;
            }

            // The expense save runs only after the header save is valid. If the expense save
            // fails, the handler returns, and the header save that already ran stays as it is.
            ExpensePanel.SaveData("SUBMIT");

            if (!ExpensePanel.IsValid)
                return;

            // InitControls sets CommandName to "SAVE" for edits of records that are neither draft
            // nor rejected. In that case the handler only shows a message. Any other command
            // redirects to the submit step.
            if (btnConfirm.CommandName != "SAVE")
            {
                // Submit Section
                var queryString = new StringBuilder();
                // The whole query string is encrypted with AesEncrypt, and the individual values
                // are not URL-encoded. It produces, for example,
                // role=emp&empno=E1&...&approved=True&istravelrequest=true.
                queryString.Append("role=" + Credential.Role);
                queryString.Append("&empno=" + EmpNo);
                queryString.Append("&empname=" + EmpName);
                queryString.Append("&transno=" + TransNo);
                queryString.Append("&claimcode=" + ClaimCode);
                queryString.Append("&claimdesc=" + ClaimDesc);
                queryString.Append("&action=" + Action);
                queryString.Append("&status=" + Status);
                queryString.Append("&approved=" + Approved);
                queryString.Append("&istravelrequest=true");
                queryString.Append("&templatefile=" + ClaimToken.TravelExpenseTemplateName);
                queryString.Append("&istravelexpense=false");

                // The session entry is cleared before Response.Redirect, because the redirect ends
                // the response and no code after it runs.
                WebUtil.ClearSession("SessionToAdd");
                Response.Redirect(@"Submit.aspx?" + EncryptUtil.AesEncrypt(queryString.ToString()));
            }
            else
            {
                MsgBox.Prompt(Page, "Record has been saved.", PromptTypes.Warning, null, PromptActions.None, null, null);

                WebUtil.ClearSession("SessionToAdd");
            }
        }
        #endregion

        #region Approve + Reject

        /// <summary>
        /// Approval needs the claim record ids that the signed-in approver may act on for this
        /// transaction.
        /// </summary>
        protected void btnApprove_Click(object sender, EventArgs e)
        {
            // Create travel request approve object
            var actor = new Actor(Credential.Role, "Approve", null, null);
            var approveProvider = new ClaimProvider(Credential, ClaimToken) { Actor = actor, IsTravelRequest = true };
            var transManager = new TransManager(Credential, ClaimToken);

            // Get transaction query item
            var tqi = new TransQueryItem
            {
                EmpNo = EmpNo,
                SupNo = SignInToken.UserId,
                TransNo = TransNo,
                IsEnableStandIn = ClaimToken.EnableStandIn,
                IsTravelRequest = true
            };

            // Get current approver level to sync with transaction history 
            int levelNo = transManager.GetCurrentApproverLevel(string.Empty, TransNo, true);

            // Get record id
            List<string> list;
            // Admins query without an approver level. Other roles are limited to the current level
            // that GetCurrentApproverLevel returned with true as its last argument.
            if (actor.IsAdmin)
            {
                list = transManager.GetClaimRecordId(tqi);
            }
            else
            {
                // Set approver level
                tqi.Level = levelNo.ToString(CultureInfo.InvariantCulture);
                list = transManager.GetClaimRecordId(tqi);
            }

            // check for approver did the standin or not 
            if (list.Count < 1)
            {
                // get both retiredlevel and levelno;
                levelNo = transManager.GetCurrentApproverLevel(string.Empty, TransNo, false);
                // When the first query finds nothing, it is retried with the level returned when
                // the last argument is false. The level is set even for admins here.
                tqi.Level = levelNo.ToString(CultureInfo.InvariantCulture);
                list = transManager.GetClaimRecordId(tqi);
            }

            // Approve record 
            if (list.Count > 0)
            {
                // If ProcessAndApproveClaimCard returns false, a generic warning is shown and the
                // page stays where it is.
                if (!approveProvider.ProcessAndApproveClaimCard(TransNo, list.ToArray(), SignInToken.UserId))
                {
                    MsgBox.Prompt(Page, "An unexpected error was caught when approving travel request record.", PromptTypes.Warning, null, PromptActions.None, null, null);
                    return;
                }
                else
                {
                    // The claim card is loaded again with ClaimCode so GetApprovers can read the
                    // approver chain after approval.
                    approveProvider.SetClaimCard(EmpNo, ClaimCode, TransNo, "");

                    //Add empno onto travel leave table
                    List<Approver> approverList = transManager.GetApprovers(actor.Role, approveProvider.ClaimCard, true, null);

                    // Leave is inserted only when a travel leave code is configured and the
                    // signed-in user is the last approver in the list, meaning the final approval.
                    // Enumerable.Last throws if the list is empty.
                    if (!string.IsNullOrEmpty(ClaimToken.TravelLeaveCode) && approverList.Last().EmpNo.Equals(SignInToken.UserId))
                    {
                        Handler.InsertLeave(EmpNo, StartDate.ToDateTime(), EndDate.ToDateTime(), ClaimToken.TravelLeaveCode, "");
                    }
                }
            }
            else
            {
                MsgBox.Prompt(Page, "No records found.", PromptTypes.Warning, null, PromptActions.None, null, null);
                return;
            }

            // Show Message
            string url = @"/" + PathUtil.GetSolutionName() + @"/Claim/Application/TravelRequestApprove.aspx?";
            string url2 = url + EncryptUtil.AesEncrypt("role=" + Credential.Role);
            MsgBox.Prompt(Page, "Record has been approved.", PromptTypes.Warning, url2, PromptActions.Redirect, null, null);
        }

        protected void btnReject_Click(object sender, EventArgs e)
        {
            // Clears the reject reason text box so the reject dialog opens empty.
            txtRejectReason.Text = "";
        }

        protected void btnConfirmReject_Click(object sender, EventArgs e)
        {
            // The reason is read from hidRejectReason, not from txtRejectReason.
            if (!string.IsNullOrEmpty(hidRejectReason.Value))
            {
                // Initialize actor
                var actor = new Actor(Credential.Role, "Reject", null, null);

                // Create travel request reject object
                var approveProvider = new ClaimProvider(Credential, ClaimToken) { Actor = actor, IsTravelRequest = true };
                var transManager = new TransManager(Credential, ClaimToken);

                // Get transaction query item
                var tqi = new TransQueryItem
                {
                    EmpNo = EmpNo,
                    SupNo = SignInToken.UserId,
                    TransNo = TransNo,
                    IsTravelRequest = true,
                    IsEnableStandIn = ClaimToken.EnableStandIn
                };

                // Get current approver level to sync with transaction history 
                int levelNo = transManager.GetCurrentApproverLevel(string.Empty, TransNo, true);

                // Get record id
                List<string> list;
                // The record lookup follows approval, but with no retry at another level, so an
                // empty list still reaches RejectClaimCard.
                if (actor.IsAdmin)
                    list = transManager.GetClaimRecordId(tqi);
                else
                {
                    // Set approver level
                    tqi.Level = levelNo.ToString(CultureInfo.InvariantCulture);
                    list = transManager.GetClaimRecordId(tqi);
                }

                // Reject record 
                if (!approveProvider.RejectClaimCard(TransNo, list.ToArray(), SignInToken.UserId, hidRejectReason.Value))
                {
                    // On failure the message comes from the claim card processor instead of a
                    // fixed text.
                    MsgBox.Prompt(Page, approveProvider.ClaimCardProcessor.ErrorMessage, PromptTypes.Warning, null, PromptActions.None, null, null);
                }
                else
                {
                    // reset rejectreason
                    hidRejectReason.Value = "";

                    // Show Message
                    string url = @"/" + PathUtil.GetSolutionName() + @"/Claim/Application/TravelRequestApprove.aspx?";
                    string url2 = url + EncryptUtil.AesEncrypt("role=" + Credential.Role);
                    MsgBox.Prompt(Page, "Record has been rejected.", PromptTypes.Warning, url2, PromptActions.Redirect, null, null);
                }
            }
            else
            {
                MsgBox.Prompt(Page, "Please input reason for reject travel request.", PromptTypes.Warning, null, PromptActions.None, null, null);

                // The type argument only scopes the script key. The script reopens the reject
                // reason prompt after the warning.
                Page.ClientScript.RegisterStartupScript(typeof(TravelRequestApprove), "PromptRejectReason", "<script>PromptRejectReason();</script>");
            }
        }
        #endregion

        #region fill
        /// <summary>
        /// Binds the expense dropdown to the expense setting table that RetrieveTravelSetting
        /// stored in ViewState, showing NAME and posting SUB_CLAIM. It is called only on the first
        /// load, because the dropdown keeps its items across postbacks.
        /// </summary>
        private void FillDdlExpense()
        {
            var dtExpenseSetting = (DataTable)ViewState["VsExpenseSetting"];

            ddlExpenseCode.DataTextField = "NAME";
            ddlExpenseCode.DataValueField = "SUB_CLAIM";
            ddlExpenseCode.DataSource = dtExpenseSetting;
            ddlExpenseCode.DataBind();
        }

        #endregion

        #endregion

        #region Assistant Methods

        private void InitControls()
        {
            // No cache
            WebUtil.SetNoCache(this);

            // Without a role, the page is hidden and nothing else is set up, including the
            // database connection and the Actor.
            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
                return;
            }
            // Sets the location text on the sign-in token and takes the log time from that token.
            SignInToken.Location = "Submit Travel Request";
            Credential.LogDateTime = SignInToken.LogDateTime.ToDateTime();

            // Initialize Actor
            Actor = new Actor(Credential.Role, Action, Status, Approved);

            // check data validity
            if (string.IsNullOrEmpty(TransNo))
            {
                // With no transaction number the method returns here, after the Actor is built but
                // before any control or provider is configured.
                MsgBox.Prompt(Page, string.Format("No records found."), PromptTypes.Warning, null, PromptActions.None, null, null);
                return;
            }

            // set Button Visibility 
            if (Actor.DoEdit && !Actor.IsDraft && !Actor.IsRejected)
            {
                btnAddRow.Visible = false;
                btnConfirm.Text = "Save";
                btnConfirm.CommandName = "SAVE";
            }

            // Approve and Reject appear only for admin or supervisor edits of records that are
            // neither draft nor rejected. lblRemind is shown with them.
            if ((Actor.IsAdminEdit || Actor.IsSupEdit) && !Actor.IsDraft && !Actor.IsRejected)
            {
                lblRemind.Visible = true;
                btnApprove.Visible = true;
                btnReject.Visible = true;
            }

            // Open db
            OpenDb();

            _requestProvider = new TravelExpenseProvider(Credential, ClaimToken) { Actor = Actor };
            _expenseProvider = new TravelExpenseProvider(Credential, ClaimToken) { Actor = Actor };

            // SupNo is filled only for supervisor actors. This query item is used only by the
            // resubmit handling below.
            var transactionQueryItem = new TransQueryItem
            {
                EmpNo = EmpNo,
                SupNo = Actor.IsSup ? SignInToken.UserId : string.Empty,
                TransNo = TransNo,
                IsTravelRequest = true
            };

            var transManager = new TransManager(Credential, ClaimToken);
            var travelRequestManager = new TravelRequestManager(Credential, ClaimToken);
            var dropDownListManager = new DropDownListManager(Credential, ClaimToken);

            // Set travel column item
            RetrieveTravelSetting();

            // Dropdown data and the sub-claim table in ViewState are built once and read back from
            // ViewState on postbacks.
            if (!Page.IsPostBack)
            {
                //Fill Ddl
                FillDdlExpense();

                GetCode("VsSubClaim", "SUB", "");
            }

            if (Actor.DoResubmit)
            {
                // The two flags passed here only report whether the Actor's role and status are
                // non-empty.
                travelRequestManager.ManageReSubmitEvent(ref _append, !string.IsNullOrEmpty(Actor.Role), !string.IsNullOrEmpty(Actor.Status), transManager, transactionQueryItem);
            }

            // The request provider's card uses the travel request code from the settings, while
            // the expense provider below uses ClaimCode from the query.
            _requestProvider.SetClaimCard(EmpNo, _travelCode, TransNo, SignInToken.UserId);

            // Initialize request Table
            RequestTable.Actor = Actor;
            RequestTable.DbToken = DbToken;
            RequestTable.ClaimToken = ClaimToken;
            RequestTable.Credential = Credential;
            RequestTable.SignInToken = SignInToken;
            RequestTable.EmpNo = EmpNo;
            RequestTable.TransNo = TransNo;
            // Single quotes in TransNo are doubled so the value stays inside the SQL string
            // literal, so AB'1 becomes TRANS_NO='AB''1'.
            RequestTable.Condition = " TRANS_NO='" + TransNo.Replace("'", "''") + "' " + (Actor.DoResubmit ? "" : _append);
            RequestTable.TemplateName = _templateName;

            // Functions && Events
            RequestTable.BeforeUpdate = _requestProvider.BeforeUpdateTravelRequest;
            RequestTable.TravelRequestUi = _requestProvider.GetTravelRequestUi;
            RequestTable.Expression = _requestProvider.GetExpression;
            RequestTable.ToSetControlStatus = new GroupFieldManager(Credential).GetControlStatus;
            RequestTable.GroupColumnCount = 2;
            // Initialize runs only after every property and callback above is set, and it receives
            // the dropdown lookup function.
            RequestTable.Initialize(Page, dropDownListManager.Get);

            // Initialize Expense Table
            ExpensePanel.Actor = Actor;
            ExpensePanel.DbToken = DbToken;
            ExpensePanel.ClaimToken = ClaimToken;
            ExpensePanel.Credential = Credential;
            ExpensePanel.SignInToken = SignInToken;
            ExpensePanel.EmpNo = EmpNo;
            ExpensePanel.TransNo = TransNo;
            ExpensePanel.TransNoRequest = TransNo;
            ExpensePanel.ClaimCode = ClaimCode;
            ExpensePanel.IsTravelRequestDetail = true;
            // This table is present only after GetCode has stored VsSubClaim on the first load.
            ExpensePanel.SubClaimTable = (DataTable)ViewState["VsSubClaim"];
            ExpensePanel.Condition = " TRANS_NO='" + TransNo.Replace("'", "''") + "' " + (Actor.DoResubmit ? "" : _append);
            ExpensePanel.TemplateName = ClaimToken.TravelExpenseTemplateName;
            // OriginExpenseTable reads the second ViewState copy that RetrieveTravelSetting stores
            // from the same travel request code.
            ExpensePanel.OriginExpenseTable = GetOriginExpSettingTable("VsExpenseSettingOrigin");

            // Functions && Events
            ExpensePanel.Expression = _requestProvider.GetExpression;
            ExpensePanel.ToSetControlStatus = new GroupFieldManager(Credential).GetControlStatus;
            ExpensePanel.Initialize(dropDownListManager.Get, _expenseProvider.BeforeUpdate,
                                    GetTravelExpenseSettingTable("VsExpenseSetting"));

            // The expense provider's card is set after the panel is initialized, and the database
            // connection closes right after.
            _expenseProvider.SetClaimCard(EmpNo, ClaimCode, TransNo, SignInToken.UserId);

            // Close db
            CloseDb();
        }

        private void RetrieveTravelSetting()
        {
            var travelRequestHandler = new TravelRequestManager(Credential, ClaimToken);

            // On the first request the setting table is fetched and the template and code come
            // from it. On later requests both values are read back from the VsRequestSetting key,
            // so that branch depends on the key having been filled on an earlier request.
            if (ViewState["VsRequestSetting"] == null)
            {
                var dt = GetTravelSetting("VsRequestSetting");

                travelRequestHandler.RetriveTravelRequestSetting(dt, ref _templateName, ref _travelCode);
            }
            else
            {
                _templateName = GetTravelSettingValue("VsRequestSetting", "TEMPLATE_FILE", "IsTravelRequest");
                _travelCode = GetTravelSettingValue("VsRequestSetting", "CODE", "IsTravelRequest");
            }

            // The two expense setting keys are filled separately, and each only when absent, both
            // from ClaimToken.TravelRequestCode.
            if (ViewState["VsExpenseSetting"] == null)
                StoreTravelExpenseSettingsIntoViewState("VsExpenseSetting", ClaimToken.TravelRequestCode);
            
            if (ViewState["VsExpenseSettingOrigin"] == null)
                StoreTravelExpenseSettingsIntoViewState("VsExpenseSettingOrigin", ClaimToken.TravelRequestCode);

        }

        /// <summary>
        /// The static page method enables session access because it has no page instance and must
        /// build its credential from Session["SignInToken"]. A missing token makes the property
        /// reads throw.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string CheckSubClaim(string subClaim, string claimCode, string clientId)
        {
            // Get Current User Data
            var signInToken = (SignInToken)HttpContext.Current.Session["SignInToken"];
            // The credential copies the identity, period, module, IP and location fields from the
            // session token.
            var credential = new CredentialToken
                                 {
                                     Company = signInToken.Company,
                                     LoginId = signInToken.LoginId,
                                     EmpNo = signInToken.EmpNo,
                                     EmpName = signInToken.EmpName,
                                     Role = signInToken.Role,
                                     Period = signInToken.Period,
                                     Module = signInToken.Module,
                                     Ip = signInToken.Ip,
                                     Location = signInToken.Location
                                 };
            ((Lorrerex.Shared.Tokens.CredentialToken)credential).DbType = signInToken.DbType;

            // The result from SetSubClaimStatus is returned unchanged.
            var handler = new GroupFieldManager(credential);

            var result = handler.SetSubClaimStatus(subClaim, claimCode, clientId);

            return result;
        }

        [WebMethod(EnableSession = true)]
        public static string CheckCurrencyCode(string currencyCode, string clientId, string receiptDate)
        {
            // Get Current User Data
            var signInToken = (SignInToken)HttpContext.Current.Session["SignInToken"];
            // The credential is built the same way as in CheckSubClaim. DbType is assigned through
            // the base Lorrerex.Shared.Tokens.CredentialToken type.
            var credential = new CredentialToken
                                 {
                                     Company = signInToken.Company,
                                     LoginId = signInToken.LoginId,
                                     EmpNo = signInToken.EmpNo,
                                     EmpName = signInToken.EmpName,
                                     Role = signInToken.Role,
                                     Period = signInToken.Period,
                                     Module = signInToken.Module,
                                     Ip = signInToken.Ip,
                                     Location = signInToken.Location
                                 };
            ((Lorrerex.Shared.Tokens.CredentialToken)credential).DbType = signInToken.DbType;
            var currencyHandler = new CurrencyManager(credential);

            var result = currencyHandler.GetCurrencyRate(currencyCode, receiptDate);

            if (!String.IsNullOrEmpty(result))
                return clientId + "@" + result;

            return clientId + "@" + "0.00";
        }


        [WebMethod(EnableSession = true)]
        public static string GetDestinationChanged(string value)
        {

            // Ignores its argument and always returns the string "false".
            return "false";
        }

        [WebMethod(EnableSession = true)]
        public static string GetGlAccountCode(string subClaim, string claimCode, string empNo, string clientId)
        {
            // Get Current User Data
            var signInToken = (SignInToken)HttpContext.Current.Session["SignInToken"];
            var credential = new CredentialToken
                                 {
                                     Company = signInToken.Company,
                                     LoginId = signInToken.LoginId,
                                     EmpNo = signInToken.EmpNo,
                                     EmpName = signInToken.EmpName,
                                     Role = signInToken.Role,
                                     Period = signInToken.Period,
                                     Module = signInToken.Module,
                                     Ip = signInToken.Ip,
                                     Location = signInToken.Location
                                 };
            ((Lorrerex.Shared.Tokens.CredentialToken)credential).DbType = signInToken.DbType;
            // The company code is looked up for the empNo argument, not for the session user. The
            // GL code then depends on that company, the claim code and the sub-claim.
            string companyCode = new EmployeeHandler(credential).GetField(empNo, "COMPANY_CODE");

            string txtGlCodeValue = new GlManager(credential).Get(companyCode, claimCode, subClaim);

            // Returns "clientId@code" in the same format as CheckCurrencyCode, with no fallback
            // when the code is empty.
            return clientId + "@" + txtGlCodeValue;
        }
        #endregion
    }
}
