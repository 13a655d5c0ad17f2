/*
 * One summary block for an employee, labelled by grouping, module, flow, header and description,
 * with its data held in a DataTable.
 */
using System.Data;

namespace Lorrerex.Solution.Shared2.Items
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
