/*
 * Works out and adjusts overtime on time-sheet, sum-sheet and weekly-sheet entities against a
 * shift's settings. The steps cover gross overtime from clock times, break deductions and credits,
 * minimum and maximum limits, offsets against late hours, requisition caps, rounding, splitting
 * into rate items, and a timeline of rate tiers. Times are TimeSpan values of the day; a time
 * earlier than the shift's Day2Breakline (six hours when unset) is moved to the next day by adding
 * 24 hours, so a night crossing midnight still compares in order. Most methods read and rewrite
 * the same Overtime and Overtime.CrossNight pairs, keeping Hours in step with TimeSpan by rounding
 * TotalHours to two decimals. CalcHours and CalcHoursForFlexShift reset these figures, so they
 * must run before the steps that rework them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Interfaces;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    /// <summary>
    /// The handler keeps no fields of its own: every method works on the entities passed in and
    /// reads shared switches from TimeSheetToken, so the result of one call depends on which
    /// methods ran before it on the same entities.
    /// </summary>
    [Handler("OtHandler")]
    public class OtHandler : BaseHandler, IOtHandler
    {
        /// <summary>
        /// The credential token is only passed on to the base class.
        /// </summary>
        public OtHandler(CredentialToken credentialToken) : base(credentialToken) { }
        
        #region DoBreak
        
        /// <summary>
        /// Takes one configured overtime break off the overtime already computed. It deducts at
        /// most one break per call and then recomputes both Hours values from their TimeSpans.
        /// </summary>
        public virtual void DoBreak(TimeSheetEntity timesheet, ShiftEntity shift, bool doBefore = true)
        {
            // Runs in only two cases: BreakSequence "" with doBefore true, or BreakSequence "1"
            // with doBefore false. With any other sequence value nothing is deducted, and a
            // setting can never be applied in both passes.
            if ((shift.Overtime.BreakSequence != "" || !doBefore) && (shift.Overtime.BreakSequence != "1" || doBefore)) return;
            // With no normal and no cross-night overtime there is nothing to take a break from.
            if (timesheet.Overtime.Hours == 0 && timesheet.Overtime.CrossNight.Hours == 0) return;
                        
            // Only breaks whose Genre is "OT", empty or null count as overtime breaks.
            var breaks = shift.OtBreakList.Where(l => l.Genre == "OT" || string.IsNullOrEmpty(l.Genre));
            if (!breaks.Any()) return;
            
            var timeIn = timesheet.TimeIn;
            var timeOut = timesheet.TimeOut;
            // When the OtReq switch is set, the window narrows to the requisition: the later of
            // the two start times and the earlier of the two end times.
            if (!string.IsNullOrEmpty(TimeSheetToken.OtReq))
            {
                if (timesheet.RequisiteTimeIn.HasValue && timesheet.RequisiteTimeIn > timeIn) timeIn = timesheet.RequisiteTimeIn;
                if (timesheet.RequisiteTimeOut.HasValue && timesheet.RequisiteTimeOut < timeOut) timeOut = timesheet.RequisiteTimeOut;
            }
            // Walks the filtered breaks from last to first and stops at the first one that
            // applies, so the last matching entry in list order decides the deduction.
            foreach (var l in breaks.Reverse())
            {
                // A break with a BreakMin threshold applies as soon as total overtime reaches it,
                // whatever the times. Example: BreakMin 4, Hours 3.5 plus CrossNight 1 gives 4.5 ≥
                // 4, so the break is taken.
                if (l.BreakMin.HasValue && timesheet.Overtime.Hours + timesheet.Overtime.CrossNight.Hours >= l.BreakMin)
                {
                    CalcBreak(timesheet, shift, l.BreakMinutes);
                    break;
                }
                // An entry with no threshold hit and no times at all can never match, so it is
                // skipped.
                if (!l.TimeIn.HasValue && !l.TimeOut.HasValue) continue;

                // Break ends earlier than the breakline belong to the next day. Example: with the
                // default 06:00, a break of 01:00–01:30 becomes 25:00–25:30.
                var day2Breakline = shift.Day2Breakline ?? new TimeSpan(6, 0, 0);
                var breakIn = l.TimeIn < day2Breakline ? l.TimeIn.Value.Add(new TimeSpan(1, 0, 0, 0)) : l.TimeIn;
                var breakOut = l.TimeOut < day2Breakline ? l.TimeOut.Value.Add(new TimeSpan(1, 0, 0, 0)) : l.TimeOut;

                // The window is normalised the same way. An out time before the in time moves out
                // by a day, so 18:00–02:00 becomes 18:00–26:00. These adjustments change the
                // shared timeIn and timeOut, so later entries see the moved values.
                if (timeIn > timeOut) timeOut = timeOut.Value.Add(new TimeSpan(1, 0, 0, 0));
                if (timeIn < day2Breakline) timeIn = timeIn.Value.Add(new TimeSpan(1, 0, 0, 0));
                if (timeOut < day2Breakline) timeOut = timeOut.Value.Add(new TimeSpan(1, 0, 0, 0));

                // Both break ends known: the break must lie wholly inside the worked window.
                if (breakIn != null && breakOut != null )
                {
                    if (timeIn <= breakIn && timeOut >= breakOut)
                    {
                        CalcBreak(timesheet, shift, l.BreakMinutes);
                        break;
                    }
                }

                // Only the break start known: the window must begin at or before it.
                if (breakIn != null && breakOut == null)
                {
                    if (timeIn <= breakIn)
                    {
                        CalcBreak(timesheet, shift, l.BreakMinutes);
                        break;
                    }
                }

                // Only the break end known: the window must end at or after it.
                if (breakIn == null && breakOut != null)
                {
                    if (timeOut >= breakOut)
                    {
                        CalcBreak(timesheet, shift, l.BreakMinutes);
                        break;
                    }
                }
            }

            // Hours is recomputed from TimeSpan even when no break matched. This uses
            // TimeSpan.Value, which CalcHours sets at the start.
            timesheet.Overtime.Hours = Math.Round(timesheet.Overtime.TimeSpan.Value.TotalHours, 2, MidpointRounding.AwayFromZero);
            timesheet.Overtime.CrossNight.Hours = Math.Round(timesheet.Overtime.CrossNight.TimeSpan.Value.TotalHours, 2, MidpointRounding.AwayFromZero);            
        }

        /// <summary>
        /// Removes breakMinutes from cross-night overtime first and takes whatever is left from
        /// normal overtime. Example: a 30-minute break with 20 cross-night minutes gives toMinus =
        /// 20 − 30 = −10, so cross-night drops to zero and overtime loses 10 minutes. With 45
        /// cross-night minutes, cross-night drops to 15 and overtime is untouched.
        /// </summary>
        private void CalcBreak(TimeSheetEntity timesheet, ShiftEntity shift, int breakMinutes)
        {
            TimeSpan toMinus = new TimeSpan(0, -breakMinutes, 0);
            if (timesheet.Overtime.CrossNight.TimeSpan.Value.TotalMinutes > 0)
            {
                if (timesheet.Overtime.CrossNight.TimeSpan.Value.TotalMinutes >= breakMinutes)
                {
                    timesheet.Overtime.CrossNight.TimeSpan = timesheet.Overtime.CrossNight.TimeSpan.Value.Add(toMinus);
                    toMinus = TimeSpan.Zero;
                }
                else
                {
                    toMinus = timesheet.Overtime.CrossNight.TimeSpan.Value.Add(toMinus);
                    timesheet.Overtime.CrossNight.TimeSpan = TimeSpan.Zero;
                }
            }
            timesheet.Overtime.TimeSpan = timesheet.Overtime.TimeSpan.Value.Add(toMinus);
        }

        /// <summary>
        /// Applies break credits only when no break carries a Rate. An empty list also returns
        /// without changing anything.
        /// </summary>
        public void CalcBreakBeforeRating(TimeSheetEntity timesheet, IEnumerable<BreakEntity> breaks, ShiftEntity shift)
        {
            if (!breaks.Any()) return;
            if (breaks.Any(brk => brk.Rate != null)) return;
            CalcBreak(timesheet, breaks, shift, false);
        }

        /// <summary>
        /// The counterpart of CalcBreakBeforeRating: it credits only when every break carries a
        /// Rate. Between the two, a mixed list is handled by neither.
        /// </summary>
        public void CalcBreakAfterRating(TimeSheetEntity timesheet, IEnumerable<BreakEntity> breaks, ShiftEntity shift)
        {
            if (!breaks.Any()) return;
            if (breaks.Any(brk => brk.Rate == null)) return;
            CalcBreak(timesheet, breaks, shift, false);
        }

        /// <summary>
        /// Adds break time back as hours rather than removing it. Each break with a positive Unit
        /// (in minutes) that falls inside the clock-in/out window is credited to a named break item
        /// or to Overtime.Hours. Only Hours fields change here; TimeSpan is left as it was.
        /// </summary>
        public void CalcBreak(TimeSheetEntity timesheet, IEnumerable<BreakEntity> breaks, ShiftEntity shift, bool byRate = false)
        {
            var timeIn = timesheet.TimeIn;
            // An out time earlier than the in time is taken as the next day, so 20:00–03:00
            // becomes 20:00–27:00. The in time itself is not moved by the breakline here.
            var timeOut = timesheet.TimeIn > timesheet.TimeOut ? timesheet.TimeOut.Value.Add(new TimeSpan(1, 0, 0, 0)) : timesheet.TimeOut;

            foreach (var l in breaks)
            {
                // Breaks with zero or negative units carry no credit.
                if (l.Unit <= 0) continue;
                var breakIn = l.TimeIn;
                var breakOut = l.TimeOut;

                // Whether the break starts before the breakline is judged on its own TimeIn. That
                // flag matters only when the break does not itself wrap past midnight.
                var isBeforeDay2Breakline = l.TimeIn < (shift.Day2Breakline ?? new TimeSpan(0, 6, 0, 0));

                // A break that wraps midnight, such as 23:30–00:30, only gets its end moved, to
                // 24:30. A break wholly after midnight, such as 01:00–01:30 with the breakline at
                // 06:00, moves both ends to 25:00–25:30.
                if (l.TimeIn > l.TimeOut)
                {
                    breakOut = l.TimeOut.Value.Add(new TimeSpan(1, 0, 0, 0));
                }
                else if (isBeforeDay2Breakline)
                {
                    breakIn = breakIn.Value.Add(new TimeSpan(1, 0, 0, 0));
                    breakOut = l.TimeOut.Value.Add(new TimeSpan(1, 0, 0, 0));
                }

                // Only breaks lying wholly inside the worked window are credited here.
                if (timeIn <= breakIn && timeOut >= breakOut)
                {
                    // A break naming a Field credits that break item. A field missing from Items
                    // is skipped, and the break is never credited to Overtime.Hours instead.
                    if (!string.IsNullOrEmpty(l.Field))
                    {
                        var field = timesheet.Overtime.Break.Items[l.Field];
                        if (field == null) continue;
                        // Units are minutes turned into hours at two decimals. For example, 45
                        // gives 0.75 and 20 gives 0.33.
                        field.Hour += Math.Round(l.Unit / 60d, 2);
                        continue;
                    }
                    timesheet.Overtime.Hours += Math.Round(l.Unit / 60d, 2);
                }
                else if (!breakIn.HasValue && !breakOut.HasValue)
                {
                    timesheet.Overtime.Hours += Math.Round(l.Unit / 60d, 2);
                }
            }
        }
        #endregion

        #region CalcHours
        
        /// <summary>
        /// Computes gross overtime and cross-night overtime from the clock times. It picks one of
        /// five cases: a PM half-day leave, a cross-night punch on a day shift, a non-cross-night
        /// punch on a cross-night shift, a cross-night shift, and a plain day shift.
        /// </summary>
        public virtual void CalcHours(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            // Resetting first means every early return leaves zero overtime rather than a stale
            // value.
            timesheet.Overtime.TimeSpan = TimeSpan.Zero;
            timesheet.Overtime.Hours = 0;
            timesheet.Overtime.CrossNight.TimeSpan = TimeSpan.Zero;
            timesheet.Overtime.CrossNight.Hours = 0;
            
            // Without both punches nothing can be measured.
            if (timesheet.TimeIn == null || timesheet.TimeOut == null) return;
            // A time sheet with no overtime items gets no overtime.
            if (timesheet.Overtime.Items.Count == 0) return;

            // On leave, overtime counts only if the shift's OnLeave setting contains the matching
            // letter. Full-day and two-half-day leave need "F", AM half-day needs "A", and PM
            // half-day needs "P". Other leave types fall through and count.
            if (timesheet.Leave.IsLeave)
            {
                if (timesheet.Leave.Type == Core.Resource.LeaveType.FullDay)
                    if (!shift.Overtime.OnLeave.Contains("F")) return;
                if (timesheet.Leave.Type == Core.Resource.LeaveType.TwoHalfDay)
                    if (!shift.Overtime.OnLeave.Contains("F")) return;
                if (timesheet.Leave.Type == Core.Resource.LeaveType.HalfDay && timesheet.Leave.AmPm.Contains("AM"))
                    if (!shift.Overtime.OnLeave.Contains("A")) return;
                if (timesheet.Leave.Type == Core.Resource.LeaveType.HalfDay && timesheet.Leave.AmPm.Contains("PM"))
                    if (!shift.Overtime.OnLeave.Contains("P")) return;
            }

            // TimeSpan(0, 6, 0, 0) is six hours, the same default that other methods write as
            // TimeSpan(6, 0, 0).
            var day2Breakline = shift.Day2Breakline ?? new TimeSpan(0, 6, 0, 0);
            TimeSpan timeOut;
            // With a PM half-day, overtime is everything after the morning's end. Example:
            // TimeOutAm 12:00 and out 14:30 give 2.5 h. This case wins over all the cross-night
            // cases.
            if(timesheet.Leave.Day == 0.5 && timesheet.Leave.AmPm.Contains("PM") && shift.TimeOutAm != null)
            {
                if(timesheet.TimeOut > shift.TimeOutAm){
                    timesheet.Overtime.TimeSpan = timesheet.TimeOut - shift.TimeOutAm;
                }
            }
            else if (timesheet.CrossNight.IsCrossNight && !shift.IsCrossNightShift)
            {
                // Cross-night punch on a day shift. The out time is taken as the next day. It is
                // overwritten below when an overtime start is set, where each time moves only if
                // it is before the breakline.
                timeOut = timesheet.TimeOut.Value.Add(new TimeSpan(1, 0, 0, 0));
                // Overtime counts from the later of the overtime start and clock-in, and only when
                // the overtime start is not before the shift start. Example: start 18:00, in
                // 09:00, out 01:30 (becomes 25:30) gives 7.5 h.
                if (shift.Overtime.StartTime != null)
                {
                    // 以晚班計算要額外增加一天
                    var otStart = shift.Overtime.StartTime < day2Breakline ? shift.Overtime.StartTime.Value.Add(new TimeSpan(1, 0, 0, 0)) : shift.Overtime.StartTime;
                    var shiftIn = shift.TimeIn < day2Breakline ? shift.TimeIn.Value.Add(new TimeSpan(1, 0, 0, 0)) : shift.TimeIn;
                    var timesheetIn = timesheet.TimeIn < day2Breakline ? timesheet.TimeIn.Value.Add(new TimeSpan(1, 0, 0, 0)) : timesheet.TimeIn;
                    timeOut = timesheet.TimeOut < day2Breakline ? timesheet.TimeOut.Value.Add(new TimeSpan(1, 0, 0, 0)) : timesheet.TimeOut.Value;

                    if (otStart >= shiftIn)
                    {
                        if (otStart >= timesheetIn)
                            timesheet.Overtime.TimeSpan = timeOut - otStart;
                        else timesheet.Overtime.TimeSpan = timeOut - timesheetIn;
                    }
                }
                else
                {
                    // Without an overtime start, overtime runs from the shift end. A shift end at
                    // or before the breakline is taken as the next day. Example: shift out 18:00
                    // and out 01:00 (25:00) give 7 h.
                    var shiftOut = shift.TimeOut > day2Breakline ? shift.TimeOut.Value : shift.TimeOut.Value.Add(new TimeSpan(1, 0, 0, 0));
                    if (timeOut > shiftOut) timesheet.Overtime.TimeSpan = timeOut - shiftOut;
                }
                //當有設定加班時數的比率，則要加一天計算
                if (shift.Overtime.CrossNight.Ratios.Any())
                {
                    // With cross-night ratios, the result above is replaced: normal overtime now
                    // runs only up to midnight. Example: overtime start 18:00 gives 24:00 − 18:00
                    // = 6 h.
                    if (shift.Overtime.StartTime != null && timeOut > shift.Overtime.StartTime)
                        timesheet.Overtime.TimeSpan = new TimeSpan(1, 0, 0, 0) - shift.Overtime.StartTime;
                    else
                        timesheet.Overtime.TimeSpan = new TimeSpan(1, 0, 0, 0) - shift.TimeOut;
                    // Cross-night overtime is the clock-out past CrossNight.StartTime when one is
                    // set. Without one it is the whole time from midnight to clock-out, so out
                    // 01:30 gives 1.5 h.
                    if(shift.Overtime.CrossNight.StartTime != null){
                        if(timesheet.TimeOut > shift.Overtime.CrossNight.StartTime){
                            timesheet.Overtime.CrossNight.TimeSpan = timesheet.TimeOut - shift.Overtime.CrossNight.StartTime;
                        }
                    }else{
                        timesheet.Overtime.CrossNight.TimeSpan = timesheet.TimeOut;
                    }
                }                
            }
            else if (!timesheet.CrossNight.IsCrossNight && shift.IsCrossNightShift)
            {
                // Cross-night shift with punches that do not cross midnight. Every time before the
                // breakline is moved a day before comparing. Example: shift in 22:00, start 23:00,
                // in 20:00, out 23:45 give 0.75 h.
                if (shift.Overtime.StartTime != null)
                {
                    var otStart = shift.Overtime.StartTime < day2Breakline ? shift.Overtime.StartTime.Value.Add(new TimeSpan(1, 0, 0, 0)) : shift.Overtime.StartTime;
                    var shiftIn = shift.TimeIn < day2Breakline ? shift.TimeIn.Value.Add(new TimeSpan(1, 0, 0, 0)) : shift.TimeIn;
                    var timesheetIn = timesheet.TimeIn < day2Breakline ? timesheet.TimeIn.Value.Add(new TimeSpan(1, 0, 0, 0)) : timesheet.TimeIn;
                    var timesheetOut = timesheet.TimeOut < day2Breakline ? timesheet.TimeOut.Value.Add(new TimeSpan(1, 0, 0, 0)) : timesheet.TimeOut.Value;

                    if (otStart >= shiftIn)
                    {
                        if (otStart >= timesheetIn)
                        {
                            if (timesheetOut > otStart) timesheet.Overtime.TimeSpan = timesheetOut - otStart;
                        }
                        else if (timesheetOut > timesheetIn) timesheet.Overtime.TimeSpan = timesheetOut - timesheetIn;
                    }
                }
            }
            else if (shift.IsCrossNightShift)
            {
                // Both shift and punches cross midnight. An overtime start at or after the shift
                // start lies on the first evening, so it is moved back a day before subtracting
                // from the morning clock-out. Example: shift in 20:00, start 22:00, in 19:00, out
                // 02:00 give 02:00 − (−02:00) = 4 h. An earlier start, such as 05:00 with out
                // 07:30, gives 2.5 h.
                if (shift.Overtime.StartTime != null)
                {
                    if (shift.Overtime.StartTime >= shift.TimeIn)
                    {
                        if (shift.Overtime.StartTime >= timesheet.TimeIn)
                            timesheet.Overtime.TimeSpan = timesheet.TimeOut - shift.Overtime.StartTime.Value.Add(new TimeSpan(-1, 0, 0, 0));
                        else
                            timesheet.Overtime.TimeSpan = timesheet.TimeOut - timesheet.TimeIn.Value.Add(new TimeSpan(-1, 0, 0, 0));
                    }
                    else
                        timesheet.Overtime.TimeSpan = timesheet.TimeOut - shift.Overtime.StartTime;
                }
                else
                {
                    // Without an overtime start, only a clock-out between the shift's end and its
                    // next start counts. Example: shift 20:00–05:00 and out 07:00 give 2 h.
                    if (timesheet.TimeOut > shift.TimeOut && timesheet.TimeOut < shift.TimeIn)
                        timesheet.Overtime.TimeSpan = timesheet.TimeOut - shift.TimeOut;
                }
                // The cross-night part is measured as in the day-shift case and then taken out of
                // normal overtime, so the two never count the same time twice.
                if (shift.Overtime.CrossNight.Ratios.Any())
                {
                    if(shift.Overtime.CrossNight.StartTime != null){
                        if(timesheet.TimeOut > shift.Overtime.CrossNight.StartTime)
                            timesheet.Overtime.CrossNight.TimeSpan = timesheet.TimeOut - shift.Overtime.CrossNight.StartTime;
                    }else{
                        timesheet.Overtime.CrossNight.TimeSpan = timesheet.TimeOut;
                    }
                    
                    // The subtraction happens only when there was positive overtime. A negative
                    // result is then clamped to zero.
                    if (timesheet.Overtime.TimeSpan.Value.TotalHours > 0)
                        timesheet.Overtime.TimeSpan = timesheet.Overtime.TimeSpan - timesheet.Overtime.CrossNight.TimeSpan;
                    if (timesheet.Overtime.TimeSpan.Value.TotalHours < 0)
                        timesheet.Overtime.TimeSpan = TimeSpan.Zero;
                }
            }
            else
            {
                if (shift.Overtime.StartTime != null)
                {
                    var otStart = timesheet.TimeIn > shift.Overtime.StartTime ? timesheet.TimeIn : shift.Overtime.StartTime;
                    if (timesheet.TimeOut > shift.Overtime.StartTime)
                        timesheet.Overtime.TimeSpan = timesheet.TimeOut - otStart;
                }
                else
                {
                    if (timesheet.TimeOut > shift.TimeOut)
                    {
                        timesheet.Overtime.TimeSpan = timesheet.TimeOut - shift.TimeOut; // 有超過下班結束時間的才算加班
                        if (timesheet.TimeIn > shift.TimeOut) // 如果下班後N小時才出現的刷卡
                            timesheet.Overtime.TimeSpan = timesheet.TimeOut - timesheet.TimeIn;
                    }                    
                }
            }

            // 當超過一天24小時時，要減1天                
            if (timesheet.Overtime.TimeSpan.Value.TotalHours >= 24) timesheet.Overtime.TimeSpan = timesheet.Overtime.TimeSpan.Value.Subtract(new TimeSpan(1, 0, 0, 0));
            // The same one-day wrap applies to the cross-night figure, so a span of 24.5 h becomes
            // 0.5 h.
            if (timesheet.Overtime.CrossNight.TimeSpan.Value.TotalHours >= 24) timesheet.Overtime.CrossNight.TimeSpan = timesheet.Overtime.CrossNight.TimeSpan.Value.Subtract(new TimeSpan(1, 0, 0, 0));

            // Hours are rounded to two decimals with midpoints away from zero. For example, 1 h 20
            // min (1.3333) gives 1.33, and 7.5 minutes (0.125) gives 0.13.
            timesheet.Overtime.Hours = Math.Round(timesheet.Overtime.TimeSpan.Value.TotalHours, 2, MidpointRounding.AwayFromZero);
            timesheet.Overtime.CrossNight.Hours = Math.Round(timesheet.Overtime.CrossNight.TimeSpan.Value.TotalHours, 2, MidpointRounding.AwayFromZero);
        }

        #endregion

        #region CalcRate

        /// <summary>
        /// Splits normal and cross-night hours into their rate items, each with the ratios that
        /// FilterEmp keeps for this time sheet. Hours must already be final, because CalcOtRate is
        /// given the current values.
        /// </summary>
        public void CalcRate(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            var otRates = FilterEmp(timesheet, shift.Overtime.Ratios);
            var cnRates = FilterEmp(timesheet, shift.Overtime.CrossNight.Ratios);
            CalcOtRate(timesheet.Overtime.Hours, otRates, timesheet.Overtime.Items);
            CalcOtRate(timesheet.Overtime.CrossNight.Hours, cnRates, timesheet.Overtime.CrossNight.Items);
        }

        /// <summary>
        /// Sum sheets have only one overtime part, so only the normal ratios are applied.
        /// </summary>
        public void CalcRate(SumSheetEntity sumsheet, ShiftEntity shift)
        {
            var otRates = FilterEmp(sumsheet, shift.Overtime.Ratios);
            CalcOtRate(sumsheet.Overtime.Hours, otRates, sumsheet.Overtime.Items);
        }

        /// <summary>
        /// Weekly sheets split only normal overtime, like sum sheets.
        /// </summary>
        public void CalcRate(WeeklySheetEntity weeklysheet, ShiftEntity shift)
        {
            var otRates = FilterEmp(weeklysheet, shift.Overtime.Ratios);
            CalcOtRate(weeklysheet.Overtime.Hours, otRates, weeklysheet.Overtime.Items);
        }

        /// <summary>
        /// Prorated weekly overtime uses the shift's ProrateOvertime ratios and writes to the
        /// ProrateOvertime items.
        /// </summary>
        public void CalcProrateRate(WeeklySheetEntity weeklysheet, ShiftEntity shift)
        {
            var otRates = FilterEmp(weeklysheet, shift.ProrateOvertime.Ratios);
            CalcOtRate(weeklysheet.ProrateOvertime.Hours, otRates, weeklysheet.ProrateOvertime.Items);
        }

        /// <summary>
        /// Flex-shift overtime is the worked span, less meals and plus leave credit, beyond the
        /// shift's hours. When an overtime start is set, all worked time from that start counts.
        /// TimeSpan and Hours are both set from the final figure.
        /// </summary>
        public virtual void CalcHoursForFlexShift(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            timesheet.Overtime.TimeSpan = TimeSpan.Zero;
            timesheet.Overtime.Hours = 0;
            timesheet.Overtime.CrossNight.TimeSpan = TimeSpan.Zero;
            timesheet.Overtime.CrossNight.Hours = 0;

            // Missing punches leave the reset zeros in place. The leave checks below follow the
            // same letter rules as CalcHours.
            if (timesheet.TimeIn == null || timesheet.TimeOut == null) return;

            if (timesheet.Leave.IsLeave)
            {
                if (timesheet.Leave.Type == Core.Resource.LeaveType.FullDay)
                    if (!shift.Overtime.OnLeave.Contains("F")) return;
                if (timesheet.Leave.Type == Core.Resource.LeaveType.TwoHalfDay)
                    if (!shift.Overtime.OnLeave.Contains("F")) return;
                if (timesheet.Leave.Type == Core.Resource.LeaveType.HalfDay && timesheet.Leave.AmPm.Contains("AM"))
                    if (!shift.Overtime.OnLeave.Contains("A")) return;
                if (timesheet.Leave.Type == Core.Resource.LeaveType.HalfDay && timesheet.Leave.AmPm.Contains("PM"))
                    if (!shift.Overtime.OnLeave.Contains("P")) return;
            }

            var day2Breakline = shift.Day2Breakline ?? new TimeSpan(0, 6, 0, 0);
            // Clock-in before the breakline is the next day, and clock-out before clock-in is the
            // day after it. Example: in 21:00 and out 02:00 become 21:00–26:00, or 5 h.
            var timeIn = timesheet.TimeIn.Value >= day2Breakline ? timesheet.TimeIn.Value : timesheet.TimeIn.Value.Add(new TimeSpan(1, 0, 0, 0));
            var timeOut = timesheet.TimeOut.Value >= timeIn ? timesheet.TimeOut.Value : timesheet.TimeOut.Value.Add(new TimeSpan(1, 0, 0, 0));
            // An overtime start later than clock-in moves the start of counting forward, after the
            // same breakline shift.
            if (shift.Overtime.StartTime != null)
            {
                var start = shift.Overtime.StartTime >= day2Breakline ? shift.Overtime.StartTime : shift.Overtime.StartTime.Value.Add(new TimeSpan(1, 0, 0, 0));
                if (start > timeIn) timeIn = start.Value;
            }
            TimeSpan ot = timeOut - timeIn;
            // With the OtReq switch set and both requisition times present, the span is cut to the
            // overlap of worked time and requisition time.
            if (!string.IsNullOrEmpty(TimeSheetToken.OtReq))
            {
                if (timesheet.RequisiteTimeIn != null && timesheet.RequisiteTimeOut != null)
                {
                    TimeSpan reqIn = timesheet.RequisiteTimeIn.Value;
                    // A requisition that wraps midnight gets its end moved a day. A requisition
                    // starting before the breakline moves both ends, so both windows share the
                    // same day frame.
                    TimeSpan reqOut = reqIn > timesheet.RequisiteTimeOut.Value ? timesheet.RequisiteTimeOut.Value.Add(new TimeSpan(1, 0, 0, 0)) : timesheet.RequisiteTimeOut.Value;

                    if (timeIn > timeOut)
                        timeOut = timeOut.Add(new TimeSpan(1, 0, 0, 0));

                    if (timeIn < day2Breakline)
                    {
                        timeIn = timeIn.Add(new TimeSpan(1, 0, 0, 0));
                        timeOut = timeOut.Add(new TimeSpan(1, 0, 0, 0));
                    }
                    if (reqIn < day2Breakline)
                    {
                        reqIn = reqIn.Add(new TimeSpan(1, 0, 0, 0));
                        reqOut = reqOut.Add(new TimeSpan(1, 0, 0, 0));
                    }

                    if (reqIn > timeIn) timeIn = reqIn;
                    if (reqOut < timeOut) timeOut = reqOut;
                    ot = timeOut - timeIn;
                }
            }
            
            // Meal handling picks the first option that applies: the time sheet's own Break hours
            // when Meal.Minus is set, then the hours-based CalcBreak when the NormalBreak switch
            // is set, and otherwise a fixed Meal.Hours.
            var hours = Math.Round(ot.TotalHours, 2, MidpointRounding.AwayFromZero);
            if (timesheet.Break != null && shift.Meal.Minus)
                hours = hours - timesheet.Break.Hours;
            else if (!string.IsNullOrEmpty(TimeSheetToken.NormalBreak))
                hours = CalcBreak(hours, shift, timesheet);
            else if (shift.Meal.Hours != null)
            {
                // A fixed meal is taken only once hours reach Meal.Min (zero when unset), and
                // never below zero. Example: Meal.Hours 1 and Min 5 turn 9 h into 8 h and leave 4
                // h as is.
                var bmin = shift.Meal.Min ?? 0;
                if (hours >= bmin)
                    hours = (hours > shift.Meal.Hours.Value) ? hours - shift.Meal.Hours.Value : 0;
            }

            double ret = 0;
            var shiftHrs = shift.ShiftHours ?? 0d;
            // Leave counts as worked time. A full day adds the shift hours, and a half day adds
            // half of them or the shift's AM or PM hours when those are set.
            if (timesheet.Leave.Day == 1)
            {
                hours += shiftHrs;
            }
            else if (timesheet.Leave.Day == 0.5)
            {
                // Example: ShiftHours 8 with AM leave and no ShiftHoursAm credits 4 h.
                var tshrs = shiftHrs > 0 ? shiftHrs / 2 : 0;
                if (timesheet.Leave.AmPm.Contains("AM") && shift.ShiftHoursAm != null)
                {
                    tshrs = shift.ShiftHoursAm.Value;
                }
                else if (timesheet.Leave.AmPm.Contains("PM"))
                {
                    if (shift.ShiftHoursPm != null)
                    {
                        tshrs = shift.ShiftHoursPm.Value;
                    }
                }
                hours += tshrs;
            }
            else if (timesheet.Leave.Hours > 0 && shiftHrs > 0)
            {
                // Hourly leave is credited only on a shift that has hours.
                hours += timesheet.Leave.Hours;
            }

            // Without an overtime start, only hours above the shift hours count. Example:
            // ShiftHours 8 and 9.5 h after meals and leave give 1.5 h. Below the shift hours the
            // result stays zero.
            var shiftMin = shift.Overtime.StartTime != null ? 0 : shiftHrs;
            if (hours >= shiftMin) ret = hours - shiftMin;
            
            timesheet.Overtime.TimeSpan = ret.ToTimeSpan();
            timesheet.Overtime.Hours = ret;
        }

        /// <summary>
        /// Carves the cross-night part out of the flex overtime that CalcHoursForFlexShift
        /// computed, so it must run after it. It does nothing unless the punches cross midnight and
        /// the shift has cross-night ratios, and it applies the same leave rules.
        /// </summary>
        public void CalcCrossNightHoursForFlexShift(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            if (!timesheet.CrossNight.IsCrossNight) return;

            if (timesheet.Leave.IsLeave)
            {
                if (timesheet.Leave.Type == Core.Resource.LeaveType.FullDay)
                    if (!shift.Overtime.OnLeave.Contains("F")) return;
                if (timesheet.Leave.Type == Core.Resource.LeaveType.TwoHalfDay)
                    if (!shift.Overtime.OnLeave.Contains("F")) return;
                if (timesheet.Leave.Type == Core.Resource.LeaveType.HalfDay && timesheet.Leave.AmPm.Contains("AM"))
                    if (!shift.Overtime.OnLeave.Contains("A")) return;
                if (timesheet.Leave.Type == Core.Resource.LeaveType.HalfDay && timesheet.Leave.AmPm.Contains("PM"))
                    if (!shift.Overtime.OnLeave.Contains("P")) return;
            }
            
            if (shift.Overtime.CrossNight.Ratios.Any())
            {
                TimeSpan? timeOut;                
                if (!string.IsNullOrEmpty(TimeSheetToken.OtReq))
                {
                    // With the OtReq switch set, an earlier requisition end replaces clock-out.
                    timeOut = (timesheet.RequisiteTimeOut != null && timesheet.RequisiteTimeOut < timesheet.TimeOut) ? timesheet.RequisiteTimeOut : timesheet.TimeOut;
                }
                else timeOut = timesheet.TimeOut;

                if (shift.Overtime.CrossNight.StartTime != null)
                {                    
                    if (timeOut > shift.Overtime.CrossNight.StartTime)
                        timesheet.Overtime.CrossNight.TimeSpan = timeOut - shift.Overtime.CrossNight.StartTime;
                }
                else
                {
                    // Without a cross-night start, the part is the whole time from midnight to
                    // clock-out. If clock-in was itself after midnight (before the breakline), it
                    // runs from clock-in instead, so in 01:00 and out 04:00 give 3 h.
                    timesheet.Overtime.CrossNight.TimeSpan = timeOut;
                    var day2Breakline = shift.Day2Breakline ?? new TimeSpan(0, 6, 0, 0);
                    if(timesheet.TimeIn.Value < day2Breakline) timesheet.Overtime.CrossNight.TimeSpan = timeOut - timesheet.TimeIn.Value;
                }

                // Normal overtime loses the cross-night part and is clamped at zero. Example: 5 h
                // with 1.5 h cross-night leaves 3.5 h.
                if (timesheet.Overtime.TimeSpan.Value.TotalHours > 0)
                    timesheet.Overtime.TimeSpan = timesheet.Overtime.TimeSpan - timesheet.Overtime.CrossNight.TimeSpan;
                if (timesheet.Overtime.TimeSpan.Value.TotalHours < 0)
                    timesheet.Overtime.TimeSpan = TimeSpan.Zero;

                timesheet.Overtime.Hours = Math.Round(timesheet.Overtime.TimeSpan.Value.TotalHours, 2, MidpointRounding.AwayFromZero);
                timesheet.Overtime.CrossNight.Hours = Math.Round(timesheet.Overtime.CrossNight.TimeSpan.Value.TotalHours, 2, MidpointRounding.AwayFromZero);
                // Total holds the sum after both parts are rounded.
                timesheet.Overtime.Total.Hours = timesheet.Overtime.Hours + timesheet.Overtime.CrossNight.Hours;
            }
        }
        
        /// <summary>
        /// Places each overtime rate tier on the time line as a clock range, stretching or
        /// shrinking it around breaks. It also adjusts each tier's break Amount. Afterwards it
        /// places early-in tiers backwards from the shift start. Tiers follow the order of
        /// shift.Overtime.Ratios, and their lengths come from the hours already split into the
        /// items.
        /// </summary>
        public void CalcTimeLine(TimeSheetEntity timesheet, ShiftEntity shift, IEnumerable<BreakEntity> breaks)
        {
            if (timesheet.TimeIn == null || timesheet.TimeOut == null) return;
            var day2Breakline = shift.Day2Breakline ?? new TimeSpan(0, 6, 0, 0);
            
            // Only shift breaks with positive units shorten a tier.
            var regularBreaks = breaks.Where(b => b.Unit > 0);

            // The first tier starts at the overtime start, else at the shift end, else at clock-in
            // plus shift and meal hours. Example: in 08:00 with 8 shift hours and a 1 h meal
            // starts at 17:00.
            var start = (shift.Overtime.StartTime ?? shift.TimeOut) ?? timesheet.TimeIn.Value.Add(TimeSpan.FromHours(shift.ShiftHours.ToDouble() + shift.Meal.Hours.ToDouble()));
            var end = timesheet.TimeOut.Value;
            
            // A start before the breakline moves a day, and the clock-out moves a day when it
            // would fall before that start.
            if (start < day2Breakline) start = start.Add(new TimeSpan(1, 0, 0, 0));
            if (start > end) end = end.Add(new TimeSpan(1, 0, 0, 0));
                       
            // Missing or null items are skipped. A zero-hour item ends the tier loop, so no later
            // tier is placed, although early-in tiers still follow.
            foreach (var l in shift.Overtime.Ratios)
            {
                if (!timesheet.Overtime.Items.ContainsKey(l.Field)) continue;
                var field = timesheet.Overtime.Items[l.Field];
                if (field == null) continue;
                if (field.Hour == 0) break;

                var ts = field.Hour.ToTimeSpan();
                // With JobDistribute "1", the tier is laid back from the clock-out; otherwise it
                // runs forward from the current start.
                if (TimeSheetToken.JobDistribute == "1") start = end.Subtract(ts);
                else end = start.Add(ts);

                // Overtime break minutes are read as running totals: each entry adds its
                // BreakMinutes less the previous entry's. For example, entries of 30 and 45 give
                // 30 and then 15.
                var appliedMin = 0;
                foreach (var b in shift.OtBreakList)
                {
                    var breakin2 = b.TimeIn < (shift.Day2Breakline ?? new TimeSpan(6, 0, 0)) ? (TimeSpan?)b.TimeIn.Value.Add(new TimeSpan(1, 0, 0, 0)) : b.TimeIn; // 明天
                    var breakout2 = b.TimeOut < (shift.Day2Breakline ?? new TimeSpan(6, 0, 0)) ? (TimeSpan?)b.TimeOut.Value.Add(new TimeSpan(1, 0, 0, 0)) : b.TimeOut;

                    var toApply = b.BreakMinutes - appliedMin;
                    appliedMin = b.BreakMinutes;

                    // A break lying wholly inside the tier extends the tier by its full minutes
                    // rather than by the difference, and adds them to the tier's break Amount in
                    // hours.
                    if (breakin2 != null && breakout2 != null)
                    {
                        if (breakin2 >= start && breakin2 <= end)
                        {
                            if (breakout2 >= start && breakout2 <= end)
                            {
                                toApply = b.BreakMinutes;
                                var by = TimeSpan.FromMinutes(toApply);
                                end = end.Add(by);
                                timesheet.Overtime.Break.Items[l.Field].Amount += Convert.ToDouble(toApply) / 60;
                                continue;
                            }
                        }
                    }

                    // With only a break start, the break counts when that start falls in the tier,
                    // and the difference in minutes is added.
                    if (breakin2 != null && breakout2 == null)
                    {
                        if (breakin2 >= start && breakin2 <= end)
                        {
                            var by = TimeSpan.FromMinutes(toApply);
                            end = end.Add(by);
                            timesheet.Overtime.Break.Items[l.Field].Amount += Convert.ToDouble(toApply) / 60;
                            continue;
                        }
                    }

                    // With only a break end, the break counts when that end falls in the tier.
                    if (breakin2 == null && breakout2 != null)
                    {
                        if (breakout2 >= start && breakout2 <= end)
                        {
                            var by = TimeSpan.FromMinutes(toApply);
                            end = end.Add(by);
                            timesheet.Overtime.Break.Items[l.Field].Amount += Convert.ToDouble(toApply) / 60;
                        }
                    }
                }

                // Regular breaks in SortNo order work the other way: each one inside the tier
                // shortens it and lowers the tier's break Amount.
                foreach (var b in regularBreaks.OrderBy(m => m.SortNo))
                {
                    var breakin2 = b.TimeIn < (shift.Day2Breakline ?? new TimeSpan(6, 0, 0)) ? (TimeSpan?)b.TimeIn.Value.Add(new TimeSpan(1, 0, 0, 0)) : b.TimeIn; // 明天
                    var breakout2 = b.TimeOut < (shift.Day2Breakline ?? new TimeSpan(6, 0, 0)) ? (TimeSpan?)b.TimeOut.Value.Add(new TimeSpan(1, 0, 0, 0)) : b.TimeOut;

                    if (breakin2 != null && breakout2 != null)
                    {
                        if (breakin2 >= start && breakin2 <= end)
                        {
                            if (breakout2 >= start && breakout2 <= end)
                            {
                                var by = TimeSpan.FromMinutes(b.BreakMinutes);
                                end = end.Subtract(by);
                                timesheet.Overtime.Break.Items[l.Field].Amount -= Convert.ToDouble(b.BreakMinutes) / 60;
                                continue;
                            }
                        }
                    }

                    if (breakin2 != null && breakout2 == null)
                    {
                        if (breakin2 >= start && breakin2 <= end)
                        {
                            var by = TimeSpan.FromMinutes(b.BreakMinutes);
                            end = end.Subtract(by);
                            timesheet.Overtime.Break.Items[l.Field].Amount -= Convert.ToDouble(b.BreakMinutes) / 60;
                            continue;
                        }
                    }

                    if (breakin2 == null && breakout2 != null)
                    {
                        if (breakout2 >= start && breakout2 <= end)
                        {
                            var by = TimeSpan.FromMinutes(b.BreakMinutes);
                            end = end.Subtract(by);
                            timesheet.Overtime.Break.Items[l.Field].Amount -= Convert.ToDouble(b.BreakMinutes) / 60;
                        }
                    }
                }

                // The tier's range is written with the flag true. The overtime breaks inside it
                // are then written with false, against the final start and end.
                timesheet.TimeLine.Overtime.Items[l.Field] = WriteTimeLine(start, end, timesheet.TimeLine.Overtime.Items[l.Field], true);
                appliedMin = 0;
                foreach (var b in shift.OtBreakList)
                {
                    var breakin2 = b.TimeIn < (shift.Day2Breakline ?? new TimeSpan(6, 0, 0)) ? (TimeSpan?)b.TimeIn.Value.Add(new TimeSpan(1, 0, 0, 0)) : b.TimeIn;
                    var breakout2 = b.TimeOut < (shift.Day2Breakline ?? new TimeSpan(6, 0, 0)) ? (TimeSpan?)b.TimeOut.Value.Add(new TimeSpan(1, 0, 0, 0)) : b.TimeOut;

                    var toApply = b.BreakMinutes - appliedMin;
                    appliedMin = b.BreakMinutes;

                    if (breakin2 != null && breakout2 != null)
                    {
                        if (breakin2 >= start && breakin2 <= end)
                        {
                            if (breakout2 >= start && breakout2 <= end)
                            {
                                // A fully timed break is written with its own times.
                                timesheet.TimeLine.Overtime.Items[l.Field] = WriteTimeLine(breakin2.Value, breakout2.Value, timesheet.TimeLine.Overtime.Items[l.Field], false);
                                continue;
                            }
                        }
                    }

                    if (breakin2 != null && breakout2 == null)
                    {
                        if (breakin2 >= start && breakin2 <= end)
                        {
                            // With only a start, the break range runs from that start for the
                            // difference in minutes.
                            var by = TimeSpan.FromMinutes(toApply);
                            var breakst = breakin2.Value;
                            var breakend = breakin2.Value.Add(by);
                            timesheet.TimeLine.Overtime.Items[l.Field] = WriteTimeLine(breakst, breakend, timesheet.TimeLine.Overtime.Items[l.Field], false);
                            continue;
                        }
                    }

                    if (breakin2 == null && breakout2 != null)
                    {
                        if (breakout2 >= start && breakout2 <= end)
                        {
                            // With only an end, the break range is the difference in minutes
                            // ending there.
                            var by = TimeSpan.FromMinutes(toApply);
                            var breakst = breakout2.Value.Subtract(by);
                            var breakend = breakout2.Value;
                            timesheet.TimeLine.Overtime.Items[l.Field] = WriteTimeLine(breakst, breakend, timesheet.TimeLine.Overtime.Items[l.Field], false);
                        }
                    }
                }
                // The next tier starts where this one ended (laid back from clock-out, it ends
                // where this one started), so tiers never overlap.
                if (TimeSheetToken.JobDistribute == "1") end = start;
                else start = end;
            }

            // Early-in tiers need a shift start. They run backwards from it, each ending where the
            // previous one began.
            if (shift.TimeIn == null) return;
            start = shift.TimeIn.Value;
            foreach (var l in shift.Overtime.EarlyIn.Ratios)
            {
                if (!timesheet.Overtime.EarlyIn.Items.ContainsKey(l.Field)) continue;
                var field = timesheet.Overtime.EarlyIn.Items[l.Field];
                if (field == null) continue;
                // A zero-hour early-in item ends the whole method.
                if (field.Hour == 0) return;
                
                var ts = field.Hour.ToTimeSpan();
                // A range that runs back past midnight wraps to the day before. Example: shift in
                // 00:30 with 1 h gives −00:30, which becomes 23:30.
                end = start.Add(-ts);
                if (end.TotalHours < 0) end = end.Add(new TimeSpan(1, 0, 0, 0));
                
                // The range is written from the earlier point to the later one, and the next tier
                // ends where this one starts.
                timesheet.TimeLine.Overtime.EarlyIn.Items[l.Field] = WriteTimeLine(end, start, timesheet.TimeLine.Overtime.EarlyIn.Items[l.Field], true);
                start = end;
            }
        }

        /// <summary>
        /// Checks both overtime parts twice with CalcEligible: once against MinWorkHours with the
        /// work hours, and once against MinNormalHours with the normal hours.
        /// </summary>
        public void DoEligible(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            CalcEligible(timesheet.Overtime, shift.Overtime.MinWorkHours, timesheet.WorkHours);
            CalcEligible(timesheet.Overtime.CrossNight, shift.Overtime.MinWorkHours, timesheet.WorkHours);
            CalcEligible(timesheet.Overtime, shift.Overtime.MinNormalHours, timesheet.NormalHours);
            CalcEligible(timesheet.Overtime.CrossNight, shift.Overtime.MinNormalHours, timesheet.NormalHours);
        }

        /// <summary>
        /// Raises overtime to the first entitlement ceiling at or above it, in list order. Example:
        /// with ceilings 2, 4 and 8, 3.2 h becomes 4 h. An entry without a ceiling stops the
        /// search. Hours above every ceiling stay as they are, and TimeSpan is not changed.
        /// </summary>
        public virtual void DoEntitlement(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            if (timesheet.Overtime.Hours == 0) return;
            foreach (var l in shift.Overtime.EntitlementRatios)
            {
                if (l.Ceiling == null) return;
                if (timesheet.Overtime.Hours <= l.Ceiling && l.Ceiling != null)
                {
                    timesheet.Overtime.Hours = l.Ceiling.Value;
                    return;
                }
            }
        }

        /// <summary>
        /// Matches overtime hours against the OtRounds entries that FilterEmp keeps. With none
        /// kept, hours stay as they are.
        /// </summary>
        public void DoMatch(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            var rounding = FilterEmp(timesheet, shift.OtRounds);
            if (!rounding.Any()) return;
            timesheet.Overtime.Hours = MatchHours(timesheet.Overtime.Hours, rounding);
        }
        #endregion

        #region DoMin

        /// <summary>
        /// Flex overtime loses the first StartHours. Example: StartHours 0.5 turns 2.25 h into 1.75
        /// h, and any overtime at or below 0.5 h becomes zero.
        /// </summary>
        public void DoMinForFlexShift(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            if (timesheet.Overtime.Hours == 0) return;
            double min = shift.Overtime.StartHours ?? 0;
            if (timesheet.Overtime.Hours > min)
                timesheet.Overtime.TimeSpan = timesheet.Overtime.TimeSpan - min.ToTimeSpan();
            else timesheet.Overtime.TimeSpan = TimeSpan.Zero;

            timesheet.Overtime.Hours = Math.Round(timesheet.Overtime.TimeSpan.Value.TotalHours, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// The minimum applies separately to normal and cross-night overtime, each with its own
        /// setting.
        /// </summary>
        public void DoMin(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            CalcMin(timesheet.Overtime, shift.Overtime);
            CalcMin(timesheet.Overtime.CrossNight, shift.Overtime.CrossNight);
        }

        /// <summary>
        /// Parameters are dynamic and bound at run time, so any pair with Hours, TimeSpan and Min
        /// works. Overtime below Min is dropped entirely, while overtime equal to Min is kept.
        /// Example: Min 1 zeroes 0.75 h.
        /// </summary>
        public void CalcMin(dynamic overtime, dynamic setting)
        {
            if (overtime.Hours == 0) return;
            if (setting.Min == null) return;

            if (overtime.Hours < setting.Min)
            {
                overtime.TimeSpan = TimeSpan.Zero;
                overtime.Hours = 0;
            }
        }

        public virtual void DoMax(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            CalcMax(timesheet.Overtime, shift.Overtime);
            CalcMax(timesheet.Overtime.CrossNight, shift.Overtime.CrossNight);
        }

        /// <summary>
        /// Caps Hours at Max. TimeSpan keeps the uncapped length.
        /// </summary>
        public void CalcMax(dynamic overtime, dynamic setting)
        {
            if (overtime.Hours == 0) return;
            if (setting.Max == null) return;

            if (overtime.Hours > setting.Max) overtime.Hours = setting.Max;
        }

        #endregion

        #region DoOffset

        /// <summary>
        /// MinusLate "2" and "4" offset late time against overtime before rounding, and "1" and "3"
        /// after it. The argument is cast to TimeSheetEntity.
        /// </summary>
        public virtual void OffSetBeforeRound(ITimeSheetEntity itimesheet, ShiftEntity shift)
        {
            var timesheet = (TimeSheetEntity)itimesheet;
            if (shift.Overtime.MinusLate == "2" || shift.Overtime.MinusLate == "4")
                OffSet(timesheet, shift);
        }

        public void OffSetBeforeRound(SumSheetEntity sumsheet, ShiftEntity shift)
        {
            if (shift.Overtime.MinusLate == "2" || shift.Overtime.MinusLate == "4")
                OffSet(sumsheet.Overtime, sumsheet.Late, shift.Overtime);
        }

        public virtual void OffSetAfterRound(ITimeSheetEntity itimesheet, ShiftEntity shift)
        {
            var timesheet = (TimeSheetEntity)itimesheet;
            if (shift.Overtime.MinusLate == "1" || shift.Overtime.MinusLate == "3")
                OffSet(timesheet, shift);
        }

        public virtual void OffSet(ITimeSheetEntity itimesheet, ShiftEntity shift)
        {
            var timesheet = (TimeSheetEntity)itimesheet;
            // The late hours before the offset are kept so that, with NormalRound "2", the late
            // time cleared by the offset is added back to NormalHours. Example: clearing 0.5 h of
            // late time adds 0.5 h.
            double normalHoursBeforeOffset = timesheet.Late.Hours;
            OffSet(timesheet.Overtime, timesheet.Late, shift.Overtime);
            //當NormalRound == "2"，要把多扣的補回去。
            if (TimeSheetToken.NormalRound == "2" && normalHoursBeforeOffset > timesheet.Late.Hours)
            {
                timesheet.NormalHours += normalHoursBeforeOffset - timesheet.Late.Hours;
            }
        }

        public void OffSetAfterRound(SumSheetEntity sumsheet, ShiftEntity shift)
        {
            if (shift.Overtime.MinusLate == "1" || shift.Overtime.MinusLate == "3")
                OffSet(sumsheet.Overtime, sumsheet.Late, shift.Overtime);
        }

        /// <summary>
        /// Overtime absorbs late time. MinusLate "3" or "4" also lowers the late time by what was
        /// used. Example: 2 h of overtime and 0.5 h late give 1.5 h, with late becoming 0 under
        /// "3"/"4" or staying 0.5 under "1"/"2". Overtime of 0.25 h with 0.5 h late gives 0 h, and
        /// late becomes 0.25 h under "3"/"4".
        /// </summary>
        public void OffSet(dynamic overtime, dynamic late, dynamic setting)
        {
            if (overtime.Hours == 0) return;
            if (late.Hours == 0) return;

            bool offSetOt = setting.MinusLate == "4" || setting.MinusLate == "3";

            // Hours decide which case applies, but the subtraction is done on TimeSpan. Both Hours
            // values are then recomputed from it.
            if (overtime.Hours > late.Hours)
            {
                overtime.TimeSpan = overtime.TimeSpan - late.TimeSpan;
                if (offSetOt) late.TimeSpan = TimeSpan.Zero;
            }
            else
            {
                if (offSetOt) late.TimeSpan = late.TimeSpan - overtime.TimeSpan;
                overtime.TimeSpan = TimeSpan.Zero;
            }
            overtime.Hours = Math.Round(overtime.TimeSpan.TotalHours, 2, MidpointRounding.AwayFromZero);
            late.Hours = Math.Round(late.TimeSpan.TotalHours, 2, MidpointRounding.AwayFromZero);
        }

        public void OffSetBeforeRound(WeeklySheetEntity weeklysheet, ShiftEntity shift)
        {
            if (shift.Overtime.MinusLate == "2" || shift.Overtime.MinusLate == "4")
                OffSet(weeklysheet, shift);
        }

        public void OffSetAfterRound(WeeklySheetEntity weeklysheet, ShiftEntity shift)
        {
            if (shift.Overtime.MinusLate == "1" || shift.Overtime.MinusLate == "3")
                OffSet(weeklysheet, shift);
        }

        /// <summary>
        /// The same offset rule as the dynamic OffSet, done on Hours only because weekly figures
        /// are kept in hours.
        /// </summary>
        public void OffSet(WeeklySheetEntity weeklysheet, ShiftEntity shift)
        {
            if (weeklysheet.Overtime.Hours == 0) return;
            if (weeklysheet.Late.Hours == 0) return;

            var offSetOt = shift.Overtime.MinusLate == "4" || shift.Overtime.MinusLate == "3";

            if (weeklysheet.Overtime.Hours > weeklysheet.Late.Hours)
            {
                weeklysheet.Overtime.Hours = weeklysheet.Overtime.Hours - weeklysheet.Late.Hours;
                if (offSetOt) weeklysheet.Late.Hours = 0;
            }
            else
            {
                if (offSetOt) weeklysheet.Late.Hours = weeklysheet.Late.Hours - weeklysheet.Overtime.Hours;
                weeklysheet.Overtime.Hours = 0;
            }
            weeklysheet.Overtime.Hours = Math.Round(weeklysheet.Overtime.Hours, 2, MidpointRounding.AwayFromZero);
            weeklysheet.Late.Hours = Math.Round(weeklysheet.Late.Hours, 2, MidpointRounding.AwayFromZero);
        }


        #endregion

        /// <summary>
        /// Reads the time sheet's adjustment entries. "OT" turns requisition on for the shift
        /// object passed in and clears RequisiteHrs. "!OT" fixes RequisiteHrs at the current
        /// overtime. Later entries overwrite earlier ones, and the shift change is seen by later
        /// calls on the same object, such as DoOtReq.
        /// </summary>
        public virtual void DoAdjust(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            foreach (var l in timesheet.Adjust.Items)
            {
                // [微調] = 加班
                if (l.Value.Items.Contains("OT"))
                {
                    shift.Overtime.Requisition = true;
                    timesheet.RequisiteHrs = null;
                }

                // [微調] != 加班
                if (l.Value.Items.Contains("!OT"))
                {
                    timesheet.RequisiteHrs = timesheet.Overtime.Hours;
                }
            }
        }

        /// <summary>
        /// Only shifts requiring a requisition are capped.
        /// </summary>
        public void DoOtReq(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            if (!shift.Overtime.Requisition) return;
            if (timesheet.RequisiteHrs == null) // if not adjust, then explicit set the OT to ZERO
            {
                timesheet.Overtime.TimeSpan = TimeSpan.Zero;
                timesheet.Overtime.Hours = 0;
                timesheet.Overtime.CrossNight.TimeSpan = TimeSpan.Zero;
                timesheet.Overtime.CrossNight.Hours = 0;
                return;
            }
            // Caps total overtime at RequisiteHrs, using up normal hours first. Example: with 3 h
            // allowed, 4 h + 1 h cross-night becomes 3 h + 0. With 3 h allowed, 2 h + 2 h becomes
            // 2 h + 1 h.
            if (timesheet.Overtime.Hours + timesheet.Overtime.CrossNight.Hours > timesheet.RequisiteHrs && timesheet.RequisiteHrs != null)
            {
                var reqhrs = timesheet.RequisiteHrs.Value;
                if (timesheet.Overtime.Hours > reqhrs)
                {
                    timesheet.Overtime.Hours = reqhrs;
                    timesheet.Overtime.CrossNight.Hours = 0;

                    timesheet.Overtime.TimeSpan = timesheet.Overtime.Hours.ToTimeSpan();
                    timesheet.Overtime.CrossNight.TimeSpan = TimeSpan.Zero;
                }
                else
                {
                    reqhrs -= timesheet.Overtime.Hours;
                    if (timesheet.Overtime.CrossNight.Hours > reqhrs)
                    {
                        timesheet.Overtime.CrossNight.Hours = reqhrs;
                        timesheet.Overtime.CrossNight.TimeSpan = timesheet.Overtime.CrossNight.Hours.ToTimeSpan();
                    }
                }
            }
        }


        #region DoRound

        /// <summary>
        /// Keeps the unrounded hours in HoursNoRound, then rounds both time-sheet parts from their
        /// TimeSpans.
        /// </summary>
        public virtual void DoRound(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            timesheet.Overtime.HoursNoRound = timesheet.Overtime.Hours;
            RoundByTimeSpan(timesheet.Overtime, shift.Overtime);
            RoundByTimeSpan(timesheet.Overtime.CrossNight, shift.Overtime.CrossNight);
        }

        /// <summary>
        /// Sum and weekly sheets round from Hours because their figures are hour totals.
        /// </summary>
        public void DoRound(SumSheetEntity sumsheet, ShiftEntity shift)
        {
            sumsheet.Overtime.HoursNoRound = sumsheet.Overtime.Hours;
            RoundByHours(sumsheet.Overtime, shift.Overtime);
        }

        public void DoRound(WeeklySheetEntity weeklysheet, ShiftEntity shift)
        {
            weeklysheet.Overtime.HoursNoRound = weeklysheet.Overtime.Hours;
            RoundByHours(weeklysheet.Overtime, shift.Overtime);
        }

        /// <summary>
        /// Prorated overtime is rounded with the shift's normal overtime settings.
        /// </summary>
        public void DoProrateRound(WeeklySheetEntity weeklysheet, ShiftEntity shift)
        {
            weeklysheet.ProrateOvertime.HoursNoRound = weeklysheet.ProrateOvertime.Hours;
            RoundByHours(weeklysheet.ProrateOvertime, shift.Overtime);
        }

        #endregion

        /// <summary>
        /// Removes the prorated part of each item from the weekly item with the same key, and only
        /// when a prorate pay period is set. Example: 5 h in an item with 2 h prorated leaves 3 h.
        /// Zero-hour prorated items are skipped.
        /// </summary>
        public void DoProrate(WeeklySheetEntity weeklysheet)
        {
            if (string.IsNullOrEmpty(weeklysheet.ProratePayPeriod)) return;
            var otItems = weeklysheet.Overtime.Items;
            foreach (var l in weeklysheet.ProrateOvertime.Items)
            {
                if (l.Value.Hour != 0)
                    otItems[l.Key].Hour = otItems[l.Key].Hour - l.Value.Hour;
            }
        }
        
    }
}
