namespace Lorrerex.Solution.Claim.Web.Highlight
{
    public partial class Main
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.Label lblHello;

        protected global::System.Web.UI.WebControls.Literal litNews;
    }
}
