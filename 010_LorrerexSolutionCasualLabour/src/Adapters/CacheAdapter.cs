/*
 * Builds the SQL pieces for reads of the CL_CACHE table from a CacheParam: the column list, the
 * WHERE clauses with their named values, and the sort order. Each filter is added only when its
 * field on the query is set, so an empty query adds no clause.
 */
using System.Collections.Generic;

using Lorrerex.Shared.Items;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.CasualLabour.Params;

namespace Lorrerex.Solution.CasualLabour.Adapters
{
    public sealed class CacheAdapter : BaseAdapter
    {
        public override string TableName { get; set; } = "CL_CACHE";

        public CacheAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {

        }

        /// <summary>
        /// Any Field other than Basic, including the default, selects every column with '*'.
        /// </summary>
        public override string GetField(IParam iparam)
        {
            CacheParam param = (CacheParam)iparam;
            string fields = "*";
            switch (param.Field)
            {
                case CacheParam.Fields.Basic:
                    fields = "ID \n";
                    break;
            }
            return fields;
        }
        /// <summary>
        /// Each clause uses the same name as its key in conditions, after the {0} prefix;
        /// TimeOutIsNull adds a clause that has no value.
        /// </summary>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            CacheParam param = (CacheParam)iparam;
            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Nric))
            {
                conditions.Add("NRIC", param.Query.Nric);
                queries.Add("NRIC={0}NRIC \n");
            }
            if (param.Query.Date.HasValue)
            {
                conditions.Add("DATE", param.Query.Date);
                queries.Add("DATE={0}DATE \n");
            }
            if (param.Query.TimeOutIsNull)
            {
                queries.Add("TIMEOUT IS NULL \n");
            }
        }
        /// <summary>
        /// Returns an empty string when OrderBy is not Id.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            CacheParam param = (CacheParam)iparam;
            string orderBy = string.Empty;
            switch (param.OrderBy)
            {
                case CacheParam.OrderBys.Id:
                    orderBy = "ID \n";
                    break;
            }
            return orderBy;
        }
    }
}
