/*
 * Exposes the Base OT request grid here, with no added behaviour.
 */
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorrerex.Solution.TimeSheet.Web.Controls.Grid
{
    public class OtReqGrid : Base.Controls.Grid.OtReqGrid
    {
    }
}
