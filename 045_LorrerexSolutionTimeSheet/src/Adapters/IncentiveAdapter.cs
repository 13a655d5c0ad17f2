/*
 * Reads incentive rows filtered by code and ordered by position, and moves rows within one code's
 * sequence. The sort-number statements take the code as a literal with its quotes doubled and pass
 * no parameters.
 */
using System.Collections.Generic;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Adapters
{
    public class IncentiveAdapter : BaseAdapter
    {
        public IncentiveAdapter(DbPointer dbPointer) : base(dbPointer)
        {
        }

        public override string TableName
        {
            get { return "BRIRENEX_INCENTIVE"; }
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (IncentiveParam) iparam;
            if (!string.IsNullOrEmpty(param.Query.Code))
            {
                conditions.Add("CODE", param.Query.Code);
                queries.Add("CODE={0}CODE \n");
            }
        }

        /// <summary>
        /// Only OrderBys.SortNo orders; otherwise the empty string is returned.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            var param = (IncentiveParam) iparam;
            var orderBy = string.Empty;
            if (param.OrderBy == IncentiveParam.OrderBys.SortNo)
            {
                orderBy = "SORT_NO";
            }
            return orderBy;
        }

        /// <summary>
        /// Swaps row id at sortNo with the row one place before it under the same code. With sortNo
        /// 3 and id 7, the row at 2 moves to 3 first, then row 7 moves to 2. Moving the neighbour
        /// first lets the ID filter keep it from moving back.
        /// </summary>
        public int UpdateSortNo_Up(string code, int sortNo, int id)
        {
            var sql = "update {0} set SORT_NO = SORT_NO + 1 where CODE = '{1}' and SORT_NO = {2} - 1; ";
            sql += "update {0} set SORT_NO = SORT_NO - 1 where CODE = '{1}' and SORT_NO = {2} and ID = {3}; ";
            sql = string.Format(sql, TableName, EscapeQuote(code), sortNo, id);

            return DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery(sql, null);
        }

        /// <summary>
        /// With sortNo 3 and id 7, the row at 4 moves to 3, then row 7 moves from 3 to 4.
        /// </summary>
        public int UpdateSortNo_Down(string code, int sortNo, int id)
        {
            var sql = "update {0} set SORT_NO = SORT_NO - 1 where CODE = '{1}' and SORT_NO = {2} + 1; ";
            sql += "update {0} set SORT_NO = SORT_NO + 1 where CODE = '{1}' and SORT_NO = {2} and ID = {3}; ";
            sql = string.Format(sql, TableName, EscapeQuote(code), sortNo, id);
            return DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery(sql, null);
        }

        /// <summary>
        /// Moves every later row of the code one place earlier. Positions 1, 2, 4 with sortNo 3
        /// become 1, 2, 3.
        /// </summary>
        public int UpdateSortNo(string code, int sortNo)
        {
            var sql = "update {0} set SORT_NO = SORT_NO - 1 where CODE = '{1}' and SORT_NO > {2}; ";
            sql = string.Format(sql, TableName, EscapeQuote(code), sortNo);
            return DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery(sql, null);
        }

        private static string EscapeQuote(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
