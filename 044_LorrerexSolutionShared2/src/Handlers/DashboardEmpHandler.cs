/*
 * Reads and writes dashboard employee records through a DashboardEmpAdapter created per call over
 * DbPointer. Get returns the raw DataTable and GetEntities maps it to DashboardEmpEntity objects;
 * failures there and in Insert are rethrown as a CustomException. Insert, Update and Delete stamp
 * audit fields with PrepareRecordAudit before each write whatever the audit flag, which is only
 * forwarded to the adapter.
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
    public class DashboardEmpHandler : BaseHandler
    {
        public DashboardEmpHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        public DataTable Get(DashboardEmpParam param)
        {
            var adapter = new DashboardEmpAdapter(DbPointer);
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

        public IEnumerable<DashboardEmpEntity> GetEntities(DashboardEmpParam param)
        {
            var dt = Get(param);
            return dt.ToCollection<DashboardEmpEntity>();
        }

        public int Insert(DashboardEmpEntity ent, bool audit = false)
        {
            var adapter = new DashboardEmpAdapter(DbPointer);
            try
            {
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
        /// A missing Id returns -1 with ErrMsg set; on adapter failure the exception is recorded in
        /// CustomException and the original exception is rethrown.
        /// </summary>
        public int Update(DashboardEmpEntity ent, bool audit = false)
        {
            var adapter = new DashboardEmpAdapter(DbPointer);
            if (!ent.Id.HasValue)
            {
                ErrMsg = "Record Id is missing.";
                return -1;
            }

            try
            {
                PrepareRecordAudit(ent);
                return adapter.Update(ent, audit);
            }
            catch (Exception ex)
            {
                CustomException = new CustomException() { Exception = ex, ExceptionType = ExceptionType.DbUpdateIssue };
                throw;
            }
        }

        /// <summary>
        /// There is no try block: adapter exceptions pass through unwrapped and CustomException is
        /// left as it was.
        /// </summary>
        public int Delete(DashboardEmpEntity ent, bool audit = false)
        {
            PrepareRecordAudit(ent);
            return new DashboardEmpAdapter(DbPointer).Delete(ent, audit);
        }
    }
}
