/*
 * Routes a claim event to the matching notification type. Push marks the item for asynchronous
 * delivery, sets its template id and hands it to Submit, Approve, Reject or Withdraw according to
 * EventId.
 */
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Business.Push
{
    public class PushManager : BaseHandler
    {
        public PushManager(CredentialToken credential) : base(credential) { }
        public PushManager(CredentialToken credential, ClaimToken token) : base(credential, token) { }

        public ResultItem Push(ClaimItem c)
        {
            var result = new ResultItem()
            {
                Status = 1
            };

            ((BaseDataItem)c).Async = true;
            ((BaseDataItem)c).AsyncRetry = 5;
            ((BaseDataItem)c).AsyncDuration = 10;

            // EventId "0" to "3" selects submit, approve, reject and withdraw. Any other value,
            // including null, matches no case: nothing is sent and the initial result with Status
            // 1 is returned.
            switch (c.EventId)
            {

                case "0":
                    ((BaseDataItem)c).TemplateId = "Submit";
                    result = new Submit(CredentialToken, ClaimToken).Push(c);
                    break;
                case "1":
                    ((BaseDataItem)c).TemplateId = "Approve";
                    result = new Approve(CredentialToken, ClaimToken).Push(c);
                    break;
                case "2":
                    ((BaseDataItem)c).TemplateId = "Reject";
                    result = new Reject(CredentialToken, ClaimToken).Push(c);
                    break;
                case "3":
                    ((BaseDataItem)c).TemplateId = "Withdraw";
                    result = new Withdraw(CredentialToken, ClaimToken).Push(c);
                    break;
            }

            return result;
        }


    }
}
