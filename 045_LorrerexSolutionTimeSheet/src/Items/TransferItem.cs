/*
 * Serializable carrier pairing a named query's SQL text and filter with a report template.
 */
using System;

namespace Lorrerex.Solution.TimeSheet.Items
{
    [Serializable]
    public class TransferItem
    {
        public String QueryName { get; set; }

        public String QuerySql { get; set; }

        public String QueryFilter { get; set; }

        public String ReportTemplate { get; set; }
    }
}
