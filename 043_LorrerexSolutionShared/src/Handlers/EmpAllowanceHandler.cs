/*
 * Reads employee allowance rows through EmpAllowanceAdapter, either by employee number or by a
 * role-scoped query. GetByRole fills the param's Base block from the token when the caller left it
 * empty. It then turns a stored query code into a SubQuery expression through QueryManager and
 * picks the adapter method by role. The param passed in is changed in place, so the caller sees
 * the join type and Base values afterwards.
 */
using Lorrerex.Shared.Interfaces;
using System;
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
    /// 員工獎金 EmpAllowanceHandler
    /// </summary>
    public class EmpAllowanceHandler : BaseHandler
    {
        public EmpAllowanceHandler(CredentialToken credentialToken)
            : base(credentialToken)
        { }
        /// <summary>
        /// 員工獎金 - Get
        /// </summary>
        /// <param name="empNo">员工编号</param>
        /// <returns></returns>
        public DataTable Get(string empNo)
        {
            EmpAllowanceParam param = new EmpAllowanceParam();
            param.Query.EmpNo = empNo;
            // Hands off to the param overload so both reads use the same adapter call.
            return Get(param);
        }
        /// <summary>
        /// 員工獎金 - Get - EmpAllowanceParam
        /// </summary>
        /// <param name="param">EmpAllowanceParam</param>
        /// <returns></returns>
        public DataTable Get(EmpAllowanceParam param)
        {
            DataTable dtr = new EmpAllowanceAdapter(DbPointer).Open(param);
            return dtr;
        }
        /// <summary>
        /// 員工獎金 - GetByRole
        /// </summary>
        /// <param name="role">emp, sup, </param>
        /// <param name="queryCode"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public DataTable GetByRole(string role, string queryCode, EmpAllowanceParam param)
        {
            EmpAllowanceAdapter adapter = new EmpAllowanceAdapter(DbPointer);
            // Every role query is forced to an inner join, overriding whatever JoinType the caller
            // set.
            param.JoinType = BaseParam.JoinTypes.Inner;
            
            // Base is filled from the token only when it is absent; a caller-supplied Base is kept
            // whole, even if some of its fields are empty.
            if (param.Base == null)
            {
                param.Base = new();
                param.Base.FlowType = this.CredentialToken.Module.ToLower();
                param.Base.EmpNo = this.CredentialToken.EmpNo;
                param.Base.Module = this.CredentialToken.Module;
            }

            // The expression is fetched even when queryCode is empty, but it is applied below only
            // when a code was given.
            var expression = new QueryManager(this.CredentialToken).GetExpression(queryCode, "E");

            // A code that yields no expression becomes "1=0", so the query returns no rows instead
            // of running without the filter. Example: queryCode "Q1" with no stored expression
            // sets SubQuery to "1=0".
            if (!string.IsNullOrEmpty(queryCode))
                param.Base.SubQuery = !string.IsNullOrEmpty(expression) ? expression : "1=0";

            DataTable dtr = null;

            // Role matching is case-sensitive: "emp" and "sup" pick their own queries, and any
            // other value, null included, falls through to OpenByRole.
            if (role == "emp") dtr = adapter.OpenByEmp(param);
            else if (role == "sup") dtr = adapter.OpenBySup(param);
            else dtr = adapter.OpenByRole(param);

            return dtr;
        }
    }
}                                
