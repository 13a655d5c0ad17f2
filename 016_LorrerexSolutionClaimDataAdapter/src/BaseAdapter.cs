using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Shared.Entities;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using RecordEntity = Lorrerex.Solution.Shared.Entities.RecordEntity;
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

        /// <summary>
        /// The claim params name no child (new ChildItem()): the child is the table's detail table
        /// (TABLE_DTL), whose LINK_ID holds the parent's ID; parents without details stay listed.
        /// </summary>
        public override void JoinTableWithChild(Lorrerex.Shared.Interfaces.IParam iparam)
        {
            var param = (Lorrerex.Solution.Shared.Params.BaseParam)iparam;
            if (string.IsNullOrEmpty(param.Child.TableName))
                param.Child = new Lorrerex.Solution.Shared.Items.ChildItem { TableName = TableName.Trim().Split(' ')[0] + "_DTL", ParentField = "ID", ChildField = "LINK_ID" };
            if (param.JoinType == Lorrerex.Solution.Shared.Params.BaseParam.JoinTypes.Default) param.JoinType = Lorrerex.Solution.Shared.Params.BaseParam.JoinTypes.Left;
            base.JoinTableWithChild(iparam);
        }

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

        /// <summary>
        /// The pieces of a SQL script over literal values: the column list, the value list, the
        /// set list and the where list. Values go in quoted as they are (callers double their
        /// quotes first, e.g. through Format()).
        /// </summary>
        public new enum Operation { LIST, VALUES, SETTER, WHERE }

        public string GetSql(Operation op, Dictionary<string, object> values)
        {
            switch (op)
            {
                case Operation.LIST: return string.Join(",", values.Keys);
                case Operation.VALUES: return string.Join(",", values.Values.Select(v => "'" + v + "'"));
                case Operation.SETTER: return string.Join(",", values.Select(v => v.Key + "='" + v.Value + "'"));
                default: return string.Join(" and ", values.Select(v => v.Key + "='" + v.Value + "'"));
            }
        }

        /// <summary>
        /// The columns of table, one CODE/DESC row (both the column name) each.
        /// </summary>
        public DataTable GetTableColumn(string table)
        {
            var dt = new DataTable();
            dt.Columns.Add("CODE");
            dt.Columns.Add("DESC");
            foreach (DataColumn dc in Open("select * from " + table + " where 1=0", table, null).Columns)
                dt.Rows.Add(dc.ColumnName, dc.ColumnName);
            return dt;
        }

        /// <summary>
        /// The rows of a template expression "TABLE.FIELD" for one employee.
        /// </summary>
        public DataTable GetExpressionTable(string table, string fieldName, string empNo)
        {
            return Open("select " + fieldName + " from " + table + " where EMP_NO=" + DbConnToken.ParamSyntax + "EMP_NO", table,
                new Dictionary<string, object> { { "EMP_NO", empNo } });
        }

        public bool IsTableExist(string table)
        {
            try
            {
                Open("select * from " + table + " where 1=0", table, null);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Whether a transaction table uses one of the claim codes in code (a quoted SQL list), or,
        /// with claimCode, one of that claim's sub-claim codes.
        /// </summary>
        public bool IsCodeExistIn(string table, string code, string claimCode = null)
        {
            var conditions = new Dictionary<string, object>();
            var sql = "select count(*) from " + table + " where ";
            if (string.IsNullOrEmpty(claimCode))
                sql += "MEDICAL_CODE in (" + code + ")";
            else
            {
                conditions.Add("CLAIM_CODE", claimCode);
                sql += "MEDICAL_CODE=" + DbConnToken.ParamSyntax + "CLAIM_CODE and SUBCODE in (" + code + ")";
            }
            return ExecuteScalar(sql, conditions).ToInt() > 0;
        }

        /// <summary>
        /// Audits the edit of one grid row (index in the table's view): the template's fields
        /// whose value changed since the row was loaded.
        /// </summary>
        public void AuditForUpdate(SignInToken signInToken, DataTable data, DataTable template, string role, string tableName, int index)
        {
            AuditRow(signInToken, data.DefaultView[index].Row, template, role, tableName, "Update");
        }

        /// <summary>
        /// Audits the removal of one grid row with its loaded values; with ignoreDraft a row not
        /// submitted yet (blank STATUS) is not audited. Gives the audit record's id, 0 for none.
        /// </summary>
        public int AuditForDelete(SignInToken signInToken, DataTable data, DataTable template, string role, string tableName, int index, bool ignoreDraft)
        {
            var row = data.DefaultView[index].Row;
            if (ignoreDraft && string.IsNullOrEmpty(row["STATUS"].ToTrim())) return 0;
            return AuditRow(signInToken, row, template, role, tableName, "Delete");
        }

        private int AuditRow(SignInToken signInToken, DataRow row, DataTable template, string role, string tableName, string action)
        {
            if (DbConnToken.AuditOff) return 0;
            var now = DateTime.Now;
            int linkId = InsertAudit(new RecordEntity
            {
                Module = "Claim", LoginId = signInToken.LoginId, EmpNo = signInToken.EmpNo, Role = role, Action = action,
                TableName = tableName, Date = now.Date, Time = now.TimeOfDay, Key1 = row["TRANS_NO"].ToTrim(), Key2 = row["REC_ID"].ToTrim()
            });
            foreach (DataRow field in template.Rows)
            {
                var name = field["UseField"].ToTrim();
                if (!row.Table.Columns.Contains(name)) continue;
                var oldValue = row.HasVersion(DataRowVersion.Original) ? row[name, DataRowVersion.Original].ToTrim() : string.Empty;
                var newValue = action == "Delete" ? string.Empty : row[name].ToTrim();
                if (oldValue != newValue)
                    InsertAudit(new RecordDetailEntity { LinkId = linkId, Field = name, Name = field["HeaderText"].ToTrim(), OldValue = oldValue, NewValue = newValue });
            }
            return linkId;
        }
    }
}
