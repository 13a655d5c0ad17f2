/*
 * Maps SYNC_CALENDAR rows keyed by ID; the constructor hands both constants to BaseEntity and
 * declares no column properties.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of SYNC_CALENDAR.
    /// </summary>
    public class SyncCalendarEntity : BaseEntity
    {
        private const string _table = "SYNC_CALENDAR";
        private const string _key = "ID";

        public SyncCalendarEntity() : base(_table, _key) { }
    }
}
