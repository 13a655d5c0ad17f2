/*
 * Declares break handling for a timesheet: break hours against its shift, TimeBreakEntity records
 * for a nullable id, and a time line from given breaks, with a flex-shift form.
 */
using System.Collections.Generic;
using Lorrerex.Data;
using Lorrerex.Solution.TimeSheet.Entities;

namespace Lorrerex.Solution.TimeSheet.Interfaces
{
	public interface ITimeBreakHandler
	{
        void CalcHours(ITimeSheetEntity itimeSheet, ShiftEntity shift);
        IEnumerable<TimeBreakEntity> GetEntities(int? id);
        void CalcTimeLine(TimeSheetEntity timesheet, ShiftEntity shift, IEnumerable<BreakEntity> breaks);
        void CalcTimeLineForFlexShift(TimeSheetEntity timesheet, ShiftEntity shift, IEnumerable<BreakEntity> breaks);
    }
}
