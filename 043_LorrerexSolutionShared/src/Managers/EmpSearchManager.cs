/*
 * Runs an employee search described by an EmpSearchItem and returns the rows as a DataTable, or
 * just their count. Cross-database searches go to EmpManager's cross-company lookup. Otherwise, in
 * role mode, the caller's role QUERY setting is turned into a SQL expression by QueryManager and
 * stored on the item before EmpSearchHandler runs the search. The item is changed in place
 * (SignInEmpNo, SubSqlByQuerySetup), so a reused item carries those values into later calls.
 */
using System;
using System.Data;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Managers
{
    public class EmpSearchManager : BaseHandler
    {
        public EmpSearchManager(CredentialToken credentialToken)
            : base(credentialToken) { }

        /// <summary>
        /// Runs the full search and counts the rows, so it costs as much as Get; a null table gives
        /// 0.
        /// </summary>
        public int GetCount(EmpSearchItem itm)
        {
            int result = 0;
            var dt = Get(itm);

            if (dt != null)
            {
                result = dt.Rows.Count;
            }

            return result;
        }

        public DataTable Get(EmpSearchItem itm)
        {
            // For admins, SignInEmpNo is blanked on the caller's own item before either branch
            // runs.
            if (CredentialToken.IsAdmin)
            {
                itm.SignInEmpNo = "";
            }
            if (itm.CrossDb)
            {
                // Cross-database searches filter only by the item's name and number; the mode,
                // role and module-logic settings below are not applied.
                var dt =
                    new EmpManager(CredentialToken).GetCrossCompanyEmployee("", "", true, itm.FilterEmpName,
                        itm.FilterEmpNo);

                return dt;
            }
            else
            {


                // A role filter is built only when no module SQL was supplied and Mode is "role";
                // otherwise SubSqlByQuerySetup keeps whatever the item already holds.
                if (string.IsNullOrEmpty(itm.SqlByModuleLogic))
                {
                    if (itm.Mode == "role")
                    {
                        var querySetup = string.Empty;
                        // querySetup stays empty for admins, for the "emp" and "sup" roles and
                        // when the token has no EmpNo; in every other case the first matching role
                        // row's QUERY is read for this module, employee, flow and role.
                        if (CredentialToken.IsAdmin == false)
                        {
                            if (CredentialToken.Role != "emp" && CredentialToken.Role != "sup")
                            {

                                if (!string.IsNullOrEmpty(CredentialToken.EmpNo))
                                {
                                    var handler = new RoleHandler(CredentialToken);
                                    var param = new RoleParam();
                                    param.Query.Module = CredentialToken.Module;
                                    param.Query.EmpNo = CredentialToken.EmpNo;
                                    param.Query.Flow = itm.ApprovalFlow;
                                    param.Query.Role = CredentialToken.Role;

                                    var dtRole = handler.Get(param);

                                    if (dtRole != null && dtRole.Rows.Count > 0)
                                    {
                                        querySetup = dtRole.Rows[0]["QUERY"].ToString().Trim();
                                    }
                                }

                            }
                        }


                        // When the item's CurrentRole is "sup", no expression is set even if a
                        // query setup was found.
                        if (itm.CurrentRole == "sup")
                        {

                        }
                        else if (!string.IsNullOrEmpty(querySetup))
                        {
                            // A code starting with "$" becomes comparisons against the user's own
                            // codes; any other code is resolved by a handler, and an empty answer
                            // there becomes " 1=0 ", so the search then matches no rows.
                            itm.SubSqlByQuerySetup = new QueryManager(CredentialToken).GetExpression(querySetup,null);
                        }
                    }
                }


                var handlerx = new EmpSearchHandler(CredentialToken);
                var dtx = new DataTable();

                // A failure in the search is wrapped as a database CustomException, also kept on
                // the CustomException property, and rethrown, so the empty dtx is not returned on
                // failure.
                try
                {
                    dtx = handlerx.Get(itm);
                }
                catch (Exception ex)
                {
                    CustomException = new Lorrerex.Shared.Items.CustomException
                    {
                        Exception = ex,

                        ExceptionType = Lorrerex.Shared.Items.ExceptionType.ExceptionDataBase
                    };

                    throw CustomException;
                }

                return dtx;
            }

        }

    }
}
