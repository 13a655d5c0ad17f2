/*
 * Ties the CFG_LOG_RECORD table and its ID key column to BaseEntity through the constructor and
 * defines no properties of its own.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of CFG_LOG_RECORD.
    /// </summary>
    public class LogRecordSetupEntity : BaseEntity
    {
        private const string _table = "CFG_LOG_RECORD";
        private const string _key = "ID";

        public LogRecordSetupEntity() : base(_table, _key) { }
    }
}
