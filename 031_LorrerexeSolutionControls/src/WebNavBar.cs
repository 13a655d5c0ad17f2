/*
 * Re-declares the Infragistics navigation bar under this namespace, adding only a parameterless
 * constructor.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Infragistics.WebUI.WebNavBar;

namespace Lorrerex.eSolution.Controls
{
    public class WebNavBar : Infragistics.WebUI.WebNavBar.WebNavBar
    {
        public WebNavBar() { }
    }
}
