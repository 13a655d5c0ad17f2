/*
 * Loads pay groups together with their per-period detail rows, and creates, updates and deletes
 * both levels. Creating from scratch validates the header, reads the week pattern rows for its
 * week code and builds twelve monthly detail rows. Each row's working-day counts come from walking
 * the calendar day by day and rotating through the week pattern. Headers are always written before
 * their details, because a new header's returned id becomes each detail's LinkId. Every write
 * method catches exceptions and returns a ResultItem, with Status 1 for success and -1 for
 * failure, instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Solution.Shared2.Entities;
using Lorrerex.Solution.Shared2.Handlers;
using Lorrerex.Solution.Shared2.Items;
using Lorrerex.Solution.Shared2.Params;
using Lorrerex.Shared;

namespace Lorrerex.Solution.Shared2.Managers
{
    public class PayGroupManager : BaseHandler
    {
        public PayGroupManager(CredentialToken credentialToken)
            : base(credentialToken)
        {
 
        }

        #region Method

        /// <summary>
        /// Returns the first item of GetItems, or null when nothing matches, because GetItems
        /// returns null rather than an empty list.
        /// </summary>
        public PayGroupItem GetItem(PayGroupParam prm)
        {
            var ents = GetItems(prm);
            if (ents != null && ents.Any()) return ents.First();
            return null;
        }

        public IEnumerable<PayGroupItem> GetItems(PayGroupParam prm)
        {
            var ents = new PayGroupHandler(this.CredentialToken).GetEntities(prm);

            // No matching headers gives null, not an empty sequence, so callers of GetItems must
            // check for null.
            if (!ents.Any()) return null;
            var detIds = ents.Select(payGroup => payGroup.Id).ToList();

            // Fetches the details of every header in one query, filtered by company and the list
            // of header ids and sorted by Period, rather than one query per header.
            var prm2 = new PayGroupDetailParam();
            prm2.Query.ComId = this.CredentialToken.Company;
            prm2.Query.InLinkId = detIds;
            prm2.OrderBy = PayGroupDetailParam.OrderBys.Period;

            var ents2 = new PayGroupDetailHandler(this.CredentialToken).GetEntities(prm2);

            var result = new List<PayGroupItem>();
            foreach (var payGroup in ents)
            {
                var ent = new PayGroupItem
                {
                    PayGroup = payGroup,
                    PayGroupDetails = new List<PayGroupDetailEntity>(),
                };

                // Details are grouped in memory by LinkId, and each header keeps the Period order
                // of the detail query.
                var details = ents2.Where(e => payGroup.Id == e.LinkId);
                foreach (var detail in details) ent.PayGroupDetails.Add(detail);

                result.Add(ent);
            }

            return result;
        }
        #endregion

        #region Method2

        /// <summary>
        /// Checks the header before anything is written. A missing Code, WeekCode, Year or
        /// StartDate returns Status -1 with an alert message.
        /// </summary>
        public ResultItem Insert(PayGroupEntity payGroup)
        {
            // check pay group week
            if (String.IsNullOrEmpty(payGroup.Code)) return new ResultItem { Message = String.Format(Alert.RequireInput, "Code"), Status = -1 };
            if (String.IsNullOrEmpty(payGroup.WeekCode)) return new ResultItem { Message = String.Format(Alert.RequireSelect, "Week Code"), Status = -1 };
            if (!payGroup.Year.HasValue) return new ResultItem { Message = String.Format(Alert.RequireSelect, "Year"), Status = -1 };
            if (!payGroup.StartDate.HasValue) return new ResultItem { Message = String.Format(Alert.RequireSelect, "Start Date"), Status = -1 };
            
            var payGroupWeeks = new PayGroupWeekHandler(this.CredentialToken).GetEntities(payGroup.WeekCode).ToList();
            // The week code must resolve to exactly 1, 2 or 4 week pattern rows. GetWorkCodeDays
            // cycles through the rows in list order, one row per week.
            if (payGroupWeeks.Count != 1 && payGroupWeeks.Count != 2 && payGroupWeeks.Count != 4) return new ResultItem { Message = String.Format(Alert.Invalid, "Pay Group Week Code Setup"), Status = -1 };

            var detail = PayGroupDetailEntities(payGroup, payGroupWeeks);
            return this.Insert(payGroup, detail, true);
        }

        /// <summary>
        /// The returned id is written back onto payGroup, so the caller's entity holds its new Id
        /// afterwards. A detail failure is returned unchanged, with the detail's own message.
        /// </summary>
        public ResultItem Insert(PayGroupEntity payGroup, IEnumerable<PayGroupDetailEntity> detail, bool audit = false)
        {
            var pgHdlr = new PayGroupHandler(this.CredentialToken);
            try
            {
                var retId = pgHdlr.InsertReturnId(payGroup, audit);
                payGroup.Id = retId;

                // Details are inserted only after the header insert has produced an id, because
                // that id becomes each detail's LinkId.
                var detailResult = this.InsertDetail(detail, payGroup.Id, audit);
                if (detailResult.Status != 1) return detailResult;
                return new ResultItem { Message = "Record has been inserted.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem { Message = ex.Message, Status = -1 };
            }
        }

        /// <summary>
        /// A null id leaves each detail's existing LinkId untouched. The first exception stops the
        /// loop, so rows inserted before it remain, and the result is Status -1.
        /// </summary>
        public ResultItem InsertDetail(IEnumerable<PayGroupDetailEntity> detail, int? id, bool audit = false)
        {
            var pgHdlr = new PayGroupDetailHandler(this.CredentialToken);
            try
            {
                foreach (var d in detail)
                {
                    // Overwrites LinkId on the caller's detail objects themselves.
                    if (id != null) d.LinkId = id;

                    pgHdlr.Insert(d, audit);
                }

                return new ResultItem { Message = "Record has been inserted.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem { Message = ex.Message, Status = -1 };
            }
        }

        /// <summary>
        /// Updates the header first and then each detail on its own. The first exception from
        /// either level ends the method with Status -1.
        /// </summary>
        public ResultItem Update(PayGroupEntity ent, IEnumerable<PayGroupDetailEntity> detail, bool audit = false)
        {
            var pgHdlr = new PayGroupHandler(this.CredentialToken);
            try
            {
                pgHdlr.Update(ent, audit);
                var detailResult = UpdateDetails(detail, audit);
                if (detailResult.Status != 1) return detailResult;

                return new ResultItem { Message = "Record has been updated.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem { Message = ex.Message, Status = -1 };
            }
        }

        public ResultItem UpdateDetails(IEnumerable<PayGroupDetailEntity> detail, bool audit = false)
        {
            var pgHdlr = new PayGroupDetailHandler(this.CredentialToken);
            try
            {
                foreach (var d in detail)
                {
                    pgHdlr.Update(d, audit);
                }

                return new ResultItem { Message = "Record has been updated.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem { Message = ex.Message, Status = -1 };
            }
        }

        /// <summary>
        /// The header is deleted first. Then every detail whose LinkId equals the header's Id is
        /// removed. Id must have a value for the detail step.
        /// </summary>
        public ResultItem Delete(PayGroupEntity ent, bool audit = false)
        {
            var pgHdlr = new PayGroupHandler(this.CredentialToken);
            try
            {
                pgHdlr.Delete(ent, audit);
                var detailResult = DeleteDetail(ent.Id.Value, audit);
                if (detailResult.Status != 1) return detailResult;

                return new ResultItem { Message = "Record has been deleted.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem { Message = ex.Message, Status = -1 };
            }
        }

        /// <summary>
        /// Removes all detail rows linked to the given header id in one call.
        /// </summary>
        public ResultItem DeleteDetail(int id, bool audit = false)
        {
            var pgHdlr = new PayGroupDetailHandler(this.CredentialToken);
            try
            {
                pgHdlr.DeleteByLinkId(id, false);

                return new ResultItem { Message = "Record has been deleted.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem { Message = ex.Message, Status = -1 };
            }
        }
        #endregion

        /// <summary>
        /// Builds one detail row for each of the twelve months after StartDate. For month i the
        /// period runs from StartDate plus i months, with the mid date 14 days later and the end
        /// date one day before StartDate plus i+1 months. For example, a start on the 1st of a
        /// 31-day month gives a mid date on the 15th and an end date on the 31st. Period is not
        /// derived from StartDate. It always uses Year with month i+1, so with year Y, i=0 gives
        /// "Y01" and i=11 gives "Y12".
        /// </summary>
        public IEnumerable<PayGroupDetailEntity> PayGroupDetailEntities(PayGroupEntity payGroup, List<PayGroupWeekEntity> payGroupWeeks)
        {
            var payGroupDetailEntities = new List<PayGroupDetailEntity>();
            for (var i = 0; i < 12; i++)
            {
                var year = payGroup.Year.Value;
                var startDate = payGroup.StartDate.Value;

                var monthFirstDate = startDate.AddMonths(i);
                var monthMiddleDate = startDate.AddMonths(i).AddDays(14);
                var monthEndDate = startDate.AddMonths(i + 1).AddDays(-1);

                // EndDays starts the day after MidDate, so MidDays plus EndDays covers the same
                // days as FullDays. Each of the three counts starts again from the first week
                // pattern row.
                var payGroupDetailEntity = new PayGroupDetailEntity
                {
                    ComId = this.CredentialToken.Company,
                    Code = payGroup.Code,
                    Period = new DateTime(year, i + 1, 1).ToString("yyyyMM"),
                    StartDate = monthFirstDate,
                    MidDate = monthMiddleDate,
                    EndDate = monthEndDate,
                    MidDays = GetWorkCodeDays(monthFirstDate, monthMiddleDate, payGroupWeeks, DayOfWeek.Monday),
                    EndDays = GetWorkCodeDays(monthMiddleDate.AddDays(1), monthEndDate, payGroupWeeks, DayOfWeek.Monday),
                    FullDays = GetWorkCodeDays(monthFirstDate, monthEndDate, payGroupWeeks, DayOfWeek.Monday),
                };

                payGroupDetailEntities.Add(payGroupDetailEntity);
            }
            return payGroupDetailEntities;
        }

        #region Method - Calculate

        /// <summary>
        /// Adds up the day values from startDate to endDate inclusive. The weekday's code is taken
        /// from the current week pattern row, which always starts at index 0 for each call. An
        /// endDate before startDate gives 0. An empty list throws on the first index.
        /// </summary>
        public double GetWorkCodeDays(DateTime startDate, DateTime endDate, List<PayGroupWeekEntity> payGroupWeeks, DayOfWeek startDayOfWeek)
        {
            double totalDay = 0;
            var payGroupWeek = 0;
            var currDate = startDate;
            var betweenPayGroupWeek = payGroupWeeks[payGroupWeek];

            while (currDate <= endDate)
            {
                switch (currDate.DayOfWeek)
                {
                    case DayOfWeek.Monday:
                        totalDay += this.GetWorkCodeDay(betweenPayGroupWeek.Mon);
                        break;
                    case DayOfWeek.Tuesday:
                        totalDay += this.GetWorkCodeDay(betweenPayGroupWeek.Tue);
                        break;
                    case DayOfWeek.Wednesday:
                        totalDay += this.GetWorkCodeDay(betweenPayGroupWeek.Wed);
                        break;
                    case DayOfWeek.Thursday:
                        totalDay += this.GetWorkCodeDay(betweenPayGroupWeek.Thu);
                        break;
                    case DayOfWeek.Friday:
                        totalDay += this.GetWorkCodeDay(betweenPayGroupWeek.Fri);
                        break;
                    case DayOfWeek.Saturday:
                        totalDay += this.GetWorkCodeDay(betweenPayGroupWeek.Sat);
                        break;
                    case DayOfWeek.Sunday:
                        totalDay += this.GetWorkCodeDay(betweenPayGroupWeek.Sun);
                        break;
                }

                currDate = currDate.AddDays(1);

                //if reach the start day of the week, it is to move next week
                if (startDayOfWeek == currDate.DayOfWeek)
                {
                    // The row advances when the next day is startDayOfWeek and wraps back to 0
                    // after the last row. With two rows and a Saturday start, Saturday and Sunday
                    // use row 0 and the following Monday switches to row 1.
                    payGroupWeek++;
                    if (payGroupWeek == payGroupWeeks.Count) payGroupWeek = 0;
                }

                // With a single pattern row the index always wraps to 0, so every week uses the
                // same codes.
                betweenPayGroupWeek = payGroupWeeks[payGroupWeek];
            }

            return totalDay;
        }

        /// <summary>
        /// Maps a day code to its worth in days: "F" is 1, "H" is 0.5, and "O", null or any other
        /// code counts as 0.
        /// </summary>
        public double GetWorkCodeDay(string workCodeDay)
        {
            switch (workCodeDay)
            {
                case "F":
                    return 1.0;
                case "H":
                    return 0.5;
                case "O":
                    return 0.0;
            }
            return 0.0;
        }

        #endregion
    }
}
