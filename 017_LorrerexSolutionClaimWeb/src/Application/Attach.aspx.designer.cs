namespace Lorrerex.Solution.Claim.Web.Application
{
    public partial class Attach
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
