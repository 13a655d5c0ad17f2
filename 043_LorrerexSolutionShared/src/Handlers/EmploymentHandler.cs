/*
 * Reads and updates employee master data through EmploymentAdapter. Reads go through
 * Get(EmploymentParam), which routes on which param blocks are set, and the entity methods map the
 * table with ToClass or ToCollection. The only write is a dictionary-based update passed straight
 * to the adapter.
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
    /// 員工資料 EmploymentHandler
    /// </summary>
    public class EmploymentHandler : BaseHandler
    {
        public EmploymentHandler(CredentialToken credentialToken)
            : base(credentialToken) { }
        /// <summary>
        /// 員工資料 - Get
        /// </summary>
        /// <param name="empNo">员工编号</param>
        /// <returns></returns>
        public DataTable Get(string empNo)
        {
            EmploymentParam param = new EmploymentParam();
            param.Query.EmpNo = empNo;
            // Only Query.EmpNo is set, so the routing in Get(EmploymentParam) depends on the new
            // param's Code and Emp.
            return Get(param);
        }
        /// <summary>
        /// 員工資料 - GetEntity
        /// </summary>
        /// <param name="empNo">員工編號</param>
        /// <returns></returns>
        public EmploymentEntity GetEntity(string empNo)
        {
            // Goes through Get(string), so the query filters on Query.EmpNo alone before ToClass
            // maps it.
            DataTable dtr = Get(empNo);
            EmploymentEntity ent = dtr.ToClass<EmploymentEntity>();
            return ent;
        }
        /// <summary>
        /// 員工資料 - GetEntities
        /// </summary>
        /// <param name="param">EmploymentParam</param>
        /// <returns></returns>
        public IEnumerable<EmploymentEntity> GetEntities(EmploymentParam param)
        {
            DataTable dtr = Get(param);
            IEnumerable<EmploymentEntity> entities = dtr.ToCollection<EmploymentEntity>();
            return entities;
        }
        /// <summary>
        /// 員工資料 - Get - EmploymentParam
        /// </summary>
        /// <param name="param">EmploymentParam</param>
        /// <returns></returns>
        public DataTable Get(EmploymentParam param)
        {
            EmploymentAdapter adp = new EmploymentAdapter(DbPointer);
            // Code is tested first, then Emp, and plain Open runs only when both are null.
            // Example: Code null and Emp set runs OpenWithEmp.
            return param.Code != null //因為有類似主鍵的欄位在此表，故而casting優先權需靠後
                ? adp.OpenWithCode(param)
                : param.Emp != null
                    ? adp.OpenWithEmp(param)
                    : adp.Open(param);
        }

        /// <summary>
        /// 員工資料 - Update
        /// </summary>
        /// <param name="values">Values</param>
        /// <param name="conditions">Conditions</param>
        /// <returns>Affect Rows</returns>
        public int Update(Dictionary<string, object> values, Dictionary<string, object> conditions)
        {
            // No audit preparation and no check of either dictionary happen here; the adapter's
            // affected-row count is returned.
            return new EmploymentAdapter(DbPointer).Update(values, conditions);
        }
    }
}                                
