/*
 * Logs the user out. With a sign-in token in session, it records a Logout entry, removes the
 * online-user record when that feature is on, ends the session, blanks the session cookie and
 * redirects according to login method, device or configured sign-out URL. Without a token it only
 * ends the session and goes to SignIn.aspx.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Shared;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Web.Misc.Utils;
namespace Lorrerex.Solution.Web.Base
{
    public class BaseLogout : System.Web.UI.Page
    {
        /// <summary>
        /// Reads the session cookie name from web.config's sessionState section, falling back to
        /// ASP.NET's default name. Page_Load overwrites that cookie with an empty value.
        /// </summary>
        public string CookieName
        {
            get
            {
                System.Configuration.Configuration config = WebConfigurationManager.OpenWebConfiguration("~/web.config");
                SessionStateSection section = (SessionStateSection)config.GetSection("system.web/sessionState");
                string cookieName = !string.IsNullOrEmpty(section.CookieName) ? section.CookieName : "ASP.NET_SessionId";

                return cookieName;
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            SignInToken signInToken = Session["SignInToken"] as SignInToken;
            if (signInToken != null)
            {
                string company = signInToken.Company;
                string period = signInToken.Period;
                string loginId = signInToken.LoginId;
                string userId = signInToken.UserId;
                string empNo = signInToken.EmpNo;
                string isPda = signInToken.P;
                string isMobile = signInToken.Mobile;
                // The token's own sign-out URL takes priority over the SignOutUrl setting.
                string signOutUrl = !string.IsNullOrEmpty(signInToken.SignoutUrl) ? signInToken.SignoutUrl : ConfigUtil.Key("SignOutUrl");
                string mobileSignOutUrl = signInToken.MobileSignoutUrl;
                string sessionID = HttpContext.Current.Session.SessionID;

                BaseHandler baseHandler = new BaseHandler(new CredentialToken
                {
                    LoginId = loginId,
                    EmpNo = empNo,
                    Company = company,
                    Period = period
                });

                LocationEntity le = new LocationEntity
                {
                    LoginId = loginId,
                    EmpNo = empNo,
                    Module = "System",
                    Ip = Request.ServerVariables["REMOTE_ADDR"],
                    Result = "Success",
                    Action = "Logout",
                    Location = "Logout Page",
                    Date = DateTime.Now,
                    Time = System.DateTime.Now.ToString("HH:mm").ToTime()
                };
                baseHandler.Insert(le);

                // OnlineUser set to 1 or 2 enables online-user tracking. The record lives in the
                // SqlDatabase setting's database for SQL connections, and otherwise in a database
                // named after the company.
                if (ConfigUtil.Key("OnlineUser") == "1" || ConfigUtil.Key("OnlineUser") == "2")
                {
                    string database = ConfigUtil.Key("ConnectionType") == "SQL" ? ConfigUtil.Key("SqlDatabase") : company;
                    new OnlineUserUtil(database, "").RemoveUser(loginId, sessionID);
                }

                bool masterUser = signInToken.PayrollToken.IsMasterUser;
                Session.Clear();
                Session.Abandon();
                // Replacing the session cookie with an empty one stops the browser from sending
                // the abandoned session ID back.
                Response.Cookies.Add(new HttpCookie(CookieName, ""));

                // Redirect priority: PayrollLogin users go to EntSignIn.aspx, with the company
                // added unless they are a master user. Mobile users go to their sign-out URL or to
                // m/Signin.aspx. Others go to the sign-out URL, and Close.aspx is the last resort.
                if (signInToken.LoginMethod == "PayrollLogin")
                {
                    if (masterUser)
                        Response.Redirect("/" + PathUtil.GetSolutionName() + "/EntSignIn.aspx");
                    else
                        Response.Redirect("/" + PathUtil.GetSolutionName() + "/EntSignIn.aspx?c=" + company);
                }
                else if (isMobile == "1")
                {
                    if (mobileSignOutUrl != "")
                        Response.Redirect(mobileSignOutUrl);
                    string value = ConfigUtil.Key("HideCompanyDropDownList");
                    if (!string.IsNullOrEmpty(value))
                        Response.Redirect("m/Signin.aspx?c=" + company);
                    else
                        Response.Redirect("m/Signin.aspx");
                }
                else if (signOutUrl != "")
                {
                    Response.Redirect(signOutUrl);
                }
                else
                {
                    Response.Redirect("/" + PathUtil.GetSolutionName() + "/Close.aspx?c=" + company, true);
                }
            }
            else
            {
                Session.Clear();
                Session.Abandon();
                Response.Cookies.Add(new HttpCookie(CookieName, ""));
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/SignIn.aspx");
            }
        }

        protected HtmlForm Form1;
    }
}
