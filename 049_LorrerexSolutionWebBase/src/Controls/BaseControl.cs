using System.Web;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Web.Base.Controls
{
    /// <summary>
    /// The base of the Solution user controls: the language texts of Lorrerex.Web.Misc.BaseControl and the
    /// signed-in user of the session.
    /// </summary>
    public class BaseControl : Lorrerex.Web.Misc.BaseControl
    {
        protected SignInToken SignInToken
        {
            get { return HttpContext.Current.Session["SignInToken"] as SignInToken; }
        }

        protected CredentialToken Credential
        {
            get { return ((BasePage)Page).Credential; }
        }
    }
}
