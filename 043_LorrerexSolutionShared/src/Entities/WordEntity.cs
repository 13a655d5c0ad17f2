/*
 * Maps CFG_WORD rows keyed by ID; the only column exposed is ID, as a nullable Id auto-property
 * that does not call Set.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of CFG_WORD.
    /// </summary>
    public class WordEntity : BaseEntity
    {
        private const string _table = "CFG_WORD";
        private const string _key = "ID";

        public WordEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }
    }
}
