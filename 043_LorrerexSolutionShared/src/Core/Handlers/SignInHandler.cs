/*
 * Authenticates a sign-in request for employees, user-admin accounts, the ADMIN account and
 * applicants, then writes the signed-in identity into a SignInToken. TryLogin is the entry point.
 * It reloads the System parameters into Token, checks the stop switch and the IP allow-list, then
 * picks a route by login id and Param.Method. Each route first finds the person by login id,
 * Windows id, e-mail, IC number or a cross-company setup row, then checks a password, an LDAP bind
 * or an EPayrollManager result. The methods share state through the Param, Result and Token
 * fields, not arguments: lookups write EmpNo, LoginId and CrossCompany into Param for later
 * checks, so they must run in the order TryLogin uses. Failures raise a retry count, may set a
 * timed lock and are logged, and LoadDll can swap in a handler from another assembly with the same
 * Handler attribute value.
 */
using static Lorrerex.Shared.Resource.Messages;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Security.Cryptography;
using Lorrerex.Shared;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Misc.Utils;
using Lorrerex.Misc.Encryption;
using Lorrerex.Solution.Language;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Params.Querys;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.PayrollMerge;

using System.Globalization;
using Lorrerex.Solution.Shared.Interfaces;
using System.DirectoryServices.Protocols;
using System.Net;

namespace Lorrerex.Solution.Shared.Core.Handlers
{
    /// <summary>
    /// LoadDll reads this attribute value from the running type, and GetSignInHandler matches it
    /// against types in a custom assembly, so a replacement handler must carry the same string.
    /// </summary>
    [Handler("ISignInHandler")]
    public class SignInHandler : ISignInHandler
    {
        /// <summary>
        /// Request data and working state: the lookup methods write EmpNo, LoginId, CrossCompany
        /// and the profile fields here, later checks read them, and SetSignInToken copies them into
        /// Token.
        /// </summary>
        public SignInEntity.Param Param;
        /// <summary>
        /// Outcome handed back to the caller. IsLogin, Message and Code are set by whichever check
        /// ran last, and VerifyPayrollLogin may replace the whole object with a payroll manager's
        /// result.
        /// </summary>
        public SignInEntity.Result Result;

        /// <summary>
        /// The constructor sets this field, and TryLogin and TryApplicantLogin replace it with a
        /// token built from the company's System parameters, so anything read before that
        /// replacement comes from the caller's token.
        /// </summary>
        public SignInToken Token;

        /***************************************** Initiate Section *****************************************/
        #region Initiate

        public SignInHandler(SignInToken token)
        {
            Token = token;
            // Runs while Token is still the caller's token. TryLogin later reloads Token, and
            // LoadParamFromToken then reapplies the login id field from the reloaded settings.
            ReadConfiguration();
        }
        public string InvalidCredentialMessage
        {
            get
            {
                // Looks up the localized text under the culture named by Param.Language. The
                // CultureInfo constructor throws on a null or unknown culture name, so Language
                // must hold a valid name before any failure message is built.
                return Password.ResourceManager.GetString("InvalidCredential", new CultureInfo(Param.Language));                
            }
        }

        /// <summary>
        /// Checks whether the login id belongs to a user-admin account. On a hit it marks Param as
        /// a user, records the account's employee number and turns on IsUser2FA when the EMAIL
        /// column is not empty.
        /// </summary>
        private bool VerifyUserId()
        {
            // The check applies only when the UserAdmin setting is exactly "1". Otherwise it
            // returns false and TryLogin falls through to the employee route.
            if (Token.UserAdmin != "1") return false;

            AdminParam param = new AdminParam { Query = { UserId = Param.LoginId } };
            AdminHandler hdl = new AdminHandler(new CredentialToken { Company = Param.Company });
            DataTable dt = hdl.Get(param);
            if (dt.Rows.Count > 0)
            {
                Param.IsUser = true;
                Param.IsUser2FA = !string.IsNullOrEmpty(dt.Rows[0]["EMAIL"].ToTrim());
                Param.EmpNo = dt.Rows[0]["EMP_NO"].ToTrim();
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Reloads an employee by the EmpNo already held in Param, which a payroll manager may have
        /// set in VerifyPayrollLogin. Each grace-day value comes from the token, or from config
        /// when the token value is an empty string.
        /// </summary>
        protected DataTable GetEmployeeByEmpNo(string company)
        {
            string loginGraceDay = Token.LoginGraceDay != "" ? Token.LoginGraceDay : ConfigUtil.Key("LoginGraceDay");
            string loginGraceDay2 = Token.LoginGraceDay2 != "" ? Token.LoginGraceDay2 : ConfigUtil.Key("LoginGraceDay2");

            EmpHandler empHdl = new EmpHandler(new CredentialToken { Company = company, LoginGraceDay = loginGraceDay, LoginGraceDay2 = loginGraceDay2 });
            EmpParam empParam = new EmpParam { Field = EmpParam.Fields.Basic, Query = { EmpNo = Param.EmpNo } };
            DataTable dt = empHdl.Get(empParam);
            return GetEmployee(dt, empHdl);
        }

        /// <summary>
        /// Finds employees whose chosen login column matches Param.LoginId and whose termination
        /// date falls inside the grace period. It narrows duplicates by a boolean flag column, then
        /// drops inactive records through GetEmployee.
        /// </summary>
        private DataTable GetEmployeeByLoginId(string company, string language)
        {
            string loginGraceDay = Token.LoginGraceDay != "" ? Token.LoginGraceDay : ConfigUtil.Key("LoginGraceDay");
            string loginGraceDay2 = Token.LoginGraceDay2 != "" ? Token.LoginGraceDay2 : ConfigUtil.Key("LoginGraceDay2");

            string gracePeriodStart = Token.LoginGracePeriodStart != "" ? Token.LoginGracePeriodStart : ConfigUtil.Key("LoginGracePeriodStart");
            string gracePeriodEnd = Token.LoginGracePeriodEnd != "" ? Token.LoginGracePeriodEnd : ConfigUtil.Key("LoginGracePeriodEnd");

            CredentialToken token = new CredentialToken { Company = company, LoginGraceDay = loginGraceDay, LoginGraceDay2 = loginGraceDay2, Language = language };
            // A configured grace window overrides the day count. The "*" in each end is replaced
            // with a year: the current year in the end and last year in the start, so a window can
            // run across the new year.
            if (!string.IsNullOrEmpty(gracePeriodStart) && !string.IsNullOrEmpty(gracePeriodEnd))
            {
                // The override applies only while today is on or before the window end. Example:
                // if the start resolves to 40 days before today and GetDaysDiffer counts those 40
                // days, loginGraceDay becomes "-40" and the query keeps staff terminated within
                // the last 40 days.
                if (gracePeriodEnd.Replace("*", DateTime.Now.Year.ToString()).ToDate() >= DateTime.Now)
                {
                    loginGraceDay = "-" + DateUtil.GetDaysDiffer(gracePeriodStart.Replace("*", string.Format("{0}", DateTime.Now.Year - 1)).ToDate().Value, DateTime.Now.Date);
                    token.LoginGraceDay = loginGraceDay;
                }
            }
            EmpHandler empHdl = new EmpHandler(token);
            // Sets the column matched against the login id. Precedence: EMP_NO for
            // AdfServiceAppLogin, then Param.LoginIdField, then a company-prefixed key such as
            // "<company>-LoginIdField", then the global LoginIdField key, else EMP_NO.
            string loginIdField = "EMP_NO";
            if (Param.Method == "AdfServiceAppLogin")
            {
            }
            else if (!string.IsNullOrEmpty(Param.LoginIdField))
            {
                loginIdField = Param.LoginIdField;
            }
            else if (!string.IsNullOrEmpty(ConfigUtil.Key(company + "-LoginIdField")))
            {
                loginIdField = ConfigUtil.Key(company + "-LoginIdField");
            }
            else if (!string.IsNullOrEmpty(ConfigUtil.Key("LoginIdField")))
            {
                loginIdField = ConfigUtil.Key("LoginIdField");
            }
            // TerminationDate is today shifted by loginGraceDay days, so "-40" gives a date 40
            // days ago. Ordering by EmpNo fixes the row order that the duplicate handling below
            // depends on.
            EmpParam empParam = new EmpParam
            {
                Field = EmpParam.Fields.Basic,
                Query =
                {
                    LoginId = new KeyValuePair<string, string>(loginIdField, Param.LoginId),
                    NonCaseSensitive = Param.NonCaseSensitiveLogin,
                    TerminationDate = DateTime.Now.AddDays(loginGraceDay.ToDouble())
                },
                OrderBy = EmpParam.OrderBys.EmpNo
            };
            DataTable dt = empHdl.Get(empParam);
             // When more than one employee matches, each candidate's flag column is read from the
             // misc table. The column is LoginIdFieldIdentifier, or BOOLEAN10 when that setting is
             // empty, and dt is cut to the single row of a flagged employee.
             if (dt.Rows.Count > 1)
            {
                List<string> empNos = new List<string>();
                foreach (DataRow dr in dt.Rows) empNos.Add(dr["EMP_NO"].ToTrim());

                string boolField = !string.IsNullOrEmpty(Token.LoginIdFieldIdentifier) ? Token.LoginIdFieldIdentifier : "BOOLEAN10";
                EmpMiscParam emParam = new EmpMiscParam
                {
                    Field = EmpMiscParam.Fields.Custom,
                    Column = { CustomField = "EMP_NO, " + boolField },
                    Query = { InEmpNo = empNos },
                    OrderBy = EmpMiscParam.OrderBys.EmpNo
                };
                DataTable dtMisc = new EmpMiscHandler(new CredentialToken { Company = company }).Get(emParam);
                // After dt becomes a one-row table, a later flagged row only matches if it has the
                // same EMP_NO, so the first flagged employee in EMP_NO order wins. With no flag
                // set, dt keeps all its rows.
                foreach (DataRow dr in dtMisc.Rows)
                {
                    if (dr[boolField].ToBoolean())
                    {
                        foreach (DataRow dr2 in dt.Rows)
                        {
                            if (dr2["EMP_NO"].ToTrim() == dr["EMP_NO"].ToTrim())
                            {
                                // Clone copies only the schema and ImportRow adds the one matching
                                // row, so the result keeps every column of the employee query.
                                DataTable temp = dt.Clone();
                                temp.ImportRow(dr2);
                                dt = temp;
                                break;
                            }
                        }
                    }
                }
            }
            return GetEmployee(dt, empHdl);
        }

        /// <summary>
        /// Finds the employee whose Windows id equals the given id, and follows the
        /// case-insensitive login setting.
        /// </summary>
        private DataTable GetEmployeeByWinId(string company, string id)
        {
            string loginGraceDay = Token.LoginGraceDay != "" ? Token.LoginGraceDay : ConfigUtil.Key("LoginGraceDay");
            string loginGraceDay2 = Token.LoginGraceDay2 != "" ? Token.LoginGraceDay2 : ConfigUtil.Key("LoginGraceDay2");

            EmpHandler empHdl = new EmpHandler(new CredentialToken { Company = company, LoginGraceDay = loginGraceDay, LoginGraceDay2 = loginGraceDay2 });
            EmpParam empParam = new EmpParam
            {
                Field = EmpParam.Fields.Basic,
                Query =
                {
                    WinId = id,
                    NonCaseSensitive = Param.NonCaseSensitiveLogin
                }
            };
            DataTable dt = empHdl.Get(empParam);
            return GetEmployee(dt, empHdl);
        }

        /// <summary>
        /// Looks up the ADFS identity as an employee number in the requested company.
        /// </summary>
        private DataTable GetEmployeeByAdfs(string company, string id)
        {
            string loginGraceDay = Token.LoginGraceDay != "" ? Token.LoginGraceDay : ConfigUtil.Key("LoginGraceDay");
            string loginGraceDay2 = Token.LoginGraceDay2 != "" ? Token.LoginGraceDay2 : ConfigUtil.Key("LoginGraceDay2");

            EmpHandler empHdl = new EmpHandler(new CredentialToken { Company = company, LoginGraceDay = loginGraceDay, LoginGraceDay2 = loginGraceDay2 });

            EmpParam empParam = new EmpParam
            {
                Field = EmpParam.Fields.Basic,
                Query =
                {
                    EmpNo = id,
                    NonCaseSensitive = Param.NonCaseSensitiveLogin
                }
            };
            DataTable dt = empHdl.Get(empParam);
            // If that finds nothing, a setup row for the same employee number may name another
            // company in EMPCOM, and the same query is run again there.
            if (dt.Rows.Count == 0)
            {
                SetupParam setupParam = new SetupParam
                {
                    Query =
                    {
                        EmpNo = id
                    }
                };
                DataTable setupDt = new SetupHandler(new CredentialToken { Company = company }).Get(setupParam);
                if (setupDt.Rows.Count > 0)
                {
                    string empCom = setupDt.Rows[0]["EMPCOM"].ToTrim();
                    // The handler is rebuilt for EMPCOM, so GetEmployee below converts the rows
                    // with the handler of the company they came from.
                    empHdl = new EmpHandler(new CredentialToken { Company = empCom, LoginGraceDay = loginGraceDay, LoginGraceDay2 = loginGraceDay2 });

                    dt = empHdl.Get(empParam);
                }
            }
            return GetEmployee(dt, empHdl);
        }

        /// <summary>
        /// Matches the SingPass identity against the employee IC number column.
        /// </summary>
        private DataTable GetEmployeeBySingPass(string company, string id)
        {
            string loginGraceDay = Token.LoginGraceDay != "" ? Token.LoginGraceDay : ConfigUtil.Key("LoginGraceDay");
            string loginGraceDay2 = Token.LoginGraceDay2 != "" ? Token.LoginGraceDay2 : ConfigUtil.Key("LoginGraceDay2");

            EmpHandler empHdl = new EmpHandler(new CredentialToken { Company = company, LoginGraceDay = loginGraceDay, LoginGraceDay2 = loginGraceDay2 });
            EmpParam empParam = new EmpParam
            {
                Field = EmpParam.Fields.Basic,
                Query =
                {
                    IcNo = id,
                    NonCaseSensitive = Param.NonCaseSensitiveLogin
                }
            };
            DataTable dt = empHdl.Get(empParam);
            return GetEmployee(dt, empHdl);
        }

        private DataTable GetEmployeeByEmail(string company, string id, string emailDomain)
        {
            string loginGraceDay = Token.LoginGraceDay != "" ? Token.LoginGraceDay : ConfigUtil.Key("LoginGraceDay");
            string loginGraceDay2 = Token.LoginGraceDay2 != "" ? Token.LoginGraceDay2 : ConfigUtil.Key("LoginGraceDay2");

            EmpHandler empHdl = new EmpHandler(new CredentialToken { Company = company, LoginGraceDay = loginGraceDay, LoginGraceDay2 = loginGraceDay2 });
            EmpParam empParam = new EmpParam
            {
                Field = EmpParam.Fields.Basic,
                Query =
                {
                    Email = id + "@" + emailDomain,
                    NonCaseSensitive = true
                }
            };
            DataTable dt = empHdl.Get(empParam);
            return GetEmployee(dt, empHdl);
        }

        /// <summary>
        /// Removes inactive employees. With several rows, each entity from ToEntities is paired
        /// with the row at the same position. With one row, the whole table is kept or swapped for
        /// an empty clone, depending on that entity's Active flag.
        /// </summary>
        private DataTable GetEmployee(DataTable dt, EmpHandler hdl)
        {
            if (dt.Rows.Count > 1)
            {
                DataTable temp = dt.Clone();
                IEnumerable<EmpEntity> entities = hdl.ToEntities(dt);
                // The same index i picks both the entity and the row in dt.Rows, and that is what
                // ties each Active flag to its row.
                for (int i = 0; i < entities.Count(); i++)
                {
                    if (entities.ElementAt(i).Active)
                        temp.ImportRow(dt.Rows[i]);
                }
                return temp;
            }
            else
            {
                EmpEntity entity = hdl.ToEntity(dt);
                // An empty clone keeps the column schema, so callers can still read Rows.Count as
                // zero and index columns safely.
                return entity.Active ? dt : dt.Clone();
            }
        }

        /// <summary>
        /// Looks up a user-admin account by Windows id and returns an empty table when user admin
        /// is off. On a hit it sets IsUser and EmpNo and replaces Param.LoginId with the account's
        /// USER_ID, and GetCredential later uses these to issue an admin token.
        /// </summary>
        private DataTable GetUserByWinId(string id)
        {
            if (Token.UserAdmin != "1") return new DataTable();

            AdminParam param = new AdminParam { Query = { WinId = id } };
            AdminHandler hdl = new AdminHandler(new CredentialToken { Company = Param.Company });
            DataTable dt = hdl.Get(param);
            if (dt.Rows.Count > 0)
            {
                Param.IsUser = true;
                Param.LoginId = dt.Rows[0]["USER_ID"].ToTrim();
                Param.EmpNo = dt.Rows[0]["EMP_NO"].ToTrim();
            }
            return dt;
        }

        /// <summary>
        /// Works like GetUserByWinId but is keyed on the user id. VerifyLoginId uses it for ADFS
        /// logins that match no employee.
        /// </summary>
        private DataTable GetUserByUserId(string id)
        {
            if (Token.UserAdmin != "1") return new DataTable();

            AdminParam param = new AdminParam { Query = { UserId = id } };
            AdminHandler hdl = new AdminHandler(new CredentialToken { Company = Param.Company });
            DataTable dt = hdl.Get(param);
            if (dt.Rows.Count > 0)
            {
                Param.IsUser = true;
                Param.LoginId = dt.Rows[0]["USER_ID"].ToTrim();
                Param.EmpNo = dt.Rows[0]["EMP_NO"].ToTrim();
            }
            return dt;
        }

        /// <summary>
        /// Treats the ADFS identity as the ADMIN account when it equals VALUE2 of the System
        /// parameter mail_by_adm. A hit comes back as a one-row table with EMPID "ADMIN", so
        /// callers only need to check the row count.
        /// </summary>
        private DataTable GetAdminByAdfs(string company, string id)
        {
            ParamParam paraParam = new ParamParam { Query = { Code = "mail_by_adm", Module = "System" } };
            ParamHandler paraHdl = new ParamHandler(new CredentialToken { Company = company });
            DataTable paraDt = paraHdl.Get(paraParam);

            DataTable dt = new DataTable();
            if (paraDt.Rows.Count > 0)
            {
                if (paraDt.Rows[0]["VALUE2"].ToTrim() == id)
                {
                    dt.Columns.Add("EMPID");
                    DataRow dr = dt.NewRow();
                    dr["EMPID"] = "ADMIN";
                    dt.Rows.Add(dr);
                }
            }
            return dt;
        }

        /// <summary>
        /// Reads the parameter rows of a module in the token field layout. TryLogin and
        /// TryApplicantLogin pass module "System" with code null and turn the table into a
        /// SignInToken.
        /// </summary>
        private DataTable GetParams(string company, string module, string code = null)
        {
            ParamHandler hdl = new ParamHandler(new CredentialToken { Company = company });
            ParamParam param = new ParamParam { Field = ParamParam.Fields.Token, Query = { Module = module, Code = code } };

            return hdl.Get(param);
        }
        #endregion

        /***************************************** SignIn Handler Section *****************************************/
        #region SignInHandler

        public bool StopApplication()
        {
            // StopApp is copied into Param before any early return, so Param gets it on every
            // path, ADMIN included.
            Param.AppIsStopped = Token.StopApp;
            bool stopTimesApp = Token.StopApp == "1" || Token.StopApp == "2";
            // Order of the checks: ADMIN always gets through, and the three payroll methods get
            // through only when StopApp is "2". For everyone else a value of "1" or "2" stops the
            // login.
            if (Param.LoginId.ToUpper() == "ADMIN") return false;
            else if (Param.Method == "PayrollLogin" && Token.StopApp == "2") return false;
            else if (Param.Method == "AdAuthenticatePayrollLogin" && Token.StopApp == "2") return false;
            else if (Param.Method == "AdfServicePayrollLogin" && Token.StopApp == "2") return false;
            else if (stopTimesApp)
            {
                // Uses StopAppMsg when it is set, otherwise the maintenance text from the Alert
                // resources.
                Result.Message = !string.IsNullOrEmpty(Token.StopAppMsg) ? Token.StopAppMsg : Alert.MaintenanceMode;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies per-company settings from the freshly loaded Token into Param. It must run after
        /// TryLogin reloads Token, and its TwoFactorRegister value feeds the MFA check in
        /// VerifyInputPwd.
        /// </summary>
        public void LoadParamFromToken()
        {
            Param.CustomKey = Token.CustomKey;
            if (!string.IsNullOrEmpty(Token.LoginIdField)) Param.LoginIdField = Token.LoginIdField;
            Param.TwoFactorRegister = !string.IsNullOrEmpty(Token.TwoFactorRegister) ? Token.TwoFactorRegister : ConfigUtil.Key("2FARegister");
        }
        

        /// <summary>
        /// Sets login defaults from config and the current token. The constructor calls it, so
        /// Param.Method, Company and LoginId must already hold the request values for the Link,
        /// quote and company-key rules to take effect.
        /// </summary>
        public void ReadConfiguration()
        {
            Param.NonCaseSensitiveLogin = ConfigUtil.Key("NonCaseSensitiveLogin") == "1";
            // Precedence for the login id column: the config LoginIdField, else EMP_NO. A token
            // value overrides that, and the Link method always uses EMP_NO.
            Param.LoginIdField = string.IsNullOrEmpty(ConfigUtil.Key("LoginIdField")) ? "EMP_NO" : ConfigUtil.Key("LoginIdField");
            if (!string.IsNullOrEmpty(Token.LoginIdField)) Param.LoginIdField = Token.LoginIdField;
            if (Param.Method == "Link") Param.LoginIdField = "EMP_NO";
            // Each single quote is doubled, so O'Neil becomes O''Neil. Every later lookup and
            // comparison works with this doubled form.
            if (!string.IsNullOrEmpty(Param.LoginId)) Param.LoginId = Param.LoginId.Replace("'", "''");

            // Defaults are 5 attempts and 30 minutes. A company-prefixed key such as
            // "<company>-FailRetryMax" replaces the global value when it is not empty.
            Param.FailRetryMax = !string.IsNullOrEmpty(ConfigUtil.Key("FailRetryMax")) ? ConfigUtil.Key("FailRetryMax") : "5";
            Param.FailRetryInterval = !string.IsNullOrEmpty(ConfigUtil.Key("FailRetryInterval")) ? ConfigUtil.Key("FailRetryInterval") : "30";
            if (ConfigUtil.Key(Param.Company + "-FailRetryMax") != "") Param.FailRetryMax = ConfigUtil.Key(Param.Company + "-FailRetryMax");
            if (ConfigUtil.Key(Param.Company + "-FailRetryInterval") != "") Param.FailRetryInterval = ConfigUtil.Key(Param.Company + "-FailRetryInterval");
        }

        /// <summary>
        /// For the AdfService method, the identifier must match the mail_by_adm parameter through
        /// GetAdminByAdfs. For every other method it returns true without a lookup.
        /// </summary>
        public bool VerifyAdmin(string identifier)
        {
            if (Param.Method == "AdfService")
            {
                DataTable dt = GetAdminByAdfs(Param.Company, identifier);
                if (dt.Rows.Count > 0) return true;
            }
            else
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks the ADMIN account in three steps: the lock on its password record, the method
        /// rules, then the password. The password is checked against adm_p VALUE2, or against the
        /// MASTEREL field of the payroll parameters for Param.Year when adm_p is missing.
        /// </summary>
        private bool VerifyAdminPwd()
        {
            Result.IsLogin = false;
            IntPassHandler hdl = new IntPassHandler(new CredentialToken { Company = Param.Company });
            IntPassParam param = new IntPassParam
            {
                Field = IntPassParam.Fields.Basic,
                Query =
                {
                    Field = "ID",
                    FieldValue = Param.LoginId,
                    NonCaseSensitive = Param.NonCaseSensitiveLogin
                }
            };
            // With case-insensitive login the id is also upper-cased before the query, in addition
            // to the NonCaseSensitive flag.
            if (Param.NonCaseSensitiveLogin) param.Query.FieldValue = param.Query.FieldValue.ToUpper();
            DataTable dt = hdl.Get(param);
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                // The MFA flag is stored before the lock and password checks, so Param holds it
                // even when the login fails.
                Param.TwoFactor = dr["MFA"].ToTrim();

                // A lock time in the future blocks the login with code PwdIsLock. A past or empty
                // LOCK_DATETIME lets the checks continue.
                if (!string.IsNullOrEmpty(dr["LOCK_DATETIME"].ToTrim()))
                {
                    DateTime lockDtm = dr["LOCK_DATETIME"].ToDateTime();

                    if (lockDtm >= DateTime.Now)
                    {
                        Result.IsLogin = false;
                        Result.Code = "PwdIsLock";
                        Result.Message = "User Id has been locked, please contact administrator.";
                        return Result.IsLogin;
                    }
                }
            }
            // The AppLogin and PayrollLogin methods never accept ADMIN here. AppLogin gets the
            // localized message and PayrollLogin a fixed English one.
            if (Param.Method == "AppLogin")
            {
                Result.Message = InvalidCredentialMessage;
                return false;
            }
            else if (Param.Method == "PayrollLogin")
            {
                Result.Message = "User Id or password is invalid.";
                return Result.IsLogin;
            }
            else
            {
                string p = string.Empty;
                ParamHandler paraHdl = new ParamHandler(new CredentialToken { Company = Param.Company });
                ParamParam paraParam = new ParamParam { Query = { InCode = new List<string> { "adm_p", "mail_by_adm" }, Module = "System" } };
                DataTable paraDt = paraHdl.Get(paraParam);

                // RowFilter splits the single parameter query into its two codes. A mail_by_adm
                // VALUE3 of "1" rejects any password-based ADMIN login.
                DataView dv = new DataView(paraDt) { RowFilter = string.Format("CODE='{0}'", "mail_by_adm") };
                if (dv.Count > 0)
                {
                    if (dv[0]["VALUE3"].ToTrim() == "1")
                    {
                        Result.Message = "Invalid Login Method.";
                        return Result.IsLogin;
                    }
                }

                DataView dv2 = new DataView(paraDt) { RowFilter = string.Format("CODE='{0}'", "adm_p") };
                if (dv2.Count > 0)
                {
                    p = dv2[0]["VALUE2"].ToTrim();
                }
                else
                {
                    PayPara1Handler ppHdl = new PayPara1Handler(new CredentialToken { Company = Param.Company });
                    DataTable ppDt = ppHdl.Get(Param.Year);
                    if (ppDt.Rows.Count > 0) p = ppDt.Rows[0]["MASTEREL"].ToTrim();
                }

                // An empty stored value matches no password, so IsLogin stays false.
                if (!string.IsNullOrEmpty(p))
                {
                    // With PwdEncrypt "1" or "2", the stored value may be the Rijndael form, the
                    // AES form or the raw text of the typed password, and any one match is enough.
                    // With any other setting only a raw-text match counts.
                    if (Token.PwdEncrypt == "1" || Token.PwdEncrypt == "2")
                    {
                        string rbEnc = new RijndaelEncrypt().Encrypting(Param.Pwd);
                        string aesEnc = EncryptUtil.AesEncrypt(Param.Pwd);

                        if (p == rbEnc) { Result.IsLogin = true;}
                        if (p == aesEnc) { Result.IsLogin = true;}
                        if (p == Param.Pwd) { Result.IsLogin = true;}
                    }
                    else
                    {
                        if (p == Param.Pwd) { Result.IsLogin = true; }
                    }
                }
                if (!Result.IsLogin) Result.Message = InvalidCredentialMessage;
                return Result.IsLogin;
            }
        }

        /// <summary>
        /// Checks the password of a user-admin account against its password record, read from
        /// CrossCompany when that is set. An empty password fails at once without a lookup.
        /// </summary>
        public bool VerifyUserPwd()
        {
            Result.IsLogin = false;
            if (string.IsNullOrEmpty(Param.Pwd))
            {
                Result.Message = InvalidCredentialMessage;
                return false;
            }

            string company = !string.IsNullOrEmpty(Param.CrossCompany) ? Param.CrossCompany : Param.Company;
            IntPassHandler hdl = new IntPassHandler(new CredentialToken { Company = company });
            IntPassParam param = new IntPassParam
            {
                Field = IntPassParam.Fields.Basic,
                Query =
                {
                    Field = "ID",
                    FieldValue = Param.LoginId,
                    NonCaseSensitive = Param.NonCaseSensitiveLogin
                }
            };
            if (Param.NonCaseSensitiveLogin) param.Query.FieldValue = param.Query.FieldValue.ToUpper();
            DataTable dt = hdl.Get(param);

            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                if (!string.IsNullOrEmpty(dr["LOCK_DATETIME"].ToTrim()))
                {
                    DateTime lockDtm = dr["LOCK_DATETIME"].ToDateTime();

                    if (lockDtm >= DateTime.Now)
                    {
                        Result.IsLogin = false;
                        Result.Code = "PwdIsLock";
                        Result.Message = "User Id has been locked, please contact administrator.";
                        return Result.IsLogin;
                    }
                }
                // PASSWORD is compared in turn with the Rijndael form, the AES form and the raw
                // input. CHANGE_DATE and LAST_LOGIN_DATETIME are kept in Param for SetSignInToken
                // whatever the outcome.
                string pwd = dr["PASSWORD"].ToTrim();
                Param.PwdChangeDate = dr["CHANGE_DATE"].ToDateTimeNull();
                Param.LastLoginDateTime = dr["LAST_LOGIN_DATETIME"].ToDateTimeNull();
                string rbEnc = new RijndaelEncrypt().Encrypting(Param.Pwd);
                string aesEnc = EncryptUtil.AesEncrypt(Param.Pwd);

                string rbEnc2 = new RijndaelEncrypt().Encrypting(Param.Pwd);
                string aesEnc2 = EncryptUtil.AesEncrypt(Param.Pwd);

                if (pwd == rbEnc) { Result.IsLogin = true; }
                else if (pwd == aesEnc) { Result.IsLogin = true; }
                else if (pwd == Param.Pwd) { Result.IsLogin = true; }
            }
            if (!Result.IsLogin) Result.Message = InvalidCredentialMessage;
            return Result.IsLogin;
        }

        /// <summary>
        /// Works out who is signing in and loads the employee profile into Param. The payroll
        /// methods return true here because VerifyPayrollLogin identifies them.
        /// </summary>
        public bool VerifyLoginId()
        {
            if (Param.Method == "PayrollLogin") return true;
            else if (Param.Method == "AdAuthenticatePayrollLogin") return true;
            else if (Param.Method == "AdfServicePayrollLogin") return true;
            else if (Param.Method == "SingPassPayrollLogin") return true;

            Result.IsLogin = false;
            DataTable dt = null;
            // AdSignOn matches the Windows id as an employee, and on a hit the login id becomes
            // the Windows id. Otherwise a user-admin account with that Windows id returns true at
            // once and skips the profile load.
            if (Param.Method == "AdSignOn")
            {
                dt = GetEmployeeByWinId(Param.Company, Param.WinId);
                if (dt.Rows.Count > 0) Param.LoginId = Param.WinId;
                else if (Token.UserAdmin == "1")
                {
                    dt = GetUserByWinId(Param.WinId);
                    if (dt.Rows.Count > 0) return true;
                }
            }
            else if (Param.Method == "AdfService")
            {
                // AdfService continues to the profile load below when an employee matches. With no
                // match, a user-admin account with that user id returns true at once.
                dt = GetEmployeeByAdfs(Param.Company, Param.LoginId);
                if (dt.Rows.Count > 0)
                {
                }
                else if (Token.UserAdmin == "1")
                {
                    dt = GetUserByUserId(Param.LoginId);
                    if (dt.Rows.Count > 0) return true;
                }
            }
            else if (Param.Method == "SingPass")
            {
                // SingPass needs exactly one active employee with that IC number. Zero or several
                // matches end with the not-authorised message.
                dt = GetEmployeeBySingPass(Param.Company, Param.LoginId);
                if (dt.Rows.Count != 1)
                {
                    Result.Message = "You are not authorised to access TIMES applications. Please contact your system administrator.";
                    return Result.IsLogin;
                }
                    
            }
            else if (Param.Method == "AdAuthenticate")
            {
                // AdAuthenticate first binds to the directory with the typed credentials, and only
                // a successful bind leads to the employee lookup. The lookup is by e-mail when
                // AdEmailDomain is set, otherwise by Windows id, and a failed bind leaves dt null.
                if (AdAuthenticate())
                {
                    if (!string.IsNullOrEmpty(Param.AdEmailDomain))
                        dt = GetEmployeeByEmail(Param.Company, Param.LoginId, Param.AdEmailDomain);
                    else
                        dt = GetEmployeeByWinId(Param.Company, Param.LoginId);
                }
            }
            else if (Param.Method == "LoginPage" && ConfigUtil.Key("ADFService") == "1" && !string.IsNullOrEmpty(ConfigUtil.Key(Param.Company + "-ADFSUrl"))) 
            { }
            else
            {
                // Default route: look up by login id. When nothing matches in this company, a
                // setup row that points to another company is tried.
                dt = GetEmployeeByLoginId(Param.Company, Param.Language);
                if (dt.Rows.Count == 0)
                {
                    SetupHandler hdl = new SetupHandler(new CredentialToken { Company = Param.Company });
                    SetupParam param = new SetupParam
                    {
                        Query = 
                        {
                            NonCaseSensitive = Param.NonCaseSensitiveLogin
                        }
                    };

                    // With a custom login column, the setup row is searched by employee number and
                    // login id. With EMP_NO, the login id itself is the employee number, and
                    // NotEmpCompany leaves the current company out of the search.
                    if (Param.LoginIdField != "EMP_NO")
                    {
                        param.Query.EmpNo = Param.EmpNo;
                        param.Query.LoginId = Param.LoginId;
                    }
                    else param.Query.EmpNo = Param.LoginId;

                    param.Query.NotEmpCompany = Param.Company;
                    DataTable dt2 = hdl.Get(param);
                    if (dt2.Rows.Count > 0)
                    {
                        // The login id is rewritten to the id used in the other company:
                        // REPLACED_USER, or EMPID for EMP_NO logins. CrossCompany then points the
                        // password checks and the token at that company.
                        Param.LoginId = Param.LoginIdField != "EMP_NO" ? dt2.Rows[0]["REPLACED_USER"].ToTrim() : dt2.Rows[0]["EMPID"].ToTrim();
                        Param.CrossCompany = dt2.Rows[0]["EMPCOM"].ToTrim();

                        if (!string.IsNullOrEmpty(Param.CrossCompany))
                            dt = GetEmployeeByLoginId(Param.CrossCompany, Param.Language);
                    }
                }
                else if (dt.Rows.Count > 1)
                {
                    //duplicate user id
                    List<string> empNos = new List<string>();
                    // Uses the same flag narrowing as GetEmployeeByLoginId, but always on
                    // BOOLEAN10. The filter runs on the current dt, so after the first flagged
                    // match dt holds one row and later flags only match that same EMP_NO.
                    foreach (DataRow dr in dt.Rows) empNos.Add(dr["EMP_NO"].ToTrim());
                    EmpMiscParam emParam = new EmpMiscParam
                    {
                        Field = EmpMiscParam.Fields.Custom,
                        Query = { InEmpNo = empNos },
                        Column = { CustomField = "EMP_NO, BOOLEAN10" },
                        OrderBy = EmpMiscParam.OrderBys.EmpNo
                    };
                    DataTable dtMisc = new EmpMiscHandler(new CredentialToken { Company = Param.Company }).Get(emParam);
                    foreach (DataRow dr in dtMisc.Rows)
                    {
                        string empNo = dr["EMP_NO"].ToTrim();
                        bool allowLogin = dr["BOOLEAN10"].ToBoolean();
                        if (allowLogin)
                        {
                            DataView dv = dt.AsDataView();
                            dv.RowFilter = "EMP_NO='" + empNo + "'";
                            if (dv.Count > 0)
                            {
                                dt = dv.ToTable();
                            }
                        }
                    }
                }
            }
            // dt stays null for the LoginPage method when ADFS is set up for the company, and
            // after a failed directory bind. Both cases skip this block and end with IsLogin
            // false.
            if (dt != null)
            {
                // Zero rows gives the localized invalid-credential message and more than one gives
                // the fixed "Duplicate User Id." text. Only exactly one row signs the person in.
                if (dt.Rows.Count == 0)
                {
                    Result.Message = InvalidCredentialMessage;                   
                    return Result.IsLogin;
                }
                else if (dt.Rows.Count > 1)
                {
                    Result.Message = "Duplicate User Id.";
                    return Result.IsLogin;
                }
                else if (dt.Rows.Count == 1)
                {
                    Result.IsLogin = true;
                    DataRow dr = dt.Rows[0];
                    // Copies the profile columns into Param for GetCredential and SetSignInToken
                    // to use.
                    Param.EmpNo = dr["EMP_NO"].ToTrim();
                    Param.EmpName = dr["EMP_NAME"].ToTrim();
                    Param.EmpAlias = dr["EMP_ALIAS"].ToTrim();
                    Param.IcNo = dr["NEW_IC"].ToTrim();
                    Param.PassportNo = dr["PASSPORT_NO"].ToTrim();
                    Param.Dob = dr["DOB"].ToTrim();
                    Param.EmpHiredDate = dr["HIRED_DATE"].ToTrim();
                    Param.EmpEmail = dr["EMAIL_AC_NO"].ToTrim();
                    Param.EmpCompany = dr["COMPANY_CODE"].ToTrim();
                    Param.EmpDivision = dr["DIVISION_CODE"].ToTrim();
                    Param.EmpSection = dr["SECTION_CODE"].ToTrim();
                    Param.EmpDepartment = dr["DEPARTMENT_CODE"].ToTrim();
                    Param.EmpCategory = dr["CATEGORY_CODE"].ToTrim();
                    Param.EmpCostCentre = dr["COST_CENTRE_CODE"].ToTrim();
                    Param.EmpOccupation = dr["OCCUPATION_CODE"].ToTrim();
                    // EmpField collects every column whose name ends in "_CODE", such as
                    // DIVISION_CODE or COST_CENTRE_CODE, and stores DBNull as an empty string.
                    Param.EmpField = new Dictionary<string, string>();
                    foreach (DataColumn dc in dt.Columns)
                    {
                        if (dc.ColumnName.EndsWith("_CODE"))
                            Param.EmpField[dc.ColumnName] = dr[dc.ColumnName] != DBNull.Value ? dr[dc.ColumnName].ToTrim() : string.Empty;
                    }
                }
            }
            // The paths that return earlier set their own messages. A failure that reaches this
            // line comes from a path that left dt null, and it gets the invalid-credential text.
            if (!Result.IsLogin) Result.Message = InvalidCredentialMessage;
            return Result.IsLogin;
        }

        
        /// <summary>
        /// Runs only for the four payroll methods and returns true for any other method, so
        /// TryLogin can call it every time. It lets EPayrollManager authenticate, checks the lock
        /// on the password record, then loads the employee by the EmpNo the manager may have
        /// written into Param through the ref argument.
        /// </summary>
        public virtual bool VerifyPayrollLogin()
        {
            if (Param.Method != "PayrollLogin" && Param.Method != "AdAuthenticatePayrollLogin" && 
                Param.Method != "AdfServicePayrollLogin" && Param.Method != "SingPassPayrollLogin") return true;
            Result.IsLogin = false;
            EPayrollManager man = new EPayrollManager(new CredentialToken { Company = Param.Company });
            // For PayrollLogin, the manager's result replaces Result entirely before the lock
            // check runs.
            if (Param.Method == "PayrollLogin")
                Result = man.TryPayrollLogin(ref Param);

            IntPassHandler hdl = new IntPassHandler(new CredentialToken { Company = Param.Company });
            IntPassParam param = new IntPassParam
            {
                Field = IntPassParam.Fields.Basic,
                Query =
                {
                    Field = "ID",
                    FieldValue = Param.LoginId,
                    NonCaseSensitive = Param.NonCaseSensitiveLogin
                }
            };
            // The MFA flag and the lock state come from the password record keyed on LoginId.
            DataTable dt = hdl.Get(param);
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                Param.TwoFactor = dr["MFA"].ToTrim();

                if (!string.IsNullOrEmpty(dr["LOCK_DATETIME"].ToTrim()))
                {
                    DateTime lockDtm = dr["LOCK_DATETIME"].ToDateTime();


                    if (lockDtm >= DateTime.Now)
                    {
                        Result.Code = "PwdIsLock";
                        Result.Message = "User Id has been locked, please contact administrator.";
                        Result.IsLogin = false;
                        return Result.IsLogin;
                    }
                }
            }

            // The directory, ADFS and SingPass variants replace Result with the manager's outcome
            // after the lock check. AdAuthenticatePayrollLogin calls the manager only after a
            // successful bind.
            if (Param.Method == "AdAuthenticatePayrollLogin")
            {
                if (AdAuthenticate())
                    Result = man.TryAdAuthenticateLogin(ref Param);
            }
            else if (Param.Method == "AdfServicePayrollLogin") Result = man.TryAdfsLogin(ref Param);
            else if (Param.Method == "SingPassPayrollLogin") Result = man.TrySingPassLogin(ref Param);


            // With no EmpNo, the manager's IsLogin is the final answer. With one, dt is reused for
            // the employee lookup.
            if (!string.IsNullOrEmpty(Param.EmpNo)) dt = GetEmployeeByEmpNo(Param.Company);
            else
                return Result.IsLogin;

            // Any employee row found marks the login as successful and loads the profile the same
            // way VerifyLoginId does.
            if (dt != null && dt.Rows.Count > 0)
            {
                Result.IsLogin = true;
                DataRow dr = dt.Rows[0];

                Param.EmpNo = dr["EMP_NO"].ToTrim();
                Param.EmpName = dr["EMP_NAME"].ToTrim();
                Param.EmpAlias = dr["EMP_ALIAS"].ToTrim();
                Param.IcNo = dr["NEW_IC"].ToTrim();
                Param.PassportNo = dr["PASSPORT_NO"].ToTrim();
                Param.Dob = dr["DOB"].ToTrim();
                Param.EmpHiredDate = dr["HIRED_DATE"].ToTrim();
                Param.EmpEmail = dr["EMAIL_AC_NO"].ToTrim();
                Param.EmpCompany = dr["COMPANY_CODE"].ToTrim();
                Param.EmpDivision = dr["DIVISION_CODE"].ToTrim();
                Param.EmpSection = dr["SECTION_CODE"].ToTrim();
                Param.EmpDepartment = dr["DEPARTMENT_CODE"].ToTrim();
                Param.EmpCategory = dr["CATEGORY_CODE"].ToTrim();
                Param.EmpCostCentre = dr["COST_CENTRE_CODE"].ToTrim();
                Param.EmpOccupation = dr["OCCUPATION_CODE"].ToTrim();
                Param.EmpField = new Dictionary<string, string>();
                foreach (DataColumn dc in dt.Columns)
                {
                    if (dc.ColumnName.EndsWith("_CODE"))
                        Param.EmpField[dc.ColumnName] = dr[dc.ColumnName] != DBNull.Value ? dr[dc.ColumnName].ToTrim() : string.Empty;
                }
            }
            if (!Result.IsLogin) Result.Message = InvalidCredentialMessage;
            return Result.IsLogin;
        }

        /// <summary>
        /// Applicants sign in by e-mail. The id is upper-cased, only activated applicants are
        /// searched, and the stored PASSWORD must equal the AES form of the input, with no raw-text
        /// comparison.
        /// </summary>
        public bool VerifyApplicant()
        {
            Result.IsLogin = false;
            ApplicantParam param = new ApplicantParam { Query = { Email1 = Param.LoginId.ToUpper(), OnlyActivatedapplicant = true } };
            ApplicantHandler hdl = new ApplicantHandler(new CredentialToken { Company = Param.Company });
            DataTable dt = hdl.Get(param);
            if (dt.Rows.Count > 0)
            {
                string aesEnc = EncryptUtil.AesEncrypt(Param.Pwd);
                if (aesEnc == dt.Rows[0]["PASSWORD"].ToTrim()) Result.IsLogin = true;
            }
            if (!Result.IsLogin) Result.Message = InvalidCredentialMessage;
            return Result.IsLogin;
        }

        /// <summary>
        /// Checks the typed password of the employee whose EmpNo VerifyLoginId set. The listed
        /// methods authenticate elsewhere and pass straight through.
        /// </summary>
        public bool VerifyInputPwd()
        {
            if (Param.Method == "PayrollLogin") return true;
            else if (Param.Method == "AdSignOn") return true;
            else if (Param.Method == "AdfService") return true;
            else if (Param.Method == "AdAuthenticatePayrollLogin") return true;
            else if (Param.Method == "AdfServicePayrollLogin") return true;
            else if (Param.Method == "SingPass") return true;
            else if (Param.Method == "SingPassPayrollLogin") return true;
            else if (Param.Method == "AdAuthenticate") return true;
            Result.IsLogin = false;
            if (string.IsNullOrEmpty(Param.Pwd))
            {
                Result.Message = InvalidCredentialMessage;
                return false;
            }

            // The password record is keyed on EmpNo, not LoginId, and is read from CrossCompany
            // when the employee was found in another company.
            string company = !string.IsNullOrEmpty(Param.CrossCompany) ? Param.CrossCompany : Param.Company;
            IntPassHandler hdl = new IntPassHandler(new CredentialToken { Company = company });
            IntPassParam param = new IntPassParam
            {
                Field = IntPassParam.Fields.Basic,
                Query =
                {
                    Field = "ID",
                    FieldValue = Param.EmpNo,
                    NonCaseSensitive = Param.NonCaseSensitiveLogin
                }
            };
            if (Param.NonCaseSensitiveLogin) param.Query.FieldValue = param.Query.FieldValue.ToUpper();
            DataTable dt = hdl.Get(param);
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                // A CHKLVREP of "1" asks for a password change after login, and PwdChange is
                // passed back through Result.
                if (dr["CHKLVREP"].ToTrim() == "1") Param.PwdChange = true;

                if (!string.IsNullOrEmpty(dr["LOCK_DATETIME"].ToTrim()))
                {
                    DateTime lockDtm = dr["LOCK_DATETIME"].ToDateTime();
                   
                    if (lockDtm >= DateTime.Now)
                    {
                        Result.IsLogin = false;
                        Result.Code = "PwdIsLock";
                        Result.Message = "User Id has been locked, please contact administrator.";
                        return Result.IsLogin;
                    }
                }

                string pwd = dr["PASSWORD"].ToTrim();
                Param.PwdChangeDate = dr["CHANGE_DATE"].ToDateTimeNull();
                Param.LastLoginDateTime = dr["LAST_LOGIN_DATETIME"].ToDateTimeNull();

                Param.TwoFactor = dr["MFA"].ToTrim();

                // A first AppLogin, not a resume, is refused when MFA registration is configured
                // but the account has no MFA set up yet.
                if (Param.Method == "AppLogin" && !Param.AppResume)
                {
                    if (!string.IsNullOrEmpty(Param.TwoFactorRegister) && string.IsNullOrEmpty(Param.TwoFactor))
                    {
                        Result.Message = "Please login via web browser to activate MFA first";
                        return false;
                    }
                }

                // A temporary password is stored AES-encrypted in TEMP, with its expiry in
                // TEMP_DATETIME. It is read only if the table has a TEMP column.
                string tempPwd = string.Empty;
                DateTime? tempPwdDtm = null;
                if (dt.Columns.Contains("TEMP"))
                {
                    tempPwd = dr["TEMP"].ToTrim();
                    if (!string.IsNullOrEmpty(tempPwd))
                    {
                        tempPwd = EncryptUtil.AesDecrypt(tempPwd);
                        tempPwdDtm = dr["TEMP_DATETIME"].ToDateTimeNull();
                    }
                }

                string rbEnc = new RijndaelEncrypt().Encrypting(Param.Pwd);
                string aesEnc = EncryptUtil.AesEncrypt(Param.Pwd);

                string rbEnc2 = new RijndaelEncrypt().Encrypting(Param.Pwd);
                string aesEnc2 = EncryptUtil.AesEncrypt(Param.Pwd);

                // The permanent password is tried first. A temporary-password match also sets
                // TempChange, so ClearTempPassword removes it after login.
                if (pwd == rbEnc) { Result.IsLogin = true;}
                else if (pwd == aesEnc) { Result.IsLogin = true;}
                else if (pwd == Param.Pwd) { Result.IsLogin = true;}

                // The temporary password works only while now is before TEMP_DATETIME, and a null
                // expiry turns it off.
                if (tempPwdDtm != null && DateTime.Now < tempPwdDtm)
                {
                    if (tempPwd == rbEnc2) { Result.IsLogin = true; Param.TempChange = true;}
                    else if (tempPwd == aesEnc2) { Result.IsLogin = true; Param.TempChange = true; }
                    else if (tempPwd == Param.Pwd) { Result.IsLogin = true; Param.TempChange = true; }
                }
            }
            else
            {
                // With no password record, the employee must change the password, and the accepted
                // default depends on the DefaultPwd setting.
                Param.PwdChange = true;
                if (Token.DefaultPwd == "temp")
                {
                }
                else if (Token.DefaultPwd == "dob")
                {
                    if (!string.IsNullOrEmpty(Param.Dob))
                    {
                        DateTime dob = Param.Dob.ToDateTime();
                        // In dob mode the password is the birth date as yyyyMMdd, so a birth date
                        // of 15 March 1990 gives "19900315".
                        if (dob.ToString("yyyyMMdd") == Param.Pwd) Result.IsLogin = true;
                    }
                }
                else if (Token.DefaultPwd == "nric")
                {
                    // In nric mode the password is the IC number itself. An empty password never
                    // gets this far because of the empty check above.
                    if (Param.IcNo == Param.Pwd) Result.IsLogin = true;
                }
                else
                {
                    // In the other modes the password is the last four characters of the IC number
                    // followed by the birth date as ddMMMyyyy. An IC ending "9012" with a birth
                    // date of 15 March 1990 gives "901215Mar1990" under an English culture, since
                    // MMM follows the current culture.
                    string tmpPwd = Param.IcNo;
                    if (!string.IsNullOrEmpty(Param.IcNo) && Param.IcNo.Length >= 4 && !string.IsNullOrEmpty(Param.Dob))
                    {
                        DateTime dob = DateTime.Parse(Param.Dob);
                        string strDob = dob.ToString("ddMMMyyyy");
                        tmpPwd = Param.IcNo.Substring(Param.IcNo.Length - 4) + strDob;
                    }
                    else
                    {
                        // Without an IC number of at least four characters, or without a birth
                        // date, an 8-digit value is drawn at random. 10000000 plus a remainder
                        // below 89999999 gives a number from 10000000 to 99999998.
                        byte[] rdmBytes = new byte[4];
                        using (RandomNumberGenerator rng = RandomNumberGenerator.Create()) rng.GetBytes(rdmBytes);
                        tmpPwd = (10000000 + BitConverter.ToUInt32(rdmBytes, 0) % 89999999).ToString();
                    }
                    if (tmpPwd == Param.Pwd)
                    {
                        Result.IsLogin = true;
                    }
                    else if (Token.DefaultPwd == "nric_passport" && Param.PassportNo == Param.Pwd)
                    {
                        // In nric_passport mode the passport number is also accepted.
                        Result.IsLogin = true;
                    }
                }
            }
            // The flags are copied into Result on every path that reaches here, so the caller sees
            // PwdChange and TempChange even when the login fails.
            Result.PwdChange = Param.PwdChange;
            Result.PwdChangeDate = Param.PwdChangeDate;
            Result.TempChange = Param.TempChange;
            if (!Result.IsLogin) Result.Message = InvalidCredentialMessage;
            return Result.IsLogin;
        }

        /// <summary>
        /// Authenticates against the directory by binding to Param.AdDomain with the login id and
        /// password. A completed bind returns true, and any exception, LDAP or not, returns false.
        /// </summary>
        public bool AdAuthenticate()
        {          
            try
            {
                LdapConnection lc = new LdapConnection(Param.AdDomain);
                NetworkCredential nc = new NetworkCredential(Param.LoginId, Param.Pwd);
                lc.Credential = nc;
                lc.Bind();
                return true;
            }

            catch (LdapException lexc)
            {
                String error = lexc.ServerErrorMessage;
            }

            catch (Exception)
            {
            }
            return false;

        }

        /// <summary>
        /// Counts one more failure and locks the employee's password record once the count reaches
        /// FailRetryMax. Example: failRetry "4" with the default max "5" gives a count of 5, so the
        /// record is locked until now plus FailRetryInterval minutes, 30 by default. It returns
        /// only whether a lock was set.
        /// </summary>
        public bool Lock(string failRetry)
        {
            bool isLock = false;
            if (!string.IsNullOrEmpty(Param.FailRetryMax))
            {
                // A null or empty failRetry counts as the first failure.
                int failCount = string.IsNullOrEmpty(failRetry) ? 1 : failRetry.ToInt() + 1;
                isLock = failCount >= Param.FailRetryMax.ToInt();
                failRetry = failCount.ToString();
            }
            if (isLock)
            {
                int failMax = !string.IsNullOrEmpty(Param.FailRetryInterval) ? Param.FailRetryInterval.ToInt() : 20;
                // The arguments are days 0, hours 0, minutes failMax and seconds 0, so the
                // interval is in minutes.
                TimeSpan ts = new TimeSpan(0, 0, failMax, 0);
                IntPassEntity entity = new IntPassEntity 
                { 
                    EmpNo = Param.EmpNo, 
                    LockDateTime = DateTime.Now.Add(ts)
                };
                new IntPassHandler(new CredentialToken { Company = Param.Company }).Lock(entity);
            }
            return isLock;
        }

        /// <summary>
        /// Counts the same way as Lock, but for ADMIN. The record is keyed on LoginId and locked
        /// through LockAdmin, and the updated count is returned as a string for TryLogin to put in
        /// Result.Data.
        /// </summary>
        public string LockAdmin(string failRetry)
        {
            bool isLock = false;

            if (!string.IsNullOrEmpty(Param.FailRetryMax))
            {
                int failCount = string.IsNullOrEmpty(failRetry) ? 1 : failRetry.ToInt() + 1;
                isLock = failCount >= Param.FailRetryMax.ToInt();
                failRetry = failCount.ToString();
            }
            if (isLock)
            {
                int failMax = !string.IsNullOrEmpty(Param.FailRetryInterval) ? Param.FailRetryInterval.ToInt() : 20;
                TimeSpan ts = new TimeSpan(0, 0, failMax, 0);
                IntPassEntity entity = new IntPassEntity
                {
                    EmpNo = Param.LoginId,
                    LockDateTime = DateTime.Now.Add(ts)
                };
                new IntPassHandler(new CredentialToken { Company = Param.Company }).LockAdmin(entity);
            }
            return failRetry;
        }

        /// <summary>
        /// Payroll variant of the lock. It locks the record keyed on LoginId through LockUser,
        /// updates that login id's user profile with "T", and returns the new count for
        /// Result.Data.
        /// </summary>
        public string LockPayroll(string failRetry)
        {
            bool isLock = false;

            if (!string.IsNullOrEmpty(Param.FailRetryMax))
            {
                int failCount = string.IsNullOrEmpty(failRetry) ? 1 : failRetry.ToInt() + 1;
                isLock = failCount >= Param.FailRetryMax.ToInt();
                failRetry = failCount.ToString();
            }
            if (isLock)
            {
                int failMax = !string.IsNullOrEmpty(Param.FailRetryInterval) ? Param.FailRetryInterval.ToInt() : 20;
                TimeSpan ts = new TimeSpan(0, 0, failMax, 0);
                IntPassEntity entity = new IntPassEntity
                {
                    EmpNo = Param.LoginId,
                    LockDateTime = DateTime.Now.Add(ts)
                };
                new IntPassHandler(new CredentialToken { Company = Param.Company }).LockUser(entity);

                int result = new UserProfileHandler(new CredentialToken { Company = Param.Company }).Update(Param.LoginId, "T");
            }
            return failRetry;
        }

        /// <summary>
        /// Meant for after a successful sign-in. It always stamps the last-login time for
        /// Param.EmpNo and removes the temporary password only when that was the one used
        /// (TempChange).
        /// </summary>
        public void ClearTempPassword()
        {
            IntPassHandler hdl = new IntPassHandler(new CredentialToken { Company = Param.Company });
            IntPassEntity entity = new IntPassEntity { EmpNo = Param.EmpNo };
            hdl.UpdateLastLogin(entity);
            if (Param.TempChange) hdl.ClearTemp(entity);
        }
        #endregion

        /***************************************** Mobile Application Handler Section *****************************************/
        #region Mobile Application Handler

        public bool VerifyEmailPwd()
        {
            // pwdChange is the value given to employees with no password record. Any of the
            // ADSignOn, ADFService or ADAutheticate config switches turns the forced change off.
            bool pwdChange = true;
            if (ConfigUtil.Key("ADSignOn") == "1") pwdChange = false;
            if (ConfigUtil.Key("ADFService") == "1") pwdChange = false;
            else if (ConfigUtil.Key("ADAutheticate") == "1") pwdChange = false;

            // Looks up the password record by EmpNo, in CrossCompany when set, and upper-cases the
            // id for case-insensitive login.
            string company = !string.IsNullOrEmpty(Param.CrossCompany) ? Param.CrossCompany : Param.Company;
            IntPassHandler hdl = new IntPassHandler(new CredentialToken { Company = company });
            IntPassParam param = new IntPassParam
            {
                Query =
                {
                    Field = "ID",
                    FieldValue = Param.NonCaseSensitiveLogin ? Param.EmpNo.ToUpper() : Param.EmpNo,
                    NonCaseSensitive = Param.NonCaseSensitiveLogin
                }
            };
            DataTable dt = hdl.Get(param);
            // IsLogin is reset only after the query, so an exception from Get leaves Result as it
            // was.
            Result.IsLogin = false;
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                string pwd = dr["PASSWORD"].ToTrim();
                string repwd = dr["REPASSWORD"].ToTrim();
                Param.PwdChangeDate = dr["CHANGE_DATE"].ToDateTimeNull();
                Param.PwdChange = false;
                // PwdEncrypt "1" compares with the Rijndael form or the raw input, "2" with the
                // AES form or the raw input, and any other value with the raw input only. With
                // MailLinkAge "1", the REPASSWORD column is accepted the same way.
                if (Token.PwdEncrypt == "1")
                {
                    string rbEnc = new RijndaelEncrypt().Encrypting(Param.Pwd);
                    if (pwd == rbEnc) { Result.IsLogin = true; }
                    else if (pwd == Param.Pwd) { Result.IsLogin = true; }

                    if (Token.MailLinkAge == "1")
                    {
                        if (repwd == rbEnc) { Result.IsLogin = true; }
                        else if (repwd == Param.Pwd) { Result.IsLogin = true; }
                    }
                }
                else if (Token.PwdEncrypt == "2")
                {
                    string aesEnc = EncryptUtil.AesEncrypt(Param.Pwd);

                    if (pwd == aesEnc) { Result.IsLogin = true; }
                    else if (pwd == Param.Pwd) { Result.IsLogin = true; }

                    if (Token.MailLinkAge == "1")
                    {
                        if (repwd == aesEnc) { Result.IsLogin = true; }
                        else if (repwd == Param.Pwd) { Result.IsLogin = true; }
                    }
                }
                else
                {
                    if (pwd == Param.Pwd) { Result.IsLogin = true; }
                    if (Token.MailLinkAge == "1")
                    {
                        if (repwd == Param.Pwd) { Result.IsLogin = true; }
                    }
                }
            }
            else
            {
                // With no record, the IC number is accepted, or the passport number in
                // nric_passport mode, as long as the password is not empty. This method sets no
                // failure message.
                Param.PwdChange = pwdChange;
                if (!string.IsNullOrEmpty(Param.Pwd) && Param.IcNo == Param.Pwd) Result.IsLogin = true;
                else if (!string.IsNullOrEmpty(Param.Pwd) && Token.DefaultPwd == "nric_passport" && Param.PassportNo == Param.Pwd) Result.IsLogin = true;
            }
            return Result.IsLogin;
        }

        /// <summary>
        /// Fills Token with the identity after sign-in has succeeded. It fails only when the login
        /// id is blank.
        /// </summary>
        public bool GetCredential()
        {
            if (string.IsNullOrEmpty(Param.LoginId))
            {
                Result.Message = "User Id is blank.";
                return false;
            }
            // ADMIN, user-admin accounts and PayrollLogin without an employee number get an admin
            // token. Its employee fields are set to "NONE", and it holds the admin and hr roles
            // with descriptions from Resource.Roles.
            if (Param.LoginId.ToUpper() == "ADMIN" || Param.IsUser || (Param.Method == "PayrollLogin" && string.IsNullOrEmpty(Param.EmpNo)))
            {
                Token.LoginId = Param.LoginId;
                Token.IsUser = Param.IsUser;
                Token.EmpName = "NONE";
                Token.EmpAlias = "NONE";
                Token.EmpEmail = "NONE";
                Token.EmpCompany = "NONE";
                Token.EmpDivision = "NONE";
                Token.EmpSection = "NONE";
                Token.EmpDepartment = "NONE";
                Token.EmpCategory = "NONE";
                Token.EmpCostCentre = "NONE";
                Token.EmpOccupation = "NONE";
                Token.Role = "admin";
                List<RoleItem> roles = new List<RoleItem>();
                roles.Add(new RoleItem { RoleCode = "admin", Description = Resource.Roles["admin"] });
                roles.Add(new RoleItem { RoleCode = "hr", Description = Resource.Roles["hr"] });
                ((BaseToken)Token).Role.UserRoles = roles;
            }
            else
            {
                // Employees get their own profile in the token, and PayrollLogin also sets the
                // module to ePayroll.
                if (Param.Method == "PayrollLogin")
                {
                    Token.Module = "ePayroll";
                }
                Token.CrossCompany = Param.CrossCompany;

                Token.LoginId = Param.LoginId;
                Token.EmpNo = Param.EmpNo;
                Token.EmpName = Param.EmpName;
                Token.EmpAlias = Param.EmpAlias;
                Token.IcNo = Param.IcNo;
                Token.PassportNo = Param.PassportNo;
                Token.Dob = Param.Dob;
                Token.EmpHiredDate = Param.EmpHiredDate;
                Token.EmpEmail = Param.EmpEmail;
                Token.EmpCompany = Param.EmpCompany;
                Token.EmpDivision = Param.EmpDivision;
                Token.EmpDepartment = Param.EmpDepartment;
                Token.EmpSection = Param.EmpSection;
                Token.EmpCategory = Param.EmpCategory;
                Token.EmpCostCentre = Param.EmpCostCentre;
                Token.EmpOccupation = Param.EmpOccupation;
                // EmpField is copied into a new dictionary, so later changes to Param.EmpField do
                // not reach the token.
                Token.EmpField = new Dictionary<string, string>();
                if (Param.EmpField != null)
                {
                    foreach (var pair in Param.EmpField) Token.EmpField[pair.Key] = pair.Value;
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the signed-in state into Token only when Result.IsLogin is true. On failure Token
        /// stays as it was loaded from the parameters.
        /// </summary>
        private void SetSignInToken()
        {
            if (Result.IsLogin)
            {
                Token.LoginId = Param.LoginId;
                Token.EmpNo = Param.EmpNo;
                Token.EmpName = Param.EmpName;
                Token.EmpAlias = Param.EmpAlias;
                // The password is trimmed and AES-encrypted into Token.P.
                Token.P = EncryptUtil.AesEncrypt(Param.Pwd.ToTrim());
                // The token holds strings, so boolean flags become "1" or an empty string and
                // dates become yyyy-MM-dd.
                Token.PwdChange = Param.PwdChange ? "1" : string.Empty;
                Token.PwdChangeDate = Param.PwdChangeDate.HasValue ? Param.PwdChangeDate.Value.ToString("yyyy-MM-dd") : string.Empty;
                Token.TempChange = Param.TempChange ? "1" : string.Empty;
                Token.Company = Param.Company;
                Token.CrossCompany = Param.CrossCompany;
                // Period joins Year and Month as strings rather than adding them, so a
                // four-character year and a two-character month give a six-character period.
                Token.Period = Param.Year + Param.Month;
                Token.Year = Param.Year;
                Token.Month = Param.Month;
                Token.Cycle = Param.Cycle;
                Token.LoginMethod = Param.Method;
                Token.LastLoginDateTime = !Param.LastLoginDateTime.HasValue ? "" : Param.LastLoginDateTime.Value.ToString();
                Token.IsUser = Param.IsUser;
            }
        }
      
        #endregion

        /***************************************** Collection Section *****************************************/

        #region Collection

        public virtual SignInEntity.Result TryLogin(string failRetry)
        {
            // Reloads Token from the company's System parameters and replaces the token passed to
            // the constructor. Every later check reads its settings from this token.
            Token = GetParams(Param.Company, "System", null).ToToken<SignInToken>();

            // A stop returns Result with the maintenance message and writes no lock and no fail
            // log.
            if (StopApplication()) return Result;

            // The IP check builds its own Result. When it refuses, that new object is returned and
            // the handler's Result is left untouched.
            SignInEntity.Result tempResult = CheckWhiteIp();

            if (!tempResult.IsLogin)
            {
                return tempResult;
            }

            // Must come after the token reload, so CustomKey, LoginIdField and TwoFactorRegister
            // come from the reloaded settings.
            LoadParamFromToken();

            

            // There are three routes: the fixed ADMIN account, a user-admin account found by
            // VerifyUserId, or an employee. The employee must pass the identity, password and
            // payroll checks in that order, because each reads what the one before wrote into
            // Param.
            if (Param.LoginId.ToUpper() == "ADMIN")
            {
                if (!VerifyAdminPwd())
                {
                    // ADMIN and payroll failures return the updated retry count in Result.Data.
                    // Employee and user failures report only IsLock.
                    Result.Data = LockAdmin(failRetry);
                    LogFail();
                    return Result;
                }
            }
            else if (VerifyUserId())
            {
                if (!VerifyUserPwd())
                {
                    Result.IsLock = Lock(failRetry);
                    LogFail();
                    return Result;
                }
            }
            else
            {
                if (!VerifyLoginId())
                {
                    // An unknown id writes a fail log but does not count toward the lock.
                    LogFail();
                    return Result;
                }
                if (!VerifyInputPwd())
                {
                    Result.IsLock = Lock(failRetry);
                    LogFail();
                    return Result;
                }
                if (!VerifyPayrollLogin())
                {
                    Result.Data = LockPayroll(failRetry);
                    LogFail();
                    return Result;
                }
            }
            // Reached only when every check on the chosen route passed.
            SetSignInToken();

            return Result;

        }

        /// <summary>
        /// Applicant route: reload the settings, run the stop check, then VerifyApplicant. It has
        /// no IP check and no retry counting.
        /// </summary>
        public virtual SignInEntity.Result TryApplicantLogin(string failRetry)
        {
            Token = GetParams(Param.Company, "System", null).ToToken<SignInToken>();

            if (StopApplication()) return Result;

            if (!VerifyApplicant())
            {
                LogFail();
                return Result;
            }
            SetSignInToken();
            return Result;
        }

        /// <summary>
        /// Records a failed attempt with the login id, EmpNo, IP and method. The time is cut to
        /// hours and minutes through the HH:mm string.
        /// </summary>
        public void LogFail()
        {
            LocationEntity entity = new LocationEntity
            {
                LoginId = Param.LoginId,
                EmpNo = Param.EmpNo,
                Module = "System",
                Ip = Param.Ip,
                Result = "Fail",
                Action = "Login",
                Location = Param.Method,
                Date = DateTime.Now,
                Time = DateTime.Now.ToString("HH:mm").ToTime()
            };
            // Inserted through BaseHandler into Param.Company, not CrossCompany.
            new BaseHandler(new CredentialToken { Company = Param.Company }).Insert<LocationEntity>(entity, null, false);
        }
        #endregion

        #region Helper

        /// <summary>
        /// Loads the assembly named nameSpace + "." + customKey and creates the first type that
        /// implements ISignInHandler and has a Handler attribute equal to handler, using objs as
        /// constructor arguments. Returns null when the assembly cannot be loaded or no type
        /// matches.
        /// </summary>
        public ISignInHandler GetSignInHandler(string nameSpace, string customKey, string handler, object[] objs)
        {
            ISignInHandler hdl = null;
            Assembly assembly;
            try
            {
                assembly = System.Reflection.Assembly.Load(string.Format("{0}.{1}", nameSpace, customKey));
            }
            catch (Exception)
            {
                return null;
            }

            Type[] types = assembly.GetTypes();
            
            foreach (Type typ in types)
            {
                if (typ.GetInterface("ISignInHandler") != null)
                {
                    HandlerAttribute attr = (HandlerAttribute)Attribute.GetCustomAttribute(typ, typeof(HandlerAttribute));
                    if (attr != null && attr.Value == handler)
                    {
                        // A null objs becomes an empty array, so the parameterless constructor is
                        // chosen.
                        if (objs == null) objs = new object[0];
                        hdl = (ISignInHandler)Activator.CreateInstance(typ, objs);
                        break;
                    }
                }
            }
            return hdl;
        }

        /// <summary>
        /// Returns this handler when customKey is empty or no replacement is found. Otherwise it
        /// returns the replacement from the custom assembly, looked up under nameSpace or the
        /// default shared namespace, using this type's Handler attribute value as the match key.
        /// </summary>
        public ISignInHandler LoadDll(string customKey, object[] objs = null, string nameSpace = null)
        {
            if (string.IsNullOrEmpty(customKey)) return this;
            HandlerAttribute hAttr = (HandlerAttribute)Attribute.GetCustomAttribute(this.GetType(), typeof(HandlerAttribute));
            if (hAttr != null)
            {
                ISignInHandler hdl = GetSignInHandler(!string.IsNullOrEmpty(nameSpace) ? nameSpace : "Lorrerex.Solution.Shared", customKey, hAttr.Value, objs);

                if (hdl != null)
                    return hdl;
            }
            return this;
        }

        private SignInEntity.Result CheckWhiteIp()
        {
            // Asks WhiteIpUtil whether Param.Ip is allowed, passing the company twice and the
            // module "ePayroll". The returned (allowed, message) pair becomes a Result whose
            // IsLogin is the allowed flag.
            Tuple<bool, string> resultIp = WhiteIpUtil.CheckWhiteIp(Param.Ip, Param.Company, Param.Company, "ePayroll");

            bool result = resultIp.Item1;
            string message = resultIp.Item2;

            return new SignInEntity.Result { IsLogin = result, Message = message };
        }
        #endregion
    }
}
