/*
 * Handles batch export mapping records through ExportMappingAdapter, in the same shape as the
 * detail setup handler. Get passes the param through. Entity writes fill audit fields with
 * PrepareRecordAudit and forward the caller's audit flag, and Update rejects an entity lacking an
 * Id. The conditions-based Delete skips any entity and its audit preparation and may run inside a
 * caller-supplied transaction.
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
    /// 批次產出對映 ExportMappingHandler
    /// </summary>
    public class ExportMappingHandler : BaseHandler
    {
        public ExportMappingHandler(CredentialToken credentialToken)
            : base(credentialToken) { }
        /// <summary>
        /// 批次產出對映 - Get - ExportMappingParam
        /// </summary>
        /// <param name="param">ExportMappingParam</param>
        /// <returns></returns>
        public DataTable Get(ExportMappingParam param)
        {
            // The param is forwarded untouched, and the adapter builds the filter from it.
            DataTable dtr = new ExportMappingAdapter(DbPointer).Open(param);
            return dtr;
        }
        /// <summary>
        /// 批次產出對映 - Insert
        /// </summary>
        /// <param name="ent">ExportMappingEntity</param>
        /// <param name="audit"> True - Record Audit, False - Not Record Audit (Default = False) </param>
        /// <returns>Affect Rows = 1</returns>
        public int Insert(ExportMappingEntity ent, bool audit = false)
        {
            // Insert needs no Id; audit fields are prepared first so the adapter receives them
            // with the rest of the entity.
            PrepareRecordAudit(ent);
            int affectRows = new ExportMappingAdapter(DbPointer).Insert(ent, audit);
            return affectRows;
        }
        /// <summary>
        /// 批次產出對映 - Update
        /// </summary>
        /// <param name="ent">ExportMappingEntity</param>
        /// <param name="audit"> True - Record Audit, False - Not Record Audit (Default = False) </param>
        /// <returns>Affect Rows = 1</returns>
        public int Update(ExportMappingEntity ent, bool audit = false)
        {
            // -- Check Whether the Primary Key of Record Exists --
            if (!ent.Id.HasValue)
            {
                // The guard runs before PrepareRecordAudit, so a rejected entity is left without
                // audit changes. Example: Id null returns -1 with ErrMsg set, and no adapter is
                // created.
                ErrMsg = "Record Id is missing.";
                return -1;
            }
            // -- Prepare Record Audit, 'ExportMappingEntity' Must Have Properties --
            PrepareRecordAudit(ent);
            // -- Update Immediately --
            int affectRows = new ExportMappingAdapter(DbPointer).Update(ent, audit);
            // The count comes straight from the adapter, which also receives the caller's audit
            // flag.
            return affectRows;
        }
        /// <summary>
        /// 批次產出對映 - Delete - Using Entity
        /// </summary>
        /// <param name="ent">ExportMappingEntity</param>
        /// <param name="audit"> True - Record Audit, False - Not Record Audit (Default = False) </param>
        /// <returns>Affect Rows = 1</returns>
        public int Delete(ExportMappingEntity ent, bool audit = false)
        {
            // There is no Id guard on delete; the entity goes to the adapter right after audit
            // preparation.
            PrepareRecordAudit(ent);
            int affectRows = new ExportMappingAdapter(DbPointer).Delete(ent, audit);
            return affectRows;
        }
        /// <summary>
        /// 批次產出對映 - Delete - Using Conditions
        /// </summary>
        /// <param name="conditions">Conditions</param>
        /// <returns>Affect Rows</returns>
        public int Delete(Dictionary<string, object> conditions, IDbTransaction trans = null)
        {
            // A null trans leaves transaction handling to the adapter, and the returned count can
            // cover any number of matching rows.
            int affectRows = new ExportMappingAdapter(DbPointer).Delete(conditions, trans);
            return affectRows;
        }
    }
}                                
