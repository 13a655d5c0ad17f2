/*
 * Selects currency rows by code, with a field set, grouping and ordering.
 */
namespace Lorrerex.Solution.Claim.Core.Params
{
    public class CurrencyParam : BaseParam
    {
        public CurrencyParam.Fields Field;
        public CurrencyParam.GroupBys GroupBy;
        public CurrencyParam.OrderBys OrderBy;
        public CurrencyParam.Querys Query = new CurrencyParam.Querys();

        public class Querys
        {
            /// <summary>
            /// Both filters start as empty strings, not null.
            /// </summary>
            public string Code = string.Empty;
			public string NotCode = string.Empty;
		}

        public enum Fields
        {
            Default,
            Basic,
            All,
            /// <summary>
            /// CoCurr shares value 0 with Default, so the two compare equal.
            /// </summary>
            CoCurr = Default,
        }

        public enum OrderBys
        {
            Default,
            Id
        }
    }
}
