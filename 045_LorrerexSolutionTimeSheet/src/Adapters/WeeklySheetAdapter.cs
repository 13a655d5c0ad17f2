/*
 * Builds the SQL pieces and the writes for weekly summary rows on top of BaseAdapter. The Get and
 * Join overrides each cast the IParam to WeeklySheetParam and turn its settings into select-list,
 * filter, grouping and ordering text, rewriting the employee name column for non-English
 * connections. Insert and Update flatten an entity's keyed item collections into column/value
 * maps, optionally trimmed to the columns of a DataTable. UpdateStatus and UpdateStatusToBlank
 * reuse GetQuery's filters against the daily BRIRENEX_TRANS rows to copy approval state onto the
 * matching weekly rows.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.Data;
using Lorrerex.Shared.Entities;
using Lorrerex.Shared.Items;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Adapters
{
    /// <summary>
    /// Data access for weekly summary rows; the table name defaults to BRIRENEX_TRANS_WEEK but can be
    /// replaced through TableName.
    /// </summary>
    public class WeeklySheetAdapter : BaseAdapter
    {
        /// <summary>
        /// Default target table; the two status updates format whatever TableName returns into
        /// their statement as the W side.
        /// </summary>
        private string _tableName = "BRIRENEX_TRANS_WEEK";

        public WeeklySheetAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        /// <summary>
        /// Settable so the same adapter can point at another table; the value is stored without
        /// checks and read back as given.
        /// </summary>
        public override string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        /// <summary>
        /// Returns "*" unless the param asks for Custom, in which case Column.CustomField is
        /// required and used verbatim; an empty one throws instead of falling back to "*". For
        /// non-English connections each "E.EMP_NAME," becomes a case expression that reads
        /// EMP_NAME_ plus the language suffix and falls back to EMP_NAME when that column is null
        /// or blank after rtrim, aliased back to EMP_NAME. Only matches followed by a comma are
        /// rewritten, so an E.EMP_NAME at the end of the list stays as is.
        /// </summary>
        public override string GetField(IParam iparam)
        {
            var prm = (WeeklySheetParam)iparam;

            string val = "*";

            // custom
            if (prm.Field == WeeklySheetParam.Fields.Custom)
            {
                if (string.IsNullOrEmpty(prm.Column.CustomField))
                {
                    throw new Exception("Columns is not setup.");
                }

                // custom
                val = prm.Column.CustomField;
            }

            // multi language
            if (!DbConnToken.IsEnglish)
                val = val.Replace("E.EMP_NAME,", "case when rtrim(E.EMP_NAME_" + DbConnToken.Language + ") = '' or E.EMP_NAME_" + DbConnToken.Language + " is null then E.EMP_NAME else E.EMP_NAME_" + DbConnToken.Language + " end AS EMP_NAME,");

            return val;
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil, then joins with commas; null entries pass through and string.Join
        /// writes them as empty text.
        /// </summary>
        private static string EscapeQuotes(IEnumerable<string> values)
        {
            return string.Join(",", values.Select(s => s == null ? s : s.Replace("'", "''")));
        }

        /// <summary>
        /// Adds one predicate per set filter to queries and, for named ones, its value to
        /// conditions under the key written after the {0} placeholder. Unset filters add nothing.
        /// conditions.Add throws if the dictionary already holds that key, e.g. when the same
        /// dictionary is passed twice.
        /// </summary>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var prm = (WeeklySheetParam)iparam;

            #region check

            if (prm.Query.Id.HasValue)
            {
                conditions.Add("ID", prm.Query.Id);
                queries.Add("ID = {0}ID \n");
            }

            if (!string.IsNullOrEmpty(prm.Query.EmpNo))
            {
                conditions.Add("EMP_NO", prm.Query.EmpNo);
                queries.Add("EMP_NO = {0}EMP_NO \n");
            }
            if (prm.Query.InEmpNo != null && prm.Query.InEmpNo.Count > 0)
            {
                // IN lists are written as literals, not parameters: ["A","B"] joins to A,B, the
                // commas become ',' and the outer quotes wrap it, giving 'A','B'. The Count > 0
                // guard avoids an empty in () list.
                var empnos = string.Format("'{0}'", EscapeQuotes(prm.Query.InEmpNo).Replace(",", "','"));

                queries.Add("EMP_NO  in (" + empnos + ") \n");
            }

            if (!string.IsNullOrEmpty(prm.Query.Period))
            {
                conditions.Add("PERIOD", prm.Query.Period);
                queries.Add("PERIOD = {0}PERIOD \n");
            }
            // The bounds use START_PERIOD and END_PERIOD as keys so they can sit beside an exact
            // PERIOD filter in the same dictionary without Add throwing.
            if (!string.IsNullOrEmpty(prm.Query.GreaterEqualPeriod))
            {
                conditions.Add("START_PERIOD", prm.Query.GreaterEqualPeriod);
                queries.Add("PERIOD >= {0}START_PERIOD \n");
            }
            if (prm.Query.LesserEqualPeriod != null)
            {
                conditions.Add("END_PERIOD", prm.Query.LesserEqualPeriod);
                queries.Add("PERIOD <= {0}END_PERIOD \n");
            }

            if (prm.Query.GreaterEqualDate.HasValue)
            {
                conditions.Add("START_DATE", prm.Query.GreaterEqualDate);
                queries.Add("DATE >= {0}START_DATE \n");
            }
            if (prm.Query.LesserEqualDate.HasValue)
            {
                conditions.Add("END_DATE", prm.Query.LesserEqualDate);
                queries.Add("DATE <= {0}END_DATE \n");
            }

            if (prm.Query.InPayPeriod != null && prm.Query.InPayPeriod.Count > 0)
            {
                var inPays = string.Format("'{0}'", EscapeQuotes(prm.Query.InPayPeriod).Replace(",", "','"));

                queries.Add("PAY_PERIOD  in (" + inPays + ") \n");
            }

            if (prm.Query.InPayCycle != null && prm.Query.InPayCycle.Count > 0)
            {
                var inPayCycles = string.Format("'{0}'", EscapeQuotes(prm.Query.InPayCycle).Replace(",", "','"));

                queries.Add("PAY_CYCLE  in (" + inPayCycles + ") \n");
            }

            if (!string.IsNullOrEmpty(prm.Query.Status))
            {
                conditions.Add("STATUS", prm.Query.Status);
                queries.Add("STATUS = {0}STATUS \n");
            }
            #endregion check
        }

        /// <summary>
        /// Uses Column.CustomGroupBy only for the Custom option, otherwise an empty string, which
        /// the rewrite leaves empty. The rewrite matches ",E.EMP_NAME" with a leading comma and
        /// adds no alias, because a GROUP BY item cannot carry one; the expression matches the one
        /// GetField puts in the select list.
        /// </summary>
        public override string GetGroupBy(IParam iparam)
        {
            var prm = (WeeklySheetParam)iparam;

            // custom
            string groupby = string.Empty;
            if (prm.GroupBy == WeeklySheetParam.GroupBys.Custom)
            {
                groupby = prm.Column.CustomGroupBy;
            }

            // multi language
            if (!DbConnToken.IsEnglish)
                groupby = groupby.Replace(",E.EMP_NAME", ",case when rtrim(E.EMP_NAME_" + DbConnToken.Language + ") = '' or E.EMP_NAME_" + DbConnToken.Language + " is null then E.EMP_NAME else E.EMP_NAME_" + DbConnToken.Language + " end" + "");

            return groupby;
        }

        /// <summary>
        /// Any value other than the three fixed orderings, Custom included, yields an empty string;
        /// the Custom ordering comes from JoinOrderByWithEmp.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            var prm = (WeeklySheetParam)iparam;

            string orderby = string.Empty;
            switch (prm.OrderBy)
            {
                case Params.WeeklySheetParam.OrderBys.EmpNo_Period:
                    orderby = "EMP_NO, PERIOD";
                    break;
                case Params.WeeklySheetParam.OrderBys.Period_EmpNo:
                    orderby = "PERIOD, EMP_NO";
                    break;
                case Params.WeeklySheetParam.OrderBys.EmpNo:
                    orderby = "EMP_NO";
                    break;
            }

            return orderby;
        }

        // ref to Employee
        public override string JoinFieldWithEmp(IParam iparam)
        {
            // Uses Emp.CustomField for a Custom field request; when that is empty, or the request
            // is not Custom, it defers to the base employee field list.
            var prm = (WeeklySheetParam) iparam;

            string val = string.Empty;

            // custom
            if (prm.Field == WeeklySheetParam.Fields.Custom)
            {
                val = prm.Emp.CustomField;
            }

            if (string.IsNullOrEmpty(val))
                val = base.JoinFieldWithEmp(iparam);

            return val;
        }

        // ref to Employee
        public override string JoinOrderByWithEmp(IParam iparam)
        {
            // Returns Emp.CustomOrderBy only for the Custom ordering, the case GetOrderBy leaves
            // empty.
            var prm = (WeeklySheetParam)iparam;

            string orderby = string.Empty;
            if (prm.OrderBy == WeeklySheetParam.OrderBys.Custom)
            {
                orderby = prm.Emp.CustomOrderBy;
            }

            return orderby;
        }

        /// <summary>
        /// Starts from the base GetInsert map and adds each overtime item's hours, an amount column
        /// when the item has one, then each prorated overtime item's hours. Dictionary.Add throws
        /// on a key already in the map, even one that the dt filter would later drop. With dt
        /// given, only keys that are columns of dt are kept.
        /// </summary>
        public int Insert(WeeklySheetEntity ent, DataTable dt = null)
        {
            Dictionary<string, object> dicKeyVal = GetInsert(ent);

            // layout
            foreach (var row in ent.Overtime.Items)
            {
                string key = row.Key;
                object val = row.Value.Hour;

                dicKeyVal.Add(key, val);

                if (row.Value.HasAmountField)
                {
                    // Removes every "_OT" from the key and prefixes _AMT, so a key such as N1_OT
                    // becomes _AMTN1.
                    key = string.Format("_AMT{0}", row.Key.Replace("_OT", ""));
                    val = row.Value.Amount;

                    dicKeyVal.Add(key, val);
                }
            }
            foreach (var row in ent.ProrateOvertime.Items)
            {
                string key = row.Key;
                object val = row.Value.Hour;

                dicKeyVal.Add(key, val);
            }

            if (dt != null)
            {
                Dictionary<string, object> dicKeyVal2 = new Dictionary<string, object>();

                foreach (var row in dicKeyVal)
                {
                    if (dt.Columns.Contains(row.Key))
                        dicKeyVal2[row.Key] = dicKeyVal[row.Key];
                }

                dicKeyVal = dicKeyVal2;
            }

            return Insert(dicKeyVal);
        }

        /// <summary>
        /// Item1 of GetUpdate is extended with the entity's columns and trimmed by dt; Item2 goes
        /// to the base Update unchanged and is never filtered. Overtime columns are added as in
        /// Insert and must not collide. The day-rate, public-holiday, prorated and allowance
        /// columns are written through the indexer, so a later collection overwrites an earlier
        /// value with the same key.
        /// </summary>
        public int Update(WeeklySheetEntity ent, DataTable dt = null)
        {
            Tuple<Dictionary<string, object>, Dictionary<string, object>> dicKeyVal = GetUpdate(ent);

            var dicKeyVal1 = dicKeyVal.Item1;
            var dicKeyVal2 = dicKeyVal.Item2;

            // layout
            foreach (var row in ent.Overtime.Items)
            {
                string key = row.Key;
                object val = row.Value.Hour;

                dicKeyVal1.Add(key, val);

                if (row.Value.HasAmountField)
                {
                    key = string.Format("_AMT{0}", row.Key.Replace("_OT", ""));
                    val = row.Value.Amount;

                    dicKeyVal1.Add(key, val);
                }
            }
            foreach (var row in ent.ProrateOvertime.Items)
            {
                string key = row.Key;
                object val = row.Value.Hour;

                dicKeyVal1.Add(key, val);
            }

            foreach (var row in ent.DayRate.Items)
            {
                string key = row.Key;
                object val = row.Value.Hour;

                dicKeyVal1[key] = val;
            }
            foreach (var row in ent.DayRate.PublicHoliday.Items)
            {
                string key = row.Key;
                object val = row.Value.Hour;

                dicKeyVal1[key] = val;
            }
            foreach (var row in ent.ProrateDayRate.Items)
            {
                string key = row.Key;
                object val = row.Value.Hour;

                dicKeyVal1[key] = val;
            }
            foreach (var row in ent.ProrateDayRate.PublicHoliday.Items)
            {
                string key = row.Key;
                object val = row.Value.Hour;

                dicKeyVal1[key] = val;
            }
            // Allowances store Amount, whereas the day-rate collections above store Hour.
            foreach (var row in ent.Allowance.Items)
            {
                string key = row.Key;
                object val = row.Value.Amount;

                dicKeyVal1[key] = val;
            }
            foreach (var row in ent.ProrateAllowance.Items)
            {
                string key = row.Key;
                object val = row.Value.Amount;

                dicKeyVal1[key] = val;
            }

            if (dt != null)
            {
                Dictionary<string, object> dicKeyVal3 = new Dictionary<string, object>();

                foreach (var row in dicKeyVal1)
                {
                    if (dt.Columns.Contains(row.Key))
                        dicKeyVal3[row.Key] = dicKeyVal1[row.Key];
                }

                dicKeyVal1 = dicKeyVal3;
            }

            return Update(dicKeyVal1, dicKeyVal2);
        }

        /// <summary>
        /// Marks weekly rows Approved when a daily BRIRENEX_TRANS row for the same employee and date is
        /// approved and the weekly row is not yet approved. The filters are applied with the T
        /// alias, so they constrain the daily rows.
        /// </summary>
        public int UpdateStatus(WeeklySheetParam prm)
        {
            // get query
            Dictionary<string, object> conditions = new Dictionary<string, object>();
            List<string> queries = new List<string>();
            this.GetQuery(prm, ref queries, ref conditions);
            string q = JoinQuery(queries, "T");

            // command text
            string cmd = "update W set STATUS = 'Approved' from {0} W join BRIRENEX_TRANS T on W.EMP_NO = T.EMP_NO and T.DATE = W.DATE " + q + " and (T.STATUS like 'Approved%') and (W.STATUS not like 'Approved%' or W.STATUS is null)";
            // {0} becomes TableName, so the weekly side follows any override while the daily table
            // stays fixed. Any status beginning with Approved counts on either side, and weekly
            // rows whose status is null are included.
            cmd = string.Format(cmd, TableName, q);

            // The GetQuery conditions go through GetDictionary with an empty first map; the method
            // returns the helper's ExecuteNonQuery result.
            return Lorrerex.Data.Helpers.DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery(cmd, GetDictionary(new Dictionary<string, object>(), conditions));
        }

        /// <summary>
        /// Clears the weekly STATUS to an empty string where the matching daily row's status is an
        /// empty string and the weekly status is neither empty nor null. A daily STATUS of null
        /// does not satisfy T.STATUS = '' in SQL, so it leaves the weekly row unchanged.
        /// </summary>
        public int UpdateStatusToBlank(WeeklySheetParam prm)
        {
            // get query
            Dictionary<string, object> conditions = new Dictionary<string, object>();
            List<string> queries = new List<string>();
            this.GetQuery(prm, ref queries, ref conditions);
            string q = JoinQuery(queries, "T");
            
            // command text
            string cmd = "update W set STATUS = '' from {0} W join BRIRENEX_TRANS T on W.EMP_NO = T.EMP_NO and T.DATE = W.DATE " + q + " and (T.STATUS = '') and (W.STATUS <> '' and W.STATUS is not null)";
            cmd = string.Format(cmd, TableName, q);
            
            return Lorrerex.Data.Helpers.DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery(cmd, GetDictionary(new Dictionary<string, object>(), conditions));
        }
    }
}
