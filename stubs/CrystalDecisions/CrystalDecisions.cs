// Stand-in for the Crystal Reports runtime (CrystalDecisions.*, not served by any registry): a plain
// report document and viewer control, with only the members the callers use, so the pages run.
using System;
using System.Web.UI;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument : IDisposable
    {
        public void Close() { }

        public void Dispose() { }
    }
}

namespace CrystalDecisions.Web
{
    /// <summary>Renders nothing: there is no report renderer here.</summary>
    public class CrystalReportViewer : Control
    {
    }
}
