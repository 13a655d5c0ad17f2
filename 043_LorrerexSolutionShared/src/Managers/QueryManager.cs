/*
 * Turns a role's query code into a SQL where-expression for the signed-in user. GetExpression
 * handles codes starting with "$": each comma-separated entry compares a <NAME>_CODE column with
 * either the user's own value from CredentialToken.EmpField or listed literal alternatives. Other
 * codes go to ReportDetailHandler or QueryHandler, depending on DbType. GetExpression2 handles
 * only the "$M." entries and uses the column names as written, with no _CODE suffix. Values go
 * into single-quoted literals with their quotes doubled; column names and aliases are inserted as
 * given.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Managers
{
    public class QueryManager : BaseHandler
    {
        public QueryManager(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        /// <summary>
        /// Doubles each single quote so that a value fits inside a '...' literal, e.g. O'Neil
        /// becomes O''Neil; null stays null and then prints as an empty literal ''.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value?.Replace("'", "''");
        }

        public string GetExpression(string queryCode,string alias = null, string empField = null)
        {

            if (string.IsNullOrEmpty(queryCode)) return string.Empty;

            // EmpField is filled once per token from the Emp cache for the token's EmpNo and is
            // reused by later calls; with no EmpNo it stays null.
            if (CredentialToken.EmpField == null && !string.IsNullOrEmpty(CredentialToken.EmpNo))
            {
                // Load if null
                Emp.Load(new List<string> { CredentialToken.EmpNo }, true);
                CredentialToken.EmpField = Emp[CredentialToken.EmpNo].EmpField;
            }


            var result = string.Empty;
            if (queryCode.StartsWith("$"))
            {
               

                // Entries are split on commas only, so the alternatives inside one entry are
                // separated with "|" instead.
                var codes = queryCode.Split(',');

                foreach (var str in codes)
                {
                    // "$M." entries are handled by GetExpression2.
                    if (str.StartsWith("$M.")) {
                        continue;
                    }
                    // "$DEPT:A|B" gives "([DEPT_CODE] = 'A' or [DEPT_CODE] = 'B')"; a "$" value stands
                    // for the user's own code. The alternatives are joined to the earlier clauses
                    // with "and", as a plain field is.
                    if (str.Contains(":"))
                    {
                        //All Or
                        var queryFieldTmp = str.Substring(1);
                        // The field is the text before the first colon and the values are the text
                        // up to the next one: "$SITE:N1|$" with alias e gives "(e.SITE_CODE = 'N1'
                        // or e.SITE_CODE = " followed by the user's own SITE_CODE value in quotes
                        // and a closing parenthesis.
                        var arr = queryFieldTmp.Split(':');
                        queryFieldTmp = $"{arr[0]}_CODE";
                        var arrValue = arr[1].Split('|');
                        var alternatives = string.Empty;
                        foreach (var strValue in arrValue)
                        {
                            var exp = $"{(!string.IsNullOrEmpty(alias) ? $"{alias}.{queryFieldTmp}" : $"[{queryFieldTmp}]")} = '{EscapeLiteral(strValue == "$" ? CredentialToken.EmpField[queryFieldTmp] : strValue)}'";
                            if (!string.IsNullOrEmpty(alternatives))
                                alternatives = $"{alternatives} or {exp}";
                            else
                                alternatives = $"{exp}";
                        }
                        if (!string.IsNullOrEmpty(result))
                            result = $"{result} and ({alternatives})";
                        else
                            result = $"({alternatives})";
                    }
                    else
                    {
                        var queryField = $"{str.Substring(1)}_CODE";
                        // A non-empty empField replaces the user's value for every plain entry,
                        // whatever its field, so "$DEPT,$SITE" with empField "X" compares both
                        // columns to 'X'.
                        var fieldValue = !string.IsNullOrEmpty(empField) ? empField : CredentialToken.EmpField[queryField];
                        var exp = $"{(!string.IsNullOrEmpty(alias) ? $"{alias}.{queryField}" : $"[{queryField}]")} = '{EscapeLiteral(fieldValue)}'";
                       
                        // "$DEPT,$SITE" gives "[DEPT_CODE] = 'x' and [SITE_CODE] = 'y'": bracketed when no alias is given, so a
                        // reader that puts its employee alias before each "[" (Claim's lists) names the column.
                        if (!string.IsNullOrEmpty(result))
                            result = $"{result} and {exp}";
                        else
                            result = $"{exp}";
                    }
                }
                // The result is empty when every entry was a "$M." one.
                return result;
            }
            else
            {
                // A code that does not start with "$" is looked up by a handler chosen by the
                // token's DbType ("SQL" or anything else); an empty answer becomes " 1=0 ", a
                // condition that no row meets.
                var resultSql = CredentialToken.DbType == "SQL" ? new ReportDetailHandler(CredentialToken).GetExpression(queryCode, alias) : new QueryHandler(CredentialToken).GetExpression(queryCode, alias);
                result = !string.IsNullOrEmpty(resultSql) ? resultSql : " 1=0 ";
                return result;
            }

           


        }
        /// <summary>
        /// Returns an empty string unless the code has a "$M." entry; all other entries are
        /// skipped, so a mixed code is split between this method and GetExpression.
        /// </summary>
        public string GetExpression2( string queryCode, string alias = null)
        {
            if (!queryCode.Contains("$M."))
                return string.Empty;

            var result = string.Empty;

            var codes = queryCode.Split(',');

            foreach (var str in codes)
            {
                if (!str.Contains("$M."))
                {
                    continue;
                }

                if (str.Contains(":"))
                {
                    //All Or
                    var queryFieldTmp = str.Substring(3);
                    var arr = queryFieldTmp.Split(':');
                    queryFieldTmp = arr[0];
                    var arrValue = arr[1].Split('|');
                    var alternatives = string.Empty;
                    foreach (var strValue in arrValue)
                    {
                        var exp = $"{(!string.IsNullOrEmpty(alias) ? $"{alias}.{queryFieldTmp}" : queryFieldTmp)} = '{EscapeLiteral(strValue)}'";
                        if (!string.IsNullOrEmpty(alternatives))
                            alternatives = $"{alternatives} or {exp}";
                        else
                            alternatives = $"{exp}";
                    }
                    if (!string.IsNullOrEmpty(result))
                        result = $"{result} and ({alternatives})";
                    else
                        result = $"({alternatives})";
                }
                else
                {
                    var queryField = str.Substring(3);
                    // A plain "$M.X" compares column X with EmpField["X"], keyed by the bare name
                    // rather than by X_CODE.
                    var exp = $"{(!string.IsNullOrEmpty(alias) ? $"{alias}.{queryField}" : queryField)} = '{EscapeLiteral(CredentialToken.EmpField[queryField])}'";
                    if (!string.IsNullOrEmpty(result))
                        result = $"{result} and {exp}";
                    else
                        result = $"{exp}";
                }
            }
            return result;

           

        }

    }
}
