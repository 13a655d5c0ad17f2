/*
 * Declares transaction work: updating a pay period, finding approvers three ways, validating
 * approvers for an employee, and updating a batch after approval.
 */
using System.Collections.Generic;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers.Approval;

namespace Lorrerex.Solution.Claim.Core.Interfaces
{
    public interface ITransManager
    {
        int UpdatePayPeriod(string transNo, string period, string cycle);
        /// <summary>
        /// The three approver lookups share one signature, and approvers is optional with a default
        /// of null.
        /// </summary>
        List<Approver> GetApprovers(string role, ClaimCardItem card, bool isTravelRequest, List<Approver> approvers = null);
        List<Approver> GetRangeApprovers(string role, ClaimCardItem card, bool isTravelRequest, List<Approver> approvers = null);
        List<Approver> GetStaticApprovers(string role, ClaimCardItem card, bool isTravelRequest, List<Approver> approvers = null);
        ResultItem ValidateApprovers(List<Approver> approver, string empNo);
        int UpdateBatchAfterApproved(ClaimCardItem itm);
    }
}
