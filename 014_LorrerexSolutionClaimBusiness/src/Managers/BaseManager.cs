/*
 * Derives a manager base type from BaseHandler, passing a credential token, and optionally a claim
 * token, straight to the matching base constructor.
 */
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Claim.Core.Tokens;

namespace Lorrerex.Solution.Claim.Business.Managers
{
    public class BaseManager:BaseHandler
    {
        public BaseManager(CredentialToken credentialToken):base(credentialToken) { }
        /// <summary>
        /// Use this overload when a claim token is also available.
        /// </summary>
        public BaseManager(CredentialToken credentialToken,ClaimToken claimToken):base(credentialToken, claimToken) { }
    }
}
