/*
 * Base user control that rebuilds the signed-in user's context from ASP.NET session state.
 * SignInToken and ClaimToken read and write Session directly. Credential is built once per control
 * instance from the sign-in token and is null when no one is signed in. Each read reapplies
 * module, role and login method, so a ViewState override takes effect at once. Location finds the
 * current page's menu caption in the module's menu XML. RequestKeys parses the query string, which
 * may be AES-encrypted, into key/value pairs.
 */
namespace Lorrerex.Solution.Claim.Web.Base.Controls
{
    #region using

    using System;
    using System.Data;
    using System.Linq;
    using System.Web.UI;

    using Lorrerex.DbUtil;
    using Lorrerex.Misc;
    using Lorrerex.Misc.Utils;
    using static Lorrerex.Shared.Resource;
    using Lorrerex.Solution.Claim.Business.Handlers;
    using Lorrerex.Solution.Claim.Core.Tokens;
    using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
    using Lorrerex.Solution.Shared.Tokens;
    using Lorrerex.Web.Misc.Utils;
    using Lorrerex.Web.Controls;

    using System.IO;



    using Lorrerex.Solution.Claim.Core.Utils;

    using System.Web;

    #endregion using

    #region Class BaseControlBagePage : UserControl

    public class BaseControlBagePage : UserControl
    {

        #region Fields

        private BaseHandler _handler;
        private CredentialToken _credential;

        #endregion Fields

        #region Properties

        #region Handler


        /// <summary>
        /// Created on first use from Credential and ClaimToken, then reused for the life of this
        /// control instance.
        /// </summary>
        protected BaseHandler Handler
        {
            get { return this._handler ?? (this._handler = new BaseHandler(this.Credential, this.ClaimToken)); }
        }

        #endregion Handler


        #region SignInToken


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

        #endregion SignInToken


        #region Credential


        protected virtual CredentialToken Credential
        {
            get
            {
                if (this.SignInToken == null)
                {
                    return null;
                }

                // Company, login, employee, period, database type, location and solution name are
                // copied only on the first read. After that they keep their values even if the
                // session's sign-in token changes.
                if (this._credential == null)
                {
                    var credential = new CredentialToken
                                     {
                                         Company = this.SignInToken.Company,
                                         LoginId = this.SignInToken.LoginId,
                                         EmpNo = this.SignInToken.EmpNo,
                                         EmpName = this.SignInToken.EmpName,
                                         Period = this.SignInToken.Period
                                     };
                    ((Lorrerex.Shared.Tokens.CredentialToken)credential).DbType = this.SignInToken.DbType;
                    credential.Location = this.Location;
                    credential.SolutionName = this.SignInToken.SolutionName;
                    // Falls back to "En" when the sign-in token has no language.
                    credential.Language = !string.IsNullOrEmpty(this.SignInToken.Language) ? this.SignInToken.Language : "En";
                    this._credential = credential;
                }

                // This runs on every read and sets Module, Role and LoginMethod on the cached
                // token. A role or module later stored in ViewState therefore replaces the sign-in
                // values.
                return this._credential
                                       .Do(_ =>
                                           {
                                               _.Module = this.Module;
                                               _.Role = this.Role;
                                               _.LoginMethod = this.SignInToken.LoginMethod;
                                           });
            }
        }

        #endregion Credential


        #region Role

        /// <summary>
        /// Gets Role.
        /// </summary>
        private string Role
        {
            get
            {
                string role = this.SignInToken.Role;
                // A role stored in this control's ViewState takes precedence over the one from the
                // sign-in token.
                if (this.ViewState["role"] != null )role = this.ViewState["role"].ToString();
                return role;
            }
        }

        #endregion Role


        #region Module

        /// <summary>
        /// Gets Module.
        /// </summary>
        private string Module
        {
            get
            {
                string module = this.SignInToken.Module;
                // A module stored in ViewState takes precedence over the sign-in module.
                if (this.ViewState["module"] != null) module= this.ViewState["module"].ToString();
                return module;
            }
        }

        #endregion Module


        #region Location


        protected string Location
        {
            get
            {
                var result = string.Empty;

                // Reads ~/Menu/menu_<module>.xml, for example menu_HR.xml for module HR. It finds
                // the Role_Id whose Type matches the user's role, ignoring case, then returns the
                // ItemName of the first menu item for that role whose path appears in the raw URL.
                Func<string> getMenuCaption = delegate
                {
                    try
                    {
                        var rawUrl = this.Request.RawUrl;
                        var url = "menu_" + this.SignInToken.Module + ".xml";
                        var sub = System.IO.Path.Combine(this.MapPath("~/Menu"), url);

                        if (!string.IsNullOrEmpty(sub))
                        {
                            using (var ds = new DataSet())
                            {
                                ds.ReadXml(sub);
                                var rtable = ds.Tables["Role"];
                                var mtable = ds.Tables["MenuItem"];

                                var query = from m in rtable.AsEnumerable()
                                            where
                                                m.Field<string>("Type").Equals(
                                                    this.SignInToken.Role,
                                                    StringComparison.CurrentCultureIgnoreCase)
                                            select m.Field<int>("Role_Id");

                                var count = query.FirstOrDefault();

                                // No matching role, or a role whose id is 0, gives an empty
                                // caption.
                                if (count == 0)
                                    return result;


                                Boolean pageName = ds.Tables["MenuItem"].Columns.Contains("PageName");

                                foreach (DataRow dr in mtable.Rows)
                                {
                                    if (Extensions.ToInt(dr["Role_Id"]) != count)
                                        continue;

                                    // Only the part before '?' is compared. When the MenuItem
                                    // table has a PageName column, that column replaces ItemUrl.
                                    // Item "claim/list.aspx?x=1" matches a raw URL containing
                                    // "claim/list.aspx".
                                    var item = Extensions.ToTrim(dr["ItemUrl"]).Split('?');

                                    if (pageName)
                                    {
                                        item = Extensions.ToTrim(dr["PageName"]).Split('?');
                                    }

                                    if (item.Length == 0 || !rawUrl.Contains(item[0])) continue;
                                    result = Extensions.ToTrim(dr["ItemName"]);
                                    break;
                                }
                            }
                        }

                    }
                    catch (Exception)
                    {
                        // ignored
                    }

                    // Any failure, such as a missing file or table, is swallowed, and the result
                    // so far is returned, which is empty.
                    return result;
                };

                return getMenuCaption();
            }
        }

        #endregion Location


        #region ClaimToken


        public ClaimToken ClaimToken
        {
            get
            {
                // Returns null when the session holds no claim token. Callers that read its
                // members directly need one stored first.
                if (HttpContext.Current.Session["ClaimToken"] != null)
                {
                    return (ClaimToken)HttpContext.Current.Session["ClaimToken"];
                }
                else return null;
            }
            set { HttpContext.Current.Session["ClaimToken"] = value; }
        }

        #endregion ClaimToken


        #region RequestKeys


        protected RequestUtil RequestKeys
        {
            get
            {
                // A new parsed copy is built on every read, so values written into it do not
                // persist.
                var request = new RequestUtil();
                string queryString = Request.QueryString.ToString();
                if (!string.IsNullOrEmpty(queryString))
                {
                    // Restores escaped '/' and '=' so a Base64 ciphertext can be recognised.
                    // Base64 input is AES-decrypted before it is split.
                    queryString = queryString.Replace("%2f", "/");
                    string unescaped = queryString.Replace("%3d", "=");
                    bool encrypted = StrUtil.IsBase64String(unescaped);
                    if (encrypted) queryString = EncryptUtil.AesDecrypt(unescaped);
                    // Pairs are split on '&' and then '='. "a=1&b" gives a="1" and b="". Only the
                    // text between the first and second '=' is kept, so "k=x=y" gives k="x".
                    string[] keys = queryString.Split('&');
                    for (int i = 0; i < keys.Length; i++)
                    {
                        string[] pair = keys[i].Split('=');
                        request[pair[0]] = pair.Length > 1 ? (encrypted ? pair[1] : pair[1].Replace("%3d", "=")) : string.Empty;
                    }
                }

                return request;
            }
        }

        #endregion RequestKeys


        #endregion Properties

    }

    #endregion Class BaseControlBagePage : UserControl
}
