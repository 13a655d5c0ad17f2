/*
 * Generates the time sheet's reports against the shipped database and checks what lands in their
 * output. Each test seeds BRIRENEX_TRANS, BRIRENEX_TRANS_JOB or BRIRENEX_JOURNAL rows, builds a
 * report class with a credential and a TimeSheetToken, then reads either the saved workbook or the
 * DATA table that LoadData returns. The job-sheet test reaches a protected method through a small
 * subclass. All tests share one xUnit collection, so they never run in parallel with the other
 * tests on that database.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.TimeSheet.Reports;
using Lorrerex.Solution.TimeSheet.Tokens;
using Lorrerex.Tests.SolutionShared;
using NPOI.SS.UserModel;
using Xunit;
using TimeSheetService = Lorrerex.Solution.TimeSheet.Web.Base.Service.TimeSheetService;

namespace Lorrerex.Tests.TimeSheetWeb
{
    /// <summary>
    /// The Report screen's report (047 BaseReport: the shipped CFG_REPORT row, its report class and the shipped template)
    /// generated over the shipped schema.
    /// </summary>
    [Collection(SolutionSharedDb.Collection)]
    public class TimeSheetReportTests
    {
        [Fact]
        public void WorkHoursReportListsTheDaysAtOrOverTheFilter()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                // Two approved days for E001, worked 9 and 7 hours; with a filter of 8, only the
                // 9-hour day on 6 May should appear.
                db.Run("INSERT INTO BRIRENEX_TRANS (ID, EMP_NO, [DATE], STATUS, [TYPE], ACTUAL_SHIFT, WK_HRS) VALUES (1, 'E001', '2024-05-06', 'Approved', '', '', 9)",
                       "INSERT INTO BRIRENEX_TRANS (ID, EMP_NO, [DATE], STATUS, [TYPE], ACTUAL_SHIFT, WK_HRS) VALUES (2, 'E001', '2024-05-07', 'Approved', '', '', 7)");
                // Walks up from the test's working directory until a folder holding host is found,
                // then points at the web project's report templates below that root.
                var dir = Directory.GetCurrentDirectory();
                while (!Directory.Exists(Path.Combine(dir, "host"))) dir = Path.GetDirectoryName(dir);
                dir = Path.Combine(dir, "046_LorrerexSolutionTimeSheetWeb", "src", "Template", "Report");

                var credential = new TimeSheetService().GetCredential(SolutionSharedDb.Company + ",E001,E001,emp,202405,TimeSheet");
                var id = Convert.ToInt32(db.Scalar("SELECT ID FROM CFG_REPORT WHERE MODULE = 'TimeSheet' AND [VALUE] = 'WorkHrs'"));
                var param = new ReportParam { ReportId = id, StartDate = new DateTime(2024, 5, 1), EndDate = new DateTime(2024, 5, 31), Filter = "8", Status = "All" };
                // GetXls fills the shipped template found under dir for the report whose
                // CFG_REPORT ID is given, over 1 to 31 May.
                var xls = new BaseReportManager(credential, new TimeSheetToken()).GetXls(dir, param);

                // The workbook is saved to memory and reopened through NPOI so its cells can be
                // read back; Position must be reset to 0 or WorkbookFactory would start reading at
                // the end of the stream.
                var stream = new MemoryStream();
                xls.Save(stream);
                stream.Position = 0;
                var sheet = WorkbookFactory.Create(stream).GetSheetAt(0);
                // Sheet row 3, the fourth row, holds the first listed day: employee in column 0
                // and hours in column 2. An absent row 4 shows the 7-hour day was left out.
                Assert.Equal("E001", sheet.GetRow(3).GetCell(0).ToString());
                Assert.Equal("9", sheet.GetRow(3).GetCell(2).ToString());
                Assert.Null(sheet.GetRow(4));
            }
        }

        [Fact]
        public void ContinuousReportListsTheRunAfterAGapUpToTheEndOfTheRange()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                // 1, 2, 4, 5 and 6 May worked: only 4 to 6 May are three days in a row.
                foreach (var day in new[] { 1, 2, 4, 5, 6 })
                    db.Run("INSERT INTO BRIRENEX_TRANS (ID, EMP_NO, [DATE], STATUS, [TYPE], ACTUAL_SHIFT, WK_HRS) VALUES (" + day + ", 'E001', '2024-05-0" + day + "', 'Approved', '', '', 8)");

                var report = new Continuous { CredentialToken = Credential(), Token = new TimeSheetToken() };
                // Filter carries the run length of 3; the point here is that the run ending on 6
                // May is listed even though the range goes on to 31 May.
                var data = report.LoadData(new ReportParam { StartDate = new DateTime(2024, 5, 1), EndDate = new DateTime(2024, 5, 31), Filter = "3", Status = "All" }).Tables["DATA"];

                // Days are sorted before comparing, so the report's own row order does not matter.
                Assert.Equal(new[] { 4, 5, 6 }, data.Rows.Cast<DataRow>().Select(r => Convert.ToDateTime(r["DATE"]).Day).OrderBy(d => d).ToArray());
            }
        }

        [Fact]
        public void TotalOtReportTotalsARowWithoutOvertimeAsNothing()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                // An overtime column shown on the time sheet.
                db.Run("ALTER TABLE BRIRENEX_TRANS ADD COLUMN _OT1 DOUBLE",
                       "INSERT INTO CFG_LAYOUT (SORT_NO, MODULE, [TYPE], FIELD_NAME, DISPLAY_NAME, TABLE_NAME, VISIBLE) VALUES (20, 'TimeSheet', 'timesheet', '_OT1', 'OT 1.5', 'BRIRENEX_TRANS', '1')",
                       "INSERT INTO BRIRENEX_TRANS (ID, EMP_NO, [DATE], STATUS, [TYPE], ACTUAL_SHIFT, WK_HRS, _OT1) VALUES (1, 'E001', '2024-05-06', 'Approved', '', '', 10, 2)",
                       "INSERT INTO BRIRENEX_TRANS (ID, EMP_NO, [DATE], STATUS, [TYPE], ACTUAL_SHIFT, WK_HRS) VALUES (2, 'E001', '2024-05-07', 'Approved', '', '', 8)");

                // The _OT1 column and its visible timesheet layout row both exist before the
                // report loads; the first transaction has 2 overtime hours, the second leaves _OT1
                // null.
                var report = new TotalOt { CredentialToken = Credential(), Token = new TimeSheetToken() };
                var data = report.LoadData(new ReportParam { StartDate = new DateTime(2024, 5, 1), EndDate = new DateTime(2024, 5, 31), Filter = "1", Status = "All" }).Tables["DATA"];

                // Ordered by date, 6 May totals 2.0 and 7 May, whose _OT1 is null, totals 0.0; a
                // DBNull in TOTAL_OT would make the double cast throw.
                Assert.Equal(new[] { 2.0, 0.0 }, data.Rows.Cast<DataRow>().OrderBy(r => Convert.ToDateTime(r["DATE"])).Select(r => (double)r["TOTAL_OT"]).ToArray());
            }
        }

        [Fact]
        public void TimesheetReportGivesAJobTheLocationOfThePunchOnItsOwnDay()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                // The job sheet's period column, which the shipped schema leaves out.
                db.Run("ALTER TABLE BRIRENEX_TRANS_JOB ADD COLUMN PERIOD CHAR(100)",
                       "INSERT INTO BRIRENEX_TRANS_JOB (ID, LINK_ID, EMP_NO, [DATE], [TIME], TIMEIN, TIMEOUT, JOB_NO, WK_HRS) VALUES (1, 2, 'E001', '2024-05-07', '08:00:00', '08:00:00', '17:00:00', 'J1', 8)",
                       "INSERT INTO BRIRENEX_JOURNAL (ID, EMP_NO, DATE_TIME, IN_OUT, LOCATION) VALUES (1, 'E001', '2024-05-06 08:00:00', 'IN', 'Office')",
                       "INSERT INTO BRIRENEX_JOURNAL (ID, EMP_NO, DATE_TIME, IN_OUT, LOCATION) VALUES (2, 'E001', '2024-05-07 08:00:00', 'IN', 'Site')");

                // The report's job sheet part, run for all employees (no employee list).
                var report = new TimesheetJobs { CredentialToken = Credential(), Token = new TimeSheetToken { ImportJob = "1", MobileInOut = "1" } };
                // The only job is on 7 May, linked to transaction 2; punches exist on 6 May at
                // Office and 7 May at Site, so the job must take Site from its own day's punch.
                var jobs = report.Jobs(new ReportParam { StartDate = new DateTime(2024, 5, 1), EndDate = new DateTime(2024, 5, 31), Status = "All" });

                Assert.Equal("Site", jobs.Rows.Cast<DataRow>().Single()["LOCATION"]);
            }
        }

        /// <summary>
        /// Exposes Timesheet's protected GetJobSheet so the job sheet can be built alone, starting
        /// from an empty table.
        /// </summary>
        class TimesheetJobs : Timesheet
        {
            public DataTable Jobs(ReportParam param)
            {
                return GetJobSheet(new DataTable(), param);
            }
        }

        [Fact]
        public void CheckInReportFindsACheckInAfterTheShiftsDayBoundary()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                // E001 works WG1's night shift, whose day starts at 12:00, on 9 and 10 March 2026 and
                // checks in at 20:00 on the 10th.
                db.Run("INSERT INTO BRIRENEX_SHIFT (WORKGROUP, SHIFT, SHIFT_DESC, TIMEIN, TIMEOUT, SHIFT_HRS, DAY2_BT, ACTIVE) VALUES ('WG1', 'N', 'Night', '20:00:00', '05:00:00', 8, '12:00:00', 1)",
                       "UPDATE EMP_CLD SET GROUP_CODE = 'WG1', SHIFT = 'N' WHERE EMP_NO = 'E001' AND [DATE] IN ('2026-03-09', '2026-03-10')",
                       "INSERT INTO BRIRENEX_JOURNAL (ID, EMP_NO, DATE_TIME, IN_OUT) VALUES (1, 'E001', '2026-03-10 20:00:00', 'IN')");

                var report = new CheckIn { CredentialToken = Credential(), Token = new TimeSheetToken() };
                // CheckIn reads a single Date rather than a range; E001's row must carry the exact
                // 20:00 punch of that date.
                var data = report.LoadData(new ReportParam { Date = new DateTime(2026, 3, 10) }).Tables["DATA"];

                // Single fails if E001 is missing or listed twice; other employees' rows are
                // ignored.
                var row = data.Rows.Cast<DataRow>().Single(r => r["EMP_NO"].ToString().Trim() == "E001");
                Assert.Equal(new DateTime(2026, 3, 10, 20, 0, 0), row["TIME"]);
            }
        }

        /// <summary>
        /// ADMIN credential built by the service from the same comma-separated form the E001 tests
        /// use.
        /// </summary>
        static Lorrerex.Solution.Shared.Tokens.CredentialToken Credential()
        {
            return new TimeSheetService().GetCredential(SolutionSharedDb.Company + ",ADMIN,ADMIN,hr,202405,TimeSheet");
        }
    }
}
