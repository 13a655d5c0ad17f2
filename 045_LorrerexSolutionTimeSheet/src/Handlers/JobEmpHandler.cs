/*
 * Reads and writes job-employee records through JobEmpAdapter and returns a DataTable,
 * JobEmpEntity objects, a new record's id or a row count. Update and Delete run the inherited
 * PrepareRecordAudit on the entity before handing it to the adapter. The audit flag is passed
 * through unchanged.
 */
using System.Data;
using System.Collections.Generic;

using Lorrerex.Solution.TimeSheet.Adapters;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared;


namespace Lorrerex.Solution.TimeSheet.Handlers
{
    public class JobEmpHandler : BaseHandler
    {
        public JobEmpHandler(CredentialToken credentialToken) : base(credentialToken) {}

        public IEnumerable<JobEmpEntity> GetEntities(JobEmpParam param)
        {
            return Get(param).ToCollection<JobEmpEntity>();
        }

        public DataTable Get(JobEmpParam prm)
        {
            return new JobEmpAdapter(DbPointer).Open(prm);
        }

        public int InsertReturnId(JobEmpEntity ent, bool audit = false)
        {
            return new JobEmpAdapter(DbPointer).InsertReturnId(ent, audit);
        }

        /// <summary>
        /// An entity without an Id is refused before any audit preparation or database call: ErrMsg
        /// is set and -1 is returned.
        /// </summary>
        public int Update(JobEmpEntity ent, bool audit = false)
        {
            if (!ent.Id.HasValue)
            {
                ErrMsg = "Record Id is missing.";
                return -1;
            }

            PrepareRecordAudit(ent);
            return new JobEmpAdapter(DbPointer).Update(ent, audit);
        }

        public int Delete(JobEmpEntity ent, bool audit = false)
        {
            PrepareRecordAudit(ent);
            return new JobEmpAdapter(DbPointer).Delete(ent, audit);
        }

    }
}
