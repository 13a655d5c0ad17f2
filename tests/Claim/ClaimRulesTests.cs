/*
 * Checks separate claim rules, each against a database freshly made from the db field's
 * statements. Those statements create tables with only the columns these tests use and seed four
 * employees so that names can be looked up. Some tests work only on in-memory DataTables built by
 * Claims, Settings or inline. They hand those tables to BusinessLogic, Validation, SqlManager or
 * ReportItem and read the changed rows back. Others first seed MEDICAL, CLM_APPROVAL,
 * CLM_CURRENCY_DTL or CFG_PARAM with SQL. They then assert on what ClaimDataProvider,
 * ApprovalHandler, CurrencyManager, BaseHandler or MedicalHandler read or wrote. No test depends
 * on another.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Solution.Claim.Business;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Business.Managers.Approval;
using Lorrerex.Solution.Claim.Business.Validate;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Tests.SolutionShared;
using Xunit;

namespace Lorrerex.Tests.Claim
{
    /// <summary>
    /// The claim rules of the Claim business library (014) over company ACME's database on the
    /// Advantage source: withdrawal, the monthly cap, the approval route of a submitted claim and
    /// the conversion of a foreign-currency claim.
    /// </summary>
    [Collection(SolutionSharedDb.Collection)]
    public class ClaimRulesTests : IDisposable
    {
        /// <summary>
        /// xUnit creates the class anew for each test, so this field gives every test its own
        /// database built from these statements. Dispose releases it when the test ends.
        /// </summary>
        readonly SolutionSharedDb db = new SolutionSharedDb(
            "CREATE TABLE CFG_PARAM (ID INTEGER PRIMARY KEY, MODULE TEXT, CODE TEXT, CATEGORY TEXT, GROUPING TEXT, SORT_NO INTEGER, ROLE TEXT, GENRE TEXT, VALUE1 TEXT, VALUE2 TEXT, VALUE3 TEXT)",
            "CREATE TABLE EMPLOYEE (ID INTEGER PRIMARY KEY, EMP_NO TEXT, EMP_NAME TEXT, EMP_ALIAS TEXT, NEW_IC TEXT, PASSPORT_NO TEXT, WIN_ID TEXT, DOB DATETIME, EMAIL_AC_NO TEXT, HIRED_DATE DATETIME, TERMINATION_DATE DATETIME, COMPANY_CODE TEXT, DEPARTMENT_CODE TEXT, SECTION_CODE TEXT, COST_CENTRE_CODE TEXT, DIVISION_CODE TEXT, CATEGORY_CODE TEXT, JOB_GRADE_CODE TEXT, OCCUPATION_CODE TEXT, LOCATION_CODE TEXT, BRANCH_CODE TEXT, CLASSIFICATION_CODE TEXT, PAY_GROUP TEXT)",
            "CREATE TABLE SETUP (ID INTEGER PRIMARY KEY, EMPID TEXT, EMPNAME TEXT, ALIAS TEXT, EMPCOM TEXT, SUBCOM TEXT, SUBCODE TEXT, REPEMAIL TEXT, REPLACED_USER TEXT)",
            "CREATE TABLE MEDICAL (DATE_SERIALNUM INTEGER PRIMARY KEY, EMPCODE TEXT, MEDICAL_CODE TEXT, TRANS_NO TEXT, REC_ID TEXT, MEDICAL_DATE DATE, EMPLOYER_AMOUNT REAL, STATUS TEXT, STATUS_CODE TEXT, CLAIM_APPROVED INTEGER, REASON_REJECTION TEXT)",
            "CREATE TABLE CLM_APPROVAL (ID INTEGER PRIMARY KEY, LINK_ID INTEGER, FLOW TEXT, CATEGORY TEXT, EMP_NO TEXT, ROLE TEXT, LEVEL INTEGER, STANDIN_LEVEL INTEGER, IS_ADHOC_APPROVER INTEGER, STATUS TEXT, REMARK TEXT, DATE DATE, TIME TEXT, TYPE TEXT)",
            "CREATE TABLE CLM_CURRENCY_DTL (ID INTEGER PRIMARY KEY, CURRENCY_CODE TEXT, START_DATE DATE, END_DATE DATE, EXCHANGE_RATE REAL)",
            "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME) VALUES ('E001', 'Tan'), ('S001', 'Lim'), ('S002', 'Wong'), ('S003', 'Ong')");

        public void Dispose() { db.Dispose(); }

        /// <summary>
        /// Builds a Claim token with the same value for login and employee number. No period or
        /// language is set, so the rules tested must not need them.
        /// </summary>
        static CredentialToken As(string empNo, string role)
        {
            return new CredentialToken { Company = SolutionSharedDb.Company, Module = "Claim", EmpNo = empNo, LoginId = empNo, Role = role };
        }

        [Fact]
        public void AWithdrawnClaimRecordIsMarkedWithdrawnWithItsReason()
        {
            // Two records share transaction T1, so the test can show that a withdrawal acts on the
            // one record id and not the whole transaction.
            db.Run("INSERT INTO MEDICAL (EMPCODE, TRANS_NO, REC_ID, STATUS, STATUS_CODE) VALUES ('E001', 'T1', 'R1', '1', 'P'), ('E001', 'T1', 'R2', '1', 'P')");
            var provider = new ClaimDataProvider(As("E001", "emp"), new ClaimToken());

            // The card names only R1 and carries the reason that must be stored with it; the call
            // returns true when the withdrawal is written.
            Assert.True(provider.WithdrawClaimCard(new ClaimCardItem { RecordId = "R1", ReasonRejection = "Wrong receipt" }, "S001"));

            Assert.Equal("W", db.Scalar("SELECT STATUS_CODE FROM MEDICAL WHERE REC_ID = 'R1'"));
            Assert.Equal("Wrong receipt", db.Scalar("SELECT REASON_REJECTION FROM MEDICAL WHERE REC_ID = 'R1'"));
            // R2 keeps P although it belongs to the same transaction as R1.
            Assert.Equal("P", db.Scalar("SELECT STATUS_CODE FROM MEDICAL WHERE REC_ID = 'R2'"));
        }

        [Fact]
        public void OnlyTheClaimantsSideMayWithdrawAndOnlyWhilePending()
        {
            // A pending (P) claim can be withdrawn by the claimant's own roles, emp and entry. An
            // approved (A) one cannot, and a supervisor cannot withdraw even a pending one.
            Assert.True(new ClaimManager(As("E001", "emp")).AllowWithdraw("P"));
            Assert.True(new ClaimManager(As("E001", "entry")).AllowWithdraw("P"));
            Assert.False(new ClaimManager(As("E001", "emp")).AllowWithdraw("A"));
            Assert.False(new ClaimManager(As("S001", "sup")).AllowWithdraw("P"));
        }

        /// <summary>
        /// Builds an in-memory claim table whose column order the row arrays must follow.
        /// MEDICAL_DATE is typed DateTime, the two AMOUNT columns double and the rest string, so a
        /// value that cannot convert to its column's type makes Rows.Add throw.
        /// </summary>
        static DataTable Claims(params object[][] rows)
        {
            var dt = new DataTable();
            foreach (var c in new[] { "EMPCODE", "MEDICAL_CODE", "TRANS_NO", "REC_ID", "MEDICAL_DATE", "EMPLOYER_AMOUNT", "EXCEEDED_AMOUNT" })
                dt.Columns.Add(c, c == "MEDICAL_DATE" ? typeof(DateTime) : c.EndsWith("AMOUNT") ? typeof(double) : typeof(string));
            foreach (var r in rows) dt.Rows.Add(r);
            return dt;
        }

        /// <summary>
        /// Builds a one-row settings table of a numeric key and its value, the shape from which the
        /// capping check reads its limit.
        /// </summary>
        static DataTable Settings(int key, string value)
        {
            var dt = new DataTable();
            dt.Columns.Add("SETTINGKEY", typeof(int));
            dt.Columns.Add("SETTINGVALUE");
            dt.Rows.Add(key, value);
            return dt;
        }

        [Fact]
        public void AClaimOverTheMonthlyCapIsRefusedAndOneCrossingItIsCutToTheCap()
        {
            // 400 already claimed in March (pending or approved); a March claim of another month's
            // transaction and a rejected one do not count.
            db.Run("INSERT INTO MEDICAL (EMPCODE, MEDICAL_CODE, TRANS_NO, REC_ID, MEDICAL_DATE, EMPLOYER_AMOUNT, STATUS) VALUES "
                + "('E001', 'TAXI', 'T1', 'R1', '2024-03-02', 250, '1'), ('E001', 'TAXI', 'T2', 'R2', '2024-03-09', 150, '2'), "
                + "('E001', 'TAXI', 'T3', 'R3', '2024-02-20', 300, '1')");
            db.Run("INSERT INTO MEDICAL (EMPCODE, MEDICAL_CODE, TRANS_NO, REC_ID, MEDICAL_DATE, EMPLOYER_AMOUNT, STATUS, CLAIM_APPROVED) VALUES ('E001', 'TAXI', 'T4', 'R4', '2024-03-10', 900, '1', 0)");
            var rules = new BusinessLogic(As("E001", "emp"), new ClaimToken());
            // Sets a cap of 500 for the month, under the key the check reads.
            var cap = Settings(11, "500");

            // Worked example: the counted total for the month is 250 + 150 = 400, leaving 100
            // under the 500 cap. A new claim of 150 crosses it, so the check passes and rewrites
            // EMPLOYER_AMOUNT to the remaining 100.
            var crossing = Claims(new object[] { "E001", "TAXI", "T9", "R9", new DateTime(2024, 3, 20), 150.0, 0.0 });
            Assert.True(rules.CheckMonthlyCapping(new ClaimCodeItem(), crossing.DefaultView, cap, crossing.Rows[0]));
            Assert.Equal(100.0, crossing.Rows[0]["EMPLOYER_AMOUNT"]);

            // With another 100 stored in the same month, the counted total reaches 400 + 100 = 500
            // and nothing is left under the cap.
            db.Run("INSERT INTO MEDICAL (EMPCODE, MEDICAL_CODE, TRANS_NO, REC_ID, MEDICAL_DATE, EMPLOYER_AMOUNT, STATUS) VALUES ('E001', 'TAXI', 'T5', 'R5', '2024-03-15', 100, '1')");
            var over = Claims(new object[] { "E001", "TAXI", "T9", "R9", new DateTime(2024, 3, 20), 80.0, 0.0 });
            // An 80 claim against a used-up cap is refused: the check returns false, sets ErrMsg
            // and zeroes the row's amount rather than cutting it.
            Assert.False(rules.CheckMonthlyCapping(new ClaimCodeItem(), over.DefaultView, cap, over.Rows[0]));
            Assert.Equal("This claim(s) is exceeded monthly capping.", rules.ErrMsg);
            Assert.Equal(0.0, over.Rows[0]["EMPLOYER_AMOUNT"]);
        }

        [Fact]
        public void ASubmittedClaimGoesToTheNextApproverOfItsOwnStoredRoute()
        {
            // Claim 7's stored route: the claimant, then S001, then S002; claim 8 has its own.
            db.Run("INSERT INTO CLM_APPROVAL (LINK_ID, FLOW, EMP_NO, ROLE, LEVEL, STANDIN_LEVEL, IS_ADHOC_APPROVER, STATUS) VALUES "
                + "(7, 'claim', 'E001', 'emp', 0, 0, 0, 'A'), (7, 'claim', 'S001', 'sup', 1, 0, 0, 'P'), (7, 'claim', 'S002', 'sup', 2, 0, 0, ''), "
                + "(8, 'claim', 'E001', 'emp', 0, 0, 0, 'A'), (8, 'claim', 'S003', 'sup', 1, 0, 0, 'P')");
            var route = new ClaimRouteManager(As("S001", "sup"));
            // The stored set spans link ids 7 to 8, so it holds both claims' routes, and
            // InitPredefine must keep only the rows of TransId 7.
            var stored = new ApprovalHandler(As("S001", "sup")).GetByMaxMinLinkId(7, 8);

            route.InitPredefine(new ClaimToken(), new RouteItem { TransId = 7, EmpNo = "E001", Role = "sup" }, stored);

            // S001 is the current approver as the level holding P. S002, the next level with no
            // status yet, is next. Its name comes from EMPLOYEE, which proves the route is joined
            // to the employee names.
            Assert.Equal("S001", route.CurrentApprover.EmpNo);
            Assert.Equal("S002", route.NextApprover.EmpNo);
            Assert.Equal("Wong", route.NextApprover.EmpName);
        }

        [Fact]
        public void AForeignCurrencyClaimIsConvertedAtTheRateOfItsDate()
        {
            // Two back-to-back USD periods: the lookup picks the row whose start and end contain
            // the given date.
            db.Run("INSERT INTO CLM_CURRENCY_DTL (CURRENCY_CODE, START_DATE, END_DATE, EXCHANGE_RATE) VALUES "
                + "('USD', '2024-01-01', '2024-03-31', 1.35), ('USD', '2024-04-01', '2024-06-30', 1.32)");
            var currency = new CurrencyManager(As("E001", "emp"));
            Assert.Equal(1.35, double.Parse(currency.GetCurrencyRate("USD", "2024-03-15")));
            // A date on the first day of the second period gets that period's rate, so the start
            // bound is inclusive.
            Assert.Equal(1.32, double.Parse(currency.GetCurrencyRate("USD", "2024-04-01")));
            // A date after every period gives an empty string, not zero or an error, so a caller
            // must check it before parsing.
            Assert.Equal(string.Empty, currency.GetCurrencyRate("USD", "2024-07-01"));

            var claim = new DataTable();
            claim.Columns.Add("CURRENCY1", typeof(double));
            claim.Columns.Add("EXCHANGE_RATE", typeof(double));
            claim.Columns.Add("RECEIPT_AMOUNT", typeof(double));
            claim.Rows.Add(123.45, 1.35, 0.0);
            // The formula multiplies CURRENCY1 by EXCHANGE_RATE and writes the result into the
            // column after the equals sign. Worked example: 123.45 × 1.35 = 166.6575, stored as
            // 166.66, so the result is rounded to two places.
            new Validation(As("E001", "emp"), new ClaimToken()).EvalFormula(claim.Rows[0], "CURRENCY1*EXCHANGE_RATE=RECEIPT_AMOUNT", false, false);
            Assert.Equal(166.66, claim.Rows[0]["RECEIPT_AMOUNT"]);
        }

        [Fact]
        public void TheClaimSettingsAreReadFromTheirValueColumns()
        {
            // A VALUE1 of 1 turns a flag on and 0 leaves it off. VALUE2 carries the per diem code,
            // and a NULL there is accepted.
            db.Run("INSERT INTO CFG_PARAM (MODULE, CODE, VALUE1, VALUE2) VALUES ('Claim', 'enable_per_diem', '1', 'PD'), ('Claim', 'mail_cc', '0', NULL)");
            // Reading ClaimToken from a BaseHandler loads these CFG_PARAM rows for the Claim
            // module into typed properties.
            var token = new BaseHandler(As("ADMIN", "admin")).ClaimToken;
            Assert.True(token.EnablePerDiem);
            Assert.Equal("PD", token.PerDiemCode);
            Assert.False(token.EnableMailCc);
        }

        [Fact]
        public void AMailHeaderIsRebuiltWithTheColumnsThatLinkToIt()
        {
            var header = new DataTable();
            header.Columns.Add("ID");
            header.Columns.Add("NAME");
            header.Rows.Add("1", "Claim header");
            var columns = new DataTable();
            foreach (var name in new[] { "ID", "LINK_ID", "FIELD", "TABLE", "DESC" }) columns.Columns.Add(name);
            // The column row's LINK_ID matches the header's ID, which ties this column to that
            // header.
            columns.Rows.Add("7", "1", "EMPLOYER_AMOUNT", "MEDICAL", "Amount");

            // The returned SQL text must contain both the header's name and the linked column's
            // field.
            var sql = new SqlManager(As("ADMIN", "admin")).GetMailHeaderSql(header, columns);

            Assert.Contains("Claim header", sql);
            Assert.Contains("EMPLOYER_AMOUNT", sql);
        }

        [Fact]
        public void ASubmitWithNoChosenApproverPassesTheApproverCheck()
        {
            // SelfSelectApprover is on, so the claimant may choose approvers, and choosing none
            // still passes.
            var trans = new TransManager(As("ADMIN", "admin"), new ClaimToken { SelfSelectApprover = true });
            Assert.True(trans.ValidateApprovers(new List<Approver>(), "E001").Ok);
            // A null list is accepted the same as an empty one rather than throwing.
            Assert.True(trans.ValidateApprovers(null, "E001").Ok);
        }

        [Fact]
        public void AnApprovalChainWithAnEmptyLevelIsListedWithoutIt()
        {
            var approval = new DataTable();
            foreach (var c in new[] { "EMP_NO", "EMP_NAME", "STATUS", "ROLE", "DATE", "TIME" }) approval.Columns.Add(c);
            foreach (var c in new[] { "LEVEL", "STANDIN_LEVEL", "IS_ADHOC_APPROVER" }) approval.Columns.Add(c, typeof(int));
            // Levels 1 and 3 with nothing at 2; DATE and TIME are left null, which ToApprovers
            // must accept.
            approval.Rows.Add("S001", "Lim", "A", "sup", null, null, 1, 0, 0);
            approval.Rows.Add("S002", "Wong", "P", "sup", null, null, 3, 0, 0);

            var chain = Lorrerex.Solution.Claim.Business.Reports.ReportItem.ToApprovers(approval);

            // The chain keeps the two real approvers in level order and adds no entry for the
            // empty level.
            Assert.Equal(new[] { "S001", "S002" }, chain.Select(a => a.EmpNo));
        }

        [Fact]
        public void AgeAndContractMonthsCountOnlyWholeYearsAndMonths()
        {
            // The year difference is 24, but the birthday in the later year has not yet come, so
            // the whole years are 23.
            Assert.Equal(23, Lorrerex.Solution.Claim.Core.Utils.AppUtil.ReturnAge(new DateTime(2000, 12, 31), new DateTime(2024, 1, 1)));
            // The month difference is 2, but the end day 29 falls before the start day 30, so only
            // one whole month counts.
            Assert.Equal(1, Lorrerex.Solution.Claim.Core.Utils.AppUtil.ReturnContractMonth(new DateTime(2024, 1, 30), new DateTime(2024, 3, 29)));
        }

        [Fact]
        public void AnImportedClaimKeepsTheWordsTrueAndFalseInItsText()
        {
            var claim = new DataTable();
            foreach (var c in new[] { "EMPCODE", "TRANS_NO", "REC_ID", "REASON_REJECTION" }) claim.Columns.Add(c);
            // The reason text starts with False and contains True, words that a value conversion
            // could mistake for booleans.
            claim.Rows.Add("E001", "T1", "R1", "False receipt, True copy");

            // Import reports one row written for the one-row table; the text must then read back
            // unchanged.
            Assert.Equal(1, new MedicalHandler(As("ADMIN", "admin")).Import(claim, 0));

            Assert.Equal("False receipt, True copy", db.Scalar("SELECT REASON_REJECTION FROM MEDICAL WHERE REC_ID = 'R1'"));
        }
    }
}
