namespace Lorrerex.eSolution.eLeave.m
{
    public partial class LeaveItemView
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
