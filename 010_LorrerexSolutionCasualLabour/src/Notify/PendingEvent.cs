/*
 * Produces the pending-approval mail for an event rather than a casual-labour request, with the
 * same steps as the casual-labour version. It casts every incoming IItem to EventItem, so any
 * other item type throws InvalidCastException. The subject names the approval stage, and the
 * sender falls back from ApplySender to the signed-in user. The link points at ApproveEvent for
 * the current approver. The single-argument GetTo reads the address from the Emp entity table,
 * while the approver-argument form uses the EmpEmail lookup.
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
    public class PendingEvent : EventNotify
    {
        /// <summary>
        /// Initializes a new instance of the PendingEvent class.
        /// </summary>
        public PendingEvent(CredentialToken credential, CasualLabourToken token)
            : base(credential, token)
        {

        }

        public override string TemplateName { get { return "PendingEvent.aspx"; } }

        public override string GetSubject(IItem iitem)
        {
            EventItem item = (EventItem)iitem;
            // Adding one to Stage gives a one-based count, so an item at stage 1 passes 2 to
            // AddOrdinal.
            return String.Format("Event Is Pending For {0} Approver", Core.Resource.AddOrdinal(item.Status.Stage.ToInt() + 1));
        }

        /// <summary>
        /// Gets the from user
        /// </summary>
        public override string GetFrom(IItem iitem)
        {
            EventItem item = (EventItem)iitem;
            string s = CasualLabourToken.ApplySender;
            // An empty or null ApplySender makes the mail come from the employee in
            // CredentialToken.
            if (String.IsNullOrEmpty(s)) s = EmpEmail[CredentialToken.EmpNo];
            return s;
        }

        /// <summary>
        /// Gets the to user
        /// </summary>
        public override string GetTo(IItem iitem)
        {
            EventItem item = (EventItem)iitem;
            // This reads the full employee entity and takes its EmailAddress, so the approver's
            // number must be present in Emp.
            EmpEntity emp = Emp[item.Approver.EmpNo];
            return emp.EmailAddress;
        }


        /// <summary>
        /// Gets the to user
        /// </summary>
        public override string GetTo(IItem iitem, Approver approver)
        {
            EventItem item = (EventItem)iitem;
            // This form addresses the approver passed in and ignores the item's own Approver.
            string s = EmpEmail[approver.EmpNo];
            return s;
        }


        /// <summary>
        /// Gets the view bag.
        /// </summary>
        public override dynamic GetViewBag(IItem iitem)
        {
            EventItem item = (EventItem)iitem;
            // The base view bag is returned unchanged.
            dynamic viewbag = base.GetViewBag(iitem);
            return viewbag;
        }

        /// <summary>
        /// Sets the URL.
        /// </summary>
        public override void SetUrl(IItem iitem)
        {
            EventItem item = (EventItem)iitem;
            base.SetUrl(iitem);

            UrlItem url = item.Url;
            // The token's UrlText replaces the link text only when it is non-empty.
            if (!String.IsNullOrEmpty(CasualLabourToken.UrlText)) url.Text = CasualLabourToken.UrlText;
            url.Role = "sup";
            // The link points at the event approval page instead of ApproveCasualLabour, with the
            // same role and approver credentials.
            url.Location = "ApproveEvent";
            url.UserId = item.Approver.EmpNo;
            url.LoginId = item.Approver.LoginId;
            // The approver's encrypted password is fetched through a fresh EmpManager each time
            // the link is built.
            url.Pwd = new EmpManager(CredentialToken, CasualLabourToken).GetEncrytedPassword(item.Approver.EmpNo);
        }
    }
}
