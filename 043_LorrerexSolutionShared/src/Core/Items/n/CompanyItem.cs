/*
 * Holds a company's code and display name as two settable strings.
 */
namespace Lorrerex.Solution.Shared.Core.Items.n
{
    public class CompanyItem
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
