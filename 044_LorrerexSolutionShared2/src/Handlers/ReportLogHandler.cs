/*
 * Makes the shared ReportLogHandler available in this namespace, adding no members and only
 * forwarding the credential token to the base constructor.
 */
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared2.Entities;
using Lorrerex.Solution.Shared2.Params;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared2.Handlers
{
    public class ReportLogHandler : Lorrerex.Solution.Shared.Handlers.ReportLogHandler
    {
        public ReportLogHandler(CredentialToken credentialToken)
            : base(credentialToken)
        { }
    }
}
