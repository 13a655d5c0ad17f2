/*
 * Builds the GROUP BY and ORDER BY text for EmpsParam requests. It also replaces one user's rows
 * for a period: it deletes them, then inserts whatever a caller-supplied select returns.
 */
namespace Lorrerex.Solution.Shared2.Adapters
{
    using System.Collections.Generic;
    using Lorrerex.Data.Helpers;
    using Lorrerex.Shared.Interfaces;
    using Lorrerex.Solution.Shared2.Params;

    public partial class EmpsAdapter : BaseAdapter
    {
        /// <summary>
        /// Every GroupBy other than Custom yields an empty string; Custom hands back
        /// param.Column.CustomGroupBy unchanged.
        /// </summary>
        public override string GetGroupBy(IParam iparam)
        {
            EmpsParam param = (EmpsParam)iparam;
            string str = string.Empty;
            switch (param.GroupBy)
            {
                case EmpsParam.GroupBys.Custom:
                    return param.Column.CustomGroupBy;
            }
            return str;
        }

        public override string GetOrderBy(IParam iparam)
        {
            EmpsParam param = (EmpsParam)iparam;
            // EMP_ID is the starting value, so Default, and any value without a case, sorts by
            // EMP_ID.
            string str = "EMP_ID";
            switch (param.OrderBy)
            {
                case EmpsParam.OrderBys.EmpId:
                    str = "EMP_ID";
                    break;

                case EmpsParam.OrderBys.EmpName:
                    str = "NAME";
                    break;

                case EmpsParam.OrderBys.EmpAlias:
                    str = "EMP_ALIAS";
                    break;

                case EmpsParam.OrderBys.Custom:
                    // Custom returns the caller's text as given, so a null CustomOrderBy makes
                    // this method return null.
                    str = param.Column.CustomOrderBy;
                    break;
            }
            return str;
        }

        /// <summary>
        /// This deletes the rows matching PERIOD and USER_ID, then runs an insert from selectSql
        /// into the listed fields. The fields pair with the select's columns by position, so both
        /// must be in the same order, and fields needs at least one name. The return value is the
        /// insert's count.
        /// </summary>
        public int DeleteInsert(List<string> fields, string selectSql, string period, string userId)
        {
            IDbHelper helper = DbHelperFactory.Instance(base.DbConnToken);
            // Quotes are doubled before the values go inside the literals, so "A'B" becomes A''B.
            // A null stays null and interpolates as empty, which gives PERIOD=''.
            string sql = $"delete from {this.TableName} where PERIOD='{EscapeSqlLiteral(period)}' and USER_ID='{EscapeSqlLiteral(userId)}'";
            string insertSql = $"insert into {this.TableName} ({string.Join(",", fields.ToArray())}) {selectSql}";
            int num = helper.ExecuteNonQuery(sql, (Dictionary<string, object>)null);
            return helper.ExecuteNonQuery(insertSql, (Dictionary<string, object>)null);
        }

        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
