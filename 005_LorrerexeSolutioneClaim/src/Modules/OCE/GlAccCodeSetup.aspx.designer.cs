using Lorrerex.eSolution.Controls;

namespace Lorrerex.eSolution.eClaim.Modules.OCE
{
    public partial class GlAccCodeSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected ucPageNavigation ucPageNavigation1;

        protected global::System.Web.UI.WebControls.TextBox txtFilter;

        protected global::System.Web.UI.WebControls.GridView gvGlAccCode;

        protected TSButton btnAddRow;
    }
}
