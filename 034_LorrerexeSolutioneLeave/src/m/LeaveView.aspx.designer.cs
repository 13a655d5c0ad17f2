namespace Lorrerex.eSolution.eLeave.m
{
    public partial class LeaveView
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.ListView ListView1;
    }
}
