/*
 * Describes a CFG_FIELD row whose key column is ID, handing both names to the base entity's
 * constructor.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared2.Entities
{
    /// <summary>
    /// A row of CFG_FIELD.
    /// </summary>
    public class FieldEntity : BaseEntity
    {
        private const string _table = "CFG_FIELD";
        private const string _key = "ID";

        public FieldEntity() : base(_table, _key) { }

        /// <summary>
        /// Bound to the same ID column that the constructor names as the key.
        /// </summary>
        [Field("ID")]
        public int? Id { get; set; }
    }
}
