/*
 * Represents one row of the MEDICAL table as a claim record. The constructor passes the table name
 * and the key column DATE_SERIALNUM to BaseEntity. Each column is a property whose Field attribute
 * names that column. Most properties are backed by a private field, and their setters pass the
 * same column name to the inherited Set before storing the value, so the base class receives a
 * column name for each assignment made through them. Four auto-properties (Id, ErAmount, ClaimDesc
 * and StatusCode) carry a Field attribute but never call Set. Every value-type property is
 * nullable, so an unassigned column reads as null rather than zero, false or midnight.
 */
using System;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared;

namespace Lorrerex.Solution.Claim.Core.Entities
{
    /// <summary>
    /// Columns reach the base class in two ways: through the Field attribute on each property, and,
    /// for the properties with explicit setters, through the Set call. When adding a column, copy
    /// an existing explicit property if the new column should take part in Set the way its
    /// neighbours do. An auto-property only gets the attribute.
    /// </summary>
    public class ClaimEntity : BaseEntity
    {
        #region Private Attributes

        /// <summary>
        /// Passed unchanged to the base constructor. Every instance is built through the single
        /// parameterless constructor, so changing this string changes the table for every
        /// ClaimEntity at once.
        /// </summary>
        private const string _table = "MEDICAL";
        /// <summary>
        /// Must stay identical to the Field attribute on Id, which names the same DATE_SERIALNUM
        /// column. If one is renamed and not the other, the key given to the base class and the key
        /// property no longer point at the same column.
        /// </summary>
        private const string _key = "DATE_SERIALNUM";

        /// <summary>
        /// Reference-type backing fields start as null. Their getters return null until a setter
        /// runs, so callers must handle null for any column that was never assigned.
        /// </summary>
        private string _transNo;
        private string _recordId;
        private string _requestId;
        private string _claimCode;
        private string _subClaim;
        private string _allowanceCode;
        private string _year;
        private string _cycle;
        private string _period;
        private string _receiptNo;
        private string _processState;
        private string _empNo;
        private string _batchNo;
        private string _dependant;
        private string _companyCode;
        private string _costCentreCode;
        private string _sectorCode;
        private string _jobCode;
        private string _projectCode;
        private string _accountCode;
        private string _countryCode;
        private string _currencyCode;
        private string _note;
        private string _remark;
        private string _message;
        private string _departure;
        private string _destination;
        private string _amendedBy;
        private string _reasonAmendment;
        private string _reasonRejection;
        private string _file1;
        private string _file2;
        private string _file3;
        private string _string1;
        private string _string2;
        private string _string3;
        private string _string4;
        private string _string5;
        private string _string6;
        private string _string7;
        private string _string8;
        private string _string9;
        private string _string10;
        private string _hospitalClinic;
        private string _diagnosis;
        private string _preIllness;
        private string _medicalNo;
        private string _insuranceNo;
        private string _patientType;
        private string _doctorName;
        private string _referPanel;
        private string _dayallow;
        private string _mcGranted;
        private string _createdBy;
        /// <summary>
        /// Backs CreatedDate, which maps to APPLY_DATE rather than a column with "created" in its
        /// name.
        /// </summary>
        private DateTime? _createdDate;
        private string _submittedBy;
        private DateTime? _submittedDateTime;
        private string _modifiedBy;
        private DateTime? _modifiedDateTime;
        /// <summary>
        /// Backs Stage, an integer mapped to the STATUS column. This is separate from StatusCode,
        /// which is a string mapped to STATUS_CODE. Setting one does not change the other.
        /// </summary>
        private int? _stage;
        private string _currentSupervisor;
        private string _currentStandIn;
        private DateTime? _approvedDate;
        private DateTime? _receiptDate;
        private DateTime? _visitDate;
        private DateTime? _startDate;
        private DateTime? _endDate;
        private DateTime? _fromDate;
        private DateTime? _toDate;
        private DateTime? _date1;
        private DateTime? _date2;
        private DateTime? _date3;
        /// <summary>
        /// TimeSpan? rather than DateTime? fields. They hold a duration or time of day with no date
        /// part. The three generic ones back the TIMESTAMP1 to TIMESTAMP3 columns.
        /// </summary>
        private TimeSpan? _startTime;
        private TimeSpan? _endTime;
        private TimeSpan? _time1;
        private TimeSpan? _time2;
        private TimeSpan? _time3;
        /// <summary>
        /// Nullable flags have three states: true, false and null. A test such as `HasAllowance ==
        /// true` treats null the same as false, whereas `!= false` treats null as true. Choose the
        /// comparison deliberately.
        /// </summary>
        private bool? _hasAllowance;
        private bool? _isCopied;
        private bool? _isApproved;
        private bool? _isTransferred;
        private bool? _coPayment;
        private bool? _boolean1;
        private bool? _boolean2;
        private bool? _boolean3;
        private int? _sortNo;
        /// <summary>
        /// Amounts, rates and percentages are binary doubles, so decimal fractions are not exact.
        /// For example, 0.1 + 0.2 evaluates to 0.30000000000000004. Compare sums of these values
        /// with a tolerance or round them, rather than testing for exact equality.
        /// </summary>
        private double? _exchangeRate;
        private double? _foreignAmount;
        private double? _mileageAmount;
        private double? _receiptAmount;
        private double? _gstAmount;
        private double? _claimAmount;
        private double? _employeeAmount;
        private double? _employerAmount;
        private double? _exceededAmount;
        private double? _employeePercent;
        private double? _employerPercent;
        private double? _currency1;
        private double? _currency2;
        private double? _currency3;
        private double? _currency4;
        private double? _currency5;
        private double? _currency6;
        private double? _currency7;
        private double? _currency8;
        private double? _currency9;
        private double? _currency10;
        private double? _dayFreq;
        private double? _hrFreq;
        private double? _hrFreq1;
        private double? _mcDays;
        private double? _otHour;
        private double? _otType;
        private double? _otType1;
        private double? _totalDays;
        private double? _totalHrs;
        private double? _c1;


        #endregion

        /// <summary>
        /// The table name and key are constants, so callers cannot choose another table. Any other
        /// state starts at its default until properties are set.
        /// </summary>
        public ClaimEntity() : base(_table, _key)
        { 
        }

        /// <summary>
        /// The key property has no backing field and no Set call. Assigning Id passes nothing to
        /// the base class, unlike the column properties below.
        /// </summary>
        [Field("DATE_SERIALNUM")] 
        public Int32? Id { get; set; }
        
        /// <summary>
        /// Every explicit setter follows this shape: Set(column) first, then the field store. Set
        /// is called on every assignment, even when the new value equals the old one or is null.
        /// The string inside Set must match the Field attribute on the same property.
        /// </summary>
        [Field("TRANS_NO")]
        public String TransNo
        {
            get { return _transNo; }
            set { Set("TRANS_NO"); _transNo = value; }
        }
        
        [Field("REC_ID")]
        public String RecordId
        {
            get { return _recordId; }
            set { Set("REC_ID"); _recordId = value; }
        }
        
        /// <summary>
        /// RequestId maps to TRAVEL_REQ_TRANS_NO. The property name and column name differ, so
        /// search by the column string when tracing this value.
        /// </summary>
        [Field("TRAVEL_REQ_TRANS_NO")]
        public String RequestId
        {
            get { return _requestId; }
            set { Set("TRAVEL_REQ_TRANS_NO"); _requestId = value; }
        }
        
        /// <summary>
        /// ClaimCode maps to MEDICAL_CODE, and SubClaim below maps to SUBCODE. Neither setter
        /// checks that the pair is consistent. Any string, including null or empty, is stored as
        /// given.
        /// </summary>
        [Field("MEDICAL_CODE")]
        public String ClaimCode
        {
            get { return _claimCode; }
            set { Set("MEDICAL_CODE"); _claimCode = value; }
        }
        
        [Field("SUBCODE")]
        public String SubClaim
        {
            get { return _subClaim; }
            set { Set("SUBCODE"); _subClaim = value; }
        }
        
        [Field("ALLW_DED_CODE")]
        public String AllowanceCode
        {
            get { return _allowanceCode; }
            set { Set("ALLW_DED_CODE"); _allowanceCode = value; }
        }

        /// <summary>
        /// Year, Cycle and Period are strings, so any ordering on them is textual. For example, "9"
        /// sorts after "10" because '9' &gt; '1'. Convert to numbers before comparing them as
        /// values.
        /// </summary>
        [Field("CYEAR")] 
        public String Year
        {
            get { return _year; }
            set { Set("CYEAR"); _year = value; }
        }

        [Field("CYCLE")] 
        public String Cycle
        {
            get { return _cycle; }
            set { Set("CYCLE"); _cycle = value; }
        }

        /// <summary>
        /// Period maps to PERIOD_TO_TRANSFER. The name of the property alone does not show this
        /// link.
        /// </summary>
        [Field("PERIOD_TO_TRANSFER")]
        public String Period
        {
            get { return _period; }
            set { Set("PERIOD_TO_TRANSFER"); _period = value; }
        }

        /// <summary>
        /// ReceiptNo maps to BILL_NO, not to a column named after receipts.
        /// </summary>
        [Field("BILL_NO")]
        public String ReceiptNo
        {
            get { return _receiptNo; }
            set { Set("BILL_NO"); _receiptNo = value; }
        }
        
        [Field("PROCESS_STATE")]
        public String ProcessState
        {
            get { return _processState; }
            set { Set("PROCESS_STATE"); _processState = value; }
        }

        /// <summary>
        /// EmpNo maps to EMPCODE. It is stored as a string, so leading zeros or letters are kept
        /// exactly as assigned.
        /// </summary>
        [Field("EMPCODE")] 
        public String EmpNo
        {
            get { return _empNo; }
            set { Set("EMPCODE"); _empNo = value; }
        }

        [Field("BATCH_NO")]
        public String BatchNo
        {
            get { return _batchNo; }
            set { Set("BATCH_NO"); _batchNo = value; }
        }

        /// <summary>
        /// Dependant maps to EE_DEP.
        /// </summary>
        [Field("EE_DEP")]
        public String Dependant
        {
            get { return _dependant; }
            set { Set("EE_DEP"); _dependant = value; }
        }

        /// <summary>
        /// The organisational codes from here to CurrencyCode are independent strings. No setter
        /// checks one against another.
        /// </summary>
        [Field("COMPANY")]
        public String CompanyCode
        {
            get { return _companyCode; }
            set { Set("COMPANY"); _companyCode = value; }
        }

        [Field("COST_CENTRE")]
        public String CostCentreCode
        {
            get { return _costCentreCode; }
            set { Set("COST_CENTRE"); _costCentreCode = value; }
        }

        [Field("SECTOR_CODE")]
        public String SectorCode
        {
            get { return _sectorCode; }
            set { Set("SECTOR_CODE"); _sectorCode = value; }
        }

        [Field("JOB_CODE")]
        public String JobCode
        {
            get { return _jobCode; }
            set { Set("JOB_CODE"); _jobCode = value; }
        }

        [Field("PRJ_CODE")]
        public String ProjectCode
        {
            get { return _projectCode; }
            set { Set("PRJ_CODE"); _projectCode = value; }
        }
        
        [Field("ACCOUNT_CODE")]
        public String AccountCode
        {
            get { return _accountCode; }
            set { Set("ACCOUNT_CODE"); _accountCode = value; }
        }

        [Field("COUNTRY_CODE")]
        public String CountryCode
        {
            get { return _countryCode; }
            set { Set("COUNTRY_CODE"); _countryCode = value; }
        }

        /// <summary>
        /// CurrencyCode is a string that sits alongside the numeric ExchangeRate and ForeignAmount.
        /// No property here converts between them, so any conversion is done by the caller.
        /// </summary>
        [Field("CURRENCY_CODE")]
        public String CurrencyCode
        {
            get { return _currencyCode; }
            set { Set("CURRENCY_CODE"); _currencyCode = value; }
        }
        
        [Field("NOTE")]
        public String Note
        {
            get { return _note; }
            set { Set("NOTE"); _note = value; }
        }

        [Field("REMARK")] 
        public String Remark
        {
            get { return _remark; }
            set { Set("REMARK"); _remark = value; }
        }

        [Field("MESSAGE")]
        public String Message
        {
            get { return _message; }
            set { Set("MESSAGE"); _message = value; }
        }

        /// <summary>
        /// Departure and Destination are plain strings mapped to columns of the same names.
        /// </summary>
        [Field("DEPARTURE")]
        public String Departure
        {
            get { return _departure; }
            set { Set("DEPARTURE"); _departure = value; }
        }

        [Field("DESTINATION")]
        public String Destination
        {
            get { return _destination; }
            set { Set("DESTINATION"); _destination = value; }
        }

        /// <summary>
        /// AmendedBy, ReasonAmendment and ReasonRejection are each set independently. Assigning a
        /// reason does not set AmendedBy or change Stage.
        /// </summary>
        [Field("AMENDED_BY")] 
        public String AmendedBy
        {
            get { return _amendedBy; }
            set { Set("AMENDED_BY"); _amendedBy = value; }
        }

        [Field("REASON_AMENDMENT")]
        public String ReasonAmendment
        {
            get { return _reasonAmendment; }
            set { Set("REASON_AMENDMENT"); _reasonAmendment = value; }
        }

        [Field("REASON_REJECTION")]
        public String ReasonRejection
        {
            get { return _reasonRejection; }
            set { Set("REASON_REJECTION"); _reasonRejection = value; }
        }

        /// <summary>
        /// File1 to File3 hold whatever string is assigned. Nothing here reads or checks a file.
        /// </summary>
        [Field("FILE1")]
        public String File1
        {
            get { return _file1; }
            set { Set("FILE1"); _file1 = value; }
        }

        [Field("FILE2")]
        public String File2
        {
            get { return _file2; }
            set { Set("FILE2"); _file2 = value; }
        }

        [Field("FILE3")]
        public String File3
        {
            get { return _file3; }
            set { Set("FILE3"); _file3 = value; }
        }

        /// <summary>
        /// The ten generic string columns are numbered to match their properties: StringN maps to
        /// STRINGn. Keep that numbering when copying one to make another.
        /// </summary>
        [Field("STRING1")] 
        public String String1
        {
            get { return _string1; }
            set { Set("STRING1"); _string1 = value; }
        }

        [Field("STRING2")] 
        public String String2
        {
            get { return _string2; }
            set { Set("STRING2"); _string2 = value; }
        }

        [Field("STRING3")] 
        public String String3
        {
            get { return _string3; }
            set { Set("STRING3"); _string3 = value; }
        }

        [Field("STRING4")] 
        public String String4
        {
            get { return _string4; }
            set { Set("STRING4"); _string4 = value; }
        }

        [Field("STRING5")] 
        public String String5
        {
            get { return _string5; }
            set { Set("STRING5"); _string5 = value; }
        }

        [Field("STRING6")] 
        public String String6
        {
            get { return _string6; }
            set { Set("STRING6"); _string6 = value; }
        }

        [Field("STRING7")] 
        public String String7
        {
            get { return _string7; }
            set { Set("STRING7"); _string7 = value; }
        }

        [Field("STRING8")] 
        public String String8
        {
            get { return _string8; }
            set { Set("STRING8"); _string8 = value; }
        }

        [Field("STRING9")] 
        public String String9
        {
            get { return _string9; }
            set { Set("STRING9"); _string9 = value; }
        }

        [Field("STRING10")] 
        public String String10
        {
            get { return _string10; }
            set { Set("STRING10"); _string10 = value; }
        }
        
        /// <summary>
        /// The medical-detail columns that follow are plain strings stored as given, with no length
        /// or format check in the setters.
        /// </summary>
        [Field("HOSP_CLINIC")]
        public String HospitalClinic
        {
            get { return _hospitalClinic; }
            set { Set("HOSP_CLINIC"); _hospitalClinic = value; }
        }
        
        [Field("DIAGNOSIS")]
        public String Diagnosis
        {
            get { return _diagnosis; }
            set { Set("DIAGNOSIS"); _diagnosis = value; }
        }
        
        /// <summary>
        /// PreIllness maps to PREILLNESS.
        /// </summary>
        [Field("PREILLNESS")]
        public String PreIllness
        {
            get { return _preIllness; }
            set { Set("PREILLNESS"); _preIllness = value; }
        }
        
        [Field("MEDICAL_NO")]
        public String MedicalNo
        {
            get { return _medicalNo; }
            set { Set("MEDICAL_NO"); _medicalNo = value; }
        }
        
        [Field("INSURANCE_NO")]
        public String InsuranceNo
        {
            get { return _insuranceNo; }
            set { Set("INSURANCE_NO"); _insuranceNo = value; }
        }

        /// <summary>
        /// PatientType is a free string. No set of allowed values is enforced here.
        /// </summary>
        [Field("PATIENT_TYPE")] 
        public String PatientType
        {
            get { return _patientType; }
            set { Set("PATIENT_TYPE"); _patientType = value; }
        }

        [Field("DOCTOR_NAME")]
        public String DoctorName
        {
            get { return _doctorName; }
            set { Set("DOCTOR_NAME"); _doctorName = value; }
        }

        /// <summary>
        /// ReferPanel maps to REFER_TO_PANEL and is a string, not a Boolean.
        /// </summary>
        [Field("REFER_TO_PANEL")] 
        public String ReferPanel
        {
            get { return _referPanel; }
            set { Set("REFER_TO_PANEL"); _referPanel = value; }
        }

        /// <summary>
        /// DayAllow maps to DAYALLOW. Its backing field is spelled _dayallow, in a different casing
        /// from the property.
        /// </summary>
        [Field("DAYALLOW")] 
        public String DayAllow
        {
            get { return _dayallow; }
            set { Set("DAYALLOW"); _dayallow = value; }
        }

        /// <summary>
        /// McGranted is a string, while McDays further down is a double. The two are stored
        /// separately and not kept in step.
        /// </summary>
        [Field("MC_GRANTED")]
        public String McGranted
        {
            get { return _mcGranted; }
            set { Set("MC_GRANTED"); _mcGranted = value; }
        }

        /// <summary>
        /// CreatedBy maps to ENTERED_BY, and CreatedDate below maps to APPLY_DATE. Use the column
        /// names when writing queries against these values.
        /// </summary>
        [Field("ENTERED_BY")]
        public String CreatedBy
        {
            get { return _createdBy; }
            set { Set("ENTERED_BY"); _createdBy = value; }
        }

        [Field("APPLY_DATE")]
        public DateTime? CreatedDate
        {
            get { return _createdDate; }
            set { Set("APPLY_DATE"); _createdDate = value; }
        }

        /// <summary>
        /// SubmittedBy and SubmittedDateTime are independent setters. Setting one does not stamp
        /// the other.
        /// </summary>
        [Field("SUBMITTED_BY")]
        public String SubmittedBy
        {
            get { return _submittedBy; }
            set { Set("SUBMITTED_BY"); _submittedBy = value; }
        }

        [Field("SUBMITTED_DATETIME")]
        public DateTime? SubmittedDateTime
        {
            get { return _submittedDateTime; }
            set { Set("SUBMITTED_DATETIME"); _submittedDateTime = value; }
        }

        /// <summary>
        /// ModifiedBy and ModifiedDateTime are not updated automatically when other properties
        /// change. They hold only what a caller assigns.
        /// </summary>
        [Field("MODIFIED_BY")]
        public String ModifiedBy
        {
            get { return _modifiedBy; }
            set { Set("MODIFIED_BY"); _modifiedBy = value; }
        }

        [Field("MODIFIED_DATETIME")]
        public DateTime? ModifiedDateTime
        {
            get { return _modifiedDateTime; }
            set { Set("MODIFIED_DATETIME"); _modifiedDateTime = value; }
        }

        /// <summary>
        /// Stage maps to STATUS as a nullable integer. Null here is distinct from 0.
        /// </summary>
        [Field("STATUS")] 
        public Int32? Stage
        {
            get { return _stage; }
            set { Set("STATUS"); _stage = value; }
        }

        /// <summary>
        /// CurrentSupervisor maps to CURR_SUP_NO, and CurrentStandIn below maps to CURR_STANDIN.
        /// Both are strings stored as given.
        /// </summary>
        [Field("CURR_SUP_NO")]
        public String CurrentSupervisor
        {
            get { return _currentSupervisor; }
            set { Set("CURR_SUP_NO"); _currentSupervisor = value; }
        }

        [Field("CURR_STANDIN")]
        public String CurrentStandIn
        {
            get { return _currentStandIn; }
            set { Set("CURR_STANDIN"); _currentStandIn = value; }
        }

        /// <summary>
        /// ApprovedDate is set separately from IsApproved. Neither setter changes the other.
        /// </summary>
        [Field("APPROVED_DATE")]
        public DateTime? ApprovedDate
        {
            get { return _approvedDate; }
            set { Set("APPROVED_DATE"); _approvedDate = value; }
        }

        /// <summary>
        /// ReceiptDate maps to MEDICAL_DATE, not to a receipt column, even though ReceiptNo and
        /// ReceiptAmount exist.
        /// </summary>
        [Field("MEDICAL_DATE")] 
        public DateTime? ReceiptDate
        {
            get { return _receiptDate; }
            set { Set("MEDICAL_DATE"); _receiptDate = value; }
        }

        [Field("VISIT_DATE")]
        public DateTime? VisitDate
        {
            get { return _visitDate; }
            set { Set("VISIT_DATE"); _visitDate = value; }
        }

        /// <summary>
        /// StartDate and EndDate are not checked against each other, so an EndDate earlier than
        /// StartDate is stored unchanged.
        /// </summary>
        [Field("START_DATE")]
        public DateTime? StartDate
        {
            get { return _startDate; }
            set { Set("START_DATE"); _startDate = value; }
        }

        [Field("END_DATE")]
        public DateTime? EndDate
        {
            get { return _endDate; }
            set { Set("END_DATE"); _endDate = value; }
        }
        
        /// <summary>
        /// Date1 to Date3 are generic nullable date columns that follow the same numbering rule as
        /// the string and Boolean groups.
        /// </summary>
        [Field("DATE1")]
        public DateTime? Date1
        {
            get { return _date1; }
            set { Set("DATE1"); _date1 = value; }
        }

        [Field("DATE2")]
        public DateTime? Date2
        {
            get { return _date2; }
            set { Set("DATE2"); _date2 = value; }
        }

        [Field("DATE3")]
        public DateTime? Date3
        {
            get { return _date3; }
            set { Set("DATE3"); _date3 = value; }
        }

        /// <summary>
        /// StartTime and EndTime are TimeSpan? values, separate from StartDate and EndDate.
        /// Combining a date with its time is left to callers.
        /// </summary>
        [Field("START_TIME")] 
        public TimeSpan? StartTime
        {
            get { return _startTime; }
            set { Set("START_TIME"); _startTime = value; }
        }

        [Field("END_TIME")] 
        public TimeSpan? EndTime
        {
            get { return _endTime; }
            set { Set("END_TIME"); _endTime = value; }
        }
        
        /// <summary>
        /// Time1 to Time3 map to TIMESTAMP1 to TIMESTAMP3 but are typed as TimeSpan?, not
        /// DateTime?.
        /// </summary>
        [Field("TIMESTAMP1")] 
        public TimeSpan? Time1
        {
            get { return _time1; }
            set { Set("TIMESTAMP1"); _time1 = value; }
        }

        [Field("TIMESTAMP2")] 
        public TimeSpan? Time2
        {
            get { return _time2; }
            set { Set("TIMESTAMP2"); _time2 = value; }
        }

        [Field("TIMESTAMP3")] 
        public TimeSpan? Time3
        {
            get { return _time3; }
            set { Set("TIMESTAMP3"); _time3 = value; }
        }

        /// <summary>
        /// HasAllowance maps to IS_ALLOWANCE. It is not tied to AllowanceCode: either can be set
        /// without the other.
        /// </summary>
        [Field("IS_ALLOWANCE")]
        public Boolean? HasAllowance
        {
            get { return _hasAllowance; }
            set { Set("IS_ALLOWANCE"); _hasAllowance = value; }
        }

        [Field("IS_COPIED")]
        public Boolean? IsCopied
        {
            get { return _isCopied; }
            set { Set("IS_COPIED"); _isCopied = value; }
        }

        /// <summary>
        /// IsApproved maps to CLAIM_APPROVED, and IsTransferred below maps to TRANSFER_TO_PAYROLL.
        /// </summary>
        [Field("CLAIM_APPROVED")]
        public Boolean? IsApproved
        {
            get { return _isApproved; }
            set { Set("CLAIM_APPROVED"); _isApproved = value; }
        }

        [Field("TRANSFER_TO_PAYROLL")]
        public Boolean? IsTransferred
        {
            get { return _isTransferred; }
            set { Set("TRANSFER_TO_PAYROLL"); _isTransferred = value; }
        }

        [Field("CO_PAYMENT")]
        public Boolean? CoPayment
        {
            get { return _coPayment; }
            set { Set("CO_PAYMENT"); _coPayment = value; }
        }

        /// <summary>
        /// Boolean1 to Boolean3 map to BOOLEAN1 to BOOLEAN3 and, like every flag here, accept null.
        /// </summary>
        [Field("BOOLEAN1")] 
        public Boolean? Boolean1
        {
            get { return _boolean1; }
            set { Set("BOOLEAN1"); _boolean1 = value; }
        }

        [Field("BOOLEAN2")] 
        public Boolean? Boolean2
        {
            get { return _boolean2; }
            set { Set("BOOLEAN2"); _boolean2 = value; }
        }

        [Field("BOOLEAN3")] 
        public Boolean? Boolean3
        {
            get { return _boolean3; }
            set { Set("BOOLEAN3"); _boolean3 = value; }
        }

        /// <summary>
        /// SortNo is the only integer column besides Stage and Id.
        /// </summary>
        [Field("SORT_NO")] 
        public Int32? SortNo
        {
            get { return _sortNo; }
            set { Set("SORT_NO"); _sortNo = value; }
        }

        /// <summary>
        /// ExchangeRate is stored as given, including zero or a negative value. No setter
        /// multiplies or divides by it.
        /// </summary>
        [Field("EXCHANGE_RATE")] 
        public Double? ExchangeRate
        {
            get { return _exchangeRate; }
            set { Set("EXCHANGE_RATE"); _exchangeRate = value; }
        }

        /// <summary>
        /// ForeignAmount maps to FOREIGN_CURRENCY and holds a number, not a currency code.
        /// </summary>
        [Field("FOREIGN_CURRENCY")]
        public Double? ForeignAmount
        {
            get { return _foreignAmount; }
            set { Set("FOREIGN_CURRENCY"); _foreignAmount = value; }
        }

        [Field("MILEAGE_AMOUNT")]
        public Double? MileageAmount
        {
            get { return _mileageAmount; }
            set { Set("MILEAGE_AMOUNT"); _mileageAmount = value; }
        }

        /// <summary>
        /// The amount columns from ReceiptAmount to ExceededAmount are each stored as assigned. For
        /// example, setting ReceiptAmount to 120 and GstAmount to 20 leaves ClaimAmount null until
        /// a caller sets it, because no setter derives one amount from another.
        /// </summary>
        [Field("RECEIPT_AMOUNT")]
        public Double? ReceiptAmount
        {
            get { return _receiptAmount; }
            set { Set("RECEIPT_AMOUNT"); _receiptAmount = value; }
        }

        [Field("GST_AMOUNT")]
        public Double? GstAmount
        {
            get { return _gstAmount; }
            set { Set("GST_AMOUNT"); _gstAmount = value; }
        }

        [Field("CLAIM_AMOUNT")]
        public Double? ClaimAmount
        {
            get { return _claimAmount; }
            set { Set("CLAIM_AMOUNT"); _claimAmount = value; }
        }

        /// <summary>
        /// EmployeeAmount and EmployerAmount are not checked to add up to ClaimAmount or to any
        /// other amount.
        /// </summary>
        [Field("EMPLOYEE_AMOUNT")]
        public Double? EmployeeAmount
        {
            get { return _employeeAmount; }
            set { Set("EMPLOYEE_AMOUNT"); _employeeAmount = value; }
        }

        [Field("EMPLOYER_AMOUNT")]
        public Double? EmployerAmount
        {
            get { return _employerAmount; }
            set { Set("EMPLOYER_AMOUNT"); _employerAmount = value; }
        }

        [Field("EXCEEDED_AMOUNT")]
        public Double? ExceededAmount
        {
            get { return _exceededAmount; }
            set { Set("EXCEEDED_AMOUNT"); _exceededAmount = value; }
        }

        /// <summary>
        /// EmployeePercent and EmployerPercent have no range check. Values of 50 and 0.5 are both
        /// accepted, so callers must agree on the scale, and the two percentages are not required
        /// to sum to anything.
        /// </summary>
        [Field("EMPLOYEE_PERCENT")]
        public Double? EmployeePercent
        {
            get { return _employeePercent; }
            set { Set("EMPLOYEE_PERCENT"); _employeePercent = value; }
        }

        [Field("EMPLOYER_PERCENT")]
        public Double? EmployerPercent
        {
            get { return _employerPercent; }
            set { Set("EMPLOYER_PERCENT"); _employerPercent = value; }
        }
        
        /// <summary>
        /// Currency1 to Currency10 are generic numeric columns. Despite the name, each holds a
        /// double, not a currency code.
        /// </summary>
        [Field("CURRENCY1")] 
        public Double? Currency1
        {
            get { return _currency1; }
            set { Set("CURRENCY1"); _currency1 = value; }
        }

        [Field("CURRENCY2")] 
        public Double? Currency2
        {
            get { return _currency2; }
            set { Set("CURRENCY2"); _currency2 = value; }
        }

        [Field("CURRENCY3")] 
        public Double? Currency3
        {
            get { return _currency3; }
            set { Set("CURRENCY3"); _currency3 = value; }
        }

        [Field("CURRENCY4")] 
        public Double? Currency4
        {
            get { return _currency4; }
            set { Set("CURRENCY4"); _currency4 = value; }
        }

        [Field("CURRENCY5")] 
        public Double? Currency5
        {
            get { return _currency5; }
            set { Set("CURRENCY5"); _currency5 = value; }
        }

        [Field("CURRENCY6")] 
        public Double? Currency6
        {
            get { return _currency6; }
            set { Set("CURRENCY6"); _currency6 = value; }
        }

        [Field("CURRENCY7")] 
        public Double? Currency7
        {
            get { return _currency7; }
            set { Set("CURRENCY7"); _currency7 = value; }
        }

        [Field("CURRENCY8")] 
        public Double? Currency8
        {
            get { return _currency8; }
            set { Set("CURRENCY8"); _currency8 = value; }
        }

        [Field("CURRENCY9")] 
        public Double? Currency9
        {
            get { return _currency9; }
            set { Set("CURRENCY9"); _currency9 = value; }
        }

        [Field("CURRENCY10")] 
        public Double? Currency10
        {
            get { return _currency10; }
            set { Set("CURRENCY10"); _currency10 = value; }
        }
        
        /// <summary>
        /// DayFreq, HrFreq and HrFreq1 are independent doubles. HrFreq1 is not computed from
        /// HrFreq.
        /// </summary>
        [Field("DAYFREQ")] 
        public Double? DayFreq
        {
            get { return _dayFreq; }
            set { Set("DAYFREQ"); _dayFreq = value; }
        }

        [Field("HRFREQ")] 
        public Double? HrFreq
        {
            get { return _hrFreq; }
            set { Set("HRFREQ"); _hrFreq = value; }
        }

        [Field("HRFREQ1")] 
        public Double? HrFreq1
        {
            get { return _hrFreq1; }
            set { Set("HRFREQ1"); _hrFreq1 = value; }
        }

        /// <summary>
        /// McDays maps to MC_DAYS and is a double, so fractional values such as 0.5 are allowed.
        /// </summary>
        [Field("MC_DAYS")] 
        public Double? McDays
        {
            get { return _mcDays; }
            set { Set("MC_DAYS"); _mcDays = value; }
        }

        /// <summary>
        /// OtType and OtType1 are typed as doubles, although they sit beside OtHour. They accept
        /// any numeric value.
        /// </summary>
        [Field("OTHOUR")] 
        public Double? OtHour
        {
            get { return _otHour; }
            set { Set("OTHOUR"); _otHour = value; }
        }

        [Field("OTTYPE")] 
        public Double? OtType
        {
            get { return _otType; }
            set { Set("OTTYPE"); _otType = value; }
        }

        [Field("OTTYPE1")] 
        public Double? OtType1
        {
            get { return _otType1; }
            set { Set("OTTYPE1"); _otType1 = value; }
        }

        /// <summary>
        /// TotalDays and TotalHrs are stored as assigned. They are not calculated from StartDate,
        /// EndDate, StartTime or EndTime.
        /// </summary>
        [Field("TOTAL_DAYS")] 
        public Double? TotalDays
        {
            get { return _totalDays; }
            set { Set("TOTAL_DAYS"); _totalDays = value; }
        }

        [Field("TOTAL_HRS")] 
        public Double? TotalHrs
        {
            get { return _totalHrs; }
            set { Set("TOTAL_HRS"); _totalHrs = value; }
        }

        [Field("C1")] 
        public Double? C1
        {
            get { return _c1; }
            set { Set("C1"); _c1 = value; }
        }
        
        /// <summary>
        /// ErAmount maps to ER_AMT, a separate column from EMPLOYER_AMOUNT. As an auto-property it
        /// never calls Set, so assigning it does not pass ER_AMT to the base class.
        /// </summary>
        [Field("ER_AMT")] 
        public Double? ErAmount { get; set; }

        /// <summary>
        /// ClaimDesc is an auto-property without a Set call. It is not the same as ClaimCode or
        /// MEDICAL_CODE.
        /// </summary>
        [Field("CLAIM_DESC")] 
        public String ClaimDesc { get; set; }

        /// <summary>
        /// StatusCode is a string mapped to STATUS_CODE, kept apart from the integer Stage mapped
        /// to STATUS. As an auto-property it never calls Set.
        /// </summary>
        [Field("STATUS_CODE")] 
        public String StatusCode { get; set; }
    }
}
