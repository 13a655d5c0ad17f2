/*
 * Holds one MEDENT row: an employee, claim code, sub claim and year, with the brought-forward,
 * current and balance amounts stored as doubles and an adjusted flag. IncludeBroughtForward has no
 * Column or Field attribute, so it is a caller-set option and is not a column of the row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim.Core
{
    /// <summary>
    /// Only ID gives its Field attribute the extra true argument.
    /// </summary>
    [Table("MEDENT")]
    [Description("MEDENT Table")]
    public class EmpYearlyEntItem
    {
        //for list use
        IEnumerable<EmpYearlyEntItem> itmEmpYearlyEnt;

        [Column("ID")]
        [Field("ID", true)]
        [Description("ID")]
        public Int32 ID { get; set; }

        /// <summary>
        /// The year is kept as a string, so comparisons on it are text comparisons, not numeric
        /// ones.
        /// </summary>
        [Column("EMP_NO")]
        [Field("EMP_NO")]
        [Description("Employee No.")]
        public string sEmpNo { get; set; }

        [Column("CLAIM_CODE")]
        [Field("CLAIM_CODE")]
        [Description("Claim Code")]
        public string sClaimCode { get; set; }

        [Column("SUBCLAIM")]
        [Field("SUBCLAIM")]
        [Description("Sub Claim")]
        public string sSubClaim { get; set; }

        [Column("YEAR")]
        [Field("YEAR")]
        [Description("Year")]
        public string sYear { get; set; }

        /// <summary>
        /// The brought-forward, current and balance amounts are doubles, so sums of them carry
        /// binary floating-point rounding.
        /// </summary>
        [Column("BF")]
        [Field("BF")]
        [Description("Brought Forward")]
        public Double dBF { get; set; }

        [Column("CURRENT")]
        [Field("CURRENT")]
        [Description("Current Ent.")]
        public Double dCurrent { get; set; }
        
        [Column("BALANCE")]
        [Field("BALANCE")]
        [Description("Balance")]
        public Double dBalance { get; set; }

        [Column("ADJUSTED")]
        [Field("ADJUSTED")]
        [Description("Adjusted")]
        public Boolean bAdjusted { get; set; }


        /// <summary>
        /// Set to [true] to include Brought Forward Amount.
        /// </summary>
        public Boolean IncludeBroughtForward { get; set; }



    }
}
