/*
 * Re-declares the Infragistics calendar under this namespace with a parameterless constructor and
 * nothing else.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Lorrerex.eSolution.Controls
{
    public class WebCalendar :  Infragistics.WebUI.WebSchedule.WebCalendar
    {
        public WebCalendar() { }
    }
}
