/*
 * Exercises eLeave's adapters, reports and pages over the shipped schema in today's year, mostly
 * for E001, with E002 passed in or signed in as the other employee. Many tests apply a leave
 * through LeaveAdapter.AddLeave. They then check the rows it writes (EMPLEAVE, one LEAV_TRX per
 * day, the monthly EMP_LVTX balances) or what ReportFactoryProvider builds from them, with an
 * ELeaveToken and a LoginToken in the session. Pages are made while HttpContext.Current is null,
 * then given the request, response and fresh controls through reflection, and a single handler is
 * invoked. Other tests pass values containing an apostrophe to the adapters' lookups and expect
 * the row to be found.
 */
using System;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eLeave;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.eSolution.eLeave.Report;
using Xunit;

namespace Lorrerex.Tests.eSolution
{
    /// <summary>
    /// eLeave over the shipped data: E001 has 14 days of ANNU this year (EMP_LVTX, month by month).
    /// </summary>
    public class LeaveTests : IDisposable
    {
        /// <summary>
        /// A new database and request per test. Its constructor also makes HttpContext.Current the
        /// request whose session the tests fill.
        /// </summary>
        readonly ESolutionDb data = new ESolutionDb();

        public void Dispose() { data.Dispose(); }

        /// <summary>
        /// Runs a one-value query and fails the test with the connection's ErrMsg if the query
        /// fails. The value comes back in the provider's own type, which is why counts are compared
        /// with long literals such as 2L and balances with doubles such as 14.0.
        /// </summary>
        internal static object Scalar(DbConnect db, string sql)
        {
            object value = null;
            Assert.True(db.ExecuteScalar(sql, false, ref value), db.ErrMsg);
            return value;
        }

        [Fact]
        public void AnApprovedLeaveReducesTheBalanceAndOnePastTheBalanceIsRefused()
        {
            // All dates are built in the current year, the year the shipped balances hold.
            int year = DateTime.Now.Year;
            DbConnect db = data.Open();
            var leave = new LeaveAdapter();

            // 2 to 3 March is two days. The leave is stored already approved, with one LEAV_TRX
            // row per day.
            Assert.True(leave.AddLeave(db, "E001", "ANNU", new DateTime(year, 3, 2), new DateTime(year, 3, 3), "", "E002"), leave.ErrMsg);
            Assert.Equal("Y", Scalar(db, "SELECT APRROVED FROM EMPLEAVE WHERE EMPCODE = 'E001'"));
            Assert.Equal(2L, Scalar(db, "SELECT COUNT(*) FROM LEAV_TRX WHERE EMPCODE = 'E001' AND APPROVED = 'Y'"));
            // Worked balance: February stays at the full 14, and March drops by the two days to
            // 12, so the deduction starts in the leave's own month.
            Assert.Equal(14.0, Scalar(db, "SELECT TXBALANCE FROM EMP_LVTX WHERE EMPCODE = 'E001' AND [MONTH] = 2"));
            Assert.Equal(12.0, Scalar(db, "SELECT TXBALANCE FROM EMP_LVTX WHERE EMPCODE = 'E001' AND [MONTH] = 3"));

            // A whole April, 30 days, against the 12 left is refused with the entitlement message,
            // and no second EMPLEAVE row is written.
            Assert.False(leave.AddLeave(db, "E001", "ANNU", new DateTime(year, 4, 1), new DateTime(year, 4, 30), "", "E002"));
            Assert.Equal("Leave applied has exceeded entitlement", leave.ErrMsg);
            Assert.Equal(1L, Scalar(db, "SELECT COUNT(*) FROM EMPLEAVE"));
            db.CloseConnection();
        }

        [Fact]
        public void TheViewAndApproveGridsShowEachApplicationsDaysUnderIt()
        {
            int year = DateTime.Now.Year;
            DbConnect db = data.Open();
            Assert.True(new LeaveAdapter().AddLeave(db, "E001", "ANNU", new DateTime(year, 3, 2), new DateTime(year, 3, 3), "", "E002"));
            var ds = new DataSet1();
            DataTable empleave = ds.empleave, leavTrx = ds.leav_trx;
            // Both tables are filled into the typed DataSet1, so its first relation links each
            // EMPLEAVE row to its LEAV_TRX rows. The 2-day leave gives two children.
            Assert.True(db.FillTable("SELECT * FROM EMPLEAVE", false, ref empleave) && db.FillTable("SELECT * FROM LEAV_TRX", false, ref leavTrx), db.ErrMsg);
            Assert.Equal(2, empleave.Rows[0].GetChildRows(ds.Relations[0]).Length);
            db.CloseConnection();
        }

        [Fact]
        public void TheLeaveTakenReportListsALeaveWithItsEmployeeSectionAndBalance()
        {
            int year = DateTime.Now.Year;
            DbConnect db = data.Open();
            Assert.True(new LeaveAdapter().AddLeave(db, "E001", "ANNU", new DateTime(year, 3, 2), new DateTime(year, 3, 3), "", "E002"));
            // The token is E002's, and its NewReport must read 1 for the conditions below to be
            // the ones built for that report.
            var token = new ELeaveToken(ref db, "E002");
            Assert.Equal("1", token.NewReport);
            System.Web.HttpContext.Current.Session["ELeaveToken"] = token;
            // Both tokens go into the session before the report runs. The login period is March of
            // this year.
            System.Web.HttpContext.Current.Session["LoginToken"] = new Lorrerex.WebUtil.LoginToken { Company = "DEMO", Year = year.ToString(), Month = "03" };
            // the conditions RPView builds for LeaveReport2's leave-taken report (new_report 1) over the year
            QueryParameter q = token.QueryParameter;
            // The conditions are SQL fragments that begin with AND and use the LEVCODE alias, with
            // each code quoted.
            q.Emp_Filter = "'E001','E002'";
            q.ConditionByLeaveCode = " AND LEVCODE.LEAVE_CODE IN ('ANNU') ";
            q.ConditionByDate = " AND LEVCODE.END_DATE >= '" + year + "-01-01' AND LEVCODE.START_DATE <= '" + year + "-12-31'";
            q.ConditionEmpFilter = " AND LEVCODE.EMPCODE IN ('E001','E002')";
            var ds = new DataSet();
            new ReportFactoryProvider(ref ds, ref db, token).GetReport("TakenReport");

            // A single row for the single leave: section Head Office, 2 days shown, and a balance
            // of 12, which is 14 less the 2 days.
            DataRow row = ds.Tables["LEAVETAKEN"].Rows[0];
            Assert.Equal(1, ds.Tables["LEAVETAKEN"].Rows.Count);
            Assert.Equal("Head Office", row["SECTION_NAME"].ToString().Trim());
            Assert.Equal(2.0, Convert.ToDouble(row["DAYSHOW"]));
            Assert.Equal(12.0, Convert.ToDouble(row["TXBALANCE"]));
            db.CloseConnection();
        }

        [Fact]
        public void TheLeaveTakenReportGivesTheBalanceOfThePeriodPicked()
        {
            int year = DateTime.Now.Year;
            DbConnect db = data.Open();
            Assert.True(new LeaveAdapter().AddLeave(db, "E001", "ANNU", new DateTime(year, 3, 2), new DateTime(year, 3, 3), "", "E002"));
            var token = new ELeaveToken(ref db, "E002");
            System.Web.HttpContext.Current.Session["ELeaveToken"] = token;
            System.Web.HttpContext.Current.Session["LoginToken"] = new Lorrerex.WebUtil.LoginToken { Company = "DEMO", Year = year.ToString(), Month = "03" };
            // LeaveReport2's month and year picked (February), not the signed-in period (March)
            QueryParameter q = token.QueryParameter;
            // February is picked while the login period is March. The balance expected is
            // February's 14, before the leave, not March's 12.
            q.Period_Month = "02";
            q.Period_Year = year.ToString();
            q.Emp_Filter = "'E001','E002'";
            q.ConditionByLeaveCode = " AND LEVCODE.LEAVE_CODE IN ('ANNU') ";
            q.ConditionByDate = " AND LEVCODE.END_DATE >= '" + year + "-01-01' AND LEVCODE.START_DATE <= '" + year + "-12-31'";
            q.ConditionEmpFilter = " AND LEVCODE.EMPCODE IN ('E001','E002')";
            var ds = new DataSet();
            new ReportFactoryProvider(ref ds, ref db, token).GetReport("TakenReport");

            Assert.Equal(14.0, Convert.ToDouble(ds.Tables["LEAVETAKEN"].Rows[0]["TXBALANCE"]));
            db.CloseConnection();
        }

        [Fact]
        public void TheEntitlementRecordsReportListsEmployeesWithoutAServiceRecord()
        {
            int year = DateTime.Now.Year;
            DbConnect db = data.Open();
            var token = new ELeaveToken(ref db, "E002");
            System.Web.HttpContext.Current.Session["ELeaveToken"] = token;
            System.Web.HttpContext.Current.Session["LoginToken"] = new Lorrerex.WebUtil.LoginToken { Company = "DEMO", Year = year.ToString(), Month = "03" };
            // the shipped data holds no EMPSERV row, so the length of service is null
            token.QueryParameter.Month = "03";
            token.QueryParameter.Year = year.ToString();
            token.QueryParameter.ConditionByLeaveCode = " AND LEVCODE.LEAVE_CODE IN ('ANNU') ";
            token.QueryParameter.ConditionEmpFilter = " AND LEVCODE.EMPCODE IN ('E001','E002')";
            var ds = new DataSet();
            // With no EMPSERV rows, both employees must still be listed, with a null length of
            // service rather than being dropped.
            new ReportFactoryProvider(ref ds, ref db, token).GetReport("Entitle_Report");

            DataTable ent = ds.Tables["ENTEMP"];
            Assert.Equal(2, ent.Rows.Count);
            Assert.Equal("Demo Employee", ent.Rows[0]["EMP_NAME"]);
            Assert.True(ent.Rows[0].IsNull("LEN_OF_SVS_YRS"));
            db.CloseConnection();
        }

        [Fact]
        public void TheEmployeeSummaryReportRunsWithALeaveRowOfATerminatedEmployee()
        {
            int year = DateTime.Now.Year;
            DbConnect db = data.Open();
            // E002's termination date falls in June of last year. The summary must still run and
            // return E001's row with name and department.
            Assert.True(db.ExecuteNonQuery("UPDATE EMPLOYEE SET TERMINATION_DATE = '" + (year - 1) + "-06-30' WHERE EMP_NO = 'E002'"), db.ErrMsg);
            var token = new ELeaveToken(ref db, "E002");
            System.Web.HttpContext.Current.Session["ELeaveToken"] = token;
            System.Web.HttpContext.Current.Session["LoginToken"] = new Lorrerex.WebUtil.LoginToken { Company = "DEMO", Year = year.ToString(), Month = "03" };
            token.QueryParameter.Period_Year = year.ToString();
            token.QueryParameter.Period_Month = "03";
            token.QueryParameter.LoginPeriod = year + "03";
            token.QueryParameter.LeaveCode = "'ANNU'";
            token.QueryParameter.ConditionEmpFilter = " AND LEVCODE.EMPCODE IN ('E001','E002')";
            var ds = new DataSet();
            new ReportFactoryProvider(ref ds, ref db, token).GetReport("LeaveSummaryEmployee");

            DataRow e001 = ds.Tables["LEAVETAKEN"].Select("EMPCODE = 'E001'")[0];
            Assert.Equal("Demo Employee", e001["Emp_Name"]);
            Assert.Equal("ADMIN", e001["DEPARTMENT_CODE"]);
            db.CloseConnection();
        }

        [Fact]
        public void TheCompanyListOfTheLeaveScreensHoldsEachCompanyOnce()
        {
            DbConnect db = data.Open();
            System.Web.HttpContext.Current.Session["ELeaveToken"] = new ELeaveToken(ref db, "E002");
            var ddlCompany = new System.Web.UI.WebControls.DropDownList();
            // The company list must hold DEMO exactly once.
            Assert.True(new LeaveAdapter().BindDataDDLEntpGrp1(ref db, ref ddlCompany));
            Assert.Equal(new[] { "DEMO" }, ddlCompany.Items.Cast<System.Web.UI.WebControls.ListItem>().Select(i => i.Value));
            db.CloseConnection();
        }

        [Fact]
        public void TheEntitlementReportListsEachEmployeesYearlyEntitlement()
        {
            DbConnect db = data.Open();
            var token = new ELeaveToken(ref db, "E002");
            System.Web.HttpContext.Current.Session["ELeaveToken"] = token;
            // December is the login month, and no leave is applied in this test.
            System.Web.HttpContext.Current.Session["LoginToken"] = new Lorrerex.WebUtil.LoginToken { Company = "DEMO", Year = DateTime.Now.Year.ToString(), Month = "12" };
            Lorrerex.Tests.SolutionShared.SolutionSharedDb.Settings.Set("ConnectionType", "ADS");
            token.QueryParameter.Emp_Filter = "'E001','E002'";
            token.QueryParameter.ConditionByLeaveCode = " AND LEVCODE.LEAVE_CODE IN ('ANNU') ";
            token.QueryParameter.ConditionEmpFilter = " AND LEVCODE.EMPCODE IN ('E001','E002')";
            var ds = new DataSet();
            // Both employees are listed, and the first is expected with section Head Office and
            // the full 14 as balance.
            new ReportFactoryProvider(ref ds, ref db, token).GetReport("EntitleReport");

            DataTable ent = ds.Tables["ENTEMP"];
            Assert.Equal(2, ent.Rows.Count);
            Assert.Equal("Head Office", ent.Rows[0]["SECTION_NAME"].ToString().Trim());
            Assert.Equal(14.0, Convert.ToDouble(ent.Rows[0]["BALANCE"]));
            db.CloseConnection();
        }

        [Fact]
        public void AnAdjustmentAddsToTheYearsEntitlementWhenTheLeaveIsRecalculated()
        {
            int year = DateTime.Now.Year;
            DbConnect db = data.Open();
            System.Web.HttpContext.Current.Session["ELeaveToken"] = new ELeaveToken(ref db, "E002");
            // the engine reads the leave year's dates back as the application's culture writes them (en-GB)
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-GB");
            // A type 1 adjustment of 2 days in December of this year, marked approved.
            var adjustment = new Lorrerex.eSolution.eLeave.Class.AdjustmentItem { EmpNo = "E001", LeaveCode = "ANNU", Type = "1", LeaveDate = new DateTime(year, 12, 1), ExpiredDate = new DateTime(year, 12, 31), LvDay = 2, Balance = 2, Approval = "Y" };
            var adapter = new AdjustmentAdapter();
            Assert.True(adapter.InsertAdjustmentItem(ref db, false, adjustment), adapter.ErrMsg);
            var leave = new LeaveAdapter();
            // Worked numbers: January's total stays 14, and December's entitlement and balance
            // become 14 + 2 = 16. EMPENT's FULL stays 14.
            bool done = leave.LeaveRecalculation(ref db, "E001", "ANNU", year.ToString(), null);
            // The culture is put back before the result is asserted, so a failed recalculation
            // does not leave en-GB on the thread.
            System.Threading.Thread.CurrentThread.CurrentCulture = culture;

            Assert.True(done, leave.ErrMsg);
            Assert.Equal(14.0, Scalar(db, "SELECT TXTOTAL FROM EMP_LVTX WHERE EMPCODE = 'E001' AND [MONTH] = 1"));
            Assert.Equal(16.0, Scalar(db, "SELECT TXENTITLE FROM EMP_LVTX WHERE EMPCODE = 'E001' AND [MONTH] = 12"));
            Assert.Equal(16.0, Scalar(db, "SELECT TXBALANCE FROM EMP_LVTX WHERE EMPCODE = 'E001' AND [MONTH] = 12"));
            Assert.Equal("14", Scalar(db, "SELECT [FULL] FROM EMPENT WHERE EMPCODE = 'E001'").ToString().Trim());
            db.CloseConnection();
        }

        [Fact]
        public void TheDaysOffInALeaveAreNotTakenFromTheBalance()
        {
            int year = DateTime.Now.Year;
            DbConnect db = data.Open();
            // 2 to 17 March is sixteen days, two of them off in E001's calendar: fourteen to take of a 14-day balance.
            foreach (int d in new[] { 7, 8 })
                Assert.True(db.ExecuteNonQuery("INSERT INTO EMP_CLD ([DATE], WORKCODE, EMP_NO) VALUES ('" + year + "-03-0" + d + "', 'O', 'E001')"), db.ErrMsg);
            var leave = new LeaveAdapter();

            // 16 days less the 2 off days gives 14 LEAV_TRX rows. This equals the balance exactly,
            // and the leave must be accepted at that limit.
            Assert.True(leave.AddLeave(db, "E001", "ANNU", new DateTime(year, 3, 2), new DateTime(year, 3, 17), "", "E002"), leave.ErrMsg);
            Assert.Equal(14L, Scalar(db, "SELECT COUNT(*) FROM LEAV_TRX WHERE EMPCODE = 'E001'"));
            db.CloseConnection();
        }

        [Fact]
        public void AYearEndingInMonthsWithoutDaysStillGivesTheEarlierMonthsTheirEntitlement()
        {
            // 14 days a year over 2025, the employee leaving at the end of September: January to September's days only.
            int[] days = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 0, 0, 0 };
            // portion holds each month's days, with zero for the three months after leaving.
            // allocated is 14 in every month.
            double[] portion = days.Select(d => (double)d).ToArray(), allocated = Enumerable.Repeat(14.0, 12).ToArray();
            double[] entitled = new double[12], total = new double[12];
            int[] month = Enumerable.Range(1, 12).ToArray(), yearOf = Enumerable.Repeat(2025, 12).ToArray();

            // The monthly days total 273, and 14 × 273 / 365 = 10.47. December's total must carry
            // that figure even though October to December add nothing.
            Assert.True(new LeaveAdapter().GetYearlyEntCalMethod(ref entitled, ref total, allocated, portion, month, yearOf));
            Assert.Equal(10.47, total[11], 2);
        }

        [Fact]
        public void TheEmployeeDetailsListHoldsTheEmployeesForTheAdminAccess()
        {
            int year = DateTime.Now.Year;
            DbConnect db = data.Open();
            System.Web.HttpContext.Current.Session["ELeaveToken"] = new ELeaveToken(ref db, "ADMIN");
            System.Web.HttpContext.Current.Session["LoginToken"] = new Lorrerex.WebUtil.LoginToken { Company = "DEMO", EmpNo = "ADMIN", Year = year.ToString(), Month = "03", Period = year + "03", ELeaveAccess = "admin" };
            // The page is made with no current request, and the request is put back afterwards.
            // Its employee list and the base page's DbConn are then set by reflection.
            var context = System.Web.HttpContext.Current;
            System.Web.HttpContext.Current = null;
            var page = new LeaveEmpDetails();
            System.Web.HttpContext.Current = context;
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            var list = new System.Web.UI.WebControls.DropDownList();
            typeof(LeaveEmpDetails).GetField("ddlEmployee", flags).SetValue(page, list);
            typeof(Lorrerex.eSolution.Class.BasePage).GetField("DbConn", flags).SetValue(page, db);

            // FillDDLEmployee is private and is invoked directly. It runs on the test's open
            // connection and must list both employees for the admin access.
            typeof(LeaveEmpDetails).GetMethod("FillDDLEmployee", flags).Invoke(page, null);

            Assert.NotNull(list.Items.FindByValue("E001"));
            Assert.NotNull(list.Items.FindByValue("E002"));
            db.CloseConnection();
        }

        [Fact]
        public void CopyingLastYearsProrateRowsKeepsTheirUnit()
        {
            int year = DateTime.Now.Year;
            DbConnect db = data.Open();
            // Two prorate masters: year - 2 + id gives last year for ID 1 and this year for ID 2.
            // Only ID 1 has a detail row, with UNIT 1.
            for (int id = 1; id <= 2; id++)
                Assert.True(db.ExecuteNonQuery("INSERT INTO PRORATE_ALLOCATE_MASTER (ID, LEAVE_CODE, [YEAR], NO_AFTERHIRED) VALUES (" + id + ", 'ANNU', " + (year - 2 + id) + ", 0)"), db.ErrMsg);
            Assert.True(db.ExecuteNonQuery("INSERT INTO PRORATE_ALLOCATE_DETAIL (LINK_ID, NO_OF_MONTHS, ENTITLEMENT, UNIT, WHOSE_NAT, PRORATE, FORMULA) VALUES (1, 12, 14, '1', '0', '0', '0')"), db.ErrMsg);
            System.Web.HttpContext.Current.Session["ELeaveToken"] = new ELeaveToken(ref db, "ADMIN");
            db.CloseConnection();
            var context = System.Web.HttpContext.Current;
            System.Web.HttpContext.Current = null;
            var page = new LeaveProrateAllocate();
            System.Web.HttpContext.Current = context;
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            // Each list gets one item, which becomes its selection: this year, an empty company,
            // an empty scheme and ANNU.
            foreach (var list in new[] { new[] { "ddlYear", year.ToString() }, new[] { "ddlCompany", "" }, new[] { "ddlLvSchm", "" }, new[] { "ddlLvCode", "ANNU" } })
            {
                var ddl = new System.Web.UI.WebControls.DropDownList();
                ddl.Items.Add(list[1]);
                typeof(LeaveProrateAllocate).GetField(list[0], flags).SetValue(page, ddl);
            }
            // The page's grid is a new empty GridView, so the handler has one to work with.
            typeof(LeaveProrateAllocate).GetField("clGridView", flags).SetValue(page, new System.Web.UI.WebControls.GridView());

            // Copying last year's rows into this year must carry UNIT 1 into the new detail row
            // under LINK_ID 2.
            page.GetType().GetMethod("btnCopy_Click", flags).Invoke(page, new object[] { null, EventArgs.Empty });

            db = data.Open();
            Assert.Equal("1", Convert.ToString(Scalar(db, "SELECT UNIT FROM PRORATE_ALLOCATE_DETAIL WHERE LINK_ID = 2")).Trim());
            db.CloseConnection();
        }

        [Fact]
        public void TheCodesOfACompanyWhoseCodeHasAnApostropheAreListed()
        {
            DbConnect db = data.Open();
            // The apostrophe is doubled inside the SQL literal. The adapter is given the plain
            // form and must still find the row.
            Assert.True(db.ExecuteNonQuery("INSERT INTO CODE (CATEGORY, CODE, COMPANY_CODE) VALUES ('ROP', 'Other', 'O''NEIL')"), db.ErrMsg);
            var leave = new LeaveAdapter();
            DataTable dt = null;
            Assert.True(leave.OpenTableCode(ref db, "ROP", "O'NEIL", "", ref dt, 4), leave.ErrMsg);
            Assert.Equal("Other", dt.Rows.Cast<DataRow>().Single()["CODE"].ToString().Trim());
            db.CloseConnection();
        }

        [Fact]
        public void TheWorkDayOfAnEmployeeWhoseNumberHasAnApostropheIsRead()
        {
            DbConnect db = data.Open();
            // The same doubling is used for an employee number. The adapter is given the plain
            // number and a date.
            Assert.True(db.ExecuteNonQuery("INSERT INTO EMP_CLD ([DATE], WORKCODE, EMP_NO) VALUES ('2026-03-07', 'H', 'O''NEIL')"), db.ErrMsg);
            var leave = new LeaveAdapter();
            DataTable dt = null;
            Assert.True(leave.OpenTableEmpCld(ref db, "O'NEIL", "2026-03-07", ref dt, 1), leave.ErrMsg);
            Assert.Equal("H", dt.Rows[0]["WORKCODE"].ToString().Trim());
            db.CloseConnection();
        }

        [Fact]
        public void TheLeaveOfAnEmployeeWhoseNumberHasAnApostropheIsFoundByNumberAndById()
        {
            DbConnect db = data.Open();
            // One leave with AUTOINC 7 is looked up twice: the call with 6 passes the employee
            // number, and the call with 1 passes the AUTOINC. Both must return 7.
            Assert.True(db.ExecuteNonQuery("INSERT INTO EMPLEAVE (AUTOINC, EMPCODE, LEAVE_CODE) VALUES (7, 'O''NEIL', 'ANNU')"), db.ErrMsg);
            var leave = new LeaveAdapter();
            double id = 0, byId = 0;
            Assert.True(leave.OpenTableEmpLeave(ref db, "O'NEIL", ref id, 6), leave.ErrMsg);
            Assert.True(leave.OpenTableEmpLeave(ref db, "7", ref byId, 1), leave.ErrMsg);
            Assert.Equal(7.0, id);
            Assert.Equal(7.0, byId);
            db.CloseConnection();
        }

        [Fact]
        public void TheLeavesOfAnEmployeeWhoseNumberHasAnApostropheAreListedByTheCallersClauses()
        {
            DbConnect db = data.Open();
            Assert.True(db.ExecuteNonQuery("INSERT INTO EMPLEAVE (AUTOINC, EMPCODE, LEAVE_CODE) VALUES (7, 'O''NEIL', 'ANNU')"), db.ErrMsg);
            var leave = new LeaveAdapter();
            DataTable dt = null;
            // The caller's extra condition, key and column list are passed as strings alongside
            // the number with the apostrophe. Exactly one row, AUTOINC 7, must come back.
            Assert.True(leave.OpenTableEmpLeave(ref db, "O'NEIL", " AND LEAVE_CODE = 'ANNU'", "AUTOINC", "", "AUTOINC, LEAVE_CODE", ref dt, 22), leave.ErrMsg);
            Assert.Equal(7L, Convert.ToInt64(dt.Rows.Cast<DataRow>().Single()["AUTOINC"]));
            db.CloseConnection();
        }

        [Fact]
        public void EntitlementRecordsSearchFindsAnEmployeeWhoseNameHasAnApostrophe()
        {
            DbConnect db = data.Open();
            // E001's name gets an apostrophe, doubled in the SQL literal.
            Assert.True(db.ExecuteNonQuery("UPDATE EMPLOYEE SET EMP_NAME = 'Tan O''Neil' WHERE EMP_NO = 'E001'"), db.ErrMsg);
            var leave = new LeaveAdapter();
            DataTable dt = null;
            Assert.True(leave.OpenTableEmployee(ref db, "Tan O'Neil", "", ref dt, 44), leave.ErrMsg); // the Employee Name box's search
            Assert.Equal("E001", dt.Rows.Cast<DataRow>().Single()["EMP_NO"].ToString().Trim());
            db.CloseConnection();
        }

        [Fact]
        public void TheOlderCalendarShowsAnEmployeesNameAsText()
        {
            int year = DateTime.Now.Year;
            DbConnect db = data.Open();
            // The alias contains an ampersand and tags. The calendar text must hold it
            // HTML-encoded, then encoded as a JavaScript string, so the name shows as text.
            Assert.True(db.ExecuteNonQuery("UPDATE EMPLOYEE SET EMP_ALIAS = 'Tan & <b>Co</b>' WHERE EMP_NO = 'E001'"), db.ErrMsg);
            Assert.True(new LeaveAdapter().AddLeave(db, "E001", "ANNU", new DateTime(year, 3, 2), new DateTime(year, 3, 2), "", "E002"));
            var context = System.Web.HttpContext.Current;
            context.Session["ELeaveToken"] = new ELeaveToken(ref db, "E002");
            context.Session["LoginToken"] = new Lorrerex.WebUtil.LoginToken { Company = "DEMO", EmpNo = "E002", Year = year.ToString(), Month = "03", Period = year + "03", ELeaveAccess = "sup" };
            db.CloseConnection();
            System.Web.HttpContext.Current = null;
            var page = new LeaveCalendar();
            System.Web.HttpContext.Current = context;
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            foreach (object part in new object[] { context, context.Request, context.Response })
                typeof(System.Web.UI.Page).GetFields(flags).First(f => f.FieldType == part.GetType()).SetValue(page, part);
            // Every concrete control field with a parameterless constructor gets a new instance.
            // The year and month lists then get one item each, this year and 3, as their
            // selection.
            foreach (var field in typeof(LeaveCalendar).GetFields(flags).Where(f => typeof(System.Web.UI.Control).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract && f.FieldType.GetConstructor(Type.EmptyTypes) != null))
                field.SetValue(page, Activator.CreateInstance(field.FieldType));
            ((System.Web.UI.WebControls.DropDownList)typeof(LeaveCalendar).GetField("ddlYear", flags).GetValue(page)).Items.Add(year.ToString());
            ((System.Web.UI.WebControls.DropDownList)typeof(LeaveCalendar).GetField("ddlMonth", flags).GetValue(page)).Items.Add("3");
            // CreateCustomDays is private, and its result is read as a string.
            string days = typeof(LeaveCalendar).GetMethod("CreateCustomDays", flags).Invoke(page, null).ToString();
            Assert.Contains(System.Web.HttpUtility.JavaScriptStringEncode("Tan &amp; &lt;b&gt;Co&lt;/b&gt; - 1 Day ANNU"), days);
        }

        [Fact]
        public void TheLinkToERosterSettingIsReadWithoutTakingTheReminderMessage()
        {
            DbConnect db = data.Open();
            // A link_eroster row with an empty MEMO. The token must still read its value of 1 and
            // still give a reminder message starting with the greeting placeholder.
            Assert.True(db.ExecuteNonQuery("INSERT INTO E_SETUP0 (CATEGORY, PARAM, VALUE, MEMO) VALUES ('eLeave', 'link_eroster', '1', '')"), db.ErrMsg);
            var token = new ELeaveToken(ref db, "E001");
            db.CloseConnection();
            Assert.Equal("1", token.LinkERoster);
            Assert.StartsWith("Dear <#EMP_ALIAS>", token.LvRmdMsg);
        }

        [Fact]
        public void TheApprovalSetupOfAPageWithoutItsLeaveCodeRowStarts()
        {
            var context = System.Web.HttpContext.Current;
            System.Web.HttpContext.Current = null;
            var controller = new ApprovalSetupController();
            var page = new System.Web.UI.Page();
            System.Web.HttpContext.Current = context;
            // A bare Page holds none of the approval controls, and InitialControl must return
            // without throwing.
            controller.InitialControl(page);
        }

        /// <summary>The editors of a leave code's row on the settings' profile grid, all in one cell.</summary>
        class ProfileEditors : System.Web.UI.ITemplate
        {
            public void InstantiateIn(System.Web.UI.Control container)
            {
                // Every editor's ID goes into the one cell, so a lookup by ID on the grid item
                // finds it.
                foreach (string id in ("txtAdvOn txtAdvancedLeave txtApyMsg txtBlockLvl txtCategoryCode txtCcEmp txtCcEmp2 txtChildMaxNo txtChildNationality txtChildYear txtConfirmApply "
                    + "txtConsumeEnt txtDesc txtEffDays txtEntDays txtFullHalf txtHrApp txtJobNo txtJobSite txtLvMethod txtMaritalStatus txtMaxBf txtMaxSatHalfDays txtNationality txtPeriodApply "
                    + "txtPreventApply txtUrgentDY").Split(' '))
                    container.Controls.Add(new System.Web.UI.WebControls.TextBox { ID = id });
                foreach (string id in ("chkAllowCode chkAutoAppr chkBlockLvlFixed chkCDOOn chkCcRequired chkChildLeave chkChildSelect chkConfirmDateApply chkElvFlag chkHRAlert chkHRAppr "
                    + "chkHideAmPm chkJobSync chkN3Claim chkNoAlert chkProEnt chkReasonFlag chkRefFlag chkSuppDoc chkSupportDoc").Split(' '))
                    container.Controls.Add(new System.Web.UI.WebControls.CheckBox { ID = id });
                foreach (string id in "cboBfMethod cboCildAgeMeth cboGender cboLvGrp cboLvSchm cboMethod cboSatFull".Split(' '))
                    container.Controls.Add(new System.Web.UI.WebControls.DropDownList { ID = id });
            }
        }

        [Fact]
        public void TheApplyWithinDaysOfALeaveCodeAreSavedOnTheSettingsProfileGrid()
        {
            DbConnect db = data.Open();
            var context = System.Web.HttpContext.Current;
            context.Session["ELeaveToken"] = new ELeaveToken(ref db, "E002");
            context.Session["LoginToken"] = new Lorrerex.WebUtil.LoginToken { Company = "DEMO", EmpNo = "E002", Year = DateTime.Now.Year.ToString(), Month = "03", ELeaveAccess = "admin" };
            db.CloseConnection();
            System.Web.HttpContext.Current = null;
            var page = new LeaveSettings();
            System.Web.HttpContext.Current = context;
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            foreach (object part in new object[] { context, context.Request, context.Response })
                typeof(System.Web.UI.Page).GetFields(flags).First(f => f.FieldType == part.GetType()).SetValue(page, part);
            // DataSet fields are created along with the controls.
            foreach (var field in typeof(LeaveSettings).GetFields(flags).Where(f => (typeof(System.Web.UI.Control).IsAssignableFrom(f.FieldType) || typeof(DataSet).IsAssignableFrom(f.FieldType)) && !f.FieldType.IsAbstract && f.FieldType.GetConstructor(Type.EmptyTypes) != null))
                field.SetValue(page, Activator.CreateInstance(field.FieldType));
            var grid = (System.Web.UI.WebControls.DataGrid)typeof(LeaveSettings).GetField("DataGrid1", flags).GetValue(page);
            grid.AutoGenerateColumns = false;
            // 56 template columns, with all the editors in column 0. The grid item's cell 1 is
            // then given the leave code as text.
            for (int column = 0; column < 56; column++)
                grid.Columns.Add(new System.Web.UI.WebControls.TemplateColumn { ItemTemplate = column == 0 ? new ProfileEditors() : null });
            grid.DataSource = new[] { "ANNU" };
            grid.DataBind();
            grid.Items[0].Cells[1].Text = "ANNU";
            ((System.Web.UI.WebControls.TextBox)grid.Items[0].FindControl("txtDesc")).Text = "Annual Leave";
            ((System.Web.UI.WebControls.TextBox)grid.Items[0].FindControl("txtPeriodApply")).Text = "5";
            // The save must report the saved message and store PERIOD_APPLY 5 on the LEA code
            // ANNU.
            typeof(LeaveSettings).GetMethod("btnSave1_Click", flags).Invoke(page, new object[] { null, EventArgs.Empty });

            Assert.Equal("The setting has been saved.", typeof(LeaveSettings).GetField("sErrMsg", flags).GetValue(page));
            db = data.Open();
            Assert.Equal("5", Convert.ToString(Scalar(db, "SELECT PERIOD_APPLY FROM CODE WHERE CATEGORY = 'LEA' AND CODE = 'ANNU'")).Trim());
            db.CloseConnection();
        }

        [Fact]
        public void ACalendarPostedBackKeepsItsPickedEmployeeWhileAnotherCalendarOpens()
        {
            // The newer calendar page, LeaveCalendar.
            string picked = PickedEmployeeWhileAnotherCalendarOpens<LeaveCalendar>(data);
            Assert.Equal("E001", picked);
        }

        [Fact]
        public void TheOlderCalendarPostedBackKeepsItsPickedEmployeeWhileAnotherCalendarOpens()
        {
            // The older calendar page, Calendar, put through the same steps.
            string picked = PickedEmployeeWhileAnotherCalendarOpens<Calendar>(data);
            Assert.Equal("E001", picked);
        }

        /// <summary>Another calendar opens (Page_Load, first load) while one posts back with E001 picked: the employee then picked on it.</summary>
        static string PickedEmployeeWhileAnotherCalendarOpens<T>(ESolutionDb data) where T : System.Web.UI.Page, new()
        {
            DbConnect db = data.Open();
            var context = System.Web.HttpContext.Current;
            context.Session["ELeaveToken"] = new ELeaveToken(ref db, "E002");
            context.Session["LoginToken"] = new Lorrerex.WebUtil.LoginToken { Company = "DEMO", EmpNo = "E002", Year = DateTime.Now.Year.ToString(), Month = "03", Period = DateTime.Now.Year + "03", ELeaveAccess = "sup" };
            db.CloseConnection();
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            // Both pages are built the same way: made with no current request, then given the
            // request and fresh controls.
            var pages = new T[2];
            for (int i = 0; i < 2; i++)
            {
                System.Web.HttpContext.Current = null;
                pages[i] = new T();
                System.Web.HttpContext.Current = context;
                foreach (object part in new object[] { context, context.Request, context.Response })
                    typeof(System.Web.UI.Page).GetFields(flags).First(f => f.FieldType == part.GetType()).SetValue(pages[i], part);
                foreach (var field in typeof(T).GetFields(flags).Where(f => typeof(System.Web.UI.Control).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract && f.FieldType.GetConstructor(Type.EmptyTypes) != null))
                    field.SetValue(pages[i], Activator.CreateInstance(field.FieldType));
            }
            // Only page 1 is marked as a postback, with an empty item and E001 in its employee
            // list and E001 picked.
            typeof(System.Web.UI.Page).GetField("isPostBack", flags).SetValue(pages[1], true);
            var ddlEmployee = (System.Web.UI.WebControls.DropDownList)typeof(T).GetField("ddlEmployee", flags).GetValue(pages[1]);
            ddlEmployee.Items.Add("");
            ddlEmployee.Items.Add("E001");
            ddlEmployee.SelectedValue = "E001";
            // Page 0 loads first, as a first load, then page 1 posts back. Page 1 must still have
            // E001 picked afterwards.
            typeof(T).GetMethod("Page_Load", flags).Invoke(pages[0], new object[] { null, EventArgs.Empty });
            typeof(T).GetMethod("Page_Load", flags).Invoke(pages[1], new object[] { null, EventArgs.Empty });
            return ddlEmployee.SelectedValue;
        }

        /// <summary>The tick box of a grid row (the colSelect cell), ticked.</summary>
        class Ticked : System.Web.UI.ITemplate
        {
            public void InstantiateIn(System.Web.UI.Control container) => container.Controls.Add(new System.Web.UI.WebControls.CheckBox { ID = "chkSelect", Checked = true });
        }

        /// <summary>Edit Main of E001's pending leave on the page's approval list (?trans=Approve), by the user signed in: his access after.</summary>
        static string EditOnTheApprovalList<T>(ESolutionDb data, string empNo) where T : System.Web.UI.Page, new()
        {
            DbConnect db = data.Open();
            var context = System.Web.HttpContext.Current;
            context.Session["ELeaveToken"] = new ELeaveToken(ref db, empNo);
            context.Session["LoginToken"] = new Lorrerex.WebUtil.LoginToken { Company = "DEMO", EmpNo = empNo, Year = DateTime.Now.Year.ToString(), Month = "03", ELeaveAccess = "emp" };
            Assert.Equal("", new eSolutionProcess().ProcessRedirectWithQuery(db)); // the sign-in's eLeave roles
            db.CloseConnection();
            System.Web.HttpContext.Current = null;
            var page = new T();
            System.Web.HttpContext.Current = context;
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            // The page's request carries trans=Approve, while the context and its session stay the
            // shared ones.
            foreach (object part in new object[] { context, new System.Web.HttpRequest("", "http://127.0.0.1/eSolution/eLeave/LeaveView.aspx", "trans=Approve"), context.Response })
                typeof(System.Web.UI.Page).GetFields(flags).First(f => f.FieldType == part.GetType()).SetValue(page, part);
            // A grid with one ticked row: E001's pending ANNU leave with AUTOINC 1.
            var grid = new Lorrerex.eSolution.Controls.UltraWebGrid();
            grid.Columns.Add(new Infragistics.WebUI.UltraWebGrid.TemplatedColumn { Key = "colSelect", CellTemplate = new Ticked() });
            var rows = new DataTable();
            foreach (string column in new[] { "APRROVED", "CANCEL_FLAG", "CANNUID", "EMPCODE", "LEAVE_CODE", "AUTOINC" }) rows.Columns.Add(column);
            rows.Rows.Add("Pending", "", "", "E001", "ANNU", "1");
            grid.DataSource = rows;
            grid.DataBind();
            typeof(T).GetField("UltraWebGrid1", flags).SetValue(page, grid);
            try { typeof(T).GetMethod("btnEditMain_Click", flags).Invoke(page, new object[] { null, EventArgs.Empty }); }
            catch (System.Reflection.TargetInvocationException) { } // Redirect (to LeaveAdd) ends the response
            // The redirect must go to LeaveAdd for E001. The access role read back from the
            // session afterwards is returned.
            Assert.Contains("LeaveAdd.aspx?emp_no=E001", context.Response.RedirectLocation);
            return Lorrerex.WebUtil.LoginSession.ELeaveAccess;
        }

        [Fact]
        public void EditingOnTheApprovalListGoesOnAsSupervisorOnlyForASupervisor()
        {
            // E002, the supervisor, goes on as sup, while E001 editing his own leave stays emp.
            // LeaveView and LeaveView2 must agree on both.
            Assert.Equal("sup", EditOnTheApprovalList<LeaveView>(data, "E002"));
            Assert.Equal("emp", EditOnTheApprovalList<LeaveView>(data, "E001")); // his own leave: he stays an employee
            Assert.Equal("sup", EditOnTheApprovalList<LeaveView2>(data, "E002"));
            Assert.Equal("emp", EditOnTheApprovalList<LeaveView2>(data, "E001"));
        }
    }
}
