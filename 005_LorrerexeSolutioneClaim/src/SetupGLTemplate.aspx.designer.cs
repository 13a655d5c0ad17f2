namespace Lorrerex.eSolution.eClaim
{
    public partial class SetupGLTemplate
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::Lorrerex.eSolution.eClaim.ucPageNavigation ucPageNavigation1;

        protected global::System.Web.UI.WebControls.TextBox txtFilter;

        protected global::System.Web.UI.WebControls.GridView gvTemplate;

        protected global::Lorrerex.eSolution.eClaim.Pager custPager;

        protected global::Lorrerex.eSolution.Controls.TSButton btnAddRow;
    }
}
