/*
 * Runs a page for entering or amending the travel request named by the trans_no parameter. It
 * pairs a header form (vHtmlControls) with an expense grid (vExpenses). On every request it works
 * out whose request is shown and loads the travel and expense settings, which are cached in view
 * state after the first fetch. It then sets up two TravelExpensesProvider instances and gives
 * their callbacks to the two controls, all sharing the DbConn that Page_Load opens and Page_Unload
 * closes. Submitting captures grid input, saves the header and then the expenses, and either
 * redirects to the submit page with the query parameters carried along or, for an approver or
 * administrator edit, reports success and sends the user back to their list. Three static web
 * methods answer client script with a currency rate, a sub-claim check and a destination flag.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.Services;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim
{
    public partial class TravelRequestInput : FrontEndBasePage
    {
        /// <summary>
        /// Raw value of the edit parameter, later passed to both providers' SetClaimCard; an empty
        /// string when the parameter is absent.
        /// </summary>
        private string AmendedBy { get { return Request.Params["edit"] == null ? string.Empty : Request.Params["edit"]; } }
        /// <summary>
        /// An edit is flagged by the mere presence of the edit parameter; its value, even an empty
        /// one, does not matter.
        /// </summary>
        private bool IsEditEvent { get { return Request.Params["edit"] == null ? false : true; } }
        // The role asked for holds only when the session's user has it (an approver; the eClaim administrator).
        private bool IsApprover { get { return (Request.Params["role"] != null && Request.Params["role"].EqualsIgnoreCase("SUP")) && EClaimSession.IsApprover; } }
        /// <summary>
        /// Needs role=ADMIN in the query and also that the user's employee number is ADMIN, or the
        /// session marks an eClaim admin, or the SecurityRole check passes; the query value alone
        /// grants nothing.
        /// </summary>
        private bool IsAdmin { get { return (Request.Params["role"] != null && Request.Params["role"].EqualsIgnoreCase("ADMIN"))
            && (LoginSession.EmpNo.EqualsIgnoreCase("ADMIN") || EClaimSession.IsAdminUser || new SecurityRole().IsAdministrator(LoginSession.IsProfileAdminOfeClaim)); } }
        /// <summary>
        /// Like IsEditEvent, these flags test only whether the parameter is present.
        /// </summary>
        private bool IsResubmit { get { return Request.Params["resubmit"]==null?false:true; } }
        private bool IsEditDraft { get { return Request.Params["editdraft"] == null ? false : true; } }

        private string _sAmendedBy = "";
        private string _sTemplateFile;
        private string _sTravelCode;
        private string _sEmpNo;
        /// <summary>
        /// Filled by reference in ManageReSubmitEvent, and appended to both controls' query
        /// condition only when the request is not a resubmit.
        /// </summary>
        private string _sAppend;
        /// <summary>
        /// The request provider serves the header's save hook, UI and expression callbacks (the
        /// expression callback is also given to the grid), while the expense provider supplies the
        /// grid's BeforeUpdate; both get the same flags.
        /// </summary>
        private TravelExpensesProvider _expProviderForRequest;
        private TravelExpensesProvider _expProviderForExp;

        #region ViewState

        /// <summary>
        /// View-state keys that let postbacks skip the settings fetch; the origin key holds a
        /// second copy of the same REQ settings, handed to the grid as DtOriginTravelExp.
        /// </summary>
        private const string VsTravelSetting = "VsTravelSetting";
        private const string VsSubClaim = "VsSubClaim";
        private const string VsTravelExpSetting = "VsTravelExpSetting";
        private const string VsOriginTravelExpSetting = "VsOriginTravelExpSetting";

        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            Helper.LogPageEvent("TravelRequestInput Load");

            var ddlMan = new DropDownListDataManager();
            var reqMan = new TravelRequestManager();
            // Must run first: it creates both providers and fixes _sEmpNo, which everything below
            // reads.
            InitializeControl();

            // A missing or blank trans_no ends the load after the prompt, so neither control is
            // initialized for that request.
            var sTransNo = Request.Params["trans_no"] != null ? Request.Params["trans_no"].Trim() : "";
            if (string.IsNullOrEmpty(sTransNo))
            {
                MsgBox.MsgPrompt(Page, "No record(s) in transaction. Please try again.");
                return;
            } 
            
            // This connection stays open through the click events, is passed by reference to
            // managers and controls, and is closed in Page_Unload.
            OpenDB();
            // The claim card query built here is used only by ManageReSubmitEvent below.
            var adapter = new ClaimCardAdapter();
            var param = new ClaimCardAdapter.Parameter();
            param.Query.EmpNo = _sEmpNo;
            param.Query.SupervisorCode = Request.Params["edit"] == null ? string.Empty : Request.Params["edit"];
            param.Query.TransNo = sTransNo;
            param.Query.IsEnableStandIn = EClaimSession.EnabledStandIn;
            param.Query.IsTravelRequest = true;
            // Sets _sTemplateFile and _sTravelCode, which SetClaimCard and the header template
            // path need.
            RetrieveTravelSetting();

            if (!Page.IsPostBack)
            {
                // The sub-claim table under VsSubClaim, which the grid reads below, is fetched
                // only on the first request; postbacks rely on view state.
                GetCode(VsSubClaim, "SUB", ""); 
            }

            // Only an edit that is also a resubmit calls ManageReSubmitEvent; the two booleans say
            // whether the role and status parameters are present.
            if (IsEditEvent && IsResubmit)
            {
                _sAmendedBy = Request.Params["edit"] == null ? string.Empty : Request.Params["edit"];
                reqMan.ManageReSubmitEvent(ref DbConn, ref _sAppend, Request.Params["role"] != null, Request.Params["status"] != null, adapter,param);
            }

            _expProviderForRequest.IsReSubmitEvent = IsResubmit;
            // Approver-edit mode needs both a role that checks out and the edit flag.
            _expProviderForRequest.IsApproverEdit = (IsAdmin || IsApprover) && IsEditEvent;
            _expProviderForRequest.IsEditRecordEvent = IsEditEvent;
            // The request provider gets its claim card before the header is configured, while the
            // expense provider gets its own only after vExpenses.Initialize.
            _expProviderForRequest.SetClaimCard(ref DbConn, _sEmpNo, _sTravelCode, sTransNo, AmendedBy);

            _expProviderForExp.IsReSubmitEvent = IsResubmit;
            _expProviderForExp.IsApproverEdit = (IsAdmin || IsApprover) && IsEditEvent;
            _expProviderForExp.IsEditRecordEvent = IsEditEvent;

            vHtmlControls.dbToken = Session["DbToken"] as DbUtil.DbToken;
            vHtmlControls.GroupColumnCount = 2;
            vHtmlControls.EmpNo = _sEmpNo;
            vHtmlControls.TransNo = sTransNo;
            // Single quotes in the number are doubled to form the condition, so AB'1 becomes
            // TRANS_NO = 'AB''1'; on a resubmit the extra _sAppend text is left out.
            vHtmlControls.QueryCondition = "TRANS_NO = '" + sTransNo.Replace("'", "''") + "' " + (IsResubmit == true ? "" : _sAppend);
            vHtmlControls.TemplateFilePath = PathHelper.AssembleTemplatePath(_sTemplateFile); ;
            // The delegates are bound to the request provider instance, so the flags set on it
            // above apply whenever the control calls them.
            vHtmlControls.EventBeforeUpdate = _expProviderForRequest.BeforeUpdateTravelRequest;
            vHtmlControls.DelegateTravelReqUi = _expProviderForRequest.TravelRequestCustomUiDelegate;
            vHtmlControls.DelegateGetExpression = _expProviderForRequest.GetExpressionDelegate;
            vHtmlControls.ToSetControlStatusDelegate = new GroupFieldAdapter().GetControlStatus;
            // Initialize comes after every property is assigned; the dropdown manager supplies the
            // list categories.
            vHtmlControls.Initialize(Page, ref DbConn, ddlMan.GetDropDownListCat);
            
            vExpenses.IsTravelRequestDetail = true;
            vExpenses.dbToken = Session["DbToken"] as DbUtil.DbToken;
            vExpenses.dtSubCode = (DataTable)this.ViewState[VsSubClaim];
            vExpenses.ReqFormTransNo = sTransNo;
            vExpenses.TransNo = sTransNo;
            vExpenses.ClaimCode = _sTravelCode;
            vExpenses.EmpNo = _sEmpNo;
            vExpenses.QueryCondition = "TRANS_NO = '" + sTransNo.Replace("'", "''") + "' " + (IsResubmit == true ? "" : _sAppend);
            vExpenses.TemplateFileName = PathHelper.AssembleTemplatePath(EClaimSession.TravelExpTemplateFileName);
            // The original settings copy and the working settings come from separate view-state
            // keys.
            vExpenses.DtOriginTravelExp = GetOriginExpSettingTable(VsOriginTravelExpSetting);
            vExpenses.DelegateGetExpression = _expProviderForRequest.GetExpressionDelegate;
            vExpenses.ToSetControlStatusDelegate = new GroupFieldAdapter().GetControlStatus;
            // The expense provider's BeforeUpdate becomes the grid's save hook.
            vExpenses.Initialize(ref DbConn, GetExpSettingTable(VsTravelExpSetting),_expProviderForExp.BeforeUpdate, ddlMan.GetDropDownListCat);
            _expProviderForExp.SetClaimCard(ref DbConn, _sEmpNo, _sTravelCode, sTransNo, AmendedBy);
            Helper.LogPageEvent("TravelRequestInput Load Done");
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
            // Closes the connection opened in Page_Load; InitializeControl opens and closes its
            // own connection separately.
            CloseDB();
        }
        
        protected void InitializeControl()
        {
            WebHelper.SetNoCache(Page);
            _expProviderForRequest = new TravelExpensesProvider();
            _expProviderForExp = new TravelExpensesProvider();

            // Employee resolution order: the EO parameter (entry officer case), then empno when
            // editing, then the logged-in user.
            if (Request.Params["EO"] != null)
            {
                _sEmpNo = Request.Params["EO"].Trim();
            }
            else if (Request.Params["edit"] != null)
            {
                _sEmpNo = Request.Params["empno"].Trim();
            }
            else
            {
                _sEmpNo = ((LoginToken)Session["LoginToken"]).EmpNo;
            }

            // Another employee's request only for the approver or the administrator (the roles checked above) or his entry officer.
            if (!_sEmpNo.EqualsIgnoreCase(LoginSession.EmpNo) && !(Request.Params["EO"] == null && (IsApprover || IsAdmin)))
            {
                // Example: EO=E200 sent by user E100 keeps E200 only if E200 is in E100's
                // entry-officer list, otherwise the page falls back to E100's own request; an
                // approver or admin without EO skips this lookup.
                OpenDB();
                DataTable dtEntryEmp = GetEntryOfficerList(ref DbConn, LoginSession.EmpNo);
                CloseDB();
                // A null list or no EMP_NO match (with quotes doubled for the filter) counts as
                // not permitted.
                if (dtEntryEmp == null || dtEntryEmp.Select("EMP_NO = '" + _sEmpNo.Replace("'", "''") + "'").Length == 0)
                {
                    _sEmpNo = LoginSession.EmpNo;
                }
            }

            // For approver or admin edits the button becomes Save, and that command name later
            // picks the in-place save branch over the redirect.
            if (Request.Params["edit"] != null)
            {
                if (IsAdmin || IsApprover)
                {
                    btnSubmit.CommandName = "SAVE";
                    btnSubmit.Text = "Save";
                }
            }
        }
        
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            Helper.LogPageEvent("TravelRequestInput - Submit");
            // Checked against the rows already held by the grid, before any data is captured or
            // saved.
            if (vExpenses.DtTravelExp.Rows.Count == 0)
            {
                MsgBox.MsgPrompt(Page, "Please add at least 1 expense.");
                return;
            }

            // Grid input is pushed into its table before the header is saved.
            vExpenses.UpdateData(sender, e);

            if (IsEditEvent)
            {
                if (IsAdmin || IsApprover)
                {
                    // An empty reason makes client script ask for one and ends the click before
                    // the header or expenses are saved, though the grid's UpdateData has already
                    // run.
                    if (string.IsNullOrEmpty(txtReason.Text))
                    {
                        Page.ClientScript.RegisterStartupScript(GetType(), "On_Load", "PromptReasonForAmendment();", true);
                        return;
                    }
                    else
                    {
                        vHtmlControls.ReasonAmendment = txtReason.Text;
                        vExpenses.ReasonAmendment = txtReason.Text;
                    }
                }
            }

            // The logged-in user is recorded as approver on every submit, not only on approver
            // edits.
            vHtmlControls.Approver = LoginSession.EmpNo;
            vHtmlControls.SaveData(sender, e);

            // A header failure stops before the expenses are saved; an expense failure returns
            // with no prompt from this page.
            if (!vHtmlControls.IsValid)
            {
                MsgBox.MsgPrompt(Page, vHtmlControls.ErrorMessage);
                return;
            }
            
            vExpenses.SaveData(sender, e);

            if (!vExpenses.IsValid) { return; }

            // For the submit command, the query is rebuilt for the submit page, e.g. EO=E7 with
            // resolved employee E7 gives &EO=E7&empno=E7&IsTravelRequest=1&TemplateFile= followed
            // by the session's template name.
            if (btnSubmit.CommandName != "SAVE")
            {
                var sRedirect = string.Empty;

                if (Request.Params["edit"] != null)
                {
                    sRedirect = "&edit=" + Request.Params["edit"].Trim();
                }

                if (Request.Params["role"] != null)
                {
                    sRedirect += "&role=" + Request.Params["role"].Trim();
                }

                if (Request.Params["claimapprove"] != null)
                {
                    sRedirect += "&claimapprove=" + Request.Params["claimapprove"].Trim();
                }

                if (Request.Params["status"] != null)
                {
                    sRedirect += "&status=" + Request.Params["status"].Trim();
                }

                if (Request.Params["EO"] != null)
                {
                    sRedirect += "&EO=" + Request.Params["EO"].Trim();
                }

                if (Request.Params["resubmit"] != null)
                {
                    sRedirect += "&resubmit=" + Request.Params["resubmit"].Trim();
                }

                if (!string.IsNullOrEmpty(_sEmpNo))
                {
                    // The resolved employee number, not the raw empno parameter, is forwarded.
                    sRedirect += "&empno=" + _sEmpNo.Trim();
                }
                sRedirect += "&IsTravelRequest=1";
                sRedirect += "&TemplateFile=" + EClaimSession.TravelExpTemplateFileName;
                var sTransNo = Request.Params["trans_no"].Trim();
                // SessionToAdd is cleared before the redirect ends the response.
                WebHelper.ClearSession(new string[] { "SessionToAdd" });
                Helper.LogPageEvent("TravelRequestInput - Submit Done");
                Response.Redirect("../Submitpage.aspx?trans_no=" + sTransNo + "&claim=" + _sTravelCode + sRedirect);
            }
            else
            {
                // The role parameter can equal only one of SUP or ADMIN, so at most one of these
                // branches runs, each pointing back to that user's own list.
                if (IsApprover)
                {
                    ScriptMgrMsgPrompt("Record Saved successfully.", true, "../../Supervisor/Travel/ApproveTravel.aspx");
                    WebHelper.ClearSession(new string[] { "SessionToAdd" });
                }
                if (IsAdmin)
                {
                    ScriptMgrMsgPrompt("Record Saved successfully.", true, "../../Employee/Travel/TravelRequestList.aspx?access=admin");
                    WebHelper.ClearSession(new string[] { "SessionToAdd" });
                }
            } 
        }
        
        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            // Adding a row first validates the header; only then is grid input captured and the
            // popup opened on the client.
            vHtmlControls.UpdateData(sender, e);

            if (!vHtmlControls.IsValid)
            {
                MsgBox.MsgPrompt(Page, vHtmlControls.ErrorMessage);
                return;
            }

            vExpenses.UpdateData(sender, e);
            Page.ClientScript.RegisterStartupScript(GetType(), "ShowFancyBox", "ShowFancyBox();", true);
        }

        protected void btnAddRowData_Click(object sender, EventArgs e)
        {
            // Handles the popup's postback: hidValue carries the row filled on the client, and the
            // blocking overlay is removed whether or not the grid was found.
            var vs = Page.FindControl("vExpenses") as VStyleHolder;
            if (vs != null)
            {
                vs.IsTravelRequestDetail = true;
                vs.AddNewRowData(hidValue.Value);
            }
            ScriptManager.RegisterStartupScript(Page, typeof(Page), "unBlock", "$.unblockUI();", true);
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Retrieve the Travel Settings
        /// </summary>
        protected void RetrieveTravelSetting()
        {
            var reqMan = new TravelRequestManager();
            // On the first request the settings table is fetched and parsed by the manager; on
            // postbacks both values are read back from the view-state copy.
            if (this.ViewState[VsTravelSetting] == null)
            {
                DataTable dt = GetTravelSetting(VsTravelSetting);
                reqMan.RetriveTravelRequestSetting(dt, ref _sTemplateFile, ref _sTravelCode);
            }
            else
            {
                _sTemplateFile = GetSettingValue(VsTravelSetting, "TEMPLATE_FILE", "IsTravelRequest");
                _sTravelCode = GetSettingValue(VsTravelSetting, "CODE", "IsTravelRequest");
            }

            // Each expense-setting key is loaded with the REQ settings once, and later postbacks
            // keep what view state holds.
            if (this.ViewState[VsTravelExpSetting] == null)
            {
                StoreTravelExpSettingsIntoViewState(VsTravelExpSetting, "REQ");
            }

            if (this.ViewState[VsOriginTravelExpSetting] == null)
            {
                StoreTravelExpSettingsIntoViewState(VsOriginTravelExpSetting,"REQ");
            }
        }
        
        [WebMethod(EnableSession = true)]
        public static string CheckCurrencyCode(string sCurrencyCode, string sClientId, string sMedDate)
        {
            if (!string.IsNullOrEmpty(sMedDate) && !string.IsNullOrEmpty(sCurrencyCode))
            {
                var dbConn = new DbUtil.DbConnect();
                dbConn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbUtil.DbToken);
                string sRetCurrencyRate = new CurrencyAdapter().GetCurrencyRate(ref dbConn, sCurrencyCode, Convert.ToDateTime(sMedDate));
                if (!string.IsNullOrEmpty(sRetCurrencyRate))
                {  
                    dbConn.CloseConnection();
                    return "wneEXG_RATE" + sClientId + "@" + sRetCurrencyRate;
                } 
                dbConn.CloseConnection();
            }
            return "wneEXG_RATE" + sClientId + "@0.00";
        }

        /// <summary>
        /// Static web methods cannot reach the page's DbConn, so each opens its own connection from
        /// the session token; the adapter's answer is returned unchanged.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string CheckSubCode(string sSubCode, string sClaimCode, string sClientId)
        {
            var dbClmMiscAdapter = new ClmMiscHelperAdapter();
            var dbConn = new DbUtil.DbConnect();
            dbConn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbUtil.DbToken);

            string sRetSubClaim = dbClmMiscAdapter.CheckSubCode(ref dbConn, sSubCode, sClaimCode.Trim(),sClientId);

            dbConn.CloseConnection();

            return sRetSubClaim;
        }

        /// <summary>
        /// Only MULTIPLE, in any letter case, answers "true"; the answer is returned as text, not a
        /// boolean.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string GetDestinationChanged(string sValue)
        {
            if (sValue.EqualsIgnoreCase("MULTIPLE"))
                return "true";

            return "false";
        }

    }
    
}
