/*
 * Works out day-rate hours for a timesheet or a summary sheet from its clock times and its shift,
 * then trims and prices them. The CalcHours overloads write DayRate.TimeSpan and Hours, and the
 * cross-night parts of the timesheet; DoMin and DoOtReq reduce or zero those values; CalcRate
 * reads the resulting hours and hands them to the base class's CalcDayRate with the ratio lists.
 * Clock times earlier than the shift's Day2Breakline, which is 06:00 when unset, are treated as
 * belonging to the next day, so a night can be compared on one time line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Data;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Core;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Interfaces;


namespace Lorrerex.Solution.TimeSheet.Handlers
{
    public class DayRateHandler : BaseHandler
    {

        public DayRateHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }


        public void CalcHours(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            // Without both clock times the method returns before the reset below, so any earlier
            // DayRate values stay as they were.
            if (timesheet.TimeIn == null || timesheet.TimeOut == null)
                return;


            //*** Ini
            timesheet.DayRate.TimeSpan = TimeSpan.Zero;
            timesheet.DayRate.Hours = 0;
            timesheet.DayRate.CrossNight.TimeSpan = TimeSpan.Zero;
            timesheet.DayRate.CrossNight.Hours = 0;

            // A sheet with no day-rate items keeps the zeros just written, and CalcRate then skips
            // it because its hours are not above zero.
            if (timesheet.DayRate.Items.Count == 0)
                return;



            //*** Cal
            timesheet.DayRate.TimeSpan = timesheet.WorkSpan;
            timesheet.DayRate.CrossNight.TimeSpan = timesheet.CrossNight.TimeSpan;

            // Branch for a timesheet that crosses midnight on a shift that is not itself a
            // cross-night shift. Without a day-rate start time or cross-night ratios, the copied
            // WorkSpan and cross-night span stay in place.
            if (timesheet.CrossNight.IsCrossNight && !shift.IsCrossNightShift)
            {
                if (shift.DayRate.StartTime != null)
                {
                    TimeSpan shiftDay2Breakline = shift.Day2Breakline ?? new TimeSpan(6, 0, 0);
                    // Example with breakline 06:00: TimeIn 20:00 stays 20:00, TimeOut 02:00 is
                    // below it and becomes 26:00, a start time of 22:00 stays 22:00 and moves
                    // TimeIn up to 22:00, which gives a span of 4 hours.
                    TimeSpan timesheetTimeIn = timesheet.TimeIn.Value < shiftDay2Breakline ? timesheet.TimeIn.Value.Add(new TimeSpan(1, 0, 0, 0)) : timesheet.TimeIn.Value;
                    TimeSpan timesheetTimeOut = timesheet.TimeOut.Value < timesheetTimeIn ? timesheet.TimeOut.Value.Add(new TimeSpan(1, 0, 0, 0)) : timesheet.TimeOut.Value;
                    TimeSpan shiftTime = shift.DayRate.StartTime >= shiftDay2Breakline ? shift.DayRate.StartTime.Value : shift.DayRate.StartTime.Value.Add(new TimeSpan(1, 0, 0, 0));

                    if (shiftTime > timesheetTimeIn) timesheetTimeIn = shiftTime;

                    timesheet.DayRate.TimeSpan = timesheetTimeOut - timesheetTimeIn;
                }

                if (shift.DayRate.CrossNight.Ratios.Any())
                {

                    // The cross-night span runs from the cross-night start time to clock-out, but
                    // only when that start is later than TimeIn. Otherwise the sheet's own
                    // cross-night span copied above is kept.
                    if (shift.DayRate.CrossNight.StartTime != null && shift.DayRate.CrossNight.StartTime > timesheet.TimeIn)
                        timesheet.DayRate.CrossNight.TimeSpan = timesheet.TimeOut - shift.DayRate.CrossNight.StartTime;

                    // Takes the cross-night part out of the day span so the same time is not
                    // counted at both rates.
                    if (timesheet.DayRate.TimeSpan.Value.TotalHours > 0)
                        timesheet.DayRate.TimeSpan = timesheet.DayRate.TimeSpan - timesheet.DayRate.CrossNight.TimeSpan;

                }
            }
            else if (!timesheet.CrossNight.IsCrossNight && !shift.IsCrossNightShift && shift.DayRate.StartTime != null)
            {
                TimeSpan shiftDay2Breakline = shift.Day2Breakline ?? new TimeSpan(6, 0, 0);
                TimeSpan timesheetTimeIn = timesheet.TimeIn.Value < shiftDay2Breakline ? timesheet.TimeIn.Value.Add(new TimeSpan(1, 0, 0, 0)) : timesheet.TimeIn.Value;
                TimeSpan timesheetTimeOut = timesheet.TimeOut.Value < timesheetTimeIn ? timesheet.TimeOut.Value.Add(new TimeSpan(1, 0, 0, 0)) : timesheet.TimeOut.Value;
                TimeSpan shiftTime = shift.DayRate.StartTime >= shiftDay2Breakline ? shift.DayRate.StartTime.Value : shift.DayRate.StartTime.Value.Add(new TimeSpan(1, 0, 0, 0));

                if (shiftTime > timesheetTimeIn) timesheetTimeIn = shiftTime;

                timesheet.DayRate.TimeSpan = timesheetTimeOut - timesheetTimeIn;
            }



            //*** Fmt
            timesheet.DayRate.Hours = Math.Round(timesheet.DayRate.TimeSpan.Value.TotalHours, 2, MidpointRounding.AwayFromZero);
            timesheet.DayRate.CrossNight.Hours = Math.Round(timesheet.DayRate.CrossNight.TimeSpan.Value.TotalHours, 2, MidpointRounding.AwayFromZero);

        }
        public void CalcHours(SumSheetEntity sumsheet, ShiftEntity shift)
        {
            //*** Ini
            sumsheet.DayRate.TimeSpan = TimeSpan.Zero;
            sumsheet.DayRate.Hours = 0;

            if (sumsheet.DayRate.Items.Count == 0)
                return;



            //*** Cal
            sumsheet.DayRate.Hours = sumsheet.WorkHours;
        }

        public void CalcRate(TimeSheetEntity timesheet, ShiftEntity shift)
        {

            // Ordinary day hours use the shift ratios filtered for the sheet's employee, while
            // cross-night hours below use the shift's cross-night ratios as they are.
            IEnumerable<RatioEntity> ratios = this.FilterEmp<RatioEntity>(timesheet, shift.DayRate.Ratios);



            //*** Day Rate
            if (timesheet.DayRate.Hours > 0)
                CalcDayRate(timesheet.DayRate.Hours, ratios, timesheet.DayRate.Items);



            //*** Cross-night
            if (timesheet.DayRate.CrossNight.Hours > 0)
                CalcDayRate(timesheet.DayRate.CrossNight.Hours, shift.DayRate.CrossNight.Ratios, timesheet.DayRate.CrossNight.Items);
        }
        public void CalcRate(SumSheetEntity sumsheet, ShiftEntity shift)
        {

            IEnumerable<RatioEntity> ratios = this.FilterEmp<RatioEntity>(sumsheet, shift.DayRate.Ratios);



            //*** Day Rate
            if (sumsheet.DayRate.Hours > 0)
                CalcDayRate(sumsheet.DayRate.Hours, ratios, sumsheet.DayRate.Items);
        }

        public void DoMin(TimeSheetEntity timesheet, ShiftEntity shift)
        {

            // Hours below the shift minimum are dropped completely rather than raised to it. A
            // value of zero and a missing minimum both leave the hours untouched.
            if (timesheet.DayRate.Hours != 0 && shift.DayRate.Min != null && timesheet.DayRate.Hours < shift.DayRate.Min)
            {
                timesheet.DayRate.TimeSpan = TimeSpan.Zero;
                timesheet.DayRate.Hours = 0;
            }


            if (timesheet.DayRate.CrossNight.Hours != 0 && shift.DayRate.CrossNight.Min != null && timesheet.DayRate.CrossNight.Hours < shift.DayRate.CrossNight.Min)
            {
                timesheet.DayRate.CrossNight.TimeSpan = TimeSpan.Zero;
                timesheet.DayRate.CrossNight.Hours = 0;
            }
        }
        public void DoMin(SumSheetEntity sumsheet, ShiftEntity shift)
        {
            if (sumsheet.DayRate.Hours != 0 && shift.DayRate.Min != null && sumsheet.DayRate.Hours < shift.DayRate.Min)
            {
                sumsheet.DayRate.TimeSpan = null;
                sumsheet.DayRate.Hours = 0;
            }
        }

        public void DoOtReq(TimeSheetEntity timesheet, ShiftEntity shift)
        {

            // Shifts that do not require requisition leave the hours as calculated.
            if (!shift.Overtime.Requisition)
                return;


            // With requisition required but no requested hours, all day-rate time is zeroed.
            if (timesheet.RequisiteHrs == null)
            {

                timesheet.DayRate.TimeSpan = TimeSpan.Zero;
                timesheet.DayRate.Hours = 0;
                timesheet.DayRate.CrossNight.TimeSpan = TimeSpan.Zero;
                timesheet.DayRate.CrossNight.Hours = 0;
            }


            else if ((timesheet.DayRate.Hours + timesheet.DayRate.CrossNight.Hours) > timesheet.RequisiteHrs)
            {
                double reqs = timesheet.RequisiteHrs.Value;

                if (timesheet.DayRate.Hours > reqs)
                {
                    timesheet.DayRate.Hours = reqs;
                    timesheet.DayRate.CrossNight.Hours = 0;

                    timesheet.DayRate.TimeSpan = timesheet.DayRate.Hours.ToTimeSpan();
                    timesheet.DayRate.CrossNight.TimeSpan = TimeSpan.Zero;

                    return;
                }


                reqs -= timesheet.DayRate.Hours;

                if (timesheet.DayRate.CrossNight.Hours > reqs)
                {
                    timesheet.DayRate.CrossNight.Hours = reqs;
                    timesheet.DayRate.CrossNight.TimeSpan = timesheet.DayRate.CrossNight.Hours.ToTimeSpan();
                }
            }
        }
    }
}
