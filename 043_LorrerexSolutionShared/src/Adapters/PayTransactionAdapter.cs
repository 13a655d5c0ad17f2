/*
 * Filters payroll transaction rows, from P_HTRX unless TableName is replaced through its setter.
 * GetField returns every column or a basic pay column list. GetQuery adds one clause per set
 * criterion along with its parameter values, and GetOrderBy can order by employee code. The
 * single-value and list criteria for employee and cycle are independent, so both clauses are added
 * when both are set. The two period bounds are separate, so either end can be left open.
 */
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Lorrerex.Data.Helpers;
using Lorrerex.Misc;
using Lorrerex.Shared.Items;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;
using System.Data.SqlClient;
using System.Linq;
using Lorrerex.Shared;
using System.Data.OleDb;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class PayTransactionAdapter : BaseAdapter
    {
        string _tableName = "P_HTRX";
        public PayTransactionAdapter(DbPointer dbPointer) : base(dbPointer) { }

        public override string TableName
        {
            get
            {
                return _tableName;
            }
            set
            {
                _tableName = value;
            }
        }

        public override string GetField(IParam iparam)
        {
            PayTransactionParam param = (PayTransactionParam)iparam;

            string ret = "*";
            switch (param.Field)
            {
                case PayTransactionParam.Fields.Basic:
                    // Only Basic narrows the columns; other Fields values keep "*".
                    ret = "EMPCODE, PERIOD, CYCLE, PAYDAY, DAILY_RATE, HOURLY_RATE, BASIC \n";
                    break;
            }

            return ret;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            PayTransactionParam param = (PayTransactionParam)iparam;
            if (param.Query.Id != null)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            if (!string.IsNullOrEmpty(param.Query.EmpNo))
            {
                conditions.Add("EMPCODE", param.Query.EmpNo);
                queries.Add("EMPCODE={0}EMPCODE \n");
            }
            // For example, InEmpNo ["A", "B"] gives "EMPCODE in ({0}EMPCODE_0,{0}EMPCODE_1)" with
            // EMPCODE_0 = "A" and EMPCODE_1 = "B"; the values are added untrimmed.
            if (param.Query.InEmpNo != null && param.Query.InEmpNo.Count > 0)
            {
                string inEmpNos = "";
                int i = 0;
                foreach (string empNo in param.Query.InEmpNo)
                {
                    string key = "EMPCODE_" + i.ToString(CultureInfo.InvariantCulture);
                    // The first key opens the list and each later key is prefixed with a comma, so
                    // no trailing comma is left.
                    inEmpNos = inEmpNos == "" ? "{0}" + key : inEmpNos + ",{0}" + key;
                    conditions.Add(key, empNo);
                    i++;
                }
                queries.Add("EMPCODE in (" + inEmpNos + ")  \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Period))
            {
                conditions.Add("PERIOD", param.Query.Period);
                queries.Add("PERIOD={0}PERIOD \n");
            }
            // GreaterEqualPeriod and LesserEqualPeriod together give an inclusive range, and a
            // Period equality can be added on top of either.
            if (param.Query.GreaterEqualPeriod != null)
            {
                conditions.Add("STARTPERIOD", param.Query.GreaterEqualPeriod);
                queries.Add("[PERIOD] >= {0}STARTPERIOD  \n");
            }
            if (param.Query.LesserEqualPeriod != null)
            {
                conditions.Add("ENDPERIOD", param.Query.LesserEqualPeriod);
                queries.Add("[PERIOD] <= {0}ENDPERIOD  \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Cycle))
            {
                conditions.Add("CYCLE", param.Query.Cycle);
                queries.Add("CYCLE={0}CYCLE \n");
            }
            // Built like the employee list, with CYCLE_n keys; an empty InCycle list adds nothing.
            if (param.Query.InCycle != null && param.Query.InCycle.Count > 0)
            {
                string inCycles = "";
                int i = 0;
                foreach (string cycle in param.Query.InCycle)
                {
                    string key = "CYCLE_" + i.ToString(CultureInfo.InvariantCulture);
                    inCycles = inCycles == "" ? "{0}" + key : inCycles + ",{0}" + key;
                    conditions.Add(key, cycle);
                    i++;
                }
                queries.Add("CYCLE in (" + inCycles + ")  \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {

            PayTransactionParam param = (PayTransactionParam)iparam;

            string ret = string.Empty;

            // Any other OrderBy value returns an empty string.
            switch (param.OrderBy)
            {
                case PayTransactionParam.OrderBys.EmpNo:
                    ret = "EMPCODE";
                    break;
            }

            return ret;
        }
    }
}
