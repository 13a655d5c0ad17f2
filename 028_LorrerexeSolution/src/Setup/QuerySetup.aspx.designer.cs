namespace Lorrerex.eSolution.Setup
{
    public partial class QuerySetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Lorrerex.eSolution.Controls.SiteMapBar SiteMapBar1;
        protected global::System.Web.UI.WebControls.TextBox txtFilter;
        protected global::Lorrerex.eSolution.Controls.CustomGridView clGridView;
    }
}
