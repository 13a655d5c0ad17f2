/*
 * Produces the rejection mail for an event item. The event's remark becomes the Reason shown in
 * the template. The sender is ApproveSender, replaced by AdmEmail for admin users, and falls back
 * to the signed-in user when still empty. The recipient is always the person who submitted the
 * event; there is no ReplyToEntry switch as in the casual-labour Reject. Items are cast to
 * EventItem, so other types throw InvalidCastException.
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
    /// Event Rejected
    /// </summary>
    public class RejectEvent : EventNotify
    {
        /// <summary>
        /// Initializes a new instance of the RejectEvent class.
        /// </summary>
        public RejectEvent(CredentialToken credential, CasualLabourToken token) : base(credential, token) { }

        public override string TemplateName { get { return "RejectEvent.aspx"; } }

        public override string GetSubject(IItem iitem)
        {
            // The subject is constant.
            return "Event Has Been Rejected";

        }

        /// <summary>
        /// Gets the from user
        /// </summary>
        public override string GetFrom(IItem iitem)
        {
            EventItem item = (EventItem)iitem;
            string s = CasualLabourToken.ApproveSender;
            // AdmEmail replaces ApproveSender for admins even when it is empty; the next line then
            // supplies the user's own address.
            if (CredentialToken.IsAdmin) s = CasualLabourToken.AdmEmail;
            if (String.IsNullOrEmpty(s)) s = EmpEmail[CredentialToken.EmpNo];
            return s;
        }

        /// <summary>
        /// Gets the to user
        /// </summary>
        public override string GetTo(IItem iitem)
        {
            EventItem item = (EventItem)iitem;
            // The rejection always goes to the event's submitter.
            string s = EmpEmail[item.Event.SubmittedBy];
            return s;
        }


        /// <summary>
        /// Gets the view bag.
        /// </summary>
        public override dynamic GetViewBag(IItem iitem)
        {
            EventItem item = (EventItem)iitem;
            dynamic viewbag = base.GetViewBag(iitem);
            // The event's Remark is handed to the template as Reason.
            viewbag.Reason = item.Event.Remark;
            return viewbag;
        }

    }
}
