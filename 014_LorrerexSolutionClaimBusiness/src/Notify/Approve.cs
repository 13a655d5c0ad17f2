/*
 * Sends the approval notice without a sign-in link. It keeps ApproveWithLink's subject logic but
 * replaces its link and mobile setters, so the recipient login fields are never filled.
 */
using System.Web;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Business.Notify
{
    public class Approve : ApproveWithLink
    {
        public Approve(CredentialToken credential) : base(credential) { }
        public Approve(CredentialToken credential, ClaimToken token) : base(credential, token) { }
        /// <summary>
        /// Does not call the base, so no UrlItem is built and the notice carries no link.
        /// </summary>
        public override void SetUrl(Lorrerex.Shared.Interfaces.IItem iitem)
        {
            ((BaseDataItem)iitem).Url = null;
        }
        public override void SetApple(Lorrerex.Shared.Interfaces.IItem iitem)
        {
            ((BaseDataItem)iitem).Apple = new AppleItem();
        }
        public override void SetAndroid(Lorrerex.Shared.Interfaces.IItem iitem)
        {
            ((BaseDataItem)iitem).Android = new AndroidItem();
        }
    }
}
