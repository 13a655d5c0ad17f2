/*
 * Checks which eCrew role a sign-in ends up with, given a rig's row in CODE. SignIn puts a fresh
 * login token and eCrew token in the shared test session, runs the sign-in redirect steps and
 * reads the role back from LoginSession.ECrewAccess, so each call replaces the previous user's
 * tokens. The first test seeds the rig once, signs in different employees, and changes E001's
 * occupation between sign-ins. The second test sends a sign-in through GoTo with a requested role
 * to see whether that role is granted.
 */
using System.Collections.Generic;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eCrew;
using Lorrerex.WebUtil;
using Xunit;

namespace Lorrerex.Tests.eCrew
{
    /// <summary>
    /// eCrew's roles at sign-in, from the approval flow of a rig (Setup/AccessSetup: CODE ESO/SOLUTION/eCrew):
    /// its Entry Sup and Sup 3 start as Rig Coordinator, the holder of its Sup 2 role code as OIM, anyone else as crew.
    /// </summary>
    public class CrewRoleTests : System.IDisposable
    {
        readonly ESolutionDb db = new ESolutionDb("E002");

        public void Dispose() => db.Dispose();

        /// <summary>
        /// Signs empNo in afresh: the new ECrewToken drops the role of any earlier sign-in, and the
        /// sign-in must ask for no redirect and must land on the daily schedule. The role then
        /// comes back as a string such as sup1 or emp.
        /// </summary>
        string SignIn(string empNo)
        {
            db.Context.Session["LoginToken"] = new LoginToken { EmpNo = empNo };
            db.Context.Session["ECrewToken"] = new ECrewToken();
            DbConnect conn = db.Open();
            var process = new eSolutionProcess();
            Assert.Equal("", process.ProcessRedirectWithQuery(conn));
            conn.CloseConnection();
            Assert.Equal("~/eCrew/DailySchedule.aspx", process.ProcessGoToWithDefault());
            return LoginSession.ECrewAccess;
        }

        [Fact]
        public void RolesComeFromTheRigsApprovalFlow()
        {
            DbConnect conn = db.Open();
            // SUP1 and SUP3 name E002 directly, while SUP2 holds the code OIM, which the later
            // sign-in of E001 matches against EMPLOYEE.OCCUPATION_CODE.
            Assert.True(conn.ExecuteNonQuery("insert into CODE (CATEGORY, CODE, [DESC], CATEGORY_CODE, SUP1, SUP2, SUP3) values ('ESO', 'SOLUTION', 'RIG1', 'eCrew', :SUP1, 'OIM', :SUP3)",
                false, new Dictionary<string, object> { { ":SUP1", "E002" }, { ":SUP3", "E002" } }), conn.ErrMsg);
            conn.CloseConnection();

            // E002 holds SUP1 and SUP3, so the role comes back as sup1, with the Sup 3 flag set
            // and the Sup 2 flag empty.
            Assert.Equal("sup1", SignIn("E002"));
            Assert.Equal("1", ECrewSession.IsSup3);
            Assert.Equal("", ECrewSession.IsSup2);
            Assert.Equal("emp", SignIn("E001"));

            conn = db.Open();
            // Giving E001 the occupation OIM is what turns the same crew sign-in into sup2.
            Assert.True(conn.ExecuteNonQuery("update EMPLOYEE set OCCUPATION_CODE = 'OIM' where EMP_NO = 'E001'"), conn.ErrMsg);
            conn.CloseConnection();
            Assert.Equal("sup2", SignIn("E001"));
        }

        /// <summary>GoTo.aspx, through which the module menus' links open a page in one of the user's roles.</summary>
        class GoToPage : Lorrerex.eSolution.GoTo
        {
            public void Open() => Page_Load(null, null);
        }

        [Fact]
        public void AMenuLinkTakesOnlyARoleTheUserHolds()
        {
            DbConnect conn = db.Open();
            Assert.True(conn.ExecuteNonQuery("insert into CODE (CATEGORY, CODE, [DESC], CATEGORY_CODE, SUP1, SUP2, SUP3) values ('ESO', 'SOLUTION', 'RIG1', 'eCrew', :SUP1, 'OIM', :SUP3)",
                false, new Dictionary<string, object> { { ":SUP1", "E002" }, { ":SUP3", "E002" } }), conn.ErrMsg);
            conn.CloseConnection();
            string GoTo(string empNo, string access)
            {
                SignIn(empNo);
                var page = db.Page<GoToPage>();
                // Puts the menu link's query in place of the page's request, so Page_Load reads
                // system, access and goto from it.
                typeof(System.Web.UI.Page).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .First(f => f.FieldType == typeof(System.Web.HttpRequest))
                    .SetValue(page, new System.Web.HttpRequest("", "http://127.0.0.1/eSolution/GoTo.aspx", "system=eCrew&access=" + access + "&goto=Daily_Schedule&target=parent"));
                page.Open();
                return LoginSession.ECrewAccess;
            }

            Assert.Equal("sup3", GoTo("E002", "sup3")); // the Rig Manager's menu
            Assert.Equal("emp", GoTo("E001", "sup1"));  // crew only: stays crew
        }
    }
}
