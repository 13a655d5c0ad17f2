/*
 * Produces SQL fragments for PAY_GROUP_CALENDAR rows from a PayGroupCalendarParam: the select
 * list, filters with bound values, and ordering by DATE. The date filters can combine an exact
 * match with lower and upper bounds on the same DATE column. Each bound has its own parameter
 * name, so all three can be bound at once.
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
    public class PayGroupCalendarAdapter : Adapters.BaseAdapter
    {
        public override string TableName { get; set; } = "PAY_GROUP_CALENDAR";

        public PayGroupCalendarAdapter(DbPointer dbPointer) : base(dbPointer)
        {

        }

        public override string GetField(IParam iparam)
        {
            var param = (PayGroupCalendarParam)iparam;

            var result = "*";
            switch (param.Field)
            {
                case PayGroupCalendarParam.Fields.Basic:
                    result = "ID \n";
                    break;
            }

            return result;
        }

        /// <summary>
        /// Every filter is optional and independent, adding a clause and a same-named value only
        /// when set. Strings count as set when non-empty; Id and the dates count as set when they
        /// have a value.
        /// </summary>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (PayGroupCalendarParam)iparam;

            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            if (!string.IsNullOrEmpty(param.Query.ComId))
            {
                conditions.Add("COM_ID", param.Query.ComId);
                queries.Add("COM_ID={0}COM_ID \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Code))
            {
                conditions.Add("CODE", param.Query.Code);
                queries.Add("CODE={0}CODE \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Year))
            {
                conditions.Add("YEAR", param.Query.Year);
                queries.Add("YEAR={0}YEAR\n");
            }
            if (param.Query.Date.HasValue)
            {
                conditions.Add("DATE", param.Query.Date);
                queries.Add("DATE={0}DATE \n");
            }
            // Both bounds are exclusive. GreaterDate on day 1 with LesserDate on day 31 keeps days
            // 2 through 30. GREATER_DATE and LESSER_DATE are separate keys so they do not clash
            // with DATE in conditions.
            if (param.Query.GreaterDate.HasValue)
            {
                conditions.Add("GREATER_DATE", param.Query.GreaterDate);
                queries.Add("DATE>{0}GREATER_DATE \n");
            }
            if (param.Query.LesserDate.HasValue)
            {
                conditions.Add("LESSER_DATE", param.Query.LesserDate);
                queries.Add("DATE<{0}LESSER_DATE \n");
            }
        }

        /// <summary>
        /// No GroupBy value is handled, so the result is always an empty string.
        /// </summary>
        public override string GetGroupBy(IParam iparam)
        {
            var param = (PayGroupCalendarParam)iparam;
            var result = string.Empty;
            switch (param.GroupBy)
            {
            }

            return result;
        }

        /// <summary>
        /// Date sorts on the DATE column; any other value gives no ordering.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            var param = (PayGroupCalendarParam)iparam;
            var result = string.Empty;
            switch (param.OrderBy)
            {
                case PayGroupCalendarParam.OrderBys.Date:
                    result = "DATE \n";
                    break;
            }

            return result;
        }
        
    }
}
