/*
 * Prepares a pending three-day annual leave for E001, with one leave transaction per day, plus
 * session tokens for supervisor E002. A copy of the database is placed under a temporary root, and
 * the leave engine is pointed at it through settings. The constructor loads the engine token,
 * E001's employee record and the ANNU code once. Each test passes these with an approval item to
 * the leave handler, either day by day or for the whole leave header. Balances and mail logs are
 * then read back with one-off scalar queries.
 */
using System;
using System.Data;
using System.IO;
using Lorrerex.DbUtil;
using Lorrerex.Engine.Leave;
using Lorrerex.Engine.Leave.Adapter;
using Lorrerex.Engine.Leave.Class;
using Lorrerex.Engine.Leave.Data;
using Lorrerex.eSolution.eLeave;
using Lorrerex.eSolution.eLeave.Adapter;
using Xunit;

namespace Lorrerex.Tests.eSolution
{
    /// <summary>
    /// Check/Approve Leave (LeaveView2) hands the supervisor's approval to the leave engine: E001's pending 3-day ANNU
    /// leave in March, approved as a whole or by its days, as E002.
    /// </summary>
    public class LeaveApprovalTests : IDisposable
    {
        readonly ESolutionDb data = new ESolutionDb();
        readonly int year = DateTime.Now.Year;
        /// <summary>
        /// Each test instance gets a fresh folder, which Dispose removes, so copies from different
        /// tests stay apart.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + "/";
        TokenItem token = new TokenItem();
        readonly ConfigItem config = new ConfigItem();
        EmployeeItem employee = new EmployeeItem();
        LvCodeItem code = new LvCodeItem();

        public LeaveApprovalTests()
        {
            DbConnect db = data.Open();
            // An empty approval with supervisor E002 makes this leave wait on E002.
            Assert.True(db.ExecuteNonQuery("INSERT INTO EMPLEAVE (AUTOINC, ID, EMPCODE, LEAVE_CODE, START_DATE, END_DATE, [DAY], [HOUR], APRROVED, SUPERVISOR_CODE) VALUES (1, 1, 'E001', 'ANNU', '" + year + "-03-02', '" + year + "-03-04', 3, 0, '', 'E002')"), db.ErrMsg);
            // Each day is stored with approval c, one day and zero hours in month 3. The loop runs
            // from 2 to 4, so AUTOINC equals the day of the month.
            for (int d = 2; d <= 4; d++)
                Assert.True(db.ExecuteNonQuery("INSERT INTO LEAV_TRX (AUTOINC, ID, EMPCODE, LEAVE_CODE, [DATE], [DAY], [HOUR], APPROVED, [YEAR], [MONTH]) VALUES (" + d + ", 1, 'E001', 'ANNU', '" + year + "-03-0" + d + "', 1, 0, 'c', " + year + ", 3)"), db.ErrMsg);
            var session = System.Web.HttpContext.Current.Session;
            session["ELeaveToken"] = new ELeaveToken(ref db, "E002");
            session["LoginToken"] = new Lorrerex.WebUtil.LoginToken { Company = "DEMO", EmpNo = "E002", Year = year.ToString(), Month = "03", ELeaveAccess = "sup" };
            db.CloseConnection();
            // The engine reads the employee from the company's file under AdvDBRoot (Company/DEMO/DEMO.add): a copy.
            Directory.CreateDirectory(root + "Company/DEMO");
            File.Copy(data.Token.Database, root + "Company/DEMO/DEMO.add");
            // Each entry is split at '=' into a setting name and its value.
            foreach (var setting in new[] { "AdvDBRoot=" + root, "AdvServerMode=LOCAL", "ConnectionType=ADS" })
                Lorrerex.Tests.SolutionShared.SolutionSharedDb.Settings.Set(setting.Split('=')[0], setting.Split('=')[1]);
            // GetTokenItem runs only after the settings are in place, and the employee and code
            // lookups both take the token it fills.
            new LeaveAdapter().GetTokenItem(ref token);
            Assert.True(new EmployeeAdapter().GetEmployeeData(new MiscItem { EmpNo = "E001" }, token, ref employee));
            var codes = new DataTable();
            Assert.True(new LvCodeAdapter().GetEntpQuery(new MiscItem { LeaveCode = "ANNU" }, token, employee, ref codes));
            // ToClass turns the code query's table into a single LvCodeItem.
            code = TableConverter.ToClass<LvCodeItem>(codes);
        }

        public void Dispose()
        {
            data.Dispose();
            Directory.Delete(root, true);
        }

        /// <summary>
        /// A fresh item is built on each call, so a test can change fields without affecting
        /// another. The defaults describe leave 1 over all three days, approved Y, with an empty
        /// four-by-five supervisor list.
        /// </summary>
        MiscItem Approval() => new MiscItem
        {
            ID = 1, EmpNo = "E001", LeaveCode = "ANNU", _Approved = "Y", Approved = "", Status = "Y", Day = 3, Reason = "", SupList = new string[4, 5],
            StartDate = new DateTime(year, 3, 2), EndDate = new DateTime(year, 3, 4), Date = new DateTime(year, 3, 2).ToShortDateString()
        };

        object Scalar(string sql)
        {
            DbConnect db = data.Open();
            // Each query opens and closes its own connection.
            object value = LeaveTests.Scalar(db, sql);
            db.CloseConnection();
            return value;
        }

        [Fact]
        public void ApprovingTwoOfThreeDaysTakesTwoDaysOffTheBalance()
        {
            var days = new LeavTrxItemList();
            // The last argument is true only for days 3 and 4, the two days the test expects to be
            // approved.
            for (int d = 2; d <= 4; d++) days.AddItem(d, new DateTime(year, 3, d).ToShortDateString(), "", 1, d > 2);
            var handler = new Leave_Handler();
            Assert.True(handler.ProcessOtherLeaveDetail(code, employee, token, config, Approval(), days), handler.ErrMsg);

            Assert.Equal(2L, Scalar("SELECT COUNT(*) FROM LEAV_TRX WHERE APPROVED = 'Y'"));
            // March's taken count is 2, and the year-end balance of 12 is two below the 14 left
            // after the whole-leave test's 11 plus 3.
            Assert.Equal(2.0, Scalar("SELECT TXTAKE FROM EMP_LVTX WHERE EMPCODE = 'E001' AND [MONTH] = 3"));
            Assert.Equal(12.0, Scalar("SELECT TXBALANCE FROM EMP_LVTX WHERE EMPCODE = 'E001' AND [MONTH] = 12"));
        }

        [Fact]
        public void ApprovingALeaveOverTheNewYearTakesItsDaysOffTheNextYearToo()
        {
            DbConnect db = data.Open();
            // This leave runs from the last day of the year into two days of the next, three days
            // in all.
            Assert.True(db.ExecuteNonQuery("INSERT INTO EMPLEAVE (AUTOINC, ID, EMPCODE, LEAVE_CODE, START_DATE, END_DATE, [DAY], [HOUR], APRROVED, SUPERVISOR_CODE) VALUES (2, 2, 'E001', 'ANNU', '" + year + "-12-31', '" + (year + 1) + "-01-02', 3, 0, '', 'E002')"), db.ErrMsg);
            foreach (var d in new[] { new DateTime(year, 12, 31), new DateTime(year + 1, 1, 1), new DateTime(year + 1, 1, 2) })
                Assert.True(db.ExecuteNonQuery("INSERT INTO LEAV_TRX (ID, EMPCODE, LEAVE_CODE, [DATE], [DAY], [HOUR], APPROVED, [YEAR], [MONTH]) VALUES (2, 'E001', 'ANNU', '" + d.ToString("yyyy-MM-dd") + "', 1, 0, 'c', " + d.Year + ", " + d.Month + ")"), db.ErrMsg);
            // the next leave year, as the shipped data has this one
            Assert.True(db.ExecuteNonQuery("INSERT INTO LEAVESET (PERIOD, START_DATE, END_DATE, PRORATE_METHOD) VALUES ('" + (year + 1) + "', '" + (year + 1) + "-01-01', '" + (year + 1) + "-12-31', 'F')"), db.ErrMsg);
            // Twelve months of next year's balance rows, each entitled to 14 with nothing taken,
            // give the engine rows to post January's days to.
            for (int m = 1; m <= 12; m++)
                Assert.True(db.ExecuteNonQuery("INSERT INTO EMP_LVTX (EMPCODE, LEAVE_CODE, [YEAR], [MONTH], TXENTITLE, TXBF, TXADJU, TXFORFEIT, TXTAKE, TXTOTAL, TXBALANCE, FIN_PERIOD) VALUES ('E001', 'ANNU', " + (year + 1) + ", " + m + ", 14, 0, 0, 0, 0, 14, 14, '" + (year + 1) + "')"), db.ErrMsg);
            db.CloseConnection();
            MiscItem approval = Approval();
            approval.ID = 2;
            approval.StartDate = new DateTime(year, 12, 31);
            approval.EndDate = new DateTime(year + 1, 1, 2);
            approval.Date = approval.StartDate.ToShortDateString();
            // The header path approves the whole leave without a day list.
            new Leave_Handler().ProcessOtherLeaveHeader(code, employee, token, config, approval);

            // One day falls in this year's December and two in next year's January, so each year's
            // month row takes its own share.
            Assert.Equal(1.0, Scalar("SELECT TXTAKE FROM EMP_LVTX WHERE EMPCODE = 'E001' AND [YEAR] = " + year + " AND [MONTH] = 12"));
            Assert.Equal(2.0, Scalar("SELECT TXTAKE FROM EMP_LVTX WHERE EMPCODE = 'E001' AND [YEAR] = " + (year + 1) + " AND [MONTH] = 1"));
        }

        [Fact]
        public void ApprovingTheLeaveTakesItsDaysOffTheBalanceAndMailsTheApplicant()
        {
            // SendEmail reads the mail template under the application's folder (eLeave/Template/Email).
            string app = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            string dir = Path.GetDirectoryName(typeof(LeaveApprovalTests).Assembly.Location);
            while (!File.Exists(Path.Combine(dir, "host", "eSolution.sql"))) dir = Path.GetDirectoryName(dir);
            Directory.CreateDirectory(app + "eLeave/Template/Email");
            File.Copy(Path.Combine(dir, "034_LorrerexeSolutioneLeave/src/Template/Email/LeaveMail.html"), app + "eLeave/Template/Email/LeaveMail.html");
            MiscItem approval = Approval();
            approval.ApplPhysicalPath = app;
            approval.IpAddress = "127.0.0.1";
            var handler = new Leave_Handler();
            handler.ProcessOtherLeaveHeader(code, employee, token, config, approval);
            Directory.Delete(app, true);

            // All three days come off: March takes 3 and the year-end balance falls from 14 to 11.
            Assert.Equal(3.0, Scalar("SELECT TXTAKE FROM EMP_LVTX WHERE EMPCODE = 'E001' AND [MONTH] = 3"));
            Assert.Equal(11.0, Scalar("SELECT TXBALANCE FROM EMP_LVTX WHERE EMPCODE = 'E001' AND [MONTH] = 12"));
            // Sent or not (a mail server may or may not answer on the shipped port), the mail is logged, addressed to the applicant.
            Assert.Equal("e001@demo.example", Scalar("SELECT TO_ADDR FROM MAILLOG WHERE CATEGORY = 'eLeave'").ToString().Trim());
        }

        [Fact]
        public void ADirectApprovalThatEndsTheChainIsMailedAsApproved()
        {
            // Direct approval: E002 is the first and the second approver and there is no third, so E002's first-level approval is final.
            string app = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            string dir = Path.GetDirectoryName(typeof(LeaveApprovalTests).Assembly.Location);
            while (!File.Exists(Path.Combine(dir, "host", "eSolution.sql"))) dir = Path.GetDirectoryName(dir);
            Directory.CreateDirectory(app + "eLeave/Template/Email");
            File.Copy(Path.Combine(dir, "034_LorrerexeSolutioneLeave/src/Template/Email/LeaveMail.html"), app + "eLeave/Template/Email/LeaveMail.html");
            // DirectAppr is set on this instance's token only, so other tests keep the default.
            token.DirectAppr = "1";
            MiscItem approval = Approval();
            // An _Approved value of 1 makes this a first-level approval instead of the default Y.
            approval._Approved = "1";
            // Row 0 names E002 in its first two places and every other entry is empty, so there is
            // no third approver.
            approval.SupList = new string[4, 5] { { "E002", "E002", "", "", "" }, { "", "", "", "", "" }, { "", "", "", "", "" }, { "", "", "", "", "" } };
            approval.ApplPhysicalPath = app;
            approval.IpAddress = "127.0.0.1";
            var handler = new Leave_Handler();
            handler.ProcessOtherLeaveHeader(code, employee, token, config, approval);
            Directory.Delete(app, true);

            // TRANS records the mail's kind, and Approved shows that the first-level approval was
            // treated as final.
            Assert.Equal("Approved", Convert.ToString(Scalar("SELECT TRANS FROM MAILLOG WHERE CATEGORY = 'eLeave'")).Trim());
        }
    }
}
