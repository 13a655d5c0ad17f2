/*
 * Computes public-holiday day-rate hours for one timesheet against its shift, then splits them by
 * rate and applies a requisition cap and a minimum. CalcHours writes the worked span into
 * timesheet.DayRate.PublicHoliday.TimeSpan and Hours, clipping the start to the shift's holiday
 * start time when one is set. CalcRate, DoOtReq and DoMin then read those Hours. CalcRate passes
 * them to the base class's CalcDayRate. DoOtReq and DoMin can lower them or reset them to zero,
 * keeping TimeSpan in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Shared.Adapters;
using Lorrerex.Shared.Entities;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Language;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Interfaces;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    public class PhDayRateHandler : BaseHandler
    {
        public PhDayRateHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        public void CalcHours(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            // Non-holiday days return before the reset below, so any values already on the day
            // rate are left as they were.
            if (!timesheet.PublicHoliday.IsPh)
            {
                return;
            }

            // A missing punch also returns before the reset, leaving earlier values in place.
            if (timesheet.TimeIn == null || timesheet.TimeOut == null)
            {                
                return;
            }

            // The reset comes before the Items check, so a holiday with no configured rate items
            // ends at zero hours.
            timesheet.DayRate.PublicHoliday.TimeSpan = TimeSpan.Zero;
            timesheet.DayRate.PublicHoliday.Hours = 0;
            if (timesheet.DayRate.PublicHoliday.Items.Count == 0)
            {
                return;
            }

            // Without a holiday start time on the shift, the whole worked span counts.
            timesheet.DayRate.PublicHoliday.TimeSpan = timesheet.WorkSpan;

            if (shift.DayRate.PublicHoliday.StartTime != null)
            {
                TimeSpan day2Breakline;
                TimeSpan timeIn;
                TimeSpan timeOut;
                TimeSpan startTime;

                // Times earlier than the breakline (06:00 when unset) are read as belonging to the
                // next day and get 24 hours added.
                day2Breakline = (shift.Day2Breakline == null) ? new TimeSpan(6, 00, 00) : (TimeSpan)shift.Day2Breakline;

                timeIn = (timesheet.TimeIn >= day2Breakline) ? (TimeSpan)timesheet.TimeIn : ((TimeSpan)timesheet.TimeIn).Add(new TimeSpan(1, 0, 0, 0));
                // Example with the 06:00 breakline: time in 22:00 stays 22:00, and time out 02:00
                // is earlier, so it becomes 26:00. A holiday start of 23:00 then moves time in to
                // 23:00, giving 3 hours.
                timeOut = (timesheet.TimeOut >= timeIn) ? (TimeSpan)timesheet.TimeOut : ((TimeSpan)timesheet.TimeOut).Add(new TimeSpan(1, 0, 0, 0));
                startTime = (shift.DayRate.PublicHoliday.StartTime >= day2Breakline) ? (TimeSpan)shift.DayRate.PublicHoliday.StartTime : ((TimeSpan)shift.DayRate.PublicHoliday.StartTime).Add(new TimeSpan(1, 0, 0, 0));

                // Only the start is clipped, and only when the holiday start is later than the
                // actual time in.
                if (startTime > timeIn)
                {
                    timeIn = startTime;
                }

                // If the holiday start falls at or after time out, the span is zero rather than
                // negative.
                timesheet.DayRate.PublicHoliday.TimeSpan = (timeOut > timeIn) ? timeOut - timeIn : TimeSpan.Zero;
            }

            // Rounded to two places, e.g. 2h20m = 2.3333 becomes 2.33.
            timesheet.DayRate.PublicHoliday.Hours = Math.Round(((TimeSpan)timesheet.DayRate.PublicHoliday.TimeSpan).TotalHours, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Ratios are first narrowed to the employee by the base class's FilterEmp. The split over
        /// Items only runs when CalcHours produced positive hours.
        /// </summary>
        public void CalcRate(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            IEnumerable<RatioEntity> ratios = FilterEmp<RatioEntity>(timesheet, shift.DayRate.PublicHoliday.Ratios);            

            if (timesheet.DayRate.PublicHoliday.Hours > 0)
            {
                CalcDayRate(timesheet.DayRate.PublicHoliday.Hours, ratios, timesheet.DayRate.PublicHoliday.Items);                
            }
        }

        /// <summary>
        /// Applies only when the shift requires overtime requisition. With no requisite hours
        /// recorded, the holiday hours are cleared. Otherwise they are capped at the requisite
        /// hours; e.g. 5 worked with 3 requisite gives 3.
        /// </summary>
        public void DoOtReq(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            if (!shift.Overtime.Requisition)
            {                
                return;
            }

            if (timesheet.RequisiteHrs == null)
            {
                timesheet.DayRate.PublicHoliday.TimeSpan = TimeSpan.Zero;
                timesheet.DayRate.PublicHoliday.Hours = 0;                
                return;
            }

            if (timesheet.DayRate.PublicHoliday.Hours > (double)timesheet.RequisiteHrs && timesheet.RequisiteHrs != null)
            {
                double reqs = (double)timesheet.RequisiteHrs;

                if (timesheet.DayRate.PublicHoliday.Hours > reqs)
                {
                    timesheet.DayRate.PublicHoliday.Hours = reqs;
                    // TimeSpan is rebuilt from the capped hours so both fields agree.
                    timesheet.DayRate.PublicHoliday.TimeSpan = timesheet.DayRate.PublicHoliday.Hours.ToTimeSpan();
                }
            }
        }

        /// <summary>
        /// Hours below the shift minimum are cleared; e.g. minimum 4 with 3.5 worked gives 0, while
        /// exactly 4 is kept. Zero hours and a null minimum are skipped.
        /// </summary>
        public void DoMin(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            if (timesheet.DayRate.PublicHoliday.Hours != 0)
            {                
                if (shift.DayRate.PublicHoliday.Min != null)
                {
                    if (timesheet.DayRate.PublicHoliday.Hours < (double)shift.DayRate.PublicHoliday.Min)
                    {
                        timesheet.DayRate.PublicHoliday.TimeSpan = TimeSpan.Zero;
                        timesheet.DayRate.PublicHoliday.Hours = 0;                       
                    }                    
                }
            }
        }
    }
}
