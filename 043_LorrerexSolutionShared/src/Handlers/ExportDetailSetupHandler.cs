/*
 * Manages batch export detail setup records through ExportDetailSetupAdapter: read by param,
 * insert, update and delete. Entity writes call PrepareRecordAudit before reaching the adapter and
 * pass on the caller's audit flag, and Update first refuses an entity without an Id. A second
 * Delete removes rows matched by a conditions dictionary and can take part in a caller's
 * transaction. Each method opens a fresh adapter on DbPointer.
 */
using Lorrerex.Shared.Interfaces;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Managers;

namespace Lorrerex.Solution.Shared.Handlers
{
    /// <summary>
    /// 批次產出明細設置 ExportDetailSetupHandler
    /// </summary>
    public class ExportDetailSetupHandler : BaseHandler
    {
        public ExportDetailSetupHandler(CredentialToken credentialToken)
            : base(credentialToken) { }
        /// <summary>
        /// 批次產出明細設置 - Get - ExportDetailSetupParam
        /// </summary>
        /// <param name="param">ExportDetailSetupParam</param>
        /// <returns></returns>
        public DataTable Get(ExportDetailSetupParam param)
        {
            // The param is forwarded unchanged; the filter is whatever the caller set in it.
            DataTable dtr = new ExportDetailSetupAdapter(DbPointer).Open(param);
            return dtr;
        }
        /// <summary>
        /// 批次產出明細設置 - Insert
        /// </summary>
        /// <param name="ent">ExportDetailSetupEntity</param>
        /// <param name="audit"> True - Record Audit, False - Not Record Audit (Default = False) </param>
        /// <returns>Affect Rows = 1</returns>
        public int Insert(ExportDetailSetupEntity ent, bool audit = false)
        {
            // Audit fields are set before the insert, and no Id is required here.
            PrepareRecordAudit(ent);
            int affectRows = new ExportDetailSetupAdapter(DbPointer).Insert(ent, audit);
            return affectRows;
        }
        /// <summary>
        /// 批次產出明細設置 - Update
        /// </summary>
        /// <param name="ent">ExportDetailSetupEntity</param>
        /// <param name="audit"> True - Record Audit, False - Not Record Audit (Default = False) </param>
        /// <returns>Affect Rows = 1</returns>
        public int Update(ExportDetailSetupEntity ent, bool audit = false)
        {
            // -- Check Whether the Primary Key of Record Exists --
            if (!ent.Id.HasValue)
            {
                // Returning -1 with ErrMsg set lets callers tell a rejected update apart from one
                // that ran and matched zero rows. Example: Id null gives -1, and nothing is
                // written or audited.
                ErrMsg = "Record Id is missing.";
                return -1;
            }
            // -- Prepare Record Audit, 'ExportDetailSetupEntity' Must Have Properties --
            PrepareRecordAudit(ent);
            // -- Update Immediately --
            int affectRows = new ExportDetailSetupAdapter(DbPointer).Update(ent, audit);
            // The adapter's count is returned as is; the caller's audit flag decides whether an
            // audit is recorded.
            return affectRows;
        }
        /// <summary>
        /// 批次產出明細設置 - Delete - Using Entity
        /// </summary>
        /// <param name="ent">ExportDetailSetupEntity</param>
        /// <param name="audit"> True - Record Audit, False - Not Record Audit (Default = False) </param>
        /// <returns>Affect Rows = 1</returns>
        public int Delete(ExportDetailSetupEntity ent, bool audit = false)
        {
            // Unlike Update, the entity's Id is not checked before the delete.
            PrepareRecordAudit(ent);
            int affectRows = new ExportDetailSetupAdapter(DbPointer).Delete(ent, audit);
            return affectRows;
        }
        /// <summary>
        /// 批次產出明細設置 - Delete - Using Conditions
        /// </summary>
        /// <param name="conditions">Conditions</param>
        /// <returns>Affect Rows</returns>
        public int Delete(Dictionary<string, object> conditions, IDbTransaction trans = null)
        {
            // trans defaults to null, and how the delete runs without one is left to the adapter.
            // There is no entity here, so no audit preparation takes place.
            int affectRows = new ExportDetailSetupAdapter(DbPointer).Delete(conditions, trans);
            return affectRows;
        }
    }
}                                
