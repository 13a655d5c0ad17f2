/*
 * Tests cover shared utilities: AES encryption of text and of ID fields in parameters and tables,
 * an encrypted access file holding user:password lines, date arithmetic in DateUtil, and two
 * language resource systems. Tests that touch the disk build a folder under a new GUID in the temp
 * path and delete it when done. The language tests change static state that the whole process
 * sees, namely the server paths, HttpContext.Current and the HTTP runtime cache, and put it back
 * in finally blocks so other tests are not affected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using Lorrerex.Data.Helpers;
using Lorrerex.Data.Utils;
using Lorrerex.DataUtil;
using Lorrerex.Misc.Encryption;
using Lorrerex.Solution.Language.Utils;
using Xunit;

namespace Lorrerex.Tests.Foundation
{
    public class EncryptionTests
    {
        [Fact]
        public void Aes256RoundTripsAndRefusesAWrongPassword()
        {
            var aes = new AESEncrypt256();
            // Decryption below repeats every argument; the wrong-password attempt changes only the
            // second one.
            string cipher = aes.Encrypt("S1234567D", "secret", "saltsalt", "SHA1", 2, "1234567890abcdef", 256);
            Assert.NotEqual("S1234567D", cipher);
            Assert.Equal("S1234567D", aes.Decrypt(cipher, "secret", "saltsalt", "SHA1", 2, "1234567890abcdef", 256));
            string wrong = null;
            // A wrong password may throw or may return garbage; either way the result must differ
            // from the plain text, so the exception is swallowed and wrong can stay null.
            try { wrong = aes.Decrypt(cipher, "other", "saltsalt", "SHA1", 2, "1234567890abcdef", 256); }
            catch (CryptographicException) { }
            Assert.NotEqual("S1234567D", wrong);
        }

        [Fact]
        public void NricFieldsEncryptOnceAndShortValuesPassThrough()
        {
            var helper = new AESEncryptHelper(":") { Encryption = AESEncryptBase.EncryptType.Aes };
            string cipher = helper.f_EncryptField("S1234567D");
            // Length above 15 shows that the field was replaced by cipher text, not returned as
            // is.
            Assert.True(cipher.Length > 15);
            Assert.Equal("S1234567D", helper.f_DecryptField(cipher));
            // cipher text is not encrypted a second time; a short value is taken as plain text
            Assert.Throws<Exception>(() => helper.f_EncryptField(cipher));
            Assert.Equal("S1234567D", helper.f_DecryptField("S1234567D"));

            var param = new Dictionary<string, object> { { ":NEW_IC", "S1234567D" }, { ":NAME", "Tan" } };
            // Only the ":NEW_IC" entry is encrypted in place; it equals the earlier cipher, so the
            // output is the same each time for the same input, and ":NAME" is left alone.
            helper.EncryptParamBeforeQuery(ref param);
            Assert.Equal(cipher, param[":NEW_IC"]);
            Assert.Equal("Tan", param[":NAME"]);
        }

        [Fact]
        public void NricFieldsHoldingNullStayNullWhenTheTableIsDecrypted()
        {
            var helper = new AESEncryptHelper(":") { Encryption = AESEncryptBase.EncryptType.Aes };
            var table = new System.Data.DataTable();
            table.Columns.Add("NEW_IC", typeof(string));
            table.Rows.Add(helper.f_EncryptField("S1234567D"));
            table.Rows.Add(DBNull.Value);

            // Decryption runs over the listed columns only, row by row, and must skip a DBNull
            // cell instead of failing on it.
            helper.DecryptNRICField(table, new List<string> { "NEW_IC" });

            Assert.Equal("S1234567D", table.Rows[0]["NEW_IC"]);
            Assert.True(table.Rows[1].IsNull("NEW_IC"));
        }

        [Fact]
        public void AccessFileGivesEachUserTheirOwnPassword()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The access file holds one user:password pair per CRLF-separated line, encrypted as a
            // whole.
            File.WriteAllText(folder + @"\access", new AesEncryption().EncryptString("sa:pw1\r\napp:pw2"));
            var util = new AccessUtil();
            // GetAccess returns a two-element array, user then password, for the line matching the
            // requested user.
            Assert.Equal(new[] { "sa", "pw1" }, util.GetAccess(folder, "sa"));
            Assert.Equal(new[] { "app", "pw2" }, util.GetAccess(folder, "app"));
            Directory.Delete(folder, true);
        }
    }

    public class DateUtilTests
    {
        [Fact]
        public void DateDiffCountsWholeFixedLengthUnits()
        {
            // 100 days later gives the expected counts: 100 days, 3 months, 1 quarter and 14 weeks
            // (100 / 7 = 14.28, truncated). Swapping the dates negates the result.
            var start = new DateTime(2024, 1, 1);
            var end = start.AddDays(100);
            Assert.Equal(100, DateUtil.DateDiff(DateInterval.Day, start, end));
            Assert.Equal(3, DateUtil.DateDiff(DateInterval.Month, start, end));
            Assert.Equal(1, DateUtil.DateDiff(DateInterval.Quarter, start, end));
            Assert.Equal(14, DateUtil.DateDiff(DateInterval.Week, start, end));
            Assert.Equal(-100, DateUtil.DateDiff(DateInterval.Day, end, start));
        }

        [Fact]
        public void WorkingDaysFollowTheWeekPattern()
        {
            double days = 0;
            var monday = new DateTime(2024, 6, 3);
            // Monday through the following Sunday: a pattern of 5 counts 5 days, 5.5 counts five
            // full days and a half, and 4 is refused with false and days reset to 0.
            Assert.True(DateUtil.GetDaysWork(monday, monday.AddDays(6), 5, ref days));
            Assert.Equal(5, days);
            Assert.True(DateUtil.GetDaysWork(monday, monday.AddDays(6), 5.5, ref days));
            Assert.Equal(5.5, days);
            Assert.False(DateUtil.GetDaysWork(monday, monday.AddDays(6), 4, ref days));
            Assert.Equal(0, days);
        }

        [Fact]
        public void MidnightInTwelveHourTimeIsHourZero()
        {
            // The 12 AM hour maps to 00 while 12 PM stays 12, and the output drops the seconds.
            Assert.Equal("00:30", DateUtil.GetAdsTime("12:30:00 AM"));
            Assert.Equal("12:30", DateUtil.GetAdsTime("12:30:00 PM"));
        }

        [Fact]
        public void AMonthFromMarchIsOneMonthAndNoDays()
        {
            // From the first of one month to the first of the next, the expected text is one month
            // and zero days.
            Assert.Equal("1 Months 0 Days", DateUtil.ConvertDaysToMonths(new DateTime(2024, 3, 1), new DateTime(2024, 4, 1)));
        }
    }

    public class LanguageTests
    {
        [Fact]
        public void LookupsFallBackWhenAKeyIsMissing()
        {
            var res = new LanguageResource();
            // Items under SHAREDFOLDERNAME serve the plain Eval lookups.
            res.Entities[LanguageResource.SHAREDFOLDERNAME] = new List<LanguageItem> { new LanguageItem { ID = "Save", Value = "Simpan" } };
            Assert.Equal("Simpan", res.Eval("Save"));
            // Lookup is case-sensitive: "save" misses and yields "", not the value stored for
            // "Save".
            Assert.Equal("", res.Eval("save"));
            Assert.Equal("Default", res.Eval("Missing", "Default"));
            // An unknown page gives a null resource, while EvalByControlID on that page falls back
            // to "".
            Assert.Null(res.GetResource("NoSuchPage"));
            Assert.Equal("", res.EvalByControlID("NoSuchPage", "btnSave"));
        }

        [Fact]
        public void EachPageOfALanguageHoldsOnlyItsOwnItems()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // LoadLanguage2 reads Language\<language>\<project>\<page>.xml under ServerPath; the
            // files are keyed as lower-case project_page, for example "hr_employee".
            Directory.CreateDirectory(folder + @"\Language\Ms\HR");
            File.WriteAllText(folder + @"\Language\Ms\HR\Employee.xml", "<Items><Item><ID>lblName</ID><Value>Nama</Value></Item></Items>");
            File.WriteAllText(folder + @"\Language\Ms\HR\Leave.xml", "<Items><Item><ID>lblDays</ID><Value>Hari</Value></Item></Items>");
            // ServerPath is static, so the old value is saved and restored in finally.
            string serverPath = LanguageConfig.ServerPath;
            LanguageConfig.ServerPath = folder;
            try
            {
                var manager = new LanguageManager();
                manager.LoadLanguage2("Ms");
                Assert.Equal(new[] { "lblName" }, manager.Language.Entities["hr_employee"].ConvertAll(i => i.ID));
                Assert.Equal(new[] { "lblDays" }, manager.Language.Entities["hr_leave"].ConvertAll(i => i.ID));
            }
            finally
            {
                LanguageConfig.ServerPath = serverPath;
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void LoadingAnotherLanguageLeavesTheTextsOfTheCookieLanguage()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder + @"\Language");
            string file = "<Resources><Resource><ID>lblName</ID><Project>HR</Project><Page>Employee</Page><Control>lblName</Control><Value>{0}</Value><RowID>1</RowID></Resource></Resources>";
            File.WriteAllText(folder + @"\Language\En.xml", string.Format(file, "Name"));
            File.WriteAllText(folder + @"\Language\Ms.xml", string.Format(file, "Nama"));
            var context = System.Web.HttpContext.Current;
            // Supplies the virtual and physical application paths that System.Web reads when no
            // host has set them, only if they are still missing.
            if (AppDomain.CurrentDomain.GetData(".appVPath") == null)
            {
                AppDomain.CurrentDomain.SetData(".appVPath", "/");
                AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
            }
            System.Web.HttpContext.Current = new System.Web.HttpContext(new Lorrerex.Tests.eClaim.ClaimTests.HostRequest(folder));
            Lorrerex.eSolution.Language.Resources.ServerPath = folder;
            try
            {
                // With no language cookie on the request the En file is used.
                Assert.Equal("Name", Lorrerex.eSolution.Language.LanguageDictionary.LoadString("lblName")); // En, no cookie
                Lorrerex.eSolution.Language.LanguageDictionary.LoadLanguage("Ms");
                // LoadLanguage("Ms") does not change the text served to this request, which still
                // follows the cookie language and stays "Name".
                Assert.Equal("Name", Lorrerex.eSolution.Language.LanguageDictionary.LoadString("lblName"));
            }
            finally
            {
                // The En dictionary left in the HTTP runtime cache is removed so later tests do
                // not read these texts.
                System.Web.HttpRuntime.Cache.Remove("En");
                System.Web.HttpContext.Current = context;
                Lorrerex.eSolution.Language.Resources.ServerPath = null;
                Directory.Delete(folder, true);
            }
        }
    }
}
