/*
 * Maps one LOG_RECORD_DTL row that holds a field, a name and an old and new value as strings. Each
 * setter except Id's calls Set with its column name before storing, and the strings start empty.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of LOG_RECORD_DTL.
    /// </summary>
    public class RecordDetailEntity : BaseEntity
    {
        private const string _table = "LOG_RECORD_DTL";
        private const string _key = "ID";

        public RecordDetailEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }

        /// <summary>
        /// LinkId is a nullable int and stays null until assigned.
        /// </summary>
        private int? _linkId;
        [Field("LINK_ID")]
        public int? LinkId { get => _linkId; set { Set("LINK_ID"); _linkId = value; } }

        private string _field = string.Empty;
        [Field("FIELD")]
        public string Field { get => _field; set { Set("FIELD"); _field = value; } }

        private string _name = string.Empty;
        [Field("NAME")]
        public string Name { get => _name; set { Set("NAME"); _name = value; } }

        /// <summary>
        /// OldValue and NewValue are strings, so any typed value has to be turned into text before
        /// it is stored here.
        /// </summary>
        private string _oldValue = string.Empty;
        [Field("OLD_VALUE")]
        public string OldValue { get => _oldValue; set { Set("OLD_VALUE"); _oldValue = value; } }

        private string _newValue = string.Empty;
        [Field("NEW_VALUE")]
        public string NewValue { get => _newValue; set { Set("NEW_VALUE"); _newValue = value; } }
    }
}
