/*
 * Looks up pay group weeks for the signed-in company through a new PayGroupWeekAdapter. The
 * company comes from CredentialToken, never from the caller.
 */
using System.Collections.Generic;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared2.Adapters;
using Lorrerex.Solution.Shared2.Entities;
using Lorrerex.Solution.Shared2.Params;

namespace Lorrerex.Solution.Shared2.Handlers
{
    public class PayGroupWeekHandler : BaseHandler
    {
        public PayGroupWeekHandler(CredentialToken credentialToken) : base(credentialToken) { }

        /// <summary>
        /// The company's weeks of one week code, in SORT_NO order.
        /// </summary>
        public IEnumerable<PayGroupWeekEntity> GetEntities(string weekCode)
        {
            var param = new PayGroupWeekParam { OrderBy = PayGroupWeekParam.OrderBys.SortNo };
            // ComId is always taken from CredentialToken.Company, so the company filter is the
            // token's company whatever the caller passes.
            param.Query.ComId = CredentialToken.Company;
            param.Query.Code = weekCode;
            return new PayGroupWeekAdapter(DbPointer).Open(param).ToCollection<PayGroupWeekEntity>();
        }
    }
}
