/*
 * Maps a CFG_MENU row holding module, role, profile, tag, item name and sort order under an ID
 * key. Its string fields have no initialiser and read null until assigned. Every setter except
 * Id's calls Set with its column name first.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of CFG_MENU.
    /// </summary>
    public class MenuEntity : BaseEntity
    {
        private const string _table = "CFG_MENU";
        private const string _key = "ID";

        public MenuEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }

        private string _module;
        [Field("MODULE")]
        public string Module { get => _module; set { Set("MODULE"); _module = value; } }

        private string _role;
        [Field("ROLE")]
        public string Role { get => _role; set { Set("ROLE"); _role = value; } }

        private string _profile;
        [Field("PROFILE")]
        public string Profile { get => _profile; set { Set("PROFILE"); _profile = value; } }

        private string _tag;
        [Field("TAG")]
        public string Tag { get => _tag; set { Set("TAG"); _tag = value; } }

        private string _itemName;
        [Field("ITEM_NAME")]
        public string ItemName { get => _itemName; set { Set("ITEM_NAME"); _itemName = value; } }

        /// <summary>
        /// SortNo is a nullable int, so a row without an order stays null instead of 0.
        /// </summary>
        private int? _sortNo;
        [Field("SORT_NO")]
        public int? SortNo { get => _sortNo; set { Set("SORT_NO"); _sortNo = value; } }
    }
}
