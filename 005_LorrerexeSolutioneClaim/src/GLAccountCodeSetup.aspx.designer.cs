namespace Lorrerex.eSolution.eClaim
{
    public partial class GLAccountCodeSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected ucPageNavigation ucPageNavigation1;

        protected global::System.Web.UI.WebControls.Button btnCreateAll;

        protected global::System.Web.UI.WebControls.TextBox txtFilter;

        protected global::System.Web.UI.WebControls.GridView gvAcctCode;

        protected Pager custPager;

        protected global::Lorrerex.eSolution.Controls.TSButton btnAddRow;
    }
}
