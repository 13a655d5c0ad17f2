// Stand-in for Infragistics.WebUI.WebNavBar (not served by any registry). Only the members the project calls.
using System.Web.UI.WebControls;

namespace Infragistics.WebUI.WebNavBar
{
    public class WebNavBar : WebControl { }
}
