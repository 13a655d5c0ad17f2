namespace Lorrerex.eSolution
{
    public partial class Version
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Literal litVersion;
    }
}
