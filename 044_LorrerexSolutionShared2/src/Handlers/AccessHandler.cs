/*
 * Reads and writes access records by creating a new AccessAdapter over the inherited DbPointer on
 * each call. Get returns the raw DataTable, and GetEntity and GetEntities map that same table to
 * one or many AccessEntity objects, so a query failure always surfaces from Get. Each write can
 * first stamp audit fields through PrepareRecordAudit before the entity goes to the adapter. Reads
 * and Insert store a failure in CustomException and throw it, while Update and Delete store it and
 * return -1.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared2.Entities;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared2.Adapters;
using Lorrerex.Solution.Shared2.Params;

namespace Lorrerex.Solution.Shared2.Handlers
{
    public sealed class AccessHandler : BaseHandler
    {
        public AccessHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        /// <summary>
        /// Any adapter failure is wrapped in a CustomException tagged DbOpenIssue, kept on the
        /// handler and thrown in place of the original exception.
        /// </summary>
        public DataTable Get(AccessParam param)
        {
            var adapter = new AccessAdapter(DbPointer);
            try
            {
                return adapter.Open(param);
            }
            catch (Exception ex)
            {
                CustomException = new CustomException() { Exception = ex, ExceptionType = ExceptionType.DbOpenIssue };
                throw CustomException;
            }
        }

        public AccessEntity GetEntity(AccessParam param)
        {
            return Get(param).ToClass<AccessEntity>();
        }

        public IEnumerable<AccessEntity> GetEntities(AccessParam param)
        {
            return Get(param).ToCollection<AccessEntity>();
        }

        /// <summary>
        /// The audit flag both decides whether PrepareRecordAudit fills the entity's audit fields
        /// and is forwarded to the adapter; the adapter's integer result is returned unchanged.
        /// </summary>
        public int Insert(AccessEntity ent, bool audit = false)
        {
            var adapter = new AccessAdapter(DbPointer);
            try
            {
                if (audit)
                    PrepareRecordAudit(ent);

                return adapter.Insert(ent, audit);
            }
            catch (Exception ex)
            {
                CustomException = new CustomException() { Exception = ex, ExceptionType = ExceptionType.DbInsertIssue };
                throw CustomException;
            }
        }

        /// <summary>
        /// An entity without an Id is refused before any database work: ErrMsg is set and -1
        /// returned. A failing update also gives -1, with the exception kept in CustomException
        /// rather than thrown, so callers must check the result.
        /// </summary>
        public int Update(AccessEntity ent, bool audit = false)
        {
            var adapter = new AccessAdapter(DbPointer);
            if (!ent.Id.HasValue)
            {
                ErrMsg = " ID is missing to update. ";
                return -1;
            }
            try
            {
                if (audit)
                    PrepareRecordAudit(ent);

                return adapter.Update(ent, audit);
            }
            catch (Exception ex)
            {
                CustomException = new CustomException() { Exception = ex, ExceptionType = ExceptionType.DbUpdateIssue };
                return -1;
            }
        }

        /// <summary>
        /// No Id check is made here; a failure returns -1 with the exception stored in
        /// CustomException, not thrown.
        /// </summary>
        public int Delete(AccessEntity ent, bool audit = false)
        {
            var adapter = new AccessAdapter(DbPointer);
            try
            {
                if (audit)
                    PrepareRecordAudit(ent);

                return adapter.Delete(ent, audit);
            }
            catch (Exception ex)
            {
                CustomException = new CustomException() { Exception = ex, ExceptionType = ExceptionType.DbDeleteIssue };
                return -1;
            }
        }
    }
}
