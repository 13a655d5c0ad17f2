using System;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Claim.Core.Entities;

namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class TravelTransDetailEntity : BaseEntity
    {
        private const string _table = "TRV_TRANS_DTL";
        private const string _key = "ID";
        
        #region Constructor

        public TravelTransDetailEntity() : base(_table, _key) { }

        #endregion

        #region Properties

        /// <summary>
        /// All string fields start as string.Empty, so getters return "" until set, and assigning
        /// null stores null.
        /// </summary>
        private string _empNo = string.Empty;
        private string _transNo = string.Empty;
        private string _recordId = string.Empty;
        private string _requestId = string.Empty;
        private string _claimCode = string.Empty;
        private string _currentSupervisor = string.Empty;
        private string _currentStandIn = string.Empty;
        private string _level = string.Empty;
        private string _string1 = string.Empty;
        private string _enteredBy = string.Empty;
        private string _currentYear = string.Empty;
        private string _allowanceCode = string.Empty;
        private string _note = string.Empty;
        private string _remark = string.Empty;
        private string _reasonRejection = string.Empty;
        private string _reasonAmendment = string.Empty;
        private string _message = string.Empty;
        /// <summary>
        /// These fields have no access modifier, which makes them private by C# default, the same
        /// as the fields marked private.
        /// </summary>
        System.Nullable<double> _receiptAmount;
        System.Nullable<double> _claimAmount;
        System.Nullable<double> _employerAmount;
        System.Nullable<DateTime> _receiptDate;
        System.Nullable<DateTime> _approvedDate;
        System.Nullable<DateTime> _creationDate;
        private System.Nullable<bool> _approved;
        private System.Nullable<bool> _isReimbursementAndTransferToPayroll;
        private string _startTime = string.Empty;
        private string _endTime = string.Empty;
 
        /// <summary>
        /// Id is the only auto-property here, and its setter does not call base.Set.
        /// </summary>
        [Field("ID", true)]
        public System.Nullable<int> Id { get; set; }

        /// <summary>
        /// EmpNo is stored in EMPCODE, the same column name EmpClaimEntity uses for its EmpNo.
        /// </summary>
        [Field("EMPCODE", true)]
        public string EmpNo
        {
            get { return _empNo; }
            // base.Set runs before the assignment, so if it throws, _empNo keeps its old value.
            set { base.Set("EMPCODE"); _empNo = value; }
        }

        [Field("TRANS_NO", true)]
        public string TransNo
        {
            get { return _transNo; }
            set { base.Set("TRANS_NO"); _transNo = value; }
        }

        [Field("REC_ID", true)]
        public string RecordId
        {
            get { return _recordId; }
            set { base.Set("REC_ID"); _recordId = value; }
        }

        /// <summary>
        /// RequestId maps to TRAVEL_REQ_TRANS_NO; the entity holds it as text and does not check it
        /// against any TravelTransEntity TransNo.
        /// </summary>
        [Field("TRAVEL_REQ_TRANS_NO", true)]
        public string RequestId
        {
            get { return _requestId; }
            set { base.Set("TRAVEL_REQ_TRANS_NO"); _requestId = value; }
        }

        /// <summary>
        /// ClaimCode maps to MEDICAL_CODE here, as in EmpClaimEntity.
        /// </summary>
        [Field("MEDICAL_CODE", true)]
        public string ClaimCode
        {
            get { return _claimCode; }
            set { base.Set("MEDICAL_CODE"); _claimCode = value; }
        }

        [Field("CURR_SUP_NO", true)]
        public string CurrentSupervisor
        {
            get { return _currentSupervisor; }
            set { base.Set("CURR_SUP_NO"); _currentSupervisor = value; }
        }

        [Field("CURR_STANDIN", true)]
        public string CurrentStandIn
        {
            get { return _currentStandIn; }
            set { base.Set("CURR_STANDIN"); _currentStandIn = value; }
        }

        /// <summary>
        /// The property is named Level but stores the STATUS column, as a string.
        /// </summary>
        [Field("STATUS", true)]
        public string Level
        {
            get { return _level; }
            set { base.Set("STATUS"); _level = value; }
        }

        [Field("STRING1", true)]
        public string String1
        {
            get { return _string1; }
            set { base.Set("STRING1"); _string1 = value; }
        }

        [Field("ENTERED_BY", true)]
        public string EnteredBy
        {
            get { return _enteredBy; }
            set { base.Set("ENTERED_BY"); _enteredBy = value; }
        }

        /// <summary>
        /// CurrentYear maps to CYEAR and is text, not an int like PGrpTrxEntity's Year.
        /// </summary>
        [Field("CYEAR", true)]
        public string CurrentYear
        {
            get { return _currentYear; }
            set { base.Set("CYEAR"); _currentYear = value; }
        }

        [Field("ALLW_DED_CODE", true)]
        public string AllowanceCode
        {
            get { return _allowanceCode; }
            set { base.Set("ALLW_DED_CODE"); _allowanceCode = value; }
        }

        [Field("NOTE", true)]
        public string Note
        {
            get { return _note; }
            set { base.Set("NOTE"); _note = value; }
        }

        [Field("REMARK", true)]
        public string Remark
        {
            get { return _remark; }
            set { base.Set("REMARK"); _remark = value; }
        }

        [Field("REASON_REJECTION", true)]
        public string ReasonRejection
        {
            get { return _reasonRejection; }
            set { base.Set("REASON_REJECTION"); _reasonRejection = value; }
        }

        [Field("REASON_AMENDMENT", true)]
        public string ReasonAmendment
        {
            get { return _reasonAmendment; }
            set { base.Set("REASON_AMENDMENT"); _reasonAmendment = value; }
        }

        [Field("MESSAGE", true)]
        public string Message
        {
            get { return _message; }
            set { base.Set("MESSAGE"); _message = value; }
        }

        /// <summary>
        /// The three amounts are independent double? values: the entity does not derive ClaimAmount
        /// or EmployerAmount from ReceiptAmount, so with ReceiptAmount 100 and ClaimAmount 80,
        /// EmployerAmount stays null until assigned.
        /// </summary>
        [Field("RECEIPT_AMOUNT", true)]
        public System.Nullable<double> ReceiptAmount
        {
            get { return _receiptAmount; }
            set { base.Set("RECEIPT_AMOUNT"); _receiptAmount = value; }
        }

        [Field("CLAIM_AMOUNT", true)]
        public System.Nullable<double> ClaimAmount
        {
            get { return _claimAmount; }
            set { base.Set("CLAIM_AMOUNT"); _claimAmount = value; }
        }

        [Field("EMPLOYER_AMOUNT", true)]
        public System.Nullable<double> EmployerAmount
        {
            get { return _employerAmount; }
            set { base.Set("EMPLOYER_AMOUNT"); _employerAmount = value; }
        }

        /// <summary>
        /// ReceiptDate maps to MEDICAL_DATE and CreadtionDate, further on, to APPLY_DATE; both are
        /// DateTime? and start as null.
        /// </summary>
        [Field("MEDICAL_DATE", true)]
        public System.Nullable<DateTime> ReceiptDate
        {
            get { return _receiptDate; }
            set { base.Set("MEDICAL_DATE"); _receiptDate = value; }
        }

        [Field("APPROVED_DATE", true)]
        public System.Nullable<DateTime> ApprovedDate
        {
            get { return _approvedDate; }
            set { base.Set("APPROVED_DATE"); _approvedDate = value; }
        }

        [Field("APPLY_DATE", true)]
        public System.Nullable<DateTime> CreadtionDate
        {
            get { return _creationDate; }
            set { base.Set("APPLY_DATE"); _creationDate = value; }
        }

        /// <summary>
        /// Approved is a bool? mapped to CLAIM_APPROVED, so it has three states: null until set,
        /// then true or false. Setting ApprovedDate does not change it.
        /// </summary>
        [Field("CLAIM_APPROVED", true)]
        public System.Nullable<bool> Approved
        {
            get { return _approved; }
            set { base.Set("CLAIM_APPROVED"); _approved = value; }
        }

        /// <summary>
        /// IsReimbursementAndTransferToPayroll maps to the column IS_ALLOWANCE, and both the
        /// attribute and the Set call use that column name.
        /// </summary>
        [Field("IS_ALLOWANCE", true)]
        public System.Nullable<bool> IsReimbursementAndTransferToPayroll
        {
            get { return _isReimbursementAndTransferToPayroll; }
            set { base.Set("IS_ALLOWANCE"); _isReimbursementAndTransferToPayroll = value; }
        }

        /// <summary>
        /// StartTime and EndTime are plain strings, so no time format is parsed or checked, and an
        /// EndTime earlier than StartTime is accepted.
        /// </summary>
        [Field("START_TIME", true)]
        public string StartTime
        {
            get { return _startTime; }
            set { base.Set("START_TIME"); _startTime = value; }
        }

        [Field("END_TIME", true)]
        public string EndTime
        {
            get { return _endTime; }
            set { base.Set("END_TIME"); _endTime = value; }
        }
        #endregion
    }
}
