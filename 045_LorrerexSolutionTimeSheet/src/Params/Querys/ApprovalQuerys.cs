/*
 * Extends the shared approval filters with a BatchNo filter.
 */
namespace Lorrerex.Solution.TimeSheet.Params.Querys
{
    public class ApprovalQuerys : Shared.Params.Querys.ApprovalQuerys
    {
        public string BatchNo;
    }
}
