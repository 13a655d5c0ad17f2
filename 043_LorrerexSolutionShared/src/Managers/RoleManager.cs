/*
 * Answers role and supervisor questions for the current module, mostly by querying RoleHandler,
 * ApprovalHandler and ApprovalGroupHandler with the token's Module and a flow that defaults to the
 * module name in lower case. A role table for EmpNo is cached in Table and reused by IsRole and
 * GetProfile. That table is reloaded only when it is empty, not when EmpNo changes. DataView
 * filters are built from strings, with quotes doubled by EscapeFilter.
 */
using System;
using System.Data;
using System.Linq;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Managers
{
    public class RoleManager : BaseHandler
    {
        public string EmpNo { get; set; }

        private DataTable _table;
        private string _defaultFlow = "";

        /// <summary>
        /// Lazily loads the default-flow roles for EmpNo when nothing, or an empty table, is
        /// cached; for an employee with no roles, every read runs the query again.
        /// </summary>
        public DataTable Table
        {
            get
            {
                if (_table == null || _table.Rows.Count < 1)
                    _table = GetRole(EmpNo);

                return _table;
            }
            set => _table = value;
        }

        public RoleManager(CredentialToken credentialToken)
            : base(credentialToken)
        {
            // Module must be non-null here, since ToLower is called on it.
            _defaultFlow = credentialToken.Module.ToLower();

        }

        private static string EscapeFilter(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Only the number ADMIN, in any letter case, counts as system admin; a null empNo throws.
        /// </summary>
        public bool IsSystemAdmin(string empNo)
        {
            if (empNo.ToUpper() == "ADMIN") return true;
            return false;
        }

        /// <summary>
        /// True when the approval query finds at least one row with this employee as supervisor in
        /// the module and flow; the token's termination date is passed through the Emp filter.
        /// </summary>
        public bool IsSupervisor(string empNo, string flow = null)
        {
            var handler = new ApprovalHandler(CredentialToken);
            var param = new ApprovalParam
            {
                Emp = new Items.EmpItem
                {
                    TerminationDate = CredentialToken.TerminatedDate
                },
                Query =
                {
                    Module = CredentialToken.Module,
                    SupNo = empNo,
                    Flow = string.IsNullOrEmpty(flow) ? _defaultFlow : flow,
                }
            };

            var dt = handler.Get(param);

            return dt.Rows.Count > 0;
        }

        /// <summary>
        /// Groups the supervisor's distinct FLOW/CODE rows into one row per flow with the codes
        /// joined by commas: rows (leave,A), (leave,B), (ot,C) give (leave,"A,B") and (ot,"C"). The
        /// query uses the token's EmpNo and Module.
        /// </summary>
        public DataTable GetSupervisorByGroup(string empNo, string flow = null)
        {
            var handler = new ApprovalGroupHandler(CredentialToken);
            var param = new ApprovalGroupParam
            {
                Field = ApprovalGroupParam.Fields.DistinctCodeFlow,
                Query =
                {
                    Module = CredentialToken.Module,
                    SupNo = CredentialToken.EmpNo,

                }
            };

            var dt = handler.Get(param);
            var dtResult = new DataTable();

            dtResult.Columns.Add("FLOW");
            dtResult.Columns.Add("CODE");

            // Distinct compares the flow values after trimming.
            var items = dt.AsEnumerable().Select(row => new
            {
                flow = row.Field<string>("FLOW").Trim(),
            }).Distinct();


            if (items.Any())
            {
                var itemList = items.ToList();
               
                foreach (var unitItem in itemList)
                {
                    var dtTmp = new DataView(dt, $"FLOW='{EscapeFilter(unitItem.flow)}'", "",
                            DataViewRowState.CurrentRows)
                        .ToTable();

                    if (dtTmp.Rows.Count > 0)
                    {
                        var strCode = "";
                        foreach (DataRow row in dtTmp.Rows)
                        {
                            if (!string.IsNullOrEmpty(strCode))
                                strCode += ",";

                            strCode += row["CODE"].ToString().Trim();
                        }
                        var itemRow = dtResult.NewRow();

                        itemRow["FLOW"] = unitItem.flow;
                        itemRow["CODE"] = strCode;

                        dtResult.Rows.Add(itemRow);
                    }
                }
            }




            return dtResult;
        }

        public bool IsRole(string empNo, string role, string flow = null)
        {
            // Setting EmpNo does not clear the cache, so a table already loaded for another
            // employee is reused. Flows other than the default are queried directly.
            EmpNo = empNo;
            var useFlow = string.IsNullOrEmpty(flow) ? _defaultFlow : flow;
            var filter =
                $"ROLE='{EscapeFilter(role)}' and FLOW='{EscapeFilter(useFlow)}'";
            // The cached Table serves only the default flow: with module "Leave" and flow "ot",
            // GetRole(empNo, "ot") runs on every call.
            var dv = new DataView(useFlow == _defaultFlow ? Table : GetRole(empNo, useFlow), filter, "", DataViewRowState.CurrentRows);
            return dv.Count > 0;
        }

        public DataTable GetRole(string empNo, string flow = null)
        {
            var handler = new RoleHandler(CredentialToken);
            var param = new RoleParam
            {
                Query =
                {
                    Module = CredentialToken.Module,
                    EmpNo = empNo,
                    Flow = string.IsNullOrEmpty(flow) ? _defaultFlow : flow
                }
            };

            return handler.Get(param);
        }

        /// <summary>
        /// Uses the same filter as GetRole, but goes through GetRoleWithMaster with a left join.
        /// </summary>
        public DataTable GetRoleWithMaster(string empNo, string flow = null)
        {
            var handler = new RoleHandler(CredentialToken);
            var param = new RoleParam
            {
                JoinType = BaseParam.JoinTypes.Left,
                Query =
                {
                    Module = CredentialToken.Module,
                    EmpNo = empNo,
                    Flow = string.IsNullOrEmpty(flow) ? _defaultFlow : flow
                }
            };

            return handler.GetRoleWithMaster(param);
        }

        /// <summary>
        /// Looks up the employee and role in the cached Table and returns the trimmed PROFILE; a
        /// missing row or a blank profile falls back to the role name, so role "hr" with no profile
        /// gives "hr".
        /// </summary>
        public string GetProfile(string empNo, string role, string flow = null)
        {
            EmpNo = empNo;
            var dv = new DataView(Table, $"EMP_NO='{EscapeFilter(empNo)}' and ROLE='{EscapeFilter(role)}'", "", DataViewRowState.CurrentRows);
            var profile = dv.Count > 0 ? dv[0]["PROFILE"].ToString().Trim() : role;
            profile = string.IsNullOrEmpty(profile) ? role : profile;
            return profile;
        }

        /// <summary>
        /// The inner join keeps only role rows that have a matching employee, whereas
        /// GetAllUserByRole uses a left join.
        /// </summary>
        public DataTable GetUserByRole(string role)
        {
            var handler = new RoleHandler(CredentialToken);
            var param = new RoleParam
            {
                Query =
                {
                    Module = CredentialToken.Module,
                    Role = role
                },
                JoinType = BaseParam.JoinTypes.Inner
            };

            return handler.GetWithEmp(param);
        }

        public DataTable GetAllUserByRole(string role)
        {
            var handler = new RoleHandler(CredentialToken);
            var param = new RoleParam
            {
                Query =
                {
                    Module = CredentialToken.Module,
                    Role = role
                },
                JoinType = BaseParam.JoinTypes.Left
            };

            return handler.GetWithEmp(param);
        }

        /// <summary>
        /// Returns the trimmed QUERY of the first matching row, or an empty string when none
        /// matches. This is the same column that EmpSearchManager passes to
        /// QueryManager.GetExpression.
        /// </summary>
        public string GetQueryCode(string empNo, string role)
        {
            var handler = new RoleHandler(CredentialToken);
            var param = new RoleParam
            {
                Query =
                {
                    Module = CredentialToken.Module,
                    Role = role,
                    EmpNo = empNo
                },
                JoinType = BaseParam.JoinTypes.Inner
            };
            var dt = handler.Get(param);

            return dt.Rows.Count > 0 ? dt.Rows[0]["QUERY"].ToString().Trim() : "";
        }
    }
}
