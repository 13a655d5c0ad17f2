/*
 * Turns a TimeSheetParam into the select list and the where fragments for the time-sheet table.
 * GetQuery adds each fragment to queries and its value to conditions under a named key. The
 * hand-written fragments put a {0} placeholder before the parameter name. The ODD, flag and status
 * fragments embed their values directly, so they add nothing to conditions.
 */
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Adapters
{
    /// <summary>
    /// The columns and filters of a BRIRENEX_TRANS query. Status takes the words UpdateStatus uses
    /// (Pending, Approved, Rejected, Blank, or an exact status), comma-separated; IsOdd, IsLeave and
    /// IsOff are left to UpdateStatus, which ORs them.
    /// </summary>
    public partial class TimeSheetAdapter
    {
        public override string GetField(IParam iparam)
        {
            var prm = (TimeSheetParam)iparam;
            switch (prm.Field)
            {
                case TimeSheetParam.Fields.Custom:
                    // Custom returns the caller's column text unchanged.
                    return prm.Column.CustomField;
                case TimeSheetParam.Fields.BackPayPeriod:
                case TimeSheetParam.Fields.Date:
                    // BackPayPeriod and Date share one select, which returns each distinct pay
                    // period and cycle pair.
                    return "DISTINCT PAY_PERIOD, PAY_CYCLE";
            }
            return "*";
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var q = ((TimeSheetParam)iparam).Query;
            AddQuery(queries, conditions, "ID", q.Id);
            AddInQuery(queries, conditions, "ID", q.InId);
            AddQuery(queries, conditions, "EMP_NO", q.EmpNo);
            AddInQuery(queries, conditions, "EMP_NO", q.InEmpNo);
            // An empty From or To value is turned into null before the range is built, so an empty
            // value counts the same as an unset one.
            AddRangeQuery(queries, conditions, "EMP_NO", string.IsNullOrEmpty(q.FromEmpNo) ? null : q.FromEmpNo, string.IsNullOrEmpty(q.ToEmpNo) ? null : q.ToEmpNo);
            AddQuery(queries, conditions, "PERIOD", q.Period);
            AddQuery(queries, conditions, "DATE", q.Date);
            AddRangeQuery(queries, conditions, "DATE", q.GreaterEqualDate, q.LesserEqualDate);
            // These strict bounds each use their own key, because conditions.Add throws when a key
            // is already present. This lets them sit beside the DATE range on the same column.
            if (q.GreaterDate.HasValue) { conditions.Add("AFTER_DATE", q.GreaterDate); queries.Add("DATE > {0}AFTER_DATE \n"); }
            if (q.LesserDate.HasValue) { conditions.Add("BEFORE_DATE", q.LesserDate); queries.Add("DATE < {0}BEFORE_DATE \n"); }
            if (q.GreaterLate.HasValue) { conditions.Add("LT_HRS", q.GreaterLate); queries.Add("LT_HRS > {0}LT_HRS \n"); }
            // A row passes when its late hours exceed the value or its late flag is set. For
            // example, with 0.5 a row showing 0.25 hours passes only if LT_YN is 'Y'.
            if (q.GreaterAllLate.HasValue) { conditions.Add("ALL_LT_HRS", q.GreaterAllLate); queries.Add("(LT_HRS > {0}ALL_LT_HRS or LT_YN = 'Y') \n"); }
            if (q.GreaterUnderTime.HasValue) { conditions.Add("UT_HRS", q.GreaterUnderTime); queries.Add("UT_HRS > {0}UT_HRS \n"); }
            if (q.IsLate) queries.Add("LT_YN = 'Y' \n");
            if (q.IsUndertime) queries.Add("UT_YN = 'Y' \n");
            AddQuery(queries, conditions, "TYPE", q.Type);
            // Only the exact value "ODD" adds this filter. It keeps the rows whose ODD column
            // holds any non-empty text.
            if (q.Odd == "ODD") queries.Add("(ODD <> '' and ODD is not null) \n");
            AddInQuery(queries, conditions, "WORKGROUP", q.InWorkGroup);
            AddInQuery(queries, conditions, "PAY_PERIOD", q.InPayPeriod);
            AddInQuery(queries, conditions, "PAY_CYCLE", q.InPayCycle);
            // "All" or an empty Status leaves the status unfiltered.
            if (!string.IsNullOrEmpty(q.Status) && q.Status != "All")
            {
                // Each trimmed item becomes one condition, and the conditions are ORed together.
                // For example, "Pending, Blank" gives (STATUS like 'Pending%' or (STATUS = '' or
                // STATUS is null)). The like prefix also matches numbered statuses such as
                // 'Approved (2)'.
                var statuses = q.Status.Split(',').Select(s => s.Trim()).Select(s =>
                    s == "Blank" ? "(STATUS = '' or STATUS is null)" :
                    s == "Pending" || s == "Approved" || s == "Rejected" ? "STATUS like '" + s + "%'" :
                    "STATUS = '" + s.Replace("'", "''") + "'");
                queries.Add("(" + string.Join(" or ", statuses) + ") \n");
            }
        }
    }
}
