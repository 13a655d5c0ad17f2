/*
 * Maps one row of the CFG_EXPORT_MAP table to typed properties, giving BaseEntity the table name
 * and the ID key column when it is constructed. Every mapped property except Id passes its column
 * name to Set before it stores the new value. String fields have no initialiser, so they read null
 * until they are assigned.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of CFG_EXPORT_MAP.
    /// </summary>
    public class ExportMappingEntity : BaseEntity
    {
        private const string _table = "CFG_EXPORT_MAP";
        private const string _key = "ID";

        /// <summary>
        /// Passes the fixed table and key names to BaseEntity, so every instance carries the same
        /// pair.
        /// </summary>
        public ExportMappingEntity() : base(_table, _key) { }

        /// <summary>
        /// Id is a plain auto-property, so assigning it never calls Set, unlike the other columns.
        /// </summary>
        [Field("ID")]
        public int? Id { get; set; }

        private string _name;
        [Field("NAME")]
        public string Name { get => _name; set { Set("NAME"); _name = value; } }

        private string _code;
        [Field("CODE")]
        public string Code { get => _code; set { Set("CODE"); _code = value; } }

        private string _field;
        [Field("FIELD")]
        public string Field { get => _field; set { Set("FIELD"); _field = value; } }

        private string _description;
        [Field("DESCRIPTION")]
        public string Description { get => _description; set { Set("DESCRIPTION"); _description = value; } }

        private string _filter;
        [Field("FILTER")]
        public string Filter { get => _filter; set { Set("FILTER"); _filter = value; } }
    }
}
