/*
 * Declares the dashboard page's title label, the summaryControls placeholder and a UiDialog
 * control named udHide.
 */
namespace Lorrerex.Solution.Web
{
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class Dashboard2
    {
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.PlaceHolder summaryControls;
        protected global::Lorrerex.Web.Controls.UiDialog udHide;
    }
}
