/*
 * Builds query parts for pay transaction rows, by default in P_HTRX, though the table name can be
 * reassigned per instance. GetQuery adds equality filters for ID, employee, period, cycle and pay
 * code, an inclusive period range, and IN lists for employees, cycles and pay codes.
 * AddInConditions turns each list into numbered parameters stored in conditions. GetOrderBy sorts
 * by EMPCODE or returns an empty sort.
 */
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Shared;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Shared.Items;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class PayTransactionSqlAdapter : BaseAdapter
    {
        /// <summary>
        /// The default table. The TableName setter overwrites it for later calls on this instance.
        /// </summary>
        private string _tableName = "P_HTRX";

        public PayTransactionSqlAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        public override string TableName
        {
            get
            {
                return this._tableName;
            }
            set
            {
                this._tableName = value;
            }
        }

        public override string GetField(IParam iparam)
        {
            PayTransactionSqlParam p = (PayTransactionSqlParam)iparam;

            // Any field set other than Basic selects every column.
            string Result = "*";

            switch (p.Field)
            {
                case PayTransactionSqlParam.Fields.Basic:
                    Result = "EMPCODE, PERIOD, CYCLE, PAYCODE, DAILYRATE, HOURLYRATE, RATE, FREQUENCY \n";
                    break;
            }

            return Result;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            PayTransactionSqlParam p = (PayTransactionSqlParam)iparam;

            #region Id
            if (p.Query.Id.HasValue)
            {
                conditions.Add("ID", p.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            #endregion

            #region EmpNo / InEmpNo
            if (!string.IsNullOrEmpty(p.Query.EmpNo))
            {
                // The query's EmpNo is stored under EMPCODE, the column name in this table.
                conditions.Add("EMPCODE", p.Query.EmpNo);
                queries.Add("EMPCODE={0}EMPCODE \n");
            }

            if (p.Query.InEmpNo != null && p.Query.InEmpNo.Count > 0)
            {
                // AddInConditions fills conditions and returns the placeholder list. The list is
                // non-empty here, so the IN clause never ends up as "in ()".
                string fi = AddInConditions("IN_EMPCODE", p.Query.InEmpNo, conditions);
                queries.Add("EMPCODE in (" + fi + ")  \n");
            }
            #endregion

            #region GreaterEqualPeriod/LesserEqualPeriod

            if (!string.IsNullOrEmpty(p.Query.Period))
            {
                conditions.Add("PERIOD", p.Query.Period);
                queries.Add("PERIOD={0}PERIOD \n");
            }

            // GreaterEqualPeriod and LesserEqualPeriod form an inclusive range on PERIOD. Either
            // one may be set alone, and Period above can be combined with them.
            if (!string.IsNullOrEmpty(p.Query.GreaterEqualPeriod))
            {
                conditions.Add("STARTPERIOD", p.Query.GreaterEqualPeriod);
                queries.Add("[PERIOD] >= {0}STARTPERIOD  \n");
            }

            if (!string.IsNullOrEmpty(p.Query.LesserEqualPeriod))
            {
                conditions.Add("ENDPERIOD", p.Query.LesserEqualPeriod);
                queries.Add("[PERIOD] <= {0}ENDPERIOD  \n");
            }
            #endregion

            #region Cycle / InCycle 
            if (!string.IsNullOrEmpty(p.Query.Cycle))
            {
                conditions.Add("CYCLE", p.Query.Cycle);
                queries.Add("CYCLE={0}CYCLE \n");
            }

            if (p.Query.InCycle != null && p.Query.InCycle.Count > 0)
            {
                // Cycles use their own IN_CYCLE prefix so their numbered keys cannot clash with
                // IN_EMPCODE or IN_PAYCODE keys.
                string fi = AddInConditions("IN_CYCLE", p.Query.InCycle, conditions);
                queries.Add("CYCLE in (" + fi + ")  \n");
            }
            #endregion

            #region PayCode / InPayCode 
            if (!string.IsNullOrEmpty(p.Query.PayCode))
            {
                conditions.Add("PAYCODE", p.Query.PayCode);
                queries.Add("PAYCODE={0}PAYCODE \n");
            }

            if (p.Query.InPayCode != null && p.Query.InPayCode.Count > 0)
            {
                string fi = AddInConditions("IN_PAYCODE", p.Query.InPayCode, conditions);
                queries.Add("PAYCODE in (" + fi + ")  \n");
            }
            #endregion
        }

        /// <summary>
        /// Adds one conditions entry per value, named prefix plus a running index, and returns
        /// their {0}-prefixed names joined by commas. For example, IN_CYCLE with ["M","W"] adds
        /// IN_CYCLE0 and IN_CYCLE1 and returns "{0}IN_CYCLE0,{0}IN_CYCLE1". Calling it twice with
        /// the same prefix on one dictionary throws on the repeated key.
        /// </summary>
        private static string AddInConditions(string prefix, IEnumerable<string> values, Dictionary<string, object> conditions)
        {
            List<string> names = new List<string>();
            int i = 0;
            foreach (string value in values)
            {
                conditions.Add(prefix + i, value);
                names.Add("{0}" + prefix + i);
                i++;
            }
            return string.Join(",", names);
        }

        public override string GetOrderBy(IParam iparam)
        {
            PayTransactionSqlParam p = (PayTransactionSqlParam)iparam;
            string Result = string.Empty;

            switch (p.OrderBy)
            {
                case PayTransactionSqlParam.OrderBys.EmpNo:
                    // Any other OrderBy returns an empty string.
                    Result = "EMPCODE";
                    break;
            }

            return Result;
        }
    }
}
