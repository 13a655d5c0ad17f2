/*
 * Entity for SYS_ANNOUNCE keyed by ID, passing its table and key constants to BaseEntity and
 * mapping no columns itself.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of SYS_ANNOUNCE.
    /// </summary>
    public class AnnounceEntity : BaseEntity
    {
        private const string _table = "SYS_ANNOUNCE";
        private const string _key = "ID";

        public AnnounceEntity() : base(_table, _key) { }
    }
}
