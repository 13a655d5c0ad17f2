namespace Lorrerex.Solution.Web
{
    public partial class Close
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidADMenu;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCloseBrowser;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidTimeOut;
    }
}
