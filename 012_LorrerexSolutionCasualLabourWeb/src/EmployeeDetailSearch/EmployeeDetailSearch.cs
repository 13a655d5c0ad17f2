/*
 * Re-exposes base EmployeeDetailSearch here; the empty constructor only runs the base constructor.
 */
namespace Lorrerex.Solution.CasualLabour.Web.EmployeeDetailSearch
{
    public class EmployeeDetailSearch : Lorrerex.Solution.CasualLabour.Web.Base.EmployeeDetailSearch.EmployeeDetailSearch
    {
        public EmployeeDetailSearch()
        {
        }
    }
}
