/*
 * Maps STDATE rows keyed by ID; the only column exposed is ID, as a nullable Id auto-property that
 * does not call Set.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of STDATE.
    /// </summary>
    public class WorkDayEntity : BaseEntity
    {
        private const string _table = "STDATE";
        private const string _key = "ID";

        public WorkDayEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }
    }
}
