/*
 * Maps CFG_DASHBOARD_EMP rows by the key ID. The constructor gives the base class the table and
 * key, and Id, the one property, starts null.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared2.Entities
{
    /// <summary>
    /// A row of CFG_DASHBOARD_EMP.
    /// </summary>
    public class DashboardEmpEntity : BaseEntity
    {
        private const string _table = "CFG_DASHBOARD_EMP";
        private const string _key = "ID";

        public DashboardEmpEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }
    }
}
