/*
 * Builds the email announcing that an overtime request was withdrawn. The sender is the configured
 * apply sender or else the submitter. The recipients are the employee, only if the request was
 * already approved, plus every approver and group member from the current stage down to stage 0,
 * with duplicates dropped. The view bag names the current user, and no link is attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Tokens;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Misc;


namespace Lorrerex.Solution.TimeSheet.Notify.OtReq
{
    public class Withdraw : Notify
    {
        public Withdraw(CredentialToken credential, TimeSheetToken token) : base(credential, token)
        {

        }

        public override string TemplateName
        {
            get { return @"OtReq\Withdraw.aspx"; }
        }

        public override string GetSubject(IItem iitem)
        {
            return "OT Request Has Been Withdrawn";
        }

        /// <summary>
        /// Sender email
        /// </summary>
        /// <param name="iitem"></param>
        /// <returns></returns>
        public override string GetFrom(IItem iitem)
        {
            OtReq2Item item = (OtReq2Item)iitem;
            string from = TimeSheetToken.ApplySender;
            if (string.IsNullOrEmpty(from))
            {
                from = EmpEmail[item.OtReq.SubmittedBy]; 
            }
            return from;
        }

        /// <summary>
        /// Recipient email
        /// </summary>
        /// <param name="iitem"></param>
        /// <returns></returns>
        public override string GetTo(IItem iitem)
        {
            OtReq2Item item = (OtReq2Item)iitem;
            List<string> names = new List<string>();
            int stage = item.OtReq.Stage.ToInt();
            // MailSkip entries are compared exactly. A "GroupWithdraw" entry stops group members
            // from being added.
            string[] skip = TimeSheetToken.MailSkip.Split(',');
            // The employee is told only when the request had already been approved.
            if (item.OtReq.IsApproved)
            {
                names.Add(EmpEmail[item.OtReq.EmpNo]);
            }

            // With no approvers, the result is just the employee's address or an empty string.
            if (item.Approvers == null) return string.Join(";", names);
            // Walks downward from the current stage, so everyone who has handled the request so
            // far is told. For example, stage 2 visits 2, 1 and 0, and later stages are never
            // included.
            for (int i = stage; i >= 0; i--)
            {
                if (item.Approvers[i] == null) continue;
                string email1 = item.Approvers[i].Email;
                // Removes duplicates by exact string match, so a person who approves at two stages
                // appears only once.
                if (!(names.Contains(email1)))
                {
                    names.Add(email1);
                }

                if (!(skip.Contains("GroupWithdraw")))
                {
                    if (item.Approvers[i] != null && item.Approvers[i].Group != null)
                    {
                        foreach (Approver group in (item.Approvers[i].Group))
                        {
                            // Leaves out the approver themselves when walking their own group.
                            if (group.EmpNo != item.Approvers[i].EmpNo)
                            {
                                string email2 = EmpEmail[group.EmpNo];
                                if (!(names.Contains(email2)))
                                {
                                    names.Add(email2);
                                }
                            }
                        }
                    }
                }
            }

            // The addresses are returned joined with semicolons.
            return string.Join(";", names);
        }

        public override object GetViewBag(IItem iitem)
        {
            OtReq2Item item = (OtReq2Item)iitem;
			
            dynamic viewBag = base.GetViewBag(iitem);
			viewBag.Data = GetData(iitem);

            // "NONE" in any case means no name is set, so UserId is shown. Otherwise the first
            // non-null of EmpName, EmpNo and UserId is used.
            if ((CredentialToken.EmpName ?? string.Empty).ToUpper() == "NONE")
            {
                viewBag.ApprovedByName = CredentialToken.UserId;
            }
            else
            {
                viewBag.ApprovedByName = CredentialToken.EmpName ?? CredentialToken.EmpNo ?? CredentialToken.UserId;
            }

            return viewBag;
        }

        public override void SetUrl(IItem iitem)
        {
            // A null Url means the withdrawal email carries no link.
            UrlItem url = null;
            ((BaseDataItem)iitem).Url = url;
        }
    }
}
