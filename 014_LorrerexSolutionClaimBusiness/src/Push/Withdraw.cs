/*
 * Builds the notification for a withdrawn claim application. Its subject is only the Push result,
 * with no approver or admin suffix.
 */
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Business.Push
{
    public class Withdraw : Push
    {
        public Withdraw(CredentialToken credential, ClaimToken token) : base(credential, token) { }

        public override string TemplateName { get { return "Withdraw.aspx"; } }

        public override string GetSubject(IItem iitem)
        {
            var item = (ClaimItem)iitem;
            var title = item.ModuleName + " Application Has Been Withdrawn ";
            return title;
        }
        public override string GetSubject(IItem iitem, string subject)
        {
            var item = (ClaimItem)iitem;
            // Apart from restating the base behaviour, this adds nothing: the subject gets the
            // claim code and transaction number substitution and no more.
            subject = base.GetSubject(iitem, subject);
            return subject;
        }
    }
}
