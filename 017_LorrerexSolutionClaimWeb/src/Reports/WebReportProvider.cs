using Lorrerex.Solution.Claim.Business.Reports;

namespace Lorrerex.Solution.Claim.Web.Reports
{
    public class WebReportProvider : BaseWebReportProvider
    {
        public ReportParam Param { get; set; }
    }
}
