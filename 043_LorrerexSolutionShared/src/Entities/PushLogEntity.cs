/*
 * Ties PushLogEntity to table LOG_PUSH with key column ID through the BaseEntity constructor; no
 * mapped properties are declared.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of LOG_PUSH.
    /// </summary>
    public class PushLogEntity : BaseEntity
    {
        private const string _table = "LOG_PUSH";
        private const string _key = "ID";

        public PushLogEntity() : base(_table, _key) { }
    }
}
