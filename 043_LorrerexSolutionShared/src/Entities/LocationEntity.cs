/*
 * Maps a LOG_LOCATION row recording module, user id, employee number, location, action, result,
 * IP, date and time under an ID key. Strings default to string.Empty, and every setter except Id's
 * calls Set with its column name first.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of LOG_LOCATION.
    /// </summary>
    public class LocationEntity : BaseEntity
    {
        private const string _table = "LOG_LOCATION";
        private const string _key = "ID";

        public LocationEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }

        private string _module = string.Empty;
        [Field("MODULE")]
        public string Module { get => _module; set { Set("MODULE"); _module = value; } }

        /// <summary>
        /// LoginId maps to the USER_ID column, so the property and column names differ.
        /// </summary>
        private string _loginId = string.Empty;
        [Field("USER_ID")]
        public string LoginId { get => _loginId; set { Set("USER_ID"); _loginId = value; } }

        private string _empNo = string.Empty;
        [Field("EMP_NO")]
        public string EmpNo { get => _empNo; set { Set("EMP_NO"); _empNo = value; } }

        private string _location = string.Empty;
        [Field("LOCATION")]
        public string Location { get => _location; set { Set("LOCATION"); _location = value; } }

        private string _action = string.Empty;
        [Field("ACTION")]
        public string Action { get => _action; set { Set("ACTION"); _action = value; } }

        private string _result = string.Empty;
        [Field("RESULT")]
        public string Result { get => _result; set { Set("RESULT"); _result = value; } }

        private string _ip = string.Empty;
        [Field("IP")]
        public string Ip { get => _ip; set { Set("IP"); _ip = value; } }

        /// <summary>
        /// Date and Time are separate columns; when both are set, Date.Value.Date + Time.Value
        /// yields one DateTime, for example midnight plus 14:30:00 gives 14:30 that day.
        /// </summary>
        private DateTime? _date;
        [Field("DATE")]
        public DateTime? Date { get => _date; set { Set("DATE"); _date = value; } }

        /// <summary>
        /// Time is a nullable TimeSpan, so it holds a time of day and no date.
        /// </summary>
        private TimeSpan? _time;
        [Field("TIME")]
        public TimeSpan? Time { get => _time; set { Set("TIME"); _time = value; } }
    }
}
