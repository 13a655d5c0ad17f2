/*
 * Contract with one action that generates an approval flow from a record id string.
 */
namespace Lorrerex.eSolution.eClaim.Core
{
    public interface IApprovalFlow : IBase
    {
        void GenerateApprovalFlow(string recId);
    }

  
}
