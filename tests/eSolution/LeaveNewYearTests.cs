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
            int year = DateTime.Now.Year, next = year + 1;
            DbConnect db = data.Open();
            Assert.True(db.ExecuteNonQuery("INSERT INTO PRORATEALLOCATE (LEAVE_SCHEME, COMPANY_CODE, LEAVE_CODE, [YEAR], NO_OF_MONTHS, ENTITLEMENT) VALUES ('S1', 'C1', 'ANNU', " + year + ", 6, 7)"), db.ErrMsg);
            var leave = new LeaveAdapter();

            Assert.True(leave.CopyLeaveAdministration(next.ToString()), leave.ErrMsg);
            Assert.True(leave.CopyLeaveProrateSetup(next.ToString()), leave.ErrMsg);
            Assert.True(leave.CopyLeaveAdministration(next.ToString()), leave.ErrMsg);

            Assert.Equal(1L, LeaveTests.Scalar(db, "SELECT COUNT(*) FROM LEAVESET WHERE PERIOD = '" + next + "'"));
            Assert.Equal(new DateTime(next, 1, 1), Convert.ToDateTime(LeaveTests.Scalar(db, "SELECT START_DATE FROM LEAVESET WHERE PERIOD = '" + next + "'")));
            Assert.Equal(7.0, LeaveTests.Scalar(db, "SELECT ENTITLEMENT FROM PRORATEALLOCATE WHERE [YEAR] = " + next));
            Assert.Equal(2L, LeaveTests.Scalar(db, "SELECT COUNT(*) FROM PRORATEALLOCATE"));
            db.CloseConnection();
        }

        [Fact]
        public void APlainAttachmentIsZippedAndItsLeavePointedAtTheArchive()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            File.WriteAllText(dir + "mc.txt", "medical certificate");
            DbConnect db = data.Open();
            Assert.True(db.ExecuteNonQuery("INSERT INTO EMPLEAVE (ID, EMPCODE, ATTACHMENT1) VALUES (7, 'E001', 'mc.txt')"), db.ErrMsg);
            var leave = new LeaveAdapter();

            Assert.Equal(1, leave.GetAttachmentCount(ref db));
            Assert.Equal("Invalid number of records to migrate.", leave.MigrateOldAttachment(ref db, "x", dir, "pw"));
            Assert.Equal("Success.", leave.MigrateOldAttachment(ref db, "5", dir, "pw"));

            Assert.Equal("mc.zip", LeaveTests.Scalar(db, "SELECT ATTACHMENT1 FROM EMPLEAVE WHERE ID = 7").ToString().Trim());
            Assert.False(File.Exists(dir + "mc.txt"));
            string name = "", msg = "";
            Assert.Equal("medical certificate", System.Text.Encoding.UTF8.GetString(Lorrerex.WebUtil.FileAttachUtil.Download(dir + "mc.zip", "", "pw", ref name, ref msg)));
            Assert.Equal(0, leave.GetAttachmentCount(ref db));
            db.CloseConnection();
            Directory.Delete(dir, true);
        }
    }
}
