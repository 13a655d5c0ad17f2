/*
 * Reads and deletes employee plan records through EmpProsAdapter, and checks whether a code is
 * referenced elsewhere. The empNo overloads put the number into Query.EmpCode, and GetEntity maps
 * the resulting table with ToClass. Delete always asks the adapter to record an audit.
 */
using Lorrerex.Shared.Interfaces;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Handlers
{
    /// <summary>
    /// 優惠計劃 EmpProsHandler
    /// </summary>
    public class EmpProsHandler : BaseHandler
    {
        public EmpProsHandler(CredentialToken credentialToken)
            : base(credentialToken) { }
        /// <summary>
        /// 優惠計劃 - Get
        /// </summary>
        /// <param name="empNo"></param>
        /// <returns></returns>
        public DataTable Get(string empNo)
        {
            EmpProsParam param = new EmpProsParam();
            // The employee number goes into EmpCode, not EmpNo as in the other handlers' params.
            param.Query.EmpCode = empNo;
            return Get(param);
        }
        /// <summary>
        /// 優惠計劃 - GetEntity
        /// </summary>
        /// <param name="empNo">員工編號</param>
        /// <returns></returns>
        public EmpProsEntity GetEntity(string empNo)
        {
            EmpProsParam param = new EmpProsParam();
            // Builds the same filter as Get(string) instead of calling it, then maps the first
            // result onto one entity.
            param.Query.EmpCode = empNo;
            DataTable dtr = Get(param);
            EmpProsEntity ent = dtr.ToClass<EmpProsEntity>();
            return ent;
        }
        /// <summary>
        /// 優惠計劃 - Get - EmpProsParam
        /// </summary>
        /// <param name="param">EmpProsParam</param>
        /// <returns></returns>
        public DataTable Get(EmpProsParam param)
        {
            DataTable dtr = new EmpProsAdapter(DbPointer).Open(param);
            return dtr;
        }
        /// <summary>
        /// 優惠計劃 - Delete - Using Entity
        /// </summary>
        /// <param name="ent"></param>
        /// <returns></returns>
        public int Delete(EmpProsEntity ent)
        {
            PrepareRecordAudit(ent);
            // The audit flag is fixed to true, so callers cannot turn auditing off for this
            // delete.
            int affectRows = new EmpProsAdapter(DbPointer).Delete(ent, true);
            return affectRows;
        }

        // 檢查此代碼是否有被使用
        public bool IsCodeInUsed(string code, CodeColumnItem item)
        {
            // Any returned row counts as in use, and a null table is treated the same as an empty
            // one. Example: one matching row gives true, no rows give false.
            DataTable dtr = new EmpProsAdapter(DbPointer).GetCodeInUsed(code, item);
            if (dtr != null && dtr.Rows.Count > 0) return true;
            else return false;
        }
    }
}                                
