/*
 * Reads and writes the time-sheet transfer tables by building SQL text and running it through the
 * helper returned by DbHelperFactory.Instance(DbConnToken). It covers layout rows in
 * BRIRENEX_TRANSFER, employees, progression dates, and approved rows from the daily, summary,
 * weekly, prorated-weekly and mid-month transaction tables, and it writes results back to
 * TABLE_REF, BRIRENEX_CACHE and caller-named tables. Most readers fill one format template in a
 * single String.Format call, so the placeholder numbers in each template must match the order of
 * the arguments. GetField, GetQuery and GetOrderBy instead return parts that the base adapter's
 * parameterised query uses.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Lorrerex.Data.Helpers;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Params;


namespace Lorrerex.Solution.TimeSheet.Adapters
{
    public class TransferAdapter : BaseAdapter
    {
        public TransferAdapter(DbPointer dbPointer) : base(dbPointer) { }

        public override String TableName
        {
            get { return "BRIRENEX_TRANSFER"; }
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, for example
        /// O'Neil becomes O''Neil; null is returned as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public override string GetField(IParam param)
        {
            // "*" selects every column; only the DistinctQuery field switches the select list to
            // the distinct QUERY values.
            string field = "*";
            TransferParam p = (TransferParam)param;
            if (p.Field != 0 && p.Field == TransferParam.Fields.DistinctQuery)
                field = " DISTINCT QUERY";

            return field;
        }

        /// <summary>
        /// Adds one condition per populated field of param.Query. Each fragment keeps a {0}
        /// placeholder right before the same name that is used as the key in conditions, so the two
        /// must stay in step. Dictionary.Add throws if conditions already holds one of these keys.
        /// </summary>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            TransferParam param = (TransferParam)iparam;
            if (!String.IsNullOrEmpty(param.Query.Selected))
            {
                conditions.Add("SELECTED", param.Query.Selected);
                queries.Add("SELECTED ={0}SELECTED  \n");
            }

            if (!String.IsNullOrEmpty(param.Query.Query))
            {
                conditions.Add("QUERY", param.Query.Query);
                queries.Add("QUERY ={0}QUERY  \n");
            }

            if (param.Query.Id != null)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID ={0}ID  \n");
            }

            // Adds a literal condition with no parameter; it matches QUERY values that are null or
            // blank after trimming.
            if (param.Query.IsNullQuery == true)
            {
                queries.Add(" ( RTRIM(LTRIM(QUERY)) = '' or QUERY IS NULL )  \n");
            }

            // Every element is converted to text and split on commas, and each piece gets its own
            // parameter. The counter runs across all elements, so elements "A,B" and "C" give
            // COMPONENT0..COMPONENT2 and "COMPONENT in
            // ({0}COMPONENT0,{0}COMPONENT1,{0}COMPONENT2)". A null element becomes an empty string
            // and adds one empty parameter.
            if (param.Query.InComponent != null && param.Query.InComponent.Count > 0)
            {
                List<string> names = new List<string>();
                int index = 0;
                foreach (var component in param.Query.InComponent)
                {
                    foreach (string part in (Convert.ToString(component) ?? String.Empty).Split(','))
                    {
                        string name = "COMPONENT" + index++;
                        conditions.Add(name, part);
                        names.Add("{0}" + name);
                    }
                }
                queries.Add("COMPONENT  in (" + string.Join(",", names) + ") \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            TransferParam param = (TransferParam)iparam;
            string order = String.Empty;

            // Only OrderBys.No produces an ordering; any other value returns an empty string.
            if (param.OrderBy == TransferParam.OrderBys.No)
                order = "[NO]";

            return order;
        }

        /// <summary>
        /// Returns the selected layout rows of one category in NO order, filtered either by an
        /// exact QUERY value or, when queryQuery is null or empty, by a blank or null QUERY.
        /// </summary>
        public DataTable GetLayout(string category, string queryQuery = "")
        {
            string sql = " select ID,CATEGORY,SELECTED,NO,COMPONENT,MAP_FIELD,MAP_REF,[DISPLAY_NAME],WIDTH,LINK_C,LINK_L,QUERY,FORMULA,QUERY_FILTER,TRANSFER_FILTER,DATE_FROM,DATE_TO from BRIRENEX_TRANSFER where CATEGORY = '{0}' and SELECTED = '1' {1} ORDER BY NO";
            
            if (!String.IsNullOrEmpty(queryQuery))
            {
                // The first Format puts "{0}" back in its own place and inserts the QUERY clause,
                // which carries a {1} of its own. The final Format then fills both. For example,
                // "Payroll" and "Monthly" give CATEGORY = 'Payroll' ... and QUERY = 'Monthly'.
                sql = String.Format(sql, "{0}", " and QUERY = '{1}' "); 
            }
            else
            {
                // This clause has no {1}, so the escaped queryQuery passed to the final Format is
                // ignored.
                sql = String.Format(sql, "{0}", " and (QUERY = '' or QUERY is null) ");
            }
            

            if (!DbConnToken.IsEnglish)
            {
                // For other languages the language-specific column is aliased back to
                // DISPLAY_NAME, so callers read the same column name whatever the language.
                sql = sql.Replace("[DISPLAY_NAME]", "DISPLAY_NAME_" + DbConnToken.Language + " AS [DISPLAY_NAME]");
            }

            sql = String.Format(sql, EscapeSql(category), EscapeSql(queryQuery));

            return DbHelperFactory.Instance(DbConnToken).OpenTable(sql, null, null);
        }

        /// <summary>
        /// Returns the latest PROGRESSION_DATE with a nonzero INCREMENT_AMT for each value of the
        /// caller-named column, within the inclusive date range. Only the date part of each bound
        /// is used.
        /// </summary>
        public DataTable GetEmpPros(string empNoField, DateTime dtfrom, DateTime dtTo)
        {
            string sql = "select {0},max(PROGRESSION_DATE) as PROGRESSION_DATE ";
            sql += " from emp_pros where  INCREMENT_AMT <> 0 and ";
            sql += " PROGRESSION_DATE >= '{1}' and PROGRESSION_DATE  <= '{2}' group by {0} ";

            sql = String.Format(sql, empNoField, dtfrom.ToString("yyyy-MM-dd"), dtTo.ToString("yyyy-MM-dd"));
            return DbHelperFactory.Instance(DbConnToken).OpenTable(sql, null, null);
        }

        public DataTable GetEmployee(bool isExcludeTermination, DateTime dtFrom, DateTime dtTo, bool isSe, bool isSn, bool isD, bool isH, string query, string filter)
        {
            string sql = " select EMP_NO,EMP_NAME,PAY_TYPE from employee ";
            sql += " where EMP_NO is not null ";
            sql += isExcludeTermination ? " and (TERMINATION_DATE is null or TERMINATION_DATE > '{0}')" : " and (TERMINATION_DATE is null or TERMINATION_DATE >= '{0}')";
            sql += " {1} ";
            // The pay-type clause is added only when at least one flag is off; with all four flags
            // on, payTypeFilter is built but never placed.
            sql += isSe & isSn & isD & isH ? "" : " and ( {2} ) ";

            // The OR list grows in the order SE, SN, D%, H%. For example, isSe and isD alone give
            // "PAY_TYPE = 'SE' or PAY_TYPE like 'D%' ".
            string payTypeFilter = isSe ? "PAY_TYPE = 'SE' " : "";

            if (isSn)
            {
                if (!String.IsNullOrEmpty(payTypeFilter))
                {
                    payTypeFilter += "or ";
                }
                payTypeFilter += "PAY_TYPE = 'SN' ";
            }

            if (isD)
            {
                if (!String.IsNullOrEmpty(payTypeFilter))
                {
                    payTypeFilter += "or ";
                }
                payTypeFilter += "PAY_TYPE like 'D%' ";
            }

            if (isH)
            {
                if (!String.IsNullOrEmpty(payTypeFilter))
                {
                    payTypeFilter += "or ";
                }
                payTypeFilter += "PAY_TYPE like 'H%' ";
            }

            if (String.IsNullOrEmpty(payTypeFilter))
                payTypeFilter = "1 = 0 ";

            sql = isExcludeTermination ? String.Format(sql, dtTo.ToString("yyyy-MM-dd"), query, payTypeFilter) : String.Format(sql, dtFrom.ToString("yyyy-MM-dd"), query, payTypeFilter);
            
            // filter is appended after formatting, so braces in it are not read as placeholders.
            sql += filter;

            return DbHelperFactory.Instance(DbConnToken).OpenTable(sql, null, null);
        }

        /// <summary>
        /// Returns approved daily rows in the date range whose TYPE is blank or 'C' and whose
        /// PERIOD is blank, ordered by employee and date. EMPLOYEE is always joined, so empQuery,
        /// filter and periodFilter may refer to E columns.
        /// </summary>
        public DataTable GetTransactions(string columns, DateTime dtfrom, DateTime dtTo, string empQuery, string filter, string queryFilter, string periodFilter)
        {
            string sql = "select T.ID,T.EMP_NO,DATE,T.WORKGROUP,T.SHIFT,T.ACTUAL_SHIFT,T.WDAY{0} from BRIRENEX_TRANS T {6} ";
            sql += " DATE >= '{1}' and DATE <= '{2}' {3} {4} {5} {7} and ";
            sql += "STATUS like 'Approved%' and (isnull(TYPE,'') = '' OR TYPE = 'C') and isnull(PERIOD,'') = '' order by T.EMP_NO,DATE";

            if (!String.IsNullOrEmpty(columns))
                columns = String.Format("{0}{1}", ",", columns);

            // Placed at {6}, this supplies the WHERE keyword and the join condition, ending in
            // "and" so the date range follows.
            string joinTable = ",EMPLOYEE E where T.EMP_NO = E.EMP_NO and ";


            // A non-empty queryFilter is wrapped as " and (...)" so its own ORs stay inside the
            // parentheses.
            sql = String.Format(sql, columns, dtfrom.ToString("yyyy-MM-dd"), dtTo.ToString("yyyy-MM-dd"), empQuery, filter, String.IsNullOrEmpty(queryFilter) ? "" : (" and (" + queryFilter + ") "), joinTable, periodFilter);
            return DbHelperFactory.Instance(DbConnToken).OpenTable(sql, null, null);
        }

        public DataTable GetSumTransactions(string columns, DateTime dtfrom, DateTime dtTo, string filter, string queryFilter, string periodFilter)
        {
            string sql = "select T.ID,T.EMP_NO,DATE,T.WORKGROUP,T.SHIFT,T.ACTUAL_SHIFT{0} from BRIRENEX_TRANS_SUM T {5} ";
            sql += " DATE >= '{1}' and DATE <= '{2}' {3} {4} {6} and STATUS like 'Approved%' and ISNULL(PERIOD,'') = '' order by T.EMP_NO,DATE";

            if (!String.IsNullOrEmpty(columns))
                columns = String.Format("{0}{1}", ",", columns);

            string joinTable = " where ";
            // Any enumerates the characters of the literal, so the join is chosen whenever the
            // lower-cased filter contains any one of those characters; an empty filter keeps the
            // plain " where ". A null filter throws here.
            if ("company_code department_code category_code section_code".Any(e => filter.ToLower().Contains(e)))
                joinTable = ",EMPLOYEE E where T.EMP_NO = E.EMP_NO and ";

            sql = String.Format(sql, columns, dtfrom.ToString("yyyy-MM-dd"), dtTo.ToString("yyyy-MM-dd"), filter, String.IsNullOrEmpty(queryFilter) ? "" : (" and (" + queryFilter + ") "), joinTable, periodFilter);
            return DbHelperFactory.Instance(DbConnToken).OpenTable(sql, null, null);
        }

        /// <summary>
        /// Reads approved rows from the weekly table in the date range. With weeklyProrate set,
        /// each listed measure has its prorated part subtracted. columns must then be non-null,
        /// because the rewrite loop calls Contains on it.
        /// </summary>
        public DataTable GetWeeklyTransactions(string columns, DateTime dtfrom, DateTime dtTo, string filter, string queryFilter, string periodFilter, bool weeklyProrate)
        {
            string sql = "select T.ID,T.EMP_NO,DATE,T.WORKGROUP,T.SHIFT,T.ACTUAL_SHIFT{0} from BRIRENEX_TRANS_WEEK T {5} ";
            sql += " DATE >= '{1}' and DATE <= '{2}' {3} {4} {6} and STATUS like 'Approved%' order by T.EMP_NO,DATE";

            if (!String.IsNullOrEmpty(columns))
                columns = String.Format("{0}{1}", ",", columns);

            if (weeklyProrate)
            {
                // For indices 1 to 9, the test looks for a leading comma so that only a list entry
                // starting with the name triggers the rewrite. For example, ",_OT3" becomes
                // ",_OT3-ISNULL(_POT3,0) as _OT3", so callers keep the original column name.
                for (int i = 1; i < 10; i++)
                {
                    if (columns.Contains(String.Format(",_OT{0}", i)))
                    {
                        columns = columns.Replace(String.Format("_OT{0}", i), String.Format("_OT{0}-ISNULL(_POT{1},0) as _OT{2}", i, i, i));
                    }
                    if (columns.Contains(String.Format(",_DR{0}", i)))
                    {
                        columns = columns.Replace(String.Format("_DR{0}", i), String.Format("_DR{0}-ISNULL(_PDR{1},0) as _DR{2}", i, i, i));
                    }
                    if (columns.Contains(String.Format(",_PR{0}", i)))
                    {
                        columns = columns.Replace(String.Format("_PR{0}", i), String.Format("_PR{0}-ISNULL(_PPR{1},0) as _PR{2}", i, i, i));
                    }
                    if (columns.Contains(String.Format(",_ALW{0}", i)))
                    {
                        columns = columns.Replace(String.Format("_ALW{0}", i), String.Format("_ALW{0}-ISNULL(_PALW{1},0) as _ALW{2}", i, i, i));
                    }
                }
            }

            string joinTable = " where ";
            if ("company_code department_code category_code section_code".Any(e => filter.ToLower().Contains(e)))
                joinTable = ",EMPLOYEE E where T.EMP_NO = E.EMP_NO and ";

            sql = String.Format(sql, columns, dtfrom.ToString("yyyy-MM-dd"), dtTo.ToString("yyyy-MM-dd"), filter, String.IsNullOrEmpty(queryFilter) ? "" : (" and (" + queryFilter + ") "), joinTable, periodFilter);
            return DbHelperFactory.Instance(DbConnToken).OpenTable(sql, null, null);
        }

        /// <summary>
        /// Returns the prorated share of weekly rows whose PRORATE_DATE equals dtTo and whose
        /// PRORATE_STATUS is approved. The loop always runs, so columns must be non-null.
        /// </summary>
        public DataTable GetProrateWeeklyTransactions(string columns, DateTime dtTo, string filter, string queryFilter, string periodFilter)
        {
            string sql = "select T.ID,T.EMP_NO,DATE,T.WORKGROUP,T.SHIFT,T.ACTUAL_SHIFT,T.WDAY{0} from BRIRENEX_TRANS_WEEK T {4} ";
            sql += "PRORATE_DATE = '{1}' {2} {3} {5} and PRORATE_STATUS like 'Approved%' order by T.EMP_NO,DATE";

            if (!String.IsNullOrEmpty(columns))
                columns = String.Format("{0}{1}", ",", columns);

            for (int i = 1; i < 10; i++)
            {
                if (columns.Contains(String.Format(",_OT{0}", i)))
                {
                    // Each _OTn, _DRn, _PRn or _ALWn entry is read from its prorated column and
                    // aliased back; for example, _OT2 becomes "_POT2 as _OT2".
                    columns = columns.Replace(String.Format("_OT{0}", i), String.Format("_POT{0} as _OT{1}", i, i));
                }
                if (columns.Contains(String.Format(",_DR{0}", i)))
                {
                    columns = columns.Replace(String.Format("_DR{0}", i), String.Format("_PDR{0} as _DR{1}", i, i));
                }
                if (columns.Contains(String.Format(",_PR{0}", i)))
                {
                    columns = columns.Replace(String.Format("_PR{0}", i), String.Format("_PPR{0} as _PR{1}", i, i));
                }
                if (columns.Contains(String.Format(",_ALW{0}", i)))
                {
                    columns = columns.Replace(String.Format("_ALW{0}", i), String.Format("_PALW{0} as _ALW{1}", i, i));
                }
            }

            string joinTable = " where ";
            if ("company_code department_code category_code section_code".Any(e => filter.ToLower().Contains(e)))
                joinTable = ",EMPLOYEE E where T.EMP_NO = E.EMP_NO and ";

            sql = String.Format(sql, columns, dtTo.ToString("yyyy-MM-dd"), filter, String.IsNullOrEmpty(queryFilter) ? "" : (" and (" + queryFilter + ") "), joinTable, periodFilter);

            DataTable table = DbHelperFactory.Instance(DbConnToken).OpenTable(sql, null, null);

            // Late and undertime hours present in the result are zeroed on every row. This changes
            // only the returned DataTable, not the database.
            foreach (DataRow r in table.Rows)
            {
                if (table.Columns.Contains("LT_HRS_UT_HRS"))
                {
                    r["LT_HRS_UT_HRS"] = 0;
                }
                if (table.Columns.Contains("LT_HRS"))
                {
                    r["LT_HRS"] = 0;
                }
                if (table.Columns.Contains("UT_HRS"))
                {
                    r["UT_HRS"] = 0;
                }
            }

            return table;
        }

        /// <summary>
        /// Selects mid-month rows by exact pay period and cycle. Unlike the other transaction
        /// readers, it applies no status condition.
        /// </summary>
        public DataTable GetMidMonthTransactions(string columns, string period, string cycle, string filter, string queryFilter, string periodFilter)
        {
            string sql = "select T.ID,T.EMP_NO,DATE,T.WORKGROUP,T.SHIFT,T.ACTUAL_SHIFT{0} from BRIRENEX_TRANS_MID T {5} ";
            sql += "PAY_PERIOD = '{1}' and PAY_CYCLE = '{2}' {3} {4} {6} order by T.EMP_NO,DATE";

            if (!String.IsNullOrEmpty(columns))
                columns = String.Format("{0}{1}", ",", columns);

            string joinTable = " where ";
            if ("company_code department_code category_code section_code".Any(e => filter.ToLower().Contains(e)))
                joinTable = ",EMPLOYEE E where T.EMP_NO = E.EMP_NO and ";

            sql = String.Format(sql, columns, EscapeSql(period), EscapeSql(cycle), filter, String.IsNullOrEmpty(queryFilter) ? "" : (" and (" + queryFilter + ") "), joinTable, periodFilter);
            return DbHelperFactory.Instance(DbConnToken).OpenTable(sql, null, null);
        }

        /// <summary>
        /// Returns the requested columns of the current user's cached rows from BRIRENEX_CACHE.
        /// </summary>
        public DataTable GetHist(string columns, string userId)
        {
            string sql = String.Format("select {0} FROM BRIRENEX_CACHE WHERE USER_ID = '{1}';", columns, EscapeSql(userId));

            sql = String.Format(sql, columns);
            return DbHelperFactory.Instance(DbConnToken).OpenTable(sql, null, null);
        }

        /// <summary>
        /// Lists the distinct QUERY names of selected Payroll layouts, excluding 'All'; the
        /// &lt;&gt; test also drops null QUERY values. An empty result returns an empty list.
        /// </summary>
        public List<TransferItem> GetTransferQuerys()
        {
            List<TransferItem> items = new List<TransferItem>();

            var db = DbHelperFactory.Instance(DbConnToken);
            String sql = "select distinct(QUERY) from BRIRENEX_TRANSFER where CATEGORY = 'Payroll' and SELECTED = '1' and QUERY <> 'All' order by QUERY";
            var tbl = db.OpenTable(sql, null, null).AsEnumerable();

            if (tbl.Count() == 0)
                return items;

            foreach (var row in tbl)
            {
                TransferItem item = new TransferItem();
                item.QueryName = row.Field<string>("QUERY").ToTrim();
                items.Add(item);
            }

            return items;
        }

        /// <summary>
        /// Runs two statements in one batch. The first divides the column by the pay type's
        /// DAILY_HOUR for daily-paid employees (PAY_TYPE like 'D%') on rows already named field
        /// with a blank DOCNAME. The second renames rows marked field + "#" to field. Because the
        /// rename runs second, marked rows are not divided; for example, with field OT1, 'OT1' rows
        /// are divided and 'OT1#' rows become 'OT1' unchanged.
        /// </summary>
        public void UpdateTableRef(string column, string filter, string field, string tableName)
        {
            string sql = "update TABLE_REF set " + column + " = " + column + "/p.DAILY_HOUR ";

            sql += "from TABLE_REF t inner join EMPLOYEE e on t.EMP_NO = e.EMP_NO ";
            // filter sits between the join and the WHERE, so it must be text that fits there, and
            // it must be empty or end with a space.
            sql += "inner join PPARA_DR p on e.PAY_TYPE = p.DAY_DESC " + filter;
            sql += "where t.TABLE_NAME = '" + EscapeSql(tableName) + "' and t.FIELD = '" + EscapeSql(field) + "' and e.PAY_TYPE like 'D%' and ISNULL(t.DOCNAME,'') = '' ; ";

            sql += "update TABLE_REF set FIELD = '" + EscapeSql(field) + "' where TABLE_NAME = '" + EscapeSql(tableName) + "' and FIELD = '" + EscapeSql(field) + "#'; ";

            DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery(sql, null);
        }

        public void ClearCache(string userId)
        {
            string sql = String.Format("DELETE FROM BRIRENEX_CACHE WHERE USER_ID = '{0}';", EscapeSql(userId));
            DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery(sql, null);
        }

        /// <summary>
        /// emps is placed after "in" as given, so it must be a parenthesised list. A non-empty
        /// userId replaces the employee condition. When both are empty, every table_ref row is
        /// deleted.
        /// </summary>
        public void ClearTableRef(string emps, string userId)
        {
            string where = string.Empty;
            if (!string.IsNullOrEmpty(emps))
            {
                where = "where emp_no in " + emps;
            }

            if (!string.IsNullOrEmpty(userId))
            {
                where = "where userid = '" + EscapeSql(userId) + "'";
            }

            string sql = "delete from table_ref " + where;
            DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery(sql, null);
        }

        public DataTable OpenTable(string sql)
        {
            return DbHelperFactory.Instance(DbConnToken).OpenTable(sql, null, null);
        }

        public void ExecuteNonQuery(string sql)
        {
            DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery(sql, null);
        }

        /// <summary>
        /// Writes each row as its own statement, an insert or, with isUpdate, an update keyed by
        /// the row's ID. Names in columns must match the DataTable's columns exactly, with no
        /// padding, because the lookup uses the untrimmed name.
        /// </summary>
        public void SaveTable(string tableName, string columns, ref DataTable table,bool isUpdate,string userId)
        {
            var db = DbHelperFactory.Instance(DbConnToken);

            string[] cols = columns.Split(',');
       
            foreach (DataRow row in table.AsEnumerable())
            {
                List<string> vals = new List<string>();
                List<string> updates = new List<string>();
                foreach (string c in cols)
                {
                    // The user id column is skipped here because the insert supplies userId as its
                    // first value. That column must therefore be listed first in columns.
                    if (c.ToTrim() == "USER_ID" || c.ToTrim() == "userid")
                        continue;

                    string val;
                    if (table.Columns[c].DataType.Name == "String")
                    {
                        // Text values are trimmed and have single quotes removed rather than
                        // doubled, so O'Neil is stored as ONeil.
                        val = "'" + row[c].ToTrim().Replace("'", "") + "'";   
                    }
                    else if (table.Columns[c].DataType == typeof(DateTime))
                    {
                        // Dates use an invariant ISO form with milliseconds, so the current
                        // culture does not change the literal; DBNull becomes null.
                        val = row[c] == DBNull.Value ? "null" : "'" + ((DateTime)row[c]).ToString("yyyy-MM-dd'T'HH:mm:ss.fff", CultureInfo.InvariantCulture) + "'";
                    }
                    else if (table.Columns[c].DataType == typeof(bool))
                    {
                        val = row[c] == DBNull.Value ? "null" : ((bool)row[c] ? "1" : "0");
                    }
                    else
                    {
                        // Other types use their text form unquoted, and empty text becomes null.
                        // For example, columns "USER_ID,ID,NAME" with ID 5 gives values
                        // ('u1',5,'ONeil').
                        val = string.IsNullOrEmpty(row[c].ToTrim()) ? "null" : row[c].ToTrim();
                    }

                    vals.Add(val);
                    updates.Add(c + " = " + val);
                }

                string sql = "insert into {0} ({1}) values ('{2}',{3})";
                sql = string.Format(sql, tableName, columns, EscapeSql(userId), string.Join(",", vals.ToArray()));

                if (isUpdate)
                {
                    sql = "update {0} set {1} where ID = {2}";
                    // The update's SET list omits the user id column but includes ID = ID if ID is
                    // listed.
                    sql = string.Format(sql, tableName, string.Join(",", updates.ToArray()), row["ID"].ToTrim());
                }

                db.ExecuteNonQuery(sql, null);
            }
        }
    }
}
