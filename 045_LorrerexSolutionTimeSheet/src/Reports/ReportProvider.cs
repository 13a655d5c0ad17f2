/*
 * Runs a report request given as XML. The XML is turned into a ReportParam and kept in Param, then
 * handed with the report log id to the shared provider, whose result is returned.
 */
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Shared.Handlers;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Tokens;
using System.Data.SqlClient;

namespace Lorrerex.Solution.TimeSheet.Reports
{
    public class ReportProvider : BaseReportProvider
    {
        public ReportParam Param { get; set; }

        public bool Process(string xml, int reportLogId)
        {
            this.Param = xml.ToObject<ReportParam>();
            return base.Process(this.Param, reportLogId);
        }

    }
}
