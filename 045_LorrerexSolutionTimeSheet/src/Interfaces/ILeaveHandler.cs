/*
 * Declares loading leave onto a timesheet, on its own or from supplied LeaveEntity records, with a
 * separate form for split shifts.
 */
using System.Collections.Generic;
using Lorrerex.Solution.TimeSheet.Entities;

namespace Lorrerex.Solution.TimeSheet.Interfaces
{
	public interface ILeaveHandler
	{
        void GetLeave(TimeSheetEntity timesheet);
        void GetLeave(TimeSheetEntity timesheet, IEnumerable<LeaveEntity> leaves);
        void GetLeaveForSplitShift(TimeSheetEntity timesheet, IEnumerable<LeaveEntity> leaves);
    }
}
