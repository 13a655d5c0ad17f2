/*
 * Web report provider that adds a settable ReportParam to BaseWebReportProvider.
 */
using Lorrerex.Solution.Claim.Business.Reports;
using Lorrerex.Solution.Web.Base.Reports;

namespace Lorrerex.Solution.Claim.Web.Reports
{
    public class WebReportProvider : BaseWebReportProvider
    {
        public ReportParam Param { get; set; }
    }
}
