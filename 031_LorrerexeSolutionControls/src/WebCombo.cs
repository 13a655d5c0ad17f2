/*
 * Re-declares the Infragistics combo box under this namespace, adding only a parameterless
 * constructor.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Lorrerex.eSolution.Controls
{
    public class WebCombo : Infragistics.WebUI.WebCombo.WebCombo
    {
        public WebCombo() { }
    }
}
