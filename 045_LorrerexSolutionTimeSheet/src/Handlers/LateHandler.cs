/*
 * Works out how late an employee clocked in against a shift and then reshapes that figure.
 * CalcHours measures the late span from the shift's expected start, moved forward for morning
 * leave and trimmed for the meal break. DoMatch, DoMin, DoRound and DoAdjust then rewrite
 * timesheet.Late, each working on whatever value was there before it, and GetRemark reads the
 * final hours to set a remark.
 */
namespace Lorrerex.Solution.TimeSheet.Handlers
{
    using Lorrerex.Misc;
    using Lorrerex.Misc.Attributes;
    using Lorrerex.Solution.Shared.Tokens;
    using Lorrerex.Solution.TimeSheet.Entities;
    using Lorrerex.Solution.TimeSheet.Interfaces;
    using Lorrerex.Solution.TimeSheet.Tokens;
    using System;
    using System.Linq;

    [Handler("LateHandler")]
    public class LateHandler : BaseHandler, ILateHandler
    {
        public LateHandler(CredentialToken credentialToken) : base(credentialToken) { }
        public LateHandler(CredentialToken credentialToken, TimeSheetToken token) : base(credentialToken, token) { }

        public void GetRemark(TimeSheetEntity timesheet)
        {
            // The remark is written only when the token has one and some late hours remain.
            if (!string.IsNullOrEmpty(TimeSheetToken.LateRemark) && timesheet.Late.Hours > 0)
            {
                timesheet.Odd = TimeSheetToken.LateRemark;
            }
        }

        public virtual void CalcHours(ITimeSheetEntity itimesheet, ShiftEntity shift)
        {
            TimeSheetEntity timesheet = (TimeSheetEntity)itimesheet;
            // Late is reset first, so it stays zero whenever no expected start is found or a
            // full-day leave skips the calculation.
            timesheet.Late.TimeSpan = TimeSpan.Zero;
            TimeSpan? timeIn = shift.Late.StartTime ?? shift.TimeIn;
            if (timeIn == null) return;
            // Times before the break line count as the next day, with 06:00 as the default; a
            // clock-in at 01:30 becomes 25:30, so it compares as later than a 22:00 start.
            TimeSpan day2Break = shift.Day2Breakline ?? new TimeSpan(06, 00, 00);
            // The morning part of the shift defaults to half of ShiftHours, so an 8-hour shift
            // gives 4.
            double shiftHoursAm = shift.ShiftHoursAm ?? shift.ShiftHours.GetValueOrDefault() / 2;
            if (timeIn < day2Break) timeIn = timeIn.Value.Add(new TimeSpan(1, 0, 0, 0));
            TimeSpan? empTimeIn = ((timesheet.TimeIn < day2Break)
                ? timesheet.TimeIn.Value.Add(new TimeSpan(1, 0, 0, 0))
                : timesheet.TimeIn);
            // A full day of leave leaves no late time, and so does a half day on a calendar day
            // coded "H".
            if (timesheet.Leave.Day != 1)
            {
                if (!(timesheet.Leave.Day == 0.5 && timesheet.Calendar.WorkCode == "H"))
                {
                    // With morning leave, the expected start moves later by the morning leave
                    // hours.
                    if (!(timesheet.Leave.Day == 0 && timesheet.Leave.Hours == 0) && timesheet.Leave.AmPm.Contains("AM"))
                    {
                        double leaveHoursTotal = 0;
                        foreach (TimeSheetEntity.LVType type in timesheet.Leave.Items)
                        {
                            if (type.AmPm == "AM")
                            {
                                // A half-day item counts as the morning hours, a fraction of a day
                                // is scaled by the full shift hours, and anything else adds its
                                // own hours.
                                if (type.Day == 0.5) leaveHoursTotal += shiftHoursAm;
                                else if (type.Day != 0) leaveHoursTotal += type.Day * shift.ShiftHours.GetValueOrDefault();
                                else leaveHoursTotal += type.Hours;
                            }
                        }
                        // Leave that covers exactly the morning moves the start to TimeInPm, or to
                        // the start plus the morning hours; from 08:00 with 4 hours this gives
                        // 12:00.
                        if (leaveHoursTotal == shiftHoursAm) timeIn = shift.TimeInPm ?? timeIn.Value.Add(TimeSpan.FromHours(shiftHoursAm));
                        else if (TimeSheetToken.LeaveExcludeMeal == "1")
                        {
                            // When meals are excluded, leave at or past the morning length also
                            // skips the meal: from 08:00, 5 hours of leave plus a 1-hour meal
                            // gives 14:00.
                            if (leaveHoursTotal >= shiftHoursAm) leaveHoursTotal += shift.Meal.Hours.GetValueOrDefault();
                            timeIn = timeIn.Value.Add(TimeSpan.FromHours(leaveHoursTotal));
                        }
                        else timeIn = timeIn.Value.Add(TimeSpan.FromHours(leaveHoursTotal));
                        if (timeIn < day2Break) timeIn = timeIn.Value.Add(new TimeSpan(1, 0, 0, 0));
                        if (empTimeIn > timeIn) timesheet.Late.TimeSpan = empTimeIn - timeIn;
                    }
                    else if (shift.TimeIn == TimeSpan.Zero)
                    {
                        // For a shift starting at midnight, the clock-in time is itself the late
                        // span, so 00:20 gives 20 minutes.
                        if (timesheet.TimeIn < shift.TimeOut) timesheet.Late.TimeSpan = timesheet.TimeIn;
                    }
                    else if (timesheet.CrossNight.IsCrossNight && !shift.IsCrossNightShift)
                    {
                        if (timesheet.TimeIn > timeIn) timesheet.Late.TimeSpan = timesheet.TimeIn - timeIn;
                    }
                    else if (shift.IsCrossNightShift)
                    {
                        // On a cross-night shift, a clock-in before the break line is moved to the
                        // next day before the expected start is subtracted.
                        if (timesheet.TimeIn < day2Break) timesheet.Late.TimeSpan = timesheet.TimeIn.Value.Add(new TimeSpan(1, 0, 0, 0)) - timeIn;
                        else if (timesheet.TimeIn > timeIn) timesheet.Late.TimeSpan = timesheet.TimeIn - timeIn;
                    }
                    else
                    {
                        if (empTimeIn > timeIn) timesheet.Late.TimeSpan = empTimeIn - timeIn;
                    }
                }
            }
            // Late time longer than the morning half spans the meal break, so the break is not
            // counted as late.
            if (shift.Late.Meal && shift.TimeOutAm != null && shift.TimeInPm != null && shift.Meal.Hours != null && timesheet.Late.TimeSpan != null && timesheet.Late.TimeSpan.Value.TotalHours > shiftHoursAm)
            {
                TimeSpan? empAmOut = shift.TimeOutAm < day2Break ? shift.TimeOutAm.Value.Add(new TimeSpan(1, 0, 0, 0)) : shift.TimeOutAm;
                TimeSpan? empPmIn = shift.TimeInPm < day2Break ? shift.TimeInPm.Value.Add(new TimeSpan(1, 0, 0, 0)) : shift.TimeInPm;
                // Arriving during the break caps late at the morning's end; with a 08:00 start,
                // 12:00 out and 13:00 in, arriving at 12:30 gives 4 hours.
                if (empTimeIn >= empAmOut && empTimeIn <= empPmIn) timesheet.Late.TimeSpan = empAmOut - timeIn;
                else timesheet.Late.TimeSpan = timesheet.Late.TimeSpan.Value - shift.Meal.Hours.Value.ToTimeSpan();
            }
            // Rounds to two places with midpoints away from zero, so 0.125 becomes 0.13.
            timesheet.Late.Hours = Math.Round(timesheet.Late.TimeSpan.Value.TotalHours, 2, MidpointRounding.AwayFromZero);
        }

        public void DoMatch(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            var rounds = FilterEmp(timesheet, shift.LtRounds);
            // With no matching rounds, the hours are left unchanged.
            if (!rounds.Any()) return;
            timesheet.Late.Hours = MatchHours(timesheet.Late.Hours, rounds);
            // The span is rebuilt from the matched hours so both fields agree.
            timesheet.Late.TimeSpan = timesheet.Late.Hours.ToTimeSpan();
        }

        public void DoMin(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            // The flag is set before the minimum check, so a small late time keeps "Y" unless
            // ClearYn clears it.
            if (timesheet.Late.Hours > 0) timesheet.Late.IsLate = "Y";
            if (shift.Late.Min == null) return;
            if (timesheet.Late.Hours == 0) return;
            // Late at or below the minimum is forgiven; with a minimum of 0.25, a late of 0.2
            // becomes 0.
            if (timesheet.Late.Hours <= shift.Late.Min.GetValueOrDefault() && shift.Late.Min != null)
            {
                timesheet.Late.Hours = 0;
                timesheet.Late.TimeSpan = TimeSpan.Zero;
                if (shift.Late.ClearYn) timesheet.Late.IsLate = "";
            }
        }

        public void DoRound(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            // Keeps the unrounded hours before RoundByHours changes them.
            timesheet.Late.HoursNoRound = timesheet.Late.Hours;
            RoundByHours(timesheet.Late, shift.Late);
        }

        public void DoAdjust(TimeSheetEntity timesheet)
        {
            foreach (var key in timesheet.Adjust.Items)
            {
                // Any adjustment listing "LT" clears the late time, so hours become 0.
                if (key.Value.Items.Contains("LT"))
                {
                    timesheet.Late.TimeSpan = TimeSpan.Zero;
                    timesheet.Late.Hours = Math.Round(timesheet.Late.TimeSpan.Value.TotalHours, 2, MidpointRounding.AwayFromZero);
                }
            }
        }
    }
}
