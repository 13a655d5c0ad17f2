/*
 * Maps one LEAV_TRX row, a leave line carrying a single DATE, with an AUTOINC identity key and a
 * LinkId stored in the ID column. It also holds the transaction id, employee code, leave code,
 * AM/PM marker, day and hour amounts, status, ETC_LINK, year, month and period. Strings default to
 * string.Empty and numbers and dates to null. All setters except Id's call Set with their column
 * name first.
 */
using System;
using Lorrerex.Misc.Attributes;
using Lorrerex.Shared.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of LEAV_TRX.
    /// </summary>
    public class LeaveDetailsEntity : BaseEntity
    {
        private const string _table = "LEAV_TRX";
        /// <summary>
        /// The key is AUTOINC, the identity column behind Id, not the ID column that LinkId uses.
        /// </summary>
        private const string _key = "AUTOINC";

        public LeaveDetailsEntity() : base(_table, _key) { }

        [Field("AUTOINC")] [IsIdentity]
        public int? Id { get; set; }

        private int? _linkId;
        /// <summary>
        /// LinkId maps to the ID column, so in this table ID is an ordinary field and not the key.
        /// </summary>
        [Field("ID")]
        public int? LinkId { get => _linkId; set { Set("ID"); _linkId = value; } }

        private int? _trnId;
        [Field("TRN_ID")]
        public int? TrnId { get => _trnId; set { Set("TRN_ID"); _trnId = value; } }

        private string _empNo = string.Empty;
        /// <summary>
        /// EmpNo maps to EMPCODE here, whereas several other entities use EMP_NO.
        /// </summary>
        [Field("EMPCODE")]
        public string EmpNo { get => _empNo; set { Set("EMPCODE"); _empNo = value; } }

        private string _leaveCode = string.Empty;
        [Field("LEAVE_CODE")]
        public string LeaveCode { get => _leaveCode; set { Set("LEAVE_CODE"); _leaveCode = value; } }

        private DateTime? _date;
        [Field("DATE")]
        public DateTime? Date { get => _date; set { Set("DATE"); _date = value; } }

        private string _amPm = string.Empty;
        [Field("AM_PM")]
        public string AmPm { get => _amPm; set { Set("AM_PM"); _amPm = value; } }

        /// <summary>
        /// Day and Hour are nullable doubles, so fractional amounts such as 0.5 fit and null stays
        /// distinct from 0.
        /// </summary>
        private double? _day;
        [Field("DAY")]
        public double? Day { get => _day; set { Set("DAY"); _day = value; } }

        private double? _hour;
        [Field("HOUR")]
        public double? Hour { get => _hour; set { Set("HOUR"); _hour = value; } }

        private string _status = string.Empty;
        [Field("STATUS")]
        public string Status { get => _status; set { Set("STATUS"); _status = value; } }

        private string _etcLink = string.Empty;
        [Field("ETC_LINK")]
        public string EtcLink { get => _etcLink; set { Set("ETC_LINK"); _etcLink = value; } }

        /// <summary>
        /// Year and Month are stored as separate nullable ints next to Date, and nothing here keeps
        /// them consistent with it.
        /// </summary>
        private int? _year;
        [Field("YEAR")]
        public int? Year { get => _year; set { Set("YEAR"); _year = value; } }

        private int? _month;
        [Field("MONTH")]
        public int? Month { get => _month; set { Set("MONTH"); _month = value; } }

        private string _period = string.Empty;
        [Field("PERIOD")]
        public string Period { get => _period; set { Set("PERIOD"); _period = value; } }
    }
}
