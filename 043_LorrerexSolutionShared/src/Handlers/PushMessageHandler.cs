/*
 * Wraps PushMessageAdapter for one credential and opens a new adapter on the inherited DbPointer
 * for each call. Get returns the raw DataTable, and GetEntity and GetEntities reuse it and map
 * rows with ToClass or ToCollection. Inserts take one entity, while Update takes a list and
 * returns the adapter's bool.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class PushMessageHandler : BaseHandler
    {
        public PushMessageHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        public DataTable Get(PushMessageParam param)
        {
            var dt = new PushMessageAdapter(DbPointer).Open(param);
            return dt;
        }

        /// <summary>
        /// Runs the same query as Get and maps the resulting table to a single PushMessageEntity
        /// with ToClass.
        /// </summary>
        public PushMessageEntity GetEntity(PushMessageParam param)
        {
            return Get(param).ToClass<PushMessageEntity>();
        }

        public IEnumerable<PushMessageEntity> GetEntities(PushMessageParam param)
        {
            var dt = Get(param);
            return dt.ToCollection<PushMessageEntity>();
        }

        public int Insert(PushMessageEntity ent)
        {
            var result = new PushMessageAdapter(DbPointer).Insert(ent);
            return result;
        }

        public int InsertReturnId(PushMessageEntity ent)
        {
            var result = new PushMessageAdapter(DbPointer).InsertReturnId(ent);
            return result;
        }

        public bool Update(List<PushMessageEntity> ents)
        {
            var result = new PushMessageAdapter(DbPointer).Update(ents);
            return result;
        }
    }
}
