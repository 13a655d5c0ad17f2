/*
 * Entity for EMPLOYMT keyed by ID, passing its table and key constants to BaseEntity and mapping
 * no columns itself.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of EMPLOYMT.
    /// </summary>
    public class EmploymentEntity : BaseEntity
    {
        private const string _table = "EMPLOYMT";
        private const string _key = "ID";

        public EmploymentEntity() : base(_table, _key) { }
    }
}
