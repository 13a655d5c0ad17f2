/*
 * Extends the shared query item with event title, event id and shift id filters, with both ids
 * nullable.
 */
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.CasualLabour.Items
{
    public class QueryItem : BaseQueryItem
    {
        public string EventTitle { get; set; }
        public int? EventId { get; set; }
        public int? ShiftId { get; set; }

    }
}
