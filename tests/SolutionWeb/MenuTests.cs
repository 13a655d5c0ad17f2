/*
 * Runs Index's menu logic and the Notification and Mail Template Setup pages without a web server.
 * Each test builds an HttpContext with an in-process session that carries a SignInToken, and sets
 * HttpContext.Current only while the code under test runs, clearing it afterwards. For pages, the
 * context, request and response are written into Page's private fields by reflection, so protected
 * methods can be called directly. The template test runs in a second application domain based in
 * the test assembly's folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.SessionState;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Core;
using Xunit;

namespace Lorrerex.Tests.SolutionWeb
{
    /// <summary>
    /// Index's top menu for one module: the shipped Menu/menu_System.xml through MenuHandler, with the
    /// visibility the module's SolutionProcess.GetMenu gives for the signed-in user; pages menu items open.
    /// </summary>
    public class MenuTests
    {
        static string[] VisibleItems(SignInToken token)
        {
            // Walks up the parent folders until host/Solution.sql appears, taking that folder as
            // the repository root; at a drive root GetDirectoryName gives null and Path.Combine
            // throws.
            var dir = Directory.GetCurrentDirectory();
            while (!File.Exists(Path.Combine(dir, "host", "Solution.sql"))) dir = Path.GetDirectoryName(dir);
            var handler = new MenuHandler(new CredentialToken { Company = "DEMO" }, Path.Combine(dir, "048_LorrerexSolutionWeb", "src", "Menu"));
            var menu = handler.LoadMenu("System");
            // A plain request with an empty query; the session is attached so that GetMenu can
            // read the token from it.
            var ctx = new HttpContext(new HttpRequest("", "http://127.0.0.1/Solution/Index.aspx", ""), new HttpResponse(TextWriter.Null));
            SessionStateUtility.AddHttpSessionStateToContext(ctx, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 10, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            // GetMenu takes only the module name, so the token reaches it through the current
            // context's session.
            HttpContext.Current = ctx;
            ctx.Session["SignInToken"] = token;
            var actions = new SolutionProcess().GetMenu("System");
            // Cleared straight after GetMenu so that later code and later tests do not see this
            // request.
            HttpContext.Current = null;
            // Role rows and menu items are both matched against the actions GetMenu returned.
            var roles = handler.ProcessRoleMenu(menu.Tables["Role"], actions.Items, menu.Tables["MenuItem"]);
            var items = handler.ProcessMenuItem(menu.Tables["MenuItem"], actions.Items);
            // A tag counts only when its item is visible and a visible role row has the same
            // ROLE_ID; for example, a visible item under a hidden role is left out.
            return items.Select("VISIBLE = 'Y'").Where(r => roles.Select("VISIBLE = 'Y' AND ROLE_ID = '" + r["ROLE_ID"] + "'").Any())
                .Select(r => r["TAG"].ToString()).ToArray();
        }

        [Fact]
        public void TheSystemMenuShowsTheAuditTrailOnlyToWhomItIsGranted()
        {
            var plain = VisibleItems(new SignInToken { LoginId = "ADMIN", PwdLock = "" });
            Assert.DoesNotContain("SysAuditTrail", plain);
            Assert.Contains("sysAdminParamSetup", plain);
            // With AuditTrail "1", the visible tags must be exactly the plain list plus
            // SysAuditTrail, in any order.
            Assert.Equal(plain.Concat(new[] { "SysAuditTrail" }).OrderBy(t => t), VisibleItems(new SignInToken { LoginId = "ADMIN", PwdLock = "", AuditTrail = "1" }).OrderBy(t => t));
        }

        [Fact]
        public void NotificationTakesTheModuleFromTheMenusEncryptedQuery()
        {
            // Claim Admin's Notification item (Notification.aspx?role=admin&m=Claim), whose query MenuHandler encrypts.
            SolutionShared.SolutionSharedDb.Settings.Set("DefaultCompany", "DEMO"); // read by the page while the request is set
            // The whole query string is one AES-encrypted value, in the form MenuHandler writes
            // it.
            var query = EncryptUtil.AesEncrypt("rawurl=Notification.aspx&sid=s&role=admin&m=Claim");
            var ctx = new HttpContext(new HttpRequest("", "http://127.0.0.1/Solution/Notification.aspx", query), new HttpResponse(TextWriter.Null));
            SessionStateUtility.AddHttpSessionStateToContext(ctx, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 10, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            var token = new SignInToken { LoginId = "ADMIN", Company = "DEMO", Module = "System" };
            ctx.Session["SignInToken"] = token;
            var page = new Lorrerex.Solution.Web.Base.BaseNotification();
            // Each part goes into the first private Page field whose type is exactly the part's
            // own type.
            foreach (object part in new object[] { ctx, ctx.Request, ctx.Response })
                typeof(Page).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).First(f => f.FieldType == part.GetType()).SetValue(page, part);
            HttpContext.Current = ctx;
            // OnPreInit is protected, so it is called by reflection while the request is current.
            try { typeof(Page).GetMethod("OnPreInit", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, new object[] { EventArgs.Empty }); }
            finally { HttpContext.Current = null; }
            // The token is the session's own object, so the page's change to Module shows on it.
            Assert.Equal("Claim", token.Module);
        }

        /// <summary>Runs Notification's OnPreInit on the query with the session's sign-in token; gives the session's token after it.</summary>
        static SignInToken OpenNotification(string query, SignInToken token)
        {
            SolutionShared.SolutionSharedDb.Settings.Set("DefaultCompany", "DEMO");
            var ctx = new HttpContext(new HttpRequest("", "http://127.0.0.1/Solution/Notification.aspx", query), new HttpResponse(TextWriter.Null));
            SessionStateUtility.AddHttpSessionStateToContext(ctx, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 10, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            ctx.Session["SignInToken"] = token;
            var page = new Lorrerex.Solution.Web.Base.BaseNotification();
            foreach (object part in new object[] { ctx, ctx.Request, ctx.Response })
                typeof(Page).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).First(f => f.FieldType == part.GetType()).SetValue(page, part);
            HttpContext.Current = ctx;
            // A redirect thrown inside OnPreInit comes out of Invoke wrapped in
            // TargetInvocationException.
            try { typeof(Page).GetMethod("OnPreInit", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, new object[] { EventArgs.Empty }); }
            catch (TargetInvocationException) { } // the sign-in redirect ends the response
            finally { HttpContext.Current = null; }
            // The session is read again rather than the token passed in, because the page may
            // replace or remove the token.
            return ctx.Session["SignInToken"] as SignInToken;
        }

        [Fact]
        public void ANotificationPreviewWithoutASignInSignsNobodyIn()
        {
            // With no token in the session and an unencrypted query, the session stays without a
            // token.
            Assert.Null(OpenNotification("m=TimeSheet", null));
        }

        [Fact]
        public void NotificationKeepsTheCompanyTheUserSignedInTo()
        {
            // An administrator signed in to DEMO2 opens Notification from the TimeSheet menu (no c=).
            var token = OpenNotification(EncryptUtil.AesEncrypt("rawurl=Notification.aspx&sid=s&role=hr&m=TimeSheet"), new SignInToken { LoginId = "ADMIN", Company = "DEMO2", Module = "System" });
            // The query has no c=, so the company from the session's token must stand.
            Assert.Equal("DEMO2", token.Company);
        }

        /// <summary>Runs where the program's folder holds Menu/module.xml (ModuleHandler reads it there): the tests' folder.</summary>
        public class SystemTemplates : MarshalByRefObject
        {
            /// <summary>
            /// Overrides Credential with ACME and System; Search exposes DirSearch as
            /// "error|files", with an empty list when DirSearch gives null.
            /// </summary>
            class Setup : Lorrerex.Solution.Web.Base.Setup.BaseMailTemplateSetup
            {
                public override CredentialToken Credential => new CredentialToken { Company = SolutionShared.SolutionSharedDb.Company, Module = "System" };
                public string Search(string dir) { var error = ""; var files = DirSearch(dir, ref error); return error + "|" + (files == null ? "" : string.Join(",", files)); }
            }

            public string Run(string dir)
            {
                // The shipped database exists only for the search and is deleted after it.
                using (SolutionShared.SolutionSharedDb.Shipped()) return new Setup().Search(dir);
            }
        }

        [Fact]
        public void MailTemplateSetupListsTheSystemModulesTemplates()
        {
            // System's Mail Template Setup with the session on the System module (after a ?module=System page): 049
            // BaseMailTemplateSetup searches the site root's Template/Mail, and the System module has no module token.
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "lorrerex-" + Guid.NewGuid().ToString("N"))).FullName;
            // The folder holds exactly one page file, so the expected list is known.
            File.WriteAllText(Path.Combine(dir, "UnlockPwd.aspx"), "<html><body></body></html>");
            var domain = AppDomain.CreateDomain("templates", null, new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(typeof(SystemTemplates).Assembly.Location) + "/" });
            // Expects no error and the one page file written above, by its full path.
            try { Assert.Equal("|" + Path.Combine(dir, "UnlockPwd.aspx"), ((SystemTemplates)domain.CreateInstanceAndUnwrap(typeof(SystemTemplates).Assembly.FullName, typeof(SystemTemplates).FullName)).Run(dir)); }
            finally { AppDomain.Unload(domain); Directory.Delete(dir, true); }
        }
    }
}
