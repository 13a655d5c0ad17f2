/*
 * Gives CredentialToken holders reads and writes on dashboard records, passing each request to a
 * new DashboardAdapter built on the inherited DbPointer. Reads return a DataTable, and GetEntity
 * and GetEntities turn it into typed DashboardEntity objects with the ToClass and ToCollection
 * extensions. Writes go straight to the adapter and return its affected-row count. Only Delete
 * checks its input, and it calls PrepareRecordAudit before handing the entity on. No adapter is
 * kept between calls, so each method opens its own.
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
    /// 工作面板 DashboardHandler
    /// </summary>
    public class DashboardHandler : BaseHandler
    {
        /// <summary>
        /// The token goes to the base class, and DbPointer and ErrMsg used below are inherited from
        /// it.
        /// </summary>
        public DashboardHandler(CredentialToken credentialToken)
            : base(credentialToken) { }
        /// <summary>
        /// 工作面板 - Get - Id
        /// </summary>
        /// <param name="id">Id</param>
        /// <returns></returns>
        public DataTable Get(int id)
        {
            // Query.Id is the only filter this method sets, so the adapter's query is narrowed to
            // that one id.
            DashboardParam param = new DashboardParam();
            param.Query.Id = id;
            return new DashboardAdapter(DbPointer).Open(param);
        }
        /// <summary>
        /// 工作面板 - Get - Param
        /// </summary>
        /// <param name="param">DashboardParam</param>
        /// <returns></returns>
        public DataTable Get(DashboardParam param)
        {
            // The caller's param is passed on unchanged, so any filter shape the adapter accepts
            // reaches it.
            return new DashboardAdapter(DbPointer).Open(param);
        }
        /// <summary>
        /// 工作面板 - GetData
        /// </summary>
        /// <param name="sql">Sql</param>
        /// <returns></returns>
        public DataTable GetData(string sql)
        {
            // The sql text is forwarded exactly as given; this handler adds no filtering or
            // parameters.
            return new DashboardAdapter(DbPointer).GetData(sql);
           
        }
        /// <summary>
        /// 工作面板 - GetEntity
        /// </summary>
        /// <param name="param">DashboardParam</param>
        /// <returns></returns>
        public DashboardEntity GetEntity(DashboardParam param)
        {
            // Reuses Get(param) so entity and table reads share one query path; ToClass then maps
            // the table onto a single DashboardEntity.
            DataTable dtr = Get(param);
            return dtr.ToClass<DashboardEntity>();
        }
        /// <summary>
        /// 工作面板 - GetEntities
        /// </summary>
        /// <param name="param">DashboardParam</param>
        /// <returns></returns>
        public IEnumerable<DashboardEntity> GetEntities(DashboardParam param)
        {
            // Runs the same query as GetEntity, but ToCollection maps every returned row instead
            // of one.
            DataTable dtr = Get(param);
            return dtr.ToCollection<DashboardEntity>();
        }
        /// <summary>
        /// 工作面板 - Insert
        /// </summary>
        /// <param name="ent">DashboardEntity</param>
        /// <returns>Affect Rows = 1</returns>
        public int Insert(DashboardEntity ent)
        {
            // Unlike Delete, there is no PrepareRecordAudit call and no audit flag; the entity
            // reaches the adapter as given.
            return new DashboardAdapter(DbPointer).Insert(ent);
        }
        /// <summary>
        /// 工作面板 - Update
        /// </summary>
        /// <param name="ent">DashboardEntity</param>
        /// <returns>Affect Rows = 1</returns>
        public int Update(DashboardEntity ent)
        {
            // Like Insert, the entity is passed on without audit preparation or an Id check.
            return new DashboardAdapter(DbPointer).Update(ent);
        }
        /// <summary>
        /// 工作面板 - Delete
        /// </summary>
        /// <param name="ent">DashboardEntity</param>
        /// <param name="audit"> True - Record Audit, False - Not Record Audit (Default = False) </param>
        /// <returns>Affect Rows = 1</returns>
        public int Delete(DashboardEntity ent, bool audit = false)
        {
            
            // -- Check Whether the Primary Key of Record Exists --
            if (!ent.Id.HasValue)
            {
                // A return of -1 with ErrMsg set marks a rejected call that never reached the
                // database. Example: an entity whose Id is null returns -1 and no delete runs, so
                // callers must test for -1 before using the result as a row count.
                ErrMsg = "The record Id must not be blank.";
                return -1;
            }
         
            // -- Prepare Record Audit, 'DashboardEntity' Must Have Properties --
            PrepareRecordAudit(ent);
            // -- Delete Immediately --
            return new DashboardAdapter(DbPointer).Delete(ent, audit);
        }           
    }
}                                
