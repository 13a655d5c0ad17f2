/*
 * Opens pay group rows for the caller's credential: Get creates a PayGroupAdapter on the inherited
 * DbPointer and returns the table its Open gives for the parameter.
 */
using System.Data;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class PayGroupHandler : BaseHandler
    {
        public PayGroupHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        public DataTable Get(PayGroupParam param)
        {
            var adapter = new PayGroupAdapter(DbPointer);
            var dt = adapter.Open(param);

            return dt;
        }
    }
}
