/*
 * Declares claim validation that holds a claim card processor and a setting-key table, validates a
 * sub-claim row, and evaluates a formula string against a row.
 */
using System.Data;
using Lorrerex.Solution.Claim.Core.Items;

namespace Lorrerex.Solution.Claim.Core.Interfaces
{
    public interface IValidate
    {
        IClaimCardProcess ClaimCardProcessor { get; set; }
        DataTable SettingKeyData { get; set; }
        bool ValidateSubClaim(ClaimCardItem card, DataRow dr, DataView dv);
        void EvalFormula(DataRow dr, string formula, bool interrupt, bool validateSubClaim);
    }
}
