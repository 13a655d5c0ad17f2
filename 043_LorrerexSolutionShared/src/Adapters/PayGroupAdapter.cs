/*
 * Supplies query parts for the PGRP_HDR table: every column, bracketed equality filters on
 * PAY_GROUP and YEAR when they are filled, and no sort.
 */
using System.Collections.Generic;
using Lorrerex.Shared;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Shared.Items;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class PayGroupAdapter : BaseAdapter
    {
        public PayGroupAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        public override string TableName
        {
            get
            {
                return "PGRP_HDR";
            }
        }

        public override string GetField(IParam iparam)
        {
            PayGroupParam p = (PayGroupParam)iparam;
            string Result = " * ";

            return Result;
        }

        public override void GetQuery(IParam iparam, ref System.Collections.Generic.List<string> queries, ref System.Collections.Generic.Dictionary<string, object> conditions)
        {
            PayGroupParam p = (PayGroupParam)iparam;

            if (!string.IsNullOrEmpty(p.Query.PayGroup))
            {
                // The key PAY_GROUP matches the name after {0}, so the value pairs with this
                // fragment. Both fragments are added when both values are set.
                conditions.Add("PAY_GROUP", p.Query.PayGroup);
                queries.Add("[PAY_GROUP] = {0}PAY_GROUP  \n");
            }

            if (!string.IsNullOrEmpty(p.Query.Year))
            {
                conditions.Add("YEAR", p.Query.Year);
                queries.Add("[YEAR] = {0}YEAR  \n");
            }

        }

        public override string GetOrderBy(IParam iparam)
        {
            PayGroupParam p = (PayGroupParam)iparam;
            string Result = string.Empty;

            // Returns an empty string for every OrderBy value, so this adapter contributes no
            // sort.
            return Result;
        }
    }
}
