/*
 * Holds one LOG_ACTION_DTL row keyed by ID. Each mapped setter calls Set with its column name
 * before storing the value.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of LOG_ACTION_DTL.
    /// </summary>
    public class ActionDetailEntity : BaseEntity
    {
        private const string _table = "LOG_ACTION_DTL";
        private const string _key = "ID";

        public ActionDetailEntity() : base(_table, _key) { }

        /// <summary>
        /// Unlike the other columns, assigning Id never calls Set.
        /// </summary>
        [Field("ID")]
        public int? Id { get; set; }

        /// <summary>
        /// LinkId starts null, while Name and Value start as empty strings, not null.
        /// </summary>
        private int? _linkId;
        [Field("LINK_ID")]
        public int? LinkId { get => _linkId; set { Set("LINK_ID"); _linkId = value; } }

        private string _name = string.Empty;
        [Field("NAME")]
        public string Name { get => _name; set { Set("NAME"); _name = value; } }

        private string _value = string.Empty;
        [Field("VALUE")]
        public string Value { get => _value; set { Set("VALUE"); _value = value; } }
    }
}
