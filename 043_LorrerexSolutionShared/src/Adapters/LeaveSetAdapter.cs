/*
 * Supplies query parts for the LEAVESET table, filtered only by PERIOD. GetField narrows the
 * columns either to the period with its start and end dates or to PERIOD alone. GetGroupBy can
 * group by PERIOD, and GetOrderBy sorts by PERIOD ascending or descending.
 */
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Shared;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Shared.Items;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class LeaveSetAdapter : BaseAdapter
    {
        public LeaveSetAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        public override string TableName
        {
            get
            {
                return "LEAVESET";
            }
        }

        public override string GetField(IParam iparam)
        {
            LeaveSetParam p = (LeaveSetParam)iparam;

            // Falls back to every column when the field set matches neither case.
            string Result = "*";

            switch (p.Field)
            {
                case LeaveSetParam.Fields.Basic:
                    Result = "PERIOD,START_DATE,END_DATE";
                    break;
                case LeaveSetParam.Fields.Period:
                    Result = "PERIOD";
                    break;
            }

            return Result;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            LeaveSetParam p = (LeaveSetParam)iparam;

            if (!string.IsNullOrEmpty(p.Query.Period))
            {
                conditions.Add("PERIOD", p.Query.Period);
                // PERIOD is bracketed here as a quoted column name, while the group and order
                // clauses use it bare.
                queries.Add("[PERIOD]={0}PERIOD \n");
            }
        }

        public override string GetGroupBy(IParam iparam)
        {
            LeaveSetParam p = (LeaveSetParam)iparam;
            string Result = string.Empty;

            switch (p.GroupBy)
            {
                // Any other grouping option returns an empty string, so this method then adds no
                // grouping.
                case LeaveSetParam.GroupBys.Period:
                    Result = "PERIOD ";
                    break;
            }

            return Result;
        }

        public override string GetOrderBy(IParam iparam)
        {
            LeaveSetParam p = (LeaveSetParam)iparam;
            string Result = string.Empty;

            switch (p.OrderBy)
            {
                // Period sorts ascending and pERIOD descending. Any other choice returns an empty
                // string.
                case LeaveSetParam.OrderBys.Period:
                    Result = "PERIOD ";
                    break;
                case LeaveSetParam.OrderBys.pERIOD:
                    Result = "PERIOD desc";
                    break;
            }

            return Result;
        }
    }
}
