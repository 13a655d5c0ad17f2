/*
 * Maps LOG_SMS rows keyed by ID by passing both names to BaseEntity; no columns are declared here.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of LOG_SMS.
    /// </summary>
    public class SmsLogEntity : BaseEntity
    {
        private const string _table = "LOG_SMS";
        private const string _key = "ID";

        public SmsLogEntity() : base(_table, _key) { }
    }
}
