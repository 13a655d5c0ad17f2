using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    /// <summary>
    /// Handler over the stored query conditions (QUERY) of the Advantage family.
    /// </summary>
    public class QueryHandler : BaseHandler
    {
        public QueryHandler(CredentialToken credentialToken) : base(credentialToken) { }

        /// <summary>
        /// The query's condition text (the QUERY table carries no alias).
        /// </summary>
        public string GetExpression(string queryCode, string alias = null)
        {
            return new QueryAdapter(DbPointer).GetExpession(queryCode);
        }

        public System.Data.DataTable Get(Lorrerex.Solution.Shared.Params.QueryParam param)
        {
            return new QueryAdapter(DbPointer).Open(param);
        }

        public int Insert(QueryEntity ent, bool audit = false)
        {
            PrepareRecordAudit(ent);
            return new QueryAdapter(DbPointer).Insert(ent, audit);
        }

        public int Delete(bool isWithTrans, string code, string ids = null)
        {
            return new QueryAdapter(DbPointer).Delete(isWithTrans, code, ids);
        }
    }
}
