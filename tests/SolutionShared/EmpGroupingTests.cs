/*
 * Runs EmpHandler and AdhocHandler against the shared test database from SolutionSharedDb, each
 * test inside its own using block so the database is disposed afterwards. The class belongs to
 * SolutionSharedDb's xUnit collection, so it does not run in parallel with other classes in that
 * collection. Each test builds a CredentialToken for the test company and checks the rows returned
 * or left in the tables.
 */
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Xunit;

namespace Lorrerex.Tests.SolutionShared
{
    /// <summary>
    /// The employees a data filter asks for (043 EmpHandler, as approval setup lists them): a grouping list with nothing
    /// picked ("- ALL -") comes as one blank value and filters nothing.
    /// </summary>
    [Collection(SolutionSharedDb.Collection)]
    public class EmpGroupingTests
    {
        [Fact]
        public void AGroupingWithNothingPickedListsEveryEmployee()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                var param = new EmpParam();
                // A single empty value is how "- ALL -" arrives. With no real filter, both
                // employees in the shipped data must come back.
                param.Query.MapFieldGrouping = new List<MapFieldItem> { new MapFieldItem { Field = "DEPARTMENT_CODE", Values = new List<string> { "" } } };

                var dt = new EmpHandler(new CredentialToken { Company = SolutionSharedDb.Company, LoginId = "ADMIN", Module = "System" }).Get(param);

                Assert.Equal(2, dt.Rows.Count);
            }
        }

        [Fact]
        public void AnEmployeeAskedForByRoleWithoutApprovalItemsGetsHimself()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                // Base is null, so there are no approval items. Role emp with no query then
                // returns only the caller's own row.
                var param = new EmpParam { Base = null };

                var dt = new EmpHandler(new CredentialToken { Company = SolutionSharedDb.Company, LoginId = "E001", EmpNo = "E001", Module = "System" }).GetByRole("emp", null, param);

                Assert.Equal("E001", Assert.Single(dt.Rows.Cast<System.Data.DataRow>())["EMP_NO"].ToString().Trim());
            }
        }

        [Fact]
        public void ARoleQueryOfHisDepartmentAndAListOfCompaniesKeepsToHisDepartment()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                // E003 is added in department IT under company DEMO. The query keeps the caller's
                // department, and the company list X|DEMO must not widen it, so only E001 and E002
                // remain.
                db.Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, COMPANY_CODE, DEPARTMENT_CODE) VALUES ('E003', 'Other Department', '2020-01-01', 'DEMO', 'IT')");

                var dt = new EmpHandler(new CredentialToken { Company = SolutionSharedDb.Company, LoginId = "E001", EmpNo = "E001", Module = "TimeSheet" }).GetByRole("hr", "$DEPARTMENT,$COMPANY:X|DEMO", new EmpParam());

                Assert.Equal(new[] { "E001", "E002" }, dt.Rows.Cast<System.Data.DataRow>().Select(r => r["EMP_NO"].ToString().Trim()).OrderBy(e => e));
            }
        }

        [Fact]
        public void AnAdHocListThatCannotBeSavedKeepsTheListBefore()
        {
            // The UNIQUE constraint on (COM_ID, USER_ID, EMP_ID) is what the duplicate list in
            // this test breaks.
            using (var db = new SolutionSharedDb(
                "CREATE TABLE EMPS_ADHOC (ID INTEGER PRIMARY KEY, COM_ID TEXT, USER_ID TEXT, EMP_ID TEXT, UNIQUE (COM_ID, USER_ID, EMP_ID))",
                "INSERT INTO EMPS_ADHOC (COM_ID, USER_ID, EMP_ID) VALUES ('ACME', 'ADMIN', 'E001')"))
            {
                var handler = new Lorrerex.Solution.Shared2.Handlers.AdhocHandler(new CredentialToken { Company = SolutionSharedDb.Company, LoginId = "ADMIN" });

                // The second E002 breaks the constraint, so DeleteInsert must return -1. The
                // earlier E001 row must survive, which means the delete does not stick when the
                // insert fails.
                Assert.Equal(-1, handler.DeleteInsert(new List<string> { "E002", "E002" }));

                Assert.Equal("E001", db.Scalar("SELECT GROUP_CONCAT(EMP_ID) FROM EMPS_ADHOC").ToString());
            }
        }

        [Fact]
        public void AFieldOfAnEmployeeNumberWithNoRowIsEmpty()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                var handler = new EmpHandler(new CredentialToken { Company = SolutionSharedDb.Company, LoginId = "ADMIN", Module = "System" });

                // An employee number with no row gives an empty string, not null or an exception.
                Assert.Equal("", handler.GetField("E999", "EMP_NAME"));
            }
        }
    }
}
