/*
 * Returns RTABLE field rows for a credential token, creating a new TableFieldAdapter on the
 * inherited DbPointer for each GetFieldTable call.
 */
using System.Data;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Core.Adapters;

namespace Lorrerex.Solution.Web.Core.Handlers
{
    public class SolutionHandler : BaseHandler
    {
        public SolutionHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        public DataTable GetFieldTable(TableFieldAdapter.Parameter prm)
        {
            var da = new TableFieldAdapter(DbPointer);
            return da.Get(prm);
        }
    }
}
