/*
 * Declares the core time calculations for a timesheet and its shift: normal, work, extra and
 * accumulated hours with flex-shift forms, rounding time in and out, adjustment, odd handling with
 * GetOdd returning a bool, customization, reset, zeroing and a time line from breaks. Members
 * typed with ITimeSheetEntity or IShiftEntity take the interfaces; the rest need the concrete
 * entities.
 */
using System.Collections.Generic;
using Lorrerex.Solution.TimeSheet.Entities;

namespace Lorrerex.Solution.TimeSheet.Interfaces
{
	public interface ITimeHandler
	{
        void CalcAccumHours(TimeSheetEntity timesheet, ShiftEntity shift);
        void CalcExtraHours(TimeSheetEntity timesheet, ShiftEntity shift);
        void CalcHoursForFlexShift(TimeSheetEntity timesheet, ShiftEntity shift);
        void CalcNormalHours(ITimeSheetEntity itimesheet, ShiftEntity shift);
        void CalcNormalHoursForFlexShift(ITimeSheetEntity itimesheet, ShiftEntity shift);
        void CalcWorkHours(TimeSheetEntity timesheet, ShiftEntity shift);
        void CalcTimeLine(TimeSheetEntity timesheet, ShiftEntity shift, IEnumerable<BreakEntity> breaks);
        void DoAdjust(TimeSheetEntity timesheet, ShiftEntity shift);
        void DoOdd(ITimeSheetEntity itimesheet, IShiftEntity ishift);
        void DoCustomize(ITimeSheetEntity itimesheet, IShiftEntity ishift);
        bool GetOdd(TimeSheetEntity timesheet, ShiftEntity shift);
        void Reset(TimeSheetEntity timesheet);
        void RoundTimeIn(TimeSheetEntity timesheet, ShiftEntity shift);
        void RoundTimeOut(TimeSheetEntity timesheet, ShiftEntity shift);
        void Zeroise(ITimeSheetEntity itimesheet);
    }
}
