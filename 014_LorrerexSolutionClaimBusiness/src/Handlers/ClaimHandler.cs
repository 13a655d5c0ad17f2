/*
 * Reads claim rows through ClaimAdapter, choosing the adapter query either from which param fields
 * are set or from the caller's role in CredentialToken. GetEntity and GetEntities map the result
 * of Get, passing (false, true) to the ToClass and ToCollection conversions.
 */
using System.Data;

using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;

using Lorrerex.Solution.Claim.Data.Adapters;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Shared.Handlers;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Claim.Core;

namespace Lorrerex.Solution.Claim.Business.Handlers
{
    public class ClaimHandler : BaseHandler
    {
        public ClaimHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        public DataTable Get(ClaimParam param)
        {
            var adp = new ClaimAdapter(DbPointer);

            DataTable tbl = null;

            // Order matters: Code is only consulted when Emp is also set, so a param with Code but
            // no Emp falls through to the plain Open query.
            if (param.Code != null && param.Emp != null)
                tbl = adp.OpenWithCodeAndEmp(param);
            else if (param.Emp != null)
                tbl = adp.OpenWithEmp(param);
            else
                tbl = adp.Open(param);

            return tbl;
        }

        public DataTable GetByRole(ClaimParam param)
        {
            var adp = new ClaimAdapter(DbPointer);
            DataTable tbl = null;

            // A role accepted by ClaimToken.Role.IsValidRole takes precedence over the literal
            // "sup" and "emp" checks below. A role matching none of the three leaves tbl null.
            if (ClaimToken.Role.IsValidRole(CredentialToken.Role))
            {
                tbl = adp.OpenByRole(param);
            }
            else if (CredentialToken.Role == "sup")
            {
                tbl = adp.OpenBySup(param);
            }
            else if (CredentialToken.Role == "emp")
            {
                tbl = adp.OpenByEmp(param);
            }

            return tbl;
        }

        public ClaimEntity GetEntity(ClaimParam param)
        {
            DataTable tbl = Get(param);
            return tbl.ToClass<ClaimEntity>(false, true);
        }

        public System.Collections.Generic.IEnumerable<ClaimEntity> GetEntities(ClaimParam param)
        {
            DataTable tbl = Get(param);
            return tbl.ToCollection<ClaimEntity>(false, true);
        }
    }
}
