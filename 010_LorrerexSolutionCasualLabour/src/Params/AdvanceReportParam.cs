/*
 * Extends the shared advance report parameters with a casual-labour query object, created per
 * instance.
 */
using Lorrerex.Solution.CasualLabour.Params.Querys;

namespace Lorrerex.Solution.CasualLabour.Params
{
    public class AdvanceReportParam : Shared.Params.AdvanceReportParam
    {
        public AdvanceReportQuerys Query = new AdvanceReportQuerys();
    }
}
