/*
 * Builds the TimeSheet module's settings token for the current credential and fills in the roles
 * that credential may act under. Initialize loads the module's parameters, turns them into a token
 * kept in _token, and may drop a leading "DEP" map-field grouping. It then picks one role-building
 * branch by login kind: administrators, users without an employee number, payroll logins without
 * an employee number, other credentials without an employee number, and finally employees. Each
 * branch stores its role list in _token.Role.UserRoles and returns _token, so _token is state
 * shared with the other parts of this partial class.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.Misc;
using Lorrerex.Shared;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.TimeSheet.Params;
using ApprovalParam = Lorrerex.Solution.TimeSheet.Params.ApprovalParam;
using EmpParam = Lorrerex.Solution.TimeSheet.Params.EmpParam;
using Exception = System.Exception;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    public partial class BaseHandler : Shared.Handlers.BaseHandler
    {
        /// <summary>
        /// Branches are tested in a fixed order and each returns, so an admin credential never
        /// reaches the role lookups, and only credentials with an employee number get the emp,
        /// supervisor and role-table checks at the end.
        /// </summary>
        public T Initialize<T>()
        {
            
                ParamHandler pUser = new ParamHandler(CredentialToken);
                // Requests the long header field set of every parameter in the TimeSheet module,
                // sorted by code ascending, through a handler bound to the current credential.
                ParamParam parampParam = new ParamParam
                {
                    Field = ParamParam.Fields.LongHeaderGet, 
                    Query = { Module = "TimeSheet"},
                    OrderBy = ParamParam.OrderBys.CodeAsc 
                };
                DataTable dtParam = pUser.Get(parampParam);
                // _token must be set here, before any role logic, because the later branches read
                // _token.OtReq and _token.MapFieldGrouping.
                _token = dtParam.ToToken<T>();



                DataView dv = dtParam.DefaultView;
                // Matches a map_field row that has no category and no role; ISNULL turns a null
                // into an empty string, so null and empty count alike.
                dv.RowFilter = "CODE = 'map_field' AND ISNULL(CATEGORY,'') = '' AND ISNULL(ROLE,'') = '' ";

                // A global map_field row drops the first grouping only when that first entry is
                // keyed "DEP". Later entries are never checked.
                if (dv.Count > 0)
                {
                    if (_token.MapFieldGrouping[0].Key == "DEP")
                    {
                        _token.MapFieldGrouping.RemoveAt(0);
                    }

                }

                List<RoleItem> roles = new List<RoleItem>();
            // Administrators get two fixed roles with no flow type or query code, and no role
            // tables are read.
            if (CredentialToken.IsAdmin)
            {
                roles.Add(new RoleItem
                {
                    RoleCode = "admin",
                    Description = "Administrator"
                });
                roles.Add(new RoleItem
                {
                    RoleCode = "hr",
                    Description = "HR"
                });

                _token.Role.UserRoles = roles;
                return _token;
            }
            // Plain users with no employee number get their roles from role rows looked up by
            // LoginId.
            if (CredentialToken.IsUser && string.IsNullOrEmpty(CredentialToken.EmpNo))
            {
                RoleParam pRole = new RoleParam
                {
                    Query =
                    {
                        Module = "TimeSheet",
                        HasRole = true,
                        EmpNo = CredentialToken.LoginId
                    }
                };

                foreach (DataRow row in new RoleHandler(CredentialToken).Get(pRole).Rows)
                {
                    string roleCode = row["ROLE"].ToTrim();
                    string queryCode = row["QUERY"].ToTrim();
                    string flowType = row["FLOW"].ToTrim();

                    // Rows without a query code are skipped. Rows whose flow is neither timesheet
                    // nor otreq add nothing.
                    if (string.IsNullOrEmpty(queryCode)) continue;

                    if (flowType == "timesheet")
                    {
                        roles.Add(new RoleItem
                        {
                            RoleCode = roleCode,
                            Description = roleCode,
                            FlowType = "timesheet",
                            QueryCode = queryCode
                        });
                    }
                    else if (flowType == "otreq" && !string.IsNullOrEmpty(_token.OtReq))
                    {
                        roles.Add(new RoleItem
                        {
                            RoleCode = roleCode,
                            Description = roleCode,
                            FlowType = "otreq",
                            QueryCode = queryCode
                        });
                    }

                }

                _token.Role.UserRoles = roles;
                return _token;
            }
            else if (CredentialToken.LoginMethod == "PayrollLogin" 
                && string.IsNullOrEmpty(CredentialToken.EmpNo))
            {
                // Payroll logins without an employee number use the same LoginId lookup and the
                // same filtering as the user branch above.
                RoleParam param = new RoleParam
                {
                    Query =
                    {
                        Module = "TimeSheet",
                        HasRole = true,
                        EmpNo = CredentialToken.LoginId
                    }
                };
                DataTable roleTable = new RoleHandler(CredentialToken).Get(param);
                if (roleTable.Rows.Count > 0)
                {
                    foreach (DataRow row in roleTable.Rows)
                    {
                        string roleCode = row["ROLE"].ToTrim();
                        string queryCode = row["QUERY"].ToTrim();
                        string flowType = row["FLOW"].ToTrim();

                        if (string.IsNullOrEmpty(queryCode)) continue;

                        if (flowType == "timesheet")
                        {
                            roles.Add(new RoleItem
                            {
                                RoleCode = roleCode,
                                Description = roleCode,
                                FlowType = "timesheet",
                                QueryCode = queryCode
                            });
                        }
                        else if (flowType == "otreq" && !string.IsNullOrEmpty(_token.OtReq))
                        {
                            roles.Add(new RoleItem
                            {
                                RoleCode = roleCode,
                                Description = roleCode,
                                FlowType = "otreq",
                                QueryCode = queryCode
                            });
                        }

                    }
                }
                else
                {
                    roles.Add(new RoleItem
                    {
                        RoleCode = "admin",
                        Description = "Profile Admin",
                        FlowType = "timesheet"
                    });
                    roles.Add(new RoleItem
                    {
                        RoleCode = "hr",
                        Description = "Profile Hr",
                        FlowType = "timesheet"
                    });
                }
                
                // An otreq HR role is added whenever OtReq is set, on top of any role rows, so the
                // list can also hold an HR role from the rows.
                if (!string.IsNullOrEmpty(_token.OtReq))
                {
                    roles.Add(new RoleItem
                    {
                        RoleCode = "hr",
                        Description = "Profile Hr",
                        FlowType = "otreq"
                    });
                }

                _token.Role.UserRoles = roles;
                return _token;
            }
            
            // Any other credential with no employee number gets an empty role list.
            if (string.IsNullOrEmpty(CredentialToken.EmpNo))
            {
                _token.Role.UserRoles = roles;
                return _token;
            }


            // User Employee - EMP
            EmpParam paramEmpItem = new EmpParam
            {
                Field = EmpParam.Fields.OptRecord, 
                Query = { EmpNo = CredentialToken.UserId }
            };
            // The employee record is looked up by UserId. The emp role is granted only when that
            // record is active.
            var empItem = new EmpHandler(CredentialToken).GetEntity(paramEmpItem);
            if (empItem.Active)
            {
                roles.Add(new RoleItem
                {
                    RoleCode = "emp",
                    Description = Shared.Resource.Roles["emp"]
                });
            }

            // Has supervisor - SUP
            ApprovalHandler ah = new ApprovalHandler(CredentialToken);
            // The credential's termination date is passed with the approval query. A supervisor
            // role is granted per flow when at least one approval row names this user as SupNo.
            ApprovalParam paramSup = new ApprovalParam
            {
                Query =
                {
                    Module = "TimeSheet",
                    Flow = "timesheet",
                    SupNo = CredentialToken.UserId
                },
                Emp = new EmpItem
                {
                    TerminationDate = CredentialToken.TerminatedDate
                }
            };
            if (ah.Get(paramSup).Rows.Count > 0)
            {
                roles.Add(new RoleItem
                {
                    RoleCode = "sup",
                    Description = "Supervisor",
                    FlowType = "timesheet"
                });
            }

            // The same parameter object is reused with only Flow changed, so the timesheet check
            // must run first. Each flow that returns rows adds its own sup entry.
            paramSup.Query.Flow = "otreq";
            if (ah.Get(paramSup).Rows.Count > 0)
            {
                roles.Add(new RoleItem
                {
                    RoleCode = "sup",
                    Description = "Supervisor",
                    FlowType = "otreq"
                });
            }

            // Has USER role
            RoleHandler rh = new RoleHandler(CredentialToken);
            // Role rows for this employee are read by UserId, first for the timesheet flow, then
            // for otreq through the same parameter object.
            RoleParam paramRole = new RoleParam
            {
                Query =
                {
                    Module = "TimeSheet",
                    Flow = "timesheet",
                    HasRole = true,
                    EmpNo = CredentialToken.UserId
                }
            };

            foreach (DataRow row in rh.Get(paramRole).Rows)
            {
                string roleCode = row["ROLE"].ToTrim();
                string queryCode = row["QUERY"].ToTrim();
                // As in the other branches, rows with an empty query code add no role.
                if (string.IsNullOrEmpty(queryCode)) continue;
                roles.Add(new RoleItem
                {
                    RoleCode = roleCode,
                    Description = roleCode,
                    FlowType = "timesheet",
                    QueryCode = queryCode
                });
            }

            paramRole.Query.Flow = "otreq";
            // Unlike the user and payroll branches, otreq role rows here are added even when OtReq
            // is empty.
            foreach (DataRow row in rh.Get(paramRole).Rows)
            {
                string roleCode = row["ROLE"].ToTrim();
                string queryCode = row["QUERY"].ToTrim();
                if (string.IsNullOrEmpty(queryCode)) continue;
                roles.Add(new RoleItem
                {
                    RoleCode = roleCode,
                    Description = roleCode,
                    FlowType = "otreq",
                    QueryCode = queryCode
                });
            }

            // Example: an active employee who supervises only timesheet approvals and has one
            // timesheet role row with a query code ends with three entries: emp, sup for
            // timesheet, and that role.
            _token.Role.UserRoles = roles;
            return _token;
        }
    }
}
