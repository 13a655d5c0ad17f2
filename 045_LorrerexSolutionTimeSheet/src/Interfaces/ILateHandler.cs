/*
 * Declares the late-hours steps for a timesheet: hours, adjustment, minimum, rounding, matching
 * and a remark; only the hours step accepts the ITimeSheetEntity interface.
 */
using Lorrerex.Solution.TimeSheet.Entities;

namespace Lorrerex.Solution.TimeSheet.Interfaces
{
	public interface ILateHandler
	{
        void CalcHours(ITimeSheetEntity itimesheet, ShiftEntity shift);
        void DoAdjust(TimeSheetEntity timesheet);
        void DoMin(TimeSheetEntity timesheet, ShiftEntity shift);
        void DoRound(TimeSheetEntity timesheet, ShiftEntity shift);
        void DoMatch(TimeSheetEntity timesheet, ShiftEntity shift);
        void GetRemark(TimeSheetEntity timesheet);
    }
}
