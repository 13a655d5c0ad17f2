/*
 * Reads BRIRENEX_SHIFT_FACTOR through the base adapter, adding ID and CODE filters from
 * FactorParam and using one fixed sort.
 */
using System.Collections.Generic;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Adapters
{
    /// <summary>
    /// Factor rules of the shifts (BRIRENEX_SHIFT_FACTOR), read in ORDER_NO order.
    /// </summary>
    public class FactorAdapter : BaseAdapter
    {
        public FactorAdapter(DbPointer dbPointer) : base(dbPointer)
        {
            TableName = "BRIRENEX_SHIFT_FACTOR";
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (FactorParam)iparam;
            AddQuery(queries, conditions, "ID", param.Query.Id);
            AddQuery(queries, conditions, "CODE", param.Query.Code);
        }

        public override string GetOrderBy(IParam iparam)
        {
            // The sort ignores param.OrderBy, so every read lists rows by CODE and then by
            // ORDER_NO within each code.
            return "CODE, ORDER_NO";
        }
    }
}
