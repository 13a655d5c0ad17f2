namespace Lorrerex.eSolution.eClaim
{

    public partial class GLMapping
    {

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected ucPageNavigation ucPageNavigation1;

        protected global::System.Web.UI.WebControls.GridView gvGLMapping;

        protected Pager custPager;

        protected global::Lorrerex.eSolution.Controls.TSButton btnAddRow;
    }
}
