/*
 * Maintains batch export setup master records through ExportSetupAdapter. Reads pass the caller's
 * param straight to the adapter. Insert, Update and the entity Delete prepare audit fields first
 * and then forward the entity with the audit flag, and Update alone insists on an Id. The
 * dictionary Delete removes whatever rows the conditions match and accepts an optional transaction
 * from the caller.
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
    /// 批次產出設置主檔 ExportSetupHandler
    /// </summary>
    public class ExportSetupHandler : BaseHandler
    {
        public ExportSetupHandler(CredentialToken credentialToken)
            : base(credentialToken) { }
        /// <summary>
        /// 批次產出設置主檔 - Get - ExportSetupParam
        /// </summary>
        /// <param name="param">ExportSetupParam</param>
        /// <returns></returns>
        public DataTable Get(ExportSetupParam param)
        {
            // The adapter receives the param as given and returns its rows as a DataTable.
            DataTable dtr = new ExportSetupAdapter(DbPointer).Open(param);
            return dtr;
        }
        /// <summary>
        /// 批次產出設置主檔 - Insert
        /// </summary>
        /// <param name="ent">ExportSetupEntity</param>
        /// <param name="audit"> True - Record Audit, False - Not Record Audit (Default = False) </param>
        /// <returns>Affect Rows = 1</returns>
        public int Insert(ExportSetupEntity ent, bool audit = false)
        {
            // Audit preparation comes before the insert so those fields are stored with the new
            // row.
            PrepareRecordAudit(ent);
            int affectRows = new ExportSetupAdapter(DbPointer).Insert(ent, audit);
            return affectRows;
        }
        /// <summary>
        /// 批次產出設置主檔 - Update
        /// </summary>
        /// <param name="ent">ExportSetupEntity</param>
        /// <param name="audit"> True - Record Audit, False - Not Record Audit (Default = False) </param>
        /// <returns>Affect Rows = 1</returns>
        public int Update(ExportSetupEntity ent, bool audit = false)
        {
            // -- Check Whether the Primary Key of Record Exists --
            if (!ent.Id.HasValue)
            {
                // The update is refused before any database work when the key is absent. Example:
                // Id null sets ErrMsg and returns -1, which cannot be confused with a real count.
                ErrMsg = "Record Id is missing.";
                return -1;
            }
            // -- Prepare Record Audit, 'ExportSetupEntity' Must Have Properties --
            PrepareRecordAudit(ent);
            // -- Update Immediately --
            int affectRows = new ExportSetupAdapter(DbPointer).Update(ent, audit);
            // The adapter's count is returned unchanged.
            return affectRows;
        }
        /// <summary>
        /// 批次產出設置主檔 - Delete - Using Entity
        /// </summary>
        /// <param name="ent">ExportSetupEntity</param>
        /// <param name="audit"> True - Record Audit, False - Not Record Audit (Default = False) </param>
        /// <returns>Affect Rows = 1</returns>
        public int Delete(ExportSetupEntity ent, bool audit = false)
        {
            // The entity delete does not check Id; only audit preparation happens before the
            // adapter call.
            PrepareRecordAudit(ent);
            int affectRows = new ExportSetupAdapter(DbPointer).Delete(ent, audit);
            return affectRows;
        }
        /// <summary>
        /// 批次產出設置主檔 - Delete - Using Conditions
        /// </summary>
        /// <param name="conditions">Conditions</param>
        /// <returns>Affect Rows</returns>
        public int Delete(Dictionary<string, object> conditions, IDbTransaction trans = null)
        {
            // Rows are chosen only by the conditions dictionary, and the optional transaction is
            // passed to the adapter as given.
            int affectRows = new ExportSetupAdapter(DbPointer).Delete(conditions, trans);
            return affectRows;
        }
    }
}                                
