/*
 * Ends a user's web session and sends the browser on to the next page. Mobile user agents are sent
 * to the mobile login first. When a SignInToken is in session, the logout is logged and the user
 * is removed from the online list, then the session is cleared. Values read from the token
 * beforehand choose the exit page. Without a token, the session is cleared and configuration picks
 * the sign-in page.
 */
using System;
using System.Web;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Web.Misc.Utils;
using OnlineUtil = Lorrerex.WebUtil.OnlineUtil;
using Lorrerex.Solution.Web.Misc.Utils;

namespace Lorrerex.Solution.Web
{
    public partial class Logout : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Response.Redirect with true ends the request, so mobile users leave before any
            // logging or session clearing below.
            CheckUserAgent();

            var objSessionCheck = Session["SignInToken"] as SignInToken;
            if (objSessionCheck != null)
            {
                // Log
                string kindOfCompany = objSessionCheck.Company;
                // Every token value and the SessionID are copied out here because Session.Clear
                // and Abandon below discard them.
                string empPeriod = objSessionCheck.Period;
                string login = objSessionCheck.EmpNo;
                string p = objSessionCheck.P;
                string oldLogin = objSessionCheck.OldLogin;
                string logoutUrl = objSessionCheck.LogoutUrl;
                string currSessionId = HttpContext.Current.Session.SessionID;

                var mailHandler = new MailLogHandler(new CredentialToken { EmpNo = login, Company = kindOfCompany, Period = empPeriod });
                mailHandler.Insert("System", login, "Logout Page", "Logout", "Success", Request.ServerVariables["REMOTE_ADDR"]);

                var onlineUtil = new OnlineUtil();
                onlineUtil.RemoveUser(login, currSessionId);

                Session.Clear();
                Session.Abandon();

                // The exit page is chosen in this order: token OldLogin "1", then any LogoutUrl
                // other than an empty string, then the OldLogin config key "TRUE", and otherwise
                // Close.aspx.
                if (oldLogin == "1")
                    Response.Redirect("/" + PathUtil.GetSolutionName() + "/Exit.aspx?emp_no=" + login + "&p=" + p + "&period=" + empPeriod + "&cycle=E&company=" + kindOfCompany);
                else if (logoutUrl != "")
                    Response.Redirect(logoutUrl);
                else
                {
                    if (ConfigUtil.Key("OldLogin") == "TRUE")
                        Response.Redirect("/" + PathUtil.GetSolutionName() + "/Exit.aspx?emp_no=" + login + "&p=" + p + "&period=" + empPeriod + "&cycle=E&company=" + kindOfCompany);
                    else
                        Response.Redirect("/" + PathUtil.GetSolutionName() + "/Close.aspx?company=" + kindOfCompany, true);
                }
            }
            else
            {
                // Only Clear is called on this path, with no Abandon, before redirecting to a
                // sign-in page picked by the OldLogin key.
                Session.Clear();
                if (ConfigUtil.Key("OldLogin") == "TRUE")
                    Response.Redirect("/" + PathUtil.GetSolutionName() + "/ehr.html");
                else
                    Response.Redirect("/" + PathUtil.GetSolutionName() + "/SignIn.aspx");
            }
        }

        private void CheckUserAgent()
        {
            if (MobileUtil.IsMobileUserAgent)
            {
                Response.Redirect("m/Login.aspx", true);
            }
        }
    }
}
