/*
 * Maps one CFG_PUSH row to an Id plus two string columns; each setter calls Set with its column
 * name first, and the strings start empty rather than null.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of CFG_PUSH.
    /// </summary>
    public class PushConfigEntity : BaseEntity
    {
        private const string _table = "CFG_PUSH";
        private const string _key = "ID";

        public PushConfigEntity() : base(_table, _key) { }

        /// <summary>
        /// Assigning Id never calls Set.
        /// </summary>
        [Field("ID")]
        public int? Id { get; set; }

        private string _subject = string.Empty;
        [Field("SUBJECT")]
        public string Subject { get => _subject; set { Set("SUBJECT"); _subject = value; } }

        private string _template = string.Empty;
        [Field("TEMPLATE")]
        public string Template { get => _template; set { Set("TEMPLATE"); _template = value; } }
    }
}
