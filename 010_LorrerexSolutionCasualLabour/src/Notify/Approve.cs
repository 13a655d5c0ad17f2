/*
 * Composes the emails sent when an approval is made: Approve covers a casual labour item and
 * ApproveEvent an event item, each naming its own template and subject. Both choose the sender in
 * the same order from the CasualLabourToken settings, the admin flag and the current user's
 * address. The recipient is the employee or the submitter for casual labour, and always the
 * submitter for events.
 */
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.CasualLabour.Tokens;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.CasualLabour.Items;

namespace Lorrerex.Solution.CasualLabour.Notify
{
    public class Approve : Notify
    {
        public Approve(CredentialToken credential, CasualLabourToken token)
            : base(credential, token)
        {

        }

        public override string TemplateName { get { return "Approve.aspx"; } }

        public override string GetSubject(IItem iitem)
        {
            return "CasualLabour Has Been Approved";
        }

        public override string GetFrom(IItem iitem)
        {
            Lorrerex.Solution.CasualLabour.Items.CasualLabourItem item = (Lorrerex.Solution.CasualLabour.Items.CasualLabourItem)iitem;
            // The sender is ApproveSender, replaced by AdmEmail for admins; if the result is empty
            // the current user's address is used, so an admin with no AdmEmail mails as
            // themselves.
            var from = this.CasualLabourToken.ApproveSender;
            if (this.CredentialToken.IsAdmin) from = this.CasualLabourToken.AdmEmail;
            if (string.IsNullOrEmpty(from)) from = base.EmpEmail[this.CredentialToken.EmpNo];
            return from;
        }

        public override string GetTo(IItem iitem)
        {
            Lorrerex.Solution.CasualLabour.Items.CasualLabourItem item = (Lorrerex.Solution.CasualLabour.Items.CasualLabourItem)iitem;
            var to = base.EmpEmail[item.CasualLabour.EmpNo];
            // With ReplyToEntry "1" the mail goes to whoever submitted the entry instead of the
            // employee it concerns.
            if (this.CasualLabourToken.ReplyToEntry == "1") to = base.EmpEmail[item.CasualLabour.SubmittedBy];
            return to;
        }

        public override object GetViewBag(IItem iitem)
        {
            Lorrerex.Solution.CasualLabour.Items.CasualLabourItem item = (Lorrerex.Solution.CasualLabour.Items.CasualLabourItem)iitem;
            // The explicit cast above raises InvalidCastException for any item that is not a
            // CasualLabourItem; the view bag is passed on unchanged.
            dynamic viewBag = base.GetViewBag(iitem);
            return viewBag;
        }
    }

    public class ApproveEvent : EventNotify
    {
        public ApproveEvent(CredentialToken credential, CasualLabourToken token)
            : base(credential, token)
        {

        }

        public override string TemplateName { get { return "ApproveEvent.aspx"; } }

        public override string GetSubject(IItem iitem)
        {
            return "Event Has Been Approved";
        }

        public override string GetFrom(IItem iitem)
        {
            Items.EventItem item = (Items.EventItem)iitem;
            var from = this.CasualLabourToken.ApproveSender;
            if (this.CredentialToken.IsAdmin) from = this.CasualLabourToken.AdmEmail;
            if (string.IsNullOrEmpty(from)) from = base.EmpEmail[this.CredentialToken.EmpNo];
            return from;
        }

        public override string GetTo(IItem iitem)
        {
            Items.EventItem item = (Items.EventItem)iitem;
            // Event approvals go to the submitter, with no ReplyToEntry switch as in Approve.
            var to = base.EmpEmail[item.Event.SubmittedBy];
            return to;
        }

        public override object GetViewBag(IItem iitem)
        {
            Items.EventItem item = (Items.EventItem)iitem;
            dynamic viewBag = base.GetViewBag(iitem);
            return viewBag;
        }
    }
}
