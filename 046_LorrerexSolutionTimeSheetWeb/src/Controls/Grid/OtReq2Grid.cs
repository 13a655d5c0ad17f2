/*
 * Exposes the Base second OT request grid here, unchanged.
 */
namespace Lorrerex.Solution.TimeSheet.Web.Controls.Grid
{
    public class OtReq2Grid : Base.Controls.Grid.OtReq2Grid
    {
    }
}
