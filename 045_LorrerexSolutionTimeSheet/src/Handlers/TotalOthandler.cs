/*
 * Works out an employee day's total overtime from its regular, early-in and cross-night parts,
 * deducts break time from it and splits it by rate. CalcHours, or CalcHoursForFlexShift, which
 * leaves early-in out, writes Overtime.Total. DoBreak reads Total.Hours, so it only deducts once a
 * total has been set, and it then rebuilds the part hours and the total. CalcRate passes the final
 * Total.Hours and the employee-filtered ratios on to CalcOtRate.
 */
using System;
using System.Linq;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Misc;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    /// <summary>
    /// 加班總時
    /// </summary>
    public class TotalOtHandler : BaseHandler
    {
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="credentialToken"></param>
        public TotalOtHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        /// <summary>
        /// 加班扣休息
        /// </summary>
        /// <param name="timesheet"></param>
        /// <param name="shift"></param>
        /// <param name="doBefore">是否加班計算前先斷訊</param>
        public void DoBreak(TimeSheetEntity timesheet, ShiftEntity shift, bool doBefore = true)
        {
            /*
             * TA要求的修改項目
             * 1.判斷OT_BREAK_SEQUENCE=''為加扣條件
             * 2.OT_BREAK_SEQUENCE='1' 為總明細後扣
             * 3.其他不扣
             * 
             * 說明: 一般前扣者 錯值時無法判別何時何結果值 原只設定'' 待FIXHANDLER錯值時被調用
             */
            if (!(shift.Overtime.BreakSequence == "" && doBefore) && !(shift.Overtime.BreakSequence == "1" && !doBefore))
            {
                // Deduction runs only for BreakSequence "" when doBefore is true, or for "1" when
                // doBefore is false; any other value or pairing leaves overtime untouched.
                return;
            }
            
            //總加班時數為0
            double totalHours = timesheet.Overtime.Total.Hours;
            // With no overtime there is nothing to deduct from, and the hours are not recomputed.
            if (totalHours == 0)
                return;
            //排序加扣條件
            var list = shift.OtBreakList.Where(l => l.Genre == "OTTI");

            // Only OTTI break rules apply; when there are none, the part and total hours are left
            // as they were.
            if (list.Any())
            {
                // note:原法則是依照加扣條件(大到小)，慢慢扣除超過的訊斷。
                // 但主要需求是可能加班提早，且斷訊在加班計算後，
                // 故在此特別使用相反的方式，依照(小到大)的順序進行計算斷訊。
                foreach (var condtion in list.Reverse())
                {
                    // Walks the rules in reverse list order and applies only the first one whose
                    // BreakMin the total hours reach, since every branch below ends in break.
                    if (timesheet.Overtime.Total.Hours >= condtion.BreakMin)
                    {
                        TimeSpan time = new TimeSpan(0, condtion.BreakMinutes, 0);
                        // 加班時數>=預扣訊斷時，進行扣除(多扣/少扣部份則不處理，因理論上是可預期的)。
                        if (timesheet.Overtime.TimeSpan >= time)
                        {
                            timesheet.Overtime.TimeSpan = timesheet.Overtime.TimeSpan.Value.Subtract(time);
                            break;
                        }

                        // When regular overtime is shorter than the break, it drops to zero, and
                        // the remainder comes off early-in only if early-in covers it; otherwise
                        // early-in stays as it is. For example, a 30-minute break with 20 minutes
                        // of overtime and 60 of early-in leaves 0 and 50.
                        time = time.Subtract((TimeSpan)timesheet.Overtime.TimeSpan);
                        timesheet.Overtime.TimeSpan = TimeSpan.Zero;
                        if (timesheet.Overtime.EarlyIn.TimeSpan >= time)
                        {
                            timesheet.Overtime.EarlyIn.TimeSpan = timesheet.Overtime.EarlyIn.TimeSpan.Value.Subtract(time);
                            break;
                        }
                        break;
                    }                    
                }

                // Part hours are rounded to two decimals, halves away from zero, and the total is
                // summed again from those rounded parts.
                timesheet.Overtime.Hours = Math.Round(((TimeSpan)timesheet.Overtime.TimeSpan).TotalHours, 2, MidpointRounding.AwayFromZero);
                if (timesheet.Overtime.EarlyIn.TimeSpan != null)
                    timesheet.Overtime.EarlyIn.Hours = Math.Round(((TimeSpan)timesheet.Overtime.EarlyIn.TimeSpan).TotalHours, 2, MidpointRounding.AwayFromZero);
                timesheet.Overtime.Total.Hours = timesheet.Overtime.Hours + timesheet.Overtime.EarlyIn.Hours + timesheet.Overtime.CrossNight.Hours;
            }
        }

        /// <summary>
        /// 計算加班總時
        /// </summary>
        /// <param name="timesheet"></param>
        /// <param name="shift"></param>
        public void CalcHours(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            /*
             * TotalHours = OTHours + EarlyInHours + CrossNightHours
             */

            timesheet.Overtime.Total.TimeSpan = timesheet.Overtime.TimeSpan.Value.Add(timesheet.Overtime.EarlyIn.TimeSpan.Value); //加早到加班時間
            // Value is read on all three spans, so each must already be set. The hours total is
            // summed from the stored part hours rather than converted from the summed span.
            timesheet.Overtime.Total.TimeSpan = timesheet.Overtime.Total.TimeSpan.Value.Add(timesheet.Overtime.CrossNight.TimeSpan.Value); //加跨夜班加班時間            
            timesheet.Overtime.Total.Hours = timesheet.Overtime.Hours + timesheet.Overtime.EarlyIn.Hours + timesheet.Overtime.CrossNight.Hours;
        }

        public void CalcHoursForFlexShift(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            // Flex shifts leave early-in out of the total; a null cross-night span makes the total
            // equal the regular overtime span.
            timesheet.Overtime.Total.TimeSpan = timesheet.Overtime.CrossNight.TimeSpan == null ? timesheet.Overtime.TimeSpan :
                timesheet.Overtime.TimeSpan.Value.Add((TimeSpan)timesheet.Overtime.CrossNight.TimeSpan); //如果沒有跨夜班則用加班時數，有的話加上跨夜班的加班時數
            timesheet.Overtime.Total.Hours = timesheet.Overtime.Hours + timesheet.Overtime.CrossNight.Hours;
        }

        public void CalcRate(TimeSheetEntity timesheet, ShiftEntity shift)
        {
            // Ratios are narrowed to those that FilterEmp keeps for this timesheet, then handed to
            // CalcOtRate together with Total.Hours and Total.Items.
            var list = FilterEmp<RatioEntity>(timesheet, shift.Overtime.Total.Ratios);
            CalcOtRate(timesheet.Overtime.Total.Hours, list, timesheet.Overtime.Total.Items);
        }
    }
}
