/*
 * Re-declares the Infragistics date chooser under this namespace; its only member is a
 * parameterless constructor.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Infragistics.WebUI.WebSchedule;

namespace Lorrerex.eSolution.Controls
{
    public class WebDateChooser : Infragistics.WebUI.WebSchedule.WebDateChooser
    {
        public WebDateChooser() { }
    }
}
