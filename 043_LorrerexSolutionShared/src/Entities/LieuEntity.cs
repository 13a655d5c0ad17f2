/*
 * Maps an EMPLIEU row with its ID key, the linked row id, employee number, leave code, leave date,
 * day and hour amounts, expiry date, approval, ADJU_TYPE and reference. String fields default to
 * string.Empty, and every setter except Id's calls Set with its column name before storing.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A time-in-lieu credit, a row of EMPLIEU; LinkId is the time-sheet row it came from.
    /// </summary>
    public class LieuEntity : BaseEntity
    {
        private const string _table = "EMPLIEU";
        private const string _key = "ID";

        public LieuEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }

        /// <summary>
        /// LinkId uses the LINK_ID column, whereas LeaveDetailsEntity keeps its link in ID.
        /// </summary>
        private int? _linkId;
        [Field("LINK_ID")]
        public int? LinkId { get => _linkId; set { Set("LINK_ID"); _linkId = value; } }

        private string _empNo = string.Empty;
        [Field("EMP_NO")]
        public string EmpNo { get => _empNo; set { Set("EMP_NO"); _empNo = value; } }

        private string _leaveCode = string.Empty;
        [Field("LEAVE_CODE")]
        public string LeaveCode { get => _leaveCode; set { Set("LEAVE_CODE"); _leaveCode = value; } }

        private DateTime? _leaveDate;
        [Field("LEAVE_DATE")]
        public DateTime? LeaveDate { get => _leaveDate; set { Set("LEAVE_DATE"); _leaveDate = value; } }

        /// <summary>
        /// LvDay and LvHour are non-nullable doubles, unlike Day and Hour in LeaveDetailsEntity, so
        /// an unassigned amount reads 0 and null cannot be held.
        /// </summary>
        private double _lvDay;
        [Field("LVDAY")]
        public double LvDay { get => _lvDay; set { Set("LVDAY"); _lvDay = value; } }

        private double _lvHour;
        [Field("LVHOUR")]
        public double LvHour { get => _lvHour; set { Set("LVHOUR"); _lvHour = value; } }

        /// <summary>
        /// ExpiredDate is nullable, and nothing in this class compares it with LeaveDate.
        /// </summary>
        private DateTime? _expiredDate;
        [Field("EXPIRED_DATE")]
        public DateTime? ExpiredDate { get => _expiredDate; set { Set("EXPIRED_DATE"); _expiredDate = value; } }

        private string _approval = string.Empty;
        [Field("APPROVAL")]
        public string Approval { get => _approval; set { Set("APPROVAL"); _approval = value; } }

        private string _adjuType = string.Empty;
        [Field("ADJU_TYPE")]
        public string AdjuType { get => _adjuType; set { Set("ADJU_TYPE"); _adjuType = value; } }

        private string _reference = string.Empty;
        [Field("REFERENCE")]
        public string Reference { get => _reference; set { Set("REFERENCE"); _reference = value; } }
    }
}
