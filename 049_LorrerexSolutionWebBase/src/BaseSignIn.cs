/*
 * Runs an ASP.NET Web Forms sign-in page whose controls are supplied by subclasses. On first load
 * it fills the month, company and year lists, applies config-driven layout and redirects, and on
 * every request it reloads the company's System-module parameters and checks the caller's IP.
 * Settings come from ConfigUtil keys, many of them overridden per company by parameter rows read
 * in ReInitControls. Values that must survive postbacks, such as the two-factor mode and the
 * login-id field, live in ViewState, while the captcha answer lives in Session for the sign-in
 * click to check. A successful sign-in rotates the session id, builds an AES-encrypted query
 * string of the result and redirects to Redirect.aspx, or to TwoFA.aspx when two-factor applies to
 * a non-ADMIN user.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Security.Principal;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Encryption;
using Lorrerex.Misc.Utils;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Params.Querys;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Misc.Utils;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Web.Misc.Utils;
namespace Lorrerex.Solution.Web.Base
{
    /// <summary>
    /// Base Sign In
    /// </summary>
    public abstract class BaseSignIn : Page
    {
        /// <summary>
        /// Holds values decoded from an encrypted query string by GetRequestKeys. It stays empty
        /// when the query string is not Base64, so callers read RequestKeys first and fall back to
        /// Request[...] when the value is empty.
        /// </summary>
        protected RequestUtil RequestKeys = new RequestUtil();

        #region Controls

        /// <summary>
        /// btnSignIn control
        /// </summary>
        protected System.Web.UI.WebControls.Button btnSignIn;

        /// <summary>
        /// ddlCountry control
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlCountry;

        /// <summary>
        /// ddlCompany control
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlCompany;

        /// <summary>
        /// ddlYear control
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlYear;

        /// <summary>
        /// ddlMonth control
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlMonth;

        /// <summary>
        /// ddlCycle control
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlCycle;

        /// <summary>
        /// dvCaptcha control
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl dvCaptcha;

        /// <summary>
        /// dvOtp control
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl dvOtp;

        /// <summary>
        /// dvQrCode control
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl dvQrCode;

        /// <summary>
        /// dvQrCode2 control
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl dvQrCode2;

        /// <summary>
        /// liCountry control
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl liCountry;

        /// <summary>
        /// liCompany control
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl liCompany;

        /// <summary>
        /// liPeriod control
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl liPeriod;

        /// <summary>
        /// tdQr1 control
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlContainerControl tdQr1;

        /// <summary>
        /// tdQr2 control
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlContainerControl tdQr2;

        /// <summary>
        /// imgMain control
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlImage imgMain;

        /// <summary>
        /// imgLogo control
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlImage imgLogo;

        /// <summary>
        /// imgQrCode control
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlImage imgQrCode;

        /// <summary>
        /// imgQrCode2 control
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlImage imgQrCode2;

        /// <summary>
        /// imgCap control
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlImage imgCap;

        /// <summary>
        /// lnkForgotPwd control
        /// </summary>
        protected System.Web.UI.WebControls.LinkButton lnkForgotPwd;

        /// <summary>
        /// litSingPass control
        /// </summary>
        protected Literal litSingPass;

        /// <summary>
        /// lblGreetingMsg control
        /// </summary>
        protected System.Web.UI.WebControls.Label lblGreetingMsg;

        /// <summary>
        /// lblMessage control
        /// </summary>
        protected System.Web.UI.WebControls.Label lblMessage;

        /// <summary>
        /// lblCountry control
        /// </summary>
        protected System.Web.UI.WebControls.Label lblCountry;

        /// <summary>
        /// lblEmpNo control
        /// </summary>
        protected System.Web.UI.WebControls.Label lblEmpNo;

        /// <summary>
        /// lblQrCode control
        /// </summary>
        protected System.Web.UI.WebControls.Label lblQrCode;

        /// <summary>
        /// lblQrCode2 control
        /// </summary>
        protected System.Web.UI.WebControls.Label lblQrCode2;

        /// <summary>
        /// lblStopApplicationMsg control
        /// </summary>
        protected System.Web.UI.WebControls.Label lblStopApplicationMsg;

        /// <summary>
        /// litSsl control
        /// </summary>
        protected System.Web.UI.WebControls.Label litSsl;

        /// <summary>
        /// litTop1 control
        /// </summary>
        protected Literal litTop1;

        /// <summary>
        /// litTop2 control
        /// </summary>
        protected Literal litTop2;

        /// <summary>
        /// litMessage control
        /// </summary>
        protected Literal litMessage;

        /// <summary>
        /// litBody control
        /// </summary>
        protected Literal litBody;

        /// <summary>
        /// litNews control
        /// </summary>
        protected Literal litNews;

        /// <summary>
        /// txtCompany control
        /// </summary>
        protected TextBox txtCompany;

        /// <summary>
        /// txtEmpNo control
        /// </summary>
        protected TextBox txtEmpNo;

        /// <summary>
        /// txtOtp control
        /// </summary>
        protected TextBox txtOtp;

        /// <summary>
        /// txtPassword control
        /// </summary>
        protected TextBox txtPassword;

        /// <summary>
        /// txtCaptcha control
        /// </summary>
        protected TextBox txtCaptcha;
        #endregion

        #region Protected Properties

        /// <summary>
        /// Message
        /// </summary>
        protected string Message;

        #endregion

        #region Private Properties

        /// <summary>
        /// Company
        /// </summary>
        protected string Company => txtCompany.Visible ? txtCompany.Text.Trim().ToUpper() : ddlCompany.SelectedValue;

        /// <summary>
        /// Mobile
        /// </summary>
        protected virtual string Mobile => "0";

        /// <summary>
        /// Root Path
        /// </summary>
        protected string RootPath => Mobile == "1" ? "m/" : string.Empty;

        /// <summary>
        /// Image Path
        /// </summary>
        protected string ImagePath => Mobile == "1" ? "../" : string.Empty;

        /// <summary>
        /// TwoFactor
        /// </summary>
        private string TwoFactor
        {
            // Kept in ViewState so the mode loaded by ReInitControls is still known when
            // btnSignIn_Click runs on the postback. A missing entry is first stored as an empty
            // string before it is read.
            get { if (ViewState["TwoFactor"] == null) ViewState["TwoFactor"] = ""; return ViewState["TwoFactor"].ToTrim(); }
            set { ViewState["TwoFactor"] = value; }
        }

        /// <summary>
        /// TwoFactorExpire
        /// </summary>
        private string TwoFactorExpire
        {
            // Falls back to "2" both when nothing is stored and when an empty value is stored.
            // This covers a '2fa' parameter row whose VALUE2 is empty.
            get { if (ViewState["TwoFactorExpire"] == null) ViewState["TwoFactorExpire"] = "2"; var s = ViewState["TwoFactorExpire"].ToTrim(); return string.IsNullOrEmpty(s) ? "2" : s; }
            set { ViewState["TwoFactorExpire"] = value; }
        }

        /// <summary>
        /// hidCompany
        /// </summary>
        private string hidCompany
        {
            // Uses the same ViewState pattern as TwoFactor: an absent entry is stored as an empty
            // string first.
            get { if (ViewState["hidCompany"] == null) ViewState["hidCompany"] = ""; return ViewState["hidCompany"].ToTrim(); }
            set { ViewState["hidCompany"] = value; }
        }

        /// <summary>
        /// hidMobile
        /// </summary>
        private string hidMobile
        {
            // Set in InitControls to "1" when DisableModuleInMobile contains "*", and otherwise to
            // the mobile query value. When it is empty, a desktop page may send mobile user agents
            // to the mobile platform page.
            get { if (ViewState["hidMobile"] == null) ViewState["hidMobile"] = ""; return ViewState["hidMobile"].ToTrim(); }
            set { ViewState["hidMobile"] = value; }
        }

        /// <summary>
        /// hidLoginIdField
        /// </summary>
        private string hidLoginIdField
        {
            // Set from the login_id_field system parameter in ReInitControls. It is copied into
            // SignInToken.LoginIdField at sign-in only when it is non-empty.
            get { if (ViewState["hidLoginIdField"] == null) ViewState["hidLoginIdField"] = ""; return ViewState["hidLoginIdField"].ToTrim(); }
            set { ViewState["hidLoginIdField"] = value; }
        }

        /// <summary>
        /// lblStopApplication
        /// </summary>
        private string lblStopApplication
        {
            // Receives the stop_app VALUE1 read in ReInitControls, and ViewState keeps it across
            // postbacks.
            get { if (ViewState["lblStopApplication"] == null) ViewState["lblStopApplication"] = ""; return ViewState["lblStopApplication"].ToTrim(); }
            set { ViewState["lblStopApplication"] = value; }
        }

        /// <summary>
        /// SingPass
        /// </summary>
        private string SingPass
        {
            // Stored in Session rather than ViewState, so the value is shared by every page of the
            // same session.
            get { if (Session["SingPass"] == null) Session["SingPass"] = ""; return Session["SingPass"].ToTrim(); }
            set { Session["SingPass"] = value; }
        }

        /// <summary>
        /// CaptchaText
        /// </summary>
        private string CaptchaText
        {
            // Holds the answer for the captcha image last made by GetCaptcha. It is kept in
            // Session, not in the page's ViewState, and btnSignIn_Click compares the typed text
            // with it.
            get { if (Session["CaptchaText"] == null) Session["CaptchaText"] = ""; return Session["CaptchaText"].ToTrim(); }
            set { Session["CaptchaText"] = value; }
        }

        /// <summary>
        /// OnChangeCompany
        /// </summary>
        protected bool OnChangeCompany => Request.Params[postEventSourceID] == txtCompany.UniqueID;

        #endregion

        #region Events

        /// <summary>
        /// Page_Load
        /// </summary>
        protected virtual void Page_Load(object sender, EventArgs e)
        {
            // Must run first, because later steps read RequestKeys for the company, employee
            // number and redirect values.
            GetRequestKeys();
            if (!IsPostBack)
            {
                // Months are filled before InitControls, which reads ddlMonth.SelectedIndex when
                // HideYearMonthDropDownList is "2".
                FillDdlMonth();
                // InitControls may make txtCompany visible, which makes FillDdlCompany skip
                // loading the dropdown. It may also end the request with a redirect.
                InitControls();
                InitCaptcha();
                // The company must be selected before FillDdlYear, which reads leave-set periods
                // for the current Company.
                FillDdlCompany();
                FillDdlYear();

                // Runs last on first load, so a matching query string redirects only after the
                // controls are built.
                SignInRedirect();
            }
            else if (OnChangeCompany)
            {
                // A postback raised by txtCompany refills the years for the newly typed company;
                // other postbacks keep the existing list.
                FillDdlYear();
            }

            // Runs on every request, not only the first, because the company and its parameters
            // can change between postbacks.
            ReInitControls();
            // Runs after the page is set up. When the IP check fails it clears the controls and
            // ends the response, so nothing built above is rendered.
            CheckWhiteIp();
        }

        /// <summary>
        /// Page_Error
        /// </summary>
        protected void Page_Error(object sender, EventArgs e)
        {
            // Passes the raw URL, including its query string, to the error page. Server.Transfer
            // serves that page within the same request, without a browser round trip.
            var url = Request.RawUrl;
            Server.Transfer("/" + PathUtil.GetSolutionName() + "/ErrorPage.aspx?url=" + url);
        }

        /// <summary>
        /// btnSignIn_Click
        /// </summary>
        protected virtual void btnSignIn_Click(object sender, EventArgs e)
        {
            // When CyptoEncrypt is "1", the SubmitForm client script wired in InitControls has
            // encrypted both boxes, so they are decrypted here before use.
            var inputLoginId = ConfigUtil.Key("CyptoEncrypt") == "1" ? AESDecrypt.DecryptStringAES(txtEmpNo.Text.Trim()) : txtEmpNo.Text.Trim();
            // Upper-casing applies only under LoginIdUpperCase. The un-cased inputLoginId is still
            // the value later passed to ChangeSessionId.
            var loginId = ConfigUtil.Key("LoginIdUpperCase") == "1" ? inputLoginId.ToUpper() : inputLoginId.Trim();
            var inputPassword = ConfigUtil.Key("CyptoEncrypt") == "1" ? AESDecrypt.DecryptStringAES(txtPassword.Text.Trim()) : txtPassword.Text.Trim();
            // The OTP box feeds Param.IcNo below.
            var inputOtp = txtOtp.Text.Trim();

            // Set 2-Factor Auth as recommended in best practice
            var isTwoFactor = TwoFactor == "1" || TwoFactor == "2" || TwoFactor == "3" || TwoFactor == "gkey";

            //Mobile
            if (Mobile == "1" && loginId.ToUpper() == "ADMIN")
            {
                // Mobile subclasses, whose Mobile returns "1", refuse the ADMIN account before any
                // other check.
                MsgBox.Prompt(this, "Mobile platform only applicable to end user login.");
                return;
            }

            // The captcha panel is visible from first load when Captcha is "2", or after repeated
            // failures when Captcha is "1".
            if (dvCaptcha.Visible)
            {
                if (string.IsNullOrEmpty(txtCaptcha.Text.Trim()))
                {
                    // Clearing the login id on each rejection makes the user type it again.
                    txtEmpNo.Text = "";
                    txtCaptcha.Text = "";

                    MsgBox.Prompt(this, "Please input captcha.");
                    return;
                }

                // An exact, case-sensitive comparison with the answer GetCaptcha stored in
                // Session.
                if (txtCaptcha.Text != CaptchaText)
                {
                    txtEmpNo.Text = "";
                    txtCaptcha.Text = "";

                    // A fresh image replaces the one just failed, so the same image cannot be
                    // guessed twice.
                    GetCaptcha();

                    MsgBox.Prompt(this, "Invalid captcha input.");
                    return;
                }
            }

            // The login-id column chosen by the login_id_field parameter overrides the token's
            // default only when it is set.
            var token = new SignInToken();
            if (!string.IsNullOrEmpty(hidLoginIdField))
                token.LoginIdField = hidLoginIdField;

            // LoadDll may return a handler named by CustomSignInHandler. The casts below succeed
            // only if that handler is a SignInHandler; otherwise they throw InvalidCastException.
            ISignInHandler handler = new SignInHandler(token).LoadDll(ConfigUtil.Key("CustomSignInHandler"), new object[] { token });
            ((SignInHandler)handler).Param.LoginId = loginId;
            ((SignInHandler)handler).Param.IcNo = inputOtp;
            ((SignInHandler)handler).Param.Pwd = inputPassword;
            ((SignInHandler)handler).Param.Year = ddlYear.Text.Trim();
            ((SignInHandler)handler).Param.Month = ddlMonth.Text.Trim();
            ((SignInHandler)handler).Param.Cycle = ddlCycle.Text.Trim();
            ((SignInHandler)handler).Param.Company = Company;
            ((SignInHandler)handler).Param.Method = Request["m"] == "ePayroll" ? "PayrollLogin" : ConfigUtil.Key("ADAutheticate") == "1" ? "AdAuthenticate" : "LoginPage";
            ((SignInHandler)handler).Param.AdDomain = ConfigUtil.Key("ADDomain");
            ((SignInHandler)handler).Param.AdEmailDomain = ConfigUtil.Key("ADEmailDomain");
            ((SignInHandler)handler).Param.Ip = Request.ServerVariables["REMOTE_ADDR"];
            ((SignInHandler)handler).Param.Language = "En";

            // Handler Fail Retry
            var helper = new FailRetryUtil(Company, ConfigUtil.Key("FailRetryMax"), ConfigUtil.Key("FailRetryInterval"));

            // A locked id and IP pair is refused before any credential check, so TryLogin is never
            // called for it.
            if (helper.IsLock(loginId, Request.ServerVariables["REMOTE_ADDR"]))
            {
                MsgBox.Prompt(this, "User Id has been locked, please contact administrator.");
                return;
            }

            // The value read from the fail-retry store is passed to every TryLogin call below.
            var handlerGetId = helper.Get(loginId, Request.ServerVariables["REMOTE_ADDR"]);

            var resultLogin = new SignInEntity.Result();
            // Under LoginWithoutSelectCompany, non-ADMIN users need not pick the right company.
            // The selected company is tried first, then every company in ddlCompany in list order.
            if (ConfigUtil.Key("LoginWithoutSelectCompany") == "1" && loginId.ToUpper() != "ADMIN")
            {
                resultLogin = handler.TryLogin(handlerGetId);
                if (!resultLogin.IsLogin)
                {
                    for (var i = 0; i < ddlCompany.Items.Count; i++)
                    {
                        var crToken = new CredentialToken { Company = ddlCompany.Items[i].Value };
                        // Looks the login id up as an employee number, with a termination date of
                        // the first day of the current month, and retries only companies that
                        // return a row. Example: if company A fails, B has no row and C has one,
                        // the second TryLogin runs only against C.
                        var rqParam = new EmpParam { Query = { EmpNo = loginId, TerminationDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1) } };
                        var hdParam = rqParam;
                        var rsData = new EmpHandler(crToken).Get(hdParam);
                        if (rsData.Rows.Count > 0)
                        {
                            ((SignInHandler)handler).Param.Company = ddlCompany.Items[i].Value;
                            // resultLogin keeps the result of the last attempt, so if no company
                            // succeeds, the failure shown comes from the last company tried.
                            resultLogin = handler.TryLogin(handlerGetId);
                            if (resultLogin.IsLogin)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                // Without that option, only the selected or typed company is tried, once.
                resultLogin = handler.TryLogin(handlerGetId);
            }

            if (resultLogin.IsLogin)
            {
                // Update Session Id if login successfully as recommended in best practice
                ChangeSessionId(inputLoginId);
                // Copy Image File from backup folder to Image folder
                CopyImageFiles(loginId);
                // Update helper repository
                helper.Remove(loginId, Request.ServerVariables["REMOTE_ADDR"]);

                // TryLogin may have filled EmpNo, the password-change flags and LicenseCount, so
                // they are read back from the handler rather than from the form.
                var m = ((SignInHandler)handler).Param.Method;
                var empNo = ((SignInHandler)handler).Param.EmpNo;
                // Joins four values with "-n-": token P, "1" or empty for PwdChange, the change
                // date, and "1" or empty for TempChange. Example: P "abc", PwdChange true, empty
                // date and TempChange false give "abc-n-1-n--n-".
                var p = $"{((SignInHandler)handler).Token.P}-n-{(((SignInHandler)handler).Param.PwdChange ? "1" : "")}-n-{((SignInHandler)handler).Param.PwdChangeDate}-n-{(((SignInHandler)handler).Param.TempChange ? "1" : "")}";
                // Replaces ampersands in the company code with "-n-" so they cannot split the
                // query string. InitControls reverses this when the company comes back in c.
                var c = ((SignInHandler)handler).Token.Company.Replace("&", "-n-");
                // For m, l and r, values from encrypted keys take precedence over the plain query
                // string.
                var r = !string.IsNullOrEmpty(RequestKeys["m"]) ? RequestKeys["m"] : Request["m"];
                var x = ((SignInHandler)handler).Token.Period;
                var y = ((SignInHandler)handler).Token.Cycle;
                var b = Mobile;
                var o = ((SignInHandler)handler).Param.LicenseCount;
                var n = "";
                var g = "";
                var z = "";
                // Expiry timestamp carried as t. It is 10 seconds ahead normally and 3 minutes
                // ahead when two-factor applies.
                var t = !isTwoFactor ? DateTime.Now.AddSeconds(10).ToString("yyyy-MM-dd HH:mm:ss") : DateTime.Now.AddMinutes(3).ToString("yyyy-MM-dd HH:mm:ss");
                var l = !string.IsNullOrEmpty(RequestKeys["l"]) ? RequestKeys["l"] : Request["l"];
                var j = !string.IsNullOrEmpty(RequestKeys["r"]) ? RequestKeys["r"] : Request["r"];
                // Optional parts are added only when present, each with its own leading ampersand.
                if (!string.IsNullOrEmpty(l)) n = $"&l={l}";
                if (!string.IsNullOrEmpty(j)) g = $"&r={j}";
                if (((SignInHandler)handler).Param.IsUser) z = $"&z={((SignInHandler)handler).Param.IsUser}";
                // A per-user two-factor flag from the handler forces mode "2" with expiry "2",
                // whatever the page's setting.
                if (((SignInHandler)handler).Param.IsUser2FA)
                {
                    isTwoFactor = true;
                    TwoFactor = "2";
                    TwoFactorExpire = "2";
                }
                // For ePayroll logins, modes "4" and "5" are mapped to "2" and "1". Neither is in
                // the isTwoFactor list above, so without this mapping they would not trigger
                // two-factor.
                if (Request["m"] == "ePayroll" && TwoFactor == "4")
                {
                    isTwoFactor = true;
                    TwoFactor = "2";
                    TwoFactorExpire = "2";
                }
                else if (Request["m"] == "ePayroll" && TwoFactor == "5")
                {
                    isTwoFactor = true;
                    TwoFactor = "1";
                    TwoFactorExpire = "1";
                }
                // The handler's LoginId replaces the typed one, so the encoded u and the ADMIN
                // test below use the value the handler settled on.
                loginId = ((SignInHandler)handler).Param.LoginId;
                // This plain query string is encrypted before redirecting. Keys are the single
                // letters shown, with the n, g and z parts appended.
                var toEncode = $"a={m}&c={c}&u={loginId}&e={empNo}&p={p}&m={r}&x={x}&y={y}&b={b}&o={o}&t={t}{n}{g}{z}";
                // ADMIN always skips two-factor, even when it was forced above.
                if (loginId.ToUpper() != "ADMIN" & isTwoFactor)
                {
                    // The f value is a pipe-separated list: the redirect page, the sign-in page
                    // under RootPath, a time 30 seconds ahead, an empty field, then TwoFactor,
                    // TwoFactorExpire, CustomKey and IsUser.
                    var redirect = "&f=~/Redirect.aspx|~/{0}SignIn.aspx|{1}";
                    redirect = string.Format(redirect, RootPath, DateTime.Now.AddSeconds(30).ToString("yyyy-MM-dd HH:mm:ss"));
                    redirect += "|";
                    redirect = redirect + "|" + TwoFactor;
                    redirect = redirect + "|" + TwoFactorExpire;
                    redirect = redirect + "|" + ((SignInHandler)handler).Param.CustomKey;
                    redirect = redirect + "|" + ((SignInHandler)handler).Param.IsUser;
                    toEncode += redirect;
                    // The two-factor payload goes through two passes, AesEncrypt then AesEncrypt2,
                    // while the direct path below uses only AesEncrypt.
                    var encodeKeys = EncryptUtil.AesEncrypt(toEncode);
                    encodeKeys = EncryptUtil.AesEncrypt2(encodeKeys);
                    // Response.Redirect with one argument ends the response, so nothing after it
                    // runs for this request.
                    Response.Redirect($"~/{RootPath}TwoFA.aspx?{encodeKeys}");
                }
                else
                {
                    toEncode = EncryptUtil.AesEncrypt(toEncode);
                    Response.Redirect("~/Redirect.aspx?" + toEncode);
                }
            }
            else
            {
                // Update helper repository
                helper.Update(loginId, Request.ServerVariables["REMOTE_ADDR"], resultLogin.IsLock);

                // The login id is cleared after every failed attempt, once the fail-retry store
                // has been updated with the lock flag.
                txtEmpNo.Text = "";
                // With Captcha "1", the captcha appears only once resultLogin.Data reads as 2 or
                // more: Data "1" leaves it hidden and "2" shows it. With Captcha "2" it is always
                // visible and only the image is replaced.
                if (ConfigUtil.Key("Captcha") == "1")
                {
                    txtCaptcha.Text = "";
                    if (!string.IsNullOrEmpty(resultLogin.Data))
                    {
                        if (resultLogin.Data.ToInt() >= 2)
                        {
                            dvCaptcha.Visible = true;
                            GetCaptcha();
                        }
                    }
                }
                else if (ConfigUtil.Key("Captcha") == "2")
                {
                    txtCaptcha.Text = "";
                    GetCaptcha();
                }

                var message = resultLogin.Message;
                // A configured PwdIsLockMessage replaces the handler's text, and only for the
                // PwdIsLock code.
                if (resultLogin.Code == "PwdIsLock" && !string.IsNullOrEmpty(ConfigUtil.Key("PwdIsLockMessage")))
                    message = ConfigUtil.Key("PwdIsLockMessage");

                MsgBox.Prompt(this, message);
            }
        }

        /// <summary>
        /// ddlCountry_SelectedIndexChanged
        /// </summary>
        protected void ddlCountry_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reloads the page instead of posting back, so FillDdlCompany runs again on first load
            // with the new Country value passed to CompanyHandler.
            Response.Redirect($"~/{RootPath}Signin.aspx?Country={ddlCountry.SelectedValue.Trim()}");
        }

        /// <summary>
        /// Event For ddlCompany Index Changed Event
        /// </summary>
        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Refills the years and reloads the system parameters for the newly selected company.
            FillDdlYear();
            ReInitControls();
        }
        private void CheckWhiteIp()
        {
            // WhiteIpUtil receives the remote address, the c and m query values, and "ePayroll".
            // It returns a flag and the text to send when the caller is refused.
            var ip = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
            var c = Request["c"];
            var m = Request["m"];

            var result = WhiteIpUtil.CheckWhiteIp(ip, c, m, "ePayroll");
            var flag = result.Item1;
            var response = result.Item2;
            if (!flag)
            {
                // Clearing the controls and ending the response means only the refusal text
                // reaches the browser.
                Controls.Clear();
                Response.Write(response);
                Response.End();
            }
        }

        /// <summary>
        /// GenerateQrCode
        /// </summary>
        private void GenerateQrCode()
        {
            // Pages whose markup has no QR panel skip all QR work.
            if (dvQrCode == null) return;

            imgQrCode.Visible = false;
            dvQrCode.Visible = false;
            dvQrCode2.Visible = false;

            // QrCompany is a comma-separated allow-list matched exactly against Company, with no
            // trimming around commas. For example, "A, B" does not match "B", and with "A,B"
            // company "C" shows no QR code.
            if (!string.IsNullOrEmpty(ConfigUtil.Key("QrCompany")))
            {
                var qrCompany = ConfigUtil.Key("QrCompany").Split(',');
                if (!qrCompany.Contains(Company))
                {
                    return;
                }
            }

            // Config QR Code 1
            var qrApiUrl = ConfigUtil.Key("QrApiUrl");
            var qrApiDesc = ConfigUtil.Key("QrApiDesc");
            var hasqrApiUrl = false;

            // Config QR Code 2
            var hasqrApiUrl2 = false;

            // Images are cached under ~/Images/qrcode/, which is created on first use.
            var url = "~/Images/qrcode/";
            var path = Server.MapPath(url);
            if (!System.IO.Directory.Exists(path)) System.IO.Directory.CreateDirectory(path);

            // QR Code 1 generate
            if (!string.IsNullOrEmpty(qrApiUrl))
            {
                hasqrApiUrl = true;
                var testSize = 10;
                // The encoded text is the configured URL, a pipe and the company code. The file is
                // named {Company}_1.png.
                var qrText = qrApiUrl + "|" + Company;
                var status = Company + "_1.png";
                var qrcodeImage = ImageCodeGenerator.GenerateNewQrCode(qrText, testSize, null, 4);
                var base64 = ImageCodeGenerator.ConvertImageToBinaryString(qrcodeImage);

                // An existing file is never overwritten, so after QrApiUrl changes the old image
                // is still served until its file is removed.
                if (!System.IO.File.Exists(path + status))
                    qrcodeImage.Save(path + status);

                dvQrCode.Visible = true;
                imgQrCode.Visible = true;
                imgQrCode.Attributes.Add("src", url + status);

                if (!string.IsNullOrEmpty(qrApiDesc))
                    lblQrCode.Text = qrApiDesc;
            }

            // Config QR Code 2
            imgQrCode2.Visible = false;
            dvQrCode2.Visible = false;
            // The second code repeats the same steps with QrApiUrl2, QrApiDesc2 and the _2.png
            // suffix.
            var qrApiUrl2 = ConfigUtil.Key("QrApiUrl2");
            var qrApiDesc2 = ConfigUtil.Key("QrApiDesc2");

            // QR Code 2 Generate
            if (!string.IsNullOrEmpty(qrApiUrl2))
            {
                hasqrApiUrl2 = true;
                var testSize = 10;
                var qrText = qrApiUrl2 + "|" + Company;
                var status = Company + "_2.png";
                var qrcodeImage = ImageCodeGenerator.GenerateNewQrCode(qrText, testSize, null, 4);
                var base64 = ImageCodeGenerator.ConvertImageToBinaryString(qrcodeImage);

                if (!System.IO.File.Exists(path + status))
                    qrcodeImage.Save(path + status);

                dvQrCode2.Visible = true;
                imgQrCode2.Visible = true;

                imgQrCode2.Attributes.Add("src", url + status);

                if (!string.IsNullOrEmpty(qrApiDesc2))
                    lblQrCode2.Text = qrApiDesc2;
            }

            // Interface QR Code 1 and QR Code 2
            if (hasqrApiUrl && hasqrApiUrl2)
            {
                // With two codes, each cell takes half the row. With one, that cell takes the full
                // width and the other is hidden. With neither, the cell styles are left untouched.
                tdQr1.Style.Add("width", "50%");
                tdQr2.Style.Add("width", "50%");
                tdQr1.Style.Add("display", "");
                tdQr2.Style.Add("display", "");
            }
            else if (hasqrApiUrl && !hasqrApiUrl2)
            {
                tdQr1.Style.Add("width", "100%");
                tdQr2.Style.Add("display", "none");
            }
            else if (!hasqrApiUrl && hasqrApiUrl2)
            {
                tdQr1.Style.Add("display", "none");
                tdQr2.Style.Add("width", "100%");
            }
        }

        /// <summary>
        /// InitControls
        /// </summary>
        protected virtual void InitControls()
        {
            //if solution is enterprise
            if (ConfigUtil.Key("Enterprise") == "2")
            {
                // Under Enterprise "2", only ePayroll logins stay on this page; other requests go
                // to the ePayroll sign-in page. Redirect with true ends the response.
                if (Request["m"] == "ePayroll")
                {
                    //epayroll may login in ess main login page
                }
                else
                {
                    //else it will redirect to ess login page
                    var redirect = "/SignIn.aspx?m=ePayroll";
                    Response.Redirect("/" + PathUtil.GetSolutionName() + redirect, true);
                }
            }
            else if (ConfigUtil.Key("Enterprise") == "3")
            {
                //if solution is equal to 3 - hrms
                if (Request["m"] == "ePayroll")
                {
                    //code to read user if key is equal to 3 - hrms redirect to hrms login page
                    var redirect = "/SignIn.aspx";
                    // Under Enterprise "3" the reverse applies: ePayroll requests are sent to the
                    // plain sign-in page.
                    Response.Redirect("/" + PathUtil.GetSolutionName() + redirect, true);
                }
            }

            //Set txtCompany's text when ddlCompany is hidden
            var hideComapnyDropDownList = ConfigUtil.Key("HideCompanyDropDownList");
            // HideCompanyDropDownList "1" hides the whole company row. "2" replaces the dropdown
            // with an editable text box filled from c. "3" does the same read-only and falls back
            // to DefaultCompany.
            if (!string.IsNullOrEmpty(hideComapnyDropDownList))
            {
                switch (hideComapnyDropDownList)
                {
                    case "1":
                        liCompany.Visible = false;
                        break;
                    case "2":
                        ddlCompany.Visible = false;
                        txtCompany.Visible = true;
                        txtCompany.Text = !string.IsNullOrEmpty(RequestKeys["c"]) ? RequestKeys["c"] : (string.IsNullOrEmpty(Request["c"]) ? "" : Request["c"]);
                        // Reverses the "-n-" substitution made when the company was put into a
                        // query string; for example, "A-n-B" becomes "A&B".
                        txtCompany.Text = txtCompany.Text.Replace("-n-", "&");
                        break;
                    case "3":
                        ddlCompany.Visible = false;
                        txtCompany.Visible = true;
                        txtCompany.ReadOnly = true;
                        txtCompany.Text = !string.IsNullOrEmpty(RequestKeys["c"]) ? RequestKeys["c"] : (!string.IsNullOrEmpty(Request["c"]) ? Request["c"] : ConfigUtil.Key("DefaultCompany"));
                        txtCompany.Text = txtCompany.Text.Replace("-n-", "&");
                        break;
                }
            }

            // SET TXTCOMPANY TEXT IF LOGIN IS PORTAL SOLUTION
            if (ConfigUtil.Key("PortalSolution") == "1")
            {
                ddlCompany.Visible = false;
                txtCompany.Visible = true;
                txtCompany.ReadOnly = true;

                var url = Request.Url.ToTrim();
                url = url.ToLower().Replace("http://", "").Replace("https://", "").Replace("www.", "");
                txtCompany.Text = url.Substring(0, url.IndexOf('.', 0));
            }


            // ddlCompany Width
            var ddlWidth = ConfigUtil.Key("CompanyDropDownListWidth");
            // A configured width is applied to the dropdown as an integer pixel width.
            if (!string.IsNullOrEmpty(ddlWidth))
                ddlCompany.Width = ddlWidth.ToInt();

            // OTP
            if (ConfigUtil.Key("LoginOtp") == "1")
                dvOtp.Visible = true;

            // Hide Year and Month drop down list
            var hideYearMonthDropDownList = ConfigUtil.Key("HideYearMonthDropDownList");
            // HideYearMonthDropDownList "1" always hides the period row. "2" hides it unless index
            // 11 is selected, which is "12" as filled by FillDdlMonth.
            if (!string.IsNullOrEmpty(hideYearMonthDropDownList))
            {
                if (hideYearMonthDropDownList == "1")
                {
                    liPeriod.Visible = false;
                }
                else if (hideYearMonthDropDownList == "2")
                {
                    if (ddlMonth.SelectedIndex != 11)
                    {
                        liPeriod.Visible = false;
                    }
                }
            }

            // Submit login id and password through client script when encryption is on
            if (ConfigUtil.Key("CyptoEncrypt") == "1")
                btnSignIn.OnClientClick = "return SubmitForm('" + txtEmpNo.ClientID + "','" + txtPassword.ClientID + "')";

            // Active Directory
            if (ConfigUtil.Key("ADSignOn") == "1")
            {
                var loginId = User.Identity.Name;
                var first = User.Identity.Name;
                if (ConfigUtil.Key("ADSignOnByWindowsIdentity") == "1")
                {
                    loginId = WindowsIdentity.GetCurrent().Name;
                    first = WindowsIdentity.GetCurrent().Name;
                }

                if (loginId.Contains("\\"))
                {
                    var loginIds = loginId.Split('\\');
                    first = loginIds[1];
                }

                if (ConfigUtil.Key("ADSignOnWithDomain") == "1")
                    first = loginId;

                // Hour bands are 18-23 evening, 12-17 afternoon, 6-11 morning and 0-5 night.
                if (DateTime.Now.Hour >= 18)
                    lblGreetingMsg.Text = "Good Evening, " + first;
                else if (DateTime.Now.Hour >= 12)
                    lblGreetingMsg.Text = "Good Afternoon, " + first;
                else if (DateTime.Now.Hour >= 6)
                    lblGreetingMsg.Text = "Good Morning, " + first;
                else if (DateTime.Now.Hour >= 0)
                    lblGreetingMsg.Text = "Good Night, " + first;
            }

            // Page Tile
            if (!string.IsNullOrEmpty(ConfigUtil.Key("LoginPageTitle")))
                Page.Title = ConfigUtil.Key("LoginPageTitle");

            // Login Page Message
            if (!string.IsNullOrEmpty(ConfigUtil.Key("LoginPageMessage")))
                lblMessage.Text = ConfigUtil.Key("LoginPageMessage");

            // LoginIdUpperCase
            if (ConfigUtil.Key("LoginIdUpperCase") == "1")
                txtEmpNo.Style.Add("text-transform", "uppercase");

            // LoginIdLength
            if (!string.IsNullOrEmpty(ConfigUtil.Key("LoginIdLength")))
                txtEmpNo.MaxLength = ConfigUtil.Key("LoginIdLength").ToInt();

            // Login: populate Employee number from querystring
            txtEmpNo.Text = RequestKeys["e"];

            //hidden field are used to determine the Login mode
            hidMobile = ConfigUtil.Key("DisableModuleInMobile").Contains("*") ? "1" : Request["mobile"];

            //populate Login Id (EmpNo) values from ADFS_Login when ADF service is used
            if (ConfigUtil.Key("ADFService") == "1")
            {
                // With ADFService, an r of ADMIN prefills the login box and ePayroll stays on this
                // page. Anyone else is sent to the company's "<company>-ADFSUrl" when that key is
                // set, which ends the response.
                var r = !string.IsNullOrEmpty(RequestKeys["r"]) ? RequestKeys["r"] : Request["r"];
                var m = !string.IsNullOrEmpty(RequestKeys["m"]) ? RequestKeys["m"] : Request["m"];
                var c = !string.IsNullOrEmpty(RequestKeys["c"]) ? RequestKeys["c"] : Request["c"];
                var company = !string.IsNullOrEmpty(c) ? c : ConfigUtil.Key("DefaultCompany");

                //ess login page
                if (!string.IsNullOrEmpty(r) && r.ToUpper() == "ADMIN")
                    txtEmpNo.Text = r.ToUpper();
                //epayroll login page
                else if (!string.IsNullOrEmpty(m) && m == "ePayroll")
                {
                    /* Don't do anything */
                }
                else
                {
                    //condition to redirect to ADFS login page
                    if (!string.IsNullOrEmpty(company) && !string.IsNullOrEmpty(ConfigUtil.Key(company + "-ADFSUrl")))
                        Response.Redirect(ConfigUtil.Key(company + "-ADFSUrl"), true);
                }
            }

            //if not mobile device
            if (Mobile == "0" && string.IsNullOrEmpty(hidMobile) && Request["m"] != "ePayroll")
            {
                //if is mobile device
                if (MobileUtil.IsMobileUserAgent)
                {
                    //redirect to ess login page using url
                    var c = !string.IsNullOrEmpty(RequestKeys["c"]) ? RequestKeys["c"] : Request["c"];
                    // Applies only to the desktop page: a mobile user agent without the mobile
                    // flag is sent to the mobile platform page, keeping c when present.
                    var redirect = string.IsNullOrEmpty(c) ? "/m/Platform.aspx" : $"/m/Platform.aspx?c={c}";
                    Response.Redirect("/" + PathUtil.GetSolutionName() + redirect, true);
                }
            }
        }

        /// <summary>
        /// Init Captcha
        /// </summary>
        private void InitCaptcha()
        {
            // Captcha "2" shows the captcha from first load. Under "1" it stays hidden until
            // btnSignIn_Click reveals it after failures.
            if (ConfigUtil.Key("Captcha") == "2")
            {
                txtCaptcha.Text = "";
                dvCaptcha.Visible = true;
                GetCaptcha();
            }
        }

        /// <summary>
        /// Get Captcha
        /// </summary>
        private void GetCaptcha()
        {
            // GenerateCaptcha returns the answer text and the image bytes. The answer goes to
            // Session and the image is inlined as a PNG data URI, so no image file is written.
            var captchaResult = new ImageUtil().GenerateCaptcha();
            CaptchaText = captchaResult.Item1;

            var base64 = Convert.ToBase64String(captchaResult.Item2.ToArray());
            imgCap.Attributes.Add("src", "data:image/png;base64, " + base64);
        }

        /// <summary>
        /// ReInitControls
        /// </summary>
        private void ReInitControls()
        {
            //to apply swap rows functionality with dropdownlist only
            var switchDropDownList = ConfigUtil.Key("SwitchDropDownList");
            // SwitchDropDownList is a comma list of a:b pairs, each emitted as swapRows(a, b); for
            // example, "1:2,3:4" registers swapRows(1, 2);swapRows(3, 4); in one script block. A
            // pair without a colon throws IndexOutOfRangeException.
            if (!string.IsNullOrEmpty(switchDropDownList))
            {
                var arrSwitchDropDownItems = switchDropDownList.Trim().Split(',');
                var swapRowsCommand = arrSwitchDropDownItems.Select(t => t.Split(':')).Aggregate("<script language='javascript'>", (current, sSwitchDropDownItem) => current + ("swapRows(" + sSwitchDropDownItem[0] + ", " + sSwitchDropDownItem[1] + ");"));
                swapRowsCommand += "</script>";
                ClientScript.RegisterStartupScript(typeof(Page), "swapRowsScript", swapRowsCommand);
            }

            // With no company there are no parameters to load. The main image is blanked when
            // configured, the forgot-password link is hidden, and nothing below runs.
            if (string.IsNullOrEmpty(Company))
            {
                if (!string.IsNullOrEmpty(ConfigUtil.Key("LoginPageMainImage")))
                    imgMain.Src = "";

                lnkForgotPwd.Visible = false;
                return;
            }

            // These locals shadow the ViewState property and the label field of the same names, so
            // the label and property are reached through this. below.
            var token = new CredentialToken { Company = Company };
            var lblStopApplication = "";
            var lblStopApplicationMsg = "";

            var paramHandler = new ParamHandler(token);
            var handlerParam = new ParamParam { Query = { Module = "System" } };

            DataTable dtParam = null;

            // A parameter-read failure shows a message in the stop-application label and returns,
            // leaving every setting below at its previous or default state.
            try
            {
                dtParam = paramHandler.Get(handlerParam);
            }
            catch (Exception ex)
            {
                // With CustomError "1", only a generic text with a time-based log id is shown.
                // Otherwise the exception source and message are shown, or the Error5004 text when
                // the message contains "5004".
                if (ConfigUtil.Key("CustomError") == "1")
                {
                    var logId = DateTime.Now.ToString("yyyyMMddHHmmss");
                    this.lblStopApplicationMsg.Text = $"Connection Failure. Please contact Administrator for assistance. LogId: {logId}";
                    var internalLog = logId + ": " + ex.Source + " " + ex.Message;
                }
                else
                {
                    this.lblStopApplicationMsg.Text = ex.Source + " " + ex.Message;
                    if (!string.IsNullOrEmpty(ConfigUtil.Key("Error5004")) && ex.Message.Contains("5004"))
                        this.lblStopApplicationMsg.Text = ConfigUtil.Key("Error5004");
                }
                return;
            }

            // SYSTEM_PARAM - stop_app
            var dvParam = new DataView(dtParam) { RowFilter = $"CODE='{"stop_app"}'" };
            // A stop_app VALUE1 of "1" or "2" stops the scan at that row and uses VALUE2, or
            // Alert.MaintenanceMode, as the message. Otherwise the last row's VALUE1 is kept and
            // the message stays empty.
            foreach (DataRowView rowView in dvParam)
            {
                lblStopApplication = rowView["VALUE1"].ToTrim();
                if (lblStopApplication == "1" || lblStopApplication == "2")
                {
                    lblStopApplicationMsg = rowView["VALUE2"].ToTrim();
                    if (string.IsNullOrEmpty(lblStopApplicationMsg))
                        lblStopApplicationMsg = Alert.MaintenanceMode;
                    break;
                }
            }

            this.lblStopApplication = lblStopApplication;
            // Stored in ViewState and shown in the label; both are empty when no stop_app row asks
            // to stop.
            this.lblStopApplicationMsg.Text = lblStopApplicationMsg;

            #region xss script

            // When the upper-cased query string is matched by Contain against "SCRIPT", the inputs
            // and the button are disabled and the method returns, so the settings below are not
            // applied.
            if (!string.IsNullOrEmpty(Request.QueryString.ToTrim()))
            {
                var params1 = Request.QueryString.ToTrim();
                if (params1.ToUpper().Contain("SCRIPT"))
                {
                    txtEmpNo.Enabled = false;
                    txtPassword.Enabled = false;
                    ddlCompany.Enabled = false;
                    ddlYear.Enabled = false;
                    ddlCycle.Enabled = false;
                    txtCompany.Enabled = false;
                    btnSignIn.Enabled = false;
                    MsgBox.Prompt(this, "Invalid QueryString found.");
                    return;
                }
            }

            #endregion
            #region Settings

            // SYSTEM_PARAM - Settings
            var dvParam2 = new DataView(dtParam) { RowFilter = "CODE in ('login_id_field','login_id_text')" };

            // Only non-empty VALUE1 values count, and a later row with the same CODE overwrites an
            // earlier one.
            var hiddenHidLoginIdField = "";
            var hiddenLblEmpNo = "";
            foreach (DataRowView rowView in dvParam2)
            {
                var key = rowView["CODE"].ToTrim();
                var val = rowView["VALUE1"].ToTrim();

                if (!string.IsNullOrEmpty(val))
                {
                    switch (key)
                    {
                        case "login_id_field":
                            hiddenHidLoginIdField = val;
                            break;
                        case "login_id_text":
                            hiddenLblEmpNo = val;
                            break;
                    }
                }
            }

            hidLoginIdField = hiddenHidLoginIdField;
            // ePayroll keeps its own label, set to "User ID" further down. Other logins use the
            // parameter, then LoginIdText, then "Emp No:".
            if (Request["m"] != "ePayroll")
                lblEmpNo.Text = !string.IsNullOrEmpty(hiddenLblEmpNo) ? hiddenLblEmpNo : (!string.IsNullOrEmpty(ConfigUtil.Key("LoginIdText")) ? ConfigUtil.Key("LoginIdText") : "Emp No:");

            #endregion
            #region Forgot Password

            // SYSTEM_PARAM - forgot_pwd
            var configForgotPwd = ConfigUtil.Key("ForgotPwd");
            var configForgotPwdText = ConfigUtil.Key("ForgotPwdText");
            // A forgot_pwd VALUE1 replaces the ForgotPwd key. VALUE1 "1" also takes VALUE2 as the
            // link text when it is set, and stops the scan.
            var dvParam3 = new DataView(dtParam) { RowFilter = $"CODE='{"forgot_pwd"}'" };
            foreach (DataRowView rowView in dvParam3)
            {
                configForgotPwd = rowView["VALUE1"].ToTrim();
                if (configForgotPwd == "1")
                {
                    if (!string.IsNullOrEmpty(rowView["VALUE2"].ToTrim()))
                        configForgotPwdText = rowView["VALUE2"].ToTrim();
                    break;
                }
            }
            if (string.IsNullOrEmpty(configForgotPwdText)) configForgotPwdText = "Forgot Password?";

            // Modes 1 to 3 show the link. The forgot-password page receives an AES-encrypted c and
            // timestamp, with "#" written as "-HASH-"; for example, company "A#1" is sent as
            // c=A-HASH-1 before encryption.
            if (configForgotPwd == "1" || configForgotPwd == "2" || configForgotPwd == "3")
            {
                var code = ddlCompany.SelectedValue.Trim().Replace("#", "-HASH-");
                if (ConfigUtil.Key("HideCompanyDropDownList") == "2")
                    code = txtCompany.Text;

                var urlParams = $"c={Company.Replace("#", "-HASH-")}&t={DateTime.Now:yyyyMMddHHmmss}";
                var rawData = EncryptUtil.AesEncrypt(urlParams);

                // Only mode "2" on ePayroll opens the payroll variant with fixed text; every other
                // case opens ForgotPassword.aspx.
                if (Request["m"] == "ePayroll" && configForgotPwd == "2")
                {
                    lnkForgotPwd.Text = "Payroll Forgot Password?";
                    lnkForgotPwd.OnClientClick = $"window.open('{string.Format("ForgotPasswordPayroll.aspx?{0}", rawData)}', '', '')";
                    lnkForgotPwd.Visible = true;
                }
                else
                {
                    lnkForgotPwd.Text = configForgotPwdText;
                    lnkForgotPwd.OnClientClick = $"window.open('{string.Format("ForgotPassword.aspx?{0}", rawData)}', '', '')";
                    lnkForgotPwd.Visible = true;
                }
            }
            else
            {
                lnkForgotPwd.OnClientClick = "";
                lnkForgotPwd.Visible = false;
            }
            #endregion

            #region 2-Factor Auth
            // SYSTEM_PARAM - 2-FA
            TwoFactor = ConfigUtil.Key("2FA");
            // The 2FA and 2FAExpire keys are defaults. The first '2fa' row replaces both, and an
            // empty VALUE2 becomes "2" through TwoFactorExpire.
            TwoFactorExpire = ConfigUtil.Key("2FAExpire");
            var dvParam4 = new DataView(dtParam) { RowFilter = "CODE in ('2fa')" };
            if (dvParam4.Count > 0)
            {
                TwoFactor = dvParam4[0]["VALUE1"].ToTrim();
                TwoFactorExpire = dvParam4[0]["VALUE2"].ToTrim();
            }
            #endregion

            #region Sing Pass

            // SYSTEM_PARAM - sing_pass
            var configSingPass = ConfigUtil.Key("SingPass");
            var configSingPassText = ConfigUtil.Key("SingPassText");
            var configSingPassPayroll = ConfigUtil.Key("SingPassPayrollLogin");
            var dvParam5 = new DataView(dtParam) { RowFilter = $"CODE='{"sing_pass"}'" };
            // sing_pass VALUE1, VALUE2 and VALUE3 replace the normal URL, the payroll URL and the
            // link text. With several rows, the last one wins.
            foreach (DataRowView rowView in dvParam5)
            {
                configSingPass = rowView["VALUE1"].ToTrim();
                configSingPassPayroll = rowView["VALUE2"].ToTrim();
                configSingPassText = rowView["VALUE3"].ToTrim();
            }
            if (string.IsNullOrEmpty(configSingPassText)) configSingPassText = "Click here for SingPass login";

            // %COMPANY% is filled with the raw text box or dropdown value, not the upper-cased
            // Company, and encoded = and & are restored. For example, "x?c%3D%COMPANY%" with
            // company A gives "x?c=A".
            configSingPass = configSingPass.Replace("%COMPANY%", txtCompany.Visible ? txtCompany.Text : ddlCompany.SelectedValue);
            configSingPass = configSingPass.Replace("%3D", "=");
            configSingPass = configSingPass.Replace("%26", "&");

            configSingPassPayroll = configSingPassPayroll.Replace("%COMPANY%", txtCompany.Visible ? txtCompany.Text : ddlCompany.SelectedValue);
            configSingPassPayroll = configSingPassPayroll.Replace("%3D", "=");
            configSingPassPayroll = configSingPassPayroll.Replace("%26", "&");

            // ePayroll uses the payroll URL in a new tab; other logins use the normal URL in the
            // same window and hide the literal when the URL is empty. The URL is
            // attribute-encoded, while the text is inserted as is.
            var interalSingPass = Request["m"] == "ePayroll" ? configSingPassPayroll : configSingPass;
            if (Request["m"] == "ePayroll")
            {
                if (!string.IsNullOrEmpty(configSingPassPayroll))
                {
                    litSingPass.Text = $"<a href='{HttpUtility.HtmlAttributeEncode(interalSingPass)}' target='_blank' rel='noopener noreferrer' style='text-decoration:none'><img src='Images/SingPass.png' border='0' /><div>{configSingPassText}</div></a>";
                    litSingPass.Visible = true;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(configSingPass))
                {
                    litSingPass.Text = $"<a href='{HttpUtility.HtmlAttributeEncode(interalSingPass)}' target='_self' rel='noopener noreferrer' style='text-decoration:none'><img src='Images/SingPass.png' border='0' /><div>{configSingPassText}</div></a>";
                    litSingPass.Visible = true;
                }
                else
                {
                    litSingPass.Text = "";
                    litSingPass.Visible = false;
                }
            }
            #endregion


            //if payroll cycle dropdown is visible
            ddlCycle.Visible = Request["m"] == "ePayroll";
            // The cycle list shows only for ePayroll. When default_cycle_by_date, or the
            // DefaultCycleByDate key, is "1", days 1 to 15 preselect cycle "M".
            if (ddlCycle.Visible)
            {
                var session = ConfigUtil.Key("DefaultCycleByDate");
                var dvParam6 = new DataView(dtParam) { RowFilter = "CODE in ('default_cycle_by_date')" };
                if (dvParam6.Count > 0)
                    session = dvParam6[0]["VALUE1"].ToTrim();

                if (session == "1" && DateTime.Now.Day <= 15)
                    ddlCycle.SelectedValue = "M";

                // ePayroll always relabels the login box as User ID, overriding the label set
                // above.
                lblEmpNo.Text = "User ID";
            }

            // Set default login logo
            var imgLogoUrl = "Images/logo.gif";
            // The default logo is used only if its file exists. ByCompany then tries
            // {ImagePath}Images/{company}-logo.gif and keeps the default when that file is
            // missing.
            if (System.IO.File.Exists(Server.MapPath(imgLogoUrl)))
                imgLogo.Src = imgLogoUrl;

            // Replace by company.
            var imgLogoKey = ConfigUtil.Key("LoginPageLogoImage");
            if (!string.IsNullOrEmpty(imgLogoKey))
            {
                if (imgLogoKey == "ByCompany")
                {
                    if (txtCompany.Visible)
                    {
                        imgLogoUrl = $"{ImagePath}Images/{txtCompany.Text}-logo.gif";
                        if (System.IO.File.Exists(Server.MapPath(imgLogoUrl)))
                            imgLogo.Src = imgLogoUrl;
                    }
                    else
                    {
                        imgLogoUrl = $"{ImagePath}Images/{ddlCompany.SelectedValue}-logo.gif";
                        if (System.IO.File.Exists(Server.MapPath(imgLogoUrl)))
                            imgLogo.Src = imgLogoUrl;
                    }
                }
            }

            // Replace by company.
            var imgMainKey = ConfigUtil.Key("LoginPageMainImage");
            // The main image follows the same rule with {company}.jpg, reusing imgLogoUrl as the
            // path variable.
            if (!string.IsNullOrEmpty(imgMainKey))
            {
                if (imgMainKey == "ByCompany")
                {
                    if (txtCompany.Visible)
                    {
                        imgLogoUrl = $"{ImagePath}Images/{txtCompany.Text}.jpg";
                        if (System.IO.File.Exists(Server.MapPath(imgLogoUrl)))
                            imgMain.Src = imgLogoUrl;
                    }
                    else
                    {
                        imgLogoUrl = $"{ImagePath}Images/{ddlCompany.SelectedValue}.jpg";
                        if (System.IO.File.Exists(Server.MapPath(imgLogoUrl)))
                            imgMain.Src = imgLogoUrl;
                    }
                }
            }

            // Config
            var litTop1 = string.IsNullOrEmpty(ConfigUtil.Key("LoginPageTopMessage")) ? "<span style='font-weight:bold;'>Contoso provides the following E-Application to assist HR job:</span>" : ConfigUtil.Key("LoginPageTopMessage");
            // The E-Payroll link cell is added to the default icon row only for Enterprise "1" or
            // "2".
            var epayroll = ConfigUtil.Key("Enterprise") == "1" || ConfigUtil.Key("Enterprise") == "2" ? "<td><IMG src=Images/contact.gif border=0><br><a href='/" + PathUtil.GetSolutionName() + "/EntSignIn.aspx'>E-Payroll</a></td>" : "";
            // Each ImagePath argument prefixes one icon, so mobile pages, whose ImagePath is
            // "../", reach the shared Images folder.
            var litTop2 = string.IsNullOrEmpty(ConfigUtil.Key("LoginPageTopImage")) ?
                string.Format(@"<table><tr>
                                <td><IMG src={0}Images/Icon/survey.gif border=0><br>E-Leave</td>
                                <td><IMG src={1}Images/Icon/meeting.gif border=0><br>E-Claim</td>
                                <td><IMG src={2}Images/Icon/event.gif border=0><br>E-HR</td>
                                <td><IMG src={3}Images/Icon/discussion.gif border=0><br>E-Training</td>
                                <td><IMG src={4}Images/Icon/create.gif border=0><br>E-Attendance</td>" + epayroll + "</table>", ImagePath, ImagePath, ImagePath, ImagePath, ImagePath) : ConfigUtil.Key("LoginPageTopImage");
            var litMessage = string.IsNullOrEmpty(ConfigUtil.Key("LoginPageCenterMessage")) ? "Contoso HR offers comprehensive integrated suite of Payroll and HR solutions designed specifically for small, medium and large corporations." : ConfigUtil.Key("LoginPageCenterMessage");
            var hiddenLitBody = "";
            var hiddenLitNews = "";
            var hiddenGreeting = "";
            var hiddenLitSsl = "";

            // Table - Param
            foreach (DataRow dr in dtParam.Rows)
            {
                // A parameter row whose CODE names a content block and whose VALUE2 is non-empty
                // overrides the text chosen above; a later row wins.
                var key = dr["CODE"].ToTrim();
                var val = dr["VALUE2"].ToTrim();
                if (!string.IsNullOrEmpty(val))
                {
                    switch (key)
                    {
                        case "litTop1":
                            litTop1 = val;
                            break;
                        case "litTop2":
                            litTop2 = val;
                            break;
                        case "litMessage":
                            litMessage = val;
                            break;
                        case "litBody":
                            hiddenLitBody = val;
                            break;
                        case "litNews":
                            hiddenLitNews = val;
                            break;
                        case "lblGreetingMsg":
                            hiddenGreeting = val;
                            break;
                        case "litSsl":
                            hiddenLitSsl = val;
                            break;
                    }
                }
            }

            // #BLANK becomes a non-breaking space in the first four blocks, while the news and SSL
            // text are used as stored.
            this.litTop1.Text = litTop1.Replace("#BLANK", "&nbsp");
            this.litTop2.Text = litTop2.Replace("#BLANK", "&nbsp");
            this.litMessage.Text = litMessage.Replace("#BLANK", "&nbsp");
            this.litBody.Text = hiddenLitBody.Replace("#BLANK", "&nbsp");
            this.litNews.Text = hiddenLitNews;
            // The greeting parameter overrides the AD greeting set in InitControls only when it is
            // non-empty.
            this.lblGreetingMsg.Text = !string.IsNullOrEmpty(hiddenGreeting) ? hiddenGreeting : this.lblGreetingMsg.Text;
            this.litSsl.Text = hiddenLitSsl;

            // QR codes are generated last, after the company and parameters are settled.
            GenerateQrCode();
        }

        /// <summary>
        /// FillDdlYear
        /// </summary>
        private void FillDdlYear()
        {
            //get current year
            var year = DateTime.Now.Year;
            //if key readleaveset found and company is not null or empty
            if (!string.IsNullOrEmpty(ConfigUtil.Key("ReadLeaveSet")) && !string.IsNullOrEmpty(Company))
            {
                // With ReadLeaveSet and a company, the list holds the distinct PERIOD values of
                // leave sets in period order. It is capped at ReadLeaveSet entries, or at the
                // company's "<company>-ReadLeaveSet" when that is set.
                var token = new CredentialToken() { Company = Company };
                var param = new LeaveSetParam { OrderBy = LeaveSetParam.OrderBys.Period };
                var table = new DataView(new BaseHandler(token).Get<LeaveSetEntity>(param)).ToTable(true, "PERIOD");
                ddlYear.Items.Clear();

                var numOfYears = ConfigUtil.Key("ReadLeaveSet").ToInt();
                if (!string.IsNullOrEmpty(ConfigUtil.Key(Company + "-ReadLeaveSet")))
                    numOfYears = ConfigUtil.Key(Company + "-ReadLeaveSet").ToInt();

                // index counts added items plus one. With numOfYears 3, index is 4 after the third
                // add and the loop breaks; 0 or a negative value never matches, so every period is
                // listed.
                var index = 1;
                foreach (DataRow dr in table.Rows)
                {
                    ddlYear.Items.Add(dr["PERIOD"].ToTrim());
                    index++;
                    //numOfYear break out of the loop or when its equal to 1
                    if (index == numOfYears + 1)
                    {
                        break;
                    }
                }
            }
            else
            {
                //show years base on year
                var toYear = DateTime.Now.Year;
                // Without leave sets the list runs from past years up to this year. ShowNextYear,
                // when set, replaces the default of 3 past years with its value, and "1" also adds
                // next year, giving last year, this year and next year.
                var past = 3;
                ddlYear.Items.Clear();

                if (!string.IsNullOrEmpty(ConfigUtil.Key("ShowNextYear")))
                    past = ConfigUtil.Key("ShowNextYear").ToInt();

                if (ConfigUtil.Key("ShowNextYear") == "1")
                    toYear = year + 1;

                for (var i = year - past; i <= toYear; i++)
                {
                    ddlYear.Items.Add(i.ToString(CultureInfo.InvariantCulture));
                }
            }

            //set current year
            if (ddlYear.Items.FindByValue(year.ToString(CultureInfo.InvariantCulture)) != null)
            {
                // The current year is selected only if the list contains it, which a leave-set
                // list may not.
                ddlYear.ClearSelection();
                ddlYear.SelectedValue = year.ToTrim();
            }
        }

        /// <summary>
        /// FillDdlMonth
        /// </summary>
        private void FillDdlMonth()
        {
            ddlMonth.Items.Clear();
            for (var i = 1; i <= 12; i++)
            {
                // Adds "01" to "12", so index 11 is "12".
                ddlMonth.Items.Add(i.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0'));
            }

            // Set specific Login Month
            var loginMonth = ConfigUtil.Key("LoginMonth");
            // LoginMonth pins the selection, padded so that "3" becomes "03". A value outside 1 to
            // 12 finds no item and leaves the selection untouched.
            if (!string.IsNullOrEmpty(loginMonth))
            {
                if (ddlMonth.Items.FindByValue(loginMonth.PadLeft(2, '0')) != null)
                {
                    ddlMonth.ClearSelection();
                    ddlMonth.Items.FindByValue(loginMonth.PadLeft(2, '0')).Selected = true;
                }
            }
            else
            {
                var currentMonth = DateTime.Now.Month.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0');
                if (ddlMonth.Items.FindByValue(currentMonth) != null)
                {
                    ddlMonth.ClearSelection();
                    ddlMonth.Items.FindByValue(currentMonth).Selected = true;
                }
            }
        }

        /// <summary>
        /// FillDdlCompany
        /// </summary>
        private void FillDdlCompany()
        {
            // When InitControls switched to the company text box, the list is never loaded.
            if (txtCompany.Visible) return;

            var token = new CredentialToken {IsRoot = true};
            // Companies are read with a root credential token, passing the Country and Group query
            // values.
            var result = new CompanyHandler(token).Get(Request["Country"],Request["Group"]);

            // On failure the error is shown and the list stays empty.
            if (!result.Success)
            {
                MsgBox.Prompt(Page, result.ErrMsg);
                return;
            }

            // The country row appears only when the handler asks for it, and the Country query
            // value is selected if it is in the list.
            if (result.ShowCountry)
            {
                liCountry.Visible = true;
                lblCountry.Visible = true;
                ddlCountry.Visible = true;
                if (result.Countries!=null && result.Countries.Count>0)
                {
                    foreach (var country in result.Countries)
                    {
                        ddlCountry.Items.Add(country);
                    }
                }

                var country1 = Request["Country"];
                if (!string.IsNullOrEmpty(country1))
                {
                    if (ddlCountry.Items.FindByValue(country1) != null)
                    {
                        ddlCountry.ClearSelection();
                        ddlCountry.Items.FindByValue(country1).Selected = true;
                    }
                }
            }

            if (result.Companies.Count > 0)
            {
                ddlCompany.Items.AddRange(result.Companies.Select(m => new ListItem {Text = m.Name, Value = m.Code}).ToArray());
            }

            // Preselects c from encrypted keys, then from the query string, then DefaultCompany. A
            // code not in the list leaves the selection untouched.
            var c = !string.IsNullOrEmpty(RequestKeys["c"]) ? RequestKeys["c"] : Request["c"];
            var company = !string.IsNullOrEmpty(c) ? c : ConfigUtil.Key("DefaultCompany");
            if (!string.IsNullOrEmpty(company))
            {
                if (ddlCompany.Items.FindByValue(company) != null)
                {
                    ddlCompany.ClearSelection();
                    ddlCompany.Items.FindByValue(company).Selected = true;
                }
            }
        }

        /// <summary>
        /// Decrypt Keys
        /// </summary>
        private void GetRequestKeys()
        {
            // Only a query string that is Base64 as a whole is decoded. An ordinary name=value
            // query leaves RequestKeys empty, and callers fall back to Request[...].
            var query = Request.QueryString.ToTrim();
            if (EncryptUtil.IsBase64String(query))
                RequestKeys = Lorrerex.Web.Misc.Utils.RequestKeysUtil.Get(Request.QueryString.ToTrim());
        }

        /// <summary>
        /// When user is successfully login, Update Session Id to avoid SessionId theft
        /// </summary>
        private void ChangeSessionId(string inputLoginId)
        {
            // For ePayroll with CheckSessionExist "1", the id is rotated only when
            // PayrollLoginUtil reports an existing login for the user; otherwise the method
            // returns and the session id stays the same.
            if (Request["m"] == "ePayroll" && ConfigUtil.Key("CheckSessionExist") == "1")
            {
                var isExist = new PayrollLoginUtil(Company).GetLogin(inputLoginId);
                if (!isExist) return;
            }

            // SessionIDManager creates a new id and writes it to the response, so the browser
            // carries a fresh session id after sign-in. The redirected and cookie-added out values
            // are ignored.
            var sessionIdManager = new SessionIDManager();
            sessionIdManager.Initialize();
            var changeSessionId = sessionIdManager.CreateSessionID(Context);
            sessionIdManager.SaveSessionID(HttpContext.Current, changeSessionId, out _, out _);
        }

        /// <summary>
        /// Sign In Redirect
        /// </summary>
        private void SignInRedirect()
        {
            // Both keys must be set, and the query string must equal the configured one exactly
            // once = and & are restored. For example, "a%3D1%26b%3D2" matches only "a=1&b=2" in
            // that order.
            var urlPath = ConfigUtil.Key("SignInRedirectUrl");
            var urlQs = ConfigUtil.Key("SignInRedirectQueryString");
            if (!string.IsNullOrEmpty(urlPath) && !string.IsNullOrEmpty(urlQs))
            {
                urlQs = urlQs.Replace("%3D", "=");
                urlQs = urlQs.Replace("%26", "&");
                if (Request.QueryString.ToString() == urlQs)
                    Response.Redirect(urlPath);
            }
        }

        /// <summary>
        /// Copy Image Files From Backup folder to Images folder
        /// </summary>
        private void CopyImageFiles(string userId)
        {
            // Images are restored only on an ADMIN sign-in.
            if (userId.ToUpper() != "ADMIN") return;

            var solutionPath = ConfigUtil.Key("SolutionPath");
            var sourcePath = $@"{solutionPath}\Images\Backup";
            var destinationPath = $@"{solutionPath}\Images";
            // Copies .jpg, .png and .gif files from {SolutionPath}\Images\Backup into
            // {SolutionPath}\Images without overwriting existing files. A file that fails to copy
            // is skipped and the loop continues with the rest.
            if (System.IO.Directory.Exists(sourcePath) && System.IO.Directory.Exists(destinationPath))
            {
                var files = System.IO.Directory.GetFiles(sourcePath);
                foreach (var name in files)
                {
                    try
                    {
                        var f1 = name.ToLower();
                        if (f1.EndsWith(".jpg") || f1.EndsWith(".png") || f1.EndsWith(".gif"))
                        {
                            var destinationImg = System.IO.Path.Combine(destinationPath, System.IO.Path.GetFileName(name));
                            if (!System.IO.File.Exists(destinationImg))
                            {
                                System.IO.File.Copy(name, destinationImg);
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }
        #endregion
    }
}
