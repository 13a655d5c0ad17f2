/*
 * Exposes the Base timesheet color control here, with no added behaviour.
 */
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Lorrerex.Solution.TimeSheet.Web.Controls
{
    public class TimeSheetColor : Base.Controls.TimeSheetColor
    {
    }
}
