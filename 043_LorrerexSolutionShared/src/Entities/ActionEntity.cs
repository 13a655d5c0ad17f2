/*
 * Holds one LOG_ACTION row keyed by ID: who acted (login, employee number, role), from where
 * (location, IP), what was done, and when. Each mapped setter calls Set with its column name
 * before storing the value, and strings start empty rather than null.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of LOG_ACTION.
    /// </summary>
    public class ActionEntity : BaseEntity
    {
        private const string _table = "LOG_ACTION";
        private const string _key = "ID";

        public ActionEntity() : base(_table, _key) { }

        /// <summary>
        /// Id has no backing field, so assigning it does not call Set.
        /// </summary>
        [Field("ID")]
        public int? Id { get; set; }

        private string _module = string.Empty;
        [Field("MODULE")]
        public string Module { get => _module; set { Set("MODULE"); _module = value; } }

        private string _loginId = string.Empty;
        /// <summary>
        /// The property is LoginId, but the column it maps and records through Set is USER_ID.
        /// </summary>
        [Field("USER_ID")]
        public string LoginId { get => _loginId; set { Set("USER_ID"); _loginId = value; } }

        private string _empNo = string.Empty;
        [Field("EMP_NO")]
        public string EmpNo { get => _empNo; set { Set("EMP_NO"); _empNo = value; } }

        private string _role = string.Empty;
        [Field("ROLE")]
        public string Role { get => _role; set { Set("ROLE"); _role = value; } }

        private string _location = string.Empty;
        [Field("LOCATION")]
        public string Location { get => _location; set { Set("LOCATION"); _location = value; } }

        private string _action = string.Empty;
        [Field("ACTION")]
        public string Action { get => _action; set { Set("ACTION"); _action = value; } }

        private string _ip = string.Empty;
        [Field("IP")]
        public string Ip { get => _ip; set { Set("IP"); _ip = value; } }

        /// <summary>
        /// The moment is split into two nullable columns, DATE and TIME, and each is set apart;
        /// both stay null until assigned.
        /// </summary>
        private DateTime? _date;
        [Field("DATE")]
        public DateTime? Date { get => _date; set { Set("DATE"); _date = value; } }

        private TimeSpan? _time;
        [Field("TIME")]
        public TimeSpan? Time { get => _time; set { Set("TIME"); _time = value; } }

        private string _key1 = string.Empty;
        [Field("KEY1")]
        public string Key1 { get => _key1; set { Set("KEY1"); _key1 = value; } }
    }
}
