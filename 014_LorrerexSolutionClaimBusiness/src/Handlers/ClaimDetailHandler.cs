/*
 * Gives read-only access to claim detail rows: Get hands the param straight to a new
 * ClaimDetailAdapter and returns its DataTable, with no entity mapping or error handling here.
 */
using System.Data;

using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;

using Lorrerex.Shared.Items;

using Lorrerex.Solution.Claim.Data.Adapters;
using Lorrerex.Shared.Handlers;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Business.Handlers
{
    public class ClaimDetailHandler : BaseHandler
    {

        public ClaimDetailHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {

        }

        public DataTable Get(ClaimDetailParam param)
        {
            var adp = new ClaimDetailAdapter(DbPointer);
            return adp.Open(param);
        }
    }
}
