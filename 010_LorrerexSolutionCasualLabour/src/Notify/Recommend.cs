/*
 * Prepares the mail sent when a casual-labour request has been recommended and moves on to the
 * next approver. It casts items to CasualLabourItem, so other item types throw
 * InvalidCastException. The subject is fixed. The sender falls back from ApplySender to the
 * signed-in user, and recipients are read from EmpEmail by employee number. SetUrl lets
 * base.SetUrl run first and then overwrites the link so that it opens ApproveCasualLabour for the
 * item's current Approver.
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
    /// CasualLabour Pending for Approval , Recommend Approval
    /// </summary>
    public class Recommend : Notify
    {
        /// <summary>
        /// Initializes a new instance of the Recommend class.
        /// </summary>
        public Recommend(CredentialToken credential, CasualLabourToken token)
            : base(credential, token)
        {

        }

        public override string TemplateName { get { return "Recommend.aspx"; } }

        public override string GetSubject(IItem iitem)
        {
            // Unlike Pending, the subject does not include the approval stage.
            return "CasualLabour Has Been Recommended";
        }
        
        /// <summary>
        /// Gets the from user
        /// </summary>
        public override string GetFrom(IItem iitem)
        {
            CasualLabourItem item = (CasualLabourItem)iitem;
            string s = CasualLabourToken.ApplySender;
            // The configured ApplySender is used when set; otherwise the mail comes from the
            // employee in CredentialToken.
            if (String.IsNullOrEmpty(s)) s = EmpEmail[CredentialToken.EmpNo];
            return s;
        }

        /// <summary>
        /// Gets the to user
        /// </summary>
        public override string GetTo(IItem iitem)
        {
            CasualLabourItem item = (CasualLabourItem)iitem;
            // The mail goes to whichever approver the item currently holds.
            string s = EmpEmail[item.Approver.EmpNo];
            return s;
        }
        /// <summary>
        /// Gets the to user
        /// </summary>
        public override string GetTo(IItem iitem, Approver approver)
        {
            CasualLabourItem item = (CasualLabourItem)iitem;
            // The caller-supplied approver decides the recipient; the item is only type-checked.
            string s = EmpEmail[approver.EmpNo];
            return s;
        }


        /// <summary>
        /// Gets the view bag.
        /// </summary>
        public override dynamic GetViewBag(IItem iitem)
        {
            CasualLabourItem item = (CasualLabourItem)iitem;
            // No extra view-bag values are set beyond those from the base.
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
            // The link text changes only when the token's UrlText is non-empty.
            if (!String.IsNullOrEmpty(CasualLabourToken.UrlText)) url.Text = CasualLabourToken.UrlText;
            url.Role = "sup";
            url.Location = "ApproveCasualLabour";
            // The approver's employee number and login are written into the link, so the link is
            // specific to that approver.
            url.UserId = item.Approver.EmpNo;
            url.LoginId = item.Approver.LoginId;
            // The encrypted password comes from a newly created EmpManager for the approver's
            // employee number.
            url.Pwd = new EmpManager(CredentialToken, CasualLabourToken).GetEncrytedPassword(item.Approver.EmpNo);

        }
    }
}
