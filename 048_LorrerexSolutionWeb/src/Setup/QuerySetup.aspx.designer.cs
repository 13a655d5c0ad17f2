namespace Lorrerex.Solution.Web.Setup
{
    public partial class QuerySetup
    {
        protected global::System.Web.UI.WebControls.TextBox txtFilter;

        protected global::Lorrerex.Web.Controls.CustomGridView gvQuery;
    }
}
