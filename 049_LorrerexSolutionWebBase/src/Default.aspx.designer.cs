namespace Lorrerex.Solution.Web.Base
{
    public partial class Default
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl iFrame1;
    }
}
