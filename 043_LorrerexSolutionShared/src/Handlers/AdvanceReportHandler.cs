/*
 * Creates an AdvanceReportAdapter on the inherited DbPointer and passes the report parameters and
 * optional table name to its OpenReport, returning that DataTable as is.
 */
using System.Data;
using System.ServiceModel;

using Lorrerex.Misc;

using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Adapters;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class AdvanceReportHandler : BaseHandler
    {
        public AdvanceReportHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {

        }

        /// <summary>
        /// Returns query with fixed columns.
        /// </summary>
        public DataTable Get(AdvanceReportParam param, string tableName = null)
        {
            AdvanceReportAdapter a = new AdvanceReportAdapter(DbPointer);
            // tableName defaults to null and is forwarded untouched, and param is not checked
            // here.
            DataTable dt = a.OpenReport<AdvanceReportParam>(param, tableName);
            return dt;
        }
    }
}
