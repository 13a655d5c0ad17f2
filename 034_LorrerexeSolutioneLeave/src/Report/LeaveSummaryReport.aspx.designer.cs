namespace Lorrerex.eSolution.eLeave.Report
{
    public partial class LeaveSummaryReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label lblTitle;

        protected LeaveSummaryControl LeaveSummaryControl1;

        protected global::System.Web.UI.WebControls.Button btnExportExcel;
    }
}
