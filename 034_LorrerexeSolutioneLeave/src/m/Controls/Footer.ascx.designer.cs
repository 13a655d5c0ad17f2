namespace Lorrerex.eSolution.eLeave.m.Controls
{
    public partial class Footer
    {
        protected global::System.Web.UI.HtmlControls.HtmlAnchor lnkTab0;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor lnkTab1;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor lnkTab2;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor lnkTab3;
    }
}
