/*
 * Gives the CFG_CALENDAR table name and the select pieces for that table: every column, an empty
 * order string, and equality filters built from a SyncCalendarSetupParam. Each filter that is set
 * adds a named value to conditions and a clause that refers to it by the same key after {0}. Null
 * or empty filters add nothing.
 */
using System.Collections.Generic;
using Lorrerex.Shared;
using Lorrerex.Shared.Items;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;
using System;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class SyncCalendarSetupAdapter : BaseAdapter
    {
        public SyncCalendarSetupAdapter(DbPointer dbPointer) : base(dbPointer)
        {
        }

        #region Table

        public override string TableName
        {
            get { return "CFG_CALENDAR"; }
        }

        #endregion Table

        #region Select

        public override string GetField(IParam iparam)
        {
            SyncCalendarSetupParam param = (SyncCalendarSetupParam)iparam;
            string funcNotComputeStatusAtt = " * ";
            return funcNotComputeStatusAtt;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            SyncCalendarSetupParam param = (SyncCalendarSetupParam)iparam;

            // Id is checked only for null, not also for emptiness as the string filters below are.
            if (param.Query.Id!=null )
            {
                // Dictionary.Add throws if conditions already holds this key, so the dictionary
                // passed in must not contain these keys.
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }

            if (!String.IsNullOrEmpty(param.Query.Module))
            {
                conditions.Add("MODULE", param.Query.Module);
                queries.Add("[MODULE] = {0}MODULE  \n");
            }
            if (!String.IsNullOrEmpty(param.Query.Flow))
            {
                conditions.Add("FLOW", param.Query.Flow);
                queries.Add("[FLOW] = {0}FLOW  \n");
            }
            if (!String.IsNullOrEmpty(param.Query.Active))
            {
                conditions.Add("ACTIVE", param.Query.Active);
                queries.Add("[ACTIVE] = {0}ACTIVE  \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            SyncCalendarSetupParam param = (SyncCalendarSetupParam)iparam;
            // No ordering columns are supplied; the empty string is returned as is.
            string funcOrderBy = string.Empty;

            return funcOrderBy;
        }

        #endregion Select
    }
}
