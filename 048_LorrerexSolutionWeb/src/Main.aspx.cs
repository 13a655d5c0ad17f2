/*
 * Redirects a signed-in user to a password change page or to the default page of the current
 * module.
 */
using System;
using Lorrerex.Solution.Web.Base;
using Lorrerex.Solution.Web.Core.Handlers;

namespace Lorrerex.Solution.Web
{
    public partial class Main : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // With no current module, nothing is redirected and the page renders as is.
            if (string.IsNullOrEmpty(SignInToken.CurrentModule))
                return;

            string destUrl;
            // ChangePwd "1", "2" or "3" forces the change password page, with role admin or emp
            // taken from IsAdmin.
            if (SignInToken.ChangePwd == "1" || SignInToken.ChangePwd == "2" || SignInToken.ChangePwd == "3") // Expired / First Login
            {
                destUrl = "~/ChangePassword.aspx?role=" + (SignInToken.IsAdmin ? "admin" : "emp");
            }
            else
            {
                var moduleHandler = new ModuleHandler(Credential);
                destUrl = moduleHandler.LoadDefaultPage(SignInToken.CurrentModule);
            }
            
            Response.Redirect(destUrl);
        }
    }
}
