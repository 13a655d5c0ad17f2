/*
 * Entity for COMPANIES keyed by ID, passing its table and key constants to BaseEntity and mapping
 * no columns itself.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of COMPANIES.
    /// </summary>
    public class CompaniesEntity : BaseEntity
    {
        private const string _table = "COMPANIES";
        private const string _key = "ID";

        public CompaniesEntity() : base(_table, _key) { }
    }
}
