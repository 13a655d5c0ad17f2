/*
 * Adds timesheet rules on top of the shared handler: loading with the timesheet token, building
 * the grouping list, pushing overtime requests, deciding whether a date is locked, and working out
 * job allowances, overtime and day-rate splits, break deductions and overtime eligibility. Most
 * branches are switched by string flags on the inherited TimeSheetToken, such as "1" or "2", and
 * by the role on CredentialToken. CheckJobAllowance rewrites the allowance column in the caller's
 * jobs table and may save the linked timesheet through TimeSheetManager. CalcBreak chooses between
 * CalcBreak1 and CalcBreak2 from the NormalBreak setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Tokens;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Push;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    public partial class BaseHandler : Shared.Handlers.BaseHandler
    {
        /// <summary>
        /// Declared with new, so it hides the base member: a call made through this type loads with
        /// TimeSheetToken, while a call through a base-typed reference reaches the base method.
        /// </summary>
        public new IBaseHandler LoadDll(object[] objs = null)
        {
            return base.LoadDll(TimeSheetToken, objs, null);
        }

        public List<MapFieldItem> GetGrouping(string category = "", string genre = "")
        {
            var list = base.GetGrouping(TimeSheetToken, "TimeSheet", category, genre, true);
            // Only the admin and hr roles get the extra Work Group entry; every other role
            // receives the base list as it is.
            if (CredentialToken.Role == "admin" || CredentialToken.Role == "hr")
            {
                // An empty list gets no WGP entry.
                if (list.Any())
                {
                    var indexOf = 0;
                    // WGP is placed right after a leading COM entry and otherwise goes first; for
                    // example [COM, DEP] becomes [COM, WGP, DEP].
                    if (list.ElementAt(0).Key == "COM") indexOf = 1;
                    var itm = new MapFieldItem { Key = "WGP", Field = "WORKGROUP", Description = "Work Group" };
                    // The duplicate check keeps WGP from being added twice when the base list
                    // already holds it.
                    if (!list.Where(k => k.Key == itm.Key).ToList().Any()) list.Insert(indexOf, itm);
                }
            }
            return list;
        }

        public ResultItem Push(OtReq2Item itm, string action)
        {
            // Pushing is off unless the Push flag is "1"; in that case Status -1 comes back and
            // the manager is not called.
            if (TimeSheetToken.Push != "1") return new ResultItem { Status = -1 };

            return new PushManager(CredentialToken).PushOtReq(itm, action);
        }

        /// <summary>
        /// Returns false when sDate falls on or before the lock date and otherwise hands back
        /// editable unchanged, so the method can only take edit rights away and never grant them.
        /// </summary>
        public bool CheckLockDate(string sDate, bool editable)
        {
            if (string.IsNullOrEmpty(sDate)) return editable;

            // A fixed LockDate wins; the day-of-month rule below applies only when this conversion
            // yields null.
            DateTime? lckDate = TimeSheetToken.LockDate.ToDateTimeNull();
            if (lckDate == null)
            {
                string lockDay = TimeSheetToken.LockDay;
                // LockDayStart falls back to LockDay, so with only LockDay set the lock moves on
                // that same day.
                string lockDayStart = (!string.IsNullOrEmpty(TimeSheetToken.LockDayStart)) ? TimeSheetToken.LockDayStart : lockDay;
                if (!string.IsNullOrEmpty(lockDay))
                {
                    int dateInt = lockDay.ToInt();
                    int dsInt = lockDayStart.ToInt();

                    int now = DateTime.Now.Day, month = DateTime.Now.Month, year = DateTime.Now.Year;
                    // A value of -1 locks through the end of a month: on 3 March with a start day
                    // of 5 the lock date is 31 January, and from 5 March onward it is the last day
                    // of February.
                    if (lockDay.ToInt() == -1)
                    {
                        lckDate = (now < dsInt) ? new DateTime(year, month, 1).AddMonths(-1).AddDays(-1) :
                            new DateTime(year, month, 1).AddDays(-1);
                    }
                    else
                    {
                        // Before the start day, the lock is day LockDay of the previous month,
                        // otherwise of the current month, clamped to that month's length. For
                        // example, with LockDay 10 and start 15, on 12 March it is 10 February and
                        // on 20 March it is 10 March; in January the previous month is December of
                        // the prior year.
                        lckDate = (now < dsInt) ? new DateTime(year, month, 1).AddMonths(-1).AddDays(Math.Min(dateInt, DateTime.DaysInMonth(month == 1 ? year - 1 : year, month == 1 ? 12 : month - 1)) - 1) :
                            new DateTime(year, month, Math.Min(dateInt, DateTime.DaysInMonth(year, month)));
                    }
                }
            }

            if (lckDate != null)
            {
                try
                {
                    // The comparison is inclusive, so the lock date itself is locked; a date that
                    // fails to convert is caught and falls through to returning editable.
                    if (sDate.ToDateTime() <= lckDate.ToDateTime()) return false;
                }
                catch { }
            }
            return editable;
        }

        /// <summary>
        /// Adds the allowance column of each job sheet row linked to the entity onto the entity's
        /// allowance amount. It adds rather than assigns, so a second call on the same entity adds
        /// the job sheet total again.
        /// </summary>
        public void CheckAllowance(TimeSheetEntity ent)
        {
            if (TimeSheetToken.JobAllowance == "1")
            {
                // An entity without an Id has no linked job sheets to look up.
                if (!ent.Id.HasValue) return;

                var jsParam = new JobSheetParam
                {
                    Query = { LinkId = ent.Id },
                    OrderBy = JobSheetParam.OrderBys.Date_Period_EmpNo_Id
                };
                var jsDtbl = new JobSheetHandler(CredentialToken).Get(jsParam);

                // If the job sheet table lacks the configured column, the amount is left as it is.
                if (jsDtbl.Columns.Contains(TimeSheetToken.JobAllowanceColumn))
                {
                    foreach (var jsRow in jsDtbl.Rows)
                    {
                        var amt = ((DataRow)jsRow)[TimeSheetToken.JobAllowanceColumn].ToDouble();
                        ent.Allowance.Items[TimeSheetToken.JobAllowanceColumn].Amount += amt;
                    }
                }
            }
        }

        /// <summary>
        /// For each timesheet referenced by LINK_ID in jobs, keeps only one job's allowance, the
        /// smallest positive code rate, and sets the rest to zero. The saved timesheet's allowance
        /// then swaps the previously stored job sheet total for that minimum.
        /// </summary>
        public void CheckJobAllowance(DataTable jobs, TimeSheetEntity ent = null)
        {
            var dView = new DataView(jobs);
            // ToTable(true, ...) yields the distinct LINK_ID values; it runs before any RowFilter
            // is set, so every link is covered.
            foreach (DataRow row in dView.ToTable(true, new[] { "LINK_ID" }).Rows)
            {
                var linkId = row["LINK_ID"].ToIntNull();
                if (!linkId.HasValue)
                {
                    // A null link id ends the whole method when job allowance is on, so later
                    // links are not processed; otherwise only that row is skipped.
                    if (TimeSheetToken.JobAllowance == "1") return;
                    continue;
                }
                // The same view is reused, and each iteration replaces the filter to select only
                // this link's jobs.
                dView.RowFilter = $"LINK_ID = {linkId}";
                var dataView = dView.ToTable();
                var dataView1 = new DataTable();
                var tsMngr = new TimeSheetManager(CredentialToken);
                var tsEnt = tsMngr.GetEntity(linkId.ToIntNull(), null);

                if (TimeSheetToken.JobAllowance == "1")
                {
                    if (!linkId.HasValue) return;
                    var param = new JobSheetParam
                    {
                        Query = { LinkId = linkId },
                        OrderBy = JobSheetParam.OrderBys.Date_Period_EmpNo_Id
                    };
                    // These are the stored job sheet rows for the link; their allowance values
                    // give the total that was previously credited.
                    dataView1 = new JobSheetHandler(CredentialToken).Get(param);
                    var cdMngr = new CodeManager(CredentialToken);
                    // Rows from this code table match jobs by CODE equal to JOB_NO, and their CH
                    // column gives the allowance rate.
                    var allowance = cdMngr.GetJobAllowance(TimeSheetToken.JobNoKey);

                    var chs = new List<double>();
                    var chs_v2 = new List<double>();
                    foreach (DataRow dr in dataView.Rows)
                    {
                        var filter = allowance.AsEnumerable().Where(x =>
                            x.Field<string>("CODE").ToTrim() == dr["JOB_NO"].ToTrim()).ToList();
                        double ch = 0;
                        if (filter.Any())
                        {
                            // Matches the stored job sheet row by ID; its old allowance goes into
                            // chs_v2, which is summed later into avail.
                            var li1 = dataView1.AsEnumerable().Where(x =>
                                x.Field<int>("ID").ToTrim() == dr["ID"].ToTrim())
                                .ToList();
                            if (li1.Any() && dataView1.Columns.Contains(TimeSheetToken.JobAllowanceColumn))
                                chs_v2.Add(li1[0][TimeSheetToken.JobAllowanceColumn].ToTrim().ToDouble());
                            ch = filter[0]["CH"].ToTrim().ToDouble();

                            // Without the allowance column in jobs, no rate is written or
                            // collected, so min stays 0.
                            if (dataView.Columns.Contains(TimeSheetToken.JobAllowanceColumn))
                            {
                                dr[TimeSheetToken.JobAllowanceColumn] = ch;

                                // dataView is a copy made by ToTable, so the value must also be
                                // written into the caller's jobs table to be seen outside.
                                foreach (DataRow drow in jobs.Rows)
                                {
                                    if (drow["ID"].ToTrim() == dr["ID"].ToTrim())
                                    {
                                        drow[TimeSheetToken.JobAllowanceColumn] = ch;
                                    }
                                }

                                chs.Add(ch);
                            }
                        }
                    }

                    // Rates of zero are ignored. For example, rates 0, 8, 5 and 5 give a min of 5,
                    // and min stays 0 when no rate is positive.
                    double min = 0;
                    if (chs.Count > 0)
                    {
                        List<double> li = chs.Where(x => x > 0).ToList();
                        if (li.Count > 0) min = li.Min();
                    }

                    double avail = chs_v2.Sum();

                    var found = false;
                    // Only the first row whose rate equals min keeps it, and every other row is
                    // set to 0. With rates 0, 8, 5, 5 the first 5 stays and the second becomes 0.
                    foreach (DataRow dr in dataView.Rows)
                    {
                        double ch1 = 0;
                        if (dataView.Columns.Contains(TimeSheetToken.JobAllowanceColumn))
                        {
                            if (found)
                            {
                                ch1 = 0;
                            }
                            else
                            {
                                if (dr[TimeSheetToken.JobAllowanceColumn].ToDouble() == min)
                                {
                                    ch1 = min;
                                    found = true;
                                }
                                else ch1 = 0;
                            }
                            foreach (DataRow drow in jobs.Rows)
                            {
                                if (drow["ID"].ToTrim() == dr["ID"].ToTrim())
                                {
                                    drow[TimeSheetToken.JobAllowanceColumn] = ch1;
                                }
                            }
                        }
                    }

                    // The new amount is the stored amount minus the old job total plus min. Stored
                    // 20, old total 12 and min 5 give 13; with no old total, avail becomes 20 and
                    // the result is just 5.
                    double amt = tsEnt.Allowance.Items[TimeSheetToken.JobAllowanceColumn].Amount;
                    if (avail == 0) avail = amt;
                    amt = amt - avail + min;
                    // Only a timesheet with an empty Status is changed and saved; a passed-in ent
                    // is given the same amount so the caller's copy stays in step.
                    if (string.IsNullOrEmpty(tsEnt.Status))
                    {
                        if (ent != null)
                        {
                            ent.Allowance.Items[TimeSheetToken.JobAllowanceColumn].Amount = amt;
                        }
                        tsEnt.Allowance.Items[TimeSheetToken.JobAllowanceColumn].Amount = amt;
                        tsMngr.Update(tsEnt, null);
                    }
                }
            }
        }

        /// <summary>
        /// Splits the hours across tiers whose Ceiling values are running upper bounds. For
        /// example, 5 hours with ceilings 2 and 8 give 2 hours to the first component and 3 to the
        /// second.
        /// </summary>
        protected void CalcOtRate(double hour, IEnumerable<RatioEntity> ratios, Dictionary<string, ComponentEntity> components)
        {
            double prev = 0;
            foreach (var comp in components)
            {
                // Components are reset first so that hours from an earlier call do not build up.
                comp.Value.Hour = 0;
                comp.Value.Rate = 0;
                comp.Value.Amount = 0;
            }
            foreach (var ratio in ratios)
            {
                if (!components.ContainsKey(ratio.Field))
                {
                    // A ratio with no matching component takes its ceiling off the hours once they
                    // reach it, rounded to two places, and does not move prev; 5 hours past an
                    // unmatched ceiling of 1 leave 4.
                    if (hour >= ratio.Ceiling) hour = Math.Round((double)(hour - ratio.Ceiling), 2, MidpointRounding.AwayFromZero);

                    continue;
                }
                ComponentEntity comp1 = components[ratio.Field];
                if (comp1 == null) continue;
                // A null ceiling or hours below the previous bound stop all further tiers.
                if (ratio.Ceiling == null) return;
                if (hour < prev) return;

                if (hour <= ratio.Ceiling) comp1.Hour += Math.Round((double)(hour - prev), 2, MidpointRounding.AwayFromZero);
                else comp1.Hour += Math.Round((double)(ratio.Ceiling - prev), 2, MidpointRounding.AwayFromZero);
                prev = (double)ratio.Ceiling;

                comp1.Rate = (double)ratio.Rate;
                // Amount is set only for fixed-rate tiers, as tier hours times FixedRate;
                // otherwise only Rate is set.
                if (ratio.FixedRate.HasValue)
                    comp1.Amount += comp1.Hour * (double)ratio.FixedRate;
            }
        }

        /// <summary>
        /// Sets Hour to 1, along with the Rate, on the component of the first ratio whose ceiling
        /// is at or above the hours. If the hours exceed every ceiling, or a null Field or Ceiling
        /// comes first, all components stay at zero.
        /// </summary>
        protected void CalcDayRate(double hour, IEnumerable<RatioEntity> ratios, Dictionary<string, ComponentEntity> components)
        {
            foreach (var comp in components)
            {
                comp.Value.Hour = 0;
                comp.Value.Rate = 0;
                comp.Value.Amount = 0;
            }

            foreach (var ratio in ratios)
            {
                if (ratio.Field == null) return;
                if (!components.ContainsKey(ratio.Field)) continue;
                ComponentEntity comp = components[ratio.Field];
                if (comp == null) continue;
                if (ratio.Ceiling == null) return;
                if (hour <= ratio.Ceiling)
                {
                    comp.Hour = 1;
                    comp.Rate = (double)ratio.Rate;
                    return;
                }
            }
        }

        /// <summary>
        /// Zero hours or a shift without breaks return unchanged; NormalBreak "1" uses hour
        /// thresholds, "2" uses clock windows, and any other value deducts nothing.
        /// </summary>
        public double CalcBreak(double hrs, ShiftEntity shift, TimeSheetEntity timesheet)
        {
            if (hrs == 0) return hrs;
            if (!shift.NormalBreakList.Any()) return hrs;

            if (TimeSheetToken.NormalBreak == "1")
            {
                return CalcBreak1(hrs, shift);
            }
            else if (TimeSheetToken.NormalBreak == "2")
            {
                return CalcBreak2(hrs, shift, timesheet);
            }
            else return hrs;
        }

        public double CalcBreak1(double hrs, ShiftEntity shift)
        {
            // Walks the breaks from last to first and deducts only the first break whose BreakMin
            // the hours reach, with a floor at 0. With breaks of 30 minutes from 4 hours and 60
            // minutes from 8 hours, 9 hours give 8 and 5 hours give 4.5.
            foreach (var br in shift.NormalBreakList.Reverse())
            {
                if (br.BreakMin != null && hrs >= br.BreakMin)
                {
                    return hrs > (Convert.ToDouble(br.BreakMinutes) / 60) ? hrs - (Convert.ToDouble(br.BreakMinutes) / 60) : 0;
                }
            }
            return hrs;
        }

        public double CalcBreak2(double hrs, ShiftEntity shift, TimeSheetEntity timesheet)
        {
            // Times earlier than the day-two line, 06:00 by default, are moved a day later so that
            // overnight shifts compare in order; clock-out at 02:00 becomes 26:00 against clock-in
            // at 22:00.
            var day2BreakLine = shift.Day2Breakline ?? new TimeSpan(6, 0, 0);
            TimeSpan? ti = (timesheet.TimeIn < day2BreakLine) ?
                (TimeSpan?)(timesheet.TimeIn.Value.Add(new TimeSpan(1, 0, 0, 0)))
                : timesheet.TimeIn;
            TimeSpan? to = (timesheet.TimeOut < day2BreakLine) ?
                (TimeSpan?)(timesheet.TimeOut.Value.Add(new TimeSpan(1, 0, 0, 0)))
                : timesheet.TimeOut;

            // With an overtime requisite in place, the worked window is narrowed to where it
            // overlaps the requisite times: the later start and the earlier end.
            if (!string.IsNullOrEmpty(TimeSheetToken.OtReq))
            {
                TimeSpan? ti2 = (timesheet.RequisiteTimeIn < day2BreakLine) ?
                    (TimeSpan?)(timesheet.RequisiteTimeIn.Value.Add(new TimeSpan(1, 0, 0, 0)))
                    : timesheet.RequisiteTimeIn;
                TimeSpan? to2 = (timesheet.RequisiteTimeOut < day2BreakLine) ?
                    (TimeSpan?)(timesheet.RequisiteTimeOut.Value.Add(new TimeSpan(1, 0, 0, 0)))
                    : timesheet.RequisiteTimeOut;

                if (ti2 != null)
                {
                    if (ti2 > ti) ti = ti2;
                }

                if (to2 != null)
                {
                    if (to2 < to) to = to2;
                }
            }

            foreach (var br in shift.NormalBreakList.Reverse())
            {
                // A break with neither a start nor an end time cannot be placed and is skipped.
                if (br.TimeIn == null && br.TimeOut == null) continue;

                TimeSpan? bi = (br.TimeIn < day2BreakLine) ?
                    (TimeSpan?)(br.TimeIn.Value.Add(new TimeSpan(1, 0, 0, 0)))
                    : br.TimeIn;
                TimeSpan? bo = (br.TimeOut < day2BreakLine) ?
                    (TimeSpan?)(br.TimeOut.Value.Add(new TimeSpan(1, 0, 0, 0)))
                    : br.TimeOut;

                // If the start is still after the end, as with 20:00 to 07:00, the end is moved a
                // day later.
                TimeSpan? po = (ti > to) ?
                    (TimeSpan?)(to.Value.Add(new TimeSpan(1, 0, 0, 0)))
                    : to;

                // A break is deducted when it lies fully inside the worked window. A break with
                // only a start needs work to begin by then, and one with only an end needs work to
                // last until then. Null worked times fail these comparisons, so nothing is
                // deducted.
                if (bi != null && br.TimeOut != null && ti <= bi && bo <= po)
                {
                    return hrs > (Convert.ToDouble(br.BreakMinutes) / 60) ? hrs - (Convert.ToDouble(br.BreakMinutes) / 60) : 0;
                }
                if (bi != null && br.TimeOut == null && ti <= bi)
                {
                    return hrs > (Convert.ToDouble(br.BreakMinutes) / 60) ? hrs - (Convert.ToDouble(br.BreakMinutes) / 60) : 0;
                }
                if (bi == null && br.TimeOut != null && po >= bo)
                {
                    return hrs > (Convert.ToDouble(br.BreakMinutes) / 60) ? hrs - (Convert.ToDouble(br.BreakMinutes) / 60) : 0;
                }
            }

            return hrs;
        }

        /// <summary>
        /// overtime is dynamic, so TimeSpan and Hours are resolved at run time and must be writable
        /// on the object passed in. Zero hours or a null minimum leave it untouched; a minimum of
        /// 1.5 against 1 hour zeroes both.
        /// </summary>
        public void CalcEligible(dynamic overtime, double? min, double hrs)
        {
            if (hrs == 0) return;
            if (min == null) return;
            if (min > hrs)
            {
                overtime.TimeSpan = TimeSpan.Zero;
                overtime.Hours = 0;
            }
        }
    }
}
