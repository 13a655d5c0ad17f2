namespace Lorrerex.Solution.Claim.Web.Base.Application
{
    public partial class BaseAttach
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
