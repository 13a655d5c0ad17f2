namespace Lorrerex.Solution.Web.m
{
    public partial class TwoFA
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
