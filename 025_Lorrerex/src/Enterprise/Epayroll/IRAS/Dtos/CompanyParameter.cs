/*
 * Carries a year and an RCBNo, both kept as plain strings.
 */
namespace Lorrerex.Enterprise.Epayroll.IRAS.Dtos
{
	public class CompanyParameter
    {
        public string Year { get; set; }

        public string RCBNo { get; set; }
    }
}
