/*
 * Entity for EMPMISC keyed by ID, passing its table and key constants to BaseEntity and mapping no
 * columns.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of EMPMISC.
    /// </summary>
    public class EmpMiscEntity : BaseEntity
    {
        private const string _table = "EMPMISC";
        private const string _key = "ID";

        public EmpMiscEntity() : base(_table, _key) { }
    }
}
