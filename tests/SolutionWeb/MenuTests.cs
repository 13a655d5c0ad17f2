using System.IO;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Core;
using Xunit;

namespace Lorrerex.Tests.SolutionWeb
{
    /// <summary>
    /// Index's top menu for one module: the shipped Menu/menu_System.xml through MenuHandler, with the
    /// visibility the module's SolutionProcess.GetMenu gives for the signed-in user.
    /// </summary>
    public class MenuTests
    {
        static string[] VisibleItems(SignInToken token)
        {
            var dir = Directory.GetCurrentDirectory();
            while (!File.Exists(Path.Combine(dir, "host", "Solution.sql"))) dir = Path.GetDirectoryName(dir);
            var handler = new MenuHandler(new CredentialToken { Company = "DEMO" }, Path.Combine(dir, "048_LorrerexSolutionWeb", "src", "Menu"));
            var menu = handler.LoadMenu("System");
            var ctx = new HttpContext(new HttpRequest("", "http://127.0.0.1/Solution/Index.aspx", ""), new HttpResponse(TextWriter.Null));
            SessionStateUtility.AddHttpSessionStateToContext(ctx, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 10, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            HttpContext.Current = ctx;
            ctx.Session["SignInToken"] = token;
            var actions = new SolutionProcess().GetMenu("System");
            HttpContext.Current = null;
            var roles = handler.ProcessRoleMenu(menu.Tables["Role"], actions.Items, menu.Tables["MenuItem"]);
            var items = handler.ProcessMenuItem(menu.Tables["MenuItem"], actions.Items);
            return items.Select("VISIBLE = 'Y'").Where(r => roles.Select("VISIBLE = 'Y' AND ROLE_ID = '" + r["ROLE_ID"] + "'").Any())
                .Select(r => r["TAG"].ToString()).ToArray();
        }

        [Fact]
        public void TheSystemMenuShowsTheAuditTrailOnlyToWhomItIsGranted()
        {
            var plain = VisibleItems(new SignInToken { LoginId = "ADMIN", PwdLock = "" });
            Assert.DoesNotContain("SysAuditTrail", plain);
            Assert.Contains("sysAdminParamSetup", plain);
            Assert.Equal(plain.Concat(new[] { "SysAuditTrail" }).OrderBy(t => t), VisibleItems(new SignInToken { LoginId = "ADMIN", PwdLock = "", AuditTrail = "1" }).OrderBy(t => t));
        }
    }
}
