/*
 * Maps a FAMILY row's NAME, IC_PASSPORT_NUM and RELATIONSHIP columns through plain
 * auto-properties, so none of these setters call Set.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of FAMILY.
    /// </summary>
    public class FamilyEntity : BaseEntity
    {
        private const string _table = "FAMILY";
        private const string _key = "ID";

        public FamilyEntity() : base(_table, _key) { }

        [Field("NAME")]
        public string Name { get; set; }

        /// <summary>
        /// The property name IcNo differs from its column, IC_PASSPORT_NUM.
        /// </summary>
        [Field("IC_PASSPORT_NUM")]
        public string IcNo { get; set; }

        [Field("RELATIONSHIP")]
        public string Relationship { get; set; }
    }
}
