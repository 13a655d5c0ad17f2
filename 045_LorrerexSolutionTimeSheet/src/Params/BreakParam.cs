/*
 * Carries the column, grouping and ordering choices and the filters for break queries. Every
 * choice starts at Default, and the filters start null.
 */
namespace Lorrerex.Solution.TimeSheet.Params
{
    public class BreakParam : BaseParam
    {
        public Fields Field;
        public GroupBys GroupBy;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public enum Fields { Default }
        public enum GroupBys { Default }
        /// <summary>
        /// Besides Default, the rows can be sorted by SortNo alone or by SortNo within Category.
        /// </summary>
        public enum OrderBys { Default, SortNo, Category_SortNo }

        public class Querys
        {
            public string Category;
            public string Shift;
            public string WeekDay;
            public string WorkGroup;
        }
    }
}
