/*
 * Turns an incoming sign-in request into a fully prepared session and then redirects the user into
 * one e-application module. Page_Load first settles the company, employee, period and start module
 * from one of four sources: Windows sign-on, a decrypted hand-off value, plain email-link or
 * switch parameters, or single-letter keys parsed by GetRequestKeys. It then fills the DbToken
 * objects in session, opens DbConn, checks the employee, maintenance mode and password state,
 * reads the enabled modules and system settings into LoginToken, and creates a session token for
 * each enabled module by reflection. When merging is on, it also builds a SignInToken and
 * credential, and ModuleHandler initialises and redirects through GetModules, InitModuleToken and
 * RedirectToModule, which must run in that order. Any failure writes a message to TextBox1 or a
 * prompt and returns without redirecting.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Mail;
using Lorrerex.Misc.Utils;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using System.Runtime.CompilerServices;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using AjaxPro;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Binding = System.ServiceModel.Channels.Binding;
using System.Security.Principal;
using System.Web.Services;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Web.Misc.Utils;
using Lorrerex.Web.Misc;
using Extensions = Lorrerex.eSolution.Class.Extensions;
using DateUtil = Lorrerex.DataUtil.DateUtil;
using PathUtil = Lorrerex.DataUtil.PathUtil;
using ReflectionUtil = Lorrerex.WebUtil.ReflectionUtil;
using ReflectionUtilSingleton = Lorrerex.WebUtil.ReflectionUtilSingleton;

namespace Lorrerex.eSolution
{
    /// <summary>
    /// Code-behind for the sign-in hand-off page. Its instance fields hold the connections and
    /// tokens one Page_Load run uses, and every value that must outlive the request goes into
    /// Session.
    /// </summary>
    public class Redirect : Page
    {
        /// <summary>
        /// Set by GetCredentialToken from _signInToken in the merged flow. ModuleHandler,
        /// GetModules and InitModuleToken all read this one instance, and InitModuleToken changes
        /// its Module on each pass of its loop.
        /// </summary>
        private CredentialToken _credential;
        /// <summary>
        /// Built by CreateSignInToken when the request carries a=Link, or by GetSignInToken from
        /// LoginToken otherwise. The merged flow completes it and stores it in
        /// Session["SignInToken"].
        /// </summary>
        private SignInToken _signInToken;
        /// <summary>
        /// Module codes returned by GetModules, enabled rows only and sorted by CODE.
        /// InitModuleToken makes one session token for each entry.
        /// </summary>
        private IEnumerable<String> _activeModules;
        /// <summary>
        /// Holds the audit row being written. Each success or failure point creates a new instance
        /// before handing it to adpAudit.Insert together with DbConn.
        /// </summary>
        private AuditItem itmAudit;
        /// <summary>
        /// Main company connection. It is opened from Session["DbToken"] once that token is filled,
        /// shared by almost every query and module token, and closed and set to null just before
        /// the final redirect.
        /// </summary>
        private DbConnect DbConn = new DbConnect();
        /// <summary>
        /// Connection to the employee's home company. It is opened only when
        /// LoginToken.CrossDatabase is "Yes", from Session["CrossDbToken"], and closed near the end
        /// together with DbConn.
        /// </summary>
        private DbConnect CrossDbConn = new DbConnect();
        /// <summary>
        /// Connection handed to the time clock, attendance and time sheet tokens. Depending on
        /// CrossEApplication and CrossDatabase it is opened from Session["CrossEAppDbToken"] or
        /// replaced by a reference to DbConn or CrossDbConn.
        /// </summary>
        private DbConnect CrossEAppDbConn = new DbConnect();
        /// <summary>
        /// Used only when the SettingCompany setting names a separate company. It reads password
        /// and mail settings from that company and is closed straight after.
        /// </summary>
        private DbConnect SettingDbConn = new DbConnect();
        /// <summary>
        /// Inserts sign-in audit rows for Windows sign-on and for email-link sign-ins. Every insert
        /// goes through the main DbConn, and a failed insert ends the request.
        /// </summary>
        private AuditAdapter adpAudit = new AuditAdapter();
        /// <summary>
        /// Column read as COMPANY_CODE from EMPLOYEE on the non-cross-database path. It becomes
        /// "COMPANYCODE" when the Enterprise setting is "1", so one query text serves both table
        /// layouts.
        /// </summary>
        private String sCompanyCodeField = "COMPANY_CODE";
        /// <summary>
        /// Built from _credential in the merged flow. It initialises one token per active module
        /// and performs the final redirect for the merged flow.
        /// </summary>
        private ModuleHandler _moduleHandler;
        /// <summary>
        /// Key/value store filled by GetRequestKeys from the raw or decrypted query string. It is
        /// read only on the branch that handles link-style requests (a=Link).
        /// </summary>
        protected RequestUtil RequestKeys = new RequestUtil();
        /// <summary>
        /// Form control declared for the page markup.
        /// </summary>
        protected HtmlForm Form1;
        /// <summary>
        /// Output area of the page. It stays hidden unless a check fails; then it becomes visible
        /// and shows the reason, or the database path when PromptDebugInfo is "1".
        /// </summary>
        protected TextBox TextBox1;

        /// <summary>
        /// Handles any exception that escapes Page_Load, including the one rethrown from the
        /// hand-off decryption block. It moves to the solution's error page and passes the raw
        /// request URL along.
        /// </summary>
        protected void Page_Error(object sender, EventArgs e)
        {
            // Holds the raw URL of the failing request, path and query, not an exception message.
            // ErrorPage.aspx receives it as its url parameter.
            string errorMsg = Request.RawUrl;
            // Server.Transfer runs the error page within the same request, so the browser address
            // stays unchanged and no round trip takes place.
            Server.Transfer("/" + PathUtil.GetSolutionName() + "/ErrorPage.aspx?url=" + errorMsg);
        }

        /// <summary>
        /// Runs the whole sign-in sequence top to bottom. Every early return leaves the user on
        /// this page with a message, and every successful path ends in a Response.Redirect or
        /// module redirect. LoginToken is fetched from and kept in Session, so most changes are
        /// visible to later pages.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // && binds tighter than ||, so this is four separate conditions: switch, supinbox, or
            // eApplication equal to EHR, EAPPRAISAL or ECLAIM in any letter case. Any of them
            // means a new identity is arriving, and the old session is usually dropped so nothing
            // from it leaks into this sign-in.
            if (!String.IsNullOrEmpty(Request["switch"]) || !String.IsNullOrEmpty(Request["supinbox"])
                || !String.IsNullOrEmpty(Request["eApplication"]) && Request["eApplication"].ToUpper() == "EHR"
                || !String.IsNullOrEmpty(Request["eApplication"]) && Request["eApplication"].ToUpper() == "EAPPRAISAL"
                || !String.IsNullOrEmpty(Request["eApplication"]) && Request["eApplication"].ToUpper() == "ECLAIM")
            {
                // The only case where the session survives is ECLAIM while VersionUtil.IsNewEClaim
                // is false. The empty branch keeps the current session contents for that older
                // claim module; every other case reaching here clears the session.
                if (!VersionUtil.IsNewEClaim && !String.IsNullOrEmpty(Request["eApplication"]) && Request["eApplication"].ToUpper() == "ECLAIM")
                {
                }
                else Session.Clear();
            }

            // After a Session.Clear above this lookup returns null, and a new token is created and
            // stored at once. Later code changes this same object, so pages read after the
            // redirect see every update.
            LoginToken LoginToken = Session["LoginToken"] as LoginToken;
            // Set when merging is forced by setting or by an a=Link request. The solution_merge
            // row in E_SETUP0 may reset it later, and it then decides whether the SignInToken,
            // credential and module tokens are built.
            Boolean isFirstRun = false;
            // True only on the a=Link path. Later it makes the link-password check run even though
            // the link parameter itself is absent.
            Boolean isFromLink = false;
            if (LoginToken == null)
            {
                LoginToken = new LoginToken();
                Session["LoginToken"] = LoginToken;
            }
            // Root folder for ADS database files, read later from AdvDBRoot and possibly
            // overridden per company. AdvDBFolder is an optional sub-folder from the root request
            // parameter, appended when present.
            String AdvDBRoot = "";
            String AdvDBFolder = "";
            // Despite its name this flag holds the result of each FillReader call. False after any
            // query means the query failed, and most such places prompt the error and stop.
            Boolean SkipLogin = false;

            // Default landing page. The index_new setting, the indexer style or ADInterface may
            // replace it before the redirects at the end use it.
            String GotoPage = LoginSession.IndexPage;
            // The three DbToken entries are created up front so that later casts such as
            // (DbToken)Session["DbToken"] always find an object. The empty fields of a fresh token
            // are what the filling code below tests for.
            if (Session["DbToken"] == null)
            {
                DbToken DbToken = new DbToken();
                Session["DbToken"] = DbToken;
            }
            if (Session["CrossDbToken"] == null)
            {
                DbToken CrossDbToken = new DbToken();
                Session["CrossDbToken"] = CrossDbToken;
            }
            if (Session["CrossEAppDbToken"] == null)
            {
                DbToken CrossEAppDbToken = new DbToken();
                Session["CrossEAppDbToken"] = CrossEAppDbToken;
            }
            // Messages returned by ModuleUtil.ProcessRedirectWithQuery. Any non-empty value is
            // shown and stops the module set-up.
            String strErrMsg = "";
            // Company whose database becomes the main connection. It starts from the company
            // already in the token and may be replaced by request parameters, request keys or
            // DefaultCompany.
            String sEmpCompany = "";
            // Company recorded as LogCompany on the token. On the plain-parameter path it can
            // differ from the data company; on the other paths it is set to the same value.
            String LogCompany = "";
            // Gate for the Windows sign-on path, true by default. It turns false when adswitch is
            // "0", when a complete eLeave or eClaim email link is present, or when the referrer is
            // a login page, so those requests are checked by password instead.
            Boolean SkipCheck = true;
            String sTemp = "";
            String sCross = "";
            // Stores the raw adswitch value. Only the value "0" changes behaviour, by clearing
            // SkipCheck.
            String isADSignOn = "";
            // Current module name, used for the per-module defaults and the final dispatch. It is
            // refreshed from LoginToken.EApplication at several points because that value can
            // change along the way.
            String sModule = "";
            // These three hold PARAM, VALUE and MEMO of the row being read in the settings loops
            // and are reused across several loops.
            String sPassParam = "";
            String sPassValue = "";
            String sPassMemo = "";
            // Uses the server culture's short date and time formats. The a=Link path and the
            // SignInToken later overwrite this with a fixed dd/MM/yyyy HH:mm:ss form.
            LoginToken.LogDateTime = System.DateTime.Now.ToShortDateString().ToString() + " " +
                                      System.DateTime.Now.ToShortTimeString();
            // Defaults applied on every load before the configuration overrides. Style "new" can
            // become "old" by setting, or "indexer" near the end.
            LoginToken.Style = "new";
            LoginToken.OldLogin = "";
            LoginToken.DateFormat = "dd/MM/yyyy";

            // Each optional appSettings key below overrides a default only when present. A missing
            // key leaves the default in place.
            if (ConfigurationManager.AppSettings["style"] != null)
                LoginToken.Style =
                    ConfigurationManager.AppSettings["style"].ToString().Trim();

            // Debug options are copied onto the main DbToken. PromptDebugInfo "1" makes the error
            // texts show database paths.
            if (ConfigurationManager.AppSettings["PromptDebugInfo"] != null)
                ((DbToken)Session["DbToken"]).PromptDebugInfo =
                    ConfigurationManager.AppSettings["PromptDebugInfo"].ToString();

            if (ConfigurationManager.AppSettings["DebugFilePath"] != null)
                ((DbToken)Session["DbToken"]).DebugFilePath =
                    ConfigurationManager.AppSettings["DebugFilePath"].ToString();

            // A comma-free text searched by substring later (for example for "eTimeClock") to
            // decide whether a module uses the CrossEAppDbToken connection.
            if (ConfigurationManager.AppSettings["CrossEApplication"] != null)
                LoginToken.CrossEApplication =
                    ConfigurationManager.AppSettings["CrossEApplication"].ToString();
            if (ConfigurationManager.AppSettings["ASPeHRVirtualPath"] != null)
                LoginToken.ASPeHRVirtualPath =
                    ConfigurationManager.AppSettings["ASPeHRVirtualPath"].ToString();
            // Enterprise "1" switches the EMPLOYEE company column name and later stops the indexer
            // style from being applied.
            if (ConfigurationManager.AppSettings["Enterprise"] != null)
            {
                LoginToken.Enterprise =
                    ConfigurationManager.AppSettings["Enterprise"].ToString();
                if (LoginToken.Enterprise == "1") sCompanyCodeField = "COMPANYCODE";
            }

            // Only "mm/dd/yyyy" (any case, trimmed) changes the format to US order. Any other
            // value keeps dd/MM/yyyy.
            if (ConfigurationManager.AppSettings["DateFormat"] != null)
            {
                String sDateFormat =
                    ConfigurationManager.AppSettings["DateFormat"].ToString().Trim();
                if (sDateFormat.ToLower().Trim() == "mm/dd/yyyy")
                    LoginToken.DateFormat = "MM/dd/yyyy";
            }

            // The start module is chosen only when the token has none. The order is: "eLeave",
            // then StartEApplication, then "<Company>-StartEApplication", and an employee number
            // of FINANCE always gets ECLAIM. Example: with StartEApplication "eClaim" and a key
            // "C01-StartEApplication" of "eHR", company C01 starts in eHR.
            if (String.IsNullOrEmpty(LoginToken.EApplication))
            {
                LoginToken.EApplication = "eLeave";
                if (ConfigurationManager.AppSettings["StartEApplication"] != null) LoginToken.EApplication = ConfigurationManager.AppSettings["StartEApplication"].ToString();
                if (ConfigurationManager.AppSettings[LoginToken.Company + "-StartEApplication"] != null)
                    LoginToken.EApplication = ConfigurationManager.AppSettings[LoginToken.Company
                                                                                   + "-StartEApplication"].ToString
                        ();
                if (LoginToken.EmpNo.ToUpper() == "FINANCE")
                    LoginToken.EApplication = "ECLAIM";
            }

            // Normalises a missing employee number to "" because later tests compare EmpNo to ""
            // directly.
            if (String.IsNullOrEmpty(LoginToken.EmpNo))
            {
                LoginToken.EmpNo = "";
            }

            // Fills the period only when the token has no year. The current date in yyyyMM form
            // gives six characters; the first four become Year and the last two Month.
            if (String.IsNullOrEmpty(LoginToken.Year))
            {
                LoginToken.Period = System.DateTime.Now.Date.ToString("yyyyMM");
                LoginToken.Year = LoginToken.Period.Substring(0, 4);
                LoginToken.Month = LoginToken.Period.Substring(4, 2);
            }

            // Keeps any company already signed in, so a repeat request without a company parameter
            // still targets the same database.
            if (!String.IsNullOrEmpty(LoginToken.Company)) sEmpCompany = LoginToken.Company;
            // adswitch=0 turns the Windows sign-on path off for this request; other non-empty
            // values leave SkipCheck unchanged.
            if (!String.IsNullOrEmpty(Request["adswitch"]))
            {
                isADSignOn = Request["adswitch"];
                if (isADSignOn == "0") SkipCheck = false;
            }


            // An explicit eapplication request value beats the configured start module. The
            // HttpRequest indexer searches query string, form, cookies and server variables, and
            // the key lookup ignores case.
            if (!String.IsNullOrEmpty(Request["eapplication"])) LoginToken.EApplication = Request["eapplication"];
            sModule = LoginToken.EApplication;

            ReflectionUtil rUtil;
            // StartEApplication must be configured; this reads it without a null check. An
            // EPAYROLL start with no profile ID prompts and sends the user back to the referring
            // page, and the else below is skipped entirely.
            if (LoginToken.ProfileID == "" && System.Configuration.ConfigurationManager.AppSettings["StartEApplication"].ToString().ToUpper().Trim() == "EPAYROLL")
            {
                MsgBox.PromptAndRedirect(this.Page, "User unable to login to start application\\nPlease contact your Administrator.!", this.Page.Request.UrlReferrer.ToString());
            }
            else
            {
                // A complete eLeave email link (goto, lvid, trans and emp all present) turns the
                // Windows path off, so the link password is checked instead of the Windows
                // identity.
                if (LoginToken.EApplication == "eLeave")
                {
                    if (!String.IsNullOrEmpty(Request["goto"]) && !String.IsNullOrEmpty(Request["lvid"]) && !String.IsNullOrEmpty(Request["trans"]) && !String.IsNullOrEmpty(Request["emp"]))
                        SkipCheck = false;
                }
                else if (LoginToken.EApplication == "eClaim")
                {
                    // The same rule for eClaim links, which carry transno in place of lvid. The
                    // comparison with "eClaim" is case-sensitive here.
                    if (!String.IsNullOrEmpty(Request["goto"]) && !String.IsNullOrEmpty(Request["transno"]) && !String.IsNullOrEmpty(Request["trans"]) && !String.IsNullOrEmpty(Request["emp"]))
                        SkipCheck = false;
                }

                // A referrer from /login.aspx or /signin.aspx means the user typed credentials, so
                // Windows sign-on is skipped. The lower-cased referrer path is kept as LoginPage.
                if (Request.UrlReferrer != null)
                {
                    String Referrer = Request.UrlReferrer.AbsolutePath.ToLower();
                    LoginToken.LoginPage = Referrer;
                    if (Referrer.Contains("/login.aspx") || Referrer.Contains("/signin.aspx"))
                    {
                        SkipCheck = false;
                    }
                }

                // Reads as ((ADSignOn = "1" and no employee yet) and SkipCheck) or a gotopass
                // value in the query. A gotopass request therefore always takes this
                // Windows-identity branch, whatever the ADSignOn setting or SkipCheck.
                if ((ConfigurationManager.AppSettings["ADSignOn"] != null && ConfigurationManager.AppSettings["ADSignOn"] == "1" && LoginToken.EmpNo == "") && SkipCheck || IsFromGotopass)
                {
                    // An optional root sub-folder. It is appended to the ADS root later and blocks
                    // the company-specific ADAdvDBRoot override.
                    if (!String.IsNullOrEmpty(Request["root"])) AdvDBFolder = Request["root"];

                    // The company travels in an encoded form: "-n-" stands for '&', and hash gives
                    // the index where '#' is put back. Example: company "AB-n-C" with hash=2
                    // becomes "AB&C" and then "AB#&C". Hash must parse as an integer no larger
                    // than the decoded length; -1 or lower means no '#'.
                    if (!String.IsNullOrEmpty(Request["company"]))
                    {
                        sEmpCompany = Request["company"];
                        sEmpCompany = sEmpCompany.Replace("-n-", "&");
                        if (!String.IsNullOrEmpty(Request["hash"]))
                        {
                            int iHash = int.Parse(Request["hash"]);
                            if (iHash > -1)
                            {
                                sEmpCompany = sEmpCompany.Insert(iHash, "#");
                            }
                        }
                    }
                    else if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["DefaultCompany"]))
                    {
                        // Without a company parameter, DefaultCompany is used. If that is empty
                        // too, the user is sent to a notice page or the login page, depending on
                        // ADFailed.
                        sEmpCompany = ConfigurationManager.AppSettings["DefaultCompany"];
                    }
                    else
                    {
                        if (ConfigurationManager.AppSettings["ADFailed"] == "1")
                        {
                            // Response.Redirect with a URL alone ends the response by throwing
                            // ThreadAbortException, so nothing below runs after it.
                            Response.Redirect("~/Notification.html");
                        }
                        else
                        {
                            Response.Redirect("~/Login.aspx");
                        }
                    }

                    // The Windows account comes from the authenticated request user. Both the full
                    // name and the bare user start as that name until it is split below.
                    var adWinName = User.Identity.Name;
                    var adDomain = string.Empty;
                    var adUser = User.Identity.Name;

                    // With ADSignOnByWindowsIdentity "1" the identity of the executing Windows
                    // thread is used in place of the request user.
                    if (ConfigurationManager.AppSettings["ADSignOnByWindowsIdentity"] != null &&
                        ConfigurationManager.AppSettings["ADSignOnByWindowsIdentity"].ToString() == "1")
                    {
                        adWinName = WindowsIdentity.GetCurrent().Name;
                        adUser = WindowsIdentity.GetCurrent().Name;
                    }

                    if (adWinName.Contains("\\"))
                    {
                        var splitAdWinName = adWinName.Split('\\');
                        adDomain = splitAdWinName[0].ToString(); // Domain 
                        adUser = splitAdWinName[1].ToString(); // WinName
                    }

                    if (ConfigurationManager.AppSettings["ADSignOnWithDomain"] != null &&
                        ConfigurationManager.AppSettings["ADSignOnWithDomain"].ToString() == "1")
                        adUser = adWinName;

                    // A gotopass request replaces the Windows identity with a user ID recovered
                    // from that value. Any failure shows "Invalid Parameter." or "Invalid WinId."
                    // and stops the sign-in.
                    if (IsFromGotopass)
                    {
                        try
                        {
                            var gotopass = Request.QueryString["gotopass"];
                            if (string.IsNullOrEmpty(gotopass))
                            {
                                Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, "Invalid Parameter.");
                                return;
                            }
                            // The query value is AES-decrypted to a text holding two parts
                            // separated by "|||".
                            var decoded = new AESEncryption().DecryptString(gotopass);
                            // Example: a decoded "X|||Y" splits into ["X","Y"]. The first part
                            // goes to the helper's r member and the second to referrer. Fewer than
                            // two parts is rejected below.
                            var splittedDecoded = decoded.Split(new[] { "|||" }, StringSplitOptions.None);
                            if (splittedDecoded.Length < 2)
                            {
                                Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, "Invalid Parameter.");
                                return;
                            }

                            rUtil = new ReflectionUtil();
                            // The helper type is loaded by reflection from a separate assembly. A
                            // null result means the assembly or type could not be created, and a
                            // plain text error is written.
                            object obj = rUtil.CreateInstance("GoToPass", string.Format("{0}.C_app_getUserData", "GoToPass"), null);
                            if (obj == null)
                            {
                                Response.Write("Invalid request[Cannot load GoToPass.dll]");
                                return;
                            }
                            rUtil.SetInstanceValue(obj, "r", splittedDecoded[0]);
                            rUtil.SetInstanceValue(obj, "referrer", splittedDecoded[1]);
                            // The helper's decryption method must run after both inputs are set.
                            // It fills the UserID property that is read next.
                            rUtil.InvokeMethod(obj, "decryption", null);

                            // The decrypted user ID replaces the Windows user name and later
                            // becomes WinId, which is matched against EMPLOYEE.WIN_ID.
                            adUser = Extensions.ToTrimString(rUtil.GetPropertyValue(obj, "UserID"));
                            if (string.IsNullOrEmpty(adUser))
                            {
                                Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, "Invalid WinId.");
                                return;
                            }
                        }
                        catch (Exception)
                        {
                            // The rethrow lets any exception reach Page_Error, which moves to the
                            // error page.
                            throw;
                        }
                        // Hand-off sign-ins get administrative eRecruit access.
                        LoginToken.ERecruitAccess = "Admin";
                    }

                    // logperiod must be at least six characters in yyyyMM form. logcycle is copied
                    // as given and may be null; without logperiod the current month and cycle "E"
                    // are used.
                    if (!String.IsNullOrEmpty(Request["logperiod"]))
                    {
                        LoginToken.Period = Request["logperiod"];
                        LoginToken.Year = LoginToken.Period.Substring(0, 4);
                        LoginToken.Month = LoginToken.Period.Substring(4, 2);
                        LoginToken.Cycle = Request["logcycle"];
                    }
                    else
                    {
                        LoginToken.Period = System.DateTime.Now.Date.ToString("yyyyMM");
                        LoginToken.Year = LoginToken.Period.Substring(0, 4);
                        LoginToken.Month = LoginToken.Period.Substring(4, 2);
                        LoginToken.Cycle = "E";
                    }

                    // WinId is the value looked up in EMPLOYEE.WIN_ID after the database is open.
                    // P is emptied because no password travels on this path.
                    LoginToken.WinId = adUser;
                    LoginToken.P = "";
                    LoginToken.LogCompany = sEmpCompany;
                    LoginToken.Company = sEmpCompany;

                }
                else if (Request["supinbox"] == "1" | Request["link"] == "1" | Request["switch"] == "1" |
                         Request["imitate"] == "1"
                         || LoginToken.Style == "old" || !String.IsNullOrEmpty(Request["goto"]) &&
                         !Request["goto"].Contains("$") || Request["linkto"] == "eRecruit")
                {
                    // Reached when AD sign-on does not apply and any of supinbox, link, switch or
                    // imitate equals "1", the style is "old", goto has no '$', or linkto is
                    // eRecruit. The three '|' operators evaluate every side but give the same
                    // truth value as '||'. A goto containing '$' is handled near the end instead.
                    if (!String.IsNullOrEmpty(Request["emp"]))
                    {
                        // An emp value of ADMIN in any case is refused on this path. The session
                        // is cleared and the message is shown without any redirect.
                        if (Request["emp"].ToUpper() == "ADMIN")
                        {
                            TextBox1.Visible = true;
                            TextBox1.Text = "Unauthorize Access.";
                            Session.Clear();
                            return;
                        }
                        else
                            LoginToken.EmpNo = Request["emp"];
                    }
                    // The password comes from the p parameter when given, otherwise the one
                    // already in the token is kept.
                    if (!String.IsNullOrEmpty(Request["p"])) LoginToken.P = Request["p"];
                    // URL decoding turns '+' into a space, so spaces are changed back. Example: a
                    // sent value "ab+c" arrives as "ab c" and is restored to "ab+c" before
                    // comparison.
                    LoginToken.P = String.IsNullOrEmpty(LoginToken.P) ? "" : LoginToken.P.Replace(" ", "+");
                    // Data company and log company are decoded the same way: "-n-" becomes '&'.
                    if (!String.IsNullOrEmpty(Request["company"])) sEmpCompany = Request["company"];
                    if (!String.IsNullOrEmpty(Request["logcompany"])) LogCompany = Request["logcompany"];
                    if (sEmpCompany.Trim() != "")
                        sEmpCompany = sEmpCompany.Replace("-n-", "&");
                    if (LogCompany.Trim() != "")
                        LogCompany = LogCompany.Replace("-n-", "&");

                    // The same hash index is applied to both company names, so it must fit within
                    // both. For example hash=2 turns "AB&C" into "AB#&C".
                    if (!String.IsNullOrEmpty(Request["hash"]))
                    {
                        int iHash = int.Parse(Request["hash"]);
                        if (iHash > -1)
                        {
                            sEmpCompany = sEmpCompany.Insert(iHash, "#");
                            LogCompany = LogCompany.Insert(iHash, "#");
                        }
                    }

                    // DefaultCompany fills only whichever of the two companies is still blank.
                    if (ConfigurationManager.AppSettings["DefaultCompany"] != null && ConfigurationManager.AppSettings["DefaultCompany"].ToString() != "")
                    {
                        if (LogCompany == "") LogCompany = ConfigurationManager.AppSettings["DefaultCompany"].ToString();
                        if (sEmpCompany == "") sEmpCompany = ConfigurationManager.AppSettings["DefaultCompany"].ToString();
                    }
                    LoginToken.LogCompany = LogCompany;
                    LoginToken.Company = sEmpCompany;

                    // A non-empty link value is kept as OldLogin.
                    if (!String.IsNullOrEmpty(Request["link"])) LoginToken.OldLogin = Request["link"];

                    // Every request on this path gets administrative eRecruit access, as the
                    // original comment says.
                    LoginToken.ERecruitAccess = "Admin"; // standalone login need to have admin access!
                    // Without logperiod the current month, cycle "E" and supervisor eLeave access
                    // are set. With it, the period comes from the request, and access, when
                    // present, sets eLeave and eAppraisal access, and eTraining access only when
                    // eTraining is the current module.
                    if (Request["logperiod"] == null)
                    {
                        LoginToken.Period = System.DateTime.Now.Date.ToString("yyyyMM");
                        LoginToken.Year = LoginToken.Period.Substring(0, 4);
                        LoginToken.Month = LoginToken.Period.Substring(4, 2);
                        LoginToken.Cycle = "E";
                        LoginToken.ELeaveAccess = "sup";
                    }
                    else
                    {
                        LoginToken.Period = Request["logperiod"];
                        LoginToken.Year = LoginToken.Period.Substring(0, 4);
                        LoginToken.Month = LoginToken.Period.Substring(4, 2);
                        LoginToken.Cycle = Request["logcycle"];
                        if (!String.IsNullOrEmpty(Request["access"])) LoginToken.ELeaveAccess = Request["access"];
                        if (!String.IsNullOrEmpty(Request["access"])) LoginToken.EAppraisalAccess = Request["access"];
                        if (!String.IsNullOrEmpty(Request["access"]) && LoginToken.EApplication == "eTraining") LoginToken.ETrainingAccess = Request["access"];
                    }
                }
                else
                {
                    // Remaining requests are read through GetRequestKeys, which may AES-decrypt
                    // the whole query string and fills RequestKeys with single-letter keys.
                    GetRequestKeys();
                    // The merge setting or a link request marks this as a merged sign-in. The
                    // solution_merge row read later can reset isFirstRun.
                    if ((ConfigurationManager.AppSettings["MergeLorrerexSolution"] != null && ConfigurationManager.AppSettings["MergeLorrerexSolution"] == "1") ||
                        RequestKeys["a"] == "Link")
                    {
                        isFirstRun = true;
                        // Link keys: c company, e employee, r role, p password, m module, l
                        // location, x period, y cycle. Each key fills the SignInToken and, where
                        // it applies, LoginToken.
                        if (RequestKeys["a"] == "Link")
                        {
                            isFromLink = true;
                            // "-n-" in the company stands for '&'. An empty company falls back to
                            // DefaultCompany.
                            var company = RequestKeys["c"];
                            if (!string.IsNullOrEmpty(company))
                                company = company.Replace("-n-", "&");
                            if (string.IsNullOrEmpty(company))
                                company = ConfigUtil.Key("DefaultCompany");

                            // The SignInToken starts from the company's System settings and then
                            // takes the request's values. CrossCompany comes from the previous
                            // session's OCompany.
                            _signInToken = CreateSignInToken(company);
                            _signInToken.CrossCompany = LoginToken.OCompany;
                            if (!string.IsNullOrEmpty(RequestKeys["e"]))
                            {
                                _signInToken.LoginId = RequestKeys["e"];
                                _signInToken.EmpNo = RequestKeys["e"];
                            }
                            if (!string.IsNullOrEmpty(RequestKeys["r"]))
                                _signInToken.Role = RequestKeys["r"];

                            // A missing p leaves the SignInToken password empty rather than null.
                            if (!string.IsNullOrEmpty(RequestKeys["p"]))
                                _signInToken.P = RequestKeys["p"];
                            else
                                _signInToken.P = "";
                            if (!string.IsNullOrEmpty(RequestKeys["r"]))
                                _signInToken.Role = RequestKeys["r"];
                            if (!string.IsNullOrEmpty(RequestKeys["m"]))
                            {
                                _signInToken.Module = RequestKeys["m"];
                            }
                            if (!string.IsNullOrEmpty(RequestKeys["l"]))
                                _signInToken.Location = RequestKeys["l"];
                            // x must be a yyyyMM period with at least six characters; y gives the
                            // cycle and defaults to "E".
                            if (!String.IsNullOrEmpty(RequestKeys["x"]))
                            {
                                _signInToken.Period = RequestKeys["x"];
                                _signInToken.Year = _signInToken.Period.Substring(0, 4);
                                _signInToken.Month = _signInToken.Period.Substring(4, 2);
                                _signInToken.Cycle = RequestKeys["y"];
                                if (String.IsNullOrEmpty(_signInToken.Cycle))
                                    _signInToken.Cycle = "E";
                            }
                            // Without x, the period comes from LoginToken when its period, month
                            // and year are all set, otherwise from the current month, always with
                            // cycle "E".
                            if (string.IsNullOrEmpty(_signInToken.Year))
                            {
                                if (!string.IsNullOrEmpty(LoginToken.Period) &&
                                    !string.IsNullOrEmpty(LoginToken.Month) &&
                                    !string.IsNullOrEmpty(LoginToken.Year))
                                {
                                    _signInToken.Period = LoginToken.Period;
                                    _signInToken.Year = LoginToken.Year;
                                    _signInToken.Month = LoginToken.Month;
                                    _signInToken.Cycle = "E";
                                }
                                else
                                {
                                    _signInToken.Period = System.DateTime.Now.Date.ToString("yyyyMM");
                                    _signInToken.Year = _signInToken.Period.Substring(0, 4);
                                    _signInToken.Month = _signInToken.Period.Substring(4, 2);
                                    _signInToken.Cycle = "E";
                                }
                            }
                            // The employee and password from the keys are also copied into
                            // LoginToken. They are what the EMPLOYEE and INTPASS checks later use.
                            if (RequestKeys.ContainsKey("e") && !string.IsNullOrEmpty(RequestKeys["e"]))
                                LoginToken.EmpNo = RequestKeys["e"];

                            if (RequestKeys.ContainsKey("p") && !string.IsNullOrEmpty(RequestKeys["p"]))
                                LoginToken.P = RequestKeys["p"];
                            // Restores '+' characters that URL decoding turned into spaces, as on
                            // the plain-parameter path.
                            LoginToken.P = string.IsNullOrEmpty(LoginToken.P) ? "" : LoginToken.P.Replace(" ", "+");
                            sEmpCompany = company;
                            // A module key replaces the start module for the rest of the sign-in.
                            if (!string.IsNullOrEmpty(RequestKeys["m"]))
                            {
                                LoginToken.EApplication = RequestKeys["m"];

                            }
                            // The hash index here comes from the normal request collection, not
                            // from RequestKeys. It puts '#' back into the company as on the other
                            // paths.
                            if (!string.IsNullOrEmpty(Request["hash"]))
                            {
                                int iHash = int.Parse(Request["hash"]);
                                if (iHash > -1)
                                {
                                    sEmpCompany = sEmpCompany.Insert(iHash, "#");
                                }
                            }

                            // On link sign-in, the log company and data company are the same. The
                            // period fields from the SignInToken become the LoginToken's, and the
                            // log time gets a fixed format.
                            LogCompany = sEmpCompany;
                            LoginToken.LogCompany = LogCompany;
                            LoginToken.Company = sEmpCompany;
                            LoginToken.Period = _signInToken.Period;
                            LoginToken.Year = _signInToken.Year;
                            LoginToken.Month = _signInToken.Month;
                            LoginToken.Cycle = _signInToken.Cycle;
                            LoginToken.LogDateTime = System.DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
                        }
                    }
                }

                // A final DefaultCompany fallback that applies whatever path ran above. Each blank
                // company is filled and written to the token at once.
                if (ConfigurationManager.AppSettings["DefaultCompany"] != null && ConfigurationManager.AppSettings["DefaultCompany"].ToString() != "")
                {
                    if (LogCompany == "")
                    {
                        LogCompany = ConfigurationManager.AppSettings["DefaultCompany"].ToString();
                        LoginToken.LogCompany = LogCompany;
                    }
                    if (sEmpCompany == "")
                    {
                        sEmpCompany = ConfigurationManager.AppSettings["DefaultCompany"].ToString();
                        LoginToken.Company = sEmpCompany;
                    }
                }

                // ConnectionType must be present. "ADS", "ADSOLEDB" and "SQL" select how each
                // DbToken is filled; any other value leaves the tokens as they are.
                string sDbType = ConfigurationManager.AppSettings["ConnectionType"].ToString().Trim();
                // sUp[0] is the database user and sUp[1] its password. Both are replaced by
                // GetAccessInfo when DBUserFilePath and DBUser are both configured.
                String[] sUp = new String[2];
                //If user name and password can not be getting from File , Using default value Defined in back end.
                sUp[0] = "DB_USER_PLACEHOLDER";
                sUp[1] = "DB_PASSWORD_PLACEHOLDER";
                if (ConfigurationManager.AppSettings["DBUserFilePath"] != null && ConfigurationManager.AppSettings["DBUser"] != null)
                {
                    AccessUtil oaccess = new AccessUtil();
                    sUp = oaccess.GetAccessInfo(ConfigurationManager.AppSettings["DBUser"].ToString());
                }

                // AdvDBRoot must be configured even for SQL, because it is read without a null
                // check.
                AdvDBRoot = ConfigurationManager.AppSettings["AdvDBRoot"].ToString().Trim();

                // On the Windows path the root is ADAdvDBRoot, or "<company>-ADAdvDBRoot" when no
                // root folder was requested; the folder is then appended. Example: root "D:\Data"
                // with root=F1 gives "D:\Data\F1". ADInterface "1" sends users without an employee
                // number to ADIndex.aspx.
                if ((ConfigurationManager.AppSettings["ADSignOn"] != null && ConfigurationManager.AppSettings["ADSignOn"].ToString() == "1") && SkipCheck)
                {
                    if (ConfigurationManager.AppSettings["ADAdvDBRoot"] != null)
                        AdvDBRoot = ConfigurationManager.AppSettings["ADAdvDBRoot"].ToString();

                    if (ConfigurationManager.AppSettings[sEmpCompany + "-ADAdvDBRoot"] != null && String.IsNullOrEmpty(AdvDBFolder))
                        AdvDBRoot = ConfigurationManager.AppSettings[sEmpCompany + "-ADAdvDBRoot"].ToString();

                    if (!String.IsNullOrEmpty(AdvDBFolder)) AdvDBRoot = AdvDBRoot + "\\" + AdvDBFolder;

                    if (ConfigurationManager.AppSettings["ADInterface"] != null && ConfigurationManager.AppSettings["ADInterface"].ToString() == "1" && LoginToken.EmpNo == "")
                        GotoPage = "ADIndex.aspx";
                }
                else
                {
                    // Otherwise the folder is appended first, but a "<company>-AdvDBRoot" key
                    // replaces the whole root, folder included.
                    if (!String.IsNullOrEmpty(AdvDBFolder)) AdvDBRoot = AdvDBRoot + "\\" + AdvDBFolder;

                    if (ConfigurationManager.AppSettings[sEmpCompany + "-AdvDBRoot"] != null)
                    {
                        AdvDBRoot = ConfigurationManager.AppSettings[sEmpCompany + "-AdvDBRoot"].ToString();
                    }
                }

                // Each field is filled only while still empty, unless link=1 forces a refill. A
                // token kept in session from an earlier request therefore keeps its server and
                // database. DbSource is 3 for ADS, 2 for ADSOLEDB and 1 for SQL.
                switch (sDbType)
                {
                    case "ADS":
                        if (((DbToken)Session["DbToken"]).Server == String.Empty || Request["link"] == "1")
                            ((DbToken)Session["DbToken"]).Server = ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();

                        if (((DbToken)Session["DbToken"]).Database == String.Empty || Request["link"] == "1")
                            ((DbToken)Session["DbToken"]).Database = AdvDBRoot + "\\Company\\" + sEmpCompany + "\\" +
                                                                     sEmpCompany + ".add";

                        if (((DbToken)Session["DbToken"]).User == String.Empty || Request["link"] == "1")
                            ((DbToken)Session["DbToken"]).User = (String)sUp[0];

                        if (((DbToken)Session["DbToken"]).Id == String.Empty || Request["link"] == "1")
                            ((DbToken)Session["DbToken"]).Id = (String)sUp[1];

                        if (((DbToken)Session["DbToken"]).DbSource == 0 || Request["link"] == "1")
                            ((DbToken)Session["DbToken"]).DbSource = 3;

                        ((DbToken)Session["DbToken"]).ParamSyntax = ":";
                        break;
                    case "ADSOLEDB":
                        if (((DbToken)Session["DbToken"]).Server == String.Empty || Request["link"] == "1")
                            ((DbToken)Session["DbToken"]).Server = ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();

                        if (((DbToken)Session["DbToken"]).Database == String.Empty || Request["link"] == "1")
                            ((DbToken)Session["DbToken"]).Database = AdvDBRoot + "\\Company\\" + sEmpCompany + "\\" +
                                                                     sEmpCompany + ".add";

                        if (((DbToken)Session["DbToken"]).User == String.Empty || Request["link"] == "1")
                            ((DbToken)Session["DbToken"]).User = (String)sUp[0];

                        if (((DbToken)Session["DbToken"]).Id == String.Empty || Request["link"] == "1")
                            ((DbToken)Session["DbToken"]).Id = (String)sUp[1];

                        if (((DbToken)Session["DbToken"]).DbSource == 0 || Request["link"] == "1")
                            ((DbToken)Session["DbToken"]).DbSource = 2;
                        break;
                    case "SQL":
                        if (((DbToken)Session["DbToken"]).Server == String.Empty || Request["link"] == "1")
                            ((DbToken)Session["DbToken"]).Server = ConfigurationManager.AppSettings["SqlServer"].ToString().Trim();

                        // For SQL the company code is the database name. SqlUser and SqlPassword
                        // override the credentials from sUp when configured.
                        if (((DbToken)Session["DbToken"]).Database == String.Empty || Request["link"] == "1")
                            ((DbToken)Session["DbToken"]).Database = sEmpCompany;

                        if (((DbToken)Session["DbToken"]).User == String.Empty || Request["link"] == "1")
                            ((DbToken)Session["DbToken"]).User = ConfigurationManager.AppSettings["SqlUser"] == null
                                ? sUp[0]
                                : ConfigurationManager.AppSettings["SqlUser"].ToString().Trim();

                        if (((DbToken)Session["DbToken"]).Id == String.Empty || Request["link"] == "1")
                            ((DbToken)Session["DbToken"]).Id =
                                ConfigurationManager.AppSettings["SqlPassword"] == null
                                    ? sUp[1]
                                    : ConfigurationManager.AppSettings["SqlPassword"].ToString().Trim();

                        if (((DbToken)Session["DbToken"]).DbSource == 0 || Request["link"] == "1") ((DbToken)Session["DbToken"]).DbSource = 1;

                        ((DbToken)Session["DbToken"]).ParamSyntax = "@";
                        break;
                }

                // A blank company means no database can be chosen. The user sees a fixed message,
                // or the database path when PromptDebugInfo is "1", and processing stops before
                // any connection opens.
                if (sEmpCompany == "")
                {
                    TextBox1.Visible = true;
                    TextBox1.Text = "There is no database connected. ";
                    if (((DbToken)Session["DbToken"]).PromptDebugInfo == "1")
                        TextBox1.Text = ((DbToken)Session["DbToken"]).Database;
                    return;
                }

                // The main connection opens here and stays open for the rest of the request. Every
                // query that follows assumes it is open.
                DbConn.OpenConnection((DbToken)Session["DbToken"]);

                // CrossCompany names a second company whose connection settings are built into a
                // new DbToken. It is stored as CrossEAppDbToken, which the time clock, attendance
                // and time sheet modules open when CrossEApplication lists them.
                sCross = ConfigurationManager.AppSettings["CrossCompany"];
                if (!string.IsNullOrEmpty(sCross))
                {
                    DbToken DbToken = new DbToken();
                    sUp = new String[2];
                    sUp[0] = "DB_USER_PLACEHOLDER";
                    sUp[1] = "DB_PASSWORD_PLACEHOLDER";
                    if (ConfigurationManager.AppSettings["DBUserFilePath"] != null && ConfigurationManager.AppSettings["DBUser"] != null)
                    {
                        AccessUtil oaccess = new AccessUtil();
                        sUp = oaccess.GetAccessInfo(ConfigurationManager.AppSettings["DBUser"].ToString());
                    }

                    // The root is read again so that a "<cross company>-AdvDBRoot" key can apply
                    // without the root folder or AD overrides used above.
                    AdvDBRoot = ConfigurationManager.AppSettings["AdvDBRoot"].ToString().Trim();
                    if (ConfigurationManager.AppSettings[sCross + "-AdvDBRoot"] != null)
                    {
                        AdvDBRoot = ConfigurationManager.AppSettings[sCross + "-AdvDBRoot"].ToString();
                    }
                    switch (sDbType)
                    {
                        case "ADS":
                            DbToken.Server =
                                ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();

                            DbToken.Database = AdvDBRoot + "\\Company\\" + sCross + "\\" +
                                               sCross + ".add";


                            DbToken.User = sUp[0];

                            DbToken.Id = sUp[1];

                            DbToken.DbSource = 3;

                            DbToken.ParamSyntax = ":";
                            break;

                        case "ADSOLEDB":
                            DbToken.Server =
                                ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();

                            DbToken.Database = AdvDBRoot + "\\Company\\" + sCross + "\\" +
                                               sCross + ".add";


                            DbToken.User = sUp[0];

                            DbToken.Id = sUp[1];

                            DbToken.DbSource = 2;

                            DbToken.ParamSyntax = ":";
                            break;
                        case "SQL":
                            DbToken.Server =
                                ConfigurationManager.AppSettings["SqlServer"].ToString().Trim();
                            DbToken.Database = sCross;

                            DbToken.User =
                                ConfigurationManager.AppSettings["SqlUser"] == null
                                    ? sUp[0]
                                    : ConfigurationManager.AppSettings["SqlUser"].ToString().Trim();

                            DbToken.Id =
                                ConfigurationManager.AppSettings["SqlPassword"] == null
                                    ? sUp[1]
                                    : ConfigurationManager.AppSettings["SqlPassword"].ToString().Trim();

                            DbToken.DbSource = 1;
                            DbToken.ParamSyntax = "@";

                            // The SqlUser and SqlPassword overrides are applied again. The result
                            // equals the conditional assignments above.
                            if (ConfigurationManager.AppSettings["SqlUser"] != null)
                                DbToken.User =
                                    ConfigurationManager.AppSettings["SqlUser"].ToString().Trim();

                            if (ConfigurationManager.AppSettings["SqlPassword"] != null)
                                DbToken.Id =
                                    ConfigurationManager.AppSettings["SqlPassword"].ToString().Trim();
                            break;
                    }
                    // The debug settings are copied so the cross-application connection reports
                    // errors like the main one.
                    if (ConfigurationManager.AppSettings["PromptDebugInfo"] != null)
                        DbToken.PromptDebugInfo =
                            ConfigurationManager.AppSettings["PromptDebugInfo"].ToString();

                    if (ConfigurationManager.AppSettings["DebugFilePath"] != null)
                        DbToken.DebugFilePath =
                            ConfigurationManager.AppSettings["DebugFilePath"].ToString();
                    Session["CrossEAppDbToken"] = DbToken;
                }

                // Looks for E_SETUP0 System rows named solution_merge. When the query runs,
                // isFirstRun is reset and ends true only if some row's VALUE is "1". The empty
                // catch drops any exception, so a failure leaves isFirstRun as it was.
                IDataReader dataReader = null;
                IDataReader dataReader2 = null;
                try
                {
                    sTemp = "select PARAM,VALUE,MEMO,SUB_CATEGORY from E_SETUP0 where CATEGORY = 'System' AND [PARAM] = 'solution_merge' ";
                    if (DbConn.FillReader(sTemp, false, ref dataReader))
                    {
                        isFirstRun = false;
                        while (dataReader.Read())
                        {
                            if (dataReader.GetValue(1).ToString().Trim().Equals("1"))
                            {
                                isFirstRun = true;
                            }
                        }
                    }
                    dataReader.Close();
                }
                catch { }

                // Name of the upper-case SQL function for the configured engine: UPPER for SQL
                // Server, UCASE for the others.
                String sCompanyCode = (Extensions.ToTrimString(ConfigurationManager.AppSettings["ConnectionType"]) == "SQL" ? "UPPER" : "UCASE");

                // Same test as the earlier Windows branch but now against the database. WIN_ID is
                // compared upper-cased on both sides, so the match ignores case. A match sets the
                // employee number; otherwise a crosscompany request may supply empid, and anything
                // else is a failed sign-in.
                if ((ConfigurationManager.AppSettings["ADSignOn"] != null && ConfigurationManager.AppSettings["ADSignOn"].ToString() == "1" && string.IsNullOrEmpty(LoginToken.EmpNo)) && SkipCheck || IsFromGotopass)
                {
                    // EscapeSql doubles single quotes so the Windows name stays inside one quoted
                    // literal.
                    sTemp = "select EMP_NO from EMPLOYEE where " + sCompanyCode + "(WIN_ID) = '" + EscapeSql(LoginToken.WinId.ToUpper()) + "'";
                    IDataReader dataReader1 = null;
                    SkipLogin = DbConn.FillReader(sTemp, false, ref dataReader1);
                    // A failed query shows the database error, closes the connection and stops.
                    if (!SkipLogin)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        DbConn.CloseConnection();
                        return;
                    }
                    if (dataReader1.Read() && !String.IsNullOrEmpty(LoginToken.WinId))
                        LoginToken.EmpNo =
                            dataReader1.GetValue(0).ToString().Trim();
                    else if (!String.IsNullOrEmpty(LoginToken.WinId) && !String.IsNullOrEmpty(Request["crosscompany"]) && !String.IsNullOrEmpty(Request["empid"]))
                        LoginToken.EmpNo = Request["empid"];
                    else
                    {
                        dataReader1.Close();
                        // A failure writes a Fail audit row with the Windows name as employee and
                        // the client address, then redirects. With ADCompany set, only a request
                        // for that same company is audited; any other company is sent to
                        // ADLogin.aspx for ADCompany.
                        if (ConfigurationManager.AppSettings["ADCompany"] != null && ConfigurationManager.AppSettings["ADCompany"] != "")
                        {
                            if (Request["company"] != null && ConfigurationManager.AppSettings["ADCompany"] == Request["company"])
                            {
                                itmAudit = new AuditItem();
                                itmAudit.EmpNo = LoginToken.WinId;
                                itmAudit.Status = "Fail";
                                itmAudit.Category = "System";
                                itmAudit.TheAction = "AD Login";
                                itmAudit.Trans = "Login";
                                itmAudit.IP = Request.ServerVariables["REMOTE_ADDR"];
                                if (!adpAudit.Insert(ref DbConn, false, itmAudit))
                                {
                                    DbConn.CloseConnection();
                                    return;
                                }

                                // ADMenu values "1", "2" or "3" send failures to ADMenu.aspx with
                                // err=1. Otherwise ADFailed chooses between the notice page and
                                // the login page.
                                if (ConfigurationManager.AppSettings["ADMenu"] != null && (ConfigurationManager.AppSettings["ADMenu"].ToString() == "1" || ConfigurationManager.AppSettings["ADMenu"].ToString() == "2" || ConfigurationManager.AppSettings["ADMenu"].ToString() == "3")) Response.Redirect("~/ADMenu.aspx?err=1");
                                else
                                {
                                    if (ConfigurationManager.AppSettings["ADFailed"] == "1")
                                    {
                                        Response.Redirect("~/Notification.html");
                                    }
                                    else
                                    {
                                        Response.Redirect("~/Login.aspx");
                                    }
                                }
                            }
                            else Response.Redirect("~/ADLogin.aspx?company=" + ConfigurationManager.AppSettings["ADCompany"]);
                        }
                        else
                        {
                            itmAudit = new AuditItem();
                            itmAudit.EmpNo = LoginToken.WinId;
                            itmAudit.Status = "Fail";
                            itmAudit.Category = "System";
                            itmAudit.TheAction = "AD Login";
                            itmAudit.Trans = "Login";
                            itmAudit.IP = Request.ServerVariables["REMOTE_ADDR"];
                            if (!adpAudit.Insert(ref DbConn, false, itmAudit))
                            {
                                DbConn.CloseConnection();
                                return;
                            }

                            if (ConfigurationManager.AppSettings["ADMenu"] != null && (ConfigurationManager.AppSettings["ADMenu"].ToString() == "1" || ConfigurationManager.AppSettings["ADMenu"].ToString() == "2" || ConfigurationManager.AppSettings["ADMenu"].ToString() == "3")) Response.Redirect("~/ADMenu.aspx?err=1");
                            else
                            {
                                if (ConfigurationManager.AppSettings["ADFailed"] == "1")
                                {
                                    Response.Redirect("~/Notification.html");
                                }
                                else
                                {
                                    Response.Redirect("~/Login.aspx");
                                }
                            }
                        }
                    }
                    // After a successful mapping, a company-specific start module may replace the
                    // current one. sModule follows it so the later defaults and dispatch use the
                    // new module.
                    dataReader1.Close();
                    if (ConfigurationManager.AppSettings[LoginToken.Company + "-StartEApplication"] != null)
                    {
                        LoginToken.EApplication =
                            ConfigurationManager.AppSettings[LoginToken.Company + "-StartEApplication"].ToString();
                        sModule = LoginToken.EApplication;
                    }

                    if (ConfigurationManager.AppSettings["ADInterface"] != null && ConfigurationManager.AppSettings["ADInterface"].ToString() == "1")
                        LoginToken.ADInterface = "1";
                    // OCompany is set to the company just signed in. The cross-database check
                    // below can change it to the employee's home company.
                    LoginToken.OCompany = LoginToken.Company;
                    // The successful Windows sign-in is audited. An insert failure shows the
                    // adapter's error and stops.
                    itmAudit = new AuditItem();
                    itmAudit.EmpNo = LoginToken.EmpNo;
                    itmAudit.Status = "Success";
                    itmAudit.Category = "System";
                    itmAudit.TheAction = "AD Login";
                    itmAudit.Trans = "Login";
                    itmAudit.IP = Request.ServerVariables["REMOTE_ADDR"];
                    if (!adpAudit.Insert(ref DbConn, false, itmAudit))
                    {
                        MsgBox.MsgPrompt(this, adpAudit.ErrMsg);
                        DbConn.CloseConnection();
                        return;
                    }
                }
                // Runs when the cross-database state is "Yes" or not yet set. Active means no
                // termination date, a date today or later, or the stored value '01/01/1900'. The
                // date literal uses yyyy-MM-dd.
                if (LoginToken.CrossDatabase == "Yes" || LoginToken.CrossDatabase == "")
                {
                    Boolean EmpValid = false;
                    String sDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                    sTemp = "select EMP_NO from EMPLOYEE where EMP_NO = '" + EscapeSql(LoginToken.EmpNo) + "' and (TERMINATION_DATE is null or TERMINATION_DATE >= '" + sDate + "' or TERMINATION_DATE = '01/01/1900')";
                    dataReader2 = null;
                    SkipLogin = DbConn.FillReader(sTemp, false, ref dataReader2);
                    if (!SkipLogin)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        DbConn.CloseConnection();
                        return;
                    }
                    if (dataReader2.Read()) EmpValid = true;
                    dataReader2.Close();

                    // An employee not active here is looked up in SETUP, whose EMPCOM column gives
                    // the home company. Only a non-empty company different from the current one
                    // switches to cross-database mode.
                    if (!EmpValid)
                    {
                        String OCompany = string.Empty;
                        sTemp = "select EMPID,EMPCOM from SETUP where EMPID = '" + EscapeSql(LoginToken.EmpNo) + "' ";
                        IDataReader dataReader4 = null;
                        SkipLogin = DbConn.FillReader(sTemp, false, ref dataReader4);
                        if (!SkipLogin)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            DbConn.CloseConnection();
                            return;
                        }
                        if (dataReader4.Read())
                        {
                            OCompany = dataReader4.GetValue(1).ToString().Trim();
                            dataReader4.Close();
                        }
                        dataReader4.Close();
                        if (OCompany != "" && OCompany != sEmpCompany)
                        {
                            LoginToken.CrossDatabase = "Yes";
                            LoginToken.OCompany = OCompany;

                            // A new CrossDbToken replaces any earlier one, so every field below is
                            // empty and gets filled. This token sets no ParamSyntax.
                            DbToken DbToken = new DbToken();
                            Session["CrossDbToken"] = DbToken;
                            if (ConfigurationManager.AppSettings["PromptDebugInfo"] != null)
                                ((DbToken)Session["CrossDbToken"]).PromptDebugInfo =
                                    ConfigurationManager.AppSettings["PromptDebugInfo"].ToString();

                            if (ConfigurationManager.AppSettings["DebugFilePath"] != null)
                                ((DbToken)Session["CrossDbToken"]).DebugFilePath =
                                    ConfigurationManager.AppSettings["DebugFilePath"].ToString();
                            sUp = new String[2];
                            sUp[0] = "DB_USER_PLACEHOLDER";
                            sUp[1] = "DB_PASSWORD_PLACEHOLDER";
                            if (ConfigurationManager.AppSettings["DBUserFilePath"] != null && ConfigurationManager.AppSettings["DBUser"] != null)
                            {
                                AccessUtil oaccess = new AccessUtil();
                                sUp = oaccess.GetAccessInfo(ConfigurationManager.AppSettings["DBUser"].ToString());
                            }

                            // The root is reread and "<home company>-AdvDBRoot" may override it;
                            // the database file is named after the home company.
                            AdvDBRoot = ConfigurationManager.AppSettings["AdvDBRoot"].ToString().Trim();
                            if (ConfigurationManager.AppSettings[OCompany + "-AdvDBRoot"] != null)
                            {
                                AdvDBRoot = ConfigurationManager.AppSettings[OCompany + "-AdvDBRoot"].ToString();
                            }
                            switch (sDbType)
                            {
                                case "ADS":
                                    if (((DbToken)Session["CrossDbToken"]).Server == String.Empty || Request["link"] == "1")
                                        ((DbToken)Session["CrossDbToken"]).Server = ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();

                                    if (((DbToken)Session["CrossDbToken"]).Database == String.Empty || Request["link"] == "1")
                                        ((DbToken)Session["CrossDbToken"]).Database = AdvDBRoot + "\\Company\\" + OCompany + "\\" + OCompany + ".add";

                                    if (((DbToken)Session["CrossDbToken"]).User == String.Empty || Request["link"] == "1")
                                        ((DbToken)Session["CrossDbToken"]).User = (String)sUp[0];

                                    if (((DbToken)Session["CrossDbToken"]).Id == String.Empty || Request["link"] == "1")
                                        ((DbToken)Session["CrossDbToken"]).Id = (String)sUp[1];

                                    if (((DbToken)Session["CrossDbToken"]).DbSource == 0 || Request["link"] == "1") ((DbToken)Session["CrossDbToken"]).DbSource = 3;
                                    break;
                                case "ADSOLEDB":
                                    if (((DbToken)Session["CrossDbToken"]).Server == String.Empty || Request["link"] == "1")
                                        ((DbToken)Session["CrossDbToken"]).Server = ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();

                                    if (((DbToken)Session["CrossDbToken"]).Database == String.Empty || Request["link"] == "1")
                                        ((DbToken)Session["CrossDbToken"]).Database = AdvDBRoot + "\\Company\\" + OCompany + "\\" + OCompany + ".add";

                                    if (((DbToken)Session["CrossDbToken"]).User == String.Empty || Request["link"] == "1")
                                        ((DbToken)Session["CrossDbToken"]).User = (String)sUp[0];

                                    if (((DbToken)Session["CrossDbToken"]).Id == String.Empty || Request["link"] == "1")
                                        ((DbToken)Session["CrossDbToken"]).Id = (String)sUp[1];

                                    if (((DbToken)Session["CrossDbToken"]).DbSource == 0 || Request["link"] == "1") ((DbToken)Session["CrossDbToken"]).DbSource = 2;
                                    break;
                                case "SQL":
                                    if (((DbToken)Session["CrossDbToken"]).Server == String.Empty || Request["link"] == "1")
                                        ((DbToken)Session["CrossDbToken"]).Server = ConfigurationManager.AppSettings["SqlServer"].ToString().Trim();

                                    if (((DbToken)Session["CrossDbToken"]).Database == String.Empty || Request["link"] == "1")
                                        ((DbToken)Session["CrossDbToken"]).Database = OCompany;

                                    if (((DbToken)Session["CrossDbToken"]).User == String.Empty || Request["link"] == "1")
                                        ((DbToken)Session["CrossDbToken"]).User = ConfigurationManager.AppSettings["SqlUser"] == null
                                                ? sUp[0]
                                                : ConfigurationManager.AppSettings["SqlUser"].ToString().Trim();

                                    if (((DbToken)Session["CrossDbToken"]).Id == String.Empty || Request["link"] == "1")
                                        ((DbToken)Session["CrossDbToken"]).Id =
                                            ConfigurationManager.AppSettings["SqlPassword"] == null
                                                ? sUp[1]
                                                : ConfigurationManager.AppSettings["SqlPassword"].ToString().Trim();

                                    if (((DbToken)Session["CrossDbToken"]).DbSource == 0 || Request["link"] == "1") ((DbToken)Session["CrossDbToken"]).DbSource = 1;
                                    break;
                            }
                        }
                    }
                }
                // The maintenance check skips ADMIN, ADMINISTRATOR and FINANCE in any case. For
                // others, E_SETUP0 System stop_app with VALUE "1" means the application is
                // stopped, and its MEMO supplies the message.
                if (!(LoginToken.EmpNo.ToUpper() == "ADMIN" || LoginToken.EmpNo.ToUpper() == "ADMINISTRATOR" || LoginToken.EmpNo.ToUpper() == "FINANCE"))
                {
                    String smaintpass = "";
                    String smaintmsg = String.Empty;
                    sTemp = "select VALUE,MEMO from E_SETUP0 where category = 'System' and param = 'stop_app'";
                    IDataReader dataReader3 = null;
                    SkipLogin = DbConn.FillReader(sTemp, false, ref dataReader3);

                    if (!SkipLogin)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        DbConn.CloseConnection();
                        return;
                    }
                    // smaintpass is set only when the first row's VALUE is "1", so any other value
                    // lets the sign-in go on.
                    if (dataReader3.Read()) if (dataReader3[0].ToString().Trim() == "1") { smaintpass = dataReader3[0].ToString().Trim(); smaintmsg = dataReader3[1].ToString().Trim(); }
                    dataReader3.Close();
                    if (smaintpass == "1")
                    {
                        Boolean NoRedirect = true;
                        String winid2 = string.Empty;
                        // During maintenance, an employee with an eLeave row whose PARAM is
                        // "<emp>@dm" may still enter. Finding the row already clears NoRedirect;
                        // the fourth character of MODULE is checked too, but that can only clear
                        // it again.
                        sTemp = "select MODULE from E_SETUP0 where CATEGORY = 'eLeave' and PARAM = '" + EscapeSql(LoginToken.EmpNo) + "@dm'";
                        IDataReader dataReader5 = null;
                        SkipLogin = DbConn.FillReader(sTemp, false, ref dataReader5);
                        if (!SkipLogin)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            DbConn.CloseConnection();
                            return;
                        }
                        if (dataReader5.Read())
                        {
                            NoRedirect = false;
                            winid2 = dataReader5.GetValue(0).ToString().Trim();
                        }
                        dataReader5.Close();
                        if (winid2 != "" && winid2.Length >= 4)
                        {
                            if (winid2.Substring(3, 1) == "3") NoRedirect = false;
                        }

                        if (LoginToken.EmpNo.ToUpper() == "ADMIN" || LoginToken.EmpNo.ToUpper() == "ADMINISTRATOR") NoRedirect = false;
                        // Anyone else sees the maintenance message, or a default text when MEMO is
                        // empty, and the sign-in stops with the connection closed.
                        if (NoRedirect)
                        {
                            TextBox1.Visible = true;
                            TextBox1.Text = smaintmsg;
                            if (TextBox1.Text == "") TextBox1.Text = "eLeave is under the maintenance process";
                            DbConn.CloseConnection();
                            return;
                        }
                    }
                }
                // Refreshed because the Windows branch may have changed EApplication.
                sModule = LoginToken.EApplication;
                // Applicant sign-in: with EmpType=Applicant, E_RESUME must hold a row whose EMP_NO
                // and ID number equal the applicant and nric values. The row's values are compared
                // again after trimming, and any mismatch or missing row ends the request.
                if (Request["EmpType"] == "Applicant" && Request["applicant"] != "" && Request["nric"] != "")
                {
                    sTemp = "Select EMP_NO,EMP_NAME,NRICNO_OR_PRID_OTHER from E_RESUME where EMP_NO = '" + EscapeSql(Request["applicant"]) + "' and NRICNO_OR_PRID_OTHER = '" + EscapeSql(Request["nric"]) + "'";
                    IDataReader dataReader1 = null;
                    // The connection is opened again from the same DbToken before this query.
                    DbConn.OpenConnection((DbToken)Session["DbToken"]);
                    SkipLogin = DbConn.FillReader(sTemp, false, ref dataReader1);
                    if (!SkipLogin)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        DbConn.CloseConnection();
                        return;
                    }
                    if (dataReader1.Read())
                    {
                        LoginToken.EmpName =
                            dataReader1.GetValue(1).ToString().Trim();
                        if (dataReader1.GetValue(0).ToString().Trim() != Request["applicant"].Trim() || dataReader1.GetValue(2).ToString().Trim() != Request["nric"].Trim()) { return; }
                    }
                    else
                    {
                        // No resume of that applicant with that identity number: no sign-in.
                        dataReader1.Close();
                        DbConn.CloseConnection();
                        return;
                    }
                    dataReader1.Close();
                    // A verified applicant is signed in to eRecruit with Applicant access and no
                    // password. The existing period, year and month are kept when set, otherwise
                    // the current date fills them.
                    LoginToken.RuneRecruit = "eRecruit";
                    LoginToken.EApplication = "eRecruit";
                    sModule = LoginToken.EApplication;
                    LoginToken.EmpNo = Request["applicant"];
                    LoginToken.ERecruitAccess = "Applicant";
                    LoginToken.Period = (!String.IsNullOrEmpty(LoginToken.Period) ? LoginToken.Period : System.DateTime.Now.Date.ToString("yyyyMM"));
                    LoginToken.Year = (!String.IsNullOrEmpty(LoginToken.Year) ? LoginToken.Year : System.DateTime.Now.Date.ToString("yyyy"));
                    LoginToken.Month = (!String.IsNullOrEmpty(LoginToken.Month) ? LoginToken.Month : System.DateTime.Now.Date.ToString("MM"));
                    LoginToken.P = "";
                    // With no company yet, the company parameter is used after "-n-" decoding; an
                    // empty parameter falls back to DefaultCompany.
                    if (LoginToken.Company.ToString().Trim() == "")
                    {
                        sEmpCompany = Request["company"];
                        if (sEmpCompany == "") sEmpCompany = ConfigurationManager.AppSettings["DefaultCompany"].ToString();
                        else sEmpCompany = sEmpCompany.Replace("-n-", "&");
                        LoginToken.LogCompany = sEmpCompany;
                        LoginToken.Company = sEmpCompany;
                    }
                }
                // NeedChangePwd starts at "1" unless already set. The code below sets "0" (no
                // change needed), "2" (expired), "3" (change requested by link), or "4" (stored
                // password empty), or keeps the current value.
                LoginToken.NeedChangePwd = (string.IsNullOrEmpty(LoginToken.NeedChangePwd) ? "1" : LoginToken.NeedChangePwd);
                // Reads the password rules. no_change_pwd "1" clears the change flag; the change,
                // reminder and grace day values go to LoginSession. A failed query closes the
                // connection, and because everything that follows sits in the else, the request
                // then ends without a redirect.
                sTemp = "select PARAM,VALUE,MEMO from E_SETUP0 where CATEGORY = 'System' and PARAM in ('no_change_pwd','pwd_change_day','pwd_remind_day','login_grace_day')";
                SkipLogin = DbConn.FillReader(sTemp, false, ref dataReader);
                if (!SkipLogin)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    DbConn.CloseConnection();
                }
                else
                {
                    while (dataReader.Read())
                    {
                        sPassParam = dataReader[0].ToString().Trim();
                        sPassValue = dataReader[1].ToString().Trim();
                        sPassMemo = dataReader[2].ToString().Trim();
                        if (sPassParam == "no_change_pwd")
                        {
                            if (sPassValue == "1")
                                LoginToken.NeedChangePwd = "0";
                        }
                        else if (sPassParam == "pwd_change_day")
                            LoginSession.PwdChangeDay = sPassValue;
                        else if (sPassParam == "pwd_remind_day")
                        {
                            LoginSession.PwdRemindDay = sPassValue;
                            LoginSession.PwdRemindMsg = sPassMemo;
                        }
                        else if (sPassParam == "login_grace_day")
                        {
                            LoginSession.LoginGraceDay = sPassValue;
                        }
                    }
                    dataReader.Close();

                    // Built-in accounts have no EMPLOYEE row, so their profile fields are all set
                    // to "NONE". They are never asked to change passwords unless the flag is
                    // already "4".
                    if (LoginToken.EmpNo.ToUpper() == "ADMIN" || LoginToken.EmpNo.ToUpper() == "ADMINISTRATOR" || LoginToken.EmpNo.ToUpper() == "FINANCE")
                    {
                        LoginToken.EmpName =
                            LoginToken.EmpAlias =
                            LoginToken.EmpEmail =
                            LoginToken.EmpDepartment =
                            LoginToken.EmpCategory =
                            LoginToken.EmpCostCentre =
                            LoginToken.EmpOccupation =
                            LoginToken.EmpSection =
                            LoginToken.EmpDivision = "NONE";
                        LoginToken.NeedChangePwd = LoginToken.NeedChangePwd == "4" ? "4" : "0";
                    }
                    else if (LoginToken.ETrainingAccess == "Coordinator")
                    {
                        // Training and appraisal coordinators and applicants skip password checks,
                        // and their change flag is cleared.
                        LoginToken.NeedChangePwd = "0";
                    }
                    else if (LoginToken.EAppraisalAccess == "Coordinator")
                    {
                        LoginToken.NeedChangePwd = "0";
                    }
                    else if (LoginToken.ERecruitAccess == "Applicant")
                    {
                        LoginToken.NeedChangePwd = "0";
                    }
                    else
                    {
                        // sPwdEnterprise first holds EMPLOYEE.NEW_IC and is then replaced by
                        // INTPASS.PASSWORD when such a row exists. It is the stored value that
                        // incoming passwords are matched against.
                        String sPwdEnterprise = "";
                        String sCrossUserWinID = "";

                        // Cross-database employees are read from their home company through
                        // CrossDbConn, opened here from CrossDbToken.
                        if (LoginToken.CrossDatabase == "Yes")
                        {
                            CrossDbConn.OpenConnection((DbToken)Session["CrossDbToken"]);
                            String sDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                            // LoginGraceDay moves the reference date by that many days and must
                            // fit a 16-bit integer. Example: "-7" sets the date a week back, so
                            // employees terminated within the last seven days can still sign in.
                            if (!String.IsNullOrEmpty(LoginSession.LoginGraceDay))
                            {
                                DateTime gracebackday = System.DateTime.Now.AddDays(Convert.ToInt16(LoginSession.LoginGraceDay));
                                sDate = gracebackday.ToString("yyyy-MM-dd");
                            }
                            // Column positions matter: 0 NEW_IC, 1-9 profile fields, 10 company
                            // code, 11 hire date, 12 payroll supervisor flag, 13 WIN_ID, 15
                            // appraisal access, 16 HR access. Index 14 is not read.
                            sTemp = "select NEW_IC,EMP_NAME,EMP_ALIAS,EMAIL_AC_NO,DEPARTMENT_CODE,CATEGORY_CODE,COST_CENTRE_CODE,OCCUPATION_CODE,SECTION_CODE,DIVISION_CODE,COMPANY_CODE,HIRED_DATE,IS_EPF_OLD,WIN_ID,E_TRN,E_APPR,E_HR" +
                                        " from EMPLOYEE where EMP_NO = '" + EscapeSql(LoginToken.EmpNo) + "' and (TERMINATION_DATE is null or TERMINATION_DATE >= '" + sDate + "' or TERMINATION_DATE = '01/01/1900')";
                            dataReader2 = null;
                            SkipLogin = CrossDbConn.FillReader(sTemp, false, ref dataReader2);
                            if (!SkipLogin)
                            {
                                MsgBox.MsgPrompt(this, CrossDbConn.ErrMsg);
                                CrossDbConn.CloseConnection();
                                return;
                            }
                            if (dataReader2.Read())
                            {
                                sPwdEnterprise =
                                    dataReader2.GetValue(0).ToString().Trim();

                                LoginToken.EmpName =
                                    dataReader2.GetValue(1).ToString().Trim();
                                LoginToken.EmpAlias =
                                    dataReader2.GetValue(2).ToString().Trim();
                                LoginToken.EmpEmail =
                                    dataReader2.GetValue(3).ToString().Trim();
                                LoginToken.EmpDepartment =
                                    dataReader2.GetValue(4).ToString().Trim();
                                LoginToken.EmpCategory =
                                    dataReader2.GetValue(5).ToString().Trim();
                                LoginToken.EmpCostCentre =
                                    dataReader2.GetValue(6).ToString().Trim();
                                LoginToken.EmpOccupation =
                                    dataReader2.GetValue(7).ToString().Trim();
                                LoginToken.EmpSection =
                                    dataReader2.GetValue(8).ToString().Trim();
                                LoginToken.EmpDivision =
                                    dataReader2.GetValue(9).ToString().Trim();
                                LoginToken.CompanyCode =
                                    dataReader2.GetValue(10).ToString().Trim();
                                LoginToken.EmpHiredDate =
                                    DateUtil.GetDateStr(dataReader2.GetValue(11).ToString().Trim());
                                LoginToken.IsPayrollSup =
                                    dataReader2.GetValue(12).ToString().Trim();
                                sCrossUserWinID =
                                    dataReader2.GetValue(13).ToString().Trim();
                                LoginToken.EAppraisalAccess =
                                    dataReader2.GetValue(15).ToString().Trim();
                                LoginToken.EHRAccess =
                                    dataReader2.GetValue(16).ToString().Trim();
                            }
                            else
                            {
                                // No active row in the home company means the user ID is invalid
                                // for cross-database sign-in. The home database path is added when
                                // PromptDebugInfo is "1".
                                dataReader2.Close();
                                TextBox1.Visible = true;
                                TextBox1.Text = "The login user ID is invalid. (CrossDB) [" + sEmpCompany + "] ";
                                if (((DbToken)Session["DbToken"]).PromptDebugInfo == "1")
                                    TextBox1.Text = TextBox1.Text + ((DbToken)Session["CrossDbToken"]).Database;
                                CrossDbConn.CloseConnection();
                                return;
                            }
                            dataReader2.Close();

                            // An optional per-employee SwitchCompany value from E_SETUP0 is copied
                            // into the token when present.
                            sTemp = "select VALUE from E_SETUP0 where PARAM = '" + EscapeSql(LoginToken.EmpNo) +
                                    "' and CATEGORY = 'SwitchCompany'";
                            IDataReader dataReader5 = null;
                            SkipLogin = CrossDbConn.FillReader(sTemp, false, ref dataReader5);
                            if (!SkipLogin)
                            {
                                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                CrossDbConn.CloseConnection();
                                return;
                            }
                            if (dataReader5.Read()) LoginToken.SwitchCompany = dataReader5[0].ToString().Trim();
                            dataReader5.Close();

                            // INTPASS gives the stored password, the last change date and
                            // REPASSWORD. Any REPASSWORD other than "1" clears the change flag.
                            sTemp = "select PASSWORD,CHANGE_DATE,REPASSWORD from INTPASS where ID = '" + EscapeSql(LoginToken.EmpNo) +
                                    "'";
                            IDataReader dataReader3 = null;
                            SkipLogin = CrossDbConn.FillReader(sTemp, false, ref dataReader3);
                            if (!SkipLogin)
                            {
                                MsgBox.MsgPrompt(this, CrossDbConn.ErrMsg);
                                CrossDbConn.CloseConnection();
                                return;
                            }
                            if (dataReader3.Read())
                            {
                                sPwdEnterprise =
                                    dataReader3.GetValue(0).ToString().Trim();

                                LoginToken.LastChangePwd =
                                    dataReader3.GetValue(1).ToString().Trim();

                                if (dataReader3.GetValue(2).ToString().Trim() != "1")
                                    LoginToken.NeedChangePwd = "0";
                            }
                            dataReader3.Close();

                            // With Windows sign-on, a crosscompany/empid request must come from
                            // the Windows account stored on that employee; the match ignores case.
                            // A mismatch shows both names and clears the session.
                            if (ConfigurationManager.AppSettings["ADSignOn"] != null && ConfigurationManager.AppSettings["ADSignOn"].ToString() == "1" && SkipCheck && !String.IsNullOrEmpty(Request["crosscompany"]) && !String.IsNullOrEmpty(Request["empid"]))
                            {
                                if (LoginToken.WinId.ToUpper() != sCrossUserWinID.ToUpper())
                                {
                                    TextBox1.Visible = true;
                                    TextBox1.Text = "Invalid Access. (" + LoginToken.WinId + " - " + sCrossUserWinID + ")";
                                    Session.Clear();
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // The profile read is skipped when there is no employee number. The
                            // SwitchCompany and INTPASS queries below still run, with an empty ID.
                            if (!String.IsNullOrEmpty(LoginToken.EmpNo))
                            {
                                String sDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                                if (!String.IsNullOrEmpty(LoginSession.LoginGraceDay))
                                {
                                    DateTime gracebackday = System.DateTime.Now.AddDays(Convert.ToInt16(LoginSession.LoginGraceDay));
                                    sDate = gracebackday.ToString("yyyy-MM-dd");
                                }
                                // Same column layout as the cross-database query, except the
                                // company column name comes from sCompanyCodeField, aliased back
                                // to COMPANY_CODE, and appraisal access is not read.
                                sTemp = "select NEW_IC,EMP_NAME,EMP_ALIAS,EMAIL_AC_NO,DEPARTMENT_CODE,CATEGORY_CODE,COST_CENTRE_CODE,OCCUPATION_CODE,SECTION_CODE,DIVISION_CODE," + sCompanyCodeField + " as COMPANY_CODE,HIRED_DATE,IS_EPF_OLD,WIN_ID,E_TRN,E_APPR,E_HR" +
                                        " from EMPLOYEE where EMP_NO = '" + EscapeSql(LoginToken.EmpNo) + "' and (TERMINATION_DATE is null or TERMINATION_DATE >= '" + sDate + "' or TERMINATION_DATE = '01/01/1900')";
                                dataReader2 = null;
                                SkipLogin = DbConn.FillReader(sTemp, false, ref dataReader2);
                                if (!SkipLogin)
                                {
                                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                    DbConn.CloseConnection();
                                    return;
                                }
                                if (dataReader2.Read())
                                {
                                    sPwdEnterprise =
                                        dataReader2.GetValue(0).ToString().Trim();

                                    LoginToken.EmpName =
                                        dataReader2.GetValue(1).ToString().Trim();
                                    LoginToken.EmpAlias =
                                        dataReader2.GetValue(2).ToString().Trim();
                                    LoginToken.EmpEmail =
                                        dataReader2.GetValue(3).ToString().Trim();
                                    LoginToken.EmpDepartment =
                                        dataReader2.GetValue(4).ToString().Trim();
                                    LoginToken.EmpCategory =
                                        dataReader2.GetValue(5).ToString().Trim();
                                    LoginToken.EmpCostCentre =
                                        dataReader2.GetValue(6).ToString().Trim();
                                    LoginToken.EmpOccupation =
                                        dataReader2.GetValue(7).ToString().Trim();
                                    LoginToken.EmpSection =
                                        dataReader2.GetValue(8).ToString().Trim();
                                    LoginToken.EmpDivision =
                                        dataReader2.GetValue(9).ToString().Trim();
                                    LoginToken.CompanyCode =
                                        dataReader2.GetValue(10).ToString().Trim();
                                    LoginToken.EmpHiredDate =
                                        DateUtil.GetDateStr(dataReader2.GetValue(11).ToString().Trim());
                                    LoginToken.IsPayrollSup =
                                        dataReader2.GetValue(12).ToString().Trim();
                                    sCrossUserWinID =
                                        dataReader2.GetValue(13).ToString().Trim();
                                    LoginToken.EHRAccess =
                                        dataReader2.GetValue(16).ToString().Trim();
                                }
                                else
                                {
                                    // No active employee row means the user ID is invalid for this
                                    // company. With PromptDebugInfo "1" the database path is
                                    // appended to the message.
                                    dataReader2.Close();
                                    TextBox1.Visible = true;
                                    TextBox1.Text = "The login user ID is invalid. [" + sEmpCompany + "] ";
                                    if (((DbToken)Session["DbToken"]).PromptDebugInfo == "1")
                                        TextBox1.Text = TextBox1.Text + ((DbToken)Session["DbToken"]).Database;
                                    DbConn.CloseConnection();
                                    return;
                                }
                                dataReader2.Close();
                            }

                            sTemp = "select VALUE from E_SETUP0 where PARAM = '" + EscapeSql(LoginToken.EmpNo) +
                                    "' and CATEGORY = 'SwitchCompany'";
                            IDataReader dataReader5 = null;
                            SkipLogin = DbConn.FillReader(sTemp, false, ref dataReader5);
                            if (!SkipLogin)
                            {
                                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                DbConn.CloseConnection();
                                return;
                            }
                            if (dataReader5.Read()) LoginToken.SwitchCompany = dataReader5[0].ToString().Trim();
                            dataReader5.Close();

                            sTemp = "select PASSWORD,CHANGE_DATE,REPASSWORD from INTPASS where ID = '" + EscapeSql(LoginToken.EmpNo) +
                                    "'";
                            IDataReader dataReader3 = null;
                            SkipLogin = DbConn.FillReader(sTemp, false, ref dataReader3);
                            if (!SkipLogin)
                            {
                                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                DbConn.CloseConnection();
                                return;
                            }
                            if (dataReader3.Read())
                            {
                                sPwdEnterprise =
                                    dataReader3.GetValue(0).ToString().Trim();

                                LoginToken.LastChangePwd =
                                    dataReader3.GetValue(1).ToString().Trim();

                                if (dataReader3.GetValue(2).ToString().Trim() != "1")
                                    LoginToken.NeedChangePwd = "0";
                                // An empty stored password gives flag "4". This rule exists only
                                // on this non-cross path.
                                if (sPwdEnterprise == "") LoginToken.NeedChangePwd = "4";
                            }
                            dataReader3.Close();

                            if (ConfigurationManager.AppSettings["ADSignOn"] != null && ConfigurationManager.AppSettings["ADSignOn"].ToString() == "1" && SkipCheck && !String.IsNullOrEmpty(Request["crosscompany"]) && !String.IsNullOrEmpty(Request["empid"]))
                            {
                                if (LoginToken.WinId.ToUpper() != sCrossUserWinID.ToUpper())
                                {
                                    TextBox1.Visible = true;
                                    TextBox1.Text = "Invalid Access. (" + LoginToken.WinId + " - " + sCrossUserWinID + ")";
                                    Session.Clear();
                                    DbConn.CloseConnection();
                                    return;
                                }
                            }

                            // Payroll sign-ins check USER_PROFILE for the payroll user: a missing
                            // effective date, or one later than today, refuses access. A past
                            // expiry gives "2", no ACCESS_DATE gives "1", otherwise "0". A missing
                            // profile row changes nothing.
                            if (LoginToken.PayrollLogin == "1")
                            {
                                String enterpassterminate = "";
                                String enterpassterminateeffective = "";
                                String enterpassterminatehired = "";
                                DateTime S097SystemDefaultDate = System.DateTime.Now;
                                string S097SystemDefaultDateStr = S097SystemDefaultDate.ToString("dd/MM/yyyy");
                                string S097USERID = LoginToken.PayrollEntity.UserId;
                                sTemp = "SELECT USER_PW,PW_EFF_DATE,PW_EXPIRY_DATE,ACCESS_DATE FROM USER_PROFILE WHERE  USERID = '" + EscapeSql(S097USERID) + "'";
                                IDataReader dataReaderex = null;
                                SkipLogin = DbConn.FillReader(sTemp, false, ref dataReaderex);
                                if (!SkipLogin)
                                {
                                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                    DbConn.CloseConnection();
                                    return;
                                }
                                if (dataReaderex.Read())
                                {
                                    enterpassterminateeffective = dataReaderex.GetValue(1).ToString().Trim();
                                    enterpassterminate = dataReaderex.GetValue(2).ToString().Trim();
                                    enterpassterminatehired = dataReaderex.GetValue(3).ToString().Trim();

                                    if (!String.IsNullOrEmpty(enterpassterminateeffective))
                                    {
                                        // Each date is turned into its short date text and parsed
                                        // again, which drops the time of day so the comparisons
                                        // are by calendar date in the server culture.
                                        enterpassterminateeffective = Convert.ToDateTime(enterpassterminateeffective).ToShortDateString();
                                        if (!String.IsNullOrEmpty(enterpassterminate))
                                            enterpassterminate = Convert.ToDateTime(enterpassterminate).ToShortDateString();
                                        S097SystemDefaultDateStr = Convert.ToDateTime(S097SystemDefaultDateStr).ToShortDateString();
                                        // Example: an effective date of tomorrow compares greater
                                        // than today and the user is refused.
                                        if (DateTime.Compare(Convert.ToDateTime(enterpassterminateeffective), Convert.ToDateTime(S097SystemDefaultDateStr)) > 0)
                                        {
                                            TextBox1.Visible = true;
                                            TextBox1.Text = "The login user " + S097USERID + " has not Access to system.";
                                            dataReaderex.Close();
                                            return;
                                        }
                                        else if (!String.IsNullOrEmpty(enterpassterminate))
                                        {
                                            if (DateTime.Compare(Convert.ToDateTime(enterpassterminate), Convert.ToDateTime(S097SystemDefaultDateStr)) < 0)
                                            {
                                                LoginToken.NeedChangePwd = "2";
                                            }
                                            else if (String.IsNullOrEmpty(enterpassterminatehired))
                                            {
                                                LoginToken.NeedChangePwd = "1";
                                            }
                                            else
                                            {
                                                LoginToken.NeedChangePwd = "0";
                                            }
                                        }
                                        else
                                        {
                                            LoginToken.NeedChangePwd = "0";
                                        }
                                    }
                                    else
                                    {
                                        TextBox1.Visible = true;
                                        TextBox1.Text = "The login user " + S097USERID + " has not Access to system.";
                                        dataReaderex.Close();
                                        return;
                                    }
                                }
                                dataReaderex.Close();
                            }
                            else
                            {
                                // Counts calendar days from the last change through today, both
                                // included. Example: a change date three days ago with no time
                                // part takes four passes, so iDay is 4. When iDay is above
                                // PwdChangeDay, the password is marked expired with "2".
                                if (LoginToken.LastChangePwd != "" && LoginToken.NeedChangePwd != "1" && LoginToken.PwdChangeDay != "")
                                {
                                    Int32 iDay = 0;
                                    DateTime dtChangeDate = Convert.ToDateTime(LoginToken.LastChangePwd);
                                    while (dtChangeDate <= System.DateTime.Now.Date)
                                    {
                                        iDay += 1;
                                        dtChangeDate = dtChangeDate.AddDays(1);
                                    }
                                    if (iDay > Convert.ToInt16(LoginToken.PwdChangeDay))
                                        LoginToken.NeedChangePwd = "2";
                                }

                                // Same day count against PwdRemindDay. When it is exceeded, the
                                // reminder text becomes the top message and the change flag is
                                // left as it is.
                                if (LoginToken.LastChangePwd != "" && LoginToken.NeedChangePwd != "1" && LoginToken.PwdRemindDay != "")
                                {
                                    Int32 iDay = 0;
                                    DateTime dtChangeDate = Convert.ToDateTime(LoginToken.LastChangePwd);
                                    while (dtChangeDate <= System.DateTime.Now.Date)
                                    {
                                        iDay += 1;
                                        dtChangeDate = dtChangeDate.AddDays(1);
                                    }
                                    if (iDay > Convert.ToInt16(LoginToken.PwdRemindDay))
                                        LoginToken.TopMsg = LoginToken.PwdRemindMsg;
                                }
                            }
                        }

                        // On Windows sign-on the password is not checked. P is set to the
                        // upper-cased hex-encrypted stored password for later pages, and an
                        // encryption exception leaves P unchanged.
                        if ((ConfigurationManager.AppSettings["ADSignOn"] != null && ConfigurationManager.AppSettings["ADSignOn"].ToString() == "1") && SkipCheck)
                        {
                            try
                            {
                                LoginToken.P = DataUtil.Misc.HexEncrypt(sPwdEnterprise).ToUpper();
                            }
                            catch { }
                        }
                        else
                        {
                            // Email links (supinbox=1 or any goto) must carry a password matching
                            // the stored one. The stored value may have a suffix after '#' or '&';
                            // when the text before it equals P, P becomes the full stored value.
                            // Example: stored "abc#1" with P "abc" makes P "abc#1".
                            if (Request["supinbox"] == "1" || !string.IsNullOrEmpty(Request["goto"]))
                            {
                                if (sPwdEnterprise.Contains("#") || sPwdEnterprise.Contains("&") || sPwdEnterprise.Contains("*"))
                                {
                                    int intIndex1 = sPwdEnterprise.IndexOf("#");
                                    int intIndex2 = sPwdEnterprise.IndexOf("&");
                                    // IndexOf gives -1 for an absent character, so '#' counts as
                                    // "later" whenever '&' is missing. A stored value containing
                                    // only '*' passes neither test.
                                    if (intIndex1 > intIndex2 && sPwdEnterprise.Substring(0, intIndex1) == LoginToken.P) LoginToken.P = sPwdEnterprise;
                                    else if (intIndex2 > intIndex1 && sPwdEnterprise.Substring(0, intIndex2) == LoginToken.P) LoginToken.P = sPwdEnterprise;
                                }

                                // The match is tried in order: plain equality; the hex-encrypted
                                // stored value against P ignoring case; the Rijndael-encrypted
                                // stored value; the AES-decrypted P against the stored value; then
                                // both AES-decrypted. Each attempt has its own try block, so a
                                // decrypt that throws just moves on to the next.
                                Boolean bLink = false;
                                if (sPwdEnterprise == LoginToken.P) bLink = true;
                                else
                                {
                                    try
                                    {
                                        if (DataUtil.Misc.HexEncrypt(sPwdEnterprise).ToUpper() ==
                                            LoginToken.P.ToUpper())
                                            bLink = true;
                                    }
                                    catch { }
                                    try
                                    {
                                        if (!bLink)
                                        {
                                            RijndaelEncrypt objRij = new RijndaelEncrypt();
                                            if (objRij.Encrypting(sPwdEnterprise) == LoginToken.P)
                                                bLink = true;
                                        }
                                    }
                                    catch { }
                                    try {
                                        if (!bLink)
                                        {
                                            if (sPwdEnterprise.ToUpper() ==
                                                EncryptUtil.AesDecrypt(LoginToken.P).ToUpper())
                                                bLink = true;

                                            if (!bLink)
                                                if (EncryptUtil.AesDecrypt(sPwdEnterprise).ToUpper() ==
                                                    EncryptUtil.AesDecrypt(LoginToken.P).ToUpper())
                                                    bLink = true;
                                        }
                                    }
                                    catch { }
                                }
                                // A match writes a Success audit row under "Email Link". A stored
                                // value longer than 15 characters marks the token as using
                                // Rijndael passwords.
                                if (bLink)
                                {
                                    itmAudit = new AuditItem();
                                    itmAudit.EmpNo = LoginToken.EmpNo;
                                    itmAudit.Status = "Success";
                                    itmAudit.Category = "System";
                                    itmAudit.TheAction = "Email Link";
                                    itmAudit.Trans = "Login";
                                    itmAudit.IP = Request.ServerVariables["REMOTE_ADDR"];
                                    if (!adpAudit.Insert(ref DbConn, false, itmAudit))
                                    {
                                        MsgBox.MsgPrompt(this, adpAudit.ErrMsg);
                                        DbConn.CloseConnection();
                                        return;
                                    }

                                    if (sPwdEnterprise.Length > 15) LoginToken.IsRijndaelP = "1";
                                }
                                else
                                {
                                    // A mismatch writes a Fail audit row, shows the company and
                                    // the isvalidpwd parameter, and clears the session.
                                    itmAudit = new AuditItem();
                                    itmAudit.EmpNo = LoginToken.EmpNo;
                                    itmAudit.Status = "Fail";
                                    itmAudit.Category = "System";
                                    itmAudit.TheAction = "Email Link";
                                    itmAudit.Trans = "Login";
                                    itmAudit.IP = Request.ServerVariables["REMOTE_ADDR"];
                                    if (!adpAudit.Insert(ref DbConn, false, itmAudit))
                                    {
                                        MsgBox.MsgPrompt(this, adpAudit.ErrMsg);
                                        DbConn.CloseConnection();
                                        return;
                                    }

                                    TextBox1.Visible = true;
                                    TextBox1.Text = "Unauthorize Access. [" + sEmpCompany + "] " + Request["isvalidpwd"];
                                    Session.Clear();
                                    return;
                                }
                                // goto=changepwd forces the change-password flag "3" after a
                                // successful link check.
                                if (Request["goto"] == "changepwd")
                                    LoginToken.NeedChangePwd = "3";
                            }
                            else if (Request["link"] == "1" | isFromLink)
                            {
                                // Plain link=1 requests and key-based link requests use the same
                                // suffix handling and match order. A match is only audited, with
                                // no Rijndael flag and no changepwd handling.
                                if (sPwdEnterprise.Contains("#") || sPwdEnterprise.Contains("&") || sPwdEnterprise.Contains("*"))
                                {
                                    int intIndex1 = sPwdEnterprise.IndexOf("#");
                                    int intIndex2 = sPwdEnterprise.IndexOf("&");
                                    if (intIndex1 > intIndex2 && sPwdEnterprise.Substring(0, intIndex1) == LoginToken.P) LoginToken.P = sPwdEnterprise;
                                    else if (intIndex2 > intIndex1 && sPwdEnterprise.Substring(0, intIndex2) == LoginToken.P) LoginToken.P = sPwdEnterprise;
                                }

                                Boolean bLink = false;
                                if (sPwdEnterprise == LoginToken.P) bLink = true;
                                else
                                {
                                    try
                                    {
                                        if (DataUtil.Misc.HexEncrypt(sPwdEnterprise).ToUpper() ==
                                            LoginToken.P.ToUpper())
                                            bLink = true;
                                    }
                                    catch { }
                                    try
                                    {
                                        if (!bLink)
                                        {
                                            RijndaelEncrypt objRij = new RijndaelEncrypt();
                                            if (objRij.Encrypting(sPwdEnterprise) == LoginToken.P)
                                                bLink = true;
                                        }
                                    }
                                    catch { }
                                    try {
                                        if (!bLink)
                                        {
                                            if (sPwdEnterprise.ToUpper() ==
                                                EncryptUtil.AesDecrypt(LoginToken.P).ToUpper())
                                                bLink = true;

                                            if (!bLink)
                                                if (EncryptUtil.AesDecrypt(sPwdEnterprise).ToUpper() ==
                                                    EncryptUtil.AesDecrypt(LoginToken.P).ToUpper())
                                                    bLink = true;
                                        }
                                    }
                                    catch { }
                                }
                                if (bLink)
                                {
                                    itmAudit = new AuditItem();
                                    itmAudit.EmpNo = LoginToken.EmpNo;
                                    itmAudit.Status = "Success";
                                    itmAudit.Category = "System";
                                    itmAudit.TheAction = "Email Link";
                                    itmAudit.Trans = "Login";
                                    itmAudit.IP = Request.ServerVariables["REMOTE_ADDR"];
                                    if (!adpAudit.Insert(ref DbConn, false, itmAudit))
                                    {
                                        MsgBox.MsgPrompt(this, adpAudit.ErrMsg);
                                        DbConn.CloseConnection();
                                        return;
                                    }
                                }
                                else
                                {
                                    itmAudit = new AuditItem();
                                    itmAudit.EmpNo = LoginToken.EmpNo;
                                    itmAudit.Status = "Fail";
                                    itmAudit.Category = "System";
                                    itmAudit.TheAction = "Email Link";
                                    itmAudit.Trans = "Login";
                                    itmAudit.IP = Request.ServerVariables["REMOTE_ADDR"];
                                    if (!adpAudit.Insert(ref DbConn, false, itmAudit))
                                    {
                                        MsgBox.MsgPrompt(this, adpAudit.ErrMsg);
                                        DbConn.CloseConnection();
                                        return;
                                    }
                                    TextBox1.Visible = true;
                                    TextBox1.Text = "Unauthorize Access. [" + sEmpCompany + "] " + Request["isvalidpwd"];
                                    Session.Clear();
                                    return;
                                }
                            }
                        }
                    }

                    // ADAuthenticate "1" means passwords are handled outside this system, so no
                    // change is ever forced.
                    if (ConfigurationManager.AppSettings["ADAuthenticate"] != null &&
                        ConfigurationManager.AppSettings["ADAuthenticate"].ToString() == "1")
                        LoginToken.NeedChangePwd = "0";

                    // Reads the enabled modules: System rows whose VALUE is 'T', sorted by PARAM.
                    // A known PARAM, matched in upper case, sets its Run field to the PARAM text,
                    // or to MEMO when MEMO is given. A failed query closes the connection and ends
                    // the request without a redirect.
                    sTemp = "select PARAM,MEMO,VALUE from E_SETUP0 where CATEGORY = 'System' and VALUE = 'T' order by PARAM";
                    IDataReader dataReader7 = null;
                    SkipLogin = DbConn.FillReader(sTemp, false, ref dataReader7);
                    if (!SkipLogin)
                    {
                        DbConn.CloseConnection();
                    }
                    else
                    {
                        while (dataReader7.Read())
                        {
                            sPassParam = dataReader7.GetValue(0).ToString().Trim();
                            sPassMemo = dataReader7.GetValue(1).ToString().Trim();
                            switch (sPassParam.ToUpper())
                            {
                                case "ELEAVE":
                                    LoginToken.RuneLeave = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RuneLeave = sPassMemo;

                                    // DisableEApplication is searched by substring in upper case.
                                    // A setting of "ELEAVE,EHR" therefore clears both RuneLeave
                                    // and RuneHR, whatever the E_SETUP0 rows say.
                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("ELEAVE")) LoginToken.RuneLeave = "";
                                    }
                                    break;

                                case "ETRAINING":
                                    LoginToken.RuneTraining = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RuneTraining = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("ETRAINING")) LoginToken.RuneTraining = "";
                                    }
                                    break;

                                // The time clock row fills RuneAttendance, not RuneTimeClock, with
                                // "eAttendance" or its MEMO, and EATTENDANCE in
                                // DisableEApplication clears it.
                                case "ETIMECLOCK":
                                    LoginToken.RuneAttendance = "eAttendance";
                                    if (dataReader7.GetValue(1).ToString().Trim() != "")
                                        LoginToken.RuneAttendance = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("EATTENDANCE")) LoginToken.RuneAttendance = "";
                                    }
                                    break;

                                case "EAPPRAISAL":
                                    LoginToken.RuneAppraisal = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RuneAppraisal = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("EAPPRAISAL")) LoginToken.RuneAppraisal = "";
                                    }
                                    break;

                                case "EHR":
                                    LoginToken.RuneHR = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RuneHR = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("EHR")) LoginToken.RuneHR = "";
                                    }
                                    break;

                                case "EEMPLOYEE":
                                    LoginToken.RuneEmployee = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RuneEmployee = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("EEMPLOYEE")) LoginToken.RuneEmployee = "";
                                    }
                                    break;

                                // The attendance row also fills RuneAttendance. With both rows
                                // present, whichever comes later in PARAM order sets the final
                                // value.
                                case "EATTENDANCE":
                                    LoginToken.RuneAttendance = sPassParam;
                                    if (dataReader7.GetValue(1).ToString().Trim() != "")
                                        LoginToken.RuneAttendance = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("EATTENDANCE")) LoginToken.RuneAttendance = "";
                                    }
                                    break;

                                case "ETIMESHEET":
                                    LoginToken.RuneTimeSheet = sPassParam;
                                    if (dataReader7.GetValue(1).ToString().Trim() != "")
                                        LoginToken.RuneTimeSheet = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("ETIMESHEET")) LoginToken.RuneTimeSheet = "";
                                    }
                                    break;

                                // Claim and travel rows share RuneClaim. Either name in
                                // DisableEApplication clears it.
                                case "ECLAIM":
                                case "ETRAVEL":
                                    LoginToken.RuneClaim = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RuneClaim = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("ECLAIM") || ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("ETRAVEL")) LoginToken.RuneClaim = "";
                                    }
                                    break;

                                case "ECREW":
                                    LoginToken.RuneCrew = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RuneCrew = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("ECREW")) LoginToken.RuneCrew = "";
                                    }
                                    break;

                                case "ECERT":
                                    LoginToken.RuneCert = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RuneCert = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("ECERT")) LoginToken.RuneCert = "";
                                    }
                                    break;

                                case "ASPEHR":
                                    LoginToken.RunASPeHR = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RunASPeHR = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("ASPEHR")) LoginToken.RunASPeHR = "";
                                    }
                                    break;

                                case "ASPEAPPRAISAL":
                                    LoginToken.RunASPeAppraisal = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RunASPeAppraisal = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("ASPEAPPRAISAL")) LoginToken.RunASPeAppraisal = "";
                                    }
                                    break;

                                // This row fills RuneBooking with "eBooking" or its MEMO and is
                                // disabled by EBOOKING. It uses the same field as the EBOOKING row
                                // below.
                                case "ASPEBOOKING":
                                    LoginToken.RuneBooking = "eBooking";
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RuneBooking = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("EBOOKING")) LoginToken.RuneBooking = "";
                                    }
                                    break;

                                case "ASPETRANSFER":
                                    LoginToken.RunASPeTransfer = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RunASPeTransfer = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("ASPETRANSFER")) LoginToken.RunASPeTransfer = "";
                                    }
                                    break;

                                case "ASPEBULLETIN":
                                    LoginToken.RunASPeBulletin = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RunASPeBulletin = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("ASPEBULLETIN")) LoginToken.RunASPeBulletin = "";
                                    }
                                    break;

                                case "RPEAPPRAISAL":
                                    LoginToken.RunRPeAppraisal = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RunRPeAppraisal = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("RPEAPPRAISAL")) LoginToken.RunRPeAppraisal = "";
                                    }
                                    break;

                                case "CGIETRAINING":
                                    LoginToken.RunCGIeTraining = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RunCGIeTraining = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("CGIETRAINING")) LoginToken.RunCGIeTraining = "";
                                    }
                                    break;

                                case "CGIEADDRESS":
                                    LoginToken.RunCGIeAddress = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RunCGIeAddress = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("CGIEADDRESS")) LoginToken.RunCGIeAddress = "";
                                    }
                                    break;

                                case "CGIEPAYSLIP":
                                    LoginToken.RunCGIePaySlip = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RunCGIePaySlip = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("CGIEPAYSLIP")) LoginToken.RunCGIePaySlip = "";
                                    }
                                    break;

                                case "CGIEIRAS":
                                    LoginToken.RunCGIeIRAS = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RunCGIeIRAS = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("CGIEIRAS")) LoginToken.RunCGIeIRAS = "";
                                    }
                                    break;

                                case "ECASUALLABOR":
                                    LoginToken.RuneCasualLabor = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RuneCasualLabor = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("ECASUALLABOR")) LoginToken.RuneCasualLabor = "";
                                    }
                                    break;

                                case "EDUTYROSTER":
                                    LoginToken.RuneDutyRoster = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RuneDutyRoster = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("EDUTYROSTER")) LoginToken.RuneDutyRoster = "";
                                    }
                                    break;

                                case "EJOB":
                                    LoginToken.RuneJob = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RuneJob = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("EJOB")) LoginToken.RuneJob = "";
                                    }
                                    break;

                                case "ERECRUIT":
                                    LoginToken.RuneRecruit = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RuneRecruit = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("ERECRUIT")) LoginToken.RuneRecruit = "";
                                    }
                                    break;

                                case "EPAYSLIP":
                                    LoginToken.RunePaySlip = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RunePaySlip = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("EPAYSLIP")) LoginToken.RunePaySlip = "";
                                    }
                                    break;

                                case "EIRAS":
                                    LoginToken.RuneIras = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RuneIras = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("EIRAS")) LoginToken.RuneIras = "";
                                    }
                                    break;

                                case "ESHARING":
                                    LoginToken.RuneSharing = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RuneSharing = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("ESHARING")) LoginToken.RuneSharing = "";
                                    }
                                    break;

                                case "ETICKET":
                                    LoginToken.RuneTicket = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RuneTicket = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("ETICKET")) LoginToken.RuneTicket = "";
                                    }
                                    break;

                                case "EINVOICE":
                                    LoginToken.RuneInvoice = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RuneInvoice = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("EINVOICE")) LoginToken.RuneInvoice = "";
                                    }
                                    break;

                                case "ECUSTOMER":
                                    LoginToken.RuneCustomer = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RuneCustomer = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("ECUSTOMER")) LoginToken.RuneCustomer = "";
                                    }
                                    break;

                                case "EPROJECT":
                                    LoginToken.RuneProject = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RuneProject = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("EPROJECT")) LoginToken.RuneProject = "";
                                    }
                                    break;

                                case "EFAQ":
                                    LoginToken.RuneFAQ = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RuneFAQ = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("EFAQ")) LoginToken.RuneFAQ = "";
                                    }
                                    break;

                                case "EMEAL":
                                    LoginToken.RuneMeal = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RuneMeal = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("EMEAL")) LoginToken.RuneMeal = "";
                                    }
                                    break;

                                case "EORGCHART":
                                    LoginToken.RuneOrgChart = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RuneOrgChart = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("EORGCHART")) LoginToken.RuneOrgChart = "";
                                    }
                                    break;

                                case "EUNIFORM":
                                    LoginToken.RuneUniform = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RuneUniform = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("EUNIFORM")) LoginToken.RuneUniform = "";
                                    }
                                    break;

                                case "ESAMPLEPROJECT":
                                    LoginToken.RuneSampleProject = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RuneSampleProject = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("ESAMPLEPROJECT")) LoginToken.RuneSampleProject = "";
                                    }
                                    break;

                                case "ECRM":
                                    LoginToken.RuneCRM = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RuneCRM = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("ECRM")) LoginToken.RuneCRM = "";
                                    }
                                    break;

                                case "EFLOW":
                                    LoginToken.RuneFlow = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RuneFlow = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("EFLOW")) LoginToken.RuneFlow = "";
                                    }
                                    break;

                                case "ETRANSFER":
                                    LoginToken.RuneTransfer = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RuneTransfer = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("ETRANSFER")) LoginToken.RuneTransfer = "";
                                    }
                                    break;

                                case "EPAYROLL":
                                    LoginToken.RunePayroll = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RunePayroll = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("EPAYROLL")) LoginToken.RunePayroll = "";
                                    }
                                    break;

                                case "EBOOKING":
                                    LoginToken.RuneBooking = sPassParam;
                                    if (!string.IsNullOrEmpty(sPassMemo))
                                        LoginToken.RuneBooking = sPassMemo;

                                    if (ConfigurationManager.AppSettings["DisableEApplication"] != null)
                                    {
                                        if (ConfigurationManager.AppSettings["DisableEApplication"].ToString().ToUpper().Contains("EBOOKING")) LoginToken.RuneBooking = "";
                                    }
                                    break;
                            }
                        }
                        dataReader7.Close();

                        // StartEApplication must be configured. When the current module's Run
                        // field is still empty, it gets the start application's name, so the
                        // module the user is entering always has its token built. Example: sModule
                        // "eClaim" with no ECLAIM row sets RuneClaim to that name.
                        String sStartEApplication = ConfigurationManager.AppSettings["StartEApplication"].ToString();

                        if (String.IsNullOrEmpty(LoginToken.RuneLeave) && sModule.Equals("eLeave", StringComparison.CurrentCultureIgnoreCase))
                            LoginToken.RuneLeave = sStartEApplication;

                        if (String.IsNullOrEmpty(LoginToken.RuneTraining) && sModule.Equals("eTraining", StringComparison.CurrentCultureIgnoreCase))
                            LoginToken.RuneTraining = sStartEApplication;

                        if (String.IsNullOrEmpty(LoginToken.RuneTimeClock) && sModule.Equals("eTimeClock", StringComparison.CurrentCultureIgnoreCase))
                            LoginToken.RuneTimeClock = sStartEApplication;

                        if (String.IsNullOrEmpty(LoginToken.RuneAttendance) && sModule.Equals("eAttendance", StringComparison.CurrentCultureIgnoreCase))
                            LoginToken.RuneAttendance = sStartEApplication;

                        if (String.IsNullOrEmpty(LoginToken.RuneTimeSheet) && sModule.Equals("eTimeSheet", StringComparison.CurrentCultureIgnoreCase))
                            LoginToken.RuneTimeSheet = sStartEApplication;

                        if (String.IsNullOrEmpty(LoginToken.RuneAppraisal) && sModule.Equals("eAppraisal", StringComparison.CurrentCultureIgnoreCase))
                            LoginToken.RuneAppraisal = sStartEApplication;

                        if (String.IsNullOrEmpty(LoginToken.RuneHR) && sModule.Equals("eHR", StringComparison.CurrentCultureIgnoreCase))
                            LoginToken.RuneHR = sStartEApplication;

                        if (String.IsNullOrEmpty(LoginToken.RuneEmployee) && sModule.Equals("eEmployee", StringComparison.CurrentCultureIgnoreCase))
                            LoginToken.RuneEmployee = sStartEApplication;

                        if (String.IsNullOrEmpty(LoginToken.RuneClaim) && sModule.Equals("eClaim", StringComparison.CurrentCultureIgnoreCase))
                            LoginToken.RuneClaim = sStartEApplication;

                        if (String.IsNullOrEmpty(LoginToken.RuneCrew) && sModule.Equals("eCrew", StringComparison.CurrentCultureIgnoreCase))
                            LoginToken.RuneCrew = sStartEApplication;

                        if (String.IsNullOrEmpty(LoginToken.RuneCert) && sModule.Equals("eCert", StringComparison.CurrentCultureIgnoreCase))
                            LoginToken.RuneCert = sStartEApplication;

                        if (String.IsNullOrEmpty(LoginToken.RuneRecruit) && sModule.Equals("eRecruit", StringComparison.CurrentCultureIgnoreCase))
                            LoginToken.RuneRecruit = sStartEApplication;

                        if (String.IsNullOrEmpty(LoginToken.RunePaySlip) && sModule.Equals("ePaySlip", StringComparison.CurrentCultureIgnoreCase))
                            LoginToken.RunePaySlip = sStartEApplication;

                        if (String.IsNullOrEmpty(LoginToken.RuneIras) && sModule.Equals("eIRAS", StringComparison.CurrentCultureIgnoreCase))
                            LoginToken.RuneIras = sStartEApplication;

                        if (String.IsNullOrEmpty(LoginToken.RuneSharing) && sModule.Equals("eSharing", StringComparison.CurrentCultureIgnoreCase))
                            LoginToken.RuneSharing = sStartEApplication;

                        if (String.IsNullOrEmpty(LoginToken.RuneTicket) && sModule.Equals("eTicket", StringComparison.CurrentCultureIgnoreCase))
                            LoginToken.RuneTicket = sStartEApplication;

                        if (String.IsNullOrEmpty(LoginToken.RuneInvoice) && sModule.Equals("eInvoice", StringComparison.CurrentCultureIgnoreCase))
                            LoginToken.RuneInvoice = sStartEApplication;

                        if (String.IsNullOrEmpty(LoginToken.RuneCustomer) && sModule.Equals("eCustomer", StringComparison.CurrentCultureIgnoreCase))
                            LoginToken.RuneCustomer = sStartEApplication;

                        if (String.IsNullOrEmpty(LoginToken.RuneProject) && sModule.Equals("eProject", StringComparison.CurrentCultureIgnoreCase))
                            LoginToken.RuneProject = sStartEApplication;

                        if (String.IsNullOrEmpty(LoginToken.RuneFAQ) && sModule.Equals("eFAQ", StringComparison.CurrentCultureIgnoreCase))
                            LoginToken.RuneFAQ = sStartEApplication;

                        if (String.IsNullOrEmpty(LoginToken.RuneMeal) && sModule.Equals("eMeal", StringComparison.CurrentCultureIgnoreCase))
                            LoginToken.RuneMeal = sStartEApplication;

                        if (String.IsNullOrEmpty(LoginToken.RuneUniform) && sModule.Equals("eUniform", StringComparison.CurrentCultureIgnoreCase))
                            LoginToken.RuneUniform = sStartEApplication;

                        if (String.IsNullOrEmpty(LoginToken.RunePayroll) && sModule.Equals("ePayroll", StringComparison.CurrentCultureIgnoreCase))
                            LoginToken.RunePayroll = sStartEApplication;

                        if (String.IsNullOrEmpty(LoginToken.RuneCRM) && sModule.Equals("eCRM", StringComparison.CurrentCultureIgnoreCase))
                            LoginToken.RuneCRM = sStartEApplication;

                        if (String.IsNullOrEmpty(LoginToken.RuneFlow) && sModule.Equals("eFlow", StringComparison.CurrentCultureIgnoreCase))
                            LoginToken.RuneFlow = sStartEApplication;

                        if (String.IsNullOrEmpty(LoginToken.RuneTransfer) && sModule.Equals("eTransfer", StringComparison.CurrentCultureIgnoreCase))
                            LoginToken.RuneTransfer = sStartEApplication;

                        if (String.IsNullOrEmpty(LoginToken.RuneCasualLabor) && sModule.Equals("eCasualLabor", StringComparison.CurrentCultureIgnoreCase))
                            LoginToken.RuneCasualLabor = sStartEApplication;

                        // Reset from the token so the module dispatch below follows EApplication.
                        sModule = LoginToken.EApplication;

                        // Each enabled module gets a token, built by reflection from an assembly
                        // name and a type name plus constructor arguments and stored in session
                        // under its key. ProcessRedirectWithQuery then returns a message; any
                        // non-empty message is shown and stops the sign-in, so modules later in
                        // this order are not prepared.
                        if (!String.IsNullOrEmpty(LoginToken.RuneLeave))
                        {
                            object objClass = ReflectionUtilSingleton.Instance.CreateInstance("Lorrerex.eSolution.eLeave",
                                "Lorrerex.eSolution.eLeave.ELeaveToken", DbConn, LoginSession.EmpNo);

                            ReflectionUtilSingleton.Instance.SetSessionInstance("ELeaveToken", objClass);
                            
                            strErrMsg = ModuleUtil.ProcessRedirectWithQuery("Lorrerex.eSolution.eLeave", DbConn);
                            if (!String.IsNullOrEmpty(strErrMsg))
                            {
                                MsgBox.MsgPrompt(this, strErrMsg);
                                return;
                            }
                        }

                        // The training token also takes trnyear from the request, which may be
                        // null.
                        if (!String.IsNullOrEmpty(LoginToken.RuneTraining))
                        {
                            object objClass = ReflectionUtilSingleton.Instance.CreateInstance("Lorrerex.eSolution.eTraining",
                                "Lorrerex.eSolution.eTraining.ETrainingToken", DbConn, LoginToken.EmpNo, (String)Request["trnyear"]);
                            ReflectionUtilSingleton.Instance.SetSessionInstance("ETrainingToken", objClass);
                            strErrMsg = ModuleUtil.ProcessRedirectWithQuery("Lorrerex.eSolution.eTraining", DbConn);
                            if (!String.IsNullOrEmpty(strErrMsg))
                            {
                                MsgBox.MsgPrompt(this, strErrMsg);
                                return;
                            }
                        }

                        if (!String.IsNullOrEmpty(LoginToken.RuneTimeClock))
                        {
                            // CrossEAppDbConn may be opened from CrossEAppDbToken first, but the
                            // assignments below then replace it. The time clock token uses
                            // CrossDbConn for cross-database employees and DbConn for all others.
                            if (LoginToken.CrossEApplication.Contains("eTimeClock")) CrossEAppDbConn.OpenConnection((DbToken)Session["CrossEAppDbToken"]);
                            if (LoginToken.CrossDatabase == "Yes") CrossEAppDbConn = CrossDbConn;
                            else CrossEAppDbConn = DbConn;

                            object objClass = ReflectionUtilSingleton.Instance.CreateInstance("Lorrerex.eSolution.eTimeClock",
                               "Lorrerex.eSolution.eTimeClock.ETimeClockToken", CrossEAppDbConn, LoginSession.EmpNo);
                            ReflectionUtilSingleton.Instance.SetSessionInstance("ETimeClockToken", objClass);
                            strErrMsg = ModuleUtil.ProcessRedirectWithQuery("Lorrerex.eSolution.eTimeClock", CrossEAppDbConn);
                            if (!String.IsNullOrEmpty(strErrMsg))
                            {
                                MsgBox.MsgPrompt(this, strErrMsg);
                                return;
                            }
                        }
                        if (!String.IsNullOrEmpty(LoginToken.RuneAttendance))
                        {
                            // Attendance uses the cross-application connection when
                            // CrossEApplication names it, else DbConn. The token is made only
                            // while Session["EAttendance"] is empty.
                            if (LoginToken.CrossEApplication.Contains("eAttendance")) CrossEAppDbConn.OpenConnection((DbToken)Session["CrossEAppDbToken"]);
                            else CrossEAppDbConn = DbConn;

                            if (Session["EAttendance"] == null)
                            {
                                object objClass =
                                    ReflectionUtilSingleton.Instance.CreateInstance("Lorrerex.eSolution.eAttendance",
                                        "Lorrerex.eSolution.eAttendance.EAttendanceToken", CrossEAppDbConn,
                                        LoginSession.EmpNo);
                                ReflectionUtilSingleton.Instance.SetSessionInstance("EAttendanceToken", objClass);
                            }

                            strErrMsg = ModuleUtil.ProcessRedirectWithQuery("Lorrerex.eSolution.eAttendance", CrossEAppDbConn);
                            if (!String.IsNullOrEmpty(strErrMsg))
                            {
                                MsgBox.MsgPrompt(this, strErrMsg);
                                return;
                            }
                        }
                        if (!String.IsNullOrEmpty(LoginToken.RuneTimeSheet))
                        {
                            // Time sheet follows the attendance rule. Its token type comes from
                            // the engine assembly, and creation depends on Session["eTimeSheet"]
                            // being empty.
                            if (LoginToken.CrossEApplication.Contains("eTimeSheet")) CrossEAppDbConn.OpenConnection((DbToken)Session["CrossEAppDbToken"]);
                            else CrossEAppDbConn = DbConn;

                            if (Session["eTimeSheet"] == null)
                            {
                                object objClass =
                                    ReflectionUtilSingleton.Instance.CreateInstance("Lorrerex.Engine.TimeSheet",
                                        "Lorrerex.Engine.TimeSheet.Core.ETimeSheetToken", CrossEAppDbConn,
                                        LoginSession.EmpNo);
                                ReflectionUtilSingleton.Instance.SetSessionInstance("eTimeSheetToken", objClass);
                            }

                            strErrMsg = ModuleUtil.ProcessRedirectWithQuery("Lorrerex.eSolution.eTimeSheet", CrossEAppDbConn);
                            if (!String.IsNullOrEmpty(strErrMsg))
                            {
                                MsgBox.MsgPrompt(this, strErrMsg);
                                return;
                            }
                        }

                        if (!String.IsNullOrEmpty(LoginToken.RuneAppraisal))
                        {
                            object objClass = ReflectionUtilSingleton.Instance.CreateInstance("Lorrerex.eSolution.eAppraisal",
                               "Lorrerex.eSolution.eAppraisal.EAppraisalToken", DbConn);

                            ReflectionUtilSingleton.Instance.SetSessionInstance("EAppraisalToken", objClass);
                            strErrMsg = ModuleUtil.ProcessRedirectWithQuery("Lorrerex.eSolution.eAppraisal", DbConn);
                            if (!String.IsNullOrEmpty(strErrMsg))
                            {
                                MsgBox.MsgPrompt(this, strErrMsg);
                                return;
                            }
                        }

                        if (!String.IsNullOrEmpty(LoginToken.RuneHR))
                        {
                            object objClass =
                                ReflectionUtilSingleton.Instance.CreateInstance("Lorrerex.eSolution.eHR",
                                    "Lorrerex.eSolution.eHR.EHRToken", DbConn);
                            ReflectionUtilSingleton.Instance.SetSessionInstance("EHRToken", objClass);
                            strErrMsg = ModuleUtil.ProcessRedirectWithQuery("Lorrerex.eSolution.eHR", DbConn);
                            if (!String.IsNullOrEmpty(strErrMsg))
                            {
                                MsgBox.MsgPrompt(this, strErrMsg);
                                return;
                            }
                        }

                        // The employee module needs the HR token, so one is made if missing.
                        // Nothing is rebuilt while an EEmployeeToken is already in session, and
                        // its redirect query uses the HR namespace.
                        if (!String.IsNullOrEmpty(LoginToken.RuneEmployee))
                        {
                            if (Session["EEmployeeToken"] == null)
                            {
                                if (Session["EHRToken"] == null)
                                {
                                    object objHR =
                                        ReflectionUtilSingleton.Instance.CreateInstance("Lorrerex.eSolution.eHR",
                                            "Lorrerex.eSolution.eHR.EHRToken", DbConn);
                                    ReflectionUtilSingleton.Instance.SetSessionInstance("EHRToken", objHR);
                                }

                                object objClass =
                                    ReflectionUtilSingleton.Instance.CreateInstance("Lorrerex.eSolution.eEmployee",
                                        "Lorrerex.eSolution.eEmployee.EEmployeeToken", DbConn, LoginSession.EmpNo);
                                ReflectionUtilSingleton.Instance.SetSessionInstance("EEmployeeToken", objClass);
                                strErrMsg = ModuleUtil.ProcessRedirectWithQuery("Lorrerex.eSolution.eHR", DbConn);
                                if (!String.IsNullOrEmpty(strErrMsg))
                                {
                                    MsgBox.MsgPrompt(this, strErrMsg);
                                    return;
                                }
                            }
                        }

                        // The claim token's assembly and type depend on VersionUtil.IsNewEClaim.
                        // Token and redirect query are built only while no EClaimToken is in
                        // session.
                        if (!String.IsNullOrEmpty(LoginToken.RuneClaim))
                        {
                            if (Session["EClaimToken"] == null)
                            {
                                object objClass;
                                string solutionNamespace = VersionUtil.IsNewEClaim ? "Lorrerex.eSolution.eClaim.Core" : "Lorrerex.ClaimWebUtil";
                                string tokenNamespace = VersionUtil.IsNewEClaim
                                    ? "Lorrerex.eSolution.eClaim.Core.EClaimToken"
                                    : "Lorrerex.ClaimWebUtil.EClaimToken";

                                objClass =
                                    ReflectionUtilSingleton.Instance.CreateInstance(solutionNamespace, tokenNamespace, DbConn, LoginSession.EmpNo);

                                ReflectionUtilSingleton.Instance.SetSessionInstance("EClaimToken", objClass);
                                strErrMsg = ModuleUtil.ProcessRedirectWithQuery(solutionNamespace, DbConn);
                                if (!String.IsNullOrEmpty(strErrMsg))
                                {
                                    MsgBox.MsgPrompt(this, strErrMsg);
                                    return;
                                }
                            }
                        }

                        if (!String.IsNullOrEmpty(LoginToken.RuneCrew))
                        {
                            object objClass =
                                ReflectionUtilSingleton.Instance.CreateInstance("Lorrerex.eSolution.eCrew",
                                    "Lorrerex.eSolution.eCrew.ECrewToken", DbConn);
                            ReflectionUtilSingleton.Instance.SetSessionInstance("ECrewToken", objClass);
                            strErrMsg = ModuleUtil.ProcessRedirectWithQuery("Lorrerex.eSolution.eCrew", DbConn);
                            if (!String.IsNullOrEmpty(strErrMsg))
                            {
                                MsgBox.MsgPrompt(this, strErrMsg);
                                return;
                            }
                        }

                        if (!String.IsNullOrEmpty(LoginToken.RuneCert))
                        {
                            object objClass = ReflectionUtilSingleton.Instance.CreateInstance("Lorrerex.eSolution.eCert",
                                "Lorrerex.eSolution.eCert.ECertToken", DbConn);
                            ReflectionUtilSingleton.Instance.SetSessionInstance("ECertToken", objClass);
                            strErrMsg = ModuleUtil.ProcessRedirectWithQuery("Lorrerex.eSolution.eCert", DbConn);
                            if (!String.IsNullOrEmpty(strErrMsg))
                            {
                                MsgBox.MsgPrompt(this, strErrMsg);
                                return;
                            }
                        }

                        // An employee named as ADMIN1 or ADMIN2 of any BK_RESOURCE row gets Admin
                        // booking access.
                        if (!String.IsNullOrEmpty(LoginToken.RunASPeBooking))
                        {
                            sTemp = "select ADMIN1,ADMIN2 from BK_RESOURCE where ADMIN1 = '" + EscapeSql(LoginToken.EmpNo) +
                                    "' or ADMIN2 = '" + EscapeSql(LoginToken.EmpNo) + "'";
                            IDataReader dataReader6 = null;
                            SkipLogin = DbConn.FillReader(sTemp, false, ref dataReader6);
                            if (!SkipLogin)
                            {
                                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                DbConn.CloseConnection();
                                return;
                            }
                            if (dataReader6.Read()) LoginToken.EBookingAccess = "Admin";
                            dataReader6.Close();
                        }

                        if (!String.IsNullOrEmpty(LoginToken.RunASPeTransfer))
                        {
                        }

                        // The RPeAppraisal token is built directly, with no reflection.
                        // Coordinators are switched into this module, and the appraisal period
                        // comes from appryear, else the token's year.
                        if (!String.IsNullOrEmpty(LoginToken.RunRPeAppraisal))
                        {
                            RPEAppraisalToken objRPe = new RPEAppraisalToken(ref DbConn);
                            Session["RPEAppraisalToken"] = objRPe;
                            if (LoginToken.EAppraisalAccess == "Coordinator")
                            {
                                LoginToken.EApplication = "RPeAppraisal";
                                sModule = LoginToken.EApplication;
                            }
                            if (!String.IsNullOrEmpty(Request["appryear"]))
                                ((RPEAppraisalToken)Session["RPEAppraisalToken"]).AppraisalPeriod = Request["appryear"];
                            else
                                ((RPEAppraisalToken)Session["RPEAppraisalToken"]).AppraisalPeriod = LoginToken.Year;

                            // For imitate requests or coordinators, a per-employee status table is
                            // rebuilt: from APP_RP_LETTER when the period is "1001", otherwise
                            // from APP_RP_MAIN for that period. An empty status reads as "Not
                            // Submitted", and each EMP_NO must appear once because Add throws on a
                            // duplicate key.
                            if (Request["imitate"] == "1" || LoginToken.EAppraisalAccess == "Coordinator")
                            {
                                string SubEmpNo = string.Empty;
                                string SubStatus = string.Empty;
                                ((RPEAppraisalToken)Session["RPEAppraisalToken"]).hashtableStatus.Clear();

                                if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).AppraisalPeriod == "1001")
                                    sTemp = "select EMP_NO,CATEGORY from APP_RP_LETTER order by EMP_NO";
                                else
                                    sTemp = "select EMP_NO,STATUS from APP_RP_MAIN where PERIOD = '" + EscapeSql(((RPEAppraisalToken)Session["RPEAppraisalToken"]).AppraisalPeriod) + "' order by EMP_NO";

                                IDataReader dataReaderp = null;
                                SkipLogin = DbConn.FillReader(sTemp, false, ref dataReaderp);
                                if (!SkipLogin)
                                {
                                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                    DbConn.CloseConnection();
                                    return;
                                }
                                while (dataReaderp.Read())
                                {
                                    SubEmpNo = dataReaderp.GetValue(0).ToString().Trim();
                                    SubStatus = dataReaderp.GetValue(1).ToString().Trim();
                                    if (String.IsNullOrEmpty(SubStatus)) SubStatus = "Not Submitted";
                                    ((RPEAppraisalToken)Session["RPEAppraisalToken"]).hashtableStatus.Add(SubEmpNo, SubStatus);
                                }
                                dataReaderp.Close();
                            }

                            // EMPMISC.CHAR10 for the employee becomes the appraisal EmpType when a
                            // row exists.
                            sTemp = "select CHAR10 from EMPMISC where emp_no = '" + EscapeSql(LoginToken.EmpNo) + "'";
                            IDataReader dataReaderint = null;
                            DbConn.FillReader(sTemp, false, ref dataReaderint);
                            if (dataReaderint.Read()) ((RPEAppraisalToken)Session["RPEAppraisalToken"]).EmpType = dataReaderint.GetValue(0).ToString().Trim();
                            dataReaderint.Close();

                            // Admin and Coordinator access survive unless an imitate request asks
                            // for access=emp. Everyone else becomes Employee, or Supervisor when
                            // the token's IsSup is "1" at this point.
                            Boolean bAdmin = false;
                            if (LoginToken.EAppraisalAccess.ToUpper() == "ADMIN" || LoginToken.EAppraisalAccess.ToUpper() == "COORDINATOR")
                            {
                                bAdmin = true;
                                if (Request["imitate"] == "1" && Request["access"] == "emp") bAdmin = false;
                            }

                            if (!bAdmin)
                            {
                                LoginToken.EAppraisalAccess = "Employee";
                                if (LoginToken.IsSup == "1") LoginToken.EAppraisalAccess = "Supervisor";
                            }
                        }

                        if (!String.IsNullOrEmpty(LoginToken.RuneCasualLabor))
                        {
                            object objClass =
                                ReflectionUtilSingleton.Instance.CreateInstance("Lorrerex.eSolution.eCasualLabor", "Lorrerex.eSolution.eCasualLabor.ECasualLaborToken", DbConn, LoginSession.EmpNo);

                            ReflectionUtilSingleton.Instance.SetSessionInstance("ECasualLaborToken", objClass);
                            strErrMsg = ModuleUtil.ProcessRedirectWithQuery("Lorrerex.eSolution.eCasualLabor", DbConn);
                            if (!String.IsNullOrEmpty(strErrMsg))
                            {
                                MsgBox.MsgPrompt(this, strErrMsg);
                                return;
                            }
                        }

                        if (!String.IsNullOrEmpty(LoginToken.RuneDutyRoster))
                        {
                            object objClass =
                                ReflectionUtilSingleton.Instance.CreateInstance("Lorrerex.eSolution.eDutyRoster", "Lorrerex.eSolution.eDutyRoster.EDutyRosterToken", DbConn, LoginSession.EmpNo);

                            ReflectionUtilSingleton.Instance.SetSessionInstance("EDutyRosterToken", objClass);
                            strErrMsg = ModuleUtil.ProcessRedirectWithQuery("Lorrerex.eSolution.eDutyRoster", DbConn);
                            if (!String.IsNullOrEmpty(strErrMsg))
                            {
                                MsgBox.MsgPrompt(this, strErrMsg);
                                return;
                            }
                        }

                        // The job token is built when its row is enabled or when eJob is the
                        // current module in any case.
                        if (!String.IsNullOrEmpty(LoginToken.RuneJob) || LoginToken.EApplication.Equals("eJob", StringComparison.CurrentCultureIgnoreCase))
                        {
                            object objClass =
                                ReflectionUtilSingleton.Instance.CreateInstance("Lorrerex.eSolution.eJob", "Lorrerex.eSolution.eJob.EJobToken", DbConn, LoginToken.EmpNo);

                            ReflectionUtilSingleton.Instance.SetSessionInstance("EJobToken", objClass);
                            strErrMsg = ModuleUtil.ProcessRedirectWithQuery("Lorrerex.eSolution.eJob", DbConn);
                            if (!String.IsNullOrEmpty(strErrMsg))
                            {
                                MsgBox.MsgPrompt(this, strErrMsg);
                                return;
                            }
                        }

                        if (!String.IsNullOrEmpty(LoginToken.RuneRecruit))
                        {
                            object objClass =
                                ReflectionUtilSingleton.Instance.CreateInstance("Lorrerex.eSolution.eRecruit",
                                    "Lorrerex.eSolution.eRecruit.ERecruitToken", DbConn);
                            ReflectionUtilSingleton.Instance.SetSessionInstance("ERecruitToken", objClass);
                            strErrMsg = ModuleUtil.ProcessRedirectWithQuery("Lorrerex.eSolution.eRecruit", DbConn);
                            if (!String.IsNullOrEmpty(strErrMsg))
                            {
                                MsgBox.MsgPrompt(this, strErrMsg);
                                return;
                            }
                        }

                        if (!String.IsNullOrEmpty(LoginToken.RunePaySlip))
                        {
                            object objClass =
                               ReflectionUtilSingleton.Instance.CreateInstance("Lorrerex.eSolution.ePaySlip",
                                   "Lorrerex.eSolution.ePaySlip.EPaySlipToken", DbConn);
                            ReflectionUtilSingleton.Instance.SetSessionInstance("EPaySlipToken", objClass);
                            strErrMsg = ModuleUtil.ProcessRedirectWithQuery("Lorrerex.eSolution.ePaySlip", DbConn);
                            if (!String.IsNullOrEmpty(strErrMsg))
                            {
                                MsgBox.MsgPrompt(this, strErrMsg);
                                return;
                            }
                        }

                        if (!String.IsNullOrEmpty(LoginToken.RuneIras))
                        {
                            object objClass =
                               ReflectionUtilSingleton.Instance.CreateInstance("Lorrerex.eSolution.eIRAS",
                                   "Lorrerex.eSolution.eIRAS.EIRASToken", DbConn);
                            ReflectionUtilSingleton.Instance.SetSessionInstance("EIRASToken", objClass);
                            strErrMsg = ModuleUtil.ProcessRedirectWithQuery("Lorrerex.eSolution.eIRAS", DbConn);
                            if (!String.IsNullOrEmpty(strErrMsg))
                            {
                                MsgBox.MsgPrompt(this, strErrMsg);
                                return;
                            }
                        }

                        if (!String.IsNullOrEmpty(LoginToken.RuneSharing))
                        {
                            object objClass =
                                ReflectionUtilSingleton.Instance.CreateInstance("Lorrerex.eSolution.eSharing",
                                    "Lorrerex.eSolution.eSharing.ESharingToken", DbConn, LoginSession.EmpNo);
                            ReflectionUtilSingleton.Instance.SetSessionInstance("ESharingToken", objClass);
                            strErrMsg = ModuleUtil.ProcessRedirectWithQuery("Lorrerex.eSolution.eSharing", DbConn);
                            if (!String.IsNullOrEmpty(strErrMsg))
                            {
                                MsgBox.MsgPrompt(this, strErrMsg);
                                return;
                            }
                        }

                        if (!String.IsNullOrEmpty(LoginToken.RuneTicket))
                        {
                        }

                        if (!String.IsNullOrEmpty(LoginToken.RuneInvoice))
                        {
                            object objClass =
                                ReflectionUtilSingleton.Instance.CreateInstance("Lorrerex.eSolution.eInvoice",
                                    "Lorrerex.eSolution.eInvoice.EInvoiceToken", DbConn);
                            ReflectionUtilSingleton.Instance.SetSessionInstance("EInvoiceToken", objClass);
                            strErrMsg = ModuleUtil.ProcessRedirectWithQuery("Lorrerex.eSolution.eInvoice", DbConn);
                            if (!String.IsNullOrEmpty(strErrMsg))
                            {
                                MsgBox.MsgPrompt(this, strErrMsg);
                                return;
                            }
                        }

                        if (!String.IsNullOrEmpty(LoginToken.RuneCustomer))
                        {
                        }

                        if (!String.IsNullOrEmpty(LoginToken.RuneProject))
                        {
                        }

                        if (!String.IsNullOrEmpty(LoginToken.RuneFAQ))
                        {
                        }

                        if (!String.IsNullOrEmpty(LoginToken.RuneMeal))
                        {
                            if (Session["EMealTrackingToken"] == null)
                            {
                                object objClass = ReflectionUtilSingleton.Instance.CreateInstance("Lorrerex.eSolution.eMealTracking",
                                        "Lorrerex.eSolution.eMealTracking.EMealTrackingToken", DbConn);
                                ReflectionUtilSingleton.Instance.SetSessionInstance("EMealTrackingToken", objClass);
                            }
                        }

                        if (!String.IsNullOrEmpty(LoginToken.RuneUniform))
                        {
                            if (Session["EUniformToken"] == null)
                            {
                                object objClass =
                                    ReflectionUtilSingleton.Instance.CreateInstance("Lorrerex.eSolution.eUniform",
                                        "Lorrerex.eSolution.eUniform.EUniformToken", DbConn);
                                ReflectionUtilSingleton.Instance.SetSessionInstance("EUniformToken", objClass);
                            }
                        }

                        // A referrer whose query contains COMPANY= marks the custom login as
                        // succeeded. The payroll token gets the whole LoginToken and is built only
                        // once per session.
                        if (!String.IsNullOrEmpty(LoginToken.RunePayroll))
                        {
                            if (Request.UrlReferrer != null && Request.UrlReferrer.Query.ToUpper().Contains("COMPANY="))
                                LoginSession.IsCustomLoginSucceeded = true;

                            if (Session["EPayrollToken"] == null)
                            {
                                object objClass =
                                    ReflectionUtilSingleton.Instance.CreateInstance("Lorrerex.eSolution.ePayroll",
                                        "Lorrerex.eSolution.ePayroll.EPayrollToken", DbConn, (LoginToken)Session["LoginToken"]);
                                ReflectionUtilSingleton.Instance.SetSessionInstance("EPayrollToken", objClass);
                                strErrMsg = ModuleUtil.ProcessRedirectWithQuery("Lorrerex.eSolution.ePayroll", DbConn);
                                if (!String.IsNullOrEmpty(strErrMsg))
                                {
                                    MsgBox.MsgPrompt(this, strErrMsg);
                                    return;
                                }
                            }
                        }

                        if (!String.IsNullOrEmpty(LoginToken.RuneFlow))
                        {
                            if (Session["EFlowToken"] == null)
                            {
                                object objClass = ReflectionUtilSingleton.Instance.CreateInstance("Lorrerex.eSolution.eFlow", "Lorrerex.eSolution.eFlow.EFlowToken", DbConn, LoginToken.EmpNo);
                                ReflectionUtilSingleton.Instance.SetSessionInstance("EFlowToken", objClass);
                            }
                        }

                        if (!String.IsNullOrEmpty(LoginToken.RuneCRM))
                        {
                            object objClass =
                                ReflectionUtilSingleton.Instance.CreateInstance("Lorrerex.eSolution.eCRM", "Lorrerex.eSolution.eCRM.ECRMToken", DbConn);
                            ReflectionUtilSingleton.Instance.SetSessionInstance("ECRMToken", objClass);
                            strErrMsg = ModuleUtil.ProcessRedirectWithQuery("Lorrerex.eSolution.eCRM", DbConn);
                            if (!String.IsNullOrEmpty(strErrMsg))
                            {
                                MsgBox.MsgPrompt(this, strErrMsg);
                                return;
                            }
                        }

                        if (!String.IsNullOrEmpty(LoginToken.RuneTransfer))
                        {
                            object objClass =
                                ReflectionUtilSingleton.Instance.CreateInstance("Lorrerex.eSolution.eTransfer",
                                    "Lorrerex.eSolution.eTransfer.ETransferToken", DbConn);
                            ReflectionUtilSingleton.Instance.SetSessionInstance("ETransferToken", objClass);
                            strErrMsg = ModuleUtil.ProcessRedirectWithQuery("Lorrerex.eSolution.eTransfer", DbConn);
                            if (!String.IsNullOrEmpty(strErrMsg))
                            {
                                MsgBox.MsgPrompt(this, strErrMsg);
                                return;
                            }
                        }

                        // The booking token takes an engine credential with employee, company and
                        // period. Like job, it is also built when eBooking is the current module.
                        if (!String.IsNullOrEmpty(LoginToken.RuneBooking) || LoginToken.EApplication.Equals("eBooking", StringComparison.CurrentCultureIgnoreCase))
                        {
                            object objClass =
                                ReflectionUtilSingleton.Instance.CreateInstance("Lorrerex.Engine.Booking",
                                    "Lorrerex.Engine.Booking.Class.EBookingToken", GetEngineCredentialToken(LoginToken));

                            ReflectionUtilSingleton.Instance.SetSessionInstance("eBookingToken", objClass);
                        }

                        // Checks whether anyone names this employee in any of the five
                        // SUPERVISOR_CODE or STIN columns. The first returned row's EMP_NO gives
                        // IsSup "1", or "0" when that value is blank; with no rows IsSup stays as
                        // it was.
                        sTemp = "select EMP_NO,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,SUPERVISOR_CODE4,SUPERVISOR_CODE5 from EMPLOYEE where ";
                        sTemp = sTemp + "SUPERVISOR_CODE = '" + EscapeSql(LoginToken.EmpNo) + "' or STIN ='" + EscapeSql(LoginToken.EmpNo) + "' or ";
                        sTemp = sTemp + "SUPERVISOR_CODE2 = '" + EscapeSql(LoginToken.EmpNo) + "' or STIN2 ='" + EscapeSql(LoginToken.EmpNo) + "' or ";
                        sTemp = sTemp + "SUPERVISOR_CODE3 = '" + EscapeSql(LoginToken.EmpNo) + "' or STIN3 ='" + EscapeSql(LoginToken.EmpNo) + "' or ";
                        sTemp = sTemp + "SUPERVISOR_CODE4 = '" + EscapeSql(LoginToken.EmpNo) + "' or STIN4 ='" + EscapeSql(LoginToken.EmpNo) + "' or ";
                        sTemp = sTemp + "SUPERVISOR_CODE5 = '" + EscapeSql(LoginToken.EmpNo) + "' or STIN5 ='" + EscapeSql(LoginToken.EmpNo) + "'";

                        IDataReader dataReader1 = null;
                        SkipLogin = DbConn.FillReader(sTemp, false, ref dataReader1);
                        // A failed supervisor query closes the connection. The else contains the
                        // rest of the sign-in, so the request then ends here.
                        if (!SkipLogin)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            DbConn.CloseConnection();
                        }
                        else
                        {
                            if (dataReader1.Read())
                            {
                                if (!String.IsNullOrEmpty(dataReader1.GetValue(0).ToString().Trim()))
                                    LoginToken.IsSup = "1";
                                else
                                    LoginToken.IsSup = "0";
                            }
                            dataReader1.Close();
                            // Loads every System setting into the token by PARAM name. Most take
                            // VALUE (column 1); the message-type settings take MEMO (column 2),
                            // and the department and section mappings also read SUB_CATEGORY
                            // (column 3). Unknown names are ignored.
                            sTemp = "select PARAM,VALUE,MEMO,SUB_CATEGORY from E_SETUP0 where CATEGORY = 'System'";
                            dataReader = null;
                            SkipLogin = DbConn.FillReader(sTemp, false, ref dataReader);
                            if (!SkipLogin)
                            {
                                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                DbConn.CloseConnection();
                            }
                            else
                            {
                                while (dataReader.Read())
                                {
                                    sPassParam = dataReader[0].ToString().Trim();
                                    sPassValue = dataReader[1].ToString().Trim();
                                    sPassMemo = dataReader[2].ToString().Trim();
                                    if (dataReader.GetValue(0).ToString().Trim() == "smtp_type")
                                        LoginToken.SMTPType =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "solution_merge")
                                        LoginToken.SolutionMerge =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "smtp_auth")
                                        LoginToken.SMTPAuth =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "smtp_auth_id")
                                        LoginToken.SMTPAuthID =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "smtp_auth_name")
                                        LoginToken.SMTPAuthName =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "smtp_auth_pwd")
                                        LoginToken.SMTPAuthPwd =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "smtp_port")
                                        LoginToken.SMTPPort =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "smtp_ssl")
                                        LoginToken.SMTPSSL =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "mail_sender")
                                        LoginToken.MailSender =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "complex_pwd")
                                        LoginToken.ComplexPwd =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "co_version")
                                        LoginToken.CoVersion =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "pwd_length")
                                        LoginToken.PwdLength =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "pwd_change_day")
                                        LoginToken.PwdChangeDay =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "pwd_encrypt")
                                    {
                                        // pwd_encrypt keeps MEMO as the encrypt-button setting and
                                        // VALUE as the Rijndael flag, tested later for "1" or "2".
                                        LoginToken.PwdEncryptBtn =
                                           dataReader.GetValue(2).ToString().Trim();
                                        LoginToken.RijndaelPwdEncrypt =
                                            dataReader.GetValue(1).ToString().Trim();
                                    }
                                    else if (dataReader.GetValue(0).ToString().Trim() == "aes_encrypt")
                                        LoginToken.AesEncrypt =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "pwd_lock")
                                        LoginToken.PwdLock =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "show_emp_dept")
                                        LoginToken.ShowEmpDept =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "show_emp_occup")
                                        LoginToken.ShowEmpOccup =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "show_emp_alias")
                                        LoginToken.ShowEmpAlias =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "show_login_com")
                                        LoginToken.ShowLoginCom =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "no_redirect")
                                        LoginToken.NoRedirect =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "change_epwd")
                                        LoginToken.ChangeEPwd =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "logout_url")
                                        LoginToken.LogoutURL =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "access_ui_setup")
                                        LoginToken.AccessUISetup =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "view_pwd")
                                        LoginToken.ViewPwd =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "hid_cross_com")
                                        LoginToken.HidCrossCom =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "emp_group")
                                        LoginToken.EmpGroup =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "ad_change_pwd")
                                        LoginToken.ADChangePwd =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "exit_text")
                                        LoginToken.ExitText =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "default_pwd")
                                        LoginToken.DefaultPwd =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "select_language")
                                        LoginToken.SelectLanguage =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "timeout_logout")
                                        LoginToken.TimeoutLogout =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "timeout_min")
                                        LoginToken.TimeoutMin =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "timeout_text")
                                        LoginToken.TimeoutText =
                                            dataReader.GetValue(2).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "timeout_kick")
                                        LoginToken.TimeoutKick =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "stop_logout")
                                        LoginToken.StopLogout =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "stop_logout_sec")
                                        LoginToken.StopLogoutSec =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "dept_map_field")
                                    {
                                        // The department mapping takes field, key and description
                                        // from VALUE, MEMO and SUB_CATEGORY of one row.
                                        LoginToken.DeptMapField =
                                            dataReader.GetValue(1).ToString().Trim();
                                        LoginToken.DeptMapKey =
                                            dataReader.GetValue(2).ToString().Trim();
                                        LoginToken.DeptMapDesc =
                                            dataReader.GetValue(3).ToString().Trim();
                                    }
                                    else if (dataReader.GetValue(0).ToString().Trim() == "dept2_map_field")
                                        LoginToken.Dept2MapField =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "auth_by_winid")
                                        LoginToken.AuthByWinId =
                                           dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "summary_list")
                                        LoginToken.SummaryList =
                                           dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "sql_utility")
                                        LoginToken.SQLUtility =
                                           dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "hgt_pending_emp")
                                    {
                                        LoginToken.HgtPendingEmp =
                                            dataReader.GetValue(1).ToString().Trim();
                                        LoginToken.HgtPendingSubEmp =
                                            dataReader.GetValue(2).ToString().Trim();
                                    }
                                    else if (dataReader.GetValue(0).ToString().Trim() == "admin_access_query")
                                        LoginToken.DeptMapField =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "top_menu")
                                    {
                                        LoginToken.TopMenu =
                                            dataReader.GetValue(1).ToString().Trim();
                                    }
                                    else if (dataReader.GetValue(0).ToString().Trim() == "adm_dept_view")
                                        LoginToken.AdmDeptView =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "access_col_hide")
                                        LoginToken.AccessColHide =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "chg_pwd_msg")
                                        LoginToken.ChgPwdMsg =
                                            dataReader.GetValue(2).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "logout_msg")
                                        LoginToken.LogoutMsg =
                                            dataReader.GetValue(2).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "chg_pwd_prompt")
                                        LoginToken.ChgPwdPrompt =
                                            dataReader.GetValue(2).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "top_link_img")
                                        LoginToken.TopLinkImg =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "top_link_url")
                                        LoginToken.TopLinkUrl =
                                           dataReader.GetValue(2).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "top_link_exe")
                                        LoginToken.TopLinkExe =
                                             dataReader.GetValue(2).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "cmd_prompt")
                                        LoginToken.CmdPrompt =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "upload_pwd")
                                        LoginToken.UploadPwd =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "send_pwd")
                                        LoginToken.SendPwd =
                                              dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "rand_send_pwd")
                                        LoginToken.RandSendPwd =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "show_last_login")
                                        LoginToken.ShowLastLogin =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "hid_reset_pwd")
                                        LoginToken.HidResetPwd =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "no_change_pwd")
                                        LoginToken.NoChangePwd =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "date_order")
                                        LoginToken.DateOrder =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "log_category")
                                        LoginToken.LogCategory =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "date_type")
                                        LoginToken.DateType =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "view_pwd_sort")
                                        LoginToken.ViewPwdSort =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "user_adm_setup")
                                        LoginToken.UserAdmSetup =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "orgchart_job_summary")
                                        LoginToken.OrgChartJobSummary =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "orgchart_height")
                                        LoginToken.OrgChartHeight =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "orgchart_width")
                                        LoginToken.OrgChartWidth =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "photo_path")
                                        LoginToken.PhotoPath =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "physical_path")
                                        LoginToken.PhysicalPath =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "app_web_root")
                                        LoginToken.AppWebRoot =
                                              dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "emp_dtl_search")
                                        LoginToken.EmpDetailsSearch =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "greeting_msg")
                                        LoginToken.GreetingMsg =
                                             dataReader.GetValue(1).ToString().Trim();

                                    else if (dataReader.GetValue(0).ToString().Trim() == "view_epwd")
                                        LoginToken.ViewEPwd =
                                            dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim().Equals("role_setup", StringComparison.CurrentCultureIgnoreCase))
                                        LoginToken.RoleSetup =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim().Equals("query_setup", StringComparison.CurrentCultureIgnoreCase))
                                        LoginToken.QuerySetup =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim().Equals("page_setup", StringComparison.CurrentCultureIgnoreCase))
                                        LoginToken.PageSetup =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim().Equals("page_setup_link", StringComparison.CurrentCultureIgnoreCase))
                                        LoginToken.PageSetupLink =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "show_resolution")
                                        LoginToken.ShowResolution =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "smtp_add")
                                        LoginToken.SMTPServer =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "domain")
                                        LoginToken.Domain =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "domain2")
                                        LoginToken.Domain2 =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "batch_update")
                                        LoginToken.BatchUpdate =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "paging_pgsize")
                                    {
                                        if (!string.IsNullOrEmpty(dataReader.GetValue(0).ToString().Trim()))
                                            LoginToken.PagingPageSize =
                                                dataReader.GetValue(1).ToString().Trim();
                                    }
                                    else if (dataReader.GetValue(0).ToString().Trim() == "highlight_menu")
                                        LoginToken.HighlightMenu =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "emp_branch_code")
                                        LoginToken.EmpBranchCode =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "sect_map_field")
                                    {
                                        LoginToken.SectMapField
                                             = dataReader.GetValue(1).ToString().Trim();
                                        LoginToken.SectMapKey
                                            = dataReader.GetValue(2).ToString().Trim();
                                        LoginToken.SectMapDesc
                                             = dataReader.GetValue(3).ToString().Trim();
                                    }
                                    else if (dataReader.GetValue(0).ToString().Trim() == "sect_acc_setup")
                                        LoginToken.SectAccSetup
                                             = dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "search_like")
                                        LoginToken.SearchLike
                                             = dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "theme_enable")
                                        LoginToken.ThemeEnable
                                             = dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "tab_window")
                                        LoginToken.TabWindow
                                             = dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "pwd_history")
                                    {
                                        LoginToken.PwdHistory
                                             = dataReader.GetValue(1).ToString().Trim();
                                        LoginToken.PwdHistoryMsg
                                            = dataReader.GetValue(2).ToString().Trim();
                                    }
                                    else if (dataReader.GetValue(0).ToString().Trim() == "pwd_remind_day")
                                    {
                                        LoginToken.PwdRemindDay
                                             = dataReader.GetValue(1).ToString().Trim();
                                        LoginToken.PwdRemindMsg
                                            = dataReader.GetValue(2).ToString().Trim();
                                    }
                                    else if (dataReader.GetValue(0).ToString().Trim() == "chg_pwd_link_com")
                                        LoginToken.ChgPwdLinkCom =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "ddl_desc_with_code")
                                        LoginToken.DDLDescWithCode =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "approval_setup")
                                        LoginToken.ApprovalSetup =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "audit_trail")
                                        LoginToken.AuditTrail =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "publish")
                                        LoginToken.Publish =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "complex_pwd_set")
                                        LoginToken.ComplexPwdSet =
                                             dataReader.GetValue(2).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "pwd_no_personal")
                                        LoginToken.PwdNoPersonal =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "pwd_no_seq")
                                        LoginToken.PwdNoSeq =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "acc_set_act_dep")
                                        LoginToken.AccSetActDep =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "index_new")
                                    {
                                        // index_new "1" switches the landing page to MEMO, or to
                                        // Indexer.aspx when MEMO is empty, for both the token and
                                        // the redirect target.
                                        LoginToken.IndexNew =
                                            dataReader.GetValue(1).ToString().Trim();
                                        if (LoginToken.IndexNew == "1")
                                        {
                                            String sIndexPage = dataReader.GetValue(2).ToString().Trim();
                                            if (String.IsNullOrEmpty(sIndexPage)) sIndexPage = "Indexer.aspx";
                                            LoginToken.IndexPage = sIndexPage;
                                            GotoPage = LoginToken.IndexPage;
                                        }
                                    }
                                    else if (dataReader.GetValue(0).ToString().Trim() == "ddl_format")
                                        LoginToken.DdlFormat =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "instant_emp_search")
                                        LoginToken.InstantEmpDetailSearch =
                                             dataReader.GetValue(1).ToString().Trim();
                                    else if (dataReader.GetValue(0).ToString().Trim() == "no_reply_msg")
                                        LoginToken.NoReplyMsg =
                                             dataReader.GetValue(2).ToString().Trim();
                                }
                            }
                            // The settings reader is closed before the Menu settings are read with
                            // another reader.
                            dataReader.Close();

                            // Menu rows are appended to MenuText as "PARAM:VALUE#". Example: rows
                            // A/1 and B/2 add "A:1#B:2#" to whatever the token already holds.
                            sTemp = "select PARAM,VALUE from E_SETUP0 where CATEGORY = 'Menu'";
                            dataReader2 = null;
                            SkipLogin = DbConn.FillReader(sTemp, false, ref dataReader2);
                            if (!SkipLogin)
                            {
                                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                DbConn.CloseConnection();
                            }
                            else
                            {
                                while (dataReader2.Read())
                                {
                                    LoginToken.MenuText =
                                        LoginToken.MenuText + dataReader2.GetValue(0).ToString().Trim() + ":" +
                                        dataReader2.GetValue(1).ToString().Trim() + "#";
                                }
                                dataReader2.Close();

                                // When no SMTP server or domain came from System settings, the
                                // first E_SETUP2 row supplies both.
                                if (String.IsNullOrEmpty(LoginToken.SMTPServer) || String.IsNullOrEmpty(LoginToken.Domain))
                                {
                                    sTemp = "select SMTP_ADD,DOMAIN from E_SETUP2";
                                    IDataReader dataReader3 = null;
                                    SkipLogin = DbConn.FillReader(sTemp, false,
                                        ref dataReader3);
                                    if (!SkipLogin)
                                    {
                                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                        DbConn.CloseConnection();
                                        return;
                                    }
                                    else
                                    {
                                        if (dataReader3.Read())
                                        {
                                            LoginToken.SMTPServer = dataReader3.GetValue(0).ToString().Trim();
                                            LoginToken.Domain = dataReader3.GetValue(1).ToString().Trim();
                                        }
                                        dataReader3.Close();
                                    }
                                }

                                // Takes the two newest successful Login rows for the employee and
                                // keeps the second one, so the value shown is the previous
                                // sign-in. With one row or none, LastLoginDateTime is left
                                // unchanged.
                                sTemp = "select top 2 THEDATE,THETIME from MAILLOG where TRANS = 'Login' and CTYPE = 'Success' and EMP_NO = '" + EscapeSql(LoginToken.EmpNo) + "' order by THEDATE desc, THETIME desc";
                                IDataReader dataReader4 = null;
                                SkipLogin = DbConn.FillReader(sTemp, false, ref dataReader4);
                                if (!SkipLogin)
                                {
                                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                    DbConn.CloseConnection();
                                }
                                else
                                {
                                    Int32 iPasRec = 0;
                                    while (dataReader4.Read())
                                    {
                                        if (iPasRec == 1)
                                        {
                                            LoginToken.LastLoginDateTime = DateUtil.GetDateStr(dataReader4.GetValue(0).ToString().Trim()) + " " + dataReader4.GetValue(1).ToString().Trim();
                                            break;
                                        }

                                        iPasRec++;
                                    }
                                    dataReader4.Close();

                                    // The hex password flag is set unless the Rijndael setting is
                                    // "1" or "2".
                                    if (LoginToken.RijndaelPwdEncrypt == "1" ||
                                        LoginToken.RijndaelPwdEncrypt == "2")
                                    {
                                    }
                                    else
                                        LoginToken.HexPwdEncrypt = "1";


                                    // SettingCompany names a company whose database supplies the
                                    // password complexity and mail settings. Its token is built
                                    // like the main one, but the database is named after the
                                    // SettingCompany code.
                                    if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["SettingCompany"]))
                                    {
                                        String sCompanyCode2 = ConfigurationManager.AppSettings["SettingCompany"].ToString();
                                        DbToken DbToken = new DbToken();
                                        Session["SettingDbToken"] = DbToken;
                                        if (ConfigurationManager.AppSettings["PromptDebugInfo"] != null)
                                            ((DbToken)Session["SettingDbToken"]).PromptDebugInfo =
                                                ConfigurationManager.AppSettings["PromptDebugInfo"].ToString();

                                        if (ConfigurationManager.AppSettings["DebugFilePath"] != null)
                                            ((DbToken)Session["SettingDbToken"]).DebugFilePath =
                                                ConfigurationManager.AppSettings["DebugFilePath"].ToString();
                                        sUp = new String[2];
                                        sUp[0] = (new AESEncryption()).DecryptString("");
                                        sUp[1] = (new AESEncryption()).DecryptString("");
                                        if (ConfigurationManager.AppSettings["DBUserFilePath"] != null && ConfigurationManager.AppSettings["DBUser"] != null)
                                        {
                                            AccessUtil oaccess = new AccessUtil();
                                            sUp = oaccess.GetAccessInfo(ConfigurationManager.AppSettings["DBUser"].ToString());
                                        }

                                        // The root override key uses the signed-in company, while
                                        // the database file is named after SettingCompany.
                                        AdvDBRoot = ConfigurationManager.AppSettings["AdvDBRoot"].ToString().Trim();
                                        if (ConfigurationManager.AppSettings[sEmpCompany + "-AdvDBRoot"] != null)
                                        {
                                            AdvDBRoot = ConfigurationManager.AppSettings[sEmpCompany + "-AdvDBRoot"].ToString();
                                        }

                                        switch (sDbType)
                                        {
                                            case "ADS":
                                                if (((DbToken)Session["SettingDbToken"]).Server == String.Empty || Request["link"] == "1")
                                                    ((DbToken)Session["SettingDbToken"]).Server = ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();

                                                if (((DbToken)Session["SettingDbToken"]).Database == String.Empty || Request["link"] == "1")
                                                    ((DbToken)Session["SettingDbToken"]).Database = AdvDBRoot + "\\Company\\" + sCompanyCode2 + "\\" + sCompanyCode2 + ".add";

                                                if (((DbToken)Session["SettingDbToken"]).User == String.Empty || Request["link"] == "1")
                                                    ((DbToken)Session["SettingDbToken"]).User = (String)sUp[0];

                                                if (((DbToken)Session["SettingDbToken"]).Id == String.Empty || Request["link"] == "1")
                                                    ((DbToken)Session["SettingDbToken"]).Id = (String)sUp[1];

                                                if (((DbToken)Session["SettingDbToken"]).DbSource == 0 || Request["link"] == "1") ((DbToken)Session["SettingDbToken"]).DbSource = 3;

                                                ((DbToken)Session["SettingDbToken"]).ParamSyntax = ":";
                                                break;

                                            case "ADSOLEDB":
                                                if (((DbToken)Session["SettingDbToken"]).Server == String.Empty || Request["link"] == "1")
                                                    ((DbToken)Session["SettingDbToken"]).Server = ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();

                                                if (((DbToken)Session["SettingDbToken"]).Database == String.Empty || Request["link"] == "1")
                                                    ((DbToken)Session["SettingDbToken"]).Database = AdvDBRoot + "\\Company\\" + sCompanyCode2 + "\\" + sCompanyCode2 + ".add";

                                                if (((DbToken)Session["SettingDbToken"]).User == String.Empty || Request["link"] == "1")
                                                    ((DbToken)Session["SettingDbToken"]).User = (String)sUp[0];

                                                if (((DbToken)Session["SettingDbToken"]).Id == String.Empty || Request["link"] == "1")
                                                    ((DbToken)Session["SettingDbToken"]).Id = (String)sUp[1];

                                                if (((DbToken)Session["SettingDbToken"]).DbSource == 0 || Request["link"] == "1") ((DbToken)Session["SettingDbToken"]).DbSource = 2;

                                                break;
                                            case "SQL":
                                                if (((DbToken)Session["SettingDbToken"]).Server == String.Empty || Request["link"] == "1")
                                                    ((DbToken)Session["SettingDbToken"]).Server = ConfigurationManager.AppSettings["SqlServer"].ToString().Trim();

                                                if (((DbToken)Session["SettingDbToken"]).Database == String.Empty || Request["link"] == "1")
                                                    ((DbToken)Session["SettingDbToken"]).Database = sCompanyCode2;

                                                if (((DbToken)Session["SettingDbToken"]).User == String.Empty || Request["link"] == "1")
                                                    ((DbToken)Session["SettingDbToken"]).User = ConfigurationManager.AppSettings["SqlUser"] == null
                                                        ? sUp[0]
                                                        : ConfigurationManager.AppSettings["SqlUser"].ToString().Trim();

                                                if (((DbToken)Session["SettingDbToken"]).Id == String.Empty || Request["link"] == "1")
                                                    ((DbToken)Session["SettingDbToken"]).Id = ConfigurationManager.AppSettings["SqlPassword"] == null
                                                        ? sUp[1]
                                                        : ConfigurationManager.AppSettings["SqlPassword"].ToString().Trim();

                                                if (((DbToken)Session["SettingDbToken"]).DbSource == 0 || Request["link"] == "1") ((DbToken)Session["SettingDbToken"]).DbSource = 1;

                                                ((DbToken)Session["SettingDbToken"]).ParamSyntax = "@";
                                                break;
                                        }

                                        // An empty SettingCompany code shows the no-database
                                        // message, or the path in debug mode, and stops.
                                        if (sCompanyCode2 == "")
                                        {
                                            TextBox1.Visible = true;
                                            TextBox1.Text = "There is no database connected. ";
                                            if (((DbToken)Session["SettingDbToken"]).PromptDebugInfo == "1")
                                                TextBox1.Text = ((DbToken)Session["SettingDbToken"]).Database;
                                            return;
                                        }

                                        SettingDbConn.OpenConnection((DbToken)Session["SettingDbToken"]);

                                        //ReInitialize after set Session["SettingDbToken"]
                                        LoginToken.ComplexPwd = "";
                                        LoginToken.SMTPServer = "";
                                        LoginToken.Domain = "";
                                        LoginToken.Domain2 = "";

                                        sTemp = "select PARAM,VALUE,MEMO from E_SETUP0 where CATEGORY = 'System'";
                                        IDataReader dataReader5 = null;
                                        SkipLogin = SettingDbConn.FillReader(sTemp, false, ref dataReader5);
                                        if (!SkipLogin)
                                            {
                                            MsgBox.MsgPrompt(this, SettingDbConn.ErrMsg);
                                            // An ADS error saying E_SETUP0 was not found adds a
                                            // plainer message about a database that is not set up.
                                            if (SettingDbConn.ErrMsg.Contains("Error 7041:  File not found.  Verify the specified path and file name is correct. Table name: E_SETUP0  AdsCommand query execution failed."))
                                                MsgBox.MsgPrompt(this, "The table \"E_SETUP0\" is missing in this database. The database is not setup properly.");
                                            SettingDbConn.CloseConnection();
                                            return;
                                        }
                                        while (dataReader5.Read())
                                        {
                                            if (dataReader5[0].ToString().Trim() == "complex_pwd")
                                                LoginToken.ComplexPwd =
                                                    dataReader5[1].ToString().Trim();
                                            else if (dataReader5.GetValue(0).ToString().Trim() == "smtp_add")
                                                LoginToken.SMTPServer =
                                                    dataReader5.GetValue(1).ToString().Trim();
                                            else if (dataReader5.GetValue(0).ToString().Trim() == "domain")
                                                LoginToken.Domain =
                                                    dataReader5.GetValue(1).ToString().Trim();
                                            else if (dataReader5.GetValue(0).ToString().Trim() == "domain2")
                                                LoginToken.Domain2 =
                                                    dataReader5.GetValue(1).ToString().Trim();

                                        }
                                        dataReader5.Close();

                                        // E_SETUP2 fills SMTP server, domain and second domain
                                        // when the settings database lacks a server or domain.
                                        if (string.IsNullOrEmpty(LoginToken.SMTPServer) || string.IsNullOrEmpty(LoginToken.Domain))
                                        {
                                            sTemp = "select SMTP_ADD,DOMAIN,DOMAIN2 from E_SETUP2";
                                            IDataReader dataReader6 = null;
                                            SkipLogin = SettingDbConn.FillReader(sTemp, false, ref dataReader6);
                                            if (!SkipLogin)
                                            {
                                                MsgBox.MsgPrompt(this, SettingDbConn.ErrMsg);
                                                SettingDbConn.CloseConnection();
                                                return;
                                            }
                                            else
                                            {
                                                if (dataReader6.Read())
                                                {
                                                    LoginToken.SMTPServer = dataReader6.GetValue(0).ToString().Trim();
                                                    LoginToken.Domain = dataReader6.GetValue(1).ToString().Trim();
                                                    LoginToken.Domain2 = dataReader6.GetValue(2).ToString().Trim();
                                                }
                                                dataReader6.Close();
                                            }
                                        }
                                        SettingDbConn.CloseConnection();
                                    }

                                    // The merged flow takes the SignInToken from LoginToken,
                                    // except on link sign-ins where it already exists and only its
                                    // LoginMethod becomes "Link". Every step below depends on
                                    // _signInToken being complete before GetCredentialToken runs.
                                    if ((ConfigurationManager.AppSettings["MergeLorrerexSolution"] != null && ConfigurationManager.AppSettings["MergeLorrerexSolution"] == "1") || isFirstRun)
                                    {
                                        if (RequestKeys["a"] != "Link")
                                        {
                                            _signInToken = GetSignInToken(LoginToken);
                                        }
                                        else _signInToken.LoginMethod = "Link";

                                        // Only a login ID equal to ADMIN ignoring case is
                                        // upper-cased, so "Admin" becomes "ADMIN".
                                        if (_signInToken.LoginId.ToUpper() == "ADMIN")
                                            _signInToken.LoginId = _signInToken.LoginId.ToUpper();

                                        _signInToken.LogDateTime = System.DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
                                        // The period comes from LoginToken when all three parts
                                        // are set; otherwise the current month is used, but only
                                        // when the SignInToken has no year.
                                        if (!string.IsNullOrEmpty(LoginToken.Period) &&
                                            !string.IsNullOrEmpty(LoginToken.Year) &&
                                            !string.IsNullOrEmpty(LoginToken.Month))
                                        {
                                            _signInToken.Period = LoginToken.Period;
                                            _signInToken.Year = LoginToken.Year;
                                            _signInToken.Month = LoginToken.Month;
                                        }
                                        else if (string.IsNullOrEmpty(_signInToken.Year))
                                        {
                                            _signInToken.Period = System.DateTime.Now.Date.ToString("yyyyMM");
                                            _signInToken.Year = _signInToken.Period.Substring(0, 4);
                                            _signInToken.Month = _signInToken.Period.Substring(4, 2);
                                            _signInToken.Cycle = "E";
                                        }
                                        // Enterprise and Portal are copied only when their
                                        // settings are non-empty. Language is always "En", and the
                                        // date format is dd/MM/yyyy unless DateFormat is set.
                                        if (ConfigUtil.Key("Enterprise") != "")
                                            _signInToken.Enterprise = ConfigUtil.Key("Enterprise");
                                        if (ConfigUtil.Key("Portal") != "")
                                            _signInToken.Portal = ConfigUtil.Key("Portal");

                                        _signInToken.Language = "En";

                                        _signInToken.DateFormat = "dd/MM/yyyy";

                                        if (ConfigUtil.Key("DateFormat") != "")
                                            _signInToken.DateFormat = ConfigUtil.Key("DateFormat").Trim();

                                        // With no module, "Leave" is used, then StartModule, then
                                        // "<Company>-StartModule".
                                        if (string.IsNullOrEmpty(_signInToken.Module))
                                        {
                                            _signInToken.Module = "Leave";
                                            if (ConfigUtil.Key("StartModule") != "")
                                                _signInToken.Module = ConfigUtil.Key("StartModule");

                                            if (ConfigUtil.Key(_signInToken.Company + "-" + "StartModule") != "")
                                                _signInToken.Module = ConfigUtil.Key(_signInToken.Company + "-" + "StartModule");
                                        }

                                        _signInToken.DbType = ConfigUtil.Key("ConnectionType");
                                        // SolutionName is taken from settings, else from the
                                        // application path with slashes removed; for example
                                        // "/App1" gives "App1".
                                        _signInToken.SolutionName = !string.IsNullOrEmpty(ConfigUtil.Key("SolutionName")) ? ConfigUtil.Key("SolutionName") : Request.ApplicationPath.Replace("/", "");

                                        // The order is fixed: the credential is built from the
                                        // finished SignInToken, the handler from the credential,
                                        // the module list through that credential, and the tokens
                                        // last.
                                        _credential = GetCredentialToken();

                                        _moduleHandler = new ModuleHandler(_credential, false);
                                        _activeModules = GetModules();

                                        Session["SignInToken"] = _signInToken;
                                        InitModuleToken();
                                    }

                                    // Both main connections are closed before any redirect. Module
                                    // tokens built above keep whatever they captured from DbConn.
                                    DbConn.CloseConnection();
                                    DbConn = null;
                                    CrossDbConn.CloseConnection();
                                    CrossDbConn = null;

                                    // Enterprise installations keep their style. Others switch to
                                    // the indexer page when NewLoginPage is "1" or top_menu is
                                    // "1".
                                    if (LoginToken.Enterprise == "1")
                                    {
                                    }
                                    else
                                    {
                                        if (ConfigurationManager.AppSettings["NewLoginPage"] != null && ConfigurationManager.AppSettings["NewLoginPage"].ToString().Trim() == "1") LoginToken.Style = "indexer";
                                        if (LoginToken.TopMenu == "1") LoginToken.Style = "indexer";
                                        if (LoginToken.Style == "indexer")
                                        {
                                            LoginToken.IndexPage = "Indexer.aspx";
                                            GotoPage = LoginToken.IndexPage;
                                        }
                                    }

                                    // no_redirect "1" refuses supervisor-inbox sign-ins; "2" also
                                    // refuses link sign-ins. Either case shows a prompt and stops.
                                    if (LoginToken.NoRedirect == "1")
                                    {
                                        if (Request["supinbox"] == "1")
                                        {
                                            MsgBox.MsgPrompt(this, "Unauthorized access!");
                                            return;
                                        }
                                    }
                                    else if (LoginToken.NoRedirect == "2")
                                    {
                                        if (Request["supinbox"] == "1" || Request["link"] == "1")
                                        {
                                            MsgBox.MsgPrompt(this, "Unauthorized access!");
                                            return;
                                        }
                                    }
                                    // A goto with '$' is handled only for "$Trn-LNA": GoTo becomes
                                    // "Trn-LNA", the module comes from eApplication, and
                                    // everything from the first '&' of the query string is kept.
                                    // Example: "goto=%24Trn-LNA&a=1" keeps "&a=1".
                                    if (!String.IsNullOrEmpty(Server.UrlDecode(Request.QueryString["goto"])) && Server.UrlDecode(Request.QueryString["goto"]).ToString().Contains("$"))
                                    {
                                        if (Server.UrlDecode(Request.QueryString["goto"].ToString()) == "$Trn-LNA")
                                        {
                                            LoginToken.GoTo = Server.UrlDecode((String)Request["goto"]).Replace("$", "");
                                            LoginToken.EApplication = Request["eApplication"];
                                            sModule = LoginToken.EApplication;
                                            int iPos = Request.QueryString.ToString().IndexOf("&");
                                            int iLen = Request.QueryString.ToString().Length - iPos;
                                            LoginToken.QueryString = Request.QueryString.ToString().Substring(iPos, iLen);
                                            Response.Redirect("~/" + GotoPage);
                                        }
                                    }


                                    // ADMIN or ADMINISTRATOR with user_adm_setup "1" goes straight
                                    // to system setup.
                                    if (LoginToken.EmpNo.Equals("ADMIN", StringComparison.CurrentCultureIgnoreCase)
                                        || LoginToken.EmpNo.Equals("ADMINISTRATOR", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        if (LoginToken.UserAdmSetup == "1")
                                        {
                                            LoginToken.EApplication = "SystemSetup";
                                            Response.Redirect("~/" + GotoPage);
                                        }
                                    }

                                    // Sends the user to the current module. ProcessRedirect takes
                                    // the module's assembly name; where a check follows it, that
                                    // check runs only if ProcessRedirect returns.
                                    if (sModule.Equals("eLeave", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        ModuleUtil.ProcessRedirect("Lorrerex.eSolution.eLeave");
                                    }
                                    else if (sModule.Equals("eTraining", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        ModuleUtil.ProcessRedirect("Lorrerex.eSolution.eTraining");
                                    }
                                    else if (sModule.Equals("eTimeClock", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        ModuleUtil.ProcessRedirect("Lorrerex.eSolution.eTimeClock");

                                        // When the time clock token denies employees and the
                                        // user's access is Employee, the page shows an error
                                        // instead of leaving.
                                        if (eTimeClockUtil.GetTokenValue("EmpAccessDenied") == "1" && eTimeClockUtil.GetTokenValue("Access") == "Employee")
                                        {
                                            TextBox1.Visible = true;
                                            TextBox1.Text = "Invalid access for employee.";
                                            return;
                                        }
                                    }
                                    else if (LoginToken.EApplication == "eAttendance")
                                    {
                                        ModuleUtil.ProcessRedirect("Lorrerex.eSolution.eAttendance");

                                        if (eAttendanceUtil.GetTokenValue("EmpAccessDenied") == "1" && eAttendanceUtil.GetTokenValue("Access") == "Employee")
                                        {
                                            TextBox1.Visible = true;
                                            TextBox1.Text = "Invalid access for employee.";
                                            return;
                                        }
                                    }
                                    else if (LoginToken.EApplication == "eTimeSheet")
                                    {
                                        ModuleUtil.ProcessRedirect("Lorrerex.eSolution.eTimeSheet");

                                        if (eTimeSheetUtil.GetTokenValue("EmpAccessDenied") == "1" && eTimeSheetUtil.GetTokenValue("Access") == "Employee")
                                        {
                                            TextBox1.Visible = true;
                                            TextBox1.Text = "Invalid access for employee.";
                                            return;
                                        }
                                    }
                                    else if (sModule.Equals("eAppraisal", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        ModuleUtil.ProcessRedirect("Lorrerex.eSolution.eAppraisal");
                                    }
                                    else if (sModule.Equals("eHR", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        ModuleUtil.ProcessRedirect("Lorrerex.eSolution.eHR");
                                    }
                                    else if (sModule.Equals("eEmployee", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        ModuleUtil.ProcessRedirect("Lorrerex.eSolution.eHR");
                                    }
                                    else if (sModule.Equals("ECLAIM", StringComparison.CurrentCultureIgnoreCase) ||
                                             sModule.Equals("ETRAVEL", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        // For claims, an empty goto falls back to the stored GoTo.
                                        // APPROVEGROUP and CONTENTEMP become the MainEntry page
                                        // with '|' as the separator. The landing page gets the
                                        // value as its goto parameter.
                                        string sQuery = DataUtil.ConvertUtil.ConvertObjToStr(Request["goto"]);

                                        if (sQuery == "")
                                            sQuery = LoginToken.GoTo;
                                        else if (sQuery.ToUpper() == "APPROVEGROUP")
                                            sQuery = PathUtil.GetClaimPath() + "/MainEntry.aspx?who=Supervisor|stopRedirect=1";
                                        else if (sQuery.ToUpper() == "CONTENTEMP")
                                            sQuery = PathUtil.GetClaimPath() + "/MainEntry.aspx?who=Employee|stopRedirect=1";

                                        string sRedirect = "~/" + GotoPage;
                                        if (sQuery != "") sRedirect += "?goto=" + sQuery;

                                        // The new claim module keeps the goto in the token and
                                        // redirects to the bare landing page.
                                        if (VersionUtil.IsNewEClaim)
                                        {
                                            if (!String.IsNullOrEmpty(sQuery))
                                            {
                                                if (Request["goto"] != null)
                                                    LoginToken.GoTo = Request["goto"].ToString().Trim();
                                            }
                                            sRedirect = "~/" + GotoPage;
                                        }
                                        
                                        // Every request parameter, including form, cookies and
                                        // server variables, is copied into a new Params dictionary
                                        // for the claim pages. The keys from AllKeys do not
                                        // repeat, so Add does not collide.
                                        if (Request.Params.AllKeys.Length != 0)
                                        {
                                            LoginToken.Params = new Dictionary<string, string>();
                                            foreach (var key in Request.Params.AllKeys)
                                            {
                                                LoginToken.Params.Add(key, Request.Params[key]);
                                            }
                                        }
                                        
                                        Response.Redirect(sRedirect);
                                    }
                                    else if (sModule.Equals("eCrew", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        ModuleUtil.ProcessRedirect("Lorrerex.eSolution.eCrew");
                                    }
                                    else if (sModule.Equals("eCert", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        ModuleUtil.ProcessRedirect("Lorrerex.eSolution.eCert");
                                    }
                                    else if (sModule.Equals("RPEAppraisal", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        // imitate=1 goes straight to goal review; otherwise the
                                        // goto value is kept and the landing page opens.
                                        if (Request["imitate"] == "1") Response.Redirect("~/RPeAppraisal/GoalReview.aspx");
                                        else
                                        {
                                            LoginToken.GoTo = "";
                                            if (!String.IsNullOrEmpty(Request["goto"])) LoginToken.GoTo = Request["goto"].ToString().Trim();
                                            Response.Redirect("~/" + GotoPage);
                                        }
                                    }
                                    else if (sModule.Equals("CGIePayslip", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        Response.Redirect("~/" + GotoPage);
                                    }
                                    else if (sModule.Equals("eCasualLabor", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        ModuleUtil.ProcessRedirect("Lorrerex.eSolution.eCasualLabor");

                                    }
                                    else if (sModule.Equals("eDutyRoster", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        ModuleUtil.ProcessRedirect("Lorrerex.eSolution.eDutyRoster");

                                    }
                                    else if (sModule.Equals("eJob", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        ModuleUtil.ProcessRedirect("Lorrerex.eSolution.eJob", GotoPage);
                                    }
                                    else if (sModule.Equals("eSampleProject", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        Response.Redirect("~/" + GotoPage);
                                    }
                                    else if (sModule.Equals("eRecruit", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        ModuleUtil.ProcessRedirect("Lorrerex.eSolution.eRecruit");
                                    }
                                    else if (sModule.Equals("ePaySlip", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        ModuleUtil.ProcessRedirect("Lorrerex.eSolution.ePaySlip");
                                    }
                                    else if (sModule.Equals("eIRAS", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        ModuleUtil.ProcessRedirect("Lorrerex.eSolution.eIRAS");
                                    }
                                    else if (sModule.Equals("eSharing", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        ModuleUtil.ProcessRedirect("Lorrerex.eSolution.eSharing");
                                    }
                                    else if (sModule.Equals("eTicket", StringComparison.CurrentCultureIgnoreCase))
                                    {

                                    }
                                    else if (sModule.Equals("eInvoice", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        ModuleUtil.ProcessRedirect("Lorrerex.eSolution.eInvoice");
                                    }
                                    else if (sModule.Equals("eCustomer", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        // Customer, project and FAQ accept only their listed goto
                                        // values, which set GoTo and the page title before the
                                        // landing page opens.
                                        if (!String.IsNullOrEmpty(Request["goto"]))
                                        {
                                            if (Request["goto"] == "Cus-ViewCustomer")
                                            {
                                                LoginToken.GoTo = "Cus-ViewCustomer";
                                                LoginToken.Page = "View Customer";
                                            }
                                            if (Request["goto"] == "Cus-ChangePassword")
                                            {
                                                LoginToken.GoTo = "Cus-ChangePassword";
                                                LoginToken.Page = "Change Password";
                                            }
                                        }
                                        Response.Redirect("~/" + GotoPage);
                                    }
                                    else if (sModule.Equals("eProject", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        if (!String.IsNullOrEmpty(Request["goto"]))
                                        {
                                            if (Request["goto"] == "Pro-ViewProject")
                                            {
                                                LoginToken.GoTo = "Pro-ViewProject";
                                                LoginToken.Page = "View Project";
                                            }
                                        }
                                        Response.Redirect("~/" + GotoPage);
                                    }
                                    else if (sModule.Equals("eFAQ", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        if (!String.IsNullOrEmpty(Request["goto"]))
                                        {
                                            if (Request["goto"] == "FAQ-ViewFAQ")
                                            {
                                                LoginToken.GoTo = "FAQ-ViewFAQ";
                                                LoginToken.Page = "View FAQ";
                                            }
                                        }
                                        Response.Redirect("~/" + GotoPage);
                                    }
                                    else if (sModule.Equals("eMeal", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        ModuleUtil.ProcessRedirect("Lorrerex.eSolution.eMealTracking");
                                    }
                                    else if (sModule.Equals("eUniform", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        ModuleUtil.ProcessRedirect("Lorrerex.eSolution.eUniform");
                                    }
                                    else if (sModule.Equals("ePayroll", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        ModuleUtil.ProcessRedirect("Lorrerex.eSolution.ePayroll");
                                    }
                                    else if (sModule.Equals("eFlow", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        eFlowUtil.ProcessRedirect();
                                    }
                                    else if (sModule.Equals("eCRM", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        ModuleUtil.ProcessRedirect("Lorrerex.eSolution.eCRM");
                                    }
                                    else if (sModule.Equals("eTransfer", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        ModuleUtil.ProcessRedirect("Lorrerex.eSolution.eTransfer");
                                    }
                                    else if (sModule.Equals("eBooking", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        ModuleUtil.ProcessRedirect("Lorrerex.eSolution.eBooking");
                                    }

                                    // In the merged flow the module handler makes the final
                                    // redirect for the SignInToken's module.
                                    if ((ConfigurationManager.AppSettings["MergeLorrerexSolution"] != null && ConfigurationManager.AppSettings["MergeLorrerexSolution"] == "1") || isFirstRun)
                                    {
                                        RedirectToModule();
                                    }

                                    // Stores the token again under the same key; it is the same
                                    // object fetched or created at the start.
                                    Session["LoginToken"] = LoginToken;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True whenever the query string has a non-empty gotopass value. That alone sends the
        /// request down the Windows-identity branch and the employee lookup by WIN_ID.
        /// </summary>
        private bool IsFromGotopass
        {
            get
            {
                return !string.IsNullOrEmpty(Request.QueryString["gotopass"]);
            }
        }

        /// <summary>
        /// Doubles every single quote so the value stays inside one quoted SQL literal; for example
        /// a value with one quote comes back with two in that place. Null is returned as null.
        /// </summary>
        private static String EscapeSql(String value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Builds a SignInToken from the given company's System settings, reads them through a
        /// ParamHandler with only the company set, and then writes the company onto the token.
        /// </summary>
        private SignInToken CreateSignInToken(string company)
        {
            ParamHandler paramHandler = new ParamHandler(new CredentialToken { Company = company });
            ParamParam parray = new ParamParam
            {
                Field = ParamParam.Fields.All,
                Query = { Category = "System" }
            };
            // All fields of the System category are read, and ToToken maps the rows onto the
            // token's properties.
            DataTable result = paramHandler.Get(parray);
            SignInToken signInToken = Lorrerex.eSolution.Class.Extensions.ToToken<SignInToken>(result);

            signInToken.Company = company;
            return signInToken;
        }

        /// <summary>
        /// Fills RequestKeys from the query string. A Base64-looking query string is first
        /// AES-decrypted as a whole, then split on '&amp;' and '='.
        /// </summary>
        protected void GetRequestKeys()
        {
            var queryString = Request.QueryString.ToString();
            if (!string.IsNullOrEmpty(queryString))
            {
                if (EncryptUtil.IsBase64String(queryString))
                    queryString = EncryptUtil.AesDecrypt(queryString);

                // Every piece whose key has one character must contain '=' because keys[1] is read
                // unconditionally. Later '=' signs are put back into the value, so "p=a=b" stores
                // "a=b".
                var strings = queryString.Split(new[] { '&' });
                var invalidQueryStrings = new List<string>();
                foreach (var stringValue in strings)
                {
                    var keys = stringValue.Split(new[] { '=' });
                    // Keys longer than one character are set aside and, when an "l" key exists,
                    // appended to its location. Example: "a=Link&l=Page.aspx&id=5&mode=x" gives l
                    // "Page.aspx?id=5&mode=x".
                    if (keys[0].Count() > 1)
                    {
                        invalidQueryStrings.Add(stringValue); // handled at the end
                        continue;
                    }
                    RequestKeys[keys[0]] = keys[1];
                    for (var i = 2; i < keys.Length; i++)
                        RequestKeys[keys[0]] += "=" + keys[i];
                }

                if (RequestKeys.ContainsKey("l"))
                {
                    if (invalidQueryStrings.Count > 0)
                    {
                        foreach (var item in invalidQueryStrings)
                        {
                            // '?' is used only while the location has none yet; after that, '&'
                            // joins each further piece.
                            RequestKeys["l"] += (RequestKeys["l"].Contains("?") ? "&" : "?");
                            RequestKeys["l"] += item;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Builds the merged-flow SignInToken from the signed-in LoginToken on top of the company's
        /// System settings, read here with Module "System" rather than Category.
        /// </summary>
        private SignInToken GetSignInToken(LoginToken tokenLogin)
        {
            ParamHandler paramHandler = new ParamHandler(new CredentialToken { Company = LoginSession.Company });
            ParamParam parray = new ParamParam
            {
                Field = ParamParam.Fields.All,
                Query = { Module = "System" }
            };
            DataTable result = paramHandler.Get(parray);
            SignInToken signInToken = Lorrerex.Misc.Extensions.ToToken<SignInToken>(result);
            signInToken.EmpNo = tokenLogin.EmpNo;
            // The payroll user ID, when present, is the login ID; otherwise the employee number
            // is. For payroll sign-ins a profile employee number, when present, replaces EmpNo.
            signInToken.LoginId = string.IsNullOrEmpty(tokenLogin.PayrollEntity.UserId) ? tokenLogin.EmpNo : tokenLogin.PayrollEntity.UserId;
            if (tokenLogin.PayrollLogin == "1")
            {
                if (!string.IsNullOrEmpty(tokenLogin.PayrollEntity.ProfileEmpNo))
                    signInToken.EmpNo = tokenLogin.PayrollEntity.ProfileEmpNo;
            }
            else
                signInToken.EmpNo = tokenLogin.EmpNo;

            signInToken.EmpName = tokenLogin.EmpName;
            signInToken.EmpCompany = tokenLogin.CompanyCode;
            signInToken.CrossCompany = tokenLogin.OCompany;
            signInToken.LogDateTime = tokenLogin.LogDateTime;
            signInToken.Period = tokenLogin.Period;
            signInToken.Year = tokenLogin.Year;
            signInToken.Month = tokenLogin.Month;
            signInToken.Cycle = tokenLogin.Cycle;
            signInToken.Enterprise = tokenLogin.Enterprise;
            signInToken.DateFormat = tokenLogin.DateFormat;
            signInToken.Module = tokenLogin.EApplication;
            // The token's Page becomes the location, and EApplication becomes the module.
            // ConnectionType must be configured for the DbType line.
            signInToken.Location = tokenLogin.Page;
            signInToken.Company = tokenLogin.Company;
            signInToken.WinId = tokenLogin.WinId;
            signInToken.AdInterface = tokenLogin.ADInterface;
            signInToken.P = tokenLogin.P;
            signInToken.DbType = ConfigurationManager.AppSettings["ConnectionType"].ToString();
            signInToken.SolutionName = Request.ApplicationPath.Replace("/", "");
            if (tokenLogin.PayrollLogin == "1") signInToken.LoginMethod = "PayrollLogin";

            return signInToken;
        }

        /// <summary>
        /// Minimal credential for the booking engine, carrying only employee, company and period.
        /// </summary>
        private Lorrerex.WebUtil.Tokens.CredentialToken GetEngineCredentialToken(LoginToken loginToken)
        {
            Lorrerex.WebUtil.Tokens.CredentialToken credentialToken = new Lorrerex.WebUtil.Tokens.CredentialToken
            {
                EmpNo = loginToken.EmpNo,
                Company = loginToken.Company,
                Period = loginToken.Period
            };
            return credentialToken;
        }

        /// <summary>
        /// Builds the shared credential from the finished SignInToken. DbType is set through the
        /// base token type and LoginMethod directly, so the SignInToken must be complete before
        /// this runs.
        /// </summary>
        private CredentialToken GetCredentialToken()
        {
            CredentialToken credentialToken = new CredentialToken
            {
                LoginId = _signInToken.LoginId,
                EmpNo = _signInToken.EmpNo,
                Company = _signInToken.Company,
                Period = _signInToken.Period
            };
            ((Lorrerex.Shared.Tokens.CredentialToken)credentialToken).DbType = _signInToken.DbType;
            credentialToken.LoginMethod = _signInToken.LoginMethod;

            return credentialToken;
        }

        /// <summary>
        /// Reads the "Module" settings with the merged credential, keeps rows whose VALUE1 is 'T',
        /// sorts them by CODE and returns the trimmed codes as a list.
        /// </summary>
        private IEnumerable<String> GetModules()
        {
            ParamHandler paramHandler = new ParamHandler(_credential);
            ParamParam parray = new ParamParam
            {
                Query = { Module = "Module" }
            };
            DataTable result = paramHandler.Get(parray);
            DataView dataView = new DataView(result) { RowFilter = "VALUE1 = 'T'", Sort = "CODE asc" };
            IEnumerable<String> activeModules = dataView.Cast<DataRowView>().Select(view => view["CODE"].ToString().Trim()).ToList();

            if (activeModules.Count() < 1 && !activeModules.Contains(_signInToken.Module)
                && ConfigurationManager.AppSettings["IsStartEApplicationByNewModule"] == "1")
                activeModules = activeModules.Concat(new List<string> { _signInToken.Module });

            return activeModules;
        }

        /// <summary>
        /// For each active module the shared credential's Module is changed and the handler's token
        /// is stored as Session["&lt;code&gt;Token"]; for example "Leave" goes to "LeaveToken". The
        /// credential ends holding the last module.
        /// </summary>
        private void InitModuleToken()
        {
            foreach (String module in _activeModules)
            {
                _credential.Module = module;
                Session[module + "Token"] = _moduleHandler.InitializeToken(_credential);
            }
        }

        /// <summary>
        /// Hands the final redirect to the module handler for the SignInToken's module.
        /// </summary>
        private void RedirectToModule()
        {
            _moduleHandler.ProcessRedirect(_signInToken.Module);
        }
    }
}
