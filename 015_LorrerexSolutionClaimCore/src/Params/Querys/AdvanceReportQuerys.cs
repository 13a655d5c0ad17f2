/*
 * Extends the shared advance report filters with a list of claim codes.
 */
using System.Collections.Generic;

namespace Lorrerex.Solution.Claim.Core.Params.Querys
{
    public class AdvanceReportQuerys : Lorrerex.Solution.Shared.Params.Querys.AdvanceReportQuerys
    {
        public List<string> InClaimCode;
    }
}
