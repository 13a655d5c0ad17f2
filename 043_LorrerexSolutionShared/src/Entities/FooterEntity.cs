/*
 * Ties the CFG_FOOTER table and its ID key column to BaseEntity through the constructor; the class
 * defines no properties itself.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of CFG_FOOTER.
    /// </summary>
    public class FooterEntity : BaseEntity
    {
        private const string _table = "CFG_FOOTER";
        private const string _key = "ID";

        public FooterEntity() : base(_table, _key) { }
    }
}
