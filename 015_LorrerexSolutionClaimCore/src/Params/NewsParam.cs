/*
 * Selects news rows by id or category, with a field set, grouping and ordering.
 */
namespace Lorrerex.Solution.Claim.Core.Params
{
    public class NewsParam : BaseParam
    {
        public NewsParam.Fields Field;
        public NewsParam.GroupBys GroupBy;
        public NewsParam.OrderBys OrderBy;
        public NewsParam.Querys Query = new NewsParam.Querys();

        public class Querys
        {
            public int? Id = new int?();
			public string Category = string.Empty;
		}

        public enum Fields
        {
            Default,
            All,
            News,
            Category,
            /// <summary>
            /// Content shares value 1 with All, and None shares 0 with Default, so each pair
            /// compares equal.
            /// </summary>
            Content = All, None = Default,
        }

        public enum OrderBys
        {
            Default,
            Id
        }
    }
}
