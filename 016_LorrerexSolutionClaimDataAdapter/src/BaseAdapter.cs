using System.Collections.Generic;
using System.Data;
using Lorrerex.Shared.Entities;
using Lorrerex.Shared.Items;
using RecordDetailEntity = Lorrerex.Solution.Shared.Entities.RecordDetailEntity;

namespace Lorrerex.Solution.Claim.Data.Adapters
{
    /// <summary>
    /// Base of the claim adapters: the shared adapter's query building over the claim tables, with
    /// plain SQL runs (their {0} marks already filled by JoinQuery) and audit records.
    /// </summary>
    public class BaseAdapter : Shared.Adapters.BaseAdapter
    {
        public BaseAdapter(DbPointer dbPointer) : base(dbPointer) { }

        public override string TableName { get; set; }

        public DataTable Open(string query, string tableName, Dictionary<string, object> conditions)
        {
            return DbHelper.OpenTable(query, tableName, conditions);
        }

        public int ExecuteNonQuery(string query, Dictionary<string, object> conditions)
        {
            return DbHelper.ExecuteNonQuery(query, conditions);
        }

        public object ExecuteScalar(string query, Dictionary<string, object> conditions)
        {
            return DbHelper.ExecuteScalar(query, conditions);
        }

        public void AuditForInsert(BaseEntity ent)
        {
            WriteAudit(ent, true, "Insert", GetValues(ent, false));
        }

        /// <summary>
        /// values names the deleted records (e.g. "Trans No" → the numbers).
        /// </summary>
        public void AuditForDelete(BaseEntity ent, Dictionary<string, object> values)
        {
            WriteAudit(ent, true, "Delete", values);
        }

        public List<RecordDetailEntity> GetAuditDetails(BaseEntity ent)
        {
            return GetAuditDetails(ent, GetValues(ent, false));
        }
    }
}
