/*
 * Value-type record of one pay unit and amount, tied to a period, cycle, company, employee,
 * module, category, code and a linked row id and table. As a struct it is copied on assignment, so
 * changing a copy leaves the original unchanged.
 */
namespace Lorrerex.Solution.Shared.Items
{
    public struct PayCacheItem
    {
        public string Period { get; set; }
        public string Cycle { get; set; }
        public string ComId { get; set; }
        public string EmpId { get; set; }
        public int LinkId { get; set; }
        public string LinkTable { get; set; }
        public string Module { get; set; }
        public string Category { get; set; }
        public string Code { get; set; }
        public double Unit { get; set; }
        public double Amount { get; set; }
    }
}
