/*
 * Builds the column list and filters for SYNC_CALENDAR rows from a SyncCalendarParam, chiefly to
 * pick rows still waiting to sync. The class has no access modifier, so it is internal to its
 * assembly. Status filters are literal SQL with no parameter values. The other filters pair a
 * {0}-prefixed name with a value in conditions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Data.Helpers;


namespace Lorrerex.Solution.Shared.Adapters
{
    class SyncCalendarAdapter: BaseAdapter
    {
        #region constructor

        public SyncCalendarAdapter(DbPointer dbPointer) : base(dbPointer) { }

        #endregion

        #region common
       
        public override string TableName
        {
            get { return "SYNC_CALENDAR"; }
            
        }

        #endregion

        #region implement methods

        public override string GetField(IParam iparam)
        {
            SyncCalendarParam param = (SyncCalendarParam)iparam;
             var field = "*";
            switch (param.Field)
            {
                case SyncCalendarParam.Fields.SyncGoogleInfo:
                    // Param.Column.CustomField is pasted in just before [ACTION]. It must
                    // therefore be empty or end with a comma, for example "COLOR, ", so that the
                    // column list stays valid.
                    field = "ID, [DATE], TIME_IN, TIME_OUT, REMARK, SUMMARY, ALL_DAY, LOCATION, " + param.Column.CustomField + " [ACTION]  \n";
                   
                    break;
            }

            return field;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            SyncCalendarParam param = (SyncCalendarParam)iparam;
            if (param.Query.Id != null)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID");
            }
            
            if (!string.IsNullOrEmpty(param.Query.Module))
            {
                conditions.Add("MODULE", param.Query.Module);
                queries.Add("[MODULE] = {0}MODULE");
            }
            if (!string.IsNullOrEmpty(param.Query.Flow))
            {
                conditions.Add("FLOW", param.Query.Flow);
                queries.Add("[FLOW] = {0}FLOW");
            }
            
            // Only one pending mode applies, in this order of precedence: all, then Google, then
            // Outlook. A STATUS or OSTATUS that is NULL, empty or 'P' counts as pending.
            // GoogleCustomQuery is spliced inside the Google group, right after the 'P' test.
            if (param.Query.GetAllPending)
            {
                queries.Add(" ([STATUS] IS NULL OR [STATUS] = '' OR [STATUS] = 'P' " + param.Query.GoogleCustomQuery + "  OR [OSTATUS] IS NULL OR [OSTATUS] = '' OR [OSTATUS] = 'P')");
            }
            else if (param.Query.GetGooglePending)
            {
                queries.Add(" ([STATUS] IS NULL OR [STATUS] = '' OR [STATUS] = 'P' " + param.Query.GoogleCustomQuery + " )");
            }
            else if (param.Query.GetOutlookPending)
            {
                queries.Add(" ([OSTATUS] IS NULL OR [OSTATUS] = '' OR [OSTATUS] = 'P')");
            }

            if (param.Query.GreaterEqualDate != null)
            {
                // The date is written as a yyyy-MM-dd literal, not as a parameter. Its time part
                // is dropped, so the filter starts at the beginning of that day.
                queries.Add("[DATE] >= '" + Convert.ToDateTime(param.Query.GreaterEqualDate).ToString("yyyy-MM-dd") + "' ");
            }

            if (!string.IsNullOrEmpty(param.Query.Query))
            {
                conditions.Add("QUERY", param.Query.Query);
                queries.Add("[QUERY] = {0}QUERY  \n");
            }
        }

        #endregion
    }
}
