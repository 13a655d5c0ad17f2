/*
 * Exposes one read of page language rows, passing the parameter straight to PageLangAdapter built
 * on the handler's DbPointer.
 */
using System.Data;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class PageLangHandler : BaseHandler
    {
        public PageLangHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        public DataTable Get(PageLangParam param) => new PageLangAdapter(DbPointer).Open(param);
    }
}
