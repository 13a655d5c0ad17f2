/*
 * Builds the email telling the employee that an overtime request was rejected. It goes to the
 * employee the request is for and is copied to the submitter. The sender is the configured approve
 * sender or else the signed-in user who is rejecting. The view bag names that user, and the email
 * carries no link.
 */
using System;
using System.Linq;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Tokens;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Misc;


namespace Lorrerex.Solution.TimeSheet.Notify.OtReq
{
    public class Reject : Notify
    {
        public Reject(CredentialToken credential, TimeSheetToken token) : base(credential, token)
        {

        }

        public override string TemplateName
        {
            get { return @"OtReq\Reject.aspx"; }
        }

        public override string GetSubject(IItem iitem)
        {
            return "OT Request Has Been Rejected";
        }

        /// <summary>
        /// Sender email
        /// </summary>
        /// <param name="iitem"></param>
        /// <returns></returns>
        public override string GetFrom(IItem iitem)
        {
            // Uses ApproveSender rather than ApplySender, because this action comes from the
            // approving side. It falls back to the address of the current credential's employee.
            string from = TimeSheetToken.ApproveSender;
            if (string.IsNullOrEmpty(from))
            {
                from = EmpEmail[CredentialToken.EmpNo];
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
            // The recipient is the employee on the request, while GetCc copies the submitter, who
            // may be the same person.
            return EmpEmail[item.OtReq.EmpNo];
        }
		
		 public override string GetCc(IItem iitem)
        {
            OtReq2Item item = (OtReq2Item)iitem;
            return EmpEmail[item.OtReq.SubmittedBy];
        }

        public override object GetViewBag(IItem iitem)
        {
            OtReq2Item item = (OtReq2Item)iitem;
			
            dynamic viewBag = base.GetViewBag(iitem);
			viewBag.Data = GetData(iitem);

            // An EmpName of "NONE" in any letter case counts as no name and shows UserId.
            // Otherwise the first non-null of EmpName, EmpNo and UserId is used; an empty EmpName
            // is not null, so it is shown as is.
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
            // The Url is set to null, so the rejection email has no action link.
            UrlItem url = null;
            ((BaseDataItem)iitem).Url = url;
        }
    }
}
