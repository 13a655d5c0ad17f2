/*
 * Adds claim, transaction, approver role, stage and status filters to the shared base query as
 * public fields.
 */
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Claim.Core.Items
{
    public class QueryItem : BaseQueryItem
    {
        public string ClaimCodes;
        public string TransNo;
        public string ApproverRole;
        public string Stage;
        public string StatusCode;
    }
}
