/*
 * Shows the leave summary control on screen with Excel mode off. The export button redirects to
 * the page that renders the same control in Excel mode.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.eLeave.Report
{
    public partial class LeaveSummaryReport : ELeaveBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            LeaveSummaryControl1.ExportToExcel(false);
        }

        protected void btnExportExcel_Click(object sender, EventArgs e)
        {
            Response.Redirect("LeaveSummaryReportInExcel.aspx");
        }

    }
}
