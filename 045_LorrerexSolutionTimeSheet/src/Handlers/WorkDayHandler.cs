/*
 * Caches working-day records for a date range and filters them by date and state. Load must run
 * before Find, because Table stays null until Load fills it.
 */
using System;
using System.Data;
using System.Linq;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    public class WorkDayHandler : Shared.Handlers.WorkDayHandler
    {
        /// <summary>
        /// Holds the rows from the last Load, ordered by date ascending.
        /// </summary>
        public DataTable Table;

        public WorkDayHandler(CredentialToken credentialToken) : base(credentialToken) { }

        public void Load(DateTime startDate, DateTime endDate)
        {
            var param = new WorkDayParam();
            param.Query.GreaterEqualDate = startDate; param.Query.LesserEqualDate = endDate;
            param.OrderBy = WorkDayParam.OrderBys.Date_Asc;

            this.Table = base.Get(param);
        }

        public DataTable Find(DateTime date, string state)
        {
            // Starts from an empty copy of the schema, so a search with no match returns an empty
            // table rather than null.
            var found = this.Table.Clone();

            string filterExpr = string.Format("DATE='{0:yyyy-MM-dd}'", date);
            // A null or empty state filters by date only. "_Blank" matches rows whose state code
            // is null or empty. Any other value is quoted, with apostrophes doubled.
            if (!string.IsNullOrEmpty(state))
            {
                if (state == "_Blank")
                {
                    filterExpr += " AND (STATE_CODE IS NULL OR STATE_CODE = '')";
                }
                else
                {
                    filterExpr = filterExpr + " AND STATE_CODE='" + state.Replace("'", "''") + "'";
                }

            }

           

            DataRow[] drs = this.Table.Select(filterExpr);
            // CopyToDataTable throws on an empty sequence, so it runs only when rows matched.
            if (drs.Any())
            {
                found = drs.CopyToDataTable();
            }

            return found;
        }
    }
}
