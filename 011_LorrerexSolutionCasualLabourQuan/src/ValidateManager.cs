/*
 * Runs the checks for adding a requisition in a fixed order: rate, pax, cross timing, then the
 * monthly hour cap. It stops at the first failure and returns that validator's Validate result. If
 * every check passes, it returns status 1.
 */
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.CasualLabour.Items;
using Lorrerex.Solution.CasualLabour.Handlers;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.CasualLabour.Managers.Validate;

namespace Lorrerex.Solution.CasualLabour.QuanoTro.Managers
{
    public class ValidateManager : Lorrerex.Solution.CasualLabour.Managers.ValidateManager
    {
        public ValidateManager(Lorrerex.Solution.Shared.Tokens.CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        public ValidateManager(Lorrerex.Solution.Shared.Tokens.CredentialToken credentialToken, Lorrerex.Solution.CasualLabour.Tokens.CasualLabourToken casualLabourToken)
            : base(credentialToken, casualLabourToken)
        {
        }

        public override Lorrerex.Solution.Shared.Items.ResultItem ValidateAdd(Lorrerex.Solution.CasualLabour.Items.RequisitionItem itm)
        {
            // The derived Requisition is built here, so its CheckReqMaxHrs override is the one
            // used. Only the credential token is passed to it.
            Lorrerex.Solution.CasualLabour.QuanoTro.Managers.Validate.Requisition r = new CasualLabour.QuanoTro.Managers.Validate.Requisition(CredentialToken);

            // Check if Rate found
            if (!r.CheckRate(itm)) return r.Validate;
            // Check if Pax Exceeded
            if (!r.CheckPax(itm)) return r.Validate;
            // Check if Cross Timing
            if (!r.CheckCrossTiming(itm)) return r.Validate;
            // Check if Exceeded Requisition's Maximum Hour
            if (!r.CheckReqMaxHrs(itm)) return r.Validate;

            // Success carries only Status 1 and sets no message.
            return new ResultItem()
            {
                Status = 1
            };
        }
    }
}
