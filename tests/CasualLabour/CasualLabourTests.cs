/*
 * Tests the CasualLabour requisition checks, the QuanoTro pay calculation, the code lookup and
 * approval routing against a throwaway database for company CLT. The constructor points CLT's ADS
 * settings at a fresh temp folder, creates an empty .ADD file there and creates CFG_PARAM,
 * CL_REQUISITION and CL_TRANS. Dispose deletes that folder. Each test seeds rows through Sql,
 * Setting and Requisition, builds a manager or handler with a credential, and asserts on the
 * returned Status (1 accepted, -1 refused) and Message. Item builds in-memory requisitions for
 * event 1, shift 1, so seeded rows on that shift count against them.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Reflection;
using Lorrerex.Tests.SolutionShared;
using Lorrerex.Data.Helpers;
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.CasualLabour.Items;
using Lorrerex.Solution.CasualLabour.Managers;
using Lorrerex.Solution.CasualLabour.Tokens;
using Lorrerex.Solution.Shared.Tokens;
using Xunit;

namespace Lorrerex.Tests.CasualLabour
{
    /// <summary>
    /// The requisition and pay rules of CasualLabour (010) and its QuanoTro rules (011), on a SQLite
    /// file that the Advantage settings of company CLT point at.
    /// </summary>
    public class CasualLabourTests : IDisposable
    {
        const string Company = "CLT";
        /// <summary>
        /// A new GUID folder for every instance; xUnit builds the class once per test, so no two
        /// tests share a database.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), "cl" + Guid.NewGuid().ToString("N"));
        readonly CredentialToken credential = new CredentialToken { Company = Company, LoginId = "admin", Module = "CasualLabour", Period = "202403" };

        public CasualLabourTests()
        {
            // Both settings are written before the first Sql call, which opens CLT's connection
            // through DbHelperFactory.
            SolutionSharedDb.Settings.Set("ConnectionType", "ADS");
            SolutionSharedDb.Settings.Set(Company + "-AdvDBRoot", root);
            Directory.CreateDirectory(Path.Combine(root, "Company", Company));
            // File.Create returns an open stream, so Dispose closes it at once and leaves an empty
            // CLT.ADD file under root/Company/CLT.
            File.Create(Path.Combine(root, "Company", Company, Company + ".ADD")).Dispose();
            Sql("CREATE TABLE CFG_PARAM (CODE CHAR(40), VALUE1 CHAR(200), VALUE2 CHAR(200), VALUE3 CHAR(200), CATEGORY CHAR(20), GROUPING CHAR(20), SORT_NO INTEGER, ROLE CHAR(20), GENRE CHAR(20), MODULE CHAR(20))");
            Sql("CREATE TABLE CL_REQUISITION (ID INTEGER PRIMARY KEY AUTOINCREMENT, EVENT_ID INTEGER, LINK_ID INTEGER, EMP_NO CHAR(20), EMP_TYPE CHAR(3), DATE DATETIME, START_TIME CHAR(8), END_TIME CHAR(8), HOUR DOUBLE)");
            Sql("CREATE TABLE CL_TRANS (ID INTEGER PRIMARY KEY AUTOINCREMENT, EVENT_ID INTEGER, SHIFT_ID INTEGER, EMP_NO CHAR(20), DATE DATETIME, TIMEIN CHAR(8), TIMEOUT CHAR(8), NM_HRS DOUBLE)");
        }

        /// <summary>
        /// The recursive delete removes the database files with the folder after each test.
        /// </summary>
        public void Dispose() { Directory.Delete(root, true); }

        /// <summary>
        /// Runs one statement on CLT's database; the keys of values fill the matching :NAME
        /// placeholders, and values stays null for statements without any.
        /// </summary>
        void Sql(string sql, Dictionary<string, object> values = null)
        {
            DbHelperFactory.Instance(new DbConnToken(Company)).ExecuteNonQuery(sql, values);
        }

        /// <summary>
        /// Only CODE, VALUE1 and MODULE are written; the other CFG_PARAM columns stay null.
        /// </summary>
        void Setting(string code, string value1)
        {
            Sql("INSERT INTO CFG_PARAM (CODE, VALUE1, MODULE) VALUES (:CODE, :VALUE1, 'CasualLabour')", new Dictionary<string, object> { { "CODE", code }, { "VALUE1", value1 } });
        }

        /// <summary>
        /// shiftId is stored as LINK_ID, the column that ties a requisition to its shift.
        /// </summary>
        void Requisition(int eventId, int shiftId, string empNo, DateTime date, string start, string end, double hours)
        {
            Sql("INSERT INTO CL_REQUISITION (EVENT_ID, LINK_ID, EMP_NO, DATE, START_TIME, END_TIME, HOUR) VALUES (:E, :L, :EMP, :D, :S, :T, :H)",
                new Dictionary<string, object> { { "E", eventId }, { "L", shiftId }, { "EMP", empNo }, { "D", date }, { "S", start }, { "T", end }, { "H", hours } });
        }

        /// <summary>
        /// The shift and the requisition get the same times, rate detail code R1 and rate 10; pax
        /// is the shift headcount, 5 unless a test lowers it.
        /// </summary>
        static RequisitionItem Item(string empNo, string empType, DateTime date, string start, string end, double hours, int pax = 5)
        {
            return new RequisitionItem
            {
                Shift = new EventDetailEntity { Id = 1, RateDetailCode = "R1", Pax = pax, StartTime = TimeSpan.Parse(start), EndTime = TimeSpan.Parse(end) },
                Requisition = new RequisitionEntity { EventId = 1, LinkId = 1, EmpNo = empNo, EmpType = empType, Date = date, StartTime = TimeSpan.Parse(start), EndTime = TimeSpan.Parse(end), Hour = hours, Rate = 10 }
            };
        }

        /// <summary>
        /// Hours are time out minus time in, less DeductHours, e.g. 17:00 - 09:00 = 8, less 1 = 7,
        /// and 7 × 10.33 = 72.31, rounded to 72.3. The last row shows that equal times without
        /// CrossNight "1" give 0 hours and 0 pay.
        /// </summary>
        [Theory]
        [InlineData("09:00", "17:00", 1, 10.33, "", 7, 72.3)]    // 72.31: under 0.05 above 72.3, so down
        [InlineData("09:00", "16:00", 0, 10.37, "", 7, 72.6)]    // 72.59: over 0.05 above 72.5, so up
        [InlineData("22:00", "06:00", 0, 12.5, "", 8, 100.0)]    // out before in runs into the next day
        [InlineData("08:00", "08:00", 0, 10, "1", 24, 240.0)]    // equal times with CrossNight "1": a 24-hour shift
        [InlineData("08:00", "08:00", 0, 10, "", 0, 0.0)]
        public void QuanoTroPaysTheRateOnTheWorkedHoursRoundedToTenCents(string timeIn, string timeOut, double deduct, double rate, string crossNight, double hours, double pay)
        {
            var token = new CasualLabourToken { CrossNight = crossNight };
            var cl = new CasualLabourEntity { TimeIn = TimeSpan.Parse(timeIn), TimeOut = TimeSpan.Parse(timeOut), DeductHours = deduct, Amount1 = 5, Amount3 = 2.5 };

            // Fully qualified so that the QuanoTro manager is the one tested.
            var result = new Lorrerex.Solution.CasualLabour.QuanoTro.Managers.CasualLabourManager(credential, token)
                .Calculate(cl, new RateDetailEntity { Amount = rate });

            Assert.Equal(1, result.Status);
            Assert.Equal(rate, cl.Rate);
            Assert.Equal(hours, cl.NormalHours);
            Assert.Equal(pay, cl.NormalAmount.Value, 6);
            // The total adds Amount1 5 and Amount3 2.5 to the normal pay, e.g. 72.3 + 7.5 = 79.8;
            // both amounts are compared to 6 decimal places.
            Assert.Equal(pay + 7.5, cl.TotalAmount.Value, 6);
        }

        [Fact]
        public void ARequisitionWithoutRateOrOverTheShiftHeadcountIsRefused()
        {
            var day = new DateTime(2024, 3, 5);
            Requisition(1, 1, "E01", day, "09:00:00", "13:00:00", 4);
            Requisition(1, 1, "E02", day, "09:00:00", "13:00:00", 4);
            var manager = new RequisitionManager(credential);

            // Clearing Rate is enough for the refusal, and the message names the shift's rate
            // detail code R1.
            var noRate = Item("E03", "EXT", day, "09:00", "13:00", 4);
            noRate.Requisition.Rate = null;
            var result = manager.ValidateAdd(noRate);
            Assert.Equal(-1, result.Status);
            Assert.Equal("Rate Detail is not found. [R1]", result.Message);

            // E01 and E02 already fill shift 1, so E03 would be the third worker: 3 > pax 2 is
            // refused, and with pax 3 the same request is accepted.
            result = manager.ValidateAdd(Item("E03", "EXT", day, "09:00", "13:00", 4, pax: 2));
            Assert.Equal(-1, result.Status);
            Assert.Equal("Pax Exceeded.", result.Message);

            Assert.Equal(1, manager.ValidateAdd(Item("E03", "EXT", day, "09:00", "13:00", 4, pax: 3)).Status);
        }

        [Fact]
        public void AWorkerAlreadyOnAnOverlappingShiftIsRefused()
        {
            var day = new DateTime(2024, 3, 5);
            // The night before ran 22:00 to 06:00, into this morning.
            Requisition(2, 7, "E01", day.AddDays(-1), "22:00:00", "06:00:00", 8);

            // The earlier shift ends at 06:00 today, so 05:00 to 09:00 shares the hour 05:00 to
            // 06:00 with it, even though it belongs to event 2 and not event 1.
            var result = new RequisitionManager(credential).ValidateAdd(Item("E01", "EXT", day, "05:00", "09:00", 4));
            Assert.Equal(-1, result.Status);
            Assert.Equal("E01 has been assigned to another event.", result.Message);

            // 07:00 starts after the 06:00 end, so there is no overlap and the request passes.
            Assert.Equal(1, new RequisitionManager(credential).ValidateAdd(Item("E01", "EXT", day, "07:00", "11:00", 4)).Status);
        }

        [Fact]
        public void TheMonthlyHourCapRefusesWhatPassesIt()
        {
            Setting("req_hrs_max", "20");
            Requisition(3, 1, "E01", new DateTime(2024, 3, 1), "08:00:00", "16:00:00", 8);
            // CL_TRANS holds the 8 worked hours (NM_HRS); with the 8 requested hours on 1 March,
            // 16 hours are already counted for E01 before 20 March.
            Sql("INSERT INTO CL_TRANS (EVENT_ID, SHIFT_ID, EMP_NO, DATE, NM_HRS) VALUES (4, 1, 'E01', :D, 8)", new Dictionary<string, object> { { "D", new DateTime(2024, 3, 2) } });
            var day = new DateTime(2024, 3, 20);

            // 8 requested + 8 worked + 4 new = 20, the cap itself, is refused by the standard rule.
            var result = new RequisitionManager(credential).ValidateAdd(Item("E01", "INT", day, "09:00", "13:00", 4));
            Assert.Equal(-1, result.Status);
            Assert.Equal("Requisition Max Hour Exceeded. (E01)", result.Message);
            // 8 + 8 + 3 = 19 stays under the cap of 20, so it passes.
            Assert.Equal(1, new RequisitionManager(credential).ValidateAdd(Item("E01", "INT", day, "09:00", "12:00", 3)).Status);

            // The QuanoTro rules (custom_key) let an internal worker reach the cap, refuse passing it,
            // and do not cap outside workers.
            Setting("custom_key", "QuanoTro");
            Assert.Equal(1, new RequisitionManager(credential).ValidateAdd(Item("E01", "INT", day, "09:00", "13:00", 4)).Status);
            // 8 + 8 + 5 = 21 passes the cap, so even the QuanoTro rule refuses it for the internal
            // worker.
            result = new RequisitionManager(credential).ValidateAdd(Item("E01", "INT", day, "09:00", "14:00", 5));
            Assert.Equal(-1, result.Status);
            Assert.Equal("Requisition Max Hour Exceeded. (E01)", result.Message);
            // The same 5 hours pass for an EXT worker, since the QuanoTro rule does not cap
            // outside workers.
            Assert.Equal(1, new RequisitionManager(credential).ValidateAdd(Item("E01", "EXT", day, "09:00", "14:00", 5)).Status);
        }

        [Fact]
        public void CostCentreCodesAreReadByTheirCategoryAndCodeList()
        {
            Sql("CREATE TABLE CODE (ID INTEGER PRIMARY KEY AUTOINCREMENT, CODE CHAR(20), [DESC] CHAR(50), CATEGORY CHAR(20))");
            Sql("INSERT INTO CODE (CODE, [DESC], CATEGORY) VALUES ('CC1', 'Cost centre 1', 'CST'), ('CC2', 'Cost centre 2', 'CST'), ('HR', 'Human Resources', 'DEP')");
            // Both filters apply together: CC1 is not in the list and HR has category DEP, so only
            // CC2 should come back.
            var param = new Lorrerex.Solution.CasualLabour.Params.CodeParam { Query = { Category = "CST", InCode = new List<string> { "CC2", "HR" } } };

            var dt = new Lorrerex.Solution.CasualLabour.Handlers.CodeHandler(credential).Get(param);

            Assert.Equal(1, dt.Rows.Count);
            Assert.Equal("CC2", dt.Rows[0]["CODE"].ToString().Trim());
        }

        [Fact]
        public void ApprovingMovesTheRecordToTheNextSupervisor()
        {
            // Only EMP_NO and EMP_NAME get values; the other columns stay null.
            Sql("CREATE TABLE EMPLOYEE (ID INTEGER PRIMARY KEY AUTOINCREMENT, LOGIN_ID, DOB DATETIME, HIRED_DATE DATETIME, TERMINATION_DATE DATETIME, "
                + "EMP_NO, EMP_NAME, EMP_ALIAS, NEW_IC, PASSPORT_NO, WIN_ID, EMAIL_AC_NO, COMPANY_CODE, DEPARTMENT_CODE, SECTION_CODE, COST_CENTRE_CODE, "
                + "DIVISION_CODE, CATEGORY_CODE, JOB_GRADE_CODE, OCCUPATION_CODE, LOCATION_CODE, BRANCH_CODE, CLASSIFICATION_CODE, PAY_GROUP)");
            Sql("CREATE TABLE SETUP (ID INTEGER PRIMARY KEY AUTOINCREMENT, EMPID, EMPNAME, ALIAS, EMPCOM, REPEMAIL, LOGIN_ID)");
            Sql("CREATE TABLE CL_APPROVAL (ID INTEGER PRIMARY KEY AUTOINCREMENT, LINK_ID INTEGER, FLOW CHAR(20), STAGE INTEGER, TYPE CHAR(1), EMP_NO CHAR(20), USER_ID CHAR(20), ROLE CHAR(10), CATEGORY CHAR(20), LEVEL INTEGER, STANDIN_LEVEL INTEGER, IS_ADHOC_APPROVER INTEGER, STATUS CHAR(1), REMARK CHAR(200), DATE DATETIME, TIME CHAR(8))");
            foreach (var e in new[] { "E01", "S01", "S02" })
                Sql("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME) VALUES (:E, :E)", new Dictionary<string, object> { { "E", e } });
            // Each row is EMP_NO, ROLE, LEVEL and STATUS: E01 at level 0 is done (A), S01 at level
            // 1 is pending (P) and S02 at level 2 has not been reached.
            string[,] route = { { "E01", "emp", "0", "A" }, { "S01", "sup", "1", "P" }, { "S02", "sup", "2", "" } };
            for (int i = 0; i < 3; i++)
                Sql("INSERT INTO CL_APPROVAL (LINK_ID, FLOW, EMP_NO, ROLE, LEVEL, STANDIN_LEVEL, IS_ADHOC_APPROVER, STATUS, TYPE) VALUES (10, 'casualLabour', :E, :R, :L, 0, 0, :S, '')",
                    new Dictionary<string, object> { { "E", route[i, 0] }, { "R", route[i, 1] }, { "L", int.Parse(route[i, 2]) }, { "S", route[i, 3] } });
            // The approver is logged in as S01 with role sup, the holder of the pending level-1
            // row.
            var sup = new CredentialToken { Company = Company, LoginId = "S01", EmpNo = "S01", Role = "sup", Module = "CasualLabour", Period = "202403" };
            // Id 10 matches LINK_ID 10 of the seeded approval rows.
            var item = new CasualLabourItem { CasualLabour = new CasualLabourEntity { Id = 10, CostCentreCode = "CC1" } };

            var result = new Lorrerex.Solution.CasualLabour.Managers.Approval.CasualLabourApprovalManager(sup, new CasualLabourToken()).Approve("sup", item);

            Assert.Equal(1, result.Status);
            Assert.Equal("P", item.Status.Status);
            Assert.Equal(2, item.Status.Stage);
            Assert.Equal("S02", item.Approver.EmpNo);
            // Reads S01's row from the table itself, so the test sees that the approval was stored
            // and not only set on the item.
            Assert.Equal("A", DbHelperFactory.Instance(new DbConnToken(Company)).OpenTable("SELECT STATUS FROM CL_APPROVAL WHERE EMP_NO = 'S01'").Rows[0]["STATUS"].ToString().Trim());
        }
    }
}
