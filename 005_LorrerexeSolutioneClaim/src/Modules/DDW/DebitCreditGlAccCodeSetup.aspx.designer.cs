namespace Lorrerex.eSolution.eClaim.Modules.DDW
{
    public partial class DebitCreditGlAccCodeSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected ucPageNavigation ucPageNavigation1;

        protected global::System.Web.UI.WebControls.TextBox txtFilter;

        protected global::System.Web.UI.WebControls.GridView gvGlAccCode;

        protected Pager custPager;

        protected global::Lorrerex.eSolution.Controls.TSButton btnAddRow;
    }
}
