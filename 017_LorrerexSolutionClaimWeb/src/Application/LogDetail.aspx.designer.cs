namespace Lorrerex.Solution.Claim.Web.Application
{
    public partial class LogDetail
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMessage;
    }
}
