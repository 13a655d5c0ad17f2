/*
 * Reads the logged-in user's values from the LoginToken object stored in ASP.NET session state
 * under the key "LoginToken", one string property per value. The class keeps no state of its own,
 * so every read goes back to the current request's session and reflects whatever token the login
 * code last stored there. When no usable token is present, each token-backed getter returns an
 * empty string instead of failing. The last four members forward to Lorrerex.WebUtil.LoginSession,
 * and two of them also write through to it.
 */
namespace Lorrerex.eSolution.Core
{
    using System.Web;
    using Lorrerex.WebUtil;

    /// <summary>
    /// All members are static and each getter reads the session afresh, so nothing is cached. The
    /// code needs a live request with session state enabled: if HttpContext.Current or its Session
    /// is null, the access throws NullReferenceException.
    /// </summary>
    public class LoginSession
    {
        public static string Company
        {
            get
            {
                // The && short-circuits, so ToString is never called on a missing entry. An empty
                // string stored under the key also counts as no token: storing "" makes Company
                // return "". A non-empty value that is not a LoginToken passes both tests and then
                // fails the cast with InvalidCastException. Every token-backed getter below
                // repeats this same guard.
                if ((HttpContext.Current.Session["LoginToken"] != null) && (HttpContext.Current.Session["LoginToken"].ToString() != ""))
                {
                    return ((LoginToken) HttpContext.Current.Session["LoginToken"]).Company;
                }
                return "";
            }
        }

        public static string Domain
        {
            get
            {
                if ((HttpContext.Current.Session["LoginToken"] != null) && (HttpContext.Current.Session["LoginToken"].ToString() != ""))
                {
                    return ((LoginToken) HttpContext.Current.Session["LoginToken"]).Domain;
                }
                return "";
            }
        }

        /// <summary>
        /// Reads the token's own Domain2 field, not a value derived from Domain, so the two can
        /// differ.
        /// </summary>
        public static string Domain2
        {
            get
            {
                if ((HttpContext.Current.Session["LoginToken"] != null) && (HttpContext.Current.Session["LoginToken"].ToString() != ""))
                {
                    return ((LoginToken) HttpContext.Current.Session["LoginToken"]).Domain2;
                }
                return "";
            }
        }

        public static string EmpDepartment
        {
            get
            {
                if ((HttpContext.Current.Session["LoginToken"] != null) && (HttpContext.Current.Session["LoginToken"].ToString() != ""))
                {
                    return ((LoginToken) HttpContext.Current.Session["LoginToken"]).EmpDepartment;
                }
                return "";
            }
        }

        public static string EmpNo
        {
            get
            {
                if ((HttpContext.Current.Session["LoginToken"] != null) && (HttpContext.Current.Session["LoginToken"].ToString() != ""))
                {
                    return ((LoginToken) HttpContext.Current.Session["LoginToken"]).EmpNo;
                }
                return "";
            }
        }

        public static string IsEntry
        {
            get
            {
                if ((HttpContext.Current.Session["LoginToken"] != null) && (HttpContext.Current.Session["LoginToken"].ToString() != ""))
                {
                    return ((LoginToken) HttpContext.Current.Session["LoginToken"]).IsEntry;
                }
                return "";
            }
        }

        /// <summary>
        /// The property name differs from the field it reads: LoginMonth returns the token's Month.
        /// </summary>
        public static string LoginMonth
        {
            get
            {
                if ((HttpContext.Current.Session["LoginToken"] != null) && (HttpContext.Current.Session["LoginToken"].ToString() != ""))
                {
                    return ((LoginToken) HttpContext.Current.Session["LoginToken"]).Month;
                }
                return "";
            }
        }

        /// <summary>
        /// Likewise, LoginYear returns the token's Year field.
        /// </summary>
        public static string LoginYear
        {
            get
            {
                if ((HttpContext.Current.Session["LoginToken"] != null) && (HttpContext.Current.Session["LoginToken"].ToString() != ""))
                {
                    return ((LoginToken) HttpContext.Current.Session["LoginToken"]).Year;
                }
                return "";
            }
        }

        public static string OldLogin
        {
            get
            {
                if ((HttpContext.Current.Session["LoginToken"] != null) && (HttpContext.Current.Session["LoginToken"].ToString() != ""))
                {
                    return ((LoginToken) HttpContext.Current.Session["LoginToken"]).OldLogin;
                }
                return "";
            }
        }

        public static string Period
        {
            get
            {
                if ((HttpContext.Current.Session["LoginToken"] != null) && (HttpContext.Current.Session["LoginToken"].ToString() != ""))
                {
                    return ((LoginToken) HttpContext.Current.Session["LoginToken"]).Period;
                }
                return "";
            }
        }

        /// <summary>
        /// Passes the token's stored string through unchanged, with no encryption or decryption in
        /// this getter.
        /// </summary>
        public static string RijndaelPwdEncrypt
        {
            get
            {
                if ((HttpContext.Current.Session["LoginToken"] != null) && (HttpContext.Current.Session["LoginToken"].ToString() != ""))
                {
                    return ((LoginToken) HttpContext.Current.Session["LoginToken"]).RijndaelPwdEncrypt;
                }
                return "";
            }
        }

        /// <summary>
        /// Gives the empty string rather than null when there is no token, so callers cannot tell
        /// an unset server from a missing login.
        /// </summary>
        public static string SMTPServer
        {
            get
            {
                if ((HttpContext.Current.Session["LoginToken"] != null) && (HttpContext.Current.Session["LoginToken"].ToString() != ""))
                {
                    return ((LoginToken) HttpContext.Current.Session["LoginToken"]).SMTPServer;
                }
                return "";
            }
        }

        public static string Style
        {
            get
            {
                if ((HttpContext.Current.Session["LoginToken"] != null) && (HttpContext.Current.Session["LoginToken"].ToString() != ""))
                {
                    return ((LoginToken) HttpContext.Current.Session["LoginToken"]).Style;
                }
                return "";
            }
        }

        // The same token values as Lorrerex.WebUtil.LoginSession, for the code of this namespace.
        public static string CoVersion { get { return Lorrerex.WebUtil.LoginSession.CoVersion; } }
        /// <summary>
        /// Read-only here, so this class cannot change the forwarded value.
        /// </summary>
        public static string EApplication { get { return Lorrerex.WebUtil.LoginSession.EApplication; } }
        /// <summary>
        /// The setter writes into Lorrerex.WebUtil.LoginSession, so a value set through either
        /// class is seen through both.
        /// </summary>
        public static string IsRijndaelP { get { return Lorrerex.WebUtil.LoginSession.IsRijndaelP; } set { Lorrerex.WebUtil.LoginSession.IsRijndaelP = value; } }
        /// <summary>
        /// Same write-through as IsRijndaelP: setting LastChangePwd here updates the WebUtil value
        /// directly.
        /// </summary>
        public static string LastChangePwd { get { return Lorrerex.WebUtil.LoginSession.LastChangePwd; } set { Lorrerex.WebUtil.LoginSession.LastChangePwd = value; } }
    }
}
