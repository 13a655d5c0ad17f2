/*
 * Entity for RECR_APP keyed by ID, passing its table and key constants to BaseEntity and mapping
 * no columns itself.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of RECR_APP.
    /// </summary>
    public class ApplicantEntity : BaseEntity
    {
        private const string _table = "RECR_APP";
        private const string _key = "ID";

        public ApplicantEntity() : base(_table, _key) { }
    }
}
