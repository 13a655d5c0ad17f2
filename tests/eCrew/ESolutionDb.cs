using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;

namespace Lorrerex.Tests.eCrew
{
    /// <summary>
    /// The shipped eSolution schema (host/eSolution.sql) in a SQLite file on the Advantage source, and a
    /// request whose session holds its DbToken and the signed-in employee's LoginToken.
    /// </summary>
    public sealed class ESolutionDb : IDisposable
    {
        readonly string file = Path.GetTempFileName();
        public readonly DbToken Token;
        public readonly HttpContext Context;

        public ESolutionDb(string empNo)
        {
            Token = new DbToken { DbSource = 3, Database = file, Server = "LOCAL", User = "u", Id = "p" };
            string dir = Path.GetDirectoryName(typeof(ESolutionDb).Assembly.Location);
            while (!File.Exists(Path.Combine(dir, "host", "eSolution.sql"))) dir = Path.GetDirectoryName(dir);
            DbConnect db = Open();
            Assert(db.ExecuteNonQuery(File.ReadAllText(Path.Combine(dir, "host", "eSolution.sql"))), db);
            db.CloseConnection();
            // The settings are read from the loaded configuration, also while a request is set (see SolutionShared).
            SolutionShared.SolutionSharedDb.Settings.Set("SolutionName", "eSolution");
            Context = new HttpContext(new HttpRequest("", "http://127.0.0.1/eSolution/", ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(Context, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            Context.Session["DbToken"] = Token;
            Context.Session["LoginToken"] = new LoginToken { EmpNo = empNo };
            HttpContext.Current = Context;
        }

        public DbConnect Open()
        {
            var db = new DbConnect();
            Assert(db.OpenConnection(Token), db);
            return db;
        }

        static void Assert(bool ok, DbConnect db) => Xunit.Assert.True(ok, db.ErrMsg);

        /// <summary>
        /// A page of the application, each control it declares (its markup's controls) a fresh instance, the
        /// views of a MultiView included. Mono's Page reads the web configuration when made, which only a hosted
        /// request can give, so the page is made outside the request and then given it.
        /// </summary>
        public T Page<T>() where T : Page, new()
        {
            HttpContext.Current = null;
            T page = new T();
            HttpContext.Current = Context;
            foreach (object part in new object[] { Context, Context.Request, Context.Response })
                typeof(Page).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).First(f => f.FieldType == part.GetType()).SetValue(page, part);
            for (Type t = page.GetType(); t != typeof(Page); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    if (typeof(Control).IsAssignableFrom(f.FieldType) && f.GetValue(page) == null && f.FieldType.GetConstructor(Type.EmptyTypes) != null)
                    {
                        var c = (Control)Activator.CreateInstance(f.FieldType);
                        if (c is MultiView mv) { mv.Views.Add(new View()); mv.Views.Add(new View()); }
                        f.SetValue(page, c);
                    }
            return page;
        }

        public void Dispose()
        {
            HttpContext.Current = null;
            File.Delete(file);
        }
    }
}
