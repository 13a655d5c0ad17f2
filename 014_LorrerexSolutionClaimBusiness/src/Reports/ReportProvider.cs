/*
 * Turns an XML string into a ReportParam and passes it to the base provider. The base provider
 * either processes a logged report run or generates the report as a stream using Path.
 */
using System.IO;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Shared.Reports;

namespace Lorrerex.Solution.Claim.Business.Reports
{
    public class ReportProvider : BaseReportProvider
    {
        public ReportParam Param { get; set; }
        public bool Process(string xml, int reportLogId)
        {
            var reportParam = xml.ToObject<ReportParam>();
            return Process(reportParam, reportLogId);
        }

        public MemoryStream Generate(string xml)
        {
            var reportParam = xml.ToObject<ReportParam>();
            return Generate(reportParam, Path);
        }
    }
}
