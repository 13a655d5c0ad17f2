/*
 * Supplies query parts for the CFG_PUSH table with the same filter and sort rules as the mail
 * configuration adapter, except that there is no ID filter. The active flag, module, flow and two
 * value columns each add an equality fragment when filled.
 */
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Shared;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Shared.Items;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class PushConfigAdapter : BaseAdapter
    {
        public PushConfigAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        public override string TableName
        {
            get { return "CFG_PUSH"; }
            // The setter discards its value, so TableName always reads CFG_PUSH.
            set { }
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            PushConfigParam p = (PushConfigParam)iparam;

            // Every filter is skipped when null or empty, so an empty query leaves queries and
            // conditions unchanged.
            if (!string.IsNullOrEmpty(p.Query.Active))
            {
                conditions.Add("ACTIVE", p.Query.Active);
                queries.Add("ACTIVE={0}ACTIVE \n");
            }

            if (!string.IsNullOrEmpty(p.Query.Module))
            {
                conditions.Add("MODULE", p.Query.Module);
                queries.Add("MODULE={0}MODULE \n");
            }

            if (!string.IsNullOrEmpty(p.Query.Flow))
            {
                conditions.Add("FLOW", p.Query.Flow);
                queries.Add("FLOW={0}FLOW \n");
            }

            if (!string.IsNullOrEmpty(p.Query.Value))
            {
                conditions.Add("VALUE", p.Query.Value);
                queries.Add("VALUE={0}VALUE \n");
            }

            if (!string.IsNullOrEmpty(p.Query.Value2))
            {
                conditions.Add("VALUE2", p.Query.Value2);
                queries.Add("VALUE2={0}VALUE2 \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            PushConfigParam p = (PushConfigParam)iparam;
            // VALUE is the sort unless Flow_Value asks for FLOW first.
            string Result = "VALUE";

            switch (p.OrderBy)
            {
                case PushConfigParam.OrderBys.Flow_Value:
                    Result = "FLOW, VALUE";
                    break;
            }

            return Result;
        }
    }
}
