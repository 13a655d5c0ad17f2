/*
 * Web report provider that adds a settable ReportParam to the shared base provider.
 */
using Lorrerex.Solution.CasualLabour.Reports;
using Lorrerex.Solution.Web.Base.Reports;

namespace Lorrerex.Solution.CasualLabour.Web.Base.Reports
{
    public class WebReportProvider : BaseWebReportProvider
    {
        public ReportParam Param { get; set; }
    }
}
