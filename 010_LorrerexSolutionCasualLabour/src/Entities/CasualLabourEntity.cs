/*
 * Holds one row of the CL_TRANS table, keyed by ID, as nullable properties tagged with their
 * column names. It covers employee and card identity, company, cost centre, department and
 * location codes, a date with several in/out time pairs, and rate codes, hours and amounts. It
 * also holds status, type and stage, and submission and approval details. Each mapped property
 * except Id writes through a setter that first passes its column name to the inherited Set.
 * Several property names differ from their columns, so the Field string, not the property name, is
 * the column.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.CasualLabour.Entities {
    public class CasualLabourEntity : BaseEntity {
        /// <summary>
        /// These constants are handed to the base constructor, and the key column ID is also the
        /// Field name on Id.
        /// </summary>
        private const string _table = "CL_TRANS";
        private const string _key = "ID";
        private int? _eventId;
        private int? _shiftId;
        private string _empNo;
        private string _cardNo;
        private string _empType;
        private string _skillType;
        private string _rateCode;
        private string _rateDetailCode;
        private string _rateType;
        private string _companyCode;
        private string _costCentreCode;
        private string _departmentCode;
        private string _locationCode;
        private DateTime? _date;
        /// <summary>
        /// These are the backing fields for the STIMEIN/STIMEOUT and WTIMEIN/WTIMEOUT columns,
        /// exposed as SecurityTimeIn/Out and WorkStationTimeIn/Out. The plain TIMEIN/TIMEOUT pair
        /// is separate again.
        /// </summary>
        private TimeSpan? _sTimeIn;
        private TimeSpan? _sTimeOut;
        private TimeSpan? _wTimeIn;
        private TimeSpan? _wTimeOut;
        private TimeSpan? _timeIn;
        private TimeSpan? _timeOut;
        /// <summary>
        /// Rate, hours and amounts are nullable doubles, so an unset value stays null instead of
        /// defaulting to zero.
        /// </summary>
        private double? _rate;
        private double? _normalHours;
        private double? _deductHours;
        private double? _amount1;
        private double? _amount2;
        private double? _amount3;
        private double? _amount4;
        private double? _amount5;
        private double? _normalAmount;
        private double? _totalAmount;
        private string _status;
        private string _type;
        private int? _stage;
        private string _remark;
        private string _remark2;
        private string _note;
        private string _receiptNo;
        private string _adjusted;
        private string _period;
        private string _cycle;
        private int? _second;
        /// <summary>
        /// Submission and approval each pair a user string with a nullable DateTime, and both stay
        /// null until assigned.
        /// </summary>
        private string _submittedBy;
        private DateTime? _submittedDateTime;
        private string _approvedby;
        private DateTime? _approvedDateTime;
        /// <summary>
        /// _newIc backs the property named Nric, which maps to NEW_IC rather than to an NRIC column
        /// as in CacheEntity.
        /// </summary>
        private string _newIc;
        private string _empName;

        /// <summary>
        /// TimeInOriginal and TimeOutOriginal are public fields with no Field attribute and no Set
        /// call. They live only on the object, and this class does not tie them to any CL_TRANS
        /// column.
        /// </summary>
        public TimeSpan? TimeInOriginal;
        public TimeSpan? TimeOutOriginal;

        /// <summary>
        /// Supplies the CL_TRANS table and ID key to the shared base, so every instance is bound to
        /// that table.
        /// </summary>
        public CasualLabourEntity() : base(_table, _key) {
        }

        /// <summary>
        /// Id is a plain auto-property, so assigning it never calls Set, unlike every other mapped
        /// column in this class.
        /// </summary>
        [Field("ID", true)]
        public int? Id { get; set; }

        [Field("EVENT_ID", true)]
        public int? EventId {
            get => _eventId;
            set {
                // Each setter calls Set with the column name from its Field attribute before
                // storing the value, so a renamed column needs both strings kept identical.
                Set("EVENT_ID");
                _eventId = value;
            }
        }

        [Field("SHIFT_ID", true)]
        public int? ShiftId {
            get => _shiftId;
            set {
                Set("SHIFT_ID");
                _shiftId = value;
            }
        }

        [Field("EMP_NO", true)]
        public string EmpNo {
            get => _empNo;
            set {
                Set("EMP_NO");
                _empNo = value;
            }
        }

        [Field("CARD_NO", true)]
        public string CardNo {
            get => _cardNo;
            set {
                Set("CARD_NO");
                _cardNo = value;
            }
        }

        [Field("EMP_TYPE", true)]
        public string EmpType {
            get => _empType;
            set {
                Set("EMP_TYPE");
                _empType = value;
            }
        }

        [Field("SKILL_TYPE", true)]
        public string SkillType {
            get => _skillType;
            set {
                Set("SKILL_TYPE");
                _skillType = value;
            }
        }

        [Field("RATE_CODE", true)]
        public string RateCode {
            get => _rateCode;
            set {
                Set("RATE_CODE");
                _rateCode = value;
            }
        }

        /// <summary>
        /// RateDetailCode maps to the shortened column RATE_DTL_CODE.
        /// </summary>
        [Field("RATE_DTL_CODE", true)]
        public string RateDetailCode {
            get => _rateDetailCode;
            set {
                Set("RATE_DTL_CODE");
                _rateDetailCode = value;
            }
        }

        [Field("RATE_TYPE", true)]
        public string RateType {
            get => _rateType;
            set {
                Set("RATE_TYPE");
                _rateType = value;
            }
        }

        [Field("COMPANY_CODE", true)]
        public string CompanyCode {
            get => _companyCode;
            set {
                Set("COMPANY_CODE");
                _companyCode = value;
            }
        }

        [Field("COST_CENTRE_CODE", true)]
        public string CostCentreCode {
            get => _costCentreCode;
            set {
                Set("COST_CENTRE_CODE");
                _costCentreCode = value;
            }
        }

        [Field("DEPARTMENT_CODE", true)]
        public string DepartmentCode {
            get => _departmentCode;
            set {
                Set("DEPARTMENT_CODE");
                _departmentCode = value;
            }
        }

        [Field("LOCATION_CODE", true)]
        public string LocationCode {
            get => _locationCode;
            set {
                Set("LOCATION_CODE");
                _locationCode = value;
            }
        }

        [Field("STATUS", true)]
        public string Status {
            get => _status;
            set {
                Set("STATUS");
                _status = value;
            }
        }

        /// <summary>
        /// Type and Stage sit beside Status as separate columns. This class sets none of them
        /// itself, leaving their values to callers.
        /// </summary>
        [Field("TYPE", true)]
        public string Type {
            get => _type;
            set {
                Set("TYPE");
                _type = value;
            }
        }

        [Field("STAGE", true)]
        public int? Stage {
            get => _stage;
            set {
                Set("STAGE");
                _stage = value;
            }
        }

        [Field("DATE", true)]
        public DateTime? Date {
            get => _date;
            set {
                Set("DATE");
                _date = value;
            }
        }

        /// <summary>
        /// SecurityTimeIn is stored in STIMEIN, so the property name does not match the column.
        /// </summary>
        [Field("STIMEIN", true)]
        public TimeSpan? SecurityTimeIn {
            get => _sTimeIn;
            set {
                Set("STIMEIN");
                _sTimeIn = value;
            }
        }

        [Field("STIMEOUT", true)]
        public TimeSpan? SecurityTimeOut {
            get => _sTimeOut;
            set {
                Set("STIMEOUT");
                _sTimeOut = value;
            }
        }

        /// <summary>
        /// WorkStationTimeIn is stored in WTIMEIN.
        /// </summary>
        [Field("WTIMEIN", true)]
        public TimeSpan? WorkStationTimeIn {
            get => _wTimeIn;
            set {
                Set("WTIMEIN");
                _wTimeIn = value;
            }
        }

        [Field("WTIMEOUT", true)]
        public TimeSpan? WorkStationTimeOut {
            get => _wTimeOut;
            set {
                Set("WTIMEOUT");
                _wTimeOut = value;
            }
        }

        /// <summary>
        /// TimeIn/TimeOut use the bare TIMEIN/TIMEOUT columns. These are distinct from the S and W
        /// pairs above and from the unmapped TimeInOriginal/TimeOutOriginal fields.
        /// </summary>
        [Field("TIMEIN", true)]
        public TimeSpan? TimeIn {
            get => _timeIn;
            set {
                Set("TIMEIN");
                _timeIn = value;
            }
        }

        [Field("TIMEOUT", true)]
        public TimeSpan? TimeOut {
            get => _timeOut;
            set {
                Set("TIMEOUT");
                _timeOut = value;
            }
        }

        /// <summary>
        /// Rate maps to RATE. Nothing here ties it to RateCode, RateDetailCode or RateType, or
        /// derives any amount from it.
        /// </summary>
        [Field("RATE", true)]
        public double? Rate {
            get => _rate;
            set {
                Set("RATE");
                _rate = value;
            }
        }

        /// <summary>
        /// NormalHours maps to NM_HRS.
        /// </summary>
        [Field("NM_HRS", true)]
        public double? NormalHours {
            get => _normalHours;
            set {
                Set("NM_HRS");
                _normalHours = value;
            }
        }

        /// <summary>
        /// DeductHours is stored in the BK_HRS column, so the names do not line up.
        /// </summary>
        [Field("BK_HRS", true)]
        public double? DeductHours {
            get => _deductHours;
            set {
                Set("BK_HRS");
                _deductHours = value;
            }
        }

        /// <summary>
        /// Amount1 to Amount5 map to columns whose names start with an underscore (_AMT1 to _AMT5),
        /// unlike every other column here.
        /// </summary>
        [Field("_AMT1", true)]
        public double? Amount1 {
            get => _amount1;
            set {
                Set("_AMT1");
                _amount1 = value;
            }
        }

        [Field("_AMT2", true)]
        public double? Amount2 {
            get => _amount2;
            set {
                Set("_AMT2");
                _amount2 = value;
            }
        }

        [Field("_AMT3", true)]
        public double? Amount3 {
            get => _amount3;
            set {
                Set("_AMT3");
                _amount3 = value;
            }
        }

        [Field("_AMT4", true)]
        public double? Amount4 {
            get => _amount4;
            set {
                Set("_AMT4");
                _amount4 = value;
            }
        }

        [Field("_AMT5", true)]
        public double? Amount5 {
            get => _amount5;
            set {
                Set("_AMT5");
                _amount5 = value;
            }
        }

        /// <summary>
        /// NormalAmount maps to NM_AMT and TotalAmount to TOTAL_AMT. This class holds both but
        /// computes neither.
        /// </summary>
        [Field("NM_AMT", true)]
        public double? NormalAmount {
            get => _normalAmount;
            set {
                Set("NM_AMT");
                _normalAmount = value;
            }
        }

        [Field("TOTAL_AMT", true)]
        public double? TotalAmount {
            get => _totalAmount;
            set {
                Set("TOTAL_AMT");
                _totalAmount = value;
            }
        }

        [Field("REMARK", true)]
        public string Remark {
            get => _remark;
            set {
                Set("REMARK");
                _remark = value;
            }
        }

        [Field("REMARK2", true)]
        public string Remark2 {
            get => _remark2;
            set {
                Set("REMARK2");
                _remark2 = value;
            }
        }

        [Field("NOTE", true)]
        public string Note {
            get => _note;
            set {
                Set("NOTE");
                _note = value;
            }
        }

        [Field("RECEIPT_NO", true)]
        public string ReceiptNo {
            get => _receiptNo;
            set {
                Set("RECEIPT_NO");
                _receiptNo = value;
            }
        }

        [Field("ADJUSTED", true)]
        public string Adjusted {
            get => _adjusted;
            set {
                Set("ADJUSTED");
                _adjusted = value;
            }
        }

        /// <summary>
        /// Period and Cycle are stored in PAYPERIOD and PAYCYCLE.
        /// </summary>
        [Field("PAYPERIOD", true)]
        public string Period {
            get => _period;
            set {
                Set("PAYPERIOD");
                _period = value;
            }
        }

        [Field("PAYCYCLE", true)]
        public string Cycle {
            get => _cycle;
            set {
                Set("PAYCYCLE");
                _cycle = value;
            }
        }

        [Field("SECOND", true)]
        public int? Second {
            get => _second;
            set {
                Set("SECOND");
                _second = value;
            }
        }

        [Field("SUBMITTED_BY", true)]
        public string SubmittedBy {
            get => _submittedBy;
            set {
                Set("SUBMITTED_BY");
                _submittedBy = value;
            }
        }

        [Field("SUBMITTED_DATETIME", true)]
        public DateTime? SubmittedDateTime {
            get => _submittedDateTime;
            set {
                Set("SUBMITTED_DATETIME");
                _submittedDateTime = value;
            }
        }

        /// <summary>
        /// The backing field for ApprovedBy is _approvedby with a lower-case b, and the column is
        /// APPROVED_BY.
        /// </summary>
        [Field("APPROVED_BY", true)]
        public string ApprovedBy {
            get => _approvedby;
            set {
                Set("APPROVED_BY");
                _approvedby = value;
            }
        }

        [Field("APPROVED_DATETIME", true)]
        public DateTime? ApprovedDateTime {
            get => _approvedDateTime;
            set {
                Set("APPROVED_DATETIME");
                _approvedDateTime = value;
            }
        }

        /// <summary>
        /// Nric is stored in NEW_IC, so code that copies Nric between this entity and CacheEntity
        /// moves data between the NEW_IC and NRIC columns.
        /// </summary>
        [Field("NEW_IC", true)]
        public string Nric {
            get => _newIc;
            set {
                Set("NEW_IC");
                _newIc = value;
            }
        }

        /// <summary>
        /// EmpName is its own EMP_NAME column here, while CacheEntity keeps the name under NAME.
        /// </summary>
        [Field("EMP_NAME", true)]
        public string EmpName {
            get => _empName;
            set {
                Set("EMP_NAME");
                _empName = value;
            }
        }
    }
}
