namespace Lorrerex.Solution.Claim.Web.Application
{
    public partial class GetGstPercent
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
