/*
 * Declares a single Notify call that takes a claim item and returns a result item.
 */
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Claim.Core.Interfaces
{
    public interface INotifyManager
    {
        ResultItem Notify(ClaimItem c);

    }
}
