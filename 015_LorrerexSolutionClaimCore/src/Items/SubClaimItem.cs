/*
 * Describes one sub-claim row tied to a parent claim and benefit scheme, with its formula, method,
 * mapped allowance code, block year, limit and default amount.
 */
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Claim.Core.Items
{
    public class SubClaimItem
    {
        [Field("ID")]
        public int Id { get; set; }
        [Field("BENEFIT_SCHEME")]
        public string BenefitScheme { get; set; }
        [Field("MAPCLAIM")]
        public string ClaimCode { get; set; }
        [Field("CODE")]
        public string Code { get; set; }
        [Field("DESC")]
        public string Desc { get; set; }
        [Field("CATEGORY")]
        public string Category { get; set; }
        [Field("FORMULA")]
        public string Formula { get; set; }
        [Field("METHOD")]
        public string SubClaimMethod { get; set; }
        [Field("MAPFIELD")]
        public string AllowanceCode { get; set; }
        /// <summary>
        /// IsNegativeClaim is a string under CALCMETH, not a bool.
        /// </summary>
        [Field("CALCMETH")]
        public string IsNegativeClaim { get; set; }
        /// <summary>
        /// BlockYear, MaxLimit and DefaultAmount are nullable, so an absent value stays null.
        /// </summary>
        [Field("DAY")]
        public int? BlockYear { get; set; }
        [Field("MAXBF")]
        public double? MaxLimit { get; set; }
        [Field("PERCENTS")]
        public double? DefaultAmount { get; set; }
    }
}
