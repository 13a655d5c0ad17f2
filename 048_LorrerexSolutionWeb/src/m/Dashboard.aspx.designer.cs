namespace Lorrerex.Solution.Web.m
{
    public partial class Dashboard
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divParam;

        protected global::System.Web.UI.WebControls.PlaceHolder summaryControls;
    }
}
