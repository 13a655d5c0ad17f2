/*
 * Inserts, deletes and reads query header rows through QueryHdAdapter on the inherited DbPointer,
 * creating a new adapter for each call.
 */
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class QueryHdHandler : BaseHandler
    {
        public QueryHdHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        public int Insert(QueryHdEntity ent, bool audit = false)
        {
            // PrepareRecordAudit runs on the entity before the adapter insert. The audit flag,
            // false unless given, goes to the adapter unchanged.
            PrepareRecordAudit(ent);
            var result = new QueryHdAdapter(DbPointer).Insert(ent, audit);
            return result;
        }

        public int Delete(bool isWithTrans, string code)
        {
            var result = new QueryHdAdapter(DbPointer).Delete(false, code);
            return result;
        }

        public DataTable Get(QueryHdParam prm)
        {
            var dt = new QueryHdAdapter(DbPointer).Open(prm);
            return dt;
        }
    }
}
