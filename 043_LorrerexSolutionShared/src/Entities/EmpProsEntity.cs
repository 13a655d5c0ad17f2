/*
 * Entity for EMP_PROS keyed by ID, passing its table and key constants to BaseEntity and mapping
 * no columns.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of EMP_PROS.
    /// </summary>
    public class EmpProsEntity : BaseEntity
    {
        private const string _table = "EMP_PROS";
        private const string _key = "ID";

        public EmpProsEntity() : base(_table, _key) { }
    }
}
