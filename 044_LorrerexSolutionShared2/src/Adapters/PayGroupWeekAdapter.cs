/*
 * Maps a PayGroupWeekParam to SQL fragments for the PAY_GROUP_WEEK table: columns to select,
 * equality filters on ID, CODE, COM_ID and SORT_NO with their bound values, and the sort column.
 * Every method casts the IParam to PayGroupWeekParam first, so another param type throws
 * InvalidCastException.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Shared;
using Lorrerex.Shared.Items;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared2.Params;

namespace Lorrerex.Solution.Shared2.Adapters
{
    public class PayGroupWeekAdapter : Adapters.BaseAdapter
    {
        public override string TableName { get; set; } = "PAY_GROUP_WEEK";

        public PayGroupWeekAdapter(DbPointer dbPointer) : base(dbPointer)
        {

        }

        /// <summary>
        /// Defaults to "*". Basic picks only ID, and DistinctCode lists each CODE once.
        /// </summary>
        public override string GetField(IParam iparam)
        {
            var param = (PayGroupWeekParam)iparam;

            var result = "*";
            switch (param.Field)
            {
                case PayGroupWeekParam.Fields.Basic:
                    result = "ID \n";
                    break;
                case PayGroupWeekParam.Fields.DistinctCode:
                    result = "DISTINCT CODE \n";
                    break;
            }

            return result;
        }

        /// <summary>
        /// Each set filter appends a clause whose parameter name after {0} is the same key it adds
        /// to conditions. Empty strings and null numbers are ignored.
        /// </summary>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (PayGroupWeekParam)iparam;

            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Code))
            {
                conditions.Add("CODE", param.Query.Code);
                queries.Add("CODE={0}CODE \n");
            }
            if (!string.IsNullOrEmpty(param.Query.ComId))
            {
                conditions.Add("COM_ID", param.Query.ComId);
                queries.Add("COM_ID={0}COM_ID \n");
            }
            // SortNo is checked with HasValue, so a SortNo of 0 still filters on SORT_NO=0.
            if (param.Query.SortNo.HasValue)
            {
                conditions.Add("SORT_NO", param.Query.SortNo);
                queries.Add("SORT_NO={0}SORT_NO \n");
            }
        }

        public override string GetGroupBy(IParam iparam)
        {
            var param = (PayGroupWeekParam)iparam;
            var result = string.Empty;
            switch (param.GroupBy)
            {
            }

            return result;
        }

        /// <summary>
        /// Exactly one column per OrderBy value: Id, Code or SortNo. Any other value returns an
        /// empty string.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            var param = (PayGroupWeekParam)iparam;
            var result = string.Empty;
            switch (param.OrderBy)
            {
                case PayGroupWeekParam.OrderBys.Id:
                    result = "ID \n";
                    break;
                case PayGroupWeekParam.OrderBys.Code:
                    result = "CODE \n";
                    break;
                case PayGroupWeekParam.OrderBys.SortNo:
                    result = "SORT_NO \n";
                    break;
            }

            return result;
        }
        
    }
}
