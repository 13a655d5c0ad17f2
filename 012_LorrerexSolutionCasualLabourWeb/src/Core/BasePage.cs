/*
 * Abstract pass-through of the base page class; only subclasses can construct it.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorrerex.Solution.CasualLabour.Web.Core
{
    public abstract class BasePage : Lorrerex.Solution.CasualLabour.Web.Base.Core.BasePage
    {
        protected BasePage()
        {
        }
    }
}
