/*
 * Reads and writes event records through EventAdapter, and also serves role-based casual labour
 * queries through CasualLabourAdapter. None of these methods use try blocks, so adapter errors
 * reach the caller without being wrapped in CustomException. Audit preparation runs on inserts and
 * updates only when audit is true, but on every delete.
 */
using Lorrerex.Solution.CasualLabour.Adapters;
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.Shared.Tokens;
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Shared.Items;
using Generic = Lorrerex.Solution.CasualLabour.Adapters;

namespace Lorrerex.Solution.CasualLabour.Handlers
{
    public class EventHandler : BaseHandler
    {
        public EventHandler(CredentialToken credentialToken)
            : base(credentialToken) { }

        /// <summary>
        /// Checks run in order: Route with Child first, then Route alone, then Child alone, so a
        /// parameter with both set never reaches OpenWithRoute.
        /// </summary>
        public DataTable Get(EventParam param)
        {
            var dataAdapter = new EventAdapter(this.DbPointer);

            if (param.Route != null && param.Child != null)
                return dataAdapter.OpenWithRouteAndChild(param, null);

            if (param.Route != null)
                return dataAdapter.OpenWithRoute(param, null);

            if (param.Child != null)
                return dataAdapter.OpenWithChild(param, null);

            return dataAdapter.Open(param, null);
        }

        /// <summary>
        /// Takes a CasualLabourParam and queries CasualLabourAdapter, with the same role order as
        /// CasualLabourHandler.GetByRole. A role matching none of the three branches returns null.
        /// </summary>
        public DataTable GetByRole(Params.CasualLabourParam param)
        {
            var generic = new Generic.CasualLabourAdapter(this.DbPointer);
            DataTable dt = null;

            if (this.CasualLabourToken.Role.IsValidRole(this.CredentialToken.Role))
            {
                dt = generic.OpenByRole(param, null);
            }
            else if (this.CredentialToken.Role == "sup")
            {
                dt = generic.OpenBySup(param, null);
            }
            else if (this.CredentialToken.Role == "emp")
            {
                dt = generic.OpenByEmp(param, null);
            }

            return dt;
        }

        public EventEntity GetEntity(EventParam param)
        {
            var dataset = this.Get(param);
            var model = dataset.ToClass<EventEntity>();

            return model;
        }

        public IEnumerable<EventEntity> GetEntities(EventParam param)
        {
            var dataset = this.Get(param);
            return dataset.ToCollection<EventEntity>();
        }

        public int InsertReturnId(EventEntity ent, bool audit = false)
        {
            var dataAdapter = new EventAdapter(this.DbPointer);
            
            // With audit false, the entity reaches the adapter without PrepareRecordAudit being
            // run on it.
            if (audit)
                this.PrepareRecordAudit(ent);             

            var result = dataAdapter.InsertReturnId(ent, audit);

            return result;
        }

        public int Update(EventEntity ent, bool audit = false)
        {
            if (audit)
                this.PrepareRecordAudit(ent);

            var dataAdapter = new EventAdapter(this.DbPointer);          
            var result = dataAdapter.Update(ent, audit);

            return result;
        }

        public int Delete(EventEntity ent, bool audit = false)
        {
            if (!ent.Id.HasValue)
            {
                this.ErrMsg = "The record Id must not be blank.";
                return -1;
            }

            // Audit data is prepared on every delete that passes the Id check, whatever the audit
            // flag.
            this.PrepareRecordAudit(ent);

            var dataAdapter = new EventAdapter(this.DbPointer);
            var result = dataAdapter.Delete(ent, audit);

            return result;
        }
    }
}
