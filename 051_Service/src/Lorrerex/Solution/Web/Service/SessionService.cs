/*
 * Stores a sign-in token, deserialized from JSON, in the current ASP.NET session under the key
 * SignInToken.
 */
using System;
using System.Web.Script.Serialization;
using System.Web;

using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Web.Service
{
    public class SessionService : ISession
    {
        /// <summary>
        /// Reading gives null when the key is absent or holds another type.
        /// </summary>
        protected SignInToken SignInToken
        {
            get
            {
                return HttpContext.Current.Session["SignInToken"] as SignInToken;
            }
            set
            {
                HttpContext.Current.Session["SignInToken"] = value;
            }
        }

        /// <summary>
        /// Returns "1" on success, or the exception message on failure, in which case the stored
        /// token is left unchanged.
        /// </summary>
        public string SetSignInToken(string json)
        {
            try
            {
                this.SignInToken = new JavaScriptSerializer().Deserialize<SignInToken>(json);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }

            return "1";
        }
    }
}
