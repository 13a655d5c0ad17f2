/*
 * Builds the SQL pieces for reading CL_RATE rows: every column or just ID, filters on ID, a list
 * of IDs, CODE and active rows, and a sort by ID or CODE. Values are bound in conditions under the
 * key written after the {0} placeholder.
 */
using System.Collections.Generic;
using Lorrerex.Shared;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.CasualLabour.Adapters
{
    public sealed class RateAdapter : BaseAdapter
    {
        #region Properties
        public override string TableName { get; set; } = "CL_RATE";
        #endregion

        #region Constructor
        public RateAdapter(DbPointer dbPointer) : base(dbPointer) { }
        #endregion

        #region Abstract Methods
        public override string GetField(IParam iparam)
        {
            var param = (RateParam)iparam;

            // Only Basic narrows the columns to ID.
            var sql = "*";

            switch (param.Field)
            {
                case RateParam.Fields.Basic:
                    sql = "ID \n";
                    break;
            }

            return sql;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (RateParam)iparam;

            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            // Keys run ID_0, ID_1 and so on by position. Every entry is bound, and the list filter
            // can be combined with the single ID filter because the keys differ.
            if (param.Query.InId != null && param.Query.InId.Count > 0)
            {
                var c = "";
                for (int i = 0; i < param.Query.InId.Count; i++)
                {
                    if (c == "") c = "{0}" + "ID_" + i.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
                    else c += "," + "{0}" + "ID_" + i.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
                    conditions.Add("ID_" + i.ToString(global::System.Globalization.CultureInfo.InvariantCulture), param.Query.InId[i]);
                }
                queries.Add("ID  in (" + c + ") \n");
            }
            // An empty code is treated as no code.
            if(!string.IsNullOrEmpty(param.Query.Code))
            {
                conditions.Add("CODE", param.Query.Code);
                queries.Add("CODE={0}CODE \n");
            }
            // Only a true Active adds a filter, a literal ACTIVE=1 with no bound value; false
            // leaves inactive rows in.
            if(param.Query.Active)
            {
                queries.Add("ACTIVE=1 \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            var param = (RateParam)iparam;
            var sql = string.Empty;

            // ID and Id give the same sort, as do Code_Asc and Code; any other value returns empty
            // text.
            switch (param.OrderBy)
            {
                case RateParam.OrderBys.ID:
                case RateParam.OrderBys.Id: sql = "ID \n"; break;
                    case RateParam.OrderBys.Code_Asc:
                    case RateParam.OrderBys.Code: sql = "CODE \n"; break;
            }

            return sql;
        }



        #endregion 
    }
}
