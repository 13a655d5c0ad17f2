/*
 * Maps an AccessParam onto the CFG_ACCESS table for the shared base adapter. It selects every
 * column, filters by user and page when those are given, applies no grouping, and orders by ID
 * only when asked. Each filter adds a value to conditions and a matching fragment to queries under
 * the same key, written after the {0} slot.
 */
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared2.Params;
using Lorrerex.Shared.Items;
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared2.Adapters
{    
    public sealed class AccessAdapter : BaseAdapter
    {        
        public override string TableName { get; set; } = "CFG_ACCESS";
        public AccessAdapter(DbPointer dbPointer) : base(dbPointer) { }
        
        public override string GetField(IParam iparam)
        {
            var param = (AccessParam)iparam;
            string field = "*";
            switch (param.Field)
            {
            }

            return field;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (AccessParam)iparam;
            // A null or empty id adds nothing, so an empty query leaves both collections
            // unchanged.
            if (!string.IsNullOrEmpty(param.Query.UserId))
            {
                // Dictionary.Add throws if USER_ID is already present, so the caller must pass
                // collections that do not yet hold these keys.
                conditions.Add("USER_ID", param.Query.UserId);
                queries.Add("USER_ID={0}USER_ID \n");
            }

            if (!string.IsNullOrEmpty(param.Query.PageId))
            {
                conditions.Add("PAGE_ID", param.Query.PageId);
                queries.Add("PAGE_ID={0}PAGE_ID \n");
            }
        }

        public override string GetGroupBy(IParam iparam)
        {
            var param = (AccessParam)iparam;
            string field = string.Empty;
            switch (param.GroupBy)
            {
            }

            return field;
        }

        public override string GetOrderBy(IParam iparam)
        {
            var param = (AccessParam)iparam;
            string field = string.Empty;
            switch (param.OrderBy)
            {
                // Any other OrderBys value falls through and returns the empty string.
                case AccessParam.OrderBys.Id: field = "ID"; break;
            }

            return field;
        }
    }
}
