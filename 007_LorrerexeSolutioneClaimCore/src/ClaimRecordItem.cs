/*
 * Carries one claim record's columns together with calculation settings and mode fields.
 * Properties without a Column attribute, such as sMethod, dMaxClaim, sMode, iMonth and iYear, name
 * no column.
 */
using System;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim.Core
{
    public class ClaimRecordItem
    {
        #region Public Properties

        public String sMethod { get; set; }

        public String sSubClaimMethod { get; set; }

        public String sCalFormula { get; set; }

        public Boolean bLimit { get; set; }

        public Double dMaxClaim { get; set; }

        public Int32 iNumBlockYear { get; set; }

        [Column("MEDICAL_CODE")]
        public String sClaimCode { get; set; }

        [Column("SUBCODE")]
        public String sSubCode { get; set; }

        [Column("EMPCODE")]
        public String sEmpNo { get; set; }

        [Column("ENTERED_BY")]
        public String sEnteredBy { get; set; }

        public String sMode { get; set; }

        public Int32 iMonth { get; set; }

        public Int32 iYear { get; set; }

        [Column("MEDICAL_DATE")]
        public DateTime dtMed { get; set; }

        [Column("APPLY_DATE")]
        public DateTime dtApplyDate { get; set; }

        [Column("REC_ID")]
        public String sRecId { get; set; }

        [Column("TRANS_NO")]
        public String sTransNo { get; set; }

        [Column("STATUS")]
        public String sStatus { get; set; }

        /// <summary>
        /// ClaimApproved is a string here, while ClaimCardItem reads the same CLAIM_APPROVED column
        /// into a bool?.
        /// </summary>
        [Column("CLAIM_APPROVED")]
        public String ClaimApproved { get; set; }

        /// <summary>
        /// The year is held as a string from CYEAR, while iYear is an int with no column.
        /// </summary>
        [Column("CYEAR")]
        public String sCurrentYear { get; set; }

        [Column("CLAIM_AMOUNT")]
        public Double dClaimAmout { get; set; }

        [Column("EMPLOYER_AMOUNT")]
        public Double dEmployerAmount { get; set; }

        /// <summary>
        /// dTotalAmount maps to CURRENCY1 and dClaimAmout maps to CLAIM_AMOUNT, so the property
        /// names do not match their columns.
        /// </summary>
        [Column("CURRENCY1")]
        public Double dTotalAmount { get; set; }

        /// <summary>
        /// IsReimbursementAndTransferToPayroll reads the IS_ALLOWANCE column.
        /// </summary>
        [Column("IS_ALLOWANCE")]
        public Boolean IsReimbursementAndTransferToPayroll { get; set; }

        [Column("ALLW_DED_CODE")]
        public String sAllowanceCode { get; set; }

        [Column("REMARK")]
        public String sRemark { get; set; }

        [Column("NOTE")]
        public String sNote { get; set; }

        [Column("STRING1")]
        public String String1 { get; set; }

        #endregion Public Properties
    }
}
