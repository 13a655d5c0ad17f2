/*
 * Builds the SQL pieces for reading cost-centre rows from the CODE table: a fixed column list,
 * optional equality filters on ID, CATEGORY and CODE, and a sort column. Each filter adds a text
 * fragment to queries and its value to conditions under the same key, so the name written after
 * the {0} placeholder must match the dictionary key.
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
    public sealed class CostCentreAdapter : BaseAdapter
    {
        #region Properties
        public override string TableName { get; set; } = "CODE";
        #endregion

        #region Constructor
        public CostCentreAdapter(DbPointer dbPointer) : base(dbPointer) { }

        #endregion

        #region Abstract Methods
        public override string GetField(IParam iparam)
        {
            var param = (CostCentreParam)iparam;

            // The column list is the same whatever the param asks for; DESC is bracketed because
            // it is an SQL keyword.
            var sql = "ID, CODE, CATEGORY, [DESC], MCODE,RATETABLE, PCARD, CLOCKS \n";

            return sql;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (CostCentreParam)iparam;

            // Dictionary.Add throws on a key already present, so the conditions passed in must not
            // already hold ID, CATEGORY or CODE.
            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Category))
            {
                conditions.Add("CATEGORY", param.Query.Category);
                queries.Add("CATEGORY={0}CATEGORY \n");
            }
            if(!string.IsNullOrEmpty(param.Query.Code))
            {
                conditions.Add("CODE", param.Query.Code);
                queries.Add("CODE={0}CODE \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            var param = (CostCentreParam)iparam;
            var sql = string.Empty;

            // Any OrderBy other than Default or Code leaves the result empty.
            switch (param.OrderBy)
            {
                case CostCentreParam.OrderBys.Default: sql = "ID \n"; break;
                    case CostCentreParam.OrderBys.Code: sql = "CODE \n"; break;
            }

            return sql;
        }

        #endregion
    }
}
