using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using Lorrerex.Data.Helpers;
using Lorrerex.Misc;
using Lorrerex.Shared.Adapters;
using Lorrerex.Shared.Entities;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;

namespace Lorrerex.Shared.Handlers
{
    /// <summary>
    /// What every handler holds: the database pointer and connection token it works on, the audit
    /// details of its user, and the last error. The generic calls work on an entity type through
    /// its adapter: for X.Entities.FooEntity the adapter X.Adapters.FooAdapter of the same
    /// assembly, else a plain adapter on the entity's table.
    /// </summary>
    public class BaseHandler : IBaseHandler
    {
        public DbPointer DbPointer { get; set; }
        public DbConnToken DbConnToken { get; set; }
        public RecordItem AuditItem { get; set; } = new RecordItem();
        public CustomException CustomException { get; set; }
        public string ErrMsg { get; set; }

        protected virtual string Module()
        {
            return string.Empty;
        }

        /// <summary>
        /// Null leaves the decision to the caller's audit flag; a model with Audit says yes or no.
        /// </summary>
        protected virtual ExpandoObject NeedAudit(BaseEntity entity)
        {
            return null;
        }

        protected virtual BaseAdapter GetAdapter<T>()
        {
            var type = typeof(T);
            var name = type.FullName.Replace(".Entities.", ".Adapters.");
            if (name.EndsWith("Entity")) name = name.Substring(0, name.Length - "Entity".Length) + "Adapter";
            var adapterType = type.Assembly.GetType(name);
            if (adapterType != null && typeof(BaseAdapter).IsAssignableFrom(adapterType))
                return (BaseAdapter)Activator.CreateInstance(adapterType, DbPointer);
            return new BaseAdapter(DbPointer) { TableName = ((BaseEntity)Activator.CreateInstance(type)).Table };
        }

        public DataTable Get<T>(IParam param, string tableName = null)
        {
            // A row class that is no entity (049's TableFieldEntity) names no table: the param's
            // adapter (X.Params.FooParam, X.Adapters.FooAdapter) reads it.
            if (!typeof(BaseEntity).IsAssignableFrom(typeof(T)))
            {
                var name = param.GetType().FullName.Replace(".Params.", ".Adapters.");
                var adapterType = param.GetType().Assembly.GetType(name.Substring(0, name.Length - "Param".Length) + "Adapter");
                if (adapterType != null) return ((BaseAdapter)Activator.CreateInstance(adapterType, DbPointer)).Open(param, tableName);
            }
            return GetAdapter<T>().Open(param, tableName);
        }

        public T GetEntity<T>(IParam param)
        {
            return Get<T>(param).ToClass<T>();
        }

        public IEnumerable<T> GetEntities<T>(IParam param)
        {
            return Get<T>(param).ToCollection<T>();
        }

        public int Insert<T>(BaseEntity ent, IDbTransaction trans = null, bool audit = false) where T : BaseEntity
        {
            return GetAdapter<T>().Insert(Prepare(ent), Audit(ent, audit), trans);
        }

        /// <summary>
        /// Inserts and returns the new identity; the insert runs outside trans.
        /// </summary>
        public int InsertReturnId<T>(BaseEntity ent, IDbTransaction trans = null, bool audit = false) where T : BaseEntity
        {
            return GetAdapter<T>().InsertReturnId(Prepare(ent), Audit(ent, audit));
        }

        /// <summary>
        /// The row of T whose key column equals id (an empty entity when there is none).
        /// </summary>
        public T Find<T>(int? id) where T : BaseEntity
        {
            var ent = (BaseEntity)Activator.CreateInstance(typeof(T));
            var sql = $"select * from {ent.Table} where [{ent.Key}] = {DbConnToken.ParamSyntax}{ent.Key}";
            return DbHelperFactory.Instance(DbConnToken).OpenTable(sql, null, new Dictionary<string, object> { { ent.Key, id } }).ToClass<T>();
        }

        public int Update<T>(BaseEntity ent, IDbTransaction trans = null, bool audit = false) where T : BaseEntity
        {
            return GetAdapter<T>().Update(Prepare(ent), Audit(ent, audit), trans);
        }

        public int Delete<T>(BaseEntity ent, IDbTransaction trans = null, bool audit = false) where T : BaseEntity
        {
            return GetAdapter<T>().Delete(Prepare(ent), Audit(ent, audit), trans);
        }

        /// <summary>
        /// The same calls with the entity type taken from the entity.
        /// </summary>
        public int Update<T>(T ent, IDbTransaction trans = null, bool audit = false) where T : BaseEntity { return Update<T>((BaseEntity)ent, trans, audit); }
        public int Delete<T>(T ent, IDbTransaction trans = null, bool audit = false) where T : BaseEntity { return Delete<T>((BaseEntity)ent, trans, audit); }
        public int InsertReturnId<T>(T ent, IDbTransaction trans = null, bool audit = false) where T : BaseEntity { return InsertReturnId<T>((BaseEntity)ent, trans, audit); }

        /// <summary>
        /// Stamps the handler's user on the entity's audit record.
        /// </summary>
        private BaseEntity Prepare(BaseEntity ent)
        {
            ent.Audit.Module = ent.Audit.Module ?? AuditItem.Module;
            ent.Audit.UserId = ent.Audit.UserId ?? AuditItem.UserId;
            ent.Audit.EmpNo = ent.Audit.EmpNo ?? AuditItem.EmpNo;
            ent.Audit.Role = ent.Audit.Role ?? AuditItem.Role;
            ent.Audit.Location = ent.Audit.Location ?? AuditItem.Location;
            ent.Audit.Ip = ent.Audit.Ip ?? AuditItem.Ip;
            return ent;
        }

        private bool Audit(BaseEntity ent, bool audit)
        {
            var need = (IDictionary<string, object>)NeedAudit(ent);
            return need != null && need.ContainsKey("Audit") ? (bool)need["Audit"] : audit;
        }
    }
}

namespace Lorrerex
{
    /// <summary>
    /// Insert with the entity type taken from the entity, as an extension (in the root namespace, so every part
    /// sees it): the handler keeps one Insert, which the code setup pages find by name (GetMethod("Insert")).
    /// </summary>
    public static class BaseHandlerInsert
    {
        public static int Insert<T>(this Lorrerex.Shared.Handlers.BaseHandler handler, T ent, IDbTransaction trans = null, bool audit = false) where T : BaseEntity { return handler.Insert<T>(ent, trans, audit); }
    }
}
