using System;
using System.IO;
using System.Web;
using System.Web.SessionState;
using Lorrerex.DbUtil;
using Xunit;

namespace Lorrerex.Tests.eSolution
{
    /// <summary>
    /// The company database eSolution ships (host/eSolution.sql) in a fresh SQLite file, opened through
    /// the Advantage source as the application opens it, and a request with a session for the code
    /// that keeps its state there.
    /// </summary>
    public sealed class ESolutionDb : IDisposable
    {
        readonly string file = Path.GetTempFileName();
        public readonly DbToken Token;

        public ESolutionDb()
        {
            Token = new DbToken { DbSource = 3, Database = file, Server = "LOCAL", User = "u", Id = "p", ParamSyntax = ":" };
            string dir = Path.GetDirectoryName(typeof(ESolutionDb).Assembly.Location);
            while (!File.Exists(Path.Combine(dir, "host", "eSolution.sql"))) dir = Path.GetDirectoryName(dir);
            DbConnect db = Open();
            Assert.True(db.ExecuteNonQuery(File.ReadAllText(Path.Combine(dir, "host", "eSolution.sql"))), db.ErrMsg);
            db.CloseConnection();

            // A page (the eLeave adapters are pages) reads its settings through the hosting
            // runtime, which needs the application's virtual and physical paths.
            if (AppDomain.CurrentDomain.GetData(".appVPath") == null)
            {
                AppDomain.CurrentDomain.SetData(".appVPath", "/");
                AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
            }
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/eSolution/", ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            context.Session["DbToken"] = Token;
            HttpContext.Current = context;
        }

        public DbConnect Open()
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            return db;
        }

        public void Dispose()
        {
            HttpContext.Current = null;
            File.Delete(file);
        }
    }
}
