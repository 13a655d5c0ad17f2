/*
 * Carries the filters for incentive queries, by Code. The order can stay at Default or switch to
 * SortNo.
 */
namespace Lorrerex.Solution.TimeSheet.Params
{
    public class IncentiveParam : BaseParam
    {
        public Fields Field;
        public GroupBys GroupBy;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public enum Fields { Default }
        public enum GroupBys { Default }
        public enum OrderBys { Default, SortNo }

        public class Querys
        {
            /// <summary>
            /// Code is the only filter, and it starts null.
            /// </summary>
            public string Code;
        }
    }
}
