namespace Lorrerex.Solution.Web
{
    public partial class Logout
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
