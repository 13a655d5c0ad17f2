/*
 * Reads pay group calendar rows through PayGroupCalendarAdapter and maps them to
 * PayGroupCalendarEntity objects. Insert, Update and Delete all follow one shape:
 * PrepareRecordAudit runs on the entity, then a new adapter on DbPointer receives the entity and
 * the audit flag, and its integer result is returned.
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

namespace Lorrerex.Solution.Shared2.Handlers
{
    public class PayGroupCalendarHandler : BaseHandler
    {
        public PayGroupCalendarHandler(CredentialToken credentialToken)
            : base(credentialToken)
        { }

        /// <summary>
        /// A fresh adapter is opened on each call, and the param alone decides the query.
        /// </summary>
        public DataTable Get(PayGroupCalendarParam param)
        {
            PayGroupCalendarAdapter adapter = new PayGroupCalendarAdapter(DbPointer);
            return adapter.Open(param);
        }

        public PayGroupCalendarEntity GetEntity(PayGroupCalendarParam param)
        {
            return this.Get(param).ToClass<PayGroupCalendarEntity>();
        }

        public IEnumerable<PayGroupCalendarEntity> GetEntities(PayGroupCalendarParam param)
        {
            return this.Get(param).ToCollection<PayGroupCalendarEntity>();
        }

        public int Insert(PayGroupCalendarEntity ent, bool audit = false)
        {
            this.PrepareRecordAudit(ent);
            return new PayGroupDetailAdapter(DbPointer).Insert(ent, audit);
        }

        public int Update(PayGroupCalendarEntity ent, bool audit = false)
        {
            this.PrepareRecordAudit(ent);
            return new PayGroupDetailAdapter(DbPointer).Update(ent, audit);
        }

        public int Delete(PayGroupCalendarEntity ent, bool audit = false)
        {
            this.PrepareRecordAudit(ent);
            return new PayGroupDetailAdapter(DbPointer).Delete(ent, audit);
        }
    }
}
