/*
 * Describes one imported claim line as seven string properties, each carrying the same upstream
 * column name in both a Column and a Field attribute, plus a display label in Description. No
 * value is parsed or checked here, so a receipt date or amount arrives exactly as the source text.
 */
namespace Lorrerex.eSolution.eClaim.Core
{
    public class ClaimImportItem
    {
        [Lorrerex.eSolution.Class.Column("EMPCODE")]
        [Lorrerex.eSolution.Class.Field("EMPCODE")]
        [System.ComponentModel.Description("Employee No")]
        public string EmpNo { get; set; }

        [Lorrerex.eSolution.Class.Column("TRANS_NO")]
        [Lorrerex.eSolution.Class.Field("TRANS_NO")]
        [System.ComponentModel.Description("Trans No")]
        public string TransNo { get; set; }

        /// <summary>
        /// ClaimCode is bound to MEDICAL_CODE, the same column name EmpClaimItem uses for its claim
        /// code.
        /// </summary>
        [Lorrerex.eSolution.Class.Column("MEDICAL_CODE")]
        [Lorrerex.eSolution.Class.Field("MEDICAL_CODE")]
        [System.ComponentModel.Description("Claim Code")]
        public string ClaimCode { get; set; }

        [Lorrerex.eSolution.Class.Column("SUBCODE")]
        [Lorrerex.eSolution.Class.Field("SUBCODE")]
        [System.ComponentModel.Description("Sub Claim")]
        public string SubClaim { get; set; }

        [Lorrerex.eSolution.Class.Column("MEDICAL_DATE")]
        [Lorrerex.eSolution.Class.Field("MEDICAL_DATE")]
        [System.ComponentModel.Description("Receipt Date")]
        public string ReceiptDate { get; set; }

        [Lorrerex.eSolution.Class.Column("BILL_NO")]
        [Lorrerex.eSolution.Class.Field("BILL_NO")]
        [System.ComponentModel.Description("Receipt No")]
        public string ReceiptNo { get; set; }

        /// <summary>
        /// The amount read from CURRENCY1 stays text, so "12.50" is kept as that string and is
        /// never turned into a number here.
        /// </summary>
        [Lorrerex.eSolution.Class.Column("CURRENCY1")]
        [Lorrerex.eSolution.Class.Field("CURRENCY1")]
        [System.ComponentModel.Description("Receipt Amount")]
        public string ReceiptAmount { get; set; }
    }
}
