/*
 * Opens pay group master rows: Get creates a PayGroupMasterAdapter on the inherited DbPointer and
 * returns the table its Open produces for the given parameter, without changing it.
 */
using System.Data;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
   public class PayGroupMasterHandler : BaseHandler
    {
        public PayGroupMasterHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        public DataTable Get(PayGroupMasterParam param)
        {
            var adapter = new PayGroupMasterAdapter(DbPointer);
            var dt = adapter.Open(param);

            return dt;
        }
    }
}
