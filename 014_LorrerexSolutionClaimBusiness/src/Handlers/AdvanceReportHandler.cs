/*
 * Runs the advance report: Get creates a fresh AdvanceReportAdapter on the inherited DbPointer and
 * returns its OpenReport result for the given param as a DataTable, optionally named by tableName.
 */
#region

using System.Data;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Data.Adapters;
using Lorrerex.Solution.Shared.Tokens;

#endregion

namespace Lorrerex.Solution.Claim.Business.Handlers
{
    public class AdvanceReportHandler : Lorrerex.Solution.Shared.Handlers.BaseHandler
    {
        public AdvanceReportHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        public DataTable Get(AdvanceReportParam param, string tableName = null)
        {
            var adapter = new AdvanceReportAdapter(DbPointer);
            return adapter.OpenReport<AdvanceReportParam>(param, tableName);
        }
    }
}
