/*
 * Default pre-processing hooks for claim-card saving: the string hooks return null and GroupField
 * returns true. StandardTravelProcess.PreSave treats a null or empty string as no error and true
 * as valid, so these defaults let every row through unchanged.
 */
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Interfaces;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Business
{
    [Handler("PreProcess")]
    public class PreProcess : Handlers.BaseHandler, IPreProcess
    {
        public PreProcess(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        public PreProcess(CredentialToken credentialToken, ClaimToken claimToken)
            : base(credentialToken, claimToken)
        {
        }

        public string SubClaim(IClaimCardProcess processor, ClaimCardItem card, DataView dv, int index)
        {
            return null;
        }

        public string Claim(IClaimCardProcess processor, ClaimCardItem card, DataView dv, int index)
        {
            return null;
        }

        public string BusinessLogic(IClaimCardProcess processor, ClaimCardItem card, DataView dv, int index)
        {
            return null;
        }

        public bool GroupField(IClaimCardProcess processor, ClaimCardItem card, DataView dv, int index, string action = null)
        {
            return true;
        }
    }
}
