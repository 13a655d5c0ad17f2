/*
 * Supplies the option list for a mapped filter field. Depending on the binding mode, the values
 * come either from distinct employee column values grouped through EmpManager or from code-table
 * rows fetched through CodeHandler. The BaseToken stored at construction is needed by the
 * employee-based branch, both for EmpManager and for its CoVersion check.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Managers
{
    public class DataFilterManager : BaseHandler
    {
        private BaseToken Token;
        public DataFilterManager(CredentialToken credentialToken, BaseToken baseToken) : base(credentialToken)
        {
            Token = baseToken;
        }

        public DataTable GetCompany()
        {
            return Get("COM");
        }

        public DataTable GetCodeByMapping(string mapping)
        {
            return Get(mapping);
        }


        /// <summary>
        /// Returns every code row of a single category using the handler's default field list and
        /// order. GetCompany and GetCodeByMapping both pass through to this method.
        /// </summary>
        public DataTable Get(string category)
        {
            var handler = new CodeHandler(CredentialToken);
            return handler.Get(new CodeParam
            {
                Query = {Category = category}
            });
        }


        /// <summary>
        /// Key "COM" always takes the employee-grouping branch, whatever the binding mode. Mode "2"
        /// lists the category's codes where IsActiveNull is set, ordered by description. Mode "3"
        /// returns CMP codes limited to inCompany. Any other mode returns null.
        /// </summary>
        public DataTable Get(MapFieldItem mapField, string bindingMode, string flowType, string queryCode, List<string> inCompany)
        {
            if (bindingMode == "1" || mapField.Key == "COM")
            {
                var empHandler = new EmpManager(CredentialToken, Token);
                var param = new BaseQueryItem
                {
                    FlowType = flowType,
                    Emp = new EmpItem
                    {
                        CustomField = mapField.Field,
                        CustomGroupBy = mapField.Field,
                        CustomOrderBy = mapField.Field,
                        TerminationDate = CredentialToken.GraceTerminatedDate,
                    },
                    QueryCode = queryCode
                };

                // The company restriction applies only when CoVersion is "1", and never to the
                // company field itself, so its own list is not narrowed by inCompany.
                if (Token.CoVersion == "1" && mapField.Key != "COM")
                    param.Emp.InCompany = inCompany;

                return empHandler.GetGrouping(param, mapField.Key, mapField.Field);
            }
            else if (bindingMode == "2")
            {
                var handler = new CodeHandler(CredentialToken);
                return handler.Get(new CodeParam
                {
                    Query = {Category = mapField.Key, IsActiveNull = true},
                    OrderBy = CodeParam.OrderBys.Desc
                });
            }
            else if (bindingMode == "3")
            {
                var handler = new CodeHandler(CredentialToken);
                return handler.Get(new CodeParam
                {
                    Query = { Category = "CMP" , InCategoryCode = inCompany}
                });
            }

            return null;
        }


    }
}
