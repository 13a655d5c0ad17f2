using System;
using System.Web;
using System.Web.UI;
using Lorrerex.Misc.Utils;
using Lorrerex.Web.Misc.Utils;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Web.Base
{
    /// <summary>
    /// The base of every signed-in Solution page: the session's sign-in token, the credential made
    /// from it, the keys of the (encrypted) query string, and the token of the current module.
    /// </summary>
    public class BasePage : Page
    {
        private CredentialToken _credential;
        private Lorrerex.Solution.Shared.Handlers.BaseHandler _baseHandler;

        public SignInToken SignInToken
        {
            get { return HttpContext.Current.Session["SignInToken"] as SignInToken; }
            set { HttpContext.Current.Session["SignInToken"] = value; }
        }

        public virtual CredentialToken Credential
        {
            get
            {
                if (SignInToken == null) throw new Exception("Session timeout.");
                if (_credential != null) return _credential;
                _credential = new CredentialToken
                {
                    Company = SignInToken.Company,
                    LoginId = SignInToken.LoginId,
                    EmpNo = SignInToken.EmpNo,
                    EmpName = SignInToken.EmpName,
                    EmpField = SignInToken.EmpField,
                    Role = SignInToken.Role,
                    Period = SignInToken.Period,
                    Module = SignInToken.Module,
                    Location = SignInToken.Location,
                    Ip = Request.ServerVariables["REMOTE_ADDR"],
                    LoginMethod = SignInToken.LoginMethod,
                    SolutionName = SignInToken.SolutionName,
                    Language = !string.IsNullOrEmpty(SignInToken.Language) ? SignInToken.Language : "En"
                };
                ((Lorrerex.Shared.Tokens.CredentialToken)_credential).DbType = SignInToken.DbType;
                return _credential;
            }
        }

        /// <summary>
        /// The token the sign-in put in the session for the current module ("ClaimToken" …), else the
        /// sign-in token.
        /// </summary>
        public BaseToken ModuleToken
        {
            get { return Session[Credential.Module + "Token"] as BaseToken ?? SignInToken; }
        }

        protected string Module
        {
            get { return Credential.Module; }
        }

        protected string Location
        {
            get { return Credential.Location; }
        }

        protected Lorrerex.Solution.Shared.Handlers.BaseHandler BaseHandler
        {
            get { return _baseHandler ?? (_baseHandler = new Lorrerex.Solution.Shared.Handlers.BaseHandler(Credential)); }
        }

        private Lorrerex.Solution.Shared.Handlers.BaseHandler.Employees _emp;
        protected Lorrerex.Solution.Shared.Handlers.BaseHandler.Employees Emp => _emp ?? (_emp = new Lorrerex.Solution.Shared.Handlers.BaseHandler.Employees(Credential));

        protected new string postEventSourceID => System.Web.UI.Page.postEventSourceID;
        protected new string postEventArgumentID => System.Web.UI.Page.postEventArgumentID;

        // The module's pages run in its second web assembly (module WebName + "2").
        public bool IsWeb2 => GetType().BaseType.Assembly.GetName().Name.EndsWith("2");

        // Puts the grid's header row in <thead> and footer in <tfoot>, as responsive table scripts need.
        protected void ResponsiveGridView(System.Web.UI.WebControls.GridView gv)
        {
            if (gv.HeaderRow != null) gv.HeaderRow.TableSection = System.Web.UI.WebControls.TableRowSection.TableHeader;
            if (gv.FooterRow != null) gv.FooterRow.TableSection = System.Web.UI.WebControls.TableRowSection.TableFooter;
        }

        protected RequestUtil RequestKeys = new RequestUtil();

        /// <summary>
        /// Without a sign-in token (signed out, timed out) the user goes to sign in before any page
        /// reads the token (Index does in its OnPreInit).
        /// </summary>
        protected override void OnPreInit(EventArgs e)
        {
            GetRequestKeys();
            if (Context != null && SignInToken == null)
                Response.Redirect("~/SignIn.aspx", true);
            base.OnPreInit(e);
        }

        protected override void OnInit(EventArgs e)
        {
            if (Context != null)
            {
                if (!string.IsNullOrEmpty(RequestKeys["role"])) SignInToken.Role = RequestKeys["role"];
                if (!string.IsNullOrEmpty(RequestKeys["module"])) SignInToken.Module = RequestKeys["module"];
            }
            base.OnInit(e);
        }

        /// <summary>
        /// The query string holds key=value pairs, AES-encrypted when it is Base64 text.
        /// </summary>
        protected void GetRequestKeys()
        {
            string query = Request.QueryString.ToString();
            if (string.IsNullOrEmpty(query)) return;
            if (EncryptUtil.IsBase64String(query))
                query = !string.IsNullOrEmpty(ConfigUtil.Key("PageActiveTime")) ? EncryptUtil.AesUrlDecrypt(query) : EncryptUtil.AesDecrypt(query);
            foreach (var item in query.Split('&'))
            {
                int i = item.IndexOf('=');
                if (i > 0) RequestKeys[item.Substring(0, i)] = HttpUtility.UrlDecode(item.Substring(i + 1));
            }
        }

        /// <summary>
        /// The site map bar (BaseSiteMapBar) of the page or its master, or null.
        /// </summary>
        protected Control FindSiteMapBar()
        {
            return FindControl(this, c => c is Controls.BaseSiteMapBar);
        }

        private static Control FindControl(Control parent, Func<Control, bool> match)
        {
            foreach (Control c in parent.Controls)
            {
                if (match(c)) return c;
                var found = FindControl(c, match);
                if (found != null) return found;
            }
            return null;
        }
    }
}
