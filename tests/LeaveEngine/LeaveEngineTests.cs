/*
 * Tests Leave_Handler's leave calculations and several data adapters against a temporary database
 * file. The constructor seeds LEAV_TRX with four rows for E001. It then builds a hand-made
 * HttpContext whose session holds the DbToken, and the engine's adapters open the same file from
 * that token. The handler and adapters are pages that must be built with no current request, so
 * construction happens with HttpContext.Current null and the context is restored afterwards. Tests
 * that need more tables create them with Exec or their own DbConnect before calling the code under
 * test.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using Lorrerex.DbUtil;
using Lorrerex.Engine.Leave;
using Lorrerex.Engine.Leave.Adapter;
using Lorrerex.Engine.Leave.Class;
using Lorrerex.WebUtil;
using Xunit;

namespace Lorrerex.Tests.LeaveEngine
{
    /// <summary>
    /// The leave engine's balance and entitlement rules, over a SQLite file reached through the
    /// Advantage source (3) that the engine's adapters open from the session's DbToken.
    /// </summary>
    public class LeaveEngineTests : IDisposable
    {
        readonly string file = Path.GetTempFileName();

        public LeaveEngineTests()
        {
            // Current stays null until after the handler is built, because the handler is
            // constructed outside a request.
            HttpContext.Current = null;
            // Every connection in this class uses this same token shape over the temp file.
            var token = new DbToken { DbSource = 3, Database = file, Server = "LOCAL", User = "u", Id = "p" };
            var db = new DbConnect();
            Assert.True(db.OpenConnection(token), db.ErrMsg);
            Assert.True(db.ExecuteNonQuery("CREATE TABLE LEAV_TRX (ID INTEGER PRIMARY KEY, EMPCODE CHAR(10), LEAVE_CODE CHAR(10), [DATE] DATE, [YEAR] INTEGER, DAY DOUBLE, HOUR DOUBLE, AM_PM CHAR(2), APPROVED CHAR(1))"), db.ErrMsg);
            // The rows are an approved full ANNU day, an approved AM half day, an unapproved full
            // ANNU day and one approved SICK day. HOUR is 0 and YEAR is 2024 for all of them.
            foreach (var row in new[] { "'ANNU','2024-03-04',1,'','Y'", "'ANNU','2024-03-05',0.5,'AM','Y'", "'ANNU','2024-03-06',1,'','N'", "'SICK','2024-02-20',1,'','Y'" })
                Assert.True(db.ExecuteNonQuery("INSERT INTO LEAV_TRX (EMPCODE, LEAVE_CODE, [DATE], DAY, AM_PM, APPROVED, [YEAR], HOUR) VALUES ('E001'," + row + ",2024,0)"), db.ErrMsg);
            db.CloseConnection();

            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/", ""), new HttpResponse(new StringWriter()));
            // A minimal request and response get an in-process session container attached. The
            // session's DbToken entry is how the engine reaches the test file.
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            context.Session["DbToken"] = token;
            handler = new Leave_Handler();
            // Set only after the handler exists, so later calls run with the session visible.
            HttpContext.Current = context;
        }

        /// <summary>
        /// Built once per test instance in the constructor and used by the handler tests.
        /// </summary>
        readonly Leave_Handler handler;

        public void Dispose()
        {
            // The request is cleared before the file is deleted, so no context outlives the test.
            HttpContext.Current = null;
            File.Delete(file);
        }

        /// <summary>The dates are read through the settings (DateFormat): put in while no request is set.</summary>
        static void ReadSettings()
        {
            HttpContext context = HttpContext.Current;
            HttpContext.Current = null;
            // ConnectionType is set to ADS on the shared settings. Tests that pass dd/MM dates
            // call this first.
            Lorrerex.Tests.SolutionShared.SolutionSharedDb.Settings.Set("ConnectionType", "ADS");
            HttpContext.Current = context;
        }

        /// <summary>
        /// ProbSickHosp is the only field the tests vary: the probation sick tests pass "1" and the
        /// others leave it empty.
        /// </summary>
        static TokenItem Token(string probSickHosp = "") => new TokenItem { OILLvCode = "", CalYearLv = "", HospSick = "", ProbSickHosp = probSickHosp, Year = "2024", Month = "3" };

        [Fact]
        public void BalanceCountsApprovedHalfDayAsHalf()
        {
            double taken = 0, balance = 0;
            var misc = new MiscItem { Date = "2024-03-10", Month = "3", Year = "2024" };
            // Taken counts the approved full day and the approved AM half day (1 + 0.5 = 1.5) but
            // skips the unapproved day. The balance is then 14 − 1.5 = 12.5, and work code H is
            // worth 0.5.
            Assert.True(handler.GetTakenBalance(new List<EmpLvtxItem>(), misc, Token(), new LvCodeItem { Code = "ANNU", PH = "14" },
                new EmployeeItem { EmpNo = "E001", HiredDate = "2015-01-01" }, ref taken, ref balance), handler.ErrMsg);
            Assert.Equal(1.5, taken);
            Assert.Equal(12.5, balance);
            Assert.Equal(0.5, handler.GetWorkCodeValue("H"));
        }

        [Fact]
        public void OilDayIsDrawnFromTwoHalfDayRows()
        {
            ReadSettings();
            var db = new DbConnect();
            Assert.True(db.OpenConnection(new DbToken { DbSource = 3, Database = file, Server = "LOCAL", User = "u", Id = "p" }), db.ErrMsg);
            // EMPLIEU gets two approved OIL credits of half a day each, and LEAV_TRX gets one full
            // OIL day taken on 2024-03-07.
            Assert.True(db.ExecuteNonQuery("CREATE TABLE EMPLIEU (ID INTEGER PRIMARY KEY, BALANCE DOUBLE, EMP_NO CHAR(50), LEAVE_CODE CHAR(50), LEAVE_DATE DATE, EXPIRED_DATE DATE, TAKEN DOUBLE, REFERENCE CHAR(50), ADJU_TYPE CHAR(50), APPROVAL CHAR(50), LVDAY DOUBLE, LVHOUR DOUBLE, REMARKS MEMO, ETC_LINK CHAR(50), AMPM CHAR(50))"), db.ErrMsg);
            foreach (string date in new[] { "2024-01-06", "2024-01-13" })
                Assert.True(db.ExecuteNonQuery("INSERT INTO EMPLIEU (EMP_NO, LEAVE_CODE, LEAVE_DATE, LVDAY, BALANCE, TAKEN, APPROVAL) VALUES ('E001','OIL','" + date + "',0.5,0.5,0,'Y')"), db.ErrMsg);
            Assert.True(db.ExecuteNonQuery("INSERT INTO LEAV_TRX (EMPCODE, LEAVE_CODE, [DATE], DAY, AM_PM, APPROVED, [YEAR], HOUR) VALUES ('E001','OIL','2024-03-07',1,'','Y',2024,0)"), db.ErrMsg);
            db.CloseConnection();

            // CalculateOIL must spread the full day over both half-day credits, so every row ends
            // with TAKEN 0.5 and BALANCE 0.
            Assert.True(handler.CalculateOIL(new TokenItem { ROLvCode = "", OILLvCode = "", OILStartYear = "", OILAdvCheck = "" }, new LvCodeItem { Code = "OIL", Method = "W" },
                new EmployeeItem { EmpNo = "E001" }, "2024"), handler.ErrMsg);

            // The file is reopened after CalculateOIL to read what the handler wrote.
            Assert.True(db.OpenConnection(new DbToken { DbSource = 3, Database = file, Server = "LOCAL", User = "u", Id = "p" }), db.ErrMsg);
            var rows = new System.Data.DataTable();
            Assert.True(db.OpenTable("SELECT TAKEN, BALANCE FROM EMPLIEU ORDER BY ID", ref rows), db.ErrMsg);
            db.CloseConnection();
            foreach (System.Data.DataRow row in rows.Rows)
            {
                Assert.Equal(0.5, Convert.ToDouble(row["TAKEN"]));
                Assert.Equal(0.0, Convert.ToDouble(row["BALANCE"]));
            }
        }

        [Fact]
        public void LeaveYearByHiredDateRunsFromTheHireMonthToTheMonthBeforeIt()
        {
            ReadSettings();
            // Hired 20/04/2015 and applying on 10/02/2021, the leave year that holds the date runs
            // from 2020-04-01 to 2021-03-31, so year is 2020. Month 11 matches April 2020 to
            // February 2021 counted inclusively.
            string year = "", month = "", first = "", last = "";
            var token = Token();
            token.LeaveMethod = "ByHiredDate";
            Assert.True(handler.GetYearMonth(ref year, ref month, ref first, ref last, new MiscItem { Date = "10/02/2021" }, token,
                new LvCodeItem { Code = "ANNU", Var_Budget = "" }, new EmployeeItem { EmpNo = "E001", HiredDate = "20/04/2015", LeaveScheme = "" }), handler.ErrMsg);
            Assert.Equal(new[] { "2020", "11", "2020-04-01", "2021-03-31" }, new[] { year, month, first, last });
        }

        [Fact]
        public void SortingAListKeepsTheValueOfEachItemOfTheSameName()
        {
            // Two items share the text Tan with different values. After sorting by text, Lee comes
            // first, and the Tan entries must keep their values in their first order: E002, then
            // E001.
            var list = new System.Web.UI.WebControls.DropDownList();
            list.Items.Add(new System.Web.UI.WebControls.ListItem("Tan", "E002"));
            list.Items.Add(new System.Web.UI.WebControls.ListItem("Lee", "E003"));
            list.Items.Add(new System.Web.UI.WebControls.ListItem("Tan", "E001"));
            HttpContext.Current = null;   // the handler is a page, made while no request is set
            new Control_Handler().SortDDL(ref list);
            Assert.Equal(new[] { "Lee:E003", "Tan:E002", "Tan:E001" }, new[] { 0, 1, 2 }.Select(i => list.Items[i].Text + ":" + list.Items[i].Value));
        }

        /// <summary>
        /// The employee was hired 2024-01-10 and is on probation; the expected balance grows with
        /// the apply month, from 0 in February to 4 in May and 10 in July.
        /// </summary>
        [Theory]
        [InlineData("2024-02-01", 0)]
        [InlineData("2024-05-01", 4)]
        [InlineData("2024-07-01", 10)]
        public void SickEntitlementDuringProbationFollowsMonthsOfService(string applyDate, double expected)
        {
            double taken = 0, balance = 0;
            // The month is cut from characters 5–6 of the ISO date, for example "05" from
            // 2024-05-01.
            var misc = new MiscItem { Date = applyDate, Month = applyDate.Substring(5, 2), Year = "2024" };
            Assert.True(handler.GetTakenBalance(new List<EmpLvtxItem>(), misc, Token("1"), new LvCodeItem { Code = "SICK" },
                new EmployeeItem { EmpNo = "E001", HiredDate = "2024-01-10" }, ref taken, ref balance), handler.ErrMsg);
            Assert.Equal(expected, balance);
        }

        /// <summary>
        /// Worked cases: A rounds up to a whole day (10.2 → 11) but leaves 7.0000000000000009 at 7,
        /// so a tiny floating excess does not push it up. Q goes up to the next quarter (3.6 →
        /// 3.75), K goes down to a half (2.75 → 2.5), G gives 5 for 4.5, and C goes down to a whole
        /// day (7.9 → 7).
        /// </summary>
        [Theory]
        [InlineData("A", 10.2, 11)]
        [InlineData("Q", 3.6, 3.75)]
        [InlineData("K", 2.75, 2.5)]
        [InlineData("G", 4.5, 5)]
        [InlineData("C", 7.9, 7)]
        [InlineData("A", 7.0000000000000009, 7)]
        public void TotalEntitlementIsRoundedByTheCodesMethod(string method, double total, double expected)
        {
            Assert.Equal(expected, handler.RoundingTotalEntitlement(method, total));
        }

        void Exec(params string[] statements)
        {
            // Each call opens and closes its own connection on the test file. The test fails at
            // the first statement that returns false, with DbConnect's error message.
            var db = new DbConnect();
            Assert.True(db.OpenConnection(new DbToken { DbSource = 3, Database = file, Server = "LOCAL", User = "u", Id = "p" }), db.ErrMsg);
            foreach (var sql in statements) Assert.True(db.ExecuteNonQuery(sql), db.ErrMsg);
            db.CloseConnection();
        }

        static T Adapter<T>() where T : new()   // pages are built outside a request, as the constructor builds its handler
        {
            // The saved request is restored in finally even if the constructor throws.
            var context = HttpContext.Current;
            HttpContext.Current = null;
            try { return new T(); } finally { HttpContext.Current = context; }
        }

        [Fact]
        public void PasswordDeleteWithoutFilterRemovesNothing()
        {
            // A Delete with an empty Parameter must remove nothing: both rows are still there when
            // the table is reopened with an empty filter.
            Exec("CREATE TABLE INTPASS (ID CHAR(20), COMPANY CHAR(50), PASSWORD CHAR(50))", "INSERT INTO INTPASS (ID, PASSWORD) VALUES ('E001','x'), ('E002','y')");
            var adapter = Adapter<LvIntPassAdapter>();
            Assert.True(adapter.Delete(new LvIntPassAdapter.Parameter()), adapter.ErrMsg);
            var dt = new DataTable();
            Assert.True(adapter.Open(ref dt, new LvIntPassAdapter.Parameter()), adapter.ErrMsg);
            Assert.Equal(2, dt.Rows.Count);
        }

        [Fact]
        public void LeaveCodeMappingIsSavedWithItsLeaveCode()
        {
            Exec("CREATE TABLE MAP_LEAVE_CODE (MAP_CODE CHAR(50), LEAVE_CODE CHAR(50))");
            var adapter = Adapter<MapLeaveCodeAdapter>();
            // The insert is checked by reading back with only LeaveCode set. Exactly one row must
            // come back, carrying MAP_CODE AL.
            var prm = new MapLeaveCodeAdapter.Parameter();
            prm.Query.LeaveCode = "ANNU";
            prm.Query.MapCode = "AL";
            Assert.True(adapter.Insert(prm), adapter.ErrMsg);
            var find = new MapLeaveCodeAdapter.Parameter();
            find.Query.LeaveCode = "ANNU";
            var dt = new DataTable();
            Assert.True(adapter.Open(ref dt, find), adapter.ErrMsg);
            Assert.Equal("AL", ((DataRow)Assert.Single(dt.Rows))["MAP_CODE"].ToString().Trim());
        }

        [Fact]
        public void ChildCareSumCountsApprovedAndPendingLeave()
        {
            // The rows hold 2 days approved Y, 1 day with an empty approval and 3 days marked N.
            // Approved "YNull" counts Y and empty, so DAYS is 2 + 1 = 3 and the N row is left out.
            Exec("CREATE TABLE EMPLEAVE (AUTOINC INTEGER PRIMARY KEY, EMPCODE CHAR(50), LEAVE_CODE CHAR(50), [YEAR] INTEGER, [DAY] DOUBLE, APRROVED CHAR(50))",
                "INSERT INTO EMPLEAVE (EMPCODE, LEAVE_CODE, [YEAR], [DAY], APRROVED) VALUES ('E001','CHCL',2024,2,'Y'), ('E001','CHCL',2024,1,''), ('E001','CHCL',2024,3,'N')");
            var adapter = Adapter<EmpleaveAdapter>();
            var prm = new EmpleaveAdapter.Parameter { Field = EmpleaveAdapter.Field.SUMDAY };
            prm.Query.LeaveCode = "CHCL";
            prm.Query.Approved = "YNull";
            prm.Query.EmpNo = "E001";
            prm.Query.Year = "2024";
            var dt = new DataTable();
            Assert.True(adapter.Open(ref dt, prm), adapter.ErrMsg);
            Assert.Equal(3.0, Convert.ToDouble(dt.Rows[0]["DAYS"]));
        }

        [Fact]
        public void StoredQueryClosesGroupBeforeTheRelation()
        {
            // Q1 is stored as ( ID >= 1 AND ID <= 2 ) OR EMP_NO = 'E004'. STATUS opens the group,
            // STATUS2 closes it and RELATION joins to the next row. The close must come before the
            // OR for the filter to match E001, E002 and E004.
            Exec("CREATE TABLE QUERY (ID INTEGER PRIMARY KEY, FIELD CHAR(50), [OP] CHAR(50), [VALUE] CHAR(50), RELATION CHAR(50), [TYPE] CHAR(50), [STATUS] CHAR(50), STATUS2 CHAR(50), [CODE] CHAR(50))",
                "INSERT INTO QUERY (ID, [CODE], [STATUS], [TYPE], FIELD, [OP], [VALUE], STATUS2, RELATION) VALUES (1,'Q1','(','N','ID','>=','1','','AND'), (2,'Q1','','N','ID','<=','2',')','OR'), (3,'Q1','','A','EMP_NO','=','E004','','')",
                "CREATE TABLE EMPLOYEE (ID INTEGER PRIMARY KEY, EMP_NO CHAR(50))",
                "INSERT INTO EMPLOYEE (ID, EMP_NO) VALUES (1,'E001'), (2,'E002'), (3,'E003'), (4,'E004')");
            string where;
            // GetSqlQuery yields only the condition text, which is appended after WHERE in a plain
            // SELECT.
            Assert.True(Adapter<LvQueryAdapter>().GetSqlQuery("Q1", out where));
            var db = new DbConnect();
            Assert.True(db.OpenConnection(new DbToken { DbSource = 3, Database = file, Server = "LOCAL", User = "u", Id = "p" }), db.ErrMsg);
            var dt = new DataTable();
            Assert.True(db.OpenTable("SELECT EMP_NO FROM EMPLOYEE WHERE " + where + " ORDER BY EMP_NO", ref dt), db.ErrMsg);
            db.CloseConnection();
            Assert.Equal("E001,E002,E004", string.Join(",", dt.Rows.Cast<DataRow>().Select(r => r[0].ToString().Trim())));
        }

        /// <summary>An employee who applies on behalf (sup_app_behalf) lists himself and those he supervises, not everyone.</summary>
        [Fact]
        public void ApplyingOnBehalfListsTheUserAndThoseHeSupervises()
        {
            // E002 is the first supervisor of E001 and the second supervisor of E003, and
            // supervises no one else. Asking as E002 with SupAppBehalf "1" must return E001, E002
            // and E003 but not E004.
            Exec("CREATE TABLE EMPLOYEE (EMP_NO CHAR(50), EMP_NAME CHAR(50), EMP_ALIAS CHAR(50), SUPERVISOR_CODE CHAR(50), SUPERVISOR_CODE2 CHAR(50), SUPERVISOR_CODE3 CHAR(50), SUPERVISOR_CODE4 CHAR(50), SUPERVISOR_CODE5 CHAR(50), TERMINATION_DATE DATE)",
                "INSERT INTO EMPLOYEE (EMP_NO, SUPERVISOR_CODE, SUPERVISOR_CODE2) VALUES ('E001','E002',''), ('E002','',''), ('E003','E004','E002'), ('E004','','')");
            var adapter = Adapter<EmployeeAdapter>();
            var dt = new DataTable();
            Assert.True(adapter.GetDefaultEmployeeListByRole(ref dt, new TokenItem { ELeaveAccess = "emp", EmpNo = "E002", SupAppBehalf = "1", LvGrpSup = "", LvGrpAppQuery = "", Period = "202403", LvSortEmpNo = "EMP_NO" }), adapter.ErrMsg);
            Assert.Equal("E001,E002,E003", string.Join(",", dt.Rows.Cast<DataRow>().Select(r => r[0].ToString().Trim())));
        }

        [Fact]
        public void WebUtilEncryptionRoundTrips()
        {
            // AESEncryption must give back the plaintext.
            Assert.Equal("S3cret pwd", new AESEncryption().DecryptString(new AESEncryption().EncryptString("S3cret pwd")));
            Assert.Equal("", new AESEncryption().DecryptString(""));   // the cross-database sign-in the Advantage stand-in needs none of
            // The same true flag goes to both Encrypt and Decrypt. The ciphertext must differ from
            // the plaintext and decrypt back to it.
            string cipher = CryptorEngine.Encrypt("S3cret pwd", true);
            Assert.NotEqual("S3cret pwd", cipher);
            Assert.Equal("S3cret pwd", CryptorEngine.Decrypt(cipher, true));
        }
    }
}
