/*
 * Provides lazily built employee lookups and an employee filter builder for handlers in this
 * layer. Each lookup property creates its Employees-derived object on first read and keeps it for
 * the handler's lifetime. That object loads the current period's employees on first access, and
 * its subclasses hide the indexer to return one string, such as an alias, a login id, an email or
 * a resolved code name. GetEmpFilter uses none of these caches and queries codes and employees on
 * every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared2.Adapters;
using Lorrerex.Solution.Shared2.Entities;
using Lorrerex.Solution.Shared2.Items;
using Lorrerex.Solution.Shared2.Params;

namespace Lorrerex.Solution.Shared2.Handlers
{
    public class BaseHandler : Lorrerex.Solution.Shared.Handlers.BaseHandler
    {
        public BaseHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {

        }

        /// <summary>
        /// Null until Emps is first read. The getter then creates it once with this handler's
        /// credential and returns the same instance afterwards.
        /// </summary>
        private Employees _emps;
        protected Employees Emps
        {
            get
            {
                if (_emps == null) _emps = new Employees(this.CredentialToken);
                return _emps;
            }
        }

        /// <summary>
        /// Uses the same create-once pattern as Emps, but each lookup property holds a separate
        /// instance, so each one loads its own copy of the employee list.
        /// </summary>
        private EmployeesAliasName _empsNameAlias;
        protected EmployeesAliasName EmpsAliasName
        {
            get
            {
                if (_empsNameAlias == null) _empsNameAlias = new EmployeesAliasName(this.CredentialToken);
                return _empsNameAlias;
            }
        }

        private EmployeesLoginId _empsLoginId;
        protected EmployeesLoginId EmpsLoginId
        {
            get
            {
                if (_empsLoginId == null) _empsLoginId = new EmployeesLoginId(this.CredentialToken);
                return _empsLoginId;
            }
        }

        private EmployeesDepartment _empsDepartment;
        protected EmployeesDepartment EmpsDepartment
        {
            get
            {
                if (_empsDepartment == null) _empsDepartment = new EmployeesDepartment(this.CredentialToken);
                return _empsDepartment;
            }
        }

        private EmployeesEmail _empsEmail;
        protected EmployeesEmail EmpsEmail
        {
            get
            {
                if (_empsEmail == null) _empsEmail = new EmployeesEmail(this.CredentialToken);
                return _empsEmail;
            }
        }

        /// <summary>
        /// Builds one GroupingItem for each mapping that GetGrouping returns for this module under
        /// the key controller_action, along with an employee list queried with the credential's
        /// TerminatedDate. Employee is preselected as the first employee's id and stays unset when
        /// no employees are returned.
        /// </summary>
        public EmpFilterItem GetEmpFilter(BaseToken moduleToken)
        {
            string controller = this.CredentialToken.Controller + "_" + this.CredentialToken.Action;
            List<MapFieldItem> imports = new BaseHandler(CredentialToken).GetGrouping(moduleToken, moduleToken.Name, controller, true);
            List<GroupingItem> groupings = new List<GroupingItem>();

            foreach (MapFieldItem import in imports)
            {
                CodeParam cParam = new CodeParam();
                // The mapping's Key serves as a code category, and only active codes in it are
                // listed, sorted by name.
                cParam.Query.Category = import.Key;
                cParam.Query.IsActive = true;
                cParam.OrderBy = CodeParam.OrderBys.Name;
                
                IEnumerable<CodeEntity> codeEnts = new CodeHandler(CredentialToken).GetEntities(cParam);
                IEnumerable<LstItem> codes = codeEnts.Select<CodeEntity, LstItem>(e => new LstItem
                {
                    Value = e.CodeId,
                    Text = string.Format("{0} [{1}]", e.Name, e.Code)
                });

                List<LstItem> codeList = codes.ToList();
                // A blank LstItem at index 0 puts an empty choice ahead of the real codes, so
                // three codes give a list of four items.
                codeList.Insert(0, new LstItem());
                codes = codeList;

                GroupingItem grp = new GroupingItem()
                {
                    Name = import.Description,
                    Category = import.Key,
                    Code = string.Empty,
                    Codes = codes
                };

                groupings.Add(grp);
            }

            EmpsParam empsParam = new EmpsParam()
            {
                Query = { TerminationDate = this.CredentialToken.TerminatedDate }
            };
            IEnumerable<EmpsEntity> empEnts = new EmpsHandler(CredentialToken).GetEntities(empsParam);

            // Select is deferred, so the Any and First calls below and any later reader each
            // enumerate this projection over empEnts again.
            IEnumerable<LstItem> emps = empEnts.Select<EmpsEntity, LstItem>(e => new LstItem
            {
                Value = e.EmpId,
                Text = string.Format("{0} [{1}]", e.Name, e.EmpNo)
            });

            EmpFilterItem result = new EmpFilterItem()
            {
                Groupings = groupings,
                Employees = emps
            };

            if (emps.Any()) result.Employee = emps.First().Value;

            return result;
        }

        /// <summary>
        /// Caches the employees of Credential's period in Emps until Load replaces them. Subclasses
        /// share Codes and Categories, so each code category is fetched at most once per instance.
        /// </summary>
        public class Employees
        {
            protected CredentialToken Credential;
            protected SignInToken SignInToken;
            protected IEnumerable<EmpsEntity> Emps;
            protected List<CodeEntity> Codes = new List<CodeEntity>();
            protected List<string> Categories = new List<string>();

            public Employees(CredentialToken credential)
            {
                Credential = credential;
                // The sign-in token is fetched once per instance, and its LoginIdField later
                // decides how GetEmps fills LoginId.
                if (SignInToken == null) SignInToken = new BaseHandler(Credential).InitializeSigninToken();
            }

            /// <summary>
            /// Returns the first entity whose EmpId equals the key, or a new empty EmpsEntity when
            /// none matches, so subclass indexers can read properties without a null check. Each
            /// call is a linear scan of the cached list.
            /// </summary>
            public EmpsEntity this[string empId]
            {
                get
                {
                    if (Emps == null) Emps = GetEmps(null);
                    IEnumerable<EmpsEntity> matches = Emps.Where(e => e.EmpId == empId);
                    if (matches.Any()) return matches.First();
                    return new EmpsEntity();
                }
            }

            public IEnumerable<EmpsEntity> Items
            {
                get
                {
                    if (Emps == null) Emps = GetEmps(null);
                    return Emps;
                }
            }

            public void Load(List<string> empNos)
            {
                Emps = GetEmps(empNos);
            }

            public IEnumerable<EmpsEntity> GetEmps(List<string> empNos = null)
            {
                EmpsParam param = new EmpsParam()
                {
                    Query = { Period = Credential.Period },
                    Field = EmpsParam.Fields.Basic
                };
                List<EmpsEntity> emps = new EmpsHandler(Credential).GetEntities(param).ToList();

                // The token's LoginIdField is used when it is not empty. Otherwise the
                // LoginIdField config key is used, and failing both, the empty string.
                string loginIdField = (SignInToken != null && !string.IsNullOrEmpty(SignInToken.LoginIdField))
                    ? SignInToken.LoginIdField
                    : (!string.IsNullOrEmpty(ConfigUtil.Key("LoginIdField")) ? ConfigUtil.Key("LoginIdField") : "");

                // When a field is configured, LoginId is overwritten with EmpNo, or with IcNo when
                // the field is NEW_IC in any letter case (for example new_ic). With no field
                // configured, LoginId keeps whatever the query returned.
                if (loginIdField != "")
                {
                    foreach (EmpsEntity emp in emps)
                    {
                        emp.LoginId = emp.EmpNo;
                        if (loginIdField.ToUpper() == "NEW_IC") emp.LoginId = emp.IcNo;
                    }
                }
                return emps;
            }

            public IEnumerable<CodeEntity> GetCodes(string category)
            {
                CodeHandler handler = new CodeHandler(Credential);
                CodeParam param = new CodeParam()
                {
                    Field = CodeParam.Fields.Basic,
                    Query = { Category = category },
                    OrderBy = CodeParam.OrderBys.Category_Name_LongName
                };
                return handler.GetEntities(param);
            }
        }

        public class EmployeesAliasName : Employees
        {
            public EmployeesAliasName(CredentialToken credential)
                : base(credential)
            {
                Credential = credential;
            }

            /// <summary>
            /// Hidden with new, so this string indexer runs only through an EmployeesAliasName
            /// reference; an Employees reference gets the entity. It returns EmpAlias when that is
            /// not empty, and EmpName otherwise.
            /// </summary>
            public new string this[string empNo]
            {
                get { return !string.IsNullOrEmpty(base[empNo].EmpAlias) ? base[empNo].EmpAlias : base[empNo].EmpName; }
            }
        }

        public class EmployeesLoginId : Employees
        {
            public EmployeesLoginId(CredentialToken credential)
                : base(credential)
            {
                Credential = credential;
            }

            public new string this[string empNo]
            {
                get { return base[empNo].LoginId; }
            }
        }

        public class EmployeesDepartment : Employees
        {
            public EmployeesDepartment(CredentialToken credential)
                : base(credential)
            {
                Credential = credential;
            }

            public new string this[string empNo]
            {
                get
                {
                    // Department codes are fetched on the first lookup and recorded in Categories,
                    // so later lookups on this instance reuse Codes without querying again.
                    if (!Categories.Contains("Department"))
                    {
                        Codes.AddRange(GetCodes("Department"));
                        Categories.Add("Department");
                    }
                    string department = base[empNo].Department;
                    IEnumerable<CodeEntity> matches = Codes.Where(c => c.Code == department && c.Category == "Department");
                    // A match needs both Code and Category. For example, department FIN with a
                    // code named Finance gives Finance, while FIN is returned unchanged when there
                    // is no match or the code's Name is empty.
                    if (matches.Any()) return !string.IsNullOrEmpty(matches.First().Name) ? matches.First().Name : department;
                    return department;
                }
            }
        }

        public class EmployeesPosition : Employees
        {
            public EmployeesPosition(CredentialToken credential)
                : base(credential)
            {
                Credential = credential;
            }

            public new string this[string empNo]
            {
                get
                {
                    // Applies the same once-per-instance loading and name resolution as
                    // EmployeesDepartment to the Position category.
                    if (!Categories.Contains("Position"))
                    {
                        Codes.AddRange(GetCodes("Position"));
                        Categories.Add("Position");
                    }
                    string position = base[empNo].Position;
                    IEnumerable<CodeEntity> matches = Codes.Where(c => c.Code == position && c.Category == "Position");
                    if (matches.Any()) return !string.IsNullOrEmpty(matches.First().Name) ? matches.First().Name : position;
                    return position;
                }
            }
        }

        public class EmployeesEmail : Employees
        {
            public EmployeesEmail(CredentialToken credential)
                : base(credential)
            {
                Credential = credential;
            }

            public new string this[string empNo]
            {
                get { return base[empNo].Email; }
            }
        }
    }
}
