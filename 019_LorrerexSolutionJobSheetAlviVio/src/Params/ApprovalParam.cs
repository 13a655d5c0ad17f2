/*
 * Replaces the shared approval param's Query with a TimeSheet approval query that is created
 * non-null.
 */
using Lorrerex.Solution.TimeSheet.Params.Querys;

namespace Lorrerex.Solution.JobSheet.AlviVio.Params
{
    public class ApprovalParam : Shared.Params.ApprovalParam
    {
        public new TimeSheet.Params.Querys.ApprovalQuerys Query = new TimeSheet.Params.Querys.ApprovalQuerys();
    }
}
