/*
 * Drives the casual labour requisition flow against the shipped database: a supervisor's
 * RequisitionManager saves workers onto an event shift, RequisitionHandler lists them, and a
 * guard's RequisitionManager scans one in. Each test opens its own database, seeds CL_EVENT,
 * CL_EVENT_DTL and CL_REQUISITION rows with raw SQL, then calls the business class and checks
 * either the returned result or the stored rows. The event header and its detail row share the id
 * and link values that the requisition item and the query point at. That is why the shift's PAX,
 * times and day are what each call is judged against.
 */
using System;
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.CasualLabour.Items;
using Lorrerex.Solution.CasualLabour.Managers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Tests.SolutionShared;
using Xunit;

namespace Lorrerex.Tests.CasualLabourWeb
{
    /// <summary>
    /// Workers assigned to an event shift as the Assign page (013 BaseInputEventEmp.btnSave) saves them:
    /// the worker's type comes from the worker's own employment row, and the shift's headcount caps the list;
    /// then the gate scanner (013 Scanner/BaseScan) clocks the assigned worker in.
    /// </summary>
    [Collection(SolutionSharedDb.Collection)]
    public class AssignWorkerTests
    {
        [Fact]
        public void AWorkerIsAssignedWithTheEmploymentTypeUntilTheShiftIsFull()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                // The shift detail sets PAX to 1, so a single worker fills it. E002's employment
                // type is changed to INT while E002 is also the logged-in supervisor. An EXT
                // result for E001 therefore shows the type is taken from the worker's row, not
                // from the login's.
                db.Run("INSERT INTO CL_EVENT (ID, EVENT_CODE, STATUS, COMPANY_CODE, COST_CENTRE_CODE, START_DATE, END_DATE) VALUES (1, 'Banquet', 'A', 'DEMO', 'CC1', '2024-05-06', '2024-05-06')",
                    "INSERT INTO CL_EVENT_DTL (ID, LINK_ID, COMPANY_CODE, COST_CENTRE_CODE, RATE_CODE, RATE_DTL_CODE, RATE_TYPE, START_TIME, END_TIME, PAX) VALUES (1, 1, 'DEMO', 'CC1', 'R1', 'RD1', 'Normal', '09:00:00', '17:00:00', 1)",
                    "UPDATE EMPLOYMT SET TENURE_SERV = 'INT' WHERE EMP_NO = 'E002'");
                var manager = new RequisitionManager(new CredentialToken { Company = SolutionSharedDb.Company, LoginId = "E002", EmpNo = "E002", Role = "sup", Module = "CasualLabour", Period = "202405", Language = "En" });
                // Builds a requisition item for the given employee number on the same event, shift
                // link and day, so both saves compete for the one place.
                Func<string, RequisitionItem> worker = emp => new RequisitionItem { Requisition = new RequisitionEntity { EmpNo = emp, EventId = 1, LinkId = 1, Date = new DateTime(2024, 5, 6) } };

                // E001 is the first worker on the one-place shift, so this save succeeds and
                // writes the requisition row with E001's own employment type.
                var saved = manager.Save(worker("E001"), true);
                Assert.True(saved.Ok, saved.Message);
                // Trim keeps the comparison independent of any padding the column returns.
                Assert.Equal("EXT", db.Scalar("SELECT EMP_TYPE FROM CL_REQUISITION WHERE EMP_NO = 'E001'").ToString().Trim());

                // A second worker would make two against a PAX of 1, so the save is refused with
                // the exact message below and nothing is stored.
                var full = manager.Save(worker("E002"), true);
                Assert.False(full.Ok);
                Assert.Equal("Pax Exceeded.", full.Message);
            }
        }
        /// <summary>The Assign page's list (013 BaseInputEventEmp.BindGrid) names each worker from the employee record.</summary>
        [Fact]
        public void AssignedWorkersAreListedWithTheirNames()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                // The requisition row is written directly, so the listing is tested without going
                // through Save. Only E001's number is stored, so the name must come from the
                // employee data the shipped database already holds.
                db.Run("INSERT INTO CL_REQUISITION (LINK_ID, EVENT_ID, COMPANY_CODE, COST_CENTRE_CODE, EMP_NO, EMP_TYPE, [DATE], CREATED_DATETIME, START_TIME) VALUES (1, 1, 'DEMO', 'CC1', 'E001', 'EXT', '2024-05-06', '2024-05-06 17:53:51.616869', '00:00:00')");
                var p = new Lorrerex.Solution.CasualLabour.Params.RequisitionParam { Field = Lorrerex.Solution.CasualLabour.Params.RequisitionParam.Fields.All, Emp = new Lorrerex.Solution.Shared.Items.EmpItem(), Child = new Lorrerex.Solution.Shared.Items.ChildItem { TableName = "CL_TRANS" } };
                // These filters narrow the query to the one event, shift link and day seeded
                // above.
                p.Query.EventId = 1; p.Query.LinkId = 1; p.Query.Date = new DateTime(2024, 5, 6); p.OrderBy = Lorrerex.Solution.CasualLabour.Params.RequisitionParam.OrderBys.ActualRouteAscIdDesc;
                var dt = new Lorrerex.Solution.CasualLabour.Handlers.RequisitionHandler(new CredentialToken { Company = SolutionSharedDb.Company, LoginId = "E002", EmpNo = "E002", Role = "sup", Module = "CasualLabour", Period = "202405", Language = "En" }).Get(p);
                // Row 0 is the only requisition seeded, so its EMP_NAME must be E001's name joined
                // from the employee record.
                Assert.Equal("Demo User", dt.Rows[0]["EMP_NAME"].ToString().Trim());
            }
        }
        [Fact]
        public void AnAssignedWorkerScannedAtTheGateIsClockedIn()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                // The event and requisition are dated today because the scan works from the
                // current clock. The shift runs from midnight to 23:59, so the scan time falls
                // inside it at almost any hour the test runs.
                var today = DateTime.Today.ToString("yyyy-MM-dd");
                db.Run("INSERT INTO CL_EVENT (ID, EVENT_CODE, STATUS, COMPANY_CODE, COST_CENTRE_CODE, START_DATE, END_DATE) VALUES (1, 'Banquet', 'A', 'DEMO', 'CC1', '" + today + "', '" + today + "')",
                    "INSERT INTO CL_EVENT_DTL (ID, LINK_ID, COMPANY_CODE, COST_CENTRE_CODE, RATE_CODE, RATE_DTL_CODE, RATE_TYPE, START_TIME, END_TIME, PAX) VALUES (1, 1, 'DEMO', 'CC1', 'R1', 'RD1', 'Normal', '00:00:00', '23:59:00', 1)",
                    "INSERT INTO CL_REQUISITION (LINK_ID, EVENT_ID, COMPANY_CODE, COST_CENTRE_CODE, EMP_NO, EMP_TYPE, [DATE], START_TIME, END_TIME) VALUES (1, 1, 'DEMO', 'CC1', 'E001', 'EXT', '" + today + "', '00:00:00', '23:59:00')");
                // The guard token carries no EmpNo: the scanning user is known only by login and
                // role, and the worker comes from the scanned number.
                var guard = new CredentialToken { Company = SolutionSharedDb.Company, LoginId = "guard", Role = "guard", Module = "CasualLabour", Period = "202405", Language = "En" };
                // The scanner location matches the location passed to Scan below.
                var manager = new RequisitionManager(guard) { ScannerItem = new Lorrerex.Solution.Shared.Scanner.Items.ScannerItem { Location = "Security", CardNo = "None" } };
                var date = DateTime.Now;

                // Scan takes the time by ref, so the value it settles on can be written back into
                // date.
                var scanned = manager.Scan(new RequisitionItem(), "E001", "", "Security", ref date, false, false);

                Assert.True(scanned.Ok, scanned.Message);
                // Success is checked in CL_TRANS: a row for E001 with STIMEIN set means the scan
                // turned the assigned requisition into a clock-in.
                Assert.Equal("E001", db.Scalar("SELECT EMP_NO FROM CL_TRANS WHERE STIMEIN IS NOT NULL").ToString().Trim());
            }
        }
    }
}
