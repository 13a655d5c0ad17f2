/*
 * Holds allowance lookup parameters: the field set to return, grouping, ordering, and a query with
 * an optional id plus allowance-code and year filters that default to empty strings.
 */
namespace Lorrerex.Solution.Claim.Core.Params
{
    public class AllownceParam : BaseParam
    {
        public Fields Field;
        public GroupBys GroupBy;

        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public class Querys
        {
            public int? Id = null;
            public string AllowCode = string.Empty;
            public string Year = string.Empty;
        }

        public enum Fields
        {
            Default,
            Basic,
            ALLOW_CODE,
            /// <summary>
            /// Code and Gets take Default's value 0, so they are aliases of Default rather than
            /// separate field sets.
            /// </summary>
            Code = Default, Gets = Default,
        }
    }
}
