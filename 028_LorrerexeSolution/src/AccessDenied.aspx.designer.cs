namespace Lorrerex.eSolution
{
    public partial class AccessDenied
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label lblMsg;
    }
}
