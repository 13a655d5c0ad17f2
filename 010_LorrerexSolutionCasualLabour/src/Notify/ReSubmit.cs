/*
 * Builds the mail sent when a casual-labour request is submitted again. The sender and recipient
 * depend on token flags and on the request's Status. The sender is ApplySender when it is set;
 * otherwise it is the submitter, or the signed-in user under the SentByEntry rule. When Status is
 * "A" the mail goes back to the requester's side instead of to the approver. SetUrl calls
 * base.SetUrl first and then points the link at ApproveCasualLabour for the current approver.
 */
using System;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.CasualLabour.Tokens;
using Lorrerex.Solution.CasualLabour.Items;
using Lorrerex.Solution.CasualLabour.Managers;

namespace Lorrerex.Solution.CasualLabour.Notify
{
    /// <summary>
    /// CasualLabour Resubmitted
    /// </summary>
    public class ReSubmit : Notify
    {
        /// <summary>
        /// Initializes a new instance of the ReSubmit class.
        /// </summary>
        public ReSubmit(CredentialToken credential, CasualLabourToken token) : base(credential, token){ }

        public override string TemplateName { get { return "ReSubmit.aspx"; } }

        public override string GetSubject(IItem iitem)
        {
            // The subject is fixed and does not depend on the item.
            return "Online CasualLabour Request";
        }

        /// <summary>
        /// Gets the from user
        /// </summary>
        public override string GetFrom(IItem iitem)
        {
            CasualLabourItem item = (CasualLabourItem)iitem;
            string s = CasualLabourToken.ApplySender;
            if (String.IsNullOrEmpty(s))
            {
                // With no configured sender, the default is the address of the person who
                // submitted the request.
                s = EmpEmail[item.CasualLabour.SubmittedBy];
                // When SentByEntry is "1" and the request was entered for someone else, the
                // signed-in user becomes the sender instead. For example, EmpNo "100" submitted by
                // "200" uses the credential's address, while "100" submitted by "100" keeps the
                // submitter's address.
                if (CasualLabourToken.SentByEntry == "1" && item.CasualLabour.EmpNo != item.CasualLabour.SubmittedBy) s = EmpEmail[CredentialToken.EmpNo];
            }
            return s;
        }

        /// <summary>
        /// Gets the to user
        /// </summary>
        public override string GetTo(IItem iitem)
        {
            CasualLabourItem item = (CasualLabourItem)iitem;
            // For Status "A" the recipient is the item's Employee; for any other status it is the
            // current Approver.
            string empNo = item.CasualLabour.Status == "A" ? item.Employee.EmpNo : item.Approver.EmpNo;
            string s = EmpEmail[empNo];
            return s;
        }

        /// <summary>
        /// Gets the to user
        /// </summary>
        public override string GetTo(IItem iitem, Approver approver)
        {
            CasualLabourItem item = (CasualLabourItem)iitem;
            // For Status "A" this form sends to SubmittedBy rather than to the given approver, and
            // the approver argument is then ignored.
            string empNo = item.CasualLabour.Status == "A" ? item.CasualLabour.SubmittedBy : approver.EmpNo;
            string s = EmpEmail[empNo];
            return s;
        }

        /// <summary>
        /// Gets the view bag.
        /// </summary>
        public override dynamic GetViewBag(IItem iitem)
        {
            CasualLabourItem item = (CasualLabourItem)iitem;
            // The view bag is passed through from the base unchanged.
            dynamic viewbag = base.GetViewBag(iitem);
            return viewbag;
        }

        /// <summary>
        /// Sets the URL.
        /// </summary>
        public override void SetUrl(IItem iitem)
        {
            CasualLabourItem item = (CasualLabourItem)iitem;
            base.SetUrl(iitem);

            UrlItem url = item.Url;
            // A non-empty UrlText from the token overrides the link text.
            if (!String.IsNullOrEmpty(CasualLabourToken.UrlText)) url.Text = CasualLabourToken.UrlText;
            url.Role = "sup";
            url.Location = "ApproveCasualLabour";
            // The link identifies the approver whatever the recipient chosen in GetTo was.
            url.UserId = item.Approver.EmpNo;
            url.LoginId = item.Approver.LoginId;
            // The approver's encrypted password is obtained through a new EmpManager for the link.
            url.Pwd = new EmpManager(CredentialToken, CasualLabourToken).GetEncrytedPassword(item.Approver.EmpNo);
        }
    }
}
