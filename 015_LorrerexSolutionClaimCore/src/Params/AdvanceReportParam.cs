/*
 * Extends the shared advance-report parameters with a claim-specific query object that starts out
 * non-null.
 */
using Lorrerex.Solution.Claim.Core.Params.Querys;

namespace Lorrerex.Solution.Claim.Core.Params
{

    public class AdvanceReportParam : Shared.Params.AdvanceReportParam
    {
        public AdvanceReportQuerys Query = new AdvanceReportQuerys();
    }

}
