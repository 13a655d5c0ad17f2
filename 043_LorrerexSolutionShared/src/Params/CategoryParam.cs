/*
 * Category lookups: OrderBy picks Default or Sequence, and Query holds a new CategoryQuerys.
 */
namespace Lorrerex.Solution.Shared.Params
{
    public class CategoryParam : BaseParam
    {
        public enum OrderBys { Default, Sequence }

        public OrderBys OrderBy;
        public Querys.CategoryQuerys Query = new Querys.CategoryQuerys();
    }
}
