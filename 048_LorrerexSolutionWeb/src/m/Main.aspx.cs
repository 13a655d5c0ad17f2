/*
 * Picks where a signed-in mobile user lands and redirects there; it does nothing if the token has
 * no module. A PwdChange of "1", "2" or "3" forces the emp role and the change-password page.
 * After that comes the token's MobileDefaultPage, then the module's mobile page when a Location is
 * set, and finally Home.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Base;

namespace Lorrerex.Solution.Web.m
{
	public partial class Main : BasePage
	{
		protected void Page_Load(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty(SignInToken.Module)) return;
			string page;
            if (SignInToken.PwdChange == "1" || SignInToken.PwdChange == "2" || SignInToken.PwdChange == "3")
			{
				// The role is overwritten on the token before redirecting, so the change-password
				// page runs with the emp role whatever the user had.
				SignInToken.Role = "emp";
				page = "~/m/ChangePassword.aspx";
			}
            else if (!string.IsNullOrEmpty(SignInToken.MobileDefaultPage))
            {
                page = SignInToken.MobileDefaultPage;
            }
			else
			{
                if (!string.IsNullOrEmpty(SignInToken.Location))
                {
                    ModuleHandler handler = new ModuleHandler(Credential, false);
                    page = handler.LoadMobilePage(SignInToken.Module);
                }
                else
                {
                    page = "~/m/Home.aspx";
                }
			}

			Response.Redirect(page);
		}
	}
}
