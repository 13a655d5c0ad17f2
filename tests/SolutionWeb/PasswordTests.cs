/*
 * Exercises PasswordHandler's change and reset of E001's password on the shipped data, and
 * confirms each outcome by signing in through the web SignInHandler. It also checks that the reset
 * link's employee number is read only from an encrypted query. Handler builds a handler whose
 * retry limit is two, so the lock-out test needs only two wrong old passwords, with the failure
 * count passed between calls in the result's Details. The mail-setting test calls LoadMailConfig
 * twice and counts the CFG_MAIL rows left behind.
 */
using System.IO;
using System.Web;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Core.Entities;
using Lorrerex.Tests.SolutionShared;
using Xunit;
using SignInHandler = Lorrerex.Solution.Web.Core.Handlers.SignInHandler;

namespace Lorrerex.Tests.SolutionWeb
{
    /// <summary>
    /// The change-password page's PasswordHandler on the shipped data (E001 / welcome1), checked through the
    /// sign-in page's SignInHandler.
    /// </summary>
    [Collection(SolutionSharedDb.Collection)]
    public class PasswordTests
    {
        static SolutionSharedDb ShippedDb() => SolutionSharedDb.Shipped();

        static bool SignsIn(string pwd)
        {
            // Year and Month set the sign-in period; only the IsLogin flag is returned.
            var handler = new SignInHandler(new SignInToken()) { Param = { UserId = "E001", Pwd = pwd, Year = "2024", Month = "05", Company = SolutionSharedDb.Company } };
            return handler.TryLogin().IsLogin;
        }

        static PasswordHandler Handler()
        {
            return new PasswordHandler(new CredentialToken { Company = SolutionSharedDb.Company }) { Param = { FailRetryMax = "2" } };
        }

        /// <summary>The forgot-password link's page (049 ChangePassword2) with its query string.</summary>
        class ChangePassword2Page : Lorrerex.Solution.Web.Base.BaseChangePassword2
        {
            public string LinkEmpNo(string query)
            {
                var request = new HttpRequest("", "http://127.0.0.1/Solution/ChangePassword2.aspx?" + query, query);
                // Page.Request reads Page's private _request field, so the hand-built request is
                // written there before GetRequestKeys parses the query.
                typeof(System.Web.UI.Page).GetField("_request", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(this, request);
                GetRequestKeys();
                return RequestKeys["e"];
            }
        }

        [Fact]
        public void TheResetLinkNamesItsEmployeeOnlyWhenEncrypted()
        {
            Assert.Equal("E001", new ChangePassword2Page().LinkEmpNo(EncryptUtil.AesEncrypt("e=E001&c=" + SolutionSharedDb.Company)));
            // The same keys sent unencrypted give an empty employee number rather than E001.
            Assert.Equal("", new ChangePassword2Page().LinkEmpNo("e=E001&c=" + SolutionSharedDb.Company));
        }

        [Fact]
        public void AChangedPasswordSignsInAndTheOldOneNoLonger()
        {
            using (ShippedDb())
            {
                // The last argument is the count of earlier failures; an empty string means none.
                var result = Handler().ChangePwd("E001", "welcome1", "Welcome22", "");
                Assert.True(result.Ok, result.Message);
                Assert.Equal("Password has been changed.", result.Message);
                Assert.True(SignsIn("Welcome22"));
                Assert.False(SignsIn("welcome1"));
            }
        }

        [Fact]
        public void AWrongOldPasswordIsRefusedAndLocksTheUserAtTheRetryLimit()
        {
            using (ShippedDb())
            {
                var first = Handler().ChangePwd("E001", "welcome9", "Welcome22", "");
                Assert.False(first.Ok);
                Assert.Equal("Invalid password.", first.Message);
                // Details holds the failure count after this attempt, which is 1 here.
                Assert.Equal("1", first.Details);
                Assert.False(first.IsLock);

                // Feeding that count back makes this the second failure, which meets FailRetryMax
                // 2 and locks the user.
                Assert.True(Handler().ChangePwd("E001", "welcome9", "Welcome22", first.Details).IsLock);
                var locked = Handler().ChangePwd("E001", "welcome1", "Welcome22", "");
                Assert.False(locked.Ok);
                Assert.Equal("User Id has been locked, please contact administrator.", locked.Message);
                // The lock also blocks the sign-in page, even with the correct password.
                Assert.False(SignsIn("welcome1"));
            }
        }

        [Fact]
        public void ANewPasswordFollowsTheComplexityRuleAndIsNotTheOldOne()
        {
            using (ShippedDb())
            {
                // welcome22 has no uppercase letter, so the complexity rule refuses it.
                var weak = Handler().ChangePwd("E001", "welcome1", "welcome22", "");
                Assert.False(weak.Ok);
                Assert.Equal("The password must contain at least one lowercase, uppercase and numeric.", weak.Message);

                Assert.True(Handler().ChangePwd("E001", "welcome1", "Welcome22", "").Ok);
                // Reusing the password that was just set is refused as previously used.
                var same = Handler().ChangePwd("E001", "Welcome22", "Welcome22", "");
                Assert.False(same.Ok);
                Assert.Equal("Your password has been used before. Please change other password.", same.Message);
                // The refused change left Welcome22 in place.
                Assert.True(SignsIn("Welcome22"));
            }
        }

        [Fact]
        public void AResetPasswordIsTheIcNumberUntilChanged()
        {
            using (ShippedDb())
            {
                Assert.True(Handler().ResetPwd("E001").Ok);
                Assert.False(SignsIn("welcome1"));
                // After ResetPwd the password is the employee's IC number from the shipped data.
                Assert.True(SignsIn("S0000001A"));

                Assert.True(Handler().ChangePwd("E001", "S0000001A", "Welcome22", "").Ok);
                Assert.True(SignsIn("Welcome22"));
                Assert.False(SignsIn("S0000001A"));
            }
        }

        /// <summary>The forgot-password mail's setting (049 BaseForgotPassword's SendP2, template "Password2") is made once.</summary>
        [Fact]
        public void TheForgotPasswordMailSettingIsMadeOnce()
        {
            using (var db = ShippedDb())
            {
                var send = new Lorrerex.Solution.Shared.Notify.SendP2(new CredentialToken { Company = SolutionSharedDb.Company, Language = "En" }, new SignInToken());
                send.LoadMailConfig();
                // The second call must find the setting made by the first and add no row.
                send.LoadMailConfig();
                Assert.Equal(1, System.Convert.ToInt32(db.Scalar("SELECT COUNT(*) FROM CFG_MAIL WHERE MODULE = 'System' AND [VALUE] = 'Password2'")));
            }
        }
    }
}
