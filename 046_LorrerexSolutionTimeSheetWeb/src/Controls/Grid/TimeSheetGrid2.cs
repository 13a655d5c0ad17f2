/*
 * Exposes the Base second timesheet grid here, unchanged.
 */
namespace Lorrerex.Solution.TimeSheet.Web.Controls.Grid
{
    public class TimeSheetGrid2 : Base.Controls.Grid.TimeSheetGrid2
    {
    }
}
