/*
 * Calculates early-in overtime, the time worked before the shift starts, and then adjusts it step
 * by step on timesheet.Overtime.EarlyIn. CalcHours sets TimeSpan and Hours from clock-in, the
 * shift start and an optional overtime start time. DoBreak, DoMin, DoMax, DoMatch, DoOtReq and
 * DoRound each rewrite those two values using shift settings, and DoAdjust sets the requisition
 * flag and hours that DoOtReq later reads, so it must run before DoOtReq to have an effect.
 * CalcRate and DoEligible pass the current hours to base-class helpers. Clock times before
 * Day2Breakline (06:00 by default) count as the next day.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Lorrerex.Misc;
using Lorrerex.Data;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Interfaces;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Core;
using static Lorrerex.Solution.TimeSheet.Core.Resource;


namespace Lorrerex.Solution.TimeSheet.Handlers
{
    [Handler("EarlyOtHandler")]
    public class EarlyOtHandler : BaseHandler, IEarlyOtHandler
    {

        public EarlyOtHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }



        public void DoBreak(TimeSheetEntity timesheet, ShiftEntity shift, bool doBefore = true)
        {
            // Runs only when doBefore is true and BreakSequence is empty, or when doBefore is
            // false and BreakSequence is "1". Every other combination returns at once.
            if ((shift.Overtime.BreakSequence != "" || !doBefore) && (shift.Overtime.BreakSequence != "1" || doBefore))
                return;

            if (timesheet.Overtime.EarlyIn.Hours == 0)
                return;


            // Only breaks with genre "TI" or no genre apply to early-in overtime.
            IEnumerable<BreakEntity> breaks = shift.OtBreakList.Where(l => l.Genre == "TI" || string.IsNullOrEmpty(l.Genre));
            if (!breaks.Any())
                return;



            //*** Post
            TimeSpan? timesheetTimeIn = timesheet.TimeIn;
            TimeSpan? timesheetTimeOut = timesheet.TimeOut;

            // When an overtime requisition token is set, the window is narrowed to the requested
            // times, with the later clock-in and the earlier clock-out winning.
            if (!string.IsNullOrEmpty(TimeSheetToken.OtReq))
            {
                if (timesheet.RequisiteTimeIn != null && timesheet.RequisiteTimeIn > timesheetTimeIn)
                    timesheetTimeIn = timesheet.RequisiteTimeIn;

                if (timesheet.RequisiteTimeOut != null && timesheet.RequisiteTimeOut < timesheetTimeOut)
                    timesheetTimeOut = timesheet.RequisiteTimeOut;
            }


            // Breaks are checked from last to first, and at most one break's minutes are deducted
            // because each match ends the loop.
            foreach (var iBreak in breaks.Reverse())
            {

                // A break with a minimum hours threshold applies as soon as the early-in hours
                // reach it, whatever its clock times are.
                if (timesheet.Overtime.EarlyIn.Hours >= iBreak.BreakMin)
                {
                    var timeSpan = new TimeSpan(0, -iBreak.BreakMinutes, 0);
                    timesheet.Overtime.EarlyIn.TimeSpan = timesheet.Overtime.EarlyIn.TimeSpan.Value.Add(timeSpan);
                    break;
                }

                if (iBreak.TimeIn == null && iBreak.TimeOut == null)
                    continue;


                TimeSpan breakDay2Breakline = shift.Day2Breakline ?? new TimeSpan(6, 0, 0);
                TimeSpan? breakTimeOut = iBreak.TimeOut < breakDay2Breakline ? iBreak.TimeOut.Value.Add(new TimeSpan(1, 0, 0, 0)) : iBreak.TimeOut;
                // If clock-in is later than clock-out, the shift ended after midnight, so
                // clock-out is moved forward a day before it is compared with the break end.
                TimeSpan? timesheetTimeInCNTimeOut = timesheetTimeIn > timesheetTimeOut ? timesheetTimeOut.Value.Add(new TimeSpan(1, 0, 0, 0)) : timesheetTimeOut;


                if (iBreak.TimeIn != null && iBreak.TimeOut != null)
                {

                    // A break with both ends set is deducted only when the worked window covers
                    // the whole break.
                    if (timesheetTimeIn <= iBreak.TimeIn && timesheetTimeInCNTimeOut >= breakTimeOut)
                    {
                        timesheet.Overtime.EarlyIn.TimeSpan = timesheet.Overtime.EarlyIn.TimeSpan.Value.Add(new TimeSpan(0, -iBreak.BreakMinutes, 0));
                        break;
                    }
                }

                if (iBreak.TimeIn != null && iBreak.TimeOut == null)
                {
                    if (timesheetTimeIn <= iBreak.TimeIn)
                    {
                        timesheet.Overtime.EarlyIn.TimeSpan = timesheet.Overtime.EarlyIn.TimeSpan.Value.Add(new TimeSpan(0, -iBreak.BreakMinutes, 0));
                        break;
                    }
                }

                if (iBreak.TimeIn == null && iBreak.TimeOut != null)
                {
                    if (timesheetTimeInCNTimeOut >= breakTimeOut)
                    {
                        timesheet.Overtime.EarlyIn.TimeSpan = timesheet.Overtime.EarlyIn.TimeSpan.Value.Add(new TimeSpan(0, -iBreak.BreakMinutes, 0));
                        break;
                    }
                }

            }

            // TimeSpan has been reduced but Hours still holds the old figure until it is
            // recomputed here.
            timesheet.Overtime.EarlyIn.Hours = Math.Round(timesheet.Overtime.EarlyIn.TimeSpan.Value.TotalHours, 2, MidpointRounding.AwayFromZero);
        }

        public virtual void CalcHours(TimeSheetEntity timesheet, ShiftEntity shift)
        {

            //*** Ini
            timesheet.Overtime.EarlyIn.TimeSpan = TimeSpan.Zero;
            timesheet.Overtime.EarlyIn.Hours = 0;

            if (timesheet.TimeIn == null || timesheet.TimeOut == null)
                return;

            if (shift.TimeIn == null || shift.TimeOut == null)
                return;



            //*** Leave
            if (timesheet.Leave.IsLeave)
            {
                // The shift's OnLeave codes decide which leave types still earn early-in overtime:
                // "F" covers full-day and two-half-day leave, "A" covers morning half-days and "P"
                // covers afternoon half-days.
                if (timesheet.Leave.Type == LeaveType.FullDay && !shift.Overtime.EarlyIn.OnLeave.Contains("F"))
                    return;

                if (timesheet.Leave.Type == LeaveType.TwoHalfDay && !shift.Overtime.EarlyIn.OnLeave.Contains("F"))
                    return;

                if (timesheet.Leave.Type == LeaveType.HalfDay && timesheet.Leave.AmPm.Contains("AM") && !shift.Overtime.EarlyIn.OnLeave.Contains("A"))
                    return;

                if (timesheet.Leave.Type == LeaveType.HalfDay && timesheet.Leave.AmPm.Contains("PM") && !shift.Overtime.EarlyIn.OnLeave.Contains("P"))
                    return;
            }



            //*** Cal
            TimeSpan shiftDay2Breakline = shift.Day2Breakline ?? new TimeSpan(6, 0, 0);

            TimeSpan? timesheetTimeIn = timesheet.TimeIn;
            TimeSpan? timesheetTimeOut = timesheet.TimeOut;

            TimeSpan? shiftTime = shift.TimeIn;

            // With a half day of morning leave, the early-in period is measured up to the
            // afternoon start, when the shift has one.
            if (timesheet.Leave.Day == 0.5 && timesheet.Leave.AmPm.Contains("AM") && shift.TimeInPm != null) shiftTime = shift.TimeInPm;
            if (timesheetTimeIn < shiftDay2Breakline) timesheetTimeIn = timesheetTimeIn.Value.Add(new TimeSpan(1, 0, 0, 0));
            // An overtime start time later than clock-in moves the counted start up to it, so
            // earlier arrival earns nothing.
            if (shift.Overtime.EarlyIn.StartTime != null)
            {
                var shiftOtStartTime = shift.Overtime.EarlyIn.StartTime;
                if (shiftOtStartTime < shiftDay2Breakline) shiftOtStartTime = shiftOtStartTime.Value.Add(new TimeSpan(1, 0, 0, 0));
                if (timesheetTimeIn < shiftOtStartTime)
                    timesheetTimeIn = shiftOtStartTime;
            }
            // If the worker left after the breakline but before the shift start, the early period
            // ends at clock-out.
            if (timesheetTimeOut > shiftDay2Breakline && timesheetTimeOut < shiftTime)
                shiftTime = timesheetTimeOut;
            if (shiftTime < shiftDay2Breakline) shiftTime = shiftTime.Value.Add(new TimeSpan(1, 0, 0, 0));



            // Example with breakline 06:00: shift start 08:00 and clock-in 07:15 give 45 minutes,
            // stored as 0.75 hours. A clock-in at or after the shift start leaves the span at
            // zero.
            if (timesheetTimeIn < shiftTime)
                timesheet.Overtime.EarlyIn.TimeSpan = shiftTime - timesheetTimeIn;



            //*** Fmt
            timesheet.Overtime.EarlyIn.Hours = Math.Round(timesheet.Overtime.EarlyIn.TimeSpan.Value.TotalHours, 2, MidpointRounding.AwayFromZero);
        }

        public void CalcRate(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            IEnumerable<RatioEntity> ratios = this.FilterEmp<RatioEntity>(timesheet, shift.Overtime.EarlyIn.Ratios);

            CalcOtRate(timesheet.Overtime.EarlyIn.Hours, ratios, timesheet.Overtime.EarlyIn.Items);

        }

        public void DoEligible(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            CalcEligible(timesheet.Overtime.EarlyIn, shift.Overtime.MinWorkHours, timesheet.WorkHours);
            CalcEligible(timesheet.Overtime.EarlyIn, shift.Overtime.MinNormalHours, timesheet.NormalHours);
        }

        public void DoMatch(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            var rounds = this.FilterEmp<RoundEntity>(timesheet, shift.OtTiRounds);
            // Without rounding rules for this employee, the hours are left as they are.
            if (!rounds.Any()) return;

            timesheet.Overtime.EarlyIn.Hours = MatchHours(timesheet.Overtime.EarlyIn.Hours, rounds);
        }

        public void DoMin(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            // A zero value or a missing minimum skips the check. Below the minimum, the overtime
            // is dropped, not raised.
            if (timesheet.Overtime.EarlyIn.Hours == 0 || shift.Overtime.EarlyIn.Min == null)
                return;


            if (timesheet.Overtime.EarlyIn.Hours < shift.Overtime.EarlyIn.Min)
            {
                timesheet.Overtime.EarlyIn.TimeSpan = TimeSpan.Zero;
                timesheet.Overtime.EarlyIn.Hours = 0;
            }
        }

        public virtual void DoMax(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            if (timesheet.Overtime.EarlyIn.Hours == 0 || shift.Overtime.EarlyIn.Max == null)
                return;


            // Only Hours is capped; TimeSpan keeps the value it had before the cap.
            if (timesheet.Overtime.EarlyIn.Hours > shift.Overtime.EarlyIn.Max)
            {
                timesheet.Overtime.EarlyIn.Hours = shift.Overtime.EarlyIn.Max.Value;
            }
        }

        public void DoAdjust(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            foreach (var adjust in timesheet.Adjust.Items)
            {
                // "OTTI" switches requisition on and clears the requested hours, so DoOtReq will
                // zero early-in overtime. "!OTTI" sets the requested hours to the current early-in
                // hours, so DoOtReq keeps them in full.
                if (adjust.Value.Items.Contains("OTTI"))
                {
                    shift.Overtime.Requisition = true;
                    timesheet.RequisiteHrsForTimeIn = null;
                }

                if (adjust.Value.Items.Contains("!OTTI"))
                {
                    timesheet.RequisiteHrsForTimeIn = timesheet.Overtime.EarlyIn.Hours;
                }
            }
        }

        public void DoOtReq(TimeSheetEntity timesheet, ShiftEntity shift)
        {

            if (!shift.Overtime.Requisition)
                return;



            if (timesheet.RequisiteHrsForTimeIn == null)
            {
                timesheet.Overtime.EarlyIn.TimeSpan = TimeSpan.Zero;
                timesheet.Overtime.EarlyIn.Hours = 0;

                return;
            }


            // Hours above the requested amount are cut to it, and TimeSpan is rebuilt from the new
            // hours.
            if (timesheet.Overtime.EarlyIn.Hours > timesheet.RequisiteHrsForTimeIn)
            {
                timesheet.Overtime.EarlyIn.Hours = timesheet.RequisiteHrsForTimeIn.Value;
                timesheet.Overtime.EarlyIn.TimeSpan = timesheet.Overtime.EarlyIn.Hours.ToTimeSpan();
            }
        }

        public void DoRound(TimeSheetEntity timesheet, ShiftEntity shift)
        {

            // The unrounded hours are saved first, so HoursNoRound is set even when no rounding
            // follows.
            timesheet.Overtime.EarlyIn.HoursNoRound = timesheet.Overtime.EarlyIn.Hours;

            if (timesheet.Overtime.EarlyIn.Hours == 0 || shift.Overtime.EarlyIn.Round == null || shift.Overtime.EarlyIn.Round == 0)
                return;



            //*** Post
            timesheet.Overtime.EarlyIn.TimeSpan = RoundTime(timesheet.Overtime.EarlyIn.TimeSpan, shift.Overtime.EarlyIn.Round.Value);
            timesheet.Overtime.EarlyIn.Hours = Math.Round(timesheet.Overtime.EarlyIn.TimeSpan.Value.TotalHours, 2, MidpointRounding.AwayFromZero);

        }

    }
}
