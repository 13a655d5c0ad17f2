/*
 * Drives the time sheet setup handlers, managers and page code against the shipped schema and
 * checks the rows they leave behind. Page code needs an HttpContext whose session holds the
 * sign-in and time sheet tokens; Session builds one and installs it as HttpContext.Current, and
 * each test that uses it clears HttpContext.Current afterwards. Pages get their credential and
 * child controls through reflection, since no page lifecycle runs. Menu combines the XML menu, the
 * process's menu actions and role visibility into the tags a user would see.
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.SessionState;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Web.Base.Setup;
using Lorrerex.Tests.SolutionShared;
using Xunit;
using TimeSheetHandler = Lorrerex.Solution.TimeSheet.Handlers.BaseHandler;

namespace Lorrerex.Tests.TimeSheetWeb
{
    /// <summary>
    /// TimeSheet's setup screens (047 Setup bases) through the handlers and page code they run, and the
    /// TimeSheet menu (menu_TimeSheet.xml) the shipped settings give, on the shipped schema (host/Solution.sql).
    /// </summary>
    [Collection(SolutionSharedDb.Collection)]
    public class TimeSheetSetupTests
    {
        /// <summary>
        /// ADMIN credential shared by the handler tests; unlike the one Menu builds, it carries no
        /// Period.
        /// </summary>
        static readonly CredentialToken Credential = new CredentialToken { Company = SolutionSharedDb.Company, Module = "TimeSheet", LoginId = "ADMIN", EmpNo = "ADMIN" };

        static HttpContext Session(SignInToken token, object timeSheetToken = null)
        {
            // System.Web reads the app's virtual and physical paths from these AppDomain slots;
            // they are filled only while still empty, so values already set are kept.
            if (System.AppDomain.CurrentDomain.GetData(".appVPath") == null)
            {
                System.AppDomain.CurrentDomain.SetData(".appVPath", "/");
                System.AppDomain.CurrentDomain.SetData(".appPath", System.AppDomain.CurrentDomain.BaseDirectory);
            }
            var ctx = new HttpContext(new HttpRequest("", "http://127.0.0.1/Solution/Index.aspx", ""), new HttpResponse(TextWriter.Null));
            // An in-process session container with a 10-minute timeout is attached, giving page
            // code a Session to read the two tokens from.
            SessionStateUtility.AddHttpSessionStateToContext(ctx, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 10, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            ctx.Session["SignInToken"] = token;
            ctx.Session["TimeSheetToken"] = timeSheetToken;
            // Setting HttpContext.Current makes code that reads the ambient context see this
            // request; callers reset it to null when done.
            return HttpContext.Current = ctx;
        }

        static string[] Menu(string user)
        {
            // ADMIN gets an empty EmpNo, any other user is his own employee number; period 202612
            // feeds the token below.
            var credential = new CredentialToken { Company = SolutionSharedDb.Company, Module = "TimeSheet", LoginId = user, EmpNo = user == "ADMIN" ? "" : user, Period = "202612" };
            var token = new TimeSheetHandler(credential).TimeSheetToken;
            var dir = Directory.GetCurrentDirectory();
            while (!File.Exists(Path.Combine(dir, "host", "Solution.sql"))) dir = Path.GetDirectoryName(dir);
            var handler = new MenuHandler(credential, Path.Combine(dir, "048_LorrerexSolutionWeb", "src", "Menu"));
            var menu = handler.LoadMenu("TimeSheet");
            // GetMenu reads the tokens from the session, so the context is installed just for this
            // call and removed right after it.
            Session(new SignInToken { Company = SolutionSharedDb.Company, LoginId = user, EmpNo = credential.EmpNo }, token);
            var actions = new Lorrerex.Solution.TimeSheet.Web.Base.Core.SolutionProcess().GetMenu("TimeSheet");
            HttpContext.Current = null;
            var roles = handler.ProcessRoleMenu(menu.Tables["Role"], actions.Items, menu.Tables["MenuItem"]);
            // An item is kept only if its own VISIBLE is Y and its ROLE_ID has a visible row among
            // the processed roles; the result is those items' TAG values.
            return handler.ProcessMenuItem(menu.Tables["MenuItem"], actions.Items).Select("VISIBLE = 'Y'")
                .Where(r => roles.Select("VISIBLE = 'Y' AND ROLE_ID = '" + r["ROLE_ID"] + "'").Any()).Select(r => r["TAG"].ToString()).ToArray();
        }

        [Fact]
        public void TheShippedSettingsShowTheSetupItemsAndTheEntryAndViewerPanels()
        {
            using (SolutionSharedDb.Shipped())
            {
                // ADMIN must see every setup item; E002 sees the supervisor, entry and viewer
                // items but not incentive setup.
                var admin = Menu("ADMIN");
                foreach (var tag in new[] { "brirenexAdminIncentiveSetup", "brirenexAdminPunctualSetup", "brirenexAdminPhEveSetup", "brirenexAdminTransferSetup", "brirenexAdminShiftProfile", "brirenexAdminCodeSetup", "brirenexHrPayrollTransfer" })
                    Assert.Contains(tag, admin);
                var e002 = Menu("E002");
                foreach (var tag in new[] { "brirenexSupCodeDependancy", "brirenexSupJournal", "brirenexEntryTimeSheet", "brirenexEntryJournal", "brirenexViewerReport" })
                    Assert.Contains(tag, e002);
                Assert.DoesNotContain("brirenexAdminIncentiveSetup", e002);
            }
        }

        [Fact]
        public void CodeSetupHasItsCodeAndDescriptionColumns()
        {
            using (SolutionSharedDb.Shipped())
            {
                // the layout 049 BaseCodeSetup builds its grid's columns from (without rows it showed Edit/Delete only)
                var layout = new LayoutHandler(Credential).Get(new LayoutParam { Query = { Module = "TimeSheet", Type = "codesetup" } });
                Assert.Equal("DEFAULT CODE,DEFAULT DESC", string.Join(",", layout.Rows.Cast<DataRow>().OrderBy(r => System.Convert.ToInt32(r["SORT_NO"]))
                    .Select(r => r["CATEGORY"].ToString().Trim() + " " + r["FIELD_NAME"].ToString().Trim())));
            }
        }

        [Fact]
        public void PunctualSetupSavesANewRuleAndThenUpdatesIt()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                Session(new SignInToken { Company = SolutionSharedDb.Company, LoginId = "ADMIN" });
                // No page lifecycle runs, so BasePage's private _credential is filled by
                // reflection and the non-public SaveData is invoked directly with a table and its
                // row.
                var page = new BasePunctualSetup();
                typeof(Lorrerex.Solution.Web.Base.BasePage).GetField("_credential", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(page, Credential);
                var save = typeof(BasePunctualSetup).GetMethod("SaveData", BindingFlags.NonPublic | BindingFlags.Instance);
                var dt = new DataTable();
                dt.Columns.Add("no"); dt.Columns.Add("amount"); dt.Columns.Add("work_days");
                var dr = dt.Rows.Add("1", "50", "20");
                // The first save must report more than zero; the second, after amount changes from
                // 50 to 55, must update the same rule instead of adding one.
                Assert.True((int)save.Invoke(page, new object[] { dt, dr }) > 0);
                dr["amount"] = "55";
                save.Invoke(page, new object[] { dt, dr });
                HttpContext.Current = null;

                // Rule no 1 is stored under category Punctual1, one CFG_PARAM row per column;
                // group_concat reads 55 only if a single amount row exists, so a duplicate insert
                // would give something like 50,55 and fail.
                Assert.Equal("55", db.Scalar("SELECT group_concat(TRIM(VALUE1)) FROM CFG_PARAM WHERE CATEGORY = 'Punctual1' AND CODE = 'amount'").ToString());
                Assert.Equal("20", db.Scalar("SELECT TRIM(VALUE1) FROM CFG_PARAM WHERE CATEGORY = 'Punctual1' AND CODE = 'work_days'").ToString());
            }
        }

        [Fact]
        public void AnIncentiveRuleMovesUpWithinItsCode()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                var handler = new IncentiveHandler(Credential);
                handler.Insert<IncentiveEntity>(new IncentiveEntity { Code = "GOOD", Amount = 100, SortNo = 1 });
                // Rule 2 for code GOOD carries a filter and sort 2; moving it up must put it
                // before the 100 rule.
                handler.Insert<IncentiveEntity>(new IncentiveEntity { Code = "GOOD", Amount = 20, Filter = "LT_HRS > 0", SortNo = 2 });
                handler.UpdateSortNo_Up("GOOD", 2, 2);
                // Amounts are read in SORT_NO order, so 20.0 before 100.0 shows the two rules
                // swapped places.
                Assert.Equal("20.0,100.0", db.Scalar("SELECT group_concat(AMT) FROM (SELECT AMT FROM BRIRENEX_INCENTIVE ORDER BY SORT_NO)").ToString());
            }
        }

        [Fact]
        public void AHolidayEveIsAddedAndRenamed()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                var handler = new TimeSheetHandler(Credential);
                handler.Insert<PhEveEntity>(new PhEveEntity { Year = "2026", Date = new System.DateTime(2026, 12, 24), Name = "Christmas Eve" }, null, true);
                // Rows[0] is the eve just inserted only while the table held no other eve.
                var id = handler.Get<PhEveEntity>(new PhEveParam(), null).Rows[0]["ID"];
                // The update sets no Year, yet the check expects FINPERIOD still 2026, so the year
                // written on insert must survive an update that leaves it out.
                handler.Update<PhEveEntity>(new PhEveEntity { Id = (int)id, Date = new System.DateTime(2026, 12, 24), Name = "Xmas Eve", State = "" }, null, true);
                Assert.Equal("2026|Xmas Eve|2026-12-24", db.Scalar("SELECT TRIM(FINPERIOD) || '|' || TRIM([DESC]) || '|' || [DATE] FROM PUBLIC_EVE").ToString());
            }
        }

        [Fact]
        public void ATransferMappingWithoutDatesIsListed()
        {
            using (SolutionSharedDb.Shipped())
            {
                var manager = new TransferManager(Credential);
                // DateFrom and DateTo are empty strings; the row must still be listed and read
                // back with DATE_FROM null.
                manager.Insert(new TransferEntity { Category = "Payroll", Selected = "1", Component = "LT_HRS", MappingField = "LATE", DateFrom = "", DateTo = "" });
                var dt = manager.Get(new TransferParam { Query = { IsNullQuery = true }, OrderBy = TransferParam.OrderBys.Component });
                var row = dt.Select("COMPONENT = 'LT_HRS'").Single();
                Assert.Equal("LATE", row["MAP_FIELD"].ToString().Trim());
                Assert.True(row.IsNull("DATE_FROM"));
            }
        }

        [Fact]
        public void SavingAnEmployeesJobsReplacesTheOldOnes()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                var handler = new JobEmpHandler(Credential);
                handler.Insert<JobEmpEntity>(new JobEmpEntity { EmpNo = "E001", Category = "JOB", Code = "J1", Desc = "Job One" });
                // Deleting by EmpNo and Category removes E001's JOB rows only, so J1 goes while
                // the later inserts remain.
                handler.Delete<JobEmpEntity>(new JobEmpEntity { Conditions = new[] { new ConditionItem { Name = "EmpNo", Value = "E001" }, new ConditionItem { Name = "Category", Value = "JOB" } } });
                handler.Insert<JobEmpEntity>(new JobEmpEntity { EmpNo = "E001", Category = "JOB", Code = "J2", Desc = "Job Two" });
                handler.Insert<JobEmpEntity>(new JobEmpEntity { EmpNo = "E001", Category = "AC", Code = "A1", Desc = "Activity One" });
                var dt = handler.Get<JobEmpEntity>(new JobEmpParam { Query = { InEmpNo = new[] { "E001" }.ToList() } });
                // Sorted category-code pairs: J1 absent, J2 and the AC activity both kept.
                Assert.Equal("AC A1,JOB J2", string.Join(",", dt.Rows.Cast<DataRow>().Select(r => r["CATEGORY"].ToString().Trim() + " " + r["CODE"].ToString().Trim()).OrderBy(s => s)));
            }
        }

        [Fact]
        public void RatioAndRoundingProfilesAreListedAndReordered()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                var ratios = new RatioHandler(Credential);
                ratios.Insert<RatioEntity>(new RatioEntity { Profile = "R1", Category = "DR", Ceiling = 8, Rate = 2 });
                ratios.Insert<RatioEntity>(new RatioEntity { Profile = "R1", Category = "OT", Ceiling = 2, Rate = 1.5 });
                // The chosen ordering lists OT, ceiling 2, ahead of DR, ceiling 8, though DR was
                // inserted first.
                var p = new RatioParam { OrderBy = RatioParam.OrderBys.ProfileCeilingAes };
                // WorkGroup, Shift and WeekDay all take the value _Blank; the rules inserted above
                // set none of the three.
                p.Query.WorkGroup = p.Query.Shift = p.Query.WeekDay = "_Blank";
                Assert.Equal("OT,DR", string.Join(",", ratios.Get(p).Rows.Cast<DataRow>().Select(r => r["CATEGORY"].ToString().Trim())));

                var rounds = new RoundHandler(Credential);
                rounds.Insert<RoundEntity>(new RoundEntity { Profile = "RD1", Category = "OT", From = 0, To = 0.5, SortNo = 1 });
                rounds.Insert<RoundEntity>(new RoundEntity { Profile = "RD1", Category = "OT", From = 0.5, To = 1, RoundHrs = 0.5, SortNo = 2 });
                // Moving round rule ID 1, sort 1, down must leave it at sort 2.
                rounds.UpdateSortNo_Down("RD1", 1, 1);
                Assert.Equal("2", db.Scalar("SELECT SORT_NO FROM BRIRENEX_SHIFT_RND WHERE ID = 1").ToString());
            }
        }

        [Fact]
        public void ANewPatternWeekBecomesTheStartWeek()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                var handler = new ShiftPatternHandler(Credential);
                handler.Insert(new ShiftPatternEntity { WorkGroup = "WG1", Code = "P1", SortNo = 2, Mon = "D" });
                // The new week's ID is found by its SORT_NO of 2 among WG1's P1 weeks.
                var id = (int)handler.Get("WG1", "P1").Select("SORT_NO = 2").Single()["ID"];
                handler.UpdateStartWeek("WG1", "P1", id);
                // Scalar returns the SORT_NO of the first row flagged STARTWEEK 1, which must be
                // the new week's 2.
                Assert.Equal("2", db.Scalar("SELECT SORT_NO FROM BRIRENEX_SHIFT_PATTERN WHERE CODE = 'P1' AND STARTWEEK = '1'").ToString());
            }
        }

        [Fact]
        public void ARawSettingIsListedUnderItsTemplate()
        {
            using (SolutionSharedDb.Shipped())
            {
                var handler = new ParamHandler(Credential);
                handler.Insert(new ParamEntity { Module = "TimeSheet", Category = "raw", Code = "in_indicator", Value1 = "I", Value2 = "CLOCK1" });
                // Filtering raw settings by Value2 CLOCK1 must return just the one inserted row.
                var dt = handler.Get(new ParamParam { Query = { Module = "TimeSheet", Category = "raw", Value2 = "CLOCK1" } });
                Assert.Equal("in_indicator", dt.Rows.Cast<DataRow>().Single()["CODE"].ToString().Trim());
            }
        }

        /// <summary>Calendar (BaseEmpCalendar) lists the days of each employee ticked in its filter (two listed nothing).</summary>
        [Fact]
        public void CalendarListsTheDaysOfTwoTickedEmployees()
        {
            using (SolutionSharedDb.Shipped())
            {
                Session(new SignInToken { Company = SolutionSharedDb.Company, LoginId = "ADMIN" });
                var page = new BaseEmpCalendar();
                typeof(Lorrerex.Solution.Web.Base.BasePage).GetField("_credential", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(page, Credential);
                var filter = new Lorrerex.Solution.Web.Base.Controls.BaseDataFilter { EmpLookUp = "1" };
                var emps = new Lorrerex.Web.Controls.BaseUiMultiSelect();
                foreach (var emp in new[] { "E001", "E002" }) emps.Items.Add(new System.Web.UI.WebControls.ListItem(emp) { Selected = true });
                // The filter's private DataList and multi-select fields are filled by matching
                // each field's type, taking the first field of that type.
                foreach (var field in new object[] { new System.Web.UI.WebControls.DataList(), emps })
                    typeof(Lorrerex.Solution.Web.Base.Controls.BaseDataFilter).GetFields(BindingFlags.NonPublic | BindingFlags.Instance).First(f => f.FieldType == field.GetType()).SetValue(filter, field);
                page.ddlGrouping = filter;
                // The grid and both date pickers are private page fields set by name; both dates
                // read 01/12/2026, the same single day.
                var fields = typeof(BaseEmpCalendar).GetFields(BindingFlags.NonPublic | BindingFlags.Instance);
                var grid = new System.Web.UI.WebControls.GridView();
                fields.Single(f => f.Name == "gvEmployeeCalendar").SetValue(page, grid);
                foreach (var picker in new[] { "dpStartDate", "dpEndDate" })
                    fields.Single(f => f.Name == picker).SetValue(page, new Lorrerex.Web.Controls.BaseUiDatePicker { Text = "01/12/2026" });
                // BindData is non-public and runs under the installed context; it must set the
                // grid's DataSource to a DataTable with one row per ticked employee.
                typeof(BaseEmpCalendar).GetMethod("BindData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, null);
                HttpContext.Current = null;
                // Rows are compared unsorted, so E001 must come before E002.
                Assert.Equal("E001,E002", string.Join(",", ((DataTable)grid.DataSource).Rows.Cast<DataRow>().Select(r => r["EMP_NO"].ToString().Trim())));
            }
        }
    }
}
