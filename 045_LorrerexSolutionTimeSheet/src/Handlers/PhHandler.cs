/*
 * Looks up public holidays through PhAdapter and marks a timesheet as a holiday, a holiday eve, or
 * the day before a holiday. The Get overloads each fill different PhParam query fields and open
 * the adapter. GetEntity turns a non-empty result into a PhEntity and returns null for an empty
 * one. Load stores a date-ordered table in the handler's Table, and Find scans that table and sets
 * CurrentRowIndex, so Load must run before Find.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Shared.Entities;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.TimeSheet.Entities;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    public class PhHandler : BaseHandler
    {
        /// <summary>
        /// Makes two lookups for the given state: the timesheet's own date sets the holiday flags,
        /// and the following day sets the next-day flags. The eve entity is passed in rather than
        /// looked up.
        /// </summary>
        public void GetPh(TimeSheetEntity timesheet, PhEveEntity phEve, string state)
        {
            PhEntity entity = GetEntity((DateTime)timesheet.Date, state);
            GetPh(timesheet, entity, phEve);
            
            entity = GetEntity(((DateTime)timesheet.Date).AddDays(1), state);
            GetNextPh(timesheet, entity);
        }

        /// <summary>
        /// When both an eve and a holiday apply, Leave.Description first takes the eve name and is
        /// then overwritten by the holiday name. Null arguments leave the flags untouched and do
        /// not clear them.
        /// </summary>
        public void GetPh(TimeSheetEntity timesheet, PhEntity ph, PhEveEntity phEve)
        {            
            if (phEve != null)
            {
                timesheet.PublicHoliday.IsPhEve = true;
                timesheet.Leave.Description = phEve.Name;
            }

            if (ph != null)
            {
                timesheet.PublicHoliday.IsPh = true;
                timesheet.PublicHoliday.Description = ph.Name;
                timesheet.Leave.Description = ph.Name;
            }
        }

        /// <summary>
        /// Sets only the next-day flag and its description; a null holiday changes nothing.
        /// </summary>
        public void GetNextPh(TimeSheetEntity timesheet, PhEntity ph)
        {
            if (ph != null)
            {
                timesheet.PublicHoliday.IsPhOnNextDay = true;
                timesheet.PublicHoliday.PhOnNextDayDescription = ph.Name;
            }
        }

        public PhHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        public DataTable Get(PhParam prm)
        {
            PhAdapter adapter = new PhAdapter(DbPointer);
            return adapter.Open(prm);
        }

        /// <summary>
        /// Matches a single date; the year-based overloads below fill Year, or StartYear/EndYear
        /// with a list of dates, instead.
        /// </summary>
        public DataTable Get(DateTime date, string state)
        {
            PhParam prm = new PhParam();
            prm.Query.Date = date;
            prm.Query.State = state;
            PhAdapter adapter = new PhAdapter(DbPointer);
            return adapter.Open(prm);
        }

        public DataTable Get(string year, string state)
        {
            PhParam prm = new PhParam();
            prm.Query.Year = year;
            prm.Query.State = state;
            PhAdapter adapter = new PhAdapter(DbPointer);
            return adapter.Open(prm);
        }

        public DataTable Get(string startYear, string endYear, List<DateTime> inDate, string state)
        {
            PhParam prm = new PhParam();
            prm.Query.StartYear = startYear;
            prm.Query.EndYear = endYear;
            prm.Query.InDate = inDate;
            prm.Query.State = state;
            PhAdapter adapter = new PhAdapter(DbPointer);
            return adapter.Open(prm);
        }

        /// <summary>
        /// Returns null when no row matches, which GetPh treats as "not a holiday".
        /// </summary>
        public PhEntity GetEntity(DateTime date, string state)
        {
            DataTable table = this.Get(date, state);
            if (table.Rows.Count > 0)
            {
                return table.ToClass<PhEntity>();
            }

            return null;
        }

        public IEnumerable<PhEntity> GetEntities(string startYear, string endYear, List<DateTime> inDate, string state)
        {
            return this.Get(startYear, endYear, inDate, state).ToCollection<PhEntity>();
        }

        /// <summary>
        /// The two arguments go into the StartYear and EndYear query fields, and rows come back in
        /// ascending date order.
        /// </summary>
        public void Load(string startDate, string endDate)
        {
            PhParam parm = new PhParam();
            parm.Query.StartYear = startDate;
            parm.Query.EndYear = endDate;
            parm.OrderBy = PhParam.OrderBys.DateAsc;
            this.Table = this.Get(parm);
        }

        /// <summary>
        /// CurrentRowIndex is reset to -1 first, so a miss leaves no stale row selected. The first
        /// row whose DATE equals the argument exactly, time included, wins.
        /// </summary>
        public bool Find(DateTime date)
        {
            this.CurrentRowIndex = -1;

            for (int i = 0; i < this.Table.Rows.Count; i++)
            {
                if (date == this.Table.Rows[i]["DATE"].ToDateTime())
                {
                    this.CurrentRowIndex = i;
                    return true;
                }
            }
            return false;
        }
    }
}
