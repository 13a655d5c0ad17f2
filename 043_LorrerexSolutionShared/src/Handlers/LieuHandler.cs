/*
 * Reads and changes lieu records through LieuAdapter on the inherited DbPointer. Get switches to
 * the route-and-employee query when a Route is given and otherwise opens the plain query.
 * Entity-based writes call PrepareRecordAudit first, while the condition-based Delete goes
 * straight to the adapter with an optional transaction.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class LieuHandler : BaseHandler
    {
        public LieuHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        public DataTable Get(LieuParam param)
        {
            var adapter = new LieuAdapter(this.DbPointer);
            DataTable dt;

            // Route alone decides which query runs; no other parameter field is checked here.
            if (param.Route != null)
                dt = adapter.OpenWithRouteAndEmp(param);
            else dt = adapter.Open(param);

            return dt;
        }

        public int Insert(LieuEntity lieu, bool audit = true)
        {
            this.PrepareRecordAudit(lieu);

            var adapter = new LieuAdapter(this.DbPointer);
            var result = adapter.Insert(lieu, audit);

            return result;
        }

        public int InsertReturnId(LieuEntity ent, bool audit = false)
        {
            this.PrepareRecordAudit(ent);

            var adapter = new LieuAdapter(DbPointer);
            var id = adapter.InsertReturnId(ent, audit);

            return id;
        }

        public int Update(LieuEntity lieu, object obj = null)
        {
            this.PrepareRecordAudit(lieu);

            var adapter = new LieuAdapter(this.DbPointer);
            // The audit flag is always sent to the adapter as true.
            var result = adapter.Update(lieu, true);

            return result;
        }

        public int Delete(LieuEntity lieu)
        {
            this.PrepareRecordAudit(lieu);

            var adapter = new LieuAdapter(this.DbPointer);
            var result = adapter.Delete(lieu, true);

            return result;
        }

        /// <summary>
        /// Conditions map column names to values; trans defaults to null and is handed to the
        /// adapter as it is.
        /// </summary>
        public int Delete(Dictionary<string, object> conditions, IDbTransaction trans = null)
        {
            var adapter = new LieuAdapter(this.DbPointer);
            var result = adapter.Delete(conditions, trans);

            return result;
        }
    }
}
