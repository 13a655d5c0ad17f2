/*
 * Builds the notification for a rejected claim application and adds to the Push subject who
 * rejected it.
 */
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Business.Push
{
    public class Reject : Push
    {
        public Reject(CredentialToken credential, ClaimToken token) : base(credential, token) { }
        public override string TemplateName { get { return "Reject.aspx"; } }

        public override string GetSubject(IItem iitem)
        {
            var item = (ClaimItem)iitem;
            return item.ModuleName + " Application Has Been Rejected";
        }

        public override string GetSubject(IItem iitem, string subject)
        {
            var item = (ClaimItem)iitem;
            subject = base.GetSubject(iitem, subject);
            // Unlike Approve, the ordinal uses Status itself, not Status minus one, so Status 2
            // gives " by " + ToOrdinal(2) + " Approver ". An admin rejection replaces the approver
            // stage with "Admin".
            subject += string.Format(" by {0}", item.IsAdmin ? "Admin" : Extensions.ToOrdinal(item.Status) + " Approver ");
            return subject;
        }
    }
}
