/*
 * Specializes the shared web report provider for claims by adding a settable ReportParam property.
 */
using static Lorrerex.Solution.Claim.Core.Resource;
using Lorrerex.Solution.Claim.Business.Reports;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Web.Misc;

namespace Lorrerex.Solution.Claim.Web.Base.Reports
{
    public class BaseWebReportProvider : Solution.Web.Base.Reports.BaseWebReportProvider
    {
        public ReportParam Param { get; set; }
    }
}
