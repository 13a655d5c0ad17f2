/*
 * Exposes the Base timesheet grid here, with no added behaviour.
 */
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorrerex.Solution.TimeSheet.Web.Controls.Grid
{
    public class TimeSheetGrid : Base.Controls.Grid.TimeSheetGrid
    {
    }
}
