/*
 * Supplies query parts for the CFG_LOG_RECORD table. Every column is selected, GetQuery adds an
 * equality fragment for each of tag, role and module that is filled, and GetOrderBy returns an
 * empty sort.
 */
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Shared;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Shared.Items;

namespace  Lorrerex.Solution.Shared.Adapters
{
    public class LogRecordSetupAdapter : BaseAdapter
    {
        public LogRecordSetupAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        public override string TableName
        {
            get
            {
                return "CFG_LOG_RECORD";
            }
        }

        public override string GetField(IParam iparam)
        {
            LogRecordSetupParam p = (LogRecordSetupParam)iparam;

            string Result = "*";

            return Result;
        }

        public override void GetQuery(IParam iparam, ref System.Collections.Generic.List<string> queries, ref System.Collections.Generic.Dictionary<string, object> conditions)
        {
            LogRecordSetupParam p = (LogRecordSetupParam)iparam;

            // Each filter is skipped when its value is null or empty, so an empty query adds no
            // fragments and leaves conditions unchanged.
            if (!string.IsNullOrEmpty(p.Query.Tag))
            {
                // The key TAG matches the name after {0} in the fragment. Adding it twice to the
                // same dictionary throws.
                conditions.Add("TAG", p.Query.Tag);
                queries.Add("TAG={0}TAG \n");
            }

            if (!string.IsNullOrEmpty(p.Query.Role))
            {
                conditions.Add("ROLE", p.Query.Role);
                queries.Add("ROLE={0}ROLE \n");
            }

            if (!string.IsNullOrEmpty(p.Query.Module))
            {
                conditions.Add("MODULE", p.Query.Module);
                queries.Add("MODULE={0}MODULE \n");
            }

        }

        public override string GetOrderBy(IParam iparam)
        {
            LogRecordSetupParam p = (LogRecordSetupParam)iparam;
            string Result = string.Empty;

            switch (p.OrderBy)
            {
            }

            return Result;
        }
    }
}
