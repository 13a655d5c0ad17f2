/*
 * Declares the per-step early overtime calculation for a timesheet against its shift, covering raw
 * hours, eligibility, adjustment, requests, minimum, breaks, rounding, matching, maximum and rate.
 */
using Lorrerex.Solution.TimeSheet.Entities;

namespace Lorrerex.Solution.TimeSheet.Interfaces
{
	public interface IEarlyOtHandler
	{
        void CalcHours(TimeSheetEntity timesheet, ShiftEntity shift);
        void DoEligible(TimeSheetEntity timesheet, ShiftEntity shift);
        void DoAdjust(TimeSheetEntity timesheet, ShiftEntity shift);
        void DoOtReq(TimeSheetEntity timesheet, ShiftEntity shift);
        void DoMin(TimeSheetEntity timesheet, ShiftEntity shift);
        /// <summary>
        /// doBefore defaults to true, so callers that omit it get that form.
        /// </summary>
        void DoBreak(TimeSheetEntity timesheet, ShiftEntity shift, bool doBefore = true);
        void DoRound(TimeSheetEntity timesheet, ShiftEntity shift);
        void DoMatch(TimeSheetEntity timesheet, ShiftEntity shift);
        void DoMax(TimeSheetEntity timesheet, ShiftEntity shift);
        void CalcRate(TimeSheetEntity timesheet, ShiftEntity shift);
    }
}
