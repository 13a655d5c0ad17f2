/*
 * Wraps AllownceAdapter, building a fresh adapter on the inherited DbPointer for every call. Reads
 * come back as a DataTable that GetEntity and GetEntities map to AllownceEntity. Each write takes
 * an optional audit flag that is both acted on here and forwarded to the adapter.
 */
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Data.Adapters;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Business.Handlers
{
    public sealed class AllownceHandler : BaseHandler
    {
        public AllownceHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        public AllownceEntity GetEntity(AllownceParam param)
        {
            return Get(param).ToClass<AllownceEntity>();
        }

        public System.Collections.Generic.IEnumerable<AllownceEntity> GetEntities(AllownceParam param)
        {
            return Get(param).ToCollection<AllownceEntity>();
        }

        public DataTable Get(AllownceParam param)
        {
            var adp = new AllownceAdapter(DbPointer);
            return adp.Open(param);
        }

        public int Insert(AllownceEntity ent, bool audit = false)
        {
            // With audit on, PrepareRecordAudit from BaseHandler runs on the entity first, and the
            // adapter then receives that entity along with audit = true. With the default false,
            // this method does not touch the entity.
            if (audit) PrepareRecordAudit(ent);

            var adp = new AllownceAdapter(DbPointer);
            return adp.Insert(ent, audit);
        }

        public int Update(AllownceEntity ent, bool audit = false)
        {
            if (audit) PrepareRecordAudit(ent);

            var adp = new AllownceAdapter(DbPointer);
            return adp.Update(ent, audit);
        }

        public int Delete(AllownceEntity ent, bool audit = false)
        {
            if (audit) PrepareRecordAudit(ent);

            var adp = new AllownceAdapter(DbPointer);
            return adp.Delete(ent, audit);
        }
    }
}
