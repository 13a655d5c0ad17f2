/*
 * Builds the SQL pieces and commands for the BRIRENEX_TRANS_JOB job-sheet table. The overrides
 * turn a JobSheetParam into a select list, WHERE fragments with their named values, and GROUP BY
 * and ORDER BY text, and hand them back to the base adapter. Insert and Update flatten the
 * entity's overtime, day-rate, public-holiday and allowance items into the same column-value
 * dictionary as its ordinary columns before writing. The two Clear methods send SQL text directly
 * through a helper obtained from the adapter's connection token.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Items;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.TimeSheet.Entities;
using Param = Lorrerex.Solution.TimeSheet.Params.JobSheetParam;

namespace Lorrerex.Solution.TimeSheet.Adapters
{
    public class JobSheetAdapter : BaseAdapter
    {
        /// <summary>
        /// Every later read of TableName, including both Clear methods, sees this value, and
        /// JoinTableWithRoute changes it in place.
        /// </summary>
        private string _tableName = "BRIRENEX_TRANS_JOB";

        public JobSheetAdapter(DbPointer dbPointer) : base(dbPointer)
        {
        }

        public override string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        public override string GetField(IParam iparam)
        {
            // Custom fields must be configured or the method throws. Primary narrows the select to
            // the key columns, and any other choice selects every column with "*".
            var _param = (Param)iparam;
            string fields = "*";

            if (_param.Field == Param.Fields.Custom)
            {
                if (string.IsNullOrEmpty(_param.Column.CustomField))
                {
                    throw new System.Exception("Columns is not setup.");
                }
                else
                {
                    fields = _param.Column.CustomField;
                }
            }
            else if (_param.Field == Param.Fields.Primary)
            {
                fields = "ID,EMP_NO";
            }

            return fields; 
        }

        public override void GetQuery(IParam iparam, 
                                      ref List<string> queries, 
                                      ref Dictionary<string, object> conditions)
        {
            var param = (Param)iparam;
            
            // The cast gives param a static type, so this call binds to the dynamic overload
            // below. The generic overload cannot be chosen here because T cannot be inferred.
            this.GetQuery(param, queries, conditions);
        }

        public override void GetQuery<T>(IParam iparam, 
                                         List<string> queries, 
                                         Dictionary<string, object> conditions)
        {
            // Properties are resolved at run time, so any T whose Query exposes the same member
            // names works. A missing member fails with a runtime binder exception.
            dynamic _param = (T)iparam;
            this.GetQuery(_param, queries, conditions);
        }

        /// <summary>
        /// Each set filter adds one fragment to queries and its value to conditions. The text after
        /// {0} is always the same as the conditions key. conditions.Add throws if a key is already
        /// present, so a dictionary reused from an earlier call that holds, for example, "ID" stops
        /// this method.
        /// </summary>
        public void GetQuery(dynamic param, 
                                      List<string> queries, 
                                      Dictionary<string, object> conditions)
        {
            if (param.Query.Id != null)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID = {0}ID \n");
            }

            if (param.Query.LinkId != null)
            {
                conditions.Add("LINK_ID", param.Query.LinkId);
                queries.Add("LINK_ID = {0}LINK_ID \n");
            }

            if (!string.IsNullOrEmpty(param.Query.EmpNo))
            {
                conditions.Add("EMP_NO", param.Query.EmpNo);
                queries.Add("EMP_NO = {0}EMP_NO \n");
            }

            // From and To use separate keys against the same column. FromEmpNo "E100" and ToEmpNo
            // "E200" give EMP_NO>=…FROM_EMP_NO and EMP_NO<=…TO_EMP_NO, an inclusive range.
            if (!string.IsNullOrEmpty(param.Query.FromEmpNo))
            {
                conditions.Add("FROM_EMP_NO", param.Query.FromEmpNo);
                queries.Add("EMP_NO>={0}FROM_EMP_NO \n");
            }

            if (!string.IsNullOrEmpty(param.Query.ToEmpNo))
            {
                conditions.Add("TO_EMP_NO", param.Query.ToEmpNo);
                queries.Add("EMP_NO<={0}TO_EMP_NO \n");
            }

            if (param.Query.InEmpNo != null 
                    && param.Query.InEmpNo.Count > 0)
            {
                // The list is written into the SQL as literals, not as parameters. Single quotes
                // are doubled first, then each joining comma becomes a quote-comma-quote.
                // ["A1","B'2"] joins to "A1,B'2", becomes "A1,B''2", then "A1','B''2", and is
                // finally wrapped as 'A1','B''2'.
                var where = string.Format("'{0}'", string.Join(",", param.Query.InEmpNo).Replace("'", "''").Replace(",", "','"));
                queries.Add("EMP_NO  in (" + where + ") \n");
            }

            if (param.Query.Date != null)
            {
                conditions.Add("DATE", param.Query.Date);
                queries.Add("DATE = {0}DATE \n");
            }

            // The date bounds are stored under START_DATE and END_DATE rather than DATE, so they
            // can be combined with each other and with an exact Date filter.
            if (param.Query.GreaterEqualDate != null)
            {
                conditions.Add("START_DATE", param.Query.GreaterEqualDate);
                queries.Add("DATE >= {0}START_DATE \n");
            }

            if (param.Query.LesserEqualDate != null)
            {
                conditions.Add("END_DATE", param.Query.LesserEqualDate);
                queries.Add("DATE <= {0}END_DATE \n");
            }

            if (!string.IsNullOrEmpty(param.Query.JobNo))
            {
                conditions.Add("JOB_NO", param.Query.JobNo);
                queries.Add("JOB_NO = {0}JOB_NO \n");
            }

            if (param.Query.InJobNo != null 
                    && param.Query.InJobNo.Count > 0)
            {
                // Same literal quoting as the employee list above, applied to job numbers.
                var where = string.Format("'{0}'", string.Join(",", param.Query.InJobNo).Replace("'", "''").Replace(",", "','"));
                queries.Add("JOB_NO  in (" + where + ") \n");
            }
        }

        public override string GetGroupBy(IParam iparam)
        {
            var _param = (Param)iparam;
            string _groupBy = string.Empty;

            // Only Custom produces a GROUP BY. Every other choice returns an empty string, and
            // Custom returns Column.CustomGroupBy as it is, even when that is empty.
            if (_param.GroupBy == Param.GroupBys.Custom)
            {
                _groupBy = _param.Column.CustomGroupBy;
            }

            return _groupBy;
        }

        public override string GetOrderBy(IParam iparam)
        {
            var _param = (Param)iparam;
            string _orderBy = string.Empty;

            // ID comes last in every multi-column ordering so that rows with equal leading values
            // still sort in a fixed order. An enum value without a case returns an empty string.
            switch (_param.OrderBy)
            {
                case Param.OrderBys.EmpNo:
                    _orderBy = "EMP_NO";
                    break;

                case Param.OrderBys.EmpNo_Date_Period_Id:
                    _orderBy = "EMP_NO, DATE, PERIOD, ID";
                    break;

                case Param.OrderBys.Date_Period_EmpNo_Id:
                    _orderBy = "DATE, PERIOD, EMP_NO, ID";
                    break;

                case Param.OrderBys.EmpNo_Year_Month:
                    _orderBy = "EMP_NO, YEAR, MONTH, ID";
                    break;

                case Param.OrderBys.EmpNo_Date_Period_Time_Id:
                    _orderBy = "EMP_NO, DATE, PERIOD, TIME, ID";
                    break;
            }

            return _orderBy;
        }

        public override string JoinFieldWithEmp(IParam iparam)
        {
            var _param = (Param) iparam;
            string _fieldStr = string.Empty;

            // The custom employee field list is used only when Custom is chosen and the list is
            // non-empty. Otherwise the base adapter's field list is used.
            if (_param.Field == Param.Fields.Custom)
            {
                _fieldStr = _param.Emp.CustomField;
            }

            if (string.IsNullOrEmpty(_fieldStr))
            {
                _fieldStr = base.JoinFieldWithEmp(iparam);
            }

            return _fieldStr;
        }

        public override string JoinGroupByWithEmp(IParam iparam)
        {
            var _param = (Param) iparam;
            string _groupBy = string.Empty;

            // Like GetGroupBy, but it reads the employee column set and gives an empty string
            // unless Custom is chosen.
            if (_param.GroupBy == Param.GroupBys.Custom)
            {
                _groupBy = _param.Emp.CustomGroupBy;
            }

            return _groupBy;
        }

        public override string JoinFieldWithRoute(IParam iparam)
        {
            var _param = (Param) iparam;
            string _fieldStr = string.Empty;

            // Works the same way as JoinFieldWithEmp, using the route column set.
            if (_param.Field == Param.Fields.Custom)
            {
                _fieldStr = _param.Route.CustomField;
            }

            if (string.IsNullOrEmpty(_fieldStr))
            {
                _fieldStr = base.JoinFieldWithRoute(iparam);
            }

            return _fieldStr;
        }

        public override string JoinGroupByWithRoute(IParam iparam)
        {
            var _param = (Param) iparam;
            string _groupBy = string.Empty;

            if (_param.GroupBy == Param.GroupBys.Custom)
            {
                _groupBy = _param.Route.CustomGroupBy;
            }

            return _groupBy;
        }

        public override void JoinTableWithRoute(IParam iparam)
        {
            // The join is appended to TableName itself, so the change stays on the adapter. Each
            // call appends the text again.
            this.TableName = TableName
                + "left join BRIRENEX_APPROVAL A ON T.ID = A.LINK_ID";
        }


        public int Insert(JobSheetEntity ent)
        {
            // GetInsert supplies the entity's ordinary columns. Each group below adds its items
            // keyed by column name, so a key that is already present makes Add throw.
            var _values = this.GetInsert(ent);

            // overtime
            foreach (var _item in ent.Overtime.Items)
            {
                var _key = _item.Key;
                // Overtime, day-rate and public-holiday items store their Hour value. Allowance
                // items store their Amount value.
                var _value = _item.Value.Hour;

                _values.Add(_key, _value);
            }

            // day rate
            foreach (var _item in ent.DayRate.Items)
            {
                var _key = _item.Key;
                var _value = _item.Value.Hour;

                _values.Add(_key, _value);
            }

            // public holiday
            foreach (var _item in ent.DayRate.PublicHoliday.Items)
            {
                var _key = _item.Key;
                var _value = _item.Value.Hour;

                _values.Add(_key, _value);
            }

            // allowance
            foreach (var _item in ent.Allowance.Items)
            {
                var _key = _item.Key;
                var _value = _item.Value.Amount;

                _values.Add(_key, _value);
            }
            
            return this.Insert(_values);
        }

        public int Update(JobSheetEntity ent)
        {
            // Item1 holds the column values and Item2 holds the conditions that pick the row. The
            // conditions are passed to Update unchanged.
            var _info = this.GetUpdate(ent);
            var _values = _info.Item1;
            var _cons = _info.Item2;

            // overtime
            foreach (var _item in ent.Overtime.Items)
            {
                var _key = _item.Key;
                var _value = _item.Value.Hour;

                // Unlike Insert, a key that is already present is overwritten. When a key appears
                // in several groups, the group processed last wins; an item in both Overtime and
                // DayRate ends with the DayRate hour.
                if (_values.ContainsKey(_key))
                {
                    _values[_key] = _value;
                }
                else
                {
                    _values.Add(_key, _value);
                }
            }

            // day rate
            foreach (var _item in ent.DayRate.Items)
            {
                var _key = _item.Key;
                var _value = _item.Value.Hour;

                if(_values.ContainsKey(_key))
                {
                    _values[_key] = _value;
                }
                else
                {
                    _values.Add(_key, _value);
                }
            }

            // public holiday
            foreach (var _item in ent.DayRate.PublicHoliday.Items)
            {
                var _key = _item.Key;
                var _value = _item.Value.Hour;

                if(_values.ContainsKey(_key))
                {
                    _values[_key] = _value;
                }
                else
                {
                    _values.Add(_key, _value);
                }
            }

            // allowance
            foreach (var _item in ent.Allowance.Items)
            {
                var _key = _item.Key;
                var _value = _item.Value.Amount;

                if(_values.ContainsKey(_key))
                {
                    _values[_key] = _value;
                }
                else 
                {
                    _values.Add(_key, _value);
                }
            }

            return this.Update(_values, _cons);
        }

        public bool Clear(string empNo, 
                          System.DateTime date, 
                          string query = null)
        {
            IDbHelper helper = DbHelperFactory.Instance(this.DbConnToken);

            // Single quotes in empNo are doubled, and the date is written as yyyy-MM-dd. The
            // optional query text is appended verbatim after the DATE test, so it has to begin
            // with its own connector such as "and". A null empNo is formatted as an empty string,
            // giving EMP_NO = ''.
            string sql = string.Format("delete from {0} where EMP_NO = '{1}' and DATE = '{2:yyyy-MM-dd}' {3}",
                                          this.TableName,
                                          empNo == null ? null : empNo.Replace("'", "''"),
                                          date,
                                          query);

            helper.ExecuteNonQuery(CommandType.Text, sql, null);
            // The affected-row count is ignored, so true only means ExecuteNonQuery returned
            // without throwing.
            return true;
        }

        public bool Clear(string prm, List<string> mapColumns)
        {
            string _fields = "";
            string _values = "";


            // Each mapped column gets a matching literal zero, so the column list and the select
            // list stay the same length. ["A","B"] gives ", A, B" and ", 0, 0".
            foreach (var _column in mapColumns)
            {
                _fields += ", " + _column;
                _values += ", 0";
            }

            IDbHelper helper = DbHelperFactory.Instance(this.DbConnToken);

            // This first step sets _ALW1 to 0 where it is null, but only on rows with no serial
            // number.
            string sql = "update " + this.TableName;
            sql += " set _ALW1 = 0";
            sql += " where _ALW1 is null";
            sql += " and (SERIAL_NO is null or SERIAL_NO = '')";
            helper.ExecuteNonQuery(CommandType.Text, 
                                    sql, null);

            // The companion _CLEAR table is emptied before it is refilled, so it only ever holds
            // rows from this call.
            sql = "delete from " + this.TableName + "_CLEAR";
            helper.ExecuteNonQuery(CommandType.Text, 
                                   sql, null);

            sql = "insert into " + this.TableName + "_CLEAR";
            sql = sql + " (LINK_ID,EMP_NO,DATE,JOB_NO,ACTIVITY_NO" 
                      + _fields + ")";
            // Each copied row takes T.ID as LINK_ID and the old job and activity numbers, and sets
            // a zero for every mapped column. The source table is named literally here instead of
            // through TableName.
            sql = sql + " select T.ID, T.EMP_NO, T.DATE, T.OLD_JOB_NO," 
                      + " T.OLD_ACTIVITY_NO" + _values;
            sql = sql + " from " 
                      + " BRIRENEX_TRANS_JOB T, EMPLOYEE E";
            sql = sql + " where E.EMP_NO = T.EMP_NO";

            // prm is appended as raw SQL. When prm is empty the insert is skipped, but the update
            // and delete above have already run, which leaves the _CLEAR table empty.
            if (!string.IsNullOrEmpty(prm))
            {
                sql = sql + " and " + prm;
                helper.ExecuteNonQuery(CommandType.Text, 
                                       sql, null);
            }
            return true;
        }
    }
}
