/*
 * Maps one row of the MEDICAL table to an object describing one claim record. It covers whose
 * claim it is, its codes and receipt, its approval state and current supervisors, who entered,
 * modified, submitted and resubmitted it and when, and its amounts. Unlike the other entities, the
 * key column is DATE_SERIALNUM, and Id is mapped to that column. Each setter except Id's calls
 * base.Set with its column name before storing the value. Many properties map to columns with
 * other names, so read the Field attribute, not the property name, to find the column.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class MedicalEntity : BaseEntity
    {
        #region Constructors

        public MedicalEntity()
            : base(_table, _key)
        {
        }

        #endregion

        #region Declarations

        private const string _table = "MEDICAL";
        /// <summary>
        /// The key name given to the base class is DATE_SERIALNUM, the same column Id is mapped to
        /// below. Changing one without the other would leave the key and Id pointing at different
        /// columns.
        /// </summary>
        private const string _key = "DATE_SERIALNUM";

        /// <summary>
        /// All string fields start empty, so an unset text property reads as an empty string; a
        /// caller can still assign null.
        /// </summary>
        private string _empNo = string.Empty;
        private string _transNo = string.Empty;
        private string _recordId = string.Empty;
        private string _claimCode = string.Empty;
        private string _subClaim = string.Empty;
        private string _receiptNo = string.Empty;
        private string _currentSupervisor = string.Empty;
        private string _currentStandIn = string.Empty;
        private string _level = string.Empty;
        private string _rejectedLevel = string.Empty;
        private string _statusCode = string.Empty;
        private string _string1 = string.Empty;
        private string _enteredBy = string.Empty;
        private string _modifiedBy = string.Empty;
        private string _submittedBy = string.Empty;
        private string _resubmittedBy = string.Empty;
        private string _currentYear = string.Empty;
        private string _allowanceCode = string.Empty;
        private string _note = string.Empty;
        private string _remark = string.Empty;
        private string _reasonRejection = string.Empty;
        private string _reasonAmendment = string.Empty;
        private string _message = string.Empty;
        private string _period = string.Empty;
        private string _cycle = string.Empty;
        private string _lastActionBy = string.Empty;

        /// <summary>
        /// The three amounts start null and are stored separately; none of them is derived from
        /// another here.
        /// </summary>
        private double? _receiptAmount;
        private double? _claimAmount;
        private double? _employerAmount;

        /// <summary>
        /// All dates start null, so an unset date can be told apart from DateTime.MinValue.
        /// </summary>
        private DateTime? _receiptDate;
        private DateTime? _approvedDate;
        private DateTime? _creationDate;
        private DateTime? _modifiedDate;
        private DateTime? _submittedDate;
        private DateTime? _resubmittedDate;
        private DateTime? _date1;

        /// <summary>
        /// Both flags start null through default(bool?), keeping "not decided" apart from false.
        /// </summary>
        private bool? _approved = default(bool?);
        private bool? _isReimbursementAndTransferToPayroll = default(bool?);

        #endregion

        #region Public Properties

        /// <summary>
        /// Id has no backing field and no Set call, so assigning it does not go through base.Set as
        /// the other properties do.
        /// </summary>
        [Field("DATE_SERIALNUM")]
        public int? Id { get; set; }

        /// <summary>
        /// EmpNo maps to EMPCODE here, whereas the MEDENT and CLM_GL_EMP_MAPPING entities use an
        /// EMP_NO column.
        /// </summary>
        [Field("EMPCODE")]
        public string EmpNo
        {
            get { return this._empNo; }
            set
            {
                base.Set("EMPCODE");
                this._empNo = value;
            }
        }

        [Field("TRANS_NO")]
        public string TransNo
        {
            get { return this._transNo; }
            set
            {
                base.Set("TRANS_NO");
                this._transNo = value;
            }
        }

        [Field("REC_ID")]
        public string RecordId
        {
            get { return this._recordId; }
            set
            {
                base.Set("REC_ID");
                this._recordId = value;
            }
        }

        /// <summary>
        /// ClaimCode maps to MEDICAL_CODE, and SubClaim below maps to SUBCODE; these differ from
        /// the CLAIM_CODE and SUB_CLAIM/SUBCLAIM names used by the other entities.
        /// </summary>
        [Field("MEDICAL_CODE")]
        public string ClaimCode
        {
            get { return this._claimCode; }
            set
            {
                base.Set("MEDICAL_CODE");
                this._claimCode = value;
            }
        }

        [Field("SUBCODE")]
        public string SubClaim
        {
            get { return this._subClaim; }
            set
            {
                base.Set("SUBCODE");
                this._subClaim = value;
            }
        }

        /// <summary>
        /// ReceiptNo is stored in the BILL_NO column.
        /// </summary>
        [Field("BILL_NO")]
        public string ReceiptNo
        {
            get { return this._receiptNo; }
            set
            {
                base.Set("BILL_NO");
                this._receiptNo = value;
            }
        }

        [Field("CURR_SUP_NO")]
        public string CurrentSupervisor
        {
            get { return this._currentSupervisor; }
            set
            {
                base.Set("CURR_SUP_NO");
                this._currentSupervisor = value;
            }
        }

        [Field("CURR_STANDIN")]
        public string CurrentStandIn
        {
            get { return this._currentStandIn; }
            set
            {
                base.Set("CURR_STANDIN");
                this._currentStandIn = value;
            }
        }

        /// <summary>
        /// Level maps to the STATUS column, while StatusCode below maps to STATUS_CODE. They are
        /// separate columns, and setting one does not change the other.
        /// </summary>
        [Field("STATUS")]
        public string Level
        {
            get { return this._level; }
            set
            {
                base.Set("STATUS");
                this._level = value;
            }
        }

        /// <summary>
        /// RejectedLevel is stored on its own and is not set when Level changes.
        /// </summary>
        [Field("REJECTED_LEVEL")]
        public string RejectedLevel
        {
            get { return this._rejectedLevel; }
            set
            {
                base.Set("REJECTED_LEVEL");
                this._rejectedLevel = value;
            }
        }

        [Field("STATUS_CODE")]
        public string StatusCode
        {
            get { return this._statusCode; }
            set
            {
                base.Set("STATUS_CODE");
                this._statusCode = value;
            }
        }

        /// <summary>
        /// String1 maps to STRING1 and, like Date1, is stored exactly as given, with no rule
        /// applied.
        /// </summary>
        [Field("STRING1")]
        public string String1
        {
            get { return this._string1; }
            set
            {
                base.Set("STRING1");
                this._string1 = value;
            }
        }

        /// <summary>
        /// EnteredBy, ModifiedBy, SubmittedBy and ResubmittedBy are set only by callers. Nothing
        /// here fills them, or their matching dates, automatically.
        /// </summary>
        [Field("ENTERED_BY")]
        public string EnteredBy
        {
            get { return this._enteredBy; }
            set
            {
                base.Set("ENTERED_BY");
                this._enteredBy = value;
            }
        }

        [Field("MODIFIED_BY")]
        public string ModifiedBy
        {
            get { return this._modifiedBy; }
            set
            {
                base.Set("MODIFIED_BY");
                this._modifiedBy = value;
            }
        }

        [Field("SUBMITTED_BY")]
        public string SubmittedBy
        {
            get { return this._submittedBy; }
            set
            {
                base.Set("SUBMITTED_BY");
                this._submittedBy = value;
            }
        }

        [Field("RESUBMITTED_BY")]
        public string ResubmittedBy
        {
            get { return this._resubmittedBy; }
            set
            {
                base.Set("RESUBMITTED_BY");
                this._resubmittedBy = value;
            }
        }

        /// <summary>
        /// CurrentYear maps to CYEAR and is held as a string, not a number.
        /// </summary>
        [Field("CYEAR")]
        public string CurrentYear
        {
            get { return this._currentYear; }
            set
            {
                base.Set("CYEAR");
                this._currentYear = value;
            }
        }

        /// <summary>
        /// AllowanceCode is stored in the ALLW_DED_CODE column.
        /// </summary>
        [Field("ALLW_DED_CODE")]
        public string AllowanceCode
        {
            get { return this._allowanceCode; }
            set
            {
                base.Set("ALLW_DED_CODE");
                this._allowanceCode = value;
            }
        }

        [Field("NOTE")]
        public string Note
        {
            get { return this._note; }
            set
            {
                base.Set("NOTE");
                this._note = value;
            }
        }

        [Field("REMARK")]
        public string Remark
        {
            get { return this._remark; }
            set
            {
                base.Set("REMARK");
                this._remark = value;
            }
        }

        /// <summary>
        /// The rejection and amendment reasons are free text; nothing here requires one when the
        /// status changes.
        /// </summary>
        [Field("REASON_REJECTION")]
        public string ReasonRejection
        {
            get { return this._reasonRejection; }
            set
            {
                base.Set("REASON_REJECTION");
                this._reasonRejection = value;
            }
        }

        [Field("REASON_AMENDMENT")]
        public string ReasonAmendment
        {
            get { return this._reasonAmendment; }
            set
            {
                base.Set("REASON_AMENDMENT");
                this._reasonAmendment = value;
            }
        }

        [Field("MESSAGE")]
        public string Message
        {
            get { return this._message; }
            set
            {
                base.Set("MESSAGE");
                this._message = value;
            }
        }

        /// <summary>
        /// Period maps to PERIOD_TO_TRANSFER, and Cycle below maps to CYCLE; both are kept as text.
        /// </summary>
        [Field("PERIOD_TO_TRANSFER")]
        public string Period
        {
            get { return this._period; }
            set
            {
                base.Set("PERIOD_TO_TRANSFER");
                this._period = value;
            }
        }

        [Field("CYCLE")]
        public string Cycle
        {
            get { return this._cycle; }
            set
            {
                base.Set("CYCLE");
                this._cycle = value;
            }
        }

        /// <summary>
        /// No check here ties ClaimAmount or EmployerAmount to ReceiptAmount; each amount keeps
        /// whatever value it is given.
        /// </summary>
        [Field("RECEIPT_AMOUNT")]
        public double? ReceiptAmount
        {
            get { return this._receiptAmount; }
            set
            {
                base.Set("RECEIPT_AMOUNT");
                this._receiptAmount = value;
            }
        }

        [Field("CLAIM_AMOUNT")]
        public double? ClaimAmount
        {
            get { return this._claimAmount; }
            set
            {
                base.Set("CLAIM_AMOUNT");
                this._claimAmount = value;
            }
        }

        [Field("EMPLOYER_AMOUNT")]
        public double? EmployerAmount
        {
            get { return this._employerAmount; }
            set
            {
                base.Set("EMPLOYER_AMOUNT");
                this._employerAmount = value;
            }
        }

        /// <summary>
        /// ReceiptDate is stored in the MEDICAL_DATE column.
        /// </summary>
        [Field("MEDICAL_DATE")]
        public DateTime? ReceiptDate
        {
            get { return this._receiptDate; }
            set
            {
                base.Set("MEDICAL_DATE");
                this._receiptDate = value;
            }
        }

        [Field("APPROVED_DATE")]
        public DateTime? ApprovedDate
        {
            get { return this._approvedDate; }
            set
            {
                base.Set("APPROVED_DATE");
                this._approvedDate = value;
            }
        }

        /// <summary>
        /// The property name CreadtionDate is used as it stands and maps to APPLY_DATE, so callers
        /// must refer to it by this exact spelling.
        /// </summary>
        [Field("APPLY_DATE")]
        public DateTime? CreadtionDate
        {
            get { return this._creationDate; }
            set
            {
                base.Set("APPLY_DATE");
                this._creationDate = value;
            }
        }

        /// <summary>
        /// The _DATETIME columns take the full DateTime value, time of day included.
        /// </summary>
        [Field("MODIFIED_DATETIME")]
        public DateTime? ModifiedDate
        {
            get { return this._modifiedDate; }
            set
            {
                base.Set("MODIFIED_DATETIME");
                this._modifiedDate = value;
            }
        }

        [Field("SUBMITTED_DATETIME")]
        public DateTime? SubmittedDate
        {
            get { return this._submittedDate; }
            set
            {
                base.Set("SUBMITTED_DATETIME");
                this._submittedDate = value;
            }
        }

        [Field("RESUBMITTED_DATETIME")]
        public DateTime? ResubmittedDate
        {
            get { return this._resubmittedDate; }
            set
            {
                base.Set("RESUBMITTED_DATETIME");
                this._resubmittedDate = value;
            }
        }

        [Field("DATE1")]
        public DateTime? Date1
        {
            get { return this._date1; }
            set
            {
                base.Set("DATE1");
                this._date1 = value;
            }
        }

        /// <summary>
        /// Approved maps to CLAIM_APPROVED and is independent of ApprovedDate; setting one does not
        /// set the other.
        /// </summary>
        [Field("CLAIM_APPROVED")]
        public bool? Approved
        {
            get { return this._approved; }
            set
            {
                base.Set("CLAIM_APPROVED");
                this._approved = value;
            }
        }

        /// <summary>
        /// This flag is stored in the IS_ALLOWANCE column.
        /// </summary>
        [Field("IS_ALLOWANCE")]
        public bool? IsReimbursementAndTransferToPayroll
        {
            get { return this._isReimbursementAndTransferToPayroll; }
            set
            {
                base.Set("IS_ALLOWANCE");
                this._isReimbursementAndTransferToPayroll = value;
            }
        }

        /// <summary>
        /// LastActionBy maps to LAST_ACTION_BY. Like the other "By" fields, it is not updated when
        /// another property changes.
        /// </summary>
        [Field("LAST_ACTION_BY")]
        public string LastActionBy
        {
            get { return this._lastActionBy; }
            set
            {
                base.Set("LAST_ACTION_BY");
                this._lastActionBy = value;
            }
        }

        #endregion
    }
}
