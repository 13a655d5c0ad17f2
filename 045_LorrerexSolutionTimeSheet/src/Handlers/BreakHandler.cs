/*
 * Loads break definitions for a work group, shift and weekday through BreakAdapter and turns them
 * into BreakEntity objects. GetIdentifier fills each entity's Field from layout metadata matched
 * on its rate. Merge copies Unit from time-break records with the same code. Both of these methods
 * change the given entities and return the same sequence.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    public class BreakHandler : BaseHandler
    {
        public BreakHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        /// <summary>
        /// Without a category, rows are ordered by category and then by sort number; the overload
        /// below filters to one category and orders by sort number alone.
        /// </summary>
        public DataTable Get(string workGroup, string shift, string weekDay)
        {
            var param = new BreakParam
            {
                Query = { WorkGroup = workGroup, Shift = shift, WeekDay = weekDay },
                OrderBy = BreakParam.OrderBys.Category_SortNo
            };
            return new Lorrerex.Solution.TimeSheet.Adapters.BreakAdapter(base.DbPointer).Open(param);
        }

        public DataTable Get(string workGroup, string shift, string weekDay, string category)
        {
            var param = new BreakParam
            {
                Query = { WorkGroup = workGroup, Shift = shift, WeekDay = weekDay, Category = category },
                OrderBy = BreakParam.OrderBys.SortNo
            };
            return new Lorrerex.Solution.TimeSheet.Adapters.BreakAdapter(base.DbPointer).Open(param);
        }

        public IEnumerable<BreakEntity> GetEntities(string workGroup, string shift, string weekDay, string category)
        {
            return Get(workGroup, shift, weekDay, category).ToCollection<BreakEntity>();
        }

        public IEnumerable<BreakEntity> GetIdentifier(IEnumerable<BreakEntity> breaks)
        {
            // The layout rows are fetched once before the loop and reused for every entity.
            DataTable ts3Meta = new Shared.Handlers.LayoutHandler(base.CredentialToken).Get("", "OT", "", "timesheet", "");
            foreach (BreakEntity r in breaks)
            {
                foreach (DataRow row in ts3Meta.Rows)
                {
                    // Rate is compared as its ToString text against the trimmed IDENTIFIER column.
                    // The first matching layout row wins, and an unmatched entity keeps its
                    // existing Field.
                    if ((r.Rate.ToString()) == row["IDENTIFIER"].ToTrim())
                    {
                        r.Field = row["FIELD_NAME"].ToTrim();
                        break;
                    }
                }
            }
            return breaks;
        }

        public IEnumerable<BreakEntity> Merge(IEnumerable<BreakEntity> breaks, IEnumerable<TimeBreakEntity> timeBreaks)
        {
            foreach (BreakEntity b in breaks)
            {
                foreach (TimeBreakEntity tb in timeBreaks)
                {
                    // Only the first time break with an equal Code is used; a break with no match
                    // keeps its current Unit.
                    if (b.Code == tb.Code)
                    {
                        b.Unit = tb.Unit;
                        break;
                    }
                }
            }
            return breaks;
        }

    }
}
