/*
 * Runs the web SignInHandler against a database built from the full host/Solution.sql script,
 * found by walking up from the working folder. It checks sign-in by user id, by another login
 * field and with an empty id. Login makes a new database for every attempt, so attempts do not
 * affect one another. The two-factor test runs BaseTwoFAR's Page_Load with a plain query and then
 * an encrypted one, and checks which of them stamps LINK_DATETIME2.
 */
using System;
using System.IO;
using System.Web;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Core.Entities;
using Lorrerex.Solution.Web.Core.Handlers;
using Lorrerex.Tests.SolutionShared;
using Xunit;

namespace Lorrerex.Tests.SolutionWeb
{
    /// <summary>
    /// The Solution sign-in page's SignInHandler on the data the application ships (host/Solution.sql):
    /// employee E001 with password welcome1.
    /// </summary>
    [Collection(SolutionSharedDb.Collection)]
    public class SignInTests
    {
        static SignInEntity.Result Login(string userId, string pwd)
        {
            var dir = Directory.GetCurrentDirectory();
            while (!File.Exists(Path.Combine(dir, "host", "Solution.sql"))) dir = Path.GetDirectoryName(dir);
            // The database lives only for this using block; the result is returned after it is
            // disposed.
            using (var db = new SolutionSharedDb(File.ReadAllText(Path.Combine(dir, "host", "Solution.sql"))))
            {
                var handler = new SignInHandler(new SignInToken()) { Param = { UserId = userId, Pwd = pwd, Year = "2024", Month = "05", Company = SolutionSharedDb.Company } };
                var result = handler.TryLogin();
                // On success the token's Period joins Year and Month, so 2024 and 05 give 202405.
                if (result.IsLogin) Assert.Equal("202405", handler.Token.Period);
                return result;
            }
        }

        [Fact]
        public void TheShippedUserSignsInWithHisPasswordOnly()
        {
            var ok = Login("E001", "welcome1");
            Assert.True(ok.IsLogin, ok.ErrMsg);

            var wrong = Login("E001", "welcome2");
            Assert.False(wrong.IsLogin);
            Assert.Equal("User Id or password is invalid.", wrong.ErrMsg);
        }

        [Fact]
        public void ASignInByAnotherLoginFieldCarriesTheEmployeeNumber()
        {
            var dir = Directory.GetCurrentDirectory();
            while (!File.Exists(Path.Combine(dir, "host", "Solution.sql"))) dir = Path.GetDirectoryName(dir);
            using (var db = new SolutionSharedDb(File.ReadAllText(Path.Combine(dir, "host", "Solution.sql"))))
            {
                // signed in by e-mail address: E001 has no INTPASS row under that id, so his IC number is the password
                var handler = new SignInHandler(new SignInToken()) { Param = { LoginIdField = "EMAIL_AC_NO", UserId = "e001@example.com", Pwd = "S0000001A", Year = "2024", Month = "05", Company = SolutionSharedDb.Company } };
                var result = handler.TryLogin();
                Assert.True(result.IsLogin, result.ErrMsg);
                // The token carries the employee number found through EMAIL_AC_NO, while LoginId
                // stays the address that was typed.
                Assert.Equal("E001", handler.Token.EmpNo);
                Assert.Equal("e001@example.com", handler.Token.LoginId);
            }
        }

        /// <summary>The two-factor grant page (049 TwoFAR, where the _2far mail's link leads) opened with its query string.</summary>
        class TwoFARPage : Lorrerex.Solution.Web.Base.BaseTwoFAR
        {
            public void Open(string query)
            {
                var request = new HttpRequest("", "http://127.0.0.1/Solution/TwoFAR.aspx?" + query, query);
                // Written into Page's private _request field so Page_Load reads this query.
                typeof(System.Web.UI.Page).GetField("_request", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(this, request);
                Page_Load(this, EventArgs.Empty);
            }
        }

        [Fact]
        public void OnlyTheEncryptedMailLinkGrantsTwoFactorAccess()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                // An admin row whose LINK_DATETIME lies one hour after now.
                db.Run("INSERT INTO CFG_ADMIN (USER_ID, LINK_DATETIME) VALUES ('ADMIN', '" + DateTime.Now.AddHours(1).ToString("yyyy-MM-dd HH:mm:ss") + "')");
                var query = "u=ADMIN&c=" + SolutionSharedDb.Company + "&trans=Activate";

                new TwoFARPage().Open(query);
                // The unencrypted query leaves LINK_DATETIME2 null.
                Assert.Equal(DBNull.Value, db.Scalar("SELECT LINK_DATETIME2 FROM CFG_ADMIN WHERE USER_ID = 'ADMIN'"));

                new TwoFARPage().Open(EncryptUtil.AesEncrypt(query));
                // The encrypted form of the same query stamps LINK_DATETIME2.
                Assert.NotEqual(DBNull.Value, db.Scalar("SELECT LINK_DATETIME2 FROM CFG_ADMIN WHERE USER_ID = 'ADMIN'"));
            }
        }

        [Fact]
        public void AnEmptyUserIdIsRefused()
        {
            var empty = Login("", "welcome1");
            Assert.False(empty.IsLogin);
            // An empty user id is refused with the InvalidCredential message even with the shipped
            // password.
            Assert.Equal(SignInEntity.ErrMsg.InvalidCredential, empty.ErrMsg);
        }
    }
}
