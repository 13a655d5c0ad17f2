/*
 * Maps PAY_GROUP_DTL rows keyed by ID. Each setter passes its column name to Set before storing;
 * string columns start empty, while number and date columns start null.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared2.Entities
{
    /// <summary>
    /// A row of PAY_GROUP_DTL.
    /// </summary>
    public class PayGroupDetailEntity : BaseEntity
    {
        private const string _table = "PAY_GROUP_DTL";
        private const string _key = "ID";

        public PayGroupDetailEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }

        /// <summary>
        /// LinkId is a nullable int, so an unset link reads null rather than zero.
        /// </summary>
        private int? _linkId;
        [Field("LINK_ID")]
        public int? LinkId { get => _linkId; set { Set("LINK_ID"); _linkId = value; } }

        private string _comId = string.Empty;
        [Field("COM_ID")]
        public string ComId { get => _comId; set { Set("COM_ID"); _comId = value; } }

        private string _code = string.Empty;
        [Field("CODE")]
        public string Code { get => _code; set { Set("CODE"); _code = value; } }

        private string _period = string.Empty;
        [Field("PERIOD")]
        public string Period { get => _period; set { Set("PERIOD"); _period = value; } }

        /// <summary>
        /// START_DATE, MID_DATE and END_DATE are independent nullable values; nothing in this class
        /// orders them or checks them against PERIOD.
        /// </summary>
        private DateTime? _startDate;
        [Field("START_DATE")]
        public DateTime? StartDate { get => _startDate; set { Set("START_DATE"); _startDate = value; } }

        private DateTime? _midDate;
        [Field("MID_DATE")]
        public DateTime? MidDate { get => _midDate; set { Set("MID_DATE"); _midDate = value; } }

        private DateTime? _endDate;
        [Field("END_DATE")]
        public DateTime? EndDate { get => _endDate; set { Set("END_DATE"); _endDate = value; } }

        /// <summary>
        /// MID_DAYS, END_DAYS and FULL_DAYS are doubles, so fractional counts such as 0.5 are kept,
        /// and null stays distinct from 0.
        /// </summary>
        private double? _midDays;
        [Field("MID_DAYS")]
        public double? MidDays { get => _midDays; set { Set("MID_DAYS"); _midDays = value; } }

        private double? _endDays;
        [Field("END_DAYS")]
        public double? EndDays { get => _endDays; set { Set("END_DAYS"); _endDays = value; } }

        private double? _fullDays;
        [Field("FULL_DAYS")]
        public double? FullDays { get => _fullDays; set { Set("FULL_DAYS"); _fullDays = value; } }
    }
}
