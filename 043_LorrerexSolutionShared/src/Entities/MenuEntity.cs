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
    }
}
