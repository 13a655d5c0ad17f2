/*
 * Reads and writes field records through FieldAdapter on this handler's DbPointer. Reads return a
 * DataTable or map it to FieldEntity objects. Each write first runs PrepareRecordAudit on the
 * entity, then passes the entity and audit flag to a new adapter and returns the adapter's integer
 * result.
 */
using Lorrerex.Solution.Shared2.Params;
using Lorrerex.Solution.Shared2.Adapters;
using Lorrerex.Solution.Shared2.Entities;
using Lorrerex.Solution.Shared.Tokens;
using System.Data;
using Lorrerex.Misc;
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared2.Handlers
{
    public class FieldHandler : BaseHandler
    {
        public FieldHandler(CredentialToken credentialToken)
            : base(credentialToken)
        { }

        public DataTable Get(FieldParam param)
        {
            FieldAdapter adapter = new FieldAdapter(DbPointer);
            return adapter.Open(param);
        }

        public FieldEntity GetEntity(FieldParam param)
        {
            return this.Get(param).ToClass<FieldEntity>();
        }

        public IEnumerable<FieldEntity> GetEntities(FieldParam param)
        {
            return this.Get(param).ToCollection<FieldEntity>();
        }

        public int Insert(FieldEntity ent, bool audit = false)
        {
            this.PrepareRecordAudit(ent);
            return new FieldAdapter(DbPointer).Insert(ent, audit);
        }

        /// <summary>
        /// Works like Insert, except that it returns the adapter's InsertReturnId result.
        /// </summary>
        public int InsertReturnId(FieldEntity ent, bool audit = false)
        {
            this.PrepareRecordAudit(ent);
            return new FieldAdapter(DbPointer).InsertReturnId(ent, audit);
        }

        public int Update(FieldEntity ent, bool audit = false)
        {
            this.PrepareRecordAudit(ent);
            return new FieldAdapter(DbPointer).Update(ent, audit);
        }

        public int Delete(FieldEntity ent, bool audit = false)
        {
            this.PrepareRecordAudit(ent);
            return new FieldAdapter(DbPointer).Delete(ent, audit);
        }
    }
}
