/*
 * Ties an entity whose only property is the ID key column to the table named by _table, handing
 * both names to BaseEntity in the constructor.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of ?.
    /// </summary>
    public class ExportSetupEntity : BaseEntity
    {
        private const string _table = "?";
        private const string _key = "ID";

        public ExportSetupEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }
    }
}
