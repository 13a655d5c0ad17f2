using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of CFG_POLICY.
    /// </summary>
    public class PolicyEntity : BaseEntity
    {
        private const string _table = "CFG_POLICY";
        private const string _key = "ID";

        public PolicyEntity() : base(_table, _key) { }
    }
}
