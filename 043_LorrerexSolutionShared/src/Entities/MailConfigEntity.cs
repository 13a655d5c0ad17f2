/*
 * Maps a CFG_MAIL row keyed by ID, with MODULE and FLOW columns and the text columns ACTIVE, FROM,
 * CC, SUBJECT, TEMPLATE, TO, VALUE and VALUE2. Every field starts as string.Empty, and every
 * setter except Id's calls Set with its column name before storing.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of CFG_MAIL.
    /// </summary>
    public class MailConfigEntity : BaseEntity
    {
        private const string _table = "CFG_MAIL";
        private const string _key = "ID";

        public MailConfigEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }

        private string _module = string.Empty;
        [Field("MODULE")]
        public string Module { get => _module; set { Set("MODULE"); _module = value; } }

        private string _flow = string.Empty;
        [Field("FLOW")]
        public string Flow { get => _flow; set { Set("FLOW"); _flow = value; } }

        /// <summary>
        /// Active is held as a string rather than bool, so its text is kept exactly as stored.
        /// </summary>
        private string _active = string.Empty;
        [Field("ACTIVE")]
        public string Active { get => _active; set { Set("ACTIVE"); _active = value; } }

        /// <summary>
        /// From, To and Cc are single strings; this class neither splits them into separate
        /// addresses nor checks them.
        /// </summary>
        private string _from = string.Empty;
        [Field("FROM")]
        public string From { get => _from; set { Set("FROM"); _from = value; } }

        private string _cc = string.Empty;
        [Field("CC")]
        public string Cc { get => _cc; set { Set("CC"); _cc = value; } }

        private string _subject = string.Empty;
        [Field("SUBJECT")]
        public string Subject { get => _subject; set { Set("SUBJECT"); _subject = value; } }

        private string _template = string.Empty;
        [Field("TEMPLATE")]
        public string Template { get => _template; set { Set("TEMPLATE"); _template = value; } }

        private string _to = string.Empty;
        [Field("TO")]
        public string To { get => _to; set { Set("TO"); _to = value; } }

        /// <summary>
        /// In this setter _value is the backing field and value is the incoming argument.
        /// </summary>
        private string _value = string.Empty;
        [Field("VALUE")]
        public string Value { get => _value; set { Set("VALUE"); _value = value; } }

        /// <summary>
        /// Value and Value2 are generic text columns whose meaning is not defined in this class.
        /// </summary>
        private string _value2 = string.Empty;
        [Field("VALUE2")]
        public string Value2 { get => _value2; set { Set("VALUE2"); _value2 = value; } }
    }
}
