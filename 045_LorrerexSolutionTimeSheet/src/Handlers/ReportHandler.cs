/*
 * Adds nothing of its own: it exposes the shared ReportHandler under the TimeSheet handlers
 * namespace and forwards the credential token to it.
 */
using Lorrerex.Misc;
using Lorrerex.Shared.Adapters;
using Lorrerex.Shared.Entities;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Adapters;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    public class ReportHandler : Solution.Shared.Handlers.ReportHandler
    {
        public ReportHandler(CredentialToken credentialToken)
            :base(credentialToken)
        { }
    }
}
