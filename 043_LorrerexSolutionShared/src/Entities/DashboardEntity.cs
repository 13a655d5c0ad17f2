/*
 * Entity for CFG_DASHBOARD keyed by ID, passing its table and key constants to BaseEntity; only Id
 * is mapped, and assigning it does not call Set.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of CFG_DASHBOARD.
    /// </summary>
    public class DashboardEntity : BaseEntity
    {
        private const string _table = "CFG_DASHBOARD";
        private const string _key = "ID";

        public DashboardEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }
    }
}
