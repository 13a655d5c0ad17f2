/*
 * Writes and reads employee period rows: Insert and Update build one SQL statement per entity and
 * send them in batches, while Delete and GetWeeklyRoster each build a single parameterized
 * statement. Insert and Update put statements in a list and their values in a dictionary through
 * Param, and Flush executes the joined list and empties both. Parameter names carry a suffix from
 * the statement's position in the current batch, so they stay unique only until the next Flush.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Lorrerex.Data.Helpers;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Misc;

namespace Lorrerex.Solution.TimeSheet.Adapters
{
    public partial class EmpPeriodAdapter : BaseAdapter
    {
        /// <summary>
        /// Caps the statements per command; each insert adds up to nine parameters, so a full
        /// insert batch carries up to 1800.
        /// </summary>
        private const int BatchSize = 200;

        public override string GetOrderBy(IParam iparam)
        {
            var param = (EmpPeriodParam)iparam;
            string str = string.Empty;

            // Only one ordering is recognised; any other OrderBy value yields an empty string.
            if (param.OrderBy == EmpPeriodParam.OrderBys.EmpNo_Year_Period_StartDate)
            {
                str = "EMP_NO, YEAR, PERIOD, START_DATE";
            }
            return str;
        }

        public int Insert(List<EmpPeriodEntity> ents)
        {
            var datas = new List<string>();
            var parameters = new Dictionary<string, object>();
            int count = 0;

            foreach (var ent in ents)
            {
                // The suffix is the statement's index in the current batch, so the third entity
                // gets "_2"; because Flush empties the list, the next batch starts again at "_0".
                string n = "_" + datas.Count.ToString(CultureInfo.InvariantCulture);
                string q = "insert into " + TableName + " ";
                q += "([CATEGORY],[EMP_NO],[YEAR],[PERIOD],[START_DATE],[END_DATE],[WORKGROUP],[SHIFT],[PRORATE_DATE]) ";
                q += "values (";
                q += Param(parameters, "CATEGORY" + n, ent.Category) + ", " + Param(parameters, "EMP_NO" + n, ent.EmpNo) + ", " + 
                    Param(parameters, "YEAR" + n, ent.Year) + ", " + 
                    Param(parameters, "PERIOD" + n, ent.Period) + ", " +
                    Param(parameters, "START_DATE" + n, ent.StartDate.ToDateTime().ToString("yyyy-MM-dd")) + ", " + Param(parameters, "END_DATE" + n, ent.EndDate.ToDateTime().ToString("yyyy-MM-dd")) + ", " + 
                    Param(parameters, "WORKGROUP" + n, ent.WorkGroup) + ", " + 
                    Param(parameters, "SHIFT" + n, ent.Shift) + ", " + 
                    (!string.IsNullOrEmpty(ent.ProrateDate.ToTrim()) ? Param(parameters, "PRORATE_DATE" + n, ent.ProrateDate.ToDateTime().ToString("yyyy-MM-dd")) : "null");
                q += ");\n";
                datas.Add(q);

                if (datas.Count == BatchSize)
                    count += Flush(datas, parameters);
            }

            // Sends the remainder, so 450 entities go out as batches of 200, 200 and 50; an empty
            // list runs nothing and returns 0.
            if (datas.Count > 0)
                count += Flush(datas, parameters);

            return count;
        }

        public int Update(List<EmpPeriodEntity> ents)
        {
            var datas = new List<string>();
            var parameters = new Dictionary<string, object>();
            int count = 0;

            foreach (var ent in ents)
            {
                string n = "_" + datas.Count.ToString(CultureInfo.InvariantCulture);
                string q = "update " + TableName + " set ";
                // OT_MIN and the ID in the where clause are written into the text as values rather
                // than parameters; a null OtMin sets the column to NULL.
                q += ent.OtMin == null ? "OT_MIN = NULL, " : $"OT_MIN = {ent.OtMin}, ";
                q += "WORKGROUP = " + Param(parameters, "WORKGROUP" + n, ent.WorkGroup) + ", ";
                q += "SHIFT = " + Param(parameters, "SHIFT" + n, ent.Shift) + " ";
                q += $"where ID = {ent.Id};\n";
                datas.Add(q);

                if (datas.Count == BatchSize)
                    count += Flush(datas, parameters);
            }

            if (datas.Count > 0)
                count += Flush(datas, parameters);

            return count;
        }

        public int Delete(EmpPeriodParam param, string tableName = null)
        {
            var queries = new Dictionary<string, object>();
            List<string> wheres = new List<string>();

            if (param.Query.InEmpNo != null && param.Query.InEmpNo.Count > 0)
            {
                // The list is joined and split again on commas, so ["A1","B2,C3"] gives EMP_NO_0
                // to EMP_NO_2; values are not trimmed.
                var inEmpNos = string.Join(",", string.Join(",", param.Query.InEmpNo).Split(',').Select((v, i) => Param(queries, "EMP_NO_" + i.ToString(CultureInfo.InvariantCulture), v)));
                wheres.Add("EMP_NO  in (" + inEmpNos + ") \n");
            }

            if (param.Query.InPeriod != null && param.Query.InPeriod.Count > 0)
            {
                var inPeriods = string.Join(",", string.Join(",", param.Query.InPeriod).Split(',').Select((v, i) => Param(queries, "PERIOD_" + i.ToString(CultureInfo.InvariantCulture), v)));
                wheres.Add("PERIOD  in (" + inPeriods + ") \n");
            }

            // A non-null tableName replaces the adapter's TableName for this delete only.
            var q = $@"delete from {tableName ?? TableName} {JoinQuery(wheres)}";
            return DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery(q, queries);
        }

        public DataTable GetWeeklyRoster(string startPeriod, string endPeriod, string empNos)
        {
            string q;
            var parameters = new Dictionary<string, object>();

            // Left outer joins keep each period row even without a matching employee or shift;
            // those columns then come back null.
            q = @"select t.*, e.EMP_NAME, e.DEPARTMENT_CODE, e.SECTION_CODE, e.COST_CENTRE_CODE, s.SHIFT_DESC ";
            q += " from BRIRENEX_PERIOD_EMP t";
            q += " left outer join EMPLOYEE e";
            q += " on t.EMP_NO = e.EMP_NO";
            q += " left outer join BRIRENEX_SHIFT s";
            q += " on t.WORKGROUP = s.WORKGROUP";
            q += " and t.SHIFT = s.SHIFT";
            q += " where t.PERIOD >= " + Param(parameters, "START_PERIOD", startPeriod) + " and t.PERIOD <= " + Param(parameters, "END_PERIOD", endPeriod);
            // Both period bounds above are inclusive, and the single empNos string is split by
            // SplitInList into EMP_NO_0, EMP_NO_1 and so on.
            q += " and t.EMP_NO in (" + string.Join(",", SplitInList(empNos).Select((v, i) => Param(parameters, "EMP_NO_" + i.ToString(CultureInfo.InvariantCulture), v))) + ")";

            return DbHelperFactory.Instance(DbConnToken).OpenTable(q, null, parameters);
        }

        private static IEnumerable<string> SplitInList(string list)
        {
            // Accepts an SQL-style list: "('A1', 'B2')" loses its parentheses, is split on commas,
            // trimmed and unquoted to A1 and B2, and a doubled quote inside becomes one. A null or
            // empty input yields a single empty value.
            var text = (list ?? string.Empty).Trim();
            if (text.StartsWith("(") && text.EndsWith(")"))
                text = text.Substring(1, text.Length - 2);
            return text.Split(',')
                .Select(v => v.Trim())
                .Select(v => v.Length >= 2 && v.StartsWith("'") && v.EndsWith("'") ? v.Substring(1, v.Length - 2).Replace("''", "'") : v);
        }

        private string Param(Dictionary<string, object> parameters, string name, object value)
        {
            // Dictionary.Add throws on a repeated name, which is why callers add suffixes; the
            // value is stored as text.
            parameters.Add(name, Convert.ToString(value));
            return DbConnToken.ParamSyntax + name;
        }

        private int Flush(List<string> datas, Dictionary<string, object> parameters)
        {
            int count = DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery(CommandType.Text, string.Join("", datas), parameters);
            // Clearing both collections lets the next batch reuse the same parameter suffixes.
            datas.Clear();
            parameters.Clear();
            return count;
        }
    }
}
