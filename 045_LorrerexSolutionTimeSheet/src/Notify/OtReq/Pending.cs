/*
 * Builds the approval-request email for an overtime request. The subject and template are fixed,
 * and the sender is the configured apply sender or else the person who submitted the request. The
 * recipients are the approver at the request's current stage plus that approver's group members.
 * The link points that same approver at the approval page. GetTo and SetUrl both index Approvers
 * by the request's stage number, so the mail and the link always target the same stage approver.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Tokens;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Misc;


namespace Lorrerex.Solution.TimeSheet.Notify.OtReq
{
    public class Pending : Notify
    {
        public Pending(CredentialToken credential, TimeSheetToken token) : base(credential, token)
        {

        }

        public override string TemplateName
        {
            // The verbatim string keeps the backslash literal, so the template path is a folder
            // and a file name.
            get { return @"OtReq\Pending.aspx"; }
        }

        public override string GetSubject(IItem iitem)
        {
            return "OT Request For Approval";
        }

        /// <summary>
        /// Sender email
        /// </summary>
        /// <param name="iitem"></param>
        /// <returns></returns>
        public override string GetFrom(IItem iitem)
        {
            OtReq2Item item = (OtReq2Item)iitem;
            // A configured ApplySender always wins; the submitter's address is used only when that
            // setting is null or empty.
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
            // With no approver list there is no recipient, and an empty string is returned.
            if (item.Approvers == null)
            {
                return string.Empty;
            }

            List<string> names = new List<string>();
            // The stage number picks the approver entry, for example stage 1 picks Approvers[1].
            int stage = item.OtReq.Stage.ToInt();
            names.Add(item.Approvers[stage].Email);
            // MailSkip is a comma-separated list of switches matched exactly, spaces included. A
            // "GroupApprove" entry limits the mail to the stage approver alone.
            string[] skip = TimeSheetToken.MailSkip.Split(',');
            if (skip.Contains("GroupApprove")) return string.Join(";", names);
            if (item.Approvers[stage] != null && item.Approvers[stage].Group != null)
            {
                foreach (Approver group in (item.Approvers[stage].Group))
                {
                    // Skips the group member who is the stage approver, since that address is
                    // already in the list.
                    if (group.EmpNo != item.Approvers[stage].EmpNo)
                    {
                        names.Add(EmpEmail[group.EmpNo]);
                    }
                }
            }

            // Addresses are joined with semicolons, for example "a@x;b@x".
            return string.Join(";", names);
        }

        public override object GetViewBag(IItem iitem)
        {
			OtReq2Item item = (OtReq2Item)iitem;
			
            dynamic viewBag = base.GetViewBag(iitem);
			viewBag.Data = GetData(iitem);
            return viewBag;
        }

        public override void SetUrl(IItem iitem)
        {
            OtReq2Item item = (OtReq2Item)iitem;
            // The base runs first; the fields set below then overwrite whatever it placed in
            // item.Url.
            base.SetUrl(iitem);
            UrlItem url = item.Url;
            int stage = item.OtReq.Stage.ToInt();
            url.Role = "sup";
            url.Module = "TimeSheet";
            url.Flow = "otreq";
            // UserId and LoginId both take the approver's employee number, and Pwd comes from
            // EmpManager for that same employee.
            url.UserId = item.Approvers[stage].EmpNo;
			url.LoginId = item.Approvers[stage].EmpNo;
			url.Pwd = new EmpManager(CredentialToken, (TimeSheetToken)Token).GetEncrytedPassword(item.Approvers[stage].EmpNo);
            url.Location = "ApproveOtRequisition";
        }
    }
}
