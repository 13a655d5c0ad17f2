/*
 * Maps CFG_QUERY rows keyed by ID. Every column is a string that starts empty, and each setter
 * passes its column name to Set before storing.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared2.Entities
{
    /// <summary>
    /// A row of CFG_QUERY.
    /// </summary>
    public class QueriesEntity : BaseEntity
    {
        private const string _table = "CFG_QUERY";
        private const string _key = "ID";

        public QueriesEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }

        /// <summary>
        /// TableName here is a column value read from the row. It is not the table this entity
        /// lives in, which is the _table constant CFG_QUERY.
        /// </summary>
        private string _tableName = string.Empty;
        [Field("TABLE_NAME")]
        public string TableName { get => _tableName; set { Set("TABLE_NAME"); _tableName = value; } }

        private string _tableType = string.Empty;
        [Field("TABLE_TYPE")]
        public string TableType { get => _tableType; set { Set("TABLE_TYPE"); _tableType = value; } }

        /// <summary>
        /// BRACKET1, FIELD_NAME, FIELD_TYPE, OP, VALUE, BRACKET2 and RELATION are all plain
        /// strings; nothing in this class limits which text they may hold.
        /// </summary>
        private string _bracket1 = string.Empty;
        [Field("BRACKET1")]
        public string Bracket1 { get => _bracket1; set { Set("BRACKET1"); _bracket1 = value; } }

        private string _fieldName = string.Empty;
        [Field("FIELD_NAME")]
        public string FieldName { get => _fieldName; set { Set("FIELD_NAME"); _fieldName = value; } }

        private string _fieldType = string.Empty;
        [Field("FIELD_TYPE")]
        public string FieldType { get => _fieldType; set { Set("FIELD_TYPE"); _fieldType = value; } }

        private string _op = string.Empty;
        [Field("OP")]
        public string Op { get => _op; set { Set("OP"); _op = value; } }

        private string _value = string.Empty;
        [Field("VALUE")]
        public string Value { get => _value; set { Set("VALUE"); _value = value; } }

        private string _bracket2 = string.Empty;
        [Field("BRACKET2")]
        public string Bracket2 { get => _bracket2; set { Set("BRACKET2"); _bracket2 = value; } }

        private string _relation = string.Empty;
        [Field("RELATION")]
        public string Relation { get => _relation; set { Set("RELATION"); _relation = value; } }
    }
}
