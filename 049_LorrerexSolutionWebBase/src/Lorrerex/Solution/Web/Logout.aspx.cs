/*
 * Declares the single form control of the logout page.
 */
namespace Lorrerex.Solution.Web
{
    using System.Web.UI;
    using System.Web.UI.HtmlControls;

    public class Logout
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
