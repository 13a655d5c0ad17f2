/*
 * Routes workflow actions on casual labour records and on events to notifier classes, one class
 * per action. Each Notify overload stamps the item with the acting user, sets RecordId and lookup
 * keys, and returns early if the action is on a comma-separated skip list from the token. It then
 * chooses a template by the action and, for Approve, by status and stage. Approver-facing notices
 * go first to the primary approver and then to each other member of Approver.Group. The caller
 * gets back the ResultItem of the last notifier call only.
 */
using System;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Solution.CasualLabour.Handlers;
using Lorrerex.Solution.CasualLabour.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.CasualLabour.Notify
{
    public class NotifyManager : BaseHandler
    {
        public NotifyManager(CredentialToken credential) : base(credential)
        {
        }

        public NotifyManager(CredentialToken credential, Tokens.CasualLabourToken token) : base(credential, token)
        {
        }

        /// <summary>
        /// Action names are compared exactly and case-sensitively. An unknown action, or "Approve"
        /// with a status other than "P" or "A", sends nothing and returns the default ResultItem.
        /// </summary>
        public ResultItem Notify(CasualLabourItem item, string action)
        {
            ResultItem result = new ResultItem();

            // The sender is always the current credential, whatever the item carried before.
            item.LoginId = CredentialToken.LoginId;
            item.EmpNo = CredentialToken.EmpNo;

            // The keys are the employee number, the event id and the date as yyyy-MM-dd.
            item.RecordId = item.CasualLabour.Id.ToString();
            item.Key1 = item.CasualLabour.EmpNo;
            item.Key2 = item.CasualLabour.EventId.ToString();
            item.Key3 = item.CasualLabour.Date.ToDateTime().ToString("yyyy-MM-dd");

            item.Async = true;    // 同步作業，非同步執行.

            // MailSkip2 is split on commas without trimming, so "Submit, Reject" yields " Reject",
            // which does not match "Reject" and lets rejections through.
            string[] skip = new string[0];
            if (!string.IsNullOrEmpty(CasualLabourToken.MailSkip2)) skip = CasualLabourToken.MailSkip2.Split(',');


            // A skipped action reports Status 1 without building any notice.
            if (skip.Contains(action)) return (new ResultItem() { Status = 1 });

            if (action == "Submit")
            {
                item.TemplateId = "Submit";
                result = new Submit(CredentialToken, CasualLabourToken).Notify(item);

                // The primary approver is skipped by EmpNo so they get one notice, not two. Each
                // call overwrites result, so earlier group results are not returned.
                if (item.Approver.Group != null)
                {
                    foreach (Shared.Managers.Approval.Approver approver in item.Approver.Group)
                    {
                        if (approver.EmpNo == item.Approver.EmpNo) continue;
                        result = new Submit(CredentialToken, CasualLabourToken).Notify(item, approver);
                    }
                }

            }
            else if (action == "ReSubmit")
            {
                item.TemplateId = "ReSubmit";
                result = new ReSubmit(CredentialToken, CasualLabourToken).Notify(item);
            }
            else if (action == "Withdraw")
            {
                item.TemplateId = "Withdraw";
                result = new Withdraw(CredentialToken, CasualLabourToken).Notify(item);
            }
            else if (action == "Approve")
            {
                // For status "P" the stage picks the template: Stage 1 gives Recommend, Stage 2
                // gives Verify, and any other stage gives Pending. Each of these goes to the
                // primary approver and the rest of the group.
                if (item.Status.Status == "P")
                {
                    if (item.Status.Stage == 1)
                    {
                        item.TemplateId = "Recommend";
                        result = new Recommend(CredentialToken, CasualLabourToken).Notify(item);

                        if (item.Approver.Group != null)
                        {
                            foreach (Shared.Managers.Approval.Approver approver in item.Approver.Group)
                            {
                                if (approver.EmpNo == item.Approver.EmpNo) continue;
                                result = new Recommend(CredentialToken, CasualLabourToken).Notify(item, approver);
                            }
                        }
                    }
                    else if (item.Status.Stage == 2)
                    {
                        item.TemplateId = "Verify";
                        result = new Verify(CredentialToken, CasualLabourToken).Notify(item);

                        if (item.Approver.Group != null)
                        {
                            foreach (Shared.Managers.Approval.Approver approver in item.Approver.Group)
                            {
                                if (approver.EmpNo == item.Approver.EmpNo) continue;
                                result = new Verify(CredentialToken, CasualLabourToken).Notify(item, approver);
                            }
                        }
                    }
                    else
                    {
                        // Reached for Stage 0, 3 or higher, so any stage beyond the first two gets
                        // the Pending template.
                        item.TemplateId = "Pending";
                        result = new Pending(CredentialToken, CasualLabourToken).Notify(item);

                        if (item.Approver.Group != null)
                        {
                            foreach (Shared.Managers.Approval.Approver approver in item.Approver.Group)
                            {
                                if (approver.EmpNo == item.Approver.EmpNo) continue;
                                result = new Pending(CredentialToken, CasualLabourToken).Notify(item, approver);
                            }
                        }
                    }
                }
                else if (item.Status.Status == "A")
                {
                    // The final approval goes out once through Approve, with no loop over the
                    // approver group.
                    item.TemplateId = "Approve";
                    result = new Approve(CredentialToken, CasualLabourToken).Notify(item);
                }
            }
            else if (action == "Reject")
            {
                item.TemplateId = "Reject";
                result = new Reject(CredentialToken, CasualLabourToken).Notify(item);
            }
            else if (action == "Request")
            {
                // Template "Request" maps to the Requisite notifier. This action exists only for
                // records; the event overload has no such branch.
                item.TemplateId = "Request";
                result = new Requisite(CredentialToken, CasualLabourToken).Notify(item);
            }

            return result;
        }

        /// <summary>
        /// Same routing for events, using the Event-suffixed notifiers. Only Key1 (event code) and
        /// Key2 (start date as yyyy-MM-dd) are set here, and "Request" falls through to the default
        /// ResultItem.
        /// </summary>
        public ResultItem Notify(EventItem item, string action)
        {
            ResultItem result = new ResultItem();


            item.LoginId = CredentialToken.LoginId;
            item.EmpNo = CredentialToken.EmpNo;

            item.RecordId = item.Event.Id.ToString();
            item.Key1 = item.Event.EventCode;
            item.Key2 = item.Event.StartDate.ToDateTime().ToString("yyyy-MM-dd");
            item.Async = true;    // 同步作業，非同步執行.

            string[] skip = new string[0];
            // Events use their own skip list, MailSkip, so suppressing an action for records
            // through MailSkip2 does not suppress it for events. Entries are not trimmed.
            if (!string.IsNullOrEmpty(CasualLabourToken.MailSkip)) skip = CasualLabourToken.MailSkip.Split(',');

            if (skip.Contains(action)) return (new ResultItem() { Status = 1 });

            if (action == "Submit")
            {
                item.TemplateId = "Submit";
                result = new SubmitEvent(CredentialToken, CasualLabourToken).Notify(item);

                // Fans out to the other group members, skipping the primary approver by EmpNo.
                if (item.Approver.Group != null)
                {
                    foreach (Shared.Managers.Approval.Approver approver in item.Approver.Group)
                    {
                        if (approver.EmpNo == item.Approver.EmpNo) continue;
                        result = new SubmitEvent(CredentialToken, CasualLabourToken).Notify(item, approver);
                    }
                }

            }
            else if (action == "ReSubmit")
            {
                item.TemplateId = "ReSubmit";
                result = new ReSubmitEvent(CredentialToken, CasualLabourToken).Notify(item);
            }
            else if (action == "Withdraw")
            {
                item.TemplateId = "Withdraw";
                result = new WithdrawEvent(CredentialToken, CasualLabourToken).Notify(item);
            }
            else if (action == "Approve")
            {
                // Same stage rule as for records: Stage 1 gives RecommendEvent, Stage 2 gives
                // VerifyEvent, and any other stage gives PendingEvent.
                if (item.Status.Status == "P")
                {
                    if (item.Status.Stage == 1)
                    {
                        item.TemplateId = "Recommend";
                        result = new RecommendEvent(CredentialToken, CasualLabourToken).Notify(item);

                        if (item.Approver.Group != null)
                        {
                            foreach (Shared.Managers.Approval.Approver approver in item.Approver.Group)
                            {
                                if (approver.EmpNo == item.Approver.EmpNo) continue;
                                result = new RecommendEvent(CredentialToken, CasualLabourToken).Notify(item, approver);
                            }
                        }
                    }
                    else if (item.Status.Stage == 2)
                    {
                        item.TemplateId = "Verify";
                        result = new VerifyEvent(CredentialToken, CasualLabourToken).Notify(item);

                        if (item.Approver.Group != null)
                        {
                            foreach (Shared.Managers.Approval.Approver approver in item.Approver.Group)
                            {
                                if (approver.EmpNo == item.Approver.EmpNo) continue;
                                result = new VerifyEvent(CredentialToken, CasualLabourToken).Notify(item, approver);
                            }
                        }
                    }
                    else
                    {
                        item.TemplateId = "Pending";
                        result = new PendingEvent(CredentialToken, CasualLabourToken).Notify(item);

                        if (item.Approver.Group != null)
                        {
                            foreach (Shared.Managers.Approval.Approver approver in item.Approver.Group)
                            {
                                if (approver.EmpNo == item.Approver.EmpNo) continue;
                                result = new PendingEvent(CredentialToken, CasualLabourToken).Notify(item, approver);
                            }
                        }
                    }
                }
                else if (item.Status.Status == "A")
                {
                    // Sent once, with no group fan-out.
                    item.TemplateId = "Approve";
                    result = new ApproveEvent(CredentialToken, CasualLabourToken).Notify(item);
                }
            }
            else if (action == "Reject")
            {
                item.TemplateId = "Reject";
                result = new RejectEvent(CredentialToken, CasualLabourToken).Notify(item);
            }

            return result;
        }
    }
}
