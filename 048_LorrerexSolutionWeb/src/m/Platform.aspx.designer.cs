namespace Lorrerex.Solution.Web.m
{
    public partial class Platform
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.ImageButton imgMobile;
        protected global::System.Web.UI.WebControls.ImageButton imgWeb;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidQs;
    }
}
