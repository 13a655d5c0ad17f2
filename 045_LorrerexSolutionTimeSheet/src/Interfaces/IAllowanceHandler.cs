/*
 * Declares allowance work on a timesheet and its shift: loading leave and allowance profiles onto
 * the shift, computing allowances and code allowances for the timesheet, and building its time
 * line.
 */
using System.Collections.Generic;
using Lorrerex.Solution.TimeSheet.Entities;

namespace Lorrerex.Solution.TimeSheet.Interfaces
{
	public interface IAllowanceHandler
	{
        void GetLeaveProfile(ShiftEntity shift, IEnumerable<CodeEntity> leaveProfiles);
        void GetAllowanceProfile(ShiftEntity shift, IEnumerable<AllowanceEntity> alwProfiles);
        void GetAllowance(TimeSheetEntity timesheet, ShiftEntity shift);
        void GetCodeAllowance(TimeSheetEntity timesheet, Dictionary<string, Items.CodeAllowanceItem> codeAllowances);
        void CalcTimeLine(ITimeSheetEntity itimesheet, ShiftEntity shift);
    }
}
