/*
 * Builds the SQL pieces for reading currency detail rows from CLM_CURRENCY_DTL, each holding an
 * exchange rate for a currency over a start-to-end date range. GetField, GetQuery and GetOrderBy
 * each read one CurrencyDetailParam, so a caller can, for example, ask for only EXCHANGE_RATE of
 * the row whose range contains a given date.
 */
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Shared.Items;
using System.Collections.Generic;
using Lorrerex.Shared.Interfaces;

namespace Lorrerex.Solution.Claim.Data.Adapters
{
    /// <summary>
    /// Currency Detail Adapter
    /// </summary>
    public sealed class CurrencyDetailAdapter : BaseAdapter
    {
        #region Constructors
        public CurrencyDetailAdapter(DbPointer dbPointer) : base(dbPointer) { }
        #endregion

        #region Overrides
        private string _tableName = "CLM_CURRENCY_DTL";
        public override string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        public override string GetField(IParam iparam)
        {
            CurrencyDetailParam p = (CurrencyDetailParam)iparam;
            string sql = "*";

            switch (p.Field)
            {
                case CurrencyDetailParam.Fields.All:
                    sql = "ID,CURRENCY_CODE,START_DATE,END_DATE,EXCHANGE_RATE \n";
                    break;
                // Narrows the result to the rate column alone.
                case CurrencyDetailParam.Fields.ExchangeRate:
                    sql = "EXCHANGE_RATE \n";
                    break;
            }

            return sql;
        }

        /// <summary>
        /// Each filter that is set adds one fragment to queries and its value to conditions, under
        /// the name the fragment uses after {0}; unset filters add nothing.
        /// </summary>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            CurrencyDetailParam p = (CurrencyDetailParam)iparam;

            //Id
            if (p.Query.Id.HasValue)
            {
                conditions.Add("ID", p.Query.Id);
                queries.Add("ID={0}ID \n");
            }

            //Not Id
            if (p.Query.NotId.HasValue)
            {
                conditions.Add("ID", p.Query.NotId);
                queries.Add("ID<>{0}ID \n");
            }

            //Currency Code
            if (!string.IsNullOrEmpty(p.Query.CurrencyCode))
            {
                conditions.Add("CURRENCY_CODE", p.Query.CurrencyCode);
                queries.Add("CURRENCY_CODE={0}CURRENCY_CODE \n");
            }
            
            //Date
            if (p.Query.Date.HasValue)
            {
                conditions.Add("CDATE", p.Query.Date.Value);
                queries.Add("({0}CDATE between START_DATE and END_DATE) \n");
            }

            //Not start and end date
            if (p.Query.NotStartDate.HasValue && p.Query.NotEndDate.HasValue)
            {
                conditions.Add("START_DATE", p.Query.NotStartDate);
                conditions.Add("END_DATE", p.Query.NotEndDate);
                queries.Add("(not((END_DATE<{0}START_DATE) or (START_DATE>{0}END_DATE))) \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            CurrencyDetailParam p = (CurrencyDetailParam)iparam;
            string sql = string.Empty;

            switch (p.OrderBy)
            {
                case CurrencyDetailParam.OrderBys.Id:
                    sql = "ID \n";
                    break;
                // Sorts by range start, then by range end, so rows come out in date order.
                case CurrencyDetailParam.OrderBys.Date:
                    sql = "START_DATE,END_DATE \n";
                    break;
            }

            return sql;
        }
        #endregion
    }
}
