/*
 * Builds the parts of a query on LEAV_TRX from a LeaveParam: a column list, filter conditions and
 * a sort order. The param's employee criteria map to the EMPCODE column. A Field or OrderBy value
 * with no case here falls back to all columns or to no ordering.
 */
using System.Collections.Generic;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Adapters
{
    /// <summary>
    /// Leave taken by day (LEAV_TRX), where the employee number is EMPCODE.
    /// </summary>
    public class LeaveAdapter : BaseAdapter
    {
        public LeaveAdapter(DbPointer dbPointer) : base(dbPointer)
        {
            TableName = "LEAV_TRX";
        }

        public override string GetField(IParam iparam)
        {
            switch (((LeaveParam)iparam).Field)
            {
                // Basic is a fixed list of nine columns, and any other Field value except Id
                // selects every column.
                case Shared.Params.LeaveParam.Fields.Basic: return "ID, EMPCODE, DATE, LEAVE_CODE, AM_PM, DAY, HOUR, APPROVED, STATUS";
                case Shared.Params.LeaveParam.Fields.Id: return "ID";
            }
            return "*";
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var q = ((LeaveParam)iparam).Query;
            AddQuery(queries, conditions, "ID", q.Id);
            AddQuery(queries, conditions, "EMPCODE", q.EmpNo);
            AddInQuery(queries, conditions, "EMPCODE", q.InEmpNo);
            // Empty employee bounds are passed as null, so an empty string reaches AddRangeQuery
            // the same way as an unset bound.
            AddRangeQuery(queries, conditions, "EMPCODE", string.IsNullOrEmpty(q.FromEmpNo) ? null : q.FromEmpNo, string.IsNullOrEmpty(q.ToEmpNo) ? null : q.ToEmpNo);
            AddQuery(queries, conditions, "DATE", q.Date);
            AddRangeQuery(queries, conditions, "DATE", q.GreaterEqualDate, q.LesserEqualDate);
            AddQuery(queries, conditions, "APPROVED", q.Approved);
            AddInQuery(queries, conditions, "APPROVED", q.InApproved);
            AddInQuery(queries, conditions, "LEAVE_CODE", q.InLeaveCode);
        }

        public override string GetOrderBy(IParam iparam)
        {
            switch (((LeaveParam)iparam).OrderBy)
            {
                case Shared.Params.LeaveParam.OrderBys.EmpNo_Date_AmPm_LeaveCode: return "EMPCODE, DATE, AM_PM, LEAVE_CODE";
                case Shared.Params.LeaveParam.OrderBys.Id: return "ID";
                // Sorts like the first order without AM_PM and LEAVE_CODE, so rows for one
                // employee and day have no defined order among themselves.
                case Shared.Params.LeaveParam.OrderBys.EmpNoStartDateAsc: return "EMPCODE, DATE";
            }
            return string.Empty;
        }
    }
}
