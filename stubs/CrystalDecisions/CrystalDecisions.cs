// Stand-in for the Crystal Reports runtime (CrystalDecisions.*, not served by any registry): a plain
// report document and viewer control, with only the members the callers use, so the pages run.
using System;
using System.Web.UI;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument : IDisposable
    {
        /// <summary>The report file and its data are only held: nothing renders them here.</summary>
        public string FileName { get; private set; }
        public object DataSource { get; private set; }

        public void Load(string filename) { FileName = filename; }

        public void SetDataSource(object dataSet) { DataSource = dataSet; }

        public void Close() { }

        public void Dispose() { }
    }
}

namespace CrystalDecisions.Web
{
    /// <summary>Renders nothing: there is no report renderer here.</summary>
    public class CrystalReportViewer : Control
    {
        public object ReportSource { get; set; }
    }
}
