/*
 * Builds the filters and sort order for the shift break table from a BreakParam. Work group, shift
 * and weekday each accept a value, _Blank for an empty or null column, or nothing. Category takes
 * only a plain value.
 */
using System.Collections.Generic;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Adapters
{
    public class BreakAdapter : BaseAdapter
    {
        public BreakAdapter(DbPointer dbPointer) : base(dbPointer)
        {
        }

        public override string TableName
        {
            get { return "BRIRENEX_SHIFT_BREAK"; }
        }

        /// <summary>
        /// Each clause that takes a value uses the same name for its parameter and its conditions
        /// entry. Dictionary.Add throws if conditions already holds that name.
        /// </summary>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (BreakParam) iparam;
            if (param.Query.WorkGroup == "_Blank")
            {
                queries.Add("(WORKGROUP = '' or WORKGROUP is null) \n");
            }
            else if (!string.IsNullOrEmpty(param.Query.WorkGroup))
            {
                conditions.Add("WORKGROUP", param.Query.WorkGroup);
                queries.Add("[WORKGROUP]=" + DbConnToken.ParamSyntax + "WORKGROUP ");
            }
            if (param.Query.Shift == "_Blank")
            {
                queries.Add("(SHIFT = '' or SHIFT is null) \n");
            }
            else if (!string.IsNullOrEmpty(param.Query.Shift))
            {
                conditions.Add("SHIFT", param.Query.Shift);
                queries.Add("[SHIFT]=" + DbConnToken.ParamSyntax + "SHIFT ");
            }
            if (param.Query.WeekDay == "_Blank")
            {
                queries.Add("(WDAY = '' or WDAY is null) \n");
            }
            else if (!string.IsNullOrEmpty(param.Query.WeekDay))
            {
                conditions.Add("WDAY", param.Query.WeekDay);
                queries.Add("[WDAY]=" + DbConnToken.ParamSyntax + "WDAY ");
            }
            // Category has no _Blank case, so _Blank here is matched as a literal value.
            if (!string.IsNullOrEmpty(param.Query.Category))
            {
                conditions.Add("CATEGORY", param.Query.Category);
                queries.Add("[CATEGORY]=" + DbConnToken.ParamSyntax + "CATEGORY ");
            }
        }

        /// <summary>
        /// Category_SortNo orders breaks by position within each category. Any other OrderBy
        /// returns the empty string.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            var param = (BreakParam) iparam;
            var orderBy = string.Empty;
            switch (param.OrderBy)
            {
                case BreakParam.OrderBys.SortNo:
                    orderBy = "SORT_NO";
                    break;
                case BreakParam.OrderBys.Category_SortNo:
                    orderBy = "CATEGORY, SORT_NO";
                    break;
            }
            return orderBy;
        }
    }
}
