/*
 * Redirects a signed-in user from the landing page according to the sign-in token; with no module
 * set, it returns without redirecting. Checks run in a fixed order: payroll logins go to the
 * module's default page, then a pending password change, then the dashboard setting, and otherwise
 * the default page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Core.Handlers;

namespace Lorrerex.Solution.Web.Base
{
    public class BaseMain : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(SignInToken.Module)) return;
            
            string url;
            if (SignInToken.LoginMethod == "PayrollLogin" || SignInToken.LoginMethod == "AdfServicePayrollLogin")
            {
                url = LoadDefaultPage();
            }
            else if (SignInToken.PwdChange == "1" || SignInToken.PwdChange == "2" || SignInToken.PwdChange == "3")
            {
                // Role and module are encrypted into the query string so ChangePassword.aspx
                // receives them in one parameter.
                var role = SignInToken.IsAdmin ? "admin" : "emp";
                var param = string.Format("role={0}&module={1}", role, SignInToken.Module);
                param = EncryptUtil.AesEncrypt(param);

                url = "~/ChangePassword.aspx?" + param;
            }
            else if (SignInToken.Dashboard == "1" && string.IsNullOrEmpty(SignInToken.Location) && SignInToken.LoginMethod != "PayrollLogin")
            {
                url = "~/Dashboard.aspx";
            }
            else if ((SignInToken.Dashboard == "2" || SignInToken.Dashboard == "3") && string.IsNullOrEmpty(SignInToken.Location) && SignInToken.LoginMethod != "PayrollLogin")
            {
                url = "~/Dashboard2.aspx";
            }
            else
            {
                url = LoadDefaultPage();
            }

            Response.Redirect(url);
        }

        /// <summary>
        /// Virtual, so a derived page can choose a different fallback target.
        /// </summary>
        protected virtual string LoadDefaultPage()
        {
            var handler = new ModuleHandler(Credential, false);
            return handler.LoadDefaultPage(SignInToken.Module);
        }
    }
}
