using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of CFG_REPORT.
    /// </summary>
    public class ReportEntity : BaseEntity
    {
        private const string _table = "CFG_REPORT";
        private const string _key = "ID";

        public ReportEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }
    }
}
