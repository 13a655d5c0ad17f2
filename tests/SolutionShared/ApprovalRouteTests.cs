/*
 * Each test builds a fresh SolutionSharedDb with the parameter, employee, setup and approval
 * tables. E001's plain leave flow goes to S001 at level 1 and S002 at level 2, and its MED
 * category flow goes to S003. Each test makes a Route for E001's request as seen by a given user
 * and role, then reads the current and next approvers or the pending check. Being in the
 * SolutionSharedDb collection, these tests never run in parallel with the other classes in it, and
 * Dispose releases the database after every test.
 */
using System;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Tokens;
using Xunit;

namespace Lorrerex.Tests.SolutionShared
{
    /// <summary>
    /// The approval route an employee's request takes through the supervisors set up for the
    /// employee (CFG_APPROVAL), level by level.
    /// </summary>
    [Collection(SolutionSharedDb.Collection)]
    public class ApprovalRouteTests : IDisposable
    {
        readonly SolutionSharedDb db = new SolutionSharedDb(
            "CREATE TABLE CFG_PARAM (ID INTEGER PRIMARY KEY, MODULE TEXT, CODE TEXT, CATEGORY TEXT, GROUPING TEXT, SORT_NO INTEGER, ROLE TEXT, GENRE TEXT, VALUE1 TEXT, VALUE2 TEXT, VALUE3 TEXT)",
            "CREATE TABLE EMPLOYEE (ID INTEGER PRIMARY KEY, EMP_NO TEXT, EMP_NAME TEXT, EMP_ALIAS TEXT, NEW_IC TEXT, PASSPORT_NO TEXT, WIN_ID TEXT, DOB DATETIME, EMAIL_AC_NO TEXT, HIRED_DATE DATETIME, TERMINATION_DATE DATETIME, COMPANY_CODE TEXT, DEPARTMENT_CODE TEXT, SECTION_CODE TEXT, COST_CENTRE_CODE TEXT, DIVISION_CODE TEXT, CATEGORY_CODE TEXT, JOB_GRADE_CODE TEXT, OCCUPATION_CODE TEXT, LOCATION_CODE TEXT, BRANCH_CODE TEXT, CLASSIFICATION_CODE TEXT, PAY_GROUP TEXT)",
            "CREATE TABLE SETUP (ID INTEGER PRIMARY KEY, EMPID TEXT, EMPNAME TEXT, ALIAS TEXT, EMPCOM TEXT, SUBCOM TEXT, SUBCODE TEXT, REPEMAIL TEXT, REPLACED_USER TEXT)",
            "CREATE TABLE CFG_APPROVAL (ID INTEGER PRIMARY KEY, MODULE TEXT, FLOW TEXT, CATEGORY TEXT, EMP_NO TEXT, CODE TEXT, LEVEL INTEGER, STANDIN_LEVEL INTEGER, SUP_NO TEXT, SORT_NO INTEGER, RANGE_FROM REAL, RANGE_TO REAL)",
            "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE) VALUES ('E001', 'Tan', '2020-01-01 00:00:00'), ('S001', 'Lim', '2015-01-01 00:00:00'), ('S002', 'Wong', '2010-01-01 00:00:00'), ('S003', 'Ong', '2010-01-01 00:00:00')",
            "INSERT INTO CFG_APPROVAL (MODULE, FLOW, EMP_NO, LEVEL, SUP_NO, SORT_NO) VALUES ('Leave', 'leave', 'E001', 1, 'S001', 1), ('Leave', 'leave', 'E001', 2, 'S002', 1)",
            "INSERT INTO CFG_APPROVAL (MODULE, FLOW, CATEGORY, EMP_NO, LEVEL, SUP_NO, SORT_NO) VALUES ('Leave', 'leave', 'MED', 'E001', 1, 'S003', 1)");

        public void Dispose() { db.Dispose(); }

        /// <summary>
        /// The request is always E001's; only the credential's EmpNo and role change, so each Route
        /// sees the same request from a different place in the chain.
        /// </summary>
        class Route : RouteManager
        {
            public Route(string empNo, string role, string category = null)
                : base(new CredentialToken { Company = SolutionSharedDb.Company, Module = "Leave", EmpNo = empNo, Role = role },
                      new BaseToken(), true, new RouteItem { EmpNo = "E001", Role = role, Category = category }) { }
        }

        [Fact]
        public void TheNextApproverIsTheSupervisorOfTheFollowingLevel()
        {
            // From the employee's own view the current approver is E001 itself and the next is the
            // level-1 supervisor, whose name is read from EMPLOYEE.
            var submitted = new Route("E001", "emp");
            Assert.Equal("E001", submitted.CurrentApprover.EmpNo);
            Assert.Equal("S001", submitted.NextApprover.EmpNo);
            Assert.Equal("Lim", submitted.NextApprover.EmpName);

            var first = new Route("S001", "sup");
            Assert.Equal("S001", first.CurrentApprover.EmpNo);
            Assert.Equal("S002", first.NextApprover.EmpNo);

            // S002 is the last level, so no approver follows.
            Assert.Null(new Route("S002", "sup").NextApprover);
        }

        [Fact]
        public void ACategoryWithItsOwnFlowTakesItsOwnSupervisors()
        {
            // MED has its own CFG_APPROVAL row, so its level 1 is S003. ANN has none and falls to
            // the rows without a category, which give S001.
            Assert.Equal("S003", new Route("E001", "emp", "MED").NextApprover.EmpNo);
            Assert.Equal("S001", new Route("E001", "emp", "ANN").NextApprover.EmpNo);
        }

        [Fact]
        public void ASupervisorOutsideTheRouteHasNothingPendingOnIt()
        {
            // S009 appears in no CFG_APPROVAL row, so no request can be waiting on it.
            Assert.False(new Route("S009", "sup").IsPendingByUser());
        }
    }
}
