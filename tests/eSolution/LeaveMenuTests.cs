/*
 * Tests that drive eLeave's menu, carry-forward list and new calendar against a fresh ESolutionDb
 * for each test. A user is signed in by storing an ELeaveToken and a LoginToken in the current
 * HTTP session. The code under test then runs, and its output is checked against menu_eLeave.xml
 * or the shipped rows. Each test opens a connection from data and closes it itself, while Dispose
 * releases the database. The calendar test also copies the database file into a temporary
 * AdvDBRoot tree and points the shared settings at it before building its TokenItem.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.Engine.Leave;
using Lorrerex.Engine.Leave.Class;
using Lorrerex.eSolution.eLeave;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.WebUtil;
using Xunit;

namespace Lorrerex.Tests.eSolution
{
    /// <summary>
    /// eLeave's left menu (menu_eLeave.xml, as ProcessLeftNew sets it up), Leave Carry Forward's list and the new
    /// calendar (LeaveCalendar2), over the shipped data and settings.
    /// </summary>
    public class LeaveMenuTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of this class for every test, so each test gets its own
        /// ESolutionDb and its writes never reach another test.
        /// </summary>
        readonly ESolutionDb data = new ESolutionDb();
        /// <summary>
        /// Read from the clock, so every date the tests build and the signed-in period (March of
        /// this year) follow the current year.
        /// </summary>
        readonly int year = DateTime.Now.Year;

        public void Dispose() { data.Dispose(); }

        /// <summary>
        /// The ELeaveToken is built from db, so this must run while the connection is still open.
        /// The LoginToken fixes company DEMO and period yyyy03, and puts access into ELeaveAccess.
        /// </summary>
        void SignIn(DbConnect db, string empNo, string access)
        {
            var session = System.Web.HttpContext.Current.Session;
            session["ELeaveToken"] = new ELeaveToken(ref db, empNo);
            session["LoginToken"] = new LoginToken { Company = "DEMO", EmpNo = empNo, Year = year.ToString(), Month = "03", Period = year + "03", ELeaveAccess = access };
        }

        [Fact]
        public void EveryPanelAndItemTheMenuCodeShowsIsInTheMenu()
        {
            // Walks up from the test assembly's folder until one holding 028_LorrerexeSolution is
            // found. If no ancestor has it, GetDirectoryName ends at null and Path.Combine throws.
            string dir = Path.GetDirectoryName(typeof(LeaveMenuTests).Assembly.Location);
            while (!Directory.Exists(Path.Combine(dir, "028_LorrerexeSolution"))) dir = Path.GetDirectoryName(dir);
            var menu = new DataSet();
            menu.ReadXml(Path.Combine(dir, "028_LorrerexeSolution", "src", "Menu", "menu_eLeave.xml"));
            // Role rows are the panels, keyed by Type. MenuItem rows belong to a panel through
            // Role_Id and are named by Tag.
            DataTable roles = menu.Tables["Role"], items = menu.Tables["MenuItem"];

            foreach (string empNo in new[] { "E002", "ADMIN" })
            {
                DbConnect db = data.Open();
                SignIn(db, empNo, "emp");
                // The redirect step must return an empty string for both users before the menu is
                // built.
                Assert.Equal("", new eSolutionProcess().ProcessRedirectWithQuery(db));
                db.CloseConnection();
                // Built after the connection is closed, from the session the sign-in left behind.
                var actions = new eSolutionProcess().ProcessLeftNew("eLeave").Items;

                // a panel: VisibleRoleMenu, role, "true"; an item: VisibleMenuItem, role, tag, "true"
                Assert.Contains(actions, a => a.Action == "VisibleRoleMenu" && a.Role == (empNo == "ADMIN" ? "admin2" : "entry") && a.ActionValue1 == "true");
                // Only actions that show something are checked: a panel has "true" in
                // ActionValue1, and an item has its tag there and "true" in ActionValue2.
                foreach (MenuActionItem a in actions.Where(a => a.ActionValue1 == "true" || a.ActionValue2 == "true"))
                {
                    // The role string goes straight into a DataTable filter, so exactly one Role
                    // row with that Type must exist.
                    DataRow[] role = roles.Select("Type = '" + a.Role + "'");
                    Assert.True(role.Length == 1, empNo + ": no panel " + a.Role);
                    // An item must match exactly one MenuItem under that panel's Role_Id with the
                    // same Tag.
                    if (a.Action == "VisibleMenuItem")
                        Assert.True(items.Select("Role_Id = '" + role[0]["Role_Id"] + "' AND Tag = '" + a.ActionValue1 + "'").Length == 1, empNo + ": no item " + a.ActionValue1 + " in " + a.Role);
                }
            }
        }

        [Fact]
        public void CarryForwardListsEachSupervisorsStaffWithTheirBalance()
        {
            DbConnect db = data.Open();
            SignIn(db, "ADMIN", "admin");
            var leave = new LeaveAdapter();
            var heads = new DataTable();
            // With mode 2 and an empty filter, only E002 is expected as a head.
            Assert.True(leave.OpenTableEmployee(ref db, "", ref heads, 2), leave.ErrMsg);
            Assert.Equal(new[] { "E002" }, heads.Rows.Cast<DataRow>().Select(r => r["Emp_No"].ToString().Trim()));

            string list;
            // The list for supervisor E002 is built with the LoginToken that SignIn stored.
            Assert.True(leave.GetEmpCarryForwardList(ref db, "E002", (LoginToken)System.Web.HttpContext.Current.Session["LoginToken"], out list), leave.ErrMsg);
            // E001 (Demo Employee) has 14 days of ANNU, so it falls under the "More than 7 days"
            // heading.
            Assert.Equal("<br><u>More than 7 days :</u><br>Demo Employee - 14 days <br>", list);
            db.CloseConnection();
        }

        [Fact]
        public void TheNewCalendarListsAnApprovedLeaveOnItsDaysForTheEmployeePicked()
        {
            DbConnect db = data.Open();
            // The leave is added and approved by E002 before sign-in, so E001's calendar has
            // something on 2 and 3 March.
            Assert.True(new LeaveAdapter().AddLeave(db, "E001", "ANNU", new DateTime(year, 3, 2), new DateTime(year, 3, 3), "", "E002"));
            SignIn(db, "E001", "emp");
            db.CloseConnection();
            // the engine reads the company's file under AdvDBRoot (Company/DEMO/DEMO.add): a copy
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(root + "Company/DEMO");
            // The engine is given a copy of the test database under root + Company/DEMO/DEMO.add.
            File.Copy(data.Token.Database, root + "Company/DEMO/DEMO.add");
            // Each entry is split on '='; the temporary path holds no '=', so index 1 is the whole
            // value.
            foreach (var setting in new[] { "AdvDBRoot=" + root, "AdvServerMode=LOCAL", "ConnectionType=ADS" })
                Lorrerex.Tests.SolutionShared.SolutionSharedDb.Settings.Set(setting.Split('=')[0], setting.Split('=')[1]);
            var token = new TokenItem();
            // Filled only after the copy and the settings are in place.
            new LeaveAdapter().GetTokenItem(ref token);
            var handler = new Leave_Handler();

            foreach (string empNo in new[] { "E001", "E002" })
            {
                var employees = new Lorrerex.Engine.Leave.Adapter.EmployeeAdapter.Parameter();
                var leaves = new Lorrerex.Engine.Leave.Adapter.LeaveTrxAdapter.Parameter();
                string filterText = ""; int count = 0;
                // Picks the employee and March of this year, with no department, section or view
                // filter.
                var misc = new MiscItem { EmpNo = empNo, Department = "", Section = "", ViewBy = "", IndirectView = "0", Year = year.ToString(), Month = "3" };
                Assert.True(handler.GetCalendar(new EmployeeItem(), new SetupItem(), token, misc, ref filterText, ref count, ref employees, ref leaves), handler.ErrMsg);
                var days = new CalendarLeaveItemList();
                Assert.True(handler.GetCalendarLeaveItemList(token, leaves, ref days), handler.ErrMsg);
                // E001's approved leave gives days 2 and 3. E002 has no leave, so its list must be
                // empty.
                Assert.Equal(empNo == "E001" ? new[] { 2, 3 } : new int[0], days.Cast<CalendarLeaveItem>().Select(d => d.Date.Day).OrderBy(d => d));
            }
            // Reached only if every assertion passed; a failing test leaves the temporary tree
            // behind.
            Directory.Delete(root, true);
        }
    }
}
