/*
 * Value type holding one pay unit and amount for an employee, period, cycle and company, tagged by
 * module, category and code, with LinkId and LinkTable pointing to a related row. Being a struct,
 * it is copied on assignment, so changing a copy leaves the original unchanged.
 */
namespace Lorrerex.Solution.Shared2.Items
{
    public struct PayCacheItem
    {
        public string Period { get; set; }
        public string Cycle { get; set; }
        public string ComId { get; set; }
        public string EmpId { get; set; }

        public string Module { get; set; }
        public string Category { get; set; }
        public string Code { get; set; }
        public double Unit { get; set; }
        public double Amount { get; set; }
        public int LinkId { get; set; }
        public string LinkTable { get; set; }
    }
}
