namespace Lorrerex.Solution.Claim.Web.Highlight
{
    public partial class News
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMain;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.Literal litNews;
    }
}
