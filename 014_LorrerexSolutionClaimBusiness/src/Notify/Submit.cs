/*
 * Sends the same submission notification as SubmitWithLink but without any links. It reuses the
 * parent's subject and sender logic, clears the web Url, and installs fresh empty Apple and
 * Android items instead of the configured ones.
 */
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Business.Notify
{
    public class Submit : SubmitWithLink
    {
        public Submit(CredentialToken credential)
            : base(credential) { }

        public Submit(CredentialToken credential, ClaimToken token)
            : base(credential, token) { }

        public override void SetUrl(IItem iitem)
        {
            ((BaseDataItem)iitem).Url = null;
        }

        /// <summary>
        /// The base setup is deliberately not called, so no role, location or recipient is filled
        /// in for the mobile item.
        /// </summary>
        public override void SetApple(IItem iitem)
        {
            ((BaseDataItem)iitem).Apple = new AppleItem();
        }

        public override void SetAndroid(IItem iitem)
        {
            ((BaseDataItem)iitem).Android = new AndroidItem();
        }
    }
}
