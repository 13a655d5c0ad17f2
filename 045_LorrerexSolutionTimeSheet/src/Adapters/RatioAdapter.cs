/*
 * Supplies the column list, the filters and the ordering for queries on the shift ratio table.
 * Each override casts the incoming IParam to RatioParam, so passing any other param type throws an
 * InvalidCastException.
 */
using System.Collections.Generic;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Adapters
{
    /// <summary>
    /// Overtime and day-rate ratios of the shifts (BRIRENEX_SHIFT_RATIO), kept per shift or per
    /// profile.
    /// </summary>
    public class RatioAdapter : BaseAdapter
    {
        public RatioAdapter(DbPointer dbPointer) : base(dbPointer)
        {
            TableName = "BRIRENEX_SHIFT_RATIO";
        }

        public override string GetField(IParam iparam)
        {
            // The Profile field returns each profile once, which lists the profiles that exist.
            // Every other choice returns whole rows.
            return ((RatioParam)iparam).Field == RatioParam.Fields.Profile ? "DISTINCT PROFILE" : "*";
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (RatioParam)iparam;
            // Each Query member maps to one column filter through AddQuery, and several of them
            // can be set in one call.
            AddQuery(queries, conditions, "ID", param.Query.Id);
            AddQuery(queries, conditions, "WORKGROUP", param.Query.WorkGroup);
            AddQuery(queries, conditions, "SHIFT", param.Query.Shift);
            AddQuery(queries, conditions, "WDAY", param.Query.WeekDay);
            AddQuery(queries, conditions, "PROFILE", param.Query.Profile);
        }

        public override string GetOrderBy(IParam iparam)
        {
            switch (((RatioParam)iparam).OrderBy)
            {
                case RatioParam.OrderBys.WorkGroup_Shift_Weekday_Category_Genre_Ceiling:
                    return "WORKGROUP, SHIFT, WDAY, CATEGORY, GENRE, CEILING";
                case RatioParam.OrderBys.ProfileCeilingAes:
                    // ProfileCeilingAes sorts the rows of one profile by their CEILING.
                    return "PROFILE, CEILING";
            }
            // Default, or any value not listed above, gives an empty string.
            return string.Empty;
        }
    }
}
