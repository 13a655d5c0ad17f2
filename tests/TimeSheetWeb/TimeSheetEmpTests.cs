/*
 * Checks that an employee's work group and department reach the time sheet both through the
 * single-employee handler lookup and through the manager's query list. Each test sets E001's
 * WORKGROUP in the shipped database, builds a credential through the web service and reads the
 * employee back. The department value comes from the shipped data, not from the update.
 */
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Tests.SolutionShared;
using Xunit;
using TimeSheetService = Lorrerex.Solution.TimeSheet.Web.Base.Service.TimeSheetService;

namespace Lorrerex.Tests.TimeSheetWeb
{
    /// <summary>
    /// An employee as the time sheet reads him (045 EmpHandler: his record by number carries his work
    /// group, which picks his layout and fills the transfer list).
    /// </summary>
    [Collection(SolutionSharedDb.Collection)]
    public class TimeSheetEmpTests
    {
        [Fact]
        public void EmployeeByNumberCarriesHisWorkGroup()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                db.Run("UPDATE EMPLOYEE SET WORKGROUP = 'OFFICE' WHERE EMP_NO = 'E001'");
                var credential = new TimeSheetService().GetCredential(SolutionSharedDb.Company + ",E001,E001,emp,202405,TimeSheet");

                var emp = new EmpHandler(credential).GetEntity("E001");

                Assert.Equal("OFFICE", emp.EmpField["WORKGROUP"]);
                Assert.Equal("HR", emp.EmpField["DEPARTMENT_CODE"]);
            }
        }

        [Fact]
        public void EmployeeListByQueryCarriesWorkGroupAndDepartment()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                db.Run("UPDATE EMPLOYEE SET WORKGROUP = 'OFFICE' WHERE EMP_NO = 'E001'");
                // This list query uses a credential string naming hr where the single lookup above
                // names emp.
                var credential = new TimeSheetService().GetCredential(SolutionSharedDb.Company + ",E001,E001,hr,202405,TimeSheet");

                var dt = new Lorrerex.Solution.TimeSheet.Managers.EmpManager(credential).Get(new Lorrerex.Solution.TimeSheet.Items.QueryItem { Employees = "E001" });

                // Values are trimmed because the row's text may come back padded, while the
                // entity's fields are compared as they stand.
                Assert.Equal("OFFICE", dt.Rows[0]["WORKGROUP"].ToString().Trim());
                Assert.Equal("HR", dt.Rows[0]["DEPARTMENT_CODE"].ToString().Trim());
            }
        }
    }
}
