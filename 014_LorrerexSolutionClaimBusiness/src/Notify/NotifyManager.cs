/*
 * Decides who is told about a claim event and sends each notice. Notify loads the transaction
 * rows, copies keys, status and level from the first row onto the ClaimItem, then picks the single
 * alerting mail route for the current level. The route's flags choose recipients in a fixed order:
 * next approver (with link, push and group CC), applicant, current user, previous approver. Each
 * send reuses the same ClaimItem and overwrites RecipientEmpNo, IsEmp and TemplateId. The result
 * returned is that of the last send or push performed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Interfaces;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Misc;
using Lorrerex.Data;
using Lorrerex.Shared.Interfaces;

namespace Lorrerex.Solution.Claim.Business.Notify
{
    [Handler("NotifyManager")]
    public class NotifyManager : BaseHandler, INotifyManager
    {
        public NotifyManager(CredentialToken credential) : base(credential) { }
        public NotifyManager(CredentialToken credential, ClaimToken token) : base(credential, token) { }
        public ResultItem Notify(ClaimItem c)
        {
            // A missing trans number, no data and missing routes are reported as Status 0 results
            // rather than as exceptions.
            if (string.IsNullOrEmpty(c.TransNo)) return new ResultItem() { Status = 0, Message = string.Format("{0} is missing.", "Trans No") };
            EmployeeHandler hEmp = new EmployeeHandler(base.CredentialToken);
            MailManager hMail = new MailManager(base.CredentialToken);
            TransManager hTrans = new TransManager(base.CredentialToken, base.ClaimToken);
            // Travel requests are read from their own source. Other claims go through GetTrans
            // with the selected record ids.
            DataTable dt = c.IsTravelRequest ? hTrans.GetTravelRequest(c.TransNo) : hTrans.GetTrans(c.TransNo, c.RecordIds, c.IsTravelRequest, c.IsTravelExpense);
            if (dt == null || dt.Rows.Count == 0) return new ResultItem() { Status = 0, Message = "No records found." };
            c.TransData = dt;
            c.Action = GetAction(c);
            c.Location = base.CredentialToken.Location;
            // Only the first row is read, so these fields reflect that row even when several
            // records are returned.
            c.Key1 = dt.Rows[0]["EMPCODE"].ToTrim();
            c.Key2 = dt.Rows[0]["MEDICAL_CODE"].ToTrim();
            c.Key3 = dt.Rows[0]["TRANS_NO"].ToTrim();
            c.Status = dt.Rows[0]["STATUS"].ToInt();
            // The level comes from the Status set just above. It feeds both the route lookup and
            // the CC lookup below.
            c.CurrentLevel = GetCurrentLevel(c, c.Status, dt.Rows[0]["CLAIM_APPROVED"].ToBoolean());
            c.Id = c.IsTravelRequest ? dt.Rows[0]["ID"].ToInt() : dt.Rows[0]["DATE_SERIALNUM"].ToInt();
            c.EmpNo = dt.Rows[0]["EMPCODE"].ToTrim();
            c.RecordEmpNo = dt.Rows[0]["EMPCODE"].ToTrim();
            c.ClaimCode = dt.Rows[0]["MEDICAL_CODE"].ToTrim();
            if (c.IsTravelExpense) c.RequestId = dt.Rows[0]["TRAVEL_REQ_TRANS_NO"].ToTrim();
            c.EmpData = hEmp.Get(c.EmpNo);
            var routes = hMail.GetMailRoutes(c.ClaimCode, c.EventId);
            if (routes == null || !routes.Any()) return new ResultItem() { Status = 0, Message = string.Format("Please {0}.", "setup Mail Route") };
            MailRouteEntity route = GetMailRoute(routes, c.CurrentLevel);
            ResultItem ri = new ResultItem() { Status = 1 };
            if (route != null)
            {
                // Next-approver mail is skipped for admin actions and for routes without ToNext.
                if (!c.IsAdmin && route.ToNext.ToBoolean())
                {
                    //判斷是stand in沒有
                    string nextEmpNo = string.Empty;
                    // Looks up the approver for the claim's current Status. With no approver,
                    // nextEmpNo stays empty and no link mail is sent.
                    var nextApp = hTrans.GetApprover(c.Role, c.ClaimCode, c.EmpNo, c.Id, c.Status, c.IsTravelRequest);
                    if (nextApp != null) nextEmpNo = nextApp.EmpNo;

                    if (ClaimToken.EnableStandIn)
                    {
                        bool isStandIn = hTrans.IsUserOnLeave(c.Role, c.ClaimCode, nextEmpNo, c.IsTravelRequest);
                        if (isStandIn)
                        {
                            var approver = hTrans.GetApprover(c.Role, c.ClaimCode, c.EmpNo, c.Id, c.Status, c.IsTravelRequest);
                            if (approver.StandIn != null && approver.StandIn.Count > 0 && !string.IsNullOrEmpty(approver.StandIn[0].EmpNo))
                            {
                                nextEmpNo = approver.StandIn[0].EmpNo;
                            }
                        }
                    }

                    // A fully approved claim gets no next-approver mail, even if an approver was
                    // found.
                    if (c.IsApproved) nextEmpNo = string.Empty;

                    if (!string.IsNullOrEmpty(nextEmpNo))
                    {
                        c.RecipientEmpNo = nextEmpNo;
                        c.IsEmp = false;
                        ri = SendWithLink(c);
                        if (ri.Ok)
                        {
                            if (ClaimToken.Push == "1")
                                ri = new Lorrerex.Solution.Claim.Business.Push.PushManager(CredentialToken).Push(c);
                        }
                    }

                    // Group CC mail is sent only within the ToNext branch, and its result replaces
                    // the link-mail result.
                    if (ClaimToken.EnableMailCc)
                    {
                        var groupCcMails = new MailCcRouteHandler(base.CredentialToken).GetCcs(c.ClaimCode, c.EventId.ToInt(), c.CurrentLevel);
                        if (groupCcMails != null && groupCcMails.Count > 0)
                        {
                            c.TemplateId = "CcGroup";
                            ri = new CcGroup(base.CredentialToken, this.ClaimToken).Notify(c);
                        }
                    }
                }
                // && binds tighter than ||, so this reads (IsAdmin && EnableAdminMail) ||
                // ToApplicant. Admin actions reach the applicant only when admin mail is enabled,
                // while a ToApplicant route sends in every case.
                if (c.IsAdmin && ClaimToken.EnableAdminMail || route.ToApplicant.ToBoolean())
                {
                    c.RecipientEmpNo = c.EmpNo;
                    // ReplyToEntry 1 sends to the person who entered the claim instead of the
                    // applicant. ReplyToEntry 2 sends to both as a semicolon-separated pair.
                    if (base.ClaimToken.ReplyToEntry == "1") c.RecipientEmpNo = dt.Rows[0]["ENTERED_BY"].ToTrim();
                    if (base.ClaimToken.ReplyToEntry == "2") c.RecipientEmpNo = c.EmpNo + ";" + dt.Rows[0]["ENTERED_BY"].ToTrim();
                    c.IsEmp = true;
                    ri = Send(c);
                    if (ri.Ok)
                    {
                        if (ClaimToken.Push == "1")
                            ri = new Lorrerex.Solution.Claim.Business.Push.PushManager(CredentialToken).Push(c);
                    }
                }
                // The current user is the logged-in user from the credential token.
                if (route.ToCurrent.ToBoolean())
                {
                    c.RecipientEmpNo = base.CredentialToken.UserId;
                    c.IsEmp = true;
                    ri = Send(c);
                    if (ri.Ok)
                    {
                        if (ClaimToken.Push == "1")
                            ri = new Lorrerex.Solution.Claim.Business.Push.PushManager(CredentialToken).Push(c);
                    }
                }
                if (route.ToPrevious.ToBoolean())
                {
                    // Level 1 has no previous approver, so this check stops the lookup there. At
                    // level 3, the level 2 approver is notified.
                    if (c.CurrentLevel - 1 > 0)
                    {
                        var next = hTrans.GetApprover(c.Role, c.ClaimCode, c.EmpNo, c.Id, c.CurrentLevel - 1, c.IsTravelRequest);
                        if (next != null)
                        {
                            c.RecipientEmpNo = next.EmpNo;
                            c.IsEmp = false;
                            ri = Send(c);
                            if (ri.Ok)
                            {
                                if (ClaimToken.Push == "1")
                                    ri = new Lorrerex.Solution.Claim.Business.Push.PushManager(CredentialToken).Push(c);
                            }
                        }
                    }
                }
            }
            return ri;
        }
        private ResultItem SendWithLink(ClaimItem c)
        {
            ResultItem ri = new ResultItem() { Status = 1 };
            // Every notice is marked for asynchronous sending with retry 5 and duration 10 before
            // the template is chosen.
            c.Async = true;
            c.AsyncRetry = 5;
            c.AsyncDuration = 10;
            // Event 2 has no case here, so it returns the default Status 1 result without sending.
            switch (c.EventId)
            {
                case "0": //Submit
                    c.TemplateId = "Submit";
                    ri = new SubmitWithLink(base.CredentialToken, ClaimToken).Notify(c);
                    break;
                case "1": //Approve
                    c.TemplateId = "Approve";
                    ri = new ApproveWithLink(base.CredentialToken, ClaimToken).Notify(c);
                    break;
                case "3": //Withdraw
                    c.TemplateId = "Withdraw";
                    ri = new Withdraw(base.CredentialToken, ClaimToken).Notify(c);
                    break;
                
            }
            return ri;
        }
        private ResultItem Send(ClaimItem c)
        {
            ResultItem ri = new ResultItem() { Status = 1 };
            c.Async = true;
            c.AsyncRetry = 5;
            c.AsyncDuration = 10;
            switch (c.EventId)
            {
                case "0": //Submit
                    c.TemplateId = "Submit";
                    ri = new Submit(base.CredentialToken, ClaimToken).Notify(c);
                    break;
                case "1": //Approve
                    c.TemplateId = "Approve";
                    // Recipients other than the next approver get the link-free Approve notice.
                    ri = new Approve(base.CredentialToken, ClaimToken).Notify(c);
                    break;
                case "2": //Reject
                    c.TemplateId = "Reject";
                    ri = new Reject(base.CredentialToken, ClaimToken).Notify(c);
                    break;
                case "3": //Withdraw
                    c.TemplateId = "Withdraw";
                    ri = new Withdraw(base.CredentialToken, ClaimToken).Notify(c);
                    break;
            }
            return ri;
        }
        private string GetAction(ClaimItem c)
        {
            switch (c.EventId)
            {
                case "0":
                    return "submit";
                case "1":
                    return "approve";
                case "2":
                    return "reject";
                default:
                    return "";
            }
        }
        /// <summary>
        /// Level 100 is looked up as level 1. SingleOrDefault returns null when no alerting route
        /// matches and throws when more than one does.
        /// </summary>
        public MailRouteEntity GetMailRoute(List<MailRouteEntity> routes, int currentLevel)
        {
            if (currentLevel == 100) currentLevel = 1;
            return routes.SingleOrDefault(route => route.Alert.ToBoolean() && route.Level == currentLevel);
        }
        public int GetCurrentLevel(ClaimItem c, int status, bool isApproved)
        {
            switch (c.EventId)
            {
                case "0": //Submit
                    return 1;
                case "1": //Approve
                    // Approve steps back one level unless Status is 1 or the claim is fully
                    // approved. Status 3 unapproved gives 2, and approved gives 3. Submit always
                    // uses level 1, and other events use Status as it is.
                    return status == 1 || isApproved ? status : status - 1;
                case "2": //Reject
                    return status;                
                default:
                    return status;
            }
        }      
    }
}
