using System.Data;
using CrystalDecisions.Web;

namespace Lorrerex.eSolution.eLeave.Report
{
    public partial class RPView
    {
        /// <summary>Loads the report file beside this page with the report's data and shows it in the viewer.</summary>
        private void OpenReport(string sReportFile, ref DataSet dataSet, CrystalReportViewer viewer)
        {
            Rep.Load(Server.MapPath(sReportFile));
            Rep.SetDataSource(dataSet);
            viewer.ReportSource = Rep;
        }
    }
}
