/*
 * Ties PushMessageEntity to table SYS_PUSH_MESSAGE with key column ID through the BaseEntity
 * constructor and declares no mapped properties.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of SYS_PUSH_MESSAGE.
    /// </summary>
    public class PushMessageEntity : BaseEntity
    {
        private const string _table = "SYS_PUSH_MESSAGE";
        private const string _key = "ID";

        public PushMessageEntity() : base(_table, _key) { }
    }
}
