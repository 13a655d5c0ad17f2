/*
 * Base class for mobile pages that turns the query string into RequestKeys and the session's
 * sign-in token into a per-page credential. OnPreInit runs GetRequestKeys first, decrypting a
 * Base64 query and splitting it into keys. OnInit then sends visitors without a sign-in token to
 * the sign-in page and copies the role and module keys into that token. Credential, AuthToken and
 * SignInToken all read the same session entry, which SetCurrentModule also updates from client
 * script. Prompt and SetApprovalStatus are page helpers that emit script and label markup.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;

using Lorrerex.Data;
using Lorrerex.Misc.Utils;
using Lorrerex.Web.Misc.Utils;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Web.Base
{
    public class MobileBasePage : Page
    {
        /// <summary>
        /// Built once per page instance by Credential and reused after that.
        /// </summary>
        private CredentialToken _credential;

        protected SignInToken SignInToken
        {
            get { return Session["SignInToken"] as SignInToken; }
            set { HttpContext.Current.Session["SignInToken"] = value; }
        }

        protected virtual CredentialToken Credential
        {
            get
            {
                // Throws rather than redirecting, so a page that reads Credential after the
                // session has expired fails with this message.
                if (SignInToken == null) throw new Exception("Session timeout.");
                // On first use only, copies the session token's fields and the caller's
                // REMOTE_ADDR into a new token. Later reads return that same object even if the
                // session token has changed since.
                return _credential ?? (_credential = new CredentialToken
                {
                    Company = SignInToken.Company,
                    LoginId = SignInToken.LoginId,
                    EmpNo = SignInToken.EmpNo,
                    EmpName = SignInToken.EmpName,
                    EmpField = SignInToken.EmpField,
                    Role = SignInToken.Role,
                    Period = SignInToken.Period,
                    Module = SignInToken.Module,
                    DbType = SignInToken.DbType,
                    Ip = Request.ServerVariables["REMOTE_ADDR"],
                    SolutionName = SignInToken.SolutionName,
                    Language = SignInToken.Language
                });
            }
        }

        protected string EmpNo
        {
            // Comes from the parsed query key emp, not from the sign-in token.
            get { return RequestKeys["emp"]; }
        }

        protected string AuthToken
        {
            get
            {
                // Joins six token fields with commas; reading this without a sign-in token throws
                // a NullReferenceException.
                return string.Format("{0},{1},{2},{3},{4},{5}",
                    SignInToken.Company, SignInToken.LoginId, SignInToken.EmpNo, SignInToken.Role, SignInToken.Period, SignInToken.Module);
            }
        }

        protected RequestUtil RequestKeys = new RequestUtil();

        protected override void OnPreInit(EventArgs e)
        {
            // Keys are parsed before base.OnPreInit so they exist for OnInit and every later
            // stage.
            GetRequestKeys(); base.OnPreInit(e);
        }
        protected override void OnInit(EventArgs e)
        {
            if (Context != null )
            {
                if (SignInToken == null)
                {
                    // Redirect with only a URL ends the response, so the lines below run only for
                    // a signed-in user.
                    Response.Redirect("~/m/SignIn.aspx");
                }

                //Request Keys: the role is taken from the encrypted query the menus and pages send; a plain one reads as the session's
                if (!string.IsNullOrEmpty(RequestKeys["role"]) && !EncryptUtil.Verify(Request.QueryString.ToString()))
                    RequestKeys["role"] = SignInToken.Role ?? string.Empty;
                else if (!string.IsNullOrEmpty(RequestKeys["role"]))
                    SignInToken.Role = RequestKeys["role"];

                // A module key overwrites the session token's module for this request and later
                // ones.
                if (!string.IsNullOrEmpty(RequestKeys["module"]))
                    SignInToken.Module = RequestKeys["module"];
            }
            base.OnInit(e);
        }

        [System.Web.Services.WebMethod(EnableSession = true)]
        public static int SetCurrentModule(string module)
        {
            var credential = HttpContext.Current.Session["SignInToken"] as SignInToken;
            if (credential != null)
            {
                credential.Module = module;
                HttpContext.Current.Session["SignInToken"] = credential;
            }

            // Returns 1 whether or not a token was in session.
            return 1;
        }

        protected void GetRequestKeys()
        {
            string strSignIn = Request.QueryString.ToString();
            if (!string.IsNullOrEmpty(strSignIn))
            {
                // Only a Base64 query is decrypted; a non-empty PageActiveTime setting selects
                // AesUrlDecrypt, otherwise AesDecrypt is used.
                if (EncryptUtil.IsBase64String(strSignIn))
                    strSignIn = !string.IsNullOrEmpty(ConfigUtil.Key("PageActiveTime")) ? EncryptUtil.AesUrlDecrypt(strSignIn) : EncryptUtil.AesDecrypt(strSignIn);

                #region is m
                // Set when any '&'-separated piece has no '=', meaning a value itself contained
                // '&'.
                bool flag = false;
                var arrayForCheck = strSignIn.Split('&');
                foreach (var item in arrayForCheck)
                {
                    if (!item.Contains('='))
                    {
                        flag = true;
                        break;
                    }
                }

                if (flag)
                {
                    var temp = true;
                    var s = string.Empty;
                    // Scans backwards: until an '=' is met, each '&' belongs to a value and
                    // becomes -n-, while the '&' before a key is kept. For a=1&b=x&y the result is
                    // a=1&b=x-n-y.
                    for (int j = strSignIn.Length - 1; j >= 0; j--)
                    {
                        if (temp && strSignIn[j] == '&')
                        {
                            s = "-n-" + s;
                            continue;
                        }

                        if (strSignIn[j] == '=')
                        {
                            temp = false;
                        }
                        else if (strSignIn[j] == '&')
                        {
                            temp = true;
                        }

                        s = strSignIn[j] + "" + s;
                    }

                    strSignIn = s;
                }
                #endregion

                var arraySignIn = strSignIn.Split('&');
                foreach (var item in arraySignIn)
                {
                    var itemarray = item.Split('=');
                    // Restores the encoded '&', so b reads x&y; any further '=' pieces are joined
                    // back onto the value below.
                    RequestKeys[itemarray[0]] = itemarray[1].Replace("-n-", "&");

                    for (int i = 2; i < itemarray.Length; i++)
                    {
                        RequestKeys[itemarray[0]] += ("=" + itemarray[i]);
                    }
                }
            }
        }

        #region Public Function
        public void Prompt(string message, string url = null)
        {
            // Backslash is escaped first so the escapes added after it are not doubled, which
            // keeps the message a valid single-quoted JavaScript string.
            message = message.Replace("\\", "\\\\").Replace("\r\n", "\n").Replace("\n", "\\n").Replace("\t", "\\t").Replace("\"", "\\\"").Replace("'", "\\'");
            // The fixed key means only the first Prompt call on a page registers its script.
            ClientScript.RegisterStartupScript(typeof(Page), "PromptMessage", "<script>PromptMessage('" + message + "','" + url + "');</script>");
        }

        /// <summary>
        /// 将各种类型的审批状态转换,带格式
        /// </summary>
        public string SetApprovalStatus(string status)
        {
            // Unknown codes, including null, are returned unchanged.
            switch (status)
            {
                case "P":
                    return "<span class='label label-warning pull-right'>Pending</span>";
                case "A":
                    return "<span class='label label-success pull-right'>Approved</span>";
                case "R":
                    return "<span class='label label-danger pull-right'>Rejected</span>";
                case "W":
                    return "<span class='label label-default pull-right'>Withdraw</span>";
                case "C":
                    return "<span class='label label-default pull-right'>Cancel</span>";
                default:
                    return status;
            }
        }
        #endregion End Public Function
    }
}
