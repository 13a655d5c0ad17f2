/*
 * Exposes the Base second job sheet grid here, unchanged.
 */
namespace Lorrerex.Solution.TimeSheet.Web.Controls.Grid
{
    public class JobSheetGrid2 : Base.Controls.Grid.JobSheetGrid2
    {
    }
}
