/*
 * Builds the mail telling the requester that a casual-labour request was rejected, and passes the
 * rejection remark into the template. The sender follows a three-step precedence: ApproveSender,
 * replaced by AdmEmail for admin users, then the signed-in user's address if the result is still
 * empty. The recipient is the employee on the request, or the submitter when ReplyToEntry is "1".
 * There is no SetUrl override, so the link is left to the base class.
 */
using System;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.CasualLabour.Tokens;
using Lorrerex.Solution.CasualLabour.Items;
using Lorrerex.Solution.CasualLabour.Managers;

namespace Lorrerex.Solution.CasualLabour.Notify
{
    /// <summary>
    /// CasualLabour Rejected
    /// </summary>
    public class Reject : Notify
    {
        /// <summary>
        /// Initializes a new instance of the Reject class.
        /// </summary>
        public Reject(CredentialToken credential, CasualLabourToken token) : base(credential, token) { }

        public override string TemplateName { get { return "Reject.aspx"; } }

        public override string GetSubject(IItem iitem)
        {
            return "CasualLabour Has Been Rejected";
        }

        /// <summary>
        /// Gets the from user
        /// </summary>
        public override string GetFrom(IItem iitem)
        {
            CasualLabourItem item = (CasualLabourItem)iitem;
            string s = CasualLabourToken.ApproveSender;
            // The admin check runs before the empty-check, so an admin with an empty AdmEmail
            // still ends up with their own address on the next line.
            if (CredentialToken.IsAdmin) s = CasualLabourToken.AdmEmail;
            if (String.IsNullOrEmpty(s)) s = EmpEmail[CredentialToken.EmpNo];
            return s;
        }

        /// <summary>
        /// Gets the to user
        /// </summary>
        public override string GetTo(IItem iitem)
        {
            CasualLabourItem item = (CasualLabourItem)iitem;
            // By default the rejection goes to the employee the request is for.
            string s = EmpEmail[item.CasualLabour.EmpNo];
            // With ReplyToEntry set to "1" the submitter is addressed instead, which differs from
            // the default when one person entered the request for another.
            if (CasualLabourToken.ReplyToEntry == "1") s = EmpEmail[item.CasualLabour.SubmittedBy];
            return s;
        }

        /// <summary>
        /// Gets the view bag.
        /// </summary>
        public override dynamic GetViewBag(IItem iitem)
        {
            CasualLabourItem item = (CasualLabourItem)iitem;
            dynamic viewbag = base.GetViewBag(iitem);
            // The request's Remark is exposed as Reason so the template can show why it was
            // rejected.
            viewbag.Reason = item.CasualLabour.Remark;
            return viewbag;
        }
    }
}
