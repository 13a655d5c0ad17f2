/*
 * Reads and changes leave records through LeaveAdapter on the inherited DbPointer, choosing the
 * query from Emp and Child the same way leave details do. The GetEntity and GetEntities overloads
 * run Get and map its table into LeaveEntity or a caller-chosen type. Writes pass through to the
 * adapter, and InsertReturnId and Delete stamp audit data first.
 */
using Lorrerex.Misc;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class LeaveHandler : BaseHandler
    {
        public LeaveHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        public DataTable Get(LeaveParam param)
        {
            var adapter = new LeaveAdapter(DbPointer);
            DataTable dt;

            // Both Emp and Child set picks the combined query; otherwise whichever one is set is
            // used, or plain Open when neither is.
            if (param.Emp != null && param.Child != null)
                dt = adapter.OpenWithChildAndEmp(param);
            else if (param.Emp != null)
                dt = adapter.OpenWithEmp(param);
            else if (param.Child != null)
                dt = adapter.OpenWithChild(param);
            else dt = adapter.Open(param);

            return dt;
        }

        public LeaveEntity GetEntity(LeaveParam param)
        {
            var dt = this.Get(param);
            return dt.ToClass<LeaveEntity>();
        }

        public IEnumerable<LeaveEntity> GetEntities(LeaveParam param)
        {
            var dt = this.Get(param);
            return dt.ToCollection<LeaveEntity>();
        }

        public T GetEntity<T>(LeaveParam param)
        {
            var dt = this.Get(param);
            return dt.ToClass<T>();
        }

        public IEnumerable<T> GetEntities<T>(LeaveParam param)
        {
            var dt = this.Get(param);
            return dt.ToCollection<T>();
        }

        /// <summary>
        /// Returns the id the adapter reports for the new row.
        /// </summary>
        public int InsertReturnId(LeaveEntity ent, bool audit = false)
        {
            this.PrepareRecordAudit(ent);

            var adapter = new LeaveAdapter(DbPointer);
            var id = adapter.InsertReturnId(ent, audit);

            return id;
        }

        public int Update(LeaveEntity ent, bool audit = false)
        {
            var adapter = new LeaveAdapter(DbPointer);
            var result = adapter.Update(ent, audit);

            return result;
        }

        /// <summary>
        /// An entity without an Id is refused before audit preparation or database work: ErrMsg is
        /// set and -1 is returned.
        /// </summary>
        public int Delete(LeaveEntity ent, bool audit = false)
        {
            if (!ent.Id.HasValue)
            {
                this.ErrMsg = "The record Id must not be blank.";
                return -1;
            }

            this.PrepareRecordAudit(ent);

            var adapter = new LeaveAdapter(DbPointer);
            var result = adapter.Delete(ent, audit);

            return result;
        }

        /// <summary>
        /// Passes the id to the adapter's Sync and returns its result unchanged.
        /// </summary>
        public int Sync(int id)
        {
            var adapter = new LeaveAdapter(this.DbPointer);
            var result = adapter.Sync(id);

            return result;
        }
    }
}
