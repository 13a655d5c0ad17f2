/*
 * Maps a request row to table columns: up to four supervisor numbers, an approval level, a link id
 * and the usual times, hours and status. It adds an approval flow and shift details that are kept
 * only on the object. Status, Level and Flow drive the derived flags. IsSubmitted and IsRejected
 * read Status, IsProcessing adds Level, and IsEditable combines IsSubmitted with the flow's
 * approver checks when access is "sup". ShiftItem, declared alongside, is a plain holder for one
 * shift's times.
 */
using System;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.TimeSheet.Items;

namespace Lorrerex.Solution.TimeSheet.Entities
{
    /// <summary>
    /// Row of BRIRENEX_TRANS_REQ carrying up to four supervisors and an approval level. Status here is
    /// read by prefix ("Approved...", "Rejected...") rather than by the single letters used in
    /// OtReq2Entity.
    /// </summary>
    public class OtReqEntity : BaseEntity
    {
        #region Constructors

        private const string _table = "BRIRENEX_TRANS_REQ";
        private const string _key = "ID";

        public OtReqEntity()
            : base("BRIRENEX_TRANS_REQ", "ID")
        {
            // Creating Flow here lets IsEditable call IsNextApprover and IsCurrentApprover
            // directly on a new entity, unless the property is later set to null.
            this.Flow = new Items.OtReqFlowItem();
            this.TimeInSpan = new TimeSpan(0, 0, 0, 0);
            this.TimeOutSpan = new TimeSpan(0, 0, 0, 0);
        }

        #endregion

        #region Variables

        private int? _id;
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
        private string _sup1 = string.Empty;
        private string _sup1Name = string.Empty;
        private string _sup2 = string.Empty;
        private string _sup2Name = string.Empty;
        private string _sup3 = string.Empty;
        private string _sup3Name = string.Empty;
        private string _sup4 = string.Empty;
        private string _sup4Name = string.Empty;
        /// <summary>
        /// Level starts null, and IsProcessing treats null the same as 0.
        /// </summary>
        private int? _level;
        private string _submittedBy = string.Empty;
        private DateTime? _submittedDate;
        private string _approvedBy = string.Empty;
        private DateTime? _approvedDate;

        #endregion

        #region Public Properties

        [Field("ID", true, "Id", 0)]
        public int? Id
        {
            get { return _id; }
            // Set(_key) records the ID column as changed.
            set { Set(_key); _id = value; }
        }

        /// <summary>
        /// LinkedId is an auto-property, so assigning it does not call Set and is not marked as a
        /// changed column.
        /// </summary>
        [Field("LINK_ID", true)]
        public int? LinkedId
        {
            get; set;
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

        [Field("SUP1", true)]
        public string Sup1
        {
            get { return _sup1; }
            set { Set("SUP1"); _sup1 = value; }
        }

        /// <summary>
        /// Sup1Name to Sup4Name record a *_NAME column through Set but carry no Field attribute.
        /// </summary>
        public string Sup1Name
        {
            get { return _sup1Name; }
            set { Set("SUP1_NAME"); _sup1Name = value; }
        }

        [Field("SUP2", true)]
        public string Sup2
        {
            get { return _sup2; }
            set { Set("SUP2"); _sup2 = value; }
        }

        public string Sup2Name
        {
            get { return _sup2Name; }
            set { Set("SUP2_NAME"); _sup2Name = value; }
        }

        [Field("SUP3", true)]
        public string Sup3
        {
            get { return _sup3; }
            set { Set("SUP3"); _sup3 = value; }
        }

        public string Sup3Name
        {
            get { return _sup3Name; }
            set { Set("SUP3_NAME"); _sup3Name = value; }
        }

        [Field("SUP4", true)]
        public string Sup4
        {
            get { return _sup4; }
            set { Set("SUP4"); _sup4 = value; }
        }

        public string Sup4Name
        {
            get { return _sup4Name; }
            set { Set("SUP4_NAME"); _sup4Name = value; }
        }

        [Field("LEVEL", true)]
        public int? Level
        {
            get { return _level; }
            set { Set("LEVEL"); _level = value; }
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

        [Field("APPROVED_DATE", true)]
        public DateTime? ApprovedDate { get { return _approvedDate; } set { Set("APPROVED_DATE");  _approvedDate = value; } }

        public TimeSpan? TimeInSpan { get; set; }

        public TimeSpan? TimeOutSpan { get; set; }

        public double Total
        {
            // Missing hours count as zero. ReqHrs null with ReqTiHrs 1.5 gives 1.5, and both null
            // gives 0.
            get { return (ReqHrs.HasValue ? ReqHrs.Value : 0) + (ReqTiHrs.HasValue ? ReqTiHrs.Value : 0); }
        }

        /// <summary>
        /// IsCrossNight is a plain flag with no column mapping or Set call.
        /// </summary>
        public bool IsCrossNight { get; set; }
        public bool IsSubmitted
        {
            // Any non-empty Status not starting with "Rejected" counts as submitted. "Approved by
            // level 1" gives true, "Rejected" gives false, and null gives false.
            get { return !String.IsNullOrEmpty(Status) && !IsRejected; }
        }

        public bool IsApproved
        {
            // Interpolation turns a null Status into "", so StartsWith never sees null. "Approved"
            // itself and any longer text beginning with it both count.
            get { return ($"{Status}").StartsWith("Approved"); }
        }

        public bool IsRejected
        {
            get { return ($"{Status}").StartsWith("Rejected"); }
        }

        public bool IsProcessing
        {
            get
            {
                // A null or zero Level yields false even for a submitted request. Status "Pending"
                // with Level 2 gives true, and the same Status with Level 0 gives false.
                return IsSubmitted && (Level.HasValue ? Level.Value > 0 : false);
            }
        }

        public OtReqFlowItem Flow { get; set; }

        public bool IsSum { get; set; }

        /// <summary>
        /// Access strings are compared exactly, so "HR" or "Sup" falls through to false. "hr" and
        /// "entry" always allow editing. "sup" allows it only for a submitted request where Flow
        /// reports empNo as the current or next approver.
        /// </summary>
        public bool IsEditable(string access, string empNo)
        {
            if (access == "hr")
                return true;

            if (access == "sup")
                return IsSubmitted && (Flow.IsNextApprover(empNo) || Flow.IsCurrentApprover(empNo));

            if (access == "entry")
                return true;

            return false;
        }

        /// <summary>
        /// Shift is not mapped and is not created by the constructor, so it stays null until
        /// assigned.
        /// </summary>
        public ShiftItem Shift { get; set; }

        #endregion
    }

    /// <summary>
    /// Plain data holder for a shift code, its work group and four times. It has no column mapping
    /// or change tracking.
    /// </summary>
    public class ShiftItem
    {
        public string Shift { get; set; }
        public string WorkGroup { get; set; }
        public TimeSpan? TimeIn { get; set; }
        public TimeSpan? TimeOut { get; set; }
        public TimeSpan? OtStartTime { get; set; }
        public TimeSpan? Day2Breakline { get; set; }
    }
}
