/*
 * Maps rows of the CODE table as sub claims. Each holds a code and description tied to a benefit
 * scheme and a mapped claim, with a category, formula, method, maximum, allowance code, block year
 * and default percentage. Only Id gives its Field attribute the extra true argument.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim.Core
{
    [Table("CODE")]
    [Description("CODE Table")]
    public class SubClaimItem
    {
        //for list use
        IEnumerable<SubClaimItem> itmSubClaim;

        [Column("BENEFIT_SCHEME")]
        [Field("BENEFIT_SCHEME")]
        [Description("Benefit Scheme")]
        public string sBenefitScheme { get; set; }

        [Column("MAPCLAIM")]
        [Field("MAPCLAIM")]
        [Description("MapClaim")]
        public string sMapClaim { get; set; }

        [Column("CODE")]
        [Field("CODE")]
        [Description("Code")]
        public string sCode { get; set; }

        [Column("DESC")]
        [Field("DESC")]
        [Description("Description")]
        public string sDesc { get; set; }

        [Column("CATEGORY")]
        [Field("CATEGORY")]
        [Description("Category")]
        public string sCategory { get; set; }

        [Column("FORMULA")]
        [Field("FORMULA")]
        [Description("Formula")]
        public string sFormula { get; set; }

        [Column("METHOD")]
        [Field("METHOD")]
        [Description("Method")]
        public string sMethod { get; set; }

        /// <summary>
        /// The MAXBF column feeds dMaxClaim.
        /// </summary>
        [Column("MAXBF")]
        [Field("MAXBF")]
        [Description("Max Claim")]
        public double dMaxClaim { get; set; }

        /// <summary>
        /// The MAPFIELD column feeds sAllowanceCode.
        /// </summary>
        [Column("MAPFIELD")]
        [Field("MAPFIELD")]
        [Description("Allowance Code")]
        public string sAllowanceCode { get; set; }

        /// <summary>
        /// The DAY column feeds sBlockYear as a string, even though its description reads
        /// "Allowance Code".
        /// </summary>
        [Column("DAY")]
        [Field("DAY")]
        [Description("Allowance Code")]
        public string sBlockYear { get; set; }

        [Column("ID")]
        [Field("ID", true)]
        [Description("ID")]
        public int Id { get; set; }

        /// <summary>
        /// The PERCENTS column feeds dDefault, which is described as the default value.
        /// </summary>
        [Column("PERCENTS")]
        [Field("PERCENTS")]
        [Description("Default Value")]
        public double dDefault { get; set; }
                 
    }
}
