/*
 * Company lookup carrying only an OrderBy, Default or Company, and no Query.
 */
namespace Lorrerex.Solution.Shared.Params
{
    public class CompanyParam : BaseParam
    {
        public enum OrderBys { Default, Company }

        public OrderBys OrderBy;
    }
}
