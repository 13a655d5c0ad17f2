/*
 * Builds the notification for a submitted or resubmitted claim application. Both the base subject
 * wording and the tags appended to it depend on IsResubmit and IsAdmin.
 */
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Business.Push
{
    public class Submit : Push
    {
        public Submit(CredentialToken credential, ClaimToken token) : base(credential, token) { }

        public override string TemplateName { get { return "Submit.aspx"; } }

        public override string GetSubject(IItem iitem)
        {
            var item = (ClaimItem)iitem;
            return item.IsResubmit ? item.ModuleName + " Application Has Been Resubmitted" : item.ModuleName + " Application Has Been Submitted";
        }

        public override string GetSubject(IItem iitem, string subject)
        {
            var item = (ClaimItem)iitem;
            subject = base.GetSubject(iitem, subject);
            // The tags come after the Push placeholder substitution. A resubmission by an admin
            // ends with " [Resubmit]  by Admin", with two spaces because both strings carry one.
            subject += item.IsResubmit ? " [Resubmit] " : "";
            subject += item.IsAdmin ? " by Admin" : "";
            return subject;
        }
    }
}
