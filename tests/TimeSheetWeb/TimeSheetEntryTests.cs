using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.TimeSheet.Handlers.Import;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Tests.SolutionShared;
using Xunit;
using TimeSheetService = Lorrerex.Solution.TimeSheet.Web.Base.Service.TimeSheetService;

namespace Lorrerex.Tests.TimeSheetWeb
{
    /// <summary>
    /// A time sheet as the TimeSheet screen enters and lists it (047: the time sheet service saves a
    /// day's times, the list adds its total row), on the shipped schema (host/Solution.sql).
    /// </summary>
    [Collection(SolutionSharedDb.Collection)]
    public class TimeSheetEntryTests
    {
        const string Auth = SolutionSharedDb.Company + ",E001,E001,emp,202405,TimeSheet";

        static SolutionSharedDb Db() => SolutionSharedDb.Shipped();

        /// <summary>The day's times as the grid posts them (a "timesheet" row and its breaks).</summary>
        static DataSet Times(string timeIn, string timeOut)
        {
            var ts = new DataTable("timesheet");
            ts.Columns.Add("TIMEIN"); ts.Columns.Add("TIMEOUT");
            ts.Rows.Add(timeIn, timeOut);
            var ds = new DataSet();
            ds.Tables.Add(ts);
            ds.Tables.Add(new DataTable("timesheet_break"));
            return ds;
        }

        [Fact]
        public void DaysEnteredAreSavedAndTotalled()
        {
            using (var db = Db())
            {
                db.Run("INSERT INTO CFG_LAYOUT (MODULE, TABLE_NAME, [TYPE], FIELD_NAME, SORT_NO) VALUES ('TimeSheet', 'BRIRENEX_TRANS_SUM', 'sumsheet', 'WK_HRS', 1)",
                       "INSERT INTO BRIRENEX_SHIFT (WORKGROUP, SHIFT, TIMEIN, TIMEOUT, SHIFT_HRS) VALUES ('WG1', 'D', '08:00:00', '17:00:00', 8)",
                       "INSERT INTO EMP_CLD (EMP_NO, [DATE], GROUP_CODE, SHIFT, WORKCODE) VALUES ('E001', '2024-05-06', 'WG1', 'D', 'W')",
                       "INSERT INTO EMP_CLD (EMP_NO, [DATE], GROUP_CODE, SHIFT, WORKCODE) VALUES ('E001', '2024-05-07', 'WG1', 'D', 'W')",
                       "INSERT INTO BRIRENEX_TRANS (ID, EMP_NO, [DATE], STATUS, [TYPE], ACTUAL_SHIFT) VALUES (1, 'E001', '2024-05-06', '', '', '')",
                       "INSERT INTO BRIRENEX_TRANS (ID, EMP_NO, [DATE], STATUS, [TYPE], ACTUAL_SHIFT) VALUES (2, 'E001', '2024-05-07', '', '', '')");
                var service = new TimeSheetService();
                service.SaveTimeSheet(Auth, 1, "", Times("08:00", "17:00"));
                service.SaveTimeSheet(Auth, 2, "", Times("08:00", "18:30"));

                var dt = service.GetTimeSheet(Auth, new List<int?> { 1, 2 });
                var manager = new TimeSheetManager(service.GetCredential(Auth));
                manager.CreateSum(dt);
                manager.CreateTotal(dt);

                Assert.Equal("Pending", db.Scalar("SELECT STATUS FROM BRIRENEX_TRANS WHERE ID = 1").ToString().Trim());
                var total = dt.Rows[dt.Rows.Count - 1];
                Assert.Equal(new[] { 9d, 10.5 }, dt.Rows.Cast<DataRow>().Take(2).Select(r => (double)r["WK_HRS"]));
                Assert.Equal(19.5, (double)total["WK_HRS"]);
                Assert.Equal(16d, (double)total["NM_HRS"]);
                Assert.Equal(1.5, (double)total["EXT_HRS"]);
            }
        }

        /// <summary>
        /// The day rows come from the calendar: Shift Schedule writes the pattern's shifts into it, and the time
        /// sheet's Import (047 BaseTimeSheet.ImportData) makes one row per day from it.
        /// </summary>
        [Fact]
        public void ImportMakesTheDayRowsFromTheScheduledCalendar()
        {
            using (var db = Db())
            {
                var credential = new TimeSheetService().GetCredential(Auth);
                var day = new DateTime(2026, 1, 5);
                new CalendarManager(credential).Update("E001", "WG1", "P1", day, day.AddDays(1));
                new ImportManager(credential).Import(new[] { "E001" }, day, day.AddDays(1));

                Assert.Equal("2|D|", db.Scalar("SELECT COUNT(*) || '|' || MIN(SHIFT) || '|' || ifnull(MAX(ERROR), '') FROM BRIRENEX_TRANS WHERE EMP_NO = 'E001'").ToString());
            }
        }

        /// <summary>Batch Approve carries a day's approval to its weekly row (045 WeeklySheetAdapter.UpdateStatus).</summary>
        [Fact]
        public void ApprovingTheDaysApprovesTheirWeek()
        {
            using (var db = Db())
            {
                db.Run("INSERT INTO BRIRENEX_TRANS (EMP_NO, [DATE], STATUS) VALUES ('E001', '2024-05-06', 'Approved (1)'), ('E001', '2024-05-07', 'Pending')",
                       "INSERT INTO BRIRENEX_TRANS_WEEK (EMP_NO, [DATE], STATUS) VALUES ('E001', '2024-05-06', ''), ('E001', '2024-05-07', '')");
                var param = new WeeklySheetParam();
                param.Query.InEmpNo = new List<string> { "E001" };
                new Lorrerex.Solution.TimeSheet.Handlers.WeeklySheetHandler(new TimeSheetService().GetCredential(Auth)).UpdateStatus(param);

                Assert.Equal("Approved,", db.Scalar("SELECT group_concat(ifnull(STATUS, ''), ',') FROM (SELECT STATUS FROM BRIRENEX_TRANS_WEEK ORDER BY [DATE])").ToString());
            }
        }

        /// <summary>The Journal screen lists the punches of the chosen employees by their card numbers.</summary>
        [Fact]
        public void PunchesAreListedByCardNumber()
        {
            using (var db = Db())
            {
                db.Run("INSERT INTO BRIRENEX_JOURNAL (EMP_NO, CARD_NO, DATE_TIME) VALUES ('E001', 'C1', '2024-05-06 08:00:00')",
                       "INSERT INTO BRIRENEX_JOURNAL (EMP_NO, CARD_NO, DATE_TIME) VALUES ('E002', 'C2', '2024-05-06 08:05:00')");
                var param = new JournalParam { OrderBy = JournalParam.OrderBys.EmpNo_DateTime };
                param.Query.InCardNo = new List<string> { "C2" };
                var dt = new JournalHandler(new TimeSheetService().GetCredential(Auth)).Get(param);
                Assert.Equal(new[] { "E002" }, dt.Rows.Cast<DataRow>().Select(r => r["EMP_NO"].ToString().Trim()));
            }
        }

        /// <summary>
        /// The job sheet page saves the grid's new lines, which carry temporary ids (-1, -2: 047
        /// TimeSheetService.SaveJobSheet); each day's lines get ids of their own.
        /// </summary>
        [Fact]
        public void JobSheetLinesAreSavedOnTwoDays()
        {
            using (var db = Db())
            {
                var handler = new Lorrerex.Solution.TimeSheet.Handlers.JobSheetHandler(new TimeSheetService().GetCredential(Auth));
                foreach (var day in new[] { 1, 2 })
                    handler.Insert(new Lorrerex.Solution.TimeSheet.Entities.JobSheetEntity { Id = -1, LinkId = day, EmpNo = "E001", JobNo = "J1", WorkHours = 8 });

                Assert.Equal("1,2", db.Scalar("SELECT group_concat(LINK_ID) FROM (SELECT LINK_ID FROM BRIRENEX_TRANS_JOB WHERE ID > 0 ORDER BY ID)").ToString());
            }
        }

        /// <summary>
        /// The job sheet keys a day whose two lines share a time and a third comes one second later: the
        /// second line's key moves a second on, so the third's moves further and all three stay keyed.
        /// </summary>
        [Fact]
        public void JobSheetLinesAtTheSameTimeAndOneSecondLaterAreKeyed()
        {
            using (Db())
            {
                var jobs = new DataTable();
                jobs.Columns.Add("EMP_NO"); jobs.Columns.Add("DATE", typeof(DateTime)); jobs.Columns.Add("TIME", typeof(TimeSpan));
                jobs.Rows.Add("E001", new DateTime(2024, 5, 6), new TimeSpan(8, 0, 0));
                jobs.Rows.Add("E001", new DateTime(2024, 5, 6), new TimeSpan(8, 0, 0));
                jobs.Rows.Add("E001", new DateTime(2024, 5, 6), new TimeSpan(8, 0, 1));
                var handler = new Lorrerex.Solution.TimeSheet.Handlers.JobSheetHandler(new TimeSheetService().GetCredential(Auth));

                handler.SetKey(jobs);

                Assert.Equal(3, jobs.Rows.Cast<DataRow>().Select(r => r["KEY"].ToString()).Distinct().Count());
            }
        }

        /// <summary>
        /// Batch Approve lists each employee by name: the import leaves the day rows' own name empty. With weekly
        /// shifts on (shipped weekly_shift 1) it also reads the week rows by its layout type, which ships for them.
        /// </summary>
        [Fact]
        public void BatchApproveListsTheEmployeesName()
        {
            using (var db = Db())
            {
                db.Run("INSERT INTO BRIRENEX_TRANS (EMP_NO, [DATE], STATUS, WK_HRS) VALUES ('E001', '2024-05-06', 'Pending', 8), ('E001', '2024-05-07', 'Pending', 9)",
                       "INSERT INTO BRIRENEX_TRANS_WEEK (EMP_NO, [DATE], PERIOD) VALUES ('E001', '2024-05-06', '1')");
                var credential = new TimeSheetService().GetCredential(SolutionSharedDb.Company + ",E002,E002,sup,202405,TimeSheet");
                var manager = new TimeSheetManager(credential);

                var dt = manager.GetBatch("E001", null, new DateTime(2024, 5, 6), new DateTime(2024, 5, 7));

                Assert.Equal("Demo User", dt.Rows[0]["EMP_NAME"].ToString().Trim());
                Assert.Equal(17d, Convert.ToDouble(dt.Rows[0]["WK_HRS"]));
                var weeks = new WeeklySheetManager(credential).Get(new QueryItem { DataType = "timesheetInBatchApprove", Employees = "E001", StartDate = new DateTime(2024, 5, 6), EndDate = new DateTime(2024, 5, 7) });
                Assert.Equal("E001", weeks.Rows[0]["EMP_NO"].ToString().Trim());
            }
        }

        /// <summary>
        /// The import reloads the days before it cleans each one (045 ImportManager.Clean reads the day's stored shifts
        /// through TimeSheetHandler.Locate); a day with one row keeps one shift however often the days are loaded.
        /// </summary>
        [Fact]
        public void ADaysShiftIsLocatedOnceWhenTheDaysAreLoadedAgain()
        {
            using (var db = Db())
            {
                db.Run("INSERT INTO BRIRENEX_TRANS (EMP_NO, [DATE], SHIFT) VALUES ('E001', '2024-05-06', 'D')");
                var handler = new Lorrerex.Solution.TimeSheet.Handlers.TimeSheetHandler(new Lorrerex.Solution.Shared.Tokens.CredentialToken { Company = SolutionSharedDb.Company, LoginId = "E001" });
                var day = new DateTime(2024, 5, 6);
                handler.Load(day, day, "E001");
                handler.Load(day, day, "E001");

                Assert.Equal("D", handler.Locate("E001", day));
            }
        }

        [Fact]
        public void ALineAddedWithoutItsTimesIsRefused()
        {
            using (var db = Db())
            {
                db.Run("INSERT INTO BRIRENEX_TRANS (ID, EMP_NO, [DATE], STATUS, [TYPE], ACTUAL_SHIFT) VALUES (1, 'E001', '2024-05-06', '', '', '')");
                var ex = Assert.Throws<CustomException>(() => new TimeSheetService().AddTimeSheet(Auth, 1, "", new DataSet()));
                Assert.Equal("No adjustment", ex.Message);
            }
        }

        /// <summary>
        /// The mobile time sheet's day (047 TimeSheetService.GetTimeSheetJson) shows who approved it when its layout
        /// holds both approver fields.
        /// </summary>
        [Fact]
        public void TheMobileDayShowsTheApproversName()
        {
            using (var db = Db())
            {
                db.Run("INSERT INTO CFG_LAYOUT (SORT_NO, MODULE, [TYPE], FIELD_NAME, DISPLAY_NAME, TABLE_NAME, VISIBLE, CATEGORY) VALUES (7, 'TimeSheet', 'timesheetMobile', 'APPROVED_BY', 'Approved By', 'BRIRENEX_TRANS', '0', 'LIST'), (8, 'TimeSheet', 'timesheetMobile', '$APPROVED_BY_NAME', 'Approver', 'BRIRENEX_TRANS', '1', 'LIST')",
                       "INSERT INTO BRIRENEX_TRANS (ID, EMP_NO, [DATE], STATUS, APPROVED_BY) VALUES (1, 'E001', '2024-05-06', 'Approved', 'E002')");
                var items = new TimeSheetService().GetTimeSheetJson(Auth, 1, "emp");

                Assert.Equal("Demo Supervisor", items.Single(i => i.Column == "APPROVED_BY_NAME").Value);
            }
        }

        /// <summary>
        /// The time sheet service's contract (047 ITimeSheetService) is described, as a service host does when it opens.
        /// </summary>
        [Fact]
        public void TheServiceContractIsDescribed()
        {
            var contract = System.ServiceModel.Description.ContractDescription.GetContract(typeof(Lorrerex.Solution.TimeSheet.Web.Base.Service.ITimeSheetService));

            Assert.Equal(contract.Operations.Count, contract.Operations.Select(o => o.Name).Distinct().Count());
        }

        /// <summary>
        /// The job sheet's job list (047 WebService TimeSheetService.GetJobNoList) is JSON the page can read when a job's
        /// description, shown in place of its code (job_no_key's second value), holds a double quote.
        /// </summary>
        [Fact]
        public void TheJobListReadsWithAQuoteInADescription()
        {
            using (var db = Db())
            {
                db.Run("UPDATE CFG_PARAM SET VALUE2 = '1' WHERE MODULE = 'TimeSheet' AND CODE = 'job_no_key'",
                       "UPDATE CODE SET [DESC] = 'Pipe 12\" fitting' WHERE CATEGORY = 'JOB' AND CODE = 'J2'");
                var ctx = new System.Web.HttpContext(new System.Web.HttpRequest("", "http://127.0.0.1/Solution/TimeSheet/WebService/TimeSheetService.asmx", ""), new System.Web.HttpResponse(TextWriter.Null));
                System.Web.SessionState.SessionStateUtility.AddHttpSessionStateToContext(ctx, new System.Web.SessionState.HttpSessionStateContainer("s",
                    new System.Web.SessionState.SessionStateItemCollection(), new System.Web.HttpStaticObjectsCollection(), 10, true, System.Web.HttpCookieMode.UseCookies,
                    System.Web.SessionState.SessionStateMode.InProc, false));
                ctx.Session["SignInToken"] = new Lorrerex.Solution.Shared.Tokens.SignInToken { Company = SolutionSharedDb.Company, LoginId = "E001", EmpNo = "E001", Period = "202405" };
                System.Web.HttpContext.Current = null; // mono reads the serializer's web configuration only outside a request
                var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                System.Web.HttpContext.Current = ctx;
                try
                {
                    var json = new Lorrerex.Solution.TimeSheet.Web.Base.WebService.TimeSheetService().GetJobNoList();
                    var options = (object[])serializer.DeserializeObject(json);

                    Assert.Contains(options, o => (string)((Dictionary<string, object>)((Dictionary<string, object>)o)["option"])["text"] == "Pipe 12\" fitting");
                }
                finally
                {
                    System.Web.HttpContext.Current = null;
                }
            }
        }
    }
}
