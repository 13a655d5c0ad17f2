/*
 * Builds and sends the HTML notification email for a claim, travel request or travel expense
 * transaction when it is submitted, approved or rejected. BuildEmail is the entry point. It loads
 * the transaction rows, resolves the flow group, the query and the route item for the current
 * approver level, and picks the sender and recipients. It assembles the body from GenerateHeader,
 * GenerateContent and GenerateFooterSumTotal. ConstructEmailContent wraps that body into a full
 * page with login, approve and reject links, and SetEmailStruct hands both versions to
 * EmailStructure for sending. The settings properties must be filled before BuildEmail runs, and
 * the dtTemplate and resubmit fields carry state between the helper calls of one build.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Data;
using System.Configuration;
using System.Reflection;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using TSDataGrid = Lorrerex.eSolution.eClaim.Core.TSDataGrid;
using Lorrerex.WebUtil;
using Lorrerex.Misc.Utils;
using PathUtil = Lorrerex.DataUtil.PathUtil;

namespace Lorrerex.eSolution.eClaim.Business
{
    /// <summary>
    /// Summary description for EmailBuilder
    /// </summary>
    public class EmailBuilder
    {
        /// <summary>
        /// Logged-in user context read throughout. EmpNo and Company choose fallback senders and
        /// approver accounts, Domain and Domain2 prefix every link, and LoginDate and Cycle go into
        /// the redirect query string. It must be set before BuildEmail or ConstructEmailContent
        /// runs, because only SetColValue checks it for null.
        /// </summary>
        public LoginToken TokenLogin { get; set; }

        /// <summary>
        /// When true the mail is treated as an admin action. The next-level recipient lookup is
        /// skipped, the supervisor header shows ADMIN, the subject gets a BY ADMIN suffix, and
        /// BuildEmail sends only if AdminEmail is set.
        /// </summary>
        public bool IsAdmin { get; set; }
        /// <summary>
        /// Selects the travel request data source and module texts. GetModuleName and GetModulePage
        /// test it before IsTravelExpenses, so it wins when both are true.
        /// </summary>
        public bool IsTravelRequest { get; set; }
        /// <summary>
        /// For travel expenses the body table is built from the linked travel request rows, and an
        /// expense details section is appended after it.
        /// </summary>
        public bool IsTravelExpenses { get; set; }
        /// <summary>
        /// Number of decimal places SetColValue passes when formatting the EXG_RATE column.
        /// </summary>
        public int ExgRateDecimalPoint { get; set; }
        /// <summary>
        /// Passed on to the PopupManager instances that render the travel details sections.
        /// </summary>
        public string TravelExpCode { get; set; }
        /// <summary>
        /// Switches to the limit-based flow. GetFlowGroup returns empty, GetRoutingItem returns
        /// null, BuildEmail goes on without route items, and the next recipient comes from
        /// GetNewAppNextLevel instead of from route flags.
        /// </summary>
        public bool IsLimitApprovalFlowApproach { get; set; }
        /// <summary>
        /// Stops every submit mail (null or empty event id) right after the transaction rows are
        /// loaded. A narrower per-flow setting is read from EClaimSession inside BuildEmail.
        /// </summary>
        public bool DisableOnSubmitEmailAlert { get; set; }
        public bool EnabledStandIn { get; set; }
        /// <summary>
        /// Approved and rejected mails get a CC list from EmailCcRouteAdapter when this is set. The
        /// flag is also passed on to EmailStructure.
        /// </summary>
        public bool EnabledEmailCc { get; set; }
        /// <summary>
        /// Sender used for every admin action. If IsAdmin is true and this is empty, BuildEmail
        /// returns without sending. It is also passed to the final-approver handler.
        /// </summary>
        public string AdminEmail { get; set; }
        public string AdminUserEmailAddress { get; set; }
        /// <summary>
        /// Only forwarded as an argument to the final-approver handler that is invoked through
        /// reflection.
        /// </summary>
        public string HrEmailAddress { get; set; }

        #region Email Component Params
        /// <summary>
        /// Mail server address passed to EmailStructure. ConstructEmailContent emits the quick-link
        /// and A-link approve/reject links only when it is non-empty.
        /// </summary>
        public string SmtpAddr { get; set; }
        /// <summary>
        /// Link captions. MailQlink and MailQlink2 label the redirect link for Domain and Domain2,
        /// and MailAppr and MailRjct label the approve and reject links. An empty caption leaves
        /// its link out, and quick-link captions take priority over the A-link ones.
        /// </summary>
        public string MailQlink { get; set; }
        public string MailQlink2 { get; set; }
        public string MailAppr { get; set; }
        /// <summary>
        /// Added as the autoClose query value on approve links; MailRjctMth does the same for
        /// reject links.
        /// </summary>
        public string MailApprMth { get; set; }
        public string MailRjct { get; set; }
        public string MailRjctMth { get; set; }
        /// <summary>
        /// A-link captions for Domain and Domain2. They are used only when both quick-link captions
        /// are empty.
        /// </summary>
        public string MailAlink { get; set; }
        public string MailAlink2 { get; set; }
        /// <summary>
        /// Fixed sender for submit mails. When it is empty, the employee's own account is used,
        /// then the logged-in user's account.
        /// </summary>
        public string ApplySender { get; set; }
        /// <summary>
        /// Fixed sender for approve and reject mails. It overrides both the logged-in user's
        /// account and the approver account lookup.
        /// </summary>
        public string ApproveSender { get; set; }
        public bool SmtpAuth { get; set; }
        public bool EnabledSsl { get; set; }
        public string SmtpPort { get; set; }
        public string SmtpAuthId { get; set; }
        public string SmtpAuthPwd { get; set; }
        #endregion

        #region Email sFlowGroup and sFlowQuery

        /// <summary>
        /// Set by BuildEmail from bResubmit before SetEmailSubject runs, and read there for the
        /// Resubmit tag. A direct SetEmailSubject call therefore reflects the last build.
        /// </summary>
        private bool _bIsResubmitClaim = false;
        private IEnumerable<EmailRouteItem> _emailRoute;

        #endregion

        /// <summary>
        /// Template layout rows loaded by GenerateContent for the row's claim code and read by
        /// SetColValue and GenerateFooterSumTotal, so GenerateContent must run first. When no
        /// template file is found for a row, it keeps the table from the previous call.
        /// </summary>
        public DataTable dtTemplate { get; set; }

        /// <summary>
        /// Stores the route items for a flow group, query and event in _emailRoute instead of
        /// returning them.
        /// </summary>
        public void GetEmailRouteItem(ref DbConnect dbConn, string sFlowGroup, string sQuery, string sEventFid)
        {
            EmailRouteAdapter ea = new EmailRouteAdapter();
            this._emailRoute = ea.GetEmailRouteItem(ref dbConn, sFlowGroup, sQuery, sEventFid);
        }

        /// <summary>
        /// Returns the route items as an array, turning a null adapter result into an empty array
        /// so callers can test Length.
        /// </summary>
        public EmailRouteItem[] SetEmailRoute(ref DbConnect dbConn, string sFlowGroup, string sQuery, string sEventId)
        {
            EmailRouteAdapter ea = new EmailRouteAdapter();
            return (ea.GetEmailRouteItem(ref dbConn, sFlowGroup, sQuery, sEventId) ?? Enumerable.Empty<EmailRouteItem>()).ToArray();
        }

        /// <summary>
        /// Builds and sends one notification for sTransNo. sRecId is a comma-separated record id
        /// list quoted by FormatString. sEventId is empty for submit, 1 for approve and 2 for
        /// reject. sClaimApproved feeds the final-approver flag of the travel request section. Many
        /// checks below return without sending: submit alerts disabled, no route items outside the
        /// limit approach, no template or header, a route with no target flag, or an admin action
        /// without AdminEmail.
        /// </summary>
        public void BuildEmail(ref DbConnect dbConn, string sTransNo, string sRecId, string sEventId, Boolean bResubmit, String sClaimApproved, string sTravelReqTransNo = "")
        {
            ClaimDataProvider cdp = new ClaimDataProvider();
            EmailCommonAdapter eca = new EmailCommonAdapter();
            DataTable dtMedical = null;

            // Travel requests are read by transaction number alone. Claims and travel expenses
            // also filter by the quoted record id list, and the copy gives this method its own
            // table.
            if (IsTravelRequest)
                dtMedical = eca.GetTravelRequestInfoForEmail(ref dbConn, sTransNo).Copy();
            else
                dtMedical = eca.GetClaimInfoForEmail(ref dbConn, sTransNo, FormatString(sRecId), IsTravelExpenses).Copy();

            StringBuilder sbHtmlWithLink = null;
            String sBodyWithoutLink = null;
            // A null or empty event id marks the submit mail and event 2 marks rejection.
            // IsApprovedClaim takes the last non-empty CLAIM_APPROVED value of the rows.
            bool isEmailForEmpSubmit = string.IsNullOrEmpty(sEventId);
            bool isEmailForReject = IsRejectedClaim(sEventId);
            List<string> ccList = new List<string>();
            bool IsApproved = IsApprovedClaim(dtMedical);
            this._bIsResubmitClaim = bResubmit;

            // Returns before the flow lookups when all submit alerts are turned off.
            if (isEmailForEmpSubmit && DisableOnSubmitEmailAlert)
                return;

            //Check the claim is exists
            if (dtMedical.Rows.Count > 0)
            {
                // For travel expenses the linked travel request number always comes from the first
                // row, overriding any value the caller passed.
                if (IsTravelExpenses)
                {
                    sTravelReqTransNo = dtMedical.Rows[0]["TRAVEL_REQ_TRANS_NO"].ToString().Trim();
                }

                string sClaimCode = dtMedical.Rows[0]["MEDICAL_CODE"].ToString().Trim();
                // The flow group comes from the claim code and is empty under the limit approach.
                // The query comes from the employee's approval info for that group. Both select
                // the route items and, later, the CC list.
                string sFlowGroup = GetFlowGroup(ref dbConn, sClaimCode).Trim();
                string sEmpNo = dtMedical.Rows[0]["EMPCODE"].ToString().Trim();
                DataTable dtEmpApprovalInfo = eca.GetEmpApprovalInfo(ref dbConn, sEmpNo, sFlowGroup);
                string sQuery = GetFlowQuery(dtEmpApprovalInfo).Trim();

                if (isEmailForEmpSubmit)
                {
                    // Entries are separated by ';' and each one is group:query. A match on both
                    // parts stops the submit mail: the setting G1:Q1;G2:Q2 with group G2 and query
                    // Q2 returns here. Matching uses Contains, so the configured text only has to
                    // include the actual value, and entries without exactly one ':' are ignored.
                    if (!String.IsNullOrEmpty(EClaimSession.DisableOnSubmitEmailAlertFlowQuery))
                        if (EClaimSession.DisableOnSubmitEmailAlertFlowQuery.Split(';').Select(sFlows => sFlows.Split(':')).Any(sFlow => sFlow.Length == 2 && sFlow[0].Contains(sFlowGroup) && sFlow[1].Contains(sQuery)))
                            return;
                }

                EmailRouteItem[] routeItem = null;
                // Route items are read only when the employee has approval info; otherwise
                // routeItem stays null.
                if (dtEmpApprovalInfo != null && dtEmpApprovalInfo.Rows.Count > 0)
                    routeItem = SetEmailRoute(ref dbConn, sFlowGroup, sQuery, sEventId);

                // Without any route item the flow-based mode has nothing to send and stops. The
                // limit approach continues and resolves recipients later.
                if ((routeItem == null || routeItem.Length < 1))
                {
                    if (!IsLimitApprovalFlowApproach)
                        return;
                }

                if (!string.IsNullOrEmpty(sTransNo.Trim()))
                {
                    string sBody = string.Empty;
                    string sReceiver = string.Empty;
                    string sCcReceiver = string.Empty;
                    string sBccReceiver = string.Empty;
                    string sSubject = string.Empty;
                    string sRecipientEmpNo = string.Empty;
                    string sRecipientCompany = string.Empty;
                    string sSender = string.Empty;
                    // Record id, status and category are taken from the first row only, even when
                    // several rows were loaded.
                    string sRfuRefId = dtMedical.Rows[0]["REC_ID"].ToString().Trim();
                    string sClaimStatus = dtMedical.Rows[0]["STATUS"].ToString().Trim();
                    string sClaimCategory = dtMedical.Rows[0]["MEDICAL_CODE"].ToString().Trim();
                    string sReceivers = string.Empty;

                    // Get information of email template from database by using the combination of claim code and module code of eClaim system
                    EmailTemplateItem[] emailTemplate = GetEmailTemplate(ref dbConn, sClaimCode);
                    // The first template for the claim code drives the display columns, style and
                    // header. Without a template no mail is sent.
                    if (!emailTemplate.Any())
                    {
                        return;
                    }

                    EmailHeaderItem[] emailHeader = GetEmailHeader(ref dbConn, emailTemplate[0].iEmailHeaderFid);
                    if (!emailHeader.Any())
                    {
                        return;
                    }

                    // The subject depends on event id, approval state and numeric status. For
                    // example, a non-final approval at status 3 passes 2 to ToOrdinalString.
                    SetEmailSubject(ref dbConn, sEventId, ref sSubject, sEmpNo, IsApproved, sClaimStatus.ToInt());

                    // Header rows come from the header setup of the first header item. The reject
                    // flag changes how the status value is resolved.
                    string sHeader = GenerateHeader(ref dbConn, emailHeader[0].iHeaderID, sEmpNo, sTransNo.Trim(), sRfuRefId, isEmailForReject);  // Generate ClaimInfo

                    // Retrieve Sender's Email Account
                    if (isEmailForEmpSubmit)
                    {
                        // Submit mail sender: ApplySender first, then the employee's own account,
                        // then the logged-in user's account.
                        if (!string.IsNullOrEmpty(this.ApplySender))
                            sSender = ApplySender;
                        else
                        {
                            sSender = eca.GetEmailAcc(ref dbConn, sEmpNo).Trim();
                            if (string.IsNullOrEmpty(sSender))
                                sSender = eca.GetEmailAcc(ref dbConn, TokenLogin.EmpNo).Trim();  //admin
                        }
                    }

                    // Later set to the current approver level. It picks the route item, bounds the
                    // previous levels to copy, and drives the final-approval check at the end.
                    double nCurrentLevel = 0;

                    // Build Email Content for the claim transaction           
                    if (dtMedical.Rows.Count > 0)
                    {
                        // Build Email Content
                        nCurrentLevel = cdp.GetCurrentApproverLevel(ref dbConn, sRfuRefId, IsTravelRequest);
                        // Route item for this level with its email alert flag set. Level 100 is
                        // read as level 1, and the limit approach always gets null.
                        EmailRouteItem itmRoute = GetRoutingItem(routeItem, nCurrentLevel.ToInt());

                        // In flow mode, a matching route that sends to no one (no next-level,
                        // previous-level or applicant flag) ends an approve or reject mail. Submit
                        // mails go on.
                        if (!IsLimitApprovalFlowApproach && itmRoute != null && !(itmRoute.bRouteToNextLevel || itmRoute.bRouteToPrevLevel || itmRoute.bRouteToApp) && !(isEmailForEmpSubmit))
                            return;

                        // The body table is built only when a route matched or under the limit
                        // approach. Otherwise sBody stays empty and only the header, links and
                        // reject text are sent.
                        if (itmRoute != null || IsLimitApprovalFlowApproach)
                        {
                            // Row counter passed to GenerateContent. Only index 0 gets the heading
                            // and column titles, so it keeps rising across the loop.
                            int i = 0;
                            // GENERATE TABLE CONTENT - ADDED 28.01.2011
                            if (IsTravelExpenses)
                            {
                                // The table shows the linked travel request's rows. They are
                                // rendered with that request's own template and display columns
                                // rather than the expense template.
                                DataTable dt1 = eca.GetTravelRequestInfoForEmail(ref dbConn, sTravelReqTransNo);

                                if (dt1 != null && dt1.Rows.Count > 0)
                                {
                                    EmailTemplateItem[] emailTemplate1 = GetEmailTemplate(ref dbConn, dt1.Rows[0]["MEDICAL_CODE"].ToString());

                                    if (emailTemplate1.Any())
                                    {
                                        EmailDisplayColItem[] emailDisplayCol1 = GetEmailDisplayCol(ref dbConn, emailTemplate1[0].iEmailTemplateID);

                                        foreach (DataRow dr1 in dt1.Rows)
                                        {
                                            sBody += GenerateContent(ref dbConn, emailDisplayCol1, dr1, i);
                                            i++;
                                        }
                                    }
                                }
                            }
                            else
                            {

                                // Display columns arrive sorted by iDisplayColOrder, so the
                                // header, the rows and the footer line up column by column.
                                EmailDisplayColItem[] emailDisplayCol = GetEmailDisplayCol(ref dbConn, emailTemplate[0].iEmailTemplateID);

                                foreach (DataRow dr in dtMedical.Rows)
                                {
                                    sBody += GenerateContent(ref dbConn, emailDisplayCol, dr, i);
                                    i++;
                                }

                                // Travel requests get no total row. Claims get a sum row based on
                                // dtTemplate, which was loaded during the row loop above.
                                if (!IsTravelRequest)
                                {
                                    sBody += GenerateFooterSumTotal(emailDisplayCol, dtMedical);

                                }
                            }
                            // Closes the bordered column table opened by GenerateContentHeader,
                            // then the outer table opened by GenerateHeader.
                            sBody += "</table></td></tr></table>";
                        }

                        // Approve/reject sender: ApproveSender first, then the logged-in user's
                        // account, then the approver account lookup, which also fills
                        // sRecipientCompany.
                        if (!isEmailForEmpSubmit)
                        {
                            sSender = !string.IsNullOrEmpty(ApproveSender) ? ApproveSender : eca.GetEmailAcc(ref dbConn, TokenLogin.EmpNo).Trim(); //admin
                            if (string.IsNullOrEmpty(sSender.Trim()))
                                sSender = !string.IsNullOrEmpty(ApproveSender) ? ApproveSender : eca.GetApproverEmailAcc(ref dbConn, TokenLogin.EmpNo, TokenLogin.Company, ref sRecipientCompany);
                        }

                        // Retrieve Recipient's Email Account
                        if (!IsLimitApprovalFlowApproach && itmRoute != null)
                        {
                            // Flow mode with a matched route. For non-admin actions the next
                            // approver is mailed when the route sends onward or this is a submit.
                            // The single | evaluates both operands but gives the same result as
                            // ||.
                            if (!IsAdmin && (itmRoute.bRouteToNextLevel | isEmailForEmpSubmit))
                            {
                                // The approver of the current status for this record becomes the
                                // To address. The company returned by the lookup later goes into
                                // the quick link.
                                sRecipientEmpNo = eca.GetApproverEmpNo(ref dbConn, sRfuRefId, sEmpNo, sClaimStatus).Trim();
                                sReceiver = eca.GetApproverEmailAcc(ref dbConn, sRecipientEmpNo, TokenLogin.Company, ref sRecipientCompany).Trim();

                                if (EnabledStandIn && eca.IsUserOnLeave(ref dbConn, sRecipientEmpNo, DateTime.Now))
                                {
                                    string sStanInSuo = eca.GetStinApproverEmpNo(ref dbConn, sRfuRefId, sEmpNo, sClaimStatus);
                                    if (!string.IsNullOrEmpty(sStanInSuo.Trim()))
                                    {
                                        sRecipientEmpNo = sStanInSuo;
                                        sReceiver = eca.GetApproverEmailAcc(ref dbConn, sRecipientEmpNo, TokenLogin.Company, ref sRecipientCompany);
                                    }
                                }

                                // Once the first row is finally approved there is no next
                                // approver, so the To address and the recipient number are
                                // cleared.
                                bool? bClaimApproved = dtMedical.Rows[0]["CLAIM_APPROVED"].ToDbBoolean();
                                if (bClaimApproved == true)
                                {
                                    sRecipientEmpNo = string.Empty;
                                    sReceiver = string.Empty;
                                }
                            }

                            // The applicant is added as BCC when the route flags the applicant.
                            // This always applies to approve and reject mails, and to submit mails
                            // only for admins with admin notification enabled. Both checks write
                            // the same value.
                            if (itmRoute.bRouteToApp && !isEmailForEmpSubmit)
                                sBccReceiver = eca.GetEmailAcc(ref dbConn, sEmpNo).Trim();
                            if (itmRoute.bRouteToApp && (isEmailForEmpSubmit && IsAdmin && EClaimSession.EnableAdminEmailNotification))
                                sBccReceiver = eca.GetEmailAcc(ref dbConn, sEmpNo).Trim();

                            // For non-admin approve or reject mails, approvers of earlier levels
                            // are copied.
                            if (!IsAdmin && itmRoute.bRouteToPrevLevel && !isEmailForEmpSubmit)
                            {
                                // For this session flag and this exact category code, every
                                // earlier level is copied. At level 3 the loop takes levels 2 and
                                // 1, and each address is followed by ';'. Otherwise only the level
                                // just below is copied, and level 1 copies nobody.
                                if (EClaimSession.IsValrobex && sClaimCategory == "OTRDPH")
                                {
                                    for (double i = nCurrentLevel; i - 1 > 0; i--)
                                    {
                                        string sApproverEmpNo = eca.GetApproverEmpNo(ref dbConn, sRfuRefId, sEmpNo, (i - 1).ToString()).Trim();
                                        sCcReceiver += eca.GetApproverEmailAcc(ref dbConn, sApproverEmpNo, TokenLogin.Company, ref sRecipientCompany).Trim() + ";";
                                    }
                                }
                                else
                                {
                                    if (nCurrentLevel - 1 > 0)
                                    {
                                        string sApproverEmpNo = eca.GetApproverEmpNo(ref dbConn, sRfuRefId, sEmpNo, (nCurrentLevel - 1).ToString()).Trim();
                                        sCcReceiver = eca.GetApproverEmailAcc(ref dbConn, sApproverEmpNo, TokenLogin.Company, ref sRecipientCompany).Trim();
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Reached under the limit approach, or in flow mode when no route item
                            // matched. Pending items get the next approver from
                            // GetNewAppNextLevel, with the address and the employee number fetched
                            // by two calls. Approved or rejected items BCC the applicant instead.
                            if (!(IsApproved || isEmailForReject))
                            {
                                sReceiver = eca.GetNewAppNextLevel(ref dbConn, IsTravelRequest, sTransNo, sClaimStatus.ToInt(), "EMAIL");
                                sRecipientEmpNo = eca.GetNewAppNextLevel(ref dbConn, IsTravelRequest, sTransNo, sClaimStatus.ToInt(), "EMPNO");
                            }
                            else
                            {
                                sBccReceiver = eca.GetEmailAcc(ref dbConn, sEmpNo).Trim();
                            }
                        }

                        // To, BCC and CC are joined with commas into one receiver string, empty
                        // parts included. Receiver R with no BCC and CC C gives R,,C.
                        sReceivers = sReceiver + "," + sBccReceiver + "," + sCcReceiver;
                    }

                    // && binds tighter than ||, so this runs for every travel request and for
                    // travel expenses that have a linked request number.
                    if (IsTravelRequest || !String.IsNullOrEmpty(sTravelReqTransNo) && (IsTravelExpenses))
                    {
                        string sReqTransno = sTransNo;
                        if (!String.IsNullOrEmpty(sTravelReqTransNo))
                            sReqTransno = sTravelReqTransNo;

                        // Travel expenses always render the request details as final-approved. A
                        // travel request uses the caller's sClaimApproved text.
                        string sIsFinalApprover = sClaimApproved;
                        if (IsTravelExpenses)
                            sIsFinalApprover = Boolean.TrueString.ToLower();

                        PopupManager popupMan = new PopupManager
                        {
                            IsTravelRequest = false,
                            IsTravelRequestDetail = true,
                            TravelExpCode = TravelExpCode,
                            TokenLogin = TokenLogin
                        };
                        string sAllDetails = popupMan.GetHtmlData(ref dbConn, false, sClaimStatus, sReqTransno, sIsFinalApprover, "", EnabledStandIn);   /// we hide edit for all emails
                        sBody += "<br/><div class='c-head' width='100%'>Travel Request Details</div>" + sAllDetails;
                    }

                    if (IsTravelExpenses)
                    {
                        PopupManager popupMan = new PopupManager();
                        popupMan.IsTravelExpenses = true;
                        popupMan.TravelExpCode = TravelExpCode;
                        popupMan.TokenLogin = TokenLogin;
                        // Final-approver flag for the expense details: true when approved, false
                        // on reject, empty otherwise.
                        string sIsFinalApprover = IsApproved ? Boolean.TrueString.ToLower() : (isEmailForReject ? Boolean.FalseString.ToLower() : "");
                        string sAllDetails = popupMan.GetHtmlData(ref dbConn, false, sClaimStatus, sTransNo, sIsFinalApprover, "", EnabledStandIn);   /// we hide edit for all emails

                        string sPreviousSubmittedExpense = String.Empty;
                        if (!String.IsNullOrEmpty(sAllDetails))
                        {
                            TravelExpensesProvider expDP = new TravelExpensesProvider();
                            // When another expense transaction exists for the same travel request,
                            // its number is shown above the details.
                            string sTransNoSubmitted = expDP.GetExpensesOfSameTravelRequest(ref dbConn, sTransNo, sTravelReqTransNo);
                            if (!String.IsNullOrEmpty(sTransNoSubmitted))
                            {
                                sPreviousSubmittedExpense = @"<span class='c-link'>{0}</span><br /><span class='c-link'>{1}{2}</span><br/>";
                                sPreviousSubmittedExpense = String.Format(sPreviousSubmittedExpense, "Travel Expenses Claim of the same Travel Request has been submitted before.", "Previous Expenses Transaction No. Submitted :", sTransNoSubmitted);
                            }
                        }

                        sBody += "<br/><hr/><hr/><br/><div class='c-head' width='100%'>Travel Expense Details</div>" + sPreviousSubmittedExpense + sAllDetails;
                    }

                    string sRejectContents = string.Empty;

                    if (isEmailForReject)
                    {
                        sRejectContents = GetRejectReason(dtMedical);
                    }

                    // The CC list is built only for approve or reject mails with CC enabled. Event
                    // 1 maps to 1, a reject to 2, and any other case (an approved claim with
                    // another event id) to 0.
                    if (EnabledEmailCc && (isEmailForReject || IsApproved))
                    {
                        ccList = new List<string>();
                        int iEventFID = sEventId.ToInt() == 1 ? 1 : 0;
                        if (iEventFID == 0 & isEmailForReject)
                            iEventFID = 2;
                        ccList = new EmailCcRouteAdapter().GetCcList(ref dbConn, iEventFID, sFlowGroup, sQuery, sClaimCode);
                    }

                    // Admin actions always send from AdminEmail, replacing the sender chosen
                    // above. Without it nothing is sent.
                    if (IsAdmin)
                    {
                        if (!String.IsNullOrEmpty(this.AdminEmail))
                            sSender = AdminEmail;
                        else
                            return;
                    }

                    // SbHtmlWithLink and HtmlWithoutLink start null here and are filled by
                    // ConstructEmailContent.
                    EmailStructureItem itmEmail = new EmailStructureItem
                    {
                        EmailContent = sBody,
                        EmailStyle = GenerateStyle(ref dbConn, emailTemplate[0].iEmailStyleFID),
                        SbHtmlWithLink = sbHtmlWithLink,
                        HtmlWithoutLink = sBodyWithoutLink,
                        EmpNo = sEmpNo,
                        RecipientEmpNo = sRecipientEmpNo,
                        RecipientCompany = sRecipientCompany,
                        Header = sHeader,
                        RejectContent = sRejectContents,
                    };

                    // Must run before SetEmailStruct, which reads the two HTML versions it
                    // produces. The send result is not checked.
                    ConstructEmailContent(ref dbConn, itmEmail, sTransNo);
                    SetEmailStruct(ref dbConn, true, itmEmail.SbHtmlWithLink.ToString(), itmEmail.HtmlWithoutLink, sSubject, sReceivers, sSender, sTransNo, isEmailForReject, ccList);

                    // Notify HR once the final approver has approved
                    if (nCurrentLevel.ToInt() > 0 && !isEmailForEmpSubmit && !isEmailForReject)
                    {
                        // The final-approval hook runs only for approve mails above level 0. Under
                        // the limit approach with no route items it stops here.
                        if (routeItem == null)
                            return;

                        // The level is compared with the count of all route items, whatever their
                        // alert flag. With three route items, only the approval at level 3
                        // triggers the handler.
                        if (nCurrentLevel.ToInt() == routeItem.Count())
                        {
                            //Start Email Builder ESS_CM_01 - claim submitted to hr.
                            TemplateHelper templateHelper = new TemplateHelper();

                            // The claim code's template file supplies both the XML data set and
                            // the unique key that selects the handler.
                            string sEmailTemplateFileName = templateHelper.GetTemplateFileName(ref dbConn, sClaimCode);

                            if (!string.IsNullOrEmpty(sEmailTemplateFileName))
                            {
                                DataSet ds = templateHelper.GetXml(sEmailTemplateFileName);
                                string sUniqueKey = templateHelper.GetUniqueKey(sEmailTemplateFileName);

                                if (!string.IsNullOrEmpty(sUniqueKey))
                                {
                                    // Scans the public instance methods of FinalApproverEmailEvent
                                    // for one whose CheckingKeys attribute name equals the key,
                                    // ignoring case. The match is invoked with the connection, a
                                    // copy of the rows, the data set, the plain HTML, and the
                                    // admin and HR addresses.
                                    MethodInfo[] methodInfos = typeof(FinalApproverEmailEvent).GetMethods(BindingFlags.Public | BindingFlags.Instance);
                                    object[] arguments = new object[] { dbConn, dtMedical.Copy(), ds, itmEmail.HtmlWithoutLink, this.AdminEmail, this.HrEmailAddress };

                                    foreach (MethodInfo mi in methodInfos)
                                    {
                                        // Any exception, including one thrown inside the handler
                                        // (MethodInfo.Invoke wraps it in
                                        // TargetInvocationException), is caught and the scan moves
                                        // to the next method. The first successful invoke ends the
                                        // loop.
                                        try
                                        {
                                            CheckingKeys ck = Attribute.GetCustomAttribute(mi, typeof(CheckingKeys), false) as CheckingKeys;

                                            FinalApproverEmailEvent fae = new FinalApproverEmailEvent();
                                            if (ck != null && ck.name.EqualsIgnoreCase(sUniqueKey))
                                            {
                                                mi.Invoke(fae, arguments);
                                                break;
                                            }
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }
                                }
                            }
                            //End
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the body into a full HTML page in itmEmail.SbHtmlWithLink and keeps a link-free
        /// copy in HtmlWithoutLink. Links are chosen in priority order: quick links when MailQlink
        /// or MailQlink2 is set, else A-links when MailAlink or MailAlink2 is set, else a plain
        /// login link. TokenLogin must be set, and so must the EmailStyle, Header, EmailContent,
        /// RejectContent, RecipientEmpNo and RecipientCompany values of itmEmail.
        /// </summary>
        public void ConstructEmailContent(ref DbConnect dbConn, EmailStructureItem itmEmail, string sTransNo)
        {
            itmEmail.SbHtmlWithLink = new StringBuilder();
            itmEmail.SbHtmlWithLink.Append("<html>");
            itmEmail.SbHtmlWithLink.Append("<head>");
            itmEmail.SbHtmlWithLink.Append(itmEmail.EmailStyle);
            itmEmail.SbHtmlWithLink.Append("</head>");
            itmEmail.SbHtmlWithLink.Append("<body>" + " <form id='Form1' " + "method='post' runat='server'>");
            itmEmail.SbHtmlWithLink.Append(itmEmail.Header);
            itmEmail.SbHtmlWithLink.Append(itmEmail.EmailContent);

            // Offset rows from the request context, if any, go after the body and before the
            // reject reason.
            GenerateAdditionalContent(itmEmail.SbHtmlWithLink);

            itmEmail.SbHtmlWithLink.Append(itmEmail.RejectContent);
            itmEmail.SbHtmlWithLink.Append("</form>");

            // The link-free copy is taken at this point, so it holds the form but none of the
            // links added below, and it gets its own closing tags.
            itmEmail.HtmlWithoutLink = itmEmail.SbHtmlWithLink.ToString();
            itmEmail.HtmlWithoutLink += "</body></html>";

            bool bHasQlink = (!string.IsNullOrEmpty(this.MailQlink) || !string.IsNullOrEmpty(this.MailQlink2));
            bool bHasAlink = (!string.IsNullOrEmpty(this.MailAlink) || !string.IsNullOrEmpty(this.MailAlink2));

            EmailCommonAdapter eca = new EmailCommonAdapter();
            // The p value in the links is the recipient's PASSWORD column when a row exists,
            // otherwise the NewIc lookup. Unless RijndaelPwdEncrypt is 1 or 2, it is passed
            // through HexEncrypt.
            DataTable dtUserPassword = eca.GetUserPassword(ref dbConn, itmEmail.RecipientEmpNo.Trim(), TokenLogin.Company);
            string sPassword = eca.GetUserNewIc(ref dbConn, itmEmail.RecipientEmpNo.Trim(), TokenLogin.Company).Trim();
            if (dtUserPassword != null && dtUserPassword.Rows.Count > 0)
                sPassword = dtUserPassword.Rows[0]["PASSWORD"].ToString().Trim();
            if (!(LoginSession.RijndaelPwdEncrypt == "1" || LoginSession.RijndaelPwdEncrypt == "2"))
                sPassword = DataUtil.Misc.HexEncrypt(sPassword);


            if (bHasQlink)
            {
                // The company name is adjusted for the query string. & becomes -n-, then the
                // position of # is recorded as hash and # is removed. For A&B#1 the name becomes
                // A-n-B#1, hash is 5 and company is A-n-B1.
                StringBuilder sbCompany = new StringBuilder();
                string sCompName = LoginSession.Company;
                if (sCompName.Contains("&"))
                {
                    sCompName = sCompName.Replace("&", "-n-");
                }
                int iSystemHashCode1 = sCompName.IndexOf('#');
                if (sCompName.Contains("#"))
                {
                    sCompName = sCompName.Replace("#", "");
                }

                // Redirect path that opens the module's approval page as supervisor for the
                // recipient. logcompany falls back to the company name when no recipient company
                // was found, and logperiod is the login date as a four-digit year plus a two-digit
                // month.
                sbCompany.Append("/" + PathUtil.GetSolutionName() + "/Redirect.aspx?eapplication=eClaim");
                sbCompany.Append("&goto=" + this.GetModulePage);
                sbCompany.Append("&emp=" + itmEmail.RecipientEmpNo.Trim());
                sbCompany.Append("&access=Supervisor");
                sbCompany.Append("&company=" + sCompName);
                sbCompany.Append("&logcompany=" + (string.IsNullOrEmpty(itmEmail.RecipientCompany) ? sCompName : itmEmail.RecipientCompany));
                sbCompany.Append("&logperiod=" + this.TokenLogin.LoginDate.ToDateTime().ToString("yyyyMM"));
                sbCompany.Append("&logcycle=" + this.TokenLogin.Cycle);
                sbCompany.Append("&p=" + sPassword);

                if (iSystemHashCode1 >= 0)
                    sbCompany.Append("&hash=" + iSystemHashCode1.ToString(CultureInfo.InvariantCulture));

                // All quick links need SmtpAddr. Each domain produces its own set of links, and
                // approve/reject links add trans and transno, plus autoClose from MailApprMth or
                // MailRjctMth when set.
                if (!String.IsNullOrEmpty(this.SmtpAddr))
                {
                    if (!string.IsNullOrEmpty(this.MailQlink) && !string.IsNullOrEmpty(TokenLogin.Domain))
                    {
                        string sMailQlink = TokenLogin.Domain + sbCompany;

                        itmEmail.SbHtmlWithLink.Append("<br/><a class='c-link' target='_blank' href='" + sMailQlink + "'>" + this.MailQlink + "</a><br/>");
                        if (!String.IsNullOrEmpty(this.MailAppr))
                        {
                            string sMailAppr = "&trans=Approve&transno=" + sTransNo.Trim();
                            if (!String.IsNullOrEmpty(this.MailApprMth))
                                sMailAppr += "&autoClose=" + this.MailApprMth;
                            string sMailApprLink = TokenLogin.Domain + sbCompany + sMailAppr;

                            itmEmail.SbHtmlWithLink.Append("<br/><a class='c-link' target='_blank' href='" + sMailApprLink + "'>" + this.MailAppr + "</a>");

                        }

                        if (!String.IsNullOrEmpty(this.MailRjct))
                        {
                            string sMailRjct = "&trans=Reject&transno=" + sTransNo.Trim();
                            if (!String.IsNullOrEmpty(this.MailRjctMth))
                                sMailRjct += "&autoClose=" + this.MailRjctMth;

                            string sMailRejLink = TokenLogin.Domain + sbCompany + sMailRjct;

                            itmEmail.SbHtmlWithLink.Append("&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;" + "<a class='c-link' target='_blank' href='" + sMailRejLink + "'>" + this.MailRjct + "</a><br/>");
                        }
                    }

                    // The same set of links against Domain2; it needs both MailQlink2 and a
                    // Domain2 value.
                    if (!string.IsNullOrEmpty(this.MailQlink2) && !string.IsNullOrEmpty(TokenLogin.Domain2))
                    {
                        string sMailQlink = TokenLogin.Domain2 + sbCompany;

                        itmEmail.SbHtmlWithLink.Append("<br/><a class='c-link' target='_blank' href='" + sMailQlink + "'>" + this.MailQlink2 + "</a>");
                        if (!String.IsNullOrEmpty(this.MailAppr))
                        {
                            string sMailAppr = "&trans=Approve&transno=" + sTransNo.Trim();
                            if (!String.IsNullOrEmpty(this.MailApprMth))
                                sMailAppr += "&autoClose=" + this.MailApprMth;

                            string sMailApprLink = TokenLogin.Domain2 + sbCompany + sMailAppr;

                            itmEmail.SbHtmlWithLink.Append("<br/><a class='c-link' target='_blank' href='" + sMailApprLink + "'>" + this.MailAppr + "</a>");

                        }

                        if (!String.IsNullOrEmpty(this.MailRjct))
                        {
                            string sMailRjct = "&trans=Reject&transno=" + sTransNo.Trim();
                            if (!String.IsNullOrEmpty(this.MailRjctMth))
                                sMailRjct += "&autoClose=" + this.MailRjctMth;

                            string sMailRejLink = TokenLogin.Domain2 + sbCompany + sMailRjct;

                            itmEmail.SbHtmlWithLink.Append("&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;" + "<a class='c-link' target='_blank' href='" + sMailRejLink + "'>" + this.MailRjct + "</a><br/>");
                        }
                    }

                }
            }
            else if (bHasAlink)
            {
                // The A-link caption opens a sign-on page. The approve and reject links still use
                // the redirect path built into sbCompany below.
                StringBuilder sbADCompany = new StringBuilder();
                string sCompName = LoginSession.Company;
                if (sCompName.Contains("&"))
                {
                    sCompName = sCompName.Replace("&", "-n-");
                }
                int iSystemHashCode1 = sCompName.IndexOf('#');
                if (sCompName.Contains("#"))
                {
                    sCompName = sCompName.Replace("#", "");
                }
                // With ADSignOn set to 1 in appSettings, the sign-on link carries company, goto
                // and hash, plus crosscompany and empid when the recipient has a company.
                // Otherwise it is the bare login page.
                if (ConfigurationManager.AppSettings["ADSignOn"] != null && ConfigurationManager.AppSettings["ADSignOn"] == "1")
                {
                    sbADCompany.Append("/" + PathUtil.GetSolutionName() + "/ADLogin.aspx?eapplication=eClaim");
                    sbADCompany.Append("&company=" + sCompName);
                    sbADCompany.Append("&goto=" + this.GetModulePage);
                    if (!String.IsNullOrEmpty(itmEmail.RecipientCompany.Trim()))
                    {
                        sbADCompany.Append("&crosscompany=" + itmEmail.RecipientCompany.Trim());
                        sbADCompany.Append("&empid=" + itmEmail.RecipientEmpNo.Trim());
                    }
                    if (iSystemHashCode1 >= 0)
                        sbADCompany.Append("&hash=" + iSystemHashCode1.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    sbADCompany.Append("/" + PathUtil.GetSolutionName() + "/Login.aspx");
                }

                StringBuilder sbCompany = new StringBuilder();
                sbCompany.Append("/" + PathUtil.GetSolutionName() + "/Redirect.aspx?eapplication=eClaim");
                sbCompany.Append("&goto=" + this.GetModulePage);
                sbCompany.Append("&emp=" + itmEmail.RecipientEmpNo.Trim());
                sbCompany.Append("&access=Supervisor");
                sbCompany.Append("&company=" + sCompName);
                sbCompany.Append("&logcompany=" + (string.IsNullOrEmpty(itmEmail.RecipientCompany) ? sCompName : itmEmail.RecipientCompany));
                sbCompany.Append("&logperiod=" + this.TokenLogin.LoginDate.ToDateTime().ToString("yyyyMM"));
                sbCompany.Append("&logcycle=" + this.TokenLogin.Cycle);
                sbCompany.Append("&p=" + sPassword);

                if (iSystemHashCode1 >= 0)
                    sbCompany.Append("&hash=" + iSystemHashCode1.ToString(CultureInfo.InvariantCulture));

                // As in the quick-link branch, links need SmtpAddr and are repeated per domain.
                if (!String.IsNullOrEmpty(this.SmtpAddr))
                {
                    if (!string.IsNullOrEmpty(this.MailAlink) && !string.IsNullOrEmpty(TokenLogin.Domain))
                    {
                        string sMailAlink = TokenLogin.Domain + sbADCompany;

                        itmEmail.SbHtmlWithLink.Append("<br/><a class='c-link' target='_blank' href='" + sMailAlink + "'>" + this.MailAlink + "</a><br/>");
                        if (!String.IsNullOrEmpty(this.MailAppr))
                        {
                            string sMailAppr = "&trans=Approve&transno=" + sTransNo.Trim();
                            if (!String.IsNullOrEmpty(this.MailApprMth))
                                sMailAppr += "&autoClose=" + this.MailApprMth;
                            string sMailApprLink = TokenLogin.Domain + sbCompany + sMailAppr;

                            itmEmail.SbHtmlWithLink.Append("<br/><a class='c-link' target='_blank' href='" + sMailApprLink + "'>" + this.MailAppr + "</a>");

                        }

                        if (!String.IsNullOrEmpty(this.MailRjct))
                        {
                            string sMailRjct = "&trans=Reject&transno=" + sTransNo.Trim();
                            if (!String.IsNullOrEmpty(this.MailRjctMth))
                                sMailRjct += "&autoClose=" + this.MailRjctMth;

                            string sMailRejLink = TokenLogin.Domain + sbCompany + sMailRjct;

                            itmEmail.SbHtmlWithLink.Append("&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;" + "<a class='c-link' target='_blank' href='" + sMailRejLink + "'>" + this.MailRjct + "</a><br/>");
                        }
                    }

                    if (!string.IsNullOrEmpty(this.MailAlink2) && !string.IsNullOrEmpty(TokenLogin.Domain2))
                    {
                        string sMailAlink = TokenLogin.Domain2 + sbADCompany;

                        itmEmail.SbHtmlWithLink.Append("<br/><a class='c-link' target='_blank' href='" + sMailAlink + "'>" + this.MailAlink2 + "</a>");
                        if (!String.IsNullOrEmpty(this.MailAppr))
                        {
                            string sMailAppr = "&trans=Approve&transno=" + sTransNo.Trim();
                            if (!String.IsNullOrEmpty(this.MailApprMth))
                                sMailAppr += "&autoClose=" + this.MailApprMth;

                            string sMailApprLink = TokenLogin.Domain2 + sbCompany + sMailAppr;

                            itmEmail.SbHtmlWithLink.Append("<br/><a class='c-link' target='_blank' href='" + sMailApprLink + "'>" + this.MailAppr + "</a>");

                        }

                        if (!String.IsNullOrEmpty(this.MailRjct))
                        {
                            string sMailRjct = "&trans=Reject&transno=" + sTransNo.Trim();
                            if (!String.IsNullOrEmpty(this.MailRjctMth))
                                sMailRjct += "&autoClose=" + this.MailRjctMth;

                            string sMailRejLink = TokenLogin.Domain2 + sbCompany + sMailRjct;

                            itmEmail.SbHtmlWithLink.Append("&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;" + "<a class='c-link' target='_blank' href='" + sMailRejLink + "'>" + this.MailRjct + "</a><br/>");
                        }
                    }

                }
            }
            else
            {
                // Fallback when no link captions are set: a login link on Domain only, with
                // company and hash encoded as above. This branch does not check SmtpAddr.
                String sCompName = LoginSession.Company;
                if (sCompName.Contains("&"))
                {
                    sCompName = sCompName.Replace("&", "-n-");
                }
                int iHashCode = sCompName.IndexOf('#');
                if (sCompName.Contains("#"))
                {
                    sCompName = sCompName.Replace("#", "");
                }
                String sLoginPath = TokenLogin.Domain + "/" + PathUtil.GetSolutionName() + "/Login.aspx?company=" + sCompName;
                if (iHashCode >= 0)
                    sLoginPath += "&hash=" + iHashCode.ToString(CultureInfo.InvariantCulture);
                itmEmail.SbHtmlWithLink.Append("<br/>" + "Click <a class='c-link' target='_blank' href=" + "'" + sLoginPath + "'" + " >here</a> to link you to eSolution.");
            }

            // Closes the linked version after its links; the link-free copy already got its own
            // closing tags.
            itmEmail.SbHtmlWithLink.Append("</body></html>");
        }

        /// <summary>
        /// Writes the subject into the ref parameter and also returns it. Event 1 reads approved
        /// and names the approver one below the status unless the item is finally approved. Event 2
        /// reads rejected by the status approver. Any other value reads submitted, tagged Resubmit
        /// from _bIsResubmitClaim. Every form ends with the module name.
        /// </summary>
        public string SetEmailSubject(ref DbConnect dbConn, string sEventId, ref string sEmailSubject, string sEmpNo,
                                      bool isApproved, int status)
        {

            if (sEventId == "1")
            {
                sEmailSubject = "Application has been approved {0}- " + GetModuleName;
                sEmailSubject = string.Format(sEmailSubject, isApproved ? "" : "by " + (status - 1).ToOrdinalString() + " Approver ");
            }
            else if (sEventId == "2")
            {
                sEmailSubject = "Application has been rejected {0}- " + GetModuleName;
                sEmailSubject = string.Format(sEmailSubject, "by " + status.ToOrdinalString() + " Approver ");
            }
            else
            {
                string sResubmitClaim = string.Empty;
                if (this._bIsResubmitClaim) { sResubmitClaim = " [Resubmit] "; }
                sEmailSubject = "Application has been submitted " + sResubmitClaim + "- " + GetModuleName;
            }


            if (string.IsNullOrEmpty(sEventId))
            {
                string sName = new ClmEmployeeAdapter().GetEmpName(ref dbConn, sEmpNo.Trim());
                sEmailSubject = string.Format(sEmailSubject, sName);
            }

            // The admin suffix is added only for event 1, event 2 or an empty string, so a null
            // event id gets none. Event 2, for example, adds [REJECTED BY ADMIN].
            if (IsAdmin)
            {
                if (sEventId == "1" || sEventId == "2" || sEventId == "")
                {
                    sEmailSubject = sEmailSubject + string.Format(" [{0} BY ADMIN]", sEventId == "1" ? "APPROVED" : sEventId == "2" ? "REJECTED" : "SUBMITTED");

                }
            }

            return sEmailSubject;
        }

        /// <summary>
        /// Opens the outer four-column table with a module title row, then fills it with header
        /// fields two per row, each as a description cell followed by a value cell. Five configured
        /// columns give three rows, the last holding one pair. The table is left open, and
        /// BuildEmail closes it after the body.
        /// </summary>
        public string GenerateHeader(ref DbConnect dbConn, int iHeaderId, string sEmpNo, string sTransNo, string sRecId, bool bIsRejectClaim)
        {
            EmailHeaderColumnAdapter ehc = new EmailHeaderColumnAdapter();
            EmailCommonAdapter eca = new EmailCommonAdapter();
            ClmEmployeeAdapter cea = new ClmEmployeeAdapter();
            // Employee data and the transaction's data are loaded once here and shared by every
            // SetHeaderValue call.
            EmailHeaderColumnItem[] itmEmailHeaderCol = (ehc.GetEmailHeaderColItem(ref dbConn, iHeaderId) ?? Enumerable.Empty<EmailHeaderColumnItem>()).ToArray();
            DataTable dtEmployee = cea.GetEmployeeData(ref dbConn, sEmpNo, string.Empty);
            DataTable dtMedical = eca.GetMedicalDataForEmail(ref dbConn, sTransNo, FormatString(sRecId), IsTravelRequest);

            StringBuilder sb = new StringBuilder();
            sb.Append(@"<table cellSpacing='0' cellpadding='0' width='100%' border='0'>");
            sb.Append("<tr class='c-head'>");
            sb.Append("<td colSpan='4'>" + GetModuleName + " Details</td>");
            sb.Append("</tr>");

            if (itmEmailHeaderCol.Length != 0)
            {
                for (int i = 0; i < itmEmailHeaderCol.Length; i += 2)
                {
                    sb.Append("<tr class='c-detail_transparent'>");

                    sb.Append("<td width='25%'>" + itmEmailHeaderCol[i].sHeaderColDesc + "</td>");
                    sb.Append("<td width='25%'>" + SetHeaderValue(ref dbConn, itmEmailHeaderCol[i].sTable, itmEmailHeaderCol[i].sHeaderColField, dtEmployee, dtMedical, sRecId, bIsRejectClaim) + "</td>");
                    if (i + 1 < itmEmailHeaderCol.Length)
                    {
                        sb.Append("<td width='25%'>" + itmEmailHeaderCol[i + 1].sHeaderColDesc + "</td>");
                        sb.Append("<td width='25%'>" + SetHeaderValue(ref dbConn, itmEmailHeaderCol[i + 1].sTable, itmEmailHeaderCol[i + 1].sHeaderColField, dtEmployee, dtMedical, sRecId, bIsRejectClaim) + "</td>");
                    }

                    sb.Append("</tr>");
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Resolves one header value. Table EMPLOYEE reads dtEmployee and any other name reads
        /// dtMedical, always from the first row. Special fields are checked before date formatting,
        /// so STATUS, CURR_SUPERVISOR_CODE, PERIOD_TO_TRANSFER and APPLY_DATE never reach the
        /// dd/MM/yyyy branch. No rows or an empty field name give an empty string.
        /// </summary>
        public string SetHeaderValue(ref DbConnect dbConn, string sTable, string sField, DataTable dtEmployee, DataTable dtMedical, string sRecId, bool bIsRejectClaim)
        {
            DataTable dtSource = (sTable.EqualsIgnoreCase("EMPLOYEE") ? dtEmployee : dtMedical);

            // Code columns are shown through their description columns: DEPARTMENT_CODE, for
            // example, reads DEP_DESC.
            Dictionary<string, string> colFieldPair = new Dictionary<string, string>
                            {
                                { "DEPARTMENT_CODE", "DEP_DESC"},
                                { "OCCUPATION_CODE", "OCC_DESC"},
                                { "DIVISION_CODE", "DIV_DESC"},
                                { "COST_CENTRE_CODE", "CST_DESC"}
                            };

            if (dtSource != null && dtSource.Rows.Count > 0 && !string.IsNullOrEmpty(sField.Trim()))
            {
                sField = sField.Trim().ToUpper();
                string sDateFormat = string.Empty;

                if (sField == "STATUS")
                {
                    return GetStatus(ref dbConn, sRecId, bIsRejectClaim);
                }

                if (sField == "CURR_SUPERVISOR_CODE")
                {
                    if (!IsAdmin)
                        return GetApproverName(ref dbConn, dtMedical.Rows[0]["CURR_SUPERVISOR_CODE"].ToStringTrim());
                    return "ADMIN";
                }

                if (sField == "PERIOD_TO_TRANSFER")
                {
                    PayrollPeriodAdapter pyp = new PayrollPeriodAdapter();
                    return pyp.GetPayrollPeriod(ref dbConn);
                }

                // Any field containing APPLY_DATE reads dtMedical's APPLY_DATE column whichever
                // table was named, and it is blank for travel requests.
                if (sField.Contains("APPLY_DATE"))
                {
                    return !IsTravelRequest ? (dtMedical.Rows[0]["APPLY_DATE"].ToDateTime().GetDateTimeFormat()) : String.Empty;
                }

                // Any other field whose name contains DATE or DOB is converted and formatted as
                // dd/MM/yyyy.
                if (sField.Contains("MEDICAL_DATE") || sField.Contains("DATE") || sField.Contains("DOB"))
                {
                    sDateFormat = "dd/MM/yyyy";
                }

                string sMatching = "";

                if (colFieldPair.ContainsKey(sField))
                {
                    sMatching = colFieldPair[sField];
                }

                if (!string.IsNullOrEmpty(sDateFormat))
                {
                    return (dtSource.Rows[0][!string.IsNullOrEmpty(sMatching) ? sMatching : sField]).ToDateTime().ToString(sDateFormat);
                }
                return dtSource.Rows[0][!string.IsNullOrEmpty(sMatching) ? sMatching : sField].ToString().Trim();
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Fetches the stored style markup for the template's style id; ConstructEmailContent
        /// places it inside head.
        /// </summary>
        public string GenerateStyle(ref DbConnect dbConn, int iEmailStyleId)
        {
            EmailStyleAdapter es = new EmailStyleAdapter();
            return es.GetEmailStyle(ref dbConn, iEmailStyleId);
        }

        /// <summary>
        /// Renders one data row as a c-detail table row with one centred cell per display column.
        /// As a side effect it reloads dtTemplate from the template file for the row's claim code,
        /// which SetColValue and the footer then use. Row index 0 also emits the heading and column
        /// titles first.
        /// </summary>
        public string GenerateContent(ref DbConnect dbConn, EmailDisplayColItem[] emailDisplayColItem, DataRow dr, int rowIndex)
        {
            string sTemplateFileName = new TemplateHelper().GetTemplateFileName(ref dbConn, dr["MEDICAL_CODE"].ToString().Trim());
            if (!string.IsNullOrEmpty(sTemplateFileName))
            {
                TSDataGrid templateDataGrid = new TSDataGrid();
                // The template grid is loaded from the assembled template path and disposed right
                // after, leaving only the returned table.
                dtTemplate = templateDataGrid.Template_Load(null, PathHelper.AssembleTemplatePath(sTemplateFileName));
                templateDataGrid.SetDispose();
            }



            StringBuilder sbTable = new StringBuilder();

            if (rowIndex == 0)
            {
                sbTable.Append(GenerateContentHeader(ref dbConn, emailDisplayColItem, dr));
            }


            string sTableBodyData = string.Empty;

            foreach (EmailDisplayColItem itmEmailCol in emailDisplayColItem)
            {
                sTableBodyData += string.Format(@"<td align='center'>{0}</td>", SetColValue(ref dbConn, itmEmailCol.sDisplayColName, dr, dtTemplate));

            }

            // The filter covers the whole table, so if any row has an amendment reason, every row
            // gets the extra cell, matching the extra header and footer cells.
            if (dr.Table.Select("REASON_AMENDMENT is not null or REASON_AMENDMENT<>''").Length > 0)
                sTableBodyData += string.Format(@"<td align='center'>{0}</td>", dr["REASON_AMENDMENT"].ToString().Trim());
            sbTable.Append(
                string.Format(
                    @"<tr class='c-detail'>{1}</tr>", "background-color: #FFFFC0; color:black; border-bottom:solid 1px black;border-top:solid 1px black;", sTableBodyData)
                );

            return sbTable.ToString();

        }
        /// <summary>
        /// Builds the c-foot total row. Each display column whose template row (FieldName match)
        /// has SumTotal set gets the sum over all rows, skipping empty cells, formatted as #,0.00:
        /// 1234.5 and 10 give 1,244.50. Other columns get empty cells, and the first cell carries
        /// the Total prefix. It reads dtTemplate, so GenerateContent must run first.
        /// </summary>
        public string GenerateFooterSumTotal(EmailDisplayColItem[] emailDisplayColItem, DataTable dtClaim)
        {
            StringBuilder foot = new StringBuilder();
            string infoFoot = "<tr class='c-foot'>{0}</tr>";

            int TotalCounter = 0;
            string sStringBuilder = string.Empty;

            // Template rows are mapped to ControlProperties so that FieldName and SumTotal can be
            // queried per column.
            ControlProperties[] controlProperities = dtTemplate.ToCollection<ControlProperties>().ToArray();

            foreach (EmailDisplayColItem itmEmailCol in emailDisplayColItem)
            {

                IEnumerable<ControlProperties> sTotal = (from m in controlProperities
                                                            where m.FieldName == itmEmailCol.sDisplayColName && m.SumTotal
                                                            select m);

                string GetTotalAmtBuilder = @"<td>{0}</td>";

                if (TotalCounter == 0)
                    GetTotalAmtBuilder = @"<td>Total {0}</td>";
                TotalCounter++;

                if (sTotal.Any())
                {
                    // With no claim rows, a summed column adds no cell at all.
                    if (dtClaim != null && dtClaim.Rows.Count > 0)
                    {
                        double TotalAmt = 0;
                        for (int i = 0; i < dtClaim.Rows.Count; i++)
                        {
                            if (!String.IsNullOrEmpty(dtClaim.Rows[i][itmEmailCol.sDisplayColName].ToString()))
                            {
                                TotalAmt += dtClaim.Rows[i][itmEmailCol.sDisplayColName].ToDouble();
                            }
                        }
                        sStringBuilder += string.Format(GetTotalAmtBuilder, string.Format("{0:#,0.00}", (TotalAmt)));
                    }
                }
                else
                {
                    sStringBuilder += string.Format(GetTotalAmtBuilder, "");
                }
            }

            // Adds the blank cell under the amendment reason column when that column is shown.
            if (dtClaim.Select("REASON_AMENDMENT is not null or REASON_AMENDMENT<>''").Length > 0)
                sStringBuilder += "<td></td>";

            infoFoot = string.Format(infoFoot, sStringBuilder);

            foot.Append(infoFoot);

            return foot.ToString();
        }

        /// <summary>
        /// Emitted once, before the first data row. It writes a spacer, a heading with the claim
        /// code description, the employee code and the upper-cased name, and an entitlement summary
        /// when ShowEntitlementEmail is on. It then opens a bordered table whose first row holds
        /// the display column titles. That table is left open for the data rows, and BuildEmail
        /// closes it.
        /// </summary>
        public string GenerateContentHeader(ref DbConnect dbConn, EmailDisplayColItem[] emailDisplayColItem, DataRow dr)
        {
            EmailCommonAdapter eca = new EmailCommonAdapter();
            ClmEmployeeAdapter cea = new ClmEmployeeAdapter();

            string sEmpCode = dr["EMPCODE"].ToString().Trim();
            string empName = cea.GetEmpName(ref dbConn, sEmpCode).ToUpper().Trim();
            string sClaimCode = dr["MEDICAL_CODE"].ToString().Trim();
            string sClaimCodeDesc = eca.GetClaimCodeDesc(ref dbConn, sClaimCode);

            StringBuilder sb = new StringBuilder();

            sb.Append(@"<tr><td style='height:15px;' colSpan='4'></td></tr>");
            sb.Append(@"<tr class='c-detail_transparent'>");
            sb.Append(@"<td colSpan='4'>");
            sb.Append(@"<table cellspacing='0' cellpadding='0' width='100%'>");
            sb.Append(@"<tr class='c-head'>");
            sb.Append("<td align='left'>" + sClaimCodeDesc.Trim() + " - " + sEmpCode + "(" + empName + ")" + "</td>");

            if (EClaimSession.ShowEntitlementEmail)
                sb.Append("<td align='right'>" + GetEntitlement(ref dbConn, sEmpCode, sClaimCode) + "</td>");

            sb.Append("</tr>");
            sb.Append("</table>");
            sb.Append("</td></tr>");


            sb.Append(@"<tr><td colspan='4'>");
            sb.Append(
                @"<table cellspacing='0' cellpadding='0' width='100%' border='1'>");
            string sTableHeaderData = string.Empty;

            foreach (EmailDisplayColItem itmEmailCol in emailDisplayColItem)
            {
                sTableHeaderData += string.Format(@"<td>{0}</td>", itmEmailCol.sDisplayColText);

            }


            if (dr.Table.Select("REASON_AMENDMENT is not null or REASON_AMENDMENT<>''").Length > 0)
                sTableHeaderData += string.Format(@"<td>{0}</td>", "Reason For Amendment");


            string strTableHeader = sTableHeaderData;
            sb.Append(
                string.Format(@"<tr class='c-head' align='center'>{1}</tr>", "background-color:#FFD300;", strTableHeader)
                );

            return sb.ToString();
        }

        /// <summary>
        /// Formats one cell, and the checks run in order, so a name that matches an earlier rule
        /// never reaches the later ones. DATE names are dates (blank for DateTime.MinValue).
        /// CURRENCY names other than CURRENCY_CODE, and AMOUNT and CASH_ADVANCE names, are numbers.
        /// EXG_RATE uses ExgRateDecimalPoint, and STRING9 becomes an attachment link. Otherwise the
        /// template decides; an empty column name gives an empty string.
        /// </summary>
        private string SetColValue(ref DbConnect dbConn, string sColName, DataRow drClaim, DataTable dtTemplate)
        {
            if (!string.IsNullOrEmpty(sColName))
            {
                sColName = sColName.Trim().ToUpper();

                if (sColName.Contains("DATE"))
                {
                    if (drClaim[sColName].ToDateTime() != DateTime.MinValue)
                        return drClaim[sColName].ToDateTime().GetDateTimeFormat();
                    return string.Empty;
                }

                if ((sColName.Contains("CURRENCY") && !sColName.EqualsIgnoreCase("CURRENCY_CODE")) || sColName.Contains("AMOUNT") || sColName.Contains("CASH_ADVANCE"))
                {
                    return drClaim[sColName].ToString().GetDoubleFormat();
                }

                if (sColName.EqualsIgnoreCase("EXG_RATE"))
                {
                    return drClaim[sColName].ToString().GetDoubleFormat("EXG_RATE", ExgRateDecimalPoint);
                }

                // STRING9 holds an attachment file name. A Domain link is built first, and a
                // Domain2 link replaces it when Domain2 is set, so only one link is returned. ZIP
                // names go through an AesEncrypt token; other names are linked by path with '
                // written as %27.
                if (sColName.EqualsIgnoreCase("STRING9"))
                {
                    string sLink = string.Empty;
                    if ((TokenLogin != null && !string.IsNullOrEmpty(TokenLogin.Domain)))
                    {
                        string BackUpFile8 = drClaim[sColName].ToString().Trim();
                        if (BackUpFile8.ToUpper().Contains(@".ZIP"))
                        {
                            string controller = "eClaim.New";
                            string password = FileAttachUtil.Password;
                            string tokenStr = EncryptUtil.AesEncrypt("f=xml_attachments&m=" + controller + "&p=" + password + "&file=" + BackUpFile8);
                            sLink = "<a class='c-link' href='" + TokenLogin.Domain + PathHelper.eClaimZipAttachedFilePath + tokenStr + "' target=_blank>" + BackUpFile8 + "</a> ";
                        }
                        else
                        {
                            sLink = "<a class='c-link' href='" + TokenLogin.Domain + PathHelper.eClaimAttachedFilePath + BackUpFile8.Replace("'", "%27") + "' target=_blank>" + BackUpFile8 + "</a> ";
                        }
                    }
                    if ((TokenLogin != null && !string.IsNullOrEmpty(TokenLogin.Domain2)))
                    {
                        string BackUpFile8 = drClaim[sColName].ToString().Trim();
                        if (BackUpFile8.ToUpper().Contains(@".ZIP"))
                        {
                            string controller = "eClaim.New";
                            string password = FileAttachUtil.Password;
                            string tokenStr = EncryptUtil.AesEncrypt("f=xml_attachments&m=" + controller + "&p=" + password + "&file=" + BackUpFile8);
                            sLink = "<a class='c-link' href='" + TokenLogin.Domain2 + PathHelper.eClaimZipAttachedFilePath + tokenStr + "' target=_blank>" + BackUpFile8 + "</a> ";
                        }
                        else
                        {
                            sLink = "<a class='c-link' href='" + TokenLogin.Domain2 + PathHelper.eClaimAttachedFilePath + BackUpFile8.Replace("'", "%27") + "' target=_blank>" + BackUpFile8 + "</a> ";
                        }
                    }
                    return sLink;
                }

                // Looks up the template row whose UseField equals the upper-cased column name.
                if (dtTemplate != null && dtTemplate.Rows.Count > 0)
                {
                    DataView dvHdr = new DataView(dtTemplate);

                    dvHdr.RowFilter = "UseField = '" + sColName + "'";
                    if (dvHdr.Count > 0)
                    {
                        //pass1
                        if (dvHdr[0]["FieldType"].ToString().Trim().EqualsIgnoreCase("CHECKBOX"))
                        {
                            // Checkbox values show Yes or No. A value that cannot be converted
                            // falls back to its raw text.
                            try
                            {
                                return drClaim[sColName].ToBoolean() ? "Yes" : "No";
                            }
                            catch
                            {
                                return drClaim[sColName].ToString().Trim();
                            }
                        }
                        else
                        {
                            //pass2
                            var sSelectCat = dvHdr[0]["SelectCat"].ToString().Trim();

                            // SelectCat names a dropdown source. FAM and FAMILY take the employee
                            // code, and SUB takes the employee code, an empty slot and the sub
                            // code, plus the claim code. Any other category takes no parameters.
                            // The stored ID is then mapped to its NAME, and no match falls through
                            // to the raw value.
                            if (!string.IsNullOrEmpty(sSelectCat))
                            {

                                DataView dv;

                                DropDownListDataManager dddm = new DropDownListDataManager();

                                switch (sSelectCat)
                                {
                                    case "FAM":
                                        string[] param = { drClaim["EMPCODE"].ToString().Trim() };
                                        dv = dddm.GetDropdownList(ref dbConn, "FAM", param, string.Empty);
                                        break;
                                    case "FAMILY":
                                        string[] param2 = { drClaim["EMPCODE"].ToString().Trim() };
                                        dv = dddm.GetDropdownList(ref dbConn, "FAMILY", param2, string.Empty);
                                        break;
                                    case "SUB":
                                        string claimCode = drClaim["MEDICAL_CODE"].ToString().Trim();
                                        string claimSubCode = drClaim["SUBCODE"].ToString().Trim();
                                        string[] param3 = { drClaim["EMPCODE"].ToString().Trim(), "", claimSubCode };
                                        dv = dddm.GetDropdownList(ref dbConn, "SUB", param3, claimCode);
                                        break;
                                    default:
                                        string[] param4 = { };
                                        dv = dddm.GetDropdownList(ref dbConn, sSelectCat, param4, string.Empty);
                                        break;
                                }

                                if (dv != null && dv.Count > 0)
                                {
                                    dv.RowFilter = "ID='" + drClaim[sColName].ToString().Trim() + "'";
                                    if (dv.Count > 0)
                                    {
                                        return dv[0]["NAME"].ToString().Trim();
                                    }
                                }
                            }
                        }
                    }
                }
                // Final fallback for every column that no rule above handled.
                return drClaim[sColName].ToString().Trim();
            }

            return string.Empty;
        }

        /// <summary>
        /// Copies the built content, the addresses and the SMTP settings into an EmailStructure and
        /// returns its SendEmail result. The CC list is applied only when non-null; BuildEmail
        /// always passes a list, which stays empty unless CC routing ran.
        /// </summary>
        private bool SetEmailStruct(ref DbConnect dbConn, bool bIsHtmlBody, string sBodyWithLink, string sBodyWithoutLink, string sSubject,
                                             string sReceiver, string sSender, string sTransNo, bool bIsRejectClaim,
                                             List<string> ccList)
        {
            EmailStructure email = new EmailStructure
            {
                IsHtmlBody = bIsHtmlBody,
                EmailContentWithLink = sBodyWithLink,
                EmailContentWithoutLink = sBodyWithoutLink,
                EmailReceiver = sReceiver.Trim(),
                EmailSender = sSender.Trim(),
                EmailSubject = sSubject.Trim(),
                TransNo = sTransNo.Trim(),
                IsRejectedClaim = bIsRejectClaim,
                //Email-Component Params
                SmtpAddr = SmtpAddr,
                SmtpAuth = SmtpAuth,
                EnableSsl = EnabledSsl,
                SmtpPort = SmtpPort,
                SmtpAuthId = SmtpAuthId,
                SmtpAuthPwd = SmtpAuthPwd,
                EnabledEmailCc = EnabledEmailCc,
                ApplySender = ApplySender,
                ApproveSender = ApproveSender,
            };


            if (ccList != null)
                email.EmailCcList = ccList;

            return email.SendEmail(ref dbConn);
        }

        /// <summary>
        /// Display columns sorted ascending by iDisplayColOrder; a null adapter result becomes an
        /// empty array.
        /// </summary>
        public EmailDisplayColItem[] GetEmailDisplayCol(ref DbConnect dbConn, int iEmailTemplateId)
        {
            var edca = new EmailDisplayColumnAdapter();
            return (edca.GetEmailDisplayColItem(ref dbConn, iEmailTemplateId) ?? Enumerable.Empty<EmailDisplayColItem>()).ToArray().OrderBy(edci => edci.iDisplayColOrder).ToArray();
        }

        /// <summary>
        /// Templates for the claim code as an array, empty when the adapter returns null. Callers
        /// use the first one.
        /// </summary>
        public EmailTemplateItem[] GetEmailTemplate(ref DbConnect dbConn, string sClaimCode)
        {
            EmailTemplateAdapter et = new EmailTemplateAdapter();
            return (et.GetEmailTemplateItem(ref dbConn, sClaimCode) ?? Enumerable.Empty<EmailTemplateItem>()).ToArray();
        }

        /// <summary>
        /// Header setup rows for the template's header id; BuildEmail uses the first.
        /// </summary>
        public EmailHeaderItem[] GetEmailHeader(ref DbConnect dbConn, int iEmailHeaderFid)
        {
            EmailHeaderSetupAdapter eha = new EmailHeaderSetupAdapter();
            return eha.GetEmailHeaderItem(ref dbConn, iEmailHeaderFid).ToArray();
        }

        /// <summary>
        /// Module title used in the subject and the header. Travel request is tested first.
        /// </summary>
        private string GetModuleName
        {
            get
            {
                if (IsTravelRequest) { return "Travel Request"; }
                if (IsTravelExpenses) { return "Travel Expenses"; }
                return "eClaim";
            }
        }

        /// <summary>
        /// Approval page name sent as goto in the links, with the same precedence as GetModuleName.
        /// </summary>
        private string GetModulePage
        {
            get
            {
                if (IsTravelRequest) { return "ApproveTravelRequest"; }
                if (IsTravelExpenses) { return "ApproveTravelExpenses"; }
                return "ApproveClaim";
            }
        }

        /// <summary>
        /// Shows the rejection reason from the first row's Reason column in a small c-detail table.
        /// No rows give an empty string.
        /// </summary>
        private string GetRejectReason(DataTable dtClaim)
        {
            StringBuilder htmlTable = new StringBuilder();
            if (dtClaim.Rows.Count > 0)
            {

                htmlTable.Append("<br/><table class='c-detail'>");
                htmlTable.Append("<tr>");
                htmlTable.Append("<td>Reason For Rejection</td>");
                htmlTable.Append("<td>:</td>");
                htmlTable.Append("<td>" + dtClaim.Rows[0]["Reason"].ToString().Trim() + "</td>");
                htmlTable.Append("</tr>");
                htmlTable.Append("</table>");
            }

            return htmlTable.ToString();
        }

        /// <summary>
        /// Status text from ClaimDataProvider for the record, using the reject and travel request
        /// flags.
        /// </summary>
        private string GetStatus(ref DbConnect dbConn, string sRecId, bool bIsRejectClaim)
        {
            ClaimDataProvider cdp = new ClaimDataProvider();
            return cdp.GetCurrentStatus(ref dbConn, sRecId, bIsRejectClaim, IsTravelRequest);
        }

        /// <summary>
        /// Shows the approver as the name followed by the code in brackets.
        /// </summary>
        private string GetApproverName(ref DbConnect dbConn, string supNo)
        {
            return new ClmEmployeeAdapter().GetEmpName(ref dbConn, supNo) + " [" + supNo + "]";
        }

        /// <summary>
        /// Builds the entitlement summary shown in the content heading. Entitlements are computed
        /// from session settings for the login date with pending claim amounts excluded, then
        /// filtered to the claim code, so at least one matching row must exist. NO LIMIT keeps its
        /// text and shows --- as the balance. Otherwise all three values are formatted as #,0.00:
        /// entitlement 500 with 120 used gives Ent.: 500.00 - Ytd.: 120.00.
        /// </summary>
        private string GetEntitlement(ref DbConnect dbConn, string empNo, string claimCode)
        {
            YtdEntitlementAdapter yd = new YtdEntitlementAdapter();
            YtdEntitlementAdapter.Parameter param = new YtdEntitlementAdapter.Parameter { Query = {
                    EmpNo = empNo,
                    LoginDate = LoginSession.LoginDate.ToDateTime(),
                    IsEnabledEmpYearlyEntitlement = EClaimSession.EmpYearlyEntitlement,
                    IsEnableEntitlementAdjustment = EClaimSession.EnableEntitlementAdjustment,
                    IsShowCurrentMonthTaken = EClaimSession.ShowCurrentMonthTaken,
                    CompanyName = LoginSession.Company,
                    EnableProrateYearlyEnt = EClaimSession.ProratedYearlyEnt,
                    FinancialYearStartMonth = EClaimSession.FinancialYearStartMonth,
                    IncludePendingClaimAmount = false,
                    ShowBonus = Lorrerex.eSolution.eClaim.Core.EClaimSession.ShowEntBonus,
                    ShowCarryForward = Lorrerex.eSolution.eClaim.Core.EClaimSession.ShowEntCarryForward,
                    BlockYearDateType = Lorrerex.eSolution.eClaim.Core.EClaimSession.BlockYearDateType
                } };

            DataView viewEntitlement = new DataView(yd.GetEntitlement(ref dbConn, param))
            {
                RowFilter = "[Claim Code] = '" + claimCode + "'"
            };
            string sEnt = viewEntitlement[0]["Entitlement"].ToStringTrim();
            string sYtdUsed = string.Format("{0:#,0.00}", viewEntitlement[0]["Ytd Used"].ToDouble());
            if (sEnt.EqualsIgnoreCase("NO LIMIT"))
            {
                return string.Format("Ent.: {0} - Ytd.: {1} - Bal.: {2}", sEnt, sYtdUsed, "---");
            }

            string sBalance = string.Format("{0:#,0.00}", viewEntitlement[0]["Balance"].ToDouble());
            sEnt = string.Format("{0:#,0.00}", viewEntitlement[0]["Entitlement"].ToDouble());
            return string.Format("Ent.: {0} - Ytd.: {1} - Bal.: {2}", sEnt, sYtdUsed, sBalance);
        }

        /// <summary>
        /// Turns a comma-separated id list into a quoted list: 12, 15 gives '12','15'. Input that
        /// already contains a quote is returned unchanged, and null or empty gives an empty string.
        /// The trailing comma removal always has something to cut, because Split yields at least
        /// one piece.
        /// </summary>
        private string FormatString(string sRecId)
        {
            string sRet = string.Empty;
            if (!string.IsNullOrEmpty(sRecId))
            {
                if (!(sRecId.Contains("'")))
                {
                    string[] arr = sRecId.Split(',');
                    if (arr.Length != 0)
                    {
                        for (int i = 0; i < arr.Length; i++)
                        {
                            sRet += "'" + arr[i].Trim() + "',";
                        }
                    }
                    sRet = sRet.Substring(0, sRet.Length - 1);
                }
                else
                {
                    sRet = sRecId;
                }
            }

            return sRet;
        }

        /// <summary>
        /// The last non-empty CLAIM_APPROVED value among the rows wins: rows true, empty, false
        /// give false. A null or empty table gives false.
        /// </summary>
        public bool IsApprovedClaim(DataTable dt)
        {
            if (dt != null && dt.Rows.Count > 0)
            {
                bool bResult = false;
                foreach (DataRow dr in dt.Rows)
                {
                    if (!string.IsNullOrEmpty(dr["CLAIM_APPROVED"].ToString()))
                    {
                        bResult = dr["CLAIM_APPROVED"].ToBoolean();
                    }
                }

                return bResult;
            }

            return false;
        }

        /// <summary>
        /// Event id 2, after trimming, means reject, so " 2 " counts. Null gives false.
        /// </summary>
        public bool IsRejectedClaim(string sEventId)
        {
            return (sEventId != null && sEventId.Trim().Equals("2"));
        }

        /// <summary>
        /// Appends the offset table stored under RgsOffsetDataTable in the current eClaimContext.
        /// It works on a copy, so removing MEDICAL_CODE before rendering leaves the stored table
        /// intact. An empty table adds nothing.
        /// </summary>
        public void GenerateAdditionalContent(StringBuilder sb)
        {
            if (eClaimContext.Current["RgsOffsetDataTable"] != null)
            {
                DataTable dtSource = ((DataTable)eClaimContext.Current["RgsOffsetDataTable"]).Copy();

                if (dtSource.Rows.Count > 0)
                {
                    dtSource.Columns.Remove("MEDICAL_CODE");

                    sb.Append("<br/>");
                    sb.Append("Offset By :");

                    string strDataGridHtml = dtSource.ConvertToHtmlFile(false, true);

                    sb.Append(strDataGridHtml);
                }
            }
        }

        #region Helper's function

        /// <summary>
        /// Under the limit approach the flow group is always empty and no lookup runs.
        /// </summary>
        public string GetFlowGroup(ref DbConnect dbConn, string sClaimCode)
        {
            ClaimFlowAdapter cfa = new ClaimFlowAdapter();
            if (IsLimitApprovalFlowApproach)
                return string.Empty;
            return cfa.GetClaimFlowGroup(ref dbConn, sClaimCode);
        }

        /// <summary>
        /// QUERY of the first approval info row, or empty when there is none.
        /// </summary>
        public string GetFlowQuery(DataTable dtEmpApprovalInfo)
        {
            if (dtEmpApprovalInfo != null && dtEmpApprovalInfo.Rows.Count > 0)
                return dtEmpApprovalInfo.Rows[0]["QUERY"].ToString().Trim();
            else
                return "";
        }

        /// <summary>
        /// Returns the single route item at the given level with bEmailAlert set, or null. Level
        /// 100 counts as level 1. The limit approach returns null before routeItem is read, which
        /// is the only case where BuildEmail can pass null. SingleOrDefault throws if two alert
        /// items share a level.
        /// </summary>
        public EmailRouteItem GetRoutingItem(EmailRouteItem[] routeItem, int iCurrentLevel)
        {
            if (iCurrentLevel == 100) { iCurrentLevel = 1; }

            if (IsLimitApprovalFlowApproach)
                return null;

            return (from itr in routeItem
                    where itr.bEmailAlert && itr.iLevel == iCurrentLevel
                    select itr).SingleOrDefault();
        }

        #endregion
    }
}
