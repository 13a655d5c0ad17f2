/*
 * Reads and writes pay groups through PayGroupAdapter on DbPointer. Every write first runs
 * PrepareRecordAudit on the entity, then passes the audit flag to the adapter.
 */
using System.Collections.Generic;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared2.Adapters;
using Lorrerex.Solution.Shared2.Entities;
using Lorrerex.Solution.Shared2.Params;

namespace Lorrerex.Solution.Shared2.Handlers
{
    /// <summary>
    /// Handler for pay groups (PAY_GROUP); each call uses a new PayGroupAdapter.
    /// </summary>
    public class PayGroupHandler : BaseHandler
    {
        public PayGroupHandler(CredentialToken credentialToken) : base(credentialToken) { }

        /// <summary>
        /// Opens the adapter with the caller's param as given, adding no company filter, and turns
        /// the result into PayGroupEntity objects with ToCollection.
        /// </summary>
        public IEnumerable<PayGroupEntity> GetEntities(PayGroupParam param)
        {
            return new PayGroupAdapter(DbPointer).Open(param).ToCollection<PayGroupEntity>();
        }

        /// <summary>
        /// PrepareRecordAudit runs before the adapter call, so whatever it sets on the entity goes
        /// into the same insert. The result is the adapter's returned id.
        /// </summary>
        public int InsertReturnId(PayGroupEntity ent, bool audit = false)
        {
            this.PrepareRecordAudit(ent);
            return new PayGroupAdapter(DbPointer).InsertReturnId(ent, audit);
        }

        /// <summary>
        /// Update and Delete follow the same order and return the adapter's result unchanged.
        /// </summary>
        public int Update(PayGroupEntity ent, bool audit = false)
        {
            this.PrepareRecordAudit(ent);
            return new PayGroupAdapter(DbPointer).Update(ent, audit);
        }

        public int Delete(PayGroupEntity ent, bool audit = false)
        {
            this.PrepareRecordAudit(ent);
            return new PayGroupAdapter(DbPointer).Delete(ent, audit);
        }
    }
}
