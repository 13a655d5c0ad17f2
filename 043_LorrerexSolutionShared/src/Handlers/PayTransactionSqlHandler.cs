/*
 * Reads pay transaction rows for the caller's credential: Get builds a PayTransactionSqlAdapter
 * over the inherited DbPointer and returns the table that Open produces for the parameter,
 * unchanged.
 */
using System.Data;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Misc;
using System.Data.SqlClient;
using Lorrerex.Data;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class PayTransactionSqlHandler : BaseHandler
    {
        public PayTransactionSqlHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        public DataTable Get(PayTransactionSqlParam param)
        {
            var adapter = new PayTransactionSqlAdapter(this.DbPointer);
            var dt = adapter.Open(param);

            return dt;
        }
    }
}
