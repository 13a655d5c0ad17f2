/*
 * Maps a MEDTBL row holding a claim code, a transaction number, a maximum claim amount and a
 * From–To limit pair, all amounts as doubles. Only Id gives its Field attribute the extra true
 * argument.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim.Core
{
    [Table("MEDTBL")]
    [Description("MEDTBL Table")]
    public class MedTblItem
    {
        //for list use
        IEnumerable<MedTblItem> itmMedTbl;

        [Column("ID")]
        [Field("ID", true)]
        [Description("ID")]
        public int Id { get; set; }

        /// <summary>
        /// iTrnNo is an int, unlike the string sTrnNo in MedSchItem.
        /// </summary>
        [Column("TRNNO")]
        [Field("TRNNO")]
        [Description("TRNNO")]
        public int iTrnNo { get; set; }

        [Column("MAX_CLAIM")]
        [Field("MAX_CLAIM")]
        [Description("Max Claim")]
        public double dMaxClaim { get; set; }

        /// <summary>
        /// Nothing here checks that dFrom is not above dTo.
        /// </summary>
        [Column("FROM")]
        [Field("FROM")]
        [Description("Limit From")]
        public double dFrom { get; set; }

        [Column("TO")]
        [Field("TO")]
        [Description("Limit To")]
        public double dTo { get; set; }

        [Column("CLAIM_CODE")]
        [Field("CLAIM_CODE")]
        [Description("Claim Code")]
        public string sClaimCode { get; set; }

        
    }
}
