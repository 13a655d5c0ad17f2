namespace Lorrerex.Solution.Web.m
{
    public partial class LoadDashBoard
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.PlaceHolder moduleControl;
    }
}
