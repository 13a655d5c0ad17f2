namespace Lorrerex.Solution.Web
{
    public partial class Redirect
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
