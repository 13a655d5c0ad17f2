/*
 * Maps one EMPLEAVE row: an AUTOINC identity key plus the transaction id, employee code, leave
 * code, start date, AM/PM marker, status and ETC_LINK columns. Strings default to string.Empty,
 * and every setter except Id's calls Set with its column name before storing.
 */
using System;
using Lorrerex.Misc.Attributes;
using Lorrerex.Shared.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of EMPLEAVE.
    /// </summary>
    public class LeaveEntity : BaseEntity
    {
        private const string _table = "EMPLEAVE";
        /// <summary>
        /// AUTOINC is both the key given to BaseEntity and the IsIdentity column behind Id.
        /// </summary>
        private const string _key = "AUTOINC";

        public LeaveEntity() : base(_table, _key) { }

        [Field("AUTOINC")] [IsIdentity]
        public int? Id { get; set; }

        private int? _trnId;
        [Field("TRN_ID")]
        public int? TrnId { get => _trnId; set { Set("TRN_ID"); _trnId = value; } }

        private string _empNo = string.Empty;
        /// <summary>
        /// EmpNo maps to EMPCODE, the same column name LeaveDetailsEntity uses.
        /// </summary>
        [Field("EMPCODE")]
        public string EmpNo { get => _empNo; set { Set("EMPCODE"); _empNo = value; } }

        private string _leaveCode = string.Empty;
        [Field("LEAVE_CODE")]
        public string LeaveCode { get => _leaveCode; set { Set("LEAVE_CODE"); _leaveCode = value; } }

        private DateTime? _startDate;
        [Field("START_DATE")]
        public DateTime? StartDate { get => _startDate; set { Set("START_DATE"); _startDate = value; } }

        private string _amPm = string.Empty;
        [Field("AM_PM")]
        public string AmPm { get => _amPm; set { Set("AM_PM"); _amPm = value; } }

        private string _status = string.Empty;
        [Field("STATUS")]
        public string Status { get => _status; set { Set("STATUS"); _status = value; } }

        private string _etcLink = string.Empty;
        [Field("ETC_LINK")]
        public string EtcLink { get => _etcLink; set { Set("ETC_LINK"); _etcLink = value; } }
    }
}
