/*
 * Holds one row of ALLOW_JOBLEVEL: an amount stored with a job level, sub-claim code, claim code
 * and country. It can also produce a copy of itself. All column mapping is declared by attributes,
 * and the only logic is the cloning method.
 */
using System.Collections.Generic;
using Lorrerex.eSolution.Class;
using System.ComponentModel;

namespace Lorrerex.eSolution.eClaim.Core
{
    #region AllowanceItem
    [Table("ALLOW_JOBLEVEL")]
    [Description("Allowance Table")]
    public class AllowanceItem
    {
        #region Public Properties

        [Column("ID")]
        [Field("ID", true)]
        [Description("Rec Id")]
        public int Id { get; set; }

        [Column("JOB_LEVEL")]
        [Field("JOB_LEVEL", false)]
        [Description("Job Level")]
        public string sJobLevel { get; set; }

        [Column("SUBCODE")]
        [Field("SUBCODE", false)]
        [Description("Sub Claim")]
        public string sSubClaim { get; set; }

        /// <summary>
        /// sClaimCode reads the MEDICAL_CODE column, the same column other classes here expose as
        /// Claim_Code.
        /// </summary>
        [Column("MEDICAL_CODE")]
        [Field("MEDICAL_CODE", false)]
        [Description("Claim Code")]
        public string sClaimCode { get; set; }

        [Column("COUNTRY")]
        [Field("COUNTRY", false)]
        [Description("Country")]
        public string sCountryCode { get; set; }

        /// <summary>
        /// A plain double, so a new instance whose amount is never set holds 0.0.
        /// </summary>
        [Column("AMOUNT")]
        [Field("AMOUNT", false)]
        [Description("Total Allowance Amount")]
        public double dAmount { get; set; }

        #endregion Public Properties

        #region Helper
        private IEnumerable<AllowanceItem> itemAllowance;
        #endregion

        #region Methods

        /// <summary>
        /// Returns a shallow copy through MemberwiseClone. Every public property is a string, int
        /// or double, so setting properties on the copy leaves the source unchanged.
        /// </summary>
        public AllowanceItem GetClone()
        {
             return (AllowanceItem)this.MemberwiseClone();     
        }

        #endregion Methods
    }
    #endregion

}
