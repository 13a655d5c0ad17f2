/*
 * Reads parameter rows: Get builds a new ParameterAdapter over the handler's DbPointer on each
 * call and returns the DataTable that its Open yields for the given ParameterParam.
 */
using System.Data;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class ParameterHandler : BaseHandler
    {
        public ParameterHandler(CredentialToken credentialToken) : base(credentialToken) { }

        public DataTable Get(ParameterParam param)
        {
            return new ParameterAdapter(DbPointer).Open(param);
        }
    }
}
