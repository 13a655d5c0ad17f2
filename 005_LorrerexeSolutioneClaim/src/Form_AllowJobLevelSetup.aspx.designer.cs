using Lorrerex.eSolution.Controls;

namespace Lorrerex.eSolution.eClaim
{
    public partial class AllowJobLevelSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected ucPageNavigation ucPageNavigation1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divTop;

        protected global::System.Web.UI.WebControls.GridView gvAllowance;

        protected Pager custPager;

        protected global::Lorrerex.eSolution.Controls.TSButton btnAddRow;
    }
}
