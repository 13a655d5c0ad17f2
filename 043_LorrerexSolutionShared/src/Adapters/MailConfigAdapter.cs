/*
 * Supplies query parts for the CFG_MAIL table, filtering by ID, active flag, module, flow and two
 * value columns. Each filter is an equality whose value is kept in conditions. With no named sort,
 * GetOrderBy sorts by VALUE, and Flow_Value sorts by FLOW then VALUE.
 */
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Shared;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Shared.Items;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class MailConfigAdapter : BaseAdapter
    {
        public MailConfigAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        public override string TableName
        {
            get { return "CFG_MAIL"; }
            // Assignments are ignored, so the table stays CFG_MAIL.
            set { }
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            MailConfigParam p = (MailConfigParam)iparam;

            // Id is checked with HasValue, so an ID of 0 still filters. The text filters below are
            // skipped when null or empty.
            if (p.Query.Id.HasValue)
            {
                conditions.Add("ID", p.Query.Id);
                queries.Add("ID={0}ID \n");
            }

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
            MailConfigParam p = (MailConfigParam)iparam;
            // The default sort, used for any OrderBy other than Flow_Value.
            string Result = "VALUE";

            switch (p.OrderBy)
            {
                case MailConfigParam.OrderBys.Flow_Value:
                    Result = "FLOW, VALUE";
                    break;
            }

            return Result;
        }
    }
}
