using System.Data;
using Lorrerex.Solution.Claim.Core.Items;

namespace Lorrerex.Solution.Claim.Core.Interfaces
{
    /// <summary>
    /// This interface use of Claim Card Process Factory
    /// to perform the formulas that defined in Business Logic,
    /// Pre Process and Amount Validation.
    /// </summary>
    public interface IPreProcess
    {
        /// <summary>
        /// Each step evaluates the formulas for the row at index in dv and returns a string result.
        /// </summary>
        string SubClaim(IClaimCardProcess processor, ClaimCardItem card, DataView dv, int index);
        string Claim(IClaimCardProcess processor, ClaimCardItem card, DataView dv, int index);
        string BusinessLogic(IClaimCardProcess processor, ClaimCardItem card, DataView dv, int index);
        /// <summary>
        /// Returns false when the group-field rules fail for the row; action passes the current
        /// action through.
        /// </summary>
        bool GroupField(IClaimCardProcess processor, ClaimCardItem card, DataView dv, int index, string action = null);
    }
}
