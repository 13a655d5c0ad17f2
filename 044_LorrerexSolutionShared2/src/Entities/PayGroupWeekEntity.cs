/*
 * Maps PAY_GROUP_WEEK rows keyed by ID, with one string column per weekday from MON through SUN.
 * Each setter passes its column name to Set before storing.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared2.Entities
{
    /// <summary>
    /// A row of PAY_GROUP_WEEK.
    /// </summary>
    public class PayGroupWeekEntity : BaseEntity
    {
        private const string _table = "PAY_GROUP_WEEK";
        private const string _key = "ID";

        public PayGroupWeekEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }

        /// <summary>
        /// Day values start as empty strings, so a day never set reads "" rather than null.
        /// </summary>
        private string _mon = string.Empty;
        [Field("MON")]
        public string Mon { get => _mon; set { Set("MON"); _mon = value; } }

        private string _tue = string.Empty;
        [Field("TUE")]
        public string Tue { get => _tue; set { Set("TUE"); _tue = value; } }

        private string _wed = string.Empty;
        [Field("WED")]
        public string Wed { get => _wed; set { Set("WED"); _wed = value; } }

        private string _thu = string.Empty;
        [Field("THU")]
        public string Thu { get => _thu; set { Set("THU"); _thu = value; } }

        private string _fri = string.Empty;
        [Field("FRI")]
        public string Fri { get => _fri; set { Set("FRI"); _fri = value; } }

        private string _sat = string.Empty;
        [Field("SAT")]
        public string Sat { get => _sat; set { Set("SAT"); _sat = value; } }

        /// <summary>
        /// PayGroupWeekHandler.GetEntities returns these rows for the caller's company in SortNo
        /// order.
        /// </summary>
        private string _sun = string.Empty;
        [Field("SUN")]
        public string Sun { get => _sun; set { Set("SUN"); _sun = value; } }
    }
}
