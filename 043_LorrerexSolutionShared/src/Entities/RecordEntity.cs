/*
 * Maps one LOG_RECORD row onto typed properties: identifiers, module, user and location details,
 * an action, a table name, a date and time, and three key columns. Every setter except Id's calls
 * Set with its Field column name and then stores the value, and string fields start empty rather
 * than null.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of LOG_RECORD.
    /// </summary>
    public class RecordEntity : BaseEntity
    {
        private const string _table = "LOG_RECORD";
        private const string _key = "ID";

        public RecordEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }

        /// <summary>
        /// RecordId is a nullable int held apart from Id, so the two values are independent.
        /// </summary>
        private int? _recordId;
        [Field("RECORD_ID")]
        public int? RecordId { get => _recordId; set { Set("RECORD_ID"); _recordId = value; } }

        private string _module = string.Empty;
        [Field("MODULE")]
        public string Module { get => _module; set { Set("MODULE"); _module = value; } }

        /// <summary>
        /// LoginId is stored in column USER_ID, so queries on this table must use USER_ID, not
        /// LOGIN_ID.
        /// </summary>
        private string _loginId = string.Empty;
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

        private string _tableName = string.Empty;
        [Field("TABLE_NAME")]
        public string TableName { get => _tableName; set { Set("TABLE_NAME"); _tableName = value; } }

        /// <summary>
        /// Date and time of day live in two columns, DATE as a DateTime? and TIME as a TimeSpan?,
        /// and both stay null until assigned.
        /// </summary>
        private DateTime? _date;
        [Field("DATE")]
        public DateTime? Date { get => _date; set { Set("DATE"); _date = value; } }

        private TimeSpan? _time;
        [Field("TIME")]
        public TimeSpan? Time { get => _time; set { Set("TIME"); _time = value; } }

        /// <summary>
        /// Key1 to Key3 are three separate string columns, each starting empty.
        /// </summary>
        private string _key1 = string.Empty;
        [Field("KEY1")]
        public string Key1 { get => _key1; set { Set("KEY1"); _key1 = value; } }

        private string _key2 = string.Empty;
        [Field("KEY2")]
        public string Key2 { get => _key2; set { Set("KEY2"); _key2 = value; } }

        private string _key3 = string.Empty;
        [Field("KEY3")]
        public string Key3 { get => _key3; set { Set("KEY3"); _key3 = value; } }
    }
}
