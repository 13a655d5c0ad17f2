/*
 * Maps one QUERY row whose code, relation, field, Op, value and type are all plain strings,
 * alongside two status columns and a description. Every setter except Id's calls Set with its
 * Field column name before storing the value, and every string starts empty, never null, until
 * assigned.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of QUERY.
    /// </summary>
    public class QueryEntity : BaseEntity
    {
        private const string _table = "QUERY";
        private const string _key = "ID";

        public QueryEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }

        private string _code = string.Empty;
        [Field("CODE")]
        public string Code { get => _code; set { Set("CODE"); _code = value; } }

        private string _relation = string.Empty;
        [Field("RELATION")]
        public string Relation { get => _relation; set { Set("RELATION"); _relation = value; } }

        private string _field = string.Empty;
        [Field("FIELD")]
        public string Field { get => _field; set { Set("FIELD"); _field = value; } }

        /// <summary>
        /// Op and Value are kept as raw strings; nothing here checks or converts them.
        /// </summary>
        private string _op = string.Empty;
        [Field("OP")]
        public string Op { get => _op; set { Set("OP"); _op = value; } }

        private string _value = string.Empty;
        [Field("VALUE")]
        public string Value { get => _value; set { Set("VALUE"); _value = value; } }

        private string _type = string.Empty;
        [Field("TYPE")]
        public string Type { get => _type; set { Set("TYPE"); _type = value; } }

        private string _status = string.Empty;
        [Field("STATUS")]
        public string Status { get => _status; set { Set("STATUS"); _status = value; } }

        /// <summary>
        /// Status2 has its own STATUS2 column, separate from STATUS.
        /// </summary>
        private string _status2 = string.Empty;
        [Field("STATUS2")]
        public string Status2 { get => _status2; set { Set("STATUS2"); _status2 = value; } }

        private string _description = string.Empty;
        [Field("DESCRIPTION")]
        public string Description { get => _description; set { Set("DESCRIPTION"); _description = value; } }
    }
}
