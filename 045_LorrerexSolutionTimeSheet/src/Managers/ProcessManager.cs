/*
 * Computes timesheet results by passing a sheet through a fixed, order-sensitive chain of shift,
 * holiday, leave, late, undertime, overtime, day-rate, allowance and timeline components, then
 * returning the same instance it received. The daily overload holds the full chain and branches on
 * flex versus fixed shifts. The weekly and summary overloads run shorter chains. Shift lookups
 * share ShiftCache across calls on one instance, and TimeSheetToken settings switch optional
 * stages on. An optional custom function is found by reflection from two token keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Interfaces;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Tokens;

namespace Lorrerex.Solution.TimeSheet.Managers
{
    public class ProcessManager : BaseManager
    {
        /// <summary>
        /// Shift entities cached by key across every daily Process call on this instance; it is
        /// passed by ref to GetShift, which may fill or replace it, and an entry is dropped when
        /// the shift-aware holiday check succeeds.
        /// </summary>
        public Dictionary<string, ShiftEntity> ShiftCache = new Dictionary<string, ShiftEntity>();

        public Dictionary<string, CodeAllowanceItem> CodeAllowanceCache = new Dictionary<string, CodeAllowanceItem>();

        public ProcessManager(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        /// <summary>
        /// Use this form when TimeSheetToken must be supplied, since the daily and weekly Process
        /// overloads and LoadCustomFunction read its settings through the base class.
        /// </summary>
        public ProcessManager(CredentialToken credentialToken, TimeSheetToken timeSheetToken)
            : base(credentialToken, timeSheetToken)
        {
        }

        /// <summary>
        /// Runs one day's sheet through the full pipeline and returns the same instance. It stops
        /// early when the sheet is disabled, is a lieu day with auto-lieu off, has no resolvable
        /// shift, or has odd punches. Otherwise it runs every stage in a fixed order.
        /// </summary>
        public TimeSheetEntity Process(TimeSheetEntity timesheet)
        {
            #region Component

            // Components behind an interface are obtained through LoadDll and an as cast, while
            // the rest are constructed directly. All of them share this manager's CredentialToken
            // and are rebuilt on each call.
            IShiftManager shiftManager = new ShiftManager(CredentialToken).LoadDll() as IShiftManager;
            CodeManager codeManager = new CodeManager(CredentialToken);
            IAllowanceHandler allowanceHandler = new AllowanceHandler(CredentialToken).LoadDll() as IAllowanceHandler;
            DayRateHandler dayRateHandler = new DayRateHandler(CredentialToken);
            PhDayRateHandler phDayRateHandler = new PhDayRateHandler(CredentialToken);
            ILateHandler lateHandler = new LateHandler(CredentialToken).LoadDll() as ILateHandler;
            IOtHandler otHandler = new OtHandler(CredentialToken).LoadDll() as IOtHandler;
            IEarlyOtHandler earlyOtHandler = new EarlyOtHandler(CredentialToken).LoadDll() as IEarlyOtHandler;
            TotalOtHandler totalOtHandler = new TotalOtHandler(CredentialToken);
            ITimeHandler timeHandler = new TimeHandler(CredentialToken).LoadDll() as ITimeHandler;
            IUndertimeHandler undertimeHandler = new UnderTimeHandler(CredentialToken).LoadDll() as IUndertimeHandler;
            PhManager phManager = new PhManager(CredentialToken);
            ILeaveHandler leaveHandler = new LeaveHandler(CredentialToken).LoadDll() as ILeaveHandler;
            BreakHandler breakHandler = new BreakHandler(CredentialToken);
            ITimeBreakHandler timeBreakHandler = new TimeBreakHandler(CredentialToken).LoadDll() as ITimeBreakHandler;
            CodeHandler codeHandler = new CodeHandler(CredentialToken);
            LieuHandler lieuHandler = new LieuHandler(CredentialToken);

            #endregion Component

            // Reset, holiday and leave lookups run before the disabled check, so they are applied
            // even to sheets returned early as disabled.
            timeHandler.Reset(timesheet);
            phManager.GetPh(timesheet);
            leaveHandler.GetLeave(timesheet);

            if (timesheet.Disabled == "Y")
            {
                return timesheet;
            }

            // Lieu days are skipped only when LieuAuto is null or empty and the sheet's Lieu is
            // flagged "Y". With any LieuAuto value set, lieu days continue through the pipeline.
            if (string.IsNullOrEmpty(TimeSheetToken.LieuAuto) && timesheet.Lieu != null && timesheet.Lieu.IsLieu == "Y")
            {
                return timesheet;
            }

            // Zeroise runs only after both early exits, so disabled sheets and skipped lieu sheets
            // come back without it.
            timeHandler.Zeroise(timesheet);

            ShiftEntity shiftEntity = null;
            var key = string.Empty;
            // Only an empty ActualShift falls back to Shift. A null ActualShift is not equal to ""
            // and is passed on as is.
            var shift = (timesheet.ActualShift != "" ? timesheet.ActualShift : timesheet.Shift);
            // GetShift takes shiftEntity, key, shift and the cache by ref and may set or change
            // each of them. The updated shift code is the one used for the break lookup below.
            // When it returns false, the sheet is returned after the reset, holiday, leave and
            // zeroise steps only.
            if (!shiftManager.GetShift(timesheet, ref shiftEntity, ref key, ref shift, ref ShiftCache))
            {
                return timesheet;
            }

            var codeAllowanceItems = codeManager.GetCodeAllowance(timesheet);

            // This second holiday check takes the resolved shift. When it returns true, the cached
            // entry under key is removed from this instance's cache.
            if (phManager.GetPh(timesheet, shiftEntity))
            {
                ShiftCache.Remove(key);
            }

            // Odd punches take their own path: DoOdd handles the sheet, and breaks, OT requests
            // and all hour calculations are skipped.
            if (timeHandler.GetOdd(timesheet, shiftEntity))
            {
                timeHandler.DoOdd(timesheet, shiftEntity);
                return timesheet;
            }

            // Meal breaks come from the work group, the resolved shift code and the shift's
            // weekday, and GetIdentifier then tags them. A sheet with an Id also has its recorded
            // time breaks merged in. A sheet with a null Id uses shift breaks only.
            var breakEntities = breakHandler.GetEntities(timesheet.WorkGroup, shift, shiftEntity.WeekDay, "MEAL");
            breakEntities = breakHandler.GetIdentifier(breakEntities);

            if (timesheet.Id != null)
            {
                var timeBreakEntities = timeBreakHandler.GetEntities(timesheet.Id);
                breakEntities = breakHandler.Merge(breakEntities, timeBreakEntities);
            }

            // An OtReq of "1" or "2" selects which overtime-request manager loads requests into
            // the sheet. Any other value, null included, loads none.
            if (TimeSheetToken.OtReq == "1")
            {
                new OtReqManager(CredentialToken).Get(timesheet);
            }
            else if (TimeSheetToken.OtReq == "2")
            {
                new OtReq2Manager(CredentialToken).Get(timesheet);
            }

            // Leave profiles are fetched once here and used later by the allowance stage in either
            // branch.
            var leaveProfileEntities = codeHandler.GetLeaveProfile();

            // These preparation steps run in this order before the branch. As a result, late,
            // undertime and overtime work in both branches comes after adjustment, in/out
            // rounding, break hours and work hours.
            timeHandler.DoAdjust(timesheet, shiftEntity);
            timeHandler.RoundTimeIn(timesheet, shiftEntity);
            timeHandler.RoundTimeOut(timesheet, shiftEntity);
            timeBreakHandler.CalcHours(timesheet, shiftEntity);
            timeHandler.CalcWorkHours(timesheet, shiftEntity);

            // Flex shifts use flex-specific hour, cross-night and minimum steps. They have no
            // early-OT handler and no total-OT rate, and they build the break timeline with the
            // flex variant. The else branch adds normal and extra hours, and runs early OT
            // alongside OT at each stage.
            if (shiftEntity.IsFlexShift)
            {
                timeHandler.CalcHoursForFlexShift(timesheet, shiftEntity);

                // Late and undertime each follow the same sequence: raw hours, adjustment,
                // minimum, rounding, then matching.
                lateHandler.CalcHours(timesheet, shiftEntity);
                lateHandler.DoAdjust(timesheet);
                lateHandler.DoMin(timesheet, shiftEntity);
                lateHandler.DoRound(timesheet, shiftEntity);
                lateHandler.DoMatch(timesheet, shiftEntity);

                undertimeHandler.CalcHours(timesheet, shiftEntity);
                undertimeHandler.DoAdjust(timesheet);
                undertimeHandler.DoMin(timesheet, shiftEntity);
                undertimeHandler.DoRound(timesheet, shiftEntity);
                undertimeHandler.DoMatch(timesheet, shiftEntity);

                timeHandler.CalcNormalHoursForFlexShift(timesheet, shiftEntity);
                otHandler.CalcHoursForFlexShift(timesheet, shiftEntity);
                otHandler.CalcCrossNightHoursForFlexShift(timesheet, shiftEntity);

                totalOtHandler.CalcHoursForFlexShift(timesheet, shiftEntity);

                otHandler.DoEligible(timesheet, shiftEntity);
                otHandler.DoAdjust(timesheet, shiftEntity);
                otHandler.DoOtReq(timesheet, shiftEntity);
                otHandler.OffSetBeforeRound(timesheet, shiftEntity);
                otHandler.DoMinForFlexShift(timesheet, shiftEntity);
                otHandler.DoMin(timesheet, shiftEntity);
                // DoBreak runs with true before DoRound and with false after it, for both OT and
                // total OT, so break handling brackets the rounding step.
                otHandler.DoBreak(timesheet, shiftEntity, true);
                totalOtHandler.DoBreak(timesheet, shiftEntity, true);
                otHandler.DoRound(timesheet, shiftEntity);
                otHandler.DoBreak(timesheet, shiftEntity, false);
                totalOtHandler.DoBreak(timesheet, shiftEntity, false);
                otHandler.DoMatch(timesheet, shiftEntity);
                otHandler.OffSetAfterRound(timesheet, shiftEntity);
                otHandler.DoEntitlement(timesheet, shiftEntity);
                otHandler.DoMax(timesheet, shiftEntity);
                // OT breaks are applied in two passes, one before and one after CalcRate, using
                // the merged break list.
                otHandler.CalcBreakBeforeRating(timesheet, breakEntities, shiftEntity);
                otHandler.CalcRate(timesheet, shiftEntity);
                otHandler.CalcBreakAfterRating(timesheet, breakEntities, shiftEntity);

                lieuHandler.CalcRate(timesheet, shiftEntity);

                // Day-rate and holiday day-rate each compute hours, apply OT requests, apply the
                // minimum, then rate, and the holiday pass runs second.
                dayRateHandler.CalcHours(timesheet, shiftEntity);
                dayRateHandler.DoOtReq(timesheet, shiftEntity);
                dayRateHandler.DoMin(timesheet, shiftEntity);
                dayRateHandler.CalcRate(timesheet, shiftEntity);

                phDayRateHandler.CalcHours(timesheet, shiftEntity);
                phDayRateHandler.DoOtReq(timesheet, shiftEntity);
                phDayRateHandler.DoMin(timesheet, shiftEntity);
                phDayRateHandler.CalcRate(timesheet, shiftEntity);

                timeHandler.CalcAccumHours(timesheet, shiftEntity);

                // The leave profile is handed to the allowance handler before GetAllowance and
                // GetCodeAllowance run, and the code allowance items fetched earlier are used
                // here.
                allowanceHandler.GetLeaveProfile(shiftEntity, leaveProfileEntities);
                allowanceHandler.GetAllowance(timesheet, shiftEntity);
                allowanceHandler.GetCodeAllowance(timesheet, codeAllowanceItems);

                // Remarks and timelines are built only after all hours and rates are final.
                // DoCustomize is the last step.
                lateHandler.GetRemark(timesheet);
                undertimeHandler.GetRemark(timesheet);
                timeHandler.CalcTimeLine(timesheet, shiftEntity, breakEntities);
                otHandler.CalcTimeLine(timesheet, shiftEntity, breakEntities);
                timeBreakHandler.CalcTimeLineForFlexShift(timesheet, shiftEntity, breakEntities);
                allowanceHandler.CalcTimeLine(timesheet, shiftEntity);

                timeHandler.DoCustomize(timesheet, shiftEntity);
            }
            else
            {
                // Fixed-shift path. The late and undertime sequence matches the flex branch, but
                // normal and extra hours replace the flex hour calculation.
                lateHandler.CalcHours(timesheet, shiftEntity);
                lateHandler.DoAdjust(timesheet);
                lateHandler.DoMin(timesheet, shiftEntity);
                lateHandler.DoRound(timesheet, shiftEntity);
                lateHandler.DoMatch(timesheet, shiftEntity);

                undertimeHandler.CalcHours(timesheet, shiftEntity);
                undertimeHandler.DoAdjust(timesheet);
                undertimeHandler.DoMin(timesheet, shiftEntity);
                undertimeHandler.DoRound(timesheet, shiftEntity);
                undertimeHandler.DoMatch(timesheet, shiftEntity);

                timeHandler.CalcNormalHours(timesheet, shiftEntity);
                timeHandler.CalcExtraHours(timesheet, shiftEntity);
                otHandler.CalcHours(timesheet, shiftEntity);
                earlyOtHandler.CalcHours(timesheet, shiftEntity);
                totalOtHandler.CalcHours(timesheet, shiftEntity);

                // Each OT stage runs for otHandler and then for earlyOtHandler before moving to
                // the next stage, and total OT joins the break passes.
                otHandler.DoEligible(timesheet, shiftEntity);
                earlyOtHandler.DoEligible(timesheet, shiftEntity);
                otHandler.DoAdjust(timesheet, shiftEntity);
                earlyOtHandler.DoAdjust(timesheet, shiftEntity);
                otHandler.DoOtReq(timesheet, shiftEntity);
                earlyOtHandler.DoOtReq(timesheet, shiftEntity);
                otHandler.OffSetBeforeRound(timesheet, shiftEntity);
                otHandler.DoMin(timesheet, shiftEntity);
                earlyOtHandler.DoMin(timesheet, shiftEntity);
                otHandler.DoBreak(timesheet, shiftEntity, true);
                earlyOtHandler.DoBreak(timesheet, shiftEntity, true);
                totalOtHandler.DoBreak(timesheet, shiftEntity, true);
                otHandler.DoRound(timesheet, shiftEntity);
                earlyOtHandler.DoRound(timesheet, shiftEntity);
                otHandler.DoBreak(timesheet, shiftEntity, false);
                earlyOtHandler.DoBreak(timesheet, shiftEntity, false);
                totalOtHandler.DoBreak(timesheet, shiftEntity, false);
                otHandler.DoMatch(timesheet, shiftEntity);
                earlyOtHandler.DoMatch(timesheet, shiftEntity);
                otHandler.OffSetAfterRound(timesheet, shiftEntity);
                otHandler.DoEntitlement(timesheet, shiftEntity);
                otHandler.DoMax(timesheet, shiftEntity);
                earlyOtHandler.DoMax(timesheet, shiftEntity);
                otHandler.CalcBreakBeforeRating(timesheet, breakEntities, shiftEntity);
                otHandler.CalcRate(timesheet, shiftEntity);
                earlyOtHandler.CalcRate(timesheet, shiftEntity);
                // Unlike the flex branch, total OT gets its own rate here, before the second OT
                // break pass.
                totalOtHandler.CalcRate(timesheet, shiftEntity);
                otHandler.CalcBreakAfterRating(timesheet, breakEntities, shiftEntity);

                lieuHandler.CalcRate(timesheet, shiftEntity);

                dayRateHandler.CalcHours(timesheet, shiftEntity);
                dayRateHandler.DoOtReq(timesheet, shiftEntity);
                dayRateHandler.DoMin(timesheet, shiftEntity);
                dayRateHandler.CalcRate(timesheet, shiftEntity);

                phDayRateHandler.CalcHours(timesheet, shiftEntity);
                phDayRateHandler.DoOtReq(timesheet, shiftEntity);
                phDayRateHandler.DoMin(timesheet, shiftEntity);
                phDayRateHandler.CalcRate(timesheet, shiftEntity);

                timeHandler.CalcAccumHours(timesheet, shiftEntity);
                allowanceHandler.GetLeaveProfile(shiftEntity, leaveProfileEntities);
                allowanceHandler.GetAllowance(timesheet, shiftEntity);
                allowanceHandler.GetCodeAllowance(timesheet, codeAllowanceItems);
                lateHandler.GetRemark(timesheet);
                undertimeHandler.GetRemark(timesheet);
                timeHandler.CalcTimeLine(timesheet, shiftEntity, breakEntities);
                otHandler.CalcTimeLine(timesheet, shiftEntity, breakEntities);
                // The non-flex break timeline variant is used here.
                timeBreakHandler.CalcTimeLine(timesheet, shiftEntity, breakEntities);
                allowanceHandler.CalcTimeLine(timesheet, shiftEntity);
                timeHandler.DoCustomize(timesheet, shiftEntity);
            }

            return timesheet;
        }

        /// <summary>
        /// Weekly sheets need a non-empty WorkGroup and Shift, must not be disabled, and need a
        /// matching shift looked up with an empty weekday. Handlers here are constructed directly
        /// rather than through LoadDll.
        /// </summary>
        public WeeklySheetEntity Process(WeeklySheetEntity weeklysheet)
        {
            if (string.IsNullOrEmpty(weeklysheet.WorkGroup) || string.IsNullOrEmpty(weeklysheet.Shift))
            {
                return weeklysheet;
            }

            if (weeklysheet.Disabled == "Y")
            {
                return weeklysheet;
            }

            var shiftManager = new ShiftManager(CredentialToken);
            var timeHandler = new TimeHandler(CredentialToken);
            var otHandler = new OtHandler(CredentialToken);
            var shiftEntity = shiftManager.GetEntity(weeklysheet.WorkGroup, weeklysheet.Shift, "", true);

            if (shiftEntity == null)
            {
                return weeklysheet;
            }

            // Weekly hours are computed first, and OT rounding is then bracketed by the before and
            // after offsets before rating.
            timeHandler.CalcHoursForWeekly(weeklysheet, shiftEntity);
            otHandler.OffSetBeforeRound(weeklysheet, shiftEntity);
            otHandler.DoRound(weeklysheet, shiftEntity);
            otHandler.OffSetAfterRound(weeklysheet, shiftEntity);
            otHandler.CalcRate(weeklysheet, shiftEntity);

            // Proration runs only when WeeklyProrate is "1". If ProratePayPeriod is non-empty
            // after DoProrate, the sheet is returned before prorate rounding and rating.
            if (TimeSheetToken.WeeklyProrate == "1")
            {
                timeHandler.CalcProrateHoursForWeekly(weeklysheet, shiftEntity);
                otHandler.DoProrate(weeklysheet);

                if (!string.IsNullOrEmpty(weeklysheet.ProratePayPeriod))
                {
                    return weeklysheet;
                }

                otHandler.DoProrateRound(weeklysheet, shiftEntity);
                otHandler.CalcProrateRate(weeklysheet, shiftEntity);
            }

            return weeklysheet;
        }

        /// <summary>
        /// Summary sheets run leave lookup before the disabled check and need a matching shift.
        /// Only split shifts get hour, OT and day-rate processing, while allowances apply to any
        /// matched shift.
        /// </summary>
        public SumSheetEntity Process(SumSheetEntity sumsheet)
        {
            var shiftManager = new ShiftManager(CredentialToken);
            var leaveHandler = new LeaveHandler(CredentialToken);
            var timeHandler = new TimeHandler(CredentialToken);
            var otHandler = new OtHandler(CredentialToken);
            var dayRateHandler = new DayRateHandler(CredentialToken);
            var allowanceHandler = new AllowanceHandler(CredentialToken);
            leaveHandler.GetLeave(sumsheet);

            if (sumsheet.Disabled == "Y")
            {
                return sumsheet;
            }

            // The weekday key is the first three letters of the day name, so a Wednesday date
            // gives "Wed".
            var shiftEntity = shiftManager.GetEntity(sumsheet.WorkGroup, sumsheet.Shift, sumsheet.Date.Value.DayOfWeek.ToString().Substring(0, 3), true);

            if (shiftEntity == null)
            {
                return sumsheet;
            }

            // Only ShiftType "S" runs the split-shift hours, OT rounding with offsets and rating,
            // and the day-rate chain.
            if (shiftEntity.ShiftType == "S")
            {
                timeHandler.CalcHoursForSplitShift(sumsheet, shiftEntity);
                otHandler.OffSetBeforeRound(sumsheet, shiftEntity);
                otHandler.DoRound(sumsheet, shiftEntity);
                otHandler.OffSetAfterRound(sumsheet, shiftEntity);
                otHandler.CalcRate(sumsheet, shiftEntity);
                dayRateHandler.CalcHours(sumsheet, shiftEntity);
                dayRateHandler.DoMin(sumsheet, shiftEntity);
                dayRateHandler.CalcRate(sumsheet, shiftEntity);
            }

            // Allowances run for every summary sheet that reached this point, whatever the shift
            // type.
            allowanceHandler.GetAllowance(sumsheet, shiftEntity);

            return sumsheet;
        }

        /// <summary>
        /// Runs a custom function chosen by CustomKey and CustomKey2. It returns false when either
        /// key is null or empty, or when the invoked method returns null. Otherwise it returns the
        /// result converted with ToBoolean.
        /// </summary>
        public bool LoadCustomFunction(ArrayList items)
        {
            if (string.IsNullOrEmpty(TimeSheetToken.CustomKey))
            {
                return false;
            }

            if (string.IsNullOrEmpty(TimeSheetToken.CustomKey2))
            {
                return false;
            }

            const string core = "Lorrerex.Solution.TimeSheet";
            const string section = "FunctionLibrary";
            const string func = "LoadCustomFunction";
            // For example, keys "A" and "B" give library "Lorrerex.Solution.TimeSheet.A.B" and
            // namespace "Lorrerex.Solution.TimeSheet.A.B.FunctionLibrary".
            string library = string.Format("{0}.{1}.{2}", core, TimeSheetToken.CustomKey, TimeSheetToken.CustomKey2);
            // The namespace is the library name with the FunctionLibrary section appended.
            var ns = string.Format("{0}.{1}.{2}.{3}", core, TimeSheetToken.CustomKey, TimeSheetToken.CustomKey2, section);
            // The invoked method receives this manager instance and the items list as its two
            // arguments.
            var value = ReflectionUtilSingleton.Instance.InvokeMethod(library, ns, func, new object[] { this, items });
            if (value == null)
            {
                return false;
            }

            return value.ToBoolean();
        }
    }
}
