using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using Lorrerex.Solution.Shared.Tokens;
using Xunit;

namespace Lorrerex.Tests.TimeSheetWeb
{
    /// <summary>The mobile time sheet list (046 m/List): its Day button opens the day page, Daily.aspx (it sent to Day.aspx, which exists nowhere).</summary>
    public class MobileListTests
    {
        [Fact]
        public void DayButtonOpensTheDailyPage()
        {
            var ctx = new HttpContext(new HttpRequest("", "http://127.0.0.1/Solution/TimeSheet/m/List.aspx", ""), new HttpResponse(TextWriter.Null));
            SessionStateUtility.AddHttpSessionStateToContext(ctx, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 10, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            ctx.Session["SignInToken"] = new SignInToken { Role = "sup" };
            // The page is given the request (as ESolutionDb.Page) but none is current: Mono reads the web configuration (the query's key) only outside one.
            var page = new Lorrerex.Solution.TimeSheet.Web.m.List();
            foreach (object part in new object[] { ctx, ctx.Request, ctx.Response })
                typeof(Page).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).First(f => f.FieldType == part.GetType()).SetValue(page, part);
            try { page.GetType().GetMethod("btnDay_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { null, EventArgs.Empty }); }
            catch (TargetInvocationException) { }   // Redirect ends the response
            Assert.Contains("Daily.aspx?", ctx.Response.RedirectLocation);
        }

        /// <summary>A day code for the 31st of last month ("31L") is read in a sign-in month of 30 days (it was built in that month first).</summary>
        [Fact]
        public void TheLastMonthsThirtyFirstIsReadInAShorterMonth()
        {
            var ctx = new HttpContext(new HttpRequest("", "http://127.0.0.1/Solution/TimeSheet/m/List.aspx", ""), new HttpResponse(TextWriter.Null));
            SessionStateUtility.AddHttpSessionStateToContext(ctx, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 10, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            ctx.Session["SignInToken"] = new SignInToken { Year = "2026", Month = "04" };
            var page = new Lorrerex.Solution.TimeSheet.Web.m.List();
            foreach (object part in new object[] { ctx, ctx.Request, ctx.Response })
                typeof(Page).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).First(f => f.FieldType == part.GetType()).SetValue(page, part);
            Assert.Equal(new DateTime(2026, 3, 31), page.CovertDate("31L"));
        }

        /// <summary>The mobile page raises its Init event, so a page's Init handlers run (049's MobileBasePage skipped the page's own OnInit).</summary>
        [Fact]
        public void ThePagesInitHandlersRun()
        {
            var ctx = new HttpContext(new HttpRequest("", "http://127.0.0.1/Solution/TimeSheet/m/List.aspx", ""), new HttpResponse(TextWriter.Null));
            SessionStateUtility.AddHttpSessionStateToContext(ctx, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 10, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            ctx.Session["SignInToken"] = new SignInToken { Role = "sup" };
            var page = new Lorrerex.Solution.TimeSheet.Web.m.List();
            foreach (object part in new object[] { ctx, ctx.Request, ctx.Response })
                typeof(Page).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).First(f => f.FieldType == part.GetType()).SetValue(page, part);
            var inits = 0;
            page.Init += (sender, e) => inits++;
            typeof(Page).GetMethod("OnInit", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { EventArgs.Empty });
            Assert.Equal(1, inits);
        }

        /// <summary>A role put in the plain query string leaves the session's role as it is (the menus and pages send the role encrypted).</summary>
        [Fact]
        public void ARoleInThePlainQueryLeavesTheSessionsRole()
        {
            var ctx = new HttpContext(new HttpRequest("", "http://127.0.0.1/Solution/TimeSheet/m/List.aspx", "role=hr"), new HttpResponse(TextWriter.Null));
            SessionStateUtility.AddHttpSessionStateToContext(ctx, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 10, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            ctx.Session["SignInToken"] = new SignInToken { Role = "emp" };
            var page = new Lorrerex.Solution.TimeSheet.Web.m.List();
            foreach (object part in new object[] { ctx, ctx.Request, ctx.Response })
                typeof(Page).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).First(f => f.FieldType == part.GetType()).SetValue(page, part);
            typeof(Lorrerex.Solution.Web.Base.MobileBasePage).GetMethod("GetRequestKeys", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, null);
            typeof(Page).GetMethod("OnInit", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { EventArgs.Empty });
            Assert.Equal("emp", ((SignInToken)ctx.Session["SignInToken"]).Role);
        }
    }
}
