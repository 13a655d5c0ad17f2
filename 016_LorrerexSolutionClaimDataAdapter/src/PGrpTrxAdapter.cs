/*
 * Maps PGrpTrxParam onto the PGRP_TRX table, turning the optional ID and PAY_GROUP filters into
 * SQL fragments with bound values and ordering by ID. There is no GetField override, so the column
 * list comes from BaseAdapter.
 */
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Data;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Core.Params;

namespace Lorrerex.Solution.Claim.Data.Adapters
{
    public sealed class PGrpTrxAdapter : BaseAdapter
    {
        private string _tableName = "PGRP_TRX";

        public PGrpTrxAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
            
        }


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

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            PGrpTrxParam param = (PGrpTrxParam)iparam;
            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            // PayGroup is tested only for null, so an empty string still filters for rows with an
            // empty PAY_GROUP.
            if (param.Query.PayGroup != null)
            {
                conditions.Add("PAY_GROUP", param.Query.PayGroup);
                queries.Add("PAY_GROUP={0}PAY_GROUP \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            PGrpTrxParam param = (PGrpTrxParam)iparam;
            // Only Default maps to an order; other values return an empty string.
            string orderBy = string.Empty;
            switch (param.OrderBy)
            {
                case (PGrpTrxParam.OrderBys.Default):
                    orderBy = "ID \n";
                    break;
            }
            return orderBy;
        }

    }
}
