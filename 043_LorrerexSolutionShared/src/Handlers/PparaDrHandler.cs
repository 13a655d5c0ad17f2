/*
 * Exposes one read that passes a PparaDrParam to PparaDrAdapter built on the handler's DbPointer
 * and returns the raw DataTable.
 */
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class PparaDrHandler : BaseHandler
    {
        public PparaDrHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }


        public DataTable Get(PparaDrParam param) => new PparaDrAdapter(DbPointer).Open(param);
    }
}
