namespace Lorrerex.eSolution.eLeave.m
{
    public partial class LeaveAdd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
