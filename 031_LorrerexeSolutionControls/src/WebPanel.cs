/*
 * Re-declares the Infragistics panel under this namespace with only a parameterless constructor.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Lorrerex.eSolution.Controls
{
    public class WebPanel : Infragistics.WebUI.Misc.WebPanel 
    {
         public WebPanel() { }
     
    }
}
