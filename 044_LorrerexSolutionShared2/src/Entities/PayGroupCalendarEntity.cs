/*
 * Maps PAY_GROUP_CALENDAR rows keyed by ID. The constructor forwards both names to the base class,
 * and Id, the single property, is a nullable auto-property.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared2.Entities
{
    /// <summary>
    /// A row of PAY_GROUP_CALENDAR.
    /// </summary>
    public class PayGroupCalendarEntity : BaseEntity
    {
        private const string _table = "PAY_GROUP_CALENDAR";
        private const string _key = "ID";

        public PayGroupCalendarEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }
    }
}
