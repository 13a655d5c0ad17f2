using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Lorrerex.Data.Helpers;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Shared.Attributes;
using BaseEntity = Lorrerex.Shared.Entities.BaseEntity;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Shared.Adapters
{
    /// <summary>
    /// Runs one table's SQL through the DbHelper of the company's DbConnToken. Query texts mark
    /// parameters as {0}NAME; JoinQuery and the write methods put the source's ParamSyntax there.
    /// Entity writes map properties to columns through their FieldAttribute.
    /// </summary>
    public class BaseAdapter
    {
        public BaseAdapter(DbPointer dbPointer) : this(dbPointer, false) { }

        public BaseAdapter(DbPointer dbPointer, bool dynamicDb)
        {
            DbPointer = dbPointer;
            // Without both user and password the token's default credentials are used.
            bool own = !string.IsNullOrEmpty(dbPointer.DbUser) || !string.IsNullOrEmpty(dbPointer.DbPassword);
            DbConnToken = new DbConnToken(dbPointer.Company, dbPointer.Language, dbPointer.AuditOff, dbPointer.MCompany,
                own ? dbPointer.DbUser : null, own ? dbPointer.DbPassword : null, dynamicDb, dbPointer.DbType);
        }

        public DbPointer DbPointer { get; set; }
        public DbConnToken DbConnToken { get; set; }
        public virtual string TableName { get; set; }
        public string ErrMsg { get; set; }

        protected IDbHelper DbHelper => DbHelperFactory.Instance(DbConnToken);

        /// <summary>
        /// " where a and b …" with the parameter marks filled in, each query prefixed by alias when
        /// given; "" for no queries.
        /// </summary>
        public string JoinQuery(List<string> queries, string alias = "")
        {
            if (queries == null || queries.Count == 0) return string.Empty;
            if (!string.IsNullOrEmpty(alias))
                for (int i = 0; i < queries.Count; i++) queries[i] = alias + "." + queries[i];
            return string.Format(" where " + string.Join(" and ", queries), DbConnToken.ParamSyntax);
        }

        public virtual DataTable Open(string tableName)
        {
            return DbHelper.OpenTable($"select * from {tableName} ", null, null);
        }

        public virtual DataTable Open(IParam param, string tableName = null)
        {
            return DbHelper.OpenTable($"select * from {TableName} ", tableName, null);
        }

        public virtual DataTable Open<T>(IParam param, string tableName = null)
        {
            return Open(param, tableName);
        }

        #region Entity writes
        /// <summary>
        /// Column → value of every mapped, writable property; changedOnly keeps the columns whose
        /// setter ran (FieldItem.HasChanges), and the key too with withKey (an insert: an entity of
        /// a joined row, as MedSchEntity, names columns its table lacks and sets only its own).
        /// Identity columns and a null, 0 or negative (a page's temporary id) key are left out.
        /// </summary>
        protected Dictionary<string, object> GetValues(BaseEntity ent, bool changedOnly, bool withKey = false)
        {
            var values = new Dictionary<string, object>();
            foreach (var pi in ent.GetType().GetProperties())
            {
                var field = (FieldAttribute)pi.GetCustomAttributes(typeof(FieldAttribute), false).FirstOrDefault();
                if (field == null || field.ReadOnly || values.ContainsKey(field.Name)) continue;
                if (pi.GetCustomAttributes(typeof(IsIdentity), false).Any()) continue;
                var value = pi.GetValue(ent, null);
                if (field.Name == ent.Key && (value == null || value is int && (int)value <= 0)) continue;
                if (changedOnly && (field.Name == ent.Key ? !withKey : !ent.Fields.ContainsKey(field.Name) || !ent.Fields[field.Name].HasChanges)) continue;
                values.Add(field.Name, ToDbValue(value));
            }
            return values;
        }

        protected static object ToDbValue(object value)
        {
            if (value == null) return DBNull.Value;
            if (value is TimeSpan) return ((TimeSpan)value).ToString(@"hh\:mm\:ss");
            if (value is Time) return ((Time)value).Value.ToString(@"hh\:mm\:ss");
            if (value is TimeStamp) return ((TimeStamp)value).Value;
            return value;
        }

        protected Dictionary<string, object> GetKey(BaseEntity ent)
        {
            var key = new Dictionary<string, object>();
            if (ent.Conditions != null)
            {
                // Conditions (by property or column name) take the place of the key.
                foreach (var c in ent.Conditions)
                    key[ent.DisplayFields.ContainsKey(c.Name) ? ent.DisplayFields[c.Name] : c.Name] = ToDbValue(c.Value);
                return key;
            }
            foreach (var pi in ent.GetType().GetProperties())
            {
                var field = (FieldAttribute)pi.GetCustomAttributes(typeof(FieldAttribute), false).FirstOrDefault();
                if (field != null && field.Name == ent.Key)
                {
                    key.Add(field.Name, pi.GetValue(ent, null));
                    break;
                }
            }
            return key;
        }

        public virtual int Insert(BaseEntity ent, bool audit = false, IDbTransaction trans = null)
        {
            var values = GetValues(ent, true, true);
            WriteAudit(ent, audit, "Insert", values);
            return Insert(ent.Table, values, trans);
        }

        /// <summary>
        /// Inserts and returns the new identity (DbConnToken.ReturnIdentitySql in the same batch).
        /// </summary>
        public virtual int InsertReturnId(BaseEntity ent, bool audit = false)
        {
            var values = GetValues(ent, true, true);
            WriteAudit(ent, audit, "Insert", values);
            return InsertReturnId(ent.Table, values);
        }

        /// <summary>
        /// Inserts an audit row (LOG_RECORD / LOG_RECORD_DTL entity) and returns its id.
        /// </summary>
        public int InsertAudit(BaseEntity ent)
        {
            return InsertReturnId(ent.Table, GetValues(ent, false));
        }

        public virtual int Update(BaseEntity ent, bool audit = false, IDbTransaction trans = null)
        {
            var values = GetValues(ent, true);
            if (values.Count == 0) return 0;
            var key = GetKey(ent);
            WriteAudit(ent, audit, "Update", values, key);
            return Update(ent.Table, values, key, trans);
        }

        /// <summary>
        /// Updates each entity; true when all went through.
        /// </summary>
        public bool Update(IEnumerable<BaseEntity> ents, bool audit = false)
        {
            foreach (var ent in ents) Update(ent, audit);
            return true;
        }

        public virtual int Delete(BaseEntity ent, bool audit = false, IDbTransaction trans = null)
        {
            var key = GetKey(ent);
            WriteAudit(ent, audit, "Delete", key);
            return Delete(ent.Table, key, trans);
        }

        /// <summary>
        /// Inserts, or deletes, each entity; true when all went through.
        /// </summary>
        public bool Insert(IEnumerable<BaseEntity> ents, bool audit = false)
        {
            foreach (var ent in ents) Insert(ent, audit);
            return true;
        }

        public bool Delete(IEnumerable<BaseEntity> ents, bool audit = false)
        {
            foreach (var ent in ents) Delete(ent, audit);
            return true;
        }
        #endregion

        #region Dictionary writes on TableName
        public int Insert(Dictionary<string, object> values, IDbTransaction trans = null)
        {
            return Insert(TableName, values, trans);
        }

        public int InsertReturnId(Dictionary<string, object> values)
        {
            return InsertReturnId(TableName, values);
        }

        public int Update(Dictionary<string, object> values, Dictionary<string, object> conditions, IDbTransaction trans = null)
        {
            return Update(TableName, values, conditions, trans);
        }

        public int Delete(Dictionary<string, object> conditions, IDbTransaction trans = null)
        {
            return Delete(TableName, conditions, trans);
        }

        public int Insert(string table, Dictionary<string, object> values, IDbTransaction trans = null)
        {
            return Execute(GetInsertSql(table, values), values, trans);
        }

        protected int InsertReturnId(string table, Dictionary<string, object> values)
        {
            return DbHelper.ExecuteScalar(GetInsertSql(table, values) + "; " + DbConnToken.ReturnIdentitySql, values).ToInt();
        }

        public int Update(string table, Dictionary<string, object> values, Dictionary<string, object> conditions, IDbTransaction trans = null)
        {
            // The condition values go in as W_ parameters so that a column may be both set and
            // matched.
            var parameters = new Dictionary<string, object>(values);
            foreach (var c in conditions) parameters["W_" + c.Key] = c.Value ?? DBNull.Value;
            var ps = DbConnToken.ParamSyntax;
            var sql = $"update {table} set {string.Join(", ", values.Keys.Select(k => $"[{k}] = {ps}{k}"))}"
                + GetWhere(conditions, "W_");
            return Execute(sql, parameters, trans);
        }

        public int Delete(string table, Dictionary<string, object> conditions, IDbTransaction trans = null)
        {
            return Execute($"delete from {table}" + GetWhere(conditions, ""), conditions, trans);
        }

        private string GetInsertSql(string table, Dictionary<string, object> values)
        {
            var ps = DbConnToken.ParamSyntax;
            return $"insert into {table} ({string.Join(", ", values.Keys.Select(k => $"[{k}]"))}) values ({string.Join(", ", values.Keys.Select(k => ps + k))})";
        }

        private string GetWhere(Dictionary<string, object> conditions, string prefix)
        {
            if (conditions == null || conditions.Count == 0) return string.Empty;
            var ps = DbConnToken.ParamSyntax;
            return " where " + string.Join(" and ", conditions.Keys.Select(k => conditions[k] == null || conditions[k] == DBNull.Value ? $"[{k}] is null" : $"[{k}] = {ps}{prefix}{k}"));
        }

        private int Execute(string sql, Dictionary<string, object> parameters, IDbTransaction trans)
        {
            return trans == null
                ? DbHelper.ExecuteNonQuery(sql, parameters)
                : DbHelper.ExecuteNonQuery(trans, CommandType.Text, sql, parameters);
        }
        #endregion

        public enum Operation { InsertKeys, InsertValues, Update, Where }

        /// <summary>
        /// One piece of SQL over the columns of values: the insert column list, the insert value
        /// list, the update set list or the where list. The parameters are named after the
        /// columns, or "v" + column when plainName is false.
        /// </summary>
        protected string GetSqlString(Operation op, Dictionary<string, object> values, bool plainName = true)
        {
            var ps = DbConnToken.ParamSyntax + (plainName ? "" : "v");
            switch (op)
            {
                case Operation.InsertKeys: return string.Join(",", values.Keys.Select(k => $"[{k}]"));
                case Operation.InsertValues: return string.Join(",", values.Keys.Select(k => ps + k));
                case Operation.Update: return string.Join(", ", values.Keys.Select(k => $"[{k}] = {ps}{k}"));
                default: return string.Join(" and ", values.Keys.Select(k => $"[{k}] = {ps}{k}"));
            }
        }

        #region Audit
        /// <summary>
        /// Writes the audit record of one entity write unless the token turns auditing off.
        /// </summary>
        protected void WriteAudit(BaseEntity ent, bool audit, string action, Dictionary<string, object> values,
            Dictionary<string, object> where = null)
        {
            if (!audit || DbConnToken.AuditOff) return;
            if (string.IsNullOrEmpty(ent.Audit.Action)) ent.Audit.Action = action;
            var record = GetAudit(ent);
            int id = InsertAudit(record);
            foreach (var detail in GetAuditDetails(ent, values, where))
            {
                detail.LinkId = id;
                InsertAudit(detail);
            }
        }

        /// <summary>
        /// The audit header: who did what, where, to which record (its key as RECORD_ID, which a record's edit log
        /// reads it by, and the fields marked Key 1-3).
        /// </summary>
        public RecordEntity GetAudit(BaseEntity ent)
        {
            var keys = new string[4];
            int? recordId = null;
            foreach (var pi in ent.GetType().GetProperties())
            {
                var field = (FieldAttribute)pi.GetCustomAttributes(typeof(FieldAttribute), false).FirstOrDefault();
                if (field != null && field.Key >= 1 && field.Key <= 3)
                    keys[field.Key] = pi.GetValue(ent, null).ToTrim();
                if (field != null && field.Name == ent.Key)
                    recordId = pi.GetValue(ent, null).ToIntNull();
            }
            var now = DateTime.Now;
            return new RecordEntity
            {
                Date = now.Date,
                Time = now.TimeOfDay,
                Module = ent.Audit.Module,
                LoginId = ent.Audit.UserId,
                EmpNo = ent.Audit.EmpNo,
                Role = ent.Audit.Role,
                Ip = ent.Audit.Ip,
                Location = ent.Audit.Location,
                Action = ent.Audit.Action,
                RecordId = recordId,
                TableName = ent.Table,
                Key1 = ent.Audit.Key1 ?? keys[1],
                Key2 = ent.Audit.Key2 ?? keys[2],
                Key3 = ent.Audit.Key3 ?? keys[3],
            };
        }

        /// <summary>
        /// One detail per audited column written: the old value (cached entity, else the stored row
        /// the key in where finds, read before the update) and the new one.
        /// </summary>
        public List<RecordDetailEntity> GetAuditDetails(BaseEntity ent, Dictionary<string, object> values,
            Dictionary<string, object> where = null)
        {
            var details = new List<RecordDetailEntity>();
            DataTable stored = ent.OldFields == null && where != null && where.Count > 0
                ? DbHelper.OpenTable($"select * from {ent.Table}" + GetWhere(where, ""), null, where) : null;
            foreach (var value in values)
            {
                FieldItem field;
                if (!ent.Fields.TryGetValue(value.Key, out field) || !field.TrackChanges) continue;
                FieldItem old = null;
                if (ent.OldFields != null) ent.OldFields.TryGetValue(value.Key, out old);
                else if (stored != null && stored.Rows.Count > 0 && stored.Columns.Contains(value.Key)) old = new FieldItem { Value = stored.Rows[0][value.Key] };
                details.Add(new RecordDetailEntity
                {
                    Field = value.Key,
                    Name = string.IsNullOrEmpty(field.Description) ? field.DisplayField : field.Description,
                    OldValue = old?.Value.ToTrim(),
                    NewValue = value.Value.ToTrim(),
                });
            }
            return details;
        }
        #endregion
    }
}
