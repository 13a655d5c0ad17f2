/*
 * Tests eLeave's year-end work on a fresh ESolutionDb for each test. The first copies this year's
 * administration and prorate setup into next year, calling the copy twice to show it adds no
 * duplicate. The second moves a plain attachment into a password-protected zip and repoints its
 * EMPLEAVE row. The third calls the new-year page's private InitializeNewYear by reflection with
 * carry-forward method 5 and checks that the whole 14-day balance is booked as forfeited.
 */
using System;
using System.IO;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eLeave.Adapter;
using Xunit;

namespace Lorrerex.Tests.eSolution
{
    /// <summary>
    /// eLeave's new-year copy of last year's setup and the migration of plain attachments into archives.
    /// </summary>
    public class LeaveNewYearTests : IDisposable
    {
        readonly ESolutionDb data = new ESolutionDb();

        public void Dispose() { data.Dispose(); }

        [Fact]
        public void LastYearsAdministrationAndProrateSetupAreCopiedOnceWithTheirDatesAYearOn()
        {
            // next is the year the setup is copied into.
            int year = DateTime.Now.Year, next = year + 1;
            DbConnect db = data.Open();
            // A prorate row for this year, so the copy has one row to carry into next year.
            Assert.True(db.ExecuteNonQuery("INSERT INTO PRORATEALLOCATE (LEAVE_SCHEME, COMPANY_CODE, LEAVE_CODE, [YEAR], NO_OF_MONTHS, ENTITLEMENT) VALUES ('S1', 'C1', 'ANNU', " + year + ", 6, 7)"), db.ErrMsg);
            var leave = new LeaveAdapter();

            Assert.True(leave.CopyLeaveAdministration(next.ToString()), leave.ErrMsg);
            Assert.True(leave.CopyLeaveProrateSetup(next.ToString()), leave.ErrMsg);
            // A second administration copy into the same year must still succeed but add nothing,
            // as the count below shows.
            Assert.True(leave.CopyLeaveAdministration(next.ToString()), leave.ErrMsg);

            Assert.Equal(1L, LeaveTests.Scalar(db, "SELECT COUNT(*) FROM LEAVESET WHERE PERIOD = '" + next + "'"));
            // The copied leave year starts on 1 January of next year.
            Assert.Equal(new DateTime(next, 1, 1), Convert.ToDateTime(LeaveTests.Scalar(db, "SELECT START_DATE FROM LEAVESET WHERE PERIOD = '" + next + "'")));
            Assert.Equal(7.0, LeaveTests.Scalar(db, "SELECT ENTITLEMENT FROM PRORATEALLOCATE WHERE [YEAR] = " + next));
            // Two rows: this year's seeded row and its one copy, which keeps the entitlement of 7.
            Assert.Equal(2L, LeaveTests.Scalar(db, "SELECT COUNT(*) FROM PRORATEALLOCATE"));
            db.CloseConnection();
        }

        [Fact]
        public void APlainAttachmentIsZippedAndItsLeavePointedAtTheArchive()
        {
            // Ends with the separator because file names are appended to it by concatenation.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            File.WriteAllText(dir + "mc.txt", "medical certificate");
            DbConnect db = data.Open();
            Assert.True(db.ExecuteNonQuery("INSERT INTO EMPLEAVE (ID, EMPCODE, ATTACHMENT1) VALUES (7, 'E001', 'mc.txt')"), db.ErrMsg);
            var leave = new LeaveAdapter();

            // The seeded row pointing at mc.txt is the one attachment still to migrate.
            Assert.Equal(1, leave.GetAttachmentCount(ref db));
            // A record count that is not a number is refused with this message before anything is
            // migrated.
            Assert.Equal("Invalid number of records to migrate.", leave.MigrateOldAttachment(ref db, "x", dir, "pw"));
            // Five is above the one pending record, so the single attachment is migrated.
            Assert.Equal("Success.", leave.MigrateOldAttachment(ref db, "5", dir, "pw"));

            // The row now names the archive and the plain file is gone.
            Assert.Equal("mc.zip", LeaveTests.Scalar(db, "SELECT ATTACHMENT1 FROM EMPLEAVE WHERE ID = 7").ToString().Trim());
            Assert.False(File.Exists(dir + "mc.txt"));
            string name = "", msg = "";
            // Reading the zip back with the same password "pw" gives the original text.
            Assert.Equal("medical certificate", System.Text.Encoding.UTF8.GetString(Lorrerex.WebUtil.FileAttachUtil.Download(dir + "mc.zip", "", "pw", ref name, ref msg)));
            // Once migrated, the attachment no longer counts as pending.
            Assert.Equal(0, leave.GetAttachmentCount(ref db));
            db.CloseConnection();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ForfeitingTheWholeBalanceRecordsLastYearsBalanceAsForfeited()
        {
            // E001 ends this year with 14 days of ANNU left; carry forward method 5 forfeits all of it.
            int year = DateTime.Now.Year, next = year + 1;
            DbConnect db = data.Open();
            // The page reads the ELeaveToken from the session, so it is stored before the page is
            // used.
            System.Web.HttpContext.Current.Session["ELeaveToken"] = new Lorrerex.eSolution.eLeave.ELeaveToken(ref db, "E002");
            var context = System.Web.HttpContext.Current;
            // The page is constructed while HttpContext.Current is null. The context is restored
            // right after so that InitializeNewYear still finds the session.
            System.Web.HttpContext.Current = null;
            var page = new Lorrerex.eSolution.eLeave.LeaveInitializeNewYear();
            System.Web.HttpContext.Current = context;
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            // Each private drop-down is replaced by a list holding one item, so its selected value
            // is next year for ddlYear and method 5 for ddlMethod.
            foreach (var pick in new[] { new[] { "ddlYear", next.ToString() }, new[] { "ddlMethod", "5" } })
            {
                var list = new System.Web.UI.WebControls.DropDownList();
                list.Items.Add(pick[1]);
                typeof(Lorrerex.eSolution.eLeave.LeaveInitializeNewYear).GetField(pick[0], flags).SetValue(page, list);
            }
            // A one-row leave-code table for ANNU, passed to InitializeNewYear as its DataRow
            // argument.
            var codes = new System.Data.DataTable();
            codes.Columns.Add("CODE"); codes.Columns.Add("LEAVE_IND"); codes.Columns.Add("METHOD");
            codes.Rows.Add("ANNU", "", "W");
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // en-GB while InitializeNewYear runs; the thread's own culture is put back right after
            // the call.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-GB");
            // Positional arguments, with 14.0 as E001's remaining balance. Slot 9 is the out
            // value, which Invoke writes back into args.
            var args = new object[] { db, "E001", codes.Rows[0], 0.0, 0.0, 14.0, new DateTime(next, 1, 1), new DateTime(next, 12, 31), new DateTime(year - 3, 5, 1), null };
            object done = typeof(Lorrerex.eSolution.eLeave.LeaveInitializeNewYear).GetMethod("InitializeNewYear", flags).Invoke(page, args);
            System.Threading.Thread.CurrentThread.CurrentCulture = culture;

            Assert.True((bool)done);
            // Nothing is carried into next year once all 14 days are forfeited.
            Assert.Equal(0.0, (double)args[9]);
            // The forfeit is booked as an EMPLIEU adjustment of type '4' for minus the whole
            // balance.
            Assert.Equal(-14.0, LeaveTests.Scalar(db, "SELECT LVDAY FROM EMPLIEU WHERE EMP_NO = 'E001' AND ADJU_TYPE = '4'"));
            db.CloseConnection();
        }
    }
}
