namespace Lorrerex.Solution.Web
{
    public partial class Main
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
