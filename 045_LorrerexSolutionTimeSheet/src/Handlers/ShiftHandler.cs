/*
 * Reads, copies and deletes shift definitions through a ShiftAdapter created per call on this
 * handler's DbPointer. Load caches the full shift list in the inherited Table, and Find and
 * FindCode search only that cached table, so Load must run first. Find leaves its result in the
 * inherited CurrentRowIndex for the caller to read. Filter values are escaped before being placed
 * in DataTable.Select expressions.
 */
namespace Lorrerex.Solution.TimeSheet.Handlers
{
    #region Using Directives

    using System;
    using System.Data;

    using System.Collections.Generic;
    using System.Linq;

    using Shared.Tokens;

    using Params;
    using Adapters;
    using Misc;
    using Solution.Shared.Handlers;

    #endregion Using Directives

    public class ShiftHandler : BaseHandler
    {
        #region Constructors

        public ShiftHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        #endregion Constructors

        #region Public Methods
		
        public DataTable Get()
        {

            ShiftParam prm = new ShiftParam();
            // ShiftImportInfo columns ordered by work group, shift and weekday; this is the table
            // Load caches.
            prm.Field = ShiftParam.Fields.ShiftImportInfo;
            prm.OrderBy = ShiftParam.OrderBys.WorkGroup_Shift_Weekday;


            ShiftAdapter adapter = new ShiftAdapter(this.DbPointer);

            DataTable dt = adapter.Open(prm);

            return dt;
        }


        public DataTable Get(ShiftParam prm)
        {
            ShiftAdapter adapter = new ShiftAdapter(this.DbPointer);

            DataTable dt = adapter.Open(prm);

            return dt;
        }

        /// <summary>
        /// Lists active shifts of type "_Blank" for one work group, with the DistinctShift field
        /// set and ordered by shift.
        /// </summary>
        public DataTable Get(string workGroup)
        {
            ShiftParam prm = new ShiftParam();
            prm.Field = ShiftParam.Fields.DistinctShift;
            prm.Query.WorkGroup = workGroup;
            prm.Query.ShiftType = "_Blank";
            prm.Query.IsActive = true;
            prm.OrderBy = ShiftParam.OrderBys.Shift;

            ShiftAdapter adapter = new ShiftAdapter(this.DbPointer);

            DataTable dt = adapter.Open(prm);

            return dt;
        }

        /// <summary>
        /// Same filter as Get(workGroup) but with a caller-chosen shift type and the ShiftSummary
        /// field set.
        /// </summary>
        public DataTable Get(string workGroup, string shiftType)
        {
            

            ShiftParam prm = new ShiftParam();
            prm.Field = ShiftParam.Fields.ShiftSummary;
            prm.Query.WorkGroup = workGroup;
            prm.Query.ShiftType = shiftType;
            prm.Query.IsActive = true;
            prm.OrderBy = ShiftParam.OrderBys.Shift;

            ShiftAdapter adapter = new ShiftAdapter(this.DbPointer);

            DataTable dt = adapter.Open(prm);

            return dt;
        }

        public List<string> GetDistinct(string workGroup)
        {
            DataTable dt = this.Get(workGroup);
            List<string> shifts = new List<string>();

            // Trimming before Distinct merges values that differ only in surrounding spaces, so
            // "DAY " and "DAY" yield one "DAY"; the default string comparer is case-sensitive, so
            // "day" and "DAY" stay separate.
            shifts.AddRange(
                (from s in dt.AsEnumerable()
                 select s.Field<string>("Shift").Trim()).Distinct()
            );

            return shifts;
        }

        public DataTable GetLegend(DateTime startDate, DateTime endDate, string empNos)
        {
            ShiftAdapter adapter = new ShiftAdapter(this.DbPointer);

            DataTable dt = adapter.GetLegend(startDate, endDate, empNos);

            return dt;
        }

        public int DeleteShift(string workGroup, string shift, string weekDay)
        {
            ShiftAdapter adapter = new ShiftAdapter(this.DbPointer);

            return adapter.DeleteShift(workGroup, shift, weekDay);
        }

        public void Load()
        {
            Table = Get();
        }

        public bool Find(string workGroup, string shift, string weekDay)
        {
            // Reset first so a failed search never leaves an index from an earlier call.
            this.CurrentRowIndex = -1;
            // First tries an exact work group, shift and weekday match. Example: O'Neil becomes
            // O''Neil in the filter, and a null value is formatted as an empty string, so it
            // compares against ''.
            DataRow[] rows = Table.Select(string.Format("WORKGROUP='{0}' AND SHIFT='{1}' AND WDAY='{2}'", EscapeFilterValue(workGroup), EscapeFilterValue(shift), EscapeFilterValue(weekDay)));
            if (rows.Any())
            {
                this.CurrentRowIndex = Table.Rows.IndexOf(rows[0]);
                return true;
            }
            else
            {
                // Fallback ignores the weekday: Find("WG1","DAY","SAT") with only a MON row for
                // WG1/DAY still returns true and points CurrentRowIndex at that MON row.
                rows = Table.Select(string.Format("WORKGROUP='{0}' AND SHIFT='{1}'", EscapeFilterValue(workGroup), EscapeFilterValue(shift)));
                if (rows.Any())
                {
                    this.CurrentRowIndex = Table.Rows.IndexOf(rows[0]);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Maps a CODE value to its trimmed SHIFT from the cached table; when nothing matches, the
        /// input code is returned unchanged rather than null.
        /// </summary>
        public string FindCode(string mapCode)
        {
            DataRow[] rows = Table.Select(string.Format("CODE='{0}'", EscapeFilterValue(mapCode)));
            if (rows.Any())
            {
               return rows[0]["SHIFT"].ToTrim();
            }

            return mapCode;
        }

        public int CopyShift(string fromWorkGroup, string fromShift, string fromWeekDay, string toWorkGroup, string toShift, string toWeekDay)
        {
            var adapter = new ShiftAdapter(this.DbPointer);

            return adapter.CopyShift(fromWorkGroup, fromShift, fromWeekDay, toWorkGroup, toShift, toWeekDay);
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Doubling single quotes is how a quote is written inside a string literal in DataTable
        /// filter expressions; null passes through unchanged.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #endregion Private Methods
    }
}
