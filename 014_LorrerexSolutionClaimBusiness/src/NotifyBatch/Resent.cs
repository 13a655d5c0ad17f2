/*
 * Uses BaseNotify's behaviour unchanged and only passes the credential and the optional ClaimToken
 * to it.
 */
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Business.NotifyBatch
{
    public class Resent : Shared.Notify.BaseNotify
    {
        public Resent(CredentialToken credential)
            : base(credential)
        {
        }
        public Resent(CredentialToken credential, ClaimToken token)
            : base(credential, token)
        {
        }
    }
}
