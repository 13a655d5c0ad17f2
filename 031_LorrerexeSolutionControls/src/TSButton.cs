using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.Controls
{
    /// <summary>
    /// The suite's push button; pages and TSDataGrid (its "btnNew") use only the Button members.
    /// </summary>
    public class TSButton : Button
    {
    }
}
