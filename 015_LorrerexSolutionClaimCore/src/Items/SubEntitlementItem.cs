/*
 * Holds one sub-claim's entitlement text, limit and method. It also holds taken and balance
 * figures, both without and with pending amounts counted.
 */
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Claim.Core.Items
{
    public class SubEntitlementItem
    {
        public SubClaimItem SubClaim { get; set; }
        public string Method { get; set; }
        public string Entitlement { get; set; }
        public double MaxLimit { get; set; }
        public double Taken { get; set; }
        public double Balance { get; set; }
        public double TakenIncludePending { get; set; }
        public double BalanceIncludePending { get; set; }
    }
}
