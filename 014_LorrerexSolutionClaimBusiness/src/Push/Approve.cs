/*
 * Builds the notification for an approved claim application: it supplies the template name and
 * base subject, and extends the Push subject (which already has claim code and transaction number
 * filled in) with who approved it.
 */
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Business.Push
{
    public class Approve : Push
    {
        public Approve(CredentialToken credential, ClaimToken token) : base(credential, token) { }

        public override string TemplateName { get { return "Approve.aspx"; } }

        public override string GetSubject(IItem iitem)
        {
            var item = (ClaimItem)iitem;
            return item.ModuleName + " Application Has Been Approved";
        }

        public override string GetSubject(IItem iitem, string subject)
        {
            var item = (ClaimItem)iitem;
            subject = base.GetSubject(iitem, subject);
            // Until the claim is fully approved, the approver stage is the ordinal of Status minus
            // one, so Status 3 gives ToOrdinal(2). Once approved, the format adds only a single
            // space.
            subject += string.Format(" {0}", item.IsApproved ? "" : "by " + Extensions.ToOrdinal(item.Status - 1) + " Approver ");
            subject += item.IsResubmit ? " [Resubmit] " : "";
            if (item.IsAdmin)
                subject += " by Admin";
            return subject;
        }
    }
}
