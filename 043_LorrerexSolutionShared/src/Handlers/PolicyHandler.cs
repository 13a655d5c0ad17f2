/*
 * Reads policy rows and inserts or updates a policy through PolicyAdapter. Each write first passes
 * the entity through PrepareRecordAudit, then hands it and the audit flag to a fresh adapter.
 */
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class PolicyHandler : BaseHandler
    {
        public PolicyHandler(CredentialToken credentialToken) : base(credentialToken)
        {
           
        }

        public DataTable Get(PolicyParam param) => new PolicyAdapter(DbPointer).Open(param);
        public PolicyEntity GetEntity(PolicyParam param)
        {
            var dt = Get(param);
            // ToClass maps the result table to a single PolicyEntity for callers that expect one
            // policy.
            return dt.ToClass<PolicyEntity>();
        }
        
        public int Insert(PolicyEntity ent,bool audit=false)
        {
            PrepareRecordAudit(ent);
            var rst = new PolicyAdapter(DbPointer).Insert(ent,audit);
            return rst;
        }

        public int Update(PolicyEntity ent,bool audit=false)
        {
            PrepareRecordAudit(ent);
            var rst = new PolicyAdapter(DbPointer).Update(ent,audit);
            return rst;
        }

    }
}
