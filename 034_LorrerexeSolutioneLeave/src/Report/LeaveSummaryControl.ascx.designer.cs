namespace Lorrerex.eSolution.eLeave.Report
{
    public partial class LeaveSummaryControl
    {
        protected global::System.Web.UI.WebControls.Label lblTimeRange;

        protected global::System.Web.UI.WebControls.Label lblPrintTime;

        protected global::System.Web.UI.WebControls.GridView reportGridView;

        protected global::System.Web.UI.WebControls.GridView clGridView;
    }
}
