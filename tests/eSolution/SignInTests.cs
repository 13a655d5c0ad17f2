/*
 * Tests the eSolution sign-in paths against the shipped data: the LogMeIn check, the web service's
 * ValidateLogin1, and Redirect.aspx's Page_Load for applicant links, directory sign-on and
 * approval mail links. xUnit builds a new test class instance for each Fact, so each test gets its
 * own ESolutionDb and disposes it afterwards. The Redirect tests build a page through the web
 * harness, replace its request by reflection, run Page_Load, and read EmpNo from the LoginToken
 * left in the session. Settings go through SolutionSharedDb.Settings before the code under test is
 * created, since that code reads them when it opens the company.
 */
using System;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Core;
using Lorrerex.WebUtil;
using Xunit;

namespace Lorrerex.Tests.eSolution
{
    /// <summary>
    /// The eSolution sign-in (LogMeIn.IsLogin, as SignIn.aspx calls it) with the shipped data.
    /// </summary>
    public class SignInTests : IDisposable
    {
        /// <summary>
        /// One ESolutionDb per test class instance, so updates such as E001's lock stay within the
        /// test that makes them.
        /// </summary>
        readonly ESolutionDb data = new ESolutionDb();

        public void Dispose() { data.Dispose(); }

        /// <summary>
        /// Opens a connection, loads dtMiscSetting into that connection's dataset, and runs IsLogin
        /// for company DEMO and the current year; the connection is closed only after IsLogin
        /// returns, and the token it fills is discarded.
        /// </summary>
        LogMeIn.LoginResult SignIn(string empNo, string pwd)
        {
            DbConnect db = data.Open();
            // The table must be loaded first, because the parameter takes it from db.dbDataSet by
            // name; the assert message shows db.ErrMsg when the load fails.
            Assert.True(Singleton<ParameterAdapter>.Instance.Open(ref db, "dtMiscSetting", new ParameterAdapter.Parameter()), db.ErrMsg);
            var para = new LogMeIn.Parameter
            {
                DbConn = db, EmpNo = empNo, Pwd = pwd, Company = "DEMO", Year = DateTime.Now.Year.ToString(),
                MiscSettingTable = db.dbDataSet.Tables["dtMiscSetting"]
            };
            var token = new LoginToken();
            var result = new LogMeIn().IsLogin(para, ref token);
            db.CloseConnection();
            return result;
        }

        [Fact]
        public void TheShippedUserSignsInWithItsPasswordAndAWrongOneIsRefused()
        {
            var ok = SignIn("E001", "Pass1234");
            Assert.True(ok.IsLogin, ok.ErrMsg + " " + ok.ErrMsgDetail);
            Assert.Equal("E001", ok.EmpNo);

            // A password differing only by one trailing character must be refused with ErrMsg
            // "Failed".
            var wrong = SignIn("E001", "Pass12345");
            Assert.False(wrong.IsLogin);
            Assert.Equal("Failed", wrong.ErrMsg);
        }

        [Fact]
        public void TheAdministratorSignsInWithTheMasterPasswordOnly()
        {
            var ok = SignIn("ADMIN", "Admin1234");
            Assert.True(ok.IsLogin, ok.ErrMsg + " " + ok.ErrMsgDetail);
            // An empty password is refused for the administrator too.
            Assert.False(SignIn("ADMIN", "").IsLogin);
        }

        [Fact]
        public void AUserWhosePasswordIsTemporarilyLockedIsRefused()
        {
            DbConnect db = data.Open(); // pwd_encrypt is 1: E001's password is kept encrypted
            var args = new System.Collections.Generic.Dictionary<string, object>
                { { "LOCK", DateTime.Now.AddMinutes(20).ToString("yyyy-MM-dd HH:mm:ss") }, { "ID", "E001" } };
            // LOCK_DATETIME is set 20 minutes ahead, written as "yyyy-MM-dd HH:mm:ss" text, so the
            // lock is still in force when SignIn runs; :LOCK and :ID are bound from the
            // dictionary.
            Assert.True(db.ExecuteNonQuery("update INTPASS set LOCK_DATETIME = :LOCK where ID = :ID", false, args), db.ErrMsg);
            db.CloseConnection();

            var locked = SignIn("E001", "Pass1234");
            Assert.False(locked.IsLogin);
            Assert.Equal(LogMeIn.LoginErrMsg.PwdIsTempLock, locked.ErrMsg);
            Assert.Equal("1", locked.IsPwdLock);
            // E002 still signs in with the same password, so the lock applies to one user only.
            Assert.True(SignIn("E002", "Pass1234").IsLogin);
        }

        [Fact]
        public void TheServiceSignInChecksThePasswordAsTheSignInDoes()
        {
            // eSolutionService opens the default company under AdvDBRoot (Company/DEMO/DEMO.add): a copy of the shipped data.
            string root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName()) + "/";
            // root ends in "/", so the company path is added by plain concatenation.
            System.IO.Directory.CreateDirectory(root + "Company/DEMO");
            System.IO.File.Copy(data.Token.Database, root + "Company/DEMO/DEMO.add");
            // Each entry is split at '=' into key and value; these must be set before the service
            // is constructed.
            foreach (var setting in new[] { "AdvDBRoot=" + root, "AdvServerMode=LOCAL", "ConnectionType=ADS", "DefaultCompany=DEMO" })
                Lorrerex.Tests.SolutionShared.SolutionSharedDb.Settings.Set(setting.Split('=')[0], setting.Split('=')[1]);
            // The temporary tree is deleted even when an assert fails.
            try
            {
                var service = new Lorrerex.eSolution.eSolutionService();
                // ValidateLogin1 gives null for a wrong password and an object carrying EmpNo for
                // the right one.
                Assert.Null(service.ValidateLogin1("E001", "Pass12345"));
                Assert.Equal("E001", service.ValidateLogin1("E001", "Pass1234").EmpNo);
            }
            finally { System.IO.Directory.Delete(root, true); }
        }

        /// <summary>Redirect.aspx's Page_Load, where an applicant's link signs in; the rest of its sign-in may stop in a test.</summary>
        class ApplicantRedirect : Lorrerex.eSolution.Redirect
        {
            /// <summary>
            /// Page_Load is protected, so this subclass calls it; any exception is swallowed so the
            /// test can still read the token left in the session.
            /// </summary>
            public void Open() { try { Page_Load(this, EventArgs.Empty); } catch (Exception) { } }
        }

        [Fact]
        public void AnApplicantIsSignedInOnlyWithTheIdentityNumberOfHisResume()
        {
            // The settings are set before the harness is created.
            foreach (var setting in new[] { "StartEApplication=eLeave", "ConnectionType=ADS", "AdvServerMode=LOCAL", "DefaultCompany=DEMO" })
                Lorrerex.Tests.SolutionShared.SolutionSharedDb.Settings.Set(setting.Split('=')[0], setting.Split('=')[1]);
            using (var web = new Lorrerex.Tests.eCrew.ESolutionDb(""))
            {
                string SignInAs(string nric)
                {
                    // A fresh token on each call keeps an earlier sign-in from showing through in
                    // the next result.
                    web.Context.Session["LoginToken"] = new LoginToken();
                    var page = web.Page<ApplicantRedirect>();
                    // Page's non-public HttpRequest field is found by its type and replaced, so
                    // Page_Load reads this query string: EmpType=Applicant, applicant A1 and the
                    // given nric.
                    typeof(System.Web.UI.Page).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                        .First(f => f.FieldType == typeof(System.Web.HttpRequest))
                        .SetValue(page, new System.Web.HttpRequest("", "http://127.0.0.1/eSolution/Redirect.aspx", "EmpType=Applicant&applicant=A1&nric=" + nric + "&company=DEMO"));
                    page.Open();
                    return ((LoginToken)web.Context.Session["LoginToken"]).EmpNo;
                }
                Assert.NotEqual("A1", SignInAs("S1234567A")); // no resume yet

                DbConnect db = web.Open();
                // Links A1 to S1234567A; after this, a different number is still refused and only
                // the matching one signs in as A1.
                Assert.True(db.ExecuteNonQuery("insert into E_RESUME (EMP_NO, EMP_NAME, NRICNO_OR_PRID_OTHER) values ('A1', 'Applicant', 'S1234567A')"), db.ErrMsg);
                db.CloseConnection();
                Assert.NotEqual("A1", SignInAs("S7654321B"));
                Assert.Equal("A1", SignInAs("S1234567A"));
            }
        }

        [Fact]
        public void ADirectorySignOnTakesTheEmployeeNumberOfALinkOnlyForItsWindowsUser()
        {
            // ADSignOn: the Windows user signs in as the employee with his WIN_ID; Top's company switch links name the
            // employee (crosscompany, empid). ConnectionType SQL for UPPER, which the stand-in has (Advantage's UCASE it lacks);
            // the session's token, filled in beforehand, keeps the data file.
            foreach (var setting in new[] { "StartEApplication=eLeave", "ConnectionType=SQL", "DefaultCompany=DEMO", "ADSignOn=1" })
                Lorrerex.Tests.SolutionShared.SolutionSharedDb.Settings.Set(setting.Split('=')[0], setting.Split('=')[1]);
            try
            {
                using (var web = new Lorrerex.Tests.eCrew.ESolutionDb(""))
                {
                    DbConnect db = web.Open();
                    // Gives E001 a WIN_ID, so a Windows user with that name maps to E001.
                    Assert.True(db.ExecuteNonQuery("update EMPLOYEE set WIN_ID = 'jtan' where EMP_NO = 'E001'"), db.ErrMsg);
                    db.CloseConnection();
                    string SignInAs(string winId)
                    {
                        web.Context.Session["LoginToken"] = new LoginToken();
                        // The request's user becomes a GenericPrincipal named after winId, with no
                        // roles.
                        web.Context.User = new System.Security.Principal.GenericPrincipal(new System.Security.Principal.GenericIdentity(winId), new string[0]);
                        var page = web.Page<ApplicantRedirect>();
                        typeof(System.Web.UI.Page).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                            .First(f => f.FieldType == typeof(System.Web.HttpRequest))
                            .SetValue(page, new System.Web.HttpRequest("", "http://127.0.0.1/eSolution/Redirect.aspx", "company=DEMO&crosscompany=DEMO&empid=E002"));
                        page.Open();
                        // The as with ?. gives null when the session holds no LoginToken.
                        return (web.Context.Session["LoginToken"] as LoginToken)?.EmpNo;
                    }
                    // The link names empid E002, yet the sign-in takes E001 from the Windows user.
                    Assert.Equal("E001", SignInAs("jtan"));
                    Assert.NotEqual("E002", SignInAs("mlee")); // a Windows user of no employee here
                }
            }
            finally
            {
                // ConnectionType and ADSignOn are reset to ADS and 0 even when an assert fails.
                Lorrerex.Tests.SolutionShared.SolutionSharedDb.Settings.Set("ConnectionType", "ADS");
                Lorrerex.Tests.SolutionShared.SolutionSharedDb.Settings.Set("ADSignOn", "0");
            }
        }

        [Fact]
        public void AMailLinkSignsTheApproverInOnlyWithHisPassword()
        {
            // eLeave's approval mail links Redirect.aspx with the approver's number and stored password (p);
            // the link opens the company's data file under AdvDBRoot: a copy of the shipped data.
            string root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName());
            System.IO.Directory.CreateDirectory(root + "/Company/DEMO");
            System.IO.File.Copy(data.Token.Database, root + "/Company/DEMO/DEMO.add");
            foreach (var setting in new[] { "StartEApplication=eLeave", "ConnectionType=ADS", "AdvServerMode=LOCAL", "DefaultCompany=DEMO", "AdvDBRoot=" + root })
                Lorrerex.Tests.SolutionShared.SolutionSharedDb.Settings.Set(setting.Split('=')[0], setting.Split('=')[1]);
            try
            {
                using (var web = new Lorrerex.Tests.eCrew.ESolutionDb(""))
                {
                    string SignInAs(string p)
                    {
                        // No fresh token is put in the session here; the result is read from
                        // whatever token Page_Load leaves.
                        var page = web.Page<ApplicantRedirect>();
                        typeof(System.Web.UI.Page).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                            .First(f => f.FieldType == typeof(System.Web.HttpRequest))
                            .SetValue(page, new System.Web.HttpRequest("", "http://127.0.0.1/eSolution/Redirect.aspx",
                                "eapplication=eLeave&supinbox=1&access=Supervisor&emp=E002&company=DEMO&logcompany=DEMO&logcycle=E&" + p));
                        page.Open();
                        return (web.Context.Session["LoginToken"] as LoginToken)?.EmpNo;
                    }
                    Assert.Equal("E002", SignInAs("p=uzrD7cqPM8Q4W435t7OvDm==")); // E002's stored password, as the mail puts it
                    // A plain password in p signs nobody in, and adding isvalidpwd=1 to the link
                    // does not change that.
                    Assert.Null(SignInAs("p=Pass9999"));
                    Assert.Null(SignInAs("p=Pass9999&isvalidpwd=1"));
                }
            }
            finally { System.IO.Directory.Delete(root, true); }
        }
    }
}
