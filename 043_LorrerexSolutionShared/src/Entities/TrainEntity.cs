/*
 * Entity whose constructor passes its table constant and the key ID to BaseEntity, exposing only
 * the ID column as a nullable Id.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of ?.
    /// </summary>
    public class TrainEntity : BaseEntity
    {
        private const string _table = "?";
        private const string _key = "ID";

        public TrainEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }
    }
}
