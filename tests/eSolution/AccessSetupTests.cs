/*
 * Checks employee-linked code lookups and employee searches against the seeded data. The
 * department test adds one department whose only employee is terminated and one with no employees,
 * then compares the active and all-employee lists. The employee detail search page's count by IC
 * number is driven through reflection on its private mode field and page-index method. The
 * employee adapter's directory and search queries are called directly, with a login token for the
 * period.
 */
using System.Data;
using System.Linq;
using System.Reflection;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Tool;
using Xunit;

namespace Lorrerex.Tests.eSolution
{
    /// <summary>Access setup's department list when it is limited to active departments (AccSetActDep).</summary>
    public class AccessSetupTests
    {
        [Fact]
        public void ActiveDepartmentsLeaveOutThoseOfTerminatedEmployeesOnly()
        {
            using (var data = new ESolutionDb())
            {
                DbConnect db = data.Open(); // the shipped data holds department ADMIN, where E001 and E002 work
                // OLD has only a terminated employee and NONE has none, so the two lists show how
                // the lookups treat each case.
                Assert.True(db.ExecuteNonQuery("insert into CODE (CATEGORY, CODE, [DESC]) values ('DEP', 'OLD', 'Closed'), ('DEP', 'NONE', 'Empty');" +
                    "insert into EMPLOYEE (EMP_NO, EMP_NAME, DEPARTMENT_CODE, TERMINATION_DATE) values ('E009', 'Gone', 'OLD', '2020-01-31')", false), db.ErrMsg);
                var adapter = new CodeAdapter();

                Assert.True(adapter.GetActiveCodeLinkByEmployee(ref db, "active", "DEP", "", "DEPARTMENT_CODE"), adapter.ErrMsg);
                Assert.True(adapter.GetCodeLinkByEmployee(ref db, "all", "DEP", "", "DEPARTMENT_CODE"), adapter.ErrMsg);
                Assert.Equal(new[] { "ADMIN" }, db.dbDataSet.Tables["active"].Rows.Cast<DataRow>().Select(r => r["CODE"].ToString().Trim()));
                // The all list adds OLD, but neither list holds NONE, because only codes some
                // employee uses appear.
                Assert.Equal(new[] { "ADMIN", "OLD" }, db.dbDataSet.Tables["all"].Rows.Cast<DataRow>().Select(r => r["CODE"].ToString().Trim()));
                db.CloseConnection();
            }
        }

        class EmployeeSearch : EmployeeDetailSearch
        {
            public string CountByIc(string ic)
            {
                // sShowMode is private to EmployeeDetailSearch, so reflection sets it to ALL
                // before the search runs.
                typeof(EmployeeDetailSearch).GetField("sShowMode", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(this, "ALL");
                trDatabase.Visible = false;
                ddlSearchBy.Items.Add("NEW_IC");
                txtKeyWord.Text = ic;
                ViewState["PageSize"] = "10";
                // FillDDLPageIndex queries through DbConn, so the connection is opened before the
                // call and closed after it.
                OpenDB();
                typeof(EmployeeDetailSearch).GetMethod("FillDDLPageIndex", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, new object[] { DbConn });
                CloseDB();
                return valRecordMsg.Text;
            }
        }

        [Fact]
        public void TheEmployeeSearchCountsOnlyTheEmployeesOfTheSearchedIcNumber()
        {
            using (var data = new Lorrerex.Tests.eCrew.ESolutionDb("E001"))
                Assert.Equal("1 records found.", data.Page<EmployeeSearch>().CountByIc("S0000002B"));
        }

        /// <summary>Employee Directory's first view (EmployeeDirectory.aspx) looks the signed-in employee up by number.</summary>
        [Fact]
        public void TheEmployeeDirectoryFindsTheSignedInEmployeeByNumber()
        {
            using (var data = new ESolutionDb())
            {
                DbConnect db = data.Open();
                var adapter = new EmpAdapter();
                var token = new Lorrerex.WebUtil.LoginToken { Year = "2024", Month = "01" };
                // Only the employee number filter is filled here; the other filters are empty or
                // null and the last argument is ALL.
                Assert.True(adapter.OpenTableEmpSearh(ref db, false, "dtEmpInfo", "", "", "E002", "", null, null, null, token, "ALL"), adapter.ErrMsg);
                Assert.Equal(new[] { "E002" }, db.dbDataSet.Tables["dtEmpInfo"].Rows.Cast<DataRow>().Select(r => r["EMP_NO"].ToString().Trim()));
                // With a name filter added and a null last argument, the number still selects E001
                // alone.
                Assert.True(adapter.OpenTableEmpSearh(ref db, false, "dtEmpInfo", "Demo", "", "E001", "", null, null, null, token, null), adapter.ErrMsg);
                Assert.Equal(new[] { "E001" }, db.dbDataSet.Tables["dtEmpInfo"].Rows.Cast<DataRow>().Select(r => r["EMP_NO"].ToString().Trim()));
                db.CloseConnection();
            }
        }

        /// <summary>Employee Search (Tool/S_EmployeeSearch.aspx) with number, IC number and name all filled in.</summary>
        [Fact]
        public void TheEmployeeSearchTakesNumberIcAndNameTogether()
        {
            using (var data = new ESolutionDb())
            {
                DbConnect db = data.Open();
                var adapter = new EmpAdapter();
                var token = new Lorrerex.WebUtil.LoginToken { Year = "2024", Month = "01" };
                // Two employee numbers, an IC number and a name are passed, and only E001 comes
                // back, so the filters narrow the result together rather than adding to it.
                Assert.True(adapter.OpenTableEmpBySearch(ref db, false, "found", true, "E002", "E001", "S0000001A", "Employee", "ALL", "", "admin", token, "", "", ""), adapter.ErrMsg);
                Assert.Equal(new[] { "E001" }, db.dbDataSet.Tables["found"].Rows.Cast<DataRow>().Select(r => r["EMP_NO"].ToString().Trim()));
                db.CloseConnection();
            }
        }
    }
}
