/*
 * Reads and updates rows of a table named at run time through TableName, taking plain
 * column-to-value dictionaries instead of a typed param. Open builds a SELECT with one numbered
 * parameter per non-empty value. Update builds an UPDATE whose SET values are keyed v plus the
 * column name and whose conditions are numbered 1, 2, and so on. Both methods treat an empty value
 * as matching NULL or an empty string, bracket-quote identifiers with QuoteIdentifier, and reject
 * SQL containing DELETE FROM or DROP before running it through the helper for DbConnToken.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Globalization;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Shared.Adapters;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Data;

namespace Lorrerex.Solution.Shared.Adapters {
    public class ImportDataAdapter : BaseAdapter {
        public ImportDataAdapter(DbPointer dbPointer) :
            base(dbPointer) {

        }
        #region Properties

        /// <summary>
        /// Has no default, so it must be set before Open or Update; QuoteIdentifier throws on a
        /// null name.
        /// </summary>
        public override string TableName { get; set; }
        #endregion

        #region SELECT

        /// <summary>
        /// Returns the matching rows and passes back, through sql, the SELECT text it built; sql
        /// must be non-null on entry, but its incoming value is overwritten.
        /// </summary>
        public DataTable Open(Dictionary<string, object> param, ref string sql) {
            if (sql == null)
                throw new ArgumentNullException("sql");

            #region Variables

            Dictionary<string, object> conditions = new Dictionary<string, object>();
            List<string> queries = new List<string>();
            // The counter rises for every pair, including empty ones that add no parameter, so the
            // numbers can skip. For A=x, B=empty, C=5 the parameters are 1 and 3.
            int index = 1;
            foreach (var pair in param) {
                string key = QuoteIdentifier(pair.Key);

                // A null value makes ToString throw here; a value that prints as blank after
                // trimming goes to the null-or-empty branch.
                if (!string.IsNullOrEmpty(pair.Value.ToString().Trim())) {
                    conditions.Add(index.ToString(CultureInfo.InvariantCulture), pair.Value);
                    queries.Add(string.Format("{0}={1}{2}  \n", key, "{0}", index));
                } else {
                    string funcCompare = "";
                    switch ((Data.Helpers.DbSourceType)DbConnToken.DbSource) {
                        case Data.Helpers.DbSourceType.Advantage:
                            funcCompare = " CAST ( " + key + " AS [SQL_VARCHAR] ) = '' ";
                            break;
                        case Data.Helpers.DbSourceType.Mssql:
                            funcCompare = " CAST ( " + key + " AS VARCHAR ) = '' ";
                            break;
                    }

                    if (string.IsNullOrEmpty(funcCompare)) {
                        queries.Add(string.Format("( {0} is null )  \n", key));
                    } else {
                        queries.Add(string.Format("( {0} is null or {1})  \n", key, funcCompare));
                    }
                }

                index++;
            }

            // The table is aliased C. The text is assigned to sql before the check below, so a
            // caller still sees it when the check throws.
            string tableName = QuoteIdentifier(TableName);
            sql = String.Format("select {0} from {1} C {2} ", "*", tableName, JoinQuery(queries, ""));
            #endregion

            #region Query String Checking

            // Only the SQL text is searched, and values sit in conditions rather than in the text,
            // so this looks at identifiers and fixed words only. The match is done on upper-cased
            // text, so drop followed by a space is caught too.
            string thisCmd = sql.ToUpper();
            if (thisCmd.Contains("DELETE FROM") || thisCmd.Contains("DROP ")) {
                throw new Exception("Illegal characters in query.");
            }

            #endregion

            #region Opening Database

            var dbHelper = Data.Helpers.DbHelperFactory.Instance(DbConnToken);
            var final = dbHelper.OpenTable(sql, Guid.NewGuid().ToString(), conditions);

            #endregion

            return final;
        }
        #endregion

        #region UPDATE/INSERT

        /// <summary>
        /// Returns the helper's ExecuteNonQuery result and passes back the trimmed UPDATE text
        /// through finalSql, which is set before the DELETE FROM/DROP check and so is filled even
        /// when that check throws.
        /// </summary>
        public int Update(Dictionary<string, object> values, Dictionary<string, object> conditions, ref string finalSql) {
            #region Variables

            StringBuilder commandSql = new StringBuilder();
            string queryString = GetSqlString(Operation.Update, values, false);
            // The SET values are keyed v plus the column name, so they cannot clash with the plain
            // numeric keys added below for the WHERE parameters.
            Dictionary<string, object> valueNames = values.ToDictionary(pair => "v" + pair.Key, pair => pair.Value);
            string conditionQuery = "";
            int countCond = 1;

            #endregion

            #region Prepare Query and Conditions

            // Conditions are joined with and. Blank values become NULL-or-empty tests as in Open,
            // and other values become numbered parameters. The counter still rises on blank ones,
            // so with ID=7 and CODE=blank on Mssql the text is [ID]=p1 and ( [CODE] is null or
            // CAST ( [CODE] AS VARCHAR ) = '' ), p being ParamSyntax.
            foreach (KeyValuePair<string, object> cond in conditions) {
                conditionQuery += string.IsNullOrEmpty(conditionQuery) ? "" : " and ";
                string key = QuoteIdentifier(cond.Key);

                if (string.IsNullOrEmpty(cond.Value.ToString().Trim())) {
                    string funcCompare = "";
                    switch ((Data.Helpers.DbSourceType)DbConnToken.DbSource) {
                        case Data.Helpers.DbSourceType.Advantage:
                            funcCompare = " CAST ( " + key + " AS [SQL_VARCHAR] ) = '' ";
                            break;
                        case Data.Helpers.DbSourceType.Mssql:
                            funcCompare = " CAST ( " + key + " AS VARCHAR ) = '' ";
                            break;
                    }

                    if (string.IsNullOrEmpty(funcCompare)) {
                        conditionQuery += string.Format(" ( {0} is null )", key);
                    } else {
                        conditionQuery += string.Format(" ( {0} is null or {1})", key, funcCompare);
                    }
                } else {
                    // The prefix comes straight from ParamSyntax here, unlike the {0} placeholder
                    // in Open's fragments.
                    conditionQuery += key + "=" + DbConnToken.ParamSyntax + countCond;
                    valueNames.Add(countCond.ToString(CultureInfo.InvariantCulture), cond.Value);
                }

                countCond++;
            }

            string tableName = QuoteIdentifier(TableName);
            commandSql.Append("update " + tableName + " set " + queryString + " where " + conditionQuery + ";");
            finalSql = commandSql.ToString().Trim();

            #endregion

            #region Query String Checking

            string thisCmd = commandSql.ToString().ToUpper();
            if (thisCmd.Contains("DELETE FROM") || thisCmd.Contains("DROP ")) {
                throw new Exception("Illegal characters in query.");
            }

            #endregion

            #region Opening Database

            var dbHelper = Data.Helpers.DbHelperFactory.Instance(DbConnToken);
            var final = dbHelper.ExecuteNonQuery(commandSql.ToString(), valueNames);

            #endregion

            return final;
        }

        #endregion

        /// <summary>
        /// Wraps a name in square brackets and doubles any ] inside, so A]B becomes [A]]B]. A name
        /// already wrapped is kept as is only when its inner part has no lone ], counting ]] as an
        /// escaped pair: [A]]B] stays unchanged, while [A]B] is wrapped again as [[A]]B]]].
        /// </summary>
        private static string QuoteIdentifier(string name) {
            if (name.Length >= 2 && name[0] == '[' && name[name.Length - 1] == ']') {
                string inner = name.Substring(1, name.Length - 2);
                if (!inner.Replace("]]", "").Contains(']'))
                    return name;
            }
            return "[" + name.Replace("]", "]]") + "]";
        }
    }
}
