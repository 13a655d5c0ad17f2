/*
 * Measures meal breaks and lays out break and overtime segments on a timesheet's time line, using
 * times that are shifted by 24 hours when earlier than the shift's Day2Breakline (06:00 when
 * unset). CalcHours compares the break punches with the shift's meal allowance. CalcTimeLine first
 * spends each overtime item's minutes on the paid breaks (Unit > 0) in order and writes break
 * segments. It then writes overtime segments from the overtime start, less the shift's OtBreakList
 * minutes. CalcTimeLineForFlexShift instead places one block per overtime ratio back to back and
 * records the paid breaks inside each block. The remaining methods read and write break records
 * through TimeBreakAdapter, picking the query by role.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Shared.Adapters;
using Lorrerex.Shared.Entities;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.TimeSheet.Adapters;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Interfaces;
using Lorrerex.Solution.TimeSheet.Params;
using Extensions = Lorrerex.Misc.Extensions;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    [HandlerAttribute("TimeBreakHandler")]
    public class TimeBreakHandler : BaseHandler, ITimeBreakHandler
    {
        /// <summary>
        /// The cast requires a TimeSheetEntity and throws for any other ITimeSheetEntity
        /// implementation.
        /// </summary>
        public virtual void CalcHours(ITimeSheetEntity itimesheet, ShiftEntity shift)
        {
            TimeSheetEntity timesheet = (TimeSheetEntity)itimesheet;

            if (timesheet.Break == null)
            {
                return;
            }
            if (timesheet.Break.TimeIn == null || timesheet.Break.TimeOut == null)
            {
                return;
            }

            TimeSpan timeIn = (TimeSpan)timesheet.Break.TimeIn;
            TimeSpan timeOut = (TimeSpan)timesheet.Break.TimeOut;

            // Break.TimeOut is when the break starts and Break.TimeIn is when it ends. Out 12:00
            // and in 13:15 gives 1.25 hours. Out 23:30 and in 00:30 wraps past midnight: 24:30 -
            // 23:30 = 1 hour. Equal times give 0.
            double unit = (timeIn >= timeOut) ? (timeIn - timeOut).TotalHours : (timeIn.Add(new TimeSpan(1, 0, 0, 0)) - timeOut).TotalHours;

            timesheet.Break.Hours = Math.Round(unit, 2, MidpointRounding.AwayFromZero);
            // LateHours is cleared each time, so it stays 0 when the meal allowance is unset or
            // not exceeded.
            timesheet.Break.LateHours = 0;

            if (shift.Meal.Hours != null)
            {
                // The unrounded length is compared, but lateness is taken from the rounded Hours;
                // e.g. a 1.25-hour break with a 1-hour meal gives 0.25.
                if (unit > shift.Meal.Hours.Value)
                {
                    timesheet.Break.LateHours = Math.Round(timesheet.Break.Hours - shift.Meal.Hours.Value, 2, MidpointRounding.AwayFromZero);
                }
            }
        }

        public void CalcTimeLine(TimeSheetEntity timesheet, ShiftEntity shift, IEnumerable<BreakEntity> breaks)
        {
            if (timesheet.TimeIn == null || timesheet.TimeOut == null)
            {
                return;
            }

            // These values carry over between overtime items, so a break left part-used by one
            // item is continued by the next.
            int index = 0;
            double otHourMin = 0;
            string name = string.Empty;
            bool isCrossBreak = false;
            bool isEndOfLoop = false;
            TimeSpan breakInTemp = TimeSpan.MinValue;
            TimeSpan breakOutTemp = TimeSpan.MinValue;

            // The filter is deferred, so Count and ElementAt re-run it over breaks each time they
            // are called.
            IEnumerable<BreakEntity> unitBreaks = breaks.Where(b => b.Unit > 0);

            foreach (KeyValuePair<string, ComponentEntity> entry in timesheet.Overtime.Items)
            {
                name = entry.Key;

                double hours = timesheet.Overtime.Items[name].Hour;

                if (hours != 0)
                {
                    otHourMin = hours * 60;

                    // Each pass takes the next paid break, or the rest of a part-used one, and
                    // charges it to the current item while the item's minutes cover it.
                    while (true)
                    {
                        if (isCrossBreak)
                        {
                            isCrossBreak = false;
                        }
                        else
                        {
                            // Once every paid break has been consumed, isEndOfLoop ends this loop
                            // and also the outer one.
                            if (index == unitBreaks.Count())
                            {
                                isEndOfLoop = true;
                                break;
                            }

                            // This loop runs at most once: it takes the break at index and
                            // advances index.
                            for (int i = index; i < unitBreaks.Count(); i++)
                            {
                                BreakEntity unitBreak = unitBreaks.ElementAt(i);
                                // A break with only one end recorded gets the other end from
                                // BreakMinutes; e.g. TimeOut 13:00 with 60 minutes gives
                                // 12:00-13:00.
                                breakInTemp = unitBreak.TimeIn ?? unitBreak.TimeOut.Value.Subtract(TimeSpan.FromMinutes((double)unitBreak.BreakMinutes));
                                breakOutTemp = unitBreak.TimeOut ?? unitBreak.TimeIn.Value.Add(TimeSpan.FromMinutes((double)unitBreak.BreakMinutes));
                                index++;
                                break;
                            }
                        }                        
                        
                        TimeSpan breakTimeOuttes = breakOutTemp - breakInTemp;
                        double breakTimeOuttes_min = breakTimeOuttes.TotalMinutes;

                        // If the item has minutes left for the whole break, the break's full
                        // length goes to that item's overtime break hours and the next break is
                        // tried. Otherwise control falls through to split the break.
                        if (otHourMin >= breakTimeOuttes_min)
                        {
                            timesheet.Overtime.Break.Items[entry.Key].Hour += breakTimeOuttes_min / 60;
                            WriteTimeLine(breakInTemp, breakOutTemp, timesheet.TimeLine.Break.Items[name], true);
                            otHourMin = otHourMin - breakTimeOuttes_min;
                            continue;
                        }

                        break;
                    }

                    if (isEndOfLoop)
                    {
                        break;
                    }

                    // The item's remaining minutes end inside the current break. Example: 30
                    // minutes left on a 12:00-13:00 break writes 12:00-12:30. breakInTemp then
                    // moves to 12:30, and isCrossBreak makes the next item continue from there.
                    timesheet.Overtime.Break.Items[entry.Key].Hour += otHourMin / 60;
                    var timeranges = TimeSpan.FromMinutes(otHourMin);
                    var breakTempOut = breakInTemp.Add(timeranges);

                    WriteTimeLine(breakInTemp, breakTempOut, timesheet.TimeLine.Break.Items[name], true);

                    breakInTemp = breakTempOut;
                    isCrossBreak = true;
                }
            }

            double deductBreak = 0;

            // Overtime segments are only written when paid breaks exist. name is the item the
            // break phase stopped at.
            if (unitBreaks.Count() > 0)
            {
                //first reset before calc all
                foreach (KeyValuePair<string, ComponentEntity> entry in timesheet.Overtime.Items)
                {
                    ResetTimeLine(timesheet.TimeLine.Overtime.Items[entry.Key]);
                }
                bool calc = false;
                TimeSpan otInTemp = TimeSpan.MinValue;
                TimeSpan otTimeOut = breakOutTemp;

                foreach (KeyValuePair<string, ComponentEntity> entry in timesheet.Overtime.Items)
                {
                    // Items before name are skipped, and the first matching item sets up the
                    // overtime window once.
                    if (!calc)
                    {
                        if (name != entry.Key)
                        {
                            continue;
                        }
                        calc = true;
                        // When the paid breaks took all the overtime, nothing is left for the
                        // overtime time line.
                        if (!isEndOfLoop) break;

                        // The window starts at the shift's overtime start, or at the shift's time
                        // out when no start is set, and ends at the timesheet's time out.
                        otInTemp = (shift.Overtime.StartTime == null) ? (TimeSpan)shift.TimeOut : (TimeSpan)shift.Overtime.StartTime;
                        otTimeOut = (TimeSpan)timesheet.TimeOut;

                        // On cross-night sheets the end is moved a day later if it precedes the
                        // start, and either end before the breakline is moved to the next day.
                        // Example with 06:00: 22:00 to 02:00 becomes 22:00 to 26:00.
                        if (timesheet.CrossNight.IsCrossNight)
                        {
                            TimeSpan day2BreakLineT = (shift.Day2Breakline == null) ? new TimeSpan(6, 0, 0) : (TimeSpan)shift.Day2Breakline;

                            if (otInTemp > otTimeOut)
                            {
                                otTimeOut = otTimeOut.Add(new TimeSpan(1, 0, 0, 0));
                            }

                            if (otInTemp < day2BreakLineT)
                            {
                                otInTemp = otInTemp.Add(new TimeSpan(1, 0, 0, 0));
                            }

                            if (otTimeOut < day2BreakLineT)
                            {
                                otTimeOut = otTimeOut.Add(new TimeSpan(1, 0, 0, 0));
                            }
                        }

                        foreach (BreakEntity item in shift.OtBreakList)
                        {
                            TimeSpan day2BreakLine = (shift.Day2Breakline == null) ? new TimeSpan(6, 0, 0) : (TimeSpan)shift.Day2Breakline;
                            // A null end stays null, because comparing a null TimeSpan? with a
                            // value is false.
                            TimeSpan? inTemp = (item.TimeIn < day2BreakLine) ? item.TimeIn.Value.Add(new TimeSpan(1, 0, 0, 0)) : item.TimeIn;
                            TimeSpan? outTemp = (item.TimeOut < day2BreakLine) ? item.TimeOut.Value.Add(new TimeSpan(1, 0, 0, 0)) : item.TimeOut;

                            // A break is deducted when it lies inside the window. With both ends
                            // set, both must be inside. With only a start, it must be at or after
                            // the window start. With only an end, it must be at or before the
                            // window end. Breaks with neither end are ignored.
                            if ((inTemp != null) && (outTemp != null))
                            {
                                if (otInTemp <= inTemp && otTimeOut >= outTemp)
                                    deductBreak += item.BreakMinutes;
                                else
                                    continue;
                            }
                            else if ((inTemp != null) && (outTemp == null))
                            {
                                if (otInTemp <= inTemp)
                                    deductBreak += item.BreakMinutes;
                                else
                                    continue;

                            }
                            else if ((inTemp == null) && (outTemp != null))
                            {
                                if (otTimeOut >= outTemp)
                                    deductBreak += item.BreakMinutes;
                            }
                        }
                    }
                    else
                    {
                        // Items after the first take their full hours, since only the first could
                        // have been partly spent on paid breaks.
                        name = entry.Key;
                        otHourMin = timesheet.Overtime.Items[entry.Key].Hour * 60;
                    }

                    TimeSpan otduration = otTimeOut - otInTemp;
                    // Example: window 18:00-21:00 with 30 deducted minutes leaves 150 minutes. An
                    // item with 150 or more minutes gets the segment 18:00-20:30 and the loop
                    // stops.
                    double otduration_min = otduration.TotalMinutes - deductBreak;

                    if (otHourMin >= otduration_min)
                    {
                        if (deductBreak > 0)
                        {
                            TimeSpan duration = TimeSpan.FromMinutes(deductBreak);
                            var temp_otTimeOut = otTimeOut.Subtract(duration);
                            WriteTimeLine(otInTemp, temp_otTimeOut, timesheet.TimeLine.Overtime.Items[name], true);
                            break;
                        }
                        WriteTimeLine(otInTemp, otTimeOut, timesheet.TimeLine.Overtime.Items[name], true);
                        break;
                    }

                    // Otherwise the item gets a segment as long as its minutes; e.g. 90 minutes
                    // from 18:00 writes 18:00-19:30. The next item starts at 19:30, and the window
                    // end and deduction stay unchanged.
                    var timerange = TimeSpan.FromMinutes(otHourMin);
                    var otTimeChart = otInTemp.Add(timerange);

                    // The same day-shift rules as above are applied to the segment's end, and to
                    // its start if still before the breakline.
                    if (timesheet.CrossNight.IsCrossNight)
                    {
                        TimeSpan day2BreakLineT = (shift.Day2Breakline == null) ? new TimeSpan(6, 0, 0) : (TimeSpan)shift.Day2Breakline;

                        if (otInTemp > otTimeChart)
                        {
                            otTimeChart = otTimeChart.Add(new TimeSpan(1, 0, 0, 0));
                        }

                        if (otInTemp < day2BreakLineT)
                        {
                            otInTemp = otInTemp.Add(new TimeSpan(1, 0, 0, 0));
                        }

                        if (otTimeChart < day2BreakLineT)
                        {
                            otTimeChart = otTimeChart.Add(new TimeSpan(1, 0, 0, 0));
                        }
                    }

                    WriteTimeLine(otInTemp, otTimeChart, timesheet.TimeLine.Overtime.Items[name], true);
                    otInTemp = otTimeChart;
                }
            }
        }

        /// <summary>
        /// Lays out one block per overtime ratio in shift.Overtime.Ratios order, sized by that
        /// item's hours. When TimeSheetToken.JobDistribute is "1", blocks run backwards from time
        /// out; otherwise they run forwards from time in. Paid breaks falling inside a block are
        /// then recorded against that item.
        /// </summary>
        public void CalcTimeLineForFlexShift(TimeSheetEntity timesheet, ShiftEntity shift, IEnumerable<BreakEntity> breaks)
        {
            if (timesheet.TimeIn == null || timesheet.TimeOut == null)
            {
                return;
            }

            IEnumerable<BreakEntity> unitBreaks = breaks.Where(b => b.Unit > 0);            


            if (unitBreaks.Count() > 0)
            {
                TimeSpan timeIn = (TimeSpan)timesheet.TimeIn;
                TimeSpan timeOut = (TimeSpan)timesheet.TimeOut;
                TimeSpan day2BreakLineT = (shift.Day2Breakline == null) ? new TimeSpan(6, 0, 0) : (TimeSpan)shift.Day2Breakline;

                // Time in before the breakline moves to the next day, and time out then moves too
                // if it would precede time in.
                if (timeIn < day2BreakLineT)
                {
                    timeIn = timeIn.Add(new TimeSpan(1, 0, 0, 0));
                }

                if (timeIn > timeOut)
                {
                    timeOut = timeOut.Add(new TimeSpan(1, 0, 0, 0));
                }

                foreach (var item in shift.Overtime.Ratios)
                {
                    // Ratios with no matching overtime item, or a null one, are skipped.
                    if (!timesheet.Overtime.Items.ContainsKey(item.Field))
                        continue;
                    ComponentEntity ot = timesheet.Overtime.Items[item.Field];
                    if (ot == null)
                        continue;
                    // A zero-hour item returns from the whole method, so later ratios get no block
                    // or break.
                    if (ot.Hour == 0.0)
                        return;
                    TimeSpan tempTimeSpan = ot.Hour.ToTimeSpan();

                    if (TimeSheetToken.JobDistribute == "1")
                    {
                        timeIn = timeOut.Subtract(tempTimeSpan);
                    }
                    else
                    {
                        timeOut = timeIn.Add(tempTimeSpan);
                    }

                    // A positive break Amount on the item, read as hours, lengthens the block's
                    // end.
                    if (timesheet.Overtime.Break.Items[item.Field].Amount > 0)
                    {
                        TimeSpan minTimeReduce = TimeSpan.FromHours(timesheet.Overtime.Break.Items[item.Field].Amount);

                        timeOut = timeOut.Add(minTimeReduce);
                    }

                    // Each matching break assigns Hour rather than adding to it, so with several
                    // matches the last one in SortNo order sets the value.
                    foreach (var u in unitBreaks.OrderBy(m => m.SortNo))
                    {
                        TimeSpan day2BreakLine = (shift.Day2Breakline == null) ? new TimeSpan(6, 0, 0) : (TimeSpan)shift.Day2Breakline;
                        TimeSpan? inTemp = (u.TimeIn < day2BreakLine) ? u.TimeIn.Value.Add(new TimeSpan(1, 0, 0, 0)) : u.TimeIn;
                        TimeSpan? outTemp = (u.TimeOut < day2BreakLine) ? u.TimeOut.Value.Add(new TimeSpan(1, 0, 0, 0)) : u.TimeOut;

                        // Bounds are inclusive on both sides. With both ends set, both must be
                        // inside the block; with one end set, that end must be inside.
                        if ((inTemp != null) && (outTemp != null))
                        {
                            if (inTemp >= timeIn && inTemp <= timeOut)
                            {
                                if (outTemp >= timeIn && outTemp <= timeOut)
                                {
                                    timesheet.Overtime.Break.Items[item.Field].Hour =
                                        Extensions.ToDouble(u.BreakMinutes) / 60d;
                                    timesheet.TimeLine.Break.Items[item.Field] = WriteTimeLine(inTemp.Value, outTemp.Value,
                                        timesheet.TimeLine.Break.Items[item.Field], true);
                                }
                                else
                                    continue;
                            }
                            else
                                continue;
                        }
                        else if ((inTemp != null) && (outTemp == null))
                        {
                            if (inTemp >= timeIn && inTemp <= timeOut)
                            {
                                // With only a start known, the break runs from the start for
                                // BreakMinutes; e.g. 19:00 with 30 minutes gives 19:00-19:30.
                                TimeSpan gap = TimeSpan.FromMinutes((double)u.BreakMinutes);
                                TimeSpan dayin = (TimeSpan)inTemp;
                                TimeSpan dayout = ((TimeSpan)inTemp).Add(gap);
                                timesheet.Overtime.Break.Items[item.Field].Hour = Extensions.ToDouble(u.BreakMinutes) / 60d;                              
                                timesheet.TimeLine.Break.Items[item.Field] = WriteTimeLine(dayin, dayout, timesheet.TimeLine.Break.Items[item.Field], true);
                            }
                            else
                                continue;
                        }
                        else if ((inTemp == null) && (outTemp != null))
                        {
                            if (outTemp >= timeIn && outTemp <= timeOut)
                            {
                                TimeSpan gap = TimeSpan.FromMinutes((double)u.BreakMinutes);

                                var dayin = ((TimeSpan)outTemp).Subtract(gap);
                                TimeSpan dayout = (TimeSpan)outTemp;
                                timesheet.Overtime.Break.Items[item.Field].Hour = Extensions.ToDouble(u.BreakMinutes) / 60d;
                                
                                timesheet.TimeLine.Break.Items[item.Field] = WriteTimeLine(dayin, dayout, timesheet.TimeLine.Break.Items[item.Field], true);
                            }
                        }

                    }

                    // The next overtime item starts where this one ended, or ends where this one
                    // started when jobs are distributed.
                    if (TimeSheetToken.JobDistribute == "1")
                    {
                        timeOut = timeIn;
                    }
                    else
                    {
                        timeIn = timeOut;
                    }
                }

            }
        }

        public TimeBreakHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {

        }

        /// <summary>
        /// Loads the break records linked to the given id and maps each row to a TimeBreakEntity.
        /// </summary>
        public IEnumerable<TimeBreakEntity> GetEntities(int? id)
        {
            TimeBreakParam prm = new TimeBreakParam();            
            prm.Query.LinkId = id;
            TimeBreakAdapter adapter = new TimeBreakAdapter(DbPointer);
            DataTable result = adapter.Open(prm);

            return result.ToCollection<TimeBreakEntity>();
        }

        /// <summary>
        /// A parameter with Emp set is routed to the role-scoped query; otherwise it is opened as
        /// is.
        /// </summary>
        public DataTable Get(TimeBreakParam param)
        {
            if (param.Emp != null)
            {
                return GetByRole(param);
            }

            TimeBreakAdapter adapter = new TimeBreakAdapter(DbPointer);
            return adapter.Open(param);
        }
        
        /// <summary>
        /// Roles that TimeSheetToken.Role accepts use OpenByRole, "sup" uses OpenBySup and "emp"
        /// uses OpenByEmp. Any other role returns null.
        /// </summary>
        public DataTable GetByRole(TimeBreakParam param)
        {
            TimeBreakAdapter adapter = new TimeBreakAdapter(DbPointer);
            DataTable table = null;

            if (TimeSheetToken.Role.IsValidRole(CredentialToken.Role))
            {
                table = adapter.OpenByRole(param);
            }
            else
            {
                if (CredentialToken.Role == "sup")
                {
                    table = adapter.OpenBySup(param);
                }
                else if (CredentialToken.Role == "emp")
                {
                    table = adapter.OpenByEmp(param);
                }
            }

            return table;
        }

        /// <summary>
        /// Returns the adapter's integer result for the insert.
        /// </summary>
        public int Insert(TimeBreakEntity timesheetBreak)
        {        
            TimeBreakAdapter adapter = new TimeBreakAdapter(DbPointer);
            return adapter.Insert(timesheetBreak);
        }

        /// <summary>
        /// Returns the adapter's integer result for the update.
        /// </summary>
        public int Update(TimeBreakEntity timesheetBreak)
        {
            TimeBreakAdapter adapter = new TimeBreakAdapter(DbPointer);
            return adapter.Update(timesheetBreak);
        }
    }
}
