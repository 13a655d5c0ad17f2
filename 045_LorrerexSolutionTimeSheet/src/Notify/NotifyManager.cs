/*
 * Routes timesheet and overtime-request notifications to template-specific notifier classes.
 * Single calls stamp the item with the caller's login and employee numbers from the credential,
 * set a template id and the async flag, and pick a notifier by the action string and the approval
 * state. Batch calls split the input into groups that share a recipient and merge each group into
 * one item holding lists of entities. They then send the groups in turn and stop at the first
 * result that is not Ok.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Tokens;
using Lorrerex.Misc;
using Lorrerex.Solution.TimeSheet.Handlers;

namespace Lorrerex.Solution.TimeSheet.Notify
{
    public class NotifyManager : BaseHandler
    {

        public NotifyManager(CredentialToken credential)
            : base(credential)
        {

        }

        public NotifyManager(CredentialToken credential, TimeSheetToken token)
            : base(credential, token)
        {

        }

        public ResultItem Notify(TimeSheetItem item, string action)
        {
            ResultItem ret = new ResultItem() { Status = 1 };

            return ret;
        }

        /// <summary>
        /// Fills the record fields from item.OtReq and the credential, then builds the notifier
        /// from the same credential and timesheet tokens and returns its result; TemplateId always
        /// names the chosen notifier.
        /// </summary>
        public ResultItem Notify(OtReq2Item item, string action)
        {
            ResultItem ret = new ResultItem();

            item.LoginId = CredentialToken.LoginId;
            item.EmpNo = CredentialToken.EmpNo;
            item.RecordId = item.OtReq.Id.ToString();
            item.RecordEmpNo = item.OtReq.EmpNo;
            item.Key1 = item.OtReq.EmpNo;
            // Date.Value throws when the request has no date; the key is written as four-digit
            // year, month and day joined by dashes.
            item.Key2 = item.OtReq.Date.Value.ToString("yyyy-MM-dd");
            item.Async = true;
            // For Approve, a request with IsApproved set gets the Approve notice, while one not
            // yet approved gets the Pending notice.
            if (action == "Approve")
            {
                if (item.OtReq.IsApproved)
                {
                    item.TemplateId = "Approve";
                    ret = new Lorrerex.Solution.TimeSheet.Notify.OtReq.Approve(CredentialToken, TimeSheetToken).Notify(item);
                }
                else
                {
                    item.TemplateId = "Pending";
                    ret = new Lorrerex.Solution.TimeSheet.Notify.OtReq.Pending(CredentialToken, TimeSheetToken).Notify(item);
                }
            }
            else if (action == "Reject")
            {
                item.TemplateId = "Reject";
                ret = new Lorrerex.Solution.TimeSheet.Notify.OtReq.Reject(CredentialToken, TimeSheetToken).Notify(item);

            } else if (action == "Withdraw")
            {
                item.TemplateId = "Withdraw";
                ret = new Lorrerex.Solution.TimeSheet.Notify.OtReq.Withdraw(CredentialToken, TimeSheetToken).Notify(item);
            }



            // Any action other than Approve, Reject or Withdraw sends nothing and returns an empty
            // ResultItem.
            return ret;
        }

        public ResultItem BatchNotify(List<TimeSheetItem> itms, string action)
        {
            ResultItem ret = BatchNotifyTrans(itms, action);

            return ret;
        }

        /// <summary>
        /// Merges the timesheets of all items into one item for the Reject notice, taking Approvers
        /// from the first item whose list is not null.
        /// </summary>
        public ResultItem BatchNotifyTrans(IEnumerable<TimeSheetItem> list, string action)
        {
            TimeSheetItem item = new TimeSheetItem() { TimeSheets = new List<TimeSheetEntity>() };
            foreach (var i in list)
            {
                if (item.Approvers == null)
                    item.Approvers = i.Approvers;

                item.TimeSheets.Add(i.TimeSheet);
            }

            ResultItem ret = new ResultItem();
            switch (action)
            {
                case "Send":
                    // Send notifies only the first item of the list, not the merged item; an empty
                    // list makes the index throw.
                    ret = NotifySingle(list.ToList()[0]);
                    break;
                case "Reject":
                    ret = NotifyReject(item);
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Sends through the batch Entry notifier with the Entry template; NotifyReject below does
        /// the same with the Reject template and notifier.
        /// </summary>
        public ResultItem NotifySingle(TimeSheetItem item)
        {
            item.LoginId = CredentialToken.LoginId;
            item.EmpNo = CredentialToken.EmpNo;
            item.Async = true;
            item.TemplateId = "Entry";
            return new Lorrerex.Solution.TimeSheet.NotifyBatch.Entry.Entry(CredentialToken, TimeSheetToken).Notify(item);
        }

        public ResultItem NotifyReject(TimeSheetItem item)
        {
            item.LoginId = CredentialToken.LoginId;
            item.EmpNo = CredentialToken.EmpNo;
            item.Async = true;
            item.TemplateId = "Reject";
            return new Lorrerex.Solution.TimeSheet.Notify.Reject(CredentialToken, TimeSheetToken).Notify(item);
        }

        /// <summary>
        /// Groups overtime requests so each recipient gets one notice. For Approve, unapproved
        /// requests are grouped by their current approver, found at index Stage of Approvers, and
        /// approved ones by employee number plus submitter. For Reject, rejected requests are
        /// grouped by employee number and submitter.
        /// </summary>
        public ResultItem BatchNotify(List<OtReq2Item> itms, string action)
        {
            ResultItem ret = new ResultItem();

            if (action == "Approve")
            {
                List<string> approvers = new List<string>();
                List<string> emps = new List<string>();
                foreach (var i in itms)
                {
                    if (i.OtReq.IsApproved)
                    {
                        string key = i.OtReq.EmpNo.ToTrim() + "," + i.OtReq.SubmittedBy.ToTrim();
                        if (!emps.Contains(key))
                            emps.Add(key);
                    }
                    else
                    {
                        // Example: Stage "1" with Approvers ["A", "B"] gives key "B".
                        string key = i.Approvers[i.OtReq.Stage.ToInt()].ToTrim();
                        if (!approvers.Contains(key))
                            approvers.Add(key);
                    }
                }

                if (approvers.Any())
                {
                    foreach (var sup in approvers)
                    {
                        string supNo = sup;
                        var x = itms.Where(i => i.Approvers[i.OtReq.Stage.ToInt()].ToTrim() == supNo && !i.OtReq.IsApproved);
                        // x is an IEnumerable, so this call binds to the IEnumerable overload,
                        // which merges the group and sends it, rather than back to this method.
                        ret = BatchNotify(x, action);
                        if (!ret.Ok)
                            return ret;

                    }
                }

                if (emps.Any())
                {
                    foreach (var eno in emps)
                    {
                        // The key is split back at the comma, so "E1,S2" gives employee E1 and
                        // submitter S2.
                        string empNo = eno.Split(new char[] { ',' })[0]; 
                        string entryNo = eno.Split(new char[] { ',' })[1]; 
                        var x = itms.Where(i => i.OtReq.EmpNo.ToTrim() == empNo && i.OtReq.SubmittedBy.ToTrim() == entryNo && i.OtReq.IsApproved);
                        ret = BatchNotify(x, action);
                        if (!ret.Ok)
                            return ret;
                    }
                }
            }
            else if (action == "Reject")
            {

                // Anonymous types compare by value, so Distinct yields one pair per employee and
                // submitter; these values are compared untrimmed.
                foreach (var emp in itms.Where(i => i.OtReq.IsRejected).Select(i => new { i.OtReq.EmpNo, i.OtReq.SubmittedBy }).Distinct())
                {
                    var x = itms.Where(i => i.OtReq.EmpNo == emp.EmpNo && i.OtReq.SubmittedBy == emp.SubmittedBy && i.OtReq.IsRejected);
                    ret = BatchNotify(x, action);

                    if (!ret.Ok)
                        return ret;
                }
            }

            // Holds the result of the last group sent, or an empty ResultItem when no group formed
            // or the action is neither Approve nor Reject.
            return ret;
        }

        /// <summary>
        /// Puts every request into OtReqs and its shift into Shifts at the same position, takes
        /// Approvers from the first item with a non-null list, and sends through Notify.
        /// </summary>
        public ResultItem BatchNotify(IEnumerable<OtReq2Item> list, string action)
        {
            OtReq2Item item = new OtReq2Item() { OtReqs = new List<OtReq2Entity>(), Shifts= new List<ShiftItem>() };
            foreach (var i in list)
            {
                if (item.Approvers == null)
                    item.Approvers = i.Approvers;

                item.OtReqs.Add(i.OtReq);
                item.Shifts.Add(i.Shift);
            }

            ResultItem ret = Notify(item, action);

            return ret;
        }
    }
}
