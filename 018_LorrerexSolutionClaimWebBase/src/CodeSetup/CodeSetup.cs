/*
 * Extends BaseCodeSetup with two properties that read and write the sign-in and claim tokens in
 * the current HTTP session, so pages built on it share the same per-user tokens.
 */
using System.Web;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Shared.CodeSetup;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Web.Base.CodeSetup
{
    public class CodeSetup : BaseCodeSetup
    {
        protected SignInToken SignInToken
        {
            // The as-cast returns null when the key is absent or holds another type.
            get { return HttpContext.Current.Session["SignInToken"] as SignInToken; }
            set { HttpContext.Current.Session["SignInToken"] = value; }
        }

        protected ClaimToken ClaimToken
        {
            get
            {
                if (HttpContext.Current.Session["ClaimToken"] != null)
                {
                    return (ClaimToken)HttpContext.Current.Session["ClaimToken"];
                }

                return null;
            }
            set { HttpContext.Current.Session["ClaimToken"] = value; }
        }
    }
}
