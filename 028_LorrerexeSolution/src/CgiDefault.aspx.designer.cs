namespace Lorrerex.eSolution
{
    public partial class CgiDefault
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
