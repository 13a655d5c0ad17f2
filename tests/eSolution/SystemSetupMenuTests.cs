/*
 * Tests ADMIN's System Setup module by driving protected and private page members through
 * subclasses and reflection. The menu test calls the private menu builder and checks each shown
 * item against menu_SystemSetup.xml, found by walking up from the test assembly. Other tests deny
 * Emp Group Setup to a non-administrator, list a saved query's employees, render a Password List
 * cell under both encryption settings, and build the password mail from a temporary template.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using Lorrerex.eSolution;
using Lorrerex.WebUtil;
using Xunit;

namespace Lorrerex.Tests.eSolution
{
    /// <summary>ADMIN's System Setup module (menu_SystemSetup.xml): the System panel and items its menu code shows.</summary>
    public class SystemSetupMenuTests
    {
        /// <summary>
        /// The token sets all five System Setup permission flags to 1, so the menu code should show
        /// all five System items.
        /// </summary>
        [Fact]
        public void EachSystemItemTheMenuCodeShowsIsInTheSystemPanel()
        {
            using (new ESolutionDb())
            {
                System.Web.HttpContext.Current.Session["LoginToken"] = new LoginToken
                    { Company = "DEMO", EmpNo = "ADMIN", ViewPwd = "1", PwdLock = "1", EmpGroup = "1", RoleSetup = "1", QuerySetup = "1" };
                // GetMenuActionItemList is non-public, so reflection calls it with the module name
                // "SystemSetup".
                var actions = (List<MenuActionItem>)typeof(Indexer).GetMethod("GetMenuActionItemList", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(new Indexer(), new object[] { "SystemSetup" });

                string dir = Path.GetDirectoryName(typeof(SystemSetupMenuTests).Assembly.Location);
                while (!Directory.Exists(Path.Combine(dir, "028_LorrerexeSolution"))) dir = Path.GetDirectoryName(dir);
                var menu = new DataSet();
                menu.ReadXml(Path.Combine(dir, "028_LorrerexeSolution", "src", "Menu", "menu_SystemSetup.xml"));
                // Single throws unless exactly one Role row has Type 'sys'; its Role_Id scopes the
                // item lookup below.
                string sys = menu.Tables["Role"].Select("Type = 'sys'").Single()["Role_Id"].ToString();

                Assert.Contains(actions, a => a.Action == "VisibleRoleMenu" && a.Role == "sys" && a.ActionValue1 == "true");
                var shown = actions.Where(a => a.Action == "VisibleMenuItem" && a.ActionValue2 == "true").Select(a => a.ActionValue1).ToList();
                // Assert.Equal compares in order, so a reordered, missing or extra item fails.
                Assert.Equal(new[] { "SysViewPwd", "SysClearPwdLock", "SysEmpGroupSetup", "SysRoleSetup", "SysQuerySetup" }, shown);
                foreach (string tag in shown)
                    Assert.Single(menu.Tables["MenuItem"].Select("Role_Id = '" + sys + "' AND Tag = '" + tag + "'"));
            }
        }

        /// <summary>Emp Group Setup opened as System Setup's menu opens it, with the page's own query value read.</summary>
        class GroupSetup : EmpGroupSetup
        {
            public bool OpenDenied()
            {
                Page_Load(null, null);
                // Page_Load sets the private bAccessDenied field, which is read back by
                // reflection.
                return (bool)typeof(EmpGroupSetup).GetField("bAccessDenied", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(this);
            }
        }

        [Fact]
        public void AnEmployeeWhoIsNoAdministratorIsDeniedEmpGroupSetup()
        {
            using (var data = new Lorrerex.Tests.eCrew.ESolutionDb("E001"))
            {
                var page = data.Page<GroupSetup>();
                // Page keeps its request in a non-public field; the first HttpRequest-typed field
                // is replaced so the page sees the query string system=SYSTEM.
                typeof(System.Web.UI.Page).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).First(f => f.FieldType == typeof(System.Web.HttpRequest))
                    .SetValue(page, new System.Web.HttpRequest("", "http://127.0.0.1/eSolution/EmpGroupSetup.aspx", "system=SYSTEM"));
                Assert.True(page.OpenDenied());
            }
        }

        [Fact]
        public void TheQueryBuilderListsTheEmployeesOfASavedQuery()
        {
            using (var data = new Lorrerex.Tests.eCrew.ESolutionDb("ADMIN"))
            {
                // Query Setup's builder (Setup/SqlWhereBuilder.aspx) asked by its page method for the employees of query SUP.
                var db = data.Open();
                // ExecuteNonQuery returns success as a bool, with ErrMsg as the failure message;
                // the row gives query SUP the condition EMP_NO = E002.
                Assert.True(db.ExecuteNonQuery("INSERT INTO QUERY (FIELD, [OP], [VALUE], RELATION, [TYPE], [STATUS], STATUS2, [CODE]) VALUES ('EMP_NO', '=', 'E002', '', 'A', '', '', 'SUP')"), db.ErrMsg);
                db.CloseConnection();
                DataTable employees = data.Page<Lorrerex.eSolution.Setup.SqlWhereBuilder>().GetEmpResultTable("SUP");
                Assert.Equal(new[] { "E002" }, employees.Rows.Cast<DataRow>().Select(r => r["EMP_NO"].ToString()));
            }
        }

        /// <summary>A row of the Password List (emp no, name, company, old and new password) as its grid binds it.</summary>
        class PasswordList : PView
        {
            public string Shown(string stored)
            {
                var row = new System.Web.UI.WebControls.GridViewRow(0, 0, System.Web.UI.WebControls.DataControlRowType.DataRow, System.Web.UI.WebControls.DataControlRowState.Normal);
                // Six cells are added because the handler works on index 5, the password column.
                for (int i = 0; i < 6; i++) row.Cells.Add(new System.Web.UI.WebControls.TableCell());
                row.Cells[5].Text = stored;
                GridView1_RowDataBound(null, new System.Web.UI.WebControls.GridViewRowEventArgs(row));
                return row.Cells[5].Text;
            }
        }

        [Fact]
        public void ThePasswordListShowsADecryptedPasswordAsText()
        {
            using (var data = new Lorrerex.Tests.eCrew.ESolutionDb("ADMIN"))
            {
                var token = new LoginToken { EmpNo = "ADMIN", ViewPwd = "1", RijndaelPwdEncrypt = "1" }; // pwd_encrypt 1, as shipped
                data.Context.Session["LoginToken"] = token;
                // Under setting 1 the stored value is decrypted and HTML-encoded, so & and <b>
                // come out as entities.
                Assert.Equal("Tom &amp; &lt;b&gt;Jerry", data.Page<PasswordList>().Shown(new RijndaelEncrypt().Encrypting("Tom & <b>Jerry")));
                // The same token stays in the session, so the change applies to the next page.
                token.RijndaelPwdEncrypt = "2";
                Assert.Equal("<span style='color:red;'>Tom &amp; &lt;b&gt;Jerry</span>",
                    data.Page<PasswordList>().Shown(System.Web.HttpUtility.UrlDecode(Lorrerex.Misc.Utils.EncryptUtil.AesEncrypt("Tom & <b>Jerry"))));
            }
        }

        class PasswordMail : PView
        {
            public string Body() => CreateEmailBody("E001", "Pass1234", "Demo Employee");
        }

        [Fact]
        public void ThePasswordMailTemplateMayHoldIndentedShortLines()
        {
            // A random temporary directory isolates the template; the finally block deletes it
            // recursively.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            try
            {
                File.WriteAllText(Path.Combine(dir, "LoginPwd.html"), "Subject:Your password\n<html>\n      <p>\n        Dear <#EMP_ALIAS>, your password is <#PWD>.\n      </p>\n</html>\n");
                // Points EmailTemplate at the directory so CreateEmailBody reads LoginPwd.html
                // there.
                SolutionShared.SolutionSharedDb.Settings.Set("EmailTemplate", dir);
                System.Web.HttpContext.Current = null; // mono's Page reads the web configuration when made outside a request
                string body = new PasswordMail().Body();
                // The indented short lines must still yield one sentence with alias and password
                // filled in, the comma after the alias appearing as #$#.
                Assert.Contains("Dear Demo Employee#$# your password is Pass1234.", body);
                Assert.EndsWith(",Your password", body);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
