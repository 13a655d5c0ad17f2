/*
 * Builds filters and sorting for BRIRENEX_PERIOD from PeriodParam, and deletes a span of periods
 * with its own SQL. Equality filters go through AddQuery; the inclusive year and period bounds are
 * added as clause text, each with a matching named value in conditions.
 */
using System.Collections.Generic;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Adapters
{
    /// <summary>
    /// Pay and roster periods (BRIRENEX_PERIOD) by year, period and category.
    /// </summary>
    public class PeriodAdapter : BaseAdapter
    {
        public PeriodAdapter(DbPointer dbPointer) : base(dbPointer)
        {
            TableName = "BRIRENEX_PERIOD";
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (PeriodParam)iparam;
            AddQuery(queries, conditions, "YEAR", param.Query.Year);
            AddQuery(queries, conditions, "PERIOD", param.Query.Period);
            AddQuery(queries, conditions, "CATEGORY", param.Query.Category);
            // A bound is added only for a non-empty string. Each bound uses its own key
            // (START_YEAR, END_YEAR, START_PERIOD, END_PERIOD), so both ends can be set together
            // without Dictionary.Add throwing on a duplicate. For example, GreaterEqualPeriod "01"
            // with LesserEqualPeriod "06" keeps periods 01 through 06.
            if (!string.IsNullOrEmpty(param.Query.GreaterEqualYear))
            {
                conditions.Add("START_YEAR", param.Query.GreaterEqualYear);
                // The {0} is left unformatted here to mark where the parameter prefix goes; Delete
                // fills the same place with DbConnToken.ParamSyntax.
                queries.Add("YEAR >= {0}START_YEAR \n");
            }
            if (!string.IsNullOrEmpty(param.Query.LesserEqualYear))
            {
                conditions.Add("END_YEAR", param.Query.LesserEqualYear);
                queries.Add("YEAR <= {0}END_YEAR \n");
            }
            if (!string.IsNullOrEmpty(param.Query.GreaterEqualPeriod))
            {
                conditions.Add("START_PERIOD", param.Query.GreaterEqualPeriod);
                queries.Add("PERIOD >= {0}START_PERIOD \n");
            }
            if (!string.IsNullOrEmpty(param.Query.LesserEqualPeriod))
            {
                conditions.Add("END_PERIOD", param.Query.LesserEqualPeriod);
                queries.Add("PERIOD <= {0}END_PERIOD \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            // Default and any unlisted value return an empty string, and StartDateAsc and
            // PeriodFrom both sort by START_DATE.
            switch (((PeriodParam)iparam).OrderBy)
            {
                case PeriodParam.OrderBys.Year_Period: return "YEAR, PERIOD";
                case PeriodParam.OrderBys.PeriodDesc: return "PERIOD desc";
                case PeriodParam.OrderBys.Year: return "YEAR";
                case PeriodParam.OrderBys.Period_Asc: return "PERIOD";
                case PeriodParam.OrderBys.StartDateAsc:
                case PeriodParam.OrderBys.PeriodFrom: return "START_DATE";
                case PeriodParam.OrderBys.KeyDesc: return "YEAR desc, PERIOD desc";
            }
            return string.Empty;
        }

        /// <summary>
        /// Deletes the year's periods from startPeriod to endPeriod of the category.
        /// </summary>
        public int Delete(string year, string startPeriod, string endPeriod, string category)
        {
            // A null category is sent as an empty string, so it matches rows whose CATEGORY is
            // empty. Both period bounds are inclusive, so "01" to "03" deletes periods 01, 02 and
            // 03 of that year and category, and the method returns what ExecuteNonQuery returns.
            var conditions = new Dictionary<string, object> { { "YEAR", year }, { "START_PERIOD", startPeriod }, { "END_PERIOD", endPeriod }, { "CATEGORY", category ?? string.Empty } };
            var sql = string.Format("delete from {0} where YEAR = {1}YEAR and PERIOD >= {1}START_PERIOD and PERIOD <= {1}END_PERIOD and CATEGORY = {1}CATEGORY", TableName, DbConnToken.ParamSyntax);
            return DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery(sql, conditions);
        }
    }
}
