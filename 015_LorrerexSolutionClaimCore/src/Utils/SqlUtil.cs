/*
 * Builds SQL text fragments for scripts: a block declaring four integer variables, and insert,
 * update and delete statements for a table name passed through FormatUtil.FormatTableName. Each
 * statement ends with ";" and a newline, so results can be concatenated. An integer source picks
 * the wording for the target database.
 */
using System;

namespace Lorrerex.Solution.Claim.Core.Utils
{

    public class SqlUtil
    {
        public static string GetSqlDeclarationVariable()
        {
            var sql = string.Empty;

            sql += "DECLARE @MAILTEMPLATEID INTEGER;" + Environment.NewLine;
            sql += "DECLARE @MAILHEADERID INTEGER;" + Environment.NewLine;
            sql += "DECLARE @MAILSTYLEID INTEGER;" + Environment.NewLine;
            sql += "DECLARE @GROUPID INTEGER;" + Environment.NewLine;

            sql += Environment.NewLine;

            return sql;
        }


        /// <summary>
        /// Only source 1 yields "SET"; every other value gives an empty string.
        /// </summary>
        public static string GetSetOperator(int source)
        {
            switch (source)
            {
                case 1:
                    return "SET";
            }
            return "";
        }

        public static string GetInsertSql(string table, string keys, string values)
        {
            var tableName = FormatUtil.FormatTableName(table);

            // keys and values are inserted verbatim, so they must already be comma-separated,
            // valid SQL.
            return string.Format("insert into {0} ({1}) values ({2});", tableName, keys, values) + Environment.NewLine;
        }

        public static string GetUpdateSql(string table, string values, string conditions)
        {
            var tableName = FormatUtil.FormatTableName(table);

            return string.Format("update {0} set {1} where {2};", tableName, values, conditions) + Environment.NewLine;
        }

        public static string GetDeleteSql(string table, int source)
        {
            var tableName = FormatUtil.FormatTableName(table);

            // Source 3 deletes and then runs sp_zaptable on the table, source 1 truncates, and any
            // other value issues a plain delete.
            switch (source)
            {
                case 3:
                    return string.Format("delete from {0};execute procedure sp_zaptable('{0}');", tableName) + Environment.NewLine;
                case 1:
                    return string.Format("truncate table {0};", tableName) + Environment.NewLine;
                default:
                    return string.Format("delete from {0};", tableName) + Environment.NewLine;
            }
        }
    }
}
