/*
 * Builds selects on the shift rounding table the same way RatioAdapter does. It also adds three
 * writes that keep each profile's SORT_NO sequence without gaps or repeats. UpdateSortNo_Up and
 * UpdateSortNo_Down swap a rule with its neighbour by sending two updates in one batch: the first
 * moves the neighbour, and the second moves the rule, which it picks by both sortNo and id.
 * UpdateSortNo renumbers the rules that follow a removed one. Each method returns what
 * ExecuteNonQuery reports for its batch, and binds the profile as the PRO parameter.
 */
using System.Collections.Generic;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Adapters
{
    /// <summary>
    /// Rounding rules of the shifts (BRIRENEX_SHIFT_RND), kept per shift or per profile.
    /// </summary>
    public class RoundAdapter : BaseAdapter
    {
        public RoundAdapter(DbPointer dbPointer) : base(dbPointer)
        {
            TableName = "BRIRENEX_SHIFT_RND";
        }

        public override string GetField(IParam iparam)
        {
            // Profile returns the distinct profiles, and any other field returns whole rows.
            return ((RoundParam)iparam).Field == RoundParam.Fields.Profile ? "DISTINCT PROFILE" : "*";
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (RoundParam)iparam;
            AddQuery(queries, conditions, "ID", param.Query.Id);
            AddQuery(queries, conditions, "WORKGROUP", param.Query.WorkGroup);
            AddQuery(queries, conditions, "SHIFT", param.Query.Shift);
            AddQuery(queries, conditions, "WDAY", param.Query.WeekDay);
            AddQuery(queries, conditions, "PROFILE", param.Query.Profile);
        }

        public override string GetOrderBy(IParam iparam)
        {
            // Only the one named order is supported, and anything else returns an empty string.
            // FROM is bracketed because it is a reserved word in SQL.
            return ((RoundParam)iparam).OrderBy == RoundParam.OrderBys.Workgroup_Shift_Weekday_Category_SortNo_TimeIn_From
                ? "WORKGROUP, SHIFT, WDAY, CATEGORY, SORT_NO, TIMEIN, [FROM]" : string.Empty;
        }

        /// <summary>
        /// Swaps the rule at sortNo with the one above it within the profile.
        /// </summary>
        public int UpdateSortNo_Up(string profile, int sortNo, int id)
        {
            // The database works out "sortNo - 1". Example with sortNo 3: the rule at 2 moves to
            // 3, then the rule with this id moves from 3 to 2. The id condition is needed because
            // the neighbour now also sits at 3. With sortNo 1, no row sits at 0, so only the rule
            // itself moves, to 0.
            var sql = "update " + TableName + " set SORT_NO = SORT_NO + 1 where PROFILE = " + DbConnToken.ParamSyntax + "PRO and SORT_NO = " + sortNo + " - 1; ";
            sql += "update " + TableName + " set SORT_NO = SORT_NO - 1 where PROFILE = " + DbConnToken.ParamSyntax + "PRO and SORT_NO = " + sortNo + " and ID = " + id + " ; ";
            return DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery(sql, new Dictionary<string, object> { { "PRO", profile } });
        }

        public int UpdateSortNo_Down(string profile, int sortNo, int id)
        {
            // This mirrors the move up. With sortNo 3, the rule at 4 moves to 3, then the rule
            // with this id moves from 3 to 4, and the id again keeps the second update off the
            // neighbour.
            var sql = "update " + TableName + " set SORT_NO = SORT_NO - 1 where PROFILE = " + DbConnToken.ParamSyntax + "PRO and SORT_NO = " + sortNo + " + 1 ; ";
            sql += "update " + TableName + " set SORT_NO = SORT_NO + 1 where PROFILE = " + DbConnToken.ParamSyntax + "PRO and SORT_NO = " + sortNo + " and ID = " + id + " ; ";
            return DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery(sql, new Dictionary<string, object> { { "PRO", profile } });
        }

        /// <summary>
        /// Closes the gap a deleted rule at sortNo leaves in the profile.
        /// </summary>
        public int UpdateSortNo(string profile, int sortNo)
        {
            // Every rule after sortNo moves up one place. Example: removing 2 from 1, 2, 3, 4
            // leaves 1, 3, 4, which becomes 1, 2, 3. Only that profile's rules are touched.
            var sql = "update " + TableName + " set SORT_NO = SORT_NO - 1 where PROFILE = " + DbConnToken.ParamSyntax + "PRO and SORT_NO > " + sortNo + "; ";
            return DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery(sql, new Dictionary<string, object> { { "PRO", profile } });
        }
    }
}
