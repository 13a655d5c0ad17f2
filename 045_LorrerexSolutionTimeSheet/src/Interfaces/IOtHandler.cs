/*
 * Declares the overtime steps for a timesheet and its shift, with flex-shift forms for hours,
 * cross-night hours and minimum. Beyond the hour, eligibility, adjustment, request, minimum,
 * break, rounding, matching and maximum steps it adds entitlement, offsets applied before and
 * after rounding, break handling before and after rating, and a time line built from the shift's
 * breaks.
 */
using System.Collections.Generic;
using Lorrerex.Solution.TimeSheet.Entities;

namespace Lorrerex.Solution.TimeSheet.Interfaces
{
	public interface IOtHandler
	{
        void CalcHours(TimeSheetEntity timesheet, ShiftEntity shift);
        void CalcHoursForFlexShift(TimeSheetEntity timesheet, ShiftEntity shift);
        void CalcCrossNightHoursForFlexShift(TimeSheetEntity timesheet, ShiftEntity shift);
        void DoEligible(TimeSheetEntity timesheet, ShiftEntity shift);
        void DoAdjust(TimeSheetEntity timesheet, ShiftEntity shift);
        void DoOtReq(TimeSheetEntity timesheet, ShiftEntity shift);
        void OffSetBeforeRound(ITimeSheetEntity itimesheet, ShiftEntity shift);
        void DoMinForFlexShift(TimeSheetEntity timesheet, ShiftEntity shift);
        void DoMin(TimeSheetEntity timesheet, ShiftEntity shift);
        /// <summary>
        /// doBefore defaults to true for callers that omit it.
        /// </summary>
        void DoBreak(TimeSheetEntity timesheet, ShiftEntity shift, bool doBefore = true);
        void DoRound(TimeSheetEntity timesheet, ShiftEntity shift);
        void DoMatch(TimeSheetEntity timesheet, ShiftEntity shift);
        void OffSetAfterRound(ITimeSheetEntity itimesheet, ShiftEntity shift);
        void DoEntitlement(TimeSheetEntity timesheet, ShiftEntity shift);
        void DoMax(TimeSheetEntity timesheet, ShiftEntity shift);
        void CalcBreakBeforeRating(TimeSheetEntity timesheet, IEnumerable<BreakEntity> breaks, ShiftEntity shift);
        void CalcRate(TimeSheetEntity timesheet, ShiftEntity shift);
        void CalcBreakAfterRating(TimeSheetEntity timesheet, IEnumerable<BreakEntity> breaks, ShiftEntity shift);
        void CalcTimeLine(TimeSheetEntity timesheet, ShiftEntity shift, IEnumerable<BreakEntity> breaks);
    }
}
