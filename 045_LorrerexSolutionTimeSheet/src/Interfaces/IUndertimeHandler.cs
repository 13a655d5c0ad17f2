/*
 * Declares six undertime operations on a timesheet, four of which also take a shift; all return
 * nothing, so any result must come through side effects.
 */
using Lorrerex.Solution.TimeSheet.Entities;

namespace Lorrerex.Solution.TimeSheet.Interfaces
{
    public interface IUndertimeHandler
    {
        void CalcHours(TimeSheetEntity timesheet,ShiftEntity shift);
        void DoAdjust(TimeSheetEntity timesheet);
        void DoMin(TimeSheetEntity timesheet, ShiftEntity shift);
        void DoRound(TimeSheetEntity timesheet, ShiftEntity shift);
        void DoMatch(TimeSheetEntity timesheet, ShiftEntity shift);
        /// <summary>
        /// Despite its name, GetRemark returns nothing, so any remark it produces has to be stored
        /// in state rather than handed back.
        /// </summary>
        void GetRemark(TimeSheetEntity timesheet);
    }
}
