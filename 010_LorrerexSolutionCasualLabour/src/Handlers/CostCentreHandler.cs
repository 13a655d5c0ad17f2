/*
 * Reads and writes cost centre records through CostCentreAdapter over the inherited DbPointer, and
 * maps query results into CodeEntity objects. Reads go through Get, which wraps any adapter
 * failure in a CustomException that it stores and rethrows. GetEntity and GetEntities reuse Get,
 * so a failed read surfaces from them the same way. Every write calls PrepareRecordAudit on the
 * entity before the adapter runs and returns the adapter's integer result.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.CasualLabour.Adapters;
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.CasualLabour.Handlers
{
    public class CostCentreHandler : BaseHandler
    {
        public CostCentreHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        /// <summary>
        /// Opens a fresh adapter per call. On failure the wrapped exception is kept in
        /// CustomException, so callers can also inspect it after catching.
        /// </summary>
        public DataTable Get(CostCentreParam param)
        {
            var adapter = new CostCentreAdapter(DbPointer);
            DataTable ret;
            try
            {
                ret = adapter.Open(param);
            }
            catch (System.Exception e)
            {
                // The error type marks a table-adapter read failure, keeping it apart from the
                // insert, update and delete types used elsewhere.
                CustomException = new CustomException { Exception = e, ExceptionType = ExceptionType.DA_DataAdapterTableAdapterError };
                throw CustomException;
            }
            return ret;
        }

        /// <summary>
        /// Converts the table from Get into a single CodeEntity through ToClass.
        /// </summary>
        public CodeEntity GetEntity(CostCentreParam param)
        {
            var i = Get(param);
            return i.ToClass<CodeEntity>();
        }

        /// <summary>
        /// Same query as GetEntity, but maps the table to a sequence through ToCollection.
        /// </summary>
        public IEnumerable<CodeEntity> GetEntities(CostCentreParam param)
        {
            var i = Get(param);
            return i.ToCollection<CodeEntity>();
        }

        /// <summary>
        /// Unlike Get, adapter exceptions here are not caught, so they reach the caller unwrapped.
        /// </summary>
        public int Insert(CodeEntity ent, bool audit = false)
        {
            PrepareRecordAudit(ent);
            var result = new CostCentreAdapter(DbPointer).Insert(ent, audit);
            return result;
        }

        /// <summary>
        /// Same preparation as Insert; the adapter's InsertReturnId result is returned as is.
        /// </summary>
        public int InsertReturnId(CodeEntity ent, bool audit = false)
        {
            PrepareRecordAudit(ent);
            var result = new CostCentreAdapter(DbPointer).InsertReturnId(ent, audit);
            return result;
        }

        public int Update(CodeEntity ent, bool audit = false)
        {
            PrepareRecordAudit(ent);
            var result = new CostCentreAdapter(DbPointer).Update(ent, audit);
            return result;
        }

        /// <summary>
        /// A null Id ends the call with -1 and ErrMsg set, before PrepareRecordAudit runs and
        /// before any adapter is created.
        /// </summary>
        public int Delete(CodeEntity ent, bool audit = false)
        {
            if (!ent.Id.HasValue)
            {
                ErrMsg = "The record Id must not be blank.";
                return -1;
            }
            PrepareRecordAudit(ent);
            var result = new CostCentreAdapter(DbPointer).Delete(ent, audit);
            return result;
        }


    }
}
