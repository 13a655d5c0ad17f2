/*
 * Base user control that gives pages session-backed sign-in and claim tokens, a credential built
 * from them, the menu name of the current page, and the query-string parameters as a key
 * collection. Handler is built from Credential and ClaimToken on first access and then reused for
 * the control's lifetime. Credential in turn reads SignInToken, Location and the ViewState role
 * and module overrides, so the session must hold a SignInToken before any of these members are
 * used.
 */
using System;
using System.Linq;
using System.Web.UI;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Shared.Tokens;
using System.Web;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Web.Misc.Utils;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using System.IO;
using System.Data;
namespace Lorrerex.Solution.Claim.Web.Controls
{
    public class ControlBagePage : UserControl
    {
        private BaseHandler _handler;
        /// <summary>
        /// The handler gets the Credential and ClaimToken values current at its first access, and
        /// that same instance is returned afterwards.
        /// </summary>
        protected BaseHandler Handler => _handler ?? (_handler = new BaseHandler(Credential, ClaimToken));

        protected SignInToken SignInToken {
            get { return HttpContext.Current.Session["SignInToken"] as SignInToken; }
            set { HttpContext.Current.Session["SignInToken"] = value; }
        }
        private CredentialToken _credential;
        protected virtual CredentialToken Credential {
            get {
                // With no SignInToken in the session the credential is null, so Handler is then
                // built with a null credential.
                if (SignInToken == null) return null;
                // The identity fields and Location are copied only when the credential is first
                // built. Module, Role and LoginMethod are reassigned on every access, so later
                // ViewState overrides still take effect. Language falls back to "En" when the
                // token's value is null or empty.
                var credential = _credential ?? (_credential = new CredentialToken {
                    Company = SignInToken.Company,
                    LoginId = SignInToken.LoginId,
                    EmpNo = SignInToken.EmpNo,
                    EmpName = SignInToken.EmpName,
                    Period = SignInToken.Period,
                    DbType = SignInToken.DbType,
                    Location = Location,
                    SolutionName = SignInToken.SolutionName,
                    Language = !String.IsNullOrEmpty(SignInToken.Language) ? SignInToken.Language : "En",
                });
                credential.Module = Module;
                credential.Role = Role;
                credential.LoginMethod = SignInToken.LoginMethod;
                return credential;
            }
        }
        private String Role {
            get {
                var role = SignInToken.Role;
                // A "role" value stored in ViewState takes precedence over the role in the sign-in
                // token.
                if (ViewState["role"] != null) role = ViewState["role"].ToString();
                return role;
            }
        }
        private String Module
        {
            get
            {
                var module = SignInToken.Module;
                // A "module" value stored in ViewState takes precedence over the module in the
                // sign-in token.
                if (ViewState["module"] != null) module = ViewState["module"].ToString();
                return module;
            }
        }

        /// <summary>
        /// Looks up the current page in ~/Menu/menu_&lt;module&gt;.xml, using the token's module
        /// and role rather than the ViewState overrides. Any exception, such as a missing file or
        /// table, leaves the result empty.
        /// </summary>
        protected String Location {
            get {
                var locVal = String.Empty;
                try
                {
                    if (Request == null) return "";
                    var locUrl = Request.RawUrl;
                    var fileName = "menu_" + SignInToken.Module + ".xml";
                    var loc = Path.Combine(MapPath("~/Menu"), fileName);
                    if (!String.IsNullOrEmpty(loc))
                    {
                        using (var ds = new DataSet())
                        {
                            ds.ReadXml(loc);
                            var dtRoles = ds.Tables["Role"];
                            var dtMenus = ds.Tables["MenuItem"];
                            var roleId = dtRoles.AsEnumerable()
                                .Where(m => m.Field<string>("Type").Equals(SignInToken.Role,
                                    StringComparison.CurrentCultureIgnoreCase))
                                .Select(m => m.Field<int>("Role_Id")).FirstOrDefault();
                            // FirstOrDefault yields 0 when no Role row's Type matches the
                            // signed-in role, so no location is found.
                            if (roleId == 0)
                            {
                                return locVal;
                            }
                            // When MenuItem rows have a PageName column, it replaces ItemUrl as
                            // the value matched against the URL.
                            var menuFilename = ds.Tables["MenuItem"].Columns.Contains("PageName");
                            foreach (DataRow menu in dtMenus.Rows)
                            {
                                if (menu["Role_Id"].ToInt() == roleId)
                                {
                                    var menuArrs = menu["ItemUrl"].ToTrim().Split('?');
                                    if (menuFilename)
                                    {
                                        menuArrs = menu["PageName"].ToTrim().Split('?');
                                    }
                                        
                                    // Only the part before '?' is compared: for example, an
                                    // ItemUrl of "Claim/List.aspx?id=1" matches a raw URL of
                                    // "/Claim/List.aspx?x=2". The first matching row wins.
                                    if (menuArrs.Length > 0 && locUrl.Contains(menuArrs[0]))
                                    {
                                        locVal = menu["ItemName"].ToTrim();
                                        break;                                        
                                    }
                                }
                            }
                        }

                    }
                }
                catch(Exception)
                {
                    
                }    
                return locVal;
            }
        }
        public ClaimToken ClaimToken {
            get
            {
                // Returns null when the session holds no claim token.
                if (HttpContext.Current.Session["ClaimToken"] != null)
                    return (ClaimToken)HttpContext.Current.Session["ClaimToken"];
                return null;
            }
            set
            {
                HttpContext.Current.Session["ClaimToken"] = value;
            }
        }

        protected RequestUtil RequestKeys {
            get
            {
                // A new collection is parsed on every access. A Base64 query string is decrypted
                // first, using AesUrlDecrypt when the PageActiveTime setting is non-empty and
                // AesDecrypt otherwise.
                var keys = new RequestUtil();
                String reqKey = Request.QueryString.ToString();
                if (!String.IsNullOrEmpty(reqKey))
                {
                    if (EncryptUtil.IsBase64String(reqKey))
                        reqKey = !String.IsNullOrEmpty(ConfigUtil.Key("PageActiveTime")) ? EncryptUtil.AesUrlDecrypt(reqKey) : EncryptUtil.AesDecrypt(reqKey);
                    
                    // A segment without '=' means some value contains a literal '&'.
                    var flag = false;
                    var pairs = reqKey.Split('&');
                    foreach (var pair in pairs)
                    {
                        if (!pair.Contains("="))
                        {
                            flag = true;
                            break;
                        }
                    }
                    if (flag)
                    {
                        var flags = true;
                        var s = string.Empty;
                        // The loop scans right to left and turns each '&' met before the next '='
                        // into "-n-". For example, "a=x&y&b=z" becomes "a=x-n-y&b=z".
                        for (var i = reqKey.Length - 1; i >= 0; i--)
                        {
                            if (flags && reqKey[i] == '&')
                            {
                                s = "-n-" + s;
                                continue;
                            }
                            if (reqKey[i] == '=')
                                flags = false;
                            else if (reqKey[i] == '&')
                                flags = true;
                            s = reqKey[i] + s;
                        }
                        reqKey = s;
                    }
                    var strs = reqKey.Split('&');
                    foreach (var str2 in strs)
                    {
                        var strs3 = str2.Split('=');
                        // The "-n-" marker is turned back into '&', and any further '=' segments
                        // are rejoined, so "k=a=b" stores "a=b" under k.
                        keys[strs3[0]] = strs3[1].Replace("-n-", "&");
                        for (var s = 2; s < strs3.Length; s++)
                            keys[strs3[0]] = keys[strs3[0]] + "=" + strs3[s];
                    }
                }
                return keys;
            }
        }
    }
}
