/*
 * Supplies query parts for the PayGroupMaster table, mirroring the pay-group header adapter but
 * with the column named PAYGROUP. Every column is selected, PAYGROUP and YEAR filter by equality
 * when filled, and no sort is given.
 */
using System.Collections.Generic;
using Lorrerex.Shared;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Shared.Items;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class PayGroupMasterAdapter : BaseAdapter
    {
        public PayGroupMasterAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        public override string TableName
        {
            get
            {
                return "PayGroupMaster";
            }
        }

        public override string GetField(IParam iparam)
        {
            PayGroupMasterParam p = (PayGroupMasterParam)iparam;
            string Result = " * ";

            return Result;
        }

        public override void GetQuery(IParam iparam, ref System.Collections.Generic.List<string> queries, ref System.Collections.Generic.Dictionary<string, object> conditions)
        {
            PayGroupMasterParam p = (PayGroupMasterParam)iparam;

            if (!string.IsNullOrEmpty(p.Query.PayGroup))
            {
                conditions.Add("PAYGROUP", p.Query.PayGroup);
                // Both the column and the key are PAYGROUP, without the underscore used for
                // PGRP_HDR.
                queries.Add("[PAYGROUP] = {0}PAYGROUP  \n");
            }

            if (!string.IsNullOrEmpty(p.Query.Year))
            {
                conditions.Add("YEAR", p.Query.Year);
                queries.Add("[YEAR] = {0}YEAR  \n");
            }

        }

        public override string GetOrderBy(IParam iparam)
        {
            PayGroupMasterParam p = (PayGroupMasterParam)iparam;
            string Result = string.Empty;

            // Always empty, whatever OrderBy holds.
            return Result;
        }
    }
}
