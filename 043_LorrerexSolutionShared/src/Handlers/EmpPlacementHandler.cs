/*
 * Gives full read, insert, update and delete access to employee placement records through
 * EmpPlacementAdapter. All reads go through Get(EmpPlacementParam), and GetEntity and GetEntities
 * map its DataTable into one EmpPlacementEntity or a collection. Each write first calls
 * PrepareRecordAudit on the entity, then passes it with the audit flag to a fresh adapter and
 * returns the adapter's affected-row count. None of the writes inspect the entity before handing
 * it on.
 */
using Lorrerex.Shared.Interfaces;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.Shared.Handlers
{
    /// <summary>
    /// 員工派工 EmpPlacementHandler
    /// </summary>
    public class EmpPlacementHandler : BaseHandler
    {
        public EmpPlacementHandler(CredentialToken credentialToken)
            : base(credentialToken) { }
        /// <summary>
        /// 員工派工 - GetEntity
        /// </summary>
        /// <param name="param">EmpPlacementParam</param>
        /// <returns></returns>
        public EmpPlacementEntity GetEntity(EmpPlacementParam param)
        {
            // Maps a single row; the param decides which rows the table holds.
            DataTable dtr = Get(param);
            EmpPlacementEntity ent = dtr.ToClass<EmpPlacementEntity>();
            return ent;
        }
        /// <summary>
        /// 員工派工 - GetEntities
        /// </summary>
        /// <param name="param">EmpPlacementParam</param>
        /// <returns></returns>
        public IEnumerable<EmpPlacementEntity> GetEntities(EmpPlacementParam param)
        {
            // Maps every row the param's query returns.
            DataTable dtr = Get(param);
            IEnumerable<EmpPlacementEntity> entities = dtr.ToCollection<EmpPlacementEntity>();
            return entities;
        }
        /// <summary>
        /// 員工派工 - Get - EmpPlacementParam
        /// </summary>
        /// <param name="param">EmpPlacementParam</param>
        /// <returns></returns>
        public DataTable Get(EmpPlacementParam param)
        {
            // Each call creates its own adapter on DbPointer, so no query state carries over
            // between calls.
            EmpPlacementAdapter adp = new EmpPlacementAdapter(DbPointer);
            return adp.Open(param);
        }
        /// <summary>
        /// 員工派工 - Insert
        /// </summary>
        /// <param name="ent">EmpPlacementEntity</param>
        /// <param name="audit"> True - Record Audit, False - Not Record Audit (Default = False) </param>
        /// <returns>Affect Rows = 1</returns>
        public int Insert(EmpPlacementEntity ent, bool audit = false)
        {
            // PrepareRecordAudit runs before Insert so the entity carries its audit fields when it
            // reaches the adapter; the audit flag only decides whether the adapter records an
            // audit.
            PrepareRecordAudit(ent);
            int affectRows = new EmpPlacementAdapter(DbPointer).Insert(ent, audit);
            return affectRows;
        }
        /// <summary>
        /// 員工派工 - Update
        /// </summary>
        /// <param name="ent">EmpPlacementEntity</param>
        /// <param name="audit"> True - Record Audit, False - Not Record Audit (Default = False) </param>
        /// <returns>Affect Rows = 1</returns>
        public int Update(EmpPlacementEntity ent, bool audit = false)
        {
            // Follows the same order as Insert: audit fields first, then the update with the
            // caller's flag.
            PrepareRecordAudit(ent);
            int affectRows = new EmpPlacementAdapter(DbPointer).Update(ent, audit);
            return affectRows;
        }
        /// <summary>
        /// 員工派工 - Delete
        /// </summary>
        /// <param name="ent">EmpPlacementEntity</param>
        /// <param name="audit"> True - Record Audit, False - Not Record Audit (Default = False) </param>
        /// <returns>Affect Rows = 1</returns>
        public int Delete(EmpPlacementEntity ent, bool audit = false)
        {
            // Audit fields are set even for a delete, and the adapter receives the entity in that
            // prepared state.
            PrepareRecordAudit(ent);
            int affectRows = new EmpPlacementAdapter(DbPointer).Delete(ent, audit);
            return affectRows;
        }
    }
}                                
