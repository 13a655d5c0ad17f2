/*
 * Maps a CFG_NOTIFY row keyed by ID. It holds module, value, flow, role and action columns along
 * with MAIL_VALUE and LAYOUT_VALUE. It also has CUSTOM_KEY, NAME_SPACE, ROUTE_TABLE, ROW_FILTER,
 * SQL_DATA and SQL_VARIABLE columns. Every field is a string that starts as string.Empty. Every
 * setter except Id's calls Set with its column name before storing.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of CFG_NOTIFY.
    /// </summary>
    public class NotifyEntity : BaseEntity
    {
        private const string _table = "CFG_NOTIFY";
        private const string _key = "ID";

        public NotifyEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }

        private string _module = string.Empty;
        [Field("MODULE")]
        public string Module { get => _module; set { Set("MODULE"); _module = value; } }

        /// <summary>
        /// Value, MailValue and LayoutValue are three separate text columns, and nothing here
        /// derives one from another.
        /// </summary>
        private string _value = string.Empty;
        [Field("VALUE")]
        public string Value { get => _value; set { Set("VALUE"); _value = value; } }

        private string _flow = string.Empty;
        [Field("FLOW")]
        public string Flow { get => _flow; set { Set("FLOW"); _flow = value; } }

        private string _role = string.Empty;
        [Field("ROLE")]
        public string Role { get => _role; set { Set("ROLE"); _role = value; } }

        private string _action = string.Empty;
        [Field("ACTION")]
        public string Action { get => _action; set { Set("ACTION"); _action = value; } }

        private string _mailValue = string.Empty;
        [Field("MAIL_VALUE")]
        public string MailValue { get => _mailValue; set { Set("MAIL_VALUE"); _mailValue = value; } }

        private string _layoutValue = string.Empty;
        [Field("LAYOUT_VALUE")]
        public string LayoutValue { get => _layoutValue; set { Set("LAYOUT_VALUE"); _layoutValue = value; } }

        /// <summary>
        /// CustomKey, NameSpace and RouteTable are plain strings that this class does not check.
        /// </summary>
        private string _customKey = string.Empty;
        [Field("CUSTOM_KEY")]
        public string CustomKey { get => _customKey; set { Set("CUSTOM_KEY"); _customKey = value; } }

        private string _nameSpace = string.Empty;
        [Field("NAME_SPACE")]
        public string NameSpace { get => _nameSpace; set { Set("NAME_SPACE"); _nameSpace = value; } }

        private string _routeTable = string.Empty;
        [Field("ROUTE_TABLE")]
        public string RouteTable { get => _routeTable; set { Set("ROUTE_TABLE"); _routeTable = value; } }

        /// <summary>
        /// RowFilter is kept as raw text and is not parsed here.
        /// </summary>
        private string _rowFilter = string.Empty;
        [Field("ROW_FILTER")]
        public string RowFilter { get => _rowFilter; set { Set("ROW_FILTER"); _rowFilter = value; } }

        /// <summary>
        /// SqlData and SqlVariable are stored as plain text; this class neither parses nor runs
        /// them.
        /// </summary>
        private string _sqlData = string.Empty;
        [Field("SQL_DATA")]
        public string SqlData { get => _sqlData; set { Set("SQL_DATA"); _sqlData = value; } }

        private string _sqlVariable = string.Empty;
        [Field("SQL_VARIABLE")]
        public string SqlVariable { get => _sqlVariable; set { Set("SQL_VARIABLE"); _sqlVariable = value; } }
    }
}
