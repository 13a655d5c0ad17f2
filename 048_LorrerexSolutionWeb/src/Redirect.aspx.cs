/*
 * Works out how the request arrived (a session token, AD sign-on, an emailed link, an old login
 * link or a company switch) and builds a SignInToken and CredentialToken from the session, the
 * query string and AD.Key settings. It then checks the user, logs the login and redirects into a
 * module. Page_Load fixes the order of these steps because later steps read fields set by earlier
 * ones. Every failed check throws an exception, and Page_Error catches it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Principal;
using System.Web.UI;
using AD = Lorrerex.Misc.Utils.ConfigUtil;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Core.Handlers;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;

namespace Lorrerex.Solution.Web
{
    public partial class Redirect : Page
    {
        /// <summary>
        /// GetSignInMethod picks the first source that matches, so an existing session token
        /// outranks every query parameter. Fail never escapes that method, because it throws
        /// instead.
        /// </summary>
        private enum SignInMethod
        {
            LoginPage,
            AdSignOn,
            EmailLink,
            OldLoginPage,
            SwitchCompany,
            Fail
        }

        /// <summary>
        /// Built from _signInToken and changed later: MappingWinId fills in EmpNo and
        /// InitModuleToken overwrites Module. It is the object passed to the module and mail log
        /// handlers.
        /// </summary>
        private CredentialToken _credential;
        private SignInToken _signInToken;
        private IEnumerable<string> _activeModules;
        private ModuleHandler _moduleHandler;
        private SignInMethod _signInMethod;
        private SignInHandler _signInHandler;
        private MailLogHandler _mailLogHandler;

        protected void Page_Load(object sender, EventArgs e)
        {
            // GetSignInToken branches on _signInMethod, so the method must be known before the
            // token is built.
            _signInMethod = GetSignInMethod();
            _signInToken = GetSignInToken();
            _credential = GetCredentialToken();

            // The handlers are built before MappingWinId may fill in EmpNo, and MappingWinId then
            // updates this same credential object.
            _moduleHandler = new ModuleHandler(_credential);
            _mailLogHandler = new MailLogHandler(_credential);

            // Copies the token's values into the handler's Param, so it must run after
            // GetSignInToken. MappingWinId later patches UserId.
            InitSignInHandler();

            StopApplication();
            MappingWinId();

            // VerifyUserId and VerifyUserPwd do nothing for LoginPage, AdSignOn and SwitchCompany.
            // For those methods a non-ADMIN user only goes through ChangePassword, and ADMIN goes
            // through no checks at all.
            if (_signInToken.EmpNo.ToUpper() != "ADMIN")
            {
                VerifyUserId();
                VerifyUserPwd();
                ChangePassword();
            }
            else if (_signInMethod == SignInMethod.EmailLink || _signInMethod == SignInMethod.OldLoginPage)
            {
                VerifyUserId();
                VerifyUserPwd();
            }

            // Each step below throws on failure, so a success log entry is written only after
            // GetCredential succeeds.
            GetCredential();
            LogCredential();
            _activeModules = GetModules();
            InitModuleToken();
            RedirectToModule();
        }

        protected void Page_Error(object sender, EventArgs e)
        {
            // Every exception thrown during Page_Load ends here, including the deliberate ones for
            // failed checks. The requested URL is passed on as the url parameter of the error
            // page.
            string _url = Request.RawUrl;
            Server.Transfer("/" + PathUtil.GetSolutionName() + "/ErrorPage.aspx?url=" + _url);
        }

        private SignInMethod GetSignInMethod()
        {
            // Checked in priority order: session, then AD sign-on, then page, link and finally
            // switch.
            _signInMethod = SignInMethod.Fail;

            if (Session["SignInToken"] as SignInToken != null)
            {
                _signInMethod = SignInMethod.LoginPage;
            }
            else if (AD.Key("ADSignOn") == "1" && Request["adswitch"] != "0")
            {
                _signInMethod = SignInMethod.AdSignOn;
            }
            else if (!string.IsNullOrEmpty(Request["page"]))
            {
                _signInMethod = SignInMethod.EmailLink;
            }
            else if (!string.IsNullOrEmpty(Request["link"]))
            {
                _signInMethod = SignInMethod.OldLoginPage;
            }
            else if (!string.IsNullOrEmpty(Request["switch"]))
            {
                _signInMethod = SignInMethod.SwitchCompany;
            }

            if (_signInMethod == SignInMethod.Fail)
            {
                throw new Exception("Unauthorized Access.");
            }

            return _signInMethod;
        }

        private SignInToken GetSignInToken()
        {
            // A switch or module request drops the session, so the token is reloaded from System
            // parameters. GetSignInMethod has already run by this point, so it still saw the old
            // session.
            if (!string.IsNullOrEmpty(Request["switch"]) || !string.IsNullOrEmpty(Request["module"]))
                Session.Clear();

            var token = Session["SignInToken"] as SignInToken;

            if (token == null)
            {
                // "-n-" in the company parameter stands for "&", so "A-n-B" becomes "A&B".
                var company = string.IsNullOrEmpty(Request["company"]) ? AD.Key("DefaultCompany") : Request["company"].Replace("-n-", "&");
                var handler = new ParameterHandler(new CredentialToken { Company = company });
                var param = new ParameterParam { Query = { Category = "System" } };

                var dat = handler.Get(param);
                token = dat.ToToken<SignInToken>();
            }

            token.LogDateTime = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");

            // Starts at "1". ChangePassword clears it only when a last password change date is
            // known.
            token.ChangePwd = "1";
            token.DbType = ConfigUtil.Key("ConnectionType");

            // With no year on the token, the current period is used. Period is a six-character
            // yyyyMM string, Year is its first four characters and Month the next two.
            if (string.IsNullOrEmpty(token.Year))
            {
                token.Period = DateTime.Now.Date.ToString("yyyyMM");
                token.Year = token.Period.Substring(0, 4);
                token.Month = token.Period.Substring(4, 2);
                token.Cycle = "E";
            }

            if (AD.Key("Enterprise") != "") token.Enterprise = AD.Key("Enterprise");
            token.DateFormat = "dd/MM/yyyy";
            if (AD.Key("DateFormat") != "") token.DateFormat = AD.Key("DateFormat").Trim();

            // Later settings win: "Leave", then StartModule, then the company-specific start
            // module. A module parameter in the request overrides all of them.
            if (string.IsNullOrEmpty(token.CurrentModule))
            {
                token.CurrentModule = "Leave";
                if (AD.Key("StartModule") != "") token.CurrentModule = AD.Key("StartModule");
                if (AD.Key(token.Company + "-StartModule") != "") token.CurrentModule = AD.Key(token.Company + "-StartModule");
            }
            if (!string.IsNullOrEmpty(Request["module"])) token.CurrentModule = Request["module"];
            if (!string.IsNullOrEmpty(Request["page"])) token.Page = Request["page"];
            // The period parameter is expected to have at least six characters. Cycle is taken
            // from the request along with it.
            if (!string.IsNullOrEmpty(Request["period"])) { token.Period = Request["period"]; token.Year = token.Period.Substring(0, 4); token.Month = token.Period.Substring(4, 2); token.Cycle = Request["cycle"]; }

            if (_signInMethod == SignInMethod.AdSignOn)
            {
                string _company = Request["company"];

                if (!string.IsNullOrEmpty(_company))
                {
                    _company = _company.Replace("-n-", "&");
                    // hash gives the index at which "#" is inserted into the company name. Company
                    // "AB" with hash=1 becomes "A#B", and a negative value leaves the name
                    // unchanged.
                    if (!string.IsNullOrEmpty(Request["hash"]))
                    {
                        int _listimg;
                        _listimg = int.Parse(Request["hash"]);
                        if (_listimg > -1)
                        {
                            _company = _company.Insert(_listimg, "#");
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(AD.Key("DefaultCompany")))
                {
                    _company = AD.Key("DefaultCompany");
                }
                else
                {
                    // With neither a company parameter nor a default company, the user is sent to
                    // ADFailed or SignIn. Response.Redirect(url) ends the response at this point.
                    Response.Redirect(AD.Key("ADFailed") == "1" ? "~/ADFailed.aspx" : "~/SignIn.aspx");
                }

                token.Company = _company;
                var _winId = User.Identity.Name;
                var _winId2 = User.Identity.Name;
                if (AD.Key("ADSignOnByWindowsIdentity") == "1")
                {
                    _winId = WindowsIdentity.GetCurrent().Name;
                    _winId2 = WindowsIdentity.GetCurrent().Name;
                }
                if (_winId.Contains("\\"))
                {
                    var temp = _winId.Split('\\');
                    _winId2 = temp[1];
                }
                if (AD.Key("ADSignOnWithDomain") == "1") _winId2 = _winId;
                token.WinId = _winId2;
                // The company may have changed above, so its start module is applied again. It
                // overrides a module parameter from the request.
                if (AD.Key(token.Company + "-StartModule") != "") token.CurrentModule = AD.Key(token.Company + "-StartModule");
                if (AD.Key("ADInterface") == "1") token.AdInterface = "1";
                // AD sign-on carries no password.
                token.P = "";
            }

            else if (_signInMethod == SignInMethod.EmailLink || _signInMethod == SignInMethod.OldLoginPage)
            {
                var company = Request["company"];

                if (!string.IsNullOrEmpty(company))
                    company = company.Replace("-n-", "&");

                if (!string.IsNullOrEmpty(Request["hash"]))
                {
                    int _listimg;
                    _listimg = int.Parse(Request["hash"]);
                    if (_listimg > -1)
                    {
                        company = company.Insert(_listimg, "#");
                    }
                }


                // The default company only fills in a company that is empty; it never replaces one
                // that was given.
                if (AD.Key("DefaultCompany") != "")
                {
                    if (string.IsNullOrEmpty(company)) company = AD.Key("DefaultCompany");
                }

                token.Company = company;

                if (!string.IsNullOrEmpty(Request["link"]))
                    token.OldLogin = Request["link"];

                if (!string.IsNullOrEmpty(Request["emp"]))
                    token.EmpNo = Request["emp"];

                if (!string.IsNullOrEmpty(Request["p"]))
                    token.P = Request["p"];

                // Query string decoding turns "+" into a space, so spaces are turned back into "+"
                // to restore the original value of p.
                token.P = string.IsNullOrEmpty(token.P) ? "" : token.P.Replace(" ", "+");
            }

            return token;
        }

        private CredentialToken GetCredentialToken()
        {
            // Copies EmpNo, Company and Period as they are now. Later changes to the token reach
            // the credential only where the code copies them over explicitly, as MappingWinId
            // does.
            return new CredentialToken
            {
                EmpNo = _signInToken.EmpNo,
                Company = _signInToken.Company,
                Period = _signInToken.Period
            };
        }

        private void StopApplication()
        {
            // A true result blocks every sign-in, and the handler's ErrMsg is the message shown.
            if (_signInHandler.StopApplication())
            {
                throw new Exception(_signInHandler.Result.ErrMsg);
            }
        }

        private void MappingWinId()
        {
            // For AD sign-on without an employee number, the employee is looked up by the
            // upper-cased WinId. The first row's EMP_NO is copied into the token, the credential
            // and the handler Param so that later checks and logs agree. If no row is found, EmpNo
            // stays empty.
            if (_signInMethod == SignInMethod.AdSignOn && string.IsNullOrEmpty(_signInToken.EmpNo))
            {
                var empHandler = new EmpHandler(_credential);
                var param = new EmpParam { Field = EmpParam.Fields.EmpNo, Query = { WinId = _signInToken.WinId.ToUpper() } };

                var dat = empHandler.Get(param);

                if (dat.Rows.Count > 0)
                {
                    _signInToken.EmpNo = dat.Rows[0]["EMP_NO"].ToTrim();
                    _credential.EmpNo = _signInToken.EmpNo;
                    _signInHandler.Param.UserId = _signInToken.EmpNo;
                }
            }
        }

        private void InitSignInHandler()
        {
            _signInHandler = new SignInHandler(_signInToken)
            {
                Param =
                {
                    LoginIdField = "EMP_NO",
                    UserId = _signInToken.EmpNo,
                    Pwd = _signInToken.P,
                    Year = _signInToken.Year,
                    Month = _signInToken.Month,
                    Company = _signInToken.Company
                }
            };
        }

        private void VerifyUserId()
        {
            // Only the link-based methods check the user id here.
            if (_signInMethod == SignInMethod.EmailLink || _signInMethod == SignInMethod.OldLoginPage)
            {
                if (!_signInHandler.VerifyUserId())
                {
                    throw new Exception(_signInHandler.Result.ErrMsg);
                }
            }
        }

        private void VerifyUserPwd()
        {
            // Session and AD sign-ins have no password check in this method.
            if (_signInMethod == SignInMethod.LoginPage
                || _signInMethod == SignInMethod.AdSignOn)
            {
                ;
            }

            else if (_signInMethod == SignInMethod.EmailLink || _signInMethod == SignInMethod.OldLoginPage)
            {
                // On success, the last password change date is kept for ChangePassword.
                var verify = _signInHandler.VerifyEmailPwd();

                if (verify)
                {
                    _signInToken.LastChangePwd = _signInHandler.Param.LastChangePwd;
                }
                else
                {
                    // A failed attempt is logged with the client address before the exception is
                    // thrown.
                    _mailLogHandler.Insert("System", _signInToken.EmpNo, _signInMethod.ToString(),
                        "Login", "Fail", Request.ServerVariables["REMOTE_ADDR"]);

                    throw new Exception("Unauthorize Access. [" + _signInToken.Company + "]");
                }
            }
        }

        public void GetCredential()
        {
            if (!_signInHandler.GetCredential())
            {
                throw new Exception(_signInHandler.Result.ErrMsg);
            }
        }

        public void LogCredential()
        {
            _mailLogHandler.Insert("System", _signInToken.EmpNo, _signInMethod.ToString(),
                        "Login", "Success", Request.ServerVariables["REMOTE_ADDR"]);
        }

        private void ChangePassword()
        {
            // ChangePwd ends as "1" (no last change date known), "" (nothing due), "2" (password
            // expired) or "3" (change requested via page=changepwd).
            if (!string.IsNullOrEmpty(_signInToken.LastChangePwd))
                _signInToken.ChangePwd = "";

            if (_signInToken.LastChangePwd != "" && _signInToken.ChangePwd != "1" && _signInToken.PwdChangeDay != "")
            {
                Int32 _wkdays;
                _wkdays = 0;
                var tgldate = Convert.ToDateTime(_signInToken.LastChangePwd);
                // Counts calendar days from the last change up to today, both ends included. A
                // change made three days ago gives 4, which exceeds a PwdChangeDay of "3" and sets
                // ChangePwd to "2".
                for (var i = tgldate; i <= DateTime.Now.Date; i = i.AddDays(1))
                {
                    _wkdays++;
                }
                if (_wkdays > Convert.ToInt16(_signInToken.PwdChangeDay)) _signInToken.ChangePwd = "2";
            }

            // A requested change overrides the expiry result. It does not stop the reminder below,
            // because that check only excludes "1".
            if (Request["page"] == "changepwd") _signInToken.ChangePwd = "3";

            // Uses the same inclusive day count against PwdRemindDay; once that is exceeded, the
            // reminder text is shown as TopMsg.
            if (_signInToken.LastChangePwd != "" && _signInToken.ChangePwd != "1" && _signInToken.PwdRemindDay != "")
            {
                Int32 _wkdays;
                _wkdays = 0;
                var tgldate = Convert.ToDateTime(_signInToken.LastChangePwd);
                for (var i = tgldate; i <= DateTime.Now.Date; i = i.AddDays(1))
                {
                    _wkdays++;
                }
                if (_wkdays > Convert.ToInt16(_signInToken.PwdRemindDay)) _signInToken.TopMsg = _signInToken.PwdRemindMsg;
            }
        }

        private IEnumerable<string> GetModules()
        {
            var parameterHandler = new ParameterHandler(_credential);
            var param = new ParameterParam { Query = { Category = "Module" } };

            DataTable dat = parameterHandler.Get(param);

            // Active modules are the Module parameters whose VALUE is 'T', sorted by PARAM. The
            // current module is appended when missing, so it is always initialized even if it is
            // not active.
            var dv = new DataView(dat) { RowFilter = "VALUE = 'T'", Sort = "PARAM asc" };
            var list = dv.Cast<DataRowView>().Select(view => view["PARAM"].ToTrim()).ToList();

            if (!list.Contains(_signInToken.CurrentModule))
                list.Add(_signInToken.CurrentModule);

            return list;
        }

        private void InitModuleToken()
        {
            // The same credential object is reused, with Module overwritten on each pass, so after
            // the loop it holds the last module.
            foreach (var module in _activeModules)
            {
                _credential.Module = module;
                _moduleHandler.InitializeToken(_credential);
            }
        }

        private void RedirectToModule()
        {
            // The token is stored before the redirect, because Response.Redirect ends the
            // response.
            Session["SignInToken"] = _signInToken;

            // ADMIN goes to IndexPage. The redirect ends the request, so ProcessRedirect is never
            // reached for ADMIN.
            if (_signInToken.EmpNo.Equals("ADMIN", StringComparison.InvariantCultureIgnoreCase))
            {
                Response.Redirect("~/" + _signInToken.IndexPage);
            }

            _moduleHandler.ProcessRedirect(_signInToken.CurrentModule);
        }

    }
}
