/*
 * Binds the QUERYHD table and its ID key column to a Solution entity through the base constructor.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of QUERYHD.
    /// </summary>
    public class QueryHdEntity : BaseEntity
    {
        private const string _table = "QUERYHD";
        private const string _key = "ID";

        public QueryHdEntity() : base(_table, _key) { }
    }
}
