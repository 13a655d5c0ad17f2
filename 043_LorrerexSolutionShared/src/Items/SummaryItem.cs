/*
 * Summary block for one employee, module and flow, with grouping, header and description text and
 * a DataTable of rows that is null until assigned.
 */
using System.Data;

namespace Lorrerex.Solution.Shared.Items
{
    public class SummaryItem
    {
        public string Grouping { get; set; }
        public string EmpNo { get; set; }
        public string Module { get; set; }
        public string Flow { get; set; }
        public string Header { get; set; }
        public string Description { get; set; }
        public DataTable Table { get; set; }

    }
}
