namespace Lorrerex.eSolution.eLeave.Report
{
    public partial class LeaveSummaryReportInExcel
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected LeaveSummaryControl LeaveSummaryControl1;
    }
}
