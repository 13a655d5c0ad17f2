using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of ?.
    /// </summary>
    public class ErrorEntity : BaseEntity
    {
        private const string _table = "?";
        private const string _key = "ID";

        public ErrorEntity() : base(_table, _key) { }
    }
}
