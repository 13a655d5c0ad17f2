/*
 * Casual-labour form of the shared advance report queries, adding no members.
 */
using Lorrerex.Solution.Shared;

namespace Lorrerex.Solution.CasualLabour.Params.Querys
{
    public class AdvanceReportQuerys : Shared.Params.Querys.AdvanceReportQuerys
    {

    }
}
