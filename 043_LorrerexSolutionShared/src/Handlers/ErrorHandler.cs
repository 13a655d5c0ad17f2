/*
 * Reads and writes error-check records through ErrorAdapter. Get returns a DataTable that
 * GetEntity and GetEntities map to ErrorEntity objects. InsertReturnId gives back the new row's
 * generated id, and Update writes by the entity's id. Neither write calls PrepareRecordAudit.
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
    /// 錯誤檢查 ErrorHandler
    /// </summary>
    public class ErrorHandler : BaseHandler
    {
        public ErrorHandler(CredentialToken credentialToken)
            : base(credentialToken) { }
        /// <summary>
        /// 錯誤檢查 - GetEntity
        /// </summary>
        /// <param name="prm">ErrorParam</param>
        /// <returns></returns>
        public ErrorEntity GetEntity(ErrorParam prm)
        {
            DataTable dtr = Get(prm);
            // Maps the table onto one entity; which row depends on the param.
            ErrorEntity ent = dtr.ToClass<ErrorEntity>();
            return ent;
        }
        /// <summary>
        /// 錯誤檢查 - GetEntities
        /// </summary>
        /// <param name="prm">ErrorParam</param>
        /// <returns></returns>
        public IEnumerable<ErrorEntity> GetEntities(ErrorParam prm)
        {
            DataTable dtr = Get(prm);
            // Maps every row into an ErrorEntity.
            IEnumerable<ErrorEntity> entities = dtr.ToCollection<ErrorEntity>();
            return entities;
        }
        /// <summary>
        /// 錯誤檢查 - Get - ErrorParam
        /// </summary>
        /// <param name="prm">ErrorParam</param>
        /// <returns></returns>
        public DataTable Get(ErrorParam prm)
        {
            DataTable dtr = new ErrorAdapter(DbPointer).Open(prm);
            return dtr;
        }

        /// <summary>
        /// 錯誤檢查 - Insert - 返回 AutoId
        /// </summary>
        /// <param name="ent">ErrorEntity</param>
        /// <returns>AutoId</returns>
        public int InsertReturnId(ErrorEntity ent)
        {
            // Returns the generated id, not a row count, so a caller can keep it and later update
            // the same record through Update.
            int autoId = new ErrorAdapter(DbPointer).InsertReturnId(ent);
            return autoId;
        }
        /// <summary>
        /// 錯誤檢查 - Update - Using Id
        /// </summary>
        /// <param name="ent">ErrorEntity</param>
        /// <returns>Affect Rows</returns>
        public int Update(ErrorEntity ent)
        {
            // Returns the adapter's row count; the entity's id is not checked here before the
            // call.
            int affectRows = new ErrorAdapter(DbPointer).Update(ent);
            return affectRows;
        }
    }
}                                
