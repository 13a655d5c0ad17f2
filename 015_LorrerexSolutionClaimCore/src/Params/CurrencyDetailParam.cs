/*
 * Selects currency detail rows by id, currency code and dates, with a field set, grouping and
 * ordering.
 */
using System;

namespace Lorrerex.Solution.Claim.Core.Params
{
    public class CurrencyDetailParam : BaseParam
    {
        public CurrencyDetailParam.Fields Field;
        public CurrencyDetailParam.GroupBys GroupBy;
        public CurrencyDetailParam.OrderBys OrderBy;
        /// <summary>
        /// Query starts as an empty Querys, so its members can be set without a null check.
        /// </summary>
        public CurrencyDetailParam.Querys Query = new CurrencyDetailParam.Querys();

        public class Querys
        {
            public int? Id = new int?();
            public int? NotId = new int?();
            public string CurrencyCode = string.Empty;
			public DateTime? Date = new DateTime?();
			public DateTime? NotStartDate = new DateTime?();
			public DateTime? NotEndDate = new DateTime?();
		}

        public enum Fields
        {
            Default,
            Basic,
            ExchangeRate,
            All,
            /// <summary>
            /// RateOnly shares value 2 with ExchangeRate, and CoCurrDetail shares 0 with Default,
            /// so each pair compares equal.
            /// </summary>
            RateOnly = ExchangeRate,
            CoCurrDetail = Default,
        }

        public enum OrderBys
        {
            Default,
            Id,
            StartDate_EndDate,
            Date,
            StartDate = Date,
        }
    }
}
