/*
 * Entity for SYS_ANNOUNCE_DTL keyed by ID, passing its table and key constants to BaseEntity and
 * mapping no columns itself.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of SYS_ANNOUNCE_DTL.
    /// </summary>
    public class AnnounceDetailEntity : BaseEntity
    {
        private const string _table = "SYS_ANNOUNCE_DTL";
        private const string _key = "ID";

        public AnnounceDetailEntity() : base(_table, _key) { }
    }
}
