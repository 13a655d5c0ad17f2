/*
 * Fills placeholders in a report's SQL text after the base adapter has built the query. The year,
 * job numbers and activity numbers are filled, then an optional amount inside a brace-delimited
 * fragment.
 */
using System;
using System.Globalization;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Adapters;

namespace Lorrerex.Solution.TimeSheet.Adapters
{
	public class AdvanceReportAdapter : Solution.Shared.Adapters.AdvanceReportAdapter
	{
		public AdvanceReportAdapter ( DbPointer dbPointer ) : base ( dbPointer )
		{
		}

		/// <summary>
		/// Casting to T and going through dynamic makes the inner call choose the GetReportQuery
		/// overload that matches the parameter's runtime type. Each placeholder is then refilled
		/// until the SQL no longer contains it.
		/// </summary>
		public override void GetReportQuery < T > ( IParam iparam )
		{
            dynamic param = (T) iparam;
            GetReportQuery(param);

            do
            {
                param.Query.Sql = FillParam(param.Query.Sql, "#YEAR", param.Year);
            } while (param.Query.Sql.Contains("#YEAR"));

            do
            {
                param.Query.Sql = FillParams(param.Query.Sql, "#JOB_NO", param.InJobNo);
            } while (param.Query.Sql.Contains("#JOB_NO"));

            do
            {
                param.Query.Sql = FillParams(param.Query.Sql, "#ACTIVITY_NO", param.InActivityNo);
            } while (param.Query.Sql.Contains("#ACTIVITY_NO"));

            do
            {
                param.Query.Sql = FillDoubleParam(param.Query.Sql, "#AMT1", param.Amount1);
            } while (param.Query.Sql.Contains("#AMT1"));
        }

        /// <summary>
        /// Returns sql unchanged when the name is absent, when it starts at index 0, or when no
        /// enclosing brace pair is found.
        /// </summary>
        public string FillDoubleParam(string sql, string paramName, double? val)
        {
            if (sql.Contains(paramName))
            {
                int subStrLen = 0;
                int paramIndex = sql.IndexOf(paramName, StringComparison.Ordinal);
                if (paramIndex > 0)
                {
                    // The fragment runs from the nearest '{' before the placeholder to the first
                    // '}' after that brace.
                    int indexStart = sql.Substring(0, paramIndex).LastIndexOf("{", StringComparison.Ordinal);
                    if (indexStart != -1)
                    {
                        subStrLen = sql.Substring(indexStart).IndexOf("}", StringComparison.Ordinal);
                    }

                    if (indexStart > 0 && subStrLen > 0)
                    {
                        string temp = sql.Substring(indexStart, (subStrLen + 1));
                        // For "WHERE 1=1 {AND AMT > #AMT1}" and 12.5, the fragment becomes "AND
                        // AMT > 12.5". For null it becomes a single space, which drops the
                        // condition. Replace rewrites every identical copy of the fragment.
                        sql = sql.Replace(temp, val == null 
                            ? " " 
                            : temp.Replace(paramName, val.Value.ToString(CultureInfo.InvariantCulture)).TrimStart('{').TrimEnd('}'));
                    }
                }
            }
            return sql;
        }

    }
}
