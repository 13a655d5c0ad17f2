namespace Lorrerex.Solution.Web
{
    public partial class ErrorPage
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label lblMessage;

        protected global::System.Web.UI.WebControls.Label lblUrl;

        protected global::System.Web.UI.WebControls.Label lblSource;

        protected global::System.Web.UI.WebControls.Label lblType;

        protected global::System.Web.UI.WebControls.Label lblHelpLink;

        protected global::System.Web.UI.WebControls.Literal ltlErrDetail;
    }
}
