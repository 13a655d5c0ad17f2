/*
 * Reads and writes pay group detail records through PayGroupDetailAdapter and maps results to
 * PayGroupDetailEntity objects. Each write runs PrepareRecordAudit and then hands the entity, with
 * the audit flag, to a new adapter on DbPointer. DeleteByLinkId reuses the same Delete path with
 * an entity built only to carry a condition.
 */
using Lorrerex.Solution.Shared2.Params;
using Lorrerex.Solution.Shared2.Adapters;
using Lorrerex.Solution.Shared2.Entities;
using System.Data;
using System.Collections.Generic;
using Lorrerex.Misc;
using FlexCel.Core;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared;
using Lorrerex.Shared.Items;

namespace Lorrerex.Solution.Shared2.Handlers
{
    public class PayGroupDetailHandler : BaseHandler
    {
        public PayGroupDetailHandler(CredentialToken credentialToken)
            : base(credentialToken)
        { }

        public DataTable Get(PayGroupDetailParam param)
        {
            PayGroupDetailAdapter adapter = new PayGroupDetailAdapter(DbPointer);
            return adapter.Open(param);
        }

        public PayGroupDetailEntity GetEntity(PayGroupDetailParam param)
        {
            return this.Get(param).ToClass<PayGroupDetailEntity>();
        }

        public IEnumerable<PayGroupDetailEntity> GetEntities(PayGroupDetailParam param)
        {
            return this.Get(param).ToCollection<PayGroupDetailEntity>();
        }

        public int Insert(PayGroupDetailEntity ent, bool audit = false)
        {
            this.PrepareRecordAudit(ent);
            return new PayGroupDetailAdapter(DbPointer).Insert(ent, audit);
        }

        public int Update(PayGroupDetailEntity ent, bool audit = false)
        {
            this.PrepareRecordAudit(ent);
            return new PayGroupDetailAdapter(DbPointer).Update(ent, audit);
        }

        public int Delete(PayGroupDetailEntity ent, bool audit = false)
        {
            this.PrepareRecordAudit(ent);
            return new PayGroupDetailAdapter(DbPointer).Delete(ent, audit);
        }

        /// <summary>
        /// No field values are set on this entity, only a single condition naming LinkId with the
        /// given value, so that condition describes what Delete targets. Audit preparation still
        /// runs on the entity.
        /// </summary>
        public int DeleteByLinkId(int linkId, bool audit = false)
        {
            ConditionItem[] conditions = new ConditionItem[]{
                new ConditionItem(){ Name = "LinkId", Value = linkId }
            };
            PayGroupDetailEntity ent = new PayGroupDetailEntity()
            {
                Conditions = conditions
            };
            this.PrepareRecordAudit(ent);
            return new PayGroupDetailAdapter(DbPointer).Delete(ent, audit);
        }
    }
}
