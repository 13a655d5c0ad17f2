namespace Lorrerex.eSolution.eClaim
{
public partial class QuickSetup
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;

    protected global::Lorrerex.eSolution.eClaim.ucPageNavigation ucPageNavigation1;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divTop;

    protected global::System.Web.UI.WebControls.GridView gvQuickSetup;
}
}
