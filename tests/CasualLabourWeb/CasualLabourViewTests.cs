/*
 * Exercises CasualLabourManager over CL_TRANS rows seeded straight into the shipped database:
 * submitting and approving a record, and listing records for a supervisor with Get. Every caller
 * is built through User, so the entry user (E001) and the supervisor (E002) differ only in
 * employee number and role. The approval test depends on the order Submit then Approve, since the
 * asserted status moves from none to P to A. The listing tests vary the transaction name passed to
 * Get, the query's status and the cost centre grouping to show which rows come back. A CFG_PARAM
 * row shows how a configured role is held to the paid times on submit.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Solution.CasualLabour.Managers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Tests.SolutionShared;
using Xunit;

namespace Lorrerex.Tests.CasualLabourWeb
{
    /// <summary>
    /// The worked casual labour record (CL_TRANS) as the View page submits and approves it (013 BaseView:
    /// btnSubmit, then btnApprove on View.aspx?trans=Approve), on the shipped schema.
    /// </summary>
    [Collection(SolutionSharedDb.Collection)]
    public class CasualLabourViewTests
    {
        /// <summary>
        /// Builds a CasualLabour token whose login and employee number are the same value, with a
        /// fixed period and language, so tests vary only who acts and in which role.
        /// </summary>
        static CredentialToken User(string empNo, string role)
        {
            return new CredentialToken { Company = SolutionSharedDb.Company, LoginId = empNo, EmpNo = empNo, Role = role, Module = "CasualLabour", Period = "202405", Language = "En" };
        }

        /// <summary>The record as the scanner leaves it: no status yet.</summary>
        [Fact]
        public void AWorkedRecordSubmittedIsApprovedByTheCostCentreSupervisor()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                // No STATUS is written. The rate fields and both times are set, so the record is
                // complete for Submit.
                db.Run("INSERT INTO CL_TRANS (EMP_NO, COMPANY_CODE, COST_CENTRE_CODE, EMP_TYPE, RATE_CODE, RATE_DTL_CODE, RATE_TYPE, [DATE], TIMEIN, TIMEOUT) VALUES ('E001', 'DEMO', 'CC1', 'EXT', 'R1', 'RD1', 'Normal', '2024-05-06', '09:00:00', '17:00:00')");

                var entry = new CasualLabourManager(User("E001", "entry"));
                // Retrieve(1) reads the record back by id, which is the only row in the fresh
                // database; Submit then stores it as P.
                var submitted = entry.Submit(entry.Retrieve(1), true);
                Assert.True(submitted.Ok, submitted.Message);
                Assert.Equal("P", db.Scalar("SELECT STATUS FROM CL_TRANS").ToString().Trim());

                var sup = new CasualLabourManager(User("E002", "sup"));
                // The supervisor retrieves the record again rather than reusing the entry user's
                // item, so Approve works on the P status that Submit stored.
                var approved = sup.Approve(sup.Retrieve(1), "");
                Assert.True(approved.Ok, approved.Message);
                Assert.Equal("A", db.Scalar("SELECT STATUS FROM CL_TRANS").ToString().Trim());
            }
        }

        /// <summary>Approve (View.aspx?trans=Approve) lists the supervisor's pending records, its status list hidden.</summary>
        [Fact]
        public void ASubmittedRecordIsListedForItsSupervisorToApprove()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                db.Run("INSERT INTO CL_TRANS (EMP_NO, COMPANY_CODE, COST_CENTRE_CODE, EMP_TYPE, RATE_CODE, RATE_DTL_CODE, RATE_TYPE, [DATE], TIMEIN, TIMEOUT) VALUES ('E001', 'DEMO', 'CC1', 'EXT', 'R1', 'RD1', 'Normal', '2024-05-06', '09:00:00', '17:00:00')");
                var entry = new CasualLabourManager(User("E001", "entry"));
                // The record must be pending before the Approve listing can show it, so it is
                // submitted first; the submit result itself is not checked here.
                entry.Submit(entry.Retrieve(1), true);

                // An empty Status with a range covering just the record's day leaves the choice of
                // rows to the Approve transaction.
                var item = new Lorrerex.Solution.CasualLabour.Items.QueryItem { Emp = new Lorrerex.Solution.Shared.Items.EmpItem(), StartDate = new DateTime(2024, 5, 6), EndDate = new DateTime(2024, 5, 6), Status = "" };
                // Passing Approve as the transaction gives the supervisor's approval list instead
                // of the plain view.
                var table = new CasualLabourManager(User("E002", "sup")).Get("sup", "Approve", item);

                Assert.Equal("E001", table.Rows[0]["EMP_NO"].ToString().Trim());
            }
        }

        /// <summary>View's list (CasualLabourManager.Get) names each worker from the employee record.</summary>
        [Fact]
        public void ListedRecordsCarryTheWorkersNames()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                // Only the minimum columns are written, with no rate and no status, so the plain
                // listing is shown not to need them.
                db.Run("INSERT INTO CL_TRANS (EMP_NO, COMPANY_CODE, COST_CENTRE_CODE, EMP_TYPE, [DATE], TIMEIN) VALUES ('E001', 'DEMO', 'CC1', 'EXT', '2024-05-06', '09:00:00')");

                var item = new Lorrerex.Solution.CasualLabour.Items.QueryItem { Emp = new Lorrerex.Solution.Shared.Items.EmpItem(), StartDate = new DateTime(2024, 5, 6), EndDate = new DateTime(2024, 5, 6) };
                // A null transaction gives the plain View listing rather than the Approve one.
                var table = new CasualLabourManager(User("E002", "sup")).Get("sup", null, item);

                Assert.Equal("Demo User", table.Rows[0]["EMP_NAME"].ToString().Trim());
            }
        }

        /// <summary>A supervisor's cost centre grouping is narrowed to the cost centres of the supervisor's profile.</summary>
        [Fact]
        public void ASupervisorsGroupingOutsideTheProfileCostCentresListsNothing()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                db.Run("INSERT INTO CL_TRANS (EMP_NO, COMPANY_CODE, COST_CENTRE_CODE, EMP_TYPE, [DATE], TIMEIN) VALUES ('E001', 'DEMO', 'CC1', 'EXT', '2024-05-06', '09:00:00')");
                // The token's role list gives the supervisor's casualLabour flow only cost centre
                // CC2.
                var token = new Lorrerex.Solution.CasualLabour.Tokens.CasualLabourToken();
                token.Role.UserRoles = new List<Lorrerex.Solution.Shared.Items.RoleItem> { new Lorrerex.Solution.Shared.Items.RoleItem { RoleCode = "sup", FlowType = "casualLabour", GroupCode = "CC2" } };
                // The grouping asks for CC1 under key CST, which does hold the seeded record;
                // narrowed to the profile's CC2, nothing is left.
                var grouping = new List<Lorrerex.Solution.Shared.Items.MapFieldItem> { new Lorrerex.Solution.Shared.Items.MapFieldItem { Key = "CST", Values = new List<string> { "CC1" } } };

                var item = new Lorrerex.Solution.CasualLabour.Items.QueryItem { Emp = new Lorrerex.Solution.Shared.Items.EmpItem(), StartDate = new DateTime(2024, 5, 6), EndDate = new DateTime(2024, 5, 6), MapFieldGrouping = grouping };
                // The token is handed to the manager, so Get narrows the grouping by the role list
                // built above.
                var table = new CasualLabourManager(User("E002", "sup"), token).Get("sup", null, item);

                // Zero rows shows the narrowing removed the CC1 record even though the grouping
                // alone would select it.
                Assert.Equal(0, table.Rows.Count);
            }
        }

        /// <summary>A role named in the check_time setting must give the paid times before a record is sent on.</summary>
        [Fact]
        public void ARecordWithoutPaidTimeOutIsRefusedForARoleHeldToTheTimes()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                // check_time names the entry role in VALUE1. The record has TIMEIN but no TIMEOUT,
                // so that role's submit must be stopped.
                db.Run("INSERT INTO CFG_PARAM (MODULE, CODE, VALUE1) VALUES ('CasualLabour', 'check_time', 'entry')",
                    "INSERT INTO CL_TRANS (EMP_NO, COMPANY_CODE, COST_CENTRE_CODE, EMP_TYPE, RATE_CODE, RATE_DTL_CODE, RATE_TYPE, [DATE], TIMEIN) VALUES ('E001', 'DEMO', 'CC1', 'EXT', 'R1', 'RD1', 'Normal', '2024-05-06', '09:00:00')");

                var entry = new CasualLabourManager(User("E001", "entry"));
                var submitted = entry.Submit(entry.Retrieve(1), true);

                // The refusal comes back in the result rather than as an exception, and only the
                // message's key phrase is checked.
                Assert.False(submitted.Ok);
                Assert.Contains("paid timein and paid timeout", submitted.Message);
            }
        }
    }
}
