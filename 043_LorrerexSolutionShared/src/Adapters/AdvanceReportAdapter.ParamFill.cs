/*
 * Runs report SQL held in a param and fills optional blocks in SQL text. An optional block runs
 * from a '{' to the next '}' around a parameter name. Given a value, the block loses its braces
 * and keeps its clause with the value put in. Given no value, the whole block becomes a single
 * space, so its clause disappears from the query.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Data;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Interfaces;

namespace Lorrerex.Solution.Shared.Adapters
{
    /// <summary>
    /// Adapter cho chức năng sử dụng lại nhiều đoạn truy vấn. Sử dụng thay thế cho kỹ thuật copy và paste.
    /// </summary>
    public partial class AdvanceReportAdapter:BaseAdapter
    {
        /// <summary>
        /// Function using for reuseable query on database
        /// </summary>
        public System.Data.DataTable OpenReport<T>(IParam iparam, string tableName = null) 
        {
            // A null or empty table name becomes "DATA".
            if (string.IsNullOrEmpty(tableName))
            {
                tableName = "DATA";
            }
            GetReportQuery<T>(iparam);
            // The cast through object turns the IParam into T, throwing InvalidCastException when
            // it is not a T. The dynamic binding then reads Query.Sql without T's members being
            // known at compile time.
            var iparamTemp = (dynamic)(T)(object)iparam;
            return (System.Data.DataTable) DbHelperFactory.Instance(DbConnToken).OpenTable(iparamTemp.Query.Sql,tableName);
        } 
        
        /// <summary>
        /// FillParams
        /// </summary>
        public virtual string FillParams(string sql, string paramName, ICollection<string> paramValue)
        {
            string result = string.Empty;
            if (paramValue != null && paramValue.Count > 0)
            {
                // Each value is quoted with its single quotes doubled, and the trailing comma is
                // then cut, so ["A", "O'B"] becomes 'A','O''B'. A null item becomes ''.
                foreach (string item in paramValue)
                {
                    result += "'" + item?.Replace("'", "''") + "'" + ",";
                }
                
                result = result.Contains(",") ? result.Substring(0, result.LastIndexOf(',')) : result;
            }

            if (sql.Contains(paramName))
            {
                var allowFindClosedPosition = 0;
                var indexParamName = sql.IndexOf(paramName, StringComparison.Ordinal);
                if (indexParamName > 0)
                {
                    // Only the first occurrence of the name is considered. Its block starts at the
                    // last '{' before the name and ends at the first '}' after that brace.
                    var openBracesIndex = sql.Substring(0, indexParamName).LastIndexOf("{", StringComparison.Ordinal);
                    if (openBracesIndex != -1)
                    {
                        allowFindClosedPosition = sql.Substring(openBracesIndex).IndexOf(
                            "}", StringComparison.Ordinal);
                    }

                    if (openBracesIndex > 0 && allowFindClosedPosition > 0)
                    {
                        var allowExcuteSql = sql.Substring(openBracesIndex, allowFindClosedPosition + 1);
                        // For example, "where 1=1 {and CODE in (@C)}" with @C and the values A and
                        // B becomes "where 1=1 and CODE in ('A','B')", and with no values it
                        // becomes "where 1=1  ". Replace swaps every identical copy of the block.
                        sql = sql.Replace(allowExcuteSql, string.IsNullOrEmpty(result) ? " " 
                            : allowExcuteSql.Replace(paramName, result).TrimStart('{').TrimEnd('}'));
                    }
                }
            }
            return sql;
        }
        
        /// <summary>
        /// FillParam
        /// </summary>
        public virtual string FillParam(string sql, string paramName, string paramValue)
        {
            // Uses the same block rule as FillParams, but the value is put in exactly as given,
            // with no quoting, so the caller supplies any quotes.
            if (sql.Contains(paramName))
            {
                var allowFindClosedPosition = 0;
                var indexParamName = sql.IndexOf(paramName, StringComparison.Ordinal);
                if (indexParamName > 0)
                {
                    var openBracesIndex = sql.Substring(0, indexParamName).LastIndexOf(
                        "{", StringComparison.Ordinal);
                    if (openBracesIndex != -1)
                    {
                        allowFindClosedPosition = sql.Substring(openBracesIndex).IndexOf(
                            "}", StringComparison.Ordinal);
                    }

                    if (openBracesIndex > 0 && allowFindClosedPosition > 0)
                    {
                        var allowExcuteSql = sql.Substring(openBracesIndex, allowFindClosedPosition + 1);
                        sql = sql.Replace(allowExcuteSql, string.IsNullOrEmpty(paramValue) ? " "
                            : allowExcuteSql.Replace(paramName, paramValue).TrimStart('{').TrimEnd('}'));
                    }
                }
            }
            return sql;
        }
    }
}
