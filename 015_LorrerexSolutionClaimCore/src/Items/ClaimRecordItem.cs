/*
 * Holds one claim record. The identifying codes and amounts carry Field names, while the
 * calculation settings above them (formula, limit, period and block year) have none.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Claim.Core.Items
{
    public class ClaimRecordItem
    {
        public string Formula { get; set; }
        public string TransportMode { get; set; }
        public string ProrateMethod { get; set; }
        public string SubClaimMethod { get; set; }
        public string BenefitScheme { get; set; }
        public bool WithLimit { get; set; }
        public double? MaxLimit { get; set; }
        /// <summary>
        /// StartDate and EndDate are non-nullable and read as DateTime.MinValue when unset, unlike
        /// the nullable Month, BlockYearNo and MaxLimit.
        /// </summary>
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int? Month { get; set; }
        public int? BlockYearNo { get; set; }
		[Field("DATE_SERIALNUM")]
		public string Id { get; set; }
		[Field("EMPCODE")]
		public string EmpNo { get; set; }
		[Field("MEDICAL_CODE")]
		public string ClaimCode { get; set; }
        [Field("SUBCODE")]
        public string SubClaim { get; set; }
		[Field("TRANS_NO")]
		public string TransNo { get; set; }
		[Field("REC_ID")]
		public string RecordId { get; set; }
		/// <summary>
		/// Level sits under the STATUS name rather than a name of its own.
		/// </summary>
		[Field("STATUS")]
		public string Level { get; set; }
		[Field("ENTERED_BY")]
		public string EnteredBy { get; set; }
		[Field("CYEAR")]
		public string CurrentYear { get; set; }
		[Field("ALLW_DED_CODE")]
		public string AllowanceCode { get; set; }
		[Field("REMARK")]
		public string Remark { get; set; }
		[Field("NOTE")]
		public string Note { get; set; }
        [Field("STRING1")]
        public string String1 { get; set; }
        /// <summary>
        /// The dates, amounts and flags below are nullable, so a missing value stays null instead
        /// of becoming zero or false.
        /// </summary>
        [Field("MEDICAL_DATE")]
		public DateTime? ReceiptDate { get; set; }
		[Field("APPLY_DATE")]
		public DateTime? CreationDate { get; set; }
		[Field("RECEIPT_AMOUNT")]
		public double? ReceiptAmount { get; set; }
		[Field("CLAIM_AMOUNT")]
		public double? ClaimAmount { get; set; }
		[Field("EMPLOYER_AMOUNT")]
		public double? EmployerAmount { get; set; }
		[Field("CLAIM_APPROVED")]
		public bool? IsApproved { get; set; }
		/// <summary>
		/// This flag sits under the IS_ALLOWANCE name.
		/// </summary>
		[Field("IS_ALLOWANCE")]
		public bool? IsReimbursementAndTransferToPayroll { get; set; }
	}
}
