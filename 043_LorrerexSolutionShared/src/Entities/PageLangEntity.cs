/*
 * Maps a CFG_PAGE_LANG row with its ID key and the PAGE, KEY and TEXT columns, all starting as
 * string.Empty. Every setter except Id's calls Set with its column name before storing.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of CFG_PAGE_LANG.
    /// </summary>
    public class PageLangEntity : BaseEntity
    {
        private const string _table = "CFG_PAGE_LANG";
        private const string _key = "ID";

        public PageLangEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }

        private string _page = string.Empty;
        [Field("PAGE")]
        public string Page { get => _page; set { Set("PAGE"); _page = value; } }

        /// <summary>
        /// Key is backed by _keyValue and mapped to KEY, the same column name PageEntity uses.
        /// </summary>
        private string _keyValue = string.Empty;
        [Field("KEY")]
        public string Key { get => _keyValue; set { Set("KEY"); _keyValue = value; } }

        private string _text = string.Empty;
        [Field("TEXT")]
        public string Text { get => _text; set { Set("TEXT"); _text = value; } }
    }
}
