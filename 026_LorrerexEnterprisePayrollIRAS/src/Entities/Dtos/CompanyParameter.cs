/*
 * Pairs a year and a RCBNo value, both kept as strings.
 */
namespace Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos
{
    public class CompanyParameter
    {
        public string Year { get; set; }
        public string RCBNo { get; set; }
    }
}
