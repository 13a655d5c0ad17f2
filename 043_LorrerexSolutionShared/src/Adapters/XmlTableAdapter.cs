/***** XmlTableAdapter.cs *****/
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class XmlTableAdapter : BaseAdapter
    {
        /// <summary>
        /// Accepts one or more dot-separated parts, with optional spaces around each dot. A part is
        /// either a bracketed name, where an inner closing bracket is written as two, or a plain
        /// name: a letter, underscore, @ or # followed by word characters, @, $ or #. \z anchors at
        /// the very end, so a trailing newline fails.
        /// </summary>
        private static readonly Regex IdentifierPattern = new Regex(
            @"^(?:\[(?:[^\]]|\]\])+\]|[A-Za-z_@#][\w@$#]*)(?:\s*\.\s*(?:\[(?:[^\]]|\]\])+\]|[A-Za-z_@#][\w@$#]*))*\z");

        public XmlTableAdapter(DbPointer dbPointer) : base(dbPointer)
        {
        }

        /// <summary>
        /// Returns a name ready for SQL text. With keepPlain, a matching plain name is kept, so
        /// "dbo.Emp" stays as is. Without it, a bracket-free name is wrapped whole, so "dbo.Emp"
        /// becomes "[dbo.Emp]". A name holding any bracket must match the pattern, so "[dbo].[Emp]"
        /// passes unchanged while "a]b" throws.
        /// </summary>
        private static string QuoteIdentifier(string name, bool keepPlain)
        {
            var n = name.Trim();
            var hasBrackets = n.Contains("[") || n.Contains("]");
            if ((keepPlain || hasBrackets) && IdentifierPattern.IsMatch(n)) return n;
            // Reached by bracket-free names that failed the pattern under keepPlain, such as
            // "first name", or that came with keepPlain false.
            if (!hasBrackets) return "[" + n + "]";
            throw new ArgumentException("Invalid identifier: " + name);
        }

        public override string TableName { get; set; }

        /// <summary>
        /// Builds one SELECT over TableName aliased C, with values carried in dicParam instead of
        /// the text, and returns the helper's table. Null or empty fields selects every column;
        /// param is enumerated directly, so it must not be null.
        /// </summary>
        public DataTable Open(List<string> fields, Dictionary<string, object> param, XmlTableParam xmlParam, Dictionary<string, string> orderByFields)
        {
            var dicParam = new Dictionary<string, object>();
            var filters = new List<string>();
            var fds = "";
            if (fields != null && fields.Count > 0)
            {
                for (var i = 0; i < fields.Count; i++)
                {
                    var f = QuoteIdentifier(fields[i], false);// Qouted if it has no qoutes in it
                    fds = (i == fields.Count - 1) ? fds + f : fds + f + " , ";
                }
            }
            if (string.IsNullOrEmpty(fds)) fds = "*";
            // The counter also advances for empty entries, so param {A: 5, B: null, C: "x"} gives
            // value keys "1" and "3", and B becomes an is-null test.
            var cnt = 1;
            foreach (var pair in param)
            {
                // A value whose text is blank after trimming, such as "  ", is treated like null.
                if (pair.Value != null && !string.IsNullOrEmpty(pair.Value.ToString().Trim()))
                {
                    dicParam.Add(cnt.ToString(CultureInfo.InvariantCulture), pair.Value);
                    filters.Add(QuoteIdentifier(pair.Key, true) + "={0}" + cnt + "  \n");
                }
                else
                    filters.Add("( " + QuoteIdentifier(pair.Key, true) + " is null )  \n");
                cnt += 1;
            }

            var whereQuery = "";
            if (xmlParam != null)
            {
                // Each optional filter below adds an AND clause and its parameter together, using
                // the same ParamSyntax-prefixed name in both.
                if (!string.IsNullOrEmpty(xmlParam.Query.HiredYear))
                {
                    whereQuery += " and YEAR(HIRED_DATE) = " + DbConnToken.ParamSyntax + "HIRED_YEAR \n";
                    dicParam.Add(DbConnToken.ParamSyntax + "HIRED_YEAR", xmlParam.Query.HiredYear);
                }
                if (xmlParam.Query.TerminatedEmp)
                    whereQuery += " and TERMINATION_DATE is not null \n";
                if (xmlParam.Query.NotTerminatedEmp)
                    whereQuery += " and TERMINATION_DATE is null \n";
                if (!string.IsNullOrEmpty(xmlParam.Query.LikeCode))
                {
                    // The value is upper-cased here and the column through UPPER in SQL, so the
                    // contains-match ignores case.
                    dicParam.Add(DbConnToken.ParamSyntax + "LIKE_CODE", xmlParam.Query.LikeCode.ToUpper());
                    whereQuery += " and UPPER(CODE) LIKE '%' + " + DbConnToken.ParamSyntax + "LIKE_CODE + '%' \n";
                }
                if (!string.IsNullOrEmpty(xmlParam.Query.LikeDesc))
                {
                    dicParam.Add(DbConnToken.ParamSyntax + "LIKE_DESC", xmlParam.Query.LikeDesc.ToUpper());
                    whereQuery += " and UPPER([DESC]) LIKE '%' + " + DbConnToken.ParamSyntax + "LIKE_DESC + '%' \n";
                }
                if (!string.IsNullOrEmpty(xmlParam.Query.FinPeriod))
                {
                    whereQuery += " and FINPERIOD = " + DbConnToken.ParamSyntax + "FINPERIOD \n";
                    dicParam.Add(DbConnToken.ParamSyntax + "FINPERIOD", xmlParam.Query.FinPeriod);
                }
                if (!string.IsNullOrEmpty(xmlParam.Query.EmpNo))
                {
                    whereQuery += " and EMP_NO = " + DbConnToken.ParamSyntax + "EMP_NO_1 \n";
                    dicParam.Add(DbConnToken.ParamSyntax + "EMP_NO_1", xmlParam.Query.EmpNo);
                }
                if (!string.IsNullOrEmpty(xmlParam.Query.EmpCode))
                {
                    whereQuery += " and EMP_CODE = " + DbConnToken.ParamSyntax + "EMP_CODE_1 \n";
                    dicParam.Add(DbConnToken.ParamSyntax + "EMP_CODE_1", xmlParam.Query.EmpCode);
                }
                // The range applies only when both ends are set; one end alone leaves dates
                // unfiltered. BETWEEN includes both ends.
                if (xmlParam.Query.FromDate != DateTime.MinValue && xmlParam.Query.ToDate != DateTime.MinValue)
                {
                    whereQuery += " AND ([DATE] BETWEEN " + DbConnToken.ParamSyntax + "PH_FROM_DATE AND " +
                                  DbConnToken.ParamSyntax + "PH_TO_DATE ) \n";
                    dicParam.Add(DbConnToken.ParamSyntax + "PH_FROM_DATE", xmlParam.Query.FromDate);
                    dicParam.Add(DbConnToken.ParamSyntax + "PH_TO_DATE", xmlParam.Query.ToDate);
                }
            }
            var filter = JoinQuery(filters, "");
            // With no key filters, "where 1 = 1" gives the AND clauses a WHERE to follow.
            filter += string.IsNullOrEmpty(filter) ? " where 1 = 1 " + whereQuery : whereQuery;
            var order = string.Empty;
            if (orderByFields != null)
            {
                var i = 0;
                foreach (var pair in orderByFields)
                {
                    var f = pair.Key.Trim();
                    string od = "";
                    if (!string.IsNullOrEmpty(f))
                    {
                        // Direction is matched after trimming and ignoring case; any other value
                        // adds no keyword, leaving the database's default order.
                        if (pair.Value.Trim().ToUpper().Equals("ASC"))
                            od = " ASC ";
                        else if (pair.Value.Trim().ToUpper().Equals("DESC"))
                            od = " DESC ";
                        f = QuoteIdentifier(f, false); // Qouted if it has no qoutes in it
                        order = string.IsNullOrEmpty(order) ? f + od : order + " , " + f + od;
                    }

                    i++;
                }
            }
            if (!string.IsNullOrEmpty(order.Trim()))
                order = " ORDER BY " + order;
            // Quoted like the selected fields; a null TableName makes Trim throw.
            var tableName = QuoteIdentifier(TableName, false);
            var sql = $"select {fds} from {tableName} C {filter} {order} ";
            // The finished text is upper-cased and rejected if it contains DELETE FROM or DROP
            // with a trailing space, wherever they appear, including inside names.
            var sqlCheck = sql.ToUpper();
            if (sqlCheck.Contains("DELETE FROM") || sqlCheck.Contains("DROP "))
                throw new Exception("Illegal characters in query.");
            var oDbHelper = DbHelperFactory.Instance(DbConnToken);
            // A new GUID string is passed on every call, so no two calls share that argument.
            var oDT = oDbHelper.OpenTable(sql, Guid.NewGuid().ToString(), dicParam);

            return oDT;
        }

        /// <summary>
        /// Passes this adapter's TableName and null to the base overload and returns its int
        /// result.
        /// </summary>
        public int Delete(Dictionary<string, object> conditions)
        {
            return Delete(TableName, conditions, null);
        }
    }
}
