/*
 * Runs one sign-in request from start to finish and ends by redirecting the browser. Page_Load
 * first reads the encoded query keys and picks a sign-in method from key "a". It then builds a
 * SignInToken from the company's System parameters, config keys and query keys, and copies it into
 * a SignInHandler. After that it runs the session, timeout, IP, maintenance, stop and identity
 * checks, and any failure throws so that Page_Error can transfer to the error page. Finally it
 * logs the login, loads the active modules, puts a token for each module into Session and
 * redirects. The private fields are filled step by step in that order, so each step depends on the
 * ones before it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.UI;
using Lorrerex.Misc;
using Lorrerex.Misc.Encryption;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared;
using Lorrerex.Shared.Interfaces;
using static Lorrerex.Shared.Resource;
using Lorrerex.Solution.Shared.Core;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Interfaces;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.PayrollMerge;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Misc.Utils;
using Lorrerex.Web.Misc.Utils;
using Lorrerex.Data;
using System.Collections;
using System.Data.SqlTypes;
using System.Security.Principal;
using System.IO;
using System.Reflection;
using System.Web.Services;
using System.Web.Services.Configuration;
using System.Web.Services.Description;
using System.Web.Services.Discovery;
using System.Web.Services.Protocols;

namespace Lorrerex.Solution.Web.Base
{
    /// <summary>
    /// Base page for the redirect step of sign-in. All of its work happens in Page_Load, and it
    /// never renders any output of its own.
    /// </summary>
    public class BaseRedirect : Page
    {
        /// <summary>
        /// Page_Load replaces this with the parsed query string. Every query value in this class is
        /// read through it by a one-letter key.
        /// </summary>
        protected RequestUtil RequestKeys = new RequestUtil();

        /// <summary>
        /// Built by GetSignInToken and changed by later steps such as ChangePassword and
        /// GetClientAgent. RedirectToModule finally stores it in Session["SignInToken"].
        /// </summary>
        protected SignInToken _signInToken;
        /// <summary>
        /// Filled by GetModules. InitModuleToken and RedirectToModule both read it, so GetModules
        /// must run before either of them.
        /// </summary>
        private IEnumerable<string> _activeModules;

        /// <summary>
        /// Holds one of the method strings picked by GetSignInMethod. Most steps below branch on
        /// this exact, case-sensitive string.
        /// </summary>
        protected string _signInMethod;
        /// <summary>
        /// Created in InitSignInHandler. That needs _signInToken, so GetSignInToken must run first.
        /// </summary>
        private SignInHandler _signInHandler;

        /// <summary>
        /// Builds a new CredentialToken on every read, so each caller gets its own instance and
        /// changing one does not affect the others.
        /// </summary>
        protected CredentialToken Credential
        {
            get
            {
                // The configured grace day is the default. It is replaced only while a grace
                // period with both a start and an end is still open.
                string loginGraceDay = _signInToken.LoginGraceDay;
                if (!string.IsNullOrEmpty(_signInToken.LoginGracePeriodStart) && !string.IsNullOrEmpty(_signInToken.LoginGracePeriodEnd))
                {

                    // "*" in the end string stands for the current year. If the end does not parse
                    // to a date, the comparison with a null value is false and the default is
                    // kept.
                    if (_signInToken.LoginGracePeriodEnd.Replace("*", DateTime.Now.Year.ToString()).ToDate() >= DateTime.Now)
                    {
                        // "*" in the start string stands for the previous year. The result is "-"
                        // followed by the GetDaysDiffer count between that start and today. For
                        // example, a start 45 days back gives "-45" if GetDaysDiffer counts
                        // forward.
                        loginGraceDay = "-" + DateUtil.GetDaysDiffer(_signInToken.LoginGracePeriodStart.Replace("*", string.Format("{0}", DateTime.Now.Year - 1)).ToDate().Value, DateTime.Now.Date).ToString();
                    }

                }

                // Only the listed fields are copied. Module is left for callers such as
                // InitModuleToken to set.
                return new CredentialToken { LoginId = _signInToken.LoginId,EmpNo = _signInToken.EmpNo, Company = _signInToken.Company, Period = _signInToken.Period, DbType = _signInToken.DbType, Language = _signInToken.Language, LoginMethod = _signInToken.LoginMethod, LoginGraceDay = loginGraceDay, LoginGraceDay2 = _signInToken.LoginGraceDay2, IsUser = _signInToken.IsUser };
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // This must run first, because every later step reads its query values from
            // RequestKeys.
            RequestKeys = RequestKeysUtil.Get(Request.QueryString.ToString());

            // The method is needed before the token, because GetSignInToken branches on
            // _signInMethod.
            _signInMethod = GetSignInMethod();
            _signInToken = GetSignInToken();

            // The handler copies values from the token, so it can only be built once the token
            // exists.
            InitSignInHandler();

            CheckSessionExist(); // check session exist for payroll login only

            CheckTimeout();  // for login page only
            CheckWhiteIp();

            MaintainCheck();  // check maintain

            StopApplication();

            // IsAdmin and IsUser come from the token. An admin is checked only through
            // VerifyAdmin, and a user with the "z" flag set skips the id, password and
            // license-count checks.
            if (_signInToken.IsAdmin)
            {
                VerifyAdmin();
            }
            else if (_signInToken.IsUser)
            {
                CheckOnlineUser();
            }
            else
            {
                
                VerifyUserId();
                VerifyUserPwd();

                CheckOnlineUser();
                CheckOnlineCount();  //check license count for payroll login only
            }

            // Runs for every sign-in method, after verification has passed.
            ClearTempPassword();
            ChangePassword();  // 1=temp 2=expire

            // Credentials are loaded before the login row is written. The Credential property used
            // by later steps reads the token fields that this step may fill.
            GetCredential();
            LogCredential();
            // GetModules passes IsMobile as it stands here, before GetClientAgent has set Mobile.
            GetModules();
            InitModuleToken();
            GetClientAgent();
            
            SetTimeoutCompany();

            // This is the last step. Session is written only here, so a failure in any earlier
            // step leaves the previous session token in place.
            RedirectToModule(_signInToken);
        }

        /// <summary>
        /// Exceptions thrown by the checks end up here. The raw URL is added as the "url" query
        /// value of ErrorPage.aspx under the solution's path.
        /// </summary>
        protected void Page_Error(object sender, EventArgs e)
        {
            string url = Request.RawUrl;
            Server.Transfer("/" + PathUtil.GetSolutionName() + ("/ErrorPage.aspx?url=" + url));
        }

        /// <summary>
        /// Blocks a second PayrollLogin while this session still holds a token, but only when
        /// config CheckSessionExist is "1".
        /// </summary>
        protected void CheckSessionExist()
        {
            if ((_signInMethod == "PayrollLogin") && (ConfigUtil.Key("CheckSessionExist") == "1"))
            {
                if (Session["SignInToken"] != null)
                {
                    var session = Session["SignInToken"] as SignInToken;

                    // Before rejecting the login, it calls Update on the PayrollLoginUtil for the
                    // stored session's company and login id.
                    new PayrollLoginUtil(session.Company).Update(session.LoginId);

                    throw new Exception(string.Format(Messages.Alert.SessionAlreadyExist, session.LoginId, session.Company));
                }
            }
        }

        /// <summary>
        /// Maps query key "a" to a method name with the same spelling. Any other value falls back
        /// to AdSignOn when config ADSignOn is "1", and otherwise throws.
        /// </summary>
        protected string GetSignInMethod()
        {
            _signInMethod = "Fail";

            if (RequestKeys["a"] == "Link")
            {
                _signInMethod="Link";
            }
            else if (RequestKeys["a"] == "LoginPage")
            {
                _signInMethod = "LoginPage";
            }
            else if (RequestKeys["a"] == "MobileLogin")
            {
                _signInMethod = "MobileLogin";
            }
            else if (RequestKeys["a"] == "PayrollLogin")
            {
                _signInMethod = "PayrollLogin";
            }
            else if (RequestKeys["a"] == "Switch")
            {
                _signInMethod = "Switch";
            }
            else if (RequestKeys["a"] == "AdAuthenticate")
            {
                _signInMethod = "AdAuthenticate"; 
            }
            else if (RequestKeys["a"] == "AdfService")
            {
                _signInMethod = "AdfService";
            }
            else if (RequestKeys["a"] == "AdfServicePayrollLogin")
            {
                _signInMethod = "AdfServicePayrollLogin";
            }
            else if (RequestKeys["a"] == "SingPass")
            {
                _signInMethod = "SingPass";
            }
            else if (RequestKeys["a"] == "SingPassPayrollLogin")
            {
                _signInMethod = "SingPassPayrollLogin";
            }

            else if (ConfigUtil.Key("ADSignOn") == "1")  
            {       
                _signInMethod = "AdSignOn";
            }

            if (_signInMethod == "Fail")
            {
                throw new Exception("Unauthorized Access.");
            }

            return _signInMethod;
        }

        /// <summary>
        /// Builds the token in three layers. First a branch for the method fills company and
        /// identity, then config defaults are applied, and finally query keys override them, so a
        /// later layer wins.
        /// </summary>
        protected SignInToken GetSignInToken()
        {
            SignInToken signInToken = new SignInToken();

            // Windows single sign-on: the company comes from "c" or the DefaultCompany config key,
            // and the identity comes from the Windows account.
            if (_signInMethod == "AdSignOn")
            {
                string company = RequestKeys["c"];
                if (!string.IsNullOrEmpty(company))
                {
                    // "-n-" in the query stands for "&". Then "#" is inserted at the index given
                    // by "hash". For example, c "AB-n-CD" with hash 2 becomes "AB&CD" and then
                    // "AB#&CD".
                    company = company.Replace("-n-", "&");

                    if (!string.IsNullOrEmpty(RequestKeys["hash"]))
                    {
                        // A hash that is not a number makes int.Parse throw. An index greater than
                        // the string length makes Insert throw, and -1 skips the insert.
                        int i = int.Parse(RequestKeys["hash"]);
                        if (i > -1)
                        {
                            company = company.Insert(i, "#");
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(ConfigUtil.Key("DefaultCompany")))
                {
                    company = ConfigUtil.Key("DefaultCompany");
                }

                string winId = User.Identity.Name;
                string loginId = User.Identity.Name;

                // Falls back to the process's Windows identity when config asks for it or when the
                // request user name is empty.
                if ((ConfigUtil.Key("ADSignOnByWindowsIdentity") == "1") || string.IsNullOrEmpty(loginId))
                {
                    winId = WindowsIdentity.GetCurrent().Name;
                    loginId = WindowsIdentity.GetCurrent().Name;
                }

                if (winId.Contains("\\"))
                {
                    string[] temp = winId.Split('\\');
                    loginId = temp[1];
                }

                if (ConfigUtil.Key("ADSignOnWithDomain") == "1")
                    loginId = winId; // using domain as login id

                signInToken = CreateSignInToken(company);
                // The Windows name goes into WinId, not LoginId. The handler receives both through
                // Param.
                signInToken.WinId = loginId;

                if (ConfigUtil.Key(signInToken.Company + "-StartModule") != "") signInToken.Module = ConfigUtil.Key(signInToken.Company + "-StartModule");
                if (ConfigUtil.Key("ADInterface") == "1") signInToken.AdInterface = "1";
                // Clearing P makes InitSignInHandler pass an empty password.
                signInToken.P = "";
            }
            else if ((_signInMethod == "AdfService") || (_signInMethod == "AdfServicePayrollLogin") || (_signInMethod == "SingPassPayrollLogin"))
            {
                // "t" is an expiry time. It must be present and later than now, and a value that
                // does not parse makes Convert.ToDateTime throw.
                if (string.IsNullOrEmpty(RequestKeys["t"])) throw new Exception(Messages.Alert.PageExpired);

                string time = RequestKeys["t"];
                if (DateTime.Now > Convert.ToDateTime(time)) throw new Exception(Messages.Alert.PageExpired); 

                // Unlike the other branches, "c" is used here without replacing "-n-" and without
                // falling back to a default company.
                string company = RequestKeys["c"];

                signInToken = CreateSignInToken(company);
                signInToken.LoginId = RequestKeys["u"];
                signInToken.EmpNo = RequestKeys["e"];
            }
            else if (_signInMethod == "SingPass")
            {
                if (string.IsNullOrEmpty(RequestKeys["t"])) throw new Exception(Messages.Alert.PageExpired);

                string time = RequestKeys["t"];
                if (DateTime.Now > Convert.ToDateTime(time)) throw new Exception(Messages.Alert.PageExpired);

                string company = RequestKeys["c"];
                
                signInToken = CreateSignInToken(company);
                signInToken.LoginId = RequestKeys["u"];
                signInToken.EmpNo = RequestKeys["e"];
            }
            else if ((_signInMethod == "LoginPage") || (_signInMethod == "MobileLogin") || (_signInMethod == "PayrollLogin")
                || (_signInMethod == "Link") || (_signInMethod == "AdAuthenticate"))
            {
                string company = RequestKeys["c"];
                if (!string.IsNullOrEmpty(company)) company = company.Replace("-n-", "&");

                // An empty "c" falls back to the DefaultCompany config key.
                if (string.IsNullOrEmpty(company)) company = ConfigUtil.Key("DefaultCompany");

                signInToken = CreateSignInToken(company);
                if (!string.IsNullOrEmpty(RequestKeys["e"])) signInToken.EmpNo = RequestKeys["e"];  // AdAuthenticate
                // If "u" is absent, the employee number, from "e" or from the parameters, is used
                // as the login id.
                signInToken.LoginId = !string.IsNullOrEmpty(RequestKeys["u"]) ? RequestKeys["u"] : signInToken.EmpNo;   // Link
                if (!string.IsNullOrEmpty(RequestKeys["p"])) signInToken.P = RequestKeys["p"];

                // P may carry four values joined by "-n-". For example, "X-n-1-n-D-n-0" gives P
                // "X", PwdChange "1", PwdChangeDate "D" and TempChange "0". Fewer than four parts
                // throws IndexOutOfRangeException.
                if (signInToken.P.Contains("-n-"))
                {
                    string[] pwds = signInToken.P.Replace("-n-", "&").Split('&');
                    signInToken.P = pwds[0];
                    signInToken.PwdChange = pwds[1];  // temp 
                    signInToken.PwdChangeDate = pwds[2];  // expire
                    signInToken.TempChange = pwds[3]; // temp
                }

                signInToken.IsUser = RequestKeys["z"].ToBoolean();
            }
            else if (_signInMethod == "Switch")
            {
                string company = RequestKeys["c"];
                if (!string.IsNullOrEmpty(company)) company = company.Replace("-n-", "&");

                signInToken = CreateSignInToken(company);

                var session = Session["SignInToken"] as SignInToken;
                signInToken.LoginId = session.LoginId;
                signInToken.EmpName = session.EmpName;
                signInToken.EmpAlias = session.EmpAlias;
                signInToken.P = session.P;
                signInToken.PwdChangeDate = session.PwdChangeDate;
                signInToken.CrossCompany = session.CrossCompany;
                signInToken.Period = session.Period;
                signInToken.Year = session.Year;
                signInToken.Month = session.Month;
                signInToken.Module = session.Module;
            }

            signInToken.LoginMethod = _signInMethod;

            // "admin" in any letter case is stored as "ADMIN". Other login ids are kept as they
            // are.
            if (signInToken.LoginId.ToUpper() == "ADMIN") signInToken.LoginId = signInToken.LoginId.ToUpper();

            signInToken.LogDateTime = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");

            // When no period is set, it defaults to the current month as "yyyyMM". Year is the
            // first four characters, Month the last two, and Cycle is "E".
            if (string.IsNullOrEmpty(signInToken.Year))
            {
                signInToken.Period = DateTime.Now.Date.ToString("yyyyMM");
                signInToken.Year = signInToken.Period.Substring(0, 4);
                signInToken.Month = signInToken.Period.Substring(4, 2);
                signInToken.Cycle = "E";
            }

            if (ConfigUtil.Key("Enterprise") != "") signInToken.Enterprise = ConfigUtil.Key("Enterprise");
            if (ConfigUtil.Key("Portal") != "") signInToken.Portal = ConfigUtil.Key("Portal");

            // The language is always reset to English here, whatever the parameters held.
            signInToken.Language = "En"; // default is English
            signInToken.DateFormat = "dd/MM/yyyy";

            if (ConfigUtil.Key("DateFormat") != "") signInToken.DateFormat = ConfigUtil.Key("DateFormat").Trim();
            // Module order of precedence: StartModule, then the "<company>-StartModule" key, then
            // query key "m" further down.
            if (ConfigUtil.Key("StartModule") != "") signInToken.Module = ConfigUtil.Key("StartModule");
            if (ConfigUtil.Key(signInToken.Company + "-StartModule") != "") signInToken.Module = ConfigUtil.Key(signInToken.Company + "-StartModule");
            if (ConfigUtil.Key("LoginGraceDay") != "") signInToken.LoginGraceDay = ConfigUtil.Key("LoginGraceDay");
            if (ConfigUtil.Key("LoginGraceDay2") != "") signInToken.LoginGraceDay2 = ConfigUtil.Key("LoginGraceDay2");

            signInToken.DbType = ConfigUtil.Key("ConnectionType");
            // Without SolutionName in config, the application path is used with its slashes
            // removed, so "/Web" becomes "Web".
            signInToken.SolutionName = !string.IsNullOrEmpty(ConfigUtil.Key("SolutionName")) ? ConfigUtil.Key("SolutionName") : Request.ApplicationPath.Replace("/", "");

            if (!string.IsNullOrEmpty(RequestKeys["r"])) signInToken.Role = RequestKeys["r"];
            if (!string.IsNullOrEmpty(RequestKeys["m"])) signInToken.Module = RequestKeys["m"];
            if (!string.IsNullOrEmpty(RequestKeys["l"])) signInToken.Location = RequestKeys["l"];
            if (!string.IsNullOrEmpty(RequestKeys["o"])) signInToken.LicenseCount = RequestKeys["o"];
            // "x" must be a period of at least six characters in the form "yyyyMM", or Substring
            // throws. "y" supplies the cycle.
            if (!string.IsNullOrEmpty(RequestKeys["x"]))
            {
                signInToken.Period = RequestKeys["x"];
                signInToken.Year = signInToken.Period.Substring(0, 4);
                signInToken.Month = signInToken.Period.Substring(4, 2);
                signInToken.Cycle = RequestKeys["y"];
            }

            // If the switch-company file exists, each matching employee's Companies list is
            // assigned in turn, so the last match wins.
            string fullPath = Server.MapPath(SwitchCompanyManager.RelativeFilePath) + "\\" + SwitchCompanyManager.FileName;
            if (File.Exists(fullPath))
            {
                var switchCompanyItem = new SwitchCompanyManager().GetEmployees(fullPath, signInToken.LoginId);
                foreach (SwitchCompanyEmp emp in switchCompanyItem.Employees) signInToken.SwitchCompany = emp.Companies;
            }

            return signInToken;
        }

        /// <summary>
        /// The Source of the exception carries the sign-in method, just as it does in
        /// VerifyUserPwd.
        /// </summary>
        protected void StopApplication()
        {
            if (_signInHandler.StopApplication())
            {
                var exception=new Exception(Messages.Alert.MaintenanceMode) {Source = _signInMethod};
                throw exception;
            }
        }

        /// <summary>
        /// Works out the plain password. For the external sign-on methods, for the fixed P value or
        /// for an empty P, it is empty. Otherwise, AdAuthenticate and PayrollLogin use AES
        /// decryption, and other methods decrypt according to PwdEncrypt: "1" uses Rijndael, "2"
        /// uses AES, and any other value uses P as it is.
        /// </summary>
        protected void InitSignInHandler()
        {
            string pwd = !((_signInMethod == "AdSignOn") || (_signInMethod == "AdfService") || (_signInMethod == "AdfServicePayrollLogin")
                            || (_signInMethod == "SingPass") || (_signInMethod == "SingPassPayrollLogin")
                            || (_signInToken.P == "hJ+8nasdEK4mY80JGPNDKA%3d%3d") || string.IsNullOrEmpty(_signInToken.P))

                            ? (_signInToken.LoginMethod == "AdAuthenticate") ? EncryptUtil.AesDecrypt(_signInToken.P)
                            : (_signInToken.LoginMethod == "PayrollLogin") ? EncryptUtil.AesDecrypt(_signInToken.P)
                            : (_signInToken.PwdEncrypt == "1") ? new RijndaelEncrypt().Decrypting(_signInToken.P)
                            : (_signInToken.PwdEncrypt == "2") ? EncryptUtil.AesDecrypt(_signInToken.P)
                            : _signInToken.P
                            : string.Empty;

            // For Link with PwdEncrypt "1", an empty result of the Rijndael decryption falls back
            // to the stored P.
            if (_signInMethod == "Link" && _signInToken.PwdEncrypt == "1" && String.IsNullOrEmpty(pwd)) // force to use RJ for old u/p
                pwd = _signInToken.P;

            // CustomSignInHandler in config can name another handler built with the token as its
            // only argument. The cast below needs it to be a SignInHandler or a type derived from
            // it, or it throws InvalidCastException.
            ISignInHandler signInHandler = new SignInHandler(_signInToken).LoadDll(ConfigUtil.Key("CustomSignInHandler"), new object[] { _signInToken }, null);

            _signInHandler = (SignInHandler)signInHandler;

            // Everything the handler checks comes from Param, so these copies must be complete
            // before any Verify call.
            _signInHandler.Param.Method = _signInMethod;

            _signInHandler.Param.LoginId = _signInToken.LoginId;
            _signInHandler.Param.WinId = _signInToken.WinId;
            _signInHandler.Param.EmpNo = _signInToken.EmpNo;
            _signInHandler.Param.Pwd = pwd;

            _signInHandler.Param.Year = _signInToken.Year;
            _signInHandler.Param.Month = _signInToken.Month;
            _signInHandler.Param.Cycle = _signInToken.Cycle;

            _signInHandler.Param.Company = _signInToken.Company;

            _signInHandler.Param.AdDomain = ConfigUtil.Key("ADDomain");
            _signInHandler.Param.AdEmailDomain = ConfigUtil.Key("ADEmailDomain");

            _signInHandler.Param.LicenseCount = _signInToken.LicenseCount;
            // Only the string "1" counts as true.
            _signInHandler.Param.TempChange = ((_signInToken.TempChange == "1") ? true : false);

            _signInHandler.Param.IsUser=_signInToken.IsUser;

            _signInHandler.Param.Language = _signInToken.Language;
        }

        /// <summary>
        /// Checks the admin against query key "i". On failure, an AdfService request with a return
        /// address in "f" is sent back there, and any other request throws.
        /// </summary>
        protected void VerifyAdmin()
        {
            if (!_signInHandler.VerifyAdmin(RequestKeys["i"]))
            {
                if ((!String.IsNullOrEmpty(RequestKeys["f"])) && (_signInMethod == "AdfService"))
                {
                    // The reply holds "i", a message and an expiry ten seconds ahead in
                    // "yyyy-MM-dd HH:mm:ss" form, encrypted with AES and added as the query of
                    // "f".
                    string str = "i=" + RequestKeys["i"] + "&g=Invalid user." + "&t=" + DateTime.Now.AddSeconds(10).ToString("yyyy-MM-dd HH:mm:ss");
                    string goURL = RequestKeys["f"] + "?" + EncryptUtil.AesEncrypt(str);
                    // Response.Redirect(url) ends the response, so the throw below runs only when
                    // no redirect happened.
                    Response.Redirect(goURL);
                }

                throw new Exception(_signInHandler.Result.Message);
            }
        }

        /// <summary>
        /// Two checks in order: the login id first, then the payroll login. Each failure redirects
        /// or throws with the handler's message.
        /// </summary>
        protected void VerifyUserId()
        {
            if (!_signInHandler.VerifyLoginId())
            {
                // An external sign-on that gave no login id goes to ADFailed.aspx when config
                // ADFailed is "1", and to SignIn.aspx otherwise.
                if (((_signInMethod == "AdSignOn") || (_signInMethod == "AdfService") || (_signInMethod == "SingPass")) && string.IsNullOrEmpty(_signInToken.LoginId))
                    Response.Redirect((ConfigUtil.Key("ADFailed") == "1") ? "~/ADFailed.aspx" : "~/SignIn.aspx");

                if ((!String.IsNullOrEmpty(RequestKeys["f"])) && (_signInMethod == "AdfService"))
                {
                    string str = "i=" + RequestKeys["i"] + "&g=Invalid user." + "&t=" + DateTime.Now.AddSeconds(10).ToString("yyyy-MM-dd HH:mm:ss");
                    string goURL = RequestKeys["f"] + "?" + EncryptUtil.AesEncrypt(str);
                    Response.Redirect(goURL);
                }

                throw new Exception(_signInHandler.Result.Message);
            }

            // The second check does the same for the payroll variants, and only
            // AdfServicePayrollLogin returns to "f".
            if (!_signInHandler.VerifyPayrollLogin())
            {
                if (((_signInMethod == "AdfServicePayrollLogin") || (_signInMethod == "SingPassPayrollLogin")) && string.IsNullOrEmpty(_signInToken.LoginId))
                    Response.Redirect((ConfigUtil.Key("ADFailed") == "1") ? "~/ADFailed.aspx" : "~/SignIn.aspx");

                if ((!String.IsNullOrEmpty(RequestKeys["f"])) && (_signInMethod == "AdfServicePayrollLogin"))
                {
                    string str = "i=" + RequestKeys["i"] + "&g=Invalid user." + "&t=" + DateTime.Now.AddSeconds(10).ToString("yyyy-MM-dd HH:mm:ss");
                    string goURL = RequestKeys["f"] + "?" + EncryptUtil.AesEncrypt(str);
                    Response.Redirect(goURL);
                }

                throw new Exception(_signInHandler.Result.Message);
            }
        }

        /// <summary>
        /// Only Link checks a password in this method. All the methods returned early, as well as
        /// any method not named here, pass through without a check.
        /// </summary>
        protected void VerifyUserPwd()
        {
            if (_signInMethod == "AdSignOn") return;
            if (_signInMethod == "AdfService") return;
            if (_signInMethod == "AdfServicePayrollLogin") return;
            if (_signInMethod == "SingPass") return;
            if (_signInMethod == "SingPassPayrollLogin") return;

            if (_signInMethod == "LoginPage") return;
            if (_signInMethod == "MobileLogin") return;
            if (_signInMethod == "PayrollLogin") return;

            if (_signInMethod == "Link")
            {
                bool b = _signInHandler.VerifyEmailPwd();

                if (b)
                {
                    // On success, the handler's password-change flag becomes "1" or empty, and its
                    // change date is written as "dd/MM/yyyy".
                    _signInToken.PwdChange = _signInHandler.Param.PwdChange ? "1" : string.Empty;
                    _signInToken.PwdChangeDate = _signInHandler.Param.PwdChangeDate.HasValue ? _signInHandler.Param.PwdChangeDate.Value.ToString("dd/MM/yyyy") : string.Empty;
                }
                else
                {
                    // A failed Link login is recorded as a "Fail" row with the client IP before
                    // the exception is thrown.
                    var locationEntity = new LocationEntity { LoginId = _signInToken.LoginId, EmpNo = _signInToken.EmpNo, Module = "System", Ip = Request.ServerVariables["REMOTE_ADDR"], Result = "Fail", Action = "Login", Location = _signInMethod, Date = DateTime.Now, Time = DateTime.Now.ToString("HH:mm").ToTime() };
                    new BaseHandler(Credential).Insert(locationEntity);

                    var exception = new Exception(Messages.Alert.UnauthorisedAccess) { Source = _signInMethod };
                    throw exception;
                }
            }
        }

        /// <summary>
        /// Asks the handler to load the credential. On failure, an external sign-on without a login
        /// id goes back to SignIn.aspx, and any other failure throws.
        /// </summary>
        public void GetCredential()
        {
            if (!_signInHandler.GetCredential())
            {
                if (((_signInMethod == "AdSignOn") || (_signInMethod == "AdfService") || (_signInMethod == "AdfServicePayrollLogin") || (_signInMethod == "SingPass")) && string.IsNullOrEmpty(_signInToken.LoginId))
                    Response.Redirect("~/SignIn.aspx");

                throw new Exception(_signInHandler.Result.Message);
            }
        }

        /// <summary>
        /// Writes the "Success" login row. It runs after GetCredential, so the credential used to
        /// insert it is complete.
        /// </summary>
        public void LogCredential()
        {
            LocationEntity locationEntity = new LocationEntity { LoginId = _signInToken.LoginId, EmpNo = _signInToken.EmpNo, Module = "System", Ip = Request.ServerVariables["REMOTE_ADDR"], Result = "Success", Action = "Login", Location = _signInMethod.ToString(), Date = DateTime.Now, Time = DateTime.Now.ToString("HH:mm").ToTime() };
            new BaseHandler(Credential).Insert(locationEntity);
        }

        /// <summary>
        /// Sets PwdChange: "1" for a temporary password, "2" for an expired one and "3" when the
        /// user asked to change it. Admins skip the expiry and change-request checks.
        /// </summary>
        protected void ChangePassword()
        {
            if (_signInToken.IsAdmin)
            {
                // For an admin, only the fixed P value forces the change flag.
                if (_signInToken.P == "hJ+8nasdEK4mY80JGPNDKA%3d%3d") _signInToken.PwdChange = "1";
                return;
            }

            if (_signInMethod == "AdSignOn") return;
            if (_signInMethod == "AdfService") return;
            if (_signInMethod == "AdfServicePayrollLogin") return;
            if (_signInMethod == "SingPass") return;
            if (_signInMethod == "SingPassPayrollLogin") return;
            if (_signInMethod == "PayrollLogin") return;
            if (_signInMethod == "Switch") return;

            // The password expires PwdChangeDay days after PwdChangeDate. For example, with a day
            // count of 90, the flag becomes "2" from the 90th day onward.
            if (!string.IsNullOrEmpty(_signInToken.PwdChangeDate) && !string.IsNullOrEmpty(_signInToken.PwdChangeDay))
            {
                DateTime expireDate = _signInToken.PwdChangeDate.ToDateTime().AddDays(_signInToken.PwdChangeDay.ToInt());

                if (DateTime.Now.Date >= expireDate)
                    _signInToken.PwdChange = "2"; //pwd expire
            }

            // "l" is the same key that GetSignInToken stores as Location. The value "changepwd"
            // sets "3", which overrides an expiry flag.
            if (RequestKeys["l"] == "changepwd")
                _signInToken.PwdChange = "3"; // change pwd via change password item
        }

        protected void GetModules()
        {
            // For the payroll sign-in methods, the module list is asked to exclude modules that
            // are hidden and inactive.
            bool excludeHideInActive = (_signInMethod == "PayrollLogin") || (_signInMethod == "AdfServicePayrollLogin") || (_signInMethod == "SingPassPayrollLogin");

            var moduleHandler = new ModuleHandler(Credential, _signInToken.IsMobile);
            var dt = moduleHandler.GetModules(excludeHideInActive, _signInToken.Company, _signInToken.IsCrossCompany);

            // Only the trimmed CODE column is kept, and these codes are what RedirectToModule
            // matches against Module.
            List<string> list = (from dr in dt.Rows.Cast<DataRow>()
                                 select dr["CODE"].ToTrim()).ToList();

            _activeModules = list;
        }

        /// <summary>
        /// Builds one session token for each active module. A single credential instance is reused,
        /// with its Module and Company reset on every pass so that one initializer cannot carry
        /// changes into the next.
        /// </summary>
        protected void InitModuleToken()
        {
            CredentialToken credential = Credential;
            string originCompany = Credential.Company;
            var moduleHandler = new ModuleHandler(credential, false);

            foreach (string item in _activeModules)
            {
                credential.Module = item;
                credential.Company = originCompany;

                // ePayroll is initialized from the whole sign-in token, while every other module
                // goes through ModuleHandler.
                if (item == "ePayroll")
                {
                    dynamic payrollToken = new EPayrollManager(credential).InitializePayrollToken(_signInToken);
                    // The token is dynamic, so it must expose Name at runtime. Name is the key
                    // used to store it in Session.
                    WebReflectionUtilSingleton.Instance.SetSessionInstance(payrollToken.Name, (object)payrollToken);
                }
                else
                {
                    dynamic moduleToken = moduleHandler.InitializeToken(credential);
                    WebReflectionUtilSingleton.Instance.SetSessionInstance(moduleToken.Name, (object)moduleToken);
                }
            }
        }

        protected void RedirectToModule(SignInToken signInToken)
        {
            // if user selected module is not active (eg. deactivated in 98msm, need to select another module in this company list)
            if (!_activeModules.Contains(signInToken.Module)) signInToken.Module = _activeModules.ElementAt(0);

            Session["SignInToken"] = signInToken;

            // Without NewSignIn, the target is the mobile page or the index page, relative to the
            // application root.
            string goURL = string.Format("~/{0}", signInToken.IsMobile ? signInToken.MobilePage : signInToken.IndexPage);

            if (ConfigUtil.Key("NewSignIn").Equals("1")) goURL = string.Format("~/p/{0}", signInToken.IndexPage);

            // With a session id carried in the URL, the redirect goes to an absolute "lndex.aspx"
            // address whose whole query is the temporary id.
            if (Session.CookieMode == HttpCookieMode.UseUri)
            {
                // The temporary id is "k" if the request has one, or otherwise a new GUID with its
                // hyphens removed, which is 32 hex characters.
                string tempid = !String.IsNullOrEmpty(Request["k"]) ? Request["k"] : Guid.NewGuid().ToString().Replace("-", "");
                string newid = EncryptUtil.AesEncrypt(tempid);
                string sid = EncryptUtil.AesEncrypt(Session.SessionID);

                // The cookie's name is the encrypted temporary id, and its "s" value is the
                // encrypted session id.
                Response.Cookies.Add(new HttpCookie(newid) { ["s"] = sid });

                goURL = string.Format("{0}://{1}{2}/{3}?{4}", Request.Url.Scheme, Request.Url.Host, Request.ApplicationPath, "lndex.aspx", tempid);
            }

            Response.Redirect(goURL);
        }

        /// <summary>
        /// Loads the company's default System parameters and maps them onto a new token. Company is
        /// set afterwards, so it always matches the argument.
        /// </summary>
        private SignInToken CreateSignInToken(string company)
        {
            ParamHandler paramHandler = new ParamHandler(new CredentialToken { Company = company });
            ParamParam param = new ParamParam { Field = ParamParam.Fields.Default, Query = { Module = "System" } };
            DataTable dt = paramHandler.Get(param);
            
            SignInToken signInToken = dt.ToToken<SignInToken>();
            signInToken.Company = company;
            return signInToken;
        }

        /// <summary>
        /// "b" forces the Mobile value. Otherwise, a mobile user agent on a request with a query
        /// string sets "1", but only if Mobile is still empty.
        /// </summary>
        protected void GetClientAgent()
        {
            if (!String.IsNullOrEmpty(RequestKeys["b"]))
            {
                _signInToken.Mobile = RequestKeys["b"];  // force to mobile
            }
            else if (!String.IsNullOrEmpty(Request.QueryString.ToString()) && MobileUtil.IsMobileUserAgent && String.IsNullOrEmpty(_signInToken.Mobile))
            {
                _signInToken.Mobile = "1";
            }

            // The setting "*" turns mobile off for every module. Any other setting uses a
            // substring test, so the setting "AB;CD" also matches a module named "A".
            if (ConfigUtil.Key("DisableModuleInMobile") == "*" || ConfigUtil.Key("DisableModuleInMobile").Contains(_signInToken.Module))  // disable all modules in mobile
            {
                _signInToken.Mobile = null;
            }
        }

        /// <summary>
        /// OnlineUser "1" records the user without checking, and "2" rejects a login that is
        /// already online. Any other value does neither.
        /// </summary>
        protected void CheckOnlineUser()
        {
            if (ConfigUtil.Key("OnlineUser") == "1")   // not checking OnlineUser
            {
                UpdateOnlineUser(_signInToken.LoginId, _signInToken.EmpNo, _signInToken.EmpName, _signInMethod, false);
            }

            if (ConfigUtil.Key("OnlineUser") == "2") // checking OnlineUser
            {
                if (!UpdateOnlineUser(_signInToken.LoginId, _signInToken.EmpNo, _signInToken.EmpName, _signInMethod, true))
                {
                    throw new Exception(Messages.Alert.UserAlreadyLogin);
                }
            }
        }

        /// <summary>
        /// Returns false only when check is true and the user is already online. In every other
        /// case it records the user with the client IP and returns true.
        /// </summary>
        private bool UpdateOnlineUser(string loginId, string empNo, string empName, string signInMethod, bool check)
        {
            // SQL connections use the SqlDatabase config key as the database name, and other types
            // use the company.
            string database = ConfigUtil.Key("ConnectionType") == "SQL" ? ConfigUtil.Key("SqlDatabase") : _signInToken.Company;
            OnlineUserUtil onlineUser = new OnlineUserUtil(database, "");

            if (check && onlineUser.IsOnline(_signInToken.Company, loginId, ""))  // user already logged into system
            {
                return false;
            }

            onlineUser.CheckOnline(loginId, empNo, empName, _signInToken.Company, signInMethod, "", Request.ServerVariables["REMOTE_ADDR"]);
            return true;
        }

        /// <summary>
        /// Applies only when config LicenseCount is "1" and the method is PayrollLogin. The limit
        /// comes from query key "o" through Param.
        /// </summary>
        protected void CheckOnlineCount()
        {
            if ((ConfigUtil.Key("LicenseCount") == "1") && (_signInHandler.Param.Method == "PayrollLogin"))
            {
                string database = ConfigUtil.Key("ConnectionType") == "SQL" ? ConfigUtil.Key("SqlDatabase") : _signInToken.Company;
                OnlineUserUtil onlineUser = new OnlineUserUtil(database, "");

                var licenseCount = _signInHandler.Param.LicenseCount;

                int i = licenseCount.ToInt();

                // A converted value of -1 is rejected as invalid before the count is compared.
                if (i == -1)
                {
                    throw new Exception("Invalid license count.");
                }

                if (onlineUser.ExceedLicenseCount(i))
                {
                    // Before rejecting the login, this user's entry for the current session is
                    // removed.
                    new OnlineUserUtil(database, "").RemoveUser(_signInToken.LoginId, HttpContext.Current.Session.SessionID);
                    throw new Exception("Login user exceed license count.");
                }
            }
        }

        /// <summary>
        /// For admins, and only when config MaintainCheck is "1", compares each module's table
        /// script against marker files. If any marker is missing, it redirects to
        /// MaintainTable.aspx.
        /// </summary>
        protected void MaintainCheck()
        {
            if (!_signInToken.IsAdmin) return;

            bool allowMaintain = (ConfigUtil.Key("MaintainCheck") == "1")?true:false;
            if (!allowMaintain) return;

            bool needChK = false;

            //此目錄,用以放每個公司轉換後的檔案.之後的比較是與此目錄中的檔案比較
            string maintainCheck = Server.MapPath("~/Maintain/Log/Check");
            // Split always returns at least one element, so an empty ModuleList still runs the
            // loop once with an empty module name.
            List<string> modules = ConfigUtil.Key("ModuleList").Split(';').ToList<string>();
            string dbTable = "";

            string DBType = ConfigUtil.Key("ConnectionType");

            bool existCheck = Directory.Exists(maintainCheck);
            var att = new AttachUtil();        

            if (!existCheck) Directory.CreateDirectory(maintainCheck);

            // The file name prefix depends on the connection type: "ads_" for ADS, "sql_" for SQL
            // and nothing for any other type.
            switch (DBType)
            {
                case "ADS":
                case "ADSOLEDB":
                    dbTable = "ads_";
                    break;
                case "SQL":
                    dbTable = "sql_";
                    break;
            }

            if (modules.Count > 0)
            {
                Dictionary<string, string> existTable = att.GetAllTxtFiles(maintainCheck);

                foreach (string module in modules)
                {
                    string path = "";

                    // TimeSolution and eSolution share one script at the root. Every other module
                    // uses the script in its own folder.
                    if (module.ToUpper().Equals("TimeSolution".ToUpper()) || module.ToUpper().Equals("eSolution".ToUpper()))
                    {
                        path = Server.MapPath("~/DBScripts/" + dbTable + "table_shared.txt");
                    }
                    else
                    {
                        path = Server.MapPath("~/" + module + "/DBScripts/" + dbTable + "table_" + module + ".txt");
                    }

                    if (File.Exists(path))
                    {
                        FileInfo fi = new FileInfo(path);
                        string time = fi.LastWriteTime.ToString("yyyyMMdd HHmmss");
                        // The key is the upper-cased "[module][yyyyMMdd HHmmss][company]", with
                        // the time taken from the script's last write time. Editing a script
                        // therefore changes its key and triggers the redirect.
                        string check = ("[" + module + "][" + time + "][" + Credential.Company + "]").ToUpper();

                        if (!existTable.ContainsKey(check))
                        {
                            needChK = true;
                            // The first missing key is enough, so the loop stops there.
                            break;
                        }
                    }
                }
            }

            if (needChK)  // need to transfer fin
                Response.Redirect("~\\MaintainTable.aspx?isneedcheck=1&portal=1&company=" + Credential.Company);
        }

        /// <summary>
        /// Only LoginPage requests are checked, and only when they carry "t". If the time has
        /// passed, the page counts as expired.
        /// </summary>
        protected void CheckTimeout()
        {
            if (_signInMethod != "LoginPage") return;
            if (string.IsNullOrEmpty(RequestKeys["t"])) return;

            string t = RequestKeys["t"];
            if (DateTime.Now > Convert.ToDateTime(t)) throw new Exception(Messages.Alert.PageExpired); 
        }

        protected void CheckWhiteIp()
        {
            string remoteAddr = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];

            // The company is passed twice and the module is always "ePayroll". An invalid result
            // throws with the message returned alongside it.
            Tuple<bool, string> result = WhiteIpUtil.CheckWhiteIp(remoteAddr, _signInToken.Company, _signInToken.Company, "ePayroll");

            bool isValid = result.Item1;
            string message = result.Item2;

            if (!isValid) throw new Exception(message);
        }

        /// <summary>
        /// Delegates to the handler. It runs after verification and before the password flags are
        /// set.
        /// </summary>
        protected void ClearTempPassword()
        {
            _signInHandler.ClearTempPassword();
        }

        protected void SetTimeoutCompany()
        {
            // With setting "2", any existing company cookie is expired and then written again with
            // the current company.
            if (ConfigUtil.Key("HideCompanyDropDownList") == "2")  // hide company dropdown list + timeout
            {
                if (Request.Cookies["TimeSolutionCompany"] != null)
                    Response.Cookies["TimeSolutionCompany"].Expires = DateTime.Now.AddDays(-1d);

                HttpCookie cookie = new HttpCookie("TimeSolutionCompany", _signInToken.Company);
                Response.SetCookie(cookie);
            }
        }
    }
}
