/*
 * Computes the daily, weekly and split-shift hour figures for a timesheet row against its shift:
 * odd-clocking remarks, worked hours, normal hours, flexi-shift undertime, overtime past the
 * period target, extra hours outside the shift window and the time-line segments. Most methods
 * read the row's clock-in and clock-out and the shift's hours, meal and rounding settings, then
 * write results back onto the same entity, so they work by side effect and share that entity as
 * state. Several results feed later ones: worked hours read Meal.Hours, which DoAdjust may zero,
 * and accumulated hours add up NormalHours and the overtime figures set elsewhere. Zeroise and
 * Reset clear computed fields so a row can be run through the calculations again. Behaviour
 * switches on TimeSheetToken settings and on the shift's method codes.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Data;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Language;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Interfaces;

#endregion

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    /// <summary>
    /// Timesheet handler registered under the handler name "TimeHandler"; it carries the caller's
    /// credential token through to BaseHandler, which also supplies CalcBreak, ToTimeSpan and the
    /// WriteTimeLine overloads used here.
    /// </summary>
    [Handler("TimeHandler")]
    public class TimeHandler : BaseHandler, ITimeHandler
    {
        #region Constructors

        public TimeHandler(CredentialToken credentialToken) : base(credentialToken) { }

        #endregion

        #region Methods

        /// <summary>
        /// Returns true and sets timesheet.Odd when a clocking is missing, choosing the remark by
        /// which end is absent. Both clockings present gives false with Odd untouched.
        /// </summary>
        public bool GetOdd(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            // An adjustment carrying "ODD" suppresses the remark entirely, whatever the clockings
            // are.
            foreach (var adjust in timesheet.Adjust.Items)
                if (adjust.Value.Items.Contains("ODD"))
                    return false;

            // Only a clock-out exists, so the clock-in is missing.
            if (!timesheet.TimeIn.HasValue && timesheet.TimeOut.HasValue)
            {
                // With LeavePriorOdd set, leave and off days are checked first by the
                // three-argument overload, which may clear the remark; without it the remark is
                // applied directly.
                if (!string.IsNullOrEmpty(TimeSheetToken.LeavePriorOdd))
                    return GetOdd(timesheet, shift, TimeSheetToken.OddClockingInRemark);

                timesheet.Odd = TimeSheetToken.OddClockingInRemark;
                return true;
            }

            if (timesheet.TimeIn.HasValue && !timesheet.TimeOut.HasValue)
            {
                if (!string.IsNullOrEmpty(TimeSheetToken.LeavePriorOdd))
                    return GetOdd(timesheet, shift, TimeSheetToken.OddClockingOutRemark);

                timesheet.Odd = TimeSheetToken.OddClockingOutRemark;
                return true;
            }

            // No clockings at all always goes through the leave check, whether or not
            // LeavePriorOdd is set.
            if (!timesheet.TimeIn.HasValue && !timesheet.TimeOut.HasValue)
                return GetOdd(timesheet, shift, TimeSheetToken.OddClockingRemark);

            return false;
        }

        /// <summary>
        /// Applies the given remark unless leave covers the shift or the day is off. Returns true
        /// only when it writes timesheet.Odd.
        /// </summary>
        public bool GetOdd(TimeSheetEntity timesheet, ShiftEntity shift, string odd)
        {
            // Off days are exempt unless LeavePriorOdd is exactly "2".
            if ((TimeSheetToken.LeavePriorOdd != "2") && timesheet.IsOff)
                return false;

            if (timesheet.Leave.Items.Count() == 0)
            {
                timesheet.Odd = odd;
                return true;
            }

            // Leave hours are totalled against the shift. When ShiftHoursAm or ShiftHoursPm is
            // null, each half defaults to half of ShiftHours, e.g. 8 gives 4 and 4.
            double lvHrs = 0;

            var fullday = shift.ShiftHours ?? 0;
            var hrsam = fullday > 0 ? (fullday / 2) : 0;

            double lvhrsam = shift.ShiftHoursAm ?? hrsam;
            double lvhrspm = shift.ShiftHoursPm ?? hrsam;

            foreach (var leave in timesheet.Leave.Items)
            {
                // A half day uses the AM or PM half; any other day count is scaled by the full
                // shift (1 day of an 8-hour shift adds 8). Hours are added on top, so one item can
                // contribute both.
                if (leave.Day > 0)
                {
                    if ((leave.Day == 0.5) && (leave.AmPm == "AM"))
                        lvHrs += lvhrsam;
                    else if ((leave.Day == 0.5) && (leave.AmPm == "PM"))
                        lvHrs += lvhrspm;
                    else
                        lvHrs += ((leave.Day) * fullday);
                }

                if (leave.Hours > 0)
                    lvHrs += leave.Hours;
            }

            // Leave that meets the full shift suppresses the remark. With ShiftHours missing,
            // fullday is 0, so any leave item makes this true.
            if (lvHrs >= fullday)
                return false;

            // Leave covering the morning half suppresses the remark on work code "H", or on type
            // "$1" when the leave is AM. E.g. 0.5 AM on an 8-hour shift gives 4 >= 4.
            if (lvHrs >= lvhrsam)
                if ((timesheet.Calendar.WorkCode == "H") || (timesheet.Type == "$1" && timesheet.Leave.AmPm.Contains("AM")))
                    return false;

            // The afternoon counterpart applies only to type "$2" with PM leave.
            if ((lvHrs >= lvhrspm) && (timesheet.Type == "$2") && (timesheet.Leave.AmPm.Contains("PM")))
                return false;

            timesheet.Odd = odd;
            return true;
        }

        /// <summary>
        /// Returns the leave codes whose hours count as normal hours for a work group. Entries with
        /// an empty Key give the default list, and the first such entry with a Field wins.
        /// </summary>
        public List<string> GetNormalHrsLv(string workGroup)
        {
            List<string> lv = new List<string>();
            if (TimeSheetToken.NormalHrsLv == null) return lv;

            foreach (var item in TimeSheetToken.NormalHrsLv.Where(n => string.IsNullOrEmpty(n.Key) && !string.IsNullOrEmpty(n.Field)))
            {
                lv = item.Field.Split(',').ToList();
                break;
            }

            // A keyed entry overrides the default. Key is a comma list of groups matched exactly,
            // without trimming, and the first matching entry's Field is returned split on commas.
            foreach (var item in TimeSheetToken.NormalHrsLv.Where(n => !string.IsNullOrEmpty(n.Key)))
                foreach (var group in item.Key.Split(','))
                    if (workGroup == group)
                    {
                        lv = item.Field.Split(',').ToList();
                        return lv;
                    }

            return lv;
        }

        /// <summary>
        /// Sets WorkHours and WorkSpan from the clockings minus the meal or break. It clears them
        /// first, so a row with either clocking missing ends at zero.
        /// </summary>
        public virtual void CalcWorkHours(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            timesheet.WorkSpan = TimeSpan.Zero;
            timesheet.WorkHours = 0;

            timesheet.CrossNight.TimeSpan = TimeSpan.Zero;
            timesheet.CrossNight.Hours = 0;

            if (!timesheet.TimeIn.HasValue ||
                !timesheet.TimeOut.HasValue) return;


            // A clock-out earlier than the clock-in is read as running past midnight.
            timesheet.CrossNight.IsCrossNight = (timesheet.TimeOut < timesheet.TimeIn);

            TimeSpan ts;

            if (timesheet.CrossNight.IsCrossNight)
            {
                // The clock-out time itself is the part after midnight. E.g. in 22:00, out 06:00
                // gives CrossNight.Hours 6 and a work span of 30:00 - 22:00 = 8 hours.
                timesheet.CrossNight.TimeSpan = timesheet.TimeOut;
                ts = timesheet.TimeOut.Value;
                timesheet.CrossNight.Hours = Math.Round(ts.TotalHours, 2, MidpointRounding.AwayFromZero);

                ts = timesheet.TimeOut.Value.Add(new TimeSpan(1, 0, 0, 0));
                timesheet.WorkSpan = timesheet.TimeIn == null ? (TimeSpan?)null : (ts - timesheet.TimeIn.Value);
            }
            else
            {
                timesheet.WorkSpan = timesheet.TimeOut == null || timesheet.TimeIn == null ? (TimeSpan?)null : (timesheet.TimeOut.Value - timesheet.TimeIn.Value);
            }

            ts = timesheet.WorkSpan.Value;
            timesheet.WorkHours = Math.Round(ts.TotalHours, 2, MidpointRounding.AwayFromZero);

            // Meal deduction, in priority order: recorded break hours when the shift's meal is
            // marked Minus, then the base CalcBreak when NormalBreak is configured, else the
            // shift's fixed meal hours.
            if (timesheet.Break != null && shift.Meal.Minus)
            {
                timesheet.WorkHours -= timesheet.Break.Hours;
            }
            else if (!string.IsNullOrEmpty(TimeSheetToken.NormalBreak))
            {
                timesheet.WorkHours = CalcBreak(timesheet.WorkHours, shift, timesheet);
            }
            else
            {
                if (shift.Meal.Hours.HasValue)
                {
                    // The fixed meal is deducted only when hours reach Meal.Min, which defaults to
                    // 0. E.g. 9 worked, meal 1, min 5 gives 8; 4 worked stays 4.
                    var mealHrs = shift.Meal.Min ?? 0;
                    if (timesheet.WorkHours >= mealHrs)
                        timesheet.WorkHours -= (double)shift.Meal.Hours;
                }
            }

            // Deductions can exceed short shifts, so hours are floored at 0 and rounded before
            // WorkSpan is rebuilt from the rounded hours.
            if (timesheet.WorkHours < 0) timesheet.WorkHours = 0;
            timesheet.WorkHours = Math.Round(timesheet.WorkHours, 2, MidpointRounding.AwayFromZero);

            timesheet.WorkSpan = ToTimeSpan(timesheet.WorkHours);
        }

        /// <summary>
        /// Normal hours start from shift hours plus meal, less late, undertime and leave. The meal
        /// is then taken off again, and the result is clamped to 0 through fullday. The cast means
        /// a non-TimeSheetEntity implementation throws InvalidCastException.
        /// </summary>
        public virtual void CalcNormalHours(ITimeSheetEntity itimesheet, ShiftEntity shift)
        {
            TimeSheetEntity timesheet = (TimeSheetEntity)itimesheet;
            double lvhrs = 0;

            var fullday = shift.ShiftHours ?? 0;
            var hrsam = fullday > 0 ? (fullday / 2) : 0;

            // Leave codes in this list count as worked time and are skipped in every leave total
            // below.
            var lv = GetNormalHrsLv(timesheet.WorkGroup);

            // A full-day leave, or a half day on work code "H", is handled as covering the day.
            if ((timesheet.Leave.Day == 1) || ((timesheet.Leave.Day == 0.5) && (timesheet.Calendar.WorkCode == "H")))
            {
                // With several items, each unlisted AM or PM item adds its shift half when
                // defined, otherwise half of ShiftHours.
                if (timesheet.Leave.Items.Count > 1)
                {
                    foreach (var leave in timesheet.Leave.Items)
                    {
                        if (!lv.Any(code => code == leave.LeaveCode))
                        {
                            if (leave.AmPm == "AM")
                            {
                                if (shift.ShiftHoursAm != null)
                                {
                                    lvhrs += (double)shift.ShiftHoursAm;
                                    continue;
                                }
                            }

                            if (leave.AmPm == "PM")
                            {
                                if (shift.ShiftHoursPm != null)
                                {
                                    lvhrs += (double)shift.ShiftHoursPm;
                                    continue;
                                }
                            }

                            lvhrs += hrsam;
                        }
                    }
                }
                else
                {
                    // A single item takes the whole shift unless its code is listed.
                    if (!lv.Any(leave => leave == timesheet.Leave.LeaveCode))
                        lvhrs = fullday;
                }
            }
            else if ((timesheet.Leave.Day > 0) || (timesheet.Leave.Hours > 0))
            {
                // Partial leave: each unlisted item adds its AM or PM half, its day fraction of
                // the shift, or its hours.
                foreach (var leave in timesheet.Leave.Items)
                {
                    if (!lv.Any(l => l == leave.LeaveCode))
                    {
                        if (leave.Day == 0.5 && leave.AmPm.Contains("AM") && shift.ShiftHoursAm != null)
                            lvhrs += (double)shift.ShiftHoursAm;
                        else if (leave.Day == 0.5 && leave.AmPm.Contains("PM") && shift.ShiftHoursPm != null)
                            lvhrs += (double)shift.ShiftHoursPm;
                        else if (leave.Day > 0)
                            lvhrs += fullday * leave.Day;
                        else
                            lvhrs += leave.Hours;
                    }

                    // When an odd remark is set, each item's hours are also added to fullday,
                    // raising both the starting amount and the final cap. E.g. 8-hour shift, 0.5
                    // AM leave, no AM hours: lvhrs 4, fullday 12.
                    if ((timesheet.Odd != null) && (!string.IsNullOrEmpty(timesheet.Odd)))
                    {
                        if (leave.Day == 0.5 && leave.AmPm.Contains("AM"))
                        {
                            if (shift.ShiftHoursAm != null)
                            {
                                fullday += (double)shift.ShiftHoursAm;
                                continue;
                            }
                        }

                        if (leave.Day == 0.5 && leave.AmPm.Contains("PM"))
                        {
                            if (shift.ShiftHoursPm != null)
                            {
                                fullday += (double)shift.ShiftHoursPm;
                                continue;
                            }
                        }

                        if (leave.Day > 0)
                            fullday += fullday * leave.Day;
                        else
                            fullday += leave.Hours;
                    }
                }
            }
            else
            {
                // On a public holiday whose hours are not part of normal hours, a day with no
                // clockings deducts shift plus meal, so normal hours end at 0 after the meal step
                // and clamp.
                if (timesheet.PublicHoliday.IsPh && !shift.PublicHoliday.IncludeNormalHours)
                {
                    if (!timesheet.TimeIn.HasValue && !timesheet.TimeOut.HasValue)
                    {
                        lvhrs = fullday + shift.Meal.Hours.ToDouble();
                    }
                }
            }

            // Unrounded late and undertime are used unless NormalRound is set. E.g. 8 + 1 meal -
            // 0.25 late = 8.75, then 7.75 once the meal is removed with min 5.
            double normalhrs = fullday + shift.Meal.Hours.ToDouble() - timesheet.Late.HoursNoRound - timesheet.Undertime.HoursNoRound;

            if (!string.IsNullOrEmpty(TimeSheetToken.NormalRound))
                normalhrs = fullday + shift.Meal.Hours.ToDouble() - timesheet.Late.Hours - timesheet.Undertime.Hours;

            normalhrs -= lvhrs;

            if (!string.IsNullOrEmpty(TimeSheetToken.NormalBreak))
            {
                normalhrs = CalcBreak(normalhrs, shift, timesheet);
            }
            else
            {
                if (shift.Meal.Hours != null)
                {
                    var mealHrs = shift.Meal.Min ?? 0;
                    // The meal threshold is tested on hours before the leave deduction, so leave
                    // alone does not keep the meal from being removed.
                    if ((normalhrs + lvhrs) >= mealHrs)
                        normalhrs -= (double)shift.Meal.Hours;
                }
            }

            if (normalhrs > fullday) normalhrs = fullday;
            if (normalhrs < 0) normalhrs = 0;
            timesheet.NormalHours = Math.Round(normalhrs, 2, MidpointRounding.AwayFromZero);

        }

        public void ReCalcNormalHours(TimeSheetEntity timesheet, ShiftEntity shift)
        {
        }

        /// <summary>
        /// Flexi shifts take the fixed-shift normal-hours rule only when
        /// RecalculateFlexiNormalHours is "1"; otherwise the fields stay as they were.
        /// </summary>
        public virtual void CalcNormalHoursForFlexShift(ITimeSheetEntity itimesheet, ShiftEntity shift)
        {
            if (TimeSheetToken.RecalculateFlexiNormalHours == "1")
            {
                CalcNormalHours(itimesheet, shift);
            }
        }

        /// <summary>
        /// For flexi shifts, worked hours plus listed leave become normal hours, capped at the
        /// target. The target is shift hours less unlisted leave, and any shortfall becomes
        /// undertime. Nothing is changed when ShiftHours is null.
        /// </summary>
        public virtual void CalcHoursForFlexShift(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            if (shift.ShiftHours == null)
                return;

            double lvhrs = 0;
            double holidaynpaid = 0;
            double undertime = 0;

            var normalhrs = timesheet.WorkHours;
            var shiftHrs = (double)shift.ShiftHours;
            var fullday = shiftHrs;
            var hrsam = fullday > 0 ? (fullday / 2) : 0;

            var lv = GetNormalHrsLv(timesheet.WorkGroup);

            if (timesheet.Leave.Items.Count > 0)
            {
                foreach (var leave in timesheet.Leave.Items)
                {
                    // Listed leave codes count toward normal hours.
                    if (lv.Any(code => code == leave.LeaveCode))
                    {
                        if (leave.Day == 0.5)
                        {
                            if (leave.AmPm == "AM")
                            {
                                if (shift.ShiftHoursAm != null)
                                {
                                    lvhrs += (double)shift.ShiftHoursAm;
                                    continue;
                                }
                            }

                            if (leave.AmPm == "PM")
                            {
                                if (shift.ShiftHoursPm != null)
                                {
                                    lvhrs += (double)shift.ShiftHoursPm;
                                    continue;
                                }
                            }

                            lvhrs += hrsam;
                        }
                        else
                        {
                            // Non-half-day items contribute their day fraction of the shift plus
                            // their hours.
                            lvhrs += leave.Day * fullday + leave.Hours;
                        }
                    }
                    else
                    {
                        // Unlisted leave lowers the target instead of adding hours.
                        if (leave.Day == 0.5)
                        {
                            if (leave.AmPm == "AM")
                            {
                                if (shift.ShiftHoursAm != null)
                                {
                                    holidaynpaid += (double)shift.ShiftHoursAm;
                                    continue;
                                }
                            }

                            if (leave.AmPm == "PM")
                            {
                                if (shift.ShiftHoursPm != null)
                                {
                                    holidaynpaid += (double)shift.ShiftHoursPm;
                                    continue;
                                }
                            }

                            holidaynpaid += hrsam;
                        }
                        else
                        {
                            holidaynpaid += leave.Day * fullday + leave.Hours;
                        }
                    }
                }
            }

            // Public holidays that include normal hours credit a full shift on top of worked
            // hours.
            if (timesheet.PublicHoliday.IsPh && shift.PublicHoliday.IncludeNormalHours)
                normalhrs = normalhrs + fullday;

            normalhrs += lvhrs;
            // The target never goes below 0. E.g. shift 8, worked 5, unlisted 0.5 day with no AM
            // hours gives target 4, normal 4 and undertime 0.
            fullday = fullday >= holidaynpaid ? fullday - holidaynpaid : 0;

            double normal = normalhrs >= fullday ? fullday : normalhrs;

            // Undertime is assigned rather than accumulated, replacing any earlier value. E.g.
            // target 8, worked 6 gives 2.
            if (fullday > normalhrs)
                undertime = fullday - normalhrs;

            if (normal > fullday)
                normal = fullday;

            timesheet.NormalHours = Math.Round(normal, 2, MidpointRounding.AwayFromZero);
            timesheet.Undertime.Hours = Math.Round(undertime, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Settles a week against its target hours: below it, accumulated hours are normal and the
        /// gap may be undertime; at or above it, the excess becomes overtime.
        /// </summary>
        public void CalcHoursForWeekly(WeeklySheetEntity weeklysheet, ShiftEntity shift)
        {
            // Method "W" resets late and undertime, so the weekly figures replace the daily ones.
            if (shift.Late.Method == "W")
                weeklysheet.Late.Hours = 0;

            if (shift.Undertime.Method == "W")
                weeklysheet.Undertime.Hours = 0;

            double fullday = shift.ShiftHours.GetValueOrDefault();

            // A weekly ShiftHours overrides the shift's value as the target.
            if (weeklysheet.ShiftHours != null)
                fullday = (double)weeklysheet.ShiftHours;

            if (weeklysheet.AccumHours < fullday)
            {
                weeklysheet.NormalHours = weeklysheet.AccumHours;

                // Method "D" keeps undertime daily. Otherwise the gap is added only when it is
                // strictly greater than Undertime.Min.
                if (shift.Undertime.Method != "D")
                {
                    var minutertime = shift.Undertime.Min ?? 0;
                    var allowance = fullday - weeklysheet.NormalHours;

                    if (allowance > minutertime)
                        weeklysheet.Undertime.Hours += allowance;
                }

                weeklysheet.Undertime.Hours = Math.Round(weeklysheet.Undertime.Hours, 2, MidpointRounding.AwayFromZero); ;
            }
            else
            {
                // Normal hours cap at the target. E.g. target 44, accumulated 47, min 1, start 0
                // gives 3 overtime; with min 4 it gives 0.
                weeklysheet.NormalHours = fullday;
                var ot = weeklysheet.AccumHours - fullday;
                var minot = shift.Overtime.Min ?? 0;

                if (ot < minot)
                {
                    weeklysheet.Overtime.Hours = 0;
                }
                else
                {
                    var otStart = shift.Overtime.StartHours ?? 0;
                    weeklysheet.Overtime.Hours = ot - otStart;
                }
            }
        }

        /// <summary>
        /// Prorated counterpart that only sets ProrateOvertime. Below the prorated target it
        /// returns and leaves ProrateOvertime unchanged.
        /// </summary>
        public void CalcProrateHoursForWeekly(WeeklySheetEntity weeklysheet, ShiftEntity shift)
        {
            double fullday = shift.ShiftHours.GetValueOrDefault();

            if (weeklysheet.ProrateShiftHours != null)
                fullday = (double)weeklysheet.ProrateShiftHours;

            if (weeklysheet.ProrateAccumHours < fullday)
                return;

            var ot = weeklysheet.ProrateAccumHours - fullday;
            var minot = shift.Overtime.Min ?? 0;

            if (ot < minot)
            {
                weeklysheet.ProrateOvertime.Hours = 0;
            }
            else
            {
                var otStart = shift.Overtime.StartHours ?? 0;
                weeklysheet.ProrateOvertime.Hours = ot - otStart;
            }
        }

        /// <summary>
        /// Same settlement as the weekly one for a split-shift sum sheet, with method "S" resetting
        /// late and undertime and the target taken only from the shift.
        /// </summary>
        public void CalcHoursForSplitShift(SumSheetEntity sumsheet, ShiftEntity shift)
        {
            if (shift.Late.Method == "S")
                sumsheet.Late.Hours = 0;

            if (shift.Undertime.Method == "S")
                sumsheet.Undertime.Hours = 0;

            double fullday = shift.ShiftHours.GetValueOrDefault();

            if (sumsheet.AccumHours < fullday)
            {
                sumsheet.NormalHours = sumsheet.AccumHours;

                if (shift.Undertime.Method != "D")
                {
                    var minutertime = shift.Undertime.Min ?? 0;
                    var allowance = fullday - sumsheet.NormalHours;

                    if (allowance > minutertime)
                        sumsheet.Undertime.Hours += allowance;
                }
            }
            else
            {
                sumsheet.NormalHours = fullday;
                var ot = sumsheet.AccumHours - fullday;
                var minot = shift.Overtime.Min ?? 0;

                if (ot < minot)
                {
                    sumsheet.Overtime.Hours = 0;
                }
                else
                {
                    var otStart = shift.Overtime.StartHours ?? 0;
                    sumsheet.Overtime.Hours = ot - otStart;
                }
            }
        }

        /// <summary>
        /// Writes work and normal time-line segments from the clockings and the meal or break
        /// periods. It needs both clockings and returns early once those lines are written when the
        /// shift has no meal hours.
        /// </summary>
        public void CalcTimeLine(TimeSheetEntity timesheet, ShiftEntity shift, IEnumerable<BreakEntity> breaks)
        {
            if (!timesheet.TimeIn.HasValue || !timesheet.TimeOut.HasValue) return;

            // The normal window is the clockings clamped to the shift: the later start and the
            // earlier finish. E.g. shift 09:00-18:00, clocked 08:40-18:20 gives 09:00-18:00.
            var timeIn = (!shift.TimeIn.HasValue || timesheet.TimeIn > shift.TimeIn) ? timesheet.TimeIn.Value : shift.TimeIn.Value;
            var timeOut = (!shift.TimeOut.HasValue || timesheet.TimeOut < shift.TimeOut) ? timesheet.TimeOut.Value : shift.TimeOut.Value;

            timesheet.TimeLine.WorkHrs = WriteTimeLine(timesheet.TimeIn.Value, timesheet.TimeOut.Value, timesheet.TimeLine.WorkHrs);
            timesheet.TimeLine.NormalHrs = WriteTimeLine(timeIn, timeOut, timesheet.NormalHours, timesheet.TimeLine.NormalHrs);

            if (shift.Meal.Hours == null) return;

            var breakhrs = breaks.Where(b => b.Unit > 0);

            bool found = false;
            if (breakhrs.Any())
            {
                if (timesheet.NormalHours > 0)
                    timesheet.TimeLine.NormalHrs = WriteTimeLine(timeIn, timeOut, timesheet.TimeLine.NormalHrs);

                // Times before the day-two break line, 06:00 by default, are moved a day later so
                // early-morning breaks order after an evening start.
                var day2breakline = shift.Day2Breakline ?? new TimeSpan(6, 0, 0);

                foreach (var breakline in breakhrs)
                {
                    var brintime = breakline.TimeIn < day2breakline ? breakline.TimeIn + new TimeSpan(1, 0, 0, 0) : breakline.TimeIn;
                    var brouttime = breakline.TimeOut < day2breakline ? breakline.TimeOut + new TimeSpan(1, 0, 0, 0) : breakline.TimeOut;

                    if ((brintime.HasValue) && (brouttime.HasValue))
                    {
                        // A break with both ends inside the window is written as it stands;
                        // continue moves on to the next break.
                        if (brintime >= timeIn && brintime <= timeOut)
                        {
                            if (brouttime >= timeIn && brouttime <= timeOut)
                            {
                                timesheet.TimeLine.NormalHrs = WriteTimeLine(brintime.Value, brouttime.Value, timesheet.TimeLine.NormalHrs, false);
                                found = true;
                                continue;
                            }
                        }
                    }

                    // A break with only a start is written as the BreakMinutes before that start.
                    if ((brintime.HasValue) && (!brouttime.HasValue))
                    {
                        if (brintime >= timeIn && brintime <= timeOut)
                        {
                            TimeSpan brbo = TimeSpan.FromMinutes(breakline.BreakMinutes);
                            TimeSpan brintimev2 = brintime.Value;
                            TimeSpan brouttimev2 = brintime.Value.Subtract(brbo);

                            timesheet.TimeLine.NormalHrs = WriteTimeLine(brouttimev2, brintimev2, timesheet.TimeLine.NormalHrs, false);
                            found = true;
                            continue;
                        }
                    }
                    // A break with only an end is written as BreakMinutes from that end onward.
                    if ((!brintime.HasValue) && (brouttime.HasValue))
                    {
                        if (brouttime >= timeIn && brouttime <= timeOut)
                        {
                            TimeSpan brbo = TimeSpan.FromMinutes(breakline.BreakMinutes);
                            TimeSpan brintimev2 = brouttime.Value;
                            TimeSpan brouttimev2 = brouttime.Value.Add(brbo);

                            timesheet.TimeLine.NormalHrs = WriteTimeLine(brintimev2, brouttimev2, timesheet.TimeLine.NormalHrs, false);
                            found = true;
                            continue;
                        }
                    }
                }
            }

            // With no break matched, including when no break has units, the meal period is placed
            // from the shift's AM-out and PM-in.
            if ((!found))
            {
                var timeOutAm = shift.TimeOutAm;
                var timeInPm = shift.TimeInPm;

                if ((timeOutAm == null) || (timeInPm == null))
                {
                    // Missing AM-out or PM-in puts the meal at half the whole hours worked after
                    // clock-in. E.g. 08:00-17:30: span 9:30, Hours 9, halved and truncated to 4,
                    // so 12:00 to 12:00 plus meal.
                    var break1Hrs = (int)((timesheet.TimeOut.Value - timesheet.TimeIn.Value).Add(timesheet.TimeOut < timesheet.TimeIn ? new TimeSpan(1, 0, 0, 0) : TimeSpan.Zero).Hours / 2d);
                    timeOutAm = timesheet.TimeIn.Value.Add(new TimeSpan(break1Hrs, 0, 0));
                    timeInPm = timeOutAm.Value.Add(shift.Meal.Hours.Value.ToTimeSpan());
                }
                else if ((timeOutAm != null) && (timeInPm != null))
                {
                    // Equal AM-out and PM-in place the meal at shift start plus Meal.Min;
                    // shift.TimeIn must then have a value or .Value throws.
                    if (timeOutAm == timeInPm)
                    {
                        var additimeout = shift.Meal.Min ?? 0;
                        timeOutAm = shift.TimeIn.Value.Add(additimeout.ToTimeSpan());
                        timeInPm = timeOutAm.Value.Add(shift.Meal.Hours.Value.ToTimeSpan());
                    }
                }

                var day2break = shift.Day2Breakline ?? new TimeSpan(6, 0, 0);
                if (timeOutAm < day2break) timeOutAm = timeOutAm.Value.Add(new TimeSpan(1, 0, 0, 0));

                timesheet.TimeLine.WorkHrs = WriteTimeLine(timeOutAm.Value, timeInPm.Value, timesheet.TimeLine.WorkHrs, false);
                if (timesheet.NormalHours > 0)
                {
                    // The normal line is rewritten for normal hours plus meal, then the meal gap
                    // is written over it.
                    timesheet.TimeLine.NormalHrs = WriteTimeLine(timeIn, timeOut, timesheet.NormalHours + shift.Meal.Hours.Value, timesheet.TimeLine.NormalHrs);
                    timesheet.TimeLine.NormalHrs = WriteTimeLine(timeOutAm.Value, timeInPm.Value, timesheet.TimeLine.NormalHrs, false);
                }
            }
        }

        /// <summary>
        /// Accumulated hours are normal plus overtime plus early-in overtime. They are set only
        /// when the row has a week period or a type, and are left unchanged for shift codes
        /// starting with "#". The actual shift code takes precedence over the rostered one.
        /// </summary>
        public virtual void CalcAccumHours(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            if ((!string.IsNullOrEmpty(timesheet.Week.Period)) || (!string.IsNullOrEmpty(timesheet.Type)))
            {
                var shift2 = timesheet.Shift;
                if (!string.IsNullOrEmpty(timesheet.ActualShift)) shift2 = timesheet.ActualShift;

                if (shift2.StartsWith("#")) return;

                timesheet.AccumHours = (timesheet.NormalHours
                    + timesheet.Overtime.Hours
                    + timesheet.Overtime.EarlyIn.Hours);
            }
        }

        /// <summary>
        /// Measures how far the clockings fall outside the shift. It needs both clockings and both
        /// shift times, and otherwise leaves both results at 0.
        /// </summary>
        public void CalcExtraHours(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            timesheet.ExtraHours = 0;
            timesheet.ExtraEarlyInHours = 0;

            if (!timesheet.TimeIn.HasValue || !timesheet.TimeOut.HasValue) return;
            if (!shift.TimeIn.HasValue || !shift.TimeOut.HasValue) return;

            var extraHrs = TimeSpan.Zero;
            var extraEarlyInHrs = TimeSpan.Zero;

            // Times before the day-two line, 6 hours by default, move a day later. E.g. shift
            // 22:00-05:00, clocked 21:30-05:30 gives 0.5 early-in and 0.5 extra.
            var day2BreakLine = shift.Day2Breakline ?? new TimeSpan(0, 6, 0, 0);
            var t2 = timesheet.TimeIn < day2BreakLine ? timesheet.TimeIn.Value.Add(new TimeSpan(1, 0, 0, 0)) : timesheet.TimeIn.Value;
            var t3 = timesheet.TimeOut < day2BreakLine ? timesheet.TimeOut.Value.Add(new TimeSpan(1, 0, 0, 0)) : timesheet.TimeOut.Value;
            var s2 = shift.TimeIn < day2BreakLine ? shift.TimeIn.Value.Add(new TimeSpan(1, 0, 0, 0)) : shift.TimeIn.Value;
            var s3 = shift.TimeOut < day2BreakLine ? shift.TimeOut.Value.Add(new TimeSpan(1, 0, 0, 0)) : shift.TimeOut.Value;

            if (t2 < s2)
                extraEarlyInHrs = s2 - t2;

            if (t3 > s3)
                extraHrs = t3 - s3;

            timesheet.ExtraHours = Math.Round(extraHrs.TotalHours, 2, MidpointRounding.AwayFromZero);
            timesheet.ExtraEarlyInHours = Math.Round(extraEarlyInHrs.TotalHours, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Clears the leave description, off-day values and odd remark; computed hours are cleared
        /// by Zeroise.
        /// </summary>
        public void Reset(TimeSheetEntity timesheet)
        {
            timesheet.Leave.Description = "";
            timesheet.OffDay = 0;
            timesheet.OffHours = 0;
            timesheet.Odd = "";
        }

        /// <summary>
        /// Clears every computed hour, flag and amount, including per-rate overtime, day-rate and
        /// allowance items, so the row can be recalculated. Break and Lieu are null-checked; the
        /// other sub-objects are read directly. The cast requires a TimeSheetEntity.
        /// </summary>
        public virtual void Zeroise(ITimeSheetEntity itimesheet)
        {
            TimeSheetEntity timesheet = (TimeSheetEntity)itimesheet;
            timesheet.PublicHoliday.Day = 0;
            timesheet.PublicHoliday.Hours = 0;
            timesheet.WorkHours = 0;
            timesheet.NormalHours = 0;
            timesheet.AccumHours = 0;
            timesheet.ExtraHours = 0;
            timesheet.ExtraEarlyInHours = 0;

            timesheet.Late.Hours = 0;
            timesheet.Late.HoursNoRound = 0;
            timesheet.Late.IsLate = "";

            timesheet.Undertime.Hours = 0;
            timesheet.Undertime.HoursNoRound = 0;
            timesheet.Undertime.IsUndertime = "";

            timesheet.Overtime.Hours = 0;
            timesheet.Overtime.HoursNoRound = 0;
            timesheet.Overtime.HoursNoMinusLate = 0;

            if (timesheet.Break != null)
            {
                timesheet.Break.Hours = 0;
                timesheet.Break.LateHours = 0;
            }

            if (timesheet.Lieu != null)
            {
                timesheet.Lieu.IsLieu = "";
                timesheet.Lieu.Day = 0;
                timesheet.Lieu.Hours = 0;
            }

            timesheet.Error = "";

            foreach (var result in timesheet.Overtime.Items)
                result.Value.Hour = 0;

            foreach (var result in timesheet.Overtime.EarlyIn.Items)
                result.Value.Hour = 0;

            foreach (var result in timesheet.Overtime.CrossNight.Items)
                result.Value.Hour = 0;

            foreach (var result in timesheet.DayRate.Items)
                result.Value.Hour = 0;

            foreach (var result in timesheet.DayRate.PublicHoliday.Items)
                result.Value.Hour = 0;

            foreach (var result in timesheet.Allowance.Items)
                result.Value.Amount = 0;
        }

        /// <summary>
        /// Applies the first rule that fits. A rule without From and To but with RoundHrs rounds
        /// against the shift start and ends the loop. Band rules replace a clock-in inside their
        /// inclusive band with RoundTime.
        /// </summary>
        public void RoundTimeIn(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            var day2BreakLine = shift.Day2Breakline ?? new TimeSpan(0, 6, 0, 0);

            foreach (var round in shift.TimeInRounds)
            {
                if (round.From == null && round.To == null && round.RoundHrs != null)
                {
                    timesheet.TimeIn = RoundIn(timesheet.TimeIn, shift.TimeIn, (double)round.RoundHrs);
                    return;
                }

                // Band rules lacking a start, end or target time are skipped.
                if (!round.TimeIn.HasValue || !round.TimeOut.HasValue || !round.RoundTime.HasValue)
                    continue;

                // Early-morning values move a day later before comparing. A null clock-in stays
                // null, so it never matches a band.
                var arg1 = day2BreakLine > timesheet.TimeIn ? timesheet.TimeIn.Value.Add(new TimeSpan(1, 0, 0, 0)) : timesheet.TimeIn;
                var arg2 = day2BreakLine > round.TimeIn ? round.TimeIn.Value.Add(new TimeSpan(1, 0, 0, 0)) : round.TimeIn.Value;
                var arg3 = day2BreakLine > round.TimeOut ? round.TimeOut.Value.Add(new TimeSpan(1, 0, 0, 0)) : round.TimeOut.Value;

                if (arg1 >= arg2 && arg1 <= arg3)
                {
                    timesheet.TimeIn = round.RoundTime;
                    return;
                }
            }
        }

        /// <summary>
        /// Clock-out counterpart of RoundTimeIn, using TimeOutRounds and rounding against the shift
        /// end.
        /// </summary>
        public void RoundTimeOut(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            var day2BreakLine = shift.Day2Breakline ?? new TimeSpan(0, 6, 0, 0);

            foreach (var round in shift.TimeOutRounds)
            {
                if (round.From == null && round.To == null && round.RoundHrs != null)
                {
                    timesheet.TimeOut = RoundOut(timesheet.TimeOut, shift.TimeOut, (double)round.RoundHrs);
                    return;
                }

                if (!round.TimeIn.HasValue || !round.TimeOut.HasValue || !round.RoundTime.HasValue)
                    continue;

                var arg1 = day2BreakLine > timesheet.TimeOut ? timesheet.TimeOut.Value.Add(new TimeSpan(1, 0, 0, 0)) : timesheet.TimeOut;
                var arg2 = day2BreakLine > round.TimeIn ? round.TimeIn.Value.Add(new TimeSpan(1, 0, 0, 0)) : round.TimeIn.Value;
                var arg3 = day2BreakLine > round.TimeOut ? round.TimeOut.Value.Add(new TimeSpan(1, 0, 0, 0)) : round.TimeOut.Value;

                if (arg1 >= arg2 && arg1 <= arg3)
                {
                    timesheet.TimeOut = round.RoundTime;
                    return;
                }
            }
        }

        /// <summary>
        /// Any adjustment carrying "MEAL" zeroes the meal hours on the passed shift object itself.
        /// Only calculations run afterwards with that object, such as CalcWorkHours, see the
        /// change.
        /// </summary>
        public void DoAdjust(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            foreach (var adjust in timesheet.Adjust.Items)
                if (adjust.Value.Items.Contains("MEAL")) shift.Meal.Hours = 0;
        }

        /// <summary>
        /// Empty virtual hooks; a derived handler can override them to add odd handling or its own
        /// adjustments.
        /// </summary>
        public virtual void DoOdd(ITimeSheetEntity itimesheet, IShiftEntity ishift) { }

        public virtual void DoCustomize(ITimeSheetEntity itimesheet, IShiftEntity ishift) { }


        #endregion
    }
}
