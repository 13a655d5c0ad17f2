/*
 * Builds the queries on the per-day break table. GetField returns whole rows or the configured
 * break columns, GetQuery filters by row, linked day, employee and date, and GetOrderBy sorts by
 * date first or by employee first.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Adapters
{
    /// <summary>
    /// The breaks taken on each time-sheet day (BRIRENEX_TRANS_BREAK); LINK_ID is the day's row.
    /// </summary>
    public class TimeBreakAdapter : BaseAdapter
    {
        public TimeBreakAdapter(DbPointer dbPointer) : base(dbPointer)
        {
            TableName = "BRIRENEX_TRANS_BREAK";
        }

        public override string GetField(IParam iparam)
        {
            var prm = (TimeBreakParam)iparam;
            // A field other than TimeSheetBreak returns whole rows and never reads CustomField.
            if (prm.Field != TimeBreakParam.Fields.TimeSheetBreak) return "*";
            // One column is the unconfigured list, as for the other sheets.
            if (prm.CustomField.TimeSheetBreak.Count == 1) throw new Exception("TimeSheet break columns is not setup.");
            // The configured columns are joined with commas into the select list. For example, the
            // list A, B gives "A,B".
            return string.Join(",", prm.CustomField.TimeSheetBreak);
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var q = ((TimeBreakParam)iparam).Query;
            AddQuery(queries, conditions, "ID", q.Id);
            AddQuery(queries, conditions, "LINK_ID", q.LinkId);
            AddQuery(queries, conditions, "EMP_NO", q.EmpNo);
            // EMP_NO can be filtered by one value and by a list at once, and both conditions are
            // then added.
            AddInQuery(queries, conditions, "EMP_NO", q.InEmpNo);
            // Both date bounds go into a single range filter on DATE.
            AddRangeQuery(queries, conditions, "DATE", q.GreaterEqualDate, q.LesserEqualDate);
        }

        public override string GetOrderBy(IParam iparam)
        {
            switch (((TimeBreakParam)iparam).OrderBy)
            {
                case TimeBreakParam.OrderBys.Date_EmpNo: return "DATE, EMP_NO";
                case TimeBreakParam.OrderBys.EmpNo_Date: return "EMP_NO, DATE";
            }
            return string.Empty;
        }
    }
}
