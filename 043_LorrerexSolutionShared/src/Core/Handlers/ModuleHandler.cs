/*
 * Loads the module catalogue from Menu\module.xml under the application base directory when
 * constructed, then maps module codes to their entries so it can reach each module's handler,
 * token and web assembly by reflection. Token setup builds the module's handler by name, runs its
 * InitializeToken and reads back the token property the entry names. Sign-in tokens are built
 * through BaseHandler, or refilled from the "System" token parameters. Default and mobile pages
 * come from a SolutionProcess class in the module's web assembly, and a custom_key parameter can
 * point to a customised sub-assembly first. GetModules builds the per-user module table from
 * parameter rows, configuration keys and employee checks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using System.Data;

using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Interfaces;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.PayrollMerge;
using Lorrerex.Solution.Shared.Tokens;

using Lorrerex.Misc;
using Lorrerex.Misc.Utils;

namespace Lorrerex.Solution.Shared.Core.Handlers
{
    public class ModuleHandler : BaseHandler
    {
        public ModuleHandler(CredentialToken credentialToken, bool isMobile = false) :base(credentialToken)
        {
            IsMobile = isMobile;
            // The path is joined by plain concatenation with a backslash, so it depends on
            // BaseDirectory ending in a separator.
            string xmlfile = AppDomain.CurrentDomain.BaseDirectory + "Menu\\module.xml";
            if (!File.Exists(xmlfile))
                throw new Exception("File module.xml is not found.");

            try
            {
                DataSet dsTable = new DataSet();
                dsTable.ReadXml(xmlfile);
                // Only the first table of the DataSet is used.
                Modules = dsTable.Tables[0].ToCollection<ModuleEntity>(false, true, false);
            }
            catch (Exception ex)
            {
                // Only the inner message is carried over, joined to the text with no space, and
                // the original exception is not attached.
                throw new Exception("Fail to parse module.xml." + ex.Message);
            }
        }

        /// <summary>
        /// The setter is public, so lookups use whatever collection is assigned at the time of the
        /// call.
        /// </summary>
        public IEnumerable<ModuleEntity> Modules { get; set; }
        public bool IsMobile { get; set; }

        public ModuleEntity Locate(string module)
        {
            // The `as` cast gives null if an override of LocateModule returns an IModule that is
            // not a ModuleEntity, and callers then dereference that null.
            return LocateModule(module) as ModuleEntity;
        }

        public virtual IModule LocateModule(string module)
        {
            // Matching is exact and case-sensitive, and with duplicate values the first entry
            // wins.
            ModuleEntity app = Modules.FirstOrDefault(a => a.Value.Equals(module));
            if (app == null)
                throw new Exception("Unable to locate " + module + " from module.xml.");

            return app;
        }

        public virtual object InitializeToken(CredentialToken credentialToken)
        {
            ModuleEntity app = Locate(credentialToken.Module);
            // The two names from the entry go in the same order as the assembly and type names in
            // InitializeSigninToken, and the credential token is the constructor argument.
            object obj = ReflectionUtilSingleton.Instance.CreateInstance(app.HandlerName, app.Handler, new object[] { credentialToken });
            if (obj != null)
            {
                ReflectionUtilSingleton.Instance.InvokeMethod(obj, "InitializeToken");
                // TokenName both picks the handler property to read and becomes the token's Name.
                // The cast throws if that property holds something that is not a BaseToken.
                object token = ReflectionUtilSingleton.Instance.GetPropertyValue(obj, app.TokenName);
                ((BaseToken)token).Name = app.TokenName;
                return token;
            }
            return null;
        }

        public SignInToken InitializeSigninToken(CredentialToken credentialToken)
        {
            object obj = ReflectionUtilSingleton.Instance.CreateInstance("Lorrerex.Solution.Shared", "Lorrerex.Solution.Shared.Handlers.BaseHandler", new object[] { credentialToken });
            if (obj != null)
            {
                // The cast assumes BaseHandler.InitializeSigninToken returns a SignInToken.
                SignInToken token = (SignInToken)ReflectionUtilSingleton.Instance.InvokeMethod(obj, "InitializeSigninToken");
                token.Name = "SignInToken";
                return token;
            }
            return null;
        }

        public SignInToken ReInitializeSigninToken(CredentialToken credentialToken, SignInToken signInToken)
        {
            // The passed token is filled in place from the System module's Token parameters, and
            // the same instance is returned.
            ParamHandler paramHandler = new ParamHandler(credentialToken);
            ParamParam paramParam = new ParamParam ()
            {
                Field = ParamParam.Fields .Token,
                Query =
                {
                    Module = "System"
                }
            };
            DataTable dt = paramHandler.Get(paramParam);
            dt.LoadToken(signInToken);
            return signInToken;
        }

        public void ProcessRedirect(string module)
        {
            // WebName serves as both the assembly name and the namespace root. For example,
            // WebName "Web" calls Web.Core.SolutionProcess.ProcessRedirect.
            string assembly = Locate(module).WebName;
            ReflectionUtilSingleton.Instance.InvokeMethod(assembly, assembly + ".Core.SolutionProcess", "ProcessRedirect");
        }

        public virtual string LoadDefaultPage(string module)
        {
            string assembly = Locate(module).WebName;
            string defaultPage = GetDefaultPage(module, assembly);
            return defaultPage;
        }

        public string GetDefaultPage(string module, string assembly)
        {
            ParamParam paramParam = new ParamParam()
            {
                Query =
                {
                    Module = module,
                    Code = "custom_key"
                }
            };
            ParamAdapter paramAdapter = new ParamAdapter(DbPointer);
            DataTable paramTable = paramAdapter.Open(paramParam);
            string customKey = "";
            if (paramTable.Rows.Count > 0)
            {
                // Only the first matching row is read, and its VALUE1 is trimmed.
                customKey = Extensions.ToTrim(paramTable.Rows[0]["VALUE1"]);
                if (!string.IsNullOrEmpty(customKey))
                {
                    // For example, assembly "Web" with custom key "K1" targets the type
                    // Web.K1.Core.SolutionProcess in assembly Web.K1.
                    string assembly2 = assembly + "." + customKey;
                    var custom = ReflectionUtilSingleton.Instance.InvokeMethodNull(assembly2, assembly2 + ".Core.SolutionProcess", "LoadDefaultPage");

                    // A null result from the custom assembly falls through to the standard
                    // assembly.
                    if (custom != null)
                        return custom.ToString();
                }
            }

            string result = string.Empty;
            object obj = ReflectionUtilSingleton.Instance.InvokeMethod(assembly, assembly + ".Core.SolutionProcess", "LoadDefaultPage");
            // A null result becomes an empty string.
            if (obj != null) result = obj.ToString();

            return result;
        }

        public virtual string LoadMobilePage(string module)
        {
            string assembly = Locate(module).WebName;
            string defaultPage = GetMobilePage(module, assembly);
            return defaultPage;
        }

        /// <summary>
        /// This mirrors GetDefaultPage step for step, but calls LoadMobilePage.
        /// </summary>
        public string GetMobilePage(string module, string assembly)
        {
            ParamParam paramParam = new ParamParam()
            {
                Query =
                {
                    Module = module,
                    Code = "custom_key"
                }
            };
            ParamAdapter paramAdapter = new ParamAdapter(DbPointer);
            DataTable paramTable = paramAdapter.Open(paramParam);
            string customKey = "";
            if (paramTable.Rows.Count > 0)
            {
                customKey = Extensions.ToTrim(paramTable.Rows[0]["VALUE1"]);
                if (!string.IsNullOrEmpty(customKey))
                {
                    string assembly2 = assembly + "." + customKey;
                    var custom = ReflectionUtilSingleton.Instance.InvokeMethodNull(assembly2, assembly2 + ".Core.SolutionProcess", "LoadMobilePage");

                    if (custom != null)
                        return custom.ToString();
                }
            }
            object obj = ReflectionUtilSingleton.Instance.InvokeMethod(assembly, assembly + ".Core.SolutionProcess", "LoadMobilePage");
            string result = "";
            if (obj != null) result =obj.ToString();

            return result;
        }

        public DataTable GetModules(bool isPayrollLogin = false, string company = "", bool isCrossSup = false)
        {
            ParamAdapter paramAdapter = new ParamAdapter(DbPointer);
            ParamParam paramParam = new ParamParam()
            {
                Query =
                {
                    Module = "Module",
                    Value1 = "T"
                },
                OrderBy = ParamParam.OrderBys.SortNo
            };
            // Starts from the Module parameter rows whose Value1 is "T", ordered by SortNo.
            DataTable dt = paramAdapter.Open(paramParam);

            DataView dv = dt.AsDataView();
            // For "En", rows with an empty or null CATEGORY are kept; for any other language, only
            // rows whose CATEGORY equals the language code are kept. If the filter matches
            // nothing, the unfiltered table is kept.
            dv.RowFilter = CredentialToken.Language == "En" ? "CATEGORY = '' or CATEGORY is null" : "CATEGORY = '" + CredentialToken.Language + "'";
            if (dv.Count > 0)
                dt = dv.ToTable();

            string disableModuleKey = IsMobile ? "DisableModuleInMobile" : "DisableModule";
            // The company-prefixed key is used only when it has a value. For example, company "C1"
            // on mobile tries "C1-DisableModuleInMobile" before "DisableModuleInMobile".
            if (!string.IsNullOrEmpty(Lorrerex.Misc.Utils.ConfigUtil.Key(company + "-" + disableModuleKey)))
                disableModuleKey = company + "-" + disableModuleKey;

            // Entries are split on commas without trimming, so they must match trimmed CODE values
            // exactly.
            List<string> disableModuleList = Lorrerex.Misc.Utils.ConfigUtil.Key(disableModuleKey).Split(new char[] { ',' }).ToList() as List<string>;
            string startModuleKey = Lorrerex.Misc.Utils.ConfigUtil.Key("StartModule");
            if (!string.IsNullOrEmpty(company) && !string.IsNullOrEmpty(Lorrerex.Misc.Utils.ConfigUtil.Key(company + "-StartModule")))
                startModuleKey = Lorrerex.Misc.Utils.ConfigUtil.Key(company + "-StartModule");
            // The start module comes from the global key, then the company-specific key if set,
            // and a PayrollLogin always forces "ePayroll".
            if (CredentialToken.LoginMethod == "PayrollLogin") startModuleKey = "ePayroll";
            bool startModuleAdded = false;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (startModuleKey == Extensions.ToTrim(dt.Rows[i]["CODE"]))
                    startModuleAdded = true;
            }
            if (!startModuleAdded)
            {
                if (!string.IsNullOrEmpty(startModuleKey))
                {
                    // The added row has only CODE set, and its other columns stay null.
                    DataRow row = dt.NewRow();
                    row["CODE"] = startModuleKey;
                    dt.Rows.Add(row);
                }
            }

            // Remove if in disablemodule. Remove if employee number is specific in value2 of module table
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // The disabled list runs after the start module is added, so a disabled start
                // module is still removed. Decrementing i makes the loop revisit the row that
                // shifted into this index.
                if (disableModuleList.Any(itm => Extensions.ToTrim(dt.Rows[i]["CODE"]) == itm))
                {
                    dt.Rows.RemoveAt(i);
                    i--;
                    continue;
                }

                string emp = Extensions.ToTrim(dt.Rows[i]["VALUE2"]);
                // A payroll login without an employee number skips the per-employee restriction.
                if (isPayrollLogin && string.IsNullOrEmpty(CredentialToken.EmpNo))
                    continue;

                // VALUE2 holds a query code. For non-admin users outside cross-supervisor mode,
                // the module stays only if EmpManager returns a row for that query and the user's
                // EmpNo. A new EmpManager is created for each restricted row.
                if (!isCrossSup && !string.IsNullOrEmpty(emp) && !CredentialToken.IsAdmin)
                {
                    EmpManager empManager = new EmpManager(CredentialToken);
                    BaseQueryItem queryItem = new BaseQueryItem()
                    {
                        QueryCode = emp,
                        Employees = CredentialToken.EmpNo
                    };
                    DataTable table = empManager.Get(queryItem);
                    if (table.Rows.Count == 0)
                    {
                        dt.Rows.RemoveAt(i);
                        i--;
                    }
                }
            }
            dt.AcceptChanges();
            // The ePayroll merge runs only for a payroll login when "ePayroll" is not in the
            // disabled list.
            if (isPayrollLogin && disableModuleList.All(itm => itm != "ePayroll"))
            {
                dt = new EPayrollManager(CredentialToken).GetModules(dt, CredentialToken.LoginId);
            }

            // The column is added after the ePayroll step, so rows returned by that step also get
            // custom keys.
            dt.Columns.Add("CUSTOM_KEY");
            ParamParam paramParam2 = new ParamParam()
            {
                Query =
                {
                    Module = "",
                    Code = "custom_key"
                },
                OrderBy = ParamParam.OrderBys.SortNo
            };
            DataTable paramTable = paramAdapter.Open(paramParam2);
            foreach (DataRow dr1 in paramTable.Rows)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Each custom_key row sets VALUE1 on the first module row whose CODE matches
                    // its MODULE. A later row in SortNo order for the same module overwrites an
                    // earlier one.
                    if (Extensions.ToTrim(dr["CODE"]) == Extensions.ToTrim(dr1["MODULE"]))
                    {
                        dr["CUSTOM_KEY"] = Extensions.ToTrim(dr1["VALUE1"]);
                        break;
                    }
                }
            }

            return dt;
        }
    }
}
