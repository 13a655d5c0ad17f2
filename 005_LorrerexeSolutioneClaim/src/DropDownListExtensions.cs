using System.Web.UI.WebControls;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim
{
    /// <summary>
    /// ddl.SelectByValue(value) as the eClaim pages call it; ControlUtil.SelectByValue holds the rule.
    /// </summary>
    public static class DropDownListExtensions
    {
        public static void SelectByValue(this DropDownList ddl, string value)
        {
            ControlUtil.SelectByValue(ddl, value);
        }
    }
}
