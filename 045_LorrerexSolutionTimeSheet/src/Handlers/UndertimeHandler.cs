/*
 * Calculates how many scheduled hours an employee missed by leaving early or not working the
 * shift, and then refines that figure. CalcHours finds the scheduled end, pulls it earlier for
 * afternoon leave, and compares it with the clock-out. It also handles cross-night cases, takes
 * out the meal break and caps the result. DoMatch, DoMin, DoRound and DoAdjust then rework
 * Undertime.Hours and its TimeSpan by employee rounding rules, a minimum threshold, shift rounding
 * and manual adjustments. GetRemark adds the token's remark to Odd while undertime remains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Interfaces;
using Lorrerex.Misc.Attributes;
using Lorrerex.Misc;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    /// <summary>
    /// 缺勤時數計算及取整
    /// </summary>
    [HandlerAttribute("UndertimeHandler")]
    public class UnderTimeHandler : BaseHandler, IUndertimeHandler
    {
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="credentialToken"></param>
        public UnderTimeHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        /// <summary>
        /// 取備註
        /// </summary>
        /// <param name="timesheet"></param>
        public void GetRemark(TimeSheetEntity timesheet)
        {
            
            // The remark is appended after a comma when Odd already has text, so calling this
            // again appends it again.
            if (!string.IsNullOrEmpty(TimeSheetToken.UnderTimeRemark) && timesheet.Undertime.Hours > 0)
                    timesheet.Odd = string.IsNullOrEmpty(timesheet.Odd) ? TimeSheetToken.UnderTimeRemark : string.Format("{0},{1}", timesheet.Odd, TimeSheetToken.UnderTimeRemark);
        }

        /// <summary>
        /// 計算缺勤時數
        /// </summary>
        /// <param name="timesheet"></param>
        /// <param name="shift"></param>
        public virtual void CalcHours(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            // Starting from zero keeps the TimeSpan non-null for the later Value reads; the early
            // return just below leaves Hours unchanged.
            timesheet.Undertime.TimeSpan = TimeSpan.Zero;
            TimeSpan? endTime = shift.Undertime.EndTime != null ? shift.Undertime.EndTime : shift.TimeOut;
            if (endTime == null) return;
            // Clock times earlier than this line are treated as belonging to the next day in the
            // cross-night comparisons below.
            TimeSpan day2BreakLine = shift.Day2Breakline != null ? (TimeSpan)shift.Day2Breakline : new TimeSpan(0, 6, 0, 0);  //缺勤離開不換日界線，預設6:00
            // The afternoon length defaults to half the shift; for example, an 8-hour shift with
            // no ShiftHoursPm gives 4.
            double shiftPmHours = shift.ShiftHoursPm ?? shift.ShiftHours.GetValueOrDefault() / 2;
            // A full-day leave, or a half-day leave on a day coded H, skips the clock-out
            // comparison, so the meal and cap steps see zero undertime.
            if (timesheet.Leave.Day != 1 && !(timesheet.Leave.Day == 0.5 && timesheet.Calendar.WorkCode == "H"))
            {
                #region 如果有請下半天假

                if (!(timesheet.Leave.Day == 0 && timesheet.Leave.Hours == 0) && timesheet.Leave.AmPm.Contains("PM"))
                {
                    #region 請假扣除時間
                    double pmLeaveHour = 0;
                    // Afternoon leave is summed per item: a half day counts as the afternoon
                    // length, other day counts are multiplied by ShiftHours, and hour-based items
                    // add their hours.
                    foreach (TimeSheetEntity.LVType l in timesheet.Leave.Items)
                    {
                        if (l.AmPm == "PM")
                        {
                            if (l.Day == 0.5)
                            {
                                pmLeaveHour += shiftPmHours;
                            }
                            else if (l.Day != 0)
                            {
                                pmLeaveHour += l.Day * shift.ShiftHours.GetValueOrDefault();
                            }
                            else
                            {
                                pmLeaveHour += l.Hours;
                            }
                        }
                    }
                    #endregion
                    //扣假算班表結束時間
                    //有一天則當有半天假 然後用總扣勤來扣除下半天假          
                    if (pmLeaveHour == shiftPmHours)
                    {
                        // When the leave exactly covers the afternoon, the end becomes the morning
                        // clock-out time, or else the end less the afternoon length; for example,
                        // 18:00 minus 4 gives 14:00.
                        endTime = shift.TimeOutAm != null ? shift.TimeOutAm.Value : endTime.Value.Add(TimeSpan.FromHours(-shiftPmHours));
                    }
                    else if (TimeSheetToken.LeaveExcludeMeal == "1" && pmLeaveHour >= shiftPmHours)
                    {                       
                        // With LeaveExcludeMeal set to "1", leave of at least an afternoon also
                        // takes the meal hours off the end time.
                        pmLeaveHour += shift.Meal.Hours.GetValueOrDefault();
                        endTime = endTime.Value.Add(TimeSpan.FromHours(-pmLeaveHour));
                    }
                    else
                    {
                        //扣除半天假                       
                        endTime = endTime.Value.Add(TimeSpan.FromHours(-pmLeaveHour));
                    }

                    //跨日修改
                    if (shift.TimeIn > endTime) endTime = endTime.Value.Add(new TimeSpan(1, 0, 0, 0));

                    // A clock-in later than the clock-out means the employee left after midnight,
                    // so a day is added before comparing.
                    TimeSpan? otherOut = timesheet.TimeIn > timesheet.TimeOut ? timesheet.TimeOut.Value.Add(new TimeSpan(1, 0, 0, 0)) : timesheet.TimeOut;

                    if (otherOut < endTime) {
                        timesheet.Undertime.TimeSpan = endTime - otherOut; //扣除缺勤時間
                    }
                }

                #endregion
                else
                {
                    #region 無扣下半天假

                    if (shift.IsCrossNightShift)
                    {
                        // For a cross-night shift, a clock-out later than the shift start means
                        // the employee left the same evening. For example, a 22:00 to 06:00 shift
                        // with a 23:00 clock-out gives 30:00 minus 23:00, which is seven hours.
                        if (timesheet.TimeOut > shift.TimeIn)
                        {
                            timesheet.Undertime.TimeSpan = (endTime.Value.Add(new TimeSpan(1, 0, 0, 0)) - timesheet.TimeOut); //扣除缺勤時間
                        }
                        else if (timesheet.TimeOut < endTime)
                        {
                            timesheet.Undertime.TimeSpan = endTime - timesheet.TimeOut; //扣除缺勤時間
                        }
                        else if (timesheet.TimeOut > day2BreakLine && timesheet.TimeOut < shift.TimeIn)
                        {
                            // A clock-out between the break line and the next shift start counts
                            // as missing the whole shift.
                            timesheet.Undertime.TimeSpan = ToTimeSpan((double)shift.ShiftHours);
                        }
                    }
                    else if (timesheet.CrossNight.IsCrossNight == true)
                    {
                        TimeSpan? compareTime = timesheet.TimeOut;
                        // On a cross-night day, times before the break line move to the next day.
                        // For example, an 01:00 clock-out against a 23:00 end becomes 25:00 and
                        // yields no undertime.
                        if (day2BreakLine > endTime) endTime = endTime.Value.Add(new TimeSpan(1, 0, 0, 0));
                        if (day2BreakLine > compareTime) compareTime = compareTime.Value.Add(new TimeSpan(1, 0, 0, 0));
                        if (compareTime < endTime)
                        {
                            timesheet.Undertime.TimeSpan = endTime - compareTime; //扣除缺勤時間
                        }
                    }
                    else
                    {
                        if (timesheet.TimeOut < endTime) //抓班表結束時間
                        {
                            timesheet.Undertime.TimeSpan = endTime - timesheet.TimeOut; //扣除缺勤時間
                        }
                    }

                    #endregion
                }
            }

            //扣休息時間
            if (shift.Undertime.Meal && (shift.TimeOutAm != null && shift.TimeInPm != null && shift.Meal.Hours != null))
            {
                // Meal time is taken out only when undertime exceeds the afternoon length, that
                // is, when the early leave reaches into the morning.
                if (timesheet.Undertime.TimeSpan != null && timesheet.Undertime.TimeSpan.Value.TotalHours > shiftPmHours)
                {
                    // Times before the break line are shifted a day so the lunch window can be
                    // compared across midnight.
                    TimeSpan outAmT = (shift.TimeOutAm < day2BreakLine) ? shift.TimeOutAm.Value.Add(new TimeSpan(1, 0, 0, 0)) : shift.TimeOutAm.Value;
                    TimeSpan inPmT = (shift.TimeInPm < day2BreakLine) ? shift.TimeInPm.Value.Add(new TimeSpan(1, 0, 0, 0)) : shift.TimeInPm.Value;
                    TimeSpan? otOutT = (timesheet.TimeOut < day2BreakLine) ? timesheet.TimeOut.Value.Add(new TimeSpan(1, 0, 0, 0)) : timesheet.TimeOut;

                    if (shift.TimeIn > endTime) endTime = endTime.Value.Add(new TimeSpan(1, 0, 0, 0));
                    // Leaving during lunch counts only the afternoon: with lunch from 12:00 to
                    // 13:00, an end of 17:00 and a 12:30 clock-out, undertime is four hours.
                    // Leaving earlier subtracts the meal hours from the raw figure instead.
                    if (otOutT >= outAmT && otOutT <= inPmT)
                    {
                        timesheet.Undertime.TimeSpan = endTime - inPmT; //扣除缺勤時間						
                    }
                    else
                    {
                        timesheet.Undertime.TimeSpan = timesheet.Undertime.TimeSpan - shift.Meal.Hours.Value.ToTimeSpan(); //扣除缺勤時間
                    }
                }
            }

            //最大上限為班別總扣勤
            if (timesheet.Undertime.TimeSpan.Value.TotalHours > shift.ShiftHours.ToDouble() + shift.Meal.Hours.ToDouble())
            {
                // Undertime is never allowed to exceed shift hours plus meal hours.
                timesheet.Undertime.TimeSpan = (shift.ShiftHours.ToDouble() + shift.Meal.Hours.ToDouble()).ToTimeSpan();
            }

            // Hours are rounded to two decimals, with halves rounded away from zero.
            timesheet.Undertime.Hours = Math.Round(timesheet.Undertime.TimeSpan.Value.TotalHours, 2, MidpointRounding.AwayFromZero);
        }


        /// <summary>
        /// 依員工設定配對
        /// </summary>
        /// <param name="timesheet"></param>
        public void DoMatch(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            // With no rounding rules for this employee, hours and span stay as they are; otherwise
            // MatchHours maps the hours and the span is rebuilt from them.
            var list = FilterEmp<RoundEntity>(timesheet, shift.UtRounds);
            if (!list.Any())
                return;

            timesheet.Undertime.Hours = MatchHours(timesheet.Undertime.Hours, list);
            
            timesheet.Undertime.TimeSpan = timesheet.Undertime.Hours.ToTimeSpan();
        }

        /// <summary>
        /// 依班表規則塞最小
        /// </summary>
        /// <param name="timesheet"></param>
        public void DoMin(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            //假設不管ClearYn都需要IsUndertime
            if (timesheet.Undertime.Hours > 0)
                timesheet.Undertime.IsUndertime = "Y";

            // IsUndertime is set before the threshold check, so it stays "Y" after zeroing unless
            // ClearYn clears it.
            if (shift.Undertime.Min == null) return;

            if (timesheet.Undertime.Hours == 0) return;

            // Undertime at or below Min is dropped; for example, Min 0.25 wipes 0.2 hours but
            // keeps 0.3.
            if (timesheet.Undertime.Hours <= shift.Undertime.Min && shift.Undertime.Min != null)  //缺勤時數比設定值小就歸0
            {
                timesheet.Undertime.Hours = 0;
                timesheet.Undertime.TimeSpan = TimeSpan.Zero;
                if (shift.Undertime.ClearYn)     //Odd標記清空
                {
                    timesheet.Undertime.IsUndertime = "";
                }
            }
        }

        /// <summary>
        /// 小時數取整
        /// </summary>
        /// <param name="timesheet"></param>
        /// <param name="shift"></param>
        public void DoRound(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            // The pre-rounding hours are kept in HoursNoRound before RoundByHours applies the
            // shift's undertime rounding settings.
            timesheet.Undertime.HoursNoRound = timesheet.Undertime.Hours;
            RoundByHours(timesheet.Undertime, shift.Undertime);
        }

        /// <summary>
        /// 調整
        /// </summary>
        /// <param name="timesheet"></param>
        public void DoAdjust(TimeSheetEntity timesheet)
        {
            foreach (var adjust in timesheet.Adjust.Items)
            {
                // Any adjustment that lists UT clears undertime entirely, leaving both span and
                // hours at zero.
                if (adjust.Value.Items.Contains("UT"))
                {
                    timesheet.Undertime.TimeSpan = TimeSpan.Zero;
                    timesheet.Undertime.Hours = Math.Round(timesheet.Undertime.TimeSpan.Value.TotalHours, 2, MidpointRounding.AwayFromZero);
                }
            }
        }
    }
}
