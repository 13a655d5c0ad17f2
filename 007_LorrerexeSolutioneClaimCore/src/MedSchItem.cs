/*
 * Maps a MEDSCH row linking a scheme code and a claim code to a range type and a transaction
 * number. ROWID is marked Loggable(false) and has no Field or Description attribute. No property
 * here gives its Field attribute the extra true argument.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim.Core
{
    [Table("MEDSCH")]
    [Description("MEDSCH Table")]
    public class MedSchItem
    {
        //for list use
        IEnumerable<MedSchItem> itmMedSch;

        [Column("SCHEME_CODE")]
        [Field("SCHEME_CODE")]
        [Description("Scheme Code")]
        public string sSchemeCode { get; set; }

        [Column("CLAIM_CODE")]
        [Field("CLAIM_CODE")]
        [Description("Claim Code")]
        public string sClaimCode { get; set; }

        [Column("RANGE_TYPE")]
        [Field("RANGE_TYPE")]
        [Description("Range Type")]
        public string sRangeType { get; set; }

        /// <summary>
        /// TRNNO is read as a string here, while MedTblItem reads a TRNNO column as an int.
        /// </summary>
        [Column("TRNNO")]
        [Field("TRNNO")]
        [Description("Trn No.")]
        public string sTrnNo { get; set; }

        [Column("ROWID")]
        [Loggable(false)]
        public string sRowId { get; set; }

      
    }
}
