/*
 * Builds a grouped list of one employee field by filling a BaseQueryItem and passing it to
 * EmpManager.GetGrouping. The constructors only pass their arguments to the base CodeManager.
 */
using System.Collections.Generic;
using System.Data;

using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Items;

using Lorrerex.Shared;


namespace Lorrerex.Solution.CasualLabour.Managers
{
    public class CodeManager : Shared.Managers.CodeManager
    {
        #region Constructors
        public CodeManager(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }
        public CodeManager(CredentialToken credentialToken,
                            BaseToken token)
            : base(credentialToken, token)
        {
        }
        public CodeManager(CredentialToken credentialToken, List<string> categories)
            : base(credentialToken, categories)
        {
        }
        #endregion        
        /// <summary>
        /// The single field is used as the selected, grouped and ordered column, so each distinct
        /// value comes back once, in order.
        /// </summary>
        public DataTable Get(string key, string field, string flowType, string company = null)
        {
            // The query is limited by a role code derived from the caller's role for "event".
            string roleCode 
                = Token.Role.GetRoleQueryCode
                            (CredentialToken.Role, 
                             "event");

            EmpManager empMgr = new EmpManager(CredentialToken,Token);

            BaseQueryItem query = new BaseQueryItem()
            {
                FlowType = flowType,
                Emp = new EmpItem()
                {
                    CustomField = field,
                    CustomGroupBy = field,
                    CustomOrderBy = field,
                    TerminationDate = CredentialToken.TerminatedDate
                },
                QueryCode = roleCode
            };

            // Company filtering applies only when CoVersion is "1" and key is not "COM"; otherwise
            // Company stays unset.
            if (Token.CoVersion == "1" && key != "COM")
                query.Emp.Company = company;

            return empMgr.GetGrouping(query, key, field);
        }
    }
}
