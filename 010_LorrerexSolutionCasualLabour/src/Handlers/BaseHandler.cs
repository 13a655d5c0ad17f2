/*
 * Builds and caches the module token that other casual-labour handlers and managers share. On
 * first access, InitializeToken loads all CasualLabour parameters and turns them into a
 * CasualLabourToken. It then fills the map-field grouping and the role table from parameter rows.
 * Finally it works out the current user's role list from the credential token and from approval,
 * approval-group and role lookups. Table, CurrentRowIndex and CurrentRow give subclasses a cursor
 * over a loaded DataTable. ResetScanner and LoadDll both depend on that token.
 */
using System;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.CasualLabour.Tokens;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.CasualLabour.Handlers
{
    public class BaseHandler : Shared.Scanner.Handlers.BaseHandler
    {
        /// <summary>
        /// Stays null until InitializeToken runs, unless the two-argument constructor supplies a
        /// ready-made token. In that case no database lookups happen on first access.
        /// </summary>
        private CasualLabourToken _token;
        public CasualLabourToken CasualLabourToken
        {
            get
            {
                // The first read of the property triggers every parameter, approval and role query
                // in InitializeToken.
                if (_token == null)
                    InitializeToken();
                return _token;
            }
        }

        /// <summary>
        /// Table and CurrentRowIndex are public fields that only feed CurrentRow. Reading
        /// CurrentRow while Table is null throws NullReferenceException, and an index outside the
        /// row count throws IndexOutOfRangeException.
        /// </summary>
        public DataTable Table;
        public int CurrentRowIndex;
        public BaseHandler(CredentialToken credentialToken) : base(credentialToken)
        {

        }
        public BaseHandler(CredentialToken credentialToken, CasualLabourToken casualLabourToken) : base(credentialToken)
        {
            _token = casualLabourToken;
        }
        public System.Data.DataRow CurrentRow
        {
            get => Table.Rows[CurrentRowIndex];
        }

        /// <summary>
        /// This is the same module name used as the Module filter in every query of
        /// InitializeToken.
        /// </summary>
        protected override string Module()
        {
            return "CasualLabour";
        }
        /// <summary>
        /// Always returns true, so callers cannot use the result to tell which branch set the
        /// roles. Each call builds a fresh token and replaces _token, dropping any token passed to
        /// the constructor.
        /// </summary>
        public bool InitializeToken()
        {

            ParamHandler pm = new ParamHandler(CredentialToken);
            ParamParam param = new ParamParam
            {
                Field = ParamParam.Fields.All,
                Query = { Module = "CasualLabour" }
            };

            DataTable dt = pm.Get(param);

            _token = dt.ToToken<CasualLabourToken>();

            DataView dv = dt.DefaultView;
            // Selects map_field rows with a blank or null CATEGORY, ordered by SORT_NO. VALUE2
            // becomes the key, VALUE1 the field and VALUE3 the description.
            dv.RowFilter = "CODE = 'map_field' and (CATEGORY = '' or CATEGORY is null)";
            dv.Sort = "SORT_NO";
            if (dv.Count > 0)
            {
                // The grouping produced by ToToken is cleared only when at least one matching row
                // exists. With no rows it is kept as ToToken left it.
                _token.MapFieldGrouping.Clear();
                foreach (DataRowView dr in dv)
                {
                    MapFieldItem mfi = new MapFieldItem
                    {
                        Key = dr["VALUE2"].ToTrim(),
                        Field = dr["VALUE1"].ToTrim(),
                        Description = dr["VALUE3"].ToTrim()
                    };
                    _token.MapFieldGrouping.Add(mfi);
                }
            }

            // The same DataView is reused with a new filter, so its row set now holds role rows,
            // each adding VALUE1 as role and VALUE2 as value.
            dv.RowFilter = "CODE = 'role' and (CATEGORY = '' or CATEGORY is null)";
            dv.Sort = "SORT_NO";
            if (dv.Count > 0)
            {
                foreach (DataRowView dr in dv)
                {
                    var role = dr["VALUE1"].ToTrim();
                    var value = dr["VALUE2"].ToTrim();
                    _token.Role.Roles.Add(role, value);
                }
            }

            // When ApplicationPath is set, the method stops before resolving user roles, so
            // UserRoles keeps whatever ToToken produced.
            if (!string.IsNullOrEmpty(ApplicationPath)) return true;


            bool flag = false;
            var roleItems = new System.Collections.Generic.List<RoleItem>();

            #region Admin

            // Administrators get the admin and hr roles and skip every later lookup.
            if (CredentialToken.IsAdmin
            )
            {
                roleItems.Add(new RoleItem
                {
                    RoleCode = "admin",
                    Description = Shared.Resource.Roles["admin"]
                });
                roleItems.Add(new RoleItem
                {
                    RoleCode = "hr",
                    Description = Shared.Resource.Roles["hr"]
                });
                _token.Role.UserRoles = roleItems;
                return true;
            }
            #endregion

            #region ClientUser
            // For a user login without an employee number, roles come from the role table keyed by
            // LoginId, and rows with an empty QUERY are skipped. The branches that follow cover a
            // PayrollLogin without an employee number (admin and hr) and any other login without
            // one (an empty list).
            if (CredentialToken.IsUser
               && string.IsNullOrEmpty(CredentialToken.EmpNo)
               )
            {
                RoleParam rp = new RoleParam
                {
                    Query = { Module = "CasualLabour", HasRole = true, EmpNo = CredentialToken.LoginId }
                };
                DataTable dtClientRoles = new RoleHandler(CredentialToken).Get(rp);

                foreach (DataRow dr in dtClientRoles.Rows)
                {
                    var roleCode = dr["ROLE"].ToTrim();
                    var query = dr["QUERY"].ToTrim();
                    if (!string.IsNullOrEmpty(query)) roleItems.Add(new RoleItem
                    {
                        RoleCode = roleCode,
                        Description = roleCode,
                        FlowType = "casualLabour",
                        QueryCode = query
                    });
                }

                _token.Role.UserRoles = roleItems;
                return true;
            }
            else if (CredentialToken.LoginMethod == "PayrollLogin" &&
                string.IsNullOrEmpty(CredentialToken.EmpNo)
               )
            {
                roleItems.Add(new RoleItem
                {
                    RoleCode = "admin",
                    Description = Shared.Resource.Roles["admin"]
                });
                roleItems.Add(new RoleItem
                {
                    RoleCode = "hr",
                    Description = Shared.Resource.Roles["hr"]
                });
                _token.Role.UserRoles = roleItems;
                return true;
            }
            else if (string.IsNullOrEmpty(CredentialToken.EmpNo))
            {
                _token.Role.UserRoles = roleItems;
                return true;
            }
            #endregion

            #region Emp

            // From here on CredentialToken.EmpNo is non-empty, because each earlier path without
            // it has already returned.
            Params.EmpParam emp = new Params.EmpParam
            {
                Field = Params.EmpParam.Fields.Basic,
                Query = { EmpNo = CredentialToken.EmpNo }
            };

            var empItem = new EmpHandler(CredentialToken).GetEntity(emp);
            // Only an active employee record adds the emp role.
            if (empItem.Active)
            {
                roleItems.Add(new RoleItem
                {
                    RoleCode = "emp",
                    Description = Shared.Resource.Roles["emp"]
                });
            }

            #endregion


            #region SenSup
            ///////////////////////// SenSup/////////////////
            flag = false;
            var coll = new System.Collections.Generic.List<string>();
            var lvl = new System.Collections.Generic.List<string>();
            var sc = new ApprovalHandler(CredentialToken);
            // The first approval lookup filters on StandIn = -1 and on the credential's
            // termination date. It sets flag only, and flag is reset to false before the
            // supervisor section, so this result does not affect the role list.
            ApprovalParam ap = new ApprovalParam
            {
                Emp = new EmpItem { TerminationDate = CredentialToken.TerminatedDate },
                Query = { Module = "CasualLabour", SupNo = CredentialToken.EmpNo, StandIn = -1 }
            };
            DataTable appl = sc.Get(ap);
            if (appl.Rows.Count > 0)
            {
                flag = true;
            }

            ap.Query.StandIn = null;
            ap.Query.GreaterEqualStandIn = 1;
            appl = sc.Get(ap);
            if (appl.Rows.Count > 0)
            {
                foreach (DataRow dr in appl.Rows)
                {
                    var level = dr["LEVEL"].ToTrim();
                    // Levels are de-duplicated in first-seen order, so rows with LEVEL 1, 2, 1
                    // give Level "1,2" on the ssup role.
                    if (!lvl.Contains(level))
                        lvl.Add(level);
                }
                roleItems.Add(new RoleItem
                {
                    RoleCode = "ssup",
                    Description = "Supervisor",
                    FlowType = "casualLabour",
                    Level = string.Join(",", lvl)
                });
            }


            #endregion

            #region Sup
            /////////////////////// Sup /////////////////////////////////
            flag = false;
            // The lists are emptied because the same instances collect group codes and levels for
            // the supervisor roles.
            coll.Clear();
            lvl.Clear();
            var ags = new ApprovalGroupHandler(CredentialToken);
            var agp = new ApprovalGroupParam
            {
                Query = { Module = "CasualLabour", SupNo = CredentialToken.EmpNo, Flow = "casualLabour" }
            };
            var agl = ags.Get(agp);
            if (agl.Rows.Count > 0)
            {
                flag = true;
                foreach (DataRow dr in agl.Rows)
                {
                    // Group codes are not de-duplicated, unlike levels. Two rows with code A give
                    // GroupCode "A,A".
                    coll.Add(dr["CODE"].ToTrim());
                }

                foreach (DataRow dr in agl.Rows)
                {
                    var level = dr["LEVEL"].ToTrim();
                    if (!lvl.Contains(level))
                        lvl.Add(level);
                }
            }

            if (flag)
            {
                roleItems.Add(new RoleItem
                {
                    RoleCode = "sup",
                    Description = "Supervisor",
                    FlowType = "casualLabour",
                    GroupCode = string.Join(",", coll),
                    Level = string.Join(",", lvl)
                });
            }

            // This repeats the approval-group lookup with Flow switched to event on the same
            // parameter object. A second sup role is added with FlowType event, so a user can hold
            // sup once per flow.
            flag = false;
            coll.Clear();
            lvl.Clear();
            agp.Query.Flow = "event";
            agl = ags.Get(agp);
            if (agl.Rows.Count > 0)
            {
                flag = true;
                foreach (DataRow dr in agl.Rows)
                    coll.Add(dr["CODE"].ToTrim());

                foreach (DataRow dr in agl.Rows)
                {
                    var level = dr["LEVEL"].ToTrim();
                    if (!lvl.Contains(level))
                        lvl.Add(level);
                }
            }

            if (flag)
            {
                roleItems.Add(new RoleItem
                {
                    RoleCode = "sup",
                    Description = "Supervisor",
                    FlowType = "event",
                    GroupCode = string.Join(",", coll),
                    Level = string.Join(",", lvl)
                });
            }

            // Adds the query-bearing roles assigned to the employee, first for the casualLabour
            // flow and then for the event flow. Rows whose QUERY is empty are ignored, and ROLE
            // serves as both code and description.
            var rls = new RoleHandler(CredentialToken);
            var rlp = new RoleParam
            {
                Query = { Module = "CasualLabour", HasRole = true, EmpNo = CredentialToken.EmpNo, Flow = "casualLabour" }
            };
            var roles = rls.Get(rlp);
            foreach (DataRow dr in roles.Rows)
            {
                var role = dr["ROLE"].ToTrim();
                var query = dr["QUERY"].ToTrim();
                if (!string.IsNullOrEmpty(query)) roleItems.Add(new RoleItem
                {
                    RoleCode = role,
                    Description = role,
                    FlowType = "casualLabour",
                    QueryCode = query
                });
            }
            rlp.Query.Flow = "event";
            roles = rls.Get(rlp);
            foreach (DataRow dr in roles.Rows)
            {
                var role = dr["ROLE"].ToTrim();
                var query = dr["QUERY"].ToTrim();
                if (!string.IsNullOrEmpty(query)) roleItems.Add(new RoleItem
                {
                    RoleCode = role,
                    Description = role,
                    FlowType = "event",
                    QueryCode = query
                });
            }

            #endregion
            // The final order is emp, ssup, sup for casualLabour, sup for event, then the query
            // roles per flow.
            _token.Role.UserRoles = roleItems;
            return true;
        }

        /// <summary>
        /// Reads the CasualLabourToken property rather than the field, so loading runs
        /// InitializeToken first if no token exists yet.
        /// </summary>
        public IBaseHandler LoadDll(object[] objs = null)
        {
            return base.LoadDll(CasualLabourToken, objs);
        }

        /// <summary>
        /// The token is rebuilt before InitializeItem runs, so the item setup sees the fresh role
        /// and parameter data.
        /// </summary>
        public void ResetScanner()
        {
            InitializeToken();
            InitializeItem();
        }
    }
}
