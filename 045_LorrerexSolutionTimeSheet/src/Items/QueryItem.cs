/*
 * Extends the shared query item with filter criteria: a date list, work group, shift, batch, job,
 * pay period and cycle, a custom field and a table name.
 */
using Lorrerex.Solution.Shared.Items;
using System;
using System.Collections.Generic;
using Lorrerex.Solution.TimeSheet.Entities;

namespace Lorrerex.Solution.TimeSheet.Items
{
    public class QueryItem : BaseQueryItem
    {
        /// <summary>
        /// WorkGroup and Shift start as empty strings; the other added properties, Dates included,
        /// start as null.
        /// </summary>
        public QueryItem()
        {
            WorkGroup = string.Empty;
            Shift = string.Empty;
        }
        public List<DateTime> Dates { get; set; }
        public string WorkGroup { get; set; }
        public string Shift { get; set; }
        public string BatchNo { get; set; }
        public string Filter { get; set; }
        public string JobNo { get; set; }
        public string CustomField { get; set; }
        public string PayPeriod { get; set; }
        public string PayCycle { get; set; }
        public string TableName { get; set; }
    }
}
