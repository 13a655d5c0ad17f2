/*
 * Fixes the module to "System" and clears the role before the base page initialises.
 */
using System;

namespace Lorrerex.Solution.Web.Base.Core
{
    public class BasePage : Lorrerex.Solution.Web.Base.BasePage
    {
        protected override void OnInit(EventArgs e)
        {
            SignInToken.Module = "System";
            SignInToken.Role = "";
            base.OnInit(e);
        }
    }
}
