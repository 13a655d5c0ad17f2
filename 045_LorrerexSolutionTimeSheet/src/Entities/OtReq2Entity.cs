/*
 * Maps one request row to table columns: employee, times, date, requested and break hours, status,
 * approval data, stage and migrate flag. Mapped setters call Set with their column before storing.
 * EmpName, ApprovedByName, TimeInSpan, TimeOutSpan and IsSum are kept on the object only and never
 * call Set. Total, IsSubmitted, IsApproved and IsRejected are worked out on each read from the
 * stored hours and Status, so they change as soon as those properties are set.
 */
using System;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.TimeSheet.Entities
{
    /// <summary>
    /// Row of BRIRENEX_TRANS_REQ, the same table and key as OtReqEntity. Here Status holds the single
    /// letters "A" or "R" and a STAGE column takes the place of the supervisor and level columns.
    /// </summary>
    public class OtReq2Entity : BaseEntity
    {
        #region Constructors

        private const string _table = "BRIRENEX_TRANS_REQ";
        private const string _key = "ID";

        public OtReq2Entity()
            : base("BRIRENEX_TRANS_REQ", "ID")
        {
            // TimeInSpan and TimeOutSpan start at zero rather than null. They carry no Field
            // attribute and are not tracked through Set.
            this.TimeInSpan = new TimeSpan(0, 0, 0, 0);
            this.TimeOutSpan = new TimeSpan(0, 0, 0, 0);
        }

        #endregion

        #region Variables

        private int? _id;
        /// <summary>
        /// Text fields such as EmpNo, Remark and WorkGroup start as empty strings, while Status
        /// starts null. IsSubmitted treats a null or an empty Status alike, as not submitted.
        /// </summary>
        private string _empNo = string.Empty;
        private TimeSpan? _timeIn;
        private TimeSpan? _timeOut;
        private DateTime? _date;
        private string _remark = string.Empty;
        private string _supRemark = string.Empty;
        private double? _reqHrs;
        private double? _reqTiHrs;
        private double? _breakHrs;
        private double? _breakTiHrs;
        private string _status;
        private double? _deductedHrs;
        private string _shiftCode = string.Empty;
        private string _workGroup = string.Empty;

        private string _submittedBy = string.Empty;
        private DateTime? _submittedDate;
        private string _approvedBy = string.Empty;
        private DateTime? _approvedDate;

        private int? _stage;
        /// <summary>
        /// Migrate is a non-nullable bool, so a new entity holds false until the setter runs.
        /// </summary>
        private bool _migrate;

        #endregion

        #region Public Properties

        [Field("ID", true, "Id", 0)]
        public int? Id
        {
            get { return _id; }
            // Set(_key) marks the ID column, the same name the constructor passes as the key.
            set { Set(_key); _id = value; }
        }

        /// <summary>
        /// EmpName is a plain auto-property with no Set call, and its attribute is flagged
        /// ReadOnly.
        /// </summary>
        [Field("EMP_NAME", false, ReadOnly = true)]
        public string EmpName { get; set; }

        [Field("EMP_NO", true, "Employee No", 1)]
        public string EmpNo
        {
            get { return _empNo; }
            set { Set("EMP_NO"); _empNo = value; }
        }

        [Field("TIMEIN", true)]
        public TimeSpan? TimeIn
        {
            get { return _timeIn; }
            set { Set("TIMEIN"); _timeIn = value; }
        }

        [Field("TIMEOUT", true)]
        public TimeSpan? TimeOut
        {
            get { return _timeOut; }
            set { Set("TIMEOUT"); _timeOut = value; }
        }

        [Field("DATE", true, "Date", 2)]
        public DateTime? Date
        {
            get { return _date; }
            set { Set("DATE"); _date = value; }
        }

        [Field("REMARK", true)]
        public string Remark
        {
            get { return _remark; }
            set { Set("REMARK"); _remark = value; }
        }

        [Field("SUP_REMARK", true)]
        public string SupRemark
        {
            get { return _supRemark; }
            set { Set("SUP_REMARK"); _supRemark = value; }
        }

        [Field("REQ_HRS", true)]
        public double? ReqHrs
        {
            get { return _reqHrs; }
            set { Set("REQ_HRS"); _reqHrs = value; }
        }

        [Field("REQ_TI_HRS", true)]
        public double? ReqTiHrs
        {
            get { return _reqTiHrs; }
            set { Set("REQ_TI_HRS"); _reqTiHrs = value; }
        }

        [Field("BK_HRS", true)]
        public double? BreakHrs
        {
            get { return _breakHrs; }
            set { Set("BK_HRS"); _breakHrs = value; }
        }

        [Field("BK_TI_HRS", true)]
        public double? BreakTiHrs
        {
            get { return _breakTiHrs; }
            set { Set("BK_TI_HRS"); _breakTiHrs = value; }
        }

        [Field("STATUS", true)]
        public string Status
        {
            get { return _status; }
            set { Set("STATUS"); _status = value; }
        }

        [Field("DED_HRS", true)]
        public double? DeductedHrs
        {
            get { return _deductedHrs; }
            set { Set("DED_HRS"); _deductedHrs = value; }
        }

        [Field("SHIFT", true)]
        public string ShiftCode
        {
            get { return _shiftCode; }
            set { Set("SHIFT"); _shiftCode = value; }
        }

        [Field("WORKGROUP", true)]
        public string WorkGroup
        {
            get { return _workGroup; }
            set { Set("WORKGROUP"); _workGroup = value; }
        }

        [Field("SUBMITTED_BY", true)]
        public string SubmittedBy
        {
            get { return _submittedBy; }
            set { Set("SUBMITTED_BY"); _submittedBy = value; }
        }

        [Field("SUBMITTED_DATE", true)]
        public DateTime? SubmittedDate
        {
            get { return _submittedDate; }
            set { Set("SUBMITTED_DATE"); _submittedDate = value; }
        }

        [Field("APPROVED_BY", true)]
        public string ApprovedBy
        {
            get { return _approvedBy; }
            set { Set("APPROVED_BY"); _approvedBy = value; }
        }

        /// <summary>
        /// ApprovedByName has no Field attribute and no Set call, so it lives only on the object.
        /// </summary>
        public string ApprovedByName { get; set; }

        [Field("APPROVED_DATE", true)]
        public DateTime? ApprovedDate { get { return _approvedDate; } set { Set("APPROVED_DATE");  _approvedDate = value; } }

        /// <summary>
        /// Stage is nullable, so a new entity holds no stage until the setter runs.
        /// </summary>
        [Field("STAGE", true)]
        public int? Stage { get { return _stage; } set { Set("STAGE"); _stage = value; } }

        [Field("MIGRATE", true)]
        public bool Migrate { get { return _migrate; } set { Set("MIGRATE");  _migrate = value; } }

        public TimeSpan? TimeInSpan { get; set; }

        public TimeSpan? TimeOutSpan { get; set; }

        public double Total
        {
            // Missing hours count as zero. ReqHrs 2.5 with ReqTiHrs null gives 2.5, and both null
            // gives 0.
            get { return (ReqHrs.HasValue ? ReqHrs.Value : 0) + (ReqTiHrs.HasValue ? ReqTiHrs.Value : 0); }
        }

        public bool IsSubmitted
        {
            // Any non-empty Status other than exactly "R" counts as submitted. "A" gives true, "R"
            // gives false, and null or "" gives false.
            get { return !String.IsNullOrEmpty(Status) && !IsRejected; }
        }

        public bool IsApproved
        {
            // Interpolating Status turns null into "", so the comparison never throws. The match
            // is exact and case-sensitive, so "a" or "Approved" does not count as approved.
            get { return ($"{Status}").Equals("A"); }
        }

        public bool IsRejected
        {
            // This is the same exact, case-sensitive test as IsApproved, against "R", and a null
            // Status gives false.
            get { return ($"{Status}").Equals("R"); }
        }

        public bool IsSum { get; set; }

        #endregion
    }
}
