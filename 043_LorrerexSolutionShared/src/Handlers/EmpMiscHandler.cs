/*
 * Reads and updates miscellaneous employee data through EmpMiscAdapter on the inherited DbPointer.
 * Every read goes through Get(EmpMiscParam), which picks one of three adapter queries depending on
 * which param blocks are set. The empNo overloads build a param with only Query.EmpNo set, and the
 * entity methods map the resulting DataTable with ToClass or ToCollection. Updates take either raw
 * column and condition dictionaries or an entity prepared with PrepareRecordAudit.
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
    /// 其它資料 EmpMiscHandler
    /// </summary>
    public class EmpMiscHandler : BaseHandler
    {
        public EmpMiscHandler(CredentialToken credentialToken)
            : base(credentialToken) { }
        /// <summary>
        /// 其它資料 - Get
        /// </summary>
        /// <param name="empNo">员工编号</param>
        /// <returns></returns>
        public DataTable Get(string empNo)
        {
            EmpMiscParam param = new EmpMiscParam();
            param.Query.EmpNo = empNo;
            // Code and Emp are not set here, so the routing in Get(EmpMiscParam) depends on
            // whatever a new param holds for them.
            return Get(param);
        }
        /// <summary>
        /// 其它資料 - GetEntity
        /// </summary>
        /// <param name="empNo">員工編號</param>
        /// <returns></returns>
        public EmpMiscEntity GetEntity(string empNo)
        {
            EmpMiscParam param = new EmpMiscParam();
            param.Query.EmpNo = empNo;
            DataTable dtr = Get(param);
            // GetEntity builds its own param instead of calling Get(string), but the query is the
            // same, and ToClass maps the result onto one entity.
            EmpMiscEntity ent = dtr.ToClass<EmpMiscEntity>();
            return ent;
        }
        /// <summary>
        /// 其它資料 - GetEntities
        /// </summary>
        /// <param name="param">EmpMiscParam</param>
        /// <returns></returns>
        public IEnumerable<EmpMiscEntity> GetEntities(EmpMiscParam param)
        {
            DataTable dtr = Get(param);
            // Every returned row is mapped, so the collection's size follows the param's filter.
            IEnumerable<EmpMiscEntity> entities = dtr.ToCollection<EmpMiscEntity>();
            return entities;
        }
        /// <summary>
        /// 其它資料 - Get - EmpMiscParam
        /// </summary>
        /// <param name="param">EmpMiscParam</param>
        /// <returns></returns>
        public DataTable Get(EmpMiscParam param)
        {
            EmpMiscAdapter adp = new EmpMiscAdapter(DbPointer);
            // The order of the tests matters: a set Code wins over Emp, and plain Open runs only
            // when both are null. Example: a param with both Code and Emp set goes to
            // OpenWithCode, and Emp plays no part in the routing.
            return param.Code != null //因為有類似主鍵的欄位在此表，故而casting優先權需靠後
                ? adp.OpenWithCode(param)
                : param.Emp != null
                    ? adp.OpenWithEmp(param)
                    : adp.Open(param);
        }

        /// <summary>
        /// 其它資料 - Update
        /// </summary>
        /// <param name="values">Values</param>
        /// <param name="conditions">Conditions</param>
        /// <returns>Affect Rows</returns>
        public int Update(Dictionary<string, object> values, Dictionary<string, object> conditions)
        {
            // This dictionary update does no audit preparation and returns the adapter's row count
            // as is.
            return new EmpMiscAdapter(DbPointer).Update(values, conditions);
        }

        /// <summary>
        /// 其它資料 - Update - Using entity
        /// </summary>
        /// <param name="ent">EmpMiscEntity</param>
        /// <param name="audit"> True - Record Audit, False - Not Record Audit (Default = False) </param>
        /// <returns></returns>
        public int Update(EmpMiscEntity ent, bool audit = false)
        {
            // Audit fields are prepared before the adapter call so they are written by the same
            // update, and the caller's audit flag is passed through.
            PrepareRecordAudit(ent);
            int affectRows = new EmpMiscAdapter(DbPointer).Update(ent, audit);
            return affectRows;

        }
    }
}                                
