/*
 * Reads and adds push configuration rows through PushConfigAdapter on the inherited DbPointer.
 * GetEntity maps the table from Get into a PushConfigEntity, and Insert stamps audit data with
 * PrepareRecordAudit before the adapter writes it.
 */
using System.Data;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class PushConfigHandler : BaseHandler
    {
        public PushConfigHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        public DataTable Get(PushConfigParam param)
        {
            var adapter = new PushConfigAdapter(this.DbPointer);
            var dt = adapter.Open(param);

            return dt;
        }

        public PushConfigEntity GetEntity(PushConfigParam param)
        {
            var dt = this.Get(param);

            return dt.ToClass<PushConfigEntity>();
        }

        /// <summary>
        /// The audit flag defaults to false and is passed on to the adapter.
        /// </summary>
        public int Insert(PushConfigEntity ent, bool audit = false)
        {
            this.PrepareRecordAudit(ent);

            var adapter = new PushConfigAdapter(DbPointer);
            var id = adapter.Insert(ent, audit);

            return id;
        }
    }
}
