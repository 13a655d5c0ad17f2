/*
 * Builds the rejection notification for a claim by overriding hooks of the shared Notify base. The
 * subject names the module and who rejected it, either Admin or an approver level, and the view
 * bag footer carries the reject reason taken from the claim's transaction data. The mail template
 * is chosen by a token setting, and no link is attached. GetLevel shifts the reported approver
 * level for claim codes enrolled in the revert flow.
 */
#region

using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Tokens;
using static Lorrerex.Solution.Shared.Extensions;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Items;

#endregion

namespace Lorrerex.Solution.Claim.Business.Notify
{
    public class Reject : Notify
    {
        public Reject(CredentialToken credential)
            : base(credential) { }

        public Reject(CredentialToken credential, ClaimToken token)
            : base(credential, token) { }

        public override string TemplateName
        {
            // When SeparateRejectTemplate is off, rejections reuse the general Claim.aspx
            // template.
            get { return ClaimToken.SeparateRejectTemplate ? "Reject.aspx" : "Claim.aspx"; }
        }

        public override string GetSubject(IItem iitem)
        {
            var item = (ClaimItem)iitem;
            // An admin rejection reads "<module> Application has been rejected by Admin".
            // Otherwise the approver's level is spelled out from the item's status.
            var subject = string.Format("{0} Application has been rejected by {1}",
                                        item.ModuleName,
                                        item.IsAdmin
                                            ? "Admin"
                                            : GetLevel(item.Status, item.ClaimCode) + " Approver ");

            return subject;
        }

        public override string GetSubject(IItem iitem, string subject)
        {
            var item = (ClaimItem)iitem;
            subject = base.GetSubject(iitem, subject);
            // Appends the same rejector wording to whatever subject the base produced from the
            // supplied one.
            subject += string.Format(" by {0}", item.IsAdmin ? "Admin" : GetLevel(item.Status, item.ClaimCode) + " Approver ");
            return subject;
        }

        public override dynamic GetViewBag(IItem iitem)
        {
            var item = (ClaimItem)iitem;
            dynamic viewbag = base.GetViewBag(iitem);
            // The footer holds only the reject reason extracted from TransData and replaces any
            // footer set by the base.
            viewbag.Footer = GetRejectReason(item.TransData);
            return viewbag;
        }

        public override void SetUrl(IItem iitem)
        {
           ((BaseDataItem)iitem).Url = null;
        }

        private string GetLevel(int level, string claimCode)
        {
            // RevertFlowClaimCode is matched as a substring containing the claim code. Level 1 is
            // never shifted, so status 2 on an enrolled code reports the ordinal of 3, while
            // status 1 reports the ordinal of 1.
            if (ClaimToken.EnableRevertFlow && !string.IsNullOrEmpty(ClaimToken.RevertFlowClaimCode) && ClaimToken.RevertFlowClaimCode.Contains(claimCode) && level > 1)
                return (level + 1).ToOrdinal();
            else
                return level.ToOrdinal();
        }
    }
}
