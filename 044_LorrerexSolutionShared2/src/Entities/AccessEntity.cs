/*
 * Maps one CFG_ACCESS row: the constructor hands the table and the key ID to the base class, and
 * Id is the only mapped property.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared2.Entities
{
    /// <summary>
    /// A row of CFG_ACCESS.
    /// </summary>
    public class AccessEntity : BaseEntity
    {
        private const string _table = "CFG_ACCESS";
        private const string _key = "ID";

        public AccessEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }
    }
}
