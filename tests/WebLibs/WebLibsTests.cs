/*
 * Exercises the web libraries' request handling and controls without a hosted site: rate limiting,
 * licence seat counting, encrypted request keys, culture-independent date pickers, grid and tab
 * controls, and the encrypted access file. WebRequestTests fakes each request by installing a new
 * HttpContext as HttpContext.Current. WebDbTests gets a fresh SolutionSharedDb with its own tables
 * for every test, checking the authenticator codes and the import licence against those rows.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using Lorrerex.Misc.Encryption;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Items.Service;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Misc._2FA;
using Lorrerex.Solution.Web.Misc.HttpModule;
using Lorrerex.Solution.Web.Misc.Utils;
using Lorrerex.Tests.SolutionShared;
using Lorrerex.Web.Misc.Utils;
using Xunit;

namespace Lorrerex.Tests.WebLibs
{
    /// <summary>
    /// The request rules the Solution pages rest on: the rate limit, licence seats and the
    /// encrypted query string; and the dates and flags 052's controls write and read.
    /// </summary>
    public class WebRequestTests
    {
        static WebRequestTests()
        {
            // Runs once before any test in the class, giving System.Web the application paths it
            // reads when an HttpContext is built outside a hosted site.
            AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
        }

        private static HttpContext NewRequest(string url)
        {
            // Each call replaces HttpContext.Current, so the code under test sees only the newest
            // request.
            return HttpContext.Current = new HttpContext(new HttpRequest("", url, ""), new HttpResponse(new StringWriter()));
        }

        [Fact]
        public void RateLimitRefusesPastTenRequestsASecond()
        {
            var app = new HttpApplication();
            new RateLimitModule().Init(app);
            // Init registers the module's handler on the application; the private static
            // BeginRequest key and the non-public Events list are read by reflection so that
            // handler can be fired once per fake request.
            var key = typeof(HttpApplication).GetFields(BindingFlags.NonPublic | BindingFlags.Static).First(f => f.Name.Contains("BeginRequest")).GetValue(null);
            var events = (EventHandlerList)typeof(HttpApplication).GetProperty("Events", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(app, null);
            // A new random page name per run gives a URL no earlier request has used.
            var path = "http://127.0.0.1/Solution/" + Guid.NewGuid() + ".aspx";
            for (int i = 0; i < 10; i++)
            {
                var ctx = NewRequest(path);
                events[key].DynamicInvoke(app, EventArgs.Empty);
                Assert.Equal(200, ctx.Response.StatusCode);
            }
            // The eleventh request, sent right after the first ten, must get 429 instead of the
            // 200 the others kept.
            var refused = NewRequest(path);
            events[key].DynamicInvoke(app, EventArgs.Empty);
            Assert.Equal(429, refused.Response.StatusCode);
        }

        [Fact]
        public void LicenceSeatsAreExceededOnlyPastTheCountAndSupportIsFree()
        {
            NewRequest("http://127.0.0.1/Solution/Main.aspx");
            var online = new OnlineUserUtil("SEATS" + Guid.NewGuid().ToString("N"));
            online.CheckOnline("U1", "E1", "One", "A", "PayrollLogin", "s1", "127.0.0.1");
            online.CheckOnline("U2", "E2", "Two", "A", "PayrollLogin", "s2", "127.0.0.1");
            online.CheckOnline("support", "", "Support", "A", "PayrollLogin", "s3", "127.0.0.1");
            online.CheckOnline("U4", "E4", "Four", "A", "AppLogin", "s4", "127.0.0.1");
            // U1 and U2 count; support and the AppLogin user U4 do not, so 2 seats of 2 are not
            // exceeded.
            Assert.False(online.ExceedLicenseCount(2));
            // U2 signs in again with the same session and adds no seat; U5 then makes 3 of 2, and
            // removing U5 brings it back to 2.
            online.CheckOnline("U2", "E2", "Two", "A", "PayrollLogin", "s2", "127.0.0.1");
            Assert.False(online.ExceedLicenseCount(2));
            online.CheckOnline("U5", "E5", "Five", "A", "PayrollLogin", "s5", "127.0.0.1");
            Assert.True(online.ExceedLicenseCount(2));
            online.RemoveUser("U5", "s5");
            Assert.False(online.ExceedLicenseCount(2));
        }

        [Fact]
        public void RequestKeysComeFromTheEncryptedQueryStringAndLongKeysJoinThePage()
        {
            // The decrypted string is split into keys: x keeps everything after its first equals
            // sign, company, longer than one letter, is appended to the l page as its query, and
            // an absent key reads as an empty string.
            var keys = RequestKeysUtil.Get(EncryptUtil.AesEncrypt("r=5&l=Leave.aspx&company=A&x=1=2"));
            Assert.Equal("5", keys["r"]);
            Assert.Equal("1=2", keys["x"]);
            Assert.Equal("Leave.aspx?company=A", keys["l"]);
            Assert.Equal("", keys["missing"]);
            // When l already carries a query, the long key trans is joined with an ampersand
            // instead.
            Assert.Equal("Leave.aspx?a=1&trans=T", RequestKeysUtil.Get(EncryptUtil.AesEncrypt("l=Leave.aspx?a=1&trans=T"))["l"]);
        }

        [Fact]
        public void DatePickersKeepSlashDatesOnAServerWithDottedDates()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // de-DE writes dates with dots, so slash output shows the pickers format dd/MM/yyyy
            // whatever the thread culture; finally restores the culture for later code on this
            // thread.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                var uiPicker = new Lorrerex.Web.Controls.BaseUiDatePicker { CalendarDate = new DateTime(2023, 12, 25) };
                Assert.Equal("25/12/2023", uiPicker.Text);
                var picker = new Lorrerex.Web.Controls.DatePicker { Value = new DateTime(2024, 1, 5) };
                Assert.Equal("05/01/2024", picker.DisplayValue);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void AZeroFlagLeavesTheGridCheckBoxClear()
        {
            var table = new System.Data.DataTable();
            table.Columns.Add("OK?");
            table.Rows.Add("0");
            table.Rows.Add("1");
            // Each row is bound as a GridView would: a data row with the DataRowView as DataItem,
            // the checkbox template instantiated into its cell, then DataBind reading the OK?
            // flag.
            var checks = table.DefaultView.Cast<System.Data.DataRowView>().Select(item =>
            {
                var row = new System.Web.UI.WebControls.GridViewRow(0, 0, System.Web.UI.WebControls.DataControlRowType.DataRow, System.Web.UI.WebControls.DataControlRowState.Normal) { DataItem = item };
                var cell = new System.Web.UI.WebControls.TableCell();
                row.Cells.Add(cell);
                new Lorrerex.Web.Controls.GridViewTemplate.GvEditCheckBoxTemplate("cbrow", "OK?").InstantiateIn(cell);
                var box = (System.Web.UI.WebControls.CheckBox)cell.Controls[0];
                box.DataBind();
                return box.Checked;
            }).ToArray();
            Assert.Equal(new[] { false, true }, checks);
        }

        [Fact]
        public void AccessFileKeepsColonsInPasswordsAndAnUnknownUserGetsNull()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // The file holds two encrypted user:password lines; the password is everything after
            // the first colon, so sa's reads pw:1.
            File.WriteAllText(file, new Lorrerex.WebUtil.AESEncryption().EncryptString("sa:pw:1\r\napp:pw2"));
            var util = new Lorrerex.WebUtil.AccessUtil();
            Assert.Equal(new[] { "sa", "pw:1" }, util.GetAccessInfo(file, "sa"));
            Assert.Null(util.GetAccessInfo(file, "guest"));
            File.Delete(file);
        }

        [Fact]
        public void TabTextAfterARebindToFewerTabsReadsNoStaleTab()
        {
            var tabs = new Lorrerex.WebUtil.TabControl { DataSource = new[] { "Leave", "Claim", "Payslip" } };
            tabs.DataBind();
            // With tab 2 active, rebinding to two tabs leaves the index out of range; one
            // control's Text falls back to the first tab, the other's Value to an empty string.
            tabs.ActiveTabIndex = 2;
            tabs.DataSource = new[] { "Leave", "Claim" };
            tabs.DataBind();
            Assert.Equal("Leave", tabs.Text);

            var tabs2 = new Lorrerex.Web.Controls.TabControl { DataSource = new[] { "Leave", "Claim", "Payslip" } };
            tabs2.DataBind();
            tabs2.ActiveTabIndex = 2;
            tabs2.DataSource = new[] { "Leave", "Claim" };
            tabs2.DataBind();
            Assert.Equal("", tabs2.Value);
        }

        [Fact]
        public void FrozenGridKeepsEveryDataRowInItsBodyAndAnEmptyGridRenders()
        {
            var grid = new Lorrerex.Web.Controls.BaseCustomDataGrid { FreezeRows = 1, DataSource = new[] { "E001", "E002", "E003" } };
            grid.DataBind();
            var html = new StringWriter();
            grid.RenderControl(new System.Web.UI.HtmlTextWriter(html));
            // tbody must exist and appear before the first data value, so with FreezeRows 1 the
            // first data row still renders inside the body.
            Assert.InRange(html.ToString().IndexOf("<tbody>"), 0, html.ToString().IndexOf("E001"));

            var empty = new StringWriter();
            // A grid with no data source but AddEmptyHeaders set renders nothing and does not
            // throw.
            new Lorrerex.Web.Controls.BaseCustomDataGrid { AddEmptyHeaders = 1 }.RenderControl(new System.Web.UI.HtmlTextWriter(empty));
            Assert.Equal("", empty.ToString());
        }
    }

    /// <summary>
    /// Rules kept in company ACME's database: the authenticator-app code check and the import
    /// service's client licence.
    /// </summary>
    [Collection(SolutionSharedDb.Collection)]
    public class WebDbTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets these tables freshly created and
        /// seeded; Dispose releases the database afterwards.
        /// </summary>
        readonly SolutionSharedDb db = new SolutionSharedDb(
            "CREATE TABLE EMPLOYEE (ID INTEGER PRIMARY KEY, EMP_NO TEXT, EMP_NAME TEXT, EMP_ALIAS TEXT, NEW_IC TEXT, WIN_ID TEXT, DOB DATETIME, EMAIL_AC_NO TEXT, MOBILE_PHONE TEXT, COMPANY_CODE TEXT)",
            "CREATE TABLE INTPASS (GID INTEGER PRIMARY KEY, ID TEXT, PASSWORD TEXT, OLD_PASSWORD TEXT, COMPANY TEXT, ROLE TEXT, CHANGE_DATE DATETIME, LOCK_DATETIME DATETIME, REPASSWORD TEXT, TEMP TEXT, TEMP_DATETIME DATETIME, LAST_LOGIN_DATETIME DATETIME, MFA TEXT, G_CODE TEXT, G_KEY TEXT, G_KEY_QR TEXT, OTP TEXT, OTP_EXPIRED_DATE DATETIME)",
            "CREATE TABLE PAYPARA1 (ID INTEGER PRIMARY KEY, YEAR TEXT, COMPANY TEXT)",
            "CREATE TABLE CLIENT_LICENSE (ID INTEGER PRIMARY KEY, CLIENT_ID TEXT, LICENSE TEXT)",
            "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, NEW_IC) VALUES ('E001', 'Tan Ah Kow', 'S1234567D')",
            "INSERT INTO PAYPARA1 (YEAR, COMPANY) VALUES ('2024', 'Acme Pte Ltd')",
            "INSERT INTO CLIENT_LICENSE (CLIENT_ID, LICENSE) VALUES ('C1', 'LIC-001')");

        public void Dispose() { db.Dispose(); }

        [Fact]
        public void AuthenticatorCodesOfTheStoredKeyPassAndOthersAreRefused()
        {
            var google = new GoogleAuthenticator(new CredentialToken { Company = SolutionSharedDb.Company });
            var key = google.GenerateKey("E001");
            // GenerateKey succeeds with status 1, returns the PAYPARA1 company name as its message
            // and the key as data, and stores that key in E001's INTPASS G_KEY.
            Assert.Equal(1, key.Status);
            Assert.Equal("Acme Pte Ltd", key.Message);
            Assert.Equal(key.Data, db.Scalar("SELECT G_KEY FROM INTPASS WHERE ID = 'E001'"));

            var pins = google.GetPins("E001");
            Assert.Equal(1, google.Match("E001", pins[pins.Length / 2]).Status);
            // The wrong code is the first six-digit string from 000000 upward that is not among
            // the valid pins.
            var wrong = Enumerable.Range(0, 1000).Select(i => i.ToString("000000")).First(p => !pins.Contains(p));
            Assert.Equal("Invalid OTP.", google.Match("E001", wrong).Message);
        }

        [Fact]
        public void ImportLicenceCheckRefusesAPlainLicenceAndAnUnknownClient()
        {
            // ClientInfoDB points the import utilities at this company's database, where
            // CLIENT_LICENSE holds C1 with a plain LIC-001.
            SolutionSharedDb.Settings.Set("ClientInfoDB", SolutionSharedDb.Company);
            var import = new ImportUtilities();
            string error = "";
            // C1 sending the same plain text as stored is refused, and C2, absent from the table,
            // is refused even with an encrypted licence.
            Assert.False(import.CheckLicense(new SecurityItem { ClientId = "C1", License = "LIC-001" }, ref error));
            Assert.False(import.CheckLicense(new SecurityItem { ClientId = "C2", License = new AesEncryption().EncryptString("LIC-001") }, ref error));
        }
    }
}
