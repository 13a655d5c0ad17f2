// Stand-in for Infragistics.WebUI.WebCombo (not served by any registry). Only the members the project calls.
using System.Web.UI.WebControls;

namespace Infragistics.WebUI.WebCombo
{
    public class WebCombo : WebControl { }
}
