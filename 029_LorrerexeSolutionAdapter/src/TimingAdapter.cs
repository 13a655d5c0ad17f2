/*
 * Checks clock-in and clock-out times against a shift and works out lateness, undertime, overtime
 * at each end, break hours and worked hours. It also rounds a time or an hour total. Times arrive
 * as strings and are parsed with Convert.ToDateTime. An end earlier than its start is moved 24
 * hours later, so overnight spans count. ValidateTiming needs fixed shift times, while
 * FlexValidateTiming lets flexible shifts skip them and also subtracts deduction hours. Both write
 * into the caller's TimingResultItem and report failure through ErrMsg.
 */
using System;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.Adapter
{
    public class TimingAdapter : BaseAdapter
    {
        /// <summary>
        /// 验证打卡时间
        /// </summary>
        /// <param name="itmTimingSetup">排班信息</param>
        /// <param name="itmTimingInput">打卡信息</param>
        /// <param name="itmTimingResult">计算结果</param>
        public bool ValidateTiming(TimingSetupItem itmTimingSetup,TimingInputItem itmTimingInput, ref TimingResultItem itmTimingResult)
        {
            // Returns false with ErrMsg set when a setup or input time is empty or cannot be
            // parsed; otherwise it fills the result and returns true.
            bool bRet = true;

            // 判断参数
            if(String.IsNullOrEmpty(itmTimingSetup.TimeIn) || String.IsNullOrEmpty(itmTimingSetup.TimeOut))
            {
                bRet = false;
                this.ErrMsg = "The setup timing is not correct.";
                return bRet;
            }

            if(String.IsNullOrEmpty(itmTimingInput.TimeIn) || String.IsNullOrEmpty(itmTimingInput.TimeOut))
            {
                bRet = false;
                this.ErrMsg = "The input timing is not correct.";
                return bRet;
            }

            try
            {
                DateTime dtStartTime = new DateTime();
                DateTime dtEndTime = new DateTime();
                DateTime dtTimeIn = new DateTime();
                DateTime dtTimeOut = new DateTime();

                dtStartTime = Convert.ToDateTime(itmTimingSetup.TimeIn);
                dtEndTime = Convert.ToDateTime(itmTimingSetup.TimeOut);
                // A 22:00 to 06:00 shift gets its end moved to 06:00 the next day, which makes an
                // 8-hour shift.
                if (dtEndTime < dtStartTime)
                {
                    dtEndTime = dtEndTime.AddHours(24);
                }
                dtTimeIn = Convert.ToDateTime(itmTimingInput.TimeIn);
                dtTimeOut = Convert.ToDateTime(itmTimingInput.TimeOut);
                // Punches that cross midnight are handled the same way, so 20:00 to 04:00 is an
                // 8-hour stay.
                if (dtTimeOut < dtTimeIn)
                {
                    dtTimeOut = dtTimeOut.AddHours(24);
                }

                TimeSpan inputSpan = dtTimeOut - dtTimeIn;
                // Starts as the whole stay and shrinks by each part of a break that falls inside
                // it.
                double dInputTotalHours = inputSpan.TotalHours;

                // 计算中休
                double dTotalBreakHours = 0;
                if (itmTimingSetup.TimeBreak != null && itmTimingSetup.TimeBreak.Length > 0)
                {
                    foreach (TimeBreakItem itmBreak in itmTimingSetup.TimeBreak)
                    {
                        // Breaks with an empty time are skipped; the rest are parsed on the same
                        // base date as the punches.
                        if (itmBreak != null && !String.IsNullOrEmpty(itmBreak.TimeIn) && !String.IsNullOrEmpty(itmBreak.TimeOut))
                        {
                            //  检查中休时间是否要跨天
                            DateTime dtBreakStart = Convert.ToDateTime(itmBreak.TimeIn);
                            DateTime dtBreakEnd = Convert.ToDateTime(itmBreak.TimeOut);
                            if (dtBreakEnd < dtBreakStart)
                            {
                                dtBreakEnd = dtBreakEnd.AddHours(24);
                            }
                            // When the stay crosses midnight and the break ends at or before
                            // clock-in, the break is moved to the next day. Example: in 20:00 and
                            // out 04:00 turn a 01:00-02:00 break into next-day hours, which count
                            // 1 hour.
                            if (dtBreakEnd <= dtTimeIn && dtTimeOut.Date > dtTimeIn.Date)
                            {
                                dtBreakStart = dtBreakStart.AddHours(24);
                                dtBreakEnd = dtBreakEnd.AddHours(24);
                            }

                            // 计算中休
                            if (dtBreakStart >= dtTimeIn && dtBreakEnd <= dtTimeOut)
                            {
                                TimeSpan breakSpan = dtBreakEnd - dtBreakStart;
                                dTotalBreakHours = dTotalBreakHours + breakSpan.TotalHours;

                                dInputTotalHours = dInputTotalHours - breakSpan.TotalHours;

                            }
                            else if (dtBreakStart < dtTimeIn && dtBreakEnd > dtTimeIn)
                            {
                                // Example: a 08:30-09:30 break with clock-in 09:00 counts 0.5
                                // hours.
                                TimeSpan breakSpan = (dtBreakEnd < dtTimeOut ? dtBreakEnd : dtTimeOut) - dtTimeIn;
                                dTotalBreakHours = dTotalBreakHours + breakSpan.TotalHours;

                                dInputTotalHours = dInputTotalHours - breakSpan.TotalHours;
                            }
                            else if (dtBreakStart < dtTimeOut && dtBreakEnd > dtTimeOut)
                            {
                                TimeSpan breakSpan = dtTimeOut - dtBreakStart;
                                dTotalBreakHours = dTotalBreakHours + breakSpan.TotalHours;

                                dInputTotalHours = dInputTotalHours - breakSpan.TotalHours;
                            }

                        }
                    }
                }

                // 比较迟到早退
                TimeSpan timeSpanLate = dtTimeIn - dtStartTime;
                // Lateness and over-time-in are opposite signs of one difference, as are undertime
                // and over-time-out, so at most one of each pair is written. A non-positive value
                // leaves that field as the caller set it. Example: shift 09:00-18:00 with punches
                // 09:15-19:00 gives Lateness 0.25 and OverTimeOut 1.
                TimeSpan timeSpanUnder = dtEndTime - dtTimeOut;
                TimeSpan timeSpanOverIn = dtStartTime - dtTimeIn;
                TimeSpan timeSpanOverOut = dtTimeOut - dtEndTime;

                double dLateTotalHours = timeSpanLate.TotalHours;
                double dUnderTotalHours = timeSpanUnder.TotalHours;
                double dOverInTotalHours = timeSpanOverIn.TotalHours;
                double dOverOutTotalHours = timeSpanOverOut.TotalHours;

                if (timeSpanLate.TotalHours > 0)
                {
                    itmTimingResult.Lateness = dLateTotalHours;
                }
                if (timeSpanUnder.TotalHours > 0)
                {
                    itmTimingResult.Undertime = dUnderTotalHours;
                }

                if (timeSpanOverIn.TotalHours > 0)
                {
                    itmTimingResult.OverTimeIn = dOverInTotalHours;
                }

                if (timeSpanOverOut.TotalHours > 0)
                {
                    itmTimingResult.OverTimeOut = dOverOutTotalHours;
                }

                // 计算工时
                itmTimingResult.WorkHours = dInputTotalHours;
                // StayOverHours is the whole stay before breaks, and WorkHours is the stay minus
                // BreakHours; 09:00-18:00 with a 1-hour break gives 9, 8 and 1.
                itmTimingResult.StayOverHours = inputSpan.TotalHours;
                itmTimingResult.BreakHours = dTotalBreakHours;

                
            }
            catch(Exception e)
            {
                // A time string that Convert.ToDateTime cannot parse ends here as false, with the
                // exception message in ErrMsg.
                bRet = false;
                this.ErrMsg = e.Message;
                return bRet;
            }

            return bRet;

        }


        /// <summary>
        /// 验证打卡时间
        /// </summary>
        /// <param name="itmTimingSetup">排班信息</param>
        /// <param name="itmTimingInput">打卡信息</param>
        /// <param name="itmTimingResult">计算结果</param>
        public bool FlexValidateTiming(TimingSetupItem itmTimingSetup, TimingInputItem itmTimingInput, ref TimingResultItem itmTimingResult)
        {
            // Works like ValidateTiming, but shift times are required only when FlexibleTiming is
            // false. Lateness and overtime are worked out only when both shift times are given,
            // and deduction hours are taken off the worked hours.
            bool bRet = true;

            // 判断参数
            if (!itmTimingSetup.FlexibleTiming)
            {
                if (String.IsNullOrEmpty(itmTimingSetup.TimeIn) || String.IsNullOrEmpty(itmTimingSetup.TimeOut))
                {
                    bRet = false;
                    this.ErrMsg = "The setup timing is not correct.";
                    return bRet;
                }
            }
            if (String.IsNullOrEmpty(itmTimingInput.TimeIn) || String.IsNullOrEmpty(itmTimingInput.TimeOut))
            {
                bRet = false;
                this.ErrMsg = "The input timing is not correct.";
                return bRet;
            }

            try
            {
                DateTime dtTimeIn = new DateTime();
                DateTime dtTimeOut = new DateTime();

                dtTimeIn = Convert.ToDateTime(itmTimingInput.TimeIn);
                dtTimeOut = Convert.ToDateTime(itmTimingInput.TimeOut);
                if (dtTimeOut < dtTimeIn)
                {
                    // Punches that cross midnight get their clock-out moved to the next day.
                    dtTimeOut = dtTimeOut.AddHours(24);
                }

                TimeSpan inputSpan = dtTimeOut - dtTimeIn;
                double dInputTotalHours = inputSpan.TotalHours;

                // 计算中休
                double dTotalBreakHours = 0;
                if (itmTimingSetup.TimeBreak != null && itmTimingSetup.TimeBreak.Length > 0)
                {
                    foreach (TimeBreakItem itmBreak in itmTimingSetup.TimeBreak)
                    {
                        if (itmBreak != null && !String.IsNullOrEmpty(itmBreak.TimeIn) && !String.IsNullOrEmpty(itmBreak.TimeOut))
                        {
                            //  检查中休时间是否要跨天
                            DateTime dtBreakStart = Convert.ToDateTime(itmBreak.TimeIn);
                            DateTime dtBreakEnd = Convert.ToDateTime(itmBreak.TimeOut);
                            if (dtBreakEnd < dtBreakStart)
                            {
                                dtBreakEnd = dtBreakEnd.AddHours(24);
                            }
                            // Uses the same next-day rule for breaks as ValidateTiming when the
                            // stay crosses midnight.
                            if (dtBreakEnd <= dtTimeIn && dtTimeOut.Date > dtTimeIn.Date)
                            {
                                dtBreakStart = dtBreakStart.AddHours(24);
                                dtBreakEnd = dtBreakEnd.AddHours(24);
                            }

                            // 计算中休
                            if (dtBreakStart >= dtTimeIn && dtBreakEnd <= dtTimeOut)
                            {
                                TimeSpan breakSpan = dtBreakEnd - dtBreakStart;
                                dTotalBreakHours = dTotalBreakHours + breakSpan.TotalHours;

                                dInputTotalHours = dInputTotalHours - breakSpan.TotalHours;

                            }
                            else if (dtBreakStart < dtTimeIn && dtBreakEnd > dtTimeIn)
                            {
                                TimeSpan breakSpan = (dtBreakEnd < dtTimeOut ? dtBreakEnd : dtTimeOut) - dtTimeIn;
                                dTotalBreakHours = dTotalBreakHours + breakSpan.TotalHours;

                                dInputTotalHours = dInputTotalHours - breakSpan.TotalHours;
                            }
                            else if (dtBreakStart < dtTimeOut && dtBreakEnd > dtTimeOut)
                            {
                                TimeSpan breakSpan = dtTimeOut - dtBreakStart;
                                dTotalBreakHours = dTotalBreakHours + breakSpan.TotalHours;

                                dInputTotalHours = dInputTotalHours - breakSpan.TotalHours;
                            }

                        }
                    }
                }

                // 应扣减工作时间
                double dTotalDeductHours = 0;
                // Deductions apply only when NeedDeduct is set. An entry with nonzero WorkHours
                // and DeductHours applies once the hours after breaks reach its WorkHours.
                if (itmTimingSetup.NeedDeduct)
                {
                    double dMaxDeduct = 0;
                    if (itmTimingSetup.TimeDeduct != null && itmTimingSetup.TimeDeduct.Length > 0)
                {
                        foreach (TimeDeductItem itmDeduct in itmTimingSetup.TimeDeduct)
                        {
                            if (itmDeduct != null && itmDeduct.WorkHours != 0 && itmDeduct.DeductHours != 0)
                            {
                                // Example: 9 hours after breaks with entries (4 h, 0.5) and (8 h,
                                // 1) applies both; cumulative mode deducts 1.5, otherwise the
                                // largest, 1.
                                if (dInputTotalHours >= itmDeduct.WorkHours)
                                {
                                    // dMaxDeduct starts at 0, so the first entry that applies sets
                                    // it, and later entries replace it only when larger.
                                    if (dMaxDeduct == 0) dMaxDeduct = itmDeduct.DeductHours;
                                    if (itmDeduct.DeductHours > dMaxDeduct) dMaxDeduct = itmDeduct.DeductHours;

                                    // 累积扣减
                                    if (itmTimingSetup.CumulateDeductHours)
                                    {
                                        dTotalDeductHours = dTotalDeductHours + itmDeduct.DeductHours;
                                    }
                                }
                            }
                        }
                    }

                    // 设置最大扣减
                    if (!itmTimingSetup.CumulateDeductHours) dTotalDeductHours = dMaxDeduct;
                }

                // Flexible shifts without fixed times skip this block, leaving Lateness, Undertime
                // and both overtime fields as the caller set them.
                if (!String.IsNullOrEmpty(itmTimingSetup.TimeIn) && !String.IsNullOrEmpty(itmTimingSetup.TimeOut))
                {
                    DateTime dtStartTime = Convert.ToDateTime(itmTimingSetup.TimeIn);
                    DateTime dtEndTime = Convert.ToDateTime(itmTimingSetup.TimeOut);
                    // Uses the same overnight rule and sign tests as ValidateTiming.
                    if (dtEndTime < dtStartTime) dtEndTime = dtEndTime.AddHours(24);
                    // 比较迟到早退
                    TimeSpan timeSpanLate = dtTimeIn - dtStartTime;
                    TimeSpan timeSpanUnder = dtEndTime - dtTimeOut;
                    TimeSpan timeSpanOverIn = dtStartTime - dtTimeIn;
                    TimeSpan timeSpanOverOut = dtTimeOut - dtEndTime;

                    double dLateTotalHours = timeSpanLate.TotalHours;
                    double dUnderTotalHours = timeSpanUnder.TotalHours;
                    double dOverInTotalHours = timeSpanOverIn.TotalHours;
                    double dOverOutTotalHours = timeSpanOverOut.TotalHours;

                    if (timeSpanLate.TotalHours > 0)
                    {
                        itmTimingResult.Lateness = dLateTotalHours;
                    }
                    if (timeSpanUnder.TotalHours > 0)
                    {
                        itmTimingResult.Undertime = dUnderTotalHours;
                    }

                    if (timeSpanOverIn.TotalHours > 0)
                    {
                        itmTimingResult.OverTimeIn = dOverInTotalHours;
                    }

                    if (timeSpanOverOut.TotalHours > 0)
                    {
                        itmTimingResult.OverTimeOut = dOverOutTotalHours;
                    }
                }

                // 计算工时
                itmTimingResult.WorkHours = dInputTotalHours - dTotalDeductHours;
                // WorkHours is the stay less breaks and deductions; 08:00-18:00 with a 1-hour
                // break and a 1-hour deduction gives 8 work hours and 10 stay hours.
                itmTimingResult.DeductHours = dTotalDeductHours;
                itmTimingResult.StayOverHours = inputSpan.TotalHours;
                itmTimingResult.BreakHours = dTotalBreakHours;
            }
            catch (Exception e)
            {
                // A time that cannot be parsed ends as false, with the exception message in
                // ErrMsg.
                bRet = false;
                this.ErrMsg = e.Message;
                return bRet;
            }

            return bRet;

        }

        /// <summary>
        /// 取整时间
        /// </summary>
        public bool RoundTiming(string sTimeOriginal,double dInterval,string sRoundDirection, ref string sTimeResult)
        {
            // Rounds the minute of a time to a multiple of dInterval minutes, up for "1" and down
            // for "0". It drops seconds and milliseconds and writes HH:mm:ss. Any other direction
            // leaves the minute at 0, which gives the start of the hour.
            bool bRet = true;

            // 检查参数
            if(String.IsNullOrEmpty(sTimeOriginal))
            {
                bRet = false;
                this.ErrMsg = "Input timing is not correct.";
                return bRet;
            }

            // A zero interval means no rounding, and the original string is returned as given
            // rather than reformatted.
            if(dInterval==0)
            {
                sTimeResult = sTimeOriginal;
                return bRet;
            }

            // 计算取整时间
            DateTime dtEachin = Convert.ToDateTime(sTimeOriginal);

            // Only the minute is rounded. Example: 08:07:45 with interval 15 gives 08:15:00
            // rounding up and 08:00:00 rounding down.
            double sltime = dtEachin.Minute ;
            double dResultMinute = 0;
            if (sRoundDirection == "1")
            {
                // Rounding up can reach 60, as with minute 50 and interval 30, and AddMinutes
                // carries that into the next hour: 08:50 becomes 09:00:00.
                dResultMinute = (int)(System.Math.Ceiling(sltime / dInterval) * dInterval);
            }
            else if (sRoundDirection == "0")
            {
                dResultMinute = (int)(System.Math.Truncate(sltime / dInterval) * dInterval);
            }


            // Clears minutes, seconds and milliseconds so the rounded minute is added back to the
            // start of the hour.
            dtEachin = dtEachin.AddMinutes(dtEachin.Minute * -1);
            dtEachin = dtEachin.AddSeconds(dtEachin.Second * -1);
            dtEachin = dtEachin.AddMilliseconds(dtEachin.Millisecond * -1);

            DateTime dtResult = dtEachin.AddMinutes(dResultMinute);
            // The date is dropped from the result, so 23:50 rounded up by 30 shows as 00:00:00.
            sTimeResult = dtResult.ToString("HH:mm:ss");

            return bRet;
        }

        /// <summary>
        /// 小时取整
        /// </summary>
        public bool RoundTiming(double dTotalHours,  double dInterval, string sRoundDirection, ref double dWorkHours)
        {
            // Rounds an hour total to a multiple of dInterval hours, up for "1" and toward zero
            // for "0". Any other direction leaves dWorkHours as the caller passed it. Example: 7.8
            // with 0.5 gives 8 up and 7.5 down.
            bool bRet = true;

            // A zero interval copies the total unchanged.
            if (dInterval == 0)
            {
                dWorkHours = dTotalHours;
                return bRet;
            }

            // 计算取整时间
            if (sRoundDirection == "1")
            {
                dWorkHours = System.Math.Ceiling(dTotalHours / dInterval) * dInterval ;
            }
            else if (sRoundDirection == "0")
            {
                dWorkHours = System.Math.Truncate(dTotalHours / dInterval) * dInterval;
            }

            return bRet;
        }

    }
}
