/*
 * Holds one LOG_W3C row keyed by ID. Each column is a property tagged with its Field name, and
 * every setter except Id's calls the base Set with that same column name before storing the value.
 * String columns start as empty strings and the date and time columns start null, so a fresh
 * entity hands out no null string until one is assigned.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of LOG_W3C.
    /// </summary>
    public class W3cEntity : BaseEntity
    {
        private const string _table = "LOG_W3C";
        private const string _key = "ID";

        public W3cEntity() : base(_table, _key) { }

        /// <summary>
        /// Id is a plain auto-property, so assigning it does not call Set the way the other columns
        /// do.
        /// </summary>
        [Field("ID")]
        public int? Id { get; set; }

        /// <summary>
        /// Date and time are kept as separate nullable columns, and both stay null until set.
        /// </summary>
        private DateTime? _date;
        [Field("DATE")]
        public DateTime? Date { get => _date; set { Set("DATE"); _date = value; } }

        private TimeSpan? _time;
        [Field("TIME")]
        public TimeSpan? Time { get => _time; set { Set("TIME"); _time = value; } }

        /// <summary>
        /// Each setter repeats the column string from its Field attribute, so renaming a column
        /// means changing both the attribute and the Set argument, or they stop matching.
        /// </summary>
        private string _server = string.Empty;
        [Field("SERVER")]
        public string Server { get => _server; set { Set("SERVER"); _server = value; } }

        private string _getPost = string.Empty;
        [Field("GET_POST")]
        public string GetPost { get => _getPost; set { Set("GET_POST"); _getPost = value; } }

        private string _url = string.Empty;
        [Field("URL")]
        public string Url { get => _url; set { Set("URL"); _url = value; } }

        private string _port = string.Empty;
        [Field("PORT")]
        public string Port { get => _port; set { Set("PORT"); _port = value; } }

        private string _ip = string.Empty;
        [Field("IP")]
        public string Ip { get => _ip; set { Set("IP"); _ip = value; } }

        private string _code1 = string.Empty;
        [Field("CODE1")]
        public string Code1 { get => _code1; set { Set("CODE1"); _code1 = value; } }

        private string _code2 = string.Empty;
        [Field("CODE2")]
        public string Code2 { get => _code2; set { Set("CODE2"); _code2 = value; } }

        private string _code3 = string.Empty;
        [Field("CODE3")]
        public string Code3 { get => _code3; set { Set("CODE3"); _code3 = value; } }

        private string _code4 = string.Empty;
        [Field("CODE4")]
        public string Code4 { get => _code4; set { Set("CODE4"); _code4 = value; } }

        private string _misc = string.Empty;
        [Field("MISC")]
        public string Misc { get => _misc; set { Set("MISC"); _misc = value; } }

        private string _line = string.Empty;
        [Field("LINE")]
        public string Line { get => _line; set { Set("LINE"); _line = value; } }

        private string _file = string.Empty;
        [Field("FILE")]
        public string File { get => _file; set { Set("FILE"); _file = value; } }
    }
}
