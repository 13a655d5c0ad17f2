/*
 * Mobile master page that builds its navigation from the sign-in token held in session. On a
 * first, non-postback request it fills the footer navigation and the left menu, then renders a
 * module-switch dropdown ending in sign out. Module-specific parts use ModuleHandler to find a
 * module's WebName and then call a method on that assembly's Core.SolutionProcess type by
 * reflection. Credential is rebuilt from the token on every read, so each handler gets the current
 * session values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Misc.Utils;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Web.Mobile {
    public partial class Flatty : System.Web.UI.MasterPage {

        #region Properties
        /// <summary>
        /// The getter returns null when the key is absent or holds another type.
        /// </summary>
        protected SignInToken SignInToken {
            get {
                return Session["SignInToken"] as SignInToken;
            }
            set {
                HttpContext.Current.Session["SignInToken"] = value;
            }
        }

        public bool IsDashboard { get; set; }

        /// <summary>
        /// True only when the flag is exactly "1"; it reads through the token, so a token must be
        /// in session.
        /// </summary>
        public bool MobileToolBar {
            get {
                return SignInToken.MobileToolBar == "1";
            }
        }

        public string ThemeClassName {
            get {
                return "theme-blue";
            }
        }

        /// <summary>
        /// Throws "Session timeout." when no token is stored; otherwise it copies the token's
        /// fields and adds the client IP from REMOTE_ADDR.
        /// </summary>
        protected virtual CredentialToken Credential {
            get {
                if (SignInToken == null) throw new Exception("Session timeout.");

                return new CredentialToken() {
                    Company = SignInToken.Company,
                    LoginId = SignInToken.LoginId,
                    EmpNo = SignInToken.EmpNo,
                    EmpName = SignInToken.EmpName,
                    Role = SignInToken.Role,
                    Period = SignInToken.Period,
                    Module = SignInToken.Module,
                    DbType = SignInToken.DbType,
                    Language = SignInToken.Language,
                    Ip = Request.ServerVariables["REMOTE_ADDR"]
                };
            }
        }

        #endregion

        protected void Page_Load(object sender, EventArgs e) {
            // Binds header expressions on every request, postbacks included.
            Page.Header.DataBind();

            if (!Page.IsPostBack) {
                // While the token marks a pending password change, the menus and module switcher
                // are not built.
                if (SignInToken.PwdChange == "1")
                    return;

                InitControls();
                InitModules();
            }
        }

        # region Initialize
        private void InitControls() {
            /* foot navigation component */
            if (MobileToolBar) {
                footerNav.Visible = true;
                wrapper.Style["padding-bottom"] = "60px";

                // For WebName "X", GetFooterNavMenu is invoked on type "X.Core.SolutionProcess"
                // with no arguments.
                var moduleHandler = new ModuleHandler(Credential, false);
                var webName = moduleHandler.Locate(SignInToken.Module).WebName;
                var res = ReflectionUtilSingleton.Instance.InvokeMethod(webName,
                                                      webName + ".Core.SolutionProcess", "GetFooterNavMenu",
                                                      null);

                // A null result, or any result that is not a List<NavItem>, leaves the footer list
                // unbound.
                var list = res as List<NavItem>;
                if (list != null) {
                    lvFooterNav.DataSource = list;
                    lvFooterNav.DataBind();
                }
            }

            /* Naviger bar, left panel*/
            if (footerNav.Visible)
                wrapper.Style.Add("padding-bottom", "40px");
            // The physical path of ~/Menu/m goes to the menu builder, and the returned text is
            // rendered as markup.
            MenuHandler menuHandler = new MenuHandler(Credential, MapPath("~/Menu/m"), true, "");
            litMenu.Text = menuHandler.BuildMenu(false, SignInToken.Company, false, false);
        }

        private void InitModules() {
            string currentModule = SignInToken.Module;
            // Each row's trimmed CODE serves as both key and display value.
            var dt = new ModuleHandler(Credential, SignInToken.IsMobile).GetModules(false, SignInToken.Company, false);
            var list = new List<KeyValuePair<string, string>>();

            foreach (DataRow dr in dt.Rows)
                list.Add(new KeyValuePair<string, string>(dr["CODE"].ToTrim(), dr["CODE"].ToTrim()));

            var sb = new System.Text.StringBuilder();

            // The toggle shows the current module name; the menu lists the other modules and then
            // sign out.
            sb.AppendFormat(@"<a class='dropdown-toggle' data-toggle='dropdown' href='#'>
                            <i class='icon icon-th-large'></i>
                            {0}
                            <b class='caret'></b>
                            </a>", currentModule);

            // Other system.
            var sb2 = new System.Text.StringBuilder();
            // Skips the current module using a case-insensitive comparison, so "hr" matches "HR".
            foreach (var moduleItem in list.Where(m => !m.Key.Equals(currentModule,
                                                     StringComparison.CurrentCultureIgnoreCase))) {
                var csPath = LoadMobilePage(moduleItem.Value);
                if (!string.IsNullOrEmpty(csPath)) {
                    // Appends ?module=CODE only when the path has no query string. For example,
                    // ~/m/Home.aspx becomes ~/m/Home.aspx?module=HR, while ~/m/Home.aspx?x=1 stays
                    // unchanged, and an empty path gets nothing.
                    bool isParameter = csPath.IndexOf('?') > -1;
                    csPath += isParameter == false ?
                        "?module=" + moduleItem.Value : "";
                }
                // The resolved URL is set through an onclick handler, and each entry is followed
                // by a divider.
                sb2.AppendFormat(@"<li>
                                <a href='javascript:void(0);' onclick='window.location=""{0}""'>
                                    <i class='icon-cog'></i>
                                    {1}
                                </a>
                            </li>
                            <li class='divider'></li>", ResolveUrl(csPath), moduleItem.Value);
            }
            // Sign out is appended after the loop, so it always comes last.
            sb2.AppendFormat(@"<li>
                                <a href='{0}'>
                                    <i class='icon-signout'></i>
                                    Sign out
                                </a>
                            </li>", ResolveUrl("~/Logout.aspx"));

            // Places the entries in a dropdown-menu list right after the toggle anchor.
            litModule.Text = string.Format("{0}<ul class='dropdown-menu' style=\"text-align: left;\">{1}</ul>",
                sb.ToString(), sb2.ToString());
        }

        /// <summary>
        /// Called once per listed module. It asks that module's SolutionProcess.LoadMobilePage for
        /// a start path and returns an empty string when the call yields null.
        /// </summary>
        public string LoadMobilePage(string module) {
            var moduleHandler = new ModuleHandler(Credential, false);
            var webName = moduleHandler.Locate(module).WebName;
            var res = ReflectionUtilSingleton.Instance.InvokeMethod(webName,
                                                  webName + ".Core.SolutionProcess", "LoadMobilePage",
                                                  null);
            string redirectPath = "";
            if (res != null) redirectPath = res.ToString();

            return redirectPath;
        }
        #endregion
    }
}
